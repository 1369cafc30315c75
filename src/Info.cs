using UnityEngine;

public class Info : MonoBehaviour {

	// WebView 制御用
	private WebViewObject webViewObject;

	// Use this for initialization
	void Start () {
		// イベント画面WebViewを表示
		RequestClass rc;
		rc = RequestClass.getRequestClass();
		
		// The data server base is expected to end with a slash, because the path is appended
		// directly.
		string uri = rc.getDataServer() + "webview/sp/event/01/";
		
		webViewObject = GetComponent<WebViewObject>();
		webViewObject.Init(null);
		webViewObject.LoadURL(uri);
		webViewObject.SetVisibility(true);
		
		// Margins are scaled from a 720x1280 layout, e.g. on a 1080x1920 screen left = 127 and top
		// = 285.
		int left = Screen.width * 85  / 720;
		int top = Screen.height * 190 / 1280;
		webViewObject.SetMargins(left, top, left, top);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
