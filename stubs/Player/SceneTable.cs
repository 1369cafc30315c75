// Stand-in for the Unity scenes and prefabs, which are not in the project: for each scene, the
// project scripts it carries on objects with the names and tags the code finds them by. Anything
// else a script looks up is a blank placeholder made by the engine stand-in.
using UnityEngine;

namespace StandInPlayer {
	public static class SceneTable {
		static SceneObject O(string path, string tag, params System.Type[] scripts) { return new SceneObject(path, tag, scripts); }

		public static void Register() {
			StandIn.ScriptAssembly = typeof(GameInfo).Assembly;
			StandIn.AddScene("Logo", O("Logo", null, typeof(Logo)), O("GameInfo", "GameInfo", typeof(GameInfo)),
				O("RequestClass", null, typeof(RequestClass)), O("MessageBox", null, typeof(MessageBox)),
				O("NendAdCs", null, typeof(NendAdCs)), O("AudioManager", null, typeof(AudioManager)));
			StandIn.AddScene("Title", O("ButtonController", "ButtonController", typeof(ButtonCs)));
			StandIn.AddScene("Loading");
		}
	}
}
