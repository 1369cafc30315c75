/*
 * Holds one skill's master record at a given level; init zeroes every field and setDBData copies
 * all eight from a LitJson object, returning with fields untouched on null.
 */
using UnityEngine;
using LitJson;

public class MSkill
{

    public int skillId = 0;
	public int skillLevel = 0;
	public string skillName = "";
	public string skillDetail = "";
	public int needExp = 0;
	public int skillCondition = 0;
	public int activeRate = 0;
	public int status = 0;

	public MSkill()
	{
	}

	public void init()
	{
		skillId = 0;
		skillLevel = 0;
		skillName = "";
		skillDetail = "";
		needExp = 0;
		skillCondition = 0;
		activeRate = 0;
		status = 0;
	}
	public void setDBData(LitJson.JsonData skilljson)
	{
		if(skilljson == null)
		{
			return;
		}

		// Every key must exist with the cast type, since LitJson throws on a missing key or a
		// mismatch.
		skillId = (int)skilljson["skill_id"];
		skillLevel = (int)skilljson["skill_level"];
		skillName = (string)skilljson["skill_name"];
		skillDetail = (string)skilljson["skill_detail"];
		needExp = (int)skilljson["need_exp"];
		skillCondition = (int)skilljson["skill_condition"];
		activeRate = (int)skilljson["active_rate"];
		status = (int)skilljson["status"];
		
	}
}
