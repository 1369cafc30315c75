// Stand-in for the Nend ad plugin: no ad network; Load and Show only print what an ad would do.
using UnityEngine;

namespace NendUnityPlugin.AD {
	public class NendAdInterstitial {
		public static readonly NendAdInterstitial Instance = new NendAdInterstitial();
		public void Load(string apiKey, string spotId) { StandIn.Print("ad", "interstitial loaded"); }
		public void Show() { StandIn.Print("ad", "interstitial shown"); }
	}
}
