/*
 * Holds one opposing pitcher's master record. setVal copies the scalar fields from a JSON object,
 * then condenses the seven pitch kinds into parallel arrays that hold only the kinds this pitcher
 * can throw. Each entry of stuff is an index into the symbol order. getCourseName turns such an
 * index back into a display name using the name fields that setVal fills, so setVal must run
 * before names are requested.
 */
using UnityEngine;
using LitJson;

public class NpcPitcher
{
	public	string					courseRName					= string.Empty;
	public	string					courseLName					= string.Empty;
	public	string					courseRDName				= string.Empty;
	public	string					courseLDName				= string.Empty;
	public	string					courseDName					= string.Empty;
	public	string					courseChangeUpName			= string.Empty;

	public	int						npcPitcherId;
	public	int						playerId;
	public	int						speed;
	public	int						power;
	public	int						control;
	public	int						courseR;
	public	int						courseL;
	public	int						courseRD;
	public	int						courseLD;
	public	int						courseD;
	public	int						speedR;
	public	int						speedL;
	public	int						speedRD;
	public	int						speedLD;
	public	int						speedD;
	public	int						speedChangeUp;
	public	int						selectStraight;
	public	int						selectR;
	public	int						selectL;
	public	int						selectRD;
	public	int						selectLD;
	public	int						selectD;
	public	int						selectChangeUp;
	public	string					playerName;
	public	string					registeredName;
	public	string					backNumber;
	public	int						height;
	public	int						weight;
	public	int						dominantArm;
	public	int						dominantBat;
	public	string					playerImg					= string.Empty;

	public	int[]					stuff;
	public	int[]					degreeChangeBase;
	public	float[]					stuffCorrectionBase;
	public	int[]					stuffSelect;
	
	/// <summary>
	/// Key suffixes in a fixed order. A pitch kind's position here is the value stored in stuff and
	/// the case number getCourseName expects; for example, 2 is the right-down kind.
	/// </summary>
	private	string[]				symbol						= { "_straight", "_r", "_r_d", "_d", "_l_d", "_l", "_change_up" };

	public NpcPitcher(){}

	/// <summary>
	/// Every key read with a plain cast must be present and hold a value of the cast type. Only the
	/// six name keys may hold JSON null.
	/// </summary>
	public void	setVal(JsonData mastersJson)
	{
		npcPitcherId				= (int)mastersJson ["npc_pitcher_id"];
		playerId					= (int)mastersJson ["player_id"];
		speed						= (int)mastersJson ["speed"];
		power						= (int)mastersJson ["power"];
		control						= (int)mastersJson ["control"];
		courseR						= (int)mastersJson ["course_r"];
		courseL						= (int)mastersJson ["course_l"];
		courseRD					= (int)mastersJson ["course_r_d"];
		courseLD					= (int)mastersJson ["course_l_d"];
		courseD						= (int)mastersJson ["course_d"];
		speedR						= (int)mastersJson ["speed_r"];
		speedL						= (int)mastersJson ["speed_l"];
		speedRD						= (int)mastersJson ["speed_r_d"];
		speedLD						= (int)mastersJson ["speed_l_d"];
		speedD						= (int)mastersJson ["speed_d"];
		speedChangeUp				= (int)mastersJson ["speed_change_up"];
		selectStraight				= (int)mastersJson ["select_straight"];
		selectR						= (int)mastersJson ["select_r"];
		selectL						= (int)mastersJson ["select_l"];
		selectRD					= (int)mastersJson ["select_r_d"];
		selectLD					= (int)mastersJson ["select_l_d"];
		selectD						= (int)mastersJson ["select_d"];
		selectChangeUp				= (int)mastersJson ["select_change_up"];
		
		// A JSON null name becomes an empty string, so getCourseName never returns null for these
		// kinds.
		courseRName					= (null != mastersJson ["name_r"])				? (string)mastersJson ["name_r"]				: string.Empty;
		courseLName					= (null != mastersJson ["name_l"])				? (string)mastersJson ["name_l"]				: string.Empty;
		courseRDName				= (null != mastersJson ["name_r_d"])			? (string)mastersJson ["name_r_d"]			: string.Empty;
		courseLDName				= (null != mastersJson ["name_l_d"])			? (string)mastersJson ["name_l_d"]			: string.Empty;
		courseDName					= (null != mastersJson ["name_d"])				? (string)mastersJson ["name_d"]				: string.Empty;
		courseChangeUpName			= (null != mastersJson ["name_change_up"])		? (string)mastersJson ["name_change_up"]		: string.Empty;
		
		playerName					= (string)mastersJson ["player_name"];
		registeredName				= (string)mastersJson ["registered_name"];
		// Strips every '#', so "#24" is stored as "24".
		backNumber					= ((string)mastersJson ["back_number"]).Replace("#", string.Empty);
		height						= (int)mastersJson ["height"];
		weight						= (int)mastersJson ["weight"];
		dominantArm					= (int)mastersJson ["dominant_arm"];
		dominantBat					= (int)mastersJson ["dominant_bat"];
		playerImg					= (string)mastersJson ["player_img"];
		
		//コース情報準備
		int	num						= 0;
		// The first pass counts the kinds with a positive select weight, so the four arrays below
		// are sized exactly. A zero or negative weight leaves that kind out.
		int	iCount					= 0;
		for(int ii=0; ii<symbol.Length; ii++)
		{
			if( 0 < (int)mastersJson ["select"+symbol[ii]] ) { iCount++; }
		}
		stuff						= new int[iCount];
		stuffSelect					= new int[iCount];
		stuffCorrectionBase			= new float[iCount];
		degreeChangeBase			= new int[iCount];
		// The second pass fills the arrays at matching positions. Example: select_straight 50,
		// select_r_d 30 and every other select 0 give stuff {0, 2}, stuffSelect {50, 30},
		// stuffCorrectionBase {0, speed_r_d} and degreeChangeBase {0, course_r_d}.
		for(int ii=0; ii<symbol.Length; ii++)
		{
			if( 0 < (int)mastersJson ["select"+symbol[ii]] ) {
				stuff[num]				 	= ii;
				stuffSelect[num] 			= (int)mastersJson ["select"+symbol[ii]];
				stuffCorrectionBase[num] 	= 0;
				degreeChangeBase[num] 		= 0;
				// The straight keeps both bases at 0 and reads no speed or course key. The
				// change-up reads speed_change_up, but its course base stays 0.
				if(symbol[ii] != "_straight") {
					stuffCorrectionBase[num] 	= (int)mastersJson ["speed"+symbol[ii]];
					if(symbol[ii] != "_change_up") {
						degreeChangeBase[num] 	= (int)mastersJson ["course"+symbol[ii]];
					}
				}
				num ++;
			}
		}
	}

	/// <summary>
	/// コース名取得
	/// </summary>
	public string getCourseName(int isStuff)
	{
		string	cName			= string.Empty;
		
		// Cases follow the symbol order. Any other value, such as -1 or 7, returns an empty
		// string.
		switch(isStuff)
		{
			case 0:
				cName			= "ストレート";
				break;
			case 1:
				cName			= courseRName;
				break;
			case 2:
				cName			= courseRDName;
				break;
			case 3:
				cName			= courseDName;
				break;
			case 4:
				cName			= courseLDName;
				break;
			case 5:
				cName			= courseLName;
				break;
			case 6:
				cName			= courseChangeUpName;
				break;
		}
		return cName;
	}
}
