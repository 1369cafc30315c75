/*
 * Shows or hides this object's renderer each frame. While a PlayBallPanel exists the renderer
 * stays hidden; otherwise it shows with the tap-to-start prompt and also once the ball's z reaches
 * the camera's z.
 */
using UnityEngine;

public class StraikeZoneFrame : MonoBehaviour
{

    GameObject tapToStart;
    GameObject playBallPanel;

    void Start ()
    {
        this.tapToStart = GameObject.Find("TapToStart");
        this.playBallPanel = GameObject.Find("PlayBallPanel");
    }

    void Update ()
    {
        // The panel is found only once, in Start; Unity's null comparison becomes true after the
        // panel is destroyed, which lets the frame show again.
        if (this.playBallPanel != null)
        {
            this.renderer.enabled = false;
        }
        else
        {
            if ( this.tapToStart.activeSelf)
            {
                this.renderer.enabled = true;
            }
            else
            {
                this.renderer.enabled = false;
            }

            if (Ball.ballPos.z <= Operation.cameraPos.z)
            {
                this.renderer.enabled = true;
            }
        }
    }
}
