/*
 * Loads skill master data and each player's skills from the server and answers lookups on them.
 * init starts two independent coroutines. One fills skillMaster, a dictionary from skill id to
 * level to SkillMaster, plus skillConditions from condition id to text. The other fills
 * playerSkills through getMemberSkills. With no argument getMemberSkills rebuilds playerSkills for
 * the user; with a comma-joined id list it adds or merges the returned rows. upSkillLevel changes
 * one player's skill level and creates player and skill entries from the master, so new skills are
 * added only once the master has loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

// *****************************************************
// スキルマスタクラス
// *****************************************************
public class Skill : MonoBehaviour {
    public const int	EFFECT_TARGET_TECHNIQUE	= 1;        // 効果1：技術
    public const int	EFFECT_TARGET_POWER		= 2;        // 効果1：能力
    public const int	EFFECT_TARGET_CONDITION	= 3;        // 効果1：コンディション
	public const int	EFFECT_TARGET_RUN_BASE	= 11;       // 進塁÷指定値の小数切り上げ
	public const int	EFFECT_TARGET_STOLEN_BASE = 12;     // 阻止率加算

	// キーが「スキルID」。値が「スキルレベル」をキーとしたスキルレベルマスタの辞書。
	public Dictionary<int, Dictionary<int, SkillMaster>> skillMaster = new Dictionary<int, Dictionary<int, SkillMaster>>();
    public Dictionary<int, string> skillConditions = new Dictionary<int, string>();         // スキル発動条件情報

	// キーが「選手ID」。値が選手が所持する「キーがスキルIDで値がスキルレベル」の選手スキルリスト。
	public Dictionary<int, PlayerSkills> playerSkills = new Dictionary<int, PlayerSkills>();

//*****************************************************
// 初期化処理
//*****************************************************
	public void init() {
		// The two coroutines run side by side; neither waits for the other.
		StartCoroutine(getSkillMaster());				// スキルマスタ取得（どの条件であってもスキルマスターは一回取得するだけで十分）
        StartCoroutine(getMemberSkills());
	}

//*****************************************************
// スキルマスタ情報を取得
//*****************************************************
    private IEnumerator getSkillMaster() {
        RequestClass            rcObj       = RequestClass.getRequestClass();	// DB操作のためのリクエストクラス

        string			urlPath		= "tigers/if.php?action=getSkillMaster";
        string			paramJson	= string.Empty;

        rcObj.clearResult();
        yield return StartCoroutine(rcObj.serverRequest(urlPath, paramJson, string.Empty, string.Empty, true, false));
        string	skillMastersJson		= rcObj.getResult();
		
		// A literal "false" reply means no data and leaves both dictionaries unchanged.
		if (skillMastersJson != "false") {
			// 取得データの格納
			JsonData	getData	= JsonMapper.ToObject(skillMastersJson);

            // JSONの階層解析
			foreach (System.Collections.DictionaryEntry skillData in (IDictionary)getData["skill"]) {
				int skillId = int.Parse(skillData.Key.ToString());
				JsonData skillLevelJson = (JsonData)skillData.Value;

				foreach (System.Collections.DictionaryEntry skillLevelData in (IDictionary)skillLevelJson) {
					int skillLevel = int.Parse(skillLevelData.Key.ToString());
					JsonData skillJson = (JsonData)skillLevelData.Value;

					// The inner dictionary is created on the first level seen for an id; repeated
					// keys overwrite earlier entries.
					if (!skillMaster.ContainsKey(skillId)) {
						Dictionary<int, SkillMaster> dicSkillM = new Dictionary<int, SkillMaster>();
						skillMaster[skillId] = dicSkillM;
					}
					SkillMaster skillM = new SkillMaster();
					skillM.setDBData(skillJson);
					skillMaster[skillId][skillLevel] = skillM;
				}
			}
            // スキル発動条件情報の格納
            skillConditions = new Dictionary<int, string>();
            for (int i=0; i<getData["condition"].Count; i++) {
                int         conditionId     = (int)getData["condition"][i]["skill_condition_id"];  // 発動条件ID
                string      conditionDetail = (string)getData["condition"][i]["skill_condition_detail"];  // 発動条件詳細
                skillConditions[conditionId]  = conditionDetail;
            }
		}
    }

//*****************************************************
// 選手スキル情報を取得
// パラメータが空の場合はクラス内変数を初期化、指定あれば追加してく
//*****************************************************
    public IEnumerator getMemberSkills(string playerList = "" /*( , で連結された playerId の文字列)*/) {
        GameInfo        giObj       = GameInfo.getGameInfo();			// ゲーム情報取得クラス
        RequestClass    rcObj       = RequestClass.getRequestClass();	// DB操作のためのリクエストクラス

        string          urlPath     = "tigers/if.php?action=getMemberSkills";
        string          paramJson   = string.Empty;

        if (0 < playerList.Length) {
            // user_id is written unquoted and the player list as a string, e.g. {"user_id":12,
            // "player_id":"3,5"}.
            paramJson   = "{\"user_id\":" + giObj.localData.userId + ", \"player_id\":\"" + playerList + "\"}";
        } else {
            paramJson   = "{\"user_id\":" + giObj.localData.userId + "}";
            // A full reload clears existing player skills before the request; a partial load keeps
            // them.
            playerSkills = new Dictionary<int, PlayerSkills>();
        }

        rcObj.clearResult();
        yield return StartCoroutine(rcObj.serverRequest(urlPath, paramJson, string.Empty, string.Empty, true, false));
        string memberSkillsJson = rcObj.getResult();


        if (memberSkillsJson != "false") {
            JsonData getData = JsonMapper.ToObject(memberSkillsJson);

            // The reply is an array of rows, one skill of one player each. The first row for a
            // player creates PlayerSkills through setDBData, and later rows merge through
            // addSkillState under its level rule.
            for (int i = 0; i < getData.Count; i++) {
                int playerId = (int)getData[i]["player_id"];

                if (!playerSkills.ContainsKey(playerId)) {
                    PlayerSkills pSkills = new PlayerSkills();
                    pSkills.setDBData(getData[i]);
                    playerSkills[playerId] = pSkills;

                } else {
                    playerSkills[playerId].addSkillState(getData[i]);
                }
            }
        }
    }

    public string getSkillName(int skillId, int skillLevel) {
        // Returns an empty string when the id or the level is not in the master.
        if (!skillMaster.ContainsKey(skillId)) {
            return string.Empty;
        }
        if (!skillMaster[skillId].ContainsKey(skillLevel)) {
            return string.Empty;
        }
        return skillMaster[skillId][skillLevel].skillName;
    }

    //*****************************************************
    // 選手スキル情報を更新する
    // ・所持済みのとき：スキルレベルを更新
    // ・新規獲得のとき：スキルマスタから基本情報を取得して登録。
    //*****************************************************
	public void upSkillLevel(int playerId, int skillId, int skillLevel, int skillLevelInitial, int skillLevelMax) {
		// The player entry is created even if the skill is then ignored for lack of master data.
		if (!playerSkills.ContainsKey(playerId)) {
            playerSkills[playerId] = new PlayerSkills();
            playerSkills[playerId].playerId = playerId;
		}


		if (!playerSkills[playerId].skillState.ContainsKey(skillId)) {
			// スキルマスターがなければ無視。
			if (!this.skillMaster.ContainsKey (skillId) || !skillMaster[skillId].ContainsKey (skillLevel)) {
				return;
			}
            SkillMaster skillM = skillMaster[skillId][skillLevel];
            playerSkills[playerId].addSkillState(skillM, skillLevelInitial, skillLevelMax);

        } else {
            // For a skill already held, only the level moves, in its growth direction.
            playerSkills[playerId].addSkillState(skillId, skillLevel);
		}
	}
}
