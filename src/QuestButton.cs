/*
 * Holds one quest id and, on click, passes it to the QuestAcquirer on the object tagged
 * QuestManager.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエストボタン
/// </summary>
public class QuestButton : MonoBehaviour
{
	public	int					btnQuestId;
	private	GameObject			questAcquirer;
	
	/// <summary>
	/// 初期処理
	/// </summary>
	void Start ()
	{
		questAcquirer			= GameObject.FindGameObjectWithTag("QuestManager");
	}

	/// <summary>
	/// クエストボタン押下時
	/// </summary>
	public void OnQuestBtn()
	{
		// An unset id of 0 ignores the click.
		if(0 < btnQuestId){
			
			QuestAcquirer        acquirer	= questAcquirer.GetComponent<QuestAcquirer>();
			acquirer.EnterIntoTheQuest(btnQuestId);
		}
	}
}
