/*
 * Runs the tutorial scene as a series of seven UI plates: the shown plate sits at anchored
 * position (0,0) and the one left behind is moved to y -1280. Progress is kept as tutorialState in
 * the local data file. Start restores the plate for the saved state, and ButtonGoTutorial advances
 * plates and raises the state through ToNextTutrialFlg. At the input step, plate 2's fields are
 * read, validated and sent to the server by _registUserName. Once that succeeds, GetDefaultMembers
 * creates the starting team on the server, saves its order locally and loads member images onto
 * plates 6 and 7.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class Tutorial : MonoBehaviour
{
	/// <summary>
	/// The plate currently on screen; prevPlate and nextPlate are the pair whose positions each
	/// step swaps.
	/// </summary>
	[SerializeField] private GameObject nowTutorialPlate;
	GameObject tutorialPlate1;
	GameObject tutorialPlate2;
	GameObject tutorialPlate3;
	GameObject tutorialPlate4;
	GameObject tutorialPlate5;
	GameObject tutorialPlate6;
	GameObject tutorialPlate7;
	[SerializeField] GameObject prevPlate;
	[SerializeField] GameObject nextPlate;
	Canvas canvas;
	[NonSerialized] private GameInfo giObj;
	[SerializeField] int userDominantArm;
	[SerializeField] int userDominantBat;
	[SerializeField] int userPosition;
	private string errMsg = string.Empty;
	[SerializeField] private string userPlayerName = string.Empty;
	[SerializeField] private string userPlayerRomanName = string.Empty;
	[SerializeField] private string userBackNumber = string.Empty;
	/// <summary>
	/// Defaults to the minimum height, 150, and weight 65, so untouched fields pass the 50 to 255
	/// weight check and the 150 to 255 height check.
	/// </summary>
	[SerializeField] private int userHeight = UserMinHeigh;
	[SerializeField] private int userWeight = 65;
	const int UserMinHeigh = 150;
	/// <summary>
	/// Integer division: 150 / 3 gives a minimum weight of 50.
	/// </summary>
	const int UserMinWeight = UserMinHeigh / 3;
	const int UserMaxHeigh = 255;
	const int UserMaxWeight = UserMaxHeigh;
	GameObject alertInputPnl;
	/// <summary>
	/// Set only after GetDefaultMembers has loaded the member images; until then the step from
	/// plate 5 to plate 6 does nothing.
	/// </summary>
	bool existPlayerImg = false;
	bool existLeaderImg = false;
	/// <summary>
	/// The team's player_id1 from createInitialMember, used as a key into giObj.members to pick the
	/// plate 7 image.
	/// </summary>
	int leaderPlayerId = 0;

	void Start ()
	{
		this.giObj = GameInfo.getGameInfo();
		if (null == this.giObj) {
			// No return follows, so the rest of Start still runs; later uses of giObj are guarded
			// by null checks.
			Application.LoadLevel("Logo");
		}
		this.canvas = GameObject.Find ("CanvasTutorialUI").GetComponent<Canvas> ();
		this.tutorialPlate1 = GameObject.Find ("TutorialPlate1");
		this.tutorialPlate2 = GameObject.Find ("TutorialPlate2");
		this.tutorialPlate3 = GameObject.Find ("TutorialPlate3");
		this.tutorialPlate4 = GameObject.Find ("TutorialPlate4");
		this.tutorialPlate5 = GameObject.Find ("TutorialPlate5");
		this.tutorialPlate6 = GameObject.Find ("TutorialPlate6");
		this.tutorialPlate7 = GameObject.Find ("TutorialPlate7");
		this.alertInputPnl = this.canvas.transform.FindChild ("AlertInputPanel").gameObject;
		//初期はTutorialPlate2が表示されるので初期データとして右投げ右打ち二塁を入れておく
		if (null != this.tutorialPlate2) {			
			this.userDominantArm = GameInfo.DOM_ARM_RIGHT;
			this.userDominantBat= GameInfo.DOM_BAT_RIGHT;
			this.userPosition = GameInfo.POSITION_OUTFIELD;
			// Stance 5 is right arm and right bat. These two calls also write the plate 2 labels
			// and close the hand and position panels.
			this.SelectDominantStanceValue (5);
			this.SelectPositionValue (GameInfo.POSITION_OUTFIELD);
			//プレースホルダーにデフォルト値を設定
			this.tutorialPlate2.transform.FindChild ("HeightInputField").GetComponent<InputField>().text = this.userHeight.ToString();
			this.tutorialPlate2.transform.FindChild ("WeightInputField").GetComponent<InputField>().text = this.userWeight.ToString();
		}
		//初期状態は非表示に
		if (null != this.tutorialPlate6) {			
			this.tutorialPlate6.transform.FindChild ("TextPlate").gameObject.SetActive (false);
		}
		if (null != this.giObj) {
			// From the draft state on, the name is already registered, so it is read back from the
			// local file and placed into the plate dialogue.
			if (this.giObj.localData.tutorialState >= GameInfo.TUTORIAL_DRAFT) {
				this.ReadLocalUserData ();
				ChangeNameOfSerif ();
			}
			// States 3 and 4 lead to plate 6, which needs the member images, so they are fetched
			// again after a restart.
			if (this.giObj.localData.tutorialState == GameInfo.TUTORIAL_DRAFT || this.giObj.localData.tutorialState == GameInfo.TUTORIAL_TEAM_MEMBER) {
				StartCoroutine(GetDefaultMembers ());
			}
			if (this.giObj.localData.tutorialState >= GameInfo.TUTORIAL_START) {
				// Maps the saved state to its plate. A state with no case leaves the plate fields
				// at their serialized values.
				switch (this.giObj.localData.tutorialState) {
				case GameInfo.TUTORIAL_START:
					this.nowTutorialPlate = this.tutorialPlate1;
					break;
				case GameInfo.TUTORIAL_USER_INPUT:
					this.prevPlate = this.tutorialPlate1;
					this.nextPlate = this.tutorialPlate2;
					this.nowTutorialPlate = this.tutorialPlate2;
					break;
				case GameInfo.TUTORIAL_DRAFT:
					this.prevPlate = this.tutorialPlate2;
					this.nextPlate = this.tutorialPlate3;
					this.nowTutorialPlate = this.tutorialPlate3;
					break;
				case GameInfo.TUTORIAL_TEAM_MEMBER:
					// Resuming at the team-member step hides plate 5 and shows plate 6.
					this.prevPlate = this.tutorialPlate5;
					this.nextPlate = this.tutorialPlate6;
					this.nowTutorialPlate = this.tutorialPlate6;
					break;
				case GameInfo.TUTORIAL_PRE_BATTING:
					this.prevPlate = this.tutorialPlate6;
					this.nextPlate = this.tutorialPlate7;
					this.nowTutorialPlate = this.tutorialPlate7;
					break;
				}
				if (this.giObj.localData.tutorialState > GameInfo.TUTORIAL_START) {
					// Hides the previous plate and shows the next one, the same move
					// ButtonGoTutorial makes on each step.
					this.prevPlate.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (0, -1280);
					this.nextPlate.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (0, 0);
				}
			}
			this.giObj.userTutorialFlg = this.giObj.localData.tutorialState;
		}
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public void ButtonGoTutorial ()
	{		
		// The old nextPlate is the plate now on screen; the draft branch compares against it to
		// tell which of plates 3 to 5 is showing.
		this.nowTutorialPlate = this.nextPlate;
		bool targetFlg = true;
		switch (this.giObj.localData.tutorialState) {
		case GameInfo.TUTORIAL_START:
			this.prevPlate = this.tutorialPlate1;
			this.nextPlate = this.tutorialPlate2;
			//学習フラグを２に
			ToNextTutrialFlg (GameInfo.TUTORIAL_USER_INPUT);
			this.nowTutorialPlate = this.tutorialPlate2;
			break;
		case GameInfo.TUTORIAL_USER_INPUT:
			SetInputUserData ();
			// On failure the alert shows the joined messages and the method returns before any
			// plate moves, so the state stays at user input.
			if (!userDataInputValidate ()) {
				Debug.Log (this.errMsg);
				this.alertInputPnl.transform.FindChild ("HandWindow/TextArea/Text").GetComponent<Text> ().text = this.errMsg;
				this.alertInputPnl.SetActive (true);
				return;
			}
			this.prevPlate = this.tutorialPlate2;
			this.nextPlate = this.tutorialPlate3;
			this.nowTutorialPlate = this.tutorialPlate3;
			//入力情報を元にDBに挿入。
			this.tutorialPlate2.transform.FindChild ("OkButton").GetComponent<Button> ().interactable = false;
			this.ButtonRegName ();
			// The plates move in _registUserName only after the server accepts the name, not here.
			targetFlg = false;
			break;
		case GameInfo.TUTORIAL_DRAFT:
			if (nowTutorialPlate == this.tutorialPlate3) {
				this.prevPlate = this.tutorialPlate3;
				this.nextPlate = this.tutorialPlate4;
				this.nowTutorialPlate = this.tutorialPlate4;
			} else if (nowTutorialPlate == this.tutorialPlate4) {
				this.prevPlate = this.tutorialPlate4;
				this.nextPlate = this.tutorialPlate5;
				this.nowTutorialPlate = this.tutorialPlate5;
			}else if( nowTutorialPlate == this.tutorialPlate5 ){
				// With the images not yet loaded, the press is ignored and the player must press
				// again later.
				if(!existPlayerImg){
					targetFlg = false;
				}else{
					this.prevPlate = this.tutorialPlate5;
					this.nextPlate = this.tutorialPlate6;
					ToNextTutrialFlg (GameInfo.TUTORIAL_TEAM_MEMBER);
					this.nowTutorialPlate = this.tutorialPlate6;
				}
			}
			break;
		case GameInfo.TUTORIAL_TEAM_MEMBER:
			this.prevPlate = this.tutorialPlate6;
			this.nextPlate = this.tutorialPlate7;
			ToNextTutrialFlg (GameInfo.TUTORIAL_PRE_BATTING);
			this.nowTutorialPlate = this.tutorialPlate7;
			break;
		case GameInfo.TUTORIAL_PRE_BATTING:
			this.prevPlate = this.tutorialPlate7;
			this.nextPlate = null;
			// The scene resumed at this state has nextPlate set to plate 7, so nowTutorialPlate is
			// plate 7 here and the Batting scene loads.
			if(nowTutorialPlate == this.tutorialPlate7){
				ToNextTutrialFlg (GameInfo.TUTORIAL_BATTING);
				Application.LoadLevel ("Batting");
				return;
			}
			break;
		}
		if (targetFlg) {
			this.prevPlate.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (0f, -1280f, 0f);
			// A null nextPlate is reached only from the pre-batting case when plate 7 is not
			// showing; in the scene named Tutorial1 the state becomes batting and Tutorial2 loads.
			if (null == this.nextPlate) {
				if(Application.loadedLevelName == "Tutorial1"){
					ToNextTutrialFlg (GameInfo.TUTORIAL_BATTING);
					Application.LoadLevel ("Tutorial2");
				}
			} else {
				this.nextPlate.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (0f, 0f, 0f);
			}
		}
	}

	/// <summary>
	/// Reads the name from giObj.localData, so it must run after the name is stored there, as
	/// _registUserName does.
	/// </summary>
	public void ChangeNameOfSerif ()
	{
		string userName = this.giObj.localData.userName;
		this.canvas.transform.FindChild ("TutorialPlate3/TextPlate/Text").GetComponent<Text> ().text = "第１巡選択希望選手\n\n" + userName;
		this.canvas.transform.FindChild ("TutorialPlate5/TextPlate/Text").GetComponent<Text> ().text = "君が大物ルーキーの" +userName +"か！\n即戦力として１軍で頑張って貰うよ！\n\nでは今から一緒に行動を共にする\nグループのメンバーを発表するぞ！";
		this.canvas.transform.FindChild ("TutorialPlate7/TextPlate/Text").GetComponent<Text> ().text = userName+"！\nこれから宜しくな！\n\n\t分からない事があったら\n\t俺達に何でも相談してくれよ！";
	}

	public void ButtonRegName ()
	{
		if (null != this.giObj) {
			// Registration runs as a coroutine over later frames, so ButtonGoTutorial returns
			// before the server replies.
			StartCoroutine (this._registUserName ());
		}
	}

	/// <summary>
	/// Registers the name on the server, then sets state 3 and moves the plates. A "false" reply
	/// is shown in the message box and the OK button is enabled again, so the player can retry.
	/// </summary>
	IEnumerator _registUserName ()
	{
		RequestClass rcObj = RequestClass.getRequestClass();
		string urlPath = "tigers/if.php?action=setUserName";
		// The name goes through ToJsonString so quotes in it stay valid JSON; the user id is
		// joined as a bare number.
		string paramSetJson = "{\"user_id\":" + this.giObj.localData.userId + ", \"user_name\":" + ToJsonString (this.userPlayerName) + "}";
		rcObj.clearResult ();
		yield return StartCoroutine (rcObj.serverRequest (urlPath, paramSetJson, string.Empty, string.Empty, true, false));
		string getJson = rcObj.getResult ();
		// Only the exact reply "false" counts as failure; any other reply is treated as success.
		if ("false" == getJson) {
			this.tutorialPlate2.transform.FindChild ("OkButton").GetComponent<Button> ().interactable = true;
			MessageBox.getMsgBox ().displayMsgBox ("ユーザー登録に失敗しました。", null);
			yield break;
		}
		//正理にネーム登録を記録しておく
		this.giObj.localData.userName = this.userPlayerName;
		//最初のセリフのプレイヤーネームを変更する
		ChangeNameOfSerif ();
		// Uses the prevPlate and nextPlate that ButtonGoTutorial set to plates 2 and 3 before
		// starting this coroutine.
		ToNextTutrialFlg (GameInfo.TUTORIAL_DRAFT);
		this.prevPlate.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (0f, -1280f, 0f);
		this.nextPlate.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (0f, 0f, 0f);
		StartCoroutine (GetDefaultMembers ());
	}

	/// <summary>
	/// Runs in order: the team is created and leaderPlayerId set, then player data and images are
	/// loaded into giObj.members, and then the leader's large image goes onto plate 7.
	/// </summary>
	IEnumerator GetDefaultMembers(){
		yield return StartCoroutine (this.createInitialMember ());
		yield return StartCoroutine (this.setInitialMemberImg ());
		this.existPlayerImg = true;
		string imgFile = this.giObj.members [this.leaderPlayerId].playerImg;
		RawImage objRawImage = this.tutorialPlate7.transform.FindChild ("PlayerImg").GetComponent<RawImage> ();
		RequestClass rcObj = RequestClass.getRequestClass ();
		yield return StartCoroutine(this.giObj.getOnePlayerBigRawImageData (rcObj, objRawImage, imgFile, 0, 0));
		this.existLeaderImg = true;
	}

	/**
	 * 選手名等を元に初期オーダーを作成し、ローカルデータに記録する
	 */
	IEnumerator createInitialMember ()
	{
		string backNum = "999";
		if (null != this.giObj) {
			RequestClass rcObj = RequestClass.getRequestClass ();
			string urlPath = "tigers/if.php?action=createInitialMember";
			string paramJson = "{\"user_id\":" + this.giObj.localData.userId + ", \"user_name\":" + ToJsonString (this.userPlayerName) + ", \"registered_name\":" + ToJsonString (this.userPlayerRomanName) + ", \"back_number\":" + ToJsonString (this.userBackNumber) + ", \"dominant_arm\":\"" + userDominantArm + "\", \"dominant_bat\":\"" + userDominantBat + "\", \"position\":\"" + userPosition + "\", \"height\":\"" + this.userHeight + "\", \"weight\":\"" + this.userWeight + "\"}";
			rcObj.clearResult ();
			yield return StartCoroutine (rcObj.serverRequest (urlPath, paramJson, string.Empty, string.Empty, true, false));
			string getMemberJson = rcObj.getResult ();
			// The reply must hold order_number, player_id1 to player_id4 and status as integers,
			// because each is cast straight to int.
			JsonData memberJson = JsonMapper.ToObject (getMemberJson);

			// Creates an empty main order when none exists, so that setMainTeamOrder has one to
			// fill.
			if (null == this.giObj.localData.getMainTeamOrder ()) {
				this.giObj.localData.initTeamOrder ();
			}
			this.giObj.localData.setMainTeamOrder ((int)memberJson ["order_number"],(int)memberJson ["player_id1"],(int)memberJson ["player_id2"],(int)memberJson ["player_id3"],(int)memberJson ["player_id4"],(int)memberJson ["status"] );
			// Written to the file right away, so a restart in the draft or team-member state still
			// has the order.
			StorageClass.writeLocalData<LocalData> ( GameInfo.LOCAL_DATA_FILE, this.giObj.localData );
			this.leaderPlayerId = (int)memberJson ["player_id1"];
		}
	}

	private IEnumerator setInitialMemberImg(){
		if (null == this.giObj) {
			// Because this is an iterator, the exception is raised when the coroutine is first
			// stepped, not when the method is called.
			throw new System.Exception ("ゲーム情報が正しくありません。");
		}
		TeamOrder to = this.giObj.localData.getMainTeamOrder();
		int [] playerIds = new int[]{ to.playerIds [0], to.playerIds [1], to.playerIds [2], to.playerIds [3] };
		yield return StartCoroutine( this.giObj.getPlayerData (playerIds) );
		RequestClass rcObj = RequestClass.getRequestClass();
		int imgPos = 1;
		string serif = string.Empty;
		GameObject serifObj = this.canvas.transform.FindChild ("TutorialPlate6/TextPlate/Text").gameObject;
		serifObj.GetComponent<Text> ().text = string.Empty;

		// Members fill MemberImage1, MemberImage2 and so on in the order the values come out of
		// giObj.members.
		foreach( Player pl in this.giObj.members.Values ){
			// 1選手分の情報（image, name, hand, midd, clutch）
			string jpgFile = "/img/player/" + this.giObj.addImageFilePostfix( pl.playerImg );
			var urlPath = "tigers/if.php?action=getImg";
			var paramJson = "{\"img\":" + ToJsonString (jpgFile) + "}";
			yield return StartCoroutine( rcObj.getImageBinary(jpgFile, urlPath, paramJson) );
			// 画像
			RawImage ri = this.canvas.transform.FindChild ("TutorialPlate6/MemberImage" + imgPos).GetComponent<RawImage> ();
			ri.texture = rcObj.getTexture2D (128, 128);
			string excMk = "！ ";
			// Every second name ends in a line break, so the names come in pairs, e.g. "A！ B！ \nC！
			// D！ \n".
			string lnBk = imgPos % 2 == 0 ? "\n" : string.Empty;
			serif = serif + pl.playerName + excMk + lnBk;
			imgPos++;
		}
		// Each child of plate 6 other than TextPlate gets an opaque white tint, which shows its
		// loaded image; each of them must have a RawImage.
		foreach(Transform mem in this.tutorialPlate6.transform){
			if (mem.gameObject.name != "TextPlate") {
				mem.GetComponent<RawImage>().color = new Vector4 (1f, 1f, 1f, 1f);
			}
		}
		serifObj.GetComponent<Text> ().text = serif + "\n\nこのメンバーで\nしっかり頑張ってくれよ！";
		// Shows the text plate that Start hid.
		this.tutorialPlate6.transform.FindChild ("TextPlate").gameObject.SetActive (true);
	}

	public void OpenHandVisible ()
	{
		this.canvas.transform.FindChild ("HandPanel").gameObject.SetActive (true);
	}

	public void ClosehandVisible ()
	{
		this.canvas.transform.FindChild ("HandPanel").gameObject.SetActive (false);
	}

	/// <summary>
	/// Values 1 to 3 mean a left arm and 4 to 6 a right arm, each with a left, right or both-sides
	/// bat in that order; for example 4 gives "右投左打". Any other value stores 0 for both and the
	/// label "投打".
	/// </summary>
	public void SelectDominantStanceValue (int selectedNum)
	{
		string resultValue = string.Empty;
		int armValue = 0;
		string batValue = string.Empty;
		int batSideValue = 0;
		switch (selectedNum) {
		case 1:
			resultValue = "左";
			batValue = "左";
			armValue = GameInfo.DOM_ARM_LEFT;
			batSideValue = GameInfo.DOM_BAT_LEFT;
			break;
		case 2:
			resultValue = "左";
			batValue = "右";
			armValue = GameInfo.DOM_ARM_LEFT;
			batSideValue = GameInfo.DOM_BAT_RIGHT;
			break;
		case 3:
			resultValue = "左";
			batValue = "両";
			armValue = GameInfo.DOM_ARM_LEFT;
			batSideValue = GameInfo.DOM_BAT_BOTH;
			break;
		case 4:
			resultValue = "右";
			batValue = "左";
			armValue = GameInfo.DOM_ARM_RIGHT;
			batSideValue = GameInfo.DOM_BAT_LEFT;
			break;
		case 5:
			resultValue = "右";
			batValue = "右";
			armValue = GameInfo.DOM_ARM_RIGHT;
			batSideValue = GameInfo.DOM_BAT_RIGHT;
			break;
		case 6:
			resultValue = "右";
			batValue = "両";
			armValue = GameInfo.DOM_ARM_RIGHT;
			batSideValue = GameInfo.DOM_BAT_BOTH;
			break;
		}
		this.tutorialPlate2.transform.FindChild ("HandResult").GetComponent<Text> ().text = resultValue + "投" + batValue + "打";
		this.userDominantArm = armValue;
		this.userDominantBat = batSideValue;
		this.ClosehandVisible ();
	}

	public void OpenPositionVisible ()
	{
		this.canvas.transform.FindChild ("PositionPanel").gameObject.SetActive (true);
	}

	public void ClosePositionVisible ()
	{
		this.canvas.transform.FindChild ("PositionPanel").gameObject.SetActive (false);
	}

	/// <summary>
	/// An unknown value leaves the label empty but is still stored as userPosition.
	/// </summary>
	public void SelectPositionValue (int selectedNum)
	{
		string resultValue = string.Empty;
		int numValue = 0;
		switch (selectedNum) {
		case GameInfo.POSITION_CATCHER:
			resultValue = "捕手";
			break;
		case GameInfo.POSITION_INFIELD:
			resultValue = "内野手";
			break;
		case GameInfo.POSITION_OUTFIELD:
			resultValue = "外野手";
			break;
		}
		this.tutorialPlate2.transform.FindChild ("PositionResult").GetComponent<Text> ().text = resultValue;
		this.userPosition = selectedNum;
		this.ClosePositionVisible ();
	}

	public void CloseAlertInputVisible ()
	{
		this.alertInputPnl.SetActive (false);
		// ButtonGoTutorial builds the message again on the next failed check.
		this.errMsg = string.Empty;
	}

	private void SetInputUserData ()
	{
		this.canvas = GameObject.Find ("CanvasTutorialUI").GetComponent<Canvas> ();
		// Reads the Text child of each input field, i.e. the text the field displays.
		this.userPlayerName = this.canvas.transform.FindChild ("TutorialPlate2/NameInputField/Text").GetComponent<Text> ().text;
		this.userPlayerRomanName = this.canvas.transform.FindChild ("TutorialPlate2/RomajiInputField/Text").GetComponent<Text> ().text;
		this.userBackNumber = this.canvas.transform.FindChild ("TutorialPlate2/NumberInputField/Text").GetComponent<Text> ().text;
		// Empty text keeps the previous value; other text goes through int.Parse, or
		// Convert.ToInt32 for weight, and either throws on text that is not an integer.
		this.userHeight = this.canvas.transform.FindChild ("TutorialPlate2/HeightInputField/Text").GetComponent<Text> ().text == string.Empty ? this.userHeight : int.Parse(this.canvas.transform.FindChild("TutorialPlate2/HeightInputField/Text").GetComponent<Text>().text);
		this.userWeight = this.canvas.transform.FindChild ("TutorialPlate2/WeightInputField/Text").GetComponent<Text> ().text == string.Empty ? this.userWeight : Convert.ToInt32( this.canvas.transform.FindChild("TutorialPlate2/WeightInputField/Text").GetComponent<Text>().text);
	}

	/// <summary>
	/// Each message is added only if its check fails, and sepLine is computed again before each one
	/// so only messages after the first start with a newline. An empty name with height 300 gives
	/// the name message, a newline, then the 150 to 255 height message.
	/// </summary>
	private bool userDataInputValidate ()
	{
		if (this.userPlayerName == string.Empty || this.userPlayerRomanName == string.Empty || this.userBackNumber == string.Empty || this.userHeight < Tutorial.UserMinHeigh || this.userHeight > Tutorial.UserMaxHeigh || this.userWeight <  Tutorial.UserMinWeight || this.userWeight > Tutorial.UserMaxWeight) {
			string sepLine = string.Empty;					
			this.errMsg = this.userPlayerName == string.Empty ? "名前を入力してください" : string.Empty;
			sepLine = this.errMsg == string.Empty ? string.Empty : "\n";
			this.errMsg += this.userPlayerRomanName == string.Empty ? sepLine + "ローマ字名を入力してください" : string.Empty;
			sepLine = this.errMsg == string.Empty ? string.Empty : "\n";
			this.errMsg += this.userBackNumber == string.Empty ? sepLine + "背番号を入力してください" : string.Empty;
			sepLine = this.errMsg == string.Empty ? string.Empty : "\n";
			this.errMsg += string.Empty;
			sepLine = this.errMsg == string.Empty ? string.Empty : "\n";
			this.errMsg += this.userPosition == 0 ? sepLine + "ポジションを選択してください" : string.Empty;
			sepLine = this.errMsg == string.Empty ? string.Empty : "\n";
			this.errMsg += this.userHeight < Tutorial.UserMinHeigh || this.userHeight > Tutorial.UserMaxHeigh ? sepLine + "身長は" + Tutorial.UserMinHeigh + "～" + Tutorial.UserMaxHeigh + "の間で入力して\nください" : string.Empty;
			sepLine = this.errMsg == string.Empty ? string.Empty : "\n";
			this.errMsg += this.userWeight < Tutorial.UserMinWeight || this.userWeight > Tutorial.UserMaxWeight ? sepLine + "体重は" + Tutorial.UserMinWeight + "～" + Tutorial.UserMaxWeight + "の間で入力して\nください" : string.Empty;		
			return false;
		}
		return true;
	}

	private void ReadLocalUserData ()
	{
		// Reads from the file, not from giObj.localData.
		LocalData local = StorageClass.readLocalData<LocalData> (GameInfo.LOCAL_DATA_FILE);
		this.userPlayerName = local.userName;
	}

	private static string ToJsonString (string value)
	{
		// LitJson writes the value as a quoted, escaped JSON string, so a"b becomes "a\"b"; null
		// becomes "".
		return new JsonData (value ?? string.Empty).ToJson ();
	}

	/// <summary>
	/// Only raises the state: with 4 saved, a call with 3 keeps 4. The file is read, changed and
	/// written back, then both giObj fields take the result.
	/// </summary>
	private void ToNextTutrialFlg (int flgNumber)
	{
		LocalData local = StorageClass.readLocalData<LocalData> (GameInfo.LOCAL_DATA_FILE);
		// A name is filled in from userPlayerName only when the file has none.
		local.userName = local.userName == null ? this.userPlayerName : local.userName;
		local.tutorialState = local.tutorialState < flgNumber ? flgNumber : local.tutorialState;
		StorageClass.writeLocalData<LocalData> (GameInfo.LOCAL_DATA_FILE, local);
		this.giObj.userTutorialFlg = local.tutorialState;
		this.giObj.localData.tutorialState = local.tutorialState;
	}

}
