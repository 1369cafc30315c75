/*
 * Shop menu that lets the player spend megaphones to turn off ads. OnClickAdErase asks for
 * confirmation, and a confirmed answer starts EraseAdProcess. That checks the locally known
 * megaphone count and records a negative changeMegaphone amount on the server. It then sets and
 * saves the local no-ad flag, refreshes the megaphone count, and updates the ad button. Start must
 * run first, since it resolves giObj, msgBox and the ad button.
 */
using UnityEngine;
using System.Collections;
using LitJson;

//*****************************************************
// ショップメニュー操作クラス
//*****************************************************
public class ShopAcquirer : MonoBehaviour {

	/// <summary>
	/// Used both in the prompt text, e.g. "500メガホン", and as the amount deducted on the server.
	/// </summary>
	private const int ERASE_AD_MEGAPHONE_COST = 500;	// 広告非表示に必要なメガホンの数
	private const string NEED_ITEM_NAME = "メガホン";		// 必要アイテム名
	/// <summary>
	/// Change type sent with the deduction, separate from the purchase-related codes in the other
	/// menus.
	/// </summary>
	private const int CHG_MP_TYPE_AD = 13;				// 広告消去の履歴記録

	public Canvas   canvas;                     // メガホンメニュー用キャンバス

	private GameObject btnAdVisible;					// 広告非表示ボタン

    private GameInfo            giObj;                          // ゲーム情報取得クラス
	private MessageBox			msgBox;							// ダイアログボックス

//*****************************************************
// Use this for initialization
//*****************************************************
	void Start () {
		giObj = GameInfo.getGameInfo();
		msgBox = MessageBox.getMsgBox();
		btnAdVisible = canvas.transform.FindChild("ShopMenu/BtnAdVisible").gameObject;
	}

//*****************************************************
// 広告消去ボタン押下
//*****************************************************
	public void OnClickAdErase() {
		string alertMsg = ERASE_AD_MEGAPHONE_COST.ToString() +NEED_ITEM_NAME;
		msgBox.displayMsgBoxWithCancel(alertMsg + "で広告を消去しますか？", EraseAdCallback);
	}

	public void EraseAdCallback(int result) {
		// Only a result of 1 proceeds; every other value does nothing.
		if(result == 1) {
			StartCoroutine(EraseAdProcess());
		}
	}

//*****************************************************
// 広告をイレースする処理
//*****************************************************
	private IEnumerator EraseAdProcess() {

		// Checked locally before any request; the server can still refuse, and its errmsg is shown
		// below.
		if(giObj.localData.megaphone < ERASE_AD_MEGAPHONE_COST) {
			msgBox.displayMsgBox(NEED_ITEM_NAME + "が足りません", null);
			yield break;
		}

		// メガホン消費をサーバに記録
		RequestClass rcObj = RequestClass.getRequestClass();
		string urlPath = "tigers/if.php?action=changeMegaphone";
		// The amount is the negated cost written as a string, e.g. " -500".
		string paramJson ="{\"user_id\":\""+ giObj.localData.userId +"\", \"change_type\":\""+ CHG_MP_TYPE_AD +"\", \"change_type_id\":\"1\", \"change_type_value\":\"1\", \"amount\":\" -"+ERASE_AD_MEGAPHONE_COST+"\"}";
		rcObj.clearResult();
		yield return StartCoroutine(rcObj.serverRequest(urlPath, paramJson, string.Empty, string.Empty, true, false));
		// Parsed without a try block, so a reply that is not JSON ends the coroutine with an
		// exception before the flag is changed.
		JsonData resData = JsonMapper.ToObject(rcObj.getResult());
		if((int)resData["result"] == 0) {
			msgBox.displayMsgBox((string)resData["errmsg"], null);
			yield break;
		}
		// Runs only after the server accepted the deduction.
		yield return StartCoroutine(EraseAdOverwrite());

		CheckLocalNoAdFlg();			// 広告非表示フラグをチェック

		yield return new WaitForSeconds(0f);
	}

//*****************************************************
// 広告非表示フラグを上書き
//*****************************************************
	private IEnumerator EraseAdOverwrite() {

		// The flag is saved to local storage before the megaphone count is fetched again from the
		// server.
		giObj.localData.noAd = GameInfo.NEND_AD_OFF;
		StorageClass.writeLocalData<LocalData>(GameInfo.LOCAL_DATA_FILE, giObj.localData);
		yield return StartCoroutine(giObj.getCurrentMegaphone());
		yield return new WaitForSeconds(0f);
	}

//*****************************************************
// ローカルフラグをチェック
//*****************************************************
	private void CheckLocalNoAdFlg() {
		if (giObj.localData != null) {
			// The button stays visible for any noAd value other than 1.
			bool noAdFlg = (giObj.localData.noAd == 1) ? false : true;
			btnAdVisible.SetActive(noAdFlg);
		}
	}

//*****************************************************
// 広告表示を確認するパネルを開く
//*****************************************************
	public void OpenAdVisible() {
		// Opens every direct child of the canvas named "AdPanel".
		foreach (Transform trans in canvas.transform) {
			if (trans.gameObject.name == "AdPanel") {
				trans.gameObject.SetActive(true);
			}
		}
	}

//*****************************************************
// 広告表示を確認するパネルを閉じる
//*****************************************************
	public void CloseAdVisible() {
		foreach (Transform trans in canvas.transform) {
			if (trans.gameObject.name == "AdPanel") {
				trans.gameObject.SetActive(false);
			}
		}
	}
}
