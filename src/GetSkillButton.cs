/*
 * Lets the player buy a skill level for one player, paid in experience or in megaphones. The
 * setters fill in the player id, skill data and cost first. The button handler then shows a
 * confirmation box, and only an OK answer starts the server request coroutine. On success the
 * coroutine writes the remaining balance and the new skill level into the shared GameInfo, updates
 * the shown experience value, and asks the TrainingManager to reload the skill list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using LitJson;

public class GetSkillButton : MonoBehaviour
{
    /// <summary>
    /// Payment kinds sent to the server as cost_type; _GetSkill accepts only EXP and MEGAPHONE.
    /// </summary>
    public const int COST_TYPE_NONE = 0;
    public const int COST_TYPE_EXP = 1;
    public const int COST_TYPE_MEGAPHONE = 2;

    int playerId;
    int skillId;
    int skillLevel;
    string skillName;
    int cost;
    int costType = COST_TYPE_NONE;
    /// <summary>
    /// Unit label used in both the prompt and the result message; SetSkillCost picks it.
    /// </summary>
    string costUnit;

    public void SetPlayerId(int playerId)
    {
        this.playerId = playerId;
    }

    public void SetSkillInfo(SkillMaster skillM)
    {
        this.skillId = skillM.skillId;
        this.skillLevel = skillM.skillLevel;
        this.skillName = skillM.skillName;
    }

    /// <summary>
    /// Any cost type other than EXP, including COST_TYPE_NONE, gets the megaphone label, so the
    /// label alone does not show which types are accepted.
    /// </summary>
    public void SetSkillCost(int cost, int costType)
    {
        this.cost = cost;
        this.costType = costType;
        if (costType == COST_TYPE_EXP)
        {
            this.costUnit = "経験値";
        }
        else
        {
            this.costUnit = "メガホン";
        }
    }

    public int GetSkillCost()
    {
        return cost;
    }

    public int GetSkillCostType()
    {
        return costType;
    }

    public void OnGetSkillButton()
    {
        MessageBox msgBox = MessageBox.getMsgBox();
        string confMsg = "";
        // The cost line is added only for a positive cost; with cost 0 the prompt just asks about
        // the skill.
        if (0 < this.cost)
        {
            confMsg = this.cost.ToString() + this.costUnit + "支払って\n";
        }
        confMsg = confMsg + "スキル「" + this.skillName + "」を獲得しますか？";

        // Nothing is sent here; the purchase starts only when the box closes with OK, through
        // CallbackGetSkill.
        msgBox.displayMsgBoxWithCancel(confMsg, new MessageBox.onCloseMsgBox(CallbackGetSkill));
    }

    void CallbackGetSkill(int result)
    {
        if (result == MessageBox.RESULT_OK)
        {
            StartCoroutine(_GetSkill());
        }
    }

    IEnumerator _GetSkill()
    {
        // Checked before any request: a button left at COST_TYPE_NONE, or holding any other value,
        // only logs and stops.
        if (costType != COST_TYPE_EXP && costType != COST_TYPE_MEGAPHONE)
        {
            Debug.Log("スキル獲得の支払種別が不正です。");
            yield break;
        }

        GameInfo giObj = GameInfo.getGameInfo();
        RequestClass rcObj = RequestClass.getRequestClass();

        string urlPath = "tigers/if.php?action=upSkillLevel";
        // Every value is sent as a JSON string built by concatenation, e.g. player 12 becomes
        // "player_id":"12".
        string paramJson = "{\"user_id\":\"" + giObj.localData.userId
                            + "\", \"player_id\":\"" + this.playerId
                            + "\", \"skill_id\":\"" + this.skillId
                            + "\", \"skill_level\":\"" + this.skillLevel
                            + "\", \"cost_type\":\"" + this.costType
                            + "\"}";

        rcObj.clearResult();
        // Because clearResult ran just before and this line waits for the request coroutine to
        // finish, getResult below reads this request's response.
        yield return StartCoroutine(rcObj.serverRequest(urlPath, paramJson, "", "", true, false));
        string resJson = rcObj.getResult();
        string errmsg = "";

        try
        {
            JsonData resData = JsonMapper.ToObject(resJson);

            // A result of 0 is a server error; it is shown and the panel refresh is skipped.
            if ((int)resData["result"] == 0)
            {
                throw new Exception((string)resData["errmsg"]);
            }

            // クライアント値の更新
            if (costType == COST_TYPE_EXP)
            {
                // post_cost is the balance left after paying, in the unit of costType; it also
                // fills the result message.
                int newExp = (int)resData["post_cost"];
                giObj.members[playerId].exp = newExp;

                // The shown experience value is written directly, so a PlayerDetail object with
                // TrainingPnl/ExpVal must exist when paying with experience.
                GameObject goPlayerDetail = GameObject.Find("PlayerDetail").gameObject;
                Text txtExpVal = goPlayerDetail.transform.FindChild("TrainingPnl/ExpVal").GetComponent<Text>();
                txtExpVal.text = newExp.ToString();
            }
            else if (costType == COST_TYPE_MEGAPHONE)
            {
                int newMegaphone = (int)resData["post_cost"];
                giObj.localData.megaphone = newMegaphone;
            }
            int getSkillLevel = (int)resData["skill_level"];
            // The local skill table gets the level the server returned, along with its initial and
            // maximum levels, rather than the skillLevel field.
            giObj.skill.upSkillLevel(playerId, skillId, getSkillLevel, (int)resData["skill_level_initial"], (int)resData["skill_level_max"]);

            string msg = this.costUnit + "を消費して「" + this.skillName
                            + "(Lv." + getSkillLevel + ")」を獲得しました！\n"
                            + this.costUnit + "は " + resData["post_cost"].ToString() + " になりました。\n";

            MessageBox msgBox = MessageBox.getMsgBox();
            msgBox.displayMsgBox(msg);

        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            MessageBox.getMsgBox().displayMsgBox(e.Message);
            yield break;
        }

        // スキル取得情報更新
        GameObject goTMA = GameObject.FindWithTag("TeamMemberAcquirer");
        // Reached only after success; the skill list is reloaded only when both the tagged
        // acquirer and the panel exist, and otherwise the step is skipped without a message.
        GameObject goSTP = GameObject.Find("SkillTrainingPanel");
        if (!!goTMA && !!goSTP)
        {
            TrainingManager tm = goTMA.GetComponent<TrainingManager>();
            GameObject contentPnl = goSTP.transform.FindChild("SkillTrainingWindow/SKBase/SKContents").gameObject;
            StartCoroutine(tm.getSkillData(contentPnl, this.playerId));
        }
    }
}
