/*
 * UI component that grants megaphones through the server and shows the outcome in the shared
 * message box. addMegaphone starts a coroutine that hides the child buttons and posts a
 * changeMegaphone request with the purchase change type. Afterwards it restores each button's
 * earlier visibility and shows either the server's error text or a success message. displayMsgBox
 * also hides the BtnReturn child and hideMsgBox shows it again, so they are used as a pair. msgBox
 * is assigned in Start, so the message methods need Start to have run.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using LitJson;

public class BuyMegaphone : MonoBehaviour {

	// メガホン利用用途
	private const int CHG_MP_TYPE_BUY				= 1;	// 購入
	private const int CHG_MP_TYPE_PRESENT			= 2;	// プレゼント
	private const int CHG_MP_TYPE_PRIZE				= 3;	// 景品交換
	private const int CHG_MP_TYPE_PLAYER			= 10;	// オーダー
	private const int CHG_MP_TYPE_LIFE				= 11;	// ヘルプ
	private const int CHG_MP_TYPE_ORDER				= 12;	// オーダー（スロット／スクラッチ）

	private MessageBox		msgBox;					// アラートメッセージ
	private	int				cnt;
	private bool			valid = true;

//*****************************************************
// start
//*****************************************************
	void Awake() { }

//*****************************************************
// Use this for initialization
//*****************************************************
	void Start() { msgBox = MessageBox.getMsgBox(); }

//*****************************************************
// Update is called once per frame
//*****************************************************
	void Update() { }

//*****************************************************
// Button Events
//*****************************************************
	public void buyMegaphone1000() {
		if (!valid) {
			return;
		}
		valid = false;

		valid = true;
	}

	public void cc(int result) {
		cnt++;
	}


//*****************************************************
// メガホンを付与する
//*****************************************************
	public void addMegaphone(int addVal, string menuCode) {
		StartCoroutine(_addMegaphone(addVal, menuCode));
	}

	private IEnumerator _addMegaphone(int addVal, string menuCode) {
		GameInfo			giObj		= GameInfo.getGameInfo();			// ゲーム情報取得クラス
		RequestClass		rcObj		= RequestClass.getRequestClass();	// DB操作のためのリクエストクラス

		// Exits with an alert before any button is hidden, so nothing needs restoring.
		if (!giObj || !rcObj) {
			displayAlert("ゲームの状態が正しくありません。メガホンの処理に失敗しました。");
			yield break;
		}

		// isActive is indexed by sibling index and records every child's activeSelf. Only children
		// with a Button are hidden here and restored later, so other children keep their state.
		// Example: children [BtnA active, Label, BtnB inactive] end as BtnA active and BtnB
		// inactive.
		bool[] isActive = new bool[transform.childCount];
		foreach (Transform trans in transform) {
			Button btnObj = trans.GetComponent<Button>();
			isActive[trans.GetSiblingIndex()] = trans.gameObject.activeSelf;
			if (btnObj) {
				trans.gameObject.SetActive(false);
			}
		}

		// The purchase menu id is fixed at 1.
		int menuId = 1;

		string	urlPath		= "tigers/if.php?action=changeMegaphone";
		// Every value is sent as a JSON string, e.g. addVal 1000 gives "amount":"1000".
		string	paramJson	= "{" + 
			"\"user_id\":\"" 			+ giObj.localData.userId	+ "\", " +
			"\"change_type\":\"" 		+ CHG_MP_TYPE_BUY.ToString()+ "\", " +
			"\"change_type_id\":\"" 	+ menuId.ToString()			+ "\", " +	// 購入メニューIDは常に1
			"\"change_type_value\":\"" 	+ 1.ToString()				+ "\", " +	// change_type_valueは購入メニューIDなので1
			"\"amount\":\"" 			+ addVal.ToString()			+ "\"" + 
			"}";

		// Clears the shared request object's previous result before this request.
		rcObj.clearResult();
		yield return StartCoroutine(rcObj.serverRequest(urlPath, paramJson, string.Empty, string.Empty, true, false));
		string	resJson		= rcObj.getResult();
		string	errmsg		= string.Empty;

		try {
			JsonData				resData			= JsonMapper.ToObject(resJson);
	
			// A result of 0 is turned into an exception carrying the server's errmsg. Parse or
			// cast errors land in the same catch, so errmsg holds the text for every failure and
			// stays empty on success.
			if (0 == (int)resData["result"]) {
				string ss = (string)resData["errmsg"];
				throw new Exception((string)resData["errmsg"]);
			}
		} catch (Exception e) {
			errmsg = e.Message;
		}

		// The buttons are restored before the outcome message, on both success and failure.
		foreach (Transform trans in transform) {
			Button btnObj = trans.GetComponent<Button>();
			if (btnObj) {
				trans.gameObject.SetActive(isActive[trans.GetSiblingIndex()]);
			}
		}

		if (0 < errmsg.Length) {
			displayAlert(errmsg);
		}else {
			displayMsgBox("メガホンを購入しました。");
		}
	}

//*****************************************************
// アラートバー表示
//*****************************************************
	public void displayMsgBox(string msg) {
		msgBox.displayMsgBox(msg, null);
		// Requires a direct child named "BtnReturn"; it stays hidden until hideMsgBox runs.
		this.transform.FindChild ("BtnReturn").gameObject.SetActive (false);
	}

//*****************************************************
// アラートバー非表示
//*****************************************************
	public void hideMsgBox() {
		msgBox.hideMsgBox();
		this.transform.FindChild ("BtnReturn").gameObject.SetActive (true);
	}

	public void displayAlert(string msg) {
		msgBox.displayMsgBox(msg, null);
	}

	public void hideAlert() {
		msgBox.hideMsgBox();
	}
}
