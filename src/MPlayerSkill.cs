/*
 * Holds one skill at one level for a player, with effect amounts in effectValue keyed by
 * effect-target code. The single-argument setDBData reads nested "skill" and "skill_effects"
 * sections and always writes the five EFFECT_TARGET keys, while the three-argument overload
 * combines player, skill and level objects and writes one key per entry of the level's effect
 * array. Neither loader clears effectValue; only init() replaces it with an empty dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class MPlayerSkill
{

    /// <summary>
    /// 強化効果を発動するパラメータ種別 
    /// </summary>
    //技術
    public const int EFFECT_TARGET_TECHNIQUE = 1;
    //パワー
    public const int EFFECT_TARGET_POWER = 2;
    //コンディション
    public const int EFFECT_TARGET_CONDITION = 3;
    //盗塁率
    public const int EFFECT_TARGET_BASE_RUN = 11;
    //盗塁成功率
    public const int EFFECT_TARGET_STEAL_BASE_RUN = 12;

    public int playerId = 0;
	public int skillId = 0;
	public int skillLevel = 0;
	public string skillName;
	public string skillDetail;
	public int skillNegative = 0;
	public string skillConditionDetail;
	/// <summary>
	/// Maps an EFFECT_TARGET_* code to its bonus amount, e.g. key 2 holds the power effect.
	/// </summary>
	public Dictionary<int, int> effectValue = new Dictionary<int, int>();
	public int need_exp = 0;
	public int need_megaphone = 0;
	public int skillLevelInitial = 0;
	public int skillLevelMax = 0;
	public int status = 0;

	public MPlayerSkill()
	{
	}
	public void init()
	{
		playerId = 0;
		skillId = 0;
		skillLevel = 0;
		skillName = "";
		skillDetail = "";
        skillNegative = 0;
        skillConditionDetail = "";
		effectValue = new Dictionary<int, int>();
		need_exp = 0;
		need_megaphone = 0;
		skillLevelInitial = 0;
		skillLevelMax = 0;
		status = 0;
	}
	public void setDBData(LitJson.JsonData psJson)
	{

		// A null argument returns before any field changes, so values from an earlier load stay in
		// place.
		if (psJson == null)
		{
			return;
		}

		playerId = (int)psJson["skill"]["player_id"];
		skillId = (int)psJson["skill"]["skill_id"];
		skillLevel = (int)psJson["skill"]["skill_level"];
		skillName = (string)psJson["skill"]["skill_name"];
		skillDetail = (string)psJson["skill"]["skill_detail"];
        skillNegative = (int)psJson["skill"]["skill_negative"];
        // A JSON null condition detail becomes an empty string rather than a null field; need_exp
        // and need_megaphone below likewise fall back to 0 on null.
        skillConditionDetail = psJson["skill"]["skill_condition_detail"] != null ? (string)psJson["skill"]["skill_condition_detail"] : "";
        
        effectValue[EFFECT_TARGET_TECHNIQUE] = (int)psJson["skill_effects"]["tecnique"];
		effectValue[EFFECT_TARGET_POWER] = (int)psJson["skill_effects"]["power"];
		effectValue[EFFECT_TARGET_CONDITION] = (int)psJson["skill_effects"]["condition"];
		effectValue[EFFECT_TARGET_BASE_RUN] = (int)psJson["skill_effects"]["base_run"];
        effectValue[EFFECT_TARGET_STEAL_BASE_RUN] = (int)psJson["skill_effects"]["steal_base_run"];
  
        need_exp = (psJson["skill"]["need_exp"] != null) ? (int)psJson["skill"]["need_exp"] : 0;
        need_megaphone = (psJson["skill"]["need_megaphone"] != null) ? (int)psJson["skill"]["need_megaphone"] : 0;

        skillLevelInitial = (int)psJson["skill"]["skill_level_initial"];
		skillLevelMax = (int)psJson["skill"]["skill_level_max"];
		status = (int)psJson["skill"]["status"];
	}
    public void setDBData(JsonData playerJson, JsonData skillJson, JsonData levelJson)
    {
        if (playerJson == null || skillJson == null || levelJson == null)
        {
            return;
        }

        playerId = (int)playerJson["player_id"];
        skillId = (int)skillJson["skill_id"];
        skillLevel = (int)levelJson["skill_level"];
        skillName = (string)levelJson["skill_name"];
        skillDetail = (string)levelJson["skill_detail"];
        skillNegative = (int)levelJson["skill_negative"];
        // In this overload the condition detail comes from the player object, not the level
        // object, with the same empty-string fallback.
        skillConditionDetail = playerJson["skill_condition_detail"] != null ? (string)playerJson["skill_condition_detail"] : "";
        need_exp = (levelJson["need_exp"] != null) ? (int)levelJson["need_exp"] : 0;
        need_megaphone = (levelJson["need_megaphone"] != null) ? (int)levelJson["need_megaphone"] : 0;

        skillLevelInitial = (int)skillJson["skill_level_initial"];
        skillLevelMax = (int)skillJson["skill_level_max"];
        status = (int)skillJson["status"];

        // Each effect entry overwrites the slot for its effect_target, so two entries with the
        // same target keep the later value, and targets absent from the array keep whatever
        // effectValue already held.
        for (int i=0; i<levelJson["effect"].Count; i++)
        {
            int effect_id = (int)levelJson["effect"][i]["skill_effect_id"];
            string effect_name = levelJson["effect"][i]["skill_effect_name"].ToString();
            int effect_target = (int)levelJson["effect"][i]["effect_target"];
            int effect_value = (int)levelJson["effect"][i]["effect_value"];

            effectValue[effect_target] = effect_value;
        }
    }

    public string GetKey()
    {
        // Joins id and level into a string key, e.g. skillId 12 at level 3 gives "12-3".
        return skillId + "-" + skillLevel;
    }
}
