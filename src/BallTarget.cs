/*
 * Places this object at fixed depth -8.814 using PitcherInfo's aim points and the ball's z, and
 * shows its renderer only while Ball.isMatch is true.
 */
using UnityEngine;

public class BallTarget :MonoBehaviour
{
	void Start ()
	{

	}

	void Update () 
	{
		//球がwayPointより上にある場合
		if(PitcherInfo.wayPoint <= Ball.ballPos.z)
		{
			transform.position = new Vector3(PitcherInfo.posX2, PitcherInfo.posY2, -8.814f);
		}

		//球がwayPointより下にあるとき
		if(Ball.ballPos.z < PitcherInfo.wayPoint)
		{
			// Past wayPoint, x and y move linearly from posX2/posY2 toward endPosX/endPosY; the
			// fraction (wayPoint − z)/(wayPoint − lastPoint) is 0 at wayPoint and 1 at lastPoint,
			// so halfway gives the midpoint.
			transform.position = new Vector3(PitcherInfo.posX2, PitcherInfo.posY2, -8.814f) - new Vector3((PitcherInfo.posX2 - PitcherInfo.endPosX) * (PitcherInfo.wayPoint - Ball.ballPos.z) / (PitcherInfo.wayPoint - PitcherInfo.lastPoint), (PitcherInfo.posY2 - PitcherInfo.endPosY) * (PitcherInfo.wayPoint - Ball.ballPos.z) / (PitcherInfo.wayPoint - PitcherInfo.lastPoint), 0.0f);
		}

        if (Ball.isMatch == true)
        {
            this.renderer.enabled = true;
        }
        else
        {
            this.renderer.enabled = false;
        }
	}
}
