using UnityEngine;

public class Notation : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void BackButton()
	{
		Destroy (this.gameObject);
	}
	
	void RuleButton()
	{
		// Rule, Transaction and Policy each open additively on top of this screen.
		Application.LoadLevelAdditive ("Rule");
	}
	
	void TransactionButton()
	{
		Application.LoadLevelAdditive ("Transaction");
	}
	
	void PolicyButton()
	{
		Application.LoadLevelAdditive ("Policy");
	}
}
