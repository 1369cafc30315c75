/*
 * Drives the training screen of the member cards UI: it fills the note-item list and the skill
 * list, and raises a player's technique or power by spending experience. Start runs setup only
 * when a TeamMemberAcquirer on the same GameObject reports training state 1. During setup it finds
 * the panels under CanvasMemberCardsUI, starts building the note list and hides both panels.
 * setPrefabData builds both lists by reusing existing child rows before instantiating new ones.
 * GetMNFirstData fills the skill list and caches skContentsObj, which updateBtnGetSkill needs. The
 * ability buttons open a confirmation dialog, whose OK callback runs UpAbility against the server
 * and redraws the player detail texts.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;

public class TrainingManager : MonoBehaviour
{
	// マートンメモ画面関連
	private GameObject murtonNotePanelObj;			// マートンメモ UI
	private GameObject mnContentsObj;				// マートンメモ(背景画像)オブジェクト
	private GameObject objUpPowerPanel;
	private GameObject objUpTechniquePanel;

	// スキル獲得画面関連
	private GameObject skillTrainingPanelObj;		// スキル獲得 UI
	private GameObject skContentsObj;				// スキル獲得(背景画像)オブジェクト

	/// <summary>
	/// Values for the trainingType argument of GetMNFirstData; only TRAINING_GET_SKILL is acted on
	/// there.
	/// </summary>
	public const int	TRAINING_USE_MURTONNOTE = 1;	// マートンメモ使用
	public const int	TRAINING_GET_SKILL      = 2;	// スキル獲得

	public const string MURTONNOTE_STRING_NAME = "マートンノート";
	public const string MURTONNOTE_STRING_COUNT_PRE  = "(所持数 ";
	public const string MURTONNOTE_STRING_COUNT_POST = ")";
	public const string POST_MSG_ABILITY_IS_MAX = "はこれ以上上がりません。";

	// 能力
	private const int ABILITY_TECHNIQUE = 1;	// 巧打
	private const int ABILITY_POWER     = 2;	// 長打

	// マートンメモ関連
	[System.NonSerialized]
	public const string MURTONNOTE_PNL_PREFABNAME = "TrainingMurtonNotePanel";

	// スキル獲得関連
	[System.NonSerialized]
	public const string SKILL_PNL_PREFABNAME = "TrainingSkillPanel";

	/// <summary>
	/// Set in Start; while it is null, Start skips all panel setup and Update returns at once.
	/// </summary>
	[System.NonSerialized]
	public GameInfo   giObj;

	/// <summary>
	/// Any inspector value is replaced in Start by the component found on this GameObject.
	/// </summary>
	[SerializeField]
	private TeamMemberAcquirer teamMemberAcq;		// チームメンバー取得

	// Use this for initialization
	void Start()
	{
		// GameInfo取得
		giObj = GameInfo.getGameInfo();
		// Without GameInfo the panel lookups below never run, and the panel fields stay null.
		if (null == giObj) {
			return;
		}

		// If no TeamMemberAcquirer sits on this object, this is null and the training panels are
		// not looked up.
		teamMemberAcq = this.gameObject.GetComponent<TeamMemberAcquirer>();

		// トレーニング関連の画面要素取得
		if ( teamMemberAcq != null && teamMemberAcq.isTrainingStat == 1 ) {
			// トレーニング画面（マートンメモ使用、スキル獲得）
			GameObject goCanvasMemberCardsUI = GameObject.Find("CanvasMemberCardsUI").gameObject;
			skillTrainingPanelObj = goCanvasMemberCardsUI.transform.FindChild("SkillTrainingPanel").gameObject;
			murtonNotePanelObj    = goCanvasMemberCardsUI.transform.FindChild("MurtonNotePanel").gameObject;

			// マートンメモ対応
			mnContentsObj  = murtonNotePanelObj.transform.FindChild("MurtonNoteWindow/MNBase/MNContents").gameObject;
			// The note list is built at startup, so it is already filled when the panel is opened.
			StartCoroutine(getMurtonNoteData(mnContentsObj));

			// 巧打、長打
			objUpPowerPanel     = goCanvasMemberCardsUI.transform.FindChild("PlayerDetail/TrainingPnl/UpPowerPanel").gameObject;
			objUpTechniquePanel = goCanvasMemberCardsUI.transform.FindChild("PlayerDetail/TrainingPnl/UpTechniquePanel").gameObject;

			// Both panels start hidden; the list coroutine keeps running because it belongs to
			// this component, not to the panels.
			skillTrainingPanelObj.SetActive( false );
			murtonNotePanelObj.SetActive( false );
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (null == giObj) {
			return;
		}
	}

	/// <summary>
	/// Only TRAINING_GET_SKILL is handled, and any other type does nothing; the panel lookups are
	/// cached, so skContentsObj stays set for updateBtnGetSkill.
	/// </summary>
	public void GetMNFirstData(int trainingType, int playerId=0) {

		// トレーニング関連の画面要素取得
		if ( teamMemberAcq != null && teamMemberAcq.isTrainingStat == 1 ) {
			GameObject goCanvasMemberCardsUI = GameObject.Find("CanvasMemberCardsUI").gameObject;
			switch( trainingType ) {
			case TRAINING_GET_SKILL:
				// スキル獲得対応
				skillTrainingPanelObj   = skillTrainingPanelObj   == null ? goCanvasMemberCardsUI.transform.FindChild("SkillTrainingPanel").gameObject                   : skillTrainingPanelObj;
				skContentsObj           = skContentsObj           == null ? skillTrainingPanelObj.transform.FindChild("SkillTrainingWindow/SKBase/SKContents").gameObject   : skContentsObj;

				StartCoroutine(getSkillData(skContentsObj,playerId));
				break;
			}
		}
	}

	// マートンメモデータ取得用
	public IEnumerator getMurtonNoteData(GameObject contentPnl)
	{
		// マートンノートを使用した際に、減算されたマートンノートを更新する為に、ここでもユーザーアイテムを更新する
		yield return StartCoroutine(giObj.getUserItem( null, UserItem.ITEM_EFFECT_TYPE_GET_EXP ));

		yield return StartCoroutine(setPrefabData(MURTONNOTE_PNL_PREFABNAME, contentPnl ));
	}

	// マートンノートの情報を動的に追加する処理
	private IEnumerator setPrefabData(string prefabName, GameObject conObj, int playerId=0 ) {

		// 複製用オブジェクトをResourcesから取得
		GameObject prefab = (GameObject)Resources.Load("Prefabs/" + prefabName);

		// 複製されたオブジェクトの親
		var conT = conObj.transform;

		// 既存の子オブジェクト数を取得し、インデックス変数初期化
		var cntRecordObj = conT.childCount;
		var iRecord = 0;

		switch( prefabName ) {
		case MURTONNOTE_PNL_PREFABNAME:

			// リストが空ならメッセージ表示
			GameObject goMNMsg = murtonNotePanelObj.transform.FindChild("Message").gameObject;
			// The "empty" message shows only when no owned item has the experience-gain effect
			// type.
			goMNMsg.SetActive (!giObj.userItems.Values.Any (item => item.effectType == UserItem.ITEM_EFFECT_TYPE_GET_EXP));

			// リストが３つ未満ならスクロールバーを非表示
			GameObject goMNMsgSc = murtonNotePanelObj.transform.FindChild("MurtonNoteWindow/MNBase/Scrollbar").gameObject;
			// Shown when userItems holds three or more entries of any effect type.
			goMNMsgSc.SetActive (3 <= giObj.userItems.Count);

				// 所持アイテムの数だけ処理をループする
				foreach ( var pair in giObj.userItems ) {
					UserItem userItem = pair.Value;

					// マートンメモ以外は除外（マートンメモはアラテフ固定）
					if (userItem.effectType != UserItem.ITEM_EFFECT_TYPE_GET_EXP) {
						continue;
					}

					// プレハブは既にあれば取得、無ければ複製し子オブジェクトへ追加
					GameObject prefabPnl = null;
					// With 2 existing rows and 3 matching items, rows 0 and 1 are reused and a
					// third is instantiated; with 4 rows and 1 item, rows 1 to 3 are hidden below.
					if (iRecord < cntRecordObj) {
						prefabPnl = conT.GetChild(iRecord).gameObject;
						prefabPnl.SetActive(true);
					} else {
						prefabPnl = Instantiate(prefab, conT.position, conT.rotation) as GameObject;
						prefabPnl.transform.SetParent(conT, false);
					}

					// インデックス＋１
					iRecord = iRecord + 1;

					// プレハブのスクリプト経由でプレファブオブジェクトに値をセットする
					MurtonNotePanel MNP = prefabPnl.transform.GetComponent<MurtonNotePanel>();
					// The row script keeps the item id, name and effect value for its own button
					// handling.
					MNP.btnItemId = userItem.itemId;	// アイテムマスタのID
					MNP.itemName  = userItem.itemName;	// マートンノートの名称
					MNP.btnExp    = userItem.effectValue;
					
					// プレハブのオブジェクトにデータをセットする
					prefabPnl.transform.FindChild("NoteName").GetComponent<Text>().text  = userItem.itemName;											// ノート名
					prefabPnl.transform.FindChild("NoteHave").GetComponent<Text>().text  = MURTONNOTE_STRING_COUNT_PRE + userItem.amount.ToString() + MURTONNOTE_STRING_COUNT_POST;	// 所持数
					prefabPnl.transform.FindChild("NoteText").GetComponent<Text>().text  = userItem.itemDetail;											// 説明文

					// The use button is shown only while at least one note is held.
					prefabPnl.transform.FindChild("BtnUse").gameObject.SetActive( 0 < userItem.amount );
				}

				// 余ったオブジェクトを非表示
				for(int i = iRecord; i < cntRecordObj; i++ ) {
					 // Rows left from an earlier, longer list are hidden; reused rows are shown
					 // again above.
					 conT.GetChild(i).gameObject.SetActive( false );
				}

			break;
		case SKILL_PNL_PREFABNAME:
			// スキルを獲得しているメンバー
			if (giObj.skill.playerSkills.ContainsKey( playerId ) ) {
				foreach ( var pairSkillState in giObj.skill.playerSkills[playerId].skillState ) {
					PlayerSkills.PlayerSkillState skillState = pairSkillState.Value;
					int nextLevel = skillState.getNextLevel();
					// A next level of -1 produces no row for that skill.
					if (nextLevel == -1) {
						continue;
					}
					// The master table is indexed by skill id first, then by level.
					SkillMaster skillM = giObj.skill.skillMaster[skillState.skillId][nextLevel];
					
					// プレハブは既にあれば取得、無ければ複製し子オブジェクトへ追加
					GameObject prefabPnl = null;
					if (iRecord < cntRecordObj) {
						prefabPnl = conT.GetChild(iRecord).gameObject;
						prefabPnl.SetActive(true);
					} else {
						prefabPnl = Instantiate(prefab, conT.position, conT.rotation) as GameObject;
						prefabPnl.transform.SetParent(conT, false);
					}

					// インデックス＋１
					iRecord = iRecord + 1;
					
					// プレハブのスクリプト経由でプレファブオブジェクトに値をセットする
					TrainingSkillPanel TSP = prefabPnl.transform.GetComponent<TrainingSkillPanel>();
					TSP.btnTrainingSkillId = skillState.skillId;
					TSP.btnTrainingSkillInitialLevel = skillState.skillLevelInitial;
					
					// プレハブのオブジェクトにデータをセットする
					prefabPnl.transform.FindChild("SkillName").GetComponent<Text>().text  = skillM.skillName;											// スキル名
					prefabPnl.transform.FindChild("SkillLevelInitial").GetComponent<Text>().text  = "Lv."+ nextLevel;		// スキルレベル
					
					// Condition ids of zero or less show "なし"; other ids are looked up in
					// skillConditions.
					string conditionDetail = 0 < skillM.skillCondition ? giObj.skill.skillConditions[skillM.skillCondition] : "なし";
					
					prefabPnl.transform.FindChild("SkillCondition").GetComponent<Text>().text     = conditionDetail;	// 使用条件
					
					int efTecVal   = skillM.getEffectValue(SkillMaster.EFFECT_TARGET_TECHNIQUE);			// 巧打力
					int efPowVal   = skillM.getEffectValue(SkillMaster.EFFECT_TARGET_POWER);			// 長打力
					int efConVal   = skillM.getEffectValue(SkillMaster.EFFECT_TARGET_CONDITION);			// 調子
					int efBsRnVal  = skillM.getEffectValue(SkillMaster.EFFECT_TARGET_BASE_RUN);		// 走塁発生率
					int efStBsRnVal= skillM.getEffectValue(SkillMaster.EFFECT_TARGET_STEAL_BASE_RUN);		// 盗塁成功率
					
					string tec     = 0 < efTecVal  || 0 > efTecVal  ? getStringSkillEffectTarget(SkillMaster.EFFECT_TARGET_TECHNIQUE) + efTecVal   + "　" : "";
					string pow     = 0 < efPowVal  || 0 > efPowVal  ? getStringSkillEffectTarget(SkillMaster.EFFECT_TARGET_POWER) + efPowVal   + "　" : "";
					string con     = 0 < efConVal  || 0 > efConVal  ? getStringSkillEffectTarget(SkillMaster.EFFECT_TARGET_CONDITION) + efConVal   + "　" : "";
					string bsrn    = 0 < efBsRnVal || 0 > efBsRnVal ? getStringSkillEffectTarget(SkillMaster.EFFECT_TARGET_BASE_RUN)        + efBsRnVal  + "%　" : "";
					string stbsrn  = 0 < efStBsRnVal || 0 > efStBsRnVal ? getStringSkillEffectTarget(SkillMaster.EFFECT_TARGET_STEAL_BASE_RUN) + efStBsRnVal + "%　" : "";
					prefabPnl.transform.FindChild("SkillEffect").GetComponent<Text>().text = "効果：" + tec + pow + con + bsrn + stbsrn;
					
					// メガホン必要数
					prefabPnl.transform.FindChild("MegaphoneCount").GetComponent<Text>().text     = 0 < skillM.needMegaphone ? skillM.needMegaphone + "メガホン" : "";
					
					// 経験値
					if      ( 0 < skillM.needExp       ) {
						prefabPnl.transform.FindChild("Ex").GetComponent<Text>().text                 = skillM.needExp.ToString();												// 消費経験値
						prefabPnl.transform.FindChild("Ex_text").GetComponent<Text>().text            = "経験値";
					} else {
						prefabPnl.transform.FindChild("Ex").GetComponent<Text>().text                 = "";												// 消費経験値
						prefabPnl.transform.FindChild("Ex_text").GetComponent<Text>().text            = "";
					}
					// ボタンにスキルIDをセットする
					GameObject goBtnSkill = prefabPnl.transform.FindChild("BtnSkill").gameObject;
					GetSkillButton btnGetSkill = goBtnSkill.GetComponent<GetSkillButton>();
					btnGetSkill.SetPlayerId( playerId );
					btnGetSkill.SetSkillInfo( skillM );
					// When both costs are positive, the megaphone cost wins; the button gets cost
					// type 2 for megaphones, 1 for experience, or 0 for none, and is shown only
					// when the current stock covers the cost.
					if        ( 0 < skillM.needMegaphone ) {
						btnGetSkill.SetSkillCost( skillM.needMegaphone, 2 );
						goBtnSkill.SetActive(skillM.needMegaphone <= giObj.localData.megaphone);
					} else if ( 0 < skillM.needExp ) {
						btnGetSkill.SetSkillCost( skillM.needExp,       1 );
						goBtnSkill.SetActive(skillM.needExp <= giObj.members[playerId].exp);
					} else {
						btnGetSkill.SetSkillCost( 0,                    0 );
						goBtnSkill.SetActive( false );
					}
				}
			}

			// 余ったオブジェクトを非表示
			for(int i = iRecord; i < cntRecordObj; i++ ) {
				// Hides rows left over from a longer earlier skill list.
				conT.GetChild(i).gameObject.SetActive( false );
			}
			break;
		}

		// This zero-second wait is the only yield, and it lets callers wait on the method with
		// yield return.
		yield return new WaitForSeconds(0.0f);
	}

	/**
	 * ボタンの押下可能チェック
	 * メモリを削減するため、スキル獲得ボタンのみ実行
	 */
	public void updateBtnGetSkill() {
		// A non-positive id means no player is selected, so nothing is rechecked; otherwise
		// skContentsObj must already have been set by GetMNFirstData.
		int playerId = teamMemberAcq.selectedPlayerId;
		if ( playerId <= 0 ) {
			return;
		}

		int megaphone = giObj.localData.megaphone;			// メガホン数
		int exp       = giObj.members[playerId].exp;		// 経験値

		// Each active row is rechecked against the current megaphone count and the selected
		// player's experience.
		for(int i = 0; i < skContentsObj.transform.childCount; i++ ) {
			GameObject goTrgPanel = skContentsObj.transform.GetChild(i).gameObject;
			if ( !goTrgPanel.activeSelf ) {
				continue;
			}

			GameObject goBtnSkill = goTrgPanel.transform.FindChild("BtnSkill").gameObject;
			GetSkillButton btnGetSkill = goBtnSkill.GetComponent<GetSkillButton>();

			// Cost type 1 is checked against experience and type 2 against megaphones; a type 0
			// button stays hidden, as setPrefabData left it.
			if        ( btnGetSkill.GetSkillCostType() == 1 ) {
				goBtnSkill.SetActive( btnGetSkill.GetSkillCost() <= exp );
			} else if ( btnGetSkill.GetSkillCostType() == 2 ) {
				goBtnSkill.SetActive( btnGetSkill.GetSkillCost() <= megaphone );
			}
		}
	}

	// スキル取得データ取得
	public IEnumerator getSkillData(GameObject contentPnl, int playerId=0)
	{
		// A real list is built only for a positive player id; otherwise the coroutine just waits
		// zero seconds and ends.
		if ( 0 < playerId ) {
			// playerIdがセットされた場合のみ取得可能なスキルを取得する
			yield return StartCoroutine(teamMemberAcq.getPlayerCanGetSkillData( playerId ));	// スキル

			yield return StartCoroutine(setPrefabData( SKILL_PNL_PREFABNAME, contentPnl, playerId ));
		} else {
			yield return new WaitForSeconds(0.0f);
		}
	}

	/// <summary>
	/// Maps skill effect target constants to their display labels; an unknown target gives an empty
	/// string.
	/// </summary>
	private string getStringSkillEffectTarget(int target) {
		switch ( target ) {
		case SkillMaster.EFFECT_TARGET_TECHNIQUE: return "巧打力";
		case SkillMaster.EFFECT_TARGET_POWER: return "長打力";
		case SkillMaster.EFFECT_TARGET_CONDITION: return "調子";
		case SkillMaster.EFFECT_TARGET_BASE_RUN:
			{
				return "走塁発生率";
			}
		case SkillMaster.EFFECT_TARGET_STEAL_BASE_RUN:
			{
				return "盗塁成功率";
			}
		default: return "";
		}
	}

	private string getStringSkillEffectValue(int value) {
		if ( value < 0 ) {
			return "　" + "" + value;
		} else if ( 0 < value ) {
			return "　" + "＋" +  value;
		}
		return "";
	}

	// レベル獲得ボタンを押下された時の処理
	public void OnGetTrainingSkill(int skillId) {
		int playerId = teamMemberAcq.selectedPlayerId;
		if (playerId > 0) {
		}
	}

	/**
	 * 巧打をアップします
	 */
	public void OnUpTechniqueBtn() {
		// 現在の巧打取得
		GameObject goAbilityDetailPanel = objUpTechniquePanel.gameObject;
		Text txtBeforeVal   = goAbilityDetailPanel.transform.FindChild("BeforeText").GetComponent<Text>();	// 現在の巧打
		Text txtAfterVal    = goAbilityDetailPanel.transform.FindChild("AfterText").GetComponent<Text>();	// UP後巧打

		MessageBox msgBox = MessageBox.getMsgBox();

		if ( txtBeforeVal.text.Equals( txtAfterVal.text ) ) {
			msgBox.displayMsgBox( "巧打" + POST_MSG_ABILITY_IS_MAX, null );
		} else {
			// The cost is for exactly one step, from the shown value to one above it, matching the
			// upValue of 1 sent by the callback.
			int preVal  = int.Parse(txtBeforeVal.text);						// 現在の巧打
			int upExp   = giObj.getAbilityUpExp(preVal, preVal+1);			// 巧打UPの経験値

			if ( giObj.members[teamMemberAcq.selectedPlayerId].exp < upExp ) {
				msgBox.displayMsgBox( "経験値が不足しています。" , null );
			} else {
				msgBox.displayMsgBoxWithCancel( "経験値を消費して巧打をアップしますか？" , CallbackUpTechnique );
			}
		}
	}

	/**
	 * 長打をアップします
	 */
	public void OnUpPowerBtn() {
		// 現在の長打取得
		GameObject goAbilityDetailPanel = objUpPowerPanel.gameObject;
		// Same flow as the technique handler, applied to the power panel, and confirming through
		// CallbackUpPower.
		Text txtBeforeVal   = goAbilityDetailPanel.transform.FindChild("BeforeText").GetComponent<Text>();	// 現在の長打
		Text txtAfterVal    = goAbilityDetailPanel.transform.FindChild("AfterText").GetComponent<Text>();	// UP後長打

		MessageBox msgBox = MessageBox.getMsgBox();

		if ( txtBeforeVal.text.Equals( txtAfterVal.text ) ) {
			msgBox.displayMsgBox( "長打" + POST_MSG_ABILITY_IS_MAX, null );
		} else {
			int preVal  = int.Parse(txtBeforeVal.text);						// 現在の長打
			int upExp   = giObj.getAbilityUpExp(preVal, preVal+1);			// 長打UPの経験値

			if ( giObj.members[teamMemberAcq.selectedPlayerId].exp < upExp ) {
				msgBox.displayMsgBox( "経験値が不足しています。" , null );
			} else {
				msgBox.displayMsgBoxWithCancel( "経験値を消費して長打をアップしますか？" , CallbackUpPower );
			}
		}
	}

	/// <summary>
	/// Only RESULT_OK starts the one-step upgrade; any other dialog result is ignored.
	/// </summary>
	private void CallbackUpTechnique( int result ) {
		switch ( result ) {
		case MessageBox.RESULT_OK:
			StartCoroutine( UpAbility( ABILITY_TECHNIQUE, 1 ) );
			break;
		}
	}

	private void CallbackUpPower( int result ) {
		switch ( result ) {
		case MessageBox.RESULT_OK:
			StartCoroutine( UpAbility( ABILITY_POWER, 1 ) );
			break;
		}
	}

	/**
	 * 打者能力を経験値を消費してアップします。
	 */
	private IEnumerator UpAbility( int targetAbility, int upValue ) {
		RequestClass rcObj = RequestClass.getRequestClass();

		// 自分を消費してアップする場合は選手ＩＤをセットする
		int targetPlayerId = teamMemberAcq.selectedPlayerId;

		// リクエストを送る
		string urlPath  = "tigers/if.php?action=upAbility";
		// The JSON is built by string concatenation, and every value is sent as a quoted string,
		// including the numeric ids.
		string paramJson = "{\"user_id\":\"" + giObj.localData.userId + "\", \"player_id\":\"" + targetPlayerId + "\", \"target_ability\":\"" + targetAbility + "\", \"up_value\":\"" + upValue + "\"}";
		// The stored result is cleared before the request and read only after the request
		// coroutine has finished.
		rcObj.clearResult();
		yield return StartCoroutine(rcObj.serverRequest(urlPath, paramJson, "", "", true, false));
		string resJson = rcObj.getResult();

		// 取得した能力のJSONパース作業
		string errmsg = "";
		try{
			// サーバから辞書型に変換された情報を取り出す
			JsonData resData        = JsonMapper.ToObject(resJson);
			int result = (int)resData["result"];

			// A result of 0 turns the server's errmsg into an exception, which the catch below
			// shows to the user.
			if ( result == 0 ) {
				throw new Exception((string)resData["errmsg"]);
			}

			// Missing or non-integer fields throw during these casts, before any member data is
			// written.
			int newExp         = (int)resData["exp"];
			int preAbility     = (int)resData["pre_ability"];
			int newAbility      = (int)resData["ability"];
			int maxAbility     = (int)resData["max"];

			// 再取得し各項目を最新にする
			giObj.members[targetPlayerId].exp  			= newExp;
			// Any target other than technique is treated as power.
			if ( targetAbility == ABILITY_TECHNIQUE ) {
				giObj.members[targetPlayerId].technique = newAbility;
			} else {
				giObj.members[targetPlayerId].power     = newAbility;
			}

			// ステータス再描画
			GameObject goPlayerDetail = GameObject.Find("PlayerDetail").gameObject;

			// 経験値再計算
			Text txtExpVal = goPlayerDetail.transform.FindChild("TrainingPnl/ExpVal").GetComponent<Text>();
			txtExpVal.text = newExp.ToString();

			// UP実行対象の能力表示見直し
			GameObject pnlAbility = null;
			string		abilityName = "";
			if ( targetAbility == ABILITY_TECHNIQUE ) {
				pnlAbility  = objUpTechniquePanel.gameObject;
				abilityName = "巧打";
			} else {
				pnlAbility  = objUpPowerPanel.gameObject;
				abilityName = "長打";
			}

			// 次のUP値
			int nextExp                      = giObj.getAbilityUpExp(newAbility, newAbility+1);
			// 経験値消費UP本文
			Text txtUpExp  = pnlAbility.transform.FindChild("ExText").GetComponent<Text>();
			// 能力（変更前）
			Text txtBefore = pnlAbility.transform.FindChild("BeforeText").GetComponent<Text>();
			// 能力（変更後）
			Text txtAfter  = pnlAbility.transform.FindChild("AfterText").GetComponent<Text>();

			txtBefore.text	                 = newAbility.ToString();										// 現在の能力
			// For example, with a new value of 99 and a maximum of 99, both texts read "99" and
			// the cost line becomes the capped message, which the button handlers then detect.
			if ( newAbility < maxAbility ) {
				txtAfter.text
					= (newAbility + 1).ToString();
				txtUpExp.text				 = nextExp.ToString() + "経験値";								// 次のＵＰ必要経験値
			} else {
				txtAfter.text                = newAbility.ToString();										// 現在の能力
				txtUpExp.text
					= abilityName + POST_MSG_ABILITY_IS_MAX;
			}

			// アビリティ再描画
			string rankPath  = "";
			string valuePath = "";
			if ( targetAbility == ABILITY_TECHNIQUE ) {
				rankPath  = "ParameterPnl/ParamBase/TecImg/technique_rank";
				valuePath = "ParameterPnl/ParamBase/TecImg/technique_val";
			} else {
				rankPath  = "ParameterPnl/ParamBase/PowImg/power_rank";
				valuePath = "ParameterPnl/ParamBase/PowImg/power_val";
			}
			// 数値（ランク・数値）
			Text txtNewRank  = goPlayerDetail.transform.FindChild(rankPath).GetComponent<Text>();
			Text txtNewVal   = goPlayerDetail.transform.FindChild(valuePath).GetComponent<Text>();

			// 取得する能力の隣の(~)ランクを再計算する
			string newRank = giObj.getAbilityRank(newAbility);

			txtNewRank.text  = newRank;															// ランクの更新
			txtNewVal.text   = "(" + newAbility + ")";											// 数値の更新

			// 完了メッセージ
			MessageBox msgBox = MessageBox.getMsgBox();
			// The completion message reports the server's previous and new values and the
			// remaining experience.
			string msg  = "経験値を消費して" + abilityName + "をアップしました！" + "\n";
			msg        += abilityName + " : " + preAbility + "=>" + newAbility + "\n";
			msg        += "経験値は " + newExp + " になりました。\n";
			msgBox.displayMsgBox( msg, null );

		} catch (Exception e) {
			// A parse error or server refusal is shown, and the screen keeps its previous values.
			Debug.Log(e.Message);
			MessageBox.getMsgBox().displayMsgBox(e.Message, null);
		}
	}

}
