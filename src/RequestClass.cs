/*
 * Singleton component that POSTs form data to one server through Unity's WWW, optionally
 * encrypting the JSON payload and decrypting the reply with AppEncrypt. Callers run serverRequest
 * as a coroutine, which builds the full URL and picks either plain or Basic-auth sending;
 * afterwards they read getResult, or getWWWObject for raw data. A counter makes requests wait for
 * one another. Because result, www and imgData are shared, each caller must read its outcome
 * before the next request starts. getImageBinary places a file cache in front of image downloads,
 * and getTexture2D turns the loaded bytes into a texture.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using System.Text;
using System.IO;
using System.Xml.Serialization;

public class RequestClass : MonoBehaviour {

	/** 通信テスト環境 */
	private const string SERVER_URL_DEV    = "dev.game.example";
	/** リリース環境 */
	private const string SERVER_URL_REL    = "game.example";

	/** 通信先 */
	private string dataServer = string.Empty;
	/** アクセス結果 */
	private string result = string.Empty;

	/** リクエスト中のカウント */
	private int cntRequest = 0;

	/** 環境設定 */
	private string env = "rel";

	/** インスタンス */
	private static RequestClass rcObj = null;

	/**
     * このインスタンスを返却。
     * @return リクエストクラスのインスタンス
     */
    public static RequestClass getRequestClass () {
        // Null until the first instance's Awake has run.
        return rcObj;
    }

	/**
	 * 通信先を返却.
	 * @return 通信先のURL
	 */
	public string getDataServer () {
        return this.dataServer;
    }

	/**
     * 一回のみ実行される、最初のインスタンスが生成された時に呼ばれる処理。
     */
    private void Awake(){
        // The first instance becomes the shared one and survives scene loads; any later copy
        // destroys only this component, and its GameObject stays in place.
        if (null == RequestClass.rcObj)
        {
            //リセット必須でないので、Restartしたときにdestroyされないようにする。
            DontDestroyOnLoad(this);
            RequestClass.rcObj = this;
            //初期化処理。
            init ();
        }
        else
        {
            DestroyImmediate( this );
        }
    }

    /**
     * 通信先の初期化を行う。
     */
 	public void init () {
		// Both branches set identical values, so debug and release builds address the same server
		// with env "rel".
		if(UnityEngine.Debug.isDebugBuild) {
			env = "rel";
			dataServer = "http://" + "game.example" + "/";
		} else {
			env = "rel";
			dataServer = "http://" + "game.example" + "/";
		}
		this.result = string.Empty;
	}

	/**
	 * リクエスト中かを返却
	 * @return boolean (true:アクセス中 false:アクセスしていない)
	 */
	public bool isRequesting () {
		return (0 < this.cntRequest);
	}

	/**
	 * サーバにアクセスを行う。
	 * @param url 対象のURL
	 * @param postJson 送信するJSON
	 * @return 送信処理
	 */
	public IEnumerator serverRequest (string url, string postJson, string id, string pw, bool encrypFlg, bool binFlg = false) {
		//通信テスト環境を付加
		if(url.Contains("?")) {
			url = this.dataServer + url + "&env=" + env;
		} else {
			url = this.dataServer + url + "?env=" + env;
		}
		// Basic auth is used only when both id and pw are non-empty; a null id or pw does not
		// equal string.Empty, so it also selects the Basic-auth path.
		if(id == string.Empty || pw == string.Empty) {
			yield return StartCoroutine(this.request(url, postJson, encrypFlg, binFlg));
		} else {
			yield return StartCoroutine(this.requestBasicAuth(url, postJson, id, pw, encrypFlg, binFlg));
		}
	}


    /**
     * 通信結果を返却.
     * @return 通信結果
     */
	public string getResult () {
		return this.result;
	}

	/**
	 * 通信結果をクリア.
	 */
	public void clearResult () {	
		this.result = string.Empty;
		this.www = null;
	}

	/**
	 * WWWオブジェクトを返します。
	 * @return WWWオブジェクト
	 */
	public WWW getWWWObject() {
		return www;
	}

	/**
	 * wwwでウェブサーバにアクセス.
	 * @param url アクセス先
	 * @param postJson JSON形式の文字列
	 * @return アクセスの処理
	 */
	public IEnumerator request (string url, string postJson, bool encrypFlg, bool binFlg = false) {
		//アクセス中であれば終わるまで待機
		while(0 < this.cntRequest) {
			// The counter is checked and incremented with no yield in between, and coroutines run
			// on the main thread, so only one request holds it at a time while the others poll
			// once per frame.
			yield return null;
		}
		//マルチアクセスはさせないので、カウントを行う。
		this.cntRequest ++;
		
		string postDataStr = string.Empty;
		if(encrypFlg) {
			postDataStr = AppEncrypt.encrypt (postJson);
		} else {
			postDataStr = postJson;
		}
		
		WWWForm form = new WWWForm ();
		form.AddField ("params", postDataStr);
		Debug.Log ("before WWW. " + url);
		// The payload travels as a single form field named params; yielding the WWW suspends this
		// coroutine until the download completes or fails.
		WWW res = new WWW (url, form);
		yield return res;
		this.www = res;
		
		//サーバとの通信が終了
		Debug.Log("Return from web.");
		// On failure result holds the error text instead of a response body, so getResult alone
		// cannot tell the two apart; check getWWWObject().error.
		if (!string.IsNullOrEmpty(res.error)) {
			this.result = res.error; //エラー result にセット
		} else {
			//バイナリはログ出力しない
			if(!binFlg) {
				if(encrypFlg) {
					this.result = AppEncrypt.decrypt (res.text); //正常終了 res.text にセット
				} else {
					this.result = res.text; //正常終了 res.text にセット
				}
				Debug.Log (url);
				Debug.Log (this.result);
			}
		}
		//終了後はカウントを戻す。
		this.cntRequest --;
	}

	/**
	 * wwwでウェブサーバにアクセス.
	 * @param url アクセス先
	 * @param postJson JSON形式の文字列
	 * @return アクセスの処理
	 */
	public IEnumerator requestBasicAuth (string url, string postJson, string id, string pw, bool encrypFlg, bool binFlg = false) {
		//アクセス中であれば終わるまで待機
		while(0 < this.cntRequest) {
			yield return null;
		}
		//マルチアクセスはさせないので、カウントを行う。
		this.cntRequest ++;

		string postDataStr = string.Empty;
		if(encrypFlg) {
			postDataStr = AppEncrypt.encrypt (postJson);
		} else {
			postDataStr = postJson;
		}

		WWWForm form = new WWWForm ();
		form.AddField ("params", postDataStr);

		Hashtable headers = form.headers;
		byte[] rawData = form.data;
		
		// The form's own headers and encoded body are reused, so only the Authorization header
		// differs from the plain path. Example: id "u" and pw "p" give "Basic dTpw".
		// Encoding.ASCII turns any non-ASCII character into '?'.
		headers ["Authorization"] = "Basic " + System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(id + ":" + pw));
		
		WWW res = new WWW(url, rawData, headers);
		yield return res;
		this.www = res;
		//サーバとの通信が終了
		if (!string.IsNullOrEmpty(res.error)) {
			this.result = res.error; //エラー result にセット
		} else {
			//バイナリは結果にセットしない
			if(!binFlg) {
				if(encrypFlg) {
					this.result = AppEncrypt.decrypt (res.text); //正常終了 res.text にセット
				} else {
					this.result = res.text; //正常終了 res.text にセット
				}
			}
		}
		
		//終了後はカウントを戻す。
		this.cntRequest --;
	}
	
	/**
	 * 画像のバイナリを返却.
	 */
	public IEnumerator getImageBinary (string imgPath, string urlPath, string paramJson) {
		// データの保存パスを作成
		string localPath = imgPath;
		// imgPath must be non-empty because its first character is indexed; a missing leading
		// slash is added before it is joined to persistentDataPath.
		if(localPath[0] != '/') {
			localPath = '/' + localPath;
		}
		localPath = Application.persistentDataPath + localPath;

		// A cached file is used without any network access, so the server's copy is not fetched
		// again while the file exists.
		if(File.Exists (localPath)) {
			
			this.imgData = File.ReadAllBytes (localPath);
		} else {
			// clearResult drops the previous WWW, so the error check below looks at this download;
			// the request is encrypted and flagged as binary, which leaves result untouched.
			this.clearResult ();
			
			//画像取得 URLに発信
			yield return StartCoroutine(this.serverRequest (urlPath, paramJson, string.Empty, string.Empty, true, true));
			// 取得に失敗した画像は保存しない
			if(!string.IsNullOrEmpty(this.www.error)) {
				this.imgData = null;
				yield break;
			}
			
			FileInfo fi = new FileInfo (localPath);
			if(!Directory.Exists (fi.DirectoryName)) {
				Directory.CreateDirectory (fi.DirectoryName);
			}
			// The extension check is case-sensitive, so ".JPG" or any other type throws after the
			// download and nothing is saved.
			if(".jpg" == fi.Extension) {
				this.imgData = this.www.texture.EncodeToJPG ();
			} else if(".png" == fi.Extension) {
				this.imgData = this.www.texture.EncodeToPNG ();
			} else {
				throw new Exception ("非対応の画像形式です。");
			}
			File.WriteAllBytes (localPath, this.imgData);
		}
		
	}

	/**
	 * ダウンロードして読み込んだ画像をTexture2Dにして返却.
	 * @return Texture2Dの画像
	 */
	public Texture2D getTexture2D (int width, int height) {
		// Without image data the texture keeps its new, unfilled contents at the given size;
		// LoadImage replaces the size with the image's own dimensions.
		Texture2D texture2D = new Texture2D (width, height, TextureFormat.ARGB32, false);
		if(this.imgData != null) {
			texture2D.LoadImage (this.imgData);
		}

		return texture2D;
	}

	/**************************************************************************/
	private WWW www;
	private byte[] imgData;
}
