/*
 * Holds one item a user owns, filled field by field from a LitJson object by setDBData; init sets
 * every field back to zero or an empty string. The constants give numbered codes, one group named
 * for effect types and one for items.
 */
using UnityEngine;
using LitJson;

public class UserItem
{

	/// <summary>
	/// Effect type codes, in the same range as the effectType field.
	/// </summary>
	public const int ITEM_EFFECT_TYPE_NONE = 0;
	public const int ITEM_EFFECT_TYPE_LIFE_RECOVERY = 1;
	public const int ITEM_EFFECT_TYPE_GET_EXP = 2;
	public const int ITEM_EFFECT_TYPE_CONDITION_UP = 3;
	public const int ITEM_EFFECT_TYPE_GAME_EXP_UP = 4;
	public const int ITEM_EFFECT_TYPE_CONTINUE = 5;
	public const int ITEM_EFFECT_TYPE_MEGAPHONE = 6;
	public const int ITEM_EFFECT_TYPE_MEDAL = 7;
	public const int ITEM_RECOVERY_STAMINA = 1;
	public const int ITEM_RECOVERY_CONDITION = 2;
	public const int ITEM_MATCH_PROTEST = 3;
	public const int ITEM_STRATEGY_BOARD = 4;
	public const int ITEM_MURTON_NOTE50 = 5;
	public const int ITEM_MURTON_NOTE100 = 6;
	public int itemId;
	public int amount;
	public string itemName = string.Empty;
	public string itemDetail = string.Empty;
	public string itemImg = string.Empty;
	public int useMenu;
	public int usePrequest;
	public int usePreranking;
	public int useGameOver;
	public int effectType;
	public int effectValue;
	public string dtBegin = string.Empty;
	public string dtEnd = string.Empty;
	public int price;
	public int status;

	public UserItem ()
	{
	}

	public void init ()
	{
		this.itemId = 0;
		this.amount = 0;
		this.itemName = string.Empty;
		this.itemDetail = string.Empty;
		this.itemImg = string.Empty;
		this.useMenu = 0;
		this.usePrequest = 0;
		this.usePreranking = 0;
		this.useGameOver = 0;
		this.effectType = 0;
		this.effectValue = 0;
		this.dtBegin = string.Empty;
		this.dtEnd = string.Empty;
		this.price = 0;
		this.status = 0;
	}

	public void setDBData (JsonData userItemJson, bool isInitData = false)
	{
		// A null object leaves every field as it was.
		if (userItemJson == null) {
			return;
		}
		// These keys are required, each read with a direct cast to int or string.
		this.itemId = (int)userItemJson["item_id"];
		this.amount = (int)userItemJson["amount"];
		this.itemName = (string)userItemJson["item_name"];
		this.itemDetail = (string)userItemJson["item_detail"];
		this.itemImg = (string)userItemJson["item_img"];
		this.useMenu = (int)userItemJson["use_menu"];
		this.usePrequest = (int)userItemJson["use_prequest"];
		this.usePreranking = (int)userItemJson["use_preranking"];
		this.useGameOver = (int)userItemJson["use_game_over"];
		this.effectType = (int)userItemJson["effect_type"];
		this.effectValue = (int)userItemJson["effect_value"];
		// The begin and end times are optional: a missing key or a JSON null gives an empty
		// string.
		this.dtBegin = userItemJson.Keys.Contains("dt_begin") && userItemJson["dt_begin"] != null ? (string)userItemJson["dt_begin"] : string.Empty;
		this.dtEnd = userItemJson.Keys.Contains("dt_end") && userItemJson["dt_end"] != null ? (string)userItemJson["dt_end"] : string.Empty;
		this.price = (int)userItemJson["price"];
		this.status = (int)userItemJson["status"];
	}
}
