/*
 * Fills its own transform with twenty buttons from the BtnQuest prefab, labelled with numbered
 * text from 1 to 20.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestList : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
    {
		GameObject prefab   = (GameObject)Resources.Load("Prefabs/BtnQuest");
		for(int ii=1; ii<=20; ii++) {
			GameObject clone    = Instantiate(prefab, transform.position, transform.rotation) as GameObject;
			// Passing false keeps the prefab's local layout under this transform.
			clone.transform.SetParent (transform, false);
			//クローン生成したボタンに表示するテキストを設定
			Text cloneText  = clone.gameObject.GetComponentInChildren<Text>();
			cloneText.fontSize  = 48;
			cloneText.text      = "Add Text Button " + ii;
		}
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
