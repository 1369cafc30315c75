// Stand-in for the Android Native plugin's dialog: it prints the dialog instead of showing it.
using UnityEngine;

public class AndroidMessage {
	public static AndroidMessage Create(string title, string message) {
		StandIn.Print("dialog", title + ": " + message);
		return new AndroidMessage();
	}
}
