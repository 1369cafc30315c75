using UnityEngine;

public class Logo : MonoBehaviour {

	private float timeVal = 0.0f;//! Declare variable.

	private float touchOnInterval = 0.3f;//! Declare variable.

	private float transitionInterval = 2.5f;//! Declare variable.

	/**
	 * スタート処理
	 * Use this for initialization
	 */
	void Start () {

	}
	
	/**
	 * アップデート処理
	 * Update is called once per frame
	 */
	void Update () {

		// The deltaTime total switches to the title scene once 2.5 seconds have passed;
		// touchOnInterval is never read here.
		timeVal += Time.deltaTime;

		if(timeVal >= transitionInterval){
			Application.LoadLevel("Title");
		}
	}
}
