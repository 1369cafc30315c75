// Stand-in for the Unity scenes and prefabs, which are not in the project: for each scene, the
// project scripts it carries on objects with the names and tags the code finds them by. Anything
// else a script looks up is a blank placeholder made by the engine stand-in.
using System.Linq;
using UnityEngine;

namespace StandInPlayer {
	public static class SceneTable {
		static SceneObject O(string path, string tag, params System.Type[] scripts) { return new SceneObject(path, tag, scripts); }
		/// <summary>A menu scene: its objects, then ButtonCs and the life and megaphone counters that GameInfo fills.</summary>
		static SceneObject[] Menu(params SceneObject[] objs) { return objs.Concat(new[] { O("ButtonController", "ButtonController", typeof(ButtonCs)), O("LifeUI", null), O("MegaphoneUI", null) }).ToArray(); }

		public static void Register() {
			StandIn.ScriptAssembly = typeof(GameInfo).Assembly;
			StandIn.AddScene("Logo", O("Logo", null, typeof(Logo)), O("GameInfo", "GameInfo", typeof(GameInfo)),
				O("RequestClass", null, typeof(RequestClass)), O("MessageBox", null, typeof(MessageBox)),
				O("NendAdCs", null, typeof(NendAdCs)), O("AudioManager", null, typeof(AudioManager)));
			StandIn.AddScene("Title", O("ButtonController", "ButtonController", typeof(ButtonCs)));
			StandIn.AddScene("Loading", O("LoadingCanvas", null));
			StandIn.AddScene("Tutorial1", O("Tutorial", null, typeof(Tutorial)), O("CanvasTutorialUI/TutorialPlate1", null), O("CanvasTutorialUI/TutorialPlate2", null),
				O("CanvasTutorialUI/TutorialPlate3", null), O("CanvasTutorialUI/TutorialPlate4", null), O("CanvasTutorialUI/TutorialPlate5", null),
				O("CanvasTutorialUI/TutorialPlate6", null), O("CanvasTutorialUI/TutorialPlate7", null));
			StandIn.AddScene("Tutorial2");
			StandIn.AddScene("Tutorial3");
			StandIn.AddScene("Initial", O("Initial", null, typeof(Initial)), O("ButtonController", "ButtonController", typeof(ButtonCs)));
			foreach (string menu in new[] { "Home", "Team", "Mail", "News", "Stage" })
				StandIn.AddScene(menu, Menu());
			StandIn.AddScene("Quest", Menu(O("QuestAcquirer", "QuestManager", typeof(QuestAcquirer))));
			StandIn.AddPrefab("Prefabs/QuestButton", typeof(QuestButton));
			// Stages: the panels StageDataNavigation looks through by name, and line-up panels one screen apart for the swipe.
			string mask = "canvas/stageDetailPanel/PartySelectPanel/MaskPanel";
			StandIn.AddScene("Stages", Menu(O("stageContents", null), O("stageDetailPanelPrefab", null), O("canvas/PurchasePanel", null), new SceneObject(mask, null) { position = new Vector3(320, 568, 0) },
				O(mask + "/PanelOrder1", null), new SceneObject(mask + "/PanelOrder2", null) { position = new Vector3(640, 0, 0) },
				O("canvas/PitcherDetailPanel/ControllPanel", null), O("canvas/PitcherDetailPanel/PowerPanel", null), O("canvas/PitcherDetailPanel/SpeedPanel", null),
				O("canvas/PitcherDetailPanel/BreakingBallPanel/indexcourse_r", null), O("canvas/PitcherDetailPanel/BreakingBallPanel/indexcourse_d", null),
				O("StageDataNavigation", "StageManager", typeof(StageDataNavigation))));
			for (int n = 1; n <= 10; n++) {
				StandIn.AddPrefab("Prefabs/Stages/Stage" + n + "Button_on", typeof(StageButton));
				StandIn.AddPrefab("Prefabs/Stages/Stage" + n + "Button_off", typeof(StageButton));
			}
			// Batting's inspector: the meet depth, the HUD's objects (20 pitch lamps), the main camera, the strike zone
			// (x ±0.28, y 0.295–1.005 at the batting point, as Ball.checkStrike reads it) and a fence 100 beyond home.
			StandIn.AddScene("Batting", O("BattingController", "ScenesController", typeof(BattingController)).With(go => go.GetComponent<BattingController>().meetRangeBaseZ = 0.1f),
				O("Canvas/StageUI", null, typeof(StageUI)).With(go => {
					StageUI ui = go.GetComponent<StageUI>();
					// Unity restores these fields from the scene's saved inspector values. Here
					// each public GameObject field is instead bound to the child that has the same
					// name.
					foreach (System.Reflection.FieldInfo f in typeof(StageUI).GetFields()) if (f.FieldType == typeof(GameObject)) f.SetValue(ui, go.transform.FindChild(f.Name).gameObject);
					ui.pitchCount = new GameObject[20];
					for (int i = 0; i < 20; i++) ui.pitchCount[i] = go.transform.FindChild("PitchCount" + i).gameObject;
				}),
				O("CameraController", null, typeof(CameraController)).With(go => go.GetComponent<CameraController>().mainCamera = GameObject.Find("Main Camera")),
				O("Main Camera", "MainCamera", typeof(CameraSc)), O("CameraLookAt", null, typeof(CameraLookAt)), O("CameraLookAt2", null, typeof(CameraLookAt2)),
				O("ZoneLocation", "StrikeZone", typeof(ZoneLocation)).With(go => { go.transform.position = new Vector3(0, 0.65f, -8.814f); go.transform.localScale = new Vector3(0.56f, 0.71f, 0.05f); }),
				O("StraikeZoneFrame", null, typeof(StraikeZoneFrame)), O("BallTarget", null, typeof(BallTarget)),
				O("Fence", "Fence", typeof(Collider)).With(go => { go.transform.position = new Vector3(0, 0, 591.186f); go.transform.localScale = new Vector3(2000, 2000, 1000); }));
			StandIn.AddPrefab("BattingController.ballPrefab", typeof(Ball));
			StandIn.AddPrefab("Ball.pointerPrefab", go => go.tag = "pointer");
			StandIn.AddPrefab("BattingController.batterPrefab", typeof(BatterInfo));
			StandIn.AddPrefab("BattingController.pitcherPrefab", go => go.name = "playerA_pitcher", typeof(PitcherInfo));
			StandIn.AddScene("GameOver", O("GameOver", null, typeof(GameOver)), O("CanvasCommonUI", null));
			StandIn.AddScene("StageClear", O("StageClear", null, typeof(StageClear)));
			var editTeam = new System.Collections.Generic.List<SceneObject> { O("TeamEdit", "CanvasContent", typeof(TeamEdit)),
				new SceneObject("CanvasConditionRecovery/ConditionRecoveryPanel", null) { inactive = true },
				O("TeamEditAcquirer", null, typeof(TeamEditAcquirer)) };
			for (int n = 1; n <= GameInfo.MAX_ORDER_NUMBER; n++) {
				editTeam.Add(O("BtnOrder" + n, null, typeof(OrderTab)));
				for (int m = 1; m <= GameInfo.MAX_ORDER_MEMBER; m++)
					editTeam.AddRange(new[] { O("PanelOrder" + n + "/PanelPlayer" + m + "/Player", null, typeof(TeamEditPlayer)), O("PanelOrder" + n + "/PanelPlayer" + m + "/Condition/Button", null, typeof(PlayerCardButton)) });
			}
			StandIn.AddScene("EditTeam", Menu(editTeam.ToArray()));
			StandIn.AddField("TeamEditAcquirer.canvas", "CanvasConditionRecovery");
			StandIn.AddScene("TeamMember", Menu(O("CanvasMemberCardsUI", null), O("TeamMemberAcquirer", "TeamMemberAcquirer", typeof(TeamMemberAcquirer), typeof(TrainingManager), typeof(PurchasePlayerManager))));
			StandIn.AddField("TeamMemberAcquirer.canvas", "CanvasMemberCardsUI");
			StandIn.AddPrefab("Prefabs/PlayerCardButton", typeof(PlayerCardButton));
			StandIn.AddPrefab("Prefabs/PlayerSkillButton", typeof(PlayerSkillButton));
			StandIn.AddPrefab("Prefabs/TrainingMurtonNotePanel", typeof(MurtonNotePanel));
			StandIn.AddPrefab("Prefabs/TrainingSkillPanel", typeof(TrainingSkillPanel));
			StandIn.AddScene("Shop", Menu(O("canvas/AdPanel", null), O("ShopAcquirer", null, typeof(ShopAcquirer))));
			StandIn.AddScene("Present", Menu(O("CanvasPresent", null, typeof(PresentAcquirer))));
			StandIn.AddPrefab("Prefabs/PresentPanel", typeof(PresentPanel));
			StandIn.AddScene("PopupMenuList", O("CanvasPopupMenuUI", null, typeof(Menu)));
			foreach (System.Type page in new[] { typeof(Info), typeof(Notation), typeof(Rule), typeof(Transaction), typeof(Policy), typeof(EventView), typeof(Serial) })
				StandIn.AddScene(page.Name, O(page.Name, null, page));
			foreach (System.Type page in new[] { typeof(Help), typeof(Inquiry) })
				StandIn.AddScene(page.Name, Menu(O(page.Name, null, page)));
			StandIn.AddScene("Option", O("Option", null, typeof(Option)), O("Option/CanvasOptionUI/UserIdPanel", null), O("Option/CanvasOptionUI/SoundPanel/BGM", null),
				O("Option/CanvasOptionUI/SoundPanel/SE", null), O("Option/CanvasOptionUI/ChangeInfoPanel", null), O("Option/CanvasOptionUI/MenuPanel", null),
				O("Option/CanvasOptionUI/PopupChangeInfoPanel", null));
			StandIn.AddScene("BuyMegaphone", O("canvas/pnlMegaphoneMenu", null), O("MegaphoneAcquirer", null, typeof(MegaphoneAcquirer)), O("BuyMegaphone", null, typeof(BuyMegaphone)));
			StandIn.AddScene("RecoverStamina", O("StaminaAcquirer", null, typeof(StaminaAcquirer)));
			StandIn.AddScene("Janken", O("CanvasJankenUI", null, typeof(Janken)), O("CanvasJankenUI/TutorialPlate/VoicePanel", null), O("CanvasJankenUI/TutorialPlate/ResultPanel", null));
		}
	}
}
