using UnityEngine;

public class CameraSc : MonoBehaviour {
	public float ScreenWidth;
	public float ScreenHeight;
	
	public Vector2 ScreenVector = new Vector2(0,0);
	// Use this for initialization
	void Awake () {
		// The width assumes a 9:16 portrait aspect from the screen height, for example a height of
		// 1920 gives a width of 1080.
		ScreenWidth = Screen.height * 9f / 16f;
		ScreenHeight = Screen.height;
		ScreenVector = Camera.main.ScreenToWorldPoint(new Vector2(ScreenWidth,ScreenHeight));

		// The world-space x is capped at 9.5.
		if (ScreenVector.x > 9.5f) {
			ScreenVector = new Vector2(9.5f, ScreenVector.y);
		}
	}

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}
}
