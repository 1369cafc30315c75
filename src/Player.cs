/*
 * Holds one baseball player's record as loaded from a LitJson object, with text helpers for
 * display, a freshness check and comparers for sorting a roster. setDBData fills the fields from
 * the JSON and stamps dtUpdate, which isValid compares against a three-hour limit; init returns
 * most fields to their defaults. sortPlayers copies a dictionary of players into a list and sorts
 * it with the static comparer chosen by EnumOrder. PlayerSkillButton is a separate Unity component
 * that, when its button is pressed, hands its skill id to a TeamMemberAcquirer found by tag.
 */
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using UnityEngine;


using LitJson;

//----------------------------------------------------
// プレイヤークラス
//----------------------------------------------------
public class Player
{
    //----------------------------------------------------
    // 各定義定数
    //----------------------------------------------------
    private const int POS_CATCHER = 1;      //ポジション:捕手
    private const int POS_INFIELDER = 2;      //ポジション:内野手
    private const int POS_OUT_FIELDER = 3;      //ポジション:外野手
    private const int POS_PITCHER = 4;      //ポジション：投手

    private const int DOM_ARM_RIGHT = 0;      //投球：右投げ
    private const int DOM_ARM_LEFT = 1;      //投球：左投げ

    private const int DOM_BAT_RIGHT = 0;      //打席:右打席
    private const int DOM_BAT_LEFT = 1;      //打席:左打席

    /// <summary>
    /// Ballistic codes 0–2, the only values getBallisticText turns into text.
    /// </summary>
    private const int BALLISTIC_LOW = 0;      //弾道:低弾道
    private const int BALLISTIC_MEDIUM = 1;      //弾道:中弾道
    private const int BALLISTIC_HIGH = 2;      //弾道:高弾道

    /// <summary>
    /// Zones 1–9 run in reading order over a 3 × 3 grid, so row = (zone − 1) / 3 and column = (zone
    /// − 1) % 3; zone 5 is row 1, column 1, the centre.
    /// </summary>
    private const int ZONE_UPPER_LEFT = 1;      //ストライクゾーン：左上
    private const int ZONE_UPPER_CENTER = 2;      //ストライクゾーン：真上
    private const int ZONE_UPPER_RIGHT = 3;      //ストライクゾーン：右上
    private const int ZONE_MIDDLE_LEFT = 4;      //ストライクゾーン：左
    private const int ZONE_MIDDLE_CENTER = 5;      //ストライクゾーン：中央
    private const int ZONE_MIDDLE_RIGHT = 6;      //ストライクゾーン：右
    private const int ZONE_LOWER_LEFT = 7;      //ストライクゾーン：左下
    private const int ZONE_LOWER_CENTER = 8;      //ストライクゾーン：真下
    private const int ZONE_LOWER_RIGHT = 9;      //ストライクゾーン：右下

    /// <summary>
    /// 3 × 60 × 60 = 10800 seconds, the age limit isValid applies.
    /// </summary>
    private const int EXPIRE_SEC = 3 * 60 * 60;      //情報の有効秒数

    // ---------------------------------------------------
    // メンバー変数① ゲーム内情報
    // ---------------------------------------------------
    public int playerId;                 // 選手ID
    public int position;                 // ポジション
    public int dominantArm;                 // 投げる手
    public int dominantBat;                 // 打つ手
    public int technique;                 // 技術
    public int power;                 // パワー
    public int techniqueInit;             // 技術（初期値）
    public int powerInit;                 // パワー（初期値）
    public int techniqueMax;              // 技術（覚醒最大値）
    public int powerMax;                  // パワー（覚醒最大値）
    public int priceMegaphone;				// メガホン必要個数
    public int priceTrophy;					// トロフィー必要個数

    // ---------------------------------------------------
    // メンバー変数② 画面表示用情報
    // ---------------------------------------------------
    public string playerName = "";   // 選手名
    public string registeredName = "";   // 登録名
    public string backNumber = "";   // 背番号
    public int height = 180;  // 身長
    public int weight = 80; // 体重
    /// <summary>
    /// These field defaults match the values init restores.
    /// </summary>
    public int ballistic = BALLISTIC_MEDIUM;   // 弾道
    public int conditionConsumption = 1;    // 体力の消費
    public int conditionRecovery = 1;     // 体力の回復
    public int goodZone = ZONE_MIDDLE_CENTER; // バット操作の推奨ゾーン
    public int weakZone = ZONE_LOWER_CENTER;  // バット操作の回避ゾーン
    public string playerImg = "";  // 選手の画像
    public int cond;					// 最大体力
    public int exp;						// 経験値
    public bool isMember;				// メンバーかどうか
    public DateTime dtUpdate;			// サーバ情報の取得日時

    //--------------------------------------------------
    //  メンバー変数初期化
    //--------------------------------------------------
    public void init()
    {
        // Resets ids, stats and display fields. dtUpdate is set to now, but isValid still fails
        // because playerId is zero.
        this.playerId = 0;
        this.playerName = "";
        this.registeredName = "";
        this.backNumber = "";
        this.height = 180;
        this.weight = 80;
        this.position = 0;
        this.dominantArm = 0;
        this.dominantBat = 0;
        this.technique = 0;
        this.power = 0;
        this.techniqueInit = 0;
        this.powerInit = 0;
        this.techniqueMax = 0;
        this.powerMax = 0;
        this.ballistic = BALLISTIC_MEDIUM;
        this.conditionConsumption = 1;
        this.conditionRecovery = 1;
        this.goodZone = ZONE_MIDDLE_CENTER;
        this.weakZone = ZONE_LOWER_CENTER;
        this.priceMegaphone = 0;
        this.priceTrophy = 0;
        
        this.playerImg = "";
        this.cond = 0;
        this.exp = 0;
        this.dtUpdate = System.DateTime.Now;

    }

    //--------------------------------------------------
    //  メンバー変数へのデータセット
    // i_ isInitData [i ] 初期化操作を行うかどうか
    //--------------------------------------------------
    public void setDBData(JsonData playerJson, bool isInitData = false)
    {
        // A null object leaves every field unchanged.
        if (playerJson == null)
        {
            return;
        }

        // Required keys are read with direct casts, so each must be present and hold the type it
        // is cast to.
        this.playerId = (int)playerJson["player_id"];
        this.playerName = playerJson["player_name"].ToString();
        this.registeredName = playerJson["registered_name"].ToString();
        this.backNumber = (string)playerJson["back_number"];
        // The last character of back_number is dropped, so a 3-character value keeps its first 2;
        // the string must not be empty, as Remove(-1) throws.
        this.backNumber = this.backNumber.Remove(this.backNumber.Length-1);
        this.height = (int)playerJson["height"];
        this.weight = (int)playerJson["weight"];
        this.position = (int)playerJson["position"];
        this.dominantArm = (int)playerJson["dominant_arm"];
        this.dominantBat = (int)playerJson["dominant_bat"];

        // 育成後のテクニックとパワーが取得できればそれをセットする
        if (playerJson.Keys.Contains("technique") && playerJson["technique"] != null)
        {
            // When the technique key is present, power is read from its own key as well; otherwise
            // both fall back to the initial values.
            this.technique = (int)playerJson["technique"];
            this.power = (int)playerJson["power"];
        }
        else
        {
            this.technique = (int)playerJson["technique_init"];
            this.power = (int)playerJson["power_init"];
        }

        this.techniqueInit = (int)playerJson["technique_init"];
        this.powerInit = (int)playerJson["power_init"];

        this.techniqueMax = (int)playerJson["technique_max"];
        this.powerMax = (int)playerJson["power_max"];
        this.ballistic = (int)playerJson["ballistic"];
        this.conditionConsumption = (int)playerJson["condition_consumption"];
        this.conditionRecovery = (int)playerJson["condition_recovery"];
        this.goodZone = (int)playerJson["good_zone"];
        this.weakZone = (int)playerJson["weak_zone"];
        this.priceMegaphone = (int)playerJson["price_megaphone"];
        this.priceTrophy = (int)playerJson["price_trophy"];

        this.playerImg = (string)playerJson["player_img"];

        // 自チーム選手情報も含まれていればセットする
        if (playerJson.Keys.Contains("cond") && playerJson["cond"] != null)
        {
            this.cond = (int)playerJson["cond"];
            this.exp = (int)playerJson["exp"];
            this.isMember = true;
        }
        else
        {
            // Players outside the user's team get cond 50 and exp 0.
            this.cond = 50;
            this.exp = 0;
            this.isMember = false;
        }
        
        //データの更新時間を格納
        this.dtUpdate = System.DateTime.Now;
    }

    //--------------------------------------------------
    //  メンバー変数の打ち手の文字列変換
    // o_ dominantBat 打ち手
    //--------------------------------------------------
    public string getDominantBat()
    {
        var dominantBat = "";
        if (this.dominantBat == DOM_BAT_RIGHT)
        {
            // Only DOM_BAT_RIGHT (0) gives the right-side label; every other value, not just 1,
            // gives the left-side one.
            dominantBat = "右";
        }
        else
        {
            dominantBat = "左";
        }
        return dominantBat;
    }

    //--------------------------------------------------
    //  メンバー変数の弾道の文字列変換
    // o_ ballistic 弾道
    //--------------------------------------------------
    public string getBallisticText()
    {
        // A ballistic value outside 0–2 returns an empty string.
        var tex = "";
        switch (this.ballistic)
        {
            case BALLISTIC_LOW:
                tex = "低";
                break;

            case BALLISTIC_MEDIUM:
                tex = "中";
                break;

            case BALLISTIC_HIGH:
                tex = "高";
                break;
        }
        return tex;
    }

	//--------------------------------------------------
	//  情報の有効期間をチェック
	//--------------------------------------------------
	public bool isValid()
	{
		// A zero id means init ran or nothing was loaded, so the record is never valid.
		if (this.playerId == 0)
		{
			return false;
		}

		System.TimeSpan spanTime = System.DateTime.Now - this.dtUpdate;

		// The record expires once more than 10800 seconds have passed: 2 h 59 m (10740 s) is still
		// valid, 3 h 1 s (10801 s) is not.
		if (EXPIRE_SEC < spanTime.TotalSeconds)
		{
			return false;
		}

		return true;
	}

    //--------------------------------------------------
    //  情報のソート並び替え
    // i_ srcPlayers ソートする選手情報の入った辞書
    // i_ sortType ソートタイプ
    // o_ dstList 並び替えた選手情報のリスト
    //--------------------------------------------------
    public static List<Player> sortPlayers(Dictionary<int, Player> srcPlayers, EnumOrder sortType)
    {

        List<Player> dstList = new List<Player>();

        // The list starts in dictionary enumeration order. List.Sort is not stable, so players
        // with equal keys can come out in any order.
        foreach (KeyValuePair<int, Player> entry in srcPlayers)
        {
            //新しくリスト変数に移し替える
            dstList.Add(entry.Value);
        }

        // The chosen comparer sets the direction: name and back number sort ascending, technique
        // and power put higher values first, and the two Max orders put lower values first.
        switch (sortType)
        {
            // 名前
            case EnumOrder.ORDER_PLAYER_NAME:
                dstList.Sort(CompareByName);
                break;

            // 背番号
            case EnumOrder.ORDER_BACK_NUMBER:
                dstList.Sort(CompareByBackNumber);
                break;

            // 技術
            case EnumOrder.ORDER_TECHNIQUE:
                dstList.Sort(CompareByTechnique);
                break;

            // パワー
            case EnumOrder.ORDER_POWER:
                dstList.Sort(CompareByPower);
                break;

            // 技術MAX
            case EnumOrder.ORDER_TECHNIQUE_MAX:
                dstList.Sort(CompareByTechniqueMax);
                break;

            // パワーMAX
            case EnumOrder.ORDER_POWER_MAX:
                dstList.Sort(CompareByPowerMax);
                break;

            // その他不明な時は名前
            default:
                dstList.Sort(CompareByName);
                break;
        }

        return dstList;
    }

    //--------------------------------------------------
    //  ソート：名前順
    //--------------------------------------------------
    public static int CompareByName(Player a, Player b)
    {
        // string.CompareTo compares using the current culture.
        return a.playerName.CompareTo(b.playerName);
    }

    //--------------------------------------------------
    //  ソート：名前順（降順）
    //--------------------------------------------------
    public static int CompareByNameDesc(Player a, Player b)
    {
        return b.playerName.CompareTo(a.playerName);
    }

    //--------------------------------------------------
    //  ソート：技術順
    //--------------------------------------------------
    public static int CompareByTechnique(Player a, Player b)
    {
        if (a.technique == b.technique) return 0;
        // Returns -1 when a has more technique, so higher technique comes first.
        return (a.technique > b.technique) ? -1 : 1;
    }

    //--------------------------------------------------
    //  ソート：技術順（降順）
    //--------------------------------------------------
    public static int CompareByTechniqueDesc(Player a, Player b)
    {
        if (a.technique == b.technique) return 0;
        return (b.technique < a.technique) ? -1 : 1;
    }

    //--------------------------------------------------
    //  ソート：技術最大順
    //--------------------------------------------------
    public static int CompareByTechniqueMax(Player a, Player b)
    {
        if (a.techniqueMax == b.techniqueMax) return 0;
        // Returns -1 when a is lower, so smaller techniqueMax comes first;
        // CompareByTechniqueMaxDesc gives the reverse.
        return (a.techniqueMax < b.techniqueMax) ? -1 : 1;
    }

    //--------------------------------------------------
    //  ソート：技術最大順（降順）
    //--------------------------------------------------
    public static int CompareByTechniqueMaxDesc(Player a, Player b)
    {
        if (a.techniqueMax == b.techniqueMax) return 0;
        return (b.techniqueMax < a.techniqueMax) ? -1 : 1;
    }

    //--------------------------------------------------
    //  ソート：パワー順
    //--------------------------------------------------
    public static int CompareByPower(Player a, Player b)
    {
        if (a.power == b.power) return 0;
        // Higher power comes first, the same direction as CompareByTechnique.
        return (a.power > b.power) ? -1 : 1;
    }

    //--------------------------------------------------
    //  ソート：パワー順（降順）
    //--------------------------------------------------
    public static int CompareByPowerDesc(Player a, Player b)
    {
        if (a.power == b.power) return 0;
        return (b.power < a.power) ? -1 : 1;
    }

    //--------------------------------------------------
    //  ソート：パワー最大順
    //--------------------------------------------------
    public static int CompareByPowerMax(Player a, Player b)
    {
        if (a.powerMax == b.powerMax) return 0;
        // Lower powerMax comes first; CompareByPowerMaxDesc gives the reverse.
        return (a.powerMax < b.powerMax) ? -1 : 1;
    }

    //--------------------------------------------------
    //  ソート：パワー最大順（降順）
    //--------------------------------------------------
    public static int CompareByPowerMaxDesc(Player a, Player b)
    {
        if (a.powerMax == b.powerMax) return 0;
        return (b.powerMax < a.powerMax) ? -1 : 1;
    }

    //--------------------------------------------------
    //  ソート：背番号順
    //--------------------------------------------------
    public static int CompareByBackNumber(Player a, Player b)
    {
        // Back numbers compare as text, so "10" sorts before "9".
        return a.backNumber.CompareTo(b.backNumber);
    }

    //--------------------------------------------------
    //  ソート：背番号順（降順）
    //--------------------------------------------------
    public static int CompareByBackNumberDesc(Player a, Player b)
    {
        return b.backNumber.CompareTo(a.backNumber);
    }

    /// <summary>
    /// FIRST and LAST share the values 0 and 5 with the first and last real orders, which gives
    /// loop bounds over all six.
    /// </summary>
    public enum EnumOrder
    {
        FIRST_OF_ENUM_ORDER = 0,
        ORDER_PLAYER_NAME = 0,          // 名前
        ORDER_BACK_NUMBER = 1,          // 背番号
        ORDER_TECHNIQUE = 2,            // 技術
        ORDER_POWER = 3,            	// パワー
        ORDER_TECHNIQUE_MAX = 4,       	// 技術最大値
        ORDER_POWER_MAX = 5,            // パワー最大値
        LAST_OF_ENUM_ORDER = 5
    }

}//class Player

/// <summary>
/// 【クラス】チーム選手画面：スキルボタンクラス
/// </summary>
public class PlayerSkillButton : MonoBehaviour
{
    /// <summary>
    /// Skill id for this button; a value of 0 or less makes a press do nothing.
    /// </summary>
    public int btnPlayerSkillId;
    GameObject tMAObj;

    //***********************************************************************************************
    //  起動時初期化
    //***********************************************************************************************
    void Start()
    {
        // The TeamMemberAcquirer holder is looked up by tag once in Start, so it must exist by
        // then.
        tMAObj = GameObject.FindGameObjectWithTag("TeamMemberAcquirer");
    }

    //***********************************************************************************************
    //  【メソッド】ボタンが押された時の処理
    //***********************************************************************************************
    public void OnPlskButton()
    {
        if (btnPlayerSkillId > 0)
        {
            
            // The component is fetched again on every press rather than kept.
            TeamMemberAcquirer tma_scr = tMAObj.GetComponent<TeamMemberAcquirer>();
            tma_scr.OpenSkillDetailPanel(btnPlayerSkillId);
        }
    }
}//class PlayerSkillButton : MonoBehaviour
