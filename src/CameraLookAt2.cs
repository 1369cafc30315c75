/*
 * Each frame faces the static target ball, then rotates using the stored starting y value; unless
 * isBallistic is -1, it switches to battedBallTPP once the ball's z reaches it.
 */
using UnityEngine;

public class CameraLookAt2 : MonoBehaviour {
	public static GameObject target;

	public static float originalY;
	
	void Start () {
		originalY = transform.rotation.y;
	}
	
	void Update () {
		if (target != null){
			transform.LookAt(target.transform.position);
			transform.Rotate(transform.rotation.x, originalY, transform.rotation.z);
			
			if (target.GetComponent<Ball>().isBallistic != -1) {
				if (target.GetComponent<Ball>().battedBallTPP.z <= target.transform.position.z)
				{
					transform.LookAt(target.GetComponent<Ball>().battedBallTPP);
				}
			}
		}
	}
}
