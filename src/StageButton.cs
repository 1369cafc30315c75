/*
 * Routes a stage-button press to the StageDataNavigation on the StageManager-tagged object, which
 * stores the chosen stage id and opens that stage's panel.
 */
using UnityEngine;

public class StageButton : MonoBehaviour
{
    public int btnStageId;
    GameObject stageDataNavigation;
    StageDataNavigation sdnv;
    // Use this for initialization
    void Start()
    {
        stageDataNavigation = GameObject.FindGameObjectWithTag("StageManager");
        sdnv = stageDataNavigation.GetComponent<StageDataNavigation>();
    }

    public void OnStageBtn()
    {
		// Ids of zero or below are ignored, so a button left at the default 0 does nothing.
		if( btnStageId > 0){
			sdnv.SetStageId(btnStageId);
			sdnv.OpenStagePanel(btnStageId);
		}
    }
}
