/*
 * Holds a quest row and its preconditions, filled by setVal from one JSON object. Each
 * precondition row is copied into a QuestPreconditionsMaster by that class's own setVal.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// クエスト基本データクラス
/// </summary>
public class QuestMaster
{
	public	int							questId;
	public	string						questName;
	public	string						questDetail;
	public	int							questType;
	public	int							questNumber;
	public	int							preQuestId;
	public	QuestPreconditionsMaster[]  questPreconditionsMaster;
	
	public QuestMaster(){}

	public void	setVal(JsonData mastersJson)
	{
		questId						= (int)mastersJson["quest_id"];
		questName					= (string)mastersJson["quest_name"];
		questDetail					= (string)mastersJson["quest_detail"];
		questType					= (int)mastersJson["quest_type"];
		questNumber					= (int)mastersJson["quest_number"];
		preQuestId					= (int)mastersJson["pre_quest_id"];

		// The preconditions key must hold an array. With no preconditions the array field is not
		// assigned, so it stays null on a new object.
		int cntNum					= mastersJson ["preconditions"].Count;
		if(0 < cntNum)
		{
			questPreconditionsMaster= new QuestPreconditionsMaster[cntNum];
			// cc always equals ii, so row ii goes to slot ii.
			for(int ii=0, cc=0; ii<cntNum; ii++, cc++)
			{
				JsonData	data							= mastersJson ["preconditions"] [ii];
				questPreconditionsMaster[cc]				= new QuestPreconditionsMaster ();
				questPreconditionsMaster[cc].setVal(data);
			}
		}
	}
}

/// <summary>
/// クエスト達成条件データクラス
/// </summary>
public class QuestPreconditionsMaster
{
	public	int							missionId;
	public	int							stageId;
	public	string						missionName;
	public	int							priority;
	public	int							scalability;
	public	int							addBall;
	public	int							necessity;
	public	int							missionType;
	public	int							missionValue;
	public	int							missionTargetId;
	public	int							bonusExp;
	
	public QuestPreconditionsMaster(){}

	/// <summary>
	/// Every key must be present and hold a value of the cast type.
	/// </summary>
	public void	setVal(JsonData data)
	{
		missionId					= (int)data["mission_id"];
		stageId						= (int)data["stage_id"];
		missionName					= (string)data["mission_name"];
		priority					= (int)data["priority"];
		scalability					= (int)data["scalability"];
		addBall						= (int)data["add_ball"];
		necessity					= (int)data["necessity"];
		missionType					= (int)data["mission_type"];
		missionValue				= (int)data["mission_value"];
		missionTargetId				= (int)data["mission_target_id"];
		bonusExp					= (int)data["bonus_exp"];
	}
}
