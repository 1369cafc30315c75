/*
 * Drives the present screen. Start finds the canvas parts and, when game info exists, runs a
 * coroutine that loads all presents and then fills one PresentPanel per present. A panel's button
 * calls back into OnReceivePresent, which sends the receive request, shows the result and greys
 * out that panel. notReceivedCount ties these steps together: it rises while panels are built,
 * falls on each successful receive, and is read by CheckNotReceivedPresent to show or hide the
 * bulk-receive button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class PresentAcquirer : MonoBehaviour
{
    public	const	int				RECEIVE_FAILURE		= 0;
    public	const	int				RECEIVE_SUCCESS		= 1;
	[SerializeField]
	private			int				notReceivedCount;
	[System.NonSerialized]
    public	string					presentPnlPrefabName		= "PresentPanel";
	[System.NonSerialized]
	public	GameInfo				giObj;
	private			Canvas			cvCanvasPresent;
	private			GameObject		contentsObj;
	private			GameObject		receivesAtOnce;

	/// <summary>
	/// 初期処理
	/// </summary>
	void Start () 
    {
		giObj					= GameInfo.getGameInfo();
		cvCanvasPresent			= GameObject.Find("CanvasPresent").GetComponent<Canvas>();
		contentsObj				= cvCanvasPresent.transform.FindChild("presentSelectPanel/presentContents").gameObject;
		receivesAtOnce			= cvCanvasPresent.transform.FindChild("BtnMass").gameObject;
		// The bulk-receive button starts hidden and is shown only once CheckNotReceivedPresent
		// finds an unreceived present.
		receivesAtOnce.SetActive ( false );

		if(null != giObj)
		{
            StartCoroutine(getPresent(contentsObj));
        }
    }

	/// <summary>
	/// 毎フレーム実行
	/// </summary>
	void Update ()
    {
    }

	/// <summary>
	/// プレゼント取得
	/// </summary>
    IEnumerator getPresent(GameObject contentPnl)
    {
        // Panels are built only after the present list has finished loading, because setPrefabData
        // reads giObj.presents.
        yield return StartCoroutine(giObj.getAllPresent());
		yield return StartCoroutine(setPrefabData());
    }

	/// <summary>
	/// プレハブ作成
	/// </summary>
    IEnumerator setPrefabData()
    {
        GameObject prefab   = (GameObject)Resources.Load("Prefabs/"+presentPnlPrefabName);
        Transform conT      = contentsObj.transform;
		
        // Existing child panels are reused in order before new ones are made. Example: 3 children
        // and 5 presents reuse children 0 to 2 and instantiate two prefabs. With 5 children and 3
        // presents, the last two children keep their old contents.
        int cntPresentObj	= conT.childCount;
        int iPresent		= 0;
        foreach(KeyValuePair <int, Present> prst in giObj.presents) {
            GameObject presentPnl   = null;
            if(iPresent < cntPresentObj) {
                presentPnl          = conT.GetChild(iPresent).gameObject;
                iPresent++;
            } else {
                presentPnl          = Instantiate(prefab, conT.position, conT.rotation) as GameObject;
                // Passing false keeps the prefab's local layout under the content parent rather
                // than its world position.
                presentPnl.transform.SetParent (conT, false);
            }
            PresentPanel PP		= presentPnl.transform.GetComponent<PresentPanel>();

            PP.btnUserPresentId	= prst.Value.userPresentId;
            PP.btnPresentId		= prst.Value.presentId;
			PP.btnReceiveStatus	= prst.Value.upStatus;
            presentPnl.transform.FindChild("Text").GetComponent<Text>().text = prst.Value.presentName;
            // Received presents get the greyed display right away. Every other status is counted
            // as not received.
            if(prst.Value.upStatus == GameInfo.USR_PRESENT_STATUS_RECEIVED) {
				ReceivedResultDisplay(presentPnl);
            } else {
				//受取前
				notReceivedCount ++;
			}
		}
		CheckNotReceivedPresent ();
        yield return new WaitForSeconds(0);
    }

	/// <summary>
	/// 取得ボタン押下イベント
	/// </summary>
	public void OnReceivePresent(int userPresentId, int presentId)
	{
		// Each panel whose user present id matches starts its own receive request.
		foreach(Transform childObj in contentsObj.transform)
		{
			PresentPanel panel			= childObj.gameObject.GetComponent<PresentPanel>();
			if(panel.btnUserPresentId == userPresentId)
			{
				StartCoroutine(ReceivedProcess(userPresentId, childObj.gameObject));
			}
		}
	}

	/// <summary>
	/// 一括受取
	/// </summary>
	public void OnReceivePresentAtOnce()
	{
		foreach(Transform childObj in contentsObj.transform)
		{
			PresentPanel panel			= childObj.gameObject.GetComponent<PresentPanel>();
			if(panel.btnReceiveStatus == GameInfo.USR_PRESENT_STATUS_NOT_RECEIVED)	//受取前
			{
			}
		}
	}

	/// <summary>
	/// 未受取り件数チェック
	/// </summary>
	public void CheckNotReceivedPresent()
	{
		if(0 < notReceivedCount) {
			//１件でも未受取りが存在する場合は、
			//　全プレゼント受取ボタンを表示する
		    receivesAtOnce.SetActive ( true );
		} else {
			//未受取確認画面ボタン非活性
		    receivesAtOnce.GetComponent<Button>().enabled = false;
			receivesAtOnce.SetActive ( false );
		}
	}

	/// <summary>
	/// プレゼント受取処理
	/// </summary>
	/// <returns>The process.</returns>
	/// <param name="userPresentId">User present identifier.</param>
	/// <param name="presentPnl">Present panel.</param>
	IEnumerator ReceivedProcess(int userPresentId, GameObject presentPnl)
	{
		RequestClass rcObj				= RequestClass.getRequestClass();
		MessageBox msgBox  				= MessageBox.getMsgBox ();
		// Without game info or the request object, the user sees an error and nothing is sent.
		if(!giObj || !rcObj)
		{
			msgBox.displayMsgBox("ゲームの状態が正しくありません。処理に失敗しました。", null);
			yield break;
		}
		
		//プレゼント受取処理
		string urlPath 					= "tigers/if.php?action=receiveUserPresent";
		// Both ids are sent as JSON strings built by concatenation.
		string paramJson 				= "{\"user_id\":\""+giObj.localData.userId+"\", \"user_present_id\":\""+userPresentId+"\"}";
		// Clearing first makes getResult return this request's response rather than an earlier
		// one.
		rcObj.clearResult();
		yield return StartCoroutine(rcObj.serverRequest(urlPath, paramJson, string.Empty, string.Empty, true, false));

		//受取結果
		string			resJson	= rcObj.getResult ();
		string			errmsg	= string.Empty;
		try {
			JsonData	resData = JsonMapper.ToObject(resJson);
			// A result of 0 is turned into an exception that carries the server's message. Server
			// refusals and unparsable responses therefore both end in the catch with a message.
			if ( (int)resData ["result"] == 0) {
				throw new System.Exception ((string)resData ["errmsg"]);
			}
		} catch (System.Exception e) {
			errmsg				= e.Message;
		}

		//プレゼント選択表示フラグ
		int signalResult		= RECEIVE_FAILURE;
		// An empty message means success. On success the panel's stored status is set to received
		// before it is greyed out.
		if( 0 < errmsg.Length ) {
			msgBox.displayMsgBox(errmsg, null);				//受取失敗
			signalResult		= RECEIVE_FAILURE;
		} else {
			msgBox.displayMsgBox("プレゼントを受け取りました。", null);				//受取成功
			signalResult		= RECEIVE_SUCCESS;
			presentPnl.GetComponent<PresentPanel>().btnReceiveStatus = GameInfo.USR_PRESENT_STATUS_RECEIVED;
			ReceivedResultDisplay(presentPnl);
			//ヘッダー部の数値増減
			if(0 < notReceivedCount) {
				notReceivedCount--;
			}
		}
		// Runs on both outcomes so the bulk button matches the current count.
		CheckNotReceivedPresent();

		yield return new WaitForSeconds(0);
	}

	/// <summary>
	/// 受取後表示処理
	/// </summary>
	/// <param name="presentPnl">Present panel.</param>
	public void ReceivedResultDisplay(GameObject presentPnl)
	{
		// Expects the panel to have a child named Btn with Text and Panel children. The button is
		// disabled, given the grey sprite and the received label, and its icon is switched to the
		// off image.
		GameObject btnObj  					= presentPnl.transform.FindChild("Btn").gameObject;
		btnObj.GetComponent<Button>().enabled = false;
		btnObj.GetComponent<Image>().sprite = Resources.Load<Sprite>("img/Present/btn_gray");
		btnObj.transform.FindChild("Text").GetComponent<Text>().text = "受け取り済";
		btnObj.transform.FindChild("Text").GetComponent<Outline>().enabled = false;				//文字の袖取りを消すと見やすい
		btnObj.transform.FindChild("Panel").GetComponent<Image>().sprite = Resources.Load<Sprite>("img/Present/icon_present_off");
	}
}
