/*
 * Opens the member scene for one slot of the viewed order. The slot number is the last character
 * of the parent object's name, so PanelPlayer3 gives 3. The viewed order and the slot are stored
 * in GameInfo before the scene loads.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// オーダーボタンタップ時の処理
/// </summary>
public class TeamEditPlayer : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void selectNewPlayer() {
		GameObject goParent = GameObject.FindGameObjectWithTag("CanvasContent");
		TeamEdit script = goParent.GetComponent<TeamEdit>();
		GameObject goSelf = transform.parent.gameObject;
		int targPos = int.Parse(goSelf.name.Substring(goSelf.name.Length-1, 1));
		
		script.setCurrentOrder();
		
		GameInfo giObj = GameInfo.getGameInfo();
		giObj.editOrder = script.getCurrentOrder();
		giObj.editPos = targPos;
		
		Application.LoadLevel("TeamMember");
	}
}
