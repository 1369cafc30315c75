/*
 * Runs the game-over panel of a batting stage and offers two ways to retry. Start gathers the
 * shared game info, the batting controller, the common canvas and the stage UI, then sets up the
 * megaphone retry button and refreshes the life count. A life retry checks the life count, spends
 * one life and reloads the Batting scene. A megaphone retry asks for confirmation, then records a
 * 100-megaphone reduction on the server through ReduceMegaphone. On success it resets batting and
 * stage state in place and destroys this panel. loadFlg blocks a second retry while one is pending
 * and is released when a retry is refused or cancelled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using LitJson;

public class GameOver : MonoBehaviour {

	/// <summary>
	/// Values passed to GoToRetryGame by the retry buttons; any other value does nothing.
	/// </summary>
	private const int RETRY_BY_LIFE = 1;//ライフを使用して失敗した場合の再挑戦
	private const int RETRY_BY_MEGAPHONE = 2;//メガホンを使用して失敗した場合の再挑戦
	private const int RETRY_COST_MEGAPHONE = 100;//メガホン再挑戦の消費量
	/// <summary>
	/// Sent as change_type to the server, so the megaphone change is recorded against a retry.
	/// </summary>
	private const int CHG_MP_TYPE_LIFE = 11;//メガホン再挑戦の履歴記録

    [System.NonSerialized]
	public GameInfo giObj;//ゲーム情報
    [System.NonSerialized]
	public BattingController batConObj;//バッティング情報
    [System.NonSerialized]
	public Canvas commonUIObj;//共通UI
	
	private StageUI stageUIObj;//ステージ情報
	private bool loadFlg;//再挑戦する際に、もう一度シーンを作成させないようにする。

	private MessageBox msgBox;
	/// <summary>
	/// Outcome of the last ReduceMegaphone call, read by RetryByMegaphone after it yields; set true
	/// only when the server reply carried no error.
	/// </summary>
	private bool	resMgpnValidity;

	private NendAdCs nendAdCs;
	
	// Use this for initialization
	void Start () {
		
		//ゲーム情報
		this.giObj = GameInfo.getGameInfo();
						
		// Without the scene controller the method returns here, before the batting, UI and dialog
		// references below are set.
		if(GameObject.FindGameObjectWithTag("ScenesController") == null){
			//バトル情報がなければ処理を中断する。
			return;
		}
		//リトライ処理のため
		this.batConObj = GameObject.FindGameObjectWithTag("ScenesController").GetComponent<BattingController>();
		this.commonUIObj = GameObject.Find("CanvasCommonUI").GetComponent<Canvas>();
		
		//ステージ情報
		this.stageUIObj = GameObject.Find("Canvas/StageUI").GetComponent<StageUI>();

		//メッセージダイアログ。このスクリプトが持っている機能(シーン単位で破棄するため複数箇所の参照可能、コールバックが当然のように扱える)が必要
		this.msgBox = MessageBox.getMsgBox();
		//Nend広告
		this.nendAdCs = NendAdCs.getNendAdCs();

		this.loadFlg = false;
		this.resMgpnValidity = false;

		//デザイン変更要素
		if(AudioManager.volumeSE == (int)AudioManager.FlgVal.ON){
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("foul", 0f);
		}
		SingletonMonoBehaviour<AudioManager>.Instance.FadeOutBGM(3);
		
		// Reads batConObj, so it has to run after the controller lookup above.
		this.setRetryByMegaphoneValidity();

		// Started without waiting, so Start finishes before the life count is refreshed.
		StartCoroutine(this.giObj.getCurrentLife());
	}
	
	/**
	 * 更新
	 */
	void Update () {

	}
	
	//----------------------------------------------------------------------+
	//ハンドラーメソッド(Methods called in Unity Editor)		            |
	//																	    |
	//----------------------------------------------------------------------+
	
	/**
	 * もう一度行う
	 */
	public void GoToRetryGame(int retryType){
		// While a retry or its confirmation dialog is in progress, further taps are ignored.
		if(!this.loadFlg){
			switch(retryType){
				case RETRY_BY_LIFE:
					this.loadFlg = true;
					StartCoroutine(Retry());
					break;
				case RETRY_BY_MEGAPHONE:
					this.loadFlg = true;
					// loadFlg is already set while the dialog is open; RetryCallBack clears it on
					// cancel.
					this.msgBox.displayMsgBoxWithCancel("メガホンを使用して再挑戦しますか？", RetryCallBack);
					break;
			}
		}
	}

	/**
	 * メガホンによるリトライボタンの制御
	 * 能力上昇が○以上、メガホンが○以上存在していた場合にのみ、処理可能とする。
	 */
	private void setRetryByMegaphoneValidity(){

		GameObject btnRetryByMeg = transform.FindChild("BtnRetryByMeg").gameObject;
		
		// Enabled only when conditions is at least 2 and numer at least 1; for example, conditions
		// 2 with numer 0 greys the button out.
		if(2 <= this.batConObj.conditions && 1 <= this.batConObj.numer){
			btnRetryByMeg.GetComponent<Button>().interactable = true;
			btnRetryByMeg.transform.FindChild("Text").GetComponent<Text>().color = Color.white;
		}else{
			btnRetryByMeg.GetComponent<Button>().interactable = false;
			btnRetryByMeg.transform.FindChild("Text").GetComponent<Text>().color = Color.grey;
		}
	}


	
	//----------------------------------------------------------------------+
	//クラスメソッド(Private and Protected methods of a class)      	    |
	//																	    |
	//----------------------------------------------------------------------+
	/**
	 * Retry
	 * ライフが1以上あった時にシーンの再読み込み
	 */
	private IEnumerator Retry(){
				
		// The life count is refreshed before the check instead of relying on the value requested
		// in Start.
		yield return StartCoroutine(giObj.getCurrentLife());

		if(this.giObj.currLife <= 0){
			this.loadFlg = false;
			// loadFlg is released so the player can try again after recovering stamina.
			this.msgBox.displayMsgBoxWithCancel("スタミナが足りません。\nスタミナを回復しますか？", CallbackRecoverLife);
		}else if(this.giObj.quest.selectStageId != 0){
			
			//ライフを消費しておく
			yield return StartCoroutine(this.giObj.spendLife());
			
			// Reloading the Batting scene rebuilds the stage from scratch, whereas the megaphone
			// retry keeps the current scene.
			Application.LoadLevel("Batting");
		}

		yield return new WaitForSeconds(0.0f);
	}

	/**
	 * ライフ回復シーン移動の確認コールバック処理
	 */
	private void CallbackRecoverLife(int result) {
		// 1 is the confirm result of the dialog; any other value just closes it.
		if(result == 1){
			if(AudioManager.volumeSE == (int)AudioManager.FlgVal.ON){
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("button_kettei2", 0f);
			}
			// Loaded additively, so the current scene stays underneath.
			Application.LoadLevelAdditive("RecoverStamina");
		}
	}

	/**
	 * メッセージプレートのコールバック関数
	 */
	public void RetryCallBack(int result) {
		if(result == 1){
			StartCoroutine(RetryByMegaphone());
		}else{
			this.loadFlg =false;
		}
	}

	/*
	 * Megaphone
	 * メガホンを使用しての再挑戦
	 */
	private IEnumerator RetryByMegaphone(){

		// Fewer megaphones than the cost are not enough.
		if(this.giObj.localData.megaphone < RETRY_COST_MEGAPHONE){
			// The check uses the locally held megaphone count before any server call.
			this.loadFlg = false;
			this.msgBox.displayMsgBox("メガホンが足りません", null);
		}else if(this.giObj.quest.selectStageId != 0){
			
			//メガホン消費ための記録が失敗した場合は、エラー
			Coroutine redMeg = StartCoroutine(this.ReduceMegaphone(CHG_MP_TYPE_LIFE,1,1,RETRY_COST_MEGAPHONE));
			yield return redMeg;
			
			if(!this.resMgpnValidity){
				this.msgBox.displayMsgBox("通信エラーです", null);
				this.loadFlg = false;
			}else{
				
				// Refreshes the megaphone count so it reflects the reduction just recorded.
				yield return StartCoroutine(this.giObj.getCurrentMegaphone());
				
				//メガホンによるリトライ専用破棄処理
				ToDestroyForRetryGame();
			}
		}

		yield return new WaitForSeconds(0.0f);
	}
	
	/**
	 * メガホン処理。2015.3.19追加
	 *
	 * chgType：チェンジタイプ(メガホン変化の原因調査用)
	 * chgTypeId：チェンジタイプごとのID
	 * chgTypeVal：チェンジタイプで行った経緯の値
	 * reduceVal：減らすメガホン数
	 * [例] chgType = 11(ライフ) chgTypeId = 1 chgTypeVal = 1 reduceVal = 100(メガホン数値)
	 */
	public IEnumerator ReduceMegaphone(int chgType, int chgTypeId, int chgTypeVal, int reduceVal){

		RequestClass rcObj = RequestClass.getRequestClass();

		if(!this.giObj || !rcObj){
			displayAlert("ゲームの状態が正しくありません。メガホンの処理に失敗しました。");
			yield break;
		}
		
		//アプリ連動
		string urlPath = "tigers/if.php?action=changeMegaphone";
		// The amount is sent as a string with a space and minus sign, e.g. " -100" for reduceVal
		// 100.
		string paramJson ="{\"user_id\":\""+ this.giObj.localData.userId +"\", \"change_type\":\""+ chgType +"\", \"change_type_id\":\""+ chgTypeId +"\", \"change_type_value\":\""+ chgTypeVal +"\", \"amount\":\" -"+reduceVal+"\"}";
		rcObj.clearResult();
		yield return StartCoroutine(rcObj.serverRequest(urlPath, paramJson, string.Empty, string.Empty, true, false));
		string resJson = rcObj.getResult();
		string errmsg = string.Empty;
		
		// Malformed JSON, a missing key and a zero result all end up as errmsg through the catch
		// below.
		try{
			//JSON成型
			JsonData resData = JsonMapper.ToObject(resJson);
			
			if((int)resData["result"] == 0){
				throw new Exception((string)resData["errmsg"]);
			}
		}catch(Exception e){
			//エラーあり
			errmsg = e.Message;
		}

		if(0 < errmsg.Length){
			//エラー
			displayAlert (errmsg);
			this.resMgpnValidity = false;
		}else{
			//正常時
			this.resMgpnValidity = true;
		}
	}

	
	/**
	 * ゲームのリトライ時の破棄
	 */
	private void ToDestroyForRetryGame(){

		//メガホンリトライ
		//バッティングスクリプトにあるパラメータを初期化させ、ステージ情報(UIの状態も)初期化する。
		this.batConObj.OnResetGame();
		// Batting and stage UI are reset before the common UI and this panel are destroyed, so
		// play resumes in the same scene.
		this.stageUIObj.RetrySet();
		
		//共通UIの削除
		Destroy(this.commonUIObj.gameObject);

		//結果表示の削除
		Destroy(this.gameObject);

	}	

	/**
	 * アラートを出す時の処理
	 */
	public void displayAlert(string msg){
		msgBox.displayMsgBox (msg, null);
	}

	/**
	 * ステージ一覧に移動
	 */
	private void GoToHome () {

		// Shares loadFlg with the retry paths, so leaving for the stage list and retrying cannot
		// both start.
		if(!this.loadFlg)
		{
			this.loadFlg = true;

			//もし、ステージ選択からゲーム画面に直接飛んでいた場合、ここで広告を表示
			this.giObj.quest.ChangeForAdFlg(true);

			Application.LoadLevel("Stages");
		}
	}
}
