/*
 * Runs a player-card screen in one of three modes, chosen in Start from flags on the shared
 * GameInfo object. The modes are picking a member for a team-order slot (or training), scouting
 * players who are not members, and browsing all players. Each mode fills a scroll view with card
 * buttons, reusing existing children before cloning the card prefab, and loads card images one
 * after another. Opening a card shows a detail panel with profile, ability, skill and training
 * data. Tab buttons set paramTabVal and skillTabVal, which OnTabChange and OpenSkillDetailPanel
 * read. selectedPlayerId links the detail panel to decideOrder and returnFromTeamMember, and
 * ResetDetailData clears it. Start caches every UI object the other methods use, so it must run
 * before them.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class TeamMemberAcquirer : MonoBehaviour {

	/// <summary>
	/// Prefab name under Resources/Prefabs for each card in the scroll view; setPrefabData and
	/// setPrefabDataForEdit load it once per call and clone it only when there are more players
	/// than existing children.
	/// </summary>
	[NonSerialized] public string pCardBtnPrefabName = "PlayerCardButton";
	/// <summary>
	/// Prefab name under Resources/Prefabs for skill buttons; setSkillPrefabData clones it once per
	/// listed skill.
	/// </summary>
	[NonSerialized] public string pSkillBtnPrefabName = "PlayerSkillButton";
	private const string DEFAULT_CONDITION_VALUE = "50";
	private	const int GET_PLAYER_COUNT = 20; // １回に取得するプレイヤーデータのデフォルト
	/// <summary>
	/// Codes for throwing and batting side. getDominantSide maps 0, 1 and 2 to a label and returns
	/// an empty string for any other value.
	/// </summary>
	private const int DOM_RIGHT = 0;
	private const int DOM_LEFT = 1;
	private const int DOM_BOTH = 2;
	/// <summary>
	/// Ballistic codes read by getBallisticText; getPlayerDetailData picks the ballistic0/1/2
	/// sprite by comparing that method's text.
	/// </summary>
	private const int BALLISTIC_LOW = 0;
	private const int BALLISTIC_MEDIUM = 1;
	private const int BALLISTIC_HIGH = 2;
	/// <summary>
	/// Tab selectors kept in paramTabVal and skillTabVal: 0 shows the current or initial values and
	/// 1 shows the max values. setSkillPrefabData takes the same numbers as its tab argument.
	/// </summary>
	private const int DEFAULT_TAB_VALUE = 0;
	private const int MAX_TAB_VALUE = 1;
	/// <summary>
	/// Panel ids passed from the tab buttons to OnTabButton1, OnTabButton2 and OnTabChange; any
	/// other id makes OnTabChange do nothing.
	/// </summary>
	private const int PARAM_TAB = 1;
	private const int SKILL_TAB = 2;
	
	/* プレイヤーモード */
	public const int MODE_ALL_PLAYERS = 0; // 全プレイヤー表示モード
	private const int MODE_TEAM_MEMBERS = 1; // メンバー選択画面表示モード
	public const int MODE_NOT_MEMBERS = 2; // メンバー以外と選手画面を表示
	
	/// <summary>
	/// RGBA values stored as Vector4 and converted implicitly to Color. In the skill detail panel,
	/// pink marks a positive technique or power effect and blue marks zero or negative.
	/// </summary>
	public Vector4 TEXT_COLOR_PINK = new Vector4(1.0f, 0.0f, 0.49f, 1.0f);
	public Vector4 TEXT_COLOR_BLUE = new Vector4(0.26f, 0.51f, 0.79f, 1.0f);
	
	/// <summary>
	/// Both managers are fetched in Start from this same GameObject.
	/// </summary>
	[NonSerialized] public TrainingManager trainingManager;
	[NonSerialized] public PurchasePlayerManager purchasePlayerManager;

	public int dataLimitFirstNum;
	/// <summary>
	/// didGetSum grows by each batch size only while sortFlg is false; didGetCount holds the size
	/// of the latest batch.
	/// </summary>
	[SerializeField] private int didGetSum; // 取得した数の合計
	[SerializeField] private int didGetCount; // 取得した数
	/// <summary>
	/// Cast to Player.EnumOrder for every sort. It starts at 1 to match the ChangeSortBtnText(1)
	/// call in Start.
	/// </summary>
	[SerializeField] private int sortOrderNum = 1; // 並び順番
	
	private GameObject countResultObj;
	private Canvas canvasMemberCards;
	private GameObject contentsObj;
	private GameObject btnSortObj;	
	private GameObject pnlSortSelectObj;
	
	private GameObject titlePanelObj;	
	private GameObject imgBigPlayerObj; // 大きい画像
	private Text pageTile;
	private Image pageTitleImage;
	public Sprite TitleMemberSprite;
	public Sprite TitleMemberListSprite;
	public Sprite TitleMemberScoutSprite;
	public Sprite TitleMemberDetailSprite;
	[NonSerialized] public GameInfo giObj;
	[SerializeField] private bool sortFlg;

	/// <summary>
	/// One of the MODE_* constants, set in Start. It decides which list loads, which buttons the
	/// detail panel shows, which title sprite is used and where the back button leads.
	/// </summary>
	public int modePlayerList;
	/// <summary>
	/// editOrder and editPos are copied from GameInfo in order-edit mode. editOrder chooses the
	/// TeamOrder whose members are marked, and both go to giObj.setTeamOrder along with
	/// selectedPlayerId.
	/// </summary>
	public int editOrder;
	public int editPos;
	/// <summary>
	/// 1 when the screen was opened for training, 0 otherwise. Training uses MODE_TEAM_MEMBERS too,
	/// so this flag is what hides the skill panel and shows the training panel.
	/// </summary>
	public int isTrainingStat;
	
	private GameObject playerDetailObj;
	/// <summary>
	/// Active tab (DEFAULT_TAB_VALUE or MAX_TAB_VALUE) for the parameter and skill panels;
	/// OnTabButton1 and OnTabButton2 set them.
	/// </summary>
	[SerializeField] private int paramTabVal;
	[SerializeField] private int skillTabVal;
	/// <summary>
	/// Id of the player whose detail is shown. ReadPlayerDetailDataProcess sets it and
	/// ResetDetailData puts it back to 0; returnFromTeamMember treats 0 as meaning no detail panel
	/// is open.
	/// </summary>
	public int selectedPlayerId;
	[SerializeField] private int getMaxLevelSkillCount;
	
	GameObject btnBuy;
	GameObject btnTraining;
	GameObject btnYes;
	GameObject btnNo;	
	GameObject orderText;
	/// <summary>
	/// Set from the Inspector. OpenSkillDetailPanel looks up SkillDetailPanel under this canvas.
	/// </summary>
	public Canvas canvas;
	
	// Use this for initialization
	void Start () {
		
		// Every later branch reads giObj; when it is null no list is loaded at all.
		giObj = GameInfo.getGameInfo();
		dataLimitFirstNum = 0;
		isTrainingStat = 0;
		// インスタンス取得
		trainingManager = gameObject.GetComponent<TrainingManager>();
		purchasePlayerManager = gameObject.GetComponent<PurchasePlayerManager>();
		// オブジェクトを探索し保存
		canvasMemberCards = GameObject.Find("CanvasMemberCardsUI").GetComponent<Canvas>();

		// FindChild resolves slash-separated paths through nested children. A missing path returns
		// null, and the .gameObject access then throws.
		countResultObj = canvasMemberCards.transform.FindChild("PlayersCountView/CountResult").gameObject;
		contentsObj = canvasMemberCards.transform.FindChild("BasePlate/Contents").gameObject;
		playerDetailObj = canvasMemberCards.transform.FindChild("PlayerDetail").gameObject;
		btnSortObj = canvasMemberCards.transform.FindChild("BtnSort").gameObject;
		pnlSortSelectObj = canvasMemberCards.transform.FindChild("SortPanel").gameObject;
		
		titlePanelObj = canvasMemberCards.transform.FindChild("TitlePanel").gameObject;
		imgBigPlayerObj = canvasMemberCards.transform.FindChild("PlayerImgBig").gameObject;
		btnBuy = playerDetailObj.transform.FindChild("BtnBuy").gameObject;
		btnTraining = playerDetailObj.transform.FindChild("BtnTraining").gameObject;
		btnYes = playerDetailObj.transform.FindChild("BtnYes").gameObject;
		btnNo = playerDetailObj.transform.FindChild("BtnNo").gameObject;
		orderText = playerDetailObj.transform.FindChild("OrderText").gameObject;
		
		pageTile = titlePanelObj.transform.FindChild("Title").GetComponent<Text>();
		pageTitleImage =  titlePanelObj.GetComponent<Image>();
		
		// プレイヤー詳細画面を閉じる
		ClosePlayerDetailPanel();
		// Shows the label for sort type 1, the starting value of sortOrderNum.
		ChangeSortBtnText(1);
		
		// 編集モードの設定
		if(giObj != null && giObj.editOrder != 0) {
			// A non-zero editOrder means the screen was opened to fill an order slot. The slot is
			// copied into local fields before clearEditTeamState runs, so this component keeps it
			// after GameInfo is cleared.
			modePlayerList = MODE_TEAM_MEMBERS;
			editOrder = giObj.editOrder;
			editPos = giObj.editPos;
			giObj.clearEditTeamState();
			
			btnBuy.SetActive(false);
			btnYes.SetActive(true);
			// In this mode both Yes and No stay visible, and No takes GameInfo's gray button
			// color.
			btnNo.GetComponent<Image>().color = giObj.btnGrayColor;
			btnTraining.SetActive(false);
		}
		else if(giObj != null && giObj.isBuyPlayer){
			giObj.isBuyPlayer = false; // もどる時のフラグ
			// 購入候補一覧の表示
			modePlayerList = MODE_NOT_MEMBERS;
			// The fixed price text set here is replaced in getPlayerDetailData by the player's own
			// price from GetStringBuyPlayerTypeValue.
			btnTraining.SetActive(false);
			btnBuy.SetActive(true);
			btnYes.SetActive(false);
			btnNo.SetActive(false);
			orderText.GetComponent<Text>().text = "500メガホンで購入しますか？";
		}
		else if (giObj != null && giObj.isTrainingPlayer){
			// Training reuses team-member mode; isTrainingStat = 1 is what separates the two. The
			// flag on GameInfo is cleared after it is read.
			isTrainingStat = 1;
			giObj.isTrainingPlayer = false;
			btnBuy.SetActive(false);
			modePlayerList = MODE_TEAM_MEMBERS;
			orderText.SetActive(false);
			playerDetailObj.transform.FindChild("SkillPnl").gameObject.SetActive(false);
		}
		else {
			// Default browsing mode. editOrder = 0 means no slot is being filled.
			modePlayerList = MODE_ALL_PLAYERS;
			editOrder = 0;
			
			orderText.SetActive(false);
			btnYes.SetActive(false);
			btnNo.SetActive(false);
			// GRAY 
			btnNo.GetComponent<Image>().color = new Vector4(0.5f, 0.5f, 0.5f, 1.0f);
		}

		if(giObj != null) {
			// Each branch starts one loading coroutine and returns at once, so the title appears
			// before any cards arrive.
			if(modePlayerList == MODE_TEAM_MEMBERS) {
				// カードを隠す
				StartCoroutine(getAllTeamMembers());
				pageTitleImage.sprite = TitleMemberSprite;
				titlePanelObj.SetActive(true);
			}
			else if(modePlayerList == MODE_NOT_MEMBERS) {
				// カードを隠す
				StartCoroutine(getBuyablePlayers());
				pageTitleImage.sprite = TitleMemberScoutSprite;
				titlePanelObj.SetActive(true);
			}
			else {
				// カードを見れるようにするシステム
				StartCoroutine(getPlayersDataFirst(contentsObj));
				pageTitleImage.sprite = TitleMemberListSprite;
				titlePanelObj.SetActive(true);
			}
		}
		
		// スキル解説パネルの非表示対応
		Transform skillDP = canvasMemberCards.transform.FindChild("SkillDetailPanel");
		// The skill explanation and loading panels start hidden. The loading coroutines started
		// above keep running behind them.
		skillDP.gameObject.SetActive(false);
		
		// 待機画面パネル
		Transform activatorT = canvasMemberCards.transform.FindChild("DataLoadingPanel");
		activatorT.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	/* ソート画面を開く */
	public void OpenSortPanel() {
		pnlSortSelectObj.SetActive(true);
	}
	
	/* ソート画面を閉じる */
	public void CloseSortPanel() {
		pnlSortSelectObj.SetActive(false);
	}

	/* ソートボタン押下 */
	public void OnChangeSortOrder(int sortType) {
		// sortType is expected in 0–5, the range ChangeSortBtnText labels. Team mode re-sorts the
		// cached members and scouting fetches the buyable list again through GameInfo. The default
		// mode re-sorts the cached mPlayers without a new request.
		ChangeSortBtnText(sortType);
		sortOrderNum = sortType;
		
		if(modePlayerList == MODE_TEAM_MEMBERS) {
			List<Player> lstPlayers = Player.sortPlayers(giObj.members, (Player.EnumOrder) sortOrderNum);
			StartCoroutine(setPrefabDataForEdit(lstPlayers));
		}
		else if(modePlayerList == MODE_NOT_MEMBERS) {
			StartCoroutine(getBuyablePlayers());
		}else{
			// メンバー以外も表示する
			List<Player> lstPlayers = Player.sortPlayers(giObj.mPlayers, (Player.EnumOrder) sortOrderNum);
			// Passing null makes setPrefabData fetch the RequestClass itself.
			StartCoroutine(setPrefabData(null, lstPlayers));
		}
		
		// Choosing a sort also closes the selection panel if it is open.
		if(pnlSortSelectObj.activeSelf) {
			pnlSortSelectObj.SetActive(false);
		}
	}
	
	/* ソートボタンの文字を入れ替える */
	private void ChangeSortBtnText(int sNum) {
		// A value outside 0–5 leaves the button text unchanged.
		Transform indexT = btnSortObj.transform.FindChild("Index");
		switch(sNum) {
		case 0:
			indexT.GetComponent<Text>().text = "名前順";
			
			break;
			
		case 1:
			indexT.GetComponent<Text>().text = "並び替え";
			break;
			
		case 2:
			indexT.GetComponent<Text>().text = "巧打力順";
			break;
			
		case 3:
			indexT.GetComponent<Text>().text = "長打力順";
			break;
			
		case 4:
			indexT.GetComponent<Text>().text = "MAX巧打力順";
			break;

		case 5:
			indexT.GetComponent<Text>().text = "MAX長打力順";
			break;

		}
	}

	/// <summary>
	/// Loads the order members, then every player through GameInfo, sorts them, builds the cards
	/// and finally writes giObj.cntAllPlayer into the count label. Each step is awaited, so the
	/// count appears only after all card images have loaded.
	/// </summary>
	private	IEnumerator getPlayersDataFirst(GameObject contentPnl) {
		
		// 全オーダー（９人）分を取得
		yield return StartCoroutine(giObj.getAllOrderMember());
		
		// 通信クラス
		RequestClass rcObj = RequestClass.getRequestClass();
		// If getRequestClass yields no usable instance, the exception ends this coroutine and
		// nothing after it runs.
		if(!rcObj) {
			throw new Exception("通信処理モジュールが正常に動作していません。");
		}
		
		// メンバー以外も表示する
		yield return StartCoroutine(giObj.getAllPlayers(0, 0)); // チーム欄全プレイヤー情報を取得する
		List<Player> lstPlayers = Player.sortPlayers(giObj.mPlayers, (Player.EnumOrder) sortOrderNum);
		yield return StartCoroutine(setPrefabData(rcObj, lstPlayers));
		
		Text ctTxt = countResultObj.GetComponent<Text>();
		ctTxt.text = giObj.cntAllPlayer.ToString();
	}
	
	private IEnumerator getAllPlayers(RequestClass rcObj, int limitStart, int limitAmount) {
		if(rcObj) {
			string urlGetPath = "club/if.php?action=getAllPlayers";
			string paramGetJson = "{\"user_id\":\"" + giObj.localData.userId + "\", \"limit_num_first\":\"" + limitStart + "\", \"limit_num_amount\":\"" + limitAmount +  "\", \"sort_order\":\"" + sortOrderNum + "\"}";
			rcObj.clearResult();
			yield return StartCoroutine(rcObj.serverRequest(urlGetPath, paramGetJson, string.Empty, string.Empty, true, false));
			string getJson = rcObj.getResult();
			JsonData getData = JsonMapper.ToObject(getJson);
			didGetCount = getData["players"].Count;
			didGetSum = !sortFlg ? didGetSum + didGetCount : didGetSum;
			for(int j = 0; j < didGetCount; j++) {
				// キャラクターデータを生成する
				Player playerData = new Player();
				playerData.setDBData(getData["players"][j], true);
				// マスターにキャラクターを登録する
				giObj.addMPlayer(playerData);
			}
		}
	}
	
	/// <summary>
	/// Refreshes giObj.members, builds edit-mode cards from them in the current sort order and
	/// shows how many members there are.
	/// </summary>
	private IEnumerator getAllTeamMembers() {
		yield return StartCoroutine(giObj.getAllTeamMembers()); // チーム欄全プレイヤー情報を取得する
		List<Player> lstPlayers = Player.sortPlayers(giObj.members, (Player.EnumOrder) sortOrderNum);
		yield return StartCoroutine(setPrefabDataForEdit(lstPlayers));
		Text ctTxt = countResultObj.GetComponent<Text>();
		ctTxt.text = lstPlayers.Count.ToString();
	}

	/// <summary>
	/// After GameInfo refreshes its players, only those with isMember false are copied into a new
	/// dictionary under the same keys. The count label therefore shows the filtered number.
	/// </summary>
	private IEnumerator getBuyablePlayers() {
		yield return StartCoroutine(giObj.getBuyablePlayers());
		Dictionary<int, Player> dicBuyable = new Dictionary<int, Player>();
		foreach(KeyValuePair<int, Player> plr in giObj.mPlayers) {
			if(! plr.Value.isMember) {
				dicBuyable[plr.Key] = plr.Value;
			}
		}
		List<Player> lstPlayers = Player.sortPlayers(dicBuyable, (Player.EnumOrder) sortOrderNum);
		yield return StartCoroutine(setPrefabData(null, lstPlayers));
		Text ctTxt = countResultObj.GetComponent<Text>();
		ctTxt.text = lstPlayers.Count.ToString();
	}
	
	/// <summary>
	/// The first childCount players reuse existing cards, which are reactivated with the notHave
	/// overlay on. Later players get new prefab clones, parented with worldPositionStays false so
	/// the layout places them. Example: 12 children and 15 players reuse 0–11 and clone 3, and the
	/// hide loop does nothing. With 8 players, iPlayer ends at 8 and children 8–11 are hidden.
	/// </summary>
	private IEnumerator setPrefabData(RequestClass rcObj, List<Player> lstPlayers) {
		// 通信クラス
		if(!rcObj) {
			rcObj = RequestClass.getRequestClass();
			if(!rcObj) {
				throw new Exception("通信処理モジュールが正常に動作していません。");
			}
		}
	
		// プレハブをインスタンス化してスクロールビューに追加
		int iPlayer = 0;
		GameObject prefab = (GameObject)Resources.Load("Prefabs/" + pCardBtnPrefabName);
		Transform conT = contentsObj.transform;
		int cntPlayerObj = conT.childCount;
		foreach(Player plr in lstPlayers) {
			GameObject goPlayer = null, goText;

			// プレハブを使う
			if(iPlayer < cntPlayerObj) {
				goPlayer = conT.GetChild(iPlayer).gameObject;
				goPlayer.SetActive(true);
				goPlayer.transform.FindChild("notHave").gameObject.SetActive(true);
				iPlayer++;
			}
			else {
				goPlayer = (GameObject)Instantiate(prefab, conT.position, conT.rotation);
				goPlayer.transform.SetParent(conT, false);
			}
			
			// キャラクターID
			PlayerCardButton PCB = goPlayer.transform.GetComponent<PlayerCardButton>();
			PCB.btnCardPlayerId = plr.playerId;
			
			RawImage plImg = goPlayer.transform.FindChild("RawImage").GetComponent<RawImage>();
			goText = goPlayer.transform.FindChild("Text").gameObject;
			goText.GetComponent<Text>().text = plr.backNumber.ToString();
			
			// Linear scan of the members. A member's card drops its notHave overlay; in scouting
			// mode the whole card is hidden instead.
			foreach(KeyValuePair<int, Player> mmb in giObj.members) {
				if(plr.playerId == mmb.Value.playerId) {
					if(modePlayerList == MODE_NOT_MEMBERS) {
						goPlayer.SetActive(false);
					}
					else {
						GameObject notHavePnl = goPlayer.transform.FindChild("notHave").gameObject;
						notHavePnl.SetActive(false);
					}
					break;
				}
			}
			// Waits for this card's image before moving to the next, so cards get their images
			// strictly one at a time.
			yield return StartCoroutine(getRawImageData(rcObj, plImg, plr.playerImg));
		}

		// 余ったオブジェクトを非表示
		for(int i = iPlayer; i < cntPlayerObj; i++) {
			conT.GetChild(i).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Builds cards in the same way as setPrefabData. Here the notHave overlay marks players
	/// already in one of the MAX_ORDER_MEMBER slots of the order being edited. In training mode the
	/// overlay stays off on every card.
	/// </summary>
	private IEnumerator setPrefabDataForEdit(List<Player> lstPlayers) {
		// 通信クラス
		RequestClass rcObj = RequestClass.getRequestClass();
		if(!rcObj) {
			throw new Exception("通信処理モジュールが正常に動作していません。");
		}
		// The TeamOrder chosen by editOrder; its playerIds array is read for indexes 0 to
		// MAX_ORDER_MEMBER - 1.
		TeamOrder tOrder = giObj.localData.getTeamOrder(editOrder);
		// プレハブをインスタンス化してスクロールビューに追加
		int iPlayer = 0;
		GameObject prefab = (GameObject)Resources.Load("Prefabs/" + pCardBtnPrefabName);
		Transform conT = contentsObj.transform;
		int cntPlayerObj = conT.childCount;
		foreach(Player plr in lstPlayers) {
			GameObject goPlayer = null, goText;
			
			// プレハブを使う
			if(iPlayer < cntPlayerObj) {
				goPlayer = conT.GetChild(iPlayer).gameObject;
				iPlayer++;
			}
			else {
				goPlayer = (GameObject)Instantiate(prefab, conT.position, conT.rotation);
				goPlayer.transform.SetParent(conT, false);
			}
			
			// キャラクターID
			PlayerCardButton PCB = goPlayer.transform.GetComponent<PlayerCardButton>();
			PCB.btnCardPlayerId = plr.playerId;
			
			RawImage plImg = goPlayer.transform.FindChild("RawImage").GetComponent<RawImage>();
			goText = goPlayer.transform.FindChild("Text").gameObject;
			goText.GetComponent<Text>().text = plr.backNumber.ToString();
			GameObject notHavePnl = goPlayer.transform.FindChild("notHave").gameObject;
			// ---- 編集時の処理
			notHavePnl.SetActive(false);
			if(isTrainingStat != 1){
				for(int i=0; i < GameInfo.MAX_ORDER_MEMBER; i++) {
					if(plr.playerId == tOrder.playerIds[i]) {
						notHavePnl.SetActive(true);
						break;
					}
				}
			}
			yield return StartCoroutine(getRawImageData(rcObj, plImg, plr.playerImg));
		}
	}

	/// <summary>
	/// A non-empty name becomes an /img/player/ path through addImageFilePostfix and is decoded at
	/// 203×296. An empty name loads none.jpg at 101×148. A null name is not equal to string.Empty,
	/// so it takes the first branch.
	/// </summary>
	private IEnumerator getRawImageData(RequestClass rcObj, RawImage rawImage, string playerImg) {
		if(playerImg != string.Empty) {
			string jpgFile = "/img/player/" + giObj.addImageFilePostfix(playerImg);
			string urlPath = "club/if.php?action=getImg";
			string paramJson = "{\"img\":\"" + jpgFile + "\"}";
			yield return StartCoroutine(rcObj.getImageBinary(jpgFile, urlPath, paramJson));
			rawImage.texture = rcObj.getTexture2D(203, 296);
		}
		else {
			string jpgFile = "/img/player/none.jpg";
			string urlPath = "club/if.php?action=getImg";
			string paramJson = "{\"img\":\"" + jpgFile + "\"}";
			yield return StartCoroutine(rcObj.getImageBinary(jpgFile, urlPath, paramJson));
			rawImage.texture = rcObj.getTexture2D(101, 148);
		}
		// Runs after every image, asking Unity to release any assets that are no longer
		// referenced.
		Resources.UnloadUnusedAssets();
	}

	/* 選手詳細パネル（カードは非表示にする）を表示する */
	public void OpenPlayerDetailPanel(int playerId) {
		// Shows the loading panel at once; ReadPlayerDetailDataProcess hides it when it finishes.
		Transform activatorT = canvasMemberCards.transform.FindChild("DataLoadingPanel");
		activatorT.gameObject.SetActive(true);
		StartCoroutine(ReadPlayerDetailDataProcess(playerId));
	}
	
	/* 選手詳細パネル（カードは非表示にする）を表示するを実際に実行するプロセス */
	private IEnumerator ReadPlayerDetailDataProcess(int playerId) {
		// In training mode, TrainingManager is asked for the player's skill data before anything
		// else is loaded.
		if(isTrainingStat == 1){
			trainingManager.GetMNFirstData(TrainingManager.TRAINING_GET_SKILL, playerId);
		}
		RequestClass rcObj = RequestClass.getRequestClass();
		// Detail data loads only for a positive id with a detail panel and a request object. The
		// id must be a key of giObj.members in team mode, or of giObj.mPlayers otherwise, because
		// the detail filler reads the player's fields directly.
		if(playerId > 0
		&& playerDetailObj != null
		&& rcObj) {
			Player mP = null;
			if(modePlayerList == MODE_TEAM_MEMBERS) {
				if(giObj.members.ContainsKey(playerId)) {
					mP = giObj.members[playerId];
				}
			}
			else if(modePlayerList == MODE_NOT_MEMBERS) {
				if(giObj.mPlayers.ContainsKey(playerId)) {
					mP = giObj.mPlayers[playerId];
				}
			}
			else {
				if(giObj.mPlayers.ContainsKey(playerId)) {
					mP = giObj.mPlayers[playerId];
				}
			}
			
			selectedPlayerId = playerId;
			yield return StartCoroutine(getPlayerDetailData(rcObj, playerDetailObj, mP, playerId));
		}
		// ソートボタンの非表示
		btnSortObj.SetActive(false);
		pageTitleImage.sprite = TitleMemberDetailSprite;
		titlePanelObj.SetActive(true);
		// 詳細表示
		playerDetailObj.SetActive(true);
		// カード UI 非表示
		GameObject bgPlate = canvasMemberCards.transform.FindChild("BGPlate").gameObject;
		GameObject basePlate = canvasMemberCards.transform.FindChild("BasePlate").gameObject;
		bgPlate.SetActive(false);
		basePlate.SetActive(false);
		// 待機画面非表示
		Transform activatorT = canvasMemberCards.transform.FindChild("DataLoadingPanel");
		activatorT.gameObject.SetActive(false);
	}

	/* 詳細パネル引数設定 */
	private IEnumerator getPlayerDetailData(RequestClass rcObj, GameObject baseUIObj, Player mP, int pId) {
		// ボタンの表示
		if(modePlayerList == MODE_TEAM_MEMBERS) {
			// Training hides all three action buttons; only the stats and the training panel
			// remain.
			if(isTrainingStat == 1){
				btnYes.SetActive(false);
				btnNo.SetActive(false);
				btnTraining.SetActive(false);
			}else{
				btnYes.SetActive(true);
				TeamOrder tOrder = giObj.localData.getTeamOrder(editOrder);
				for(int i=0; i < GameInfo.MAX_ORDER_MEMBER; i++) {
					if(mP.playerId == tOrder.playerIds[i]) {
						btnYes.SetActive(true);
						break;
					}
				}
			}
		}
		else if(modePlayerList == MODE_NOT_MEMBERS) {
			// Scouting mode only rewrites the price question; the buy button was already shown in
			// Start.
			Debug.Log("スカウト画面　購入");
			orderText.GetComponent<Text>().text = GetStringBuyPlayerTypeValue(mP) + "で購入しますか？";
		}else if(modePlayerList == MODE_ALL_PLAYERS) {
				// Browsing mode offers a purchase only for non-members, and the price text comes
				// from the player's own price.
				if(mP.isMember){
					orderText.SetActive(false);
					btnBuy.SetActive(false);
				} else {
					Debug.Log("選手一覧画面　購入");
					orderText.GetComponent<Text>().text = GetStringBuyPlayerTypeValue(mP) + "で購入しますか？";
					orderText.SetActive(true);
					btnBuy.SetActive(true);
				}
		} else {
			if(mP.isMember){
				btnBuy.SetActive(false);
				btnTraining.SetActive(false);
			} else {
				btnBuy.SetActive(true);
				btnTraining.SetActive(false);
			}
			
		}
		
		// PlayerImgBig
		string stPlImg = mP.playerImg;
		// The same image name feeds both the large viewer image and the detail panel image, in
		// that order.
		RawImage imgBgPlr = imgBigPlayerObj.transform.FindChild("PlayerImg").GetComponent<RawImage>();
		yield return StartCoroutine(giObj.getOnePlayerBigRawImageData(rcObj, imgBgPlr, stPlImg, 0, 0));
		RawImage rImg = baseUIObj.transform.FindChild("PlayerImg").GetComponent<RawImage>();
		yield return StartCoroutine(getRawImageData(rcObj, rImg, stPlImg));
		
		// プロフィール
		baseUIObj.transform.FindChild("ProfilePnl/Name").GetComponent<Text>().text = mP.playerName; // プレイヤー名
		baseUIObj.transform.FindChild("ProfilePnl/NameEnglish").GetComponent<Text>().text = mP.registeredName; // 登録名・英語
		baseUIObj.transform.FindChild("ProfilePnl/Number").GetComponent<Text>().text = mP.backNumber; // 背番号
		// The back number appears both as text and as an image fetched through GameInfo.
		RawImage nImg = baseUIObj.transform.FindChild("ProfilePnl/NumberImg").GetComponent<RawImage>(); // 背番号
		yield return StartCoroutine(giObj.getNumberRawImageData(rcObj, nImg, mP.backNumber));
		// Example: dominantArm 0 and dominantBat 1 give "右投げ / 左打ち". An unknown code leaves its
		// side blank.
		baseUIObj.transform.FindChild("ProfilePnl/PlayStyle").GetComponent<Text>().text = getDominantSide(mP.dominantArm) + "投げ / " + getDominantSide(mP.dominantBat) + "打ち"; // 投げ手 / 打手
		baseUIObj.transform.FindChild("ProfilePnl/BodyData1").GetComponent<Text>().text = mP.height + " cm"; // 身長
		baseUIObj.transform.FindChild("ProfilePnl/BodyData2").GetComponent<Text>().text = mP.weight + " kg"; // 体重
		
		// 能力
		bool myPlayer = false;
		// For owned players, current technique, power, condition and training values come from the
		// members entry (MyData). Other players use the base values in mP and a fixed condition of
		// 50.
		Player MyData = null;
		if(giObj.members.ContainsKey(mP.playerId)) {
			myPlayer = true;
			MyData = giObj.members[mP.playerId];
		}
		
		// The first tab is labelled current for owned players and initial for the others.
		baseUIObj.transform.FindChild("ParameterPnl/TabBtn1/Text").gameObject.GetComponent<Text>().text = (myPlayer ? "現在" : "初期");
		// 巧打力
		string stTec = myPlayer ? MyData.technique.ToString() : mP.technique.ToString();
		Text txtTec = baseUIObj.transform.FindChild("ParameterPnl/ParamBase/TecImg/technique_val").gameObject.GetComponent<Text>();
		txtTec.text = "(" + stTec + ")";
		txtTec.gameObject.SetActive(true);
		baseUIObj.transform.FindChild("ParameterPnl/ParamBase/TecImg/technique_rank").gameObject.GetComponent<Text>().text = giObj.getAbilityRank(myPlayer ? MyData.technique : mP.technique);
		// Max value and rank are filled now but hidden; OnTabChange swaps them with the current
		// ones when the max tab is chosen.
		Text txtTecMax = baseUIObj.transform.FindChild("ParameterPnl/ParamBase/TecImg/technique_max_val").gameObject.GetComponent<Text>();
		txtTecMax.text = "(" + mP.techniqueMax + ")";
		txtTecMax.gameObject.SetActive(false);
		Text txtTecMaxRnk = baseUIObj.transform.FindChild("ParameterPnl/ParamBase/TecImg/technique_max_rank").gameObject.GetComponent<Text>();
		txtTecMaxRnk.text = giObj.getAbilityRank(mP.techniqueMax);
		txtTecMaxRnk.gameObject.SetActive(false);
		
		// 長打力
		string stPow = myPlayer ? MyData.power.ToString() : mP.power.ToString();
		Text txtPow = baseUIObj.transform.FindChild("ParameterPnl/ParamBase/PowImg/power_val").gameObject.GetComponent<Text>();
		txtPow.text = "(" + stPow + ")";
		txtPow.gameObject.SetActive(true);
		baseUIObj.transform.FindChild("ParameterPnl/ParamBase/PowImg/power_rank").gameObject.GetComponent<Text>().text = giObj.getAbilityRank(myPlayer ? MyData.power : mP.power);
		Text txtPowM = baseUIObj.transform.FindChild("ParameterPnl/ParamBase/PowImg/power_max_val").gameObject.GetComponent<Text>();
		txtPowM.text = "(" + mP.powerMax + ")";
		txtPowM.gameObject.SetActive(false);
		Text txtPowMaxRnk = baseUIObj.transform.FindChild("ParameterPnl/ParamBase/PowImg/power_max_rank").gameObject.GetComponent<Text>();
		txtPowMaxRnk.text = giObj.getAbilityRank(mP.powerMax);
		txtPowMaxRnk.gameObject.SetActive(false);
		
		// 弾道
		Image bscImg = baseUIObj.transform.FindChild("ParameterPnl/ParamBase/blsImg/Image").gameObject.GetComponent<Image>();
		// Anything that is not low or medium, including an unknown code (empty text), gets the
		// ballistic2 sprite.
		if(getBallisticText(mP.ballistic) == "低"){
			bscImg.sprite = Resources.Load<Sprite>("img/Team/ballistic0");
		}else if(getBallisticText(mP.ballistic) == "中"){
			bscImg.sprite = Resources.Load<Sprite>("img/Team/ballistic1");
		}else{
			bscImg.sprite = Resources.Load<Sprite>("img/Team/ballistic2");
		}
		
		// 調子
		int cond = myPlayer ? MyData.cond : 50;
		Image conImg = baseUIObj.transform.FindChild("ParameterPnl/ParamBase/ConImg/Image").gameObject.GetComponent<Image>();
		if(cond >= 1 && cond <= 10){
			conImg.sprite = Resources.Load<Sprite>("img/Team/condition1");
		}else if(cond <= 30){
			conImg.sprite = Resources.Load<Sprite>("img/Team/condition2");
		}else if(cond <= 70){
			conImg.sprite = Resources.Load<Sprite>("img/Team/condition3");
		}else if(cond <= 90){
			conImg.sprite = Resources.Load<Sprite>("img/Team/condition4");
		}else{
			conImg.sprite = Resources.Load<Sprite>("img/Team/condition5");
		}
		
		// スキル
		baseUIObj.transform.FindChild("SkillPnl/TabBtn1/Text").gameObject.GetComponent<Text>().text = (myPlayer ? "現在" : "初期");
		// Old skill buttons in both lists are destroyed before new ones are added. Destroy takes
		// effect at the end of the frame, so the removed children still exist until then.
		yield return StartCoroutine(giObj.skill.getMemberSkills(pId.ToString()));
		Transform baseCon = baseUIObj.transform.FindChild("SkillPnl/SkillBase/Contents").gameObject.transform;
		Transform baseMaxCon = baseUIObj.transform.FindChild("SkillPnl/SkillBaseMax/Contents").gameObject.transform;
		
		/* 子要素削除 */
		foreach (Transform skillpb in baseCon) {
			if(skillpb.gameObject != null) {
				GameObject.Destroy(skillpb.gameObject);
			}
		}
		
		/* 子要素削除 */
		foreach (Transform skillpb in baseMaxCon) {
			if(skillpb.gameObject != null) {
				GameObject.Destroy(skillpb.gameObject);
			}
		}
		
		yield return StartCoroutine(giObj.skill.getMemberSkills(pId.ToString()));
		Transform skillMaxCon = baseUIObj.transform.FindChild("SkillPnl/SkillBaseMax").FindChild("Contents");
		Transform skillDefaultCon = baseUIObj.transform.FindChild("SkillPnl/SkillBase").FindChild("Contents");
		
		// The max list is built only when the player has skill state. The default list is always
		// attempted, and setSkillPrefabData checks for skill state itself.
		if(giObj.skill.playerSkills.ContainsKey(pId)) {
			// 現在の習得しているスキルを持っている時はskillMax欄に表示させる
			setSkillPrefabData(skillMaxCon, pId, 1);
		}
		setSkillPrefabData(skillDefaultCon, pId, 0, myPlayer);
		
		//*** スキル UI の初期化*/
		Transform skillMax = baseUIObj.transform.FindChild("SkillPnl/SkillBaseMax");
		// The detail opens on the default skill tab with the max list hidden, matching the tab
		// reset in ResetDetailData.
		skillMax.gameObject.SetActive(false);
		
		if(isTrainingStat == 1){
			baseUIObj.transform.FindChild("SkillPnl").gameObject.SetActive(false);
		}else{
			baseUIObj.transform.FindChild("SkillPnl").gameObject.SetActive(true);
		}
		
		/* 強化情報 */
		GameObject trainingPnlObj = baseUIObj.transform.FindChild("TrainingPnl").gameObject;
		// In training mode MyData must exist, which requires the player to be a member, since
		// experience and abilities are read from it.
		if(isTrainingStat == 0){
			trainingPnlObj.SetActive(false);
		} else {
			// 経験値テキスト出力
			trainingPnlObj.transform.FindChild("ExpVal").gameObject.GetComponent<Text>().text = MyData.exp + "";
			trainingPnlObj.SetActive(true);
			
			// 強化都度にシステムから値の配下量を計算し、表示する
			Text txtBeforeTech = trainingPnlObj.transform.FindChild("UpTechniquePanel/BeforeText").GetComponent<Text>();
			Text txtAfterTech = trainingPnlObj.transform.FindChild("UpTechniquePanel/AfterText").GetComponent<Text>();
			Text txtUpTechExp = trainingPnlObj.transform.FindChild("UpTechniquePanel/ExText").GetComponent<Text>();
			// Example: technique 5 with max 8 shows 5 → 6 and the cost getAbilityUpExp(5, 6). At 8
			// of 8 both sides show 8 with the cannot-rise message. Power below follows the same
			// rule.
			int tech = MyData.technique;
			txtBeforeTech.text = tech + "";
			if(tech < MyData.techniqueMax) {
				txtAfterTech.text = (tech + 1) + "";
				txtUpTechExp.text = giObj.getAbilityUpExp(tech, tech + 1) + "経験値";
			}else{
				txtAfterTech.text = tech + "";
				txtUpTechExp.text = "巧打はこれ以上上がりません。";
			}

			Text txtBeforePower = trainingPnlObj.transform.FindChild("UpPowerPanel/BeforeText").GetComponent<Text>();
			Text txtAfterPower = trainingPnlObj.transform.FindChild("UpPowerPanel/AfterText").GetComponent<Text>();
			Text txtUpPowerExp = trainingPnlObj.transform.FindChild("UpPowerPanel/ExText").GetComponent<Text>();
			int power = MyData.power;
			txtBeforePower.text = power + "";
			if(power < MyData.powerMax) {
				txtAfterPower.text = (power + 1) + "";
				txtUpPowerExp.text = giObj.getAbilityUpExp(power, power + 1) + "経験値";
			}else{
				txtAfterPower.text = power + "";
				txtUpPowerExp.text = "長打はこれ以上上がりません。";}
		}
	}
	
	/// <summary>
	/// The megaphone price wins when it is 1 or more; otherwise the trophy price is used. Example:
	/// 300 megaphones gives "300メガホン". When both are below 1 the result is an empty string.
	/// </summary>
	public string GetStringBuyPlayerTypeValue(Player pl){
		string s = string.Empty;
		string st = string.Empty;
		if(pl.priceMegaphone >= 1){
			s = pl.priceMegaphone + "";
			st = "メガホン";
		}else if(pl.priceTrophy >= 1) {
			s = pl.priceTrophy + "";
			st = "トロフィー";
		}
		return s + st;
	}
	
	/* 詳細パネルの選手条件画像切り替え */
	public string playerCondition(int value) {
		// Numbering runs opposite to the condition sprites: 1–10 → "5", 11–30 → "4", 31–70 → "3",
		// 71–90 → "2", above 90 → "1". Zero or negative falls through to "4".
		string condNum = null;
		if(value >= 1 && value <= 10) {
			condNum = "5";
		}
		else if(value <= 30) {
			condNum = "4";
		}
		else if(value <= 70) {
			condNum = "3";
		}
		else if(value <= 90) {
			condNum = "2";
		}
		else {
			condNum = "1";
		}
		
		return condNum;
	}
	
	/// <summary>
	/// Closes the detail, then reloads the scouting or browsing list so a bought player's state is
	/// shown. Team mode reloads nothing. The coroutine ends after a single zero-second wait.
	/// </summary>
	public	IEnumerator	PurchasePlayerEnd() {
		ClosePlayerDetailPanel();
		
		switch(modePlayerList) {
			case MODE_NOT_MEMBERS:
				StartCoroutine(getBuyablePlayers());
				break;
			case MODE_ALL_PLAYERS:
				StartCoroutine(getPlayersDataFirst(contentsObj));
				break;
		}
		
		yield return new WaitForSeconds(0.0f);
	}

	/* スキル詳細パネルを表示する */
	public void OpenSkillDetailPanel(int skillId) {
		// Reads the skill from the player selected in the detail panel. The max tab shows its
		// skillLevelMax entry and the default tab the level chosen below; nothing opens when the
		// player has no skill state.
		int pId = selectedPlayerId;
		bool myPlayer = false;
		if(giObj.members.ContainsKey(pId)) {
			myPlayer = true;
		}
		
		/* 現在の情報の場合は */
		if(skillTabVal == MAX_TAB_VALUE) {
			if(giObj.skill.playerSkills.ContainsKey(pId)) {
				PlayerSkills plSkl = giObj.skill.playerSkills[pId];
				PlayerSkills.PlayerSkillState playerSkills = plSkl.skillState[skillId];
				SkillMaster Skill = giObj.skill.skillMaster[skillId][playerSkills.skillLevelMax];
				
				Transform skillDP = canvas.transform.FindChild("SkillDetailPanel");
				
				// スキル名	
				skillDP.FindChild("SkillName").GetComponent<Text>().text = Skill.skillName;
				
				// スキルレベル
				skillDP.FindChild("SkillLevel").GetComponent<Text>().text = "Lv." + playerSkills.skillLevelMax;
				
				// 発動条件
				string condition;
				// A condition id of 0 or less is shown as "なし".
				if(0 < Skill.skillCondition){
					condition = giObj.skill.skillConditions[Skill.skillCondition];
				}else{
					condition = "なし"; 
				}
				skillDP.FindChild("SkillCondition").GetComponent<Text>().text = condition;
				// The first non-zero effect in the order base running, stealing, condition fills
				// the one-column panel. Example: running 0 and steal 10 shows "盗塁 10%". When all
				// three are 0, the two-column panel shows technique and power with colors and
				// up/down icons.
				int ranningVal = Skill.getEffectValue(SkillMaster.EFFECT_TARGET_BASE_RUN);
				int stealVal = Skill.getEffectValue(SkillMaster.EFFECT_TARGET_STEAL_BASE_RUN);
				int excellentVal = Skill.getEffectValue(SkillMaster.EFFECT_TARGET_CONDITION);
				GameObject ConditionPanel = skillDP.FindChild("SkillConditionPanel").gameObject;
				GameObject OneColumnConditionPanel = skillDP.FindChild("SkillOneColumnConditionPanel").gameObject;
				ConditionPanel.SetActive(false);
				OneColumnConditionPanel.SetActive(true);
				Text txtSkillVal = OneColumnConditionPanel.transform.FindChild("SkillValPanel/Text").gameObject.GetComponent<Text>();
				Text txtVal = OneColumnConditionPanel.transform.FindChild("SkillValPanel/Value").gameObject.GetComponent<Text>();
				Image imgVal = OneColumnConditionPanel.transform.FindChild("SkillValPanel/Image").gameObject.GetComponent<Image>();
				imgVal.gameObject.SetActive(false);
				if(ranningVal > 0 || ranningVal < 0){
					txtSkillVal.text = "走塁";
					txtVal.text = ranningVal + "%";
				}else if(stealVal > 0 || stealVal < 0){
					txtSkillVal.text = "盗塁";
					txtVal.text = stealVal + "%";
				}else if(excellentVal > 0 || excellentVal < 0){
					txtSkillVal.text = "調子";
					txtVal.text = excellentVal + "";
				}else{
					OneColumnConditionPanel.SetActive(false);
					ConditionPanel.SetActive(true);
					imgVal.gameObject.SetActive(true);
					int technique = Skill.getEffectValue(SkillMaster.EFFECT_TARGET_TECHNIQUE);
					skillDP.FindChild("SkillConditionPanel/TechniquePanel/Technique").GetComponent<Text>().text = technique.ToString();
					// Positive values are pink; zero and negative values are blue.
					skillDP.FindChild("SkillConditionPanel/TechniquePanel/Technique").GetComponent<Text>().color = (technique > 0) ? TEXT_COLOR_PINK : TEXT_COLOR_BLUE;
					int power = Skill.getEffectValue(SkillMaster.EFFECT_TARGET_POWER);
					skillDP.FindChild("SkillConditionPanel/PowerPanel/Power").GetComponent<Text>().text = power.ToString();
					skillDP.FindChild("SkillConditionPanel/PowerPanel/Power").GetComponent<Text>().color = (power > 0) ? TEXT_COLOR_PINK : TEXT_COLOR_BLUE;
					ChangeSpriteSkillEffectValue(technique, skillDP.FindChild("SkillConditionPanel/TechniquePanel/Image").GetComponent<Image>());
					ChangeSpriteSkillEffectValue(power, skillDP.FindChild("SkillConditionPanel/PowerPanel/Image").GetComponent<Image>());
				}
				skillDP.gameObject.SetActive(true);
			}
		}else if(skillTabVal == DEFAULT_TAB_VALUE){
			if(giObj.skill.playerSkills.ContainsKey(pId)) {
				PlayerSkills plSkl = giObj.skill.playerSkills[pId];
				PlayerSkills.PlayerSkillState playerSkills = plSkl.skillState[skillId];
				// The level shown is the larger of the initial and current levels, and 0 is raised
				// to 1. Examples: initial 1, current 3 → 3; initial 2, current 0 → 2; both 0 → 1.
				int skillLv = playerSkills.skillLevelInitial;
				if(skillLv < playerSkills.skillLevel) {
					skillLv = playerSkills.skillLevel;
				}
				else if(skillLv == 0) {
					skillLv = 1;
				}
				SkillMaster Skill = giObj.skill.skillMaster[skillId][skillLv];
				
				Transform skillDP = canvas.transform.FindChild("SkillDetailPanel");
				
				// スキル名	
				skillDP.FindChild("SkillName").GetComponent<Text>().text = Skill.skillName;
				
				// スキルレベル
				skillDP.FindChild("SkillLevel").GetComponent<Text>().text = "Lv." + skillLv;
				
				// 発動条件
				skillDP.FindChild("SkillCondition").GetComponent<Text>().text = (0 < Skill.skillCondition) ? giObj.skill.skillConditions[Skill.skillCondition] : "なし";
				int ranningVal = Skill.getEffectValue(SkillMaster.EFFECT_TARGET_BASE_RUN);
				int stealVal = Skill.getEffectValue(SkillMaster.EFFECT_TARGET_STEAL_BASE_RUN);
				int excellentVal = Skill.getEffectValue(SkillMaster.EFFECT_TARGET_CONDITION);
				GameObject ConditionPanel = skillDP.FindChild("SkillConditionPanel").gameObject;
				GameObject OneColumnConditionPanel = skillDP.FindChild("SkillOneColumnConditionPanel").gameObject;
				ConditionPanel.SetActive(false);
				OneColumnConditionPanel.SetActive(true);
				Text txtSkillVal = OneColumnConditionPanel.transform.FindChild("SkillValPanel/Text").gameObject.GetComponent<Text>();
				Text txtVal = OneColumnConditionPanel.transform.FindChild("SkillValPanel/Value").gameObject.GetComponent<Text>();
				Image imgVal = OneColumnConditionPanel.transform.FindChild("SkillValPanel/Image").gameObject.GetComponent<Image>();
				imgVal.gameObject.SetActive(false);
				if(ranningVal > 0 || ranningVal < 0){
					txtSkillVal.text = "走塁";
					txtVal.text = ranningVal + "";
				}else if(stealVal > 0 || stealVal < 0){
					txtSkillVal.text = "盗塁";
					txtVal.text = stealVal + "%";
				}else if(excellentVal > 0 || excellentVal < 0){
					txtSkillVal.text = "調子";
					txtVal.text = excellentVal + "%";
				}else{
					OneColumnConditionPanel.SetActive(false);
					ConditionPanel.SetActive(true);
					imgVal.gameObject.SetActive(true);
					int technique = Skill.getEffectValue(SkillMaster.EFFECT_TARGET_TECHNIQUE);
					skillDP.FindChild("SkillConditionPanel/TechniquePanel/Technique").GetComponent<Text>().text = technique.ToString();
					skillDP.FindChild("SkillConditionPanel/TechniquePanel/Technique").GetComponent<Text>().color = (technique > 0) ? TEXT_COLOR_PINK : TEXT_COLOR_BLUE;
					int power = Skill.getEffectValue(SkillMaster.EFFECT_TARGET_POWER);
					skillDP.FindChild("SkillConditionPanel/PowerPanel/Power").GetComponent<Text>().text = power.ToString();
					skillDP.FindChild("SkillConditionPanel/PowerPanel/Power").GetComponent<Text>().color = (power > 0) ? TEXT_COLOR_PINK : TEXT_COLOR_BLUE;
					ChangeSpriteSkillEffectValue(technique, skillDP.FindChild("SkillConditionPanel/TechniquePanel/Image").GetComponent<Image>());
					ChangeSpriteSkillEffectValue(power, skillDP.FindChild("SkillConditionPanel/PowerPanel/Image").GetComponent<Image>());
				}
				skillDP.gameObject.SetActive(true);
			}
		}
	}
	
	public void ChangeSpriteSkillEffectValue(int val, Image img) {
		// 1 or more gets the up icon; 0 and any negative value get the down icon.
		if(val >= 1){
			img.sprite = Resources.Load<Sprite>("img/Team/val_up");
		}else{
			img.sprite = Resources.Load<Sprite>("img/Team/val_down");
		}
	}
	
	/* スキル詳細パネルを閉じる */
	public void CloseSkillDetailPanel() {
		canvasMemberCards.transform.FindChild("SkillDetailPanel").gameObject.SetActive(false);
	}
	
	/* 画像画面を開く */
	public void OpenPlayerImgPanel() {
		imgBigPlayerObj.SetActive(true);
	}
	
	/* 画像画面を閉じる */
	public void ClosePlayerImgPanel() {
		imgBigPlayerObj.SetActive(false);
	}
	
	/* 選手詳細スキルプレハブを表示 */
	public void setSkillPrefabData(Transform conT, int playerId, int tab, bool myPlayer = false) {
		// Adds one button per skill state without clearing the container, so callers must empty it
		// first. The max tab uses every skill at skillLevelMax. The default tab uses skillLevel
		// for members and skillLevelInitial for others, skipping levels of 0 or below. A tab other
		// than 0 or 1 adds nothing.
		GameObject prefab = (GameObject)Resources.Load("Prefabs/" + pSkillBtnPrefabName);
		if(tab == MAX_TAB_VALUE){
			if(giObj.skill.playerSkills.ContainsKey(playerId)) {
				foreach(KeyValuePair<int, PlayerSkills.PlayerSkillState> pss in giObj.skill.playerSkills[playerId].skillState) {
					int skillId = pss.Value.skillId;
					int skillLevel = pss.Value.skillLevelMax;
					
					// プレイヤー持たせ
					GameObject goPl = (GameObject)Instantiate(prefab, conT.position, conT.rotation);
					PlayerSkillButton PSB = goPl.transform.GetComponent<PlayerSkillButton>();
					PSB.btnPlayerSkillId = skillId;
					goPl.transform.SetParent(conT, false);
					// スキルのデータをセットさせる
					SkillMaster sMst = giObj.skill.skillMaster[skillId][skillLevel];
					goPl.transform.FindChild("SkillName").GetComponent<Text>().text = sMst.skillName; // 名前
				}
			}
		}else if(tab == DEFAULT_TAB_VALUE){
			if(giObj.skill.playerSkills.ContainsKey(playerId)) {
				foreach(KeyValuePair<int, PlayerSkills.PlayerSkillState> pss in giObj.skill.playerSkills[playerId].skillState) {
					int skillId = pss.Value.skillId;
					int skillLevel = pss.Value.skillLevel;
					// プレイヤー持たせ
					 
					if(! giObj.members.ContainsKey(playerId)) {
						skillLevel = pss.Value.skillLevelInitial;
					}
					if(skillLevel <= 0) {
						continue;
					}
					GameObject goPl = (GameObject)Instantiate(prefab, conT.position, conT.rotation);
					PlayerSkillButton PSB = goPl.transform.GetComponent<PlayerSkillButton>();
					PSB.btnPlayerSkillId = skillId;
					goPl.transform.SetParent(conT, false);
					// スキルのデータをセットさせる
					SkillMaster sMst = giObj.skill.skillMaster[skillId][skillLevel];
					goPl.transform.FindChild("SkillName").GetComponent<Text>().text = sMst.skillName; // 名前
				}
			}
		}
	}
	
	/* 習得可能な選手スキルのオブジェクトを作る */
	public IEnumerator	getPlayerCanGetSkillData(int playerId) {
		// Only refreshes the player's skills in GameInfo; no UI objects are made here.
		RequestClass rcObj = RequestClass.getRequestClass();

		yield return StartCoroutine(giObj.skill.getMemberSkills(playerId.ToString()));
	}
	
	/* スキル強化パネルを開く */
	public void OpenMurtonNotePanel() {
		canvasMemberCards.transform.FindChild("MurtonNotePanel").gameObject.SetActive(true);
	}
	
	/* スキル強化パネルを閉じる */
	public void CloseMurtonNotePanel() {
		canvasMemberCards.transform.FindChild("MurtonNotePanel").gameObject.SetActive(false);
	}
	
	/* スキル一覧表を開く */
	public void OpenSkillTrainingPanel() {
		// The skill buttons are refreshed before the list panel becomes visible.
		trainingManager.updateBtnGetSkill();
		canvasMemberCards.transform.FindChild("SkillTrainingPanel").gameObject.SetActive(true);
	}
	
	/* スキル一覧表を閉じる */
	public void CloseSkillTrainingPanel() {
		canvasMemberCards.transform.FindChild("SkillTrainingPanel").gameObject.SetActive(false);
	}

	/* buttons - タブ切り替え１ */
	public void OnTabButton1(int tab) {
		// Tab id 1 resets the parameter panel and 2 the skill panel to the default tab. Any other
		// id leaves type at 0, so OnTabChange does nothing.
		int type = 0;
		if(tab == PARAM_TAB) {
			paramTabVal = DEFAULT_TAB_VALUE;
			type = PARAM_TAB;
		}
		else if(tab == SKILL_TAB) {
			skillTabVal = DEFAULT_TAB_VALUE;
			type = SKILL_TAB;
		}
		OnTabChange(type);
	}
	/* buttons - タブ切り替え２ */
	public void OnTabButton2(int tab) {
		int type = 0;
		if(tab == PARAM_TAB) {
			paramTabVal = MAX_TAB_VALUE;
			type = PARAM_TAB;
		}
		else if(tab == SKILL_TAB) {
			skillTabVal = MAX_TAB_VALUE;
			type = SKILL_TAB;
		}
		OnTabChange(type);
	}
	
	/* タブの変更 */
	public void OnTabChange(int type) {
		// For the parameter panel, the current and max texts for technique and power are swapped
		// as pairs so only one set is visible.
		if(type == PARAM_TAB) {
			if(playerDetailObj != null) {
				Transform paramPnlT = playerDetailObj.transform.FindChild("ParameterPnl");
				OnTabImageSet(paramPnlT, type);
				// +巧打力
				GameObject objTecRank_0 = paramPnlT.transform.FindChild("ParamBase/TecImg/technique_rank").gameObject;
				GameObject objTecRank_1 = paramPnlT.transform.FindChild("ParamBase/TecImg/technique_max_rank").gameObject;
				GameObject objTecVal_0 = paramPnlT.transform.FindChild("ParamBase/TecImg/technique_val").gameObject;
				GameObject objTecVal_1 = paramPnlT.transform.FindChild("ParamBase/TecImg/technique_max_val").gameObject;
				if(paramTabVal == MAX_TAB_VALUE) {
					objTecRank_0.SetActive(false);
					objTecRank_1.SetActive(true);
					objTecVal_0.SetActive(false);
					objTecVal_1.SetActive(true);
				}
				else {
					objTecRank_0.SetActive(true);
					objTecRank_1.SetActive(false);
					objTecVal_0.SetActive(true);
					objTecVal_1.SetActive(false);
				}
				// +長打力
				GameObject objPowRank_0 = paramPnlT.transform.FindChild("ParamBase/PowImg/power_rank").gameObject;
				GameObject objPowRank_1 = paramPnlT.transform.FindChild("ParamBase/PowImg/power_max_rank").gameObject;
				GameObject objPowVal_0 = paramPnlT.transform.FindChild("ParamBase/PowImg/power_val").gameObject;
				GameObject objPowVal_1 = paramPnlT.transform.FindChild("ParamBase/PowImg/power_max_val").gameObject;
				if(paramTabVal == MAX_TAB_VALUE) {
					objPowRank_0.gameObject.SetActive(false);
					objPowRank_1.SetActive(true);
					objPowVal_0.SetActive(false);
					objPowVal_1.SetActive(true);
				}
				else {
					objPowRank_0.SetActive(true);
					objPowRank_1.SetActive(false);
					objPowVal_0.SetActive(true);
					objPowVal_1.SetActive(false);
				}
			}
		}
		else if(type == SKILL_TAB) {
			GameObject skillPnlMax = null, skillPnlDefault = null;
			Transform skillPnlT = playerDetailObj.transform.FindChild("SkillPnl");
			// For the skill panel, the tab images are updated and exactly one of the two skill
			// lists is left active.
			OnTabImageSet(skillPnlT, type);
			skillPnlMax = playerDetailObj.transform.FindChild("SkillPnl/SkillBaseMax").gameObject;
			skillPnlDefault = playerDetailObj.transform.FindChild("SkillPnl/SkillBase").gameObject;
			
			if(skillTabVal == MAX_TAB_VALUE && skillPnlMax != null && skillPnlDefault != null) {
				skillPnlMax.SetActive(true);
				skillPnlDefault.SetActive(false);
			}
			
			if(skillTabVal == DEFAULT_TAB_VALUE && skillPnlMax != null && skillPnlDefault != null) {
				skillPnlMax.SetActive(false);
				skillPnlDefault.SetActive(true);
			}
		}
	}
	
	/* タブボタンの画像の変更 */
	public void OnTabImageSet(Transform panelT, int type) {
		Image tabBtnImg1 = panelT.FindChild("TabBtn1").gameObject.GetComponent<Image>();
		Image tabBtnImg2 = panelT.FindChild("TabBtn2").gameObject.GetComponent<Image>();
		// && binds tighter than ||, so the max-tab images show when the parameter panel is on max
		// or the skill panel is on max, each checked only for its own panel.
		if(paramTabVal == MAX_TAB_VALUE && type == PARAM_TAB || skillTabVal == MAX_TAB_VALUE && type == SKILL_TAB) {
			tabBtnImg1.sprite = Resources.Load<Sprite>("img/Team/tab_now_off");
			tabBtnImg2.sprite = Resources.Load<Sprite>("img/Team/tab_max_on");
		}else{
			tabBtnImg1.sprite = Resources.Load<Sprite>("img/Team/tab_now_on");
			tabBtnImg2.sprite = Resources.Load<Sprite>("img/Team/tab_max_off");
		}
	}
	
	/* 選手詳細画面を閉じる */
	public void ClosePlayerDetailPanel() {
		// Start calls this after playerDetailObj is found, so on the first call it closes the
		// panel and resets everything before any list loads.
		if(playerDetailObj != null) {
			//リセットを入れると値が全て消える -> Team → Skillに入る時値が消える
			btnSortObj.SetActive(true);
			// 詳細を非表示にする
			playerDetailObj.SetActive(false);
			// 詳細の初期化
			ResetDetailData();
			// The card plates come back and the title sprite is chosen by mode, as in Start.
			getMaxLevelSkillCount = 0;
			// カード表示
			GameObject bgPlate = canvasMemberCards.transform.FindChild("BGPlate").gameObject;
			GameObject basePlate = canvasMemberCards.transform.FindChild("BasePlate").gameObject;
			bgPlate.SetActive(true);
			basePlate.SetActive(true);
			pageTile = titlePanelObj.transform.FindChild("Title").GetComponent<Text>();
			if(modePlayerList == MODE_TEAM_MEMBERS) {
				pageTitleImage.sprite = TitleMemberSprite;
				titlePanelObj.SetActive(true);
			}
			else if(modePlayerList == MODE_NOT_MEMBERS) {
				pageTitleImage.sprite = TitleMemberScoutSprite;
				titlePanelObj.SetActive(true);
			}
			else {
				pageTitleImage.sprite = TitleMemberListSprite;
				titlePanelObj.SetActive(true);
			}
		}
	}
	
	/* 詳細画面を閉じた時の初期化 */
	public void ResetDetailData() {
		// Both tabs go back to the default; OnTabButton1 also refreshes their images and visible
		// texts.
		OnTabButton1(PARAM_TAB);
		OnTabButton1(SKILL_TAB);
		
		//Active管理 表示／非表示
		if(playerDetailObj != null) {
			// Clears texts by child name, so the children named below (including ballistic_val and
			// condition_val) must exist when their parent is present.
			foreach (Transform child in playerDetailObj.transform) {
				if(child.gameObject.name == "PlayerImg") {
					RawImage rImg = child.gameObject.GetComponent<RawImage>();
					rImg.texture = null;
				}
				else if(child.gameObject.name == "ProfilePnl") {
					child.FindChild("Name").gameObject.GetComponent<Text>().text = string.Empty;
					child.FindChild("Number").gameObject.GetComponent<Text>().text = string.Empty;
					child.FindChild("PlayStyle").gameObject.GetComponent<Text>().text = string.Empty;
					child.FindChild("BodyData1").gameObject.GetComponent<Text>().text = string.Empty;
					child.FindChild("BodyData2").gameObject.GetComponent<Text>().text = string.Empty;
				}
				else if(child.gameObject.name == "ParameterPnl") {
					GameObject paramObj = child.FindChild("ParamBase").gameObject;
					foreach(Transform pam in paramObj.transform) {
						if(pam.gameObject.name == "TecImg") {
							pam.FindChild("technique_rank").gameObject.GetComponent<Text>().text = string.Empty;
							pam.FindChild("technique_max_rank").gameObject.GetComponent<Text>().text = string.Empty;
							pam.FindChild("technique_val").gameObject.GetComponent<Text>().text = string.Empty;
							pam.FindChild("technique_max_val").gameObject.GetComponent<Text>().text = string.Empty;
						}
						if(pam.gameObject.name == "PowImg") {
							pam.FindChild("power_rank").gameObject.GetComponent<Text>().text = string.Empty;
							pam.FindChild("power_max_rank").gameObject.GetComponent<Text>().text = string.Empty;
							pam.FindChild("power_val").gameObject.GetComponent<Text>().text = string.Empty;
							pam.FindChild("power_max_val").gameObject.GetComponent<Text>().text = string.Empty;
						}
						if(pam.gameObject.name == "blsImg") {
							pam.FindChild("ballistic_val").gameObject.GetComponent<Text>().text = string.Empty;
						}
						if(pam.gameObject.name == "ConImg") {
							pam.FindChild("condition_val").gameObject.GetComponent<Text>().text = string.Empty;
						}
					}
				}else if(child.gameObject.name == "TrainingPnl" && isTrainingStat == 1) {
					foreach(Transform pam in child.transform) {
						if(pam.gameObject.name == "ExpVal") {
							Debug.Log(pam.gameObject.name);
							pam.gameObject.GetComponent<Text>().text = string.Empty;
						}
					}
				}
			}
		}
		// Zero tells returnFromTeamMember that no detail panel is open.
		selectedPlayerId = 0;
	}

	/* 投げ手/うち手の取得 */
	public string getDominantSide(int dominantBatValue) {
		// Used for both the throwing and batting sides despite the parameter name.
		string d = string.Empty;
		switch(dominantBatValue) {
		case DOM_RIGHT:
			d = "右";
			break;
		case DOM_LEFT:
			d = "左";
			break;
		case DOM_BOTH:
			d = "両";
			break;
		default:
			break;
		}
		return d;
	}
	
	public string getBallisticText(int ballisticValue) {
		// Returns an empty string for unknown codes; getPlayerDetailData compares this text to
		// choose a sprite.
		string b = string.Empty;
		switch(ballisticValue){
		case BALLISTIC_LOW:
			b = "低";
			break;
		case BALLISTIC_MEDIUM:
			b = "中";
			break;
		case BALLISTIC_HIGH:
			b = "高";
			break;
		default: break;
		}
		return b;
	}
	
	public void decideOrder() {
		// Button entry point: assigns selectedPlayerId to the order slot held in editOrder and
		// editPos.
		StartCoroutine(setPlayerToOrder());
	}
	
	private IEnumerator	setPlayerToOrder() {
		// Waits for GameInfo to save the order, then finds the object tagged ButtonController and
		// calls its ButtonGoEditTeam method by name through SendMessage. FindGameObjectWithTag
		// returns null when no object has the tag.
		yield return StartCoroutine(giObj.setTeamOrder(editOrder, editPos, selectedPlayerId));
		GameObject goButton = GameObject.FindGameObjectWithTag("ButtonController").gameObject;
		goButton.SendMessage("ButtonGoEditTeam");
	}

	public void returnFromTeamMember() {
		// Back button. With a player selected it only closes the detail. Otherwise scouting opened
		// from the shop returns to the shop and clears isBuyPlayer, order editing outside training
		// returns to team editing, and every other case goes to the team screen.
		if(selectedPlayerId != 0) {
			ClosePlayerDetailPanel();
		}
		else {
			GameObject goButton = GameObject.FindGameObjectWithTag("ButtonController").gameObject;
			if(modePlayerList == MODE_NOT_MEMBERS && isTrainingStat == 0 && giObj.menuType == GameInfo.MENU_TYPE_SHOP) {
				giObj.isBuyPlayer = false;
				goButton.SendMessage("ButtonGoShop");
			}else if(modePlayerList == MODE_TEAM_MEMBERS && isTrainingStat == 0) {
				goButton.SendMessage("ButtonGoEditTeam");
			}
			else {
				goButton.SendMessage("ButtonGoTeam");
			}
		}
	}
}
