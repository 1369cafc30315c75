/*
 * Stores the ids and status of one present panel and forwards its button click to the
 * PresentAcquirer on the CanvasPresent object found in Start.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プレゼントパネルクラス
/// </summary>
public class PresentPanel : MonoBehaviour
{
	public	int					btnUserPresentId;
	public	int					btnPresentId;
	public	int					btnReceiveStatus;
	private	GameObject			pAObj;

	/// <summary>
	/// 初期処理
	/// </summary>
	void Start ()
	{
		pAObj		= GameObject.Find("CanvasPresent");
	}

	/// <summary>
	/// プレゼント取得ボタンクリック時
	/// </summary>
	public void OnPrstButton()
	{
		// A panel whose present id was never set keeps 0 and ignores clicks.
		if(0 < btnPresentId){
			PresentAcquirer acquirer	= pAObj.GetComponent<PresentAcquirer>();
			acquirer.OnReceivePresent(btnUserPresentId, btnPresentId);
		}
	}
}
