// Stand-in for the unity-webview plugin: nothing is shown; it records and prints the URL and
// whether the view is visible.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour {
	public string url;
	public bool visible;
	public void Init(Action<string> callback) {}
	public void LoadURL(string url) { this.url = url; StandIn.Print("web view", url); }
	public void SetVisibility(bool v) { visible = v; StandIn.Print("web view", v ? "shown" : "hidden"); }
	public void SetMargins(int left, int top, int right, int bottom) {}
}
