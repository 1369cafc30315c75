/*
 * ShowList makes one button from the named prefab under CPanel, labelled with itemTitle at font
 * size 48. Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SequenceButtonList : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {	
	}

	public void ShowList(int itemCount, string ButtonPrefabName, string itemTitle, ScriptableObject idScript, int iniId, Transform CPanel)
	{
		GameObject prefab   = (GameObject)Resources.Load("Prefabs/" + ButtonPrefabName);
		GameObject clone    = Instantiate(prefab, CPanel.position, CPanel.rotation) as GameObject;
		// Passing false keeps the prefab's local layout under CPanel.
		clone.transform.SetParent (CPanel, false);
		//クローン生成したボタンに表示するテキストを設定
		Text cloneText  = clone.gameObject.GetComponentInChildren<Text>();
		cloneText.fontSize  = 48;
		cloneText.text      = itemTitle;
	}
}
