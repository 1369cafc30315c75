/*
 * Runs the computer pitcher in the batting scene: it loads the pitcher's stats, then for each
 * throw picks a pitch type and builds the ball's path. Awake links to the BattingController found
 * by tag and copies its pitching and batting z points into static fields, and Start then fixes the
 * z of both release positions. playerDataPossession or tutorialPitcherPossession fills the stats
 * and sets isData, which Update passes to the controller every frame. setStuff must run after one
 * of those loaders because it reads the pitch tables they fill. It writes the path into zIndex,
 * xsu, ysu and ssu, and into public static end and control points.
 */
using UnityEngine;
using System.Collections;

public class PitcherInfo : MonoBehaviour
{

    /// <summary>
    /// Set by the loaders and setIsData; Update reports it to the controller as isPitcherData.
    /// </summary>
    private bool isData;

    //-----------------------------------------------------------------------
    //ボールの開始位置
    public static float startPoint = 0;
    //ボールのゴール位置
    public static float lastPoint;

    //各種データ
    public string playerName;
    public string registeredName;
    public string number;
    public float height;
    public float weight;
    public int dominantArm;
    public int isDominantArm;
    public int atBat;
    public float ballSpeed;
    public int power;
    public int control;

    //ベース調子
    public int toneBase;
    //調子
    public int tone;

    /// <summary>
    /// stuff, degreeChangeBase and stuffCorrectionBase are parallel per-pitch tables, indexed by
    /// the slot that setStuff draws from the stuffSelect weights.
    /// </summary>
    private int[] stuff;
    public int isStuff;

    private int[] degreeChangeBase;
    public int degreeChange;

    private float[] stuffCorrectionBase;
    public float stuffCorrection;

    /// <summary>
    /// Pick weights per pitch slot and their sum; the three tables above need at least as many
    /// entries as stuffSelect.
    /// </summary>
    private int[] stuffSelect;
    private int stuffSelectTotal;

    [SerializeField]
    private bool isBallPitch;
    private bool isWildPitch;

    [SerializeField]
    private int randomIntTemp;

    //ボールの移動位置
    public float[] zIndex;
    /// <summary>
    /// Path key points: zIndex gives three z positions, xsu and ysu give x and y at those points,
    /// and ssu is always 0, -1, -2.
    /// </summary>
    public float[] xsu;
    public float[] ysu;
    public float[] ssu;

    //ボールのゴール位置
    public static float endPosX;
    public static float endPosY;

    //変化球の制御点位置
    public static float posX1;
    /// <summary>
    /// Control points written by setStuff. The slider, shoot and drop cases read posX2 or posY2
    /// from the previous call before overwriting them.
    /// </summary>
    public static float posX2;
    public static float posY1;
    public static float posY2;

    //変化球の曲がるポイント
    public static float wayPoint;

    private GameObject scenesControllerObj;
    private BattingController scenesController;

    public Animator picherAnim;

    //-----------------------------------------------------------------------
    //投手の足の位置
    private Vector3 FirstStandingPosition;

    //投球開始位置
    private Vector3[] startPosition = new Vector3[] { new Vector3(0.4f, 1.7f, 0f), new Vector3(-0.4f, 1.7f, 0f) };

    //開始位置のz移動基準位置(修正開始)
    public float fixedChangeVertical1 = 0.6f;
    //開始位置のz移動基準位置(修正終了)
    public float fixedChangeVertical2 = 1.0f;
    //開始位置のz移動係数
    public float coefChangeVertical = 0.1f;

    //--------------------------------------------------------------------------------
    //Start

    private void Awake()
    {
        // 召喚元を探す
        scenesControllerObj = GameObject.FindWithTag("ScenesController");

        // With no controller the pitcher object destroys itself. Otherwise pitchingPoint and
        // battingPoint become the shared start and end z of every pitch.
        if (scenesControllerObj != null)
        {
            scenesController = scenesControllerObj.GetComponent<BattingController>();
            startPoint = scenesController.pitchingPoint;
            lastPoint = scenesController.battingPoint;
        }
        else
        {
            Destroy(this.gameObject);
        }

        //最初に取得したデータはまだ初期化しない
        isData = false;

        FirstStandingPosition = this.transform.position;

    }

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < startPosition.Length; i++)
        {
            // Done in Start so that startPoint, set in Awake, is already known; both release
            // points share it.
            startPosition[i].z = startPoint;
        }

        this.picherAnim = GetComponent<Animator>();
    }

    void Update()
    {
        // Copies isData every frame, so the controller sees a loader's result on the next Update.
        scenesController.isPitcherData = isData;
    }


    //投げるボールの種類をセットする
    public int setStuff()
    {

        //ボールを種類を取得する
        int selectNum = UnityEngine.Random.Range(0, stuffSelectTotal);
        // Weighted choice: selectNum falls in [0, stuffSelectTotal) and the loop walks the running
        // sums. With weights {50, 30, 20}, a draw of 65 passes 50 and stops at 80, giving idx 1.
        // If no sum exceeds the draw, idx stays 0.
        int sumNum = 0;
        int idx = 0;

        for (int i = 0; i < stuffSelect.Length; i++)
        {
            sumNum += stuffSelect[i];
            if (selectNum < sumNum)
            {
                idx = i;
                break;
            }
        }

        isStuff = stuff[idx];
        degreeChange = degreeChangeBase[idx];
        stuffCorrection = stuffCorrectionBase[idx];

        // About 2% of throws are wild. The 40% ball roll below applies only to throws that are not
        // wild, so balls come out at 0.98 × 0.40 ≈ 39% overall.
        if (UnityEngine.Random.Range(0.0f, 100.0f) < 2.0f)
        {
            isWildPitch = true;
        }
        else
        {
            isWildPitch = false;
        }
        scenesController.isWildPitch = isWildPitch;

        if (UnityEngine.Random.Range(0.0f, 100.0f) < 40.0f && !isWildPitch)
        {
            isBallPitch = true;
        }
        else
        {
            isBallPitch = false;
        }

        if (isWildPitch)
        {
            stuffCorrection = 0.0f;
            // A wild pitch ends on a ring 1.1 to 1.2 beyond the zone's larger half-extent. A zone
            // scale of 0.76 by 0.82 gives zoneRadius 0.41 and a radius of 1.51–1.61. Sin drives x
            // and cos drives y, so angle 0 is straight above x 0 at the zone centre's height.
            float zoneRadius = scenesController.strikeZoneObj.scale.y / 2;
            if (scenesController.strikeZoneObj.scale.x > scenesController.strikeZoneObj.scale.y)
            {
                zoneRadius = scenesController.strikeZoneObj.scale.x / 2;
            }
            float angle = UnityEngine.Random.Range(0.0f, 2.0f * Mathf.PI);
            float radius = UnityEngine.Random.Range(zoneRadius + 1.1f, zoneRadius + 1.2f);
            endPosX = Mathf.Sin(angle) * radius;
            endPosY = Mathf.Cos(angle) * radius + scenesController.strikeZoneObj.center.y;

            // The wild path keeps x fixed and drops y from 1.9 above the end to 0.6 above it, then
            // returns early, so wayPoint and the pos statics keep their old values.
            this.zIndex = new float[] { startPoint, 3, lastPoint };
            this.xsu = new float[] { endPosX, endPosX, endPosX };
            this.ysu = new float[] { endPosY + 1.9f, endPosY + 0.6f, endPosY };
            this.ssu = new float[] { 0.0f, -1.0f, -2.0f };
            return isStuff;
        }

        // By default the end point is drawn inside the box between the zone's pos1 and pos2
        // corners.
        float maxPosX = scenesController.strikeZoneObj.pos2.x;
        float minPosX = scenesController.strikeZoneObj.pos1.x;
        float maxPosY = scenesController.strikeZoneObj.pos2.y;
        float minPosY = scenesController.strikeZoneObj.pos1.y;

        // For a ball, one of four fixed bands replaces the zone box. Index 0 gives x 0.28–0.38
        // over y 0.285–1.105, and 1 gives x ±0.38 over y 1.005–1.105. Index 2 gives x -0.38 to
        // -0.28 over the same y span as 0, and 3 gives x ±0.38 over y 0.285–0.295. Each pitch case
        // 0–6 below replaces this wayPoint.
        if (isBallPitch)
        {
            wayPoint = UnityEngine.Random.Range(0.0f, 3.0f);

			randomIntTemp = UnityEngine.Random.Range(0, 4);
            if (randomIntTemp == 0)
            {
                maxPosX = 0.38f - 0.1f;
                minPosX = 0.38f;
                maxPosY = 0.285f;
                minPosY = 1.105f;
            }
            if (randomIntTemp == 1)
            {
                maxPosX = -0.38f;
                minPosX = 0.38f;
                maxPosY = 1.005f;
                minPosY = 1.105f;
            }
            if (randomIntTemp == 2)
            {
                maxPosX = -0.38f;
                minPosX = -0.38f + 0.1f;
                maxPosY = 0.285f;
                minPosY = 1.105f;
            }
            if (randomIntTemp == 3)
            {
                maxPosX = -0.38f;
                minPosX = 0.38f;
                maxPosY = 0.295f;
                minPosY = 0.285f;
            }

        }

        endPosX = UnityEngine.Random.Range(maxPosX, minPosX);
        endPosY = UnityEngine.Random.Range(maxPosY, minPosY);

        #region ストレート
        // Each case sets the bend point wayPoint and two control points; a straight ball puts both
        // control points on the end point and wayPoint at 3.
        if (isStuff == 0)
        {
            wayPoint = 3;
            posX1 = endPosX;
            posY1 = endPosY;
            posX2 = endPosX;
            posY2 = endPosY;
        }
        #endregion
        #region カーブ
        // Breaks scale with degreeChange: with degreeChange 10, the 0.06–0.08 factor moves the
        // control point 0.6–0.8 to the left of the end in x.
        if (isStuff == 1)
        {
            wayPoint = UnityEngine.Random.Range(-6.0f, -2.0f);
            posX1 = endPosX - UnityEngine.Random.Range(0.06f, 0.08f) * degreeChange;
            posY1 = endPosY;
            posX2 = posX1;
            posY2 = endPosY;
        }
        #endregion
        #region スライダー
        if (isStuff == 2)
        {
            wayPoint = UnityEngine.Random.Range(-4.0f, 0.0f);
            // posX1 and posY1 come from posX2 and posY2 as the previous setStuff call left them,
            // and then posX2 and posY2 are recomputed. The sideways break is three quarters of the
            // vertical one: with degreeChange 10, that is 0.45–0.6 left and 0.6–0.8 up.
            posX1 = posX2;
            posY1 = posY2 + 3.0f;
            posX2 = endPosX - UnityEngine.Random.Range(0.06f, 0.08f) * degreeChange * 3.0f / 4.0f;
            posY2 = endPosY + UnityEngine.Random.Range(0.06f, 0.08f) * degreeChange;
        }
        #endregion
        #region フォーク
        if (isStuff == 3)
        {
            wayPoint = UnityEngine.Random.Range(-6.0f, -2.0f);
            posX1 = endPosX;
            posY1 = endPosY + UnityEngine.Random.Range(0.06f, 0.08f) * degreeChange;
            posX2 = endPosX;
            posY2 = posY1;
        }
        #endregion
        #region シュート
        if (isStuff == 4)
        {
            wayPoint = UnityEngine.Random.Range(-4.0f, 0.0f);
            posX1 = posX2;
            posY1 = posY2 + 3.0f;
            // Same shape as the slider case, with the sideways break toward +x.
            posX2 = endPosX + UnityEngine.Random.Range(0.06f, 0.08f) * degreeChange * 3.0f / 4.0f;
            posY2 = endPosY + UnityEngine.Random.Range(0.06f, 0.08f) * degreeChange;
        }
        #endregion
        #region カットボール
        if (isStuff == 5)
        {
            wayPoint = UnityEngine.Random.Range(-6.0f, -2.0f);
            posX1 = endPosX + UnityEngine.Random.Range(0.06f, 0.08f) * degreeChange;
            posY1 = endPosY;
            posX2 = posX1;
            posY2 = endPosY;
        }
        #endregion
        #region ドロップ
        if (isStuff == 6)
        {
            wayPoint = UnityEngine.Random.Range(-4.0f, 0.0f);
            posX1 = endPosX;
            // The drop keeps x on the end point and lifts the second control point by 0.1 plus the
            // scaled break.
            posY1 = posY2 + 3.0f;
            posX2 = endPosX;
            posY2 = endPosY + 0.1f + UnityEngine.Random.Range(0.06f, 0.08f) * degreeChange;
        }
        #endregion


        // Only types 0–6 rebuild the path; any other value leaves zIndex and the other arrays from
        // the previous pitch but is still returned.
        if (isStuff >= 0 && isStuff <= 6)
        {
            this.zIndex = new float[] { startPoint, wayPoint, lastPoint };
            this.xsu = new float[] { posX1, posX2, endPosX };
            this.ysu = new float[] { posY1, posY2, endPosY };
            this.ssu = new float[] { 0.0f, -1.0f, -2.0f };
        }

        return isStuff;
    }

	/// <summary>
	/// Copies the quest's NPC pitcher stats. All work happens before the single yield, so isData is
	/// already true when the coroutine first yields.
	/// </summary>
	public IEnumerator playerDataPossession(int ID)
	{
		this.playerName = scenesController.gameInfo.quest.npcPitcher.playerName;
		this.registeredName = scenesController.gameInfo.quest.npcPitcher.registeredName;
		this.number = scenesController.gameInfo.quest.npcPitcher.backNumber;
		this.height = scenesController.gameInfo.quest.npcPitcher.height;
		this.weight = scenesController.gameInfo.quest.npcPitcher.weight;
		this.ballSpeed = scenesController.gameInfo.quest.npcPitcher.speed;
		this.power = scenesController.gameInfo.quest.npcPitcher.power;

		this.stuff = scenesController.gameInfo.quest.npcPitcher.stuff;
		this.stuffCorrectionBase = scenesController.gameInfo.quest.npcPitcher.stuffCorrectionBase;
		this.degreeChangeBase = scenesController.gameInfo.quest.npcPitcher.degreeChangeBase;

		// Sum of the pick weights, which setStuff uses as the exclusive upper bound of its draw.
		this.stuffSelect = scenesController.gameInfo.quest.npcPitcher.stuffSelect;
		this.stuffSelectTotal = 0;
		for (int i = 0; i < this.stuffSelect.Length; i++)
		{
			this.stuffSelectTotal += this.stuffSelect[i];
		}

		this.control = scenesController.gameInfo.quest.npcPitcher.control;

		// Server arm values map through value − 2, with -2 turned into 1. So 0 becomes 1, 1
		// becomes -1 and 3 stays 1, while 2 gives 0, for which isDominantArm is set to 1.
		this.dominantArm = scenesController.gameInfo.quest.npcPitcher.dominantArm - 2;

		if(this.dominantArm == -2)
		{
			this.dominantArm = 1;
		}

		if(this.dominantArm == 0)
		{
			this.isDominantArm = 1;
		}
		else
		{
			this.isDominantArm = this.dominantArm;
		}

		this.toneBase = 50;
		// The controller's tone is lowered by 3 unless it is 0: 5 becomes 2, and 0 stays 0.
		this.tone = scenesController.gameInfo.getConditionTone(this.toneBase);

		if (this.tone != 0)
		{
			this.tone -= 3;
		}

		// An x scale of -1 mirrors the model when isDominantArm is -1.
		this.transform.localScale = new Vector3(this.isDominantArm, 1, 1);

		this.isData = true;

		yield return true;
	}

	public IEnumerator tutorialPitcherPossession()
	{
		this.playerName = string.Empty;
		this.registeredName = string.Empty;
		this.number = string.Empty;
		this.height = 190;
		this.weight = 80;
		this.ballSpeed = 100;
		this.power = 100;

		this.stuff = new int[]{0,1,2,3,4,5,6};
		this.stuffCorrectionBase = new float[7];
		this.degreeChangeBase = new int[7];

		// Only index 0 has weight, so every tutorial pitch is a straight ball with zero break and
		// correction.
		this.stuffSelect = new int[]{100,0,0,0,0,0,0};
		this.stuffSelectTotal = 0;
		for (int i = 0; i < this.stuffSelect.Length; i++)
		{
			this.stuffSelectTotal += this.stuffSelect[i];
		}

		this.control = 200;

		this.dominantArm = 1;

		this.isDominantArm = 1;

		this.toneBase = 50;
		this.tone = 3;

		this.transform.localScale = new Vector3(this.isDominantArm, 1, 1);

		this.isData = true;

		yield return true;
	}

	public void setIsData(bool flg)
	{
		this.isData = flg;
	}

	public int getPower()
	{
		return this.power;
	}

	public Vector3 getStartPosition()
	{
		// Maps isDominantArm to a release point: -1 clamps to index 0 (x 0.4), and 1 uses index 1
		// (x -0.4).
		int idx = this.isDominantArm;
		if (idx < 0)
		{
			idx = 0;
		}

		return this.startPosition[idx];
	}

}
