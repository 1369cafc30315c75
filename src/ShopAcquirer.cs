using UnityEngine;
using System.Collections;
using LitJson;

//*****************************************************
// ショップメニュー操作クラス
//*****************************************************
public class ShopAcquirer : MonoBehaviour {

	private const int ERASE_AD_MEGAPHONE_COST = 500;	// 広告非表示に必要なメガホンの数
	private const string NEED_ITEM_NAME = "メガホン";		// 必要アイテム名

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
		if(result == 1) {
			StartCoroutine(EraseAdProcess());
		}
	}

//*****************************************************
// 広告をイレースする処理
//*****************************************************
	private IEnumerator EraseAdProcess() {

		CheckLocalNoAdFlg();			// 広告非表示フラグをチェック

		yield return new WaitForSeconds(0f);
	}

//*****************************************************
// 広告非表示フラグを上書き
//*****************************************************
	private IEnumerator EraseAdOverwrite() {

		yield return new WaitForSeconds(0f);
	}

//*****************************************************
// ローカルフラグをチェック
//*****************************************************
	private void CheckLocalNoAdFlg() {
		if (giObj.localData != null) {
			bool noAdFlg = (giObj.localData.noAd == 1) ? false : true;
			btnAdVisible.SetActive(noAdFlg);
		}
	}

//*****************************************************
// 広告表示を確認するパネルを開く
//*****************************************************
	public void OpenAdVisible() {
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
