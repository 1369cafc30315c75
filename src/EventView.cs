using UnityEngine;

/// <summary>
/// Event view.
/// </summary>
public class EventView : MonoBehaviour
{
    private WebViewObject webViewObject;
    private string url = "http://event-host.example/mouko/event/";
    // Use this for initialization
	void Start ()
    {
        // Expects a WebViewObject on this GameObject; Init must run before loading or sizing.
        webViewObject = GetComponent<WebViewObject>();
        webViewObject.Init(null);
        webViewObject.LoadURL(url);
        webViewObject.SetVisibility(true);
        // Margins scale a 720x1280 layout to the screen, plus 15 px; on 1080x1920 left is 135, top
        // 397, bottom 457.
        webViewObject.SetMargins(Screen.width * 80 / 720 + 15, Screen.height *  255 / 1280 + 15, Screen.width * 80 / 720 + 15, Screen.height * 295 / 1280 + 15);
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
