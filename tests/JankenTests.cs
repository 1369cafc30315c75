/*
 * Plays the rock-paper-scissors mini-game after login with a fixed random seed, then checks each
 * round's result text, the prize panel and the move on to Quest.
 */
using UnityEngine;
using Xunit;

namespace Tests {
	public class JankenTests {
		[Fact]
		public void ThreeRoundsAgainstTheRandomHandShowEachResultAndThePrizeThenQuest() {
			Game.Start();
			Game.Login();
			Game.Do("wait 3");
			Game.Do("scene Janken");
			Random.Seed(2);	// the tiger plays Par, Cyoki, Goo
			Game.Do("tap Janken.JankenStart");
			Game.Do("wait 1");
			// Against the seeded hands, Goo loses to Par, Cyoki draws with Cyoki and Par beats
			// Goo, so results[round] matches hands[round].
			string[] hands = { "Goo", "Cyoki", "Par" }, results = { "負けちゃった。。", "引き分け！", "勝利！" };
			for (int round = 0; round < 3; round++) {
				Game.Do("tap Janken.Janken" + hands[round]);
				Game.Do("wait 2");
				Assert.Equal(results[round], Game.Text("CanvasJankenUI/TutorialPlate/WinText"));
			}
			Assert.Equal("1回勝ったね！\nおめでとう", Game.Text("CanvasJankenUI/TutorialPlate/ResultPanel/ResultText1"));
			Assert.Equal("マートンノート100", Game.Text("CanvasJankenUI/TutorialPlate/ResultPanel/PresentText"));
			Game.RunUntil("Quest", 6);
		}
	}
}
