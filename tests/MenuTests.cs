/*
 * Exercises the menu popup and the screens it opens, the scene history kept by ButtonCs, the
 * inquiry mail, the sound options and the scene-changing buttons. Each test starts from
 * Game.AtHome. Overlays such as Option, Rule and Notation are objects that their BackButton
 * removes. Scenes such as Inquiry and Help are left with ButtonHistoryBack. Url reads the address
 * loaded into a page object's WebViewObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests {
	public class MenuTests {
		/// <summary>
		/// GameObject.Find returns null when the page is not open, so this throws instead of
		/// returning an empty URL.
		/// </summary>
		static string Url(string page) { return GameObject.Find(page).GetComponent<WebViewObject>().url; }

		[Fact]
		public void TheMenuButtonTogglesThePopupWhoseButtonsOpenAndCloseTheirOverlays() {
			Game.AtHome();
			Game.Do("tap ButtonCs.ButtonMenu");
			Assert.NotNull(GameObject.Find("CanvasPopupMenuUI"));
			Game.Do("tap ButtonCs.ButtonMenu");
			Assert.Null(GameObject.Find("CanvasPopupMenuUI"));

			Game.Do("tap ButtonCs.ButtonMenu");
			Game.Do("tap Menu.InfoButton");
			Game.Do("wait 0.1");
			Assert.Equal("http://game.example/webview/sp/event/01/", Url("Info"));
			Game.Do("tap Menu.OptionButton");
			Game.Do("wait 0.1");
			Game.Do("tap Option.BackButton");
			Assert.Null(GameObject.Find("Option"));
			Game.Do("tap Menu.NotationButton");
			Game.Do("tap Notation.RuleButton");
			Game.Do("tap Rule.BackButton");
			Assert.Null(GameObject.Find("Rule"));
			Game.Do("tap Notation.PolicyButton");
			Game.Do("wait 0.1");
			Game.Do("tap Policy.BackButton");
			Game.Do("tap Notation.BackButton");
			Assert.Null(GameObject.Find("Notation"));
			Game.Do("tap Menu.BackButton");
			Assert.Null(GameObject.Find("CanvasPopupMenuUI"));
			Assert.Equal("Home", Application.loadedLevelName);
		}

		[Fact]
		public void InquirySendsAMailWithTheDeviceAndHistoryBackReturnsAlongTheLoadedScenes() {
			Game.AtHome();
			// Recording starts before the send so that the mailto line printed by the open-url
			// call can be found.
			List<string> lines = HomeTests.Record();
			Game.Do("tap ButtonCs.ButtonMenu");
			Game.Do("tap Menu.HelpButton");
			Game.Do("wait 0.1");
			Game.Do("tap ButtonCs.ButtonMenu");
			Game.Do("tap Menu.NotationButton");
			Game.Do("tap Notation.TransactionButton");
			Game.Do("tap Transaction.InquiryButton");
			Assert.Equal("Inquiry", Application.loadedLevelName);
			Game.Do("tap Inquiry.SendButton");
			// Single requires exactly one such line. Once unescaped, the mail body names the
			// device and ends with the user id.
			string mail = Uri.UnescapeDataString(lines.Single(l => l.StartsWith("[open url] mailto:support@inquiry.example?subject=")));
			Assert.Contains("Device : Stand-in Device\n", mail);
			Assert.EndsWith("User ID : " + Game.User.user_id, mail);

			// The history holds the scenes loaded: Home, then Help, then Inquiry. The overlays
			// opened in between are not entries, so back goes to Help first and then to Home.
			Game.Do("tap ButtonCs.ButtonHistoryBack");
			Assert.Equal("Help", Application.loadedLevelName);
			Game.Do("tap ButtonCs.ButtonHistoryBack");
			Assert.Equal("Home", Application.loadedLevelName);
		}

		[Fact]
		public void BackInsideTeamMemberReopensTheListOfTheModeAsTheCodeSays() {
			Game.AtHome();
			Game.Do("tap ButtonCs.ButtonGoTeamMember");
			Game.Do("tap ButtonCs.ButtonGoTraining");
			// historyCnt is read before back, so the test sees back reload TeamMember as a new
			// entry one deeper instead of popping.
			int depth = ButtonCs.historyCnt;
			Game.Do("tap ButtonCs.ButtonHistoryBack");
			Assert.Equal("TeamMember", Application.loadedLevelName);
			Assert.Equal(depth + 1, ButtonCs.historyCnt);
			// Back reopens the member list in mode 1.
			Assert.Equal(1, ButtonCs.modePlayerList);
		}

		[Fact]
		public void SerialLoadsItsPageWithTheDeviceKeyIntoTheWebView() {
			Game.AtHome();
			Game.Do("scene Serial");
			Game.Do("wait 0.1");
			// The device id is percent-escaped into the key query parameter.
			Assert.Equal("https://serial-host.example/serial/input.html?key=" + Uri.EscapeDataString(SystemInfo.deviceUniqueIdentifier), Url("Serial"));
		}

		[Fact]
		public void OptionTurnsBgmAndSeOffAndOnAndTheSoundsFollow() {
			Game.AtHome();
			Game.Do("tap ButtonCs.ButtonMenu");
			Game.Do("tap Menu.OptionButton");
			Game.Do("wait 0.1");
			Assert.Equal("999", Game.Text("Option/CanvasOptionUI/ChangeInfoPanel/BACKNUMBER/Value"));
			// Starting with BGM selected, these taps turn BGM off, select SE and turn SE off, so
			// both volumes become 0.
			Game.Do("tap Option.OnChangeSound 2");
			Game.Do("tap Option.SetSoundCategory 2");
			Game.Do("tap Option.OnChangeSound 2");
			// Recording starts after the changes, so any [sound] line from here comes from the
			// Mail visit, where none is expected.
			List<string> lines = HomeTests.Record();
			Assert.Equal(0, AudioManager.volumeBGM);
			Assert.Equal(0, AudioManager.volumeSE);
			Game.Do("tap ButtonCs.ButtonGoMail");
			Game.Do("wait 1");
			Assert.Equal("Mail", Application.loadedLevelName);
			Assert.DoesNotContain(lines, l => l.StartsWith("[sound]"));

			Game.Do("tap ButtonCs.ButtonMenu");
			Game.Do("tap Menu.OptionButton");
			Game.Do("wait 0.1");
			// Option reopens with BGM selected, so the same three taps with 1 turn both categories
			// back on.
			Game.Do("tap Option.OnChangeSound 1");
			Game.Do("tap Option.SetSoundCategory 2");
			Game.Do("tap Option.OnChangeSound 1");
			Assert.Equal(1, AudioManager.volumeBGM);
			Assert.Equal(1, AudioManager.volumeSE);
			Assert.Contains("[sound] BGM menu_BGM_20150525 volume 0", lines);
			Game.Do("tap ButtonCs.ButtonGoHome");
			Assert.Contains("[sound] SE button_kettei2 volume 0.8", lines);
		}

		[Fact]
		public void TheEventOverlayAndTheStageAndScoutingHandlersReachTheirScenes() {
			Game.AtHome();
			Game.Do("tap ButtonCs.ButtonGoEvent");
			// The event button adds Info over Home instead of replacing it.
			Assert.Equal(new[] { "Home", "Info" }, StandIn.loadedScenes);
			Game.ToStages();
			Game.Do("tap ButtonCs.ButtonGoStage");
			Assert.Equal("Stage", Application.loadedLevelName);
			Game.Do("tap ButtonCs.ButtonGoTeam");
			Game.Do("tap ButtonCs.ButtonGoBuyPlayer");
			// ButtonFromBuyPlayer returns to the scene that BuyPlayer was entered from: Team here,
			// and Shop below.
			Game.Do("tap ButtonCs.ButtonFromBuyPlayer");
			Assert.Equal("Team", Application.loadedLevelName);
			Game.Do("tap ButtonCs.ButtonGoShop");
			Game.Do("tap ButtonCs.ButtonGoBuyPlayer");
			Game.Do("tap ButtonCs.ButtonFromBuyPlayer");
			Assert.Equal("Shop", Application.loadedLevelName);
		}
	}
}
