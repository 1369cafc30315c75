/*
 * Runs the stamina recovery panel, which restores stamina either by using one recovery item or by
 * spending 100 megaphones. Start finds the panel's canvas texts and fetches the player's recovery
 * item, its name and count from the server. The two button handlers check local state and ask for
 * confirmation, and an OK answer runs RecoverLifeProcess with the recovery type. After a
 * successful recovery, GameInfo refreshes stamina, and dismissing the result box destroys the
 * canvas and this object.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

public class StaminaAcquirer : MonoBehaviour {

    private const string ITEM_STRING_UNIT = " 個";
    private const string LIFE_ALIAS_STRING = "スタミナ";
    public Canvas canvas;
    private Text itemCountTxt;
    private Text itemNameTxt;
    GameInfo giObj;
    /// <summary>
    /// Count, id and name come from GetUserRecoverItem; id and name keep their serialized defaults
    /// until a fetch succeeds.
    /// </summary>
    private int recoverItemCount;
    [SerializeField] private int recoverItemId;
    [SerializeField] private string recoverItemName = "回復アイテム";

    /// <summary>
    /// Recovery types sent to the server as recover_type.
    /// </summary>
    private const int RECOVER_BY_ITEM = 1;
    private const int RECOVER_BY_MEGAPHONE = 2;

    // Use this for initialization
    void Start () {
        giObj = GameInfo.getGameInfo();

        canvas = GameObject.Find("CanvasRecoverStaminaUI").GetComponent<Canvas>();
        itemCountTxt = canvas.transform.FindChild("BasePanel/TxtItemCount").gameObject.GetComponent<Text>();
        itemNameTxt = canvas.transform.FindChild("BasePanel/TxtItemName").gameObject.GetComponent<Text>();

        // Placeholder texts, shown until the server reply arrives, because the count is not known
        // yet.
        itemCountTxt.text = ITEM_STRING_UNIT;
        itemNameTxt.text = recoverItemName;

        Text txtBtnItemUse = canvas.transform.FindChild("BasePanel/BtnRecoverByItem/Text").gameObject.GetComponent<Text>();
        txtBtnItemUse.text = recoverItemName + " 1 個使用";

        // The fetch starts only when GameInfo and its local data exist; otherwise the count stays
        // at its default and the texts keep their placeholders.
        if (giObj != null && giObj.localData != null)
        {
            StartCoroutine(DisplayUpdateLifeItem(true));
        }
    }

    // Update is called once per frame
    void Update () {
    }

    /// <summary>
    /// Fetches first, then draws. Passing true for name also rewrites the item name and the
    /// use-button label, which Start needs because the server may return a different name.
    /// </summary>
    public IEnumerator DisplayUpdateLifeItem(bool name = false)
    {
        yield return StartCoroutine(GetUserRecoverItem());
        DisplayRecoverItemCount(recoverItemCount, name);
    }
    void DisplayRecoverItemCount(int num, bool name = false)
    {
        itemCountTxt.text = num.ToString() + ITEM_STRING_UNIT;

        if (name)
        {
            itemNameTxt.text = recoverItemName;
            Text txtBtnItemUse = canvas.transform.FindChild("BasePanel/BtnRecoverByItem/Text").gameObject.GetComponent<Text>();
            txtBtnItemUse.text = recoverItemName + " 1 個使用";
        }
    }

    public IEnumerator GetUserRecoverItem()
    {
        RequestClass rcObj = RequestClass.getRequestClass();
        if (rcObj && giObj && giObj.localData != null)
        {
            // URL
            string urlGetPath = "tigers/if.php?action=getUserRecoverItem";
            // POST
            string paramGetJson = "{\"user_id\":\"" + giObj.localData.userId + "\"}";
            rcObj.clearResult();
            yield return StartCoroutine(rcObj.serverRequest(urlGetPath, paramGetJson, "", "", true, false));
            string getItemJson = rcObj.getResult();

            JsonData resData = JsonMapper.ToObject(getItemJson);
            // A result of 0 is treated as having no recovery item: only the count is set to 0, and
            // the previous name and id remain.
            if ((int)resData["result"] == 0)
            {
                // rcItem is 0
                recoverItemCount = 0;
            }
            else
            {
                // Count and id are parsed from their string form, so both numeric and string JSON
                // values are accepted.
                recoverItemCount = Int32.Parse(resData["count"].ToString());
                recoverItemName = (string)resData["item"]["item_name"];
                recoverItemId = Int32.Parse(resData["item"]["item_id"].ToString());
            }
        }
    }

    public void OnRecoverByItem()
    {
        MessageBox msgBox = MessageBox.getMsgBox();
        // A confirm box appears only with at least one item and stamina below maximum. At full
        // stamina the full message shows instead, and any other case, such as having no items,
        // reports that the item is missing.
        if (recoverItemCount > 0 && giObj.currLife < giObj.maxLife)
        {
            string msg = recoverItemName + "を使用して\n" + LIFE_ALIAS_STRING + "を回復しますか？";
            msgBox.displayMsgBoxWithCancel(msg, new MessageBox.onCloseMsgBox(UseRcvItemCallback));
        }
        else if (giObj.currLife == giObj.maxLife)
        {
            msgBox.displayMsgBox(LIFE_ALIAS_STRING + "は最大です", null);
        }
        else
        {
            msgBox.displayMsgBox(recoverItemName + "がありません", null);
        }
    }

    public void UseRcvItemCallback(int result)
    {
        if (result == MessageBox.RESULT_OK)
        {
            StartCoroutine(RecoverLifeProcess(RECOVER_BY_ITEM));
        }
    }



    public IEnumerator RecoverLifeProcess(int recoverType)
    {
        RequestClass rcObj = RequestClass.getRequestClass();
        MessageBox msgBox = MessageBox.getMsgBox();
        // Unity objects compare as false when missing or destroyed, so if either one is absent the
        // process ends with an error box.
        if (!giObj || !rcObj)
        {
            msgBox.displayMsgBox("ゲームの状態が正しくありません。処理に失敗しました。", null);
            yield break;
        }
        else
        {
            string stUserId = giObj.localData.userId.ToString();
            string stItemId = recoverItemId.ToString();
            string stRcvType = recoverType.ToString();
            string urlPath = "tigers/if.php?action=recoverUserLife";
            // The item id is sent for both recovery types; e.g. user 5, item 3 and type 2 give
            // {"user_id":"5", "item_id":"3", "recover_type":"2"}.
            string paramJson = "{\"user_id\":\"" + stUserId + "\", \"item_id\":\"" + stItemId + "\", \"recover_type\":\"" + stRcvType + "\"}";
            Debug.Log("paramJson: " + paramJson);
            rcObj.clearResult();
            yield return StartCoroutine(rcObj.serverRequest(urlPath, paramJson, "", "", true, false));
            string resJson = rcObj.getResult();

            string errmsg = "";
            try
            {
                JsonData resData = JsonMapper.ToObject(resJson);
                if ((int)resData["result"] == 0)
                {
                    throw new Exception((string)resData["errmsg"]);
                }
                else if ((int)resData["result"] == 2 )
                {
                    // Result 2 means stamina was already full; like a normal success, it refreshes
                    // life locally and closes the panel once the box is dismissed.
                    giObj.updateLife();
                    msgBox.displayMsgBox(LIFE_ALIAS_STRING + "は既に全快しています。", callbackFinishRecover);
                }
                else
                {
                    giObj.updateLife();
                    msgBox.displayMsgBox(LIFE_ALIAS_STRING + "を回復しました。", callbackFinishRecover);
                }

                //レスポンスの結果からシーン終了
            }
            catch (Exception e)
            {
                // The error is kept and shown after the try block, in a box with no close
                // callback, so the panel stays open.
                errmsg = e.Message;
            }
            if (0 < errmsg.Length)
            {
                msgBox.displayMsgBox(errmsg);
            }

            // After an item recovery the count is fetched again without rewriting the name, so the
            // count text follows the server.
            if (recoverType == RECOVER_BY_ITEM)
            {
                StartCoroutine(DisplayUpdateLifeItem(false));
            }
        }
    }

    private void ButtonGoBuyMegaphone()
    {
        Application.LoadLevelAdditive("BuyMegaphone");
    }

    
    void callbackFinishRecover(int result)
    {
        CloseRecoverStaminaPanel();
    }
    
    public void CloseRecoverStaminaPanel()
    {
        Destroy(canvas.gameObject);
        Destroy(this.gameObject);
    }

    public void OnBtnRecoverByMegaphone()
    {
        MessageBox msgBox = MessageBox.getMsgBox();

        // Full stamina is checked before the balance, so at full stamina the full message shows
        // even when megaphones are short.
        if(giObj.currLife == giObj.maxLife){
            msgBox.displayMsgBox(LIFE_ALIAS_STRING+"は最大です");
            return;
        }

        // The 100-megaphone price is checked here against the locally stored balance only; the
        // request sends the recovery type, not an amount.
        const int DEC_MEGAPHONE = 100;
        if (giObj.localData.megaphone < DEC_MEGAPHONE)
        {
            msgBox.displayMsgBox("メガホンが足りません。");
            return;
        }
        else
        {
            string confMsg = "メガホンを" + DEC_MEGAPHONE.ToString() + "消費して" + LIFE_ALIAS_STRING + "を回復させますか？";
            msgBox.displayMsgBoxWithCancel(confMsg, new MessageBox.onCloseMsgBox(callbackRecoverByMegaphone));
        }
    }

    void callbackRecoverByMegaphone(int result)
    {
        if (result == MessageBox.RESULT_OK)
        {
            StartCoroutine(RecoverLifeProcess(RECOVER_BY_MEGAPHONE));
        }
    }
}
