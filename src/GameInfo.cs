/*
 * Holds the game's session-wide state in one persistent Unity component: the local save, life and
 * megaphone counts, the user's players, purchasable players, presents, items and master rank
 * tables. Awake makes the first instance a singleton that survives scene loads and removes later
 * copies, and getGameInfo hands it out. Most data arrives through coroutines that build a JSON
 * string by hand, wait on RequestClass.serverRequest, parse the reply with LitJson and merge
 * records into id-keyed dictionaries through the add helpers. collectGameInfo fixes the startup
 * order: user info comes first because every later request sends localData.userId, then team data,
 * items, master tables and the Skill component. Life is counted down on the client between server
 * syncs, and each scene load decides whether an ad is shown and refreshes the Home screen's
 * uniforms and present notice.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class GameInfo : MonoBehaviour
{
	/// <summary>
	/// The single live instance, set by the first Awake and returned by getGameInfo.
	/// </summary>
	private static GameInfo giObj;
	
	public const string LOCAL_DATA_FILE_DEV = "tigers_test4";
	public const string LOCAL_DATA_FILE_REL = "tigers_data1";
	/// <summary>
	/// Save file name used by every read and write of localData. It stays empty until the first
	/// Awake assigns it, so storage calls depend on Awake having run.
	/// </summary>
	public static string LOCAL_DATA_FILE = string.Empty;

	public const string IMG_PATH = "/img/";
	public const string IMG_PLAYER = "/img/player/";
	public const string IMG_PLAYER_NUMBER = "/img/uniform/";
	/// <summary>
	/// Carries its own dot because addImageFilePostfix drops the original dot when it splits the
	/// file name.
	/// </summary>
	public const string IMG_SMALL_POSTFIX = "_s.";
	public const string IMG_EXTENSION_JPG = ".jpg";
	public const string IMG_EXTENSION_PNG = ".png";
	
	/* チュートリアル状態 */
	public const int TUTORIAL_COMPLETE = 	0;
	/// <summary>
	/// Tutorial steps run from 1 to 7, and 0 marks a finished tutorial. getAllTeamData downloads
	/// nothing until localData.tutorialState is 0.
	/// </summary>
	public const int TUTORIAL_START = 		1;	//アカウント
	public const int TUTORIAL_USER_INPUT = 	2;	//名前入力
	public const int TUTORIAL_DRAFT = 		3;	//イメージメイキング(良い画像を作ろう)
	public const int TUTORIAL_TEAM_MEMBER =	4;	//チームを作ろう
	public const int TUTORIAL_PRE_BATTING = 5;	//バッティングができるよ
	public const int TUTORIAL_BATTING = 	6;	//バッティングのルール説明
	public const int TUTORIAL_LAST = 		7;	//チュートリアル終了
	
	/// <summary>
	/// Compared with localData.noAd in OnLevelWasLoaded; only NEND_AD_OFF suppresses ads, so any
	/// other stored value, or no save at all, lets them show.
	/// </summary>
	public const int NEND_AD_ON  =  0;
	public const int NEND_AD_OFF =  1;
	// メニュー画面遷移状態
	public const int MENU_TYPE_NONE = 0;
	public const int MENU_TYPE_HOME = 1;
	public const int MENU_TYPE_QUEST = 2;
	public const int MENU_TYPE_TEAM = 3;
	public const int MENU_TYPE_SHOP = 4;
	
	// 通信処理状態管理
	public const int COMM_STAT_NONE = 0;
	/// <summary>
	/// In this file getUserInfo sets SUCCESS after a completed user fetch, and initCommunicateState
	/// resets the value to NONE.
	/// </summary>
	public const int COMM_STAT_WAIT = 1;
	public const int COMM_STAT_SUCCESS = 2;
	public const int COMM_STAT_FAILED = 3;
	
	/// <summary>
	/// Each team order holds this many player ids: setTeamOrder always sends exactly four ids, and
	/// getAllOrderMember reserves four slots per order.
	/// </summary>
	public const int	MAX_ORDER_MEMBER	= 4;	// チームの登録可能人数
	public const int	MAX_ORDER_NUMBER	= 5;	// チームの最大チーム数
	
	public const int	SPEND_LIFE_ONE      = 1;	//1勝負あたりに消費するライフ数
	public const int	RECOVER_LIFE_ONE	= 1;	//1単位のタイムによるライフ回復ポイント
	/// <summary>
	/// With 1800 seconds per unit, a life of 2 out of 5 with no elapsed time needs 3 × 1800 = 5400
	/// seconds, which displayLife shows as 1:30:0 because its parts are not zero-padded.
	/// </summary>
	public const int	LIFE_CHARGE_INTERVAL= 1800;	//ライフの1単位回復に必要な秒数
	
	/// <summary>
	/// Adjusted locally by displayLife between syncs and replaced by the server value in
	/// getCurrentLife and spendLife.
	/// </summary>
	public int		    currLife = 0;							//現時点でのライフ数
	public int maxLife = 5;										//ライフのMAX値

	/// <summary>
	/// Timestamp string from the server's dt_stamina field, stored as received.
	/// </summary>
	public string dtChangeLife = string.Empty;					//サーバで更新した時刻
	/// <summary>
	/// Seconds toward the next life unit as reported by the server at the last sync; displayLife
	/// adds the local time passed since lifeCheckSec.
	/// </summary>
	public int elapsedSec = 0;									//前回のライフ回復からの経過秒数
	/// <summary>
	/// Time.realtimeSinceStartup at the last sync. It moves forward by whole intervals whenever
	/// life is credited, so those seconds are not counted twice.
	/// </summary>
	public float lifeCheckSec = 0;								// 最新のライフ表示した時刻
	/// <summary>
	/// Set only in getCurrentLife; Update calls displayLife whenever the current whole second
	/// differs from this value.
	/// </summary>
	private int lifeCheckInt = 0;								// 表示する秒数にした時の時刻	// Update()内で負荷を減らすためのキャッシュ用

	public const int		DOM_ARM_RIGHT	= 0;	//効き腕　右
	public const int		DOM_ARM_LEFT	= 1;	//効き腕　左
	public const int		DOM_BAT_RIGHT	= 0;	//効きバット　右
	public const int		DOM_BAT_LEFT	= 1;	//効きバット　左
	public const int		DOM_BAT_BOTH	= 2;	//効きバット　両

	public const int POSITION_CATCHER =	1; // ポジション・キャッチャー
	public const int POSITION_INFIELD =	2; // ポジション・内野
	public const int POSITION_OUTFIELD =	3; // ポジション・外野
	
	public const int PURCHASE_TYPE_MEGAPHONE =	1; // アイテム種別・メガホン
	public const int PURCHASE_TYPE_TROPFY =	2; // アイテム種別・トロフィー

	public const int MEGAPHONE_RECOVERY_STAMINA = 100;
	public const int MEGAPHONE_RECOVERY_CONDITION = 100;
	public const int MEGAPHONE_CONTINUE = 100;

	/// <summary>
	/// Mirror of localData.megaphone, copied on each displayMegaphone.
	/// </summary>
	public int	currMegaphone;
	
	public const int USR_PRESENT_STATUS_INVALID       =  0; // プレゼント状態・無効
	public const int USR_PRESENT_STATUS_NOT_RECEIVED  =  1; // プレゼント状態・未受領
	public const int USR_PRESENT_STATUS_RECEIVED      =  2; // プレゼント状態・受領済

	public const int MAX_QUEST_ROWS    = 3;
	public const int MAX_STAGE_ROWS    = 10;
	public const int MAX_PRESENT_COUNT = 200;
	
	public bool		oldTutorialFlg;
	/// <summary>
	/// Copied from localData.tutorialState at the end of getUserInfo.
	/// </summary>
	public int		userTutorialFlg = 0;

	public int		userId = 0;		//ユーザid
	/// <summary>
	/// Becomes true only when getUserInfo registers a new user, and collectGameInfo then skips the
	/// team download.
	/// </summary>
	public bool firstTime = false;
	public int		communicateState;
	public int		menuType = MENU_TYPE_NONE;

	/// <summary>
	/// The four Home uniform slots, looked up on the first Home load and again whenever any of them
	/// has become null, for example after its scene object was destroyed.
	/// </summary>
	private GameObject backUniform1;
	private GameObject backUniform2;
	private GameObject backUniform3;
	private GameObject backUniform4;

	/// <summary>
	/// Home mascot speech object, hidden on each Home load and shown by CheckNotReceivedPresent
	/// when a present is waiting.
	/// </summary>
	private GameObject mascotSerifObj;
	
	public bool TeamEditForStageFlg;
	
	public LocalData		localData;

	/// <summary>
	/// One row of the ability rank table filled by getMasterData. getAbilityRank and
	/// getAbilityUpExp scan rows in array order and take the first row whose abilityMax covers a
	/// value, so the rows are used as ascending ranges.
	/// </summary>
	public struct Ability
	{
		public int		abilityMin;
		public int		abilityMax;
		public string	displayRank;
		public int		needExp;
	}
	public Ability[]		abilityThreshold;

	/// <summary>
	/// One row of the condition table; getConditionTone returns the 1-based index of the row whose
	/// min to max range contains a value.
	/// </summary>
	public struct Condition
	{
		public int		conditionMin;
		public int		conditionMax;
		public string	displayRank;
		public int		effectValue;
	}
	public Condition[]		playerConditions;
	
	/// <summary>
	/// アイテム効果列挙値
	/// </summary>
	public enum E_ItemEffect
	{
		/// <summary>
		/// NONE shares 0 with MIN and MAX is an alias of MEDAL, so MIN to MAX spans every effect. A
		/// member added after MEDAL also needs MAX moved.
		/// </summary>
		MIN = 0,
		NONE = MIN,
		RECOVER_STAMINA,	// スタミナ回復
		GET_EXP,			// 経験値獲得
		UP_TONE,			// 調子アップ
		UP_MATCH_EXP,		// S-MATCH経験値upまでの回数
		CONTINUE,			// コンティニュー
		GET_MEGAPHONE,		// メガホン取得
		MEDAL,				// メダル
		MAX = MEDAL,
	};

	/// <summary>
	/// Rebuilt by getMasterData from the stolen_base rows.
	/// </summary>
	public StolenBase		stolenBase;
	
	/// <summary>
	/// skill is added by collectGameInfo, and quest is added and initialised in Start.
	/// </summary>
	public Skill			skill;
	public Quest			quest;
	
	private MessageBox		msgBox;
	private NendAdCs		nendAdCs;

	public bool			isBuyPlayer;
	public bool			isTrainingPlayer;
	/// <summary>
	/// True while changeMainOrderNumber or setTeamOrder is waiting on the server.
	/// </summary>
	public bool			isUpdating;
	public bool			useStrategyBoard;
	/// <summary>
	/// The user's own players keyed by playerId, merged by addMember and never cleared in this
	/// file.
	/// </summary>
	public Dictionary<int,Player>		members;
	/// <summary>
	/// Player list for browsing and buying, keyed by playerId. Entries that also belong to the user
	/// carry isMember set to true.
	/// </summary>
	public Dictionary<int,Player>		mPlayers;
	/// <summary>
	/// Total player count from getAllPlayers' cnt_all field, used together with its paging
	/// arguments.
	/// </summary>
	public int			cntAllPlayer;
	public Dictionary<int,MQuest>		quests;
	public Dictionary<int,MPitcher> mPitchers;
	/// <summary>
	/// getOneMPicherData sends a request only when this id is greater than 0.
	/// </summary>
	public int dispOneMPitcherId;
	public bool isPlayBall;

	public Dictionary<int,Present>		presents;
	public Dictionary<int,UserItem>		userItems;

	public Vector4			btnOnColor 		= new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
	public Vector4			btnGrayColor 	= new Vector4(0.5f, 0.5f, 0.5f, 1.0f);
	public Vector4			btnOffColor 	= new Vector4(1.0f, 1.0f, 1.0f, 0.0f);

	public const int TEAM_ORDER_NONE = 0;
	/// <summary>
	/// Team slot being edited; clearEditTeamState resets both values to 0, the same as
	/// TEAM_ORDER_NONE.
	/// </summary>
	public int editOrder;
	public int editPos;

	/// <summary>
	/// When no instance exists it requests the Logo scene and still returns null, because the scene
	/// change happens later, so callers get null on that call.
	/// </summary>
	public static GameInfo getGameInfo()
	{
		if(giObj == null)		Application.LoadLevel("Logo");
		
		return giObj;
	}

	/// <summary>
	/// The first instance claims the singleton, survives scene loads and creates members, mPlayers
	/// and presents. Any later copy removes this component at once, so only one GameInfo ever holds
	/// state.
	/// </summary>
	void Awake()
	{
		if(giObj == null)
		{
			if(Debug.isDebugBuild)
			{
				LOCAL_DATA_FILE = LOCAL_DATA_FILE_REL;
			}else
			{
				LOCAL_DATA_FILE = LOCAL_DATA_FILE_REL;
			}
				
			DontDestroyOnLoad(this);
			giObj = this;

			members = new Dictionary<int, Player>();
			mPlayers = new Dictionary<int, Player>();

			presents = new Dictionary<int, Present>();
		}else
		{
			DestroyImmediate(this);
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		// The Quest component is attached to this same GameObject, initialised, and starts with no
		// quest selected.
		quest = gameObject.AddComponent<Quest>();
		quest.init();
		quest.selectQuestId = 0;
		
		// Life texts start blank and stay blank until getCurrentLife supplies values to draw.
		GameObject lifeUI = GameObject.Find("LifeUI");
		if(lifeUI != null)
		{
			lifeUI.transform.FindChild("TimerText").GetComponent<Text>().text = string.Empty;
			lifeUI.transform.FindChild("LifeText").GetComponent<Text>().text = string.Empty;
		}

		GameObject megaphoneUI = GameObject.Find("MegaphoneUI");
		// displayMegaphone reads localData, so megaphone drawing waits until a save has been
		// loaded.
		if (megaphoneUI != null && localData != null)
		{
			updateMegaphone();
		}
		
		msgBox = MessageBox.getMsgBox();
		// Fetched here so that OnLevelWasLoaded can reach the ad component on later scene loads.
		nendAdCs = NendAdCs.getNendAdCs();
	}

	void Update()
	{
		// Compares whole seconds: at 12.4 s and 12.9 s real time both floor to 12, so displayLife
		// runs only while that value differs from lifeCheckInt.
		if(lifeCheckInt != Mathf.FloorToInt(Time.realtimeSinceStartup))
		{
			displayLife();
		}
	}

	/// <summary>
	/// レベルが読み込まれた際に呼び出される（ストリーミング・シーン読み込みが発生する度に）
	/// </summary>
	void OnLevelWasLoaded() {
		Debug.Log("OnLevelWasLoaded");
		// No ad is shown on these scenes (Stages only after a game over); on every other scene an
		// ad is shown unless the no-ad purchase is recorded.
		if(Application.loadedLevelName == "Logo" || Application.loadedLevelName == "Tutorial1" ||
		   Application.loadedLevelName == "Batting" || Application.loadedLevelName == "GameOver" ||
		   Application.loadedLevelName == "Shop" ||Application.loadedLevelName == "Quest" ||
		   (Application.loadedLevelName == "Stages" && (this.quest == null || !this.quest.backFromGameOver)) ||
		   Application.loadedLevelName == "Title")//ロゴ、部活デビュー、試合中、ゲームオーバー
		{
		}
		else
		{
			// 広告非表示購入の確認
			if(localData == null || localData.noAd != NEND_AD_OFF)
			{
				// ゲームオーバーから戻った場合
				if( Application.loadedLevelName == "Stages" && this.quest!= null && this.quest.backFromGameOver){
					// Stages after a game over always shows an ad. Every other scene that allows
					// ads goes through OnShowNendAdProbability instead.
					Debug.Log("nend表示");
					this.quest.ChangeForAdFlg(false);
					this.nendAdCs.OnShowNendAd();
				}else{
					this.nendAdCs.OnShowNendAdProbability();
				}
			}
		}
		
		GameObject uniformsObj;
		
		// The uniform container is hidden while four back-number textures download, and
		// OnDisplayTeamOrderUniforms shows it again once all of them are set.
		if(Application.loadedLevelName == "Home" && localData != null && localData.teamOrders != null)
		{
			uniformsObj = GameObject.Find("CanvasHome/TeamFrame").gameObject.transform.FindChild("TeamUniforms").gameObject;
			uniformsObj.SetActive(false);
			Transform teamUniformT = uniformsObj.transform;

			if(teamUniformT != null)
			{
				// Uniformにスプライト画像を設定
				if(this.backUniform1 == null || this.backUniform2 == null || this.backUniform3 == null || this.backUniform4 == null){
					this.backUniform1 = teamUniformT.FindChild("Player1").gameObject;
					this.backUniform2 = teamUniformT.FindChild("Player2").gameObject;
					this.backUniform3 = teamUniformT.FindChild("Player3").gameObject;
					this.backUniform4 = teamUniformT.FindChild("Player4").gameObject;
				}
				
				// Array positions 0 to 3 match the main order's four player ids in
				// getTeamOrderUniformRawImageData.
				RawImage[] rawImageObjects = new RawImage[4];
				rawImageObjects[0] = this.backUniform1.transform.GetComponent<RawImage>();
				rawImageObjects[1] = this.backUniform2.transform.GetComponent<RawImage>();
				rawImageObjects[2] = this.backUniform3.transform.GetComponent<RawImage>();
				rawImageObjects[3] = this.backUniform4.transform.GetComponent<RawImage>();
				
				// 画像イメージ表示
				StartCoroutine(this.OnDisplayTeamOrderUniforms( rawImageObjects, teamUniformT ));
			}
		}
		
		// ホーム画面でプレゼント通知表示
		if (Application.loadedLevelName == "Home" && this.presents !=null)
		{
			// The notice object is hidden first and shown only if the refreshed present list
			// contains an unreceived present.
			if(this.mascotSerifObj == null){
				this.mascotSerifObj = GameObject.Find("CanvasHome/TigerFrame/Serif").gameObject;
			}
			
			if( this.mascotSerifObj != null ){
				this.mascotSerifObj.SetActive(false);
				StartCoroutine(this.CheckNotReceivedPresent());
			}
		}
	}
	
	/// <summary>
	/// チームユニフォーム画像を表示
	/// </summary>
	IEnumerator OnDisplayTeamOrderUniforms( RawImage[] rawImages, Transform teamUniformT ){
		// Waits for all four textures before showing the container, so the uniforms appear
		// together.
		yield return StartCoroutine(this.getTeamOrderUniformRawImageData(rawImages));
		teamUniformT.gameObject.SetActive(true);
	}

	/// <summary>
	/// 受け取ってないプレゼントがあるかどうか
	/// </summary>
	public IEnumerator CheckNotReceivedPresent()
	{
		// Refreshes presents from the server. addPresent only adds or overwrites by id, so entries
		// from earlier fetches stay in the dictionary.
		yield return StartCoroutine(getAllPresentData());
		
		if( this.presents == null || this.presents.Count == 0){
			yield break;
		}
		
		foreach (KeyValuePair<int, Present> present in presents)
		{
			if( present.Value.upStatus == USR_PRESENT_STATUS_NOT_RECEIVED ){
				this.mascotSerifObj.SetActive(true);
				break;
			}
		}
	}
	
	public void initCommunicateState()
	{
		communicateState =  COMM_STAT_NONE;
	}
	
	/// <summary>
	/// Steps must run in this order because each request after getUserInfo sends localData.userId.
	/// Team data is skipped for a brand-new user or when members is already filled. Each call
	/// attaches another Skill component.
	/// </summary>
	public IEnumerator collectGameInfo()
	{
		yield return StartCoroutine(getUserInfo());
		
		if(!firstTime && 0 == members.Count)
		{
			yield return StartCoroutine(getAllTeamData());
		}
		
		yield return StartCoroutine(getUserItemAllData());
		
		yield return StartCoroutine(getMasterData());
		
		skill=gameObject.AddComponent<Skill>();
		skill.init();
	
	}
	
	/// <summary>
	/// Loads the local save, registers a new user on the server when no save file exists, then
	/// refreshes user fields from the server and writes the save back. After a failed read, the
	/// freshly initialised localData stays in place for the registration path.
	/// </summary>
	private IEnumerator getUserInfo()
	{
		bool		result = true;
		bool		entry = false;
		
		RequestClass	rcObj = RequestClass.getRequestClass();
		if(localData == null)
		{
			localData = new LocalData();
		}
		localData.init();
		
		// ローカルデータ読み込み
		try{
			localData = StorageClass.readLocalData<LocalData>(LOCAL_DATA_FILE);
		}catch(Exception e){
			// A read failure has three outcomes: an exception when no request object exists, an
			// exception when the file exists but could not be read, and registration when no file
			// exists.
			if(null == rcObj)
			{
				result = false;
				throw new Exception(e.Message + "\nFailed to get server connection.");
			}else if(StorageClass.existLocalFile(LOCAL_DATA_FILE))
			{
				result = false;
				throw new Exception(e.Message + "\nWrong local file.(" + LOCAL_DATA_FILE + ")");
			}else
			{
				entry = true;
			}
		}

		// ローカルデータが存在しない場合はサーバ上でユーザ作成し、ローカルデータ作成
		if(entry)
		{
			// Registration takes user_id and user_name from the reply, marks firstTime, starts the
			// tutorial at step 1 and saves immediately.
			string urlEntryPath = "tigers/if.php?action=entryUser";
			yield return StartCoroutine(rcObj.serverRequest(urlEntryPath, string.Empty, string.Empty, string.Empty, true, false));
			string newUserJson = rcObj.getResult();
			JsonData resData = JsonMapper.ToObject(newUserJson);
			localData.userId = (int)resData["user_id"];
			localData.userName = (string)resData["user_name"];
			firstTime = true;
			localData.tutorialState = GameInfo.TUTORIAL_START;
			userTutorialFlg = GameInfo.TUTORIAL_START;
			StorageClass.writeLocalData<LocalData>(LOCAL_DATA_FILE, localData);
		}
		
		// A missing or non-positive id skips the server refresh, but the tutorial state is still
		// copied at the end.
		if(localData.userId <= 0)
		{
			result = false;
		}
		
		if(result)
		{
			string urlGetPath = "tigers/if.php?action=getUser";
			// The id is sent as a quoted string, for example {"user_id":"42"}.
			string paramGetJson = "{\"user_id\":\"" + localData.userId + "\"}";
			rcObj.clearResult();
			yield return StartCoroutine(rcObj.serverRequest(urlGetPath, paramGetJson, string.Empty, string.Empty, true, false));
			string getUserJson = rcObj.getResult();
			JsonData getData = JsonMapper.ToObject(getUserJson);
			localData.userName		= getData["user_name"].ToString();
			localData.status		= (int)getData["status"];
			localData.userType		= (int)getData["user_type"];
			localData.clearedStage	= (int)getData["cleared_stage"];
			localData.orderMax		= (int)getData["order_max"];
			
			//自分のmainOrderの取得
			localData.mainOrderNumber = (int)getData["main_order_number"];
			
			localData.megaphone		= (int) getData["megaphone"];
			localData.profileImg	= (string)getData["profile_img"];
			localData.tutorialState = (int)getData["tutorial_state"];
			// Each listed field is overwritten with the server value, and the save is written
			// again so the local file matches the server.
			communicateState = COMM_STAT_SUCCESS;
			StorageClass.writeLocalData<LocalData>(LOCAL_DATA_FILE, localData);
		}
		
		userTutorialFlg = localData.tutorialState;
	}
	
	/// <summary>
	/// Shows the cached count at once, then fetches the server value and redraws it when the reply
	/// arrives.
	/// </summary>
	public void updateMegaphone()
	{
		if (localData != null)
		{
			displayMegaphone();
			
			StartCoroutine(getCurrentMegaphone());
		}
	}
	
	public void displayMegaphone()
	{
		GameObject megaphoneUI = GameObject.Find("MegaphoneUI");
		if (megaphoneUI != null && localData != null)
		{
			currMegaphone = localData.megaphone;

			megaphoneUI.transform.FindChild("Text").GetComponent<Text>().text = currMegaphone.ToString();
		}
	}
	
	/// <summary>
	/// Throws when getRequestClass gives no usable object. Otherwise it stores the server's
	/// megaphone count in localData and redraws it.
	/// </summary>
	public IEnumerator getCurrentMegaphone()
	{
		RequestClass rcObj = RequestClass.getRequestClass();
		if (!rcObj)
		{
			throw new Exception("通信処理モジュールが正常に動作していません。");
		}
		
		string urlGetPath = "tigers/if.php?action=getUserMegaphone";
		string paramGetJson = "{\"user_id\":\"" + localData.userId + "\"}";
		rcObj.clearResult();
		yield return StartCoroutine(rcObj.serverRequest(urlGetPath, paramGetJson, string.Empty, string.Empty, true, false));
		string getMegaphoneJson = rcObj.getResult();
		JsonData getData = JsonMapper.ToObject(getMegaphoneJson);
		localData.megaphone = (int)getData["megaphone"];
		displayMegaphone();
	}
	
	
//////////////////////////////////////////////////////////////////////////////////////
//ライフ管理関連の関数
//////////////////////////////////////////////////////////////////////////////////////
	public void updateLife()
	{
		displayLife();
		// サーバへの保存
		StartCoroutine(getCurrentLife());
		
		updateMegaphone();
	}
	
	/// <summary>
	/// Credits whole recovery intervals that have passed since the last sync, then shows either MAX
	/// or the time until full life. Example: life 3 of 5, elapsedSec 1000 and 900 s since
	/// lifeCheckSec gives 1900 s, which is one unit, so life becomes 4 and lifeCheckSec moves 1800
	/// s forward; the timer is then 1800 − (1000 − 900) = 1700 s, shown as 0:28:20.
	/// </summary>
	private void displayLife()
	{
		GameObject lifeUI = GameObject.Find("LifeUI");
		if (null == lifeUI)
		{
			return;
		}
		
		if(currLife < maxLife)
		{
			// 保持している経過秒数に、最後に確認した時刻からの経過秒数を足して、回復したライフ数を求める
			int secSinceStart = (elapsedSec + Mathf.FloorToInt(Time.realtimeSinceStartup - lifeCheckSec));
			// Integer division: 1900 s gives 1 unit and 1799 s gives 0.
			int restLife = secSinceStart / GameInfo.LIFE_CHARGE_INTERVAL;
			if(0 < restLife)
			{
				currLife = currLife + restLife;
				if(maxLife < currLife)
				{
					// Life above the maximum is dropped, but lifeCheckSec still advances by every
					// interval counted.
					currLife = maxLife;		// 超えた分は加算しない
				}
				lifeCheckSec += restLife * GameInfo.LIFE_CHARGE_INTERVAL;	// 回復に使った秒数分、確認時刻を進める
			}
		}
		
		if(maxLife == currLife)
		{
			lifeUI.transform.FindChild("LifeText").GetComponent<Text>().text = maxLife.ToString();
			lifeUI.transform.FindChild("TimerText").GetComponent<Text>().text = "MAX";
		}else
		{
			// Seconds to full life, reduced below by the server's elapsed seconds plus the local
			// seconds since lifeCheckSec.
			int timer = (maxLife - currLife) * GameInfo.LIFE_CHARGE_INTERVAL;	// 全快までの時刻
			// 最後に確認した時刻から経過した時間を取得
			int spendSec = Mathf.FloorToInt(Time.realtimeSinceStartup - lifeCheckSec);
			timer -= elapsedSec + spendSec;
			int hour = Mathf.FloorToInt(timer / 3600);
			int minute = Mathf.FloorToInt(timer / 60) - (hour * 60);
			int second = Mathf.FloorToInt(timer % 60);
			string timeStr = hour.ToString() + ":" + minute.ToString() + ":" + second.ToString();

			lifeUI.transform.FindChild("TimerText").GetComponent<Text>().text = timeStr;
			lifeUI.transform.FindChild("LifeText").GetComponent<Text>().text = currLife.ToString();
		}
	}
	
	/// <summary>
	/// Replaces all life state with server values and restarts the local clock base at the current
	/// time, so displayLife counts only from this moment.
	/// </summary>
	public IEnumerator getCurrentLife()
	{
		RequestClass rcObj = RequestClass.getRequestClass();
		if (!rcObj)
		{
			throw new Exception("通信処理モジュールが正常に動作していません。");
		}
		
		string urlGetPath = "tigers/if.php?action=getUserLife";
		string paramGetJson = "{\"user_id\":\"" + localData.userId + "\"}";
		rcObj.clearResult();
		yield return StartCoroutine(rcObj.serverRequest(urlGetPath, paramGetJson, string.Empty, string.Empty, true, false));
		string getLifeJson = rcObj.getResult();
		JsonData getData = JsonMapper.ToObject(getLifeJson);
		maxLife = (int)getData["stamina_max"];
		currLife = (int)getData["stamina_curr"];

		dtChangeLife = (string)getData["dt_stamina"];
		elapsedSec = (int)getData["elapsed_sec"];
		lifeCheckSec = Time.realtimeSinceStartup;
		lifeCheckInt = Mathf.FloorToInt(lifeCheckSec);
		displayLife();
	}

	/// <summary>
	/// バトル回数分、ライフを減らす
	/// </summary>
	public IEnumerator spendLife()
	{
		// The server performs the deduction of SPEND_LIFE_ONE, and the client only adopts the
		// stamina values it returns.
		RequestClass rcObj = RequestClass.getRequestClass();
		if (!rcObj)
		{
			throw new Exception("通信処理モジュールが正常に動作していません。");
		}
		
		//.. バトルに消費するライフ数をここから加減算
		string spendLifePoint = SPEND_LIFE_ONE.ToString();
		
		string urlGetPath = "tigers/if.php?action=spendUserLife";
		string paramGetJson = "{\"user_id\":\"" + localData.userId + "\", \"spend_life_point\":\"" + spendLifePoint + "\"}";
		rcObj.clearResult();
		yield return StartCoroutine(rcObj.serverRequest(urlGetPath, paramGetJson, string.Empty, string.Empty, true, false));
		string getLifeJson = rcObj.getResult();
		JsonData getData = JsonMapper.ToObject(getLifeJson);
		// 全快から消費した場合は、回復の起点を今にする
		if(maxLife <= currLife) {
			elapsedSec = 0;
			lifeCheckSec = Time.realtimeSinceStartup;
		}
		maxLife = (int)getData["stamina_max"];
		currLife = (int)getData["stamina_curr"];
		dtChangeLife = (string)getData["dt_stamina"];
	}
	
	/// <summary>
	/// Returns false on null and otherwise stores or replaces the player under its playerId,
	/// creating the dictionary if needed.
	/// </summary>
	public bool addMember(Player addPlayer)
	{
		if(addPlayer == null)
		{
			return false;
		}
		
		if(null == members)
		{
			members = new Dictionary<int,Player>();
		}
		
		members[addPlayer.playerId] = addPlayer;
		
		return true;
	}
	
	/// <summary>
	/// Runs only after the tutorial is complete. It merges the returned members, copies each
	/// returned order into localData.teamOrders at index 0 onward, so teamOrders must have at least
	/// that many entries, then saves.
	/// </summary>
	public IEnumerator getAllTeamData()
	{
		RequestClass rcObj = RequestClass.getRequestClass();
		if (!rcObj)
		{
			throw new Exception("通信処理モジュールが正常に動作していません。");
		}
		// チュートリアル未完の場合は、Teamデータは取得しない
		if( this.localData.tutorialState != GameInfo.TUTORIAL_COMPLETE )
		{
			yield break;
		}
		
		string urlGetPath = "tigers/if.php?action=getAllTeamData";
		string paramGetJson = "{\"user_id\":\"" + localData.userId + "\"}";
		rcObj.clearResult();
		yield return StartCoroutine(rcObj.serverRequest(urlGetPath, paramGetJson, string.Empty, string.Empty, true, false));
		string getJson = rcObj.getResult();
		JsonData getData = JsonMapper.ToObject(getJson);
		
		for(int cnt = 0; cnt < getData["members"].Count; cnt++)
		{
			Player playerData = new Player();
			playerData.setDBData(getData["members"][cnt], false);
			addMember(playerData);
		}
		
		// orderMax holds the number of returned orders only for the copy loop, and is then
		// overwritten with the server's status.order_max.
		localData.orderMax = getData["orders"].Count;
		
		for(int cntOrders = 0; cntOrders < localData.orderMax; cntOrders++)
		{
			localData.teamOrders[cntOrders].orderNumber = (int)getData["orders"][cntOrders]["order_number"];
			localData.teamOrders[cntOrders].playerIds[0] = (int)getData["orders"][cntOrders]["player_id1"];
			localData.teamOrders[cntOrders].playerIds[1] = (int)getData["orders"][cntOrders]["player_id2"];
			localData.teamOrders[cntOrders].playerIds[2] = (int)getData["orders"][cntOrders]["player_id3"];
			localData.teamOrders[cntOrders].playerIds[3] = (int)getData["orders"][cntOrders]["player_id4"];
			localData.teamOrders[cntOrders].status = (int)getData["orders"][cntOrders]["status"];
		}
		localData.orderMax = (int)getData["status"]["order_max"];
		localData.mainOrderNumber = (int)getData["status"]["main_order_number"];

		StorageClass.writeLocalData<LocalData>(GameInfo.LOCAL_DATA_FILE, localData);
	}

	/// <summary>
	/// Loads the main order's four players; empty slots are skipped by getPlayerData.
	/// </summary>
	public IEnumerator getMainOrderPlayers()
	{
		TeamOrder to = localData.getMainTeamOrder();
		int[] playerIds = {
			to.playerIds[0],
			to.playerIds[1],
			to.playerIds[2],
			to.playerIds[3]
		};
		yield return StartCoroutine(getPlayerData(playerIds));
	}
	
	/// <summary>
	/// Builds a comma list of non-zero ids, so {12, 0, 7, 0} sends "12,7". When every id is 0 no
	/// request is made.
	/// </summary>
	public IEnumerator getPlayerData(int[] playerIds)
	{
		RequestClass rcObj = RequestClass.getRequestClass();
		if (!rcObj)
		{
			throw new Exception("通信処理モジュールが正常に動作していません。");
		}

		string idList = string.Empty;
		for(int cnt = 0; cnt < playerIds.GetLength(0); cnt++)
		{
			if(playerIds[cnt] == 0)
			{
				continue;
			}
			
			if(0 < idList.Length)
			{
				idList += ",";
			}
			idList += playerIds[cnt].ToString();
		}
		
		if(0 < idList.Length)
		{
			string urlGetPath = "tigers/if.php?action=getPlayer";
			string paramGetJson = "{\"user_id\":\"" + localData.userId + "\", \"player_id\":\"" + idList + "\"}";
			rcObj.clearResult();
			yield return StartCoroutine(rcObj.serverRequest(urlGetPath, paramGetJson, string.Empty, string.Empty, true, false));
			string getJson = rcObj.getResult();
			JsonData getData = JsonMapper.ToObject(getJson);
			
			for(int cnt = 0; cnt < getData.Count; cnt++)
			{
				Player playerData = new Player();
				playerData.setDBData(getData[cnt], false);
				addMember(playerData);
			}
		}
	}

	/// <summary>
	/// Sends the ids of valid members and marks each returned player with isMember in both
	/// dictionaries. A player already in mPlayers keeps its existing object there and only gains
	/// the flag. An empty id list still sends a request.
	/// </summary>
	public IEnumerator getAllTeamMembers()
	{
		RequestClass rcObj = RequestClass.getRequestClass();
		if (!rcObj)
		{
			throw new Exception("通信処理モジュールが正常に動作していません。");
		}
		
		// IDリストを作成
		string idList = string.Empty;
		foreach(KeyValuePair<int, Player> pair in members)
		{
			if(pair.Value.isValid())
			{
				if(0 < idList.Length)
				{
					idList += ",";
				}
				idList += pair.Key;
			}
		}
		
		string urlGetPath = "tigers/if.php?action=getAllTeamMembers";
		string paramGetJson = "{\"user_id\":\"" + localData.userId + "\", \"player_ids\":\"" + idList + "\"}";
		rcObj.clearResult();
		yield return StartCoroutine(rcObj.serverRequest(urlGetPath, paramGetJson, string.Empty, string.Empty, true, false));
		string getJson = rcObj.getResult();
		JsonData getData = JsonMapper.ToObject(getJson);
		
		for(int cnt = 0; cnt < getData.Count; cnt++)
		{
			Player playerData = new Player();
			playerData.setDBData(getData[cnt], false);
			addMember(playerData);
			members[playerData.playerId].isMember = true;				// メンバーフラグを付ける
			if(!mPlayers.ContainsKey(playerData.playerId))
			{
				addMPlayer(playerData);
			}
			mPlayers[playerData.playerId].isMember = true;
		}
	}
	
	/// <summary>
	/// Collects ids from every order that are not yet in members, packed at the front of a 4 ×
	/// orderMax array. With orderMax 2 there are 8 slots; trailing zeros mark unused slots and
	/// getPlayerData skips them.
	/// </summary>
	public IEnumerator getAllOrderMember()
	{
		// 登録中のIDリストを作成
		int[] playerIds = new int[MAX_ORDER_MEMBER * this.localData.orderMax];
		for(int idx = 0; idx < MAX_ORDER_MEMBER * localData.orderMax; idx++)
		{
			playerIds[idx] = 0;
		}
		int idxPlayer = 0;
		
		for(int orderNum = 1; orderNum <= localData.orderMax; orderNum++)
		{
			int idx = orderNum - 1;
			for(int cntPos = 0; cntPos < MAX_ORDER_MEMBER; cntPos++)
			{
				int		playerId = this.localData.teamOrders[idx].playerIds[cntPos];
				if(playerId == 0)
				{
					continue;
				}
				if(this.members.ContainsKey(this.localData.teamOrders[idx].playerIds[cntPos]))
				{
					continue;
				}
				
				playerIds[idxPlayer] = playerId;
				idxPlayer++;
			}
		}
		
		if(0 < idxPlayer)
		{
			yield return StartCoroutine(getPlayerData(playerIds));
		}
	}
	
	/// <summary>
	/// Sends ids of valid players that are not members, then adds each returned player to mPlayers.
	/// </summary>
	public IEnumerator getBuyablePlayers()
	{
		RequestClass rcObj = RequestClass.getRequestClass();
		if (!rcObj)
		{
			throw new Exception("通信処理モジュールが正常に動作していません。");
		}
		

		string idList = string.Empty;
		foreach(KeyValuePair<int, Player> pair in mPlayers)
		{
			if(!pair.Value.isMember && pair.Value.isValid())
			{
				if(0 < idList.Length)
				{
					idList += ",";
				}
				idList += pair.Key;
			}
		}
		
		string urlGetPath = "tigers/if.php?action=getBuyablePlayers";
		string paramGetJson = "{\"user_id\":\"" + localData.userId + "\", \"player_ids\":\"" + idList + "\"}";
		rcObj.clearResult();
		yield return StartCoroutine(rcObj.serverRequest(urlGetPath, paramGetJson, string.Empty, string.Empty, true, false));
		string getJson = rcObj.getResult();
		JsonData getData = JsonMapper.ToObject(getJson);

		for(int cnt = 0; cnt < getData.Count; cnt++)
		{
			Player playerData = new Player();
			playerData.setDBData(getData[cnt], true);
			addMPlayer(playerData);
		}
	}
	
	
	/// <summary>
	/// limitStart and limitAmount page through the full player list. Returned players that are
	/// already members get isMember before being stored, and cnt_all gives the total for paging.
	/// </summary>
	public IEnumerator getAllPlayers(int limitStart, int limitAmount)
	{
		RequestClass rcObj = RequestClass.getRequestClass();
		if (!rcObj)
		{
			throw new Exception("通信処理モジュールが正常に動作していません。");
		}
		
		string idList = string.Empty;
		foreach(KeyValuePair<int, Player> pair in mPlayers)
		{
			if(!pair.Value.isMember && pair.Value.isValid())
			{
				if(0 < idList.Length)
				{
					idList += ",";
				}
				idList += pair.Key;
			}
		}
		
		string urlGetPath = "tigers/if.php?action=getAllPlayers";
		string paramGetJson = "{\"user_id\":\"" + localData.userId + "\", \"limit_num_first\":\"" + limitStart + "\", \"limit_num_amount\":\"" + limitAmount + "\", \"player_ids\":\"" + idList + "\"}";
		rcObj.clearResult();
		yield return StartCoroutine(rcObj.serverRequest(urlGetPath, paramGetJson, string.Empty, string.Empty, true, false));
		string getJson = rcObj.getResult();
		JsonData getData = JsonMapper.ToObject(getJson);

		for(int cnt = 0; cnt < getData["players"].Count; cnt++)
		{
			Player playerData = new Player();
			playerData.setDBData(getData["players"][cnt], true);
			if(members.ContainsKey(playerData.playerId))
			{
				playerData.isMember = true;
			}
			addMPlayer(playerData);
		}

		cntAllPlayer = (int)getData["cnt_all"];
	}
	
	/// <summary>
	/// Returns false on null and otherwise stores or replaces the quest under questId, creating the
	/// dictionary if needed.
	/// </summary>
	public bool addMQuest(MQuest addQst)
	{
		if(addQst == null)
		{
			return false;
		}
		
		if(null == quests)
		{
			quests = new Dictionary<int,MQuest>();
		}
		
		quests[addQst.questId] = addQst;
		
		return true;
	}
	
	public void getOneDispMPichers()
	{
		StartCoroutine(getOneMPicherData());
	}

	/// <summary>
	/// Fetches the pitcher chosen by dispOneMPitcherId and merges every returned row into
	/// mPitchers.
	/// </summary>
	public IEnumerator getOneMPicherData()
	{
		
		RequestClass rcObj = RequestClass.getRequestClass();
		if (!rcObj)
		{
			throw new Exception("通信処理モジュールが正常に動作していません。");
		}
		
		if (rcObj && this.dispOneMPitcherId > 0)
		{
			string urlGetPath = "tigers/if.php?action=getMPichersData";
			string paramGetJson = "{\"pitcher_id\":\"" + this.dispOneMPitcherId + "\"}";
			rcObj.clearResult();
			yield return StartCoroutine(rcObj.serverRequest(urlGetPath, paramGetJson, string.Empty, string.Empty, true, false));
			string getJson = rcObj.getResult();
			JsonData getData = JsonMapper.ToObject(getJson);
			
			
			if (getData.Count > 0)
			{
				for(int cnt = 0; cnt < getData.Count; cnt++)
				{
					MPitcher mpData = new MPitcher();
					mpData.setDBData(getData[cnt]);
					this.addMPitcher(mpData);
				}
			}
			
		}
	}
	
	/// <summary>
	/// Returns false on null and otherwise stores or replaces the pitcher under pitcherId, creating
	/// the dictionary if needed.
	/// </summary>
	public bool addMPitcher(MPitcher addPtr)
	{
		if(addPtr == null)
		{
			return false;
		}
		
		if(null == mPitchers)
		{
			mPitchers = new Dictionary<int,MPitcher>();
		}
		
		mPitchers[addPtr.pitcherId] = addPtr;
		
		return true;
	}
	
	/// <summary>
	/// Unlike the other add helpers, it does not create the dictionary, so it relies on Awake
	/// having created mPlayers.
	/// </summary>
	public bool addMPlayer(Player addPlayer)
	{
		if(addPlayer == null)
		{
			return false;
		}
		
		mPlayers[addPlayer.playerId] = addPlayer;
		
		return true;
	}
	
	public void setMainOrderNumber(int orderNum)
	{
		StartCoroutine(changeMainOrderNumber(orderNum));
	}

	/// <summary>
	/// Accepts order numbers from 1 to orderMax. localData is updated after the request returns,
	/// without checking the reply, and is not written to the save here.
	/// </summary>
	public IEnumerator changeMainOrderNumber(int orderNum)
	{
		// 入力チェック
		if((orderNum < 1) || (localData.orderMax < orderNum))
		{
			yield break;
		}
		
		RequestClass rcObj = RequestClass.getRequestClass();
		if (!rcObj)
		{
			throw new Exception("通信処理モジュールが正常に動作していません。");
		}
	
		isUpdating = true;
		
		string urlPath = "tigers/if.php?action=changeMainOrderNumber";
		string paramSetJson = "{\"user_id\":\"" + localData.userId + "\", \"main_order_number\":\"" + orderNum + "\"}";
		yield return StartCoroutine(rcObj.serverRequest(urlPath, paramSetJson, string.Empty, string.Empty, true, false));
		
		localData.mainOrderNumber = orderNum;
		
		isUpdating = false;
	}

	/// <summary>
	/// チーム登録_ポジション指定変更
	/// </summary>
	/// <returns>The team order.</returns>
	/// <param name="orderNum">Order number.</param>
	/// <param name="orderPos">Order position.</param>
	/// <param name="playerId">Player identifier.</param>
	public IEnumerator setTeamOrder(int orderNum, int orderPos, int playerId)
	{
		// 元の値をセット
		TeamOrder newTeamOrder = new TeamOrder();
		// orderPos is 1-based and becomes a 0-based slot. Copying the current order first keeps
		// the other three slots unchanged.
		newTeamOrder.set(localData.getTeamOrder(orderNum));//変更しようとしているオーダーの現状を取得
		newTeamOrder.setOrder(orderPos-1, playerId);//該当のポジションを変更
		yield return StartCoroutine(setTeamOrder(orderNum, newTeamOrder));
	}

	/// <summary>
	/// チーム登録_メンバーまるっと指定変更
	/// </summary>
	/// <returns>The team order.</returns>
	/// <param name="orderNum">Order number.</param>
	/// <param name="tOrder">Team order.</param>
	public IEnumerator setTeamOrder(int orderNum, TeamOrder tOrder)
	{
		// 入力チェック
		if((orderNum < 1) || (localData.orderMax < orderNum) || (tOrder == null))
		{
			// Out-of-range order numbers or a null order end the coroutine without sending a
			// request.
			yield break;
		}
		
		RequestClass rcObj = RequestClass.getRequestClass();
		if (!rcObj)
		{
			throw new Exception("通信処理モジュールが正常に動作していません。");
		}
	
		
		// プレイヤーIDリストを作成
		string idList = string.Empty;
		// Always sends four ids, zeros included, for example "12,0,7,0", unlike getPlayerData,
		// which drops zeros.
		for(int idx = 0; idx < MAX_ORDER_MEMBER; idx++)
		{
			if(0 < idList.Length)
			{
				idList += ",";
			}
			idList += tOrder.playerIds[idx];
		}
		
		isUpdating = true;
		
		string urlPath = "tigers/if.php?action=setTeamOrder";
		string paramSetJson = "{\"user_id\":\"" + localData.userId + "\", \"order_number\":\"" + orderNum + "\", \"player_ids\":\"" + idList + "\"}";
		yield return StartCoroutine(rcObj.serverRequest(urlPath, paramSetJson, string.Empty, string.Empty, true, false));
		
		// Saving an order also makes it the main order, and the updated save is written before
		// isUpdating clears.
		localData.mainOrderNumber = orderNum;
		localData.setTeamOrder(tOrder);
		
		StorageClass.writeLocalData<LocalData>(GameInfo.LOCAL_DATA_FILE, localData);
		
		isUpdating = false;
	}

	// GetPlayerRawImageからコールする
	public void getPlayerRawImg(RawImage[] rawImageObjects, string[] playerImageIds, int[] playerIds)
	{
		// Starts the coroutine on this persistent component.
		StartCoroutine(getPlayerRawImage(rawImageObjects, playerImageIds, playerIds));
	}

	// 「getPlayerRawImg」からコールされる 
	private IEnumerator getPlayerRawImage(RawImage[] rawImages, string[] playerImgs, int[] playerIds)
	{
		RequestClass rcObj = RequestClass.getRequestClass();
		if (!rcObj)
		{
			throw new Exception("通信処理モジュールが正常に動作していません。");
		}
		
		// The three arrays are matched by position. A slot whose id is a member loads that
		// player's small image at 150×219, and any other slot loads the placeholder at 101×148.
		int idx = 0;
		foreach(int playerId in playerIds)
		{
			// イメージキャッシュからバイナリデータを取得
			if(members.ContainsKey(playerIds[idx]))
			{
				Debug.Log("画像名:  "+playerImgs[idx]);
				// The stored image name gets the small suffix, for example "abc.jpg" becomes
				// "/img/player/abc_s.jpg".
				string jpgFile = IMG_PLAYER + addImageFilePostfix(playerImgs[idx]);
				
				string urlPath = "tigers/if.php?action=getImg";
				string paramJson = "{\"img\":\"" + jpgFile + "\"}";
				
				yield return StartCoroutine(rcObj.getImageBinary(jpgFile, urlPath, paramJson));

				rawImages[idx].texture = rcObj.getTexture2D(150, 219); //チーム表示用正面画像の読み込み
			}else
			{
				string jpgFile = "/img/player/none.jpg";
				
				string urlPath = "tigers/if.php?action=getImg";
				string paramJson = "{\"img\":\"" + jpgFile + "\"}";
				
				yield return StartCoroutine(rcObj.getImageBinary(jpgFile, urlPath, paramJson));
				
				rawImages[idx].texture = rcObj.getTexture2D(101, 148);
			}
			idx++;
		}
		// Called after all textures are assigned, so assets no longer referenced can be released.
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Loads a full-size player image into one RawImage. When width or height is 0, both are taken
	/// from the image's rect; an empty name loads the placeholder at 101×148.
	/// </summary>
	public IEnumerator getOnePlayerBigRawImageData(RequestClass rcObj, RawImage rawImage, string playerImg, int width=0, int height=0)
	{
		if(playerImg != string.Empty)
		{
			string jpgFile = IMG_PLAYER + playerImg;
			
			string urlPath = "tigers/if.php?action=getImg";
			string paramJson = "{\"img\":\"" + jpgFile + "\"}";
			
			yield return StartCoroutine(rcObj.getImageBinary(jpgFile, urlPath, paramJson));
			
			if(width == 0 || height == 0)
			{
				width = (int)rawImage.rectTransform.rect.width;
				height = (int)rawImage.rectTransform.rect.height;
			}
			rawImage.texture = rcObj.getTexture2D(width, height);
			
		}else
		{
			string jpgFile = IMG_PLAYER + "none.jpg";
			
			string urlPath = "tigers/if.php?action=getImg";
			string paramJson = "{\"img\":\"" + jpgFile + "\"}";
			
			yield return StartCoroutine(rcObj.getImageBinary(jpgFile, urlPath, paramJson));
			
			rawImage.texture = rcObj.getTexture2D(101, 148);
		}
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Requests the image binary only; no texture is read or assigned here, and an empty name does
	/// nothing.
	/// </summary>
	public IEnumerator downloadImageData(string imgFile)
	{
		if(imgFile != string.Empty)
		{
			RequestClass rcObj = RequestClass.getRequestClass();
			string urlPath = "tigers/if.php?action=getImg";
			string paramJson = "{\"img\":\"" + imgFile + "\"}";
			
			yield return StartCoroutine(rcObj.getImageBinary(imgFile, urlPath, paramJson));
		}
	}
	
	/// <summary>
	/// Same sizing rule as getOnePlayerBigRawImageData, but wraps the texture in a Sprite whose
	/// pivot is the bottom-left corner. An empty name loads nothing.
	/// </summary>
	public IEnumerator getPlayerBigSpriteData(RequestClass rcObj, Image imgObj, string playerImg, int width=0, int height=0)
	{
		if(playerImg != string.Empty)
		{
			string jpgFile = IMG_PLAYER + playerImg;

			string urlPath = "tigers/if.php?action=getImg";
			string paramJson = "{\"img\":\"" + jpgFile + "\"}";
			
			yield return StartCoroutine(rcObj.getImageBinary(jpgFile, urlPath, paramJson));
			
			if(width == 0 || height == 0)
			{
				width = (int)imgObj.rectTransform.rect.width;
				height = (int)imgObj.rectTransform.rect.height;
			}
			Texture2D tex = rcObj.getTexture2D(width, height);
			imgObj.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
		}
		Resources.UnloadUnusedAssets();
	}
	
	// 背番号　画像データ取得　
	public IEnumerator getNumberRawImageData(RequestClass rcObj, RawImage rawImage, string numberImg)
	{
		Debug.Log("★:"+numberImg);
		 
		if(numberImg != string.Empty)
		{
			string pngFile = IMG_PLAYER_NUMBER + numberImg + IMG_EXTENSION_PNG;
			
			string urlPath = "tigers/if.php?action=getImg";
			string paramJson = "{\"img\":\"" + pngFile + "\"}";
			
			yield return StartCoroutine(rcObj.getImageBinary(pngFile, urlPath, paramJson));
			
			rawImage.texture = rcObj.getTexture2D(203, 296);
		}else
		{
			string pngFile = IMG_PLAYER_NUMBER + "none.png";
			
			string urlPath = "tigers/if.php?action=getImg";
			string paramJson = "{\"img\":\"" + pngFile + "\"}";
			
			yield return StartCoroutine(rcObj.getImageBinary(pngFile, urlPath, paramJson));
			
			rawImage.texture = rcObj.getTexture2D(101, 148);
		}
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// チームシートの整列ユニフォーム取得（ホーム画面）
	/// </summary>
	/// <returns>The team order uniform raw image data.</returns>
	/// <param name="rawImages">Back uniform images.</param>
	private IEnumerator getTeamOrderUniformRawImageData(RawImage[] rawImages)
	{
		// Every slot, placeholders included, is read at 203×296. For a member the file is that
		// player's backNumber followed by ".png".
		RequestClass rcObj = RequestClass.getRequestClass();
		TeamOrder to = localData.getMainTeamOrder();
		int[] playerIds = {
			to.playerIds[0],
			to.playerIds[1],
			to.playerIds[2],
			to.playerIds[3]
		};
		int idx = 0;
		foreach(int playerId in playerIds)
		{
			if(members.ContainsKey(playerIds[idx]))
			{
				string pngFile = IMG_PLAYER_NUMBER + this.members[playerId].backNumber + IMG_EXTENSION_PNG;
				
				string urlPath = "tigers/if.php?action=getImg";
				string paramJson = "{\"img\":\"" + pngFile + "\"}";

				yield return StartCoroutine(rcObj.getImageBinary(pngFile, urlPath, paramJson));
			}else
			{
				string pngFile = IMG_PLAYER_NUMBER + "none.png";
				
				string urlPath = "tigers/if.php?action=getImg";
				string paramJson = "{\"img\":\"" + pngFile + "\"}";
				
				yield return StartCoroutine(rcObj.getImageBinary(pngFile, urlPath, paramJson));
			}
			//チーム整列画像読み込み部分
			rawImages[idx].texture = rcObj.getTexture2D(203, 296);
			idx++;
		}
		Resources.UnloadUnusedAssets();
	}
	
	
	public void clearEditTeamState()
	{
		// Resets both values to TEAM_ORDER_NONE.
		editOrder = 0;
		editPos = 0;
	}
	
////////////////////////////////////////////////////////////////////////////////
	
	public bool addPresent(Present addPresent)
	{
		// Returns false on null and otherwise stores or replaces the present under userPresentId,
		// creating the dictionary if needed.
		if(addPresent == null)
		{
			return false;
		}
		
		if(null == presents)
		{
			presents = new Dictionary<int,Present>();
		}
		
		presents[addPresent.userPresentId] = addPresent;
		
		return true;
	}
	
	public IEnumerator getAllPresent()
	{
		yield return StartCoroutine(getAllPresentData());
	}
	
	/// <summary>
	/// Requests at most MAX_PRESENT_COUNT presents. A reply of "false" leaves the dictionary
	/// untouched.
	/// </summary>
	public IEnumerator getAllPresentData()
	{
		RequestClass rcObj = RequestClass.getRequestClass();
		if (!rcObj)
		{
			throw new Exception("通信処理モジュールが正常に動作していません。");
		}
		
		string urlGetPath = "tigers/if.php?action=getUserPresent";
		string paramGetJson = "{\"user_id\":\"" + localData.userId + "\", \"max_present_count\":\"" + MAX_PRESENT_COUNT + "\"}";
		rcObj.clearResult();
		yield return StartCoroutine(rcObj.serverRequest(urlGetPath, paramGetJson, string.Empty, string.Empty, true, false));
		string getJson = rcObj.getResult();

		if( "false" != getJson){
			
			// 受信したJSONからローカル変数へセット
			JsonData getData = JsonMapper.ToObject(getJson);
			for(int cnt = 0; cnt < getData.Count; cnt++)
			{
				Present presentData = new Present();
				presentData.setDBData(getData[cnt], false);
				addPresent(presentData);
			}
		}
	}

	public bool addUserItem(UserItem addUserItem)
	{
		if(addUserItem == null)
		{
			return false;
		}

		if(null == userItems)
		{
			userItems = new Dictionary<int,UserItem>();
		}
		
		userItems[addUserItem.itemId] = addUserItem;
		
		return true;
	}
	
	/// <summary>
	/// Returns 0 for an item the user does not hold. userItems must exist, which getUserItemAllData
	/// guarantees once it has run.
	/// </summary>
	public int getUserItemCount(int itemId)
	{
		if(!userItems.ContainsKey(itemId))
		{
			return 0;
		}
		return userItems[itemId].amount;
	}
	
	/// <summary>
	/// Items not already held are ignored rather than added.
	/// </summary>
	public void setUserItemCount(int itemId, int newAmount)
	{
		if(userItems.ContainsKey(itemId))
		{
			userItems[itemId].amount = newAmount;
		}
	}
	
	public IEnumerator getUserItem(int[] sortItemIds = null, int effectType = 0)
	{
		yield return StartCoroutine(getUserItemAllData(sortItemIds, effectType));
	}
	
	/// <summary>
	/// sortItemIds {3, 5} with effectType 2 for user 42 sends {"user_id":"42", "effect_type":"2",
	/// "sort_item_ids":"3,5"}. An effectType of 0 or below omits the effect field.
	/// </summary>
	public IEnumerator getUserItemAllData(int[] sortItemIds = null, int effectType = 0)
	{
		RequestClass rcObj = RequestClass.getRequestClass();
		if (!rcObj)
		{
			throw new Exception("通信処理モジュールが正常に動作していません。");
		}
		
		string idList = string.Empty;
		if(sortItemIds != null)
		{
			foreach(int itmId in sortItemIds)
			{
				if(0 < idList.Length)
				{
					idList += ",";
				}
				idList += itmId.ToString();
			}
		}
		
		string paramEffectType = string.Empty;
		if(0 < effectType)
		{
			paramEffectType = ", \"effect_type\":\"" + effectType + "\"";
		}
		
		string urlGetPath = "tigers/if.php?action=getUserItem";
		string paramGetJson = "{\"user_id\":\"" + localData.userId + "\"" + paramEffectType + ", \"sort_item_ids\":\"" + idList + "\"}";
		rcObj.clearResult();
		yield return StartCoroutine(rcObj.serverRequest(urlGetPath, paramGetJson, string.Empty, string.Empty, true, false));
		string getJson = rcObj.getResult();

		JsonData getData = JsonMapper.ToObject(getJson);
		for(int cnt = 0; cnt < getData.Count; cnt++)
		{
			UserItem userItemData = new UserItem();
			userItemData.setDBData(getData[cnt], false);
			addUserItem(userItemData);
		}

		// Ensures the dictionary exists even when the reply holds no items, so getUserItemCount
		// can use it.
		if(null == userItems)
		{
			userItems = new Dictionary<int,UserItem>();
		}
	}
	
	/// <summary>
	/// 一括でマスターデータを取得する（ランク区分管理のみ）
	/// </summary>
	/// <returns>The master point area.</returns>
	public IEnumerator getMasterData()
	{
		// Throws when the reply is "false" or when any of the three tables is empty, so after a
		// successful run every table has at least one row.
		RequestClass rcObj = RequestClass.getRequestClass();
		if (!rcObj)
		{
			throw new Exception("通信処理モジュールが正常に動作していません。");
		}
		
		string urlGetPath = "tigers/if.php?action=getMasterData";
		string paramGetJson = "{\"user_id\":\"" + localData.userId + "\"}";
		rcObj.clearResult();
		yield return StartCoroutine(rcObj.serverRequest(urlGetPath, paramGetJson, string.Empty, string.Empty, true, false));
		string getJson = rcObj.getResult();
		
		// マスターが取得できなかった場合は、「false」が返ってくる
		if( "false" == getJson){
			throw new Exception("マスタ情報類が取得できませんでした。");
		}

		//　マスタ情報をセット
		JsonData getData = JsonMapper.ToObject(getJson);
		if( getData["ability_ups"].Count == 0 ){
			throw new Exception("能力値マスタ情報類が取得できませんでした。");
		}
		this.abilityThreshold = new Ability[getData["ability_ups"].Count];
		for(int cnt = 0; cnt < getData["ability_ups"].Count; cnt++)
		{
			this.abilityThreshold[cnt].abilityMin	= (int) getData["ability_ups"][cnt]["ability_min"];
			this.abilityThreshold[cnt].abilityMax	= (int) getData["ability_ups"][cnt]["ability_max"];
			this.abilityThreshold[cnt].displayRank	= (string) getData["ability_ups"][cnt]["display_rank"];
			this.abilityThreshold[cnt].needExp		= (int) getData["ability_ups"][cnt]["need_exp"];
		}

		if( getData["player_conditions"].Count == 0 ){
			throw new Exception("調子マスタ情報類が取得できませんでした。");
		}
		this.playerConditions = new Condition[getData["player_conditions"].Count];
		for(int cnt = 0; cnt < getData["player_conditions"].Count; cnt++)
		{
			this.playerConditions[cnt].conditionMin	= (int) getData["player_conditions"][cnt]["condition_min"];
			this.playerConditions[cnt].conditionMax	= (int) getData["player_conditions"][cnt]["condition_max"];
			this.playerConditions[cnt].displayRank	= (string) getData["player_conditions"][cnt]["display_rank"];
			this.playerConditions[cnt].effectValue	= (int) getData["player_conditions"][cnt]["effect_value"];
		}
		
		if( getData["stolen_base"].Count == 0 ){
			throw new Exception("盗塁率マスタ情報類が取得できませんでした。");
		}
		this.stolenBase = new StolenBase();
		for(int cnt = 0; cnt < getData["stolen_base"].Count; cnt++)
		{
			// Each row is passed in turn to the same StolenBase object.
			this.stolenBase.setDBData(getData["stolen_base"][cnt]);
		}
	}
	
	/// <summary>
	/// 能力の値からランク区分の文字列を返す
	/// </summary>
	/// <returns>The ability rank.</returns>
	/// <param name="ability">Ability.</param>
	public string getAbilityRank(int ability)
	{
		// Returns the rank of the first row whose max is at or above the value. With maxes 20 and
		// 40, an ability of 25 gets the second row's rank, and a value above every max gets an
		// empty string.
		string displayRank = string.Empty;
		for(int cntThre = 0; cntThre < this.abilityThreshold.Length; cntThre++)
		{
			if(ability <= this.abilityThreshold[cntThre].abilityMax)
			{
				displayRank = this.abilityThreshold[cntThre].displayRank;

				break;
			}
		}
		
		return displayRank;
	}

	public int getAbilityUpExp(int currAbility, int lastAbility)
	{
		// Sums needExp for each point from currAbility + 1 to lastAbility, charged at the first
		// row that covers it. With rows (max 20, exp 10) and (max 40, exp 15), going from 18 to 22
		// gives 10 + 10 + 15 + 15 = 50. Points above the last row's max are not charged.
		int pt = 0;
		int chkAbility = currAbility + 1;
		
		for(int cntThre = 0; cntThre < this.abilityThreshold.Length; cntThre++)
		{
			while(chkAbility <= lastAbility)
			{
				if(this.abilityThreshold[cntThre].abilityMax < chkAbility)
				{
					break;
				}
				pt += this.abilityThreshold[cntThre].needExp;
				chkAbility++;
			}
		}
		
		return pt;
	}

	/// <summary>
	/// 調子の値からティア区分を返す
	/// </summary>
	/// <returns>The condition tone.</returns>
	/// <param name="cond">Condition.</param>
	public int getConditionTone(int cond)
	{
		// The tier is 1-based: a value inside the second row's range gives 2, and a value outside
		// every range gives 0.
		int	tone = 0;

		for(int cntThre = 0; cntThre < this.playerConditions.Length; cntThre++)
		{
			if(this.playerConditions[cntThre].conditionMin <= cond && cond <= this.playerConditions[cntThre].conditionMax)
			{
				tone = cntThre + 1;
				break;
			}
		}
		
		return tone;
	}
	
	public int getFullConditionMin()
	{
		// Min of the last condition row, which getMasterData guarantees exists.
		return this.playerConditions[(this.playerConditions.Length - 1)].conditionMin;
	}
	
	public string addImageFilePostfix(string imgFile)
	{
		// Needs at least one dot: "abc.jpg" splits into "abc" and "jpg" and becomes "abc_s.jpg". A
		// name without a dot throws when the second part is read.
		string[] imgSplit = imgFile.Split('.');
		string[] arrRetImg = {
			imgSplit[0],
			GameInfo.IMG_SMALL_POSTFIX,
			imgSplit[1]
		};
		return arrRetImg[0] + arrRetImg[1] + arrRetImg[2];
	}
	
}
