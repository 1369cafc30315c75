/*
 * Card button for one player. One handler opens that player's detail panel, and the other starts
 * condition recovery through the TeamEditAcquirer unless the player is already in top condition.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class PlayerCardButton : MonoBehaviour
{
    //index
    public int btnCardPlayerId;

    //object set in start
    GameObject tMAObj;
    GameObject teamEditAcquirer;
	
    void Start () {
        tMAObj = GameObject.FindGameObjectWithTag("TeamMemberAcquirer");
        // Found by name, so it may be null in scenes without that object; OnRecoveryCondition then
        // does nothing.
        teamEditAcquirer = GameObject.Find("TeamEditAcquirer");
    }

    public void OnPlcdButton()
    {
        if( 0 < this.btnCardPlayerId)
        {
            TeamMemberAcquirer tmaScript = tMAObj.GetComponent<TeamMemberAcquirer>();
            tmaScript.OpenPlayerDetailPanel(this.btnCardPlayerId);
        }
    }

    /// <summary>
    /// コンディション回復ボタンを押下時の処理
    /// </summary>
    public void OnRecoveryCondition()
    {
        if (0 < this.btnCardPlayerId && null != this.teamEditAcquirer)
        {
            GameInfo giObj = GameInfo.getGameInfo();

            int cond_full = giObj.getFullConditionMin();
            // A condition at or above the lowest full-condition value stops here with a message
            // and opens no panel.
            if (cond_full <= giObj.members[this.btnCardPlayerId].cond)
            {
                MessageBox msgBox = MessageBox.getMsgBox();
                msgBox.displayMsgBox("絶好調です！！");
                return;
            }

            // The target player and this card's parent object are handed over before the panel
            // opens.
            TeamEditAcquirer teamEditScript = teamEditAcquirer.GetComponent<TeamEditAcquirer>();
            teamEditScript.setTargetPlayerId(btnCardPlayerId);
            GameObject updateObj = this.transform.parent.gameObject;
            teamEditScript.setUpdateObject(updateObj);
            teamEditScript.OpenConditionRecoveryPanel();
        }
    }
}
