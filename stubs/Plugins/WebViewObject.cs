// Stand-in for the unity-webview plugin: nothing is shown; it records and prints the URL and
// prints whether the view is shown.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour {
	public string url;
	public void Init(Action<string> callback) {}
	public void LoadURL(string url) { this.url = url; StandIn.Print("web view", url); }
	public void SetVisibility(bool v) { StandIn.Print("web view", v ? "shown" : "hidden"); }
	public void SetMargins(int left, int top, int right, int bottom) {}
}
