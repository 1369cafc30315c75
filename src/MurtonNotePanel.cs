/*
 * Uses one experience note item on the player currently selected in the team member screen. The
 * button handler asks for confirmation, and on OK a coroutine posts the use to the server. It then
 * copies the returned experience and remaining count into GameInfo and refreshes this panel, the
 * player detail panel and a result message.
 */
using UnityEngine;
using System.Collections;
using System;
using LitJson;
using UnityEngine.UI;

public class MurtonNotePanel : MonoBehaviour
{

    TeamMemberAcquirer teamMA;

    public int btnItemId;
    public string itemName;
    public int btnExp;
    

	// Use this for initialization
	void Start () {
        // Start must run before the button is pressed, because OnUseMNButton reads the selected
        // player through this reference.
        teamMA = GameObject.FindWithTag("TeamMemberAcquirer").GetComponent<TeamMemberAcquirer>();
	}

    public void OnUseMNButton()
    {
        // With no item id or no selected player (0 or less), the press does nothing and no box
        // appears.
        if (0 < btnItemId && 0 < teamMA.selectedPlayerId)
        {
            string desc = this.itemName + "を使用しますか？";
            MessageBox msgBox = MessageBox.getMsgBox();
            msgBox.displayMsgBoxWithCancel(desc, new MessageBox.onCloseMsgBox(callbackUseMurtonNote));
        }
    }

    void callbackUseMurtonNote(int result)
    {
        if (result == MessageBox.RESULT_OK)
        {
            StartCoroutine(_useMurtonNote());
        }
    }

    IEnumerator _useMurtonNote()
    {
        GameInfo giObj = GameInfo.getGameInfo();
        RequestClass rcObj = RequestClass.getRequestClass();
        // The target is read once, before the request, so a selection change while waiting does
        // not move the result to another player.
        int targetPlayerId = teamMA.selectedPlayerId;
        
        string urlPath = "tigers/if.php?action=useMurtonNote";
        // One item is used per request; cnt_use is fixed at "1".
        string paramJson = "{\"user_id\":\"" + giObj.localData.userId + "\", "
            + "\"player_id\":\"" + targetPlayerId + "\", "
            + "\"item_id\":\"" + this.btnItemId + "\", "
            + "\"cnt_use\":\"1\"}";

        rcObj.clearResult();
        yield return StartCoroutine(rcObj.serverRequest(urlPath, paramJson, "", "", true, false));
        string resJson = rcObj.getResult();
        string errmsg = "";
        
        try
        {
            JsonData resData = JsonMapper.ToObject(resJson);

            if ((int)resData["result"] == 0)
            {
                errmsg = (string)resData["errmsg"];
                throw new Exception((string)resData["errmsg"]);
            }
            int newExp = (int)resData["exp"];
            // amount is the count left after use; it drives the stored count, the label and
            // whether the use button stays visible.
            int newAmount = (int)resData["amount"];

            // クライアント値の更新
            giObj.members[targetPlayerId].exp = newExp;
            giObj.setUserItemCount(btnItemId, newAmount);

            Text txtItemHave = this.transform.FindChild("NoteHave").GetComponent<Text>();
            txtItemHave.text = "(所持数 " + newAmount.ToString() + ")";

            // When none remain, e.g. 1 before and 0 after, BtnUse under this panel is deactivated.
            if (newAmount < 1)
            {
                this.transform.FindChild("BtnUse").gameObject.SetActive(false);
            }

            GameObject goPlayerDetail = GameObject.Find("PlayerDetail").gameObject;
            Text txtExpVal = goPlayerDetail.transform.FindChild("TrainingPnl/ExpVal").GetComponent<Text>();
            txtExpVal.text = newExp.ToString();

            MessageBox msgBox = MessageBox.getMsgBox();
            string msg =  this.itemName + "を使用しました。\n"
                        + "経験値は " + newExp.ToString() + " になりました。\n";
            // The message ends with the remaining count while some are left, and otherwise with a
            // line saying the item is gone.
            if (0 < newAmount)
            {
                msg = msg + this.itemName + "は残り " + newAmount.ToString() + " 個です。";
            }
            else
            {
                msg = msg + this.itemName + "はなくなりました。";
            }
            msgBox.displayMsgBox(msg);
        }
        catch (Exception e)
        {
            // Parse errors and a result of 0 are logged and shown in a box; with result 0 the
            // throw comes before any client value is changed.
            Debug.Log(e.Message);
            MessageBox.getMsgBox().displayMsgBox(e.Message);
        }
    }

}
