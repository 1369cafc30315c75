/*
 * Opens a serial-code input page in a WebView, passing the device's unique identifier,
 * percent-encoded, as the key query parameter, with fixed margins of 61 left and right and 416 top
 * and bottom; BackButton destroys the object.
 */
using UnityEngine;

public class Serial : MonoBehaviour
{
    /** WebView オブジェクト */
	public WebViewObject webViewObject;
	
	// 端末識別子
	private static string m_dicSysInfo = null;

	// Use this for initialization
	void Start ()
    {
		m_dicSysInfo = SystemInfo.deviceUniqueIdentifier;
		string uri = "https://serial-host.example/serial/input.html?key=" + System.Uri.EscapeDataString(m_dicSysInfo);
		
		webViewObject = GetComponent<WebViewObject>();
		webViewObject.Init( delegate(string msg)
		                   {
			if(msg.Equals("click"))
			{
				Application.OpenURL(msg);
			}
			return ;
		});
		webViewObject.LoadURL(uri);
		webViewObject.SetVisibility(true);
		webViewObject.SetMargins(61,(416),61,(416));
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
	
	void BackButton ()
	{
		Destroy (this.gameObject);
	}
}
