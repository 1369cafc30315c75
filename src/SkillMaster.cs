/*
 * Describes one skill at one level as read from the server, with its list of effects. setDBData
 * fills every field from a JSON object. getEffectValue returns the value of the first effect aimed
 * at a given target, or 0.
 */
using UnityEngine;
using LitJson;

// *****************************************************
// スキルマスタクラス
// *****************************************************
public class SkillMaster {

public const    int     EFFECT_TARGET_TECHNIQUE = 1;        // 効果1：技術
public const    int     EFFECT_TARGET_POWER		= 2;        // 効果1：能力
public const    int     EFFECT_TARGET_CONDITION	= 3;        // 効果1：コンディション

// 【打撃／走塁】
public const	int		EFFECT_TARGET_BASE_RUN	= 11;       // 進塁÷指定値の小数切り上げ	走塁
public const	int		EFFECT_TARGET_STEAL_BASE_RUN = 12;  // 阻止率加算					盗塁

public int              skillId;            // スキルID
public int              skillLevel;         // スキルレベル
public string           skillName;          // スキル名
public string           skillDetail;        // 効果詳細
public int				skillNegative;		// 指定値をマイナスの効果にする
public int				needExp;			// スキルレベルを上げるのに必要な経験値
public int				needMegaphone;		// スキルレベルを上げるのに必要なメガホン
public int              preSkillId;         // 下位スキルID（前提スキルのID）
public int              preSkillLevel;      // 下位スキルレベル（前提スキルのレベル）
public int              skillCondition;     // スキル発動条件
public int              activeRate;         // スキル発動率
public SkillEffect[]    effect;             // スキル効果詳細

// ・・・・・・・・・・・・・・・・・・・・・
public class SkillEffect {
    public int      skillEffectId;          // スキル効果ID
    public string   skillEffectName;        // スキル効果名
    public int      effectTarget;           // 効果対象
    public int      effectValue;            // 効果値
}

// ・・・・・・・・・・・・・・・・・・・・・
	public void setDBData(JsonData skillJson) {
		// A null object leaves every field at its default, including a null effect array.
		if (null == skillJson) {
			return;
		}


        skillId         = (int)         skillJson["skill_id"];
        skillLevel      = (int)         skillJson["skill_level"];
        skillName       = (string)      skillJson["skill_name"];
        skillDetail     = (string)      skillJson["skill_detail"];
		skillNegative	= (int)			skillJson["skill_negative"];
		// Only need_exp and need_megaphone fall back to 0 when null; the other fields are cast
		// without a default.
		needExp			= (skillJson["need_exp"]			!= null) ? (int)	skillJson["need_exp"] : 0;
		needMegaphone	= (skillJson["need_megaphone"]	!= null) ? (int)	skillJson["need_megaphone"] : 0;
        preSkillId      = (int)         skillJson["pre_skill_id"];
        preSkillLevel   = (int)         skillJson["pre_skill_level"];                           
        skillCondition  = (int)         skillJson["skill_condition"];                           
        activeRate      = (int)         skillJson["active_rate"];
        
        // The array length and order follow the JSON "effect" list.
        effect          = new SkillEffect[skillJson["effect"].Count];
        for (int i=0; i<skillJson["effect"].Count; i++) {
            effect[i]                   = new SkillEffect();
            effect[i].skillEffectId     = (int)     skillJson["effect"][i]["skill_effect_id"];
            // ToString is used for the name, so a non-string value is kept in its text form.
            effect[i].skillEffectName   =           skillJson["effect"][i]["skill_effect_name"].ToString();
            effect[i].effectTarget      = (int)     skillJson["effect"][i]["effect_target"];
            effect[i].effectValue       = (int)     skillJson["effect"][i]["effect_value"];
        }
	}

	public int getEffectValue(int effectTarget) {
		int			effectValue		= 0;			// 効果値

		// Only the first matching effect counts. With effects [target 2: 10, target 2: 5], target
		// 2 gives 10. No match gives 0, the same as an effect whose value is 0.
		for (int j=0; j<effect.Length; j++) {
			if (effect[j].effectTarget == effectTarget) {
				effectValue       = effect[j].effectValue;
				break;
			}
		}
		return effectValue;
	}
}
