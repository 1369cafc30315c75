// Starts the game as run.sh joins it: the server stand-in on a loopback port, a fresh engine
// stand-in with the scene table, a device folder, and Logo loaded.
using System;
using System.IO;
using System.Linq;
using System.Net;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests {
	public static class Game {
		public static GameServer.Server Server;

		/// <summary>A new device and, unless one is given, a new server.</summary>
		public static void Start(GameServer.Server server = null) {
			string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			if (server == null) {
				if (Server != null) Server.Stop();
				Server = new GameServer.Server(Path.Combine(dir, "server.json"), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "master.json"));
				Server.Log = TextWriter.Null;
				WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + Server.Start(0));
			}
			Restart(Path.Combine(dir, "device"));
		}

		/// <summary>The same device started again: the player reloads from Logo.</summary>
		public static void Restart(string device = null) {
			Application.persistentDataPath = device ?? Application.persistentDataPath;
			StandIn.Reset();
			AndroidInAppPurchaseManager.instance.PayNextPurchase(-1);
			StandInPlayer.SceneTable.Register();
			StandIn.Load("Logo", false);
		}

		/// <summary>Runs frames until the scene is loaded, or fails after that much game time.</summary>
		public static void RunUntil(string scene, float seconds = 20) {
			for (float t = 0; t < seconds && Application.loadedLevelName != scene; t += StandIn.deltaTime) StandIn.Frame();
			Assert.Equal(scene, Application.loadedLevelName);
		}

		public static void Do(string command) { StandInPlayer.Program.Command(command); }

		/// <summary>The text at that object path, as `show` lists it.</summary>
		public static string Text(string path) { return StandIn.Live<UnityEngine.UI.Text>().First(p => p.Key == path).Value.text; }

		/// <summary>From the start to Title, then the login button.</summary>
		public static void Login() {
			RunUntil("Title");
			Do("tap ButtonCs.ButtonLogin");
		}

		public static GameServer.User User { get { return Server.State.users.Last(); } }

		/// <summary>From Home through the first quest to its stage list.</summary>
		public static void ToStages() {
			Do("tap ButtonCs.ButtonGoQuest");
			RunUntil("Quest");
			Do("wait 1");
			Do("tap QuestButton.OnQuestBtn");
			RunUntil("Stages");
			Do("wait 1");
		}

		/// <summary>A user past the tutorial (starter members 1-4 in order 1), arranged on the server, logged in again at Home.</summary>
		public static GameServer.User AtHome(Action<GameServer.User> arrange = null) {
			Start();
			Login();
			RunUntil("Tutorial1");
			string user = "{\"user_id\":\"" + User.user_id + "\"";
			Server.Handle("createInitialMember", user + ",\"user_name\":\"Aoi\",\"back_number\":\"999\"}");
			Server.Handle("updateTutorialState", user + ",\"tutorial_state\":\"0\"}");
			if (arrange != null) arrange(User);
			Restart();
			Login();
			RunUntil("Home");
			Do("wait 1");
			return User;
		}
	}
}
