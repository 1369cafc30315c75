/*
 * Holds one quest's master record; setDBData copies every field from a LitJson object and returns
 * with fields unchanged on null.
 */
using UnityEngine;

/// <summary>
/// クエスト情報が格納されるクラス
/// </summary>
public class MQuest
{
	//クエストタイプの定義
	private const int QUEST_NONE = 0;//指定なし
	private const int QUEST_NORMAL = 1;//通常イベント(１回きり)
	private const int QUEST_SPECIAL = 2;//特別イベント(何度も行える)

	public int questId = 0;
	public string questName = "";
	public string questDetail = "";
	public int questType;
	public int questNumber = 0;
	public int preQuestId = 0;
	public int status = 0;

	public MQuest()
	{
	}
	public void init()
	{
		questId = 0;
		questName = "";
		questDetail = "";
		// Unlike the field initialiser, which leaves questType at 0 (QUEST_NONE), init sets it to
		// QUEST_NORMAL, value 1.
		questType = QUEST_NORMAL;
		questNumber = 0;
		preQuestId =0;
		status = 0;
	}
	public void setDBData(LitJson.JsonData questJson)
	{
		
		if(questJson ==null)
		{
			return;
		}
		questId = (int)questJson["quest_id"];
		questName = (string)questJson["quest_name"];
		questDetail = (string)questJson["quest_detail"];
		questType = (int)questJson["quest_type"];
		questNumber = (int)questJson["quest_number"];
		preQuestId = (int)questJson["pre_quest_id"];
		status = (int)questJson["status"];
	}
}
