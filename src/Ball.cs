/*
 * Simulates one pitched ball from release to result and reports the outcome to the scene's
 * BattingController. setPitchingPosition copies the pitcher's trajectory tables, and once
 * onPitching raises the static pitchFlg, Update steps the ball toward a target point interpolated
 * from those tables each frame. A touch read through Operation starts a swing, and a single
 * hitJudgment inside a short time window decides just meet or meet from screen distance and z
 * timing. onHit then fixes angle, strength, result and landing point, and Update steers the
 * rigidbody there. Untouched pitches reach onCatcher for strike or ball, and both paths end in
 * ballDestroy.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Relies on a Renderer and Rigidbody on the same object, and on an object tagged ScenesController
/// carrying a BattingController.
/// </summary>
public class Ball : MonoBehaviour {
	/// <summary>
	/// Set when a swing starts in Update; isSwingEnd is set after the one judgment, so a swing is
	/// judged at most once.
	/// </summary>
	private bool isSwing;
	private bool isSwingEnd;
	/// <summary>
	/// Latched by checkStrike; together with isSwing it decides whether ballDestroy counts the
	/// pitch.
	/// </summary>
	public bool isStrike = false;
	/// <summary>
	/// Set by hitJudgment; either this or isMeet makes Update call onHit.
	/// </summary>
	[SerializeField] private bool isJustMeet = false;
    [SerializeField] private bool isMeet = false;
	/// <summary>
	/// Stays NONE until onHit, onCatcher or the just-meet homerun roll sets it, and is copied to
	/// the controller when the ball finishes.
	/// </summary>
	public E_BallResult isResult = E_BallResult.NONE;
	
	public enum E_BallResult {
		NONE = 0,
		STRIKE,
		BALL,
		HIT1,
		HIT2,
		HIT3,
		HOMERUN,
		FOUL,
		OUT,
		OTHER
	}
	
	/// <summary>
	/// Set by onHit; from then on Update runs the batted-ball branch instead of pitch flight.
	/// </summary>
	private bool isBattedBall;
	
	/// <summary>
	/// Static, so it is shared by every Ball instance; onPitching sets it, and a hit or reaching
	/// the camera plane clears it.
	/// </summary>
	public static bool pitchFlg = false;
	
	/// <summary>
	/// Cleared at the start of every Update and true only while the ball's z falls inside a zIndex
	/// bracket.
	/// </summary>
	public static bool isMatch;
	
	public int isStuff;
	
	public float ballSize = 0.075f;
	
	public float Speed;
	/// <summary>
	/// sSpeed is the base per-second step length; sSpeedTemp adds the ssu value interpolated for
	/// the current bracket.
	/// </summary>
	private float sSpeed;
	private float sSpeedTemp;
	
	/// <summary>
	/// Static copy of the ball position, refreshed from the transform at the start of each Update.
	/// </summary>
	public static Vector3 ballPos;
	private Vector3 ballSPos = Vector3.zero;
	/// <summary>
	/// The last three per-frame steps; after a bounce or once the table no longer matches, their
	/// average keeps the ball moving.
	/// </summary>
	private Vector3 beforeProgress;
	private Vector3 beforeProgress1;
	private Vector3 beforeProgress2;
	/// <summary>
	/// x and y come from the trajectory table each frame; z stays at the last zIndex entry set in
	/// setPitchingPosition.
	/// </summary>
	public Vector3 targetPointPos = Vector3.zero;
	private float dTime;
	
	/// <summary>
	/// Seconds since the swing started; judgment happens on the first frame where this lies between
	/// 0.05 and 0.5.
	/// </summary>
	private float swingTimeVal;
	
	private float hitJudgStartInterval = 0.05f;
	private float hitJudgEndInterval = 0.5f;
	/// <summary>
	/// Operation code from Operation.onOperation[0]; FLICK switches hitJudgment to the four
	/// separate meet radii.
	/// </summary>
	private int  onOpe;
	private Vector3 tapPos = Vector3.zero;
	private Vector3 tapSPos = Vector3.zero;	
	private Vector3 movePos = Vector3.zero;
	private Vector3 moveSPos = Vector3.zero;
	
	private float battingPoint;
	
	public float meetRange;
	
	/// <summary>
	/// Sign of a sideways flick, -1, 0 or 1; -1 mirrors the whole fly angle in onHit.
	/// </summary>
	private int isFlickLF = 0;
	/// <summary>
	/// Zero for a just meet; otherwise the tap distance normalized between just-meet radius (0) and
	/// meet radius (1).
	/// </summary>
	public float meetAxialGap;
	
	private float timingGap;
	
	/// <summary>
	/// Signs of the ball relative to the tap on screen and, for isHitTiming, of ball z relative to
	/// battingPoint.
	/// </summary>
	private int isHitLF;
	private int isHitUD;
	private int isHitTiming;
	private float isHitLFGap;
	private float isHitUDGap;
	
	private int isBattingDirection;
	
	/// <summary>
	/// Trajectory type chosen by the roulette in onHit: -1 takes the grounder branch in Update, 0
	/// and 1 the fly or liner branch.
	/// </summary>
	public int isBallistic;
	
	/// <summary>
	/// Distance category set in onHit: 1 short, 2 fence, 3 long; 2 makes the landing point come
	/// from a fence raycast.
	/// </summary>
	public int isFlyingDistance;
	
	/// <summary>
	/// Parallel tables indexed together, so they must have equal length; interpolation between
	/// neighbours gives t in 0 to 1 only when zIndex decreases along the array.
	/// </summary>
	private float[] zIndex;
	private float[] xsu;
	private float[] ysu;
	private float[] ssu;
	
	public GameObject shadowPrefab;
	public GameObject shadowObj;
	
	private GameObject scenesControllerObj;
	/// <summary>
	/// Every method dereferences this; Awake destroys the ball when it cannot be found.
	/// </summary>
	private BattingController scenesController;
	
	private Vector3 strikeZonePos1;
	private Vector3 strikeZonePos2;
	
	private GameObject[] reachingPoints;
	
	//打撃結果用
	[SerializeField] private float grounderPower = 20;
	/// <summary>
	/// Peak height of the batted ball; the aim height falls linearly from here to battedBallTPP.y
	/// over flyingTime.
	/// </summary>
	private float battedBallSTPPY;
	public  Vector3 battedBallTPP;
	private Vector3 battedBallSPos;
	/// <summary>
	/// Static current aim point with interpolated height, rebuilt each frame and drawn as a debug
	/// ray.
	/// </summary>
	public static Vector3 tempbattedBallTPP;
	private float tempbattedBallTPPHeight;
	
	public float flyingTime;
	/// <summary>
	/// Accumulates frame time after contact; divided by flyingTime and capped at 1 to give the
	/// flight progress.
	/// </summary>
	[SerializeField] private float flyingTimeCnt;
	
	/// <summary>
	/// Latched when the ball drops below y 0 and never cleared for this ball; it reverses vertical
	/// steps and disables table following.
	/// </summary>
	private bool isBound;
	private Vector3 pitchBoundPos;
	
	public GameObject pointerPrefab;
	
	/// <summary>
	/// Degrees around the batting point, 0 along +z, wrapped into -180 to 180 in onHit.
	/// </summary>
	public float flyAngle;
	private float angleHalfRange;
	private float centralAxis;
	
	private float flickMoveX;
	private float flickMoveY;
	
	/// <summary>
	/// Set by OnTriggerEnter on Stand or Fence; the fly branch in Update then stops the ball and
	/// ends the at-bat.
	/// </summary>
	private bool isOnCollision;
	private Vector3 vDir;
    public Vector3 ballPosOnCollision;
	
	private GameObject canvas;
	
	public GameObject resultLogoPrefab;
	private GameObject resultLogo;
	public Sprite strikeSprite;
	public Sprite ballSprite;
	public Sprite fourBallSprite;
	public Sprite hitSprite;
	public Sprite twobaseSprite;
	public Sprite threebaseSprite;
	public Sprite homerunSprite;
	public Sprite foulSprite;
	public Sprite outSprite;

	
	/// <summary>
	/// Hides the ball until onPitching. Destroy is deferred to the end of the frame, so the rest of
	/// Awake still runs when no controller is found.
	/// </summary>
	void Awake() {
		this.renderer.enabled = false;
        
		scenesControllerObj = GameObject.FindWithTag("ScenesController");
		if (scenesControllerObj != null) {
			scenesController = scenesControllerObj.GetComponent<BattingController>();
			// battingPoint is copied once here, so later changes on the controller do not reach
			// this ball.
			battingPoint = scenesController.battingPoint;
		} else {
            Destroy (gameObject);
		}
		shadowObj = Instantiate(shadowPrefab) as GameObject;
		
		canvas = GameObject.Find("Canvas");
	}
	
	/// <summary>
	/// Runs after Awake, so scenesController is already set when setPitchingPosition reads the
	/// pitcher info.
	/// </summary>
	void Start() {
		setPitchingPosition();
		Operation.setMeasurementPoint(battingPoint);
		
		strikeZonePos2 = new Vector3(-0.025f, 0.35f, -8.839f);
		strikeZonePos1 = new Vector3(0.025f, 0.95f, -8.789f);
	}
	
	void Update() {
		
		dTime = Time.deltaTime;
		ballPos = transform.position;
		// The shadow sits just above the ground under the ball.
		shadowObj.transform.position = new Vector3(ballPos.x, 0.01f, ballPos.z);
		
		
		Debug.DrawRay(new Vector3(0,0,battingPoint), vDir.normalized * 300, Color.red);
        Debug.DrawRay(new Vector3(0, 0, battingPoint), tempbattedBallTPP.normalized * 300, Color.blue);
		
		if (Camera.main) {
			// Screen position used by hitJudgment; without a main camera the previous value is
			// kept.
			ballSPos = Camera.main.WorldToScreenPoint(ballPos);
		}
		
		float t = 0.0f;
		
		isMatch = false;
        if (ballPos.y < 0) {
			isBound = true;
			// Updated on every frame the ball is below zero during the pitch, so onCatcher sees
			// the latest such position.
			if (pitchFlg) {
				pitchBoundPos = ballPos; 
			}
		}

		// Spin is visual only and chosen by the pitcher's current stuff; values other than 0 to 6
		// leave the ball unrotated.
		switch (scenesController.pitcherInfo.isStuff) {
			case 0:
				transform.Rotate(-500, 100, 0);
				break;
			case 1:
				transform.Rotate(500, -100, -100);
				break;
			case 2:
				transform.Rotate(500, -100, 100);
				break;
			case 3:
				transform.Rotate(-500, 100, 0);
				break;
			case 4:
				transform.Rotate(-500, -100, 100);
				break;
			case 5:
				transform.Rotate(-500, 100, -100);
				break;
			case 6:
				transform.Rotate(300, 100, 0);
				break;
		}
		
		// Runs each frame of a swing until the one judgment is made; at 60 fps swingTimeVal passes
		// 0.05 after about three frames.
		if (isSwing && !isJustMeet && !isMeet && !isSwingEnd) {
			swingTimeVal += dTime;
			if (swingTimeVal >= hitJudgStartInterval && swingTimeVal <= hitJudgEndInterval) {
				// Refreshes the Operation arrays before they are read below.
				Operation.Check();
				if (Operation.onOperation[0] > 0) {
					onOpe = Operation.onOperation[0];
					// Keeps only the first tap position of the swing.
					if (tapPos == Vector3.zero) {
						if(Operation.onPos[0] != Vector3.zero) {
							tapPos = Operation.onPos[0];
							tapSPos = Operation.onSPos[0];
							scenesController.tapTextMove(tapSPos);
						}
					}
					// A non-zero move position turns the swing into a flick (Operation.FLICK),
					// which selects the asymmetric meet ranges in hitJudgment.
					if (Operation.movePos[0] != Vector3.zero) {
						onOpe = Operation.FLICK;
						movePos = Operation.movePos[0];
						moveSPos = Operation.moveSPos[0];
					}
				}
				
				// hitJudgment compares tapSPos with ballSPos and sets isJustMeet or isMeet, which
				// decide between onHit and the miss sound.
				hitJudgment();
				if (isJustMeet || isMeet) {
					onHit();
				} else {
					if (AudioManager.volumeSE==1) {
				           SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("pitch", 0f); 
                    }
				}
				isSwingEnd = true;
			} else if (swingTimeVal > hitJudgEndInterval) {
				isSwingEnd = true;
			}
		}
		
		if (pitchFlg == true) {

			// Finds the first bracket the ball has entered. With zIndex 18, 10, 0 and ball z 14: i
			// is 1, t = (18-14)/(18-10) = 0.5, so x and y lie halfway between entries 0 and 1.
			if (zIndex.Length > 0) {
				for (int i=1; i<zIndex.Length; i++) {
					if (ballPos.z >= zIndex[i]) {
						isMatch = true;
						t = (zIndex[i-1] - ballPos.z) / (zIndex[i-1] - zIndex[i]);
						targetPointPos.x = xsu[i-1] + (xsu[i] - xsu[i-1]) * t;
						targetPointPos.y = ysu[i-1] + (ysu[i] - ysu[i-1]) * t;
						sSpeedTemp = sSpeed + ssu[i-1] + (ssu[i] - ssu[i-1]) * t;
						break;
					}
				}
			}
			
			// The step is a fraction of the vector to the target: with sSpeedTemp 30, dTime 0.02
			// and distance 12, distRatio is 0.6/12 = 0.05.
			float prod = sSpeedTemp * dTime;
			float dist = Vector3.Distance(ballPos, targetPointPos);
			float distRatio = prod / dist;
			
			if (isMatch) {
				// After a bounce the table is ignored even when z matches, so the averaged history
				// drives the ball.
				if(isBound) {
					isMatch = false;
				} else {
                	// Shifts the step history before storing the new step, keeping the three most
                	// recent steps.
                	beforeProgress2 = beforeProgress1;
                	beforeProgress1 =beforeProgress;
					beforeProgress = new Vector3((targetPointPos.x - ballPos.x) * distRatio
						                            ,(targetPointPos.y - ballPos.y) * distRatio
						                            ,(targetPointPos.z - ballPos.z) * distRatio);
				}
			}
			
			if (isMatch == false) {
				// History is not shifted here, so repeated frames keep averaging the same older
				// steps.
				beforeProgress = new Vector3((beforeProgress.x + beforeProgress1.x + beforeProgress2.x) / 3
					                            ,(beforeProgress.y + beforeProgress1.y + beforeProgress2.y) / 3
					                            ,(beforeProgress.z + beforeProgress1.z + beforeProgress2.z) / 3);
				
				//飛翔
				if (beforeProgress.z >= 0) {
					// Forces a small step toward negative z so the ball always keeps travelling
					// toward the catcher.
					beforeProgress.z = -1 * 0.1f;
				}
			}
		
			Vector3 oldBallPos = ballPos;
			ballPos.x += beforeProgress.x;
			if (isBound) {
				// After a bounce the vertical step is subtracted, turning a falling step into a
				// rising one.
				ballPos.y -= beforeProgress.y;
			} else {
				ballPos.y += beforeProgress.y;
			}
			ballPos.z += beforeProgress.z;
			
			transform.position = ballPos;
			
			checkStrike(oldBallPos);
			
			// Past the pitcher's last point the ball and shadow are hidden but keep moving.
			if (ballPos.z <= PitcherInfo.lastPoint) {
				renderer.enabled = false;
				shadowObj.renderer.enabled = false;
			}
			// Reaching the camera's z means the pitch went untaken or missed, so onCatcher decides
			// strike or ball.
			if (ballPos.z <= Operation.cameraPos.z) {
				pitchFlg = false;
				onCatcher();
			} else if (isSwing == false) {
				Operation.Check();
				onOpe = Operation.onOperation[0];
				// Operation codes OPERATION, TAP and FLICK start a swing; FLICK is the flick path.
				// If the tap position is zero but a move position exists, the move is taken as the
				// flick start.
				if (onOpe == Operation.OPERATION || onOpe == Operation.TAP || onOpe == Operation.FLICK) {
					isSwing = true;
					scenesController.batterInfo.batterAnim.SetTrigger("batSwing");
					swingTimeVal = 0;
					
					tapPos = Operation.onPos[0];
					tapSPos = Operation.onSPos[0];
					if ((tapPos == Vector3.zero && Operation.movePos[0] != Vector3.zero)) {
						onOpe = Operation.FLICK;
						tapPos = Operation.movePos[0];
						tapSPos = Operation.moveSPos[0];
					}
					scenesController.tapTextMove(tapSPos);
					
				}
			}
		}
		
		// From here the rigidbody moves the ball; velocity is recomputed every frame, so gravity
		// only bends the path between frames.
		if (isBattedBall) {
			// Fouls are not followed by the cameras.
			if (isResult!=E_BallResult.FOUL) {
				CameraLookAt.target = gameObject;	
				CameraLookAt2.target = gameObject;
				CameraController.target = gameObject;	
			}

			renderer.enabled = true;
			shadowObj.renderer.enabled = true;
			
			flyingTimeCnt += dTime;
			float flyRate = flyingTimeCnt / flyingTime;
			if (flyRate > 1) {
				flyRate = 1.0f;
			}
			
			// z distance from contact to landing; its sign depends on which way the ball was hit.
			float targetDistanceY = battedBallTPP.z - battedBallSPos.z;
			
			rigidbody.useGravity = true;
			// With peak 20, landing y 0 and flyRate 0.25, the aim height is 20 + (0 - 20) * 0.25 =
			// 15.
			float currentY = battedBallSTPPY + ((battedBallTPP.y - battedBallSTPPY) * flyRate);
			tempbattedBallTPP = new Vector3(battedBallTPP.x, currentY, battedBallTPP.z);
			//ゴロ
			if(isBallistic < 0) {
				// A landing z below -8.814 is handled the same way for both trajectory types;
				// negating targetDistanceY keeps the speed positive when landing z is below
				// contact z.
				if(battedBallTPP.z < -8.814f) {
					rigidbody.velocity = (tempbattedBallTPP - transform.position).normalized * -targetDistanceY / flyingTime;
					// The ball stops once it passes the landing z; ResultLogo builds its logo only
					// once, however many frames reach here.
					if(transform.position.z < battedBallTPP.z) {
						rigidbody.velocity = new Vector3(0.0f, 0.0f, 0.0f);
						ResultLogo();
						Invoke("ToNextPitching", 1.5f);
					}
				} else {
					// Grounders are steered only while more than 0.3 short of the landing z, after
					// which the current velocity is kept.
					if (transform.position.z < battedBallTPP.z - 0.3f) {
						rigidbody.velocity = (tempbattedBallTPP - transform.position).normalized * targetDistanceY / flyingTime;
					}
					if(battedBallTPP.z - 0.3f <= transform.position.z) {
						rigidbody.velocity = new Vector3(rigidbody.velocity.x, rigidbody.velocity.y, rigidbody.velocity.z);
					}
					
					// A grounder ends once it is more than 50 units from the batting point.
					if (50 < Vector3.Distance(new Vector3(0.0f,0.0f,battingPoint), ballPos)) {
						ResultLogo();
						Invoke("ToNextPitching", 1.5f);
					}
				}
			}
			//フライ、ライナー
			if (isBallistic >= 0) {
				if(battedBallTPP.z < -8.814f) {
					rigidbody.velocity = (tempbattedBallTPP - transform.position).normalized * -targetDistanceY / flyingTime;
					if(transform.position.z < battedBallTPP.z) {
						rigidbody.velocity = new Vector3(0.0f, 0.0f, 0.0f);
						ResultLogo();
						Invoke("ToNextPitching", 1.5f);
					}
				} else {
					if (isOnCollision == false) {
						if (transform.position.z < battedBallTPP.z) {
							rigidbody.velocity = (tempbattedBallTPP - transform.position).normalized * targetDistanceY / flyingTime;
						}
						// Homeruns are not finished on reaching the landing z; they end through
						// the Stand or Fence trigger below.
						if(battedBallTPP.z <= transform.position.z && isResult != E_BallResult.HOMERUN) {
							rigidbody.velocity = new Vector3(rigidbody.velocity.x, rigidbody.velocity.y, rigidbody.velocity.z);
							ResultLogo();
							Invoke("ToNextPitching", 1.5f);
						}
					}
					// A wall hit hides the ball, freezes it and ends the at-bat.
					if (isOnCollision == true) {
						renderer.enabled = false;
						rigidbody.velocity = new Vector3(0.0f, 0.0f, 0.0f);
						ResultLogo();
						Invoke("ToNextPitching", 1.5f);
					}
				}
			}
			
			// Alpha drops by 0.1 each frame, so a fully opaque ball disappears after about ten
			// frames.
			if (isResult == E_BallResult.FOUL) {
				Color bColor = renderer.material.color;
				Color sColor = shadowObj.renderer.material.color;
				bColor.a -= 0.1f;
				sColor.a -= 0.1f;
				renderer.material.color = bColor;
				shadowObj.renderer.material.color = sColor;
				
				ResultLogo();
				Invoke("ToNextPitching", 1.5f);
			}
		}
	}
	
	/// <summary>
	/// Builds at most one logo per ball, so repeated calls from Update only show the first result.
	/// Sprite and sound follow isResult, and sounds play only when volumeSE is 1.
	/// </summary>
	private void ResultLogo() {
		if (resultLogo == null) {
			resultLogo = (GameObject)Instantiate(resultLogoPrefab);
			resultLogo.transform.SetParent(canvas.transform, false);
			switch (isResult) {
			case E_BallResult.NONE:
				break;
			case E_BallResult.STRIKE:
					// A strike on two strikes is shown as an out except in the tutorial.
					if (scenesController.strikeCount == 2 && !scenesController.isTutorial) {
						resultLogo.GetComponent<UnityEngine.UI.Image>().sprite = outSprite;
						if (AudioManager.volumeSE == 1) {
				           SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("out", 0f); 
                        }
					} else {
						resultLogo.GetComponent<UnityEngine.UI.Image>().sprite = strikeSprite;
						if (AudioManager.volumeSE == 1) {
				           SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("strike", 0f); 
                        }
					}
				break;
			case E_BallResult.BALL:
					int stgId = scenesController.gameInfo.quest.selectStageId;
					// Four balls is shown only on the fourth ball and only when the selected
					// stage's ballLimit is 0.
					if (scenesController.ballCount >= 3 && scenesController.gameInfo.quest.stageMaster[stgId].ballLimit == 0) {
						resultLogo.GetComponent<UnityEngine.UI.Image>().sprite = fourBallSprite;		
					} else {
						resultLogo.GetComponent<UnityEngine.UI.Image>().sprite = ballSprite;
					}
                    if (AudioManager.volumeSE == 1) {
				           SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("ball", 0f); 
                    }
				break;
			case E_BallResult.HIT1:
					resultLogo.GetComponent<UnityEngine.UI.Image>().sprite = hitSprite;
                     if (AudioManager.volumeSE == 1) {
				           SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("hit", 0f); 
                    }
				break;
			case E_BallResult.HIT2:
					resultLogo.GetComponent<UnityEngine.UI.Image>().sprite = twobaseSprite;
                     if (AudioManager.volumeSE == 1) {
				           SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("2base", 0f); 
                    }
				break;
			case E_BallResult.HIT3:
					resultLogo.GetComponent<UnityEngine.UI.Image>().sprite = threebaseSprite;
                     if (AudioManager.volumeSE == 1) {
				           SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("3base", 0f); 
                    }
				break;
			case E_BallResult.HOMERUN:
					resultLogo.GetComponent<UnityEngine.UI.Image>().sprite = homerunSprite;
                     if (AudioManager.volumeSE == 1) {
				           SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("logo", 0f); 
                    }
				break;
			case E_BallResult.FOUL:
					resultLogo.GetComponent<UnityEngine.UI.Image>().sprite = foulSprite;	
                     if (AudioManager.volumeSE == 1) {
				           SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("bat_nibui", 0f); 
                    }
				break;
			case E_BallResult.OUT:
					// In the tutorial an out is shown and sounded as a hit.
					if (scenesController.isTutorial) {
						resultLogo.GetComponent<UnityEngine.UI.Image>().sprite = hitSprite;
						if (AudioManager.volumeSE == 1) {
				           SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("hit", 0f); 
                        }
					} else {
						resultLogo.GetComponent<UnityEngine.UI.Image>().sprite = outSprite;
						if (AudioManager.volumeSE == 1) {
				           SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("out", 0f); 
                        }
					}
				break;
			}
			// NONE still creates the logo and plays PopUp with the prefab's own sprite.
			resultLogo.GetComponent<Animator>().SetTrigger("PopUp");
		}
	}
	
	/// <summary>
	/// Hands result and batting direction to the controller and flags the next pitch before the
	/// ball destroys itself.
	/// </summary>
	private void ToNextPitching() {
		scenesController.isResult = isResult;
		scenesController.isBattingDirection = isBattingDirection;
		scenesController.isPitching = false;
		scenesController.isPitchingStart = true;
		
		ballDestroy();
	}
	
	/// <summary>
	/// Resets physics and position and copies references to the pitcher's tables. With ballSpeed
	/// 140, no correction and ratio 1, Speed falls between 137.2 and 140, and sSpeed for 140 is 140
	/// * 1250 / 3600, about 48.6.
	/// </summary>
	public void setPitchingPosition() {
		rigidbody.useGravity = false;
		rigidbody.velocity = new Vector3(0.0f, 0.0f, 0.0f);
		transform.position = scenesController.pitcherInfo.getStartPosition();
		isStuff = scenesController.pitcherInfo.setStuff();
		zIndex = scenesController.pitcherInfo.zIndex;
		xsu = scenesController.pitcherInfo.xsu;
		ysu = scenesController.pitcherInfo.ysu;
		ssu = scenesController.pitcherInfo.ssu;
		
		Speed = (scenesController.pitcherInfo.ballSpeed + scenesController.pitcherInfo.stuffCorrection) * Random.Range(0.98f, 1.00f);
		scenesController.ballSpeed = (int)Speed;
		
		sSpeed = (Speed * scenesController.ballSpeedRatio) * 1250 / 3600;
		
		// Both z ranges equal sSpeed, so hitJudgment scales timing gaps by the pitch speed.
		scenesController.batterInfo.justMeetRangeZ = sSpeed;
		scenesController.batterInfo.meetRangeZ = sSpeed;
		
		// The first target uses the first x and y entries and the last z entry.
		targetPointPos.x = xsu[0];
		targetPointPos.y = ysu[0];
		targetPointPos.z = zIndex[zIndex.Length - 1];
		
		scenesController.isThrowOk = true;
	}
	
	/// <summary>
	/// Called from outside to release the ball; clearing all operations stops touches made before
	/// the pitch from starting a swing.
	/// </summary>
	public void onPitching() {
		scenesController.batterInfo.batterAnim.SetTrigger("takeBack");
		pitchFlg = true;
		renderer.enabled = true;
        if (AudioManager.volumeSE == 1) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("swing", 0f); 
        }
		Operation.operationDestroyAll();
	}
	
	/// <summary>
	/// Decides strike or ball when the ball reaches the catcher; an untaken pitch that bounced
	/// before the zone is a ball.
	/// </summary>
	public void onCatcher() {
		
		scenesController.ballSpeedText.color = new Vector4(255, 255, 255, 255);
		
		// A swing that reached the catcher is a strike; the bounce exception applies only to
		// untaken pitches whose bounce z lay beyond strikeZonePos1.z.
		if (isStrike || isSwing) {
			isResult = E_BallResult.STRIKE;
			if(isSwing == false && isBound == true && pitchBoundPos.z > strikeZonePos1.z) {
				isResult = E_BallResult.BALL;					
			}
			ResultLogo();			
		} else {
			isResult = E_BallResult.BALL;
			ResultLogo();
		}
		
		// Outside a wild pitch there is a 2 percent chance of flagging a passed ball.
		if (scenesController.isWildPitch == false && Random.Range(0.0f, 100.0f) < 2.0f) {
			scenesController.isPassedBall = true;
		}
		
		// Started by name, so it must match the coroutine method's name.
		StartCoroutine ("ToNextPitch");
	}
	
	/// <summary>
	/// Waits one second with the result visible, then hides the speed text and hands control back.
	/// </summary>
	private IEnumerator ToNextPitch() {
		if (isSwing == false) {
			scenesController.batterInfo.batterAnim.SetTrigger("batterIdle");
		}
		
		yield return new WaitForSeconds(1.0f);
		scenesController.ballSpeedText.color = new Vector4(255, 255, 255, 0);
		scenesController.isResult = isResult;
		scenesController.isPitching = false;
		scenesController.isPitchingStart = true;
		
		ballDestroy();
	}
	
	public void onHit() {
		
		// Ends pitch flight and switches Update to the batted-ball branch.
		pitchFlg = false;
		isSwingEnd = true;
		isBattedBall = true;
		
		//ジャストミートかミートか
		bool isBattedOk = false;
		
		// Default only; the trajectory switch at the end always replaces it for isBallistic -1, 0
		// or 1.
		flyingTime = 1.0f;
		
		battedBallSPos = ballPos;
		
		
		float targetPointPosAxis = 0.0f;
		float rankRatio = 0.0f;
		// Negative gaps are clamped to zero; a meet already stores an absolute gap and a just meet
		// stores 0.
		float tempTimingGap = timingGap;
		if (tempTimingGap < 0) {
			tempTimingGap = 0.0f;
		}
		
		float rankRange = 0.0f;
		
		int slugging = scenesController.batterInfo.getSlugging(onOpe==Operation.FLICK, ballPos);
		
		// Closer contact gives a higher fair-contact chance and strength factor. Example: gap 0.5
		// lands in the band above 0.44636, giving chance 55, rankRatio 0.4 and rankRange 0.4.
		if (meetAxialGap > 0.7681992f) {
			targetPointPosAxis = 30;
			rankRatio = 0.5f;
			rankRange = 0.1f;
		} else if (meetAxialGap > 0.66091955f) {
			targetPointPosAxis = 35;
			rankRatio = 0.4f;
			rankRange = 0.2f;
		} else if (meetAxialGap > 0.5536398f) {
			targetPointPosAxis = 45;
			rankRatio = 0.4f;
			rankRange = 0.3f;
		} else if (meetAxialGap > 0.44636014f) {
			targetPointPosAxis = 55;
			rankRatio = 0.4f;
			rankRange = 0.4f;
		} else if (meetAxialGap > 0.33908045f) {
			targetPointPosAxis = 65;
			rankRatio = 0.3f;
			rankRange = 0.5f;
		} else if (meetAxialGap > 0.23180076f) {
			targetPointPosAxis = 75;
			rankRatio = 0.3f;
			rankRange = 0.6f;
		} else if (meetAxialGap > 0.12452107f) {
			targetPointPosAxis = 85;
			rankRatio = 0.3f;
			rankRange = 0.7f;
		} else if (meetAxialGap > 0) {
			targetPointPosAxis = 95;
			rankRatio = 0.3f;
			rankRange = 0.8f;
		} else {
			targetPointPosAxis = 100;
			rankRange = 1.0f;
		}
		
		//打撃方向
		if (isJustMeet) {
			isBattedOk = true;
			targetPointPosAxis = 0;
			
			float homerunRatio = 0;
			
			switch (scenesController.batterInfo.sluggingRank) {
				case 1:
					homerunRatio = 5;
					break;
				case 2:
					homerunRatio = 10;
					break;
				case 3:
					homerunRatio = 20;
					break;
				case 4:
					homerunRatio = 30;
					break;
				case 5:
					homerunRatio = 40;
					break;
				case 6:
					homerunRatio = 50;
					break;
				case 7:
					homerunRatio = 60;
					break;
				case 8:
					homerunRatio = 80;
					break;
			}
			if (Random.Range(0.0f, 100.0f) < homerunRatio) {
				isResult = E_BallResult.HOMERUN;
			}
		} else {
			// Perfect timing adds 10; otherwise the sign of contact x times isAtBat picks which
			// timing side gets the lenient 0.5 limit. A gap of 0.3 adds 5 on the lenient side but
			// subtracts 10 on the strict side.
			if (tempTimingGap == 0.0f) {
				targetPointPosAxis += 10;
				
			} else if (battedBallSPos.x * scenesController.batterInfo.isAtBat < 0) {
				if (isHitTiming > 0) {
					if (tempTimingGap > 0.5f) {
						targetPointPosAxis -= 5;
					} else if (tempTimingGap > 0.0f) {
						targetPointPosAxis += 5;
					} else {
						targetPointPosAxis += 10;
					}
				} else {
					if (tempTimingGap > 0.1f) {
						targetPointPosAxis -= 10;
					} else if (tempTimingGap > 0) {
						targetPointPosAxis += 5;
					} else {
						targetPointPosAxis += 10;
					}
				}
			} else if (isHitTiming < 0) {
				if (tempTimingGap > 0.5f) {
					targetPointPosAxis -= 5;
				} else if (tempTimingGap > 0.0f) {
					targetPointPosAxis += 5;
				} else {
					targetPointPosAxis += 10;
				}
			} else {
				if (tempTimingGap > 0.1f) {
					targetPointPosAxis -= 10;
				} else if (tempTimingGap > 0.0f) {
					targetPointPosAxis += 5;
				} else {
					targetPointPosAxis += 10;
				}
			}
			
			// With meetForceSave 150 and rankRatio 0.4 this subtracts 20, so a chance of 55
			// becomes 35 percent.
			targetPointPosAxis -= (200 - scenesController.batterInfo.meetForceSave) * rankRatio;
			
			
			if (Random.Range(0.0f, 100.0f) < targetPointPosAxis) {
				isBattedOk = true;
			}
		}
		
		//ステータス値の適用
		if (isResult == E_BallResult.NONE) {
			if (onOpe == Operation.FLICK) {
				flickMoveX = Mathf.Abs(tapSPos.x - moveSPos.x);
				flickMoveY = Mathf.Abs(tapSPos.y - moveSPos.y);
				
				angleHalfRange = 22.0f;
				if (flickMoveX < flickMoveY / 2.0f) {
					angleHalfRange = 22.5f;
					centralAxis = 0.0f;
					isFlickLF = 0;
				} else if (tapSPos.x < moveSPos.x) {
					centralAxis = 30.0f;
					isFlickLF = 1;
				} else {
					centralAxis = 30.0f;
					isFlickLF = -1;
				}
			} else {
				isFlickLF = 0;
				centralAxis = 0.0f;
				angleHalfRange = 52.5f;
			}
		} else {
			isFlickLF = 0;
			centralAxis = 0.0f;
			angleHalfRange = 45.0f;
		}
		
		// Tap, gap 0.4, isHitTiming 1 and isAtBat 1 give 0 + 52.5 * 0.4 * -1 = -21 degrees. A just
		// meet has gap 0 and timing 0, so the angle equals centralAxis.
		flyAngle = centralAxis + (angleHalfRange * tempTimingGap * (isHitTiming*-1*scenesController.batterInfo.isAtBat));
		if (isFlickLF < 0) {
			flyAngle = 0-flyAngle;
		}		

		if(flyAngle< -180)
		{
			flyAngle += 360;
		}
		
		if (180<flyAngle)
		{
			flyAngle -= 360;
		}
		
		float flyAnglePhi = flyAngle * 3.14159265f / 180.0f;
		// Within 15 degrees either side counts as center; the sign of the angle gives the side.
		if (flyAngle > -15 && flyAngle < 15) {
			isBattingDirection = 0;
		} else if (flyAngle < 0) {
			isBattingDirection = -1;
		} else {
			isBattingDirection = 1;
		}
		
		// Slugging 200, rankRange 0.4 and pitcher power 50 give 30, which falls in the 0 to 100
		// fence branch.
		float strength = slugging * rankRange - scenesController.pitcherInfo.getPower();
		
		float centerDistanceToFence = 0;
		//飛翔限界距離
		float distance = 0.0f;
		float distance3 = 0.0f;
		float absFlyingAngle = Mathf.Abs(flyAngle);
		
		if (isBattedOk == false) {
			//ファールの場合の飛距離設定
			flyAngle = Random.Range(-45.0f, 45.0f);
			
			centerDistanceToFence = Vector2.Distance(scenesController.strikeZoneObj.center, new Vector2(-19, 10));
			distance3 = Vector2.Distance(scenesController.strikeZoneObj.center, new Vector2(-66, 75));
			// Distance runs from distance3 at strength 0 toward centerDistanceToFence as the
			// absolute strength reaches 250.
			distance = distance3 - (distance3 - centerDistanceToFence) * (Mathf.Abs(strength) / 250);
			
			isFlyingDistance = 1;
			//フェアとファールの外野打球距離設定
			if (absFlyingAngle <= 19) {
				isResult = E_BallResult.OUT;
			} else if (absFlyingAngle <= 23) {
				isResult = E_BallResult.OUT;
			} else if (absFlyingAngle <= 41) {
				isResult = E_BallResult.OUT;
			} else if (absFlyingAngle <= 45) {
				isResult = E_BallResult.OUT;
			} else {
				isResult = E_BallResult.FOUL;
			}
			
		} else if (isResult == E_BallResult.HOMERUN) {
			//ホームランの場合
			centerDistanceToFence = Vector2.Distance(scenesController.strikeZoneObj.center, new Vector2(-70, 80));
			distance3 = Vector2.Distance(scenesController.strikeZoneObj.center, new Vector2(-138, 117));
			// Homerun distance is at least 125 and grows with strength beyond 100.
			distance = (centerDistanceToFence * 2) + (distance3 - centerDistanceToFence) * ((strength - 100) / 150);
			if (distance < 125) {
				distance = 125;
			}
			isFlyingDistance = 3;
		} else if (strength < 0) {
			//内野ゴロの場合
			centerDistanceToFence = Vector2.Distance(scenesController.strikeZoneObj.center, new Vector2(-19, 10));
			distance3 = Vector2.Distance(scenesController.strikeZoneObj.center, new Vector2(-66, 75));
			// With strength -125 the distance is halfway between distance3 and
			// centerDistanceToFence; the angle bands then pick single or double, and beyond 45
			// degrees a foul.
			distance = distance3 - (distance3 - centerDistanceToFence) * (Mathf.Abs(strength) / 250);
			isFlyingDistance = 1;
			if (absFlyingAngle <= 19) {
				isResult = E_BallResult.HIT1;
			} else if (absFlyingAngle <= 23) {
				isResult = E_BallResult.HIT2;
			} else if (absFlyingAngle <= 41) {
				isResult = E_BallResult.HIT1;
			} else if (absFlyingAngle <= 45) {
				isResult = E_BallResult.HIT2;
			} else {
				isResult = E_BallResult.FOUL;
			}
		} else if (strength < 100) {
			isFlyingDistance = 2;
			if (absFlyingAngle <= 6) {
				isResult = E_BallResult.HIT2;
			} else if (absFlyingAngle <= 8) {
				isResult = E_BallResult.HIT3;
			} else if (absFlyingAngle <= 10) {
				isResult = E_BallResult.HIT1;
			} else if (absFlyingAngle <= 22) {
				isResult = E_BallResult.HIT2;
			} else if (absFlyingAngle <= 24) {
				isResult = E_BallResult.HIT1;
			} else if (absFlyingAngle <= 26) {
				isResult = E_BallResult.HIT3;
			} else if (absFlyingAngle <= 38) {
				isResult = E_BallResult.HIT2;
			} else if (absFlyingAngle <= 45) {
				isResult = E_BallResult.HIT3;
			} else {
				isResult = E_BallResult.FOUL;
			}
			// In this branch distance becomes the height at which the ball meets the fence;
			// strength 50 gives 0.5.
			distance = (strength) / 100;
		} else {
			//長打の場合
			isFlyingDistance = 3;
			centerDistanceToFence = Vector2.Distance(scenesController.strikeZoneObj.center, new Vector2(-70, 80));
			distance = Vector2.Distance(scenesController.strikeZoneObj.center, new Vector2(-80, 90));
			distance = centerDistanceToFence + (distance - centerDistanceToFence) * ((strength - 100) / 150);
			if (distance < 125) {
				distance = 125;
			}
			if (absFlyingAngle <= 45) {
				isResult = E_BallResult.HOMERUN;
			} else {
				isResult = E_BallResult.FOUL;
			}
		}
		
		//弾道ルーレットの確率と打球の弾道を決める
		float rarityRouHalf = 0;
		float rarityRou = 0;
		// The batter's ballistic sign sets the grounder and middle thresholds, and a ball above
		// the tap raises both by 10. With ballistic 0 and isHitUD 1 they are 25 and 95: a roll of
		// 20 gives a grounder, 50 gives 0, 97 gives 1.
		if (scenesController.batterInfo.ballistic < 0) {
			rarityRouHalf = 70;
			rarityRou = 90 ;
		} else if (scenesController.batterInfo.ballistic > 0) {
			rarityRouHalf = 10;
			rarityRou = 30;
		} else {
			rarityRouHalf = 15;
			rarityRou = 85;
		}
		if (isHitUD < 0) {
			rarityRouHalf -= 10;
			rarityRou -= 10;
		} else if (isHitUD > 0) {
			rarityRouHalf += 10;
			rarityRou += 10;
		}
		
		// The variable is reused as the roulette roll.
		targetPointPosAxis = Random.Range(0.0f, 100.0f);
		if (targetPointPosAxis < rarityRouHalf) {
			// Fence hits and homeruns never become grounders; any other grounder has its distance
			// cut to 30.
			if (isFlyingDistance != 2 && isBallistic != 3 && isResult != E_BallResult.HOMERUN) {
				isBallistic = -1;
				distance = 30;
			} else {
				isBallistic = 0;
			}
		} else if (targetPointPosAxis < rarityRou) {
			isBallistic = 0;
		} else {
			isBallistic = 1;
		}
		
		//打球地点の計算
		float targetPosX = 0;
		float targetPosZ = 0;
		
		//フェンス直撃の方向を計算
		if (isFlyingDistance == 2 && isBallistic != -1) {
			
			Debug.Log("フェンス直撃の打球！");
			RaycastHit hit;
			hit = new RaycastHit();
			Vector3 pos = new Vector3(0.0f,0.0f,battingPoint);
			targetPosX = Mathf.Sin(flyAnglePhi);
			targetPosZ = Mathf.Cos(flyAnglePhi);
			vDir = new Vector3(targetPosX, 0.0f, targetPosZ);
			
			if(Physics.Raycast(pos,vDir,out hit, 500.0f)) {
				Debug.Log(hit.transform.gameObject.name);
				if (hit.transform.gameObject.tag == "Fence") {	
					battedBallTPP = new Vector3(hit.point.x, distance,hit.point.z);
					Debug.Log(hit.collider.name);
				}
			}
		} else {
			// Angle 30 and distance 100 give x 50 and z battingPoint + 86.6.
			targetPosX = Mathf.Sin(flyAnglePhi) * distance;
			targetPosZ = Mathf.Cos(flyAnglePhi) * distance + battingPoint;
			battedBallTPP = new Vector3(targetPosX, 0.0f, targetPosZ);
		}
		float battedBallDistance = Mathf.Abs(Vector3.Distance(battedBallSPos, battedBallTPP));
		
		// Peak height and flight time follow the landing distance: for a 0 trajectory, contact
		// height 1, landing height 0 and distance 100 give peak 51 and time 51 * 0.05 + 0.8 = 3.35
		// seconds.
		switch (isBallistic) {
		case -1:
			battedBallSTPPY = 5.0f;
			flyingTime = 1.0f;
			break;
		case 0:
			battedBallSTPPY = battedBallSPos.y + battedBallTPP.y + (battedBallDistance * 0.5f);
			flyingTime = (battedBallSTPPY * 0.05f) + 0.8f; 
			break;
		case 1:
			battedBallSTPPY = battedBallSPos.y + battedBallTPP.y + (battedBallDistance * 1.2f);
			flyingTime = (battedBallSTPPY * 0.025f) + 0.8f;
			break;
		}
		
	}
	
	
	
	/// <summary>
	/// Reads the pitcher's static end position, not the ball's path, and latches isStrike for x
	/// within 0.28 of center and y between 0.295 and 1.005.
	/// </summary>
	private void checkStrike(Vector3 oldBallPos) {
		if (isStrike == false) {
			if (PitcherInfo.endPosX > -0.28f && PitcherInfo.endPosX < 0.28f
				&& PitcherInfo.endPosY > 0.295f && PitcherInfo.endPosY < 1.005f) {
				isStrike = true;
			}
		}
	}
	
	/// <summary>
	/// Only Stand and Fence tags count; the stored flag is what the fly branch in Update reacts to.
	/// </summary>
	void OnTriggerEnter(Collider c) {
        //壁判定
		if(c.collider.tag == "Stand" || c.collider.tag == "Fence") {
			ballPosOnCollision = transform.position;
			isOnCollision = true;
		}
	}

	
	/// <summary>
	/// Judges the swing in two rounds, just meet then meet, and always returns true; callers read
	/// isJustMeet and isMeet instead.
	/// </summary>
	public bool hitJudgment() {
		scenesController.batterInfo.skillInvocation();
		scenesController.batterInfo.getMeetForce(ballPos);
		
		if (Debug.isDebugBuild) {
			dispDeterminationRange();
		}
		
		scenesController.onOpe = onOpe;
		// Screen pixels scaled by 0.1, so a 40 pixel gap between ball and tap gives 4, compared
		// with justMeetRange.
		float ballTapLen = 0.1f * Vector2.Distance(new Vector2(ballSPos.x,ballSPos.y), new Vector2(tapSPos.x, tapSPos.y));
		bool isZ = false;
		// With a positive justMeetRangeZ the sign tests below reduce to an absolute gap of at most
		// 0.5 when isAtBat is 1 and 0.8 when it is -1; other isAtBat values never pass.
		timingGap = 0.1f * (ballPos.z - battingPoint) / scenesController.batterInfo.justMeetRangeZ;
		if ((scenesController.batterInfo.isAtBat ==  1 && ((ballPos.z >  battingPoint && timingGap <=  0.5 && timingGap >= -0.8)
			                                               || (ballPos.z <= battingPoint && timingGap <=  0.8 && timingGap >= -0.5))) ||
		    (scenesController.batterInfo.isAtBat == -1 && ((ballPos.z <  battingPoint && timingGap <=  0.5 && timingGap >= -0.8)
			                                               || (ballPos.z >= battingPoint && timingGap <=  0.8 && timingGap >= -0.5)))) {
			isZ = true;
		}
		
		
		if (ballTapLen <= scenesController.batterInfo.justMeetRange && isZ) {
			//ジャストミート
            if (AudioManager.volumeSE == 1) {
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("bat_kaion", 0f); 
            }
			
			isJustMeet = true;
			scenesController.justMeet.GetComponent<Animator>().SetTrigger("JustMeet");
			// A just meet zeroes both gaps and timing, which onHit reads as perfect contact.
			meetAxialGap = 0.0f;
			timingGap = 0.0f;
			isHitTiming = 0;
			return true;
		}
		
		float additionalAngle = 0.0f;
		
		// angleA is the angle between the two screen position vectors, shifted by 180 degrees when
		// the ball is left of the tap, and picks the point on the meet ellipse.
		if (ballSPos.x < tapSPos.x) {
			additionalAngle = 180.0f;
		}
		float angleA = (Vector2.Angle(new Vector2(tapSPos.x,tapSPos.y), new Vector2(ballSPos.x,ballSPos.y)) + additionalAngle) * 3.14159265f/180.0f;
		float meetRangeXTemp = 0.0f;
		float meetRangeYTemp = 0.0f;
		
		// For a flick, RX1 applies when the ball is right of the tap and RX2 when left, RY1 above
		// and RY2 below; each side gap is normalized by its own radius.
		if (onOpe == Operation.FLICK) {
			if (ballSPos.x >= tapSPos.x) {
				meetRangeXTemp = Mathf.Sin(angleA) * scenesController.batterInfo.meetRangeRX1;
				isHitLF = 1;
				isHitLFGap = Mathf.Abs(ballSPos.x - tapSPos.x) / scenesController.batterInfo.meetRangeRX1;
			} else { 
				meetRangeXTemp = Mathf.Sin(angleA) * scenesController.batterInfo.meetRangeRX2;
				isHitLF = -1;
				isHitLFGap = Mathf.Abs(tapSPos.x - ballSPos.x) / scenesController.batterInfo.meetRangeRX2;
			}
			if (ballSPos.y >= tapSPos.y) {
				meetRangeYTemp = Mathf.Cos(angleA) * scenesController.batterInfo.meetRangeRY1;
				isHitUD = 1;
				isHitUDGap = Mathf.Abs(ballSPos.y - tapSPos.y) / scenesController.batterInfo.meetRangeRY1;
			} else {
				meetRangeYTemp = Mathf.Cos(angleA) * scenesController.batterInfo.meetRangeRY2;
				isHitUD = -1;
				isHitUDGap = Mathf.Abs(tapSPos.y - ballSPos.y) / scenesController.batterInfo.meetRangeRY2;
			}
		} else {
			meetRangeXTemp = Mathf.Sin(angleA) * scenesController.batterInfo.meetRangeTap;
			meetRangeYTemp = Mathf.Cos(angleA) * scenesController.batterInfo.meetRangeTap;
			isHitLFGap = Mathf.Abs(ballSPos.x - tapSPos.x) / scenesController.batterInfo.meetRangeTap;
			isHitUDGap = Mathf.Abs(ballSPos.y - tapSPos.y) / scenesController.batterInfo.meetRangeTap;
			if (ballSPos.x >= tapSPos.x) {
				isHitLF = 1;
			} else {
				isHitLF = -1;
			}
			if (ballSPos.y >= tapSPos.y) {
				isHitUD = 1;
			} else {
				isHitUD = -1;
			}
			
		}
		
		// Length of the vector (sin * x radius, cos * y radius), the meet radius in the direction
		// of the ball.
		meetRange = Vector2.Distance(new Vector2(0, 0), new Vector2(meetRangeXTemp, meetRangeYTemp));
		
		isZ = false;
		timingGap = 0.1f * (ballPos.z - battingPoint) / scenesController.batterInfo.meetRangeZ;
		if ((scenesController.batterInfo.isAtBat ==  1 && ((ballPos.z >  0.0f && timingGap <=  0.5 && timingGap >= -0.8)
			                                               || (ballPos.z <= 0.0f && timingGap <=  0.8 && timingGap >= -0.5))) ||
		    (scenesController.batterInfo.isAtBat == -1 && ((ballPos.z <  0.0f && timingGap <=  0.5 && timingGap >= -0.8)
			                                               || (ballPos.z >= 0.0f && timingGap <=  0.8 && timingGap >= -0.5)))) {
			isZ = true;
		}
		
		
		if (ballTapLen <= meetRange && isZ) {
			
			//ミート時
			Debug.Log("MEET");
			// Cleared so that only the band checks below can set it.
			isMeet = false;
			
			// Normalized gap between the just-meet radius (0) and the meet radius (1), compared with
			// the bands below.
			meetAxialGap = (ballTapLen-scenesController.batterInfo.justMeetRange) / (meetRange-scenesController.batterInfo.justMeetRange);
			
			// Each band needs a minimum meet force rank. Example: justMeetRange 2, meetRange 6,
			// ballTapLen 4 give gap 0.5, which passes only with rank 5 or higher.
			if (meetAxialGap <= 0.12452107f && 1 <= scenesController.batterInfo.meetForceRank) {
				isMeet = true;
			} else if (meetAxialGap <= 0.23180076f && 2 <= scenesController.batterInfo.meetForceRank) {
				isMeet = true;
			} else if (meetAxialGap <= 0.33908045f && 3 <= scenesController.batterInfo.meetForceRank) {
				isMeet = true;
			} else if (meetAxialGap <= 0.44636014f && 4 <= scenesController.batterInfo.meetForceRank) {
				isMeet = true;
			} else if (meetAxialGap <= 0.5536398f && 5 <= scenesController.batterInfo.meetForceRank) {
				isMeet = true;
			} else if (meetAxialGap <= 0.66091955f && 6 <= scenesController.batterInfo.meetForceRank) {
				isMeet = true;
			} else if (meetAxialGap <= 0.7681992f && 7 <= scenesController.batterInfo.meetForceRank) {
				isMeet = true;
			} else if (8 <= scenesController.batterInfo.meetForceRank) {
				isMeet = true;
			}
			
			if (isMeet) {
                if (AudioManager.volumeSE == 1) {
				    SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("bat_kaion", 0f); 
                }
				
				// Recomputed as an absolute gap; isHitTiming is 1 when the ball had not yet
				// reached the batting point, -1 when past it, and 0 exactly on it.
				timingGap = Mathf.Abs(ballPos.z - battingPoint) / scenesController.batterInfo.meetRangeZ;
				isHitTiming = 0;
				if (battingPoint < ballPos.z) {
					isHitTiming = 1;
				} else if (battingPoint > ballPos.z) {
					isHitTiming = -1;
				}
			}
		}
		
		return true;
	}
	
	
	//-------------------------------------------------
	//ボールの破棄
	//-------------------------------------------------
	private void ballDestroy() {
		if (isStrike || isSwing) {
			scenesController.pitchingCount++;
		}
		CameraLookAt.target = null;
		
		if (resultLogo != null) {
			Destroy(resultLogo);
		}
		Destroy(shadowObj.gameObject, 0.6f);
		Destroy(gameObject);
		if (isSwing) {
			scenesController.batterInfo.batterAnim.SetTrigger("batterIdle");
		}
	}
	
	//-------------------------------------------------
	//ジャストミート範囲とミート範囲の判定用ポインターを生成
	//-------------------------------------------------
	private void dispDeterminationRange() {
		float pieSize = Mathf.PI * 2.0f;
		float xx = 0.0f;
		float yy = 0.0f;
		GameObject[] pointerObjs = GameObject.FindGameObjectsWithTag("pointer");
		if (pointerObjs != null) {
			for (int i = 0; i < pointerObjs.Length; i++) {
				Destroy (pointerObjs[i].gameObject);
			}
		}
		for (float i=0;i<pieSize;i+=0.02f) {
			//ジャストミート
			xx = Mathf.Sin(i) * scenesController.batterInfo.justMeetRange;
			yy = Mathf.Cos(i) * scenesController.batterInfo.justMeetRange;
			
			GameObject pointer1 = (GameObject)Instantiate(pointerPrefab);
			// Screen offsets are turned into world points 3.186 units in front of the camera.
			pointer1.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(xx + tapSPos.x, yy + tapSPos.y, 3.186f));
			//ミート
			if (onOpe == Operation.FLICK) {
				if (i <= pieSize / 2.0f) {
					xx = Mathf.Sin(i) * scenesController.batterInfo.meetRangeRX1;
				} else {
					xx = Mathf.Sin(i) * scenesController.batterInfo.meetRangeRX2;
				}
				if ((i <= pieSize / 4.0f) || (i >= pieSize * 3.0f / 4.0f)) {
					yy = Mathf.Cos(i) * scenesController.batterInfo.meetRangeRY1;
				} else {
					yy = Mathf.Cos(i) * scenesController.batterInfo.meetRangeRY2;
				}
			} else {
				xx = Mathf.Sin(i) * scenesController.batterInfo.meetRangeTap;
				yy = Mathf.Cos(i) * scenesController.batterInfo.meetRangeTap;
			}
			
			GameObject pointer2 = (GameObject)Instantiate(pointerPrefab);
			pointer2.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(xx + tapSPos.x, yy + tapSPos.y, 3.186f));
			
		}
	}
}
