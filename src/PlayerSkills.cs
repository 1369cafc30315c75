/*
 * Holds per-player skill state keyed by skill id, built from server JSON or from skill master
 * entries. The first two addSkillState overloads create an entry the first time a skill is seen,
 * and the third only updates existing ones. After creation, a level moves only in the skill's
 * growth direction: up for ordinary skills, down for those flagged negative. A lower or older
 * report therefore never undoes progress. getNextLevel uses the same direction with the stored
 * initial and max levels to give the level the next upgrade reaches, or CANT_LEVELUP. MemberSkill
 * is a plain holder of id, level and name.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

// *****************************************************
// スキル情報クラス
// *****************************************************
public class MemberSkill {
    public int      skillId;            // スキルID
    public int      skillLevel;         // スキルレベル
    public string   skillName;          // スキル名

    /// <summary>
    /// name is optional and defaults to null.
    /// </summary>
    public void setVal(int id, int level, string name = null) {
        skillId     = id;
        skillLevel  = level;
        skillName   = name;
    }
}

// *****************************************************
// 選手スキル情報クラス
// *****************************************************
public class PlayerSkills {

    public int playerId;
    public Dictionary<int, PlayerSkillState> skillState = new Dictionary<int, PlayerSkillState>();		// キーがスキルID、値が現在のスキルレベルとそれのスキルの最低・最高。

    //***************************************
    // 選手スキル情報クラス
    //***************************************
    public class PlayerSkillState {
        /// <summary>
        /// Sentinel returned by getNextLevel when the level cannot move further.
        /// </summary>
        public const    int     CANT_LEVELUP    = -1;
        // プロパティ
        public int      skillId;            // スキルID
        public int      skillLevel;         // スキルレベル
        public int      skillLevelInitial;  // どのレベルから始まるか
        public int      skillLevelMax;      // どのレベルまであがるか
        /// <summary>
        /// 1 marks a skill whose level falls as it improves; any other value is treated as
        /// ordinary.
        /// </summary>
        public int      negative;           // マイナス値のスキル

        public int getNextLevel() {
            // これよりひとつ上のレベルを返す（マイナス値のスキルはレベルが下がる方へ）
            if (negative == 1 ? skillLevel <= skillLevelMax : skillLevelMax <= skillLevel) {
                return CANT_LEVELUP;
            }
            int nextLevel = skillLevel;
            if (negative == 1) {
                nextLevel--;
            }else {
                nextLevel++;
                // Example: level 0, initial 3, max 5 first gives 1, which is raised to 3. The
                // negative branch does not apply the initial level.
                if (nextLevel < skillLevelInitial) {
                    // 飛ばされた場合は initial から開始
                    nextLevel = skillLevelInitial;
                }
            }
            return nextLevel;
        }
    }

    //*****************************************************
    // スキル情報をセット
    //*****************************************************
	public void setDBData(JsonData skillStateJson) {
        if (null == skillStateJson) {
            return;
        }

        // Each JSON row describes one skill of one player, so the row's skill is added straight
        // after the id is stored.
        playerId = (int)skillStateJson["player_id"];	// 代入しなくてもいいけどとりあえずほかの書き方と合わせる
		addSkillState(skillStateJson);

	}

	public void addSkillState(JsonData skillStateJson) {
		int skillId = (int)skillStateJson["skill_id"];
		int skillLevel = 0;
		// A JSON null skill_level is stored as level 0.
		if (null != skillStateJson ["skill_level"]) {
			skillLevel = (int)skillStateJson ["skill_level"];
		}
		
		if (!this.skillState.ContainsKey(skillId)) {
			this.skillState[skillId] = new PlayerSkillState();
			this.skillState[skillId].skillId	    = skillId;
			this.skillState[skillId].skillLevel	    = skillLevel;
			// Initial level, max level and the negative flag are read only when the entry is
			// created; later rows for the same skill change only the level.
			this.skillState[skillId].skillLevelInitial= (int)skillStateJson["skill_level_initial"];
			this.skillState[skillId].skillLevelMax	= (int)skillStateJson["skill_level_max"];
			this.skillState[skillId].negative	    = (int) skillStateJson ["skill_negative"];

        } else if (this.skillState[skillId].negative == 1) {
			// マイナス値であるスキルのときに、遅い数値（スキルレベルが下がる方）の値の時だけ採用。
			if (skillLevel < this.skillState[skillId].skillLevel) {
				this.skillState[skillId].skillLevel	= skillLevel;
			}

        } else if (this.skillState[skillId].skillLevel < skillLevel) {
            this.skillState[skillId].skillLevel	    = skillLevel;
        }
	}
	//*****************************************************
	// スキル情報をセット
	//*****************************************************
	public void addSkillState(SkillMaster skillM, int skillLevelInitial, int skillLevelMax) {
		int skillId = skillM.skillId;

		// 新規
		if (!this.skillState.ContainsKey(skillM.skillId)) {
			this.skillState[skillId] = new PlayerSkillState();
			this.skillState[skillId].skillId = skillId;
			// A new entry takes its starting level from the master entry; the bounds come from the
			// caller.
			this.skillState[skillId].skillLevel = skillM.skillLevel;

			this.skillState[skillId].skillLevelInitial = skillLevelInitial;
			this.skillState[skillId].skillLevelMax = skillLevelMax;
			this.skillState[skillId].negative = skillM.skillNegative;
		// 更新 
		} else if (this.skillState[skillId].negative == 1) {
			// マイナス値であるスキルのときに、遅い数値（スキルレベルが下がる方）の値の時だけ採用。
			if (skillM.skillLevel < this.skillState[skillId].skillLevel) {
				this.skillState[skillId].skillLevel	= skillM.skillLevel;
			}
		} else if (this.skillState[skillId].skillLevel < skillM.skillLevel) {
			this.skillState[skillId].skillLevel	= skillM.skillLevel;
		}
	}
	public void addSkillState(int skillId, int skillLevel) {
		// Unknown skill ids are ignored; Skill.upSkillLevel creates entries through the
		// SkillMaster overload first.
		if (!this.skillState.ContainsKey(skillId)) {
			return;
		}
		if (this.skillState[skillId].negative == 1) {
			// マイナス値であるスキルのときに、遅い数値（スキルレベルが下がる方）の値の時だけ採用。
			if (skillLevel < this.skillState[skillId].skillLevel) {
				this.skillState[skillId].skillLevel	= skillLevel;
			}
		} else if (this.skillState[skillId].skillLevel < skillLevel) {
			this.skillState[skillId].skillLevel	= skillLevel;
		}
	}
}
