using UnityEngine;

public class Policy : MonoBehaviour {

	// WebView 制御用
	private WebViewObject webViewObject;

	// Use this for initialization
	void Start () {
		// 規約を表示
		RequestClass rc;
		rc = RequestClass.getRequestClass();
		
		string uri = rc.getDataServer() + "webview/sp/policy/";
		
		webViewObject = GetComponent<WebViewObject>();
		webViewObject.Init(null);
		webViewObject.LoadURL(uri);
		webViewObject.SetVisibility(true);
		
		// Uses the same 720x1280 scaling as Info, with wider margins, e.g. 1080x1920 gives left
		// 135 and top 450.
		int left = Screen.width * 90  / 720;
		int top = Screen.height * 300 / 1280;
		webViewObject.SetMargins(left, top, left, top);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void BackButton()
	{
		Destroy (this.gameObject);
	}
}
