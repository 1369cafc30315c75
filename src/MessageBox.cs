/*
 * Shows one persistent modal dialog. Awake keeps the first instance across scene loads and
 * destroys any later copy, so getMsgBox returns that first one; Start hides it, shifts it one
 * screen width left and caches its child panels, buttons and text by name. displayMsgBox and
 * displayMsgBoxWithCancel reset result and callback, lay out the buttons, set the text and show
 * the box; clickOK or clickCancel then stores the result, hides the box and invokes the callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : MonoBehaviour {

	// メッセージボックスの戻り値定義
	public const int RESULT_NONE = 0;
	public const int RESULT_OK = 1;
	public const int RESULT_CANCEL = 2;
	
	// シーン遷移時にメッセージボックスを残すように破壊防止。
	private static MessageBox msgBox = null;

	// 意思分岐用
	private onCloseMsgBox callback = null;
	
    /// <summary>
    /// OKを押下した時のコールバック処理
    /// </summary>
    /// <param name="result"></param>
	public delegate void onCloseMsgBox(int result);
	
	private GameObject pnlBackMask = null;
	private GameObject pnlBoxArea = null;
	private GameObject btnOK = null;
	private GameObject btnCancel = null;
	
	// テキスト
	private Text txtMsg = null;
	// 戻り値
	private int result = RESULT_NONE;

	public static MessageBox getMsgBox () {
		return msgBox;
	}

    /// <summary>
    /// 初期化
    /// </summary>
	void Awake () {
		//ダイアログが破棄されないようにしておく
		if (null == msgBox) {
			DontDestroyOnLoad (this);
			msgBox = this;
		} else {
			DestroyImmediate (this.gameObject);
		}
	}
	
	// Use this for initialization
	void Start () {
		// メッセージボックスをオブジェクトごとセットしているので、非アクティブにする
		this.gameObject.SetActive (false);
		
		// messageBoxを見えないところに動かす。
		RectTransform mmbox = this.gameObject.GetComponent<RectTransform>();
		mmbox.Translate (-Screen.width, 0, 0);
		
		// 各ドローコンポーネント取得
		this.pnlBackMask =  this.transform.FindChild ("BgMask").gameObject;
		
		this.pnlBoxArea = this.transform.FindChild ("BoxArea").gameObject;
		this.btnOK = this.pnlBoxArea.transform.FindChild("BtnOK").gameObject;
		this.btnCancel = this.pnlBoxArea.transform.FindChild("BtnCancel").gameObject;
		this.txtMsg = this.pnlBoxArea.transform.FindChild("TextArea").transform.FindChild("TextMsg").GetComponent<Text> ();
	}
    /// <summary>
    /// フレーム毎に実行する
    /// </summary>
    void Update () {
	
	}
	
	/// <summary>
	/// メッセージボックスを背景マスクを出して表示する
	/// </summary>
	public void displayBackMask () {
		// Shows only the background mask with the box area switched off; a later displayMsgBox
		// call turns the box area back on.
		this.pnlBackMask.SetActive (true);
		this.pnlBoxArea.SetActive (false);
		this.gameObject.SetActive (true);
	}
 
    /// <summary>
    /// メッセージボックスを出して表示する
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="callback"></param>
	public void displayMsgBox (string msg, onCloseMsgBox callback = null) {
		
		// 初期化
		this.initializeForDialog ();
		
		// 戻り値取得用
		this.callback = callback;
		
		// メッセージをセット
		this.txtMsg.text = msg;
		
		// 表示
		this.pnlBoxArea.SetActive (true);
		this.gameObject.SetActive (true);
	}

    /// <summary>
    /// メッセージボックスを隠す
    /// </summary>
	public void hideMsgBox () {
		//隠す
		this.gameObject.SetActive (false);
	}
	/// <summary>
	///   OK、キャンセル用のメッセージを表示する
	/// </summary>
	/// <param name="msg">メッセージ</param>
	/// <param name="callback">コールバック</param>
	public void displayMsgBoxWithCancel (string msg, onCloseMsgBox callback = null) {
		
		// 初期化
		this.initializeForCancelMsgBox ();
		
		// 戻り値取得用
		this.callback = callback;
		
		// メッセージをセット
		this.txtMsg.text = msg;
		
		// 表示
		this.pnlBoxArea.SetActive (true);
		this.gameObject.SetActive (true);
	}
    /// <summary>
    /// 値が戻される
    /// </summary>
    /// <returns></returns>
	public int getResult () {
		// Stays RESULT_NONE from each display call until OK or Cancel is pressed.
		return this.result;
	}
    /// <summary>
    /// OKを押した時の処理
    /// </summary>
	public void clickOK () {
		this.result = RESULT_OK;
		// The box is hidden before the callback runs, so a callback that opens another message
		// leaves the new box visible.
		this.gameObject.SetActive (false);
		
		if (this.callback != null) {
			this.callback (this.result);
		}
	}
    /// <summary>
    /// キャンセルを選択した時の処理
    /// </summary>
	public void clickCancel () {
		this.result = RESULT_CANCEL;
		this.gameObject.SetActive (false);
		
		if (this.callback != null) {
			callback (this.result);
		}
	}
    /// <summary>
    /// ダイアログの初期化
    /// </summary>
	private void initializeForDialog () {
		this.callback = null;
		Vector3 btnpos = btnOK.transform.localPosition;
		btnOK.transform.localPosition = new Vector3 (0, btnpos.y, btnpos.z);
		this.btnCancel.SetActive (false);
		this.result = RESULT_NONE;
	}
    /// <summary>
    /// キャンセルメッセージボタンの初期化
    /// </summary>
	private void initializeForCancelMsgBox () {
		this.callback = null;
		Vector3 btnpos = btnCancel.transform.localPosition;
		// Mirrors Cancel's x position for OK, e.g. Cancel at x = 150 places OK at x = -150,
		// whereas initializeForDialog centres OK at x = 0 and hides Cancel.
		btnOK.transform.localPosition = new Vector3 (-1 * btnpos.x, btnpos.y, btnpos.z);
		this.btnCancel.SetActive (true);
		this.result = RESULT_NONE;
	}
}
