using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests {
	public class BattingTests {
		/// <summary>A user past the tutorial goes Home → Quest → quest 1 → Stages → stage 1 → start, and Batting plays ball.</summary>
		static BattingController StartStageOne(System.Action<GameServer.User> arrange = null) {
			Game.AtHome(arrange);
			Game.ToStages();
			Game.Do("tap StageButton.OnStageBtn");
			Game.Do("wait 1");
			Game.Do("tap StageDataNavigation.OnSetUpStartGame");
			Game.RunUntil("Batting");
			// The seed setting again, so the pitches below repeat whatever the screens before drew.
			Random.Seed(1);
			Game.Do("wait 4");
			return (BattingController)StandIn.Scripts("BattingController")[0];
		}

		/// <summary>A pitch set up before it ends, then ended by the ball with that result.</summary>
		static void Pitch(BattingController game, System.Action setUp, Ball.E_BallResult result) {
			Game.Do("tap BattingController.pressStartGame");
			Game.Do("wait 0.05");
			setUp();
			game.ballObj.isResult = result;
			StandIn.Tap(game.ballObj, "ToNextPitching", null);
			Game.Do("wait 0.1");
		}

		[Fact]
		public void AHitClearsStageOneTheServerAddsTheExpAndTheNextStageOpens() {
			StartStageOne();
			Assert.Equal("ヒットを1本打て(0/1)", Game.Text("Canvas/StageUI/mainMissionText"));
			Assert.Equal("20", Game.Text("Canvas/StageUI/pitchCountText"));
			for (int pitch = 0; pitch < 10 && !StandIn.loadedScenes.Contains("StageClear"); pitch++) {
				Game.Do("tap BattingController.pressStartGame");
				Game.Do("wait 1.9");
				Game.Do("touch 400 460");
				Game.Do("wait 6");
			}
			Assert.Contains("StageClear", StandIn.loadedScenes);
			Assert.Contains("１塁打", Game.Text("uiStatusText"));
			Assert.Equal("+ 11.Ex", Game.Text("StageClear/PlayerImage1/Text"));
			Assert.Equal(1, Game.User.cleared_stage);
			Assert.Equal(new[] { 11, 10, 10, 10, 0 }, Game.User.members.Select(m => m.exp));

			Game.Do("tap StageClear.GoToHome");
			Game.RunUntil("Stages");
			Game.Do("wait 1");
			Assert.Contains(2, StandIn.Scripts("StageButton").Select(b => ((StageButton)b).btnStageId));
		}

		[Fact]
		public void StageOneIsLostAtItsPitchLimitAndRetriedByLifeOnceTheStaminaMenuRefillsIt() {
			BattingController game = StartStageOne();
			for (int pitch = 0; pitch < 100 && !StandIn.loadedScenes.Contains("GameOver"); pitch++) {
				Game.Do("tap BattingController.pressStartGame");
				Game.Do("wait 4");
			}
			Assert.Contains("GameOver", StandIn.loadedScenes);
			Assert.Equal("0", Game.Text("Canvas/StageUI/pitchCountText"));
			// Under a pitch limit balls are not counted, as strikes are not: no walk, no run.
			Assert.Equal(0, game.ownTeamScore);
			Assert.Equal(4, Game.User.members.Count(m => m.cond < 100));
			Assert.Equal(0, Game.User.cleared_stage);
			// One hit was needed and none was made: no retry by megaphones here.
			Assert.False(GameObject.Find("GameOver/BtnRetryByMeg").GetComponent<UnityEngine.UI.Button>().interactable);

			// With no life left, the retry by life opens the stamina menu; a stamina drink refills it.
			string user = "{\"user_id\":\"" + Game.User.user_id + "\",\"spend_life_point\":\"1\"}";
			while (Game.User.stamina_curr > 0) Game.Server.Handle("spendUserLife", user);
			Game.Do("tap GameOver.GoToRetryGame 1");
			Game.Do("tap MessageBox.clickOK");
			Game.Do("wait 1");
			Assert.Contains("RecoverStamina", StandIn.loadedScenes);
			Game.Do("tap StaminaAcquirer.OnRecoverByItem");
			Game.Do("tap MessageBox.clickOK");
			Game.Do("tap MessageBox.clickOK");
			Assert.Equal(5, Game.User.stamina_curr);

			// Retried while the game over's music still fades out, Batting's music plays on after the fade.
			Game.Do("tap GameOver.GoToRetryGame 1");
			Game.Do("wait 4");
			AudioSource bgm = AudioManager.Instance.AttachBGMSource;
			Assert.True(bgm.isPlaying);
			Assert.Equal("shiai_BGM_20150525", bgm.clip.name);
		}

		[Fact]
		public void ARunnerForcedHomeStealingHomeOrOnAWildPitchScoresOnceAndLeavesTheBase() {
			// Stage 1 without its pitch limit, so that ball four walks.
			BattingController game = StartStageOne(u => Game.Server.Master.Stage(1)["ball_limit"] = 0);
			StolenBase.StolenRate[,] steal = GameInfo.getGameInfo().stolenBase.stolenRate;

			// Ball four with the bases loaded forces the runner on third home.
			Pitch(game, () => { game.isRunner = new[] { 2, 3, 4, 0 }; game.ballCount = 3; }, Ball.E_BallResult.BALL);
			Assert.Equal(new[] { 1, 2, 3, 0 }, game.isRunner);
			Assert.Equal(1, game.ownTeamScore);

			// A steal of home (certain in this table) on ball four is undone by the walk: no run, the runner back on third, the next batter on first.
			Pitch(game, () => { game.isRunner = new[] { 0, 0, 3, 0 }; game.ballCount = 3; steal[0, 4].happenRate[3] = 100; steal[0, 4].successRate[3] = 100; }, Ball.E_BallResult.BALL);
			Assert.Equal(new[] { 2, 0, 3, 0 }, game.isRunner);
			Assert.Equal(1, game.ownTeamScore);

			// On a strike it scores.
			Pitch(game, () => { game.isRunner = new[] { 0, 0, 3, 0 }; game.ballCount = 0; }, Ball.E_BallResult.STRIKE);
			Assert.Equal(new[] { 0, 0, 0, 0 }, game.isRunner);
			Assert.Equal(2, game.ownTeamScore);

			// A wild pitch sends the runner on third home: seed 35 rolls 1 and 8, under the chances of 2 and 80.
			Pitch(game, () => { game.isRunner = new[] { 0, 0, 3, 0 }; steal[0, 4].happenRate[3] = 0; game.isWildPitch = true; Random.Seed(35); }, Ball.E_BallResult.BALL);
			Assert.Equal(new[] { 0, 0, 0, 0 }, game.isRunner);
			Assert.Equal(3, game.ownTeamScore);

			// A home run then brings in the batter alone.
			Pitch(game, () => {}, Ball.E_BallResult.HOMERUN);
			Assert.Equal(4, game.ownTeamScore);
		}

		[Fact]
		public void AOneBatterStageStartsWithItsRunnerOnSecondAndAStrikeoutStartsANewCount() {
			BattingController game = StartStageOne(u => {
				LitJson.JsonData stage = Game.Server.Master.Stage(1);
				stage["ball_limit"] = 0;
				stage["player_number"] = 1;
				stage["init_runner"] = 2;
				Game.Server.Master.NpcPitcher(1)["select_straight"] = 0;
			});
			Assert.Equal(new[] { 0, 1, 0, 0 }, game.isRunner);

			// The pitcher throws change-ups only, and the speed text names them.
			game.isRunner = new int[4];
			for (int i = 0; i < 3; i++) Pitch(game, () => {}, Ball.E_BallResult.STRIKE);
			Assert.StartsWith("チェンジアップ ", Game.Text("ballSpeedText"));
			Assert.Equal(1, game.outCount);
			Pitch(game, () => {}, Ball.E_BallResult.BALL);
			Assert.Equal(1, game.outCount);
			Assert.Equal(1, game.ballCount);
		}

		[Fact]
		public void AnAverageBatterMissesATapFarOutInTheMeetRingAndTheZoneIsCutInThirds() {
			BattingController game = StartStageOne();
			// The ball is judged near (414, 519) on screen: a tap some 180 points right of it is far out in the meet ring.
			Game.Do("tap BattingController.pressStartGame");
			Game.Do("wait 1.9");
			Game.Do("touch 580 460");
			Game.Do("wait 6");
			Assert.Contains("ストライク", Game.Text("uiStatusText"));
			// The zone is cut in thirds: a high ball on the low-x side is zone 7, the top row's first.
			Assert.Equal(7, game.batterInfo.getBallPointZone(new Vector3(-0.2f, 0.9f, -8.814f)));
		}
	}
}
