/*
 * Drives the first-run screens. The player enters a name, which is saved locally and sent to the
 * server when it changed. The server then creates the starting team, and its players' thumbnails
 * and names are shown as the name panel slides off and the member panel slides in. elapsedTime
 * doubles as a busy flag: nextView makes it non-zero before its server calls, and both button
 * handlers return early while it is non-zero, so a tap cannot start a second creation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LitJson;

public class Initial : MonoBehaviour {

	private const string PANEL_USER_NAME ="PanelUserName";
	private const string PANEL_MEMBER = "PanelMember";

	/// <summary>
	/// Panel slide time in seconds; button taps are ignored while elapsedTime is non-zero, from the
	/// member creation through the slide.
	/// </summary>
	private const float TERM_SWITCH = 0.5f;

	/// <summary>
	/// Zero when idle; non-zero during member creation and the slide animation.
	/// </summary>
	private float elapsedTime;
	
	// Use this for initialization
	void Start () {

	
	}
	
	/**
	 * 更新
	 */
	void Update () {
	
	}
	
	public void ButtonRegName(){

		//TERM_SWITCH以内のクリックは無効
		if(0.0f < this.elapsedTime){
			return;
		}
		
		//入力された名前を確認
		InputField nameField = GameObject.Find ("InputName").GetComponent<InputField>();
		// An empty name keeps the player on this panel and only changes the explanation text.
		if(string.Empty == nameField.text){
			Text lblExplain = GameObject.Find ("lblExplain").GetComponent<Text>();
			lblExplain.text = "あなたの選手名を\n教えてください\n（無名選手は登録できません）";
		}else{
			//エラーがない場合
			
			//入力された名前でサーバ通信可能か
			//GameInfoの確認
			GameInfo giObj = GameInfo.getGameInfo();
			
			//名前に変更がある場合はサーバ登録
			if(giObj && giObj.localData.userName != nameField.text){
				
				// The name is stored locally before the server request, so it is kept even if the
				// request does not complete.
				giObj.localData.userName = nameField.text;
				
				//ローカルストレージに登録
				StorageClass.writeLocalData<LocalData>(GameInfo.LOCAL_DATA_FILE, giObj.localData);
				
				RequestClass rcObj = RequestClass.getRequestClass();
				
				//アプリ連動
				string urlPath = "tigers/if.php?action=setUserName";
				JsonData param = new JsonData();
				param["user_id"] = giObj.localData.userId;
				param["user_name"] = nameField.text;
				string paramJson = param.ToJson();
				
				// Started without waiting, so the panel switch below does not depend on the name
				// request finishing.
				StartCoroutine(rcObj.serverRequest(urlPath, paramJson, string.Empty, string.Empty, true, false));
			}
			
			//ユーザ名が入力されているので次画面へ
			StartCoroutine(nextView(Initial.PANEL_MEMBER));


		}
	}

	/**
	 * ホームボタンを押した時
	 */
	public void ButtonGoHome(){
		
		//TERM_SWITCH以内のクリックは無効
		if(0.0f < this.elapsedTime){
			return;
		}

		//GameInfoの確認
		GameInfo giObj = GameInfo.getGameInfo();
		
		if(giObj){

			//メニューをホーム画面の状態に変更
			giObj.menuType = GameInfo.MENU_TYPE_HOME;

			//ホーム画面へ移動
			Application.LoadLevel ("Home");
		}
	}

	
	/**
	 * 画面を移動
	 */
	private IEnumerator nextView(string nextPanel){
		// Time.deltaTime is normally non-zero, which makes the buttons ignore taps during the
		// server calls below.
		elapsedTime = Time.deltaTime;

		//選手の作成
		if(Initial.PANEL_MEMBER == nextPanel){
			// Only the member panel needs a team created first; the images are loaded for either
			// panel.
			yield return StartCoroutine(createInitialMember());
		}

		//選手の画像を作成
		yield return StartCoroutine(setInitialMemberImg());


		RectTransform panelUserName = GameObject.Find (Initial.PANEL_USER_NAME).GetComponent<RectTransform>();
		RectTransform panelMember = GameObject.Find (Initial.PANEL_MEMBER).GetComponent<RectTransform>();
		

		float panelUserNameX = panelUserName.position.x;
		// Each panel moves one screen width left; a panel at x 360 on a 720-wide screen ends at
		// -360.
		float panelUserNameNewX = panelUserNameX - Screen.width;
		
		float panelMemberX = panelMember.position.x;
		float panelMemberNewX = panelMemberX - Screen.width;
		
		elapsedTime = 0.0f;
		float ratePos = 0.0f;
		
		// ratePos runs from 0 to 1 over TERM_SWITCH; at 0.25 s it is 0.5 and the panel from the
		// example above sits at 0.
		while(elapsedTime <= Initial.TERM_SWITCH){
			ratePos = elapsedTime / Initial.TERM_SWITCH;
			
			// Translate moves by the gap between the interpolated and current x, so the panel
			// lands on the curve each frame.
			panelUserName.Translate(Vector3.right * (Mathf.Lerp(panelUserNameX, panelUserNameNewX, ratePos) - panelUserName.position.x));
			
			panelMember.Translate(Vector3.right * (Mathf.Lerp(panelMemberX, panelMemberNewX, ratePos) - panelMember.position.x));
			
			elapsedTime += Time.deltaTime;
			yield return 0;
		}
		
		//nextMenuを隅から隅に移動
		panelUserName.Translate(Vector3.right * (panelUserNameNewX - panelUserName.position.x));
		
		panelMember.Translate(Vector3.right * (panelMemberNewX - panelMember.position.x));	

		// Back to zero, so the buttons accept taps again.
		elapsedTime = 0.0f;
	}


	/**
	 * 初期メンバーの作成
	 */
	private IEnumerator createInitialMember(){
		GameInfo giObj = GameInfo.getGameInfo();

		//背番号
		string backNum = "999";

		if(giObj){
			//サーバ情報取得
			RequestClass rcObj = RequestClass.getRequestClass();
			//アプリ連動
			string urlPath = "tigers/if.php?action=createInitialMember";
			JsonData param = new JsonData();
			param["user_id"] = giObj.localData.userId;
			param["user_name"] = giObj.localData.userName;
			param["back_number"] = backNum;
			string paramJson = param.ToJson();
			
			rcObj.clearResult();
			yield return StartCoroutine(rcObj.serverRequest(urlPath, paramJson, string.Empty, string.Empty, true, false));
			string getMemberJson = rcObj.getResult ();
			JsonData memberJson = JsonMapper.ToObject(getMemberJson);


			//オーダー情報の初期化
			if(giObj.localData.getMainTeamOrder() == null){
				giObj.localData.initTeamOrder();
			}

			//現在のメイン編成情報を変更
			giObj.localData.setMainTeamOrder((int)memberJson["order_number"],(int)memberJson["player_id1"],(int)memberJson["player_id2"],(int)memberJson["player_id3"],(int)memberJson["player_id4"],(int)memberJson["status"]);
					
			//ローカルストレージにユーザデータを保存
			StorageClass.writeLocalData<LocalData>(GameInfo.LOCAL_DATA_FILE, giObj.localData);
			
		}
	}

	/**
	 * 初期メンバーの画像を表示
	 */
	private IEnumerator setInitialMemberImg(){
		GameInfo giObj = GameInfo.getGameInfo();
		if(!giObj){
			throw new System.Exception("ゲーム情報が正しくありません。");
		}

		TeamOrder to = giObj.localData.getMainTeamOrder();
		// The four player ids of the main order are the ones loaded and shown below.
		int[] playerIds = {to.playerIds[0],to.playerIds[1],to.playerIds[2],to.playerIds[3]};

		//プレイヤー情報をグローバル変数に落とす
		yield return StartCoroutine(giObj.getPlayerData(playerIds));


		RequestClass rcObj = RequestClass.getRequestClass();

		int imgPos = 1;

		//サイズの設定
		foreach(Player pl in giObj.members.Values){
							
			//プレイヤー情報が存在していた場合
			string[] fileName = pl.playerImg.Split('.');
			// The thumbnail name inserts "_s" before the extension, e.g. "abc.jpg" becomes
			// "abc_s.jpg" and is fetched as "/img/player/abc_s.jpg".
			string newImgFile = fileName[0]+"_s."+fileName[1];
			//Json文字列比較確認用
			string jpgFile = "/img/player/" + newImgFile;
						
			//アプリ連動
			string urlPath = "tigers/if.php?action=getImg";
			string paramJson = "{\"img\":\""+ jpgFile +"\"}";
			
			yield return StartCoroutine(rcObj.getImageBinary(jpgFile, urlPath, paramJson));

			//画像の箇所を探す
			RawImage ri = GameObject.Find ("Player"+imgPos).GetComponent<RawImage>();
			ri.texture = rcObj.getTexture2D(128,128);

			//プレイヤー名
			Text txName = GameObject.Find ("PlayerName"+imgPos).GetComponent<Text>();
			txName.text = pl.registeredName;

			imgPos++;

		}
	}

}
