/*
 * Restores a player's condition after a confirmation dialog, paid either with a recovery item or
 * with 100 megaphones. Other code stores the target player id and the panel to update. The two
 * recovery methods check what the user holds, and the dialog callbacks start _recoveryCondition
 * with the item id, or 0 for megaphones. That coroutine sends the request, copies the returned
 * condition and remaining amount into GameInfo, updates the panel texts and icon, shows a message
 * and hides the recovery panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LitJson;
using System.Collections;

public class TeamEditAcquirer : MonoBehaviour {

	public Canvas canvas;
	public int targetPlayerId;

	private GameObject goParent;		// 変更対象の親エレメント

	void Start () {
	}
	
	void Update () {
	}

	public void setTargetPlayerId(int playerId) {
		this.targetPlayerId = playerId;
	}

	public void setUpdateObject(GameObject parent) {
		this.goParent = parent;
	}

	public void OpenConditionRecoveryPanel() {
		// Matches direct children of the canvas by name and shows each one called
		// ConditionRecoveryPanel.
		foreach (Transform child in this.canvas.transform) {
			GameObject goPanel = child.gameObject;
			if(goPanel.name == "ConditionRecoveryPanel") {
				goPanel.SetActive(true);
			}
		}
	}


	public void CloseConditionRecoveryPanel() {
			foreach (Transform child in this.canvas.transform) {
				if(child.gameObject.name == "ConditionRecoveryPanel") {
					child.gameObject.SetActive(false);
				}
			}
	}


	public void recoveryConditionByItem() {
		// A target id of 0 or less means no player is chosen, so nothing happens.
		if(this.targetPlayerId <= 0) {
			return;
		}
		
		GameInfo giObj = GameInfo.getGameInfo();
		MessageBox msgBox = MessageBox.getMsgBox();

		// 調子回復アイテムを現在所持しているかチェックする
		int myRecoveryItem = giObj.getUserItemCount(UserItem.ITEM_RECOVERY_CONDITION);
		if (0 < myRecoveryItem) {
			UserItem recoveryItem = giObj.userItems[UserItem.ITEM_RECOVERY_CONDITION];
			string msg = recoveryItem.itemName + "を現在" + myRecoveryItem + "個所有しております。\n" + recoveryItem.itemName + "を使用して調子を回復させますか？";
			msgBox.displayMsgBoxWithCancel(msg, this.callbackRecoveryConditionByItem);
		} else {
			msgBox.displayMsgBox("調子回復アイテムを所有しておりません。", null);
		}
	}
	
	public void recoveryConditionByMegaphone() {
		if(this.targetPlayerId <= 0) {
			return;
		}
		
		GameInfo giObj = GameInfo.getGameInfo();
		MessageBox msgBox = MessageBox.getMsgBox();

		int myMegaphone = giObj.localData.megaphone;

		// 100メガホン消費して調子回復を行う
		if (100 <= myMegaphone) {
			string msg = "メガホンを" + 100 + "消費して調子を回復させますか？";
			msgBox.displayMsgBoxWithCancel(msg, this.callbackRecoveryConditionByMegaphone);
		} else {
			msgBox.displayMsgBox("メガホンが足りません。", null);
		}
	}
	
	/// <summary>
	/// 調子回復アイテムを使用して調子回復を行うのコールバック
	/// </summary>
	private void callbackRecoveryConditionByItem(int result) {
		if(MessageBox.RESULT_OK == result) {
			this.StartCoroutine(this._recoveryCondition(UserItem.ITEM_RECOVERY_CONDITION));
		}
	}

	/// <summary>
	/// メガホンを使用して調子回復を行うのコールバック
	/// </summary>
	private void callbackRecoveryConditionByMegaphone(int result) {
		if(1 == result) {
			// Item id 0 is sent for a megaphone payment, and the response uses 0 the same way.
			this.StartCoroutine(this._recoveryCondition(0));
		}
	}
	
	/// <summary>
	/// 調子回復の実処理を行う
	/// </summary>
	private IEnumerator _recoveryCondition(int itemId) {
		int playerId = this.targetPlayerId;
		GameInfo giObj = GameInfo.getGameInfo();
		RequestClass rcObj = RequestClass.getRequestClass();

		string urlPath = "tigers/if.php?action=recoveryCondition";
		string paramJson = "{\"user_id\":\""
			+ giObj.localData.userId
				+ "\", \"player_id\":\""
				+ playerId
				+ "\", \"item_id\":\""
				+ itemId
				+ "\"}";
		rcObj.clearResult();
		yield return StartCoroutine(rcObj.serverRequest(urlPath, paramJson, string.Empty, string.Empty, true, false));

		// 結果の解析（必要な情報の更新はサーバの方で行っているので、
		// ローカルの方は表示系の情報を更新すればよい）
		string resultJson = rcObj.getResult();
		// A literal false response or a result of 0 throws. This ends the coroutine before any
		// local data, panel text or message is changed.
		if ("false" == resultJson) {
			throw new System.Exception("調子回復に失敗しました。");
		}
		JsonData resData = JsonMapper.ToObject(resultJson);
		if ((int)resData["result"] == 0) {
			throw new System.Exception("調子回復に失敗しました。");
		}

		// ローカルの情報を更新する
		giObj.members[playerId].cond = (int)resData["cond"];

		int preAmount = (int)resData["pre_amount"];
		int postAmount = (int)resData["post_amount"];
		string msg = string.Empty;
		// The branch follows the item id in the response. For the recovery item, post_amount
		// becomes the item count; for 0, it becomes the megaphone count and the display is
		// refreshed.
		if ((int)resData["item_id"] == UserItem.ITEM_RECOVERY_CONDITION) {
			giObj.userItems[UserItem.ITEM_RECOVERY_CONDITION].amount = postAmount;
			UserItem item = giObj.userItems[UserItem.ITEM_RECOVERY_CONDITION];
			msg = item.itemName + "を使用して調子を全快させました！";
		} else if ((int)resData["item_id"] == 0){
			giObj.localData.megaphone = postAmount;
			giObj.displayMegaphone();
			msg = 100 + "メガホン消費して調子を全快させました！";
		} else {
			msg = "調子を全快させました！";
		}

		// Without a stored panel, only GameInfo is updated. The icon comes from TeamEdit's range
		// lookup, found through the CanvasContent tag, so it matches the icons on the order
		// screen.
		if(null != this.goParent) {
			// 表示情報を変更する
			Text preText = this.goParent.transform.FindChild("PreText").GetComponent<Text>();		
			Text conTime = this.goParent.transform.FindChild("con_time").GetComponent<Text>();		
			Text postText = this.goParent.transform.FindChild("PostText").GetComponent<Text>();

			Image conIcon = this.goParent.transform.FindChild("Image").GetComponent<Image>();
			
			preText.text = TeamEdit.TEXT_FULL_CONDITION;
			conTime.text = string.Empty;
			postText.text = string.Empty;

			TeamEdit teamEdit = GameObject.FindGameObjectWithTag("CanvasContent").GetComponent<TeamEdit>();
			teamEdit.setConditionIcon(giObj.members[playerId].cond, conIcon);
		}

		MessageBox msgBox = MessageBox.getMsgBox();
		msgBox.displayMsgBox(msg, null);

		// 調子回復パネルを閉じる
		this.CloseConditionRecoveryPanel();
	}
}
