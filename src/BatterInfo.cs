/*
 * Loads one batter, either from scenesController.gameInfo.members or from fixed tutorial values,
 * sets batting side, bat model, animator and stance, then raises isData, which Update copies to
 * the controller every frame. For each pitch, skillInvocation resets meetForceSave and
 * sluggingSave from the condition-adjusted abilities and adds any triggered skill bonuses.
 * getMeetForce and getSlugging then add course bonuses onto those saved values and compute ranks
 * and bat ranges. Because only skillInvocation resets the saved values, calling the getters
 * repeatedly without it makes their bonuses pile up. Awake destroys the object when no object
 * tagged ScenesController exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BatterInfo : MonoBehaviour
{
	// 選手情報
	bool isData;
	int playerId;
	public string playerName;
    public string registeredName;
	public string number;
	public float height;
	public float weight;
	public int dominantArm;
	/// <summary>
	/// atBat is the registered side (1 right, -1 left, 0 switch); isAtBat is the side actually used
	/// for this at-bat and is always 1 or -1.
	/// </summary>
	public int atBat;
	public int isAtBat;

	// 能力情報
	int meetForceBase;
	int meetForce;
	/// <summary>
	/// Per-pitch working values: reset in skillInvocation, then raised by skills and course bonuses
	/// before ranks are taken from them.
	/// </summary>
	public int meetForceSave;
	public int meetForceRank;
	int sluggingBase;
	int slugging;
	public int sluggingSave;
	public int sluggingRank;
	public int ballistic;
	int runSkillId = 20;
	int stolenBaseSkillId = 21;

	// コンディション
	public int toneBase;
	public int tone;

	// 得意コース
	int isSpecialtyZone;
	int isWeakZone;

	// 打者のスキル
	public int[] useSkills;

	// ジャスト当たりのZ方向範囲
	public float justMeetRangeZ;
	// ジャスト当たりの範囲
	public float justMeetRange;
	// バットの大きさZ
	public float meetRangeZ;
	// バットの大きさ
	public float meetRangeTap;
	// バットが存在できる横の範囲
	public float meetRangeRX1;
	public float meetRangeRX2;

	// バットが存在できる縦の範囲
	public float meetRangeRY1;
	public float meetRangeRY2;

	// バトルシーンのコントローラー
	GameObject scenesControllerObj;
	BattingController scenesController;

	// 能力ごとによるしきい値
	public int[,] rankThreshold;

	// バッターのアニメーター
	public RuntimeAnimatorController rightBatterAnimatorController;
	public RuntimeAnimatorController leftBatterAnimatorController;

	public Animator batterAnim;

	// バットのオブジェクト
	public GameObject rightBatterBat;
	public GameObject leftBatterBat;

	// 構える位置
	Vector3[] standingPosition = new Vector3[2]{
		new Vector3(0.8f, 0.05f, 0.0f),
		new Vector3(-0.8f, 0.05f, 0.0f)
	};


	void Awake()
	{
		scenesControllerObj = GameObject.FindWithTag ("ScenesController");

		if (scenesControllerObj != null) {
			scenesController = scenesControllerObj.GetComponent<BattingController> ();
		}
		else
		{
			Destroy(gameObject);
		}

		isData = false;
	}

	void Start ()
	{
	}

	/// <summary>
	/// Relies on scenesController set in Awake, so the controller always sees the current loading
	/// state.
	/// </summary>
	void Update()
	{
		// シーンコントローラーに情報をセット
		scenesController.isBatterData = isData;
	}



	// バッターの取得
	public IEnumerator playerDataPossession(int ID)
	{
		// 選手ID
		playerId = ID;

		// 名前
		playerName = scenesController.gameInfo.members[ID].playerName;
        registeredName = scenesController.gameInfo.members[ID].registeredName;
		
		// 背番号
		number = scenesController.gameInfo.members[ID].backNumber;
		
		// 身長
		height = scenesController.gameInfo.members[ID].height;
		
		// 体重
		weight = scenesController.gameInfo.members[ID].weight;

		// 得意コース
		isSpecialtyZone = scenesController.gameInfo.members[ID].goodZone;

		// 不得意コース
		isWeakZone = scenesController.gameInfo.members[ID].weakZone;

        // 右打ちか左打ちか
        atBat = scenesController.gameInfo.members[ID].dominantBat - 2;       // atBat =  1 : dominantBat == 3 右打ち
                                                                               //       -1 : dominantBat == 2 左打ち
                                                                               //        0 : dominantBat == 1 スイッチ

        if (atBat == -2) {  // dominantBat == 0のとき、右打ち
            atBat = 1;
        }

		// スイッチヒッターの場合
        if (atBat == 0)  {
			// 投手が右投げのとき
			if(scenesController.pitcherInfo.isDominantArm < 0){
				isAtBat = 1;
			}
			// 投手が左投げのとき
			else{
				isAtBat = -1;
			}
		}
		// スイッチヒッターではない場合
        else {
            isAtBat = atBat;
		}
		
		// ミート能力(基礎値)
		meetForceBase = scenesController.gameInfo.members[ID].technique;
		
		// パワー能力(基礎値)
		sluggingBase = scenesController.gameInfo.members[ID].power;

        // バットの大きさ
        ballistic = scenesController.gameInfo.members[ID].ballistic;
        // Stored zero-based, so a registered value of 1 becomes 0.
        ballistic -= 1;

		// コンディション補正
		toneBase = scenesController.gameInfo.members[ID].cond;
        tone = scenesController.gameInfo.getConditionTone (toneBase);
        // A tone of 0 stays 0; any other tone is shifted down by 3, e.g. 5 becomes 2.
        if (tone != 0) {
            tone -= 3;
        }

		// Each tone step is worth 5 points, e.g. base 100 with tone 2 gives 110; a negative tone
		// lowers the ability.
		meetForce = meetForceBase + 5 * tone;
		slugging = sluggingBase + 5 * tone;

        // Both stance positions are moved to the controller's batting depth before one is chosen.
        for(int i=0; i<standingPosition.Length; i++)
        {
            standingPosition[i].z = scenesController.battingPoint;
        }

		// Only the negative side sets a rotation (-87° about y); the positive side keeps the
		// current orientation.
		if(isAtBat < 0){
			rightBatterBat.SetActive(false);
			leftBatterBat.SetActive(true);
			leftBatterBat.transform.localScale = new Vector3(1.0f, 0.8f, 1.0f);
            batterAnim.runtimeAnimatorController = leftBatterAnimatorController;
            transform.position = standingPosition[0];
            transform.eulerAngles = new Vector3(0, -87.0f, 0);
        }else{
			rightBatterBat.SetActive(true);
			leftBatterBat.SetActive(false);
            rightBatterBat.transform.localScale = new Vector3(1.0f, 0.8f, 1.0f);
            batterAnim.runtimeAnimatorController = rightBatterAnimatorController;
            transform.position = standingPosition[1];
		}

		// Set last so the controller never sees true while fields are still being filled.
		isData = true;
		yield return true;
	}

	// チュートリアル用バッター取得
    public IEnumerator tutorialBatterPossession()
    {
        // 選手ID
        playerId = 0;

        // 名前
        playerName = string.Empty;
        registeredName = string.Empty;

        // 背番号
        number = string.Empty;

        // 身長
        height = 190;

        // 体重
        weight = 80;

        // 得意コース
        isSpecialtyZone = -1;

        // 不得意コース
        isWeakZone = -1;

        // 右打ちか左打ちか
        atBat = 1;

        isAtBat = 1;


        // ミート能力(基礎値)
        meetForceBase = 200;

        // パワー能力(基礎値)
        sluggingBase = 200;

        // バットの大きさ
        ballistic = 0;

        // コンディション補正
        toneBase = 100;
        tone = 5;

        meetForce = meetForceBase + 5 * tone;
        slugging = sluggingBase + 5 * tone;

        for(int i=0; i<standingPosition.Length; i++)
        {
            standingPosition[i].z = scenesController.battingPoint;
        }

        if (isAtBat < 0)
        {
            rightBatterBat.SetActive(false);
            leftBatterBat.SetActive(true);
            leftBatterBat.transform.localScale = new Vector3(1.0f, 0.8f, 1.0f);
            batterAnim.runtimeAnimatorController = leftBatterAnimatorController;
            transform.position = standingPosition[0];
            transform.eulerAngles = new Vector3(0, -87.0f, 0);
        }
        else
        {
            rightBatterBat.SetActive(true);
            leftBatterBat.SetActive(false);
            rightBatterBat.transform.localScale = new Vector3(1.0f, 0.8f, 1.0f);
            batterAnim.runtimeAnimatorController = rightBatterAnimatorController;
            transform.position = standingPosition[1];
        }

        isData = true;
        yield return true;
    }

	public void setIsData(bool flg)
	{
		isData = flg;
	}

    // 発動率を参照し、スキルの効果
    public void skillInvocation()
    {
        // 加算していない状態を保存
        meetForceSave = meetForce;
        sluggingSave = slugging;

        // メンバーにスキルがあるかどうか
        if (checkMemberSkills())
        {
            PlayerSkills members = scenesController.gameInfo.skill.playerSkills[playerId];

            foreach (KeyValuePair<int, PlayerSkills.PlayerSkillState> item in members.skillState)
            {
                PlayerSkills.PlayerSkillState skillState = item.Value;
                int skillId = skillState.skillId;
                int skillLevel = skillState.skillLevel;

                // スキルレベルの確認
                if (skillLevel <= 0)
                {
                    continue;
                }

                // スキル発動条件
                bool isActive = false;   // 発動したかどうか

                // Master data is indexed first by skill id, then by level.
                SkillMaster skillData = scenesController.gameInfo.skill.skillMaster[skillId][skillLevel];

                // スキル発動条件確認
                switch (skillData.skillCondition)
                {
                    case 1:
                        if (scenesController.isRunner[0] == 0 && scenesController.isRunner[1] == 0 && scenesController.isRunner[2] == 0)
                        {
                            isActive = true;    // ランナーなし
                        }
                        break;

                    case 2:
                        if (scenesController.isRunner[1] > 0 || scenesController.isRunner[2] > 0)
                        {
                            isActive = true;    // 得点圏
                        }
                        break;

                    case 3:
                        if (scenesController.isRunner[0] > 0 && scenesController.isRunner[1] > 0 && scenesController.isRunner[2] > 0)
                        {
                            isActive = true;    // 満塁
                        }
                        break;

                    case 4:
                        if (scenesController.pitcherInfo.isDominantArm == -1)
                        {
                            isActive = true;    // 対左
                        }
                        break;

                    case 5:
                        // Active when the current batter's batterPerformance columns 1 to 4 add up
                        // to more than zero.
                        if (scenesController.batterPerformance[scenesController.inBatterIndex, 1] + scenesController.batterPerformance[scenesController.inBatterIndex, 2] + scenesController.batterPerformance[scenesController.inBatterIndex, 3] + scenesController.batterPerformance[scenesController.inBatterIndex, 4] > 0)
                        {
                            isActive = true;    // 連続安打
                        }
                        break;

                    case 6:
                        if (scenesController.strikeCount == 0)
                        {
                            isActive = true;    // 0ストライク
                        }
                        break;

                    case 7:
                        if (scenesController.strikeCount >= 2)
                        {
                            isActive = true;    // 追い込んでいる状態
                        }
                        break;

                    case 8:
                        if (scenesController.continuousBaseCount != 0)
                        {
                            isActive = true;    // 塁打数
                        }
                        break;

                    case 9:
                        isActive = true;      // 常時発動
                        break;

                    case 10:
                        if (!scenesController.ballObj.isStrike)
                        {
                            isActive = true;      // ボールが投げられた
                        }
                        break;

                    case 11:
                        if (scenesController.strikeCount == 0 && scenesController.ballCount == 0)
                        {
                            isActive = true;      // 初球
                        }
                        break;

                    case 12:
                        if (scenesController.ballObj.isStuff == 0)
                        {
                            isActive = true;      // ストレートの時
                        }
                        break;

                    case 13:
                        if (scenesController.ballObj.isStuff != 0)
                        {
                            isActive = true;      // 変化球の時
                        }
                        break;

                    case 14:
                        if (scenesController.batterPerformance[scenesController.inBatterIndex, 9] >= 2)
                        {
                            isActive = true;      // 死球数が2以上
                        }
                        break;

                    case 15:
                        if (scenesController.batterCount == 1)
                        {
                            isActive = true;      // 先頭打者
                        }
                        break;
                }

                // 確率、条件を満たした時、効果発動
                if (isActive && UnityEngine.Random.Range(0, 100) < skillData.activeRate)
                {
                    SkillMaster.SkillEffect[] effects = skillData.effect;
                    for (int j = 0; j < effects.Length; j++)
                    {
                        switch (effects[j].effectTarget)
                        {
                            case SkillMaster.EFFECT_TARGET_TECHNIQUE:     // ミート能力値
                                meetForceSave += effects[j].effectValue;
                                break;

                            case SkillMaster.EFFECT_TARGET_POWER:     // パワー能力値
                                sluggingSave += effects[j].effectValue;
                                break;
                        }
                    }
                }

            }
        }
    }

	// ミート能力獲得
	public int getMeetForce(Vector3 ballPos)
	{
		// 得意コースなら
		int zone = getBallPointZone (ballPos);
		if (zone == isSpecialtyZone)
			meetForceSave += 5;

		// 苦手コースなら
		if (zone == isWeakZone)
			meetForceSave -= 5;

		// ミートランク計算
		meetForceRank = getAbilityRank (meetForceSave);

		// ジャスト当たりの範囲
		justMeetRangeZ = scenesController.meetRangeBaseZ;
		justMeetRange = scenesController.meetRangeBase / 2.0f;

		// バットの大きさ
		meetRangeZ = justMeetRangeZ * 8.0f;
		meetRangeTap = justMeetRange * 8.0f;

		// 打者の左右による打席の状態計算
		if (isAtBat == 1) {
			meetRangeRX1 = justMeetRange*2.0f;
			meetRangeRX2 = justMeetRange*6.0f;
		} else {
			meetRangeRX1 = justMeetRange*6.0f;
			meetRangeRX2 = justMeetRange*2.0f;
		}

		// 縦方向の打席計算
		meetRangeRY1 = justMeetRange*2.0f;
		meetRangeRY2 = justMeetRange*2.0f;

		// Returns the accumulated value, so a second call before skillInvocation adds the course
		// bonus again.
		return meetForceSave;

	}

	// パワー能力獲得
	public int getSlugging(bool isFlick,Vector3 ballPos)
	{
		//ミートが不作用のとき
		if (!isFlick) {
			// 20%加算
			sluggingSave += (int)(sluggingBase * 0.2f);
		}

		// 得意コースなら
		int zone = getBallPointZone (ballPos);
		if (zone == isSpecialtyZone)
			sluggingSave += 5;
        
        // 苦手コースなら
        if (zone == isWeakZone)
            sluggingSave -= 5;

		// パワーランク計算
		sluggingRank = getAbilityRank (sluggingSave);

		return sluggingSave;
		
	}

	// パワー、ミートランク計算
	int getAbilityRank(int ability)
	{
		int ranking = scenesController.gameInfo.abilityThreshold.Length;

		// ランクの判別
		for (int j=0; j<scenesController.gameInfo.abilityThreshold.Length; j++) {
			if (ability <= scenesController.gameInfo.abilityThreshold [j].abilityMax) {
				ranking = j + 1;
				break;
			}
		}

		return ranking;

	}

	// ボールが来たコース判定
	public int getBallPointZone(Vector3 ballPos)
	{
		int resultX = 0;
		float sliceSpeedX = scenesController.strikeZoneObj.scale.x / 3.0f;
		for (int i=1; i<=3; i++) {
			float tZoneXP = scenesController.strikeZoneObj.pos2.x + (i-1) * sliceSpeedX;
			float tZoneXM = scenesController.strikeZoneObj.pos2.x + i * sliceSpeedX;
			// Matches when the ball lies between the two cut lines, counted up from the zone's
			// low corner pos2: the start line at or below the ball and the end line at or above it.
			if(tZoneXP <= ballPos.x && tZoneXM >= ballPos.x){
				resultX = i;
				break;
			}
		}

		int resultY = 0;
		float sliceSpeedY = scenesController.strikeZoneObj.scale.y / 3.0f;
		for (int i=1; i<=3; i++) {
			float tZoneYP = scenesController.strikeZoneObj.pos2.y + (i-1) * sliceSpeedY;
			float tZoneYM = scenesController.strikeZoneObj.pos2.y + i * sliceSpeedY;
			if(tZoneYP <= ballPos.y && tZoneYM >= ballPos.y){
				resultY = (i-1) * 3;
				break;
			}
		}

		return resultX + resultY;
	}
    // メンバーの中にスキルがあるかどうか
    public bool checkMemberSkills()
    {
        if (scenesController.gameInfo.skill == null)
        {
            // スキルマスター情報がない場合
            return false;
        }
        if (!scenesController.gameInfo.skill.playerSkills.ContainsKey(playerId))
        {
            // 選手のスキル情報がない場合
            return false;
        }
        if (scenesController.gameInfo.skill.playerSkills[playerId].skillState.Count <= 0)
        {
            // スキルを持っていない場合
            return false;
        }

        return true;
    }
	
}
