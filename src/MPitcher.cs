/*
 * Holds one pitcher's data: identity, initial and maximum speed, power and control, and a course
 * and speed value for each of six pitch types. init zeroes every field, and setDBData fills the
 * fields from a server JSON object whose keys are the snake_case forms of the field names.
 */
using LitJson;

public class MPitcher {

	public int pitcherId;
	public int playerId;
	public string playerName = string.Empty;
	public int speedInit;
	public int powerInit;
	public int controlInit;
	public int speedMax;
	public int powerMax;
	public int controlMax;
	public int sliderCourse;
	public int shootCourse;
	public int curveCourse;
	public int sinkerCourse;
	public int forkCourse;
	public int changeUpCourse;
	public int sliderSpeed;
	public int shootSpeed;
	public int curveSpeed;
	public int sinkerSpeed;
	public int forkSpeed;
	public int changeUpSpeed;
	public int status;

	public MPitcher() {
	
	}

	/// <summary>
	/// Sets every number to 0 and the name to an empty string.
	/// </summary>
	public void init() {
		this.pitcherId = 0;
		this.playerId = 0;
		this.playerName = string.Empty;
		this.speedInit = 0;
		this.powerInit = 0;
		this.controlInit = 0;
		this.speedMax = 0;
		this.powerMax = 0;
		this.controlMax = 0;
		this.sliderCourse = 0;
		this.shootCourse = 0;
		this.curveCourse = 0;
		this.sinkerCourse = 0;
		this.forkCourse = 0;
		this.changeUpCourse = 0;
		this.sliderSpeed = 0;
		this.shootSpeed = 0;
		this.curveSpeed = 0;
		this.sinkerSpeed = 0;
		this.forkSpeed = 0;
		this.changeUpSpeed = 0;
		this.status = 0;
		
	}

	public void setDBData(JsonData picherJson) {

		// A null object leaves the current values untouched.
		if(picherJson == null){
			return;
		}
		
		// Each numeric field is read by casting its key's value straight to int.
		this.pitcherId = (int)picherJson["pitcher_id"];
		this.playerId = (int)picherJson["player_id"];
		//サーバから返ってくるnullを空文字に
		this.playerName = picherJson["player_name"]!=null?(string)picherJson["player_name"]:string.Empty;
		this.speedInit = (int)picherJson["speed_init"];
		this.powerInit = (int)picherJson["power_init"];
		this.controlInit = (int)picherJson["control_init"];
		this.speedMax = (int)picherJson["speed_max"];
		this.powerMax = (int)picherJson["power_max"];
		this.controlMax = (int)picherJson["control_max"];
		this.sliderCourse = (int)picherJson["slider_course"];
		this.shootCourse = (int)picherJson["shoot_course"];
		this.curveCourse = (int)picherJson["curve_course"];
		this.sinkerCourse = (int)picherJson["sinker_course"];
		this.forkCourse = (int)picherJson["fork_course"];
		this.changeUpCourse = (int)picherJson["change_up_course"];
		this.sliderSpeed = (int)picherJson["slider_speed"];
		this.shootSpeed = (int)picherJson["shoot_speed"];
		this.curveSpeed = (int)picherJson["curve_speed"];
		this.sinkerSpeed = (int)picherJson["sinker_speed"];
		this.forkSpeed = (int)picherJson["fork_speed"];
		this.changeUpSpeed = (int)picherJson["change_up_speed"];
		this.status = (int)picherJson["status"];		
	}
}
