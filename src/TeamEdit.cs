/*
 * Shows the user's team orders as screen-wide panels side by side and lets the user move between
 * them by swipe or by order button. Awake positions the panels from the saved main order number.
 * Start fills each panel's player slots with image, ranks, trajectory and condition. Update turns
 * press/release pairs into swipes. currOffset holds the horizontal shift of the whole row, and
 * flickId tags the running slide so that a newer move stops an older one. On destroy, the viewed
 * order is passed to GameInfo as the main order.
 */
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class TeamEdit : MonoBehaviour {

	// 調子に関する固定値の定義
	public const string TEXT_FULL_CONDITION = "絶好調！！";
	public const string TEXT_PRE_CONDITION = "絶好調まで";
	public const string TEXT_POST_CONDITION = "試合";
		
	// 現在オーダー番号
	private int currOrder = 1;
	
	// フリック判定用変数
	private float changeViewRate = 0.05f;			// 1フレームあたりの移動量（画面幅に対する割合）
	private Vector2 flickStart = Vector2.zero;			// 開始座標
	private Vector2 flickEnd = Vector2.zero;				// 終端座標
	private int distFlickMin;							// フリック判定用最低距離
	/// <summary>
	/// At rest this equals (1 - currOrder) * Screen.width; for example, order 3 on a 1000 px screen
	/// gives -2000. During a slide it holds a value between two such stops.
	/// </summary>
	private int currOffset;							// 現在の移動量
	/// <summary>
	/// Incremented by each new slide and by each direct jump. A running slide keeps its own copy
	/// and stops once the field no longer matches it.
	/// </summary>
	private int flickId;								// フリック動作ID
	private IEnumerator ieFlickMove;				// フリック動作のIEnumerator
	private Button btnOrder;						// オーダーボタン
	private GameInfo giObj;
	
	void Awake() {
		this.giObj = GameInfo.getGameInfo();
		if(null == this.giObj) {
			Application.LoadLevel("Logo");
			return;
		}
		
		//現在編集中のオーダー番号を取得
		if (this.giObj.localData.orderMax < this.giObj.localData.mainOrderNumber) {
			this.currOrder = 1;
		} else {
			this.currOrder = this.giObj.localData.mainOrderNumber;
		}
		this.currOffset = (1 - this.currOrder) * Screen.width;
		
		//現在編集中のオーダー番号に応じてPanelOrderの位置を設定する。
		for(int cntOrder=1; cntOrder<=GameInfo.MAX_ORDER_NUMBER; cntOrder++) {
			GameObject goPanelOrder = GameObject.Find("PanelOrder" + cntOrder);
			if(null == goPanelOrder) {
				continue;
			}
			GameObject goOrder = goPanelOrder.gameObject;
			// Panels up to orderMax are laid out one screen width apart, starting from the current
			// offset. With width 1000 and currOrder 2, panel 1 is shifted by -1000, panel 2 by 0
			// and panel 3 by 1000. The rest are hidden.
			if(cntOrder <= this.giObj.localData.orderMax) {
				goOrder.SetActive(true);
				RectTransform rTrans = goOrder.GetComponent<RectTransform>();
				rTrans.anchoredPosition = new Vector2(0, 115f);
				rTrans.Translate((Screen.width * (cntOrder - 1)) + currOffset, 0f, 0f);
			} else {
				goOrder.SetActive(false);
			}
		}
		
		// A swipe must cover a quarter of the screen width to change the order, for example 270 px
		// on a 1080 px screen.
		this.distFlickMin = Screen.width / 4;
	}
	
	// Use this for initialization
	IEnumerator Start () {
		// Awake found no GameInfo and has already switched to the Logo scene.
		if(null == this.giObj) {
			yield break;
		}

		// オーダーを用意する
		yield return StartCoroutine(this.giObj.getAllOrderMember());

		RequestClass rcObj = RequestClass.getRequestClass();
	
		// 各オーダーのデータを作成
		for(int orderNum=1; orderNum <= this.giObj.localData.orderMax; orderNum++) {
			
			//オーダー用PanelOrderfindのデータ作成
			GameObject goOrder = GameObject.Find("PanelOrder" + orderNum).gameObject;

			TeamOrder to = this.giObj.localData.getTeamOrder(orderNum);
			
			//オーダー内のメンバーデータを作成
			for(int pidx=0; pidx < GameInfo.MAX_ORDER_MEMBER; pidx++) {
				int cntPlayerPos = pidx + 1;				// オーダー内ポジション番号
				
				GameObject goPanelPlayer = goOrder.transform.FindChild("PanelPlayer" + cntPlayerPos).gameObject;

				// 画面部品を取得する
				RawImage plImg = goPanelPlayer.transform.FindChild("Player").GetComponent<RawImage>();
				Text txName = goPanelPlayer.transform.FindChild("PlayerName").GetComponent<Text>();
				Text txTechnique = goPanelPlayer.transform.FindChild("TecniquePanel/technique").GetComponent<Text>();
				Text txTechniqueRank = goPanelPlayer.transform.FindChild("TecniquePanel/technique_rank").GetComponent<Text>();
				Text txPower = goPanelPlayer.transform.FindChild("PowerPanel/power").GetComponent<Text>();
				Text txPowerRank = goPanelPlayer.transform.FindChild("PowerPanel/power_rank").GetComponent<Text>();
				Text txBallistic = goPanelPlayer.transform.FindChild("BallisticPanel/ballistic").GetComponent<Text>();


				// A player id of 0 or less marks an empty slot, which gets the placeholder image
				// and dashes.
				if (0 < to.playerIds[pidx]) {
					Player pl = giObj.members[to.playerIds[pidx]];

					// 選手画像
					string jpgFile = "/img/player/" + giObj.addImageFilePostfix(pl.playerImg);
					string urlPath = "tigers/if.php?action=getImg";
					string paramJson = "{\"img\":\"" + jpgFile + "\"}";
					// Images are fetched one slot at a time. Each request is awaited before its
					// texture is read from the shared request object, so every slot gets the image
					// from its own request.
					yield return StartCoroutine(rcObj.getImageBinary(jpgFile, urlPath, paramJson));
					plImg.texture = rcObj.getTexture2D(101, 148);
					plImg.color = new Color(1, 1, 1, 1);

					// 選手名取得
					txName.text = pl.registeredName;

					// 技術
					txTechnique.text = "(" + pl.technique.ToString() + ")";
					txTechniqueRank.text = this.playerRank(pl.technique);

					// パワー
					txPower.text = "(" + pl.power.ToString() + ")";
					txPowerRank.text = this.playerRank(pl.power);

					// 弾道
					txBallistic.text = "(" + pl.getBallisticText() + ")";
					Image imgBallistic = goPanelPlayer.transform.FindChild("BallisticPanel/Image").gameObject.GetComponent<Image>();
					if (pl.getBallisticText() == "低") {
						imgBallistic.sprite = Resources.Load<Sprite> ("img/Team/ballistic0");
					} else if (pl.getBallisticText() == "中"){
						imgBallistic.sprite = Resources.Load<Sprite> ("img/Team/ballistic1");
					} else {
						imgBallistic.sprite = Resources.Load<Sprite> ("img/Team/ballistic2");
					}

					// 調子
					Image conImg = goPanelPlayer.transform.FindChild("Condition/Image").gameObject.GetComponent<Image>();
					this.setConditionIcon(pl.cond, conImg);
					int minFullCond = giObj.getFullConditionMin();
					int upCond = minFullCond - pl.cond;
					// Number of games until full condition, rounded up. With a full threshold of
					// 80, condition 65 and recovery 4 per game, 15 / 4 = 3.75 gives 4. A condition
					// at or above the threshold gives 0 or less, which shows the full-condition
					// text.
					int cntFullRecovery = Mathf.CeilToInt((float)upCond / pl.conditionRecovery);
					Text preText = goPanelPlayer.transform.FindChild("Condition/PreText").gameObject.GetComponent<Text>();
					Text conTime = goPanelPlayer.transform.FindChild("Condition/con_time").gameObject.GetComponent<Text>();
					Text postText = goPanelPlayer.transform.FindChild("Condition/PostText").gameObject.GetComponent<Text>();
					if (cntFullRecovery <= 0) {
						preText.text = TeamEdit.TEXT_FULL_CONDITION;
						conTime.text = string.Empty;
						postText.text = string.Empty;
					} else {
						preText.text = TeamEdit.TEXT_PRE_CONDITION;
						conTime.text = cntFullRecovery.ToString();
						postText.text = TeamEdit.TEXT_POST_CONDITION;
					}

					PlayerCardButton pcb = goPanelPlayer.transform.FindChild("Condition/Button").gameObject.GetComponent<PlayerCardButton>();
					pcb.btnCardPlayerId = pl.playerId;

				} else {
					// 選手画像
					string jpgFile = "/img/player/none.jpg";
					string urlPath = "tigers/if.php?action=getImg";
					string paramJson = "{\"img\":\"" + jpgFile + "\"}";
					yield return StartCoroutine(rcObj.getImageBinary(jpgFile, urlPath, paramJson));
					plImg.texture = rcObj.getTexture2D(101, 148);

					// 選手名取得
					txName.text = "登録なし";

					// 技術
					txTechnique.text = "-";
					txTechniqueRank.text = "-";

					// パワー
					txPower.text = "-";
					txPowerRank.text = "-";

					// 弾道
					txBallistic.text = "-";
				}
			}
		}
		
		// 選択状態のオーダーボタンにfocusを合わせる
		GameObject goBtnSelected = GameObject.Find("BtnOrder" + this.currOrder);
		this.btnOrder = goBtnSelected.gameObject.GetComponent<Button>();
		this.btnOrder.Select();
	}
	
	void Update () {
		// フリック処理
		if( 0 < Input.touchCount ) {
			if( Input.GetTouch(0).phase == TouchPhase.Began ) {
				this.beginFlick( Input.GetTouch(0).position );
			} else if( Input.GetTouch(0).phase == TouchPhase.Ended ) {
				this.judgeFlick( Input.GetTouch(0).position );
			}
		// Mouse input is handled when there is no touch, so the same swipe works in the editor and a
		// touch, which also raises mouse events, is judged once.
		} else if( Input.GetMouseButtonDown( 0 )) {
			this.beginFlick(Input.mousePosition);
		} else if( Input.GetMouseButtonUp( 0 )) {
			this.judgeFlick(Input.mousePosition);
		}
		
		// Re-selected every frame so the current order button stays highlighted even after another
		// control takes focus.
		if (null != this.btnOrder) {
			this.btnOrder.Select();
		}
	}
	
	/// <summary>
	/// 技術力・パワーの値をランクに変換する
	/// </summary>
	public string playerRank(int value) {
		// Ranges are 1-10 G, 11-30 F, 31-60 E, 61-80 D, 81-100 C, 101-130 B, 131-160 A, and above
		// 160 S; for example, 95 gives C.
		if (1 <= value && value <= 10) {
			return "G";
		} else if (value <= 30) {
			return "F";
		} else if (value <= 60) {
			return "E";
		} else if (value <= 80) {
			return "D";
		} else if (value <= 100) {
			return "C";
		} else if (value <= 130) {
			return "B";
		} else if (value <= 160) {
			return "A";
		} else {
			return "S";
		}
	}

	/// <summary>
	/// 調子の値から、アイコンを設定する
	/// </summary>
	public void setConditionIcon(int cond, Image conImg) {
		// Uses the first condition range that contains cond. Icons are numbered from 1 by array
		// position, so a match at index 2 loads condition3. If no range matches, the sprite is
		// left unchanged.
		for (int cntCond = 0; cntCond < giObj.playerConditions.Length; cntCond++) {
			if (giObj.playerConditions[cntCond].conditionMin <= cond && cond <= giObj.playerConditions[cntCond].conditionMax) {
				conImg.sprite = Resources.Load<Sprite> ("img/Team/condition" + (cntCond + 1));
				break;
			}
		}
	}
	
	/// <summary>
	/// シーンを閉じる際に現在見ているオーダー数をセットする
	/// </summary>
	void OnDestroy() {
		this.setCurrentOrder();
	}
	
	/// <summary>
	/// 現在表示しているオーダー番号を返す
	/// </summary>
	public int getCurrentOrder() {
		return this.currOrder;
	}
	
	/// <summary>
	/// オーダー表示切替を行う
	/// </summary>
	public void viewTeamOrder(int order) {
		if(order == this.currOrder) {
			return;
		}
		
		// Bumping flickId makes any running slide leave its loop at the next frame, and the stored
		// coroutine is also stopped directly.
		int currFlickId = this.flickId++;
		if(null != this.ieFlickMove) {
			StopCoroutine(this.ieFlickMove);
		}
		
		this.currOrder = order;
		this.currOffset = (1 - this.currOrder) * Screen.width;
		// Each active panel is reset to its base position and shifted again from the new offset,
		// so the result does not depend on where a slide left it.
		for(int cntOrder=1; cntOrder <= giObj.localData.orderMax; cntOrder++) {
			RectTransform panelOrder = GameObject.Find("PanelOrder" + cntOrder).GetComponent<RectTransform>();
			panelOrder.anchoredPosition = new Vector2(0, 115f);
			panelOrder.Translate((Screen.width * (cntOrder - 1)) + this.currOffset, 0f, 0f);
		}
		
		// 編集オーダーが変わったことに伴い、選択ボタンの選択を更新
		GameObject goBtnSelected = GameObject.Find("BtnOrder" + this.currOrder);
		this.btnOrder = goBtnSelected.gameObject.GetComponent<Button>();
		this.btnOrder.Select();
	}
	
	/// <summary>
	/// フリック開始時の処理
	/// </summary>
	private void beginFlick( Vector2 beginPos ) {
		this.flickStart = beginPos;
		this.flickEnd = this.flickStart;
	}
	
	/// <summary>
	/// フリック終了時の処理。フリック方向からオーダー移動の有無を判定
	/// </summary>
	private void judgeFlick( Vector2 endPos ) {
		this.flickEnd = endPos;
		int distWidth = (int)(this.flickEnd.x - this.flickStart.x);
		
		if(this.distFlickMin <= Mathf.Abs(distWidth)) {
			this.ieFlickMove = this.changeViewOrder(distWidth);
			StartCoroutine(this.ieFlickMove);
		}
		
		this.flickStart = Vector2.zero;
		this.flickEnd = Vector2.zero;
	}
	
	/// <summary>
	/// オーダー画面の遷移を行う
	/// </summary>
	private IEnumerator changeViewOrder(int orient) {
		// A right swipe on order 1, a left swipe on the last order, and a zero distance all do
		// nothing.
		if(0 < orient && 1 == this.currOrder) {
			yield break;
		}
		if(orient < 0 && this.giObj.localData.orderMax == this.currOrder) {
			yield break;
		}
		if(0 == orient) {
			yield break;
		}
		
		// 途中でのフリック動作を防ぐ
		if(this.currOffset % Screen.width != 0) {
			int srcOrder = Mathf.Abs(Mathf.FloorToInt(this.currOffset / Screen.width)) + 1;
			if(this.currOrder == srcOrder && 0 < orient) {
				yield break;
			}
			if(this.currOrder != srcOrder && orient < 0) {
				yield break;
			}
		}
		
		// Taking a new id ends the loop of any earlier slide, so only this one keeps moving the
		// panels.
		int currFlickId = ++this.flickId;
		// A positive distance is a swipe to the right. It lowers the order number and moves the
		// panels right; a left swipe does the opposite.
		int signOrder = (0 < orient) ? -1 : 1;
		int signOffset = (0 < orient) ? 1 : -1;
		this.currOrder = this.currOrder + signOrder;
		
		// 移動目標座標
		int nextOffset = (1 - this.currOrder) * Screen.width;

		// Each step is 5 percent of the width, for example 50 on a 1000 px screen, so a one-screen
		// slide takes 20 frames. The last step is shortened to land exactly on nextOffset.
		int deltaOffset = (int)(Screen.width * this.changeViewRate);
		while(this.currOffset != nextOffset && currFlickId == this.flickId) {
			if(Mathf.Abs(nextOffset - this.currOffset) < deltaOffset) {
				deltaOffset = Mathf.Abs(nextOffset - this.currOffset);
			}
			for(int cntOrder=1; cntOrder <= this.giObj.localData.orderMax; cntOrder++) {
				RectTransform panelOrder = GameObject.Find("PanelOrder" + cntOrder).GetComponent<RectTransform>();
				panelOrder.Translate(signOffset * deltaOffset, 0f, 0f);
			}
			this.currOffset = this.currOffset + (signOffset * deltaOffset);
			yield return 0;
		}
		
		// オーダーの移動完了に伴い、選択ボタンを更新
		GameObject goBtnSelected = GameObject.Find("BtnOrder" + this.currOrder);
		this.btnOrder = goBtnSelected.gameObject.GetComponent<Button>();
		this.btnOrder.Select();
		this.ieFlickMove = null;
	}
	
	/// <summary>
	/// 現在表示しているオーダー番号をサーバに保存する
	/// </summary>
	public void setCurrentOrder() {
		if(null == this.giObj) {
			return;
		}
		// Nothing is passed to GameInfo when the order is unchanged or outside 1 to orderMax.
		if(this.giObj.localData.mainOrderNumber == this.currOrder) {
			return;
		}
		if(this.currOrder < 1 || this.giObj.localData.orderMax < this.currOrder) {
			return;
		}
		
		this.giObj.setMainOrderNumber(this.currOrder);
	}
}
