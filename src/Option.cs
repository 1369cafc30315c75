/*
 * Drives the options screen. Start returns to the Logo scene when no GameInfo object exists;
 * otherwise it caches GameInfo, finds the option canvas, picks its panels out by child name, hides
 * the edit popup, selects BGM as the sound category and fills the info panel. SetUserData copies
 * the user ID, user name, and the back number and registered name of a member whose playerId
 * exceeds 10000 into the panel it is given. The sound and menu-side handlers recolour their button
 * pairs, and the sound handler also sets AudioManager volumes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Option : MonoBehaviour {

	// 定数定義
	// ボタン状態（On/Off）
	private const int BUTTON_ON = 1;
	private const int BUTTON_OFF = 2;
	// サウンド種類（BGM、SE）
	private const int SOUND_BGM = 1;
	private const int SOUND_SE = 2;
	// メニュー表示の向き（左表示、右表示）
	private const int MENU_SIDE_LEFT = 1;
	private const int MENU_SIDE_RIGHT = 2;
	
	// SerializeField定義
	// 各パネル
	[SerializeField]
	private Canvas canvasOptionUI	= null;						// オプション画面UI
	[SerializeField]
	private GameObject userIdPnl 	= null;						// ユーザID
	[SerializeField]
	private GameObject soundPnl		= null;						// 音量
	[SerializeField]
	private GameObject changeInfoPnl  = null;					// ユーザデータ変更
	[SerializeField]
	private GameObject menuPnl		= null;						// 左右選択
	[SerializeField]
	private GameObject popupChangeInfoPnl  = null;				// ユーザデータ変更ポップアップ
	// ゲーム内で使用する情報
	[SerializeField]
	private GameInfo giObj 			= null;						// ゲーム本体のもろもろ
	// 選択されているサウンドの種類
	[SerializeField]
	private int nowSoundCty;									// 現在選択されているサウンド種類（BGM/SE）
	// ボタンの色
	[SerializeField]
	private Vector4	btnOnColor	= new Vector4(1.0f, 1.0f, 1.0f, 1.0f);	//有効
	/// <summary>
	/// The off colour halves red, green and blue while keeping alpha at 1, greying the unselected
	/// button; both colours can be overridden in the Inspector.
	/// </summary>
	[SerializeField]
	private Vector4	btnOffColor	= new Vector4(0.5f, 0.5f, 0.5f, 1.0f);	//無効
	
	/// <summary>
	/// 初期化
	/// </summary>
	void Start () {
		// ゲーム内管理している情報を取得
		if (GameObject.Find("GameInfo") == null) {
			// ゲーム初期化シーンからスタート
			Application.LoadLevel("Logo");
			// Stops Start before GetComponent is called on the missing GameInfo object.
			return;
		}
		giObj = GameObject.Find ("GameInfo").GetComponent<GameInfo>();
	
		// UIを取得
		canvasOptionUI = GameObject.Find ("CanvasOptionUI").GetComponent<Canvas> ();
		
		// 子の各パネルを決め打ち探索で取得
		foreach (Transform child in canvasOptionUI.transform) {
			// Children with other names are ignored; a panel with no matching child keeps its
			// serialized value, which may be null.
			switch (child.gameObject.name) {
				case "UserIdPanel":		// ユーザID
					this.userIdPnl = child.gameObject;
					break;
				case "SoundPanel":		// 音量
					this.soundPnl = child.gameObject;
					break;
				case "ChangeInfoPanel":	// ユーザデータ変更
					this.changeInfoPnl = child.gameObject;
					break;
				case "MenuPanel":		// メニュー左右選択
					this.menuPnl = child.gameObject;
					break;
				case "PopupChangeInfoPanel":	// ユーザデータ変更ポップアップ
					this.popupChangeInfoPnl = child.gameObject;
					break;
			}
		}
		
		// ポップアップを非表示に
		this.popupChangeInfoPnl.SetActive (false);
		
		// サウンドはデフォルトBGMで選択
		this.nowSoundCty = SOUND_BGM;
		
		// ユーザデータをデータベースから取得してパネルにセットする
		this.SetUserData( this.changeInfoPnl );
	}

	/// <summary>
	/// サウンド種類設定
	/// </summary>
	/// <param name="category">現在のサウンド種類</param>
	public void SetSoundCategory(int category){
		nowSoundCty = category;
	}
	

	/// <summary>
	///    ユーザデータ取得（データベースから取得した値をパネルに貼り付ける）
	/// </summary>
	/// <param name="gameObj">変更エリア</param>
	public void SetUserData(GameObject gameObj){
		
		// 球団編成情報から背番号、登録名を取得
		string backNumber = string.Empty;
		string registeredName = string.Empty;
		foreach (Player member in giObj.members.Values) {
			// Every member with playerId above 10000 overwrites both strings, so the last such
			// member in dictionary order wins; with none, both stay empty.
			if (member.playerId > 10000 ){
				backNumber = member.backNumber.ToString();
				registeredName = member.registeredName;
			}
		}
		
		// 変更エリア
		if (gameObj == this.changeInfoPnl) {
			// ユーザID取得・パネルセット
			Text txtUserId = this.userIdPnl.transform.FindChild ("ID").GetComponent<Text>();
			txtUserId.text = giObj.localData.userId.ToString ();
			
			// ユーザ名取得・パネルセット
			Text textName = changeInfoPnl.transform.FindChild ("NAME/Value").GetComponent<Text> ();
			textName.text = giObj.localData.userName;
			// 登録名（ローマ字選手名）
			Text textRomaji = changeInfoPnl.transform.FindChild ("ROMAN/Value").GetComponent<Text> ();
			textRomaji.text = registeredName;
			// 背番号
			Text textBackNumber = changeInfoPnl.transform.FindChild ("BACKNUMBER/Value").GetComponent<Text> ();
			textBackNumber.text = backNumber;
		}
		
		// ユーザデータ変更ポップアップエリア
		if (gameObj == this.popupChangeInfoPnl) {
			// ユーザ名取得・パネルセット
			InputField textName = popupChangeInfoPnl.transform.FindChild ("NAME/InputField").GetComponent<InputField> ();
			textName.text = giObj.localData.userName;
			// 登録名（ローマ字選手名）
			InputField textRomaji = popupChangeInfoPnl.transform.FindChild ("ROMAN/InputField").GetComponent<InputField> ();
			textRomaji.text = registeredName;
			// 背番号
			InputField textBackNumber = popupChangeInfoPnl.transform.FindChild ("BACKNUMBER/InputField").GetComponent<InputField> ();
			textBackNumber.text = backNumber;
		}
	}

	/// <summary>
	/// サウンド情報変更
	/// </summary>
	/// <param name="btnSwh">ONorOFFの判断</param>
	public void OnChangeSound(int btnSwh) {

		// 現在選択されているサウンド
		string cntrlingSound = (nowSoundCty == SOUND_BGM) ? "BGM" : "SE";
		
		// 選択されたサウンドのボタンの色を変える
		foreach (Transform child in soundPnl.transform){
			if (child.gameObject.name == cntrlingSound) {
				// The pressed button gets the on colour and its partner the off colour, e.g.
				// BUTTON_OFF with SE selected lights SE/BtnOff and greys SE/BtnOn.
				string btnOn = (btnSwh == BUTTON_ON) ? "BtnOn" : "BtnOff";
				string btnOff = (btnSwh == BUTTON_ON) ? "BtnOff" : "BtnOn";
				child.transform.FindChild (btnOn).GetComponent<Image> ().color = this.btnOnColor;
				child.transform.FindChild(btnOff).GetComponent<Image>().color = this.btnOffColor;
			}
		}
		
		// サウンドを変更
		foreach (Transform child in soundPnl.transform) {
			if ( nowSoundCty == SOUND_BGM ){
				// BGM
				switch (btnSwh) {
					// BUTTON_ON restores full BGM volume and starts the menu track; BUTTON_OFF
					// zeroes the volume and stops the attached BGM source; other btnSwh values
					// change nothing.
					case BUTTON_ON:
						AudioManager.volumeBGM = 1;
						SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM ("menu_BGM_20150525", 3);
						break;
					case BUTTON_OFF:
						AudioManager.volumeBGM = 0;
						SingletonMonoBehaviour<AudioManager>.Instance.AttachBGMSource.Stop ();
						break;
				}
			}
			if (nowSoundCty == SOUND_SE) {
				// SE
				switch (btnSwh) {
					// SE only changes the stored volume; no clip is played or stopped.
					case BUTTON_ON:
						AudioManager.volumeSE = 1;
						break;
					case BUTTON_OFF:
						AudioManager.volumeSE = 0;
						break;
				}
			}
		}
	}

	/// <summary>
	/// メニューサイド変更
	/// </summary>
	/// <param name="btnSide">選択されたボタン</param>
	public void OnChangeMenuSide(int btnSide){
		
		// 選択されているメニュー
		foreach (Transform child in menuPnl.transform) {
			if (child.gameObject.name == "MENUSIDE") {
				// The button that matches btnSide gets the "on" colour, e.g. MENU_SIDE_LEFT lights
				// BtnLeft.
				string btnOn = (btnSide == MENU_SIDE_LEFT) ? "BtnLeft" : "BtnRight";
				string btnOff 	= (btnSide == MENU_SIDE_LEFT) ? "BtnRight" : "BtnLeft";
				// Any btnSide other than MENU_SIDE_LEFT, not just MENU_SIDE_RIGHT, lights
				// BtnRight.
				child.transform.FindChild(btnOn).GetComponent<Image> ().color = this.btnOnColor;
				child.transform.FindChild(btnOff).GetComponent<Image>().color = this.btnOffColor;
			}
		}
	
		switch (btnSide) {
			case MENU_SIDE_LEFT:
				break;
			case MENU_SIDE_RIGHT:
				break;
		}
	}
	
	/// <summary>
	/// 編集ボタン押下時の動作	
	/// </summary>
	public void OnChangeUserDataButton(){
		// データベースから取得した値をパネルに貼り付ける
		this.SetUserData( this.popupChangeInfoPnl ); 

		// ポップアップを表示させる
		popupChangeInfoPnl.SetActive(true);
	}
		
	/// <summary>
	/// ユーザ変更ポップアップを閉じる
	/// </summary>
	public void ClosePopupChangeInfoPanel(){
		// ポップアップを閉じる
		popupChangeInfoPnl.SetActive(false);
	}
	
	void BackButton()
	{
		Destroy (this.gameObject);
	}
}
