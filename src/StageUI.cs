/*
 * Drives the batting stage display from the BattingController's state. Awake picks one of two
 * layouts from the stage's ballLimit. A ballLimit of 0 keeps the out-limit layout, with strike,
 * ball and out lamps and runners; any other value keeps the pitch-limit layout, with a
 * remaining-pitch counter and icons. Start and RetrySet seed the display. Update copies the
 * controller's counts every frame and redraws the lamps, runners, pitch icons, mission progress
 * and name panels. In tutorial mode Start and Update return at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageUI : MonoBehaviour {
    public GameObject outLimitUI;
    public GameObject ballLimitUI;
    public GameObject pitchCountText;
    public GameObject batterNamePanel;
    public GameObject batterNameText;
    public GameObject pitcherNamePanel;
    public GameObject pitcherNameText;
    public GameObject tapToStart;
    public GameObject mainMissionText;
    string targetText;
    public Sprite strikeYellow;
    public Sprite ballGreen;
    public Sprite outRed;
    public Sprite runner;
    public Sprite empty;
    /// <summary>
    /// Found by name in Awake and read every frame, so a BattingController object must exist when
    /// the scene loads.
    /// </summary>
    BattingController battingController = null;
    GameInfo gameInfo;
    /// <summary>
    /// Selected stage and quest ids, read from GameInfo only outside the batting tutorial; Update
    /// uses stageId to index stageMaster.
    /// </summary>
    int stageId;
    int questId;
    public GameObject ball1;
    public GameObject ball2;
    public GameObject ball3;
    public GameObject strike1;
    public GameObject strike2;
    public GameObject out1;
    public GameObject out2;
    public GameObject firstRunner;
    public GameObject secondRunner;
    public GameObject thirdRunner;
    public GameObject[] pitchCount;
    private const string PITCH_CNT_IMG_PATH = "img/Batting/PitchCount";

    /// <summary>
    /// Copies of the controller's counts, refreshed each frame in the out-limit layout; isRunner
    /// holds the controller's own array rather than a copy.
    /// </summary>
    int strikeCount;
    int ballCount;
    int outCount;
    /// <summary>
    /// Number of out lamps to light; Update draws the cases 0 to 2.
    /// </summary>
    int outLampCount;
    int[] isRunner;

    void Awake()
    {
        this.battingController = GameObject.Find ("BattingController").GetComponent<BattingController> ();

		// With no GameObject named GameInfo, or during the batting tutorial, neither layout is
		// hidden and both stay as set in the scene.
		if (GameObject.Find ("GameInfo") != null) {
			gameInfo = GameObject.Find ("GameInfo").GetComponent<GameInfo> ();

			if (gameInfo.localData.tutorialState != GameInfo.TUTORIAL_BATTING) {
				stageId = gameInfo.quest.selectStageId;
				questId = gameInfo.quest.selectQuestId;

				// A ballLimit of 0 means the stage is limited by outs, so the ball-limit UI is
				// hidden; any other value hides the out-limit UI instead.
				if (gameInfo.quest.stageMaster [stageId].ballLimit == 0) {
					this.ballLimitUI.SetActive (false);
				} else {
					this.outLimitUI.SetActive (false);
				}
			}
		}
    }

    void Start()
    {
        if (battingController.GetIsTutorial()) return;

        // The pair of activeSelf flags set in Awake selects the layout; when both are active, or
        // neither is, neither block runs.
        if (!this.ballLimitUI.activeSelf && this.outLimitUI.activeSelf)
        {
            this.strikeCount = this.battingController.strikeCount;
            this.ballCount = this.battingController.ballCount;
            this.outCount = this.battingController.outCount;
            this.isRunner = this.battingController.isRunner;
        }

        if (this.ballLimitUI.activeSelf && !this.outLimitUI.activeSelf)
        {
            // Remaining pitches are specifiedCellCount minus pitchingCount; e.g. 10 and 3 show 7
            // and blank icons 7 through 19. pitchCount needs 20 entries, and the remainder must
            // stay within 0 to 20.
            this.pitchCountText.GetComponent<Text>().text = (this.battingController.specifiedCellCount - this.battingController.pitchingCount) + "";

            for (int i = this.battingController.specifiedCellCount - this.battingController.pitchingCount; i < 20; i++)
            {
                this.pitchCount[i].GetComponent<Image>().sprite = this.empty;
            }
        }
    }

    void Update() {
        if (battingController.GetIsTutorial()) return;

        // The mission text is the stage's main mission name followed by the controller's progress;
        // e.g. numer 2 and denom 5 show (2/5).
        this.mainMissionText.GetComponent<Text>().text = gameInfo.quest.stageMaster[stageId].getMainMissionName() +"(" + this.battingController.numer + "/" + this.battingController.denom + ")";

        this.batterNameText.GetComponent<Text>().text = this.battingController.batterInfo.number + "　" + this.battingController.batterInfo.playerName;
        this.pitcherNameText.GetComponent<Text>().text = this.battingController.pitcherInfo.number + "　" + this.battingController.pitcherInfo.playerName;


        // While the tap-to-start prompt shows, the two name panels sit on opposite sides;
        // otherwise both are moved to y 1280.
        if (this.tapToStart.activeSelf)
        {
            // An isAtBat of -1 puts the batter panel on the right, unmirrored, and the pitcher
            // panel on the left, with its panel and text flipped by an x scale of -1; any other
            // value swaps both the sides and the flips.
            if (this.battingController.batterInfo.isAtBat == -1)
            {
                this.batterNamePanel.GetComponent<RectTransform>().anchoredPosition = new Vector3(125.5f, -540.0f, 0);
                this.batterNamePanel.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                this.batterNameText.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                this.pitcherNamePanel.GetComponent<RectTransform>().anchoredPosition = new Vector3(-125.5f, 350.0f, 0);
                this.pitcherNamePanel.GetComponent<RectTransform>().localScale = new Vector3(-1, 1, 1);
                this.pitcherNameText.GetComponent<RectTransform>().localScale = new Vector3(-1, 1, 1);
            }
            else
            {
                this.batterNamePanel.GetComponent<RectTransform>().anchoredPosition = new Vector3(-125.5f, -540.0f, 0);
                this.batterNamePanel.GetComponent<RectTransform>().localScale = new Vector3(-1, 1, 1);
                this.batterNameText.GetComponent<RectTransform>().localScale = new Vector3(-1, 1, 1);
                this.pitcherNamePanel.GetComponent<RectTransform>().anchoredPosition = new Vector3(125.5f, 350.0f, 0);
                this.pitcherNamePanel.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                this.pitcherNameText.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            }
        }
        else
        {
            this.batterNamePanel.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 1280.0f, 0);
            this.pitcherNamePanel.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 1280.0f, 0);
        }

        if (!this.ballLimitUI.activeSelf && this.outLimitUI.activeSelf)
        {
            this.strikeCount = this.battingController.strikeCount;
            this.ballCount = this.battingController.ballCount;
            this.outCount = this.battingController.outCount;
            // Lamps are lit counting toward the limit. outLimit 3 and outCount 1 gives 3 - 2 = 1
            // lamp; outLimit 2 and outCount 0 also gives 1, since a shorter limit starts with
            // lamps already lit.
            this.outLampCount = 3 - (battingController.outLimit - battingController.outCount);
            this.isRunner = this.battingController.isRunner;

            // Counts outside a switch's cases, such as a strike count of 3, match nothing and
            // leave the sprites from the previous frame.
            switch (this.strikeCount)
            {
                case 0: this.strike1.GetComponent<Image>().sprite = this.empty;
                        this.strike2.GetComponent<Image>().sprite = this.empty;
                        break;
                case 1: this.strike1.GetComponent<Image>().sprite = this.strikeYellow;
                        this.strike2.GetComponent<Image>().sprite = this.empty;
                        break;
                case 2: this.strike1.GetComponent<Image>().sprite = this.strikeYellow;
                        this.strike2.GetComponent<Image>().sprite = this.strikeYellow;
                        break;
            }

            switch (this.ballCount)
            {
                case 0: this.ball1.GetComponent<Image>().sprite = this.empty;
                        this.ball2.GetComponent<Image>().sprite = this.empty;
                        this.ball3.GetComponent<Image>().sprite = this.empty;
                        break;
                case 1: this.ball1.GetComponent<Image>().sprite = this.ballGreen;
                        this.ball2.GetComponent<Image>().sprite = this.empty;
                        this.ball3.GetComponent<Image>().sprite = this.empty;
                break;
                case 2: this.ball1.GetComponent<Image>().sprite = this.ballGreen;
                        this.ball2.GetComponent<Image>().sprite = this.ballGreen;
                        this.ball3.GetComponent<Image>().sprite = this.empty;
                break;
                case 3: this.ball1.GetComponent<Image>().sprite = this.ballGreen;
                        this.ball2.GetComponent<Image>().sprite = this.ballGreen;
                        this.ball3.GetComponent<Image>().sprite = this.ballGreen;
                break;
            }

            switch (this.outLampCount)
            {
                case 0: this.out1.GetComponent<Image>().sprite = this.empty;
                        this.out2.GetComponent<Image>().sprite = this.empty;
                        break;

                case 1: this.out1.GetComponent<Image>().sprite = this.outRed;
                        this.out2.GetComponent<Image>().sprite = this.empty;
                        break;

                case 2: this.out1.GetComponent<Image>().sprite = this.outRed;
                        this.out2.GetComponent<Image>().sprite = this.outRed;
                        break;
            }



            // isRunner entries 0, 1 and 2 map to first, second and third base; any non-zero value
            // shows a runner.
            if (this.isRunner[0] == 0)
            {
                this.firstRunner.GetComponent<Image>().sprite = this.empty;
            }
            else
            {
                this.firstRunner.GetComponent<Image>().sprite = this.runner;
            }

            if (this.isRunner[1] == 0)
            {
                this.secondRunner.GetComponent<Image>().sprite = this.empty;    
            }
            else
            {
                this.secondRunner.GetComponent<Image>().sprite = this.runner;
            }

            if (this.isRunner[2] == 0)
            {
                this.thirdRunner.GetComponent<Image>().sprite = this.empty;
            }
            else
            {
                this.thirdRunner.GetComponent<Image>().sprite = this.runner;
            }
        }

        if (this.ballLimitUI.activeSelf && !this.outLimitUI.activeSelf)
        {
            // This is the same remaining-pitch drawing as in Start; icons are only blanked here,
            // and RetrySet refills them.
            this.pitchCountText.GetComponent<Text>().text = (this.battingController.specifiedCellCount - this.battingController.pitchingCount) + "";

            for (int i = battingController.specifiedCellCount - battingController.pitchingCount; i < 20; i++)
            {
                this.pitchCount[i].GetComponent<Image>().sprite = this.empty;
            }
        }
    }

    /// <summary>
    /// Reads the controller's values at the time of the call, so it shows a reset only if the
    /// controller has already reset its counts.
    /// </summary>
    public void RetrySet()
    {
        if (!this.ballLimitUI.activeSelf && this.outLimitUI.activeSelf)
        {
            this.strikeCount = this.battingController.strikeCount;
            this.ballCount = this.battingController.ballCount;
            this.outCount = this.battingController.outCount;
            this.isRunner = this.battingController.isRunner;
        }

        if (this.ballLimitUI.activeSelf && !this.outLimitUI.activeSelf)
        {
            int specifiedCellCount = battingController.specifiedCellCount;
            this.pitchCountText.GetComponent<Text>().text = specifiedCellCount + "";

            // The first specifiedCellCount icons get the pitch-count sprite loaded from Resources,
            // undoing the blanking done in Update; icons beyond that stay blank.
            for (int i = 0; i < specifiedCellCount; i++)
            {
                this.pitchCount[i].GetComponent<Image>().sprite = Resources.Load<Sprite>(PITCH_CNT_IMG_PATH);
            }
        }
    }
}
