/*
 * Handles scene navigation and shared menu behaviour for the UI buttons. On Start it sets up menu
 * audio, refreshes game info and the megaphone label, and chooses which of three background images
 * fade or show, using two static flags that survive scene loads. Most button handlers play a
 * sound, set GameInfo.menuType and the static history fields, then change scene through Load,
 * which records each scene loaded through it in a shared list that ButtonHistoryBack walks back.
 * The login handler runs waitLogin, which collects game info and routes to a tutorial, the Logo
 * scene or Home.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ButtonCs : MonoBehaviour {
	public WebViewObject webViewObject;
	public Canvas canvas;
	private GameObject ColorBackground;
	private GameObject GrayBackground;
	private GameObject GrayHomeBackground;
	private GameObject BottomMenu;
	/// <summary>
	/// Static, so it keeps its value across scene loads: true at start and after Home, false once a
	/// non-Home scene has shown the gray background.
	/// </summary>
	private static bool bgFade = true;
	/// <summary>
	/// Set when Home starts its fade, so the next non-Home scene fades the color background out
	/// instead of hiding it at once.
	/// </summary>
	private static bool bgInFade = false;

	// historySecenName : Loadしたシーン ／ メニューからの移動はButtonでやる(Load)
	public static string historySecenName = "Home";

	// historyCnt : option->menu->Back だとOptionに戻れないための対応
	public static int historyCnt = 0;

	// modePlayerList : TeamMemberのモード変更　（0:TeamMember 1:Training 2:BuyPlayer）（use currentLevelName）
	public static int modePlayerList = 0;

	/// <summary>
	/// Holds scene names pushed by Load; historyCnt counts the valid entries, so the entry at
	/// historyCnt - 2 is the scene before the current one.
	/// </summary>
	private static readonly System.Collections.Generic.List<string> mHistory = new System.Collections.Generic.List<string> ();
	
	// Use this for initialization
	void Start () {
		if(GameObject.Find("AudioManager") != null) {
			SingletonMonoBehaviour<AudioManager>.Instance.AttachSESource.volume = (float)0.8;
			SingletonMonoBehaviour<AudioManager>.Instance.AttachBGMSource.loop = true;
			if(AudioManager.volumeBGM == 1) {
				SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("menu_BGM_20150525", 3);
			}
		}

		// ゲーム情報
		GameInfo giObj = GameInfo.getGameInfo();
		// Without a GameInfo object, both the life update and the megaphone label are skipped; the
		// Title scene skips only the life update.
		if(giObj) {
			if(Application.loadedLevelName != "Title") {
				giObj.updateLife();
			}

			// お知らせを設定
			GameObject go = GameObject.Find("TxtMegaphone");
			if(go) {
				Text tObj = go.GetComponent<Text>();
				if (tObj) {
					if(giObj.localData != null) {
						tObj.text = giObj.localData.megaphone + "メガホン";
					}
				}
			}
		}

		// デフォルトの背景色背景の制御
		if(GameObject.Find("CanvasCommonUI")) {
			ColorBackground = GameObject.Find("CanvasCommonUI/Background");
			GrayBackground = GameObject.Find("CanvasCommonUI/Background_gray");
			GrayHomeBackground = GameObject.Find("CanvasCommonUI/Background_gray_Home");
			BottomMenu = GameObject.Find("CanvasCommonUI/BottomMenu");

			// 背景UI
			Image iCBG = this.ColorBackground.GetComponent<Image>();
			Image iGBG = this.GrayBackground.GetComponent<Image>();
			Image iGHBG = this.GrayHomeBackground.GetComponent<Image>();

			// Check Scene
			if(bgFade && Application.loadedLevelName == "Home") {
				// Home Background
				iGHBG.CrossFadeAlpha(0.0f, 2.5f, true);
				bgFade = true;
				bgInFade = true;

				// Set Buttom Menu
				BottomMenu.SetActive(false);
			} else {
				// Example from a fresh start: Home fades the gray Home image and sets both flags;
				// the first non-Home scene after it lands here, fades the color image, shows the
				// gray one and clears both flags.
				if(bgFade && Application.loadedLevelName != "Home") {
					iGHBG.enabled = false;
					if(bgInFade) {
						// CrossFadeAlpha(0, 2.5, true) fades the image to transparent over 2.5
						// seconds, ignoring Time.timeScale.
						iCBG.CrossFadeAlpha(0.0f, 2.5f, true);
						bgInFade = false;
					}
					iGBG.enabled = true;
					bgFade = false;
				} else {
					// Later non-Home scenes hide the color image outright unless a Home fade is
					// still flagged.
					if(!bgFade && Application.loadedLevelName != "Home") {
						if(bgInFade) {
							iCBG.CrossFadeAlpha(0.0f, 2.5f, true);
						} else {
							iCBG.enabled = false;
						}
						iGBG.enabled = true;
					} else {
						if(!bgFade && Application.loadedLevelName == "Home") {
							// Home Background
							iGHBG.CrossFadeAlpha(0.0f, 2.5f, true);

							// Coming back to Home re-enables the color image and re-arms both
							// flags, so the next scene fades again.
							iCBG.enabled = true;
							bgFade = true;
							bgInFade = true;

							// Set Buttom Menu
							BottomMenu.SetActive(false);
						}
					}
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	// Menu : タイトル画面との切替
	void ButtonMenu() {
		if(AudioManager.volumeSE == 1) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("button_kettei2", 0);
		}

		// Works as a toggle: the first press adds the popup menu scene on top and destroys any
		// WebViewObject; a second press destroys the popup canvas. The local webViewObject hides
		// the field of the same name.
		if(GameObject.Find("CanvasPopupMenuUI") == null) {
			Application.LoadLevelAdditive("PopupMenuList");

			GameObject webViewObject = GameObject.Find("WebViewObject");
			if(webViewObject) {
				Destroy(webViewObject.gameObject);
			}
		} else {
			Destroy(GameObject.Find("CanvasPopupMenuUI").gameObject);
		}
	}

	// Load : 指定画面への遷移
	public static void Load(string name) {
		// Inserts at historyCnt rather than appending, so after going back, newer entries are
		// pushed up, not replaced. Example: from an empty list, Load("Home") then Load("Shop")
		// gives [Home, Shop] with historyCnt 2.
		mHistory.Insert (historyCnt, name);
		ButtonCs.historyCnt++;
		Application.LoadLevel(name);
	}

	// HistoryBack : 画面を戻す
	void ButtonHistoryBack() {
		// Button reset
		if(mHistory[ButtonCs.historyCnt - 2] == "TeamMember" && ButtonCs.historySecenName == "TeamMember") {
			// Reopens the player list by replaying the handler that sets the saved mode (0 buy, 1
			// training, 2 team member). This path goes through Load, so it pushes an entry instead
			// of popping one.
			switch(ButtonCs.modePlayerList) {
			case 0:
				this.ButtonGoBuyPlayer();
				break;
			case 1:
				this.ButtonGoTraining();
				break;
			case 2:
				this.ButtonGoTeamMember();
				break;
			}
		} else {
			// Continuing the example, [Home, Shop] with historyCnt 2 loads entry 0, Home,
			// directly, so nothing is pushed, and historyCnt drops to 1.
			Application.LoadLevel(mHistory[ButtonCs.historyCnt - 2]);
			ButtonCs.historyCnt--;
		}
	}

	// GoHome
	void ButtonGoHome() {
		if(AudioManager.volumeSE == 1) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("button_kettei2", 0);
		}

		GameInfo giObj = GameInfo.getGameInfo();
		if(giObj) {
			giObj.menuType = GameInfo.MENU_TYPE_HOME;
			// Records the scene being left; ButtonHistoryBack compares it with TeamMember.
			ButtonCs.historySecenName = Application.loadedLevelName;
			Load("Home");
		}
	}

	// GoHome
	void ButtonGoHomeFromLogin() {
		// Same as ButtonGoHome without the click sound; waitLogin calls it once login data is
		// loaded.
		GameInfo giObj = GameInfo.getGameInfo();
		if(giObj) {
			giObj.menuType = GameInfo.MENU_TYPE_HOME;
			ButtonCs.historySecenName = Application.loadedLevelName;
			Load("Home");
		}
	}

	// GoQuest
	void ButtonGoQuest() {
		if(AudioManager.volumeSE == 1) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("button_kettei2", 0);
		}

		GameInfo giObj = GameInfo.getGameInfo();
		if(giObj) {
			giObj.menuType = GameInfo.MENU_TYPE_QUEST;
			giObj.quest.selectQuest(1);
			ButtonCs.historySecenName = Application.loadedLevelName;
			Load("Quest");
		}
	}

	// Team
	void ButtonGoTeam() {
		if(AudioManager.volumeSE == 1) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("button_kettei2", 0);
		}
		
		GameInfo giObj = GameInfo.getGameInfo();
		if(giObj) {
			// When team editing was opened for a stage and both a quest and a stage are selected,
			// this returns to Stages under the quest menu instead of opening Team.
			if(giObj.TeamEditForStageFlg == true && giObj.quest.selectQuestId > 0 && giObj.quest.selectStageId > 0) {
				giObj.menuType = GameInfo.MENU_TYPE_QUEST;
				ButtonCs.historySecenName = Application.loadedLevelName;
				Load("Stages");
			} else {
				giObj.menuType = GameInfo.MENU_TYPE_TEAM;
				ButtonCs.historySecenName = Application.loadedLevelName;
				Load("Team");
			}
		}
	}

	// Shop
	void ButtonGoShop() {
		if(AudioManager.volumeSE == 1) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("button_kettei2", 0);
		}
		
		GameInfo giObj = GameInfo.getGameInfo();
		if(giObj) {
			giObj.menuType = GameInfo.MENU_TYPE_SHOP;
			ButtonCs.historySecenName = Application.loadedLevelName;
			Load("Shop");
		}
	}

	// Event
	void ButtonGoEvent() {
		// Info is added over the current scene, so history and historySecenName stay unchanged.
		Application.LoadLevelAdditive("Info");
	}

	// Login
	void ButtonLogin() {
		if(AudioManager.volumeSE == 1) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("button_kettei2", 0);
		}
		
		GameObject goObjS = GameObject.Find("StartImage");

		GameObject go = GameObject.Find("ButtonLogin");
		if(go) {
			// The login button is looked up by name: this component sits on the scene's
			// ButtonController, so hiding the button leaves the coroutine below running.
			Destroy(goObjS);

			// ロード表示
			Application.LoadLevelAdditive("Loading");

			// Hiding the button stops a second press from starting another login while waitLogin
			// runs.
			go.SetActive(false);
			StartCoroutine(waitLogin());
		}
	}

	// Login待ち
	private IEnumerator waitLogin() {
		GameInfo giObj = GameInfo.getGameInfo();
		// Without GameInfo, or when collecting game info does not report success, the player is
		// sent to the Logo scene.
		if(giObj) {
			// 通信状態初期化
			giObj.initCommunicateState();

			// ゲーム情報を収集
			yield return StartCoroutine(giObj.collectGameInfo());

			// ゲーム情報収集完了
			if(giObj.communicateState == GameInfo.COMM_STAT_SUCCESS) {
				// 通信状態初期化
				giObj.initCommunicateState();

				// On first launch, oldTutorialFlg marks the tutorial complete and starts at
				// Initial; otherwise Tutorial1 begins.
				if(giObj.firstTime) {
					// 初回
					if(giObj.oldTutorialFlg) {
						// 旧チュートリアル
						giObj.localData.tutorialState = GameInfo.TUTORIAL_COMPLETE;
						Application.LoadLevel("Initial");
					} else {
						// チュートリアル
						Application.LoadLevel("Tutorial1");
					}
				} else if(giObj.oldTutorialFlg == false && giObj.localData.tutorialState > GameInfo.TUTORIAL_COMPLETE) {
					// チュートリアル中断
					switch(giObj.localData.tutorialState) {
					// A state above TUTORIAL_COMPLETE resumes the tutorial. The steps up to
					// pre-batting restart Tutorial1, batting resumes in Batting and the last step
					// in Tutorial3. Any other value loads no scene, and none of these touch the
					// history.
					case GameInfo.TUTORIAL_START:
						Application.LoadLevel("Tutorial1");
						break;
					case GameInfo.TUTORIAL_USER_INPUT:
						Application.LoadLevel("Tutorial1");
						break;
					case GameInfo.TUTORIAL_DRAFT:
						Application.LoadLevel("Tutorial1");
						break;
					case GameInfo.TUTORIAL_TEAM_MEMBER:
						Application.LoadLevel("Tutorial1");
						break;
					case GameInfo.TUTORIAL_PRE_BATTING:
						Application.LoadLevel("Tutorial1");
						break;
					case GameInfo.TUTORIAL_BATTING:
						Application.LoadLevel("Batting");
						break;
					case GameInfo.TUTORIAL_LAST:
						Application.LoadLevel("Tutorial3");
						break;
					}
				} else {
					// ゲーム情報取得
					if(giObj.localData != null) {
						// Each fetch is awaited in turn before Home loads; with no local data,
						// Home loads without fetching.
						yield return StartCoroutine(giObj.getAllPlayers(0, 0));
						yield return StartCoroutine(giObj.getAllTeamMembers());
					}

					this.ButtonGoHomeFromLogin();
				}
			} else {
				Application.LoadLevel("Logo");
			}
		} else {
			Application.LoadLevel("Logo");
		}
	}



	// Mail
	void ButtonGoMail() {
		if(AudioManager.volumeSE == 1) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("button_kettei2", 0);
		}

		// Unlike most handlers, this leaves historySecenName unchanged; so does ButtonGoBatting.
		Load("Mail");
	}

	// Present
	public void ButtonGoPresent() {
		if(AudioManager.volumeSE == 1) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("button_kettei2", 0);
		}

		ButtonCs.historySecenName = Application.loadedLevelName;
		Load("Present");
	}

	// Help
	void ButtonGoHelp() {
		if(AudioManager.volumeSE == 1) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("button_kettei2", 0);
		}

		ButtonCs.historySecenName = Application.loadedLevelName;
		Load("Help");
	}

	// News
	void ButtonGoNews() {
		if(AudioManager.volumeSE == 1) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("button_kettei2", 0);
		}
		
		ButtonCs.historySecenName = Application.loadedLevelName;
		Load("News");
	}


	// Stage▲Quest情報を1stageは固定で設定して遷移
	void ButtonGoStage() {
		if(AudioManager.volumeSE == 1) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("button_kettei2", 0);
		}
		
		GameInfo giObj = GameInfo.getGameInfo();
		if(giObj) {
			// Stage 1 is always selected before the Stage scene loads.
			giObj.quest.selectStage(1);
			ButtonCs.historySecenName = Application.loadedLevelName;
			Load("Stage");
		}
	}

	// Batting
	void ButtonGoBatting() {
		if(AudioManager.volumeSE == 1) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("button_kettei2", 0);
		}
		
		Load("Batting");
	}

	// チーム編集画面
	void ButtonGoEditTeam() {
		if(AudioManager.volumeSE == 1) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("button_kettei2", 0);
		}
		
		ButtonCs.historySecenName = Application.loadedLevelName;
		Load("EditTeam");
	}

	// メンバー一覧
	void ButtonGoTeamMember() {
		if(AudioManager.volumeSE == 1) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("button_kettei2", 0);
		}
		
		ButtonCs.historySecenName = Application.loadedLevelName;
		// ButtonHistoryBack reads this value back to reopen the list in the same mode.
		ButtonCs.modePlayerList = 2;
		Load("TeamMember");
	}

	// メンバー一覧（育成）
	void ButtonGoTraining() {
		if(AudioManager.volumeSE == 1) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("button_kettei2", 0);
		}

		GameInfo giObj = GameInfo.getGameInfo();
		giObj.isTrainingPlayer = true;

		ButtonCs.historySecenName = Application.loadedLevelName;
		ButtonCs.modePlayerList = 1;
		Load("TeamMember");
	}
	
	// 選手の編集
	void ButtonEditTeamOrder(int order) {
		if(AudioManager.volumeSE == 1) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("button_kettei2", 0);
		}
		
		// The edit view is found by the CanvasContent tag, and order is passed to its TeamEdit
		// unchanged.
		GameObject canvasContentObj = GameObject.FindGameObjectWithTag("CanvasContent").gameObject;
		TeamEdit scriptObj = canvasContentObj.GetComponent<TeamEdit>();
		// 編集する選手を指定
		scriptObj.viewTeamOrder(order);
	}

	// メガホン購入
	void ButtonGoBuyMegaphone() {
		if(AudioManager.volumeSE == 1) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("button_kettei2", 0);
		}

		// Purchase screens are added over the current scene, leaving history untouched.
		Application.LoadLevelAdditive("BuyMegaphone");
	}
	
	// スタミナ回復購入
	void ButtonGoRecoverStamina() {
		if(AudioManager.volumeSE == 1) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("button_kettei2", 0);
		}

		Application.LoadLevelAdditive("RecoverStamina");
	}
	
	// 選手購入
	void ButtonGoBuyPlayer() {
		if(AudioManager.volumeSE == 1) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("button_kettei2", 0);
		}
		
		GameInfo giObj = GameInfo.getGameInfo();
		if(giObj) {
			giObj.isBuyPlayer = true;
			ButtonCs.historySecenName = Application.loadedLevelName;
			ButtonCs.modePlayerList = 0;
			Load("TeamMember");
		}
	}

	// ガチャから戻る
	void ButtonFromBuyPlayer() {
		if(AudioManager.volumeSE == 1) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("button_kettei2", 0);
		}
		
		GameInfo giObj = GameInfo.getGameInfo();
		if(giObj) {
			// Goes to Team if menuType is the team menu, and to Shop for any other value.
			if(giObj.menuType == GameInfo.MENU_TYPE_TEAM) {
				this.ButtonGoTeam();
			} else {
				this.ButtonGoShop();
			}
		}
	}




	// 名前登録
	public void ButtonRegName() {
		// 入力値を取得
		InputField nObj = GameObject.Find("InputName").GetComponent<InputField>();

		// An empty name is refused: the label text is replaced with a prompt and the scene stays.
		if(string.Empty == nObj.text) {
			// 名前設定
			Text eObj = GameObject.Find("lblExplain").GetComponent<Text>();
			eObj.text = "あなたの選手名を\n教えてください\n（無名選手は登録できません）";
		} else {
			GameInfo giObj = GameInfo.getGameInfo();
			// Only a changed name is saved to local storage and sent; an unchanged one goes
			// straight Home.
			if(giObj && giObj.localData.userName != nObj.text) {
				// ローカルデータに反映
				giObj.localData.userName = nObj.text;
				StorageClass.writeLocalData<LocalData>(GameInfo.LOCAL_DATA_FILE, giObj.localData);

				// 名前をサーバに送信
				RequestClass reqObj = RequestClass.getRequestClass();
				string url = "tigers/if.php?action=setUserName";
				// The body is built by hand: userId goes in as a bare number, and the name is
				// escaped. Example: user 5 named Ai"B gives {"user_id":5, "user_name":"Ai\"B"}.
				string request = "{\"user_id\":" + giObj.localData.userId + ", \"user_name\":\"" + escapeJsonString(nObj.text) + "\"}";
				// The request coroutine is not awaited, so ButtonGoHome runs right after it
				// starts.
				StartCoroutine(reqObj.serverRequest(url, request, string.Empty, string.Empty , true, false));
			}

			ButtonGoHome();
		}
	}

	// JSON文字列値としてエスケープ
	private static string escapeJsonString(string value) {
		System.Text.StringBuilder sb = new System.Text.StringBuilder(value.Length);
		foreach(char c in value) {
			switch(c) {
			case '"':
				sb.Append("\\\"");
				break;
			case '\\':
				sb.Append("\\\\");
				break;
			case '\n':
				sb.Append("\\n");
				break;
			case '\r':
				sb.Append("\\r");
				break;
			case '\t':
				sb.Append("\\t");
				break;
			default:
				if(c < ' ') {
					sb.Append("\\u").Append(((int)c).ToString("x4"));
				} else {
					sb.Append(c);
				}
				break;
			}
		}
		return sb.ToString();
	}
}
