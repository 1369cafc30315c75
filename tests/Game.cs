// Starts the game as the player does: a fresh engine stand-in with the scene table, a new device
// folder, and Logo loaded.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests {
	public static class Game {
		public static void Start() {
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
			StandIn.Reset();
			StandInPlayer.SceneTable.Register();
			StandIn.Load("Logo", false);
		}
	}
}
