/*
 * Computes on Awake the box's opposite corners from world position and lossyScale; center (0,0,0)
 * with scale (2,4,2) gives pos1 (1,2,1) and pos2 (-1,-2,-1).
 */
using UnityEngine;

// カウンタの停止地点コリジョン
public class ZoneLocation : MonoBehaviour
{

	public Vector3 center;
	public Vector3 scale;
	public Vector3 pos1;
	public Vector3 pos2;

	void Awake ()
	{
		this.center = this.transform.position;
		this.scale = this.transform.lossyScale;
		this.pos1 = new Vector3 (this.center.x + this.scale.x / 2, this.center.y + this.scale.y / 2, this.center.z + this.scale.z / 2);
		this.pos2 = new Vector3 (this.center.x - this.scale.x / 2, this.center.y - this.scale.y / 2, this.center.z - this.scale.z / 2);
	}

	void Start ()
	{
	}

	void Update ()
	{
	}

}
