/*
 * Loads the megaphone product menu from the server, fills up to five menu slots in the panel, and
 * passes the product codes to BillingManager.init. A tap on a slot calls OpenMegaphonePanel, which
 * maps the tapped object's name to a slot index and starts a store purchase for that code. After
 * the store purchase is consumed, BillingManager calls addMegaphone. That reports order id, price,
 * time and response to the buyMegaphone action and shows the outcome. valid blocks new purchases
 * from the call to addMegaphone until the server reply is handled or cancelBuying runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using LitJson;

public class MegaphoneAcquirer : MonoBehaviour {

	// メガホン利用用途
    private const int CHG_MP_TYPE_BUY				= 1;	// 購入
    private const int CHG_MP_TYPE_PRESENT			= 2;	// プレゼント
    private const int CHG_MP_TYPE_PRIZE				= 3;	// 景品交換
    private const int CHG_MP_TYPE_PLAYER			= 10;	// オーダー
    private const int CHG_MP_TYPE_LIFE				= 11;	// ヘルプ
    private const int CHG_MP_TYPE_ORDER				= 12;	// オーダー（スロット／スクラッチ）

    /// <summary>
    /// Slot cap; the panel must contain children named "Megaphone0" to "Megaphone4".
    /// </summary>
    private const int MAX_MENU_NUM               = 5;   // 最大メニュー数

	public Canvas   canvas;                     // メガホンメニュー用キャンバス

    /// <summary>
    /// Hidden in Awake and shown only after the menu loads successfully.
    /// </summary>
    [SerializeField] GameObject  pnlMegaphoneMenu;       // メガホンメニュー配置パネル

    /// <summary>
    /// Number of filled slots, the smaller of the response count and MAX_MENU_NUM.
    /// </summary>
    private int                 cntMenu;        // メガホンメニュー数
    /// <summary>
    /// amountMegaphone, price and menuCode always have MAX_MENU_NUM entries; slots at or beyond
    /// cntMenu hold 0 or an empty code.
    /// </summary>
    private int[]               amountMegaphone;// メガホン加算値
    private int[]               price;          // 価格
	private string[]			menuCode;		// 商品コード
	private bool				valid = true;

//*****************************************************
// start
//*****************************************************
    void Awake() {
        pnlMegaphoneMenu.SetActive(false);
    }

//*****************************************************
// Use this for initialization
//*****************************************************
	void Start () {
		GameInfo				giObj		= GameInfo.getGameInfo();			// ゲーム情報取得クラス
		// The menu loads only when a GameInfo object is found; otherwise the panel stays hidden.
		if (null != giObj) {
	        StartCoroutine(InitMegaphoneList());
		}
	}

//*****************************************************
// Update is called once per frame
//*****************************************************
	void Update () { }

//************************************************************************************************
// メガホンメニューを読み込み
//************************************************************************************************
	private IEnumerator InitMegaphoneList() {
		GameInfo				giObj		= GameInfo.getGameInfo();			// ゲーム情報取得クラス
		RequestClass			rcObj		= RequestClass.getRequestClass();	// DB操作のためのリクエストクラス

		string			urlPath		= "tigers/if.php?action=getMegaphoneProducts";
		string			paramJson	= "{" + 
			"\"user_id\":\"" 			+ giObj.localData.userId	+ "\"}";

		rcObj.clearResult();
		yield return StartCoroutine(rcObj.serverRequest(urlPath, paramJson, string.Empty, string.Empty, true, false));
		string			resJson		= rcObj.getResult();

		try {
			JsonData                resData         = JsonMapper.ToObject(resJson); // 取得データの格納

            // An empty response shows a message and destroys the whole menu through BackButton.
            if (0 == resData.Count) {
    			MessageBox				msgBox		= MessageBox.getMsgBox();			// メッセージ表示クラス
				msgBox.displayMsgBox("メガホンメニューを取得できませんでした。", null);
                BackButton();
                yield break;
            }

            // Example: 7 products give cntMenu 5 and the extra two are ignored; 3 products give 3,
            // and slots 3 and 4 are zeroed.
            cntMenu         = resData.Count <= MAX_MENU_NUM ? resData.Count : MAX_MENU_NUM; // メガホンメニュー数をセット
            amountMegaphone = new int[MAX_MENU_NUM];
            price           = new int[MAX_MENU_NUM];
            menuCode        = new string[MAX_MENU_NUM];
            for (int i=0; i<MAX_MENU_NUM; i++) {
                if (i < cntMenu) {
                    // Missing fields or other JSON types make these casts throw, which the catch
                    // handles like an empty response.
                    amountMegaphone[i]  = (int)resData[i]["amount"];
                    price[i]            = (int)resData[i]["total_price"];
					menuCode[i]			= (string)resData[i]["product_code"];
                } else {
                    amountMegaphone[i]  = 0;
                    price[i]            = 0;
					menuCode[i]			= string.Empty;
                }
            }
		} catch (Exception e) {
			string	errmsg		= e.Message;
			Debug.Log(errmsg);
			MessageBox				msgBox		= MessageBox.getMsgBox();			// メッセージ表示クラス
			msgBox.displayMsgBox("メガホンメニューを取得できませんでした。", null);
            BackButton();
			yield break;
		}

        // メガホンメニューを描画
        for (int i=0; i<MAX_MENU_NUM; i++) {
            // Each slot is found by name, e.g. i = 2 looks for "Megaphone2".
            GameObject objMenu = pnlMegaphoneMenu.transform.FindChild("Megaphone" + i).gameObject;
            if (i < cntMenu) {
                Text    txtName    = objMenu.transform.FindChild("MgText").gameObject.GetComponent<Text>();
                Text    txtPrice   = objMenu.transform.FindChild("PayText").gameObject.GetComponent<Text>();
                // Example: amount 100 and price 120 show "100メガホン" and "120円".
                txtName.text    = amountMegaphone[i] + "メガホン";
                txtPrice.text   = price[i] + "円";
                objMenu.SetActive(true);
            } else {
                objMenu.SetActive(false);
            }
        }
        pnlMegaphoneMenu.SetActive(true);

		// 課金マネージャーを初期化
		BillingManager.init(menuCode);
    }
		
//*****************************************************
// メガホンを購入する
//*****************************************************
	public void OpenMegaphonePanel(GameObject obj) {
		if (!valid) {
			return;
		}

		// Substring(9) drops the nine-character "Megaphone" prefix, so "Megaphone3" gives 3; a
		// name not ending in digits makes int.Parse throw.
		int index = int.Parse(obj.name.ToString().Substring(9));
		// Slots with no product do nothing.
		if (index < 0 || cntMenu <= index) {
			return;
		}
		string SKU = this.menuCode [index];
		BillingManager.purchase (SKU);
	}

	public void addMegaphone(string menuCode, string orderId, int price, long time, int response) {
		// valid is cleared before the coroutine starts, so further taps are ignored until the
		// reply is handled.
		valid = false;
		StartCoroutine(_addMegaphone(menuCode, orderId, price, time, response));
	}

	private IEnumerator _addMegaphone(string menuCode, string orderId, int price, long time, int response) {
		GameInfo			giObj		= GameInfo.getGameInfo();			// ゲーム情報取得クラス
		RequestClass		rcObj		= RequestClass.getRequestClass();	// DB操作のためのリクエストクラス
		MessageBox			msgBox		= MessageBox.getMsgBox();			// ローディング用パネル取得

		if (!giObj || !rcObj) {
			msgBox.displayMsgBox("ゲームの状態が正しくありません。メガホンの処理に失敗しました。", null);
			// Reopens purchases on this early exit too.
			valid = true;
			yield break;
		}

		msgBox.displayBackMask();

		string			urlPath		= "tigers/if.php?action=buyMegaphone";
		// All values are sent as strings, including the long purchase time.
		string			paramJson	= "{" + 
			"\"user_id\":\"" 			+ giObj.localData.userId	+ "\", " +
			"\"product_code\":\"" 		+ menuCode					+ "\", " +
			"\"order_id\":\"" 			+ orderId					+ "\", " +
			"\"total_price\":\"" 		+ price.ToString()			+ "\", " +
			"\"time\":\"" 				+ time.ToString()			+ "\", " +
			"\"response\":\"" 			+ response.ToString()		+ "\"}";

		rcObj.clearResult();
		yield return StartCoroutine(rcObj.serverRequest(urlPath, paramJson, string.Empty, string.Empty, true, false));
		string			resJson		= rcObj.getResult();
		string			errmsg		= string.Empty;

		try {
			JsonData				resData			= JsonMapper.ToObject(resJson);
	
			// A result of 0 becomes an exception with the server's errmsg; parse errors share the
			// same catch.
			if (0 == (int)resData["result"]) {
				throw new Exception((string)resData["errmsg"]);
			}
		} catch (Exception e) {
			errmsg = e.Message;
		}

		if (0 < errmsg.Length) {
			msgBox.displayMsgBox(errmsg, null);
		}else {
			msgBox.displayMsgBox("メガホンを購入しました。", null);
		}
		// Purchases reopen after either outcome.
		valid = true;
	}

	/// <summary>
	/// Reopens purchases without any server call.
	/// </summary>
	public void cancelBuying() {
		valid = true;
	}

	public void recordError() {
	}

//*****************************************************
// メガホン購入パネルを閉じる
//*****************************************************
    public void CloseMegaphonePanel() {
        // Deactivates every direct child of the canvas named "BuyPanel".
        foreach (Transform trans in canvas.transform) {
            if (trans.gameObject.name == "BuyPanel") {
                trans.gameObject.SetActive(false);
            }
        }
    }

	public void RuleButton() {
		// Loads the "Rule" scene on top of the current one without unloading it.
		Application.LoadLevelAdditive("Rule");
	}

	public void BackButton() {
		// Removes both the menu canvas and this object; InitMegaphoneList also exits through here
		// on failure.
		Destroy(canvas.gameObject);
		Destroy(this.gameObject);
	}
}
