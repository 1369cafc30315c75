/*
 * Switches among eleven batting cameras. Each frame, Update places the main camera on one side
 * from the batter info. Once a ball target is set, it picks a view from the sign of the ball's
 * flyAngle, the sign of isBallistic (ground ball below zero, liner at zero, fly above) and the
 * ball's distance from a fixed point. Each view method turns one camera on and the other ten off,
 * and several also enlarge the ball. With no target the main camera shows, and nothing happens
 * until BattingController has batter info.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
	/// <summary>
	/// Every switch method touches every camera field, so all eleven must be assigned.
	/// </summary>
	public GameObject mainCamera;
	public GameObject cameraGoro;
	public GameObject cameraCenterLeftLinerInField;
	public GameObject cameraCenterRightLinerInField;
	public GameObject cameraCenterLeftLinerOutField;
	public GameObject cameraCenterRightLinerOutField;
	public GameObject cameraLeftLinerInField;
	public GameObject cameraRightLinerInField;
	public GameObject cameraRightLeftLinerOutField;
	public GameObject cameraLeftFly;
	public GameObject cameraRightFly;

	/// <summary>
	/// The followed ball is static and is not assigned in this class; it must carry a Ball
	/// component. While it is null, Update selects the main camera.
	/// </summary>
	public static GameObject target;

	private BattingController battingController;

	void Awake() {
		// A BattingController object with exactly this name must exist when this object awakes.
		this.battingController = GameObject.Find("BattingController").GetComponent<BattingController>();
	}

	void Start()
	{
		this.mainCamera.SetActive(true);
		this.cameraGoro.SetActive(false);
						
		// Start leaves every camera inactive; Update turns the main camera on once batter info
		// exists and no ball is targeted.
		this.mainCamera.SetActive(false);
		this.cameraGoro.SetActive(false);
		this.cameraCenterLeftLinerInField.SetActive(false);
		this.cameraCenterRightLinerInField.SetActive(false);
		this.cameraCenterLeftLinerOutField.SetActive(false);
		this.cameraCenterRightLinerOutField.SetActive(false);
		this.cameraLeftLinerInField.SetActive(false);
		this.cameraRightLinerInField.SetActive(false);
		this.cameraRightLeftLinerOutField.SetActive(false);
		this.cameraLeftFly.SetActive(false);
		this.cameraRightFly.SetActive(false);
	}

	void Update()
	{
		// Until batter info is available, no camera is moved or switched.
		if (this.battingController.batterInfo == null) {
			return;
		}
		
		// 打者が左打ちなら一塁側
		if (this.battingController.batterInfo.isAtBat == 1) {
			// isAtBat == 1 puts the main camera 0.25 units toward negative x; any other value puts
			// it toward positive x. Height 1 and z -12 are the same for both.
			mainCamera.transform.position = new Vector3(-0.25f, 1.0f, -12.0f);
		}
		// 打者が右打ちなら三塁側
		else {
			mainCamera.transform.position = new Vector3(0.25f, 1.0f, -12.0f);
		}

		// Every branch below measures from the fixed point (0, 0, -8.814). Within 10 units no view
		// method is called, and the active camera stays.
		if(target != null) {
			// Negative flyAngle: ground balls use Goro, liners use LeftLinerInField below 35 and
			// RightLeftLinerOutField from 35 on, and flies use LeftFly. Example: a liner at
			// distance 20 gives LeftLinerInField, at 40 RightLeftLinerOutField.
			if(target.GetComponent<Ball>().flyAngle < 0) {
				if(target.GetComponent<Ball>().isBallistic < 0 && 10f < Vector3.Distance(new Vector3(0, 0, -8.814f), target.transform.position)) {
					this.Goro();
				}
				
				if(target.GetComponent<Ball>().isBallistic == 0) {
					if(10f < Vector3.Distance(new Vector3(0, 0, -8.814f), target.transform.position) &&
					   Vector3.Distance(new Vector3(0, 0, -8.814f), target.transform.position) < 35f) {
						this.LeftLinerInField();
					}
					if(35f <= Vector3.Distance(new Vector3(0, 0, -8.814f), target.transform.position)) {
						this.RightLeftLinerOutField();
					}
				}
				
				if(target.GetComponent<Ball>().isBallistic > 0 && 10f < Vector3.Distance(new Vector3(0, 0, -8.814f), target.transform.position)) {
					this.LeftFly();
				}
			}
			
			// flyAngle exactly 0 also depends on batter side. With isAtBat 1, liners use the
			// center-left cameras and flies use RightFly; any other value uses center-right and
			// LeftFly.
			if(target.GetComponent<Ball>().flyAngle == 0) {
				if(target.GetComponent<Ball>().isBallistic < 0 && 10f < Vector3.Distance(new Vector3(0, 0, -8.814f), target.transform.position)) {
					this.Goro();
				}
				
				if(target.GetComponent<Ball>().isBallistic == 0) {
					if(10f < Vector3.Distance(new Vector3(0, 0, -8.814f), target.transform.position) &&
					   Vector3.Distance(new Vector3(0, 0, -8.814f), target.transform.position) < 35f) {
						// 打者が左打ちなら一塁側
						if (this.battingController.batterInfo.isAtBat == 1) {
							this.CenterLeftLinerInField();
						} 
						// 打者が右打ちなら三塁側
						else {
							this.CenterRightLinerInField();
						}
					}
					if(35f <= Vector3.Distance(new Vector3(0, 0, -8.814f), target.transform.position)) {
						// 打者が左打ちなら一塁側
						if (this.battingController.batterInfo.isAtBat == 1) {
							this.CenterLeftLinerOutField();
						} 
						// 打者が右打ちなら三塁側
						else {
							this.CenterRightLinerOutField();
						}
					}
				}
				
				if(target.GetComponent<Ball>().isBallistic > 0 && 10f < Vector3.Distance(new Vector3(0, 0, -8.814f), target.transform.position)) {
					// 打者が左打ちなら一塁側
					if (this.battingController.batterInfo.isAtBat == 1) {
						this.RightFly();
					} 
					// 打者が右打ちなら三塁側
					else {
						this.LeftFly();
					}
				}
			}
			
			// Positive flyAngle mirrors the negative case with RightLinerInField and RightFly;
			// out-field liners share RightLeftLinerOutField.
			if(target.GetComponent<Ball>().flyAngle > 0) {
				if(target.GetComponent<Ball>().isBallistic < 0 && 10f < Vector3.Distance(new Vector3(0, 0, -8.814f), target.transform.position)) {
					this.Goro();
				}
				
				if(target.GetComponent<Ball>().isBallistic == 0) {
					if(10f < Vector3.Distance(new Vector3(0, 0, -8.814f), target.transform.position) &&
					   Vector3.Distance(new Vector3(0, 0, -8.814f), target.transform.position) < 35f) {
						this.RightLinerInField();
					}
					if(35f <= Vector3.Distance(new Vector3(0, 0, -8.814f), target.transform.position)) {
						this.RightLeftLinerOutField();
					}
				}
				
				if(target.GetComponent<Ball>().isBallistic > 0 && 10f < Vector3.Distance(new Vector3(0, 0, -8.814f), target.transform.position)) {
					this.RightFly();
				}
			}
		}
		else {
			// Runs every frame with no target, forcing the main view back on.
			this.MainCamera();
		}
	}
					
	/// <summary>
	/// Each switch method sets all eleven cameras, so its result does not depend on which camera
	/// was active before.
	/// </summary>
	void MainCamera()
	{												
		this.mainCamera.SetActive(true);
		this.cameraGoro.SetActive(false);
		this.cameraCenterLeftLinerInField.SetActive(false);
		this.cameraCenterRightLinerInField.SetActive(false);
		this.cameraCenterLeftLinerOutField.SetActive(false);
		this.cameraCenterRightLinerOutField.SetActive(false);
		this.cameraLeftLinerInField.SetActive(false);
		this.cameraRightLinerInField.SetActive(false);
		this.cameraRightLeftLinerOutField.SetActive(false);
		this.cameraLeftFly.SetActive(false);
		this.cameraRightFly.SetActive(false);
	}
												
	void Goro()
	{		
		// Doubles the ball's scale each frame this view is chosen; no method here restores it.
		target.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
		
		this.mainCamera.SetActive(false);
		this.cameraGoro.SetActive(true);
		this.cameraCenterLeftLinerInField.SetActive(false);
		this.cameraCenterRightLinerInField.SetActive(false);
		this.cameraCenterLeftLinerOutField.SetActive(false);
		this.cameraCenterRightLinerOutField.SetActive(false);
		this.cameraLeftLinerInField.SetActive(false);
		this.cameraRightLinerInField.SetActive(false);
		this.cameraRightLeftLinerOutField.SetActive(false);
		this.cameraLeftFly.SetActive(false);
		this.cameraRightFly.SetActive(false);
	}
												
	/// <summary>
	/// In-field liner views leave the ball scale unchanged.
	/// </summary>
	void CenterLeftLinerInField()
	{		
		this.mainCamera.SetActive(false);
		this.cameraGoro.SetActive(false);
		this.cameraCenterLeftLinerInField.SetActive(true);
		this.cameraCenterRightLinerInField.SetActive(false);
		this.cameraCenterLeftLinerOutField.SetActive(false);
		this.cameraCenterRightLinerOutField.SetActive(false);
		this.cameraLeftLinerInField.SetActive(false);
		this.cameraRightLinerInField.SetActive(false);
		this.cameraRightLeftLinerOutField.SetActive(false);
		this.cameraLeftFly.SetActive(false);
		this.cameraRightFly.SetActive(false);
	}

	void CenterRightLinerInField()
	{		
		this.mainCamera.SetActive(false);
		this.cameraGoro.SetActive(false);
		this.cameraCenterLeftLinerInField.SetActive(false);
		this.cameraCenterRightLinerInField.SetActive(true);
		this.cameraCenterLeftLinerOutField.SetActive(false);
		this.cameraCenterRightLinerOutField.SetActive(false);
		this.cameraLeftLinerInField.SetActive(false);
		this.cameraRightLinerInField.SetActive(false);
		this.cameraRightLeftLinerOutField.SetActive(false);
		this.cameraLeftFly.SetActive(false);
		this.cameraRightFly.SetActive(false);
	}

	void CenterLeftLinerOutField()
	{
		target.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
		
		this.mainCamera.SetActive(false);
		this.cameraGoro.SetActive(false);
		this.cameraCenterLeftLinerInField.SetActive(false);
		this.cameraCenterRightLinerInField.SetActive(false);
		this.cameraCenterLeftLinerOutField.SetActive(true);
		this.cameraCenterRightLinerOutField.SetActive(false);
		this.cameraLeftLinerInField.SetActive(false);
		this.cameraRightLinerInField.SetActive(false);
		this.cameraRightLeftLinerOutField.SetActive(false);
		this.cameraLeftFly.SetActive(false);
		this.cameraRightFly.SetActive(false);
	}

	void CenterRightLinerOutField()
	{
		target.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
		
		this.mainCamera.SetActive(false);
		this.cameraGoro.SetActive(false);
		this.cameraCenterLeftLinerInField.SetActive(false);
		this.cameraCenterRightLinerInField.SetActive(false);
		this.cameraCenterLeftLinerOutField.SetActive(false);
		this.cameraCenterRightLinerOutField.SetActive(true);
		this.cameraLeftLinerInField.SetActive(false);
		this.cameraRightLinerInField.SetActive(false);
		this.cameraRightLeftLinerOutField.SetActive(false);
		this.cameraLeftFly.SetActive(false);
		this.cameraRightFly.SetActive(false);
	}

	void LeftFly()
	{
		// Fly views enlarge the ball to 2.5 times, more than the 2.0 used by ground-ball and
		// out-field liner views.
		target.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);

		this.mainCamera.SetActive(false);
		this.cameraGoro.SetActive(false);
		this.cameraCenterLeftLinerInField.SetActive(false);
		this.cameraCenterRightLinerInField.SetActive(false);
		this.cameraCenterLeftLinerOutField.SetActive(false);
		this.cameraCenterRightLinerOutField.SetActive(false);
		this.cameraLeftLinerInField.SetActive(false);
		this.cameraRightLinerInField.SetActive(false);
		this.cameraRightLeftLinerOutField.SetActive(false);
		this.cameraLeftFly.SetActive(true);
		this.cameraRightFly.SetActive(false);
	}
	
	void RightFly()
	{
		target.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
		
		this.mainCamera.SetActive(false);
		this.cameraGoro.SetActive(false);
		this.cameraCenterLeftLinerInField.SetActive(false);
		this.cameraCenterRightLinerInField.SetActive(false);
		this.cameraCenterLeftLinerOutField.SetActive(false);
		this.cameraCenterRightLinerOutField.SetActive(false);
		this.cameraLeftLinerInField.SetActive(false);
		this.cameraRightLinerInField.SetActive(false);
		this.cameraRightLeftLinerOutField.SetActive(false);
		this.cameraLeftFly.SetActive(false);
		this.cameraRightFly.SetActive(true);
	}

	void LeftLinerInField()
	{		
		this.mainCamera.SetActive(false);
		this.cameraGoro.SetActive(false);
		this.cameraCenterLeftLinerInField.SetActive(false);
		this.cameraCenterRightLinerInField.SetActive(false);
		this.cameraCenterLeftLinerOutField.SetActive(false);
		this.cameraCenterRightLinerOutField.SetActive(false);
		this.cameraLeftLinerInField.SetActive(true);
		this.cameraRightLinerInField.SetActive(false);
		this.cameraRightLeftLinerOutField.SetActive(false);
		this.cameraLeftFly.SetActive(false);
		this.cameraRightFly.SetActive(false);
	}

	void RightLinerInField()
	{		
		this.mainCamera.SetActive(false);
		this.cameraGoro.SetActive(false);
		this.cameraCenterLeftLinerInField.SetActive(false);
		this.cameraCenterRightLinerInField.SetActive(false);
		this.cameraCenterLeftLinerOutField.SetActive(false);
		this.cameraCenterRightLinerOutField.SetActive(false);
		this.cameraLeftLinerInField.SetActive(false);
		this.cameraRightLinerInField.SetActive(true);
		this.cameraRightLeftLinerOutField.SetActive(false);
		this.cameraLeftFly.SetActive(false);
		this.cameraRightFly.SetActive(false);
	}

	/// <summary>
	/// Used for out-field liners on both the negative and positive flyAngle sides.
	/// </summary>
	void RightLeftLinerOutField()
	{
		target.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
		this.mainCamera.SetActive(false);
		this.cameraGoro.SetActive(false);
		this.cameraCenterLeftLinerInField.SetActive(false);
		this.cameraCenterRightLinerInField.SetActive(false);
		this.cameraCenterLeftLinerOutField.SetActive(false);
		this.cameraCenterRightLinerOutField.SetActive(false);
		this.cameraLeftLinerInField.SetActive(false);
		this.cameraRightLinerInField.SetActive(false);
		this.cameraRightLeftLinerOutField.SetActive(true);
		this.cameraLeftFly.SetActive(false);
		this.cameraRightFly.SetActive(false);
	}
}
