/*
 * Caches the quest, stage and opposing pitcher masters fetched from the server. Each fetch runs as
 * a coroutine, so callers return before the data arrives. selectQuest loads the stages of one
 * quest into stageMaster and questStages. selectStage needs its stage already loaded, because it
 * looks up that stage's npcPitcherId before loading the pitcher. The dictionaries only grow,
 * entries with the same id are replaced, and npcPitcher holds the pitcher loaded last.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// クエスト情報取得・更新クラス
/// </summary>
public class Quest : MonoBehaviour
{
    public	NpcPitcher					npcPitcher;
	public	int							selectQuestId;
	public	int							selectStageId;
	public	bool						backFromGameOver;
	public	Dictionary<int, QuestMaster>		questMaster		= new Dictionary<int, QuestMaster>();
	public	Dictionary<int, StageMaster>		stageMaster		= new Dictionary<int, StageMaster>();
	public	Dictionary<int, int[]>		questStages		= new Dictionary<int, int[]>();

    /// <summary>
    /// 初期処理
    /// </summary>
    public void init()
    {
		StartCoroutine (getQuest());
	}

    /// <summary>
    /// 広告を見たかどうか
    /// </summary>
	public void ChangeForAdFlg(bool val)
	{
		this.backFromGameOver = val;
	}
	
	/// <summary>
	/// クエスト情報をセット
	/// </summary>
	public void selectQuest(int id)
	{
		selectQuestId		= id;
		StartCoroutine (getStage(selectQuestId));
	}

	/// <summary>
	/// ステージ情報をセット
	/// </summary>
	public void selectStage(int id)
	{
		selectStageId		= id;
		// Throws KeyNotFoundException when getStage has not yet loaded this stage id.
		StartCoroutine (getNpcPitcher(stageMaster[selectStageId].npcPitcherId));
	}

    /// <summary>
    /// クエスト情報取得
    /// </summary>
    public IEnumerator getQuest()
    {
        RequestClass            	rcObj               = RequestClass.getRequestClass();
		string                    	urlPath             = "tigers/if.php?action=getQuest";
		string                    	paramJson       	= string.Empty;

		rcObj.clearResult();
		yield return StartCoroutine(rcObj.serverRequest(urlPath, paramJson, string.Empty, string.Empty, true, false));
		string		mastersJson						= rcObj.getResult();
		// The literal text false marks a failed or empty response; in that case the caches are
		// left as they were.
		if(mastersJson != "false")
		{
            JsonData        mastersJsonData     = JsonMapper.ToObject(mastersJson);
			int		cntNum							= mastersJsonData.Count;
			for(int ii=0; ii<cntNum; ii++)
			{
				JsonData        data                = mastersJsonData[ii];
				// Keyed by quest_id, so a repeated id keeps the last row.
				questMaster[(int)data["quest_id"]]	= new QuestMaster ();
				questMaster[(int)data["quest_id"]].setVal(data);
			}
		}
    }

    /// <summary>
    /// ステージ情報取得
    /// </summary>
    public IEnumerator getStage(int questId)
    {
        RequestClass                rcObj               = RequestClass.getRequestClass();
		string                      urlPath             = "tigers/if.php?action=getStage";
		string                      paramJson			= "{\"quest_id\":" + questId + "}";

		rcObj.clearResult();
		yield return StartCoroutine(rcObj.serverRequest(urlPath, paramJson, string.Empty, string.Empty, true, false));
		string		mastersJson						    = rcObj.getResult();
		if(mastersJson != "false")
		{
            JsonData        mastersJsonData     = JsonMapper.ToObject(mastersJson);
			int		cntNum							    = mastersJsonData.Count;
			// Stage ids are kept in response order and replace any earlier list for this quest.
			questStages [questId]				    = new int[cntNum];
			for(int ii=0; ii<cntNum; ii++)
			{
				JsonData        data                = mastersJsonData[ii];
                int             stageId             = (int)data ["stage_id"];
				stageMaster[stageId]	            = new StageMaster ();
				stageMaster[stageId].setVal(data);
				questStages[questId][ii]            = stageId;
			}
		}
    }

    /// <summary>
    /// 敵投手情報取得
    /// </summary>
    public IEnumerator getNpcPitcher(int id)
    {
        RequestClass				rcObj               = RequestClass.getRequestClass();
		string						urlPath             = "tigers/if.php?action=getNpcPitcher";
		string						paramJson			= "{\"npc_pitcher_id\":" + id + "}";

		rcObj.clearResult();
		yield return StartCoroutine(rcObj.serverRequest(urlPath, paramJson, string.Empty, string.Empty, true, false));
		string		mastersJson						= rcObj.getResult();
		if(mastersJson != "false")
		{
			JsonData        mastersJsonData			= JsonMapper.ToObject(mastersJson);
			// A new object is made on each successful response, so a failed request leaves the
			// previous pitcher in place.
			npcPitcher						        = new NpcPitcher ();
			npcPitcher.setVal(mastersJsonData);
		}
    }
}
