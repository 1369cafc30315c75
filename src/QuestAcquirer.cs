/*
 * Builds the quest selection list. Start reads the cleared stage, derives the quest type number
 * and loads quests; ButtonChangeQuestType switches between the normal and special types and
 * reloads. Loading runs in two steps: getAllQuestsData asks the server for quests of
 * questTypeCurrNum and replaces giObj.quests, then LoadQuests makes one QuestButton per quest. A
 * button's click comes back through EnterIntoTheQuest, which selects the quest and moves to the
 * stage scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LitJson;
using System.Collections.Generic;

/// <summary>
/// クエスト取得
/// </summary>
public class QuestAcquirer : MonoBehaviour
{
    private     const string                        NORMAL_STRING                   = "normal";
    private     const string                        SPECIAL_STRING                  = "special";

    /// <summary>
    /// Type numbers sent to the server as the type parameter. 0 is used when neither flag is set.
    /// </summary>
    private     const int                           NORMAL_QUEST_NUM                = 1;
    private     const int                           SPECIAL_QUEST_NUM               = 2;

    private     const int                           OTHER_QUEST_NUM                 = 0;

    public      Canvas                              canvas;

    public      string                              questButtonPrefabName           = "QuestButton";

    [SerializeField] private int                    questTypeCurrNum                = NORMAL_QUEST_NUM;
    private                 bool                    nQuestTypeFlg                   = true;
    [System.NonSerialized] public GameInfo          giObj;
    [System.NonSerialized] public GameObject        questContents;

    /// <summary>
    /// Number of quests in the last response. It is 0 after a failed or empty fetch, which skips
    /// building buttons.
    /// </summary>
    private                 int                     displayQuestCount;

    private                 int                     clearedStageId;

    private                 bool                    spQuestTypeFlg                  = false;

	/// <summary>
	/// 初期処理
	/// </summary>
	void Start()
    {
        giObj                           = GameInfo.getGameInfo();
        if(null != giObj.localData) {
            // Negative values become 0.
            clearedStageId              = 0         < giObj.localData.clearedStage  ? giObj.localData.clearedStage : 0;
        }
        questContents                   = canvas.transform.FindChild("QuestPlate/QuestContents").gameObject;
        QuestFlgCheck();
        StartCoroutine(LoadQuests());
	}

    /// <summary>
    /// クエストタイプ判定
    /// </summary>
    private void QuestFlgCheck()
    {
        // The special flag takes precedence over the normal flag; with both false the type is 0.
        if (true == spQuestTypeFlg)
        {
            questTypeCurrNum = SPECIAL_QUEST_NUM;
        }
        else if (this.nQuestTypeFlg == true)
        {
            questTypeCurrNum = NORMAL_QUEST_NUM;
        }
        else
        {
            questTypeCurrNum = OTHER_QUEST_NUM;
        }
    }

    public void ButtonChangeQuestType()
    {
        Transform QuestList         = canvas.transform.FindChild("QuestPlate/QuestContents").transform;
        foreach (Transform child in QuestList)
        {
            // Removes every quest button before the list is reloaded.
            Destroy(child.gameObject);
        }

        Text tempTxt                = canvas.transform.FindChild("QuestType").GetComponentInChildren<Text>();
        // Toggles between the two types and labels the button with the type now selected. From
        // type 0 the label is cleared and the type stays 0.
        switch (questTypeCurrNum)
        {
            case SPECIAL_QUEST_NUM:
                tempTxt.text        = NORMAL_STRING;
                questTypeCurrNum    = NORMAL_QUEST_NUM;
                break;
            case NORMAL_QUEST_NUM:
                tempTxt.text        = SPECIAL_STRING;
                questTypeCurrNum    = SPECIAL_QUEST_NUM;
                break;
            default:
                tempTxt.text        = string.Empty;
                break;
        }

        // The flags are rebuilt from the new number, so QuestFlgCheck gives back the same number.
        spQuestTypeFlg              = (SPECIAL_QUEST_NUM == questTypeCurrNum) ? true  : false;
        nQuestTypeFlg               = (NORMAL_QUEST_NUM  == questTypeCurrNum) ? true  : false;
        QuestFlgCheck();

        StartCoroutine(LoadQuests());
    }

    /// <summary>
    /// クエスト読み込み
    /// </summary>
    /// <returns></returns>
    public IEnumerator LoadQuests()
    {
        yield return StartCoroutine(getAllQuestsData());

        // Builds one button per entry in giObj.quests.
        if(0 < displayQuestCount) {
            //データロード成功時
            foreach(KeyValuePair <int, MQuest> que in giObj.quests) {
                GameObject prefab   = (GameObject)Resources.Load("Prefabs/"+questButtonPrefabName);
                Transform conT      = questContents.transform;
                GameObject clone    = Instantiate(prefab, conT.position, conT.rotation) as GameObject;
                // Each button gets the quest id its click reports back, and the quest name as its
                // label.
                clone.transform.GetComponent<QuestButton>().btnQuestId = que.Value.questId;
                clone.transform.SetParent (conT, false);
                
                //クエストのボタン名称を表示する
                Text cloneText      = clone.gameObject.GetComponentInChildren<Text>();
                cloneText.fontSize  = 48;
                cloneText.text      = que.Value.questName;
            }
		}
	}

    /// <summary>
    /// クエスト情報取得
    /// </summary>
	public IEnumerator getAllQuestsData()
	{
		RequestClass				rcObj				= RequestClass.getRequestClass();
		// Throws only when game info exists but the request object does not. With neither, the
		// fetch is skipped and displayQuestCount keeps its old value.
		if(null != giObj && !rcObj) {
			throw new System.Exception("通信処理モジュールが正常に動作していません。");
		}

		//クエストリスト取得
		int			confClearedStageId		= 0	== clearedStageId ? 1 : clearedStageId;
        Debug.Log("confClearedStageId: " + confClearedStageId);
		if(rcObj)
		{
			string					urlGetPath			= "tigers/if.php?action=getQuest";
			// Both values are sent as JSON strings.
			string					paramGetJson		= "{\"type\":\"" + questTypeCurrNum.ToString() + "\", \"cleared_stage_id\":\"" + confClearedStageId.ToString() + "\"}";
			rcObj.clearResult();
			yield return StartCoroutine(rcObj.serverRequest(urlGetPath, paramGetJson, string.Empty, string.Empty, true, false));
			string		getJson									= rcObj.getResult();
			JsonData	getData									= getJson != "false" ? JsonMapper.ToObject(getJson) : null;
			// A response of false leaves displayQuestCount at 0 and keeps the previous
			// giObj.quests.
			displayQuestCount									= null != getData ? getData.Count	: 0;
			if(0 < displayQuestCount) {
				giObj.quests = new Dictionary<int, MQuest>();
				// Rows are added from last to first through addMQuest.
				int ii = getData.Count-1;
				while (ii >= 0) {
					MQuest		questData		= new MQuest();
					questData.setDBData(getData[ii]);
					giObj.addMQuest(questData);
                    ii--;
                }
			}
		}
	}
	
	/// <summary>
	/// クエスト挑戦設定
	/// </summary>
	public void EnterIntoTheQuest(int questId)
	{
		// The sound plays only when the SE volume setting equals 1.
		if (AudioManager.volumeSE == 1) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("button_kettei2", 0);
		}

		// Non-positive ids only play the sound. For a valid id, the stage fetch is started before
		// the scene change, and the current scene name is stored for going back.
		if(0 < questId) {
			giObj.menuType						= GameInfo.MENU_TYPE_QUEST;
			giObj.quest.selectQuest(questId);
			ButtonCs.historySecenName           = Application.loadedLevelName;
			ButtonCs.Load("Stages");
		}
	}
}
