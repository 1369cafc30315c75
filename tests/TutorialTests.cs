/*
 * Drives the game through its tutorial and first-run name screens with scripted taps, typing,
 * touches and waits, then checks the text on screen, the user record, saved files and local data.
 * Each test begins with NewUser, which starts the game, logs in and runs until the Tutorial1
 * scene. RegisterInTutorial and PracticeSwing are steps shared across the tests. Some tests
 * restart and log in again to see where a stored tutorial state resumes play, and they use
 * Game.Server.Handle to set that state directly.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests {
	public class TutorialTests {
		/// <summary>A new user on a new device logs in and reaches the tutorial.</summary>
		static void NewUser() {
			Game.Start();
			Game.Login();
			Game.RunUntil("Tutorial1");
		}

		/// <summary>
		/// Fills the name plate with the given name, a fixed romaji name and the number 51, then
		/// presses next and waits two seconds; passing an empty string leaves the name field blank,
		/// which the last test uses to raise the alert.
		/// </summary>
		static void RegisterInTutorial(string name) {
			Game.Do("type CanvasTutorialUI/TutorialPlate2/NameInputField " + name);
			Game.Do("type CanvasTutorialUI/TutorialPlate2/RomajiInputField YAMADA");
			Game.Do("type CanvasTutorialUI/TutorialPlate2/NumberInputField 51");
			Game.Do("tap Tutorial.ButtonGoTutorial");
			Game.Do("wait 2");
		}

		/// <summary>The start button throws a practice pitch and the touch meets it at the plate; after a miss the coach has it pitched again.</summary>
		static void PracticeSwing(string touch, string praise) {
			// The loop ends once the coach's message starts with the praise, or after five pitches
			// so a run of misses cannot hang the test. Each pitch gets 2.18 seconds before the
			// touch and nine seconds for the result.
			for (int pitch = 0; pitch < 5 && !Game.Text("tutorialPanel/Message/Text").StartsWith(praise); pitch++) {
				Game.Do("tap BattingController.pressStartGame");
				Game.Do("wait 2.18");
				Game.Do("touch " + touch);
				Game.Do("wait 9");
			}
			// This assert fails the test if none of the five pitches drew the praise.
			Assert.StartsWith(praise, Game.Text("tutorialPanel/Message/Text"));
		}

		[Fact]
		public void TheTutorialRegistersThePlayerCreatesTheTeamBatsAndReachesHome() {
			NewUser();
			Game.Do("wait 1");
			Game.Do("tap Tutorial.ButtonGoTutorial");
			Game.Do("tap Tutorial.OpenHandVisible");
			Game.Do("tap Tutorial.SelectDominantStanceValue 3");
			Game.Do("tap Tutorial.OpenPositionVisible");
			Game.Do("tap Tutorial.SelectPositionValue 1");
			RegisterInTutorial("山田太郎");
			// The line breaks and spaces in this text must match the plate exactly.
			Assert.Equal("山川 太一！ 中村 健二！ \n大西 翔！ 林 悠斗！ \n\n\nこのメンバーで\nしっかり頑張ってくれよ！", Game.Text("CanvasTutorialUI/TutorialPlate6/TextPlate/Text"));
			// The tutorial registration writes this member image file into the persistent data
			// folder.
			Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "img/player/p4_s.jpg")));
			for (int i = 0; i < 5; i++) Game.Do("tap Tutorial.ButtonGoTutorial");
			Game.RunUntil("Batting");
			// The seed setting again, so the pitches below repeat whatever the screens before drew.
			Random.Seed(1);
			Game.Do("wait 1");
			GameServer.User user = Game.User;
			// Packing the values into object arrays lets one assert check the name, arm, bat,
			// position and member count together.
			Assert.Equal(new object[] { "山田太郎", 1, 2, 1, 5 }, new object[] { user.user_name, user.dominant_arm, user.dominant_bat, user.position, user.members.Count });

			// The two practice swings, a tap for the full swing and a swipe for the meet swing, then the tutorial's end.
			Game.Do("tap BattingController.pressStartGame");
			PracticeSwing("442 496", "やるやないか！");
			Game.Do("tap BattingController.pressStartGame");
			Game.Do("tap BattingController.pressStartGame");
			PracticeSwing("442 496 462 496", "スワイプ方向に打球が飛んだやろ？");
			Game.Do("tap BattingController.pressStartGame");
			Game.Do("wait 1");
			Game.Do("tap BattingController.pressStartGame");
			Game.RunUntil("Home");
			// A finished tutorial leaves the user's tutorial_state at 0, and the local game info
			// holds the same five members.
			Assert.Equal(0, Game.User.tutorial_state);
			Assert.Equal(5, GameInfo.getGameInfo().members.Count);
		}

		[Fact]
		public void AUserWhoStoppedMidTutorialStartsItAgainOrResumesAtItsBatting() {
			NewUser();
			Game.Do("wait 1");
			Game.Do("tap Tutorial.ButtonGoTutorial");
			RegisterInTutorial("山田太郎");

			// The restart comes before the state moves past registration, so the tutorial starts
			// again and the second name, 田中, replaces the first.
			Game.Restart();
			Game.Login();
			Game.RunUntil("Tutorial1");
			Game.Do("wait 1");
			Game.Do("tap Tutorial.ButtonGoTutorial");
			RegisterInTutorial("田中");
			Assert.Equal("田中", Game.User.user_name);

			// Stopped after the name was registered (state 3): plate 5 passes once the members are fetched again.
			Game.Server.Handle("updateTutorialState", "{\"user_id\":\"" + Game.User.user_id + "\",\"tutorial_state\":\"3\"}");
			Game.Restart();
			Game.Login();
			Game.RunUntil("Tutorial1");
			Game.Do("wait 2");
			for (int i = 0; i < 3; i++) Game.Do("tap Tutorial.ButtonGoTutorial");
			// Three presses take the local state from the stored 3 to 4.
			Assert.Equal(4, GameInfo.getGameInfo().localData.tutorialState);

			// With state 6 stored, login skips the tutorial plates and goes straight to Batting,
			// where the controller still reports tutorial mode.
			Game.Server.Handle("updateTutorialState", "{\"user_id\":\"" + Game.User.user_id + "\",\"tutorial_state\":\"6\"}");
			Game.Restart();
			Game.Login();
			Game.RunUntil("Batting");
			Game.Do("wait 1");
			Assert.True(((BattingController)Object.FindObjectOfType(typeof(BattingController))).GetIsTutorial());
		}

		[Fact]
		public void TheFirstRunScreenRegistersTheNameShowsTheStartersAndGoesHome() {
			NewUser();
			Game.Do("scene Initial");
			Game.Do("type InputName 佐藤一郎");
			// The writer collects the server's request log. The register button is tapped twice,
			// but only one createInitialMember line may appear.
			StringWriter log = new StringWriter();
			Game.Server.Log = log;
			Game.Do("tap Initial.ButtonRegName");
			Game.Do("tap Initial.ButtonRegName");
			Game.Do("wait 2");
			Assert.Single(log.ToString().Split('\n'), l => l.StartsWith("createInitialMember"));
			Assert.Equal(new[] { "ヤマカワ", "ナカムラ", "オオニシ", "ハヤシ" }, new[] { Game.Text("PlayerName1"), Game.Text("PlayerName2"), Game.Text("PlayerName3"), Game.Text("PlayerName4") });
			Assert.NotNull(GameObject.Find("Player4").GetComponent<UnityEngine.UI.RawImage>().texture);
			// After registering, the member panel has slid one screen width to the left; the last
			// test expects it to stay at 0 when the name is refused.
			Assert.Equal(-Screen.width, GameObject.Find("PanelMember").transform.position.x);
			Assert.Equal("佐藤一郎", Game.User.user_name);
			Assert.Equal(5, Game.User.members.Count);
			Game.Do("tap Initial.ButtonGoHome");
			Game.RunUntil("Home");
		}

		[Fact]
		public void TheNameButtonSavesAndSendsTheNameThenGoesHome() {
			NewUser();
			Game.Do("scene Initial");
			// The quotes in the name must come through unchanged, both in the user record and in
			// the saved local data.
			Game.Do("type InputName 鈴木\"次郎\"");
			Game.Do("tap ButtonCs.ButtonRegName");
			Game.RunUntil("Home");
			Assert.Equal("鈴木\"次郎\"", Game.User.user_name);
			Assert.Equal("鈴木\"次郎\"", StorageClass.readLocalData<LocalData>(GameInfo.LOCAL_DATA_FILE).userName);
		}

		[Fact]
		public void AnEmptyNameIsRefusedWithTheHintAndNothingIsSent() {
			NewUser();
			Game.Do("wait 1");
			Game.Do("tap Tutorial.ButtonGoTutorial");
			Game.Do("type CanvasTutorialUI/TutorialPlate2/HeightInputField 255");
			Game.Do("type CanvasTutorialUI/TutorialPlate2/WeightInputField 255");
			RegisterInTutorial("");
			Assert.Equal("名前を入力してください", Game.Text("CanvasTutorialUI/AlertInputPanel/HandWindow/TextArea/Text"));

			// Both register buttons on the Initial scene refuse an empty name. The hint shows, the
			// scene stays Initial, and the user keeps an empty name and no members.
			string hint = "あなたの選手名を\n教えてください\n（無名選手は登録できません）";
			Game.Do("scene Initial");
			Game.Do("tap Initial.ButtonRegName");
			Game.Do("wait 1");
			Assert.Equal(hint, Game.Text("lblExplain"));
			Assert.Equal(0, GameObject.Find("PanelMember").transform.position.x);
			Game.Do("scene Initial");
			Game.Do("tap ButtonCs.ButtonRegName");
			Game.Do("wait 1");
			Assert.Equal(hint, Game.Text("lblExplain"));
			Assert.Equal("Initial", Application.loadedLevelName);
			Assert.Equal("", Game.User.user_name);
			Assert.Empty(Game.User.members);
		}
	}
}
