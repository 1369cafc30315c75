using UnityEngine;

public class Transaction : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void InquiryButton()
	{
		// Unlike the Menu buttons, this does not set historySecenName first.
		ButtonCs.Load ("Inquiry");
	}

	void BackButton()
	{
		Destroy (this.gameObject);
	}
}
