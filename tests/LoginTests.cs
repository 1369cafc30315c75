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
			Game.Start();
			Game.Login();
			Game.RunUntil("Tutorial1");
			string user = "{\"user_id\":\"" + Game.User.user_id + "\"";
			Game.Server.Handle("createInitialMember", user + ",\"user_name\":\"Aoi\",\"back_number\":\"999\"}");
			Game.Server.Handle("updateTutorialState", user + ",\"tutorial_state\":\"0\"}");
			Game.Server.Handle("spendUserLife", user + ",\"spend_life_point\":\"1\"}");

			Game.Restart();
			Game.Login();
			Game.RunUntil("Home");
			Game.Do("wait 1");
			Assert.Single(Game.Server.State.users);
			Assert.Equal(4, GameInfo.getGameInfo().members.Count);
			Assert.Equal("4", Game.Text("LifeUI/LifeText"));
			Assert.Equal("300メガホン", Game.Text("TxtMegaphone"));
		}

		[Fact]
		public void WithNoServerTheLoginFallsBackToLogo() {
			Game.Start();
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1");
			Game.Login();
			Game.RunUntil("Logo");
		}
	}
}
