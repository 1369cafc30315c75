/*
 * Skill row script: setPrefabData stores the skill id and initial level, and the button handler
 * passes a positive id to the TrainingManager.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class TrainingSkillPanel : MonoBehaviour {

	// 呼び出し元
	public int btnTrainingSkillId;
	public int btnTrainingSkillInitialLevel;
	GameObject tMAObj;

	// Use this for initialization
	void Start () {
		tMAObj = GameObject.Find("TeamMemberAcquirer");
	}
	
	// スキル獲得ボタンを押下した時の処理
	public void OnUseMNButton() {

		if (btnTrainingSkillId > 0) {
			// The TrainingManager is taken from the object named TeamMemberAcquirer, which Start
			// looks up.
			TrainingManager TM = tMAObj.GetComponent<TrainingManager>();
			TM.OnGetTrainingSkill( btnTrainingSkillId );
		}
	}
}
