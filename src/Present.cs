/*
 * Holds one user present row. init resets every field to zero or an empty string, and setDBData
 * overwrites the fields from a server JSON object.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// プレゼントデータクラス
/// </summary>
public class Present
{
	public int			userPresentId;
    public int			presentId;
	public string		presentName = string.Empty;
	public int			upStatus;
	public string		created = string.Empty;
	public string		modified = string.Empty;
	public int			presentGroupId;
	public int			presentOrder;
	public int			presentType;
	public int			presentTypeId;
	public int			presentAmount;
	public string		dtBegin = string.Empty;
	public string		dtEnd = string.Empty;

	public Present() {}

	public void init() {
		userPresentId		= 0;
		presentId			= 0;
		presentName			= string.Empty;
		upStatus			= 0;
		created				= string.Empty;
		modified			= string.Empty;
		presentGroupId		= 0;
		presentOrder		= 0;
		presentType			= 0;
		presentTypeId		= 0;
		presentAmount		= 0;
		dtBegin				= string.Empty;
		dtEnd				= string.Empty;
	}

	/// <summary>
	/// A null argument returns at once and leaves the previous values in place. Every key except
	/// the two date keys must be present. The status key is stored in upStatus, which
	/// PresentAcquirer compares with the received status.
	/// </summary>
	public void	setDBData(JsonData presentJson, bool isInitData=false) {
		if(presentJson == null) {
			return;
		}
		userPresentId		= (int)presentJson["user_present_id"];
        presentId           = (int)presentJson["present_id"];
		presentName			= (string)presentJson["present_name"];
		upStatus			= (int)presentJson["status"];
		created				= (string)presentJson["created"];
		modified			= (string)presentJson["modified"];
		presentGroupId		= (int)presentJson["present_group_id"];
		presentOrder		= (int)presentJson["present_order"];
		presentType			= (int)presentJson["present_type"];
		presentTypeId		= (int)presentJson["present_type_id"];
		presentAmount		= (int)presentJson["present_amount"];
		// The begin and end dates may be missing or null; in either case an empty string is
		// stored.
		dtBegin				= presentJson.Keys.Contains("dt_begin") && null != presentJson["dt_begin"] ? (string)presentJson["dt_begin"]	: string.Empty;
		dtEnd				= presentJson.Keys.Contains("dt_end") && null != presentJson["dt_end"] ? (string)presentJson["dt_end"]	: string.Empty;
	}
}
