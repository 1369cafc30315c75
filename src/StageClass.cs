/*
 * Holds a stage row, its missions and its opposing pitcher, all filled by StageMaster.setVal from
 * one JSON object. The mission getters filter by necessity: 1 marks a mission needed to clear the
 * stage and 2 a bonus. Each text line is the direction phrase from getMissionTargetName followed
 * by the mission name. setVal must run first, because the getters read stageMissionsMaster.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// ステージ情報クラス
/// </summary>
public class StageMaster
{
	public	int							stageId;
	public	int							questId;
	public	int							stageNumber;
	public	string						stageName;
	public	string						stageDetail;
	public	int							stageNumberDisp;
	public	int							preStageId;
	public	int							npcPitcherId;
	public	int							playerNumber;
	public	int							outLimit;
	public	int							ballLimit;
	public	int							initRunner;
	public	int							baseExp;
	
	public StageMissionsMaster[]		stageMissionsMaster;
    /// <summary>
    /// Created with the stage so that setVal can fill it in place.
    /// </summary>
    public NpcPitcher npcPitcher = new NpcPitcher();
	
	public StageMaster(){}

	public void	setVal(JsonData mastersJson)
	{
		stageId						= (int)mastersJson ["stage_id"];
		questId						= (int)mastersJson ["quest_id"];
		stageNumber					= (int)mastersJson ["stage_number"];
		stageName					= (string)mastersJson ["stage_name"];
		stageDetail					= (string)mastersJson ["stage_detail"];
		stageNumberDisp				= (int)mastersJson ["stage_number_disp"];
		preStageId					= (int)mastersJson ["pre_stage_id"];
		npcPitcherId				= (int)mastersJson ["npc_pitcher_id"];
		playerNumber				= (int)mastersJson ["player_number"];
		outLimit					= (int)mastersJson ["out_limit"];
		ballLimit					= (int)mastersJson ["ball_limit"];
		initRunner					= (int)mastersJson ["init_runner"];
		baseExp						= (int)mastersJson ["base_exp"];

		// The pitcher is read from the stage object itself, so a stage row must also carry every
		// pitcher key that NpcPitcher.setVal reads.
		npcPitcher.setVal(mastersJson);

		// With no missions stageMissionsMaster is empty, and the getters below find none.
		int cntNum					= mastersJson ["missions"].Count;
		// The array is always allocated, sized to the number of missions.
		stageMissionsMaster			= new StageMissionsMaster[cntNum];
		if(0 < cntNum)
		{
			for(int ii=0; ii<cntNum; ii++)
			{
                JsonData	data							    = mastersJson ["missions"] [ii];
				stageMissionsMaster[ii]							= new StageMissionsMaster ();
				stageMissionsMaster[ii].setVal(data);
			}
		}
	}

	/// <summary>
	/// 目標取得
	/// 【注】１ステージ複数の場合あり
	/// </summary>
	/// <returns>The main mission name.</returns>
	public string getMainMissionName()
	{
		string	missionName		= string.Empty;
		
		// Needed missions are joined with line breaks. Example: two needed missions with targets 1
		// and 0 give the left-direction phrase plus the first name, a line break, then the second
		// name with no phrase.
		for(int ii=0; ii<stageMissionsMaster.Length; ii++)
		{
            StageMissionsMaster missionData = stageMissionsMaster[ii];
            if (missionData.necessity == StageMissionsMaster.NECESSITY_NEED) {
				if(0 < missionName.Length) {
					missionName	+= "\n";
				}
				missionName		+= missionData.getMissionTargetName() + missionData.missionName;
			}

		}
		return missionName;
	}
	
	/// <summary>
	/// ボーナス・目標取得
	/// 【注】１ステージ複数の場合あり
	/// </summary>
	public string getBonusMissionName()
	{
		string	missionName		= string.Empty;
		
		// Same joining as getMainMissionName, but for bonus missions only.
		for(int ii=0; ii<stageMissionsMaster.Length; ii++)
		{
            StageMissionsMaster missionData = stageMissionsMaster[ii];
            if (missionData.necessity == StageMissionsMaster.NECESSITY_BONUS) {
                if(0 < missionName.Length) {
					missionName	+= "\n";
				}
				missionName		+= missionData.getMissionTargetName() + missionData.missionName;
			}
		}
		return missionName;
	}

	/// <summary>
	/// メイン目標取得
	/// 【注】１ステージ複数の場合あり
	/// </summary>
	/// <returns>The main mission.</returns>
	public StageMissionsMaster getMainMission()
	{
		// Returns the first needed mission in array order, or null when there is none.
		for(int ii=0; ii<stageMissionsMaster.Length; ii++)
		{
            StageMissionsMaster missionData = stageMissionsMaster[ii];
            if(missionData.necessity == StageMissionsMaster.NECESSITY_NEED) {
                return missionData;
			}
		}
		return null;
	}
}

/// <summary>
/// ステージクリア条件データクラス
/// </summary>
public class StageMissionsMaster
{
	public	const		int				NECESSITY_NEED					= 1;
	public	const		int				NECESSITY_BONUS					= 2;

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

	public StageMissionsMaster(){}

	public void	setVal(JsonData data)
	{
		missionId					= (int)data["mission_id"];
		stageId						= (int)data["stage_id"];
		missionName					= (string)data["mission_name"];
		priority					= (int)data["priority"];
		scalability					= (int)data["scalability"];
		addBall						= (int)data["add_ball"];
		necessity					= (int)data["necessity"];	// 1:クリア必須 2:ボーナス対象
		missionType					= (int)data["mission_type"];		// 1:ブロック破壊 2:スペシャル数 3:打者凡退 4:投手責任得点
		missionValue				= (int)data["mission_value"];		// hit数、special数、、、
		missionTargetId				= (int)data["mission_target_id"];	// 照準方向
		bonusExp					= (int)data["bonus_exp"];
	}
	
	/// <summary>
	/// 照準方向取得
	/// </summary>
	/// <returns>The mission target name.</returns>
	public string getMissionTargetName()
	{
		string	missionName		= string.Empty;
		
		// Only targets 1 to 3 give a phrase (left, center, right); 0 and any other value give an
		// empty string.
		switch(missionTargetId)
		{
			case 0:
			default:
				missionName		= string.Empty;
				break;
			case 1:
				missionName		= "レフト方向へ";
				break;
			case 2:
				missionName		= "センター方向へ";
				break;
			case 3:
				missionName		= "ライト方向へ";
				break;
		}
		return	missionName;
	}
}
