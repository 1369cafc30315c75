/*
 * Each frame aims the camera at the static target ball: at its shadow for isBallistic -1, at
 * battedBallTPP once the ball's z reaches it, and otherwise at the ball or its collision point.
 */
using UnityEngine;

public class CameraLookAt : MonoBehaviour
{
	public static GameObject target;

	// 当たり判定後のボールを見る用
	private Vector3 targetDestination;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		if (target != null)
		{			
			targetDestination = target.GetComponent<Ball>().battedBallTPP;
						
			if (target.GetComponent<Ball>().isBallistic == -1) {
				transform.LookAt(target.GetComponent<Ball>().shadowObj.transform.position);
			}
			else {						
				if (target.GetComponent<Ball>().battedBallTPP.z <= target.transform.position.z)
				{
					transform.LookAt(target.GetComponent<Ball>().battedBallTPP);
				}
				else
				{
					transform.LookAt(target.transform.position);
					
					if (target.renderer.enabled == false)
					{
						transform.LookAt(target.GetComponent<Ball>().ballPosOnCollision);
					}
				}
			}
		}
		else
		{
			// With no target, it keeps facing the last cached battedBallTPP.
			transform.LookAt(targetDestination);
		}
	}
}
