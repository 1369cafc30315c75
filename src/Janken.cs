/*
 * Runs a three-round rock-paper-scissors minigame against the tiger, driven by a state machine in
 * Update. JankenStart arms the game, and each hand button stores the player's hand and moves the
 * state from waiting to judging. Update then draws the tiger's hand, scores the round, shows the
 * tiger's hand for 1.5 seconds and re-enables the buttons for the next round. setNoteText updates
 * the messages for each round and state. Once the round counter reaches 4 it shows the win count
 * with the present from getPresent and schedules a load of the Quest scene five seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class Janken : MonoBehaviour {

    /// <summary>
    /// JANKEN is the first state of modeJanken; GOO, CYOKI and PAR are hand values 1 to 3; DRAW,
    /// WIN and LOOSE are round results.
    /// </summary>
    private const int JANKEN = 0;
    private const int GOO = 1;
    private const int CYOKI = 2;
    private const int PAR = 3;
    private const int DRAW = 4;
    private const int WIN = 5;
    private const int LOOSE = 6;

    /// <summary>
    /// 1-based round number; rounds 1 to 3 are played and 4 means all rounds are done.
    /// </summary>
    private int jankenCnt = 1;
    private bool flgJanken;
    /// <summary>
    /// Current state: 0 prepare, 1 wait for a hand, 2 judge, 3 show the tiger's hand, 4 show the
    /// round result.
    /// </summary>
    private int modeJanken;
    private int myHand;
    private int tigerHand;
    /// <summary>
    /// DRAW, WIN or LOOSE for the latest round, and -1 while judging.
    /// </summary>
    private int flgResult;
    /// <summary>
    /// Rounds won, from 0 to 3; draws and losses add nothing.
    /// </summary>
    private int winCnt;
    /// <summary>
    /// Seconds the tiger's hand has been shown in state 3.
    /// </summary>
    private float waitTime;
    //-----
    private Canvas        canvasJankenUI;
    private GameObject    titlePanel;
    private GameObject    voicePanel;
    private GameObject    resultPanel;
    private GameObject    kitaPanel;
    private GameObject    startBtn;
    private GameObject    gooBtn;
    private GameObject    cyokiBtn;
    private GameObject    parBtn;
    private GameObject    gooTigers;
    private GameObject    cyokiTigers;
    private GameObject    parTigers;
    private Text          noteMsg;
    private Text          winCntMsg;
    private Text          voiceMsg;
    private Text          resultMsg1;
    private Text          resultMsg2;
    private Text          resultPsMsg;
    private Text          kitaWinMsg;

	// Use this for initialization
	void Start () {
        //Canvasの取得
        canvasJankenUI = GameObject.Find("CanvasJankenUI").GetComponent<Canvas>();
        //GameObjectの取得
        titlePanel = GameObject.Find("TitlePanel").gameObject;
        voicePanel = GameObject.Find("VoicePanel").gameObject;
        resultPanel = GameObject.Find("ResultPanel").gameObject;
        kitaPanel = GameObject.Find("Ki_TaPanel").gameObject;
        startBtn = GameObject.Find("StartButton").gameObject;
        gooBtn = GameObject.Find("GooButton").gameObject;
        cyokiBtn = GameObject.Find("CyokiButton").gameObject;
        parBtn = GameObject.Find("ParButton").gameObject;
        gooTigers = GameObject.Find("TigerJankenGoo").gameObject;
        cyokiTigers = GameObject.Find("TigerJankenCyoki").gameObject;
        parTigers = GameObject.Find("TigerJankenPar").gameObject;
        //NoteTextの取得
        noteMsg = canvasJankenUI.transform.FindChild("TutorialPlate/NoteText").GetComponent<Text>();
        // Lists the presents for 3, 2 and 1 wins on the tutorial note.
        noteMsg.text = "3勝：" + getPresent(3) + "\n" + "2勝：" + getPresent(2) + "\n" + "1勝：" + getPresent(1);
        winCntMsg = canvasJankenUI.transform.FindChild("TutorialPlate/WinText").GetComponent<Text>();
        voiceMsg = canvasJankenUI.transform.FindChild("TutorialPlate/VoicePanel/Text").GetComponent<Text>();
        voiceMsg.text = string.Empty;
        resultMsg1 = canvasJankenUI.transform.FindChild("TutorialPlate/ResultPanel/ResultText1").GetComponent<Text>();
        resultMsg1.text = string.Empty;
        resultPsMsg = canvasJankenUI.transform.FindChild("TutorialPlate/ResultPanel/PresentText").GetComponent<Text>();
        resultMsg2 = canvasJankenUI.transform.FindChild("TutorialPlate/ResultPanel/ResultText2").GetComponent<Text>();
        kitaWinMsg = canvasJankenUI.transform.FindChild("TutorialPlate/ResultPanel/KitaWinText").GetComponent<Text>();
        // Left visible when no round was won, because setNoteText(4) hides the other result texts
        // in that case.
        kitaWinMsg.text = "今回はキー太の全勝だったね！\n" + "次回もじゃんけん勝負しようね！";
        //非アクテブにする
        voicePanel.SetActive(false);
        resultPanel.SetActive(false);
        kitaPanel.SetActive(false);
        gooBtn.SetActive(false);
        cyokiBtn.SetActive(false);
        parBtn.SetActive(false);
        gooTigers.SetActive(false);
        cyokiTigers.SetActive(false);
        parTigers.SetActive(false);
    }

	// Update is called once per frame
	void Update () {

        if (flgJanken == true)
        {

            switch (modeJanken)
            {

                case JANKEN:
                    // State 0 sets the caption and moves to waiting on the same frame.
                    setNoteText(jankenCnt);
                    modeJanken++;
                    break;

                // Waiting state: it repeats every frame until a hand button moves it on, and the
                // voice panel shows only while rounds remain.
                case 1:
                    titlePanel.SetActive(false);
                    if (jankenCnt < 4)
                    {
                        voicePanel.SetActive(true);
                    }
                    setNoteText(jankenCnt);
                    break;

                case 2:
                    flgResult = -1;
                    // Random.Range with int bounds excludes the upper bound, so PAR + 1 gives 1, 2
                    // or 3.
                    tigerHand = Random.Range(GOO, PAR + 1);
                    //--------------------
                    if (myHand == tigerHand)
                    {
                        flgResult = DRAW;
                    }
                    else
                    {
                        // The player wins when PAR beats GOO, GOO beats CYOKI or CYOKI beats PAR;
                        // for example, tiger CYOKI against player GOO adds a win, while against
                        // player PAR it is a loss.
                        switch (tigerHand)
                        {
                            case GOO:
                                if (myHand == PAR)
                                {
                                    flgResult = WIN;
                                    winCnt++;
                                }
                                break;
                            case CYOKI:
                                if (myHand == GOO)
                                {
                                    flgResult = WIN;
                                    winCnt++;
                                }
                                break;
                            case PAR:
                                if (myHand == CYOKI)
                                {
                                    flgResult = WIN;
                                    winCnt++;
                                }
                                break;
                        }
                        if (flgResult != WIN)
                        {
                            flgResult = LOOSE;
                        }
                    }
                    //--------------------
                    setNoteText(jankenCnt);
                    modeJanken++;
                    // Counted for draws and losses too, so the game ends after three rounds
                    // whatever their results.
                    jankenCnt++;
                    break;

                case 3:
                    voicePanel.SetActive(false);
                    switch (tigerHand)
                    {
                        case GOO:
                            gooTigers.SetActive(true);
                            break;
                        case CYOKI:
                            cyokiTigers.SetActive(true);
                            break;
                        case PAR:
                            parTigers.SetActive(true);
                            break;
                    }
                    // Time.deltaTime accumulates until more than 1.5 seconds have passed, and then
                    // waitTime is reset for the next round.
                    waitTime += Time.deltaTime;
                    if (waitTime > 1.5)
                    {
                        // After the third round jankenCnt is already 4 here, so this call shows
                        // the final result panel.
                        setNoteText(jankenCnt);
                        waitTime = 0;
                        modeJanken++;
                    }
                    break;

                case 4:
                    Debug.Log("case 4 じゃんけん終了");
                    // Back to state 0, which moves to waiting again on the next frame.
                    modeJanken = 0;
                    setNoteText(jankenCnt);
                    winCntMsg.enabled = true;
                    winCntMsg.text = jankenResutl();
                    //------
                    if (jankenCnt < 4)
                    {
                        gooBtn.SetActive(true);
                        cyokiBtn.SetActive(true);
                        parBtn.SetActive(true);
                        gooTigers.SetActive(false);
                        cyokiTigers.SetActive(false);
                        parTigers.SetActive(false);
                    }
                    else
                    {
                        gooBtn.SetActive(false);
                        cyokiBtn.SetActive(false);
                        parBtn.SetActive(false);
                    }
                    break;
            }
        }
        else
        {
            // Until JankenStart sets flgJanken, every frame keeps only the start button shown.
            startBtn.SetActive(true);
            gooBtn.SetActive(false);
            cyokiBtn.SetActive(false);
            parBtn.SetActive(false);
            gooTigers.SetActive(false);
            cyokiTigers.SetActive(false);
            parTigers.SetActive(false);
        }
	}

    //STARTボタンイベント生成----------
    public void JankenStart()
    {
        // Update starts running the state machine from the next frame.
        flgJanken = true;
        startBtn.SetActive(false);
        gooBtn.SetActive(true);
        cyokiBtn.SetActive(true);
        parBtn.SetActive(true);
        setNoteText(jankenCnt);
    }

    //じゃんけん札入力----------
    public void JankenGoo()
    {
        myHand = GOO;
        // Moves from the waiting state 1 to judging state 2; a tap in any other mode is ignored.
        if (modeJanken == 1) modeJanken++;
    }
    public void JankenCyoki()
    {
        myHand = CYOKI;
        if (modeJanken == 1) modeJanken++;
    }
    public void JankenPar()
    {
        myHand = PAR;
        if (modeJanken == 1) modeJanken++;
    }

    //NoteTextを変更----------
    public void setNoteText(int cnt)
    {
        // Cases 1 to 3 set the round caption for the states listed; in state 1 of rounds 2 and 3
        // the previous round's result text is hidden.
        switch (cnt)
        {

            case 1:
                switch (modeJanken)
                {
                    case 0:
                        voiceMsg.text = "一回目じゃんけん";
                        kitaPanel.SetActive(true);
                        noteMsg.enabled = false;
                        break;
                    case 2:
                        voiceMsg.text = "一回目じゃんけん";
                        kitaPanel.SetActive(true);
                        noteMsg.enabled = false;
                        break;
                }
                break;

            case 2:
                switch (modeJanken)
                {
                    case 0:
                        voiceMsg.text = "二回目じゃんけん";
                        kitaPanel.SetActive(true);
                        noteMsg.enabled = false;
                        break;
                    case 1:
                        voiceMsg.text = "二回目じゃんけん";
                        kitaPanel.SetActive(true);
                        noteMsg.enabled = false;
                        winCntMsg.enabled = false;
                        break;
                    case 2:
                        voiceMsg.text = "二回目じゃんけん";
                        kitaPanel.SetActive(true);
                        noteMsg.enabled = false;
                        break;
                }
                break;

            case 3:
                switch (modeJanken)
                {
                    case 0:
                        voiceMsg.text = "ラスト三回目じゃんけん";
                        kitaPanel.SetActive(true);
                        noteMsg.enabled = false;
                        break;
                    case 1:
                        voiceMsg.text = "ラスト三回目じゃんけん";
                        kitaPanel.SetActive(true);
                        noteMsg.enabled = false;
                        winCntMsg.enabled = false;
                        break;
                    case 2:
                        voiceMsg.text = "ラスト三回目じゃんけん";
                        kitaPanel.SetActive(true);
                        noteMsg.enabled = false;
                        break;
                }
                break;

            // Count 4 switches from the round captions to the final result panel.
            case 4:
                winCntMsg.enabled = false;
                resultPanel.SetActive(true);
                //文字切り替え
                titlePanel.SetActive(true);
                voicePanel.SetActive(false);
                //文字表示
                if (winCnt > 0)
                {
                    kitaWinMsg.enabled = false;
                    resultMsg1.text = winCnt.ToString() + "回勝ったね！\n" + "おめでとう";
                    resultPsMsg.text = getPresent(winCnt);
                    resultMsg2.text = "プレゼント!!";
                }
                else
                {
                    resultMsg1.enabled = false;
                    resultPsMsg.enabled = false;
                    resultMsg2.enabled = false;
                }
                //シーン移行
                Invoke("loadScenes", 5f);
                break;
        }
    }

    //プレゼントを返す
    public string getPresent(int cnt)
    {
        // Counts outside 1 to 3, including 0, give an empty string.
        string useingItem = string.Empty;
        switch (cnt)
        {
            case 1:
                useingItem = "マートンノート100";
                break;
            case 2:
                useingItem = "作戦ボード";
                break;
            case 3:
                useingItem = "スタミナ回復";
                break;
        }
        return useingItem;
    }

    //勝敗結果を返す
    public string jankenResutl()
    {
        string result = string.Empty;
        // flgResult -1 matches no case and gives an empty string.
        switch (flgResult)
        {
            case DRAW:
                result = "引き分け！";
                break;
            case WIN:
                result = "勝利！";
                break;
            case LOOSE:
                result = "負けちゃった。。";
                break;
        }
        return result;
    }

    //シーン頭だし
    private void loadScenes()
    {
        Application.LoadLevel("Quest");
    }
}
