/*
 * Runs one batting stage of a baseball quest, or the batting tutorial, inside a Unity scene. Awake
 * finds the GameInfo, camera and strike-zone objects. Start loads the stage rules through
 * getQuest, spawns the pitcher and the first batter, and caches runner skills. Update drives each
 * pitch: it waits for the start tap and for pitcher and batter data, spawns a Ball, rolls steals,
 * and then, once isResult holds a result, applies the count, runner movement, scoring, mission
 * checks and batter rotation. The public counters and the isRunner array are the shared state;
 * when the stage is cleared or lost, coroutines post the results to the server and an extra scene
 * is loaded on top.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Most counters are public fields, so other components in the scene can read or set them; Update
/// is the only place here that turns a pitch result into counts, bases and runs.
/// </summary>
public class BattingController : MonoBehaviour
{
	/// <summary>
	/// MESSAGE only shows tutorial text; BATTING is the state in which pressStartGame actually
	/// triggers a pitch.
	/// </summary>
	enum E_TutorialState
	{
		MESSAGE,
		BATTING,
	}
	public bool isGameRun = true;                          // ゲーム続行中か判定
	public bool isPitchingStart = true;					// 投球開始しているか
	/// <summary>
	/// Applied to Application.targetFrameRate in Awake.
	/// </summary>
	private const int FPS = 60;                             // フレームレート
	/// <summary>
	/// Seconds that must pass after isThrowOk is consumed before isThrow is raised; Update compares
	/// it against throweTime, which grows by deltaTime each frame.
	/// </summary>
	private float throweInterval = 1.0f;                    // 投球間隔
	public int onOpe = 0;                                // 操作方法
	public float pitchingPoint;                            // 投球ポイント設定
	public float battingPoint;                              // 打球ポイント設定
	public float ballSpeedRatio;                            // ボール速度比率
	public float meetRangeBaseZ;                                // ミートレンジの基準値
	public float meetRangeBase;                               // ミートレンジの拡大率
	public bool isSituationReset = false;                   // 特定のセルで得点したらランナーリセット
	/// <summary>
	/// Index 0 to 2 are first to third base and index 3 is home. Each entry is 0 when empty and
	/// otherwise a player ID, which is also the key used to look up that runner in forwardSkill.
	/// </summary>
	public int[] isRunner = new int[4];                     //	0:なし、1:塁上に存在 ととりあえずしとこか
	/// <summary>
	/// Snapshot of isRunner taken just before steal rolls, so a foul, an out or a walk on the same
	/// pitch can put every runner back.
	/// </summary>
	private int[] isRunnerBack = new int[4];					//	結果判定前のランナー状況
	/// <summary>
	/// Read by checkClear: 0 counts hits in every direction, 1 the left lane, 2 the center lane and
	/// 3 the right lane.
	/// </summary>
	public int isClearConditions;                           // 達成条件判定用 0：合計塁数 1〜3：各レーン
	public int conditions;                                  // 達成条件
	/// <summary>
	/// Amount added to strikes, balls and outs per event. Start sets it to 0 on stages with a ball
	/// limit, so there the count never advances; for example, with a 10-ball limit no strikeout or
	/// walk can ever happen.
	/// </summary>
	private int countUpNum = 1;                             // 判定加算値
	public int count;                                      // ミッション数
	/// <summary>
	/// getQuest replaces a stage value of 0 with NO_LIMIT_OUT_LIMIT.
	/// </summary>
	public int outLimit = 3;                                    // 何アウトでチェンジ※成功条件に左右される
	public bool isPitcherData;						// ピッチャーのデータを持っているか
	public bool isBatterData;						// バッターのデータを持っているか
	public bool isPitching;							// 投球中か
	public bool isStolenBaseLost;					// 盗塁失敗フラグ
	/// <summary>
	/// Outs added by this pitch's failed steal, kept so that a foul, out or walk on the same pitch
	/// can subtract them again.
	/// </summary>
	private int stolenBaseLost;						// 盗塁失敗アウト
	/// <summary>
	/// getQuest sets this to false on stages without an out limit; it gates steal rolls, wild-pitch
	/// advances and the steal rollback.
	/// </summary>
	private bool canStolenBase = true;				// 盗塁が可能か
	public bool isThrowOk;							// 投球可能か
	public bool isPitchingMotionWait;               // 投球モーション終了しているか
	public bool isThrow;							// 投球開始、ボールオブジェクト出現条件
	[SerializeField]
	private float throweTime;
	public int batterCount = 0;						// 打席数
	public int outCount = 0;						// アウト数
	public int strikeCount = 0;						// ストライク数
	public int ballCount = 0;                       // ボール数
	public int ownTeamScore;						// 自軍のスコア
	public int opposingTeamScore;					// 敵軍のスコア
	public int continuousBaseCount = 0;             // 連続ベースカウント
	private int strikeTotalCount;                        // ストライク総カウント数
	public int ballSpeed;                           // 球速
	private int ballTotalCount;                              // ボール総カウント数
	/// <summary>
	/// Any non-zero value makes Update process one pitch result and then set it back to NONE.
	/// </summary>
	public Ball.E_BallResult isResult = Ball.E_BallResult.NONE;			// 結果
	/// <summary>
	/// Update treats negative values as left, positive as right and zero as center.
	/// </summary>
	public int isBattingDirection;                       //	1: 左打　2: 中打　3: 右打
	public bool isWildPitch = false;                        // デッドボール及びワイルドピッチの判定
	public bool isPassedBall = false;                       // パスボールの判定
	private bool stealSucces;						// 盗塁成功
	public int pitchingCount = 0;						// 投球数
	public int oneBaseHitCount = 0;					// １塁打数
	public int twoBaseHitCount = 0;					// ２塁打数
	public int threeBaseHitCount = 0;                // ３塁打数
	public int homeRunCount = 0;					// ホームラン数
	public int rightHitCount = 0;					// ライトヒット数
	public int rightTwoBaseCount = 0;					// ライト２塁打数
	public int rightThreeBaseCount = 0;				// ライト３塁打数
	public int rightHomeRunCount = 0;				// ライトホームラン数
	public int centerHitCount = 0;						// センターヒット数
	public int centerTwoBaseCount = 0;					// センター２塁打数
	public int centerThreeBaseCount = 0;				// センター３塁打数
	public int centerHomeRunCount = 0;					// センターホームラン数
	public int leftHitCount = 0;						// レフトヒット数
	public int leftTwoBaseCount = 0;					// レフト２塁打数
	public int leftThreeBaseCount = 0;					// レフト３塁打数
	public int leftHomeRunCount = 0;					// レフトホームラン数
	/// <summary>
	/// numer and denom are written by checkClear: the current progress toward a mission and its
	/// target.
	/// </summary>
	public int numer;                                   // 分子
	public int denom;                                   // 分母
	public int increase;								// 増減
	/// <summary>
	/// Progress from the previous checkClear call; the difference from numer is shown as the "+n"
	/// increase.
	/// </summary>
	public int prenumer;                                // 前の数値
	private int questId;                                // クエストId
	private int stageId;                                // ステージId
	private int stageDiv;
	private float clearExp;                             // 基礎経験値
	private float bonusExp;                             // ボーナス経験値
	/// <summary>
	/// Loaded from the stage's ballLimit. When above 0, the game ends once pitchingCount reaches
	/// it, and countUpNum becomes 0.
	/// </summary>
	public int specifiedCellCount;                      // 指定セルカウント値
	private bool isSpecifiedCellCountUp;                 // 指定セル判定
	private int inPitcherId;

	/// <summary>
	/// Player IDs in batting order, copied from the main team order by getQuest; its length is
	/// playerNumber.
	/// </summary>
	private int[] inBatterId;							// 打順に並んでる選手Id
	private int playerNumber = GameInfo.MAX_ORDER_MEMBER;						// 参加人数
	/// <summary>
	/// Experience per batting-order index, built by checkBonusExp and then scaled by upStageClear.
	/// </summary>
	private int[] inPersonalExp = new int[GameInfo.MAX_ORDER_MEMBER];			// 個人別獲得経験値
	/// <summary>
	/// Keyed by batting-order index, not by player ID; it stays empty until upStageClear fills it.
	/// </summary>
	private Dictionary<int, int> eachClearPersonalExp = new Dictionary<int, int>();
	/// <summary>
	/// Row is the batting-order index; column is one of the PERFORM_ constants, so there are 10
	/// columns.
	/// </summary>
	public int[,] batterPerformance = new int[GameInfo.MAX_ORDER_MEMBER, 10];	// 打者成績

	/// <summary>
	/// Current position in inBatterId; it wraps to 0 after the last batter.
	/// </summary>
	public int inBatterIndex = 0;       

	/// <summary>
	/// Rates and values are percentages compared against Random.Range(0, 99) rolls, which fall
	/// between 0 and 98.
	/// </summary>
	private struct ForwardSkill
	{
		public int runForwardRate;			//走塁：次塁に向かう抽選確率
		public int runForwardValue;			//走塁：次塁に向かう抽選確率補正値
		public bool isRunNegative;			//走塁クリティカル
		public int stealRate;				//盗塁抽選確率
		public int stealValue;				//盗塁抽選確率補正値
		public bool isStealNegative;		//盗塁クリティカル
	}
	/// <summary>
	/// Built by getForwardSkill for every ID in inBatterId. Every runner ID looked up here must
	/// come from the order; getQuest only places runners taken from the first playerNumber order
	/// entries, so those keys exist.
	/// </summary>
	private Dictionary<int, ForwardSkill> forwardSkill;   // 塁間走塁判定用（プレイヤIDが0は塁上なし）
	public GameObject gameInfoObj;					// GameInfoオブジェクト
	public GameInfo gameInfo;						// GameInfoインスタンス
	public GameObject cameraObj;					// CameraScオブジェクト
	public CameraSc cameraInfo;						// CameraScインスタンス

	public GameObject StrikeZoneGObj;				// STrikeZoneオブジェクト
	public ZoneLocation strikeZoneObj;              // ZoneLocationインスタンス

	public GameObject ballPrefab;					// ボールプレファブ
	private GameObject ballGmObj;					// ボールインスタンス
	public Ball ballObj;							// Ballインスタンス

	public GameObject batterPrefab;					// 打者プレファブ
	public GameObject batterObj;					// 打者インスタンス
	public BatterInfo batterInfo;					// BatterInfoインスタンス

	public GameObject pitcherPrefab;				// 投手プレファブ
	public GameObject pitcherObj;					// 投手インスタンス
	public PitcherInfo pitcherInfo;					// PitherInfoインスタンス

	public Text ballSpeedText;				// 球速表示テキスト
	public Text increaseText;						// 増減表示用
	public Text uiTapText;							// UIタップテキスト

	/// <summary>
	/// Indexed by onOpe in statusTextDisplay, so onOpe must stay within 0 to 4.
	/// </summary>
	public string[] onOpeList = { "無操作", "操作中", "タップ", "長押し", "フリック" };

	public Text uiStatusText;						// UIステータステキスト

	public bool isTutorial;							// チュートリアルかどうか
	/// <summary>
	/// Index of the next tutorial message; UpdateBattingTutorialStatus shows the text for this step
	/// and then moves it forward.
	/// </summary>
	private int stepBattingTutorial;				// チュートリアルステップ数
	private E_TutorialState stateTutorial;			// チュートリアル状態
	/// <summary>
	/// Becomes true on the first frame the tap button is inactive; until then Update returns early.
	/// </summary>
	private bool firstTap = false;                  // 最初のタップ判定

	[SerializeField]
	private GameObject tutorialPanel;

	private float dTime;
	private float notRunTime;
	/// <summary>
	/// Set after every processed result. On the next frame, with throwTimingSwitch on, Update shows
	/// the tap button again and resets the pitcher, so every pitch waits for a new tap.
	/// </summary>
	private bool termThrew;                         // ステータスデータ表示判定
	/// <summary>
	/// Used in the wild-pitch and passed-ball advance when a runner has no steal skill: a 2% chance
	/// to run, then an 80% chance to make it.
	/// </summary>
	private const int PASS_BALL_FORWARD_RATE = 2;		//パスボール既定の走塁確率
	private const int PASS_BALL_FORWARD_SUCCESS_RATE = 80;	//パスボール既定の走塁確率補正値
	private float notRunTimeInterval = 1.0f;

	/// <summary>
	/// Stands in for "no out limit" so the outCount &gt;= outLimit checks never trigger on such
	/// stages.
	/// </summary>
	private const int NO_LIMIT_OUT_LIMIT = 9999;

	/// <summary>
	/// Column indexes into batterPerformance; they also form the "perf_&lt;id&gt;_&lt;column&gt;"
	/// keys sent by upStageClear.
	/// </summary>
	public const int PERFORM_AT_BAT = 0;			// 打席数
	public const int PERFORM_1BASE_HIT = 1;			// １塁打
	public const int PERFORM_2BASE_HIT = 2;			// ２塁打
	public const int PERFORM_3BASE_HIT = 3;			// ３塁打
	public const int PERFORM_HOMERUN = 4;			// ホームラン
	public const int PERFORM_RBI = 5;				// 打点
	public const int PERFORM_STOLEN_BASE = 6;		// 盗塁
	public const int PERFORM_WALKS = 7;				// 四球
	public const int PERFORM_STRUCK_OUT = 8;		// 三振
	public const int PERFORM_NO_HIT = 9;			// 連続無安打

	/// <summary>
	/// When true, each pitch waits for the tap button; when false, Update fires the throw trigger
	/// on every running frame.
	/// </summary>
	public bool throwTimingSwitch = true;        // 投球タイミング変更
	public float batterSwingFlame = 0.33f;         // アニメーションから移行するフレーム

	/// <summary>
	/// インスタンス化時の処理
	/// </summary>
	void Awake()
	{
		// Without any of the three tagged scene objects, the Logo scene is loaded and Awake stops,
		// leaving the later references unset.
		Application.targetFrameRate = FPS;
		// GameInfoインスタンスを取得
		gameInfoObj = GameObject.FindWithTag("GameInfo");
		if (gameInfoObj != null)
		{
			gameInfo = gameInfoObj.GetComponent<GameInfo>();
		}
		else
		{
			Application.LoadLevel("Logo");
			return;
		}

		// CameraScインスタンスを取得
		cameraObj = GameObject.FindWithTag("MainCamera");
		if (cameraObj != null)
		{
			cameraInfo = cameraObj.GetComponent<CameraSc>();
		}
		else
		{
			Application.LoadLevel("Logo");
			return;
		}

		// StrikeZoneインスタンスを取得
		GameObject strikeZoneGm = GameObject.FindWithTag("StrikeZone");
		if (strikeZoneGm != null)
		{
			strikeZoneObj = strikeZoneGm.GetComponent<ZoneLocation>();
		}
		else
		{
			Application.LoadLevel("Logo");
			return;
		}

        // チュートリアルを判定
		if (gameInfo.localData.tutorialState == GameInfo.TUTORIAL_BATTING) {
			isTutorial = true;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Start()
	{

		// Tutorial: the play-ball panel and stage UI are removed, the first message is shown, and
		// the versus card is destroyed after 3 seconds. Otherwise the versus card is shown and
		// PlayBall runs after 3 seconds.
		if (isTutorial) {
			Destroy (playBallPanel);
			GameObject stage = GameObject.Find("StageUI").gameObject;
			stage.SetActive(false);
			UpdateBattingTutorialStatus ();
			tutorialPanel.SetActive (true);
			Destroy (versus, 3f);
		} else {
			versus.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (0.0f, 0.0f, 0.0f);
			Invoke ("PlayBall", 3f);
			tutorialPanel.SetActive (false);
		}

		//バトル用BGMスタートメソッド
		SingletonMonoBehaviour<AudioManager>.Instance.AttachSESource.volume= 1.0f;
		if (AudioManager.volumeBGM == 1) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM ("shiai_BGM_20150525", 3.0f);
		}
		// Scales the meet range to screen width; for example, a width of 848 gives 5.5 × 848 / 424
		// = 11.
		meetRangeBase = 5.5f * cameraInfo.ScreenWidth / 424f; // 424は仮
		if (!Debug.isDebugBuild) {
			// リリースビルドの時
			meetRangeBase = 5.5f * cameraInfo.ScreenWidth / 424f;
		}

		battingPoint = -8.814f;			// 打球ポイント設定
		pitchingPoint = 11f;            // 投球ポイント設定

		// 速さ調節
		ballSpeedRatio = 0.5f;          // ボール速度比率

		// 特定ステージではバルーンを表示
		if (gameInfo.quest.selectStageId == gameInfo.quest.selectQuestId * 9 - 2) {
			balloon.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (0.0f, 0.0f, 0.0f);
			Destroy (balloon, 8f);
		}

		// クエストの内容取得
		getQuest();

		// 投手初期化
		pitcherObj = Instantiate(pitcherPrefab) as GameObject;
		pitcherInfo = pitcherObj.GetComponent<PitcherInfo>();
		if (isTutorial) {
			StartCoroutine(pitcherInfo.tutorialPitcherPossession());
		} else {
			StartCoroutine (pitcherInfo.playerDataPossession (inPitcherId));
		}

		if (!isTutorial) {
			StartCoroutine (setVersus ());
		}

		// 打者初期化
		batterObj = Instantiate(batterPrefab) as GameObject;
		batterInfo = batterObj.GetComponent<BatterInfo>();
		if (isTutorial) {
			StartCoroutine(batterInfo.tutorialBatterPossession());
		} else {
			StartCoroutine (batterInfo.playerDataPossession (inBatterId [0]));
		}
		// The first batter's plate appearance is counted here; Update counts only the batters that
		// follow.
		batterPerformance [0, PERFORM_AT_BAT]++;
		batterCount++;

		// 塁間走塁判定
		getForwardSkill ();

		// 指定セルカウント
		if (0 < specifiedCellCount) {
			countUpNum = 0;
		} else {
			countUpNum = 1;
		}

        // 達成条件調べる
	    if (!isTutorial) {
			count = gameInfo.quest.stageMaster [stageId].stageMissionsMaster.Length;
			for (int i = 0; i < count; i++) {
				if (gameInfo.quest.stageMaster [stageId].stageMissionsMaster [i].necessity == StageMissionsMaster.NECESSITY_NEED) {
					checkClear (gameInfo.quest.stageMaster [stageId].stageMissionsMaster [i].missionType);
				}
			}
		}
	}

	/// <summary>
	/// フレーム処理
	/// </summary>
	void Update()
	{
		string courseText = string.Empty;
		if (!isTutorial) {
			// The course name comes from the NPC pitcher's data for the current pitch type; in the
			// tutorial the label shows only the speed.
			courseText = gameInfo.quest.stageMaster [gameInfo.quest.selectStageId].npcPitcher.getCourseName(pitcherInfo.isStuff);
		}
		ballSpeedText.text = courseText + " " + ballSpeed + " km/h";
		// 試合が終わったら、ステータス取得してデータ更新する
		if (0 < pitchingCount && isStageClear) {
			if (!isAfterGame) {
				stageCleared ();
			}
			isAfterGame = true;
		} else if (isGameOver) {
			if (!isAfterGame) {
				gameIsOver ();
			}
			isAfterGame = true;
		} else if (isAfterGame) {
			return;
		}

		if (playBallPanel != null) {
			// The tap button is parked off-screen at y 1280 while the play-ball panel still
			// exists, so it cannot be tapped during that animation.
			tapToStart.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (0.0f, 1280.0F, 0.0f);
		} else {
			tapToStart.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (0.0f, 0.0f, 0.0f);
		}
		// Update stays here until pressStartGame hides the tap button. Before the first pitch,
		// isThrow is also held false so no ball is thrown early.
		if (firstTap == false) {
			if (tapToStart.activeSelf == false) {
				firstTap = true;

				if (throwTimingSwitch) {
					termThrew = false;
				}
			} else {
				// 投球していない場合はフラグを落とす
				if (pitchingCount == 0) {
					isThrow = false;
				}
				return;
			}
		}

        //　有効ならスルー
		if (termThrew) {
			// With throwTimingSwitch on, the frame after a result brings back the tap button,
			// resets the pitcher animation and position, and waits for the next tap.
			if (throwTimingSwitch) {
				if (isGameRun) {
					tapToStart.SetActive (true);
					pitcherInfo.picherAnim.SetTrigger ("pitchingIdle");
					GameObject.Find ("playerA_pitcher(Clone)").transform.position = new Vector3 (0.0f, 0.015f, 9.8f);
				}
				firstTap = false;
				return;
			}
			termThrew = false;
		}


		dTime = Time.deltaTime;
		// Nothing runs until both pitcher and batter data have arrived and the game is running;
		// notRunTime counts how long this wait lasts.
		if (!isPitcherData || !isBatterData || !isGameRun) {
			notRunTime += dTime;
			return;
		} else {
			notRunTime = 0.0f;
		}

		if (!throwTimingSwitch && isGameRun) {
			pitcherInfo.picherAnim.SetTrigger("pitchingThrow");
		}

        //　投球可能ならボール作成
		if (!isPitching && isPitchingStart) {
			isPitchingStart = false;
			ballGmObj = Instantiate(ballPrefab) as GameObject;
			ballObj = ballGmObj.GetComponent<Ball>();

			// ステータス表示
			statusTextDisplay();
			//盗塁実行判定
			if (canStolenBase)
			{
				// The steal table is indexed by out count and the base-occupancy state. Bases are
				// checked from third down to first, so a lead runner moves before the runner
				// behind him tests whether the next base is free. runIndex 3 means stealing home.
				int isRunState = StolenBase.getRunnerState(isRunner[0], isRunner[1], isRunner[2]);
				if (gameInfo.stolenBase.isStolenBaseValid(outCount, isRunState))
				{
					isRunner.CopyTo(isRunnerBack, 0);
					StolenBase.StolenRate stolenRate = gameInfo.stolenBase.stolenRate[outCount, isRunState];
					for (int i = 2; i >= 0; i--)
					{
						int runIndex = i + 1;
						int happenRate = stolenRate.happenRate[runIndex];
						if (isRunner[runIndex] == 0 && 0 < happenRate && 0 < isRunner[i])
						{
							int successRate = stolenRate.successRate[runIndex];
							// The runner's steal skill is added to both table rates; for example,
							// a happen rate of 10 plus a skill rate of 20 means a roll below 30
							// starts the steal.
							happenRate += forwardSkill[isRunner[i]].stealRate;
							successRate += forwardSkill[isRunner[i]].stealValue;
							int roll = UnityEngine.Random.Range(0, 99);
							if (roll < happenRate)
							{
								int roll2 = UnityEngine.Random.Range(0, 99);
								if (roll2 < successRate)
								{
									// Credits the steal to the order slot whose ID matches the
									// runner.
									for (int ind = 0; ind < inBatterId.Length; ind++) {
										if (isRunner [i] == inBatterId [ind]) {
											stealSucces = true;
											Debug.Log("盗塁");
											//結果保存用
											batterPerformance[ind, PERFORM_STOLEN_BASE]++;
											break;
										}
									}
									//成功！盗塁！
									isRunner[runIndex] = isRunner[i];
									isRunner[i] = 0;
								}
								else
								{
									//塁が重なってなかったらアウト
									if (!isStolenBaseLost)
									{
										isRunner[i] = 0;
										isStolenBaseLost = true;
									}
								}
							}
						}
					}
				}
				//盗塁失敗したらアウト追加
				if (isStolenBaseLost)
				{
					// The caught steal adds its out now. Reaching the out limit forces the OTHER
					// result, so the result block runs its end checks without waiting for the
					// batter.
					stolenBaseLost = countUpNum;
					outCount += countUpNum;
					if (outLimit <= outCount) {
						isResult = Ball.E_BallResult.OTHER;
					}
					isStolenBaseLost = false;
				}
				else
				{
					stolenBaseLost = 0;
				}
			}
		}

		// 再投球まで休憩
		if (isPitchingMotionWait) {
			throweTime += dTime;
			if (throweTime > throweInterval) {
				isThrow = true;
				isPitchingMotionWait = false;
			}
		}

		// 最初のみ、１回だけｔｒｕｅ
		if (isThrowOk) {
			// The motion wait starts only when no steal out is pending; throweTime then counts up
			// to throweInterval before isThrow is raised.
			if (!isStolenBaseLost) {
				isThrowOk = false;
				isPitchingMotionWait = true;
				throweTime = 0;
			}
		}

		//ボール投球
		if (isThrow) {
			isThrow = false;
			ballObj.onPitching();					//モーション開始&ボール投球
		}

		// Runs once per result. addBase is the number of bases the batter takes, isHit chooses hit
		// advancement, and isOut means the batter's plate appearance is over.
		if (0 != isResult) {		// 打結果が取得するまでループ
			int addBase = 0;
		    bool isHit = false;
			bool isOut = false;
			switch (isResult) {
			    // Each result case also plays the steal logo if a steal succeeded on this pitch.
			    case	Ball.E_BallResult.STRIKE:
					if(stealSucces){
						stealLogo.GetComponent<Animator>().SetTrigger("stealLogo");
						stealSucces = false;
					}
					strikeCount += countUpNum;
					strikeTotalCount++;
					break;
				case	Ball.E_BallResult.BALL:
					if(stealSucces){
						stealLogo.GetComponent<Animator>().SetTrigger("stealLogo");
						stealSucces = false;
					}
					ballCount += countUpNum;
					ballTotalCount++;
					break;
				case	Ball.E_BallResult.HIT1:
					if(stealSucces){
						stealLogo.GetComponent<Animator>().SetTrigger("stealLogo");
						stealSucces = false;
					}
					oneBaseHitCount++;
					// Direction decides which lane counter checkClear will later see for this hit.
					if (isBattingDirection < 0) {		// 打球方向で打球数判定
						leftHitCount++;
					} else if (0 < isBattingDirection) {
						rightHitCount++;
					} else {
						centerHitCount++;
					}
					//結果保存用
					batterPerformance[inBatterIndex, PERFORM_1BASE_HIT]++;
					addBase = 1;
					isHit = true;
					break;
				case	Ball.E_BallResult.HIT2:
					if(stealSucces){
						stealLogo.GetComponent<Animator>().SetTrigger("stealLogo");
						stealSucces = false;
					}
					twoBaseHitCount++;
					if (isBattingDirection < 0) {		// 打球方向で打球数判定
						leftTwoBaseCount++;
					} else if (0 < isBattingDirection) {
						rightTwoBaseCount++;
					} else {
						centerTwoBaseCount++;
					}
					//結果保存用
					batterPerformance[inBatterIndex,PERFORM_2BASE_HIT]++;
					addBase = 2;
					isHit = true;
					break;
				case	Ball.E_BallResult.HIT3:
					if(stealSucces){
						stealLogo.GetComponent<Animator>().SetTrigger("stealLogo");
						stealSucces = false;
					}
					threeBaseHitCount++;
					if (isBattingDirection < 0) {		// 打球方向で打球数判定
						leftThreeBaseCount++;
					} else if (0 < isBattingDirection) {
						rightThreeBaseCount++;
					} else {
						centerThreeBaseCount++;
					}
					//結果保存用
					batterPerformance[inBatterIndex,PERFORM_3BASE_HIT]++;
					addBase = 3;
					isHit = true;
					break;
				case	Ball.E_BallResult.HOMERUN:
					if(stealSucces){
						stealLogo.GetComponent<Animator>().SetTrigger("stealLogo");
						stealSucces = false;
					}
					homeRunCount++;
					if (isBattingDirection < 0) {		// 打球方向で打球数判定
						leftHomeRunCount++;
					} else if (0 < isBattingDirection) {
						rightHomeRunCount++;
					} else {
						centerHomeRunCount++;
					}
					//結果保存用
					batterPerformance[inBatterIndex,PERFORM_HOMERUN]++;
					//塁上のランナー全部刈る
					for (int i = 0; i < isRunner.Length; i++) {
						if(0 < isRunner[i]){
							isRunner[i] = 0;
							ownTeamScore++;
						}
					}
					ownTeamScore++;
					isOut = true;
					if (isSpecifiedCellCountUp) {
						specifiedCellCount++;
					}
					break;
				case	Ball.E_BallResult.FOUL:
					// ファール判定
					if (strikeCount < 2) {
						strikeCount += countUpNum;
					}
					//盗塁失敗によるアウトを元に戻す
					if (canStolenBase)
					{
						isRunnerBack.CopyTo(isRunner, 0);
						outCount -= stolenBaseLost;
						if(isResult == Ball.E_BallResult.OTHER){
							isResult = Ball.E_BallResult.NONE;
						}
					}
					break;
				case	Ball.E_BallResult.OUT:
					// 	アウト判定
					if (canStolenBase)
					{
						isRunnerBack.CopyTo(isRunner, 0);
						outCount -= stolenBaseLost;
						// 上記を防ぐための塁解放判定
						if(isResult == Ball.E_BallResult.OTHER){
							isResult = Ball.E_BallResult.NONE;
						}
					}
					outCount += countUpNum;
					isOut = true;
					break;
				default:
					break;
			}

			//3StrikeOutは、打者君の結果保存用
			if (strikeCount >= 3)
			{
				outCount += countUpNum;
				batterPerformance [inBatterIndex, PERFORM_STRUCK_OUT]++;
				isOut = true;
			}
			//パスボール、暴投のランナーの動き
			if (canStolenBase) {
				// On a wild pitch or passed ball, each runner with an open base ahead may try to
				// advance, checked from third down to first. For example, a runner on second with
				// no skill goes only if roll < 2 and then roll2 < 80.
				if (isWildPitch || isPassedBall)
				{
					if (outCount < outLimit) {
						int addOut = 0;
						for (int i = 2; 0 <= i; i--) {
							int runIndex = i + 1;
							if (0 < isRunner [i] && isRunner [runIndex] == 0) {
								//走塁表参考
								int runForwardRate = PASS_BALL_FORWARD_RATE;			//走塁：次塁に向かう抽選確率
								int runForwardValue = PASS_BALL_FORWARD_SUCCESS_RATE;	//走塁：次塁に向かう抽選確率補正値
								if (0 < forwardSkill [isRunner [i]].stealRate) {
									runForwardRate = forwardSkill [isRunner [i]].stealRate;			//走塁：次塁に向かう抽選確率
									runForwardValue = forwardSkill [isRunner [i]].stealValue;	//走塁：次塁に向かう抽選確率補正値
								}
								int roll = UnityEngine.Random.Range (0, 99);
								if (roll < runForwardRate) {
									int roll2 = UnityEngine.Random.Range (0, 99);
									// A pending steal-out flag also forces the advance to succeed.
									if (roll2 < runForwardValue || isStolenBaseLost) {
										//先の塁が空いているなら1塁進む
										isRunner [runIndex] = isRunner [i];
										isRunner [i] = 0;
										if (runIndex == 3) {			//ホームへ
											ownTeamScore++;
											isRunner [runIndex] = 0;
										}	
									} else {
										//塁が重なってなかったらアウト
										if (addOut == 0) {
											//アウトフラグ
											isRunner [i] = 0;
											addOut = countUpNum;
											//ダブルプレー阻止
											if(2 <= outCount){
												break;
											}
										}
									}
								}
							}
						}
						outCount += addOut;
					}
				}
			}
			// フォアボール判定	outCountだけ条件に入れとこう
			if (ballCount >= 4 && outCount < outLimit) {
				addBase = 1;
				//結果保存用
				batterPerformance[inBatterIndex,PERFORM_WALKS]++;
				//盗塁失敗によるアウトを元に戻す
				if (canStolenBase)
				{
					isRunnerBack.CopyTo(isRunner, 0);
					outCount -= stolenBaseLost;
					if(isResult == Ball.E_BallResult.OTHER){
						isResult = Ball.E_BallResult.NONE;
					}
				}
			}
			// 本盗で本塁に達したランナーは得点して塁から外す
			if (0 < isRunner[3]) {
				isRunner[3] = 0;
				ownTeamScore++;
			}
			// Any result that gives the batter no base, home runs included, ends the streak of
			// consecutive times on base.
			if (addBase == 0) {
				continuousBaseCount = 0;
			} else if (0 < addBase && outCount < outLimit) {
				isOut = true;
				if (isHit) {
					continuousBaseCount++;
					// lastFowardIndex is the lowest base already taken by a runner ahead, so a
					// trailing runner cannot pass him. It starts beyond home at 3 + addBase.
					int lastFowardIndex = 3 + addBase;
					for (int i = 2; 0 <= i; i--) {
						if (0 < isRunner [i]) {
							//ヒット時は全ランナー進む
							int tempMovePlace = i + addBase;
							// Stops a runner one base behind the runner ahead when both would land
							// on the same base below home.
							if (lastFowardIndex <= tempMovePlace && lastFowardIndex < 3 ) {
								//ゴールまで到達予約可能な値の場合、一つゴールと被って終了補正
								tempMovePlace = lastFowardIndex - 1;
							}
							ForwardSkill fs = forwardSkill [isRunner [i]];
							if (0 < fs.runForwardRate) {
								// fs.runForwardRate/100で確率
								//補正値が負だったら負補正をする。
								//0塁は存在しない＆三塁の次に行けない
								if (!fs.isRunNegative && (tempMovePlace < 3) && isRunner [tempMovePlace + 1] == 0) {
									int roll = UnityEngine.Random.Range (0, 99);
									if (roll < fs.runForwardRate) {
										int roll2 = UnityEngine.Random.Range (0, 99);
										if (roll2 < fs.runForwardValue) {
											//先の塁が空いているならもう1塁進む
											//空いているかはifで確認済み
											tempMovePlace += 1;
										}
									}
								} else if (fs.isRunNegative && i + 1 < tempMovePlace) {
									int roll = UnityEngine.Random.Range (0, 99);
									if (roll < fs.runForwardRate) {
										int roll2 = UnityEngine.Random.Range (0, 99);
										if (roll2 < fs.runForwardValue) {
											tempMovePlace -= 1;
										}
									}
								}
							}
							// Any target of 3 or beyond means the runner scored.
							if (3 <= tempMovePlace) {			// 3塁から０人目ならホームに帰る
								ownTeamScore++;
							} else {
								isRunner [tempMovePlace] = isRunner [i];
							}
							isRunner [i] = 0;
							lastFowardIndex = tempMovePlace;
						}
					}
					// The batter normally stands on base addBase − 1. If a runner stopped short of
					// that base, the batter goes just behind him; for example, on a double a
					// runner on first held at second sends the batter to first.
					if (addBase <= lastFowardIndex) {	//０塁でダブったら死亡
						isRunner [addBase - 1] = inBatterId[inBatterIndex];
					} else {							//１塁で打ったら
						isRunner [lastFowardIndex - 1] = inBatterId[inBatterIndex];
					}
					addBase = 0;
					isHit = false;
				} else if (4 <= ballCount) {	//フォアボールなら
					int pushedRunner = inBatterId[inBatterIndex];
					for(int i=0;i<3;i++){
						if(isRunner[i] == 0){	//空いている塁発見
							isRunner[i] = pushedRunner;
							break;
						}else{
							int displacedRunner = isRunner[i];
							isRunner[i] = pushedRunner;
							pushedRunner = displacedRunner;
							if(i == 2){
								ownTeamScore ++;
							}
						}
					}
				} else {	//ヒット以外なら
					//ランナーを一個移動させる。
					//3塁からチェック、ホームに帰ったらランナー無し、指定塁に移動　nullとかだるい。
					for (int i = 2; 0 <= i; i--) {
						int tempMovePlace = i + addBase;
						if (3 <= tempMovePlace) {			// 3塁から0人目ならホームにかえる
							ownTeamScore++;
						} else {
							isRunner [tempMovePlace] = isRunner [i];
						}
						isRunner [i] = 0;
					}
				}
			}
			if (!isTutorial) {
                // 指定条件達成チェック
                if (isGameRun) {
                    bool isAllClear = true;
                    for (int i = 0; i < count; i++) {  // 達成条件がすべて達成しているか判定する
                        // Stops at the first required mission not yet met. checkClear also
                        // refreshes the increase display as it goes.
                        if (gameInfo.quest.stageMaster [stageId].stageMissionsMaster [i].necessity == StageMissionsMaster.NECESSITY_NEED && !checkClear (gameInfo.quest.stageMaster [stageId].stageMissionsMaster [i].missionType)) {
                            isAllClear = false;
                            break;
                        }
                    }

                    // Clearing ends the game at once. checkSubClear and checkBonusExp both return
                    // true, so upStageClear always starts, and it runs only once because isGameRun
                    // is now false.
                    if (isAllClear) {
                        isGameRun = false;
                        bool isStageCheck = checkSubClear ();   // サブミッションチェック判定
                        bool isBonusExp = checkBonusExp ();     // ボーナス経験値実行判定
                        if (isStageCheck && isBonusExp) {
                            StartCoroutine (upStageClear ());   // ステージクリア
                        }
                    }
                }

                // ステージクリア判定
                if (!isGameRun) {
                    isStageClear = true;
                }

                // ゲームオーバー判定
                if (pitchingCount >= specifiedCellCount && 0 < specifiedCellCount || outCount >= outLimit && specifiedCellCount == 0) {
                    isGameRun = false;
                    isGameOver = true;
                }
                // 打者君変更
                if (gameInfo.quest.stageMaster [stageId].ballLimit == 0 && isOut && isGameRun && 1 < inBatterId.Length) {
					countClear ();                               // カウントクリア
					nextBatter.GetComponent<Animator>().SetTrigger("NextBatter");
					// Results from HIT1 through HOMERUN in enum order reset this batter's hitless
					// streak; any other result lengthens it.
					if(Ball.E_BallResult.HIT1 <= isResult && isResult <= Ball.E_BallResult.HOMERUN){
						batterPerformance[inBatterIndex, PERFORM_NO_HIT] = 0;
					} else {
						batterPerformance[inBatterIndex, PERFORM_NO_HIT]++;
					}
					inBatterIndex ++;
					if (inBatterId.Length <= inBatterIndex) {
						inBatterIndex = 0;
					}
                    // setNextBatter reads the new index, and isBatterData is false, so Update
                    // stalls until the new batter's data loads.
                    StartCoroutine (setNextBatter ());      // 次打者セット
					batterInfo.setIsData (false);
					isBatterData = false;
					Destroy (batterObj.gameObject);
					batterObj = Instantiate(batterPrefab) as GameObject;
					batterInfo = batterObj.GetComponent<BatterInfo>();
					StartCoroutine (batterInfo.playerDataPossession (inBatterId[inBatterIndex]));
					batterPerformance [inBatterIndex, PERFORM_AT_BAT]++;
					batterCount++;
					isOut = false;
				} else if (isOut && isGameRun) {
					countClear ();                               // カウントクリア
				}
			}
			// ステータス表示
			statusTextDisplay();
			termThrew = true;
			if (isTutorial) {
				UpdateBattingTutorialStatus ();
			}
			isResult = Ball.E_BallResult.NONE;     // 条件終了したのでフラグを落とす
			onOpe = 0;                     // 入力解除
			isWildPitch = false;
			isPassedBall = false;
			// On ball-limit stages with isSituationReset set, all runners are cleared after each
			// result.
			if (0 < specifiedCellCount && isSituationReset) {
				isRunner = new int[4];   // 指定セルで得点したらランナーリセット
			}
		}
	}

    /// <summary>
    /// 試合開始直前の演出
    /// </summary>
    /// <returns>The versus.</returns>
	public IEnumerator setVersus()
	{
		// Loads the first batter's and the NPC pitcher's large card images in turn, and copies
		// each one onto its background image.
		RequestClass rcObj = RequestClass.getRequestClass();

		Image plImgObj = versus.transform.FindChild("BatterCard").GetComponent<Image>();
		string playerImg = gameInfo.members[inBatterId[0]].playerImg;
		// ライバルの画像を設定
		yield return StartCoroutine(gameInfo.getPlayerBigSpriteData(rcObj, plImgObj, playerImg));
		Image plBgObj = versus.transform.FindChild("BatterCardBackGround").GetComponent<Image>();
		plBgObj.sprite = plImgObj.sprite;
		// オーナーの画像を設定
		Image ptImgObj = versus.transform.FindChild("PitcherCard").GetComponent<Image>();
		string pitcherImg = gameInfo.quest.stageMaster[stageId].npcPitcher.playerImg;
		yield return StartCoroutine(gameInfo.getPlayerBigSpriteData(rcObj, ptImgObj, pitcherImg));
		Image ptBgObj = versus.transform.FindChild("PitcherCardBackGround").GetComponent<Image>();
		ptBgObj.sprite = ptImgObj.sprite;
	}

    /// <summary>
    /// 次の打者共を設定
    /// </summary>
    /// <returns>The next batter.</returns>
	private IEnumerator setNextBatter()
	{
		// Shows the current batter's card, then starts downloading the image of the batter after
		// him, wrapping to the first batter.
		RequestClass rcObj = RequestClass.getRequestClass();

		Image imgBatter = nextBatter.transform.FindChild("NextBatterCard").GetComponent<Image>();
		string batterImg = gameInfo.members[inBatterId[inBatterIndex]].playerImg;
		// ライバルの画像を設定
		yield return StartCoroutine(gameInfo.getPlayerBigSpriteData(rcObj, imgBatter, batterImg));

		int nextIdx = inBatterIndex + 1;
		if (inBatterId.Length <= nextIdx) {
			nextIdx = 0;
		}
		int nextBatterId = inBatterId[nextIdx];
		string nextBatterImg = "/img/player/" + gameInfo.members[nextBatterId].playerImg;
		StartCoroutine(gameInfo.downloadImageData( nextBatterImg ));
	}

	/// <summary>
	/// tapToStart's active state is the signal Update uses to wait for a tap; pressStartGame hides
	/// it.
	/// </summary>
	public GameObject tapToStart;						// 「投球開始ボタン表示」オブジェクト
	public GameObject playBallPanel;					// 投球開始オブジェクト
	public GameObject versus;
	public GameObject justMeet;
	public GameObject nextBatter;
	public GameObject stealLogo;						// 盗塁ロゴオブジェクト

    /// <summary>
    /// プレイボール演出
    /// </summary>
	public void PlayBall()
	{
		// Runs 3 seconds after Start on non-tutorial stages; the play-ball panel is destroyed
		// after its 2-second animation, which lets the tap button come on-screen.
		Destroy(versus);
		playBallPanel.GetComponentInChildren<Animator>().SetTrigger("PlayBall");
		Destroy(playBallPanel, 2f);
	}
		
	// タップテキストの座標を変数から受け取り表示場所を変更する
	public void tapTextMove(Vector3 pos)
	{
		uiTapText.transform.position = pos;
	}
		
	public GameObject balloon;							// バルーンオブジェクト
	private float balloonTime = 5f;

    // カウントクリアメソッド
	public void countClear()
	{
		// Resets only the current count; outs, runners and total counts are kept.
		strikeCount = 0;		// ストライクカウントクリア
		ballCount = 0;			// ボールカウントクリア
	}

    /// <summary>
    /// 達成条件を判定
    /// </summary>
	public bool checkClear(int isCondition)
	{
		// Mission types 1 to 4 count hits of at least that many bases, so type 2 counts doubles,
		// triples and home runs. Type 5 compares runs scored. A met mission returns true at once,
		// without updating the increase display.
		switch (isCondition) {
			case	1:                   // 安打

				switch (isClearConditions) {
					case	0:		// 合計数
						// Example: 2 singles and 1 home run give numer 3; with conditions 5 the
						// mission is not met yet.
						numer = oneBaseHitCount + twoBaseHitCount + threeBaseHitCount + homeRunCount;
						denom = conditions;
						if (numer >= denom) {
							// 条件達成
							return true;
						}
						break;
					case 1:		// 左レーン
						numer = leftHitCount + leftTwoBaseCount + leftThreeBaseCount + leftHomeRunCount;
						denom = conditions;
						if (numer >= denom) {
							// 条件達成
							return true;
						}
						break;
					case 2:		// センターレーン
						numer = centerHitCount + centerTwoBaseCount + centerThreeBaseCount + centerHomeRunCount;
						denom = conditions;
						if (numer >= denom) {
							// 条件達成
							return true;
						}
						break;
					case	3: // 右レーン
						numer = rightHitCount + rightTwoBaseCount + rightThreeBaseCount + rightHomeRunCount;
						denom = conditions;
						if (numer >= denom) {
							// 条件達成
							return true;
						}
						break;
					default:
						break;
				}
				break;
			case	2:               // ２塁打
				switch (isClearConditions) {
					case	0: // 合計数
						numer = twoBaseHitCount + threeBaseHitCount + homeRunCount;
						denom = conditions;
						if (numer >= denom) {
							// 条件達成
							return true;
						}
						break;
					case	1: // 左レーン
						numer = leftTwoBaseCount + leftThreeBaseCount + leftHomeRunCount;
						denom = conditions;
						if (numer >= denom) {
							// 条件達成
							return true;
						}
						break;
					case	2: // センターレーン
						numer = centerTwoBaseCount + centerThreeBaseCount + centerHomeRunCount;
						denom = conditions;
						if (numer >= denom) {
							// 条件達成
							return true;
						}
						break;
					case	3: // 右レーン
						numer = rightTwoBaseCount + rightThreeBaseCount + rightHomeRunCount;
						denom = conditions;
						if (numer >= denom) {
							// 条件達成
							return true;
						}
						break;
					default:
						break;
				}
				break;
			case	3:                  // ３塁打
				switch (isClearConditions) {
					case	0: // 合計数
						numer = threeBaseHitCount + homeRunCount;
						denom = conditions;
						if (numer >= denom) {
							// 条件達成
							return true;
						}
						break;
					case	1:   // 左レーン
						numer = leftThreeBaseCount + leftHomeRunCount;
						denom = conditions;
						if (numer >= denom) {
							// 条件達成
							return true;
						}
						break;
					case	2:   // センターレーン
						numer = centerThreeBaseCount + centerHomeRunCount;
						denom = conditions;
						if (numer >= denom) {
							// 条件達成
							return true;
						}
						break;
					case	3:   // 右レーン
						numer = rightThreeBaseCount + rightHomeRunCount;
						denom = conditions;
						if (numer >= denom) {
							// 条件達成
							return true;
						}
						break;
					default:
						break;
				}
				break;
			case	4:                  // ホームラン
				switch (isClearConditions) {
					case	0: // 合計数
						numer = homeRunCount;
						denom = conditions;
						if (numer >= denom) {
							// 条件達成
							return true;
						}
						break;
					case	1: // 左レーン
						numer = leftHomeRunCount;
						denom = conditions;
						if (numer >= denom) {
							// 条件達成
							return true;
						}
						break;
					case	2: // センターレーン
						numer = centerHomeRunCount;
						denom = conditions;
						if (numer >= denom) {
							// 条件達成
							return true;
						}
						break;
					case	3: // 右レーン
						numer = rightHomeRunCount;
						denom = conditions;
						if (numer >= denom) {
							// 条件達成
							return true;
						}
						break;
					default:
						break;
				}
				break;
			case	5:                    // 打点数
				numer = ownTeamScore;
				denom = conditions;                        // 打点数
				if (numer >= denom) {
					// 条件達成
					return true;
				}
				break;
			default:
				break;
		}

		// 増分を算出
		increase = numer - prenumer;
		increaseText.GetComponent<Text>().text = "+" + increase;
		if (0 < increase) {
			increaseText.GetComponent<Animator>().SetTrigger("IncreaseMove");
		}
		prenumer = numer;

		return false;
	}

    /// <summary>
    /// 達成したミッションのボーナス経験値を加算
    /// </summary>
	public bool checkSubClear()
	{
		// Adds bonus experience for each mission currently met, required or not. Calling it twice
		// would add the bonuses twice; Update calls it once, when the stage is cleared.
		int count = gameInfo.quest.stageMaster[stageId].stageMissionsMaster.Length;
		for (int i = 0; i < count; i++) {
			if (checkClear (gameInfo.quest.stageMaster [stageId].stageMissionsMaster [i].missionType)) {
				bonusExp += gameInfo.quest.stageMaster[stageId].stageMissionsMaster[i].bonusExp;
			}
		}
		return true;
	}

    /// <summary>
    /// ボーナス経験値を算出する
    /// </summary>
	public bool checkBonusExp()
	{
		// Weights are 1, 2, 6, 8 and 5 per single, double, triple, home run and RBI; for example,
		// 2 singles and 1 home run give 10. The result adds to any earlier total.
		for (int i = 0; i < inBatterId.Length; i++) {
			inPersonalExp [i] += batterPerformance [i, PERFORM_1BASE_HIT] * 1;
			inPersonalExp [i] += batterPerformance [i, PERFORM_2BASE_HIT] * 2;
			inPersonalExp [i] += batterPerformance [i, PERFORM_3BASE_HIT] * 6;
			inPersonalExp [i] += batterPerformance [i, PERFORM_HOMERUN] * 8;
			inPersonalExp [i] += batterPerformance [i, PERFORM_RBI] * 5;
		}
		return true;
	}

    /// <summary>
	/// ステータステキスト表示メソッド
    /// </summary>
	public void statusTextDisplay()
	{
		// Rebuilds the whole status text from the current fields; it is called when a ball is
		// spawned and after each result.
		uiStatusText.text = string.Empty;

		uiStatusText.text += ownTeamScore + " - " + opposingTeamScore + "\n\n";		// 球場点数表示
		// ストライク表示
		uiStatusText.text += "S : " + strikeCount + "\n";
		// ボール表示
		uiStatusText.text += "B : " + ballCount + "\n";
		// アウト表示
		uiStatusText.text += "O : " + outCount + "\n";

		//塁上状況
		uiStatusText.text += "\n";
		// Lists all four isRunner slots, so the fourth label is the home slot.
		for(int i=0;i<isRunner.Length;i++){
			if(isRunner[i] == 0){
				uiStatusText.text += (i+1) + "塁:× ";
			}else{
				uiStatusText.text += (i+1) + "塁:○ ";
			}
		}
		uiStatusText.text += "\n\n";
		switch (isResult) {
		    case	Ball.E_BallResult.NONE:
				uiStatusText.text += "\n";
				break;
		    case	Ball.E_BallResult.STRIKE:
				uiStatusText.text += "ストライク\n";
				break;
		    case	Ball.E_BallResult.BALL:
				uiStatusText.text += "ボール\n";
				break;
            case	Ball.E_BallResult.HIT1:
				uiStatusText.text += "１塁打\n";
				break;
			case	Ball.E_BallResult.HIT2:
				uiStatusText.text += "２塁打\n";
				break;
			case	Ball.E_BallResult.HIT3:
				uiStatusText.text += "３塁打\n";
				break;
			case	Ball.E_BallResult.HOMERUN:
				uiStatusText.text += "ホームラン\n";
				break;
			case	Ball.E_BallResult.FOUL:
				uiStatusText.text += "ファウルボール\n";
				break;
			case	Ball.E_BallResult.OUT:
				uiStatusText.text += "アウト\n";
				break;
		}
		if (isWildPitch) {
			uiStatusText.text += "暴投\n";
		}
		if (isPassedBall) {
			uiStatusText.text += "パスボール\n";
		}
		uiStatusText.text += "\n";
		// 操作表示
		uiStatusText.text += onOpeList[onOpe] + "\n";
		// 球数表示
		uiStatusText.text += "\n";
		uiStatusText.text += strikeTotalCount + " : " + ballTotalCount + " \n";	// ストライク：ボールカウント総数

		// 途中終了時文字表示
		if (!isGameRun) {
			uiStatusText.text += "\nゲームオーバー\n";
		}
	}
		
	// ステージクリア
	public IEnumerator upStageClear()
	{
		Dictionary<string, int> clearData = new Dictionary<string, int>();
		// The shared pool (base plus bonus) is split evenly and added to each personal total, then
		// doubled when the strategy board is in use and rounded up. For example, 100 base + 20
		// bonus over 3 batters is 40 each; a personal 10 gives 50, or 100 when doubled.
		float coef = 1.0f;
		if (gameInfo.useStrategyBoard) {
			coef = 2f;
		}
		float distributionExp = ( clearExp + bonusExp ) / inBatterId.Length;
		for (int i = 0; i < inBatterId.Length; i++) {
			inPersonalExp [i] = Mathf.CeilToInt(coef * ( inPersonalExp [i] + distributionExp ) );
		}
		clearData["user_id"] = gameInfo.localData.userId;
		clearData["quest_id"] = questId;
		clearData["stage_id"] = stageId;
		clearData["base_exp"] = (int)clearExp;
		clearData["bonus_exp"] = (int)bonusExp;
		for (int i = 0; i < inBatterId.Length; i++) {
			clearData["exp_" + inBatterId[i]] = inPersonalExp[i];
			// Filled here by batting-order index; GetPersonalExp returns this dictionary.
			eachClearPersonalExp [i] = inPersonalExp [i];
		}
		for (int i = 0; i < inBatterId.Length; i++) {
			for (int j = 0; j < 10; j++) {
				clearData ["perf_" + inBatterId [i] + "_" + j] = batterPerformance [i, j];
			}
		}

		// 現在クリアしているStageよりも進んだStageをクリアしたならDBを更新する
		if (gameInfo.localData.clearedStage < stageId) {
			gameInfo.localData.clearedStage = stageId;
		}
		RequestClass rcObj = RequestClass.getRequestClass();
		string urlPath = "tigers/if.php?action=upStageClear";
		string paramJson = JsonMapper.ToJson(clearData);
		rcObj.clearResult();
		yield return StartCoroutine(rcObj.serverRequest(urlPath, paramJson, string.Empty, string.Empty, true, false));
		string resultJson = rcObj.getResult();
		JsonData resultJsonData = JsonMapper.ToObject(resultJson);
		int result = (int)resultJsonData["Result"];
		// A non-zero Result carries a map of player ID to condition; each value is applied to the
		// member, and life is refreshed afterwards.
		if (result != 0) {
			// 体調を更新する
			foreach(DictionaryEntry entry in (IDictionary)resultJsonData["cond"]) {
				int playerId = int.Parse(entry.Key.ToString());
				int cond = int.Parse(entry.Value.ToString());
				gameInfo.members[playerId].cond = cond;
			}
			gameInfo.updateLife();
		}
	}

	//獲得経験値(個人別)
	//
	//return :
	//	打順Index=>GetExp
	//
	public Dictionary<int, int> GetPersonalExp() {
		// Keyed by batting-order index; empty until upStageClear has run.
		return eachClearPersonalExp;
	}

	// ゲームオーバー
	public IEnumerator upGameOver()
	{
		// Sends only user, quest and stage IDs; the reply's Result is read but nothing follows
		// from it.
		Dictionary<string, int> data = new Dictionary<string, int>();
		data["user_id"] = gameInfo.localData.userId;
		data["quest_id"] = questId;
		data["stage_id"] = stageId;

		RequestClass rcObj = RequestClass.getRequestClass();
		string urlPath = "tigers/if.php?action=upGameOver";
		string paramJson = JsonMapper.ToJson(data);
		rcObj.clearResult();
		yield return StartCoroutine(rcObj.serverRequest(urlPath, paramJson, string.Empty, string.Empty, true, false));
		string resultJson = rcObj.getResult();
		JsonData resultJsonData = JsonMapper.ToObject(resultJson);
		int result = (int)resultJsonData["Result"];
		if (result == 0) {
			// DB更新失敗
		}
	}

	// チーム疲労度更新
	public IEnumerator updateTeamMemberCondition()
	{
		// Builds a comma-separated list of every order ID, for example "12,15,20", and sends it in
		// JSON made by string concatenation.
		string downPlayers = string.Empty;
		for (int i = 0; i < inBatterId.Length; i++) {
			if (0 < downPlayers.Length) {
				downPlayers += ",";
			}
			downPlayers += inBatterId[i].ToString();
		}
		RequestClass rcObj = RequestClass.getRequestClass();
		string urlPath = "tigers/if.php?action=upTeamMemberCondition";
		string paramJson = "{\"user_id\":\"" + gameInfo.localData.userId
			+ "\", \"down_players\":\"" + downPlayers + "\"}";
		rcObj.clearResult();
		yield return StartCoroutine(rcObj.serverRequest(urlPath, paramJson, string.Empty, string.Empty, true, false));
		string resultJson = rcObj.getResult();
		JsonData resultJsonData;
		resultJsonData = JsonMapper.ToObject(resultJson);
		// This reply is read with the lowercase "result" key; a non-zero value applies the
		// returned conditions.
		int result = (int)resultJsonData["result"];
		if (result != 0) {
			foreach(DictionaryEntry entry in (IDictionary)resultJsonData["cond"]) {
				int playerId = int.Parse(entry.Key.ToString());
				int cond = int.Parse(entry.Value.ToString());
				gameInfo.members[playerId].cond = cond;
			}
		}
	}

	/// <summary>
	/// クエスト情報を取得
	/// </summary>
	public void getQuest()
	{
		TeamOrder teamOrder = gameInfo.localData.getMainTeamOrder();
		// The tutorial uses fixed values: a single batter, a 100-ball limit, a target of 100 and
		// no runners placed.
		if (isTutorial) {
			questId = 0;
			stageId = 0;
			inPitcherId = 0;
			isClearConditions = 0;
			conditions = 100;
			specifiedCellCount = 100;
			clearExp = 0f;
			playerNumber = 1;
		} else {
			questId = gameInfo.quest.selectQuestId;                             // クエストId取得
			stageId = gameInfo.quest.selectStageId;                             // ステージId取得
			inPitcherId = gameInfo.quest.npcPitcher.npcPitcherId;                 // 投手Id取得
			StageMaster stage = gameInfo.quest.stageMaster[stageId];
			StageMissionsMaster mission = stage.getMainMission();
			isClearConditions = mission.missionTargetId;							// 達成条件
			conditions = mission.missionValue;									// 達成条件値
			specifiedCellCount = stage.ballLimit;	// 指定セル達成
			// A stage out limit of 0 means unlimited outs, and it disables steals and the steal
			// rollback.
			outLimit = stage.outLimit;
			if (outLimit == 0) {
				outLimit = NO_LIMIT_OUT_LIMIT;
				canStolenBase = false;
			} else {
				canStolenBase = true;
			}
			clearExp = stage.baseExp;							// 基礎経験値
			playerNumber = stage.playerNumber;		// 参加人数
			// initRunner is a bit mask: 1 is first, 2 is second and 4 is third. For example, 5
			// puts runners on first and third.
			int checkRunner = stage.initRunner;	// ランナー数
			int[] useRunner = new int[4];
			for( int i = 2 ; 0 <= i ; i --){
				int runnerCheckTemp = (int)Mathf.Pow(2,i);
				if( runnerCheckTemp <= checkRunner ){
					useRunner[i] = 1;
					checkRunner -= runnerCheckTemp;
				}
			}
			//ランナーのIndex番号に合わせて、0:なし　1以上IDの状態。
			int pidStartIndex = playerNumber-1;
			// One pass a base, first to third; runners are taken from the end of the order.
			for(int i=0;i<3;i++){
				// With 9 players, first base gets order entry 8 and third gets entry 7; when the
				// order runs out, the remaining bases stay empty.
				if(0 < useRunner[i]  && 0 <= pidStartIndex){ //「塁:存在」　かつ　ランナーフラグが０でないなら
					isRunner[i] = teamOrder.playerIds[pidStartIndex];
					pidStartIndex --;
				}else{
					isRunner[i] = 0;
				}
			}
		}
		// teamOrder.playerIds must hold at least playerNumber entries.
		inBatterId = new int[playerNumber];
		for (int i = 0; i < playerNumber; i++) {
			inBatterId[i] = teamOrder.playerIds[i];
		}
	}
	/// <summary>
	/// 走塁スキルキャッシュ化
	/// </summary>
	void getForwardSkill()
	{
		// Each batter starts with zero skill values. Every skill with level above 0 is looked up,
		// and a later matching effect overwrites an earlier one.
		forwardSkill = new Dictionary<int, ForwardSkill>();
		for (int i = 0; i < playerNumber; i++) {
			int playerId = inBatterId[i];
			ForwardSkill fs = new ForwardSkill();
			fs.runForwardRate = 0;
			fs.runForwardValue = 0;
			fs.isRunNegative = false;
			fs.stealRate = 0;
			fs.stealValue = 0;
			fs.isStealNegative = false;
			if (gameInfo.skill.playerSkills.ContainsKey(playerId)) {
				foreach (KeyValuePair<int, PlayerSkills.PlayerSkillState> kvp in gameInfo.skill.playerSkills[playerId].skillState) {
					int skillId = kvp.Value.skillId;
					int skillLv = kvp.Value.skillLevel;
					if (skillLv == 0) {
						continue;
					}
					SkillMaster skill = gameInfo.skill.skillMaster[skillId][skillLv];
					for (int j = 0; j < skill.effect.Length; j++) {
						if (skill.effect[j].effectTarget == SkillMaster.EFFECT_TARGET_BASE_RUN) {
							//走塁抽選確率
							fs.runForwardRate = skill.activeRate;
							fs.runForwardValue = skill.effect[j].effectValue;
							// The negative flag is set when skillNegative is 0 or less.
							fs.isRunNegative = (0 < skill.skillNegative) ? false : true;
						} else if (skill.effect[j].effectTarget == SkillMaster.EFFECT_TARGET_STEAL_BASE_RUN) {
							//盗塁抽選確率
							fs.stealRate = skill.activeRate;
							fs.stealValue = skill.effect[j].effectValue;
							fs.isStealNegative = (0 < skill.skillNegative) ? false : true;
						}
					}
				}
			}
			forwardSkill[playerId] = fs;
		}
	}

	/// <summary>
	/// 開始ボタンクリック
	/// </summary>
	// ボールを投げるモーションを入れる。
	public void pressStartGame()
	{
		// In the tutorial a tap first advances the message, and it throws only once the state is
		// BATTING; hiding tapToStart lets Update move past its first-tap wait.
		if (isTutorial) {
			UpdateBattingTutorialStatus ();
			if (stateTutorial == E_TutorialState.BATTING) {
				pitcherInfo.picherAnim.SetTrigger("pitchingThrow");
				tapToStart.SetActive(false);
			}
		} else {
			pitcherInfo.picherAnim.SetTrigger("pitchingThrow");
			tapToStart.SetActive(false);
		}
	}
    /// <summary>
    /// isStageClear, isGameOver and isAfterGame steer the end-of-game branch at the top of Update;
    /// OnResetGame clears all three.
    /// </summary>
    [SerializeField]
    private bool isStageClear = false;
    [SerializeField]
    private bool isGameOver = false;
    [SerializeField]
    private bool isAfterGame = false;

    /// <summary>
    /// ゲームオーバー🙀
    /// </summary>
	void gameIsOver()
	{
        // The team-condition update runs alongside the additive GameOver scene.
        StartCoroutine(updateTeamMemberCondition());
        Application.LoadLevelAdditive("GameOver");
		Debug.Log("ゲームオーバー");
	}

	/// <summary>
    /// ステージクリア🙀
    /// </summary>
	void stageCleared()
    {
        // Only the scene is loaded here; the clear results were already sent by upStageClear when
        // the missions were met.
        Application.LoadLevelAdditive("StageClear");
		Debug.Log("ステージクリア");
	}

	/// <summary>
	/// チュートリアル判定を返却
	/// </summary>
	public bool GetIsTutorial()
	{
		return isTutorial;
	}

    /// <summary>
    /// チュートリアル状態を更新
    /// </summary>
	void UpdateBattingTutorialStatus()
	{
		// Shows the text for the current step and then moves to the next. Steps 3 and 7 repeat
		// until the result is a hit, step 8 starts FinishTutorial, and step 9 loads HOME. It is
		// called from Start, from pressStartGame and after each result.
		int nextStepBattingTutorial = stepBattingTutorial + 1;
		E_TutorialState nextStateTutorial = E_TutorialState.MESSAGE;
		string text = string.Empty;
		switch (stepBattingTutorial) {
			case	0:
				text = "まずは強振！\nこれは長打狙いの時に有効な打ち方なんや！";
				break;
			case	1:
				text = "ピッチャーがボールを投げたらカーソルが表示されるからタイミングよくタップ！";
				break;
			case	2:
				text = "じゃ、実際にやってみよか！\nタイミングを合わせてタップや！";
				nextStateTutorial = E_TutorialState.BATTING;
				break;
			case	3:
				if (isResult == Ball.E_BallResult.HIT1 || isResult == Ball.E_BallResult.HIT2
					|| isResult == Ball.E_BallResult.HIT3 || isResult == Ball.E_BallResult.HOMERUN) {
					text = "やるやないか！\nさすが期待のルーキーやな！\nそれじゃあ次はミートバッティング行くで！";
				} else {
					text = "大丈夫大丈夫！\n落ち着いてもう1回やってみよか！";
					nextStepBattingTutorial = stepBattingTutorial;
					nextStateTutorial = E_TutorialState.BATTING;
				}
				break;
			case	4:
				text = "次はミートバッティング！\nこれはヒットが出やすく、打球方向の打ち分け可能となる打ち方や！";
				break;
			case	5:
				text = "カーソルが表示されたらタイミングよくスワイプ！";
				break;
			case	6:
				text = "じゃ、実際にやってみよか！\nタイミングを合わせてスワイプや！";
				nextStateTutorial = E_TutorialState.BATTING;
				break;
			case	7:
				if (isResult == Ball.E_BallResult.HIT1 || isResult == Ball.E_BallResult.HIT2
				    || isResult == Ball.E_BallResult.HIT3 || isResult == Ball.E_BallResult.HOMERUN) {
					text = "スワイプ方向に打球が飛んだやろ？\n安打を狙いたいときはミートバッティングや！";
				} else {
					text = "大丈夫大丈夫！\n落ち着いてもう1回やってみよか！";
					nextStepBattingTutorial = stepBattingTutorial;
					nextStateTutorial = E_TutorialState.BATTING;
				}
				break;
			case	8:
				StartCoroutine(FinishTutorial());
				text = "クエストをクリアすると経験値が貯まるので、トレーニングから能力をUPしてください。\n能力UPして、日本一を目指そう！！\n詳しくはヘルプをご確認ください。";
				break;
			case	9:
				nextStepBattingTutorial = stepBattingTutorial;
				Application.LoadLevel("HOME");
				break;
			default:
				text = string.Empty;
				nextStepBattingTutorial = stepBattingTutorial;
				break;
		}
		GameObject mesWindow = tutorialPanel.transform.FindChild("Message").gameObject;
		Text mesObj = mesWindow.transform.FindChild("Text").GetComponent<Text>();
		mesObj.text = text;

		stepBattingTutorial = nextStepBattingTutorial;
		stateTutorial = nextStateTutorial;
	}

	private IEnumerator FinishTutorial()
	{
		// Marked complete locally before the request. A failed reply is only logged, and team data
		// is reloaded in either case.
		gameInfo.localData.tutorialState = GameInfo.TUTORIAL_COMPLETE;
		RequestClass rcObj = RequestClass.getRequestClass();
		string urlPath = "tigers/if.php?action=updateTutorialState";
		string paramJson = "{\"user_id\":\"" + gameInfo.localData.userId
			+ "\", \"tutorial_state\":\"" + GameInfo.TUTORIAL_COMPLETE + "\"}";
		rcObj.clearResult();
		yield return StartCoroutine(rcObj.serverRequest(urlPath, paramJson, string.Empty, string.Empty, true, false));
		string resJson = rcObj.getResult();
		string errmsg = string.Empty;
		try {
			JsonData resData = JsonMapper.ToObject(resJson);
			if ((int)resData["result"] == 0) {
				// 更新失敗
				errmsg = (string)resData["errmsg"];
				throw new Exception(errmsg);
			}
		} catch (Exception ex) {
			Debug.Log(ex.Message);
		}

		// チーム情報更新
		yield return StartCoroutine(gameInfo.getAllTeamData());
	}

    /// <summary>
	/// ゲーム状態をリセット
	/// </summary>
    public void OnResetGame(){
		//ストライク用オブジェクトの削除
		GameObject[] deleteZones = GameObject.FindGameObjectsWithTag("pointer");
		if(deleteZones != null){
			foreach (var del in deleteZones)
			{
				Destroy(del);
			}
		}
        //初期化
        isTutorial = false;
        // Reloading the quest sets the rules and starting runners again. Scores, hit counters and
        // batterPerformance are not reset here.
        getQuest();
        countClear();
        pitchingCount = 0;
        isThrow = false;
        isPitchingStart = false;
        isStageClear = false;
        firstTap = false;
        throwTimingSwitch = true;
        isGameRun = true;
        tapToStart.SetActive(true);
        pitcherInfo.picherAnim.SetTrigger("pitchingIdle");
		GameObject.Find ("playerA_pitcher(Clone)").transform.position = new Vector3 (0.0f, 0.015f, 9.8f);

        outCount = 0;
        strikeCount = 0;
        ballCount = 0;
        if (0 != isResult) {        // 打結果が取得するまでループ
            isResult = Ball.E_BallResult.NONE;          // 条件終了したのでフラグを落とす
            onOpe = 0;                                // 入力解除
            isWildPitch = false;
            isPassedBall = false;
        }
          termThrew = true;
          isGameOver = false;
          isAfterGame = false;
          // Restarts the motion wait so the first pitch after a reset is delayed by
          // throweInterval.
          isThrowOk = true;	// 投球可能フラグ	0.7秒間あける
    }
}
