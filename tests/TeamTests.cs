/*
 * Covers team editing, condition recovery, the member list and detail, training of abilities and
 * skills, and scouting players for megaphones. Every test starts from Game.AtHome, often arranging
 * the server user first, then moves through the team scenes with Game.Do. TapCard finds a player's
 * card among the live PlayerCardButton scripts and taps it by index. Message reads the open
 * MessageBox text. Assertions check both the client's texts and the server User that Game.AtHome
 * returned.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests {
	public class TeamTests {
		static void TapCard(int playerId, string method) {
			// The tap command addresses scripts by index, so the player id is turned into the
			// card's position. FindIndex gives -1 when no card holds that id.
			int n = StandIn.Scripts("PlayerCardButton").FindIndex(s => ((PlayerCardButton)s).btnCardPlayerId == playerId);
			Game.Do("tap PlayerCardButton#" + n + "." + method);
			Game.Do("wait 2");
		}

		static string Message { get { return Game.Text("MessageBox/BoxArea/TextArea/TextMsg"); } }

		[Fact]
		public void EditTeamPutsAMemberInASlotSwappingAndSavesTheOrderLeftOn() {
			GameServer.User u = Game.AtHome();
			Game.Do("tap ButtonCs.ButtonGoEditTeam");
			Game.Do("wait 3");
			Assert.Equal("ヤマカワ", Game.Text("PanelOrder1/PanelPlayer1/PlayerName"));
			Assert.Equal("(中)", Game.Text("PanelOrder1/PanelPlayer1/BallisticPanel/ballistic"));
			// Order 1 starts with the starters, and order 2 has nobody in its first slot.
			Assert.Equal("登録なし", Game.Text("PanelOrder2/PanelPlayer1/PlayerName"));

			// Slot 0 of order 1 leads to TeamMember, where the picked card and decideOrder fill
			// that slot.
			Game.Do("tap TeamEditPlayer#0.selectNewPlayer");
			Game.Do("wait 3");
			Assert.Equal("TeamMember", Application.loadedLevelName);
			TapCard(3, "OnPlcdButton");
			Game.Do("tap TeamMemberAcquirer.decideOrder");
			Game.Do("wait 3");
			Assert.Equal("EditTeam", Application.loadedLevelName);
			// Player 3 takes slot 1 and player 1 moves to player 3's old slot, so the server order
			// goes from 1,2,3,4 to 3,2,1,4.
			Assert.Equal(new[] { 3, 2, 1, 4 }, u.FindOrder(1).player_ids);
			Assert.Equal("オオニシ", Game.Text("PanelOrder1/PanelPlayer1/PlayerName"));
			Assert.Equal("ヤマカワ", Game.Text("PanelOrder1/PanelPlayer3/PlayerName"));

			TeamEdit edit = GameObject.FindWithTag("CanvasContent").GetComponent<TeamEdit>();
			Game.Do("tap OrderTab#1.selectOrder");
			Assert.Equal(2, edit.getCurrentOrder());
			// A rightward drag at y 500 from x 100 to 500 goes back to order 1, and the leftward
			// drag from 600 to 200 moves forward to order 2.
			Game.Do("touch 100 500 300 500 500 500");
			Assert.Equal(1, edit.getCurrentOrder());
			Game.Do("wait 1");
			Game.Do("touch 600 500 400 500 200 500");
			Game.Do("wait 1");
			Assert.Equal(2, edit.getCurrentOrder());
			Game.Do("tap ButtonCs.ButtonGoHome");
			Game.Do("wait 1");
			// Leaving for Home saves the order last shown, 2, as the main order.
			Assert.Equal(2, u.main_order_number);
		}

		[Fact]
		public void ConditionRecoveryByItemRestoresTheMemberToFull() {
			// The server marks player 4 down before login, and the team screen shows this as a
			// condition time of 1.
			GameServer.User u = Game.AtHome(user => Game.Server.Handle("upTeamMemberCondition", "{\"user_id\":\"" + user.user_id + "\",\"down_players\":\"4\"}"));
			Game.Do("tap ButtonCs.ButtonGoEditTeam");
			Game.Do("wait 3");
			Assert.Equal("1", Game.Text("PanelOrder1/PanelPlayer4/Condition/con_time"));
			Game.Do("tap PlayerCardButton#3.OnRecoveryCondition");
			Assert.True(GameObject.Find("CanvasConditionRecovery/ConditionRecoveryPanel").activeSelf);
			Game.Do("tap TeamEditAcquirer.recoveryConditionByItem");
			Game.Do("tap MessageBox.clickOK");
			Game.Do("wait 1");
			// The item restores condition to 100 and uses one of item 2, leaving 2, and the
			// recovery panel closes.
			Assert.Equal(100, u.FindMember(4).cond);
			Assert.Equal(2, u.ItemCount(2));
			Assert.Equal("絶好調！！", Game.Text("PanelOrder1/PanelPlayer4/Condition/PreText"));
			Assert.Equal("コンディション回復薬を使用して調子を全快させました！", Message);
			Assert.Null(GameObject.Find("CanvasConditionRecovery/ConditionRecoveryPanel"));
		}

		[Fact]
		public void ConditionRecoveryIsRefusedAtFullConditionAndWithoutItemsOrMegaphones() {
			GameServer.User u = Game.AtHome(user => {
				Game.Server.Handle("upTeamMemberCondition", "{\"user_id\":\"" + user.user_id + "\",\"down_players\":\"4\"}");
				user.items[2] = 0;
				user.megaphone = 50;
			});
			Game.Do("tap ButtonCs.ButtonGoEditTeam");
			Game.Do("wait 3");
			// Card #0 is at full condition, so recovery is refused outright.
			Game.Do("tap PlayerCardButton#0.OnRecoveryCondition");
			Assert.Equal("絶好調です！！", Message);
			Game.Do("tap MessageBox.clickOK");
			Game.Do("tap PlayerCardButton#3.OnRecoveryCondition");
			Game.Do("tap TeamEditAcquirer.recoveryConditionByItem");
			Assert.Equal("調子回復アイテムを所有しておりません。", Message);
			Game.Do("tap MessageBox.clickOK");
			// With 50 megaphones the megaphone route is refused too, and player 4 stays at
			// condition 75.
			Game.Do("tap TeamEditAcquirer.recoveryConditionByMegaphone");
			Assert.Equal("メガホンが足りません。", Message);
			Assert.Equal(75, u.FindMember(4).cond);
		}

		[Fact]
		public void MemberListShowsEveryPlayerSortsAndOpensTheDetailWithSkills() {
			Game.AtHome();
			Game.Do("tap ButtonCs.ButtonGoTeamMember");
			Game.Do("wait 3");
			var cards = StandIn.Scripts("PlayerCardButton").Cast<PlayerCardButton>().ToList();
			// Nine cards: the four starters, the unowned players 5 to 8, and the user's own player
			// with id 10000 plus user_id.
			Assert.Equal(9, cards.Count);
			Assert.Equal("9", Game.Text("CanvasMemberCardsUI/PlayersCountView/CountResult"));
			// notHave is shown exactly for ids 5 to 9999, which are the unowned players.
			Assert.All(cards, c => Assert.Equal(c.btnCardPlayerId > 4 && c.btnCardPlayerId < 10000, c.transform.FindChild("notHave").gameObject.activeSelf));

			Game.Do("tap TeamMemberAcquirer.OnChangeSortOrder 3");
			Game.Do("wait 2");
			Assert.Equal("長打力順", Game.Text("CanvasMemberCardsUI/BtnSort/Index"));
			// cards was taken before sorting and still holds the live cards, which now carry the
			// sorted ids, with player 6 first in sort order 3.
			Assert.Equal(6, cards[0].btnCardPlayerId);
			Assert.All(cards, c => Assert.Equal(c.btnCardPlayerId > 4 && c.btnCardPlayerId < 10000, c.transform.FindChild("notHave").gameObject.activeSelf));
			TapCard(5, "OnPlcdButton");
			Game.Do("tap PlayerSkillButton.OnPlskButton");
			Assert.Equal("なし", Game.Text("CanvasMemberCardsUI/SkillDetailPanel/SkillCondition"));
			Game.Do("tap TeamMemberAcquirer.ClosePlayerDetailPanel");

			TapCard(1, "OnPlcdButton");
			string detail = "CanvasMemberCardsUI/PlayerDetail/";
			Assert.Equal("山川 太一", Game.Text(detail + "ProfilePnl/Name"));
			Assert.Equal("(45)", Game.Text(detail + "ParameterPnl/ParamBase/TecImg/technique_val"));
			Assert.Equal("現在", Game.Text(detail + "ParameterPnl/TabBtn1/Text"));
			Assert.Equal("巧打", Game.Text(detail + "SkillPnl/SkillBase/Contents/PlayerSkillButton(Clone)/SkillName"));
			Game.Do("tap TeamMemberAcquirer.OnTabButton2 1");
			// Tab 0 shows current technique 45, and tab index 1 shows its maximum, 75.
			Assert.Equal("(75)", Game.Text(detail + "ParameterPnl/ParamBase/TecImg/technique_max_val"));
			Game.Do("tap TeamMemberAcquirer.OnTabButton2 2");
			// Tab index 2 lists player 1's two skills; the first one opens at level 3.
			Assert.Equal(2, StandIn.Scripts("PlayerSkillButton").Count);
			Game.Do("tap PlayerSkillButton.OnPlskButton");
			Assert.Equal("巧打", Game.Text("CanvasMemberCardsUI/SkillDetailPanel/SkillName"));
			Assert.Equal("Lv.3", Game.Text("CanvasMemberCardsUI/SkillDetailPanel/SkillLevel"));
		}

		[Fact]
		public void TrainingSpendsNotesExpAndMegaphonesOnAbilitiesAndSkills() {
			GameServer.User u = Game.AtHome();
			Game.Do("tap ButtonCs.ButtonGoTraining");
			Game.Do("wait 3");
			Assert.Equal(5, StandIn.Scripts("PlayerCardButton").Count);
			TapCard(1, "OnPlcdButton");
			string training = "CanvasMemberCardsUI/PlayerDetail/TrainingPnl/";

			Game.Do("tap TeamMemberAcquirer.OpenMurtonNotePanel");
			// The second note panel gives player 1 100 exp and leaves one of item 6.
			Game.Do("tap MurtonNotePanel#1.OnUseMNButton");
			Game.Do("tap MessageBox.clickOK");
			Game.Do("wait 1");
			Assert.Equal(100, u.FindMember(1).exp);
			Assert.Equal(1, u.ItemCount(6));
			Assert.Equal("100", Game.Text(training + "ExpVal"));

			Game.Do("tap MessageBox.clickOK");
			Game.Do("tap TrainingManager.OnUpTechniqueBtn");
			Game.Do("tap MessageBox.clickOK");
			Game.Do("wait 1");
			// One point of technique costs 10 exp here: technique goes 45 to 46 and exp 100 to 90,
			// and both panels show 46.
			Assert.Equal(46, u.FindMember(1).technique);
			Assert.Equal(90, u.FindMember(1).exp);
			Assert.Equal("46", Game.Text(training + "UpTechniquePanel/BeforeText"));
			Assert.Equal("(46)", Game.Text("CanvasMemberCardsUI/PlayerDetail/ParameterPnl/ParamBase/TecImg/technique_val"));

			Game.Do("tap MessageBox.clickOK");
			Game.Do("tap TeamMemberAcquirer.OpenSkillTrainingPanel");
			var buttons = StandIn.Scripts("GetSkillButton").Cast<GetSkillButton>().ToList();
			// The two learnable skill rows cost types 1 and 2. The checks below show type 1
			// spending exp and type 2 spending megaphones.
			Assert.Equal(new[] { 1, 2 }, buttons.Select(b => b.GetSkillCostType()));
			Game.Do("tap GetSkillButton#0.OnGetSkillButton");
			Game.Do("tap MessageBox.clickOK");
			Game.Do("wait 1");
			Assert.Equal(2, u.FindMember(1).FindSkill(1).skill_level);
			// Raising skill 1 to level 2 costs 60 exp (90 to 30).
			Assert.Equal(30, u.FindMember(1).exp);
			Game.Do("tap MessageBox.clickOK");
			Game.Do("tap GetSkillButton.OnGetSkillButton");
			Game.Do("tap MessageBox.clickOK");
			Game.Do("wait 1");
			Assert.Equal(1, u.FindMember(1).FindSkill(3).skill_level);
			// Learning skill 3 at level 1 costs 100 megaphones (300 to 200).
			Assert.Equal(200, u.megaphone);

			// The own player has no skill to learn; player 1's rows show again after his.
			Game.Do("tap MessageBox.clickOK");
			Game.Do("tap TeamMemberAcquirer.ClosePlayerDetailPanel");
			// The own player's card id is 10000 plus user_id.
			TapCard(10000 + u.user_id, "OnPlcdButton");
			Assert.Empty(StandIn.Scripts("TrainingSkillPanel"));
			Game.Do("tap TeamMemberAcquirer.ClosePlayerDetailPanel");
			TapCard(1, "OnPlcdButton");
			Assert.Equal(2, StandIn.Scripts("TrainingSkillPanel").Count);
		}

		[Fact]
		public void ANegativeSkillIsOfferedAtTheNextLevelDownTowardItsLimit() {
			Game.AtHome(u => {
				foreach (int level in new[] { 2, 3 }) {
					// Each new row copies master skill 1 at level 1 and becomes negative skill 5
					// at level 2 or 3.
					LitJson.JsonData row = GameServer.Json.Copy(Game.Server.Master.Skill(1, 1));
					row["skill_id"] = 5;
					row["skill_level"] = level;
					row["skill_negative"] = 1;
					Game.Server.Master.List("skills").Add(row);
				}
				// The member holds skill 5 at level 3 with a maximum of 1, so training moves it
				// down and the offered row is level 2.
				u.FindMember(1).skills.Add(new GameServer.MemberSkill { skill_id = 5, skill_level = 3, skill_level_initial = 3, skill_level_max = 1 });
			});
			Game.Do("tap ButtonCs.ButtonGoTraining");
			Game.Do("wait 3");
			TapCard(1, "OnPlcdButton");
			Game.Do("tap TeamMemberAcquirer.OpenSkillTrainingPanel");
			Assert.Contains(StandIn.Scripts("TrainingSkillPanel"), s => ((TrainingSkillPanel)s).btnTrainingSkillId == 5 && s.transform.FindChild("SkillLevelInitial").GetComponent<UnityEngine.UI.Text>().text == "Lv.2");
		}

		[Fact]
		public void AbilityUpIsRefusedWithTooLittleExpAndAtTheMaximum() {
			// Power at 80 is refused as the maximum, and exp is too low for technique, so
			// technique stays at 45.
			GameServer.User u = Game.AtHome(user => user.FindMember(1).power = 80);
			Game.Do("tap ButtonCs.ButtonGoTraining");
			Game.Do("wait 3");
			TapCard(1, "OnPlcdButton");
			Game.Do("tap TrainingManager.OnUpTechniqueBtn");
			Assert.Equal("経験値が不足しています。", Message);
			Game.Do("tap MessageBox.clickOK");
			Game.Do("tap TrainingManager.OnUpPowerBtn");
			Assert.Equal("長打はこれ以上上がりません。", Message);
			Assert.Equal(45, u.FindMember(1).technique);
		}

		[Fact]
		public void ScoutingBuysAPlayerForMegaphonesAndOpensTheMegaphoneShopWhenShort() {
			GameServer.User u = Game.AtHome();
			Game.Do("tap ButtonCs.ButtonGoTeam");
			Game.Do("wait 1");
			Game.Do("tap ButtonCs.ButtonGoBuyPlayer");
			Game.Do("wait 3");
			// Scouting offers only the unowned players 5 to 8; OrderBy makes the check independent
			// of card order.
			Assert.Equal(new[] { 5, 6, 7, 8 }, StandIn.Scripts("PlayerCardButton").Cast<PlayerCardButton>().Select(c => c.btnCardPlayerId).OrderBy(id => id));
			TapCard(5, "OnPlcdButton");
			Assert.Equal("150メガホンで購入しますか？", Game.Text("CanvasMemberCardsUI/PlayerDetail/OrderText"));
			Assert.Equal("盗塁", Game.Text("CanvasMemberCardsUI/PlayerDetail/SkillPnl/SkillBase/Contents/PlayerSkillButton(Clone)/SkillName"));
			Game.Do("tap PurchasePlayerManager.BuyPlayer");
			Game.Do("tap MessageBox.clickOK");
			Game.Do("wait 2");
			Assert.NotNull(u.FindMember(5));
			// Player 5 costs 150 (300 to 150). The client marks player 5 a member, and the offered
			// count drops to 3.
			Assert.Equal(150, u.megaphone);
			Assert.True(GameInfo.getGameInfo().members[5].isMember);
			Assert.Equal("3", Game.Text("CanvasMemberCardsUI/PlayersCountView/CountResult"));
			Assert.Equal(new[] { 6, 7, 8 }, StandIn.Scripts("PlayerCardButton").Cast<PlayerCardButton>().Select(c => c.btnCardPlayerId).OrderBy(id => id));

			Game.Do("tap MessageBox.clickOK");
			TapCard(6, "OnPlcdButton");
			// The remaining 150 megaphones are too few for player 6, so BuyPlayer loads
			// BuyMegaphone instead of buying.
			Game.Do("tap PurchasePlayerManager.BuyPlayer");
			Assert.Contains("BuyMegaphone", StandIn.loadedScenes);
			Assert.Null(u.FindMember(6));
			Game.Do("tap ButtonCs.ButtonFromBuyPlayer");
			Assert.Equal("Team", Application.loadedLevelName);
		}
	}
}
