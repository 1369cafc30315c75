// Stand-in for the Unity scenes and prefabs, which are not in the project: for each scene, the
// project scripts it carries on objects with the names and tags the code finds them by. Anything
// else a script looks up is a blank placeholder made by the engine stand-in.
using UnityEngine;

namespace StandInPlayer {
	public static class SceneTable {
		static SceneObject O(string path, string tag, params System.Type[] scripts) { return new SceneObject(path, tag, scripts); }

		public static void Register() {
			StandIn.ScriptAssembly = typeof(GameInfo).Assembly;
			StandIn.AddScene("Logo", O("Logo", null, typeof(Logo)), O("GameInfo", "GameInfo", typeof(GameInfo)),
				O("RequestClass", null, typeof(RequestClass)), O("MessageBox", null, typeof(MessageBox)),
				O("NendAdCs", null, typeof(NendAdCs)), O("AudioManager", null, typeof(AudioManager)));
			StandIn.AddScene("Title", O("ButtonController", "ButtonController", typeof(ButtonCs)));
			StandIn.AddScene("Loading");
			StandIn.AddScene("Tutorial1", O("Tutorial", null, typeof(Tutorial)));
			StandIn.AddScene("Tutorial2");
			StandIn.AddScene("Tutorial3");
			StandIn.AddScene("Initial", O("Initial", null, typeof(Initial)));
			foreach (string menu in new[] { "Home", "Team", "Mail", "News", "Stage" })
				StandIn.AddScene(menu, O("ButtonController", "ButtonController", typeof(ButtonCs)));
			StandIn.AddScene("Quest", O("QuestAcquirer", "QuestManager", typeof(QuestAcquirer)), O("ButtonController", "ButtonController", typeof(ButtonCs)));
			StandIn.AddPrefab("Prefabs/QuestButton", typeof(QuestButton));
			StandIn.AddScene("Stages", O("StageDataNavigation", "StageManager", typeof(StageDataNavigation)), O("ButtonController", "ButtonController", typeof(ButtonCs)));
			for (int n = 1; n <= 10; n++) {
				StandIn.AddPrefab("Prefabs/Stages/Stage" + n + "Button_on", typeof(StageButton));
				StandIn.AddPrefab("Prefabs/Stages/Stage" + n + "Button_off", typeof(StageButton));
			}
			StandIn.AddScene("Batting", O("BattingController", "ScenesController", typeof(BattingController)), O("Canvas/StageUI", null, typeof(StageUI)),
				O("CameraController", null, typeof(CameraController)), O("Main Camera", "MainCamera", typeof(CameraSc)),
				O("CameraLookAt", null, typeof(CameraLookAt)), O("CameraLookAt2", null, typeof(CameraLookAt2)),
				O("ZoneLocation", "StrikeZone", typeof(ZoneLocation)), O("StraikeZoneFrame", null, typeof(StraikeZoneFrame)), O("BallTarget", null, typeof(BallTarget)));
			StandIn.AddPrefab("BattingController.ball", typeof(Ball));
			StandIn.AddPrefab("BattingController.batter", typeof(BatterInfo));
			StandIn.AddPrefab("BattingController.pitcher", typeof(PitcherInfo));
			StandIn.AddScene("GameOver", O("GameOver", null, typeof(GameOver)));
			StandIn.AddScene("StageClear", O("StageClear", null, typeof(StageClear)));
			StandIn.AddScene("EditTeam", O("TeamEdit", "CanvasContent", typeof(TeamEdit)), O("TeamEditPlayer", null, typeof(TeamEditPlayer)),
				O("OrderTab", null, typeof(OrderTab)), O("PlayerCardButton", null, typeof(PlayerCardButton)),
				O("TeamEditAcquirer", null, typeof(TeamEditAcquirer)), O("ButtonController", "ButtonController", typeof(ButtonCs)));
			StandIn.AddScene("TeamMember", O("TeamMemberAcquirer", "TeamMemberAcquirer", typeof(TeamMemberAcquirer), typeof(TrainingManager), typeof(PurchasePlayerManager)),
				O("ButtonController", "ButtonController", typeof(ButtonCs)));
			StandIn.AddPrefab("Prefabs/PlayerCardButton", typeof(PlayerCardButton));
			StandIn.AddPrefab("Prefabs/PlayerSkillButton", typeof(PlayerSkillButton));
			StandIn.AddPrefab("Prefabs/TrainingMurtonNotePanel", typeof(MurtonNotePanel));
			StandIn.AddPrefab("Prefabs/TrainingSkillPanel", typeof(TrainingSkillPanel));
			StandIn.AddScene("Shop", O("canvas/AdPanel", null), O("ShopAcquirer", null, typeof(ShopAcquirer)), O("ButtonController", "ButtonController", typeof(ButtonCs)));
			StandIn.AddScene("Present", O("CanvasPresent", null, typeof(PresentAcquirer)), O("ButtonController", "ButtonController", typeof(ButtonCs)));
			StandIn.AddPrefab("Prefabs/PresentPanel", typeof(PresentPanel));
			StandIn.AddScene("PopupMenuList", O("CanvasPopupMenuUI", null, typeof(Menu)));
			foreach (System.Type page in new[] { typeof(Help), typeof(Inquiry), typeof(Info), typeof(Option), typeof(Notation), typeof(Rule), typeof(Transaction), typeof(Policy), typeof(EventView), typeof(Serial) })
				StandIn.AddScene(page.Name, O(page.Name, null, page));
			StandIn.AddScene("BuyMegaphone", O("canvas/pnlMegaphoneMenu", null), O("MegaphoneAcquirer", null, typeof(MegaphoneAcquirer)), O("BuyMegaphone", null, typeof(BuyMegaphone)));
			StandIn.AddScene("RecoverStamina", O("StaminaAcquirer", null, typeof(StaminaAcquirer)));
			StandIn.AddScene("Janken", O("CanvasJankenUI", null, typeof(Janken)), O("CanvasJankenUI/TutorialPlate/VoicePanel", null), O("CanvasJankenUI/TutorialPlate/ResultPanel", null));
		}
	}
}
