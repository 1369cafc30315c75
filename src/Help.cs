using UnityEngine;

/// <summary>
/// Shows the help page from the data server in a web view sized to the screen.
/// </summary>
public class Help : MonoBehaviour {

	public WebViewObject webViewObject;

	// Use this for initialization
	void Start () {
		RequestClass rcObj= RequestClass.getRequestClass();		
		//アプリ連動
		string urlPath = rcObj.getDataServer()+"webview/sp/help/";
		webViewObject = GetComponent<WebViewObject>();
		webViewObject.Init(null);
		webViewObject.LoadURL(urlPath);
		webViewObject.SetVisibility(true);
		//サイズ指定 端末のサイズに合わせて表示する。左と右は同じサイズ
		webViewObject.SetMargins(Screen.width * 45 / 720 + 15, 305, Screen.width * 45 / 720 + 15, 225);

	}
	
	// Update is called once per frame
	void Update () {

	}
}
