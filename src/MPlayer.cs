/*
 * Holds one player's master record as public fields. The field initialisers and init() give the
 * same defaults, and setDBData overwrites every field from a LitJson object, leaving the instance
 * untouched when given null. The private constants name the integer codes used by position,
 * dominantArm, dominantBat, ballistic and the zone fields.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 選手情報が格納されるクラス
/// </summary>
public class MPlayer
{

	//守備位置
	private const int POS_CATCHER = 1;//キャッチャー
	private const int POS_INFIELDER = 2;//内野手
	private const int POS_OUT_FIELDER = 3;//外野手
	private const int POS_PITCHER = 4;//投手
	//利き腕
	private const int DOM_ARM_RIGHT = 0;//右利き
	private const int DOM_ARM_LEFT = 1;//左利き
	//打撃
	private const int DOM_BAT_RIGHT = 0;//右打ち
	private const int DOM_BAT_LEFT = 1;//左打ち
	//弾道
	private const int BALLISTIC_LOW = 0;//低弾道
	private const int BALLISTIC_MEDIUM = 1;//中弾道
	private const int BALLISTIC_HIGH = 2;//高弾道
	//得意コース
	private const int ZONE_UPPER_LEFT = 1;//左上
	private const int ZONE_UPPER_CENTER = 2;//真ん中上
	private const int ZONE_UPPER_RIGHT = 3;//右上
	private const int ZONE_MIDDLE_LEFT = 4;//真ん中左
	private const int ZONE_MIDDLE_CENTER = 5;//真ん中
	private const int ZONE_MIDDLE_RIGHT = 6;//真ん中右
	private const int ZONE_LOWER_LEFT = 7;//左下
	private const int ZONE_LOWER_CENTER = 8;//真ん中下
	private const int ZONE_LOWER_RIGHT = 9;//右下

	public int playerId;
	public string playerName = string.Empty;
	public string registeredName = string.Empty;//登録名
	public string backNumber = string.Empty;//背番号
	public int height = 180;
	public int weight = 80;
	public int position = 0;
	public int dominantArm = 0;
	public int dominantBat = 0;
	public int technique = 0;
	public int power = 0;
	public int techniqueMax;
	public int powerMax;
	public int ballistic = 1;
	/// <summary>
	/// Defaults map onto the codes above: ballistic 1 is BALLISTIC_MEDIUM, goodZone 5 is
	/// ZONE_MIDDLE_CENTER and weakZone 8 is ZONE_LOWER_CENTER, while position 0 matches no POS_
	/// constant.
	/// </summary>
	public int goodZone = 5;
	public int weakZone = 8;

	public string playerImg = string.Empty;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MPlayer() { }
	/// <summary>
	/// 初期化
	/// </summary>
	public void init()
	{
		// Restores exactly the field-initialiser values; techniqueMax and powerMax have no
		// initialiser, so their starting value is also 0.
		playerId = 0;
		playerName = string.Empty;
		registeredName = string.Empty;
		backNumber = string.Empty;
		height = 180;
		weight = 80;
		position = 0;
		dominantArm = 0;
		dominantBat = 0;
		technique = 0;
		power = 0;
		techniqueMax = 0;
		powerMax = 0;
		ballistic = 1;
		goodZone = 5;
		weakZone = 8;
		playerImg = string.Empty;
	}
	/// <summary>
	/// DBデータをセット
	/// </summary>
	/// <param name="playerJson">選手情報</param>
	public void setDBData(LitJson.JsonData playerJson)
	{
		if(playerJson == null)
		{
			return;
		}
		
        // Each key must exist and hold the type being cast to, since LitJson throws on a missing
        // key or a mismatched conversion.
        playerId = (int)playerJson["player_id"];
		playerName = (string)playerJson["player_name"];
		registeredName = (string)playerJson["registered_name"];
		backNumber = (string)playerJson["back_number"];
		// Drops the last character of the back number, so a value of n characters keeps its first
		// n-1; an empty string makes Remove throw ArgumentOutOfRangeException.
		backNumber = backNumber.Remove(backNumber.Length - 1);
		height = (int)playerJson["height"];
		weight = (int)playerJson["weight"];
		position = (int)playerJson["position"];
		dominantArm = (int)playerJson["dominant_arm"];
		dominantBat = (int)playerJson["dominant_bat"];
		
        // Current technique and power start from the *_init values, while the *_max values are
        // stored in their own fields.
        technique = (int)playerJson["technique_init"];
		power = (int)playerJson["power_init"];
		techniqueMax = (int)playerJson["technique_max"];
		powerMax = (int)playerJson["power_max"];
		
        ballistic = (int)playerJson["ballistic"];
		goodZone = (int)playerJson["good_zone"];
		weakZone = (int)playerJson["weak_zone"];
		playerImg = (string)playerJson["player_img"];
	}
}
