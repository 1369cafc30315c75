/*
 * Drives quests and stages for a user prepared by Home. Home clears stage 1 of quest 1 on the
 * server, can spend life, sets the megaphone count and can drop item 1. Stages continues on to the
 * stage list. Texts collects the live texts whose object path ends with a given suffix. The tests
 * cover quest type switching, stage details, starting a game, the order swipe, stage player counts
 * and recovering life with items or megaphones.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests {
	public class QuestTests {
		/// <summary>
		/// Path prefix of the first order's player panels inside the stage detail; tests append a
		/// panel and a child name.
		/// </summary>
		const string Members = "canvas/stageDetailPanel/PartySelectPanel/MaskPanel/PanelOrder1/";
		/// <summary>
		/// Text object of the open MessageBox, read to check refusals and confirmations.
		/// </summary>
		const string Message = "MessageBox/BoxArea/TextArea/TextMsg";

		/// <summary>A user past the tutorial, with stage 1 cleared and some life spent, logs in and reaches Home.</summary>
		static void Home(int lifeSpent = 0, int megaphone = 300, bool recoverItem = true) {
			Game.AtHome(u => {
				string user = "{\"user_id\":\"" + u.user_id + "\"";
				Game.Server.Handle("upStageClear", user + ",\"quest_id\":1,\"stage_id\":1}");
				// Five lives is the maximum, so lifeSpent 5 leaves none; zero skips the request.
				if (lifeSpent > 0) Game.Server.Handle("spendUserLife", user + ",\"spend_life_point\":\"" + lifeSpent + "\"}");
				u.megaphone = megaphone;
				// Removing item 1 leaves the user with no life recovery item.
				if (!recoverItem) u.items.Remove(1);
			});
		}

		/// <summary>From Home through the normal quest to the stage list of Stages.</summary>
		static void Stages(int lifeSpent = 0) {
			Home(lifeSpent);
			Game.ToStages();
		}

		static string[] Texts(string pathEnd) { return StandIn.Live<Text>().Where(p => p.Key.EndsWith(pathEnd)).Select(p => p.Value.text).ToArray(); }

		[Fact]
		public void QuestsOfTheChosenTypeLeadToTheirStagesAndAStageShowsItsPitcherAndTheOrders() {
			Home();
			Game.Do("tap ButtonCs.ButtonGoQuest");
			Game.RunUntil("Quest");
			Game.Do("wait 1");
			Assert.Equal(new[] { "練習試合" }, Texts("QuestButton(Clone)"));
			Game.Do("tap QuestAcquirer.ButtonChangeQuestType");
			Game.Do("wait 1");
			// ButtonChangeQuestType toggles between two quest types, so a second tap returns to
			// the first list.
			Assert.Equal(new[] { "特別試合" }, Texts("QuestButton(Clone)"));
			Game.Do("tap QuestAcquirer.ButtonChangeQuestType");
			Game.Do("wait 1");
			Assert.Equal(new[] { "練習試合" }, Texts("QuestButton(Clone)"));

			Game.Do("tap QuestButton.OnQuestBtn");
			Game.RunUntil("Stages");
			Game.Do("wait 1");
			// With stage 1 cleared, exactly two stage buttons exist: stage 1 on and stage 2 off.
			Assert.Equal(new[] { "Stage1Button_on(Clone)", "Stage2Button_off(Clone)" }, StandIn.Scripts("StageButton").Select(s => s.name));
			Game.Do("tap StageButton.OnStageBtn");
			Game.Do("wait 1");
			Assert.Equal("クエスト1 : 第1試合", Game.Text("canvas/stageDetailPanel/Name"));
			Assert.Equal("上田 勝", Game.Text("canvas/stageDetailPanel/PitcherName"));
			Assert.Equal("ヤマカワ", Game.Text(Members + "PanelPlayer1/PlayerName1"));
			Assert.NotNull(GameObject.Find(Members + "PanelPlayer1/Player1").GetComponent<RawImage>().texture);
			Game.Do("tap StageDataNavigation.OpenPitcherDetailPanel");
			Game.Do("wait 1");
			Assert.Equal("125km/h", Game.Text("canvas/PitcherDetailPanel/SpeedPanel/Speed"));
		}

		[Fact]
		public void AStageWithNoMissionsOpensWithEmptyMissionTexts() {
			Game.AtHome(u => Game.Server.Master.Stage(1)["missions"].Clear());
			Game.ToStages();
			Game.Do("tap StageButton.OnStageBtn");
			Game.Do("wait 1");
			Assert.Equal("クエスト1 : 第1試合", Game.Text("canvas/stageDetailPanel/Name"));
			Assert.Equal("", Game.Text("canvas/stageDetailPanel/BonusMission"));
		}

		[Fact]
		public void StartingAGameSpendsALifeAndTheChosenStrategyBoardAndLoadsBatting() {
			Stages();
			Game.Do("tap StageButton.OnStageBtn");
			Game.Do("wait 1");
			Game.Do("tap StageDataNavigation.OnUseStrategyBtn");
			// The first OK confirms the strategy board. The chosen count shows one while the
			// server still holds two of item 4, because the board is spent only when the game
			// starts.
			Game.Do("tap MessageBox.clickOK");
			Assert.Equal("×1個", Texts("TextStrategyboardCount").Single());
			Assert.Equal(2, Game.User.items[4]);
			Game.Do("tap MessageBox.clickOK");
			Game.Do("tap StageDataNavigation.OnSetUpStartGame");
			Game.RunUntil("Batting");
			// Starting costs one life (5 to 4) and the chosen board (2 to 1).
			Assert.Equal(4, Game.User.stamina_curr);
			Assert.Equal(1, Game.User.items[4]);
		}

		[Fact]
		public void TheOrderSwipeChoosesTheOrderTheTeamEditOpensWith() {
			Stages();
			Game.Do("tap StageButton.OnStageBtn");
			Game.Do("wait 1");
			// A leftward drag at y 568 from x 500 to 200 moves the stage detail to order 2, which
			// EditTeam then saves as the main order.
			Game.Do("touch 500 568 400 568 300 568 200 568");
			Game.Do("wait 1");
			Game.Do("tap StageDataNavigation.OnSetUpTeamMember");
			Game.RunUntil("EditTeam");
			Assert.Equal(2, Game.User.main_order_number);
		}

		[Fact]
		public void StagesOfTwoThenThreeThenFourPlayersShowTheirPlayersAgainAndBackLeavesForQuest() {
			Game.AtHome(u => {
				string user = "{\"user_id\":\"" + u.user_id + "\",\"quest_id\":1,\"stage_id\":";
				Game.Server.Handle("upStageClear", user + "1}");
				Game.Server.Handle("upStageClear", user + "2}");
				// Stage 1 now takes two players. The later checks show stages 2 and 3 taking three
				// and four from the master data.
				Game.Server.Master.Find("stages", "stage_id", 1)["player_number"] = 2;
			});
			Game.ToStages();
			Game.Do("tap StageButton#0.OnStageBtn");
			Game.Do("wait 1");
			// These images are fetched once and read again after each reopen. A slot beyond the
			// stage's player count shows red 0.5, and a used slot shows 1.
			RawImage player3 = GameObject.Find(Members + "PanelPlayer3/Player3").GetComponent<RawImage>();
			RawImage player4 = GameObject.Find(Members + "PanelPlayer4/Player4").GetComponent<RawImage>();
			Assert.Equal(0.5f, player3.color.r);
			Game.Do("tap StageDataNavigation.OnPreviousBtn");
			// OnPreviousBtn closes the detail panel, and a second one at the stage list leaves for
			// Quest.
			Assert.Null(GameObject.Find("canvas/stageDetailPanel"));
			Game.Do("tap StageButton#1.OnStageBtn");
			Game.Do("wait 1");
			Assert.Equal(new[] { 1f, 0.5f }, new[] { player3.color.r, player4.color.r });
			Game.Do("tap StageDataNavigation.OnPreviousBtn");
			Game.Do("tap StageButton#2.OnStageBtn");
			Game.Do("wait 1");
			Assert.Equal(1f, player4.color.r);
			Game.Do("tap StageDataNavigation.OnPreviousBtn");
			Game.Do("tap StageDataNavigation.OnPreviousBtn");
			Game.RunUntil("Quest");
		}

		[Fact]
		public void WithNoLifeStartingOpensTheStaminaMenuWhereAnItemRecoversLifeToFull() {
			Stages(lifeSpent: 5);
			Game.Do("tap StageButton.OnStageBtn");
			Game.Do("wait 1");
			Game.Do("tap StageDataNavigation.OnSetUpStartGame");
			// With zero lives the start is refused: Stages stays loaded and the purchase panel
			// opens.
			Game.Do("wait 1");
			Assert.Equal("Stages", Application.loadedLevelName);
			Assert.NotNull(GameObject.Find("canvas/PurchasePanel"));
			Game.Do("tap StageDataNavigation.displayStaminaMenu");
			Game.Do("wait 1");
			// The user holds 3 of item 1 before use and 2 after, and one item restores all five
			// lives.
			Assert.Equal("3 個", Game.Text("CanvasRecoverStaminaUI/BasePanel/TxtItemCount"));
			Game.Do("tap StaminaAcquirer.OnRecoverByItem");
			Game.Do("tap MessageBox.clickOK");
			Game.Do("wait 1");
			Assert.Equal("スタミナを回復しました。", Game.Text(Message));
			Assert.Equal("5", Game.Text("LifeUI/LifeText"));
			Assert.Equal(5, Game.User.stamina_curr);
			Assert.Equal(2, Game.User.items[1]);
		}

		[Fact]
		public void MegaphonesRecoverLifeAndAFullLifeIsNotRecoveredAgain() {
			Home(lifeSpent: 2);
			Game.Do("tap ButtonCs.ButtonGoRecoverStamina");
			Game.Do("wait 1");
			Game.Do("tap StaminaAcquirer.OnBtnRecoverByMegaphone");
			Game.Do("tap MessageBox.clickOK");
			Game.Do("wait 1");
			Assert.Equal("5", Game.Text("LifeUI/LifeText"));
			// Recovery by megaphone costs 100 (300 to 200) and raises life from 3 back to 5.
			Assert.Equal(200, Game.User.megaphone);
			Game.Do("tap MessageBox.clickOK");
			Game.Do("tap ButtonCs.ButtonGoRecoverStamina");
			Game.Do("wait 1");
			Game.Do("tap StaminaAcquirer.OnRecoverByItem");
			// At full life, item and megaphone recovery are both refused with the same message.
			Assert.Equal("スタミナは最大です", Game.Text(Message));
			Game.Do("tap MessageBox.clickOK");
			Game.Do("tap StaminaAcquirer.OnBtnRecoverByMegaphone");
			Assert.Equal("スタミナは最大です", Game.Text(Message));
		}

		[Fact]
		public void WithTooFewMegaphonesOrNoItemLifeIsNotRecovered() {
			Home(lifeSpent: 1, megaphone: 50, recoverItem: false);
			Game.Do("tap ButtonCs.ButtonGoRecoverStamina");
			Game.Do("wait 1");
			Game.Do("tap StaminaAcquirer.OnRecoverByItem");
			Assert.Equal("回復アイテムがありません", Game.Text(Message));
			Game.Do("tap MessageBox.clickOK");
			Game.Do("tap StaminaAcquirer.OnBtnRecoverByMegaphone");
			// 50 megaphones is below the 100 cost, and life stays at 4 after both refusals.
			Assert.Equal("メガホンが足りません。", Game.Text(Message));
			Assert.Equal(4, Game.User.stamina_curr);
		}
	}
}
