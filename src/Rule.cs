using UnityEngine;

public class Rule : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void BackButton()
	{
		Destroy (this.gameObject);
	}
}
