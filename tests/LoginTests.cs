/*
 * Covers four login paths: first registration into the tutorial, a returning user reaching Home
 * with the team, a master item row lacking dt_end, and a server that can't be reached.
 */
using System.Collections;
using System.IO;
using System.Net;
using UnityEngine;
using Xunit;

namespace Tests {
	public class LoginTests {
		[Fact]
		public void FirstLoginRegistersTheUserSavesTheDeviceFileAndStartsTheTutorial() {
			Game.Start();
			Game.Login();
			Game.RunUntil("Tutorial1");
			Assert.Single(Game.Server.State.users);
			Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "tigers_data1")));
		}

		[Fact]
		public void ALaterLoginWithTheTutorialDoneLoadsTheTeamAndReachesHome() {
			Game.AtHome();
			// AtHome logs in twice from one device, yet only one user exists, so the second login
			// reused the saved account.
			Assert.Single(Game.Server.State.users);
			Assert.Equal(5, GameInfo.getGameInfo().members.Count);
		}

		[Fact]
		public void AnItemRowWithoutItsOptionalDatesStillLoadsAndReachesHome() {
			Game.AtHome(u => ((IDictionary)Game.Server.Master.Item(1)).Remove("dt_end"));
			Assert.Equal(string.Empty, GameInfo.getGameInfo().userItems[1].dtEnd);
		}

		[Fact]
		public void WithNoServerTheLoginFallsBackToLogo() {
			Game.Start();
			// Nothing normally listens on loopback port 1, so every request fails.
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1");
			Game.Login();
			Game.RunUntil("Logo");
			Assert.Null(GameObject.Find("MessageBox"));
		}
	}
}
