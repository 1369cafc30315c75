/*
 * Runs the stage-clear screen. On start it plays the result music once and, when a GameInfo-tagged
 * object exists, reads the main team order, shows and adds each batter's earned experience, loads
 * the four batters' pictures and tints them. Every frame the four labels fade between col1 and
 * col2. SetPlayerExp and SetPlayerImg both reach giObj.members through tOrder, so tOrder must be
 * loaded before either runs.
 */
using UnityEngine;
using System.Collections.Generic; // Dictionary
using UnityEngine.UI;

public class StageClear : MonoBehaviour {
	public GameObject text1,text2,text3,text4;
	public Color col1,col2;
	Text mText1,mText2,mText3,mText4;
	public const int BATTING_MEMBER_COUNT = 4;
	//獲得経験値表示用色味
	[SerializeField] private float CatchColor;

	// 対象UI名
	string uiObjectName = string.Empty;
	GameInfo giObj;

	BattingController batConObj;
	TeamOrder tOrder = new TeamOrder();

	// 読み込んだPlayerの写真を配列をいれておく
	UnityEngine.UI.RawImage[] rawImages = new UnityEngine.UI.RawImage[BATTING_MEMBER_COUNT];
	string[] playerImgs = new string[]{ "0", "1", "2", "3" };
	int[] playerIds = new int[]{ 0, 1, 2, 3 } ;

	// Use this for initialization
	void Start () {
		if( AudioManager.volumeBGM == 1 )
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM ("homerun",3);
		}
		// Looping is switched off whether or not the music was started above.
		SingletonMonoBehaviour<AudioManager>.Instance.AttachBGMSource.loop = false;

		mText1 = text1.GetComponent<Text>();
		mText2 = text2.GetComponent<Text>();
		mText3 = text3.GetComponent<Text>();
		mText4 = text4.GetComponent<Text>();
		// Without a GameInfo object, experience and images are skipped, but Update still animates
		// the labels.
		if( GameObject.FindGameObjectWithTag ("GameInfo") != null )
		{
			giObj = GameObject.FindGameObjectWithTag ("GameInfo").GetComponent<GameInfo>();
			batConObj = GameObject.FindGameObjectWithTag("ScenesController").GetComponent<BattingController>();
			tOrder = giObj.localData.getMainTeamOrder();
			SetPlayerExp();
			SetPlayerImg();
			OnViewPlayerImg();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// PingPong over length 0.5 swings 0 to 0.5 and back, so the colour only reaches halfway
		// from col1 to col2; at 0.7 s the value is 0.3.
		CatchColor = Mathf.PingPong(Time.time, 0.5f);
		mText1.color = Color.Lerp(col1, col2, CatchColor);
		mText2.color = Color.Lerp(col1, col2, CatchColor);
		mText3.color = Color.Lerp(col1, col2, CatchColor);
		mText4.color = Color.Lerp(col1, col2, CatchColor);
	}

	/// <summary>
	/// UIにあるimageにplayerの画像をロードする
	/// </summary>
	void SetPlayerImg(){
		for (int i = 0; i < BATTING_MEMBER_COUNT; i++) {
			Player player = giObj.members[tOrder.playerIds[i]];
			uiObjectName = "PlayerImage" + ( i + 1).ToString ();
			rawImages[i] = gameObject.transform.FindChild( uiObjectName ).GetComponent<UnityEngine.UI.RawImage>();
			playerImgs[i] = player.playerImg.ToString ();
			playerIds[i] = player.playerId;
		}
		//RawImage, player画像, playerId
		giObj.getPlayerRawImg(rawImages, playerImgs, playerIds);
	}

	//プレイヤーの獲得経験値を表示
	private void SetPlayerExp(){
		string PlayerText =string.Empty;
		string expText = string.Empty;
		Dictionary<int,int> playerExp = new Dictionary<int,int>();
		playerExp = batConObj.GetPersonalExp ();

		for (int i = 0; i < BATTING_MEMBER_COUNT; i++) {
			PlayerText = "PlayerImage" + (i + 1) + "/Text";

			// Keys are read as slots 0 to Count-1; with two entries, slots 3 and 4 get empty
			// labels.
			if( i < playerExp.Count )
			{
				expText = "+ " + playerExp[i] + ".Ex";
		        gameObject.transform.FindChild (PlayerText).GetComponent<UnityEngine.UI.Text>().text = expText;
				// The gain is written into the shared member data, not only shown.
				giObj.members[tOrder.playerIds[i]].exp += playerExp[i];
			}else{
				gameObject.transform.FindChild (PlayerText).GetComponent<UnityEngine.UI.Text>().text = string.Empty;
			}
		}
		
	}
	
	/// <summary>
	/// プレイヤー表示する
	/// </summary>
	void OnViewPlayerImg(){
		for (int i = 0; i < BATTING_MEMBER_COUNT; i++) {
			rawImages[i].color = giObj.btnOnColor;
		}
	}

	/// <summary>
	/// UIボタンのシーン移動→ステージ選択画面
	/// </summary>
	private void GoToHome(){
		Application.LoadLevel("Stages");
	}
}
