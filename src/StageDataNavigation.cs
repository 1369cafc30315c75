/*
 * Drives the stage-select screen. On Start it reads the shared GameInfo, loads the quest and stage
 * masters from the server if needed, and spawns one button per unlocked stage. It also opens or
 * closes the stage detail panel. While a stage is selected, Update turns horizontal touch or mouse
 * swipes into animated scrolling between team order panels; SetStageDetailData, changeViewOrder
 * and memberSwitch share the currOrder, currOffset and distBetweenOrder fields for this. The start
 * button only sets startStandBy. Update then shows the stamina purchase panel when life is zero or
 * less, or loads the Loading scene additively and runs startGame once. startGame saves the chosen
 * order, calls the strategy board API if the board was chosen, downloads two images, switches to
 * the Batting scene and spends a life.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using System;

// ステージ情報制御クラス

public class StageDataNavigation : MonoBehaviour {

	// 表示ステージ数
	[SerializeField] private int displayStageCount = 0;

	/// <summary>
	/// 1-based index of the team order currently shown. Start loads it from
	/// localData.mainOrderNumber, and each accepted swipe moves it by one.
	/// </summary>
	private int currOrder = 1;

	/// <summary>
	/// Fraction used by changeViewOrder: each frame moves 2 × 0.05 = 0.1 of the order spacing, so
	/// one order change takes about ten frames.
	/// </summary>
	private float changeViewRate = 0.05f;

	// ステージ用ボタンプレファブ名
	public string stageButtonPrefabName = "StageButton_new";
	
	// 表示クエストID
	[SerializeField] private int viewQuestId;

	// ステージボタンコンテンツ用スクロールビューのレクトトランスフォーム
	public GameObject stageContents;

	// ゲーム情報
	[NonSerialized]
	public GameInfo giObj;
	
	// ステージ選択用キャンバス
	public Canvas canvas;

	// 作戦ボード
	private const int DOM_RIGHT = 0;
	/// <summary>
	/// Values compared with the pitcher's dominantArm and dominantBat in getDominantSide.
	/// </summary>
	private const int DOM_LEFT = 1;
	private const int DOM_BOTH = 2;

	public GameObject stageDetailPanelPrefab;
	private GameObject strategyboardPanel;
	private Text txtStrategyboardCnt;

	/// <summary>
	/// Wrapped around the board count for display, e.g. a count of 3 shows as "×3個".
	/// </summary>
	private const string PRE_STRATEGY_BOARD = "×";
	private const string POST_STRATEGY_BOARD = "個";

	/// <summary>
	/// Filled from the server in CheckStrategyboardPossession and decreased locally when the player
	/// confirms use.
	/// </summary>
	private int strategyboardCount = 0;

	/// <summary>
	/// Set by the confirm callback; startGame calls the strategy board API only when this is true,
	/// and OnUseStrategyBtn refuses a second use.
	/// </summary>
	private bool useStrategyBoardFlg = false;

	// ステージボタンから登録されるステージID
	[SerializeField] private int selectedStageId = 0;

	/// <summary>
	/// Total horizontal shift applied to the order panels. At rest it equals (1 - currOrder) ×
	/// distBetweenOrder, e.g. order 3 with spacing 500 gives -1000.
	/// </summary>
	private float currOffset = 0;
	/// <summary>
	/// Measured once from the positions of PanelOrder1 and PanelOrder2; zero means it has not been
	/// measured yet.
	/// </summary>
	private float distBetweenOrder = 0;
	/// <summary>
	/// x position of PanelOrder1 when first measured; SetStageDetailData aligns the current order
	/// to it.
	/// </summary>
	private float initialOffset = 0;

	/// <summary>
	/// Raised by every animated order change; a running animation loop stops once its captured id
	/// no longer matches.
	/// </summary>
	private int flickId = 0;

	/// <summary>
	/// Enables swipe handling in Update. SetStageId and OnPreviousBtn toggle it.
	/// </summary>
	private bool stageSelectedFlg = false;

	/// <summary>
	/// A zero flickStart means no swipe began inside the mask panel, so judgeFlick ignores the
	/// release.
	/// </summary>
	private Vector2 flickStart = Vector2.zero;
	private Vector2 flickEnd = Vector2.zero;

	/// <summary>
	/// Recomputed on every release as a quarter of the screen width.
	/// </summary>
	private int distFlickMin = 0;

	// メンバーのオーダーロックオンオフ
	[SerializeField] private Sprite switchOn;
	[SerializeField] private Sprite switchOff;

	// 球種メータ
	public Texture breakingBallMeter1;
	public Texture breakingBallMeter2;

	/// <summary>
	/// Counts LoadStages retries while the quest has no stage list; after MAX_RELOAD retries the
	/// Quest scene is loaded.
	/// </summary>
	private int reload = 0;
	private const int MAX_RELOAD = 5;

	/// <summary>
	/// startStandBy is set by the start button and polled in Update; beginStartGame makes startGame
	/// run only once.
	/// </summary>
	private bool startStandBy=false;
	private bool beginStartGame=false;

	private static Dictionary<string, int> pk;
	private static Dictionary<string, int> pm;

//----------
	void Awake(){
	}


	// Use this for initialization
	void Start () {
		// Without GameInfo, the screen goes back to the Logo scene and stops here.
		giObj = GameInfo.getGameInfo();
		if(null == giObj) {
			Application.LoadLevel("Logo");
			return;
		}

		// The quest chosen on the previous screen decides which stages are listed.
		viewQuestId = (giObj != null ) ? giObj.quest.selectQuestId : 0;
		currOrder = (giObj != null ) ? giObj.localData.mainOrderNumber : 1;

		// 作戦ボード
		strategyboardPanel = stageDetailPanelPrefab.transform.FindChild ("StrategyboardPanel").gameObject;
		// The board count label is looked up under the detail panel prefab; if the panel is
		// missing, the label stays null.
		txtStrategyboardCnt = (strategyboardPanel != null) ? strategyboardPanel.transform.FindChild("TextStrategyboardCount").GetComponent<Text>() : null;

		// With no quest selected, the Logo scene is loaded when local data is missing, otherwise
		// the Quest scene. The rest of Start still runs this frame.
		if (viewQuestId <= 0) {
			if ((giObj == null || giObj.localData == null) == true) {
				Application.LoadLevel("Logo");
			}
			else {
				Application.LoadLevel ("Quest");
			}
		}
		// On return from team editing with a stage chosen, that stage's detail panel is reopened
		// directly. Clearing the flag makes the next visit start at the stage list.
		if(giObj != null && giObj.TeamEditForStageFlg && giObj.quest.selectStageId > 0) {
			int stageId = giObj.quest.selectStageId;
			stageSelectedFlg = true;
			selectedStageId = stageId;
			OpenStagePanel (stageId);
			giObj.TeamEditForStageFlg = false;
		} else {
			CloseStagePanel ();
		}
		ClosePitcherDetailPanel(); // ピッチャー詳細を閉じます。

		ClosePurchasePanel(); // 購入パネルを閉じます。
		// Clears the server-confirmed board marker on each visit; only a successful
		// useStrategyBoard sets it again.
		giObj.useStrategyBoard = false;

		// Both coroutines run side by side; the board count and the stage buttons load
		// independently.
		StartCoroutine(CheckStrategyboardPossession());
		reload = 0;
		StartCoroutine (LoadStages());
	}
	
	// Update is called once per frame
	void Update () {
		// ゲーム情報が無い場合は処理終了
		if(null == giObj) {
			return;
		}

		// ステージを選択します。
		if(stageSelectedFlg == true) {
			// Touch and mouse are both read so swipes work on devices and in the editor. A press
			// records the start and a release judges it.
			if(0 < Input.touchCount) {
				if(Input.GetTouch(0).phase == TouchPhase.Began){
					beginFlick(Input.GetTouch(0).position);
				}else if(Input.GetTouch(0).phase == TouchPhase.Ended){
					judgeFlick(Input.GetTouch(0).position);
				}
			}
			if(Input.GetMouseButtonDown(0)) {
				beginFlick(Input.mousePosition);
			}else if(Input.GetMouseButtonUp(0)){
				judgeFlick(Input.mousePosition);
			}
		}

		if(startStandBy == true){
			// With no life left, the purchase panel opens and standby is cancelled so the panel is
			// not reopened every frame.
			if(giObj.currLife <= 0){
				OpenPurchasePanel (); // 購入パネルを開きます。
				startStandBy=false;
			}else{
				// The first standby frame loads the Loading scene additively. A later frame finds
				// LoadingCanvas and starts startGame, whose first step sets beginStartGame so it
				// starts only once.
				if(!(GameObject.Find("LoadingCanvas"))) {
					Application.LoadLevelAdditive("Loading");
				}
				if(beginStartGame==false){		
					if(GameObject.Find ("LoadingCanvas")){
						StartCoroutine(startGame());
					}
				}
			}
		}
	}

	private void beginFlick(Vector2 beginPos) {
		// A press counts only if its y, converted into MaskPanel's local space, lies within the
		// mask's vertical range. Presses above or below the party area are ignored; x is not
		// checked.
		GameObject mskPanel = GameObject.Find ("MaskPanel").gameObject;
		RectTransform mskRecTrans = mskPanel.GetComponent<RectTransform> ();
		Vector3 sPos = new Vector3 (beginPos.x, beginPos.y);
		Vector3 posLocal = mskRecTrans.worldToLocalMatrix.MultiplyPoint (sPos);
		if ((mskRecTrans.rect.yMin <= posLocal.y) && (posLocal.y <= mskRecTrans.rect.yMax)) {
			flickStart = beginPos;
			flickEnd = flickStart;
		}
	}

	private void judgeFlick(Vector2 endPos) {
		// A release without a recorded start is ignored. A real press exactly at (0,0) is treated
		// the same way.
		if(flickStart.Equals(Vector2.zero)) {
			return;
		}
		// Example: on a 1080-pixel-wide screen the swipe must move at least 270 pixels. A
		// rightward swipe (positive orient) goes to the previous order and a leftward one to the
		// next.
		distFlickMin = Screen.width / 4;
		flickEnd = endPos;
		int orient = (int)(flickEnd.x - flickStart.x);
		if(distFlickMin <= Mathf.Abs(orient)) {
			StartCoroutine(changeViewOrder(orient));
		}
		flickStart = Vector2.zero;
		flickEnd = Vector2.zero;
	}
	
	public IEnumerator LoadStages() {
		// Makes sure the quest and stage masters are loaded before the buttons are built.
		yield return StartCoroutine(getAllStagesData());
		if(giObj.quest.questStages.ContainsKey (viewQuestId) && giObj.quest.questStages[viewQuestId].Length > 0) {
			int inning = 1;
			for(int i=0; i<giObj.quest.questStages[viewQuestId].Length; i++) {
				int stageId = giObj.quest.questStages[viewQuestId][i];
				StageMaster stg = giObj.quest.stageMaster[stageId];
				// A stage is hidden until its prerequisite stage is cleared. Cleared stages get
				// the "on" prefab; unlocked but uncleared stages get the "off" prefab.
				if(giObj.localData.clearedStage < stg.preStageId) {
					continue;
				}

				string btnPatten = (stg.stageId <= giObj.localData.clearedStage) ? "Button_on" : "Button_off";
				// inning counts only the buttons actually spawned, so prefabs are numbered by
				// display position, e.g. the first shown stage uses Stage1Button_on or
				// Stage1Button_off.
				GameObject prefab = (GameObject)Resources.Load("Prefabs/Stages/Stage" + inning.ToString() + btnPatten);
				Transform conT = stageContents.transform;
				GameObject clone =(GameObject) Instantiate(prefab, conT.position,conT.rotation);
				clone.transform.GetComponent<StageButton>().btnStageId = stg.stageId;
				// Passing false keeps the prefab's local layout values under the content object
				// instead of its world position.
				clone.transform.SetParent(conT, false);
				clone.gameObject.GetComponentInChildren<Text> ().fontSize = 100; // WebのDB改修時に調整する
				inning ++;
			}
		}
		else {
			// If the stage list is missing or empty, LoadStages restarts as a new coroutine, which
			// fetches masters again. After MAX_RELOAD retries it falls back to the Quest scene.
			if(reload < MAX_RELOAD) {
				reload++;
				StartCoroutine(LoadStages());
			}
			else {
				Application.LoadLevel ("Quest");
			}
		}
	}
	// コルーチン定義
	// ステージ情報一覧を取得します
	// イベント内容管理用クラスを生成
	public IEnumerator getAllStagesData() {
		Debug.Log ("getAllStagesData");
		// サーバ通信クラスが生成されているか？
		RequestClass rcObj = RequestClass.getRequestClass();
		// This is thrown inside the coroutine, so it surfaces when the iterator first runs.
		if(null == rcObj) {
			throw new System.Exception("通信処理モジュールが正常に動作していません。");
		}

		// The quest list is fetched only if this quest is not in questMaster.
		if(!giObj.quest.questMaster.ContainsKey(viewQuestId)) {
			yield return StartCoroutine(giObj.quest.getQuest());
		}

		// Stages are fetched when stageMaster has no entry keyed by the cleared stage id.
		if(!giObj.quest.stageMaster.ContainsKey(giObj.localData.clearedStage)) {
			yield return StartCoroutine(giObj.quest.getStage(viewQuestId));
		}
	}

	public void SetStageId(int stageId) {
		selectedStageId = stageId;

		// Toggles rather than sets, so a second call turns selection off again.
		stageSelectedFlg = (stageSelectedFlg == false) ? true : false;
	}

	/// <summary>
	/// ステージIDをもとにステージ詳細パネルを開きます。
	/// </summary>
	/// <param name="stageId">ステージID（0以下の場合はパネルを開かない）。</param>
	public void OpenStagePanel(int stageId) {

		// The button sound plays only when the sound-effect volume setting equals 1.
		if(AudioManager.volumeSE == 1){
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("button_kettei2", 0f);
		}
		Debug.Log ("現在選択中のオーダー:" + currOrder);

		// A stageId of zero or less only plays the sound and leaves the panels unchanged.
		if (stageId > 0) {
			giObj.quest.selectStage(stageId);

			// ステージ詳細を書き換える
			foreach (Transform child in canvas.transform)
			{
				if (child.gameObject.name == "stageDetailPanel")
				{
					// Team order images load asynchronously through getMyTeamOrder, while the
					// stage texts are filled at once. Then the detail panel is shown and the stage
					// list hidden.
					GameObject ptyPanel = child.FindChild("PartySelectPanel/MaskPanel").gameObject;
					GameObject stgPanel = child.parent.FindChild ("stageSelectPanel").gameObject;
					StartCoroutine (getMyTeamOrder(ptyPanel));

					Transform panel = child.gameObject.transform;
					StageMaster stg = giObj.quest.stageMaster[stageId];
					SetStageDetailData(stg, panel);
					child.gameObject.SetActive(true);
					stgPanel.SetActive(false);
				}
			}
			// Highlights the order switch for currOrder once the panel is open.
			memberSwitch (currOrder);
		}
	}

	private void SetStageDetailData(StageMaster stg, Transform panel)
	{
		// ステージ名
		panel.FindChild("Name").GetComponent<Text>().text = "クエスト" + GameInfo.getGameInfo().quest.selectQuestId.ToString() + " : " + stg.stageName;
		// ステージ説明
		panel.FindChild("Detail").GetComponent<Text>().text = stg.stageDetail;
		// ピッチャー名
		panel.FindChild("PitcherName").GetComponent<Text>().text = (stg.npcPitcher.playerName != string.Empty) ? stg.npcPitcher.playerName : string.Empty;
		// ボーナスミッション名
		panel.FindChild("BonusMission").GetComponent<Text>().text = stg.getMainMissionName();
		panel.FindChild("BonusMissionText").GetComponent<Text>().text = stg.getBonusMissionName();

		// Dims member slots beyond the stage's player count in every order; e.g. a playerNumber of
		// 3 with 4 slots greys slot 4.
		int playerNum = stg.playerNumber;
		int maxPlayerNum = GameInfo.MAX_ORDER_MEMBER;
		Transform pnlMember = panel.FindChild("PartySelectPanel/MaskPanel").transform;
		//1チーム人数が4人より少ない場合に、不足している分のパネルグレー化処理
		if ( playerNum < maxPlayerNum ) {
			for(int j = 1 ; j <= giObj.localData.orderMax ; ++j) {
				for(int i = 1 ; i <= maxPlayerNum ; ++i) {
					pnlMember.FindChild("PanelOrder"+j+"/PanelPlayer"+i+"/Player"+i).GetComponent<RawImage>().color = i <= playerNum ? giObj.btnOnColor : giObj.btnGrayColor;
				}
			}
		//1チーム人数が4人の場合のメンバーボタン処理
		} else {
			for(int j = 1 ; j <= giObj.localData.orderMax ; ++j) {
				for(int i = 1 ; i <= maxPlayerNum ; ++i) {
					pnlMember.FindChild("PanelOrder"+j+"/PanelPlayer"+i+"/Player"+i).GetComponent<RawImage>().color = giObj.btnOnColor;
				}
			}
		}

		//---------------オーダータブ関係
		string orderMaskSearch = (giObj.localData.orderMax+1).ToString();
		foreach(Transform orderpnl in pnlMember){
			if(orderpnl.gameObject.name == "PanelOrder"+orderMaskSearch){
				orderpnl.gameObject.GetComponent<Mask>().enabled = true;
			}
		}

		// Spacing and start position are measured only on the first call, and currOffset is
		// initialised to match currOrder.
		if(distBetweenOrder == 0) {
			RectTransform recTfsOrder1 = pnlMember.FindChild("PanelOrder1").GetComponent<RectTransform>();
			RectTransform recTfsOrder2 = pnlMember.FindChild("PanelOrder2").GetComponent<RectTransform>();
			initialOffset = recTfsOrder1.position.x;
			distBetweenOrder = recTfsOrder2.position.x - recTfsOrder1.position.x;
			currOffset = (1-currOrder)*distBetweenOrder;
		}
		// Each order panel is placed so the current one sits at initialOffset. Example: spacing
		// 500, initialOffset 100, currOrder 2 puts order 1 at -400, order 2 at 100 and order 3 at
		// 600.
		for(int i = 1 ; i <= giObj.localData.orderMax ; i++) {
			float xOfOrder = initialOffset + (i-currOrder)*distBetweenOrder;
			RectTransform recTfsOrder = pnlMember.FindChild("PanelOrder"+i).GetComponent<RectTransform>();
			recTfsOrder.position = new Vector3(xOfOrder, recTfsOrder.position.y, recTfsOrder.position.z);
		}
		
	}
	
	/// <summary>
	/// ステージ選択パネルを閉じ、クエスト個別ページへ戻す場合に呼び出す。
	/// </summary>
	public void CloseStagePanel()
	{
		canvas.transform.FindChild ("stageDetailPanel").gameObject.SetActive (false);
		canvas.transform.FindChild ("stageSelectPanel").gameObject.SetActive (true);
	}

	// ユーザの作戦ボード所持数取得・設定
	public IEnumerator CheckStrategyboardPossession() {
		if(strategyboardPanel != null && strategyboardPanel != null)
		{
			// User item data is reloaded from the server before the board count is read.
			yield return StartCoroutine (giObj.getUserItemAllData (null, UserItem.ITEM_EFFECT_TYPE_GAME_EXP_UP));
			strategyboardCount = giObj.getUserItemCount (UserItem.ITEM_STRATEGY_BOARD);
			txtStrategyboardCnt.text = PRE_STRATEGY_BOARD + strategyboardCount + POST_STRATEGY_BOARD;
		}
	}

	/// <summary>
	/// 「＜」ボタンの挙動
	/// ステージ未選択状態時はクエスト個別ページを表示し、ステージ選択状態へ戻る。
	/// ステージ選択状態時はステージ未選択状態へ戻る。
	/// </summary>
	public void OnPreviousBtn() {

		// With no stage selected, the back button leaves for the Quest scene. With one selected,
		// the id is cleared and the flag flips back to false. Both cases reset the quest's
		// selection and show the stage list.
		if(stageSelectedFlg == false) {
			Application.LoadLevel ("Quest");
		}
		else if(stageSelectedFlg == true && selectedStageId != 0) {
			selectedStageId = 0;

			stageSelectedFlg = (stageSelectedFlg == false) ? true : false;
		}

		giObj.quest.selectStageId = 0;
		CloseStagePanel();
	}

	// ピッチャー詳細を表示します。
	public void OpenPitcherDetailPanel() {

		if(AudioManager.volumeSE == 1){
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("button_kettei2", 0f);
		}
		// 選択した対戦ピッチャーを取得します。
		NpcPitcher pitcher = giObj.quest.stageMaster[giObj.quest.selectStageId].npcPitcher;

		GameObject pitcherPanel;

		// ステージ詳細を書き換える
		foreach (Transform child in canvas.transform)
		{
			if (child.gameObject.name == "PitcherDetailPanel")
			{
				pitcherPanel = child.gameObject;
				Text nameText = pitcherPanel.transform.FindChild ("Name").GetComponent<Text>();
				nameText.text = pitcher.playerName;

				Text dominantText = pitcherPanel.transform.FindChild ("DominantPanel/Text").GetComponent<Text>();
				dominantText.text = getDominantSide(pitcher.dominantArm)+"投げ\u3000" + 
					getDominantSide(pitcher.dominantBat)+"打ち";

				RawImage pitcherImg = pitcherPanel.transform.FindChild ("Image").GetComponent<RawImage>();
				// The image is cleared and dimmed with the off colour until getPlayerImg finishes
				// downloading.
				pitcherImg.texture = null;
				pitcherImg.color = giObj.btnOffColor;
				StartCoroutine (getPlayerImg(pitcher.playerId, pitcherImg));

				foreach (Transform panel in child.gameObject.transform)
				{
					if (panel.gameObject.name == "ControllPanel")
					{
						Transform child2 = panel.gameObject.transform;
						Text control = child2.FindChild ("Control").GetComponent<Text>();
						control.text = pitcher.control.ToString ();
					}
					if (panel.gameObject.name == "PowerPanel")
					{
						Transform child2 = panel.gameObject.transform;
						Text power = child2.FindChild ("Power").GetComponent<Text>();
						power.text = pitcher.power.ToString ();
					}
					if (panel.gameObject.name == "SpeedPanel")
					{
						Transform child2 = panel.gameObject.transform;
						Text speed = child2.FindChild ("Speed").GetComponent<Text>();
						speed.text = pitcher.speed.ToString () + "km/h";
					}
					if (panel.gameObject.name == "BreakingBallPanel")
					{
						Transform child2 = panel.gameObject.transform;
						foreach(Transform panel2 in child2){
							// The first switch fills the course name labels. The second picks the
							// meter value for course panels; for any other child, meterVal stays
							// 0.
							switch(panel2.gameObject.name){
								case "indexcourse_r":
									panel2.gameObject.GetComponent<Text>().text = pitcher.courseRName;
								break;
								case "indexcourse_l":
									panel2.gameObject.GetComponent<Text>().text = pitcher.courseLName;
								break;
								case "indexcourse_r_d":
									panel2.gameObject.GetComponent<Text>().text = pitcher.courseRDName;
								break;
								case "indexcourse_l_d":
									panel2.gameObject.GetComponent<Text>().text = pitcher.courseLDName;
								break;
								case "indexcourse_d":
									panel2.gameObject.GetComponent<Text>().text = pitcher.courseDName;
								break;
							}
							Transform child3 = panel2.GetComponent<Transform>();
							int i=1;
							int meterVal=0;
							switch(panel2.gameObject.name){
								case "course_r":
									meterVal = pitcher.courseR;
									break;
								case "course_l":
									meterVal = pitcher.courseL;
									break;
								case "course_r_d":
									meterVal = pitcher.courseRD;
									break;
								case "course_l_d":
									meterVal = pitcher.courseLD;
									break;
								case "course_d":
									meterVal = pitcher.courseD;
									break;
								default:
									break;
							}
							// Within a child, the first meterVal images get the filled meter and
							// the rest the empty one; e.g. a value of 3 with 5 images gives 3
							// filled. Children with meterVal 0 are all set to empty.
							foreach(Transform panel3 in child3){
								RawImage course1 = panel3.gameObject.GetComponent<RawImage>();
								if(meterVal>=i){
									course1.texture = breakingBallMeter2;
								}else{
									course1.texture = breakingBallMeter1;
								}
								i++;
							}
						}
					}
				}
				child.gameObject.SetActive(true);
			}
		}
	}
	/// <summary>
	/// playerId only chooses the branch. A positive id loads the selected stage's pitcher image;
	/// otherwise none.jpg is loaded. Either texture is built at 487×711.
	/// </summary>
	IEnumerator getPlayerImg(int playerId, RawImage Img) {
		RequestClass rcObj = RequestClass.getRequestClass();
		//選手画像の取得。IDが無効な場合は画像なし用の画像を取得
		if(playerId > 0 && null != giObj.quest){
			NpcPitcher npc = giObj.quest.stageMaster[giObj.quest.selectStageId].npcPitcher;
			string jpgFile = "/img/player/" + giObj.addImageFilePostfix(npc.playerImg);
			string urlPath = "tigers/if.php?action=getImg";
			string paramJson = "{\"img\":\"" + jpgFile + "\"}";

			yield return StartCoroutine(rcObj.getImageBinary(jpgFile, urlPath, paramJson));
			Img.texture = rcObj.getTexture2D (487, 711);
			Img.color = giObj.btnOnColor;
		}else{
			string jpgFile = "/img/player/none.jpg";
			string urlPath = "tigers/if.php?action=getImg";
			string paramJson = "{\"img\":\"" + jpgFile + "\"}";
			yield return StartCoroutine(rcObj.getImageBinary(jpgFile, urlPath, paramJson));
			Img.texture = rcObj.getTexture2D (487, 711);
			Img.color = giObj.btnOnColor;
		}
	}
	/// <summary>
	/// Waits for the order members to refresh. Then it fills each slot of each order in turn, and
	/// every image download is awaited before the next slot.
	/// </summary>
	IEnumerator getMyTeamOrder(GameObject ptyPanel) {
		yield return StartCoroutine(giObj.getAllOrderMember());
	    RequestClass rcObj = RequestClass.getRequestClass();

		int orderNum = 1;

		while(orderNum <= giObj.localData.orderMax) {
			GameObject goOrder = ptyPanel.transform.FindChild("PanelOrder" + orderNum).gameObject;
			TeamOrder to = giObj.localData.getTeamOrder(orderNum);
			for(int pidx=0 ; pidx<GameInfo.MAX_ORDER_MEMBER  ; pidx++)
			{
				int plPos = pidx+1;
				GameObject panelPlayer = goOrder.transform.FindChild("PanelPlayer" + plPos).gameObject;
				RawImage plImg = panelPlayer.transform.FindChild("Player" + plPos).GetComponent<RawImage>();
				Text txName = panelPlayer.transform.FindChild("PlayerName" + plPos).GetComponent<Text>();
				Image condImg = panelPlayer.transform.FindChild("ImgCondition").GetComponent<Image>();

				//選手情報が設定されている場合
				if(0 < to.playerIds[pidx] ) {
					Player pl = giObj.members[to.playerIds[pidx]];
					string jpgFile = "/img/player/" + giObj.addImageFilePostfix(pl.playerImg);
					string urlPath = "tigers/if.php?action=getImg";
					string paramJson = "{\"img\":\"" + jpgFile + "\"}";

					yield return StartCoroutine(rcObj.getImageBinary(jpgFile, urlPath, paramJson));
					plImg.texture = rcObj.getTexture2D(101, 148);
					txName.text = pl.registeredName;
					
					// コンディションを設定
					int con = pl.cond;
					int iCond = 0;
					// The first condition range that contains cond picks the icon numbered
					// index+1, e.g. a match at index 0 loads condition1. With no match, the sprite
					// is left unchanged.
					while(iCond < giObj.playerConditions.Length) {
						if(giObj.playerConditions[iCond].conditionMin <= con && con <= giObj.playerConditions[iCond].conditionMax) {
							condImg.sprite = Resources.Load<Sprite>("img/Team/condition" + (iCond+1));
							break;
						}
						++iCond;
					}
				} else {
					// An empty slot shows the placeholder image and "登録なし"; its condition icon is
					// not touched.
					string jpgFile = "/img/player/none.jpg";
					string urlPath = "tigers/if.php?action=getImg";
					string paramJson = "{\"img\":\"" + jpgFile + "\"}";
					yield return StartCoroutine(rcObj.getImageBinary(jpgFile, urlPath, paramJson));
					plImg.texture = rcObj.getTexture2D(101, 148);
					txName.text ="登録なし";
				}
			}
			orderNum++;
		}
	}
	private IEnumerator changeViewOrder(int orient) {

		// A rightward swipe at the first order and a leftward swipe at the last order do nothing.
		if(0 < orient && currOrder == 1) {
			yield break;
		}
		if(orient < 0 && currOrder == giObj.localData.orderMax) {
			yield break;
		}
		if(orient == 0) {
			yield break;
		}

		// Mid-animation the offset is not a multiple of the spacing. srcOrder is then the higher
		// order of the pair, e.g. spacing 500 and offset -200 give 2. Reversing direction mid-move
		// is refused; continuing in the same direction is allowed.
		if(currOffset % distBetweenOrder != 0) {
			int srcOrder = Mathf.Abs(Mathf.FloorToInt(currOffset / distBetweenOrder) ) + 1;
			if(currOrder == srcOrder && 0 < orient) {
				yield break;
			}
			else if(currOrder != srcOrder && orient < 0) {
				yield break;
			}
		}
		
		// The new id makes any running loop stop on its next frame, so this animation continues
		// from the current offset.
		int currFlickId = ++flickId;
		int signOrder = (0 < orient) ? -1 : 1;
		int signOffset = (0 < orient) ? 1 : -1;
		// Both branches add signOrder: a rightward swipe lowers currOrder by one and a leftward
		// swipe raises it.
		currOrder = (0 < orient) ? (currOrder += signOrder) : (currOrder += signOrder);
		float nextOffset = (1-currOrder)*distBetweenOrder;

		// The step is 0.1 of the spacing. The last step is clamped so currOffset lands exactly on
		// nextOffset.
		float deltaOffset = distBetweenOrder * 2f * changeViewRate;

		while(currOffset != nextOffset && currFlickId == flickId) {
			
			if(Mathf.Abs(nextOffset - currOffset) < deltaOffset) {
				deltaOffset = Mathf.Abs(nextOffset - currOffset);
			}
			for(int i = 1 ; i <= giObj.localData.orderMax ; i++) {
				// Panels are found by name each frame, so PanelOrder1 to PanelOrder{orderMax} must
				// be active.
				RectTransform recTfsOrder = GameObject.Find("PanelOrder" + i).GetComponent<RectTransform>();
				recTfsOrder.Translate(signOffset*deltaOffset, 0, 0);
			}

			currOffset += signOffset*deltaOffset;
			yield return 0;
		}
		// This also runs when a newer swipe supersedes the loop, with currOrder already updated by
		// that swipe.
		memberSwitch (currOrder);
	}

	//---------------オーダー関係--------------
	public void memberSwitch(int order){

		// Under PanelSwitcher, the OrderSW image for currOrder gets switchOn and the others
		// switchOff.
		GameObject overlayCanvas = GameObject.Find("PanelSwitcher").gameObject;

		for(int i=1;i<=giObj.localData.orderMax;i++){
			Image swimg = overlayCanvas.transform.FindChild ("OrderSW" + i).GetComponent<Image> ();

			if(i == currOrder){
				swimg.sprite = switchOn;
			}else{
				swimg.sprite = switchOff;
			}
		}
	}

	// アーム、スイングの左右表示内容を返します。
	public string getDominantSide(int dominantArmValue)
	{
		// Values other than the three constants return an empty string.
		string result = string.Empty;
		switch (dominantArmValue)
		{
			case DOM_RIGHT:
				result = "右"; break;
			case DOM_LEFT:
				result = "左"; break;
			case DOM_BOTH:
				result = "両"; break;
		}
		return result;
	}
	// 対戦ピッチャー詳細を閉じます。
	public void ClosePitcherDetailPanel()
	{
		// ステージ詳細を書き換える
		foreach (Transform child in canvas.transform)
		{
			// Hides every direct canvas child named PitcherDetailPanel.
			if (child.gameObject.name == "PitcherDetailPanel")
			{
				child.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// スタミナ購入パネルを表示します。
	/// </summary>
	public void OpenPurchasePanel() {
		// ステージ詳細を書き換える
		foreach (Transform child in canvas.transform)
		{
			if (child.gameObject.name == "PurchasePanel")
			{
				child.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// スタミナ購入パネルを閉じます。
	/// </summary>
	public void ClosePurchasePanel() {
		// ステージ詳細を書き換える
		foreach (Transform child in canvas.transform)
		{
			if (child.gameObject.name == "PurchasePanel")
			{
				child.gameObject.SetActive(false);
			}
		}
	}

	// スタミナ回復メニューへのボタン処理。スタミナ購入パネルを閉じる。
	public void displayStaminaMenu() {
		if(AudioManager.volumeSE == 1){
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("button_kettei2", 0f);
		}
		// The stamina recovery scene is loaded on top of this one, and the purchase panel is
		// closed.
		Application.LoadLevelAdditive("RecoverStamina");
		ClosePurchasePanel();
	}
	// チーム編成ボタン
	public void OnSetUpTeamMember () {
		// ゲームインフォのオーダー更新用関数
		StartCoroutine(giObj.changeMainOrderNumber(currOrder));
		// チーム編成遷移時に画面遷移フラグを立てる
		giObj.TeamEditForStageFlg = true;
		// チーム編成ページへの遷移を行う。
		Application.LoadLevel("EditTeam");
	}

	/// <summary>
	/// 作戦ボード使用ボタンの処理を行います。
	/// </summary>
	public void OnUseStrategyBtn() {
		MessageBox mBox = MessageBox.getMsgBox ();
		// A repeat use is refused. Otherwise the player is asked to confirm when boards are owned,
		// or told none are owned.
		if(useStrategyBoardFlg) {
			mBox.displayMsgBox ("作戦ボードは使用決定済みです。", null);
			return;
		}
		// サーバから取得したボード所持データを監視し、0より大きい際に使用
		if( 0 < strategyboardCount) {
			// チェック作戦ボード
			mBox.displayMsgBoxWithCancel("作戦ボードを使用しますか？", this.CallbackUseStrategyBoard);
			return;
		}
		// 0以下の場合、ボードを所持していません。
		if(strategyboardCount <= 0) {
			// 未所持の場合
			mBox.displayMsgBox ("作戦ボードを所持していません。", null);
			return;
		}
	}

	private void CallbackUseStrategyBoard(int result) {
		MessageBox mBox = MessageBox.getMsgBox ();
		// Only an OK result counts. The server-side use happens later in startGame, not here.
		if (result == MessageBox.RESULT_OK) {
			useStrategyBoardFlg = true;
			mBox.displayMsgBox ("作戦ボードを使用しました！\nステージクリア時の経験値がUPします。", null);
			strategyboardCount--;
			txtStrategyboardCnt.text = PRE_STRATEGY_BOARD + strategyboardCount + POST_STRATEGY_BOARD;
		}
	}

	public void OnSetUpStartGame () {
		if(AudioManager.volumeSE == 1){
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("button_kettei2", 0f);
		}

		// Update picks up this flag on the next frame and runs the life check and loading.
		startStandBy=true;
	}

	// ゲーム開始処理（各ステージ選択後にスタートボタンが使えるようになる）
	private IEnumerator startGame () {
		// Guards against a second start while the first is still running.
		if(beginStartGame==true){
			yield break;
		}
		beginStartGame=true;

		// Webに使用オーダーを記憶させる。
		yield return StartCoroutine(giObj.changeMainOrderNumber(currOrder));

		// 万が一ステージ未選択の場合は、このメソッド自体を呼ばれず、スタートボタンは未活性状態であるが、確認のため条件をつける
		if(stageSelectedFlg == true && selectedStageId != 0)
		{
			// 選択したオーダーに対し作戦ボードを使用
			if(useStrategyBoardFlg) {
				yield return StartCoroutine (useStrategyBoard ());
			}

			// Orders are 1-based, so main order n is at index n-1. The top batter is its first
			// player.
			int topBatterId = giObj.localData.teamOrders[giObj.localData.mainOrderNumber - 1].playerIds[0];
			string topBatterImg = "/img/player/" + giObj.members[topBatterId].playerImg;
			// The top batter's and the opposing pitcher's images are downloaded before switching
			// scenes.
			yield return StartCoroutine (giObj.downloadImageData (topBatterImg));

			StageMaster stageData = giObj.quest.stageMaster[selectedStageId];
			string pitcherImg = "/img/player/" + stageData.npcPitcher.playerImg;
			yield return StartCoroutine (giObj.downloadImageData (pitcherImg));

			// バッティングページへ遷移
			Application.LoadLevel("Batting");

			// 仕様書のシーケンス図参照 ライフを消費したことにする
			StartCoroutine(giObj.spendLife());
		}
	}

	// 作戦ボードを使用しましたAPI
	private IEnumerator useStrategyBoard() {
		RequestClass rcObj = RequestClass.getRequestClass();
		if(null == rcObj) {
			throw new System.Exception("通信処理モジュールが正常に動作していません。");
		}
		string urlGetPath = "tigers/if.php?action=useStrategyBoard";
		string paramGetJson = "{\"user_id\":\"" + giObj.localData.userId + "\", \"stage_id\":\"" + selectedStageId + "\", \"item_id\":\"" + UserItem.ITEM_STRATEGY_BOARD + "\"}";

		rcObj.clearResult();
		yield return StartCoroutine (rcObj.serverRequest (urlGetPath, paramGetJson, string.Empty, string.Empty, true, false));

		string getJson = rcObj.getResult();
		// A result of "false" from the request class counts as failure. Otherwise the marker is
		// set only when the JSON field result equals 1.
		if("false" != getJson) {
			JsonData getData = JsonMapper.ToObject(getJson);
			int result = (int)getData["result"];
			if( 1 == result ) {
				// 定数値とは照らし合わせない
				giObj.useStrategyBoard = true;
			}
		}
	}
}
