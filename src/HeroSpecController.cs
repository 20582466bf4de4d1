/*
 * Drives a spectator camera that follows players, watches the ball or flies freely, and labels the
 * followed player on screen. LateUpdate handles trailer and video replay keys, then either runs
 * the automatic director states or reads the manual mode keys. It then chooses which player to
 * follow and places and rotates the camera. FixedUpdate zeroes the rigidbody velocity and, when no
 * player is being followed, flies the camera from key input or tracks the ball inside per-stadium
 * bounds. Both methods share the v/h angles and the prev* snapshots. In GameManager.morphFlags,
 * LateUpdate sets bit 1 and FixedUpdate sets bit 2; a cleared bit makes the next pass record the
 * starting pose that morphFactor blends away from.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

public class HeroSpecController : MonoBehaviour {

	/// <summary>
	/// Fly speed in world units per second, scaled in FixedUpdate by the fixed step and tripled in
	/// racing modes.
	/// </summary>
	public float moveSpeed;
	public GameObject cameraObject;
	public GUISkin skin;
	/// <summary>
	/// Pitch in degrees, paired with h as Quaternion.Euler(v, h, 0); it is used both for mouse look
	/// and as the frame that key movement is relative to.
	/// </summary>
	float v;
	/// <summary>
	/// Yaw in degrees; it is re-synced from the transform whenever the camera is rotated by
	/// something other than the mouse.
	/// </summary>
	float h;
	bool prevFollow;
	/// <summary>
	/// Ball position from the previous FixedUpdate, so that look mode 2 can shift the camera by the
	/// ball's displacement since then.
	/// </summary>
	Vector3 prevBallPosition;
	/// <summary>
	/// Start of the morph blend for the tracking modes, captured while morphFlags bit 2 is clear.
	/// </summary>
	Vector3 prevPosition;
	/// <summary>
	/// Start rotation for the ball-look and celebration slerps in LateUpdate.
	/// </summary>
	Quaternion prevRotation;
	/// <summary>
	/// Start rotation for the top-down view of mode 4, captured together with prevPosition.
	/// </summary>
	Quaternion prevRotation2;
	/// <summary>
	/// Position and rotation captured when morphFlags bit 1 is clear, which is the point the follow
	/// placement blends from as morphFactor grows.
	/// </summary>
	Vector3 prevPositionFollower;
	Quaternion prevRotationFollower;
	/// <summary>
	/// Smoothed ball point the camera looks at; each frame moves it part of the way toward the real
	/// ball, so the view trails the ball.
	/// </summary>
	Vector3 prevLookBallPosition;
	/// <summary>
	/// Player most recently chosen automatically in mode 6; -1 means none, which lets the next
	/// candidate be taken at once.
	/// </summary>
	int prevClosestIndex = -1;
	String followNickCacheColor = String.Empty;
	String followNickCache = String.Empty;
	float prevMorphFactor;
	Camera cameraCache;
	/// <summary>
	/// Side of the ball on the z axis seen in the last mode 5 step: 0 when ball z is below 0.05,
	/// otherwise 1.
	/// </summary>
	int actionCameraPrevDirection;

	public void Start(){
		// Seeds the free-look angles from the camera's current orientation, so the first mouse
		// movement continues from it instead of snapping to zero.
		v = cameraObject.transform.eulerAngles.x;
		h = cameraObject.transform.eulerAngles.y;
		if (cameraObject)
			cameraCache = cameraObject.GetComponent<Camera>();
		// Both goals start opaque; the follow code turns one transparent only while the camera is
		// behind its goal line.
		GameManager.instance.SetGoalTransparent(true, false);
		GameManager.instance.SetGoalTransparent(false, false);
	}

	public void LateUpdate() {
		// When the replay manager asks for a camera reset, prevIsAutoLook is set to -1 so that
		// every "mode changed" check sees a change. One FixedUpdate pass is then run at once, so
		// its tracking code jumps to its target instead of easing there.
		if (ReplayAGManager.instance.isPlaying) {
			if (ReplayAGManager.instance.startReplayCameraReset) {
				ReplayAGManager.instance.startReplayCameraReset = false;
				GameManager.instance.prevIsAutoLook = -1;
				FixedUpdate();
			}
		}

		// Trailer and video mode give scripted camera motion that is driven by GameManager fields
		// while a replay plays.
		if (GameManager.instance)
		if (GameManager.instance.recordingTrailer || GameManager.instance.videoMode) {
			// The orbit pivot is stored in camera-local space; it is turned into a world point
			// only when the local vector changes, so the pivot stays fixed in the world while the
			// camera moves.
			if (GameManager.instance.rTRotateAroundVectorPrev != GameManager.instance.rTRotateAroundVector)
				GameManager.instance.rTRotateAroundVectorGlobal = transform.TransformPoint(GameManager.instance.rTRotateAroundVector);
			GameManager.instance.rTRotateAroundVectorPrev = GameManager.instance.rTRotateAroundVector;

			if (ReplayManager.instance && ReplayManager.instance.isPlaying) {
				if (!ReplayManager.instance.isPaused) {
					// Moves the camera along rTCameraMoveVector in its own axes, zooms by
					// rTFovSpeed and orbits the pivot around world up. Each rate is per second of
					// unscaled time.
					transform.position = transform.position + transform.TransformDirection(GameManager.instance.rTCameraMoveVector) * StaticVariables.UnscaledDeltaTimeOrPause();
					if (cameraCache)
						cameraCache.fieldOfView = cameraCache.fieldOfView + GameManager.instance.rTFovSpeed * StaticVariables.UnscaledDeltaTimeOrPause();
					transform.RotateAround(GameManager.instance.rTRotateAroundVectorGlobal, Vector3.up, GameManager.instance.rTRotateAroundSpeed * StaticVariables.UnscaledDeltaTimeOrPause());

					if (GameManager.instance.isAutoLook == 0 && GameManager.instance.rTLookAt) {
						transform.LookAt(GameManager.instance.rTRotateAroundVectorGlobal);
					}
				}

				if (GameManager.instance.recordingTrailer) {
					// Keypad 0 restores the default field of view and re-anchors the pivot at the
					// current camera.
					if (Input.GetKeyDown(KeyCode.Keypad0)) {
						if (cameraCache)
							cameraCache.fieldOfView = 60;
						GameManager.instance.rTRotateAroundVectorGlobal = transform.TransformPoint(GameManager.instance.rTRotateAroundVector);
					}

					// Keypad 4 starts a recorded shot. captureFramerate fixes the frame time for
					// capture, and the file name takes a two-digit counter: with a count of 3 it
					// becomes "shot03", and the count then rises to 4.
					if (Input.GetKeyDown(KeyCode.Keypad4)) {
						Time.captureFramerate = GameManager.instance.recordingTrailerFramerate;
						GameManager.instance.rTFileName = "shot" + GameManager.instance.rTFileNameCount.ToString("D2");
						GameManager.instance.rTFrameCount = 0;
						ReplayManager.instance.isPaused = false;
						GameManager.instance.rTShotActive = true;
						GameManager.instance.rTFileNameCount++;
					}

					// Keypad 6 ends the shot: capture framerate goes back to 0 (real time) and the
					// replay pauses.
					if (Input.GetKeyDown(KeyCode.Keypad6)) {
						Time.captureFramerate = 0;
						ReplayManager.instance.isPaused = true;
						GameManager.instance.rTShotActive = false;
					}
				}

				// Keypad 7 stores the camera pose, the field of view, the pivot and the replay
				// frame; keypad 9 restores all of them and re-syncs v/h, so free look continues
				// from the restored pose.
				if (Input.GetKeyDown(KeyCode.Keypad7)) {
					GameManager.instance.rTSaveCameraPos = transform.position;
					GameManager.instance.rTSaveCameraRot = transform.rotation;
					GameManager.instance.rTSaveCameraFov = cameraCache.fieldOfView;
					GameManager.instance.rTSaveRotateAroundVectorGlobal = GameManager.instance.rTRotateAroundVectorGlobal;
					GameManager.instance.rTSaveReplayFrame = ReplayManager.instance.currentFrame;
				}

				if (Input.GetKeyDown(KeyCode.Keypad9)) {
					transform.position = GameManager.instance.rTSaveCameraPos;
					transform.rotation = GameManager.instance.rTSaveCameraRot;
					v = transform.rotation.eulerAngles.x;
					h = transform.rotation.eulerAngles.y;
					cameraCache.fieldOfView = GameManager.instance.rTSaveCameraFov;
					GameManager.instance.rTRotateAroundVectorGlobal = GameManager.instance.rTSaveRotateAroundVectorGlobal;
					ReplayManager.instance.GoToFrame(GameManager.instance.rTSaveReplayFrame);
				}

				// Steps the replay back one frame. The subtraction is done in int so that frame 0
				// gives -1, which Max raises to 0, instead of wrapping as a uint.
				if (Input.GetKeyDown(KeyCode.KeypadMinus))
					ReplayManager.instance.GoToFrame((uint)Mathf.Max(0, (int)ReplayManager.instance.currentFrame - 1));

				// Steps forward one frame, but never past framesCount.
				if (Input.GetKeyDown(KeyCode.KeypadPlus))
					ReplayManager.instance.GoToFrame((uint)Mathf.Min((int)ReplayManager.instance.framesCount, (int)ReplayManager.instance.currentFrame + 1));
			}
		}

		// Set when the director asks for a new follow target this frame; it is one of the
		// conditions that let the mode 6 target switch below go ahead.
		bool autoCameraPlayerWasChanged = false;
		int closestIndex = -1;

		if (!ReplayAGManager.instance.isPlaying) {
			// The automatic director cancels manual following and steps through Start,
			// AfterFirstTouch, Follow and Other, using autoCameraTimer in unscaled seconds. The
			// checks run in sequence, so a state entered in this frame is checked again in the
			// same frame.
			if (GameManager.instance && GameManager.instance.isAutoCamera) {
				GameManager.instance.followPlayer = false;
				// A goal, the end of the game or a kickoff at center sends the director back to
				// Start with a zeroed timer.
				if (GameManager.instance.isAfterGoal || GameManager.instance.isAfterGame || GameManager.instance.isAtCenter) {
					GameManager.instance.autoCameraState = AutoCameraState.Start;
					GameManager.instance.autoCameraTimer = 0;
				}
				if (GameManager.instance.autoCameraState != AutoCameraState.Start)
					GameManager.instance.autoCameraTimer += StaticVariables.UnscaledDeltaTimeOrPause();

				if (GameManager.instance.autoCameraState == AutoCameraState.Start) {
					if (GameManager.instance.isAutoLook != 3)
						GameManager.instance.SetAutoLook(3);
					// Start leaves for AfterFirstTouch as soon as play is no longer at center; the
					// wide view of mode 3 is kept until autoCameraTimeFirstTouchEnd has passed.
					if (!GameManager.instance.isAtCenter) {
						GameManager.instance.autoCameraState = AutoCameraState.AfterFirstTouch;
						GameManager.instance.autoCameraTimer = 0;
					}
				}

				if (GameManager.instance.autoCameraState == AutoCameraState.AfterFirstTouch) {
					if (GameManager.instance.isAutoLook != 3)
						GameManager.instance.SetAutoLook(3);
					if (GameManager.instance.autoCameraTimer > GameManager.instance.autoCameraTimeFirstTouchEnd) {
						GameManager.instance.autoCameraTimer = 0;
						GameManager.instance.autoCameraFollowCounter = 0;
						GameManager.instance.autoCameraState = AutoCameraState.Follow;
						autoCameraPlayerWasChanged = true;
						if (GameManager.instance.isAutoLook != 6)
							GameManager.instance.SetAutoLook(6);
					}
				}

				// While following, a new target is requested every autoCameraTimeChangeFollow
				// seconds. autoCameraFollowCounter counts how many changes were made, and after
				// autoCameraTimeFollowLimit changes the director switches to Other.
				if (GameManager.instance.autoCameraState == AutoCameraState.Follow) {
					if (GameManager.instance.isAutoLook != 6)
						GameManager.instance.SetAutoLook(6);
					if (GameManager.instance.autoCameraTimer > GameManager.instance.autoCameraTimeChangeFollow) {
						autoCameraPlayerWasChanged = true;
					}
					if (GameManager.instance.autoCameraFollowCounter >= GameManager.instance.autoCameraTimeFollowLimit) {
						GameManager.instance.autoCameraFollowCounter = 0;
						GameManager.instance.autoCameraState = AutoCameraState.Other;
					}
				}

				// Other shows mode 3 for autoCameraTimeOther seconds and then returns to Follow,
				// requesting a fresh target.
				if (GameManager.instance.autoCameraState == AutoCameraState.Other) {
					if (GameManager.instance.isAutoLook != 3)
						GameManager.instance.SetAutoLook(3);
					if (GameManager.instance.autoCameraTimer > GameManager.instance.autoCameraTimeOther) {
						GameManager.instance.autoCameraTimer = 0;
						GameManager.instance.autoCameraState = AutoCameraState.Follow;
						autoCameraPlayerWasChanged = true;
						if (GameManager.instance.isAutoLook != 6)
							GameManager.instance.SetAutoLook(6);
					}
				}
			} else {
				// The manual keys choose look modes 0 to 6. Any mode key drops manual player
				// following, and only the first key pressed in this chain counts.
				if (Input.GetKeyDown(KeyCode.T)) {
					GameManager.instance.followPlayer = false;
					GameManager.instance.SetAutoLook(0);
				} else if (Input.GetKeyDown(KeyCode.Y)) {
					GameManager.instance.followPlayer = false;
					GameManager.instance.SetAutoLook(1);
				} else if (Input.GetKeyDown(KeyCode.U)) {
					GameManager.instance.followPlayer = false;
					GameManager.instance.SetAutoLook(2);
				} else if (Input.GetKeyDown(KeyCode.I)) {
					GameManager.instance.followPlayer = false;
					GameManager.instance.SetAutoLook(3);
				} else if (Input.GetKeyDown(KeyCode.O)) {
					GameManager.instance.followPlayer = false;
					GameManager.instance.SetAutoLook(4);
				} else if (Input.GetKeyDown(KeyCode.J)) {
					GameManager.instance.followPlayer = false;
					GameManager.instance.SetAutoLook(5);
				} else if (Input.GetKeyDown(KeyCode.N)) {
					GameManager.instance.followPlayer = false;
					GameManager.instance.SetAutoLook(6);
				}

				// M toggles manual following. Turning it on starts at the player closest to the
				// ball and resets the morph, so the camera blends in from where it is. Turning it
				// off re-applies the current look mode.
				if (Input.GetKeyDown(KeyCode.M)) {
					GameManager.instance.followPlayer = !GameManager.instance.followPlayer;
					if (GameManager.instance.followPlayer) {
						GameManager.instance.FollowNext();
						GameManager.instance.FollowPrev();
						closestIndex = GameManager.instance.FindPlayerClosestToBall();
						if (closestIndex >= 0) {
							GameManager.instance.followNumber = closestIndex;
							if (GameManager.instance.ballObjects[0].ballObject)
								GameManager.instance.lastCameraChangeBallPosition = GameManager.instance.ballObjects[0].ballObject.transform.position;
						}
						GameManager.instance.morphFactor = 0;
						GameManager.instance.morphFlags = 0;
					} else
						GameManager.instance.SetAutoLook(GameManager.instance.isAutoLook);
				}

				// While following manually, the MoveLeft and MoveRight keys cycle through players.
				// Each switch restarts the morph from the current pose.
				if (GameManager.instance.followPlayer) {
					if (GlobalManager.instance.GetKeyDown(Keys.MoveLeft)) {
						GameManager.instance.FollowPrev();
						GameManager.instance.morphFactor = 0;
						GameManager.instance.morphFlags = 0;
					}

					if (GlobalManager.instance.GetKeyDown(Keys.MoveRight)) {
						GameManager.instance.FollowNext();
						GameManager.instance.morphFactor = 0;
						GameManager.instance.morphFlags = 0;
					}
				}
			}
		}

		// True when mode 6 switched its target this frame. It disables the follow smoothing so
		// that the camera blends only through morphFactor.
		bool autoCameraChange = false;

		if (GameManager.instance.isAutoLook == 6 && !GameManager.instance.followPlayer) {
			// Mode 6 without manual following picks its own target, which by default is the player
			// closest to the ball.
			closestIndex = GameManager.instance.FindPlayerClosestToBall();

			// After a goal or at the end of the game, the scorer is chosen instead, found by nick.
			// When recording a trailer no target is chosen (-1), because the else belongs to the
			// inner if.
			if (GameManager.instance.isAfterGoal || GameManager.instance.isAfterGame)
			if (GameManager.instance && GameManager.instance.recordingTrailer)
				closestIndex = -1;
			else {
				int scorerIndex = GameManager.instance.FindPlayerByNick(GameManager.instance.scorerName);
				closestIndex = scorerIndex;
			}

			// The target switches when none is set yet, or when a different valid player is
			// closest and the old one is unusable. Unusable means gone, not on Red or Blue, or
			// left behind: both the ball is over 3 units from the old player and the ball has
			// moved over 3 units since the last change. A kickoff, goal, game end or a goal kick,
			// out or corner in real football or handball also counts. Further conditions: time
			// must be running, the director must be off or asking for a change, and the ball must
			// be slower than 4 (scaled by replay speed) unless the morph was just reset.
			if (
				GameManager.instance.followNumber < 0 || (closestIndex != prevClosestIndex && closestIndex >= 0 &&
					(
						prevClosestIndex < 0 ||
						!GameManager.instance.players[prevClosestIndex].exist ||
						((
							(GameManager.instance.players[prevClosestIndex].team != Team.Red && GameManager.instance.players[prevClosestIndex].team != Team.Blue) ||
							(Vector3.Distance(GameManager.instance.ballObjects[0].ballObject.transform.position, GameManager.instance.players[prevClosestIndex].@object.transform.position) > 3.0f && Vector3.Distance(GameManager.instance.lastCameraChangeBallPosition, GameManager.instance.ballObjects[0].ballObject.transform.position) > 3.0f) ||
							(GameManager.instance.isAtCenter || GameManager.instance.isAfterGoal || GameManager.instance.isAfterGame || ((GameManager.instance.isRealFootball || GameManager.instance.isHandball) && ((GameManager.instance.realStadiumState == RealStadiumState.GoalKick || GameManager.instance.realStadiumState == RealStadiumState.Out || GameManager.instance.realStadiumState == RealStadiumState.Corner))))
						))
					)
				)
			) if (closestIndex != GameManager.instance.followNumber && !(StaticVariables.UnscaledDeltaTimeOrPause() <= 0))
			if (
				!GameManager.instance.isAutoCamera ||
				autoCameraPlayerWasChanged
			)
			if (GameManager.instance.ballSpeed < 4.0f * (!ReplayManager.instance.isPlaying ? 1.0f : ReplayManager.instance.playingSpeed) || (GameManager.instance.morphFlags & 1) == 0) {
				GameManager.instance.autoCameraTimer = 0;
				GameManager.instance.autoCameraFollowCounter++;
				GameManager.instance.followNumber = closestIndex;
				if (GameManager.instance.ballObjects[0].ballObject)
					GameManager.instance.lastCameraChangeBallPosition = GameManager.instance.ballObjects[0].ballObject.transform.position;
				prevClosestIndex = closestIndex;
				autoCameraChange = true;
			}

			// In Follow, a requested change that keeps the same player still resets the timer and
			// counts as a change, so the director still reaches Other after its limit.
			if (GameManager.instance.isAutoCamera && GameManager.instance.autoCameraState == AutoCameraState.Follow) {
				if (autoCameraPlayerWasChanged && closestIndex == prevClosestIndex && !autoCameraChange) {
					GameManager.instance.autoCameraTimer = 0;
					GameManager.instance.autoCameraFollowCounter++;
				}
			}
		} else
			prevClosestIndex = -1;

		// Follow placement, which runs for manual following and for mode 6 once it has a live
		// target object.
		if ((GameManager.instance.followPlayer || GameManager.instance.isAutoLook == 6) && GameManager.instance.followNumber >= 0 && GameManager.instance.players[GameManager.instance.followNumber].exist && GameManager.instance.players[GameManager.instance.followNumber].@object) {
			Vector3 tempPosition = transform.position;

			// Captures the blend start once after each morph reset, because LateUpdate sets bit 1
			// at its end.
			if ((GameManager.instance.morphFlags & 1) == 0) {
				prevPositionFollower = transform.position;
				prevRotationFollower = transform.rotation;
			}

			GetComponent<Collider>().enabled = false;
			GameObject playerObject = GameManager.instance.players[GameManager.instance.followNumber].@object;
			float offsetY = 0;
			// Local pitch is read as 0 to 360; values of 250 and above are turned negative, so
			// looking up reads as negative. offsetY = 2 + (pitch - 16) * 0.04, with a floor of
			// 0.5. For example, a pitch of 30 gives 2.56, 350 (that is -10) gives 0.96, and 300
			// (-60) gives -1.04, which rises to 0.5.
			float tempEulerX = gameObject.transform.localEulerAngles.x;

			if (!(tempEulerX < 250.0f)) {
				tempEulerX = tempEulerX - 360;
			}
			offsetY = 2.0f + (tempEulerX - 16) * 0.04f;
			if (offsetY < 0.5f)
				offsetY = 0.5f;
			float offsetY2 = 0.25f;

			Vector3 ballPosition = GameManager.instance.ballObjects[0].ballObject.transform.position;
			// The ball point is eased from last frame's look point. The factor is scaled by 60 ×
			// frame time, so it is applied once per 1/60 s at any frame rate.
			ballPosition = Vector3.Lerp(prevLookBallPosition, ballPosition, GameManager.instance.followCameraLookLerpFactor * 60 * Time.unscaledDeltaTime);
			
			// The camera goes 5 units from the player, on the side away from the smoothed ball, at
			// player height + 2.1. For a player at the origin and the ball at (0, 0, 10), that
			// puts it at (0, 2.1, -5), behind the player and facing the play.
			Vector3 vec = (playerObject.transform.position - ballPosition);
			vec.Normalize();
			transform.position = playerObject.transform.position + vec * 5;
			float newY = playerObject.transform.position.y + 2.1f;
			Vector3 cameraPosition = transform.position;
			cameraPosition.y = newY;
			transform.position = cameraPosition;
			// morphFactor blends from the captured pose: 0 keeps the captured pose, 1 gives the
			// new placement.
			transform.position = Vector3.Lerp(prevPositionFollower, transform.position, GameManager.instance.morphFactor);

			// Extra frame-to-frame smoothing applies only when neither the target nor the look
			// mode changed this frame; otherwise the camera would ease across the field instead of
			// blending through the morph.
			if (!autoCameraChange && GameManager.instance.prevIsAutoLook == GameManager.instance.isAutoLook)
				transform.position = Vector3.Lerp(tempPosition, transform.position, GameManager.instance.followCameraLerpFactor * 60 * Time.unscaledDeltaTime);

			// Manual following replaces that placement with a fixed spot in the player's own
			// space: 4 units behind and offsetY + 0.25 up. The camera aims 2 units below the ball.
			if (GameManager.instance.followPlayer && GameManager.instance.followNumber >= 0) {
				transform.position = playerObject.transform.TransformPoint(new Vector3(0, offsetY + offsetY2, -4));
				if (GameManager.instance.ballObjects[0].ballObject)
					gameObject.transform.LookAt(GameManager.instance.ballObjects[0].ballObject.transform.position + new Vector3(0, -2f, 0));

				// The pitch is clamped: a reading from 150 to below 300 (steep upward) becomes
				// 300, which is 60° up, and a reading above 16 and below 150 becomes 16° down. Yaw
				// then copies the player's yaw, so the view always faces the way the player faces.
				if (!(gameObject.transform.localEulerAngles.x < 150))
				if (!(gameObject.transform.localEulerAngles.x >= 300))
					gameObject.transform.localEulerAngles = new Vector3(300, gameObject.transform.localEulerAngles.y, gameObject.transform.localEulerAngles.z);

				if (!(gameObject.transform.localEulerAngles.x <= 16))
				if (!(gameObject.transform.localEulerAngles.x >= 150))
					gameObject.transform.localEulerAngles = new Vector3(16, gameObject.transform.localEulerAngles.y, gameObject.transform.localEulerAngles.z);

				if (!(gameObject.transform.localEulerAngles.x >= 0))
					gameObject.transform.localEulerAngles = new Vector3(360 + gameObject.transform.localEulerAngles.x, gameObject.transform.localEulerAngles.y, gameObject.transform.localEulerAngles.z);

				gameObject.transform.localEulerAngles = new Vector3(gameObject.transform.localEulerAngles.x, playerObject.transform.localEulerAngles.y, gameObject.transform.localEulerAngles.z);
			}

			// A goal turns transparent while the camera's z is past that goal's z: below the red
			// goal or above the blue goal. Otherwise the goal is opaque.
			if (GameManager.instance.goalRed && !((gameObject.transform.position.z) >= (GameManager.instance.goalRed.transform.position.z))) {
				GameManager.instance.SetGoalTransparent(true, true);
			} else {
				GameManager.instance.SetGoalTransparent(true, false);
			}

			if (GameManager.instance.goalBlue && !((gameObject.transform.position.z) <= (GameManager.instance.goalBlue.transform.position.z))) {
				GameManager.instance.SetGoalTransparent(false, true);
			} else {
				GameManager.instance.SetGoalTransparent(false, false);
			}
		}

		// Covers all cases except manual following with a target; mode 6 following also passes
		// here, to aim at the ball. The collider is off in modes 3, 4 and 5, where FixedUpdate
		// sets the position directly.
		if (!GameManager.instance.followPlayer || GameManager.instance.followNumber < 0) {
			if (GameManager.instance.isAutoLook == 4 || GameManager.instance.isAutoLook == 3 || GameManager.instance.isAutoLook == 5)
				GetComponent<Collider>().enabled = false;
			else
				GetComponent<Collider>().enabled = true;

			// Modes that aim the camera automatically: 1, 2, 3, 5, and following in mode 6.
			if (GameManager.instance.isAutoLook == 1 || GameManager.instance.isAutoLook == 2 || GameManager.instance.isAutoLook == 3 || GameManager.instance.isAutoLook == 5 || ((GameManager.instance.followPlayer || GameManager.instance.isAutoLook == 6) && GameManager.instance.followNumber >= 0)) {
				int tempNumber = -1;

				// The nested ifs pick the scorer only when it is after a goal or the game, more
				// than 1 s has passed since the goal, and no trailer is being recorded. Mode 5
				// never aims at the scorer.
				if (GameManager.instance.isAfterGoal || GameManager.instance.isAfterGame)
				if (!(Time.unscaledTime - GameManager.instance.lastGoalTime <= 1.0f))
				if (GameManager.instance && GameManager.instance.recordingTrailer)
					tempNumber = -1;
				else
					tempNumber = GameManager.instance.FindPlayerByNick(GameManager.instance.scorerName);
				
				if (GameManager.instance.isAutoLook == 5)
					tempNumber = -1;

				if (tempNumber >= 0) {
					prevRotation = gameObject.transform.rotation;
					if (tempNumber >= 0)
						gameObject.transform.LookAt(GameManager.instance.players[tempNumber].cacheTransform.position);
					// Turns toward the scorer with a frame-rate-scaled slerp, so the view eases
					// round instead of cutting.
					gameObject.transform.rotation = Quaternion.Slerp(prevRotation, gameObject.transform.rotation, GameManager.instance.autoLookCelebrationCameraLerpFactor * 60 * Time.unscaledDeltaTime);
				} else if (GameManager.instance.ballObjects[0].ballObject) {
					// Ball tracking. A look-mode change resets the smoothed look point to the
					// ball, so the view does not sweep in from a stale point. Non-follow modes
					// ease the point with cameraLookLerpFactor; following uses
					// followCameraLookLerpFactor unless the target or the mode just changed.
					if ((GameManager.instance.morphFlags & 1) == 0)
						prevRotation = gameObject.transform.rotation;
					Vector3 newPosition = GameManager.instance.ballObjects[0].ballObject.transform.position;

					if (GameManager.instance.prevIsAutoLook != GameManager.instance.isAutoLook)
						prevLookBallPosition = newPosition;

					if (!((GameManager.instance.followPlayer || GameManager.instance.isAutoLook == 6) && GameManager.instance.followNumber >= 0))
					if (GameManager.instance.prevIsAutoLook == GameManager.instance.isAutoLook)
						newPosition = Vector3.Lerp(prevLookBallPosition, newPosition, GameManager.instance.cameraLookLerpFactor * 60 * Time.unscaledDeltaTime);

					if ((GameManager.instance.followPlayer || GameManager.instance.isAutoLook == 6) && GameManager.instance.followNumber >= 0) {
						if (!autoCameraChange && GameManager.instance.prevIsAutoLook == GameManager.instance.isAutoLook)
							newPosition = Vector3.Lerp(prevLookBallPosition, newPosition, GameManager.instance.followCameraLookLerpFactor * 60 * Time.unscaledDeltaTime);
					}

					gameObject.transform.LookAt(newPosition);
					prevLookBallPosition = newPosition;
					// On a mode change the slerp start is set to the new rotation, so the morph
					// does not rotate back from the old view.
					if (GameManager.instance.prevIsAutoLook != GameManager.instance.isAutoLook)
						prevRotation = gameObject.transform.rotation;
					gameObject.transform.rotation = Quaternion.Slerp(prevRotation, gameObject.transform.rotation, GameManager.instance.morphFactor);
					prevMorphFactor = GameManager.instance.morphFactor;
				}

				// Keeps v/h equal to the automatic rotation, so a later switch to free look starts
				// from it.
				v = gameObject.transform.eulerAngles.x;
				h = gameObject.transform.eulerAngles.y;
			}

			// Mouse or gamepad free look applies in mode 0, and in mode 6 while it has no target,
			// but only with the cursor hidden and no menu open. It is skipped while a trailer
			// replay is running unpaused. Y can be inverted, and pitch is passed through
			// ClampAngle with -90 and 90 as limits.
			if (GameManager.instance.isAutoLook == 0 || (GameManager.instance.isAutoLook == 6 && GameManager.instance.followNumber < 0)) {
				if (!Cursor.visible && !GameManager.instance.isMenuOpened) {
					if (GameManager.instance && GameManager.instance.recordingTrailer && ReplayManager.instance && !ReplayManager.instance.isPaused) {
					} else {
						h += GlobalManager.instance.mouseSpeed * GlobalManager.instance.GetMouseGamepadAxisRaw(MouseAxis.X) * StaticVariables.sensitivityFactor;
						v += GlobalManager.instance.mouseSpeed * -GlobalManager.instance.GetMouseGamepadAxisRaw(MouseAxis.Y) * StaticVariables.sensitivityFactor * (!GlobalManager.instance.invertMouseY ? 1 : -1);

						v = GameManager.instance.ClampAngle(v, -90, 90);
						gameObject.transform.rotation = Quaternion.Euler(v, h, 0);
					}
				}
			}

			// Whenever the mouse is not steering, v/h are re-read from the transform, so free look
			// later resumes from the current view.
			if (GameManager.instance.isAutoLook != 0 && (GameManager.instance.isAutoLook != 6 || GameManager.instance.followNumber >= 0) || (Cursor.visible || GameManager.instance.isMenuOpened)) {
				v = gameObject.transform.eulerAngles.x;
				h = gameObject.transform.eulerAngles.y;
				v = GameManager.instance.ClampAngle(v, -90, 90);
			}

			// FixedUpdate is also run from here while the game or a replay is paused, so camera
			// movement and tracking still step once per frame in those states.
			if (GameManager.instance.isPaused || (ReplayManager.instance.isPlaying && ReplayManager.instance.isPaused))
				FixedUpdate();

			GameManager.instance.SetGoalTransparent(true, false);
			GameManager.instance.SetGoalTransparent(false, false);
		}

		// Field of view: trailer recording leaves it to the keypad controls; manual following uses
		// the player's setting from GlobalManager.cameraFov; everything else uses 60.
		if (GameManager.instance && GameManager.instance.recordingTrailer) {
		} else if (GameManager.instance.isAutoLook == 6 || GameManager.instance.followPlayer) {
			if (cameraCache)
			if (GameManager.instance.followPlayer) 
				cameraCache.fieldOfView = GlobalManager.instance.cameraFov;
			else
				cameraCache.fieldOfView = 60;
		} else {
			if (cameraCache) {
				cameraCache.fieldOfView = 60;
	
				if (GameManager.instance.isAutoLook == 5)
					cameraCache.fieldOfView = 60;
			}
		}

		// Marks that LateUpdate has captured its morph start; the bit stays set until a caller
		// clears morphFlags again.
		GameManager.instance.morphFlags |= 1;

		// Passes the camera position to the grass and line shaders as _CameraRotationPoint.
		// Through sharedMaterial this reaches every renderer using that material.
		if (GrassManager.instance)
			GrassManager.instance.firstRenderer.sharedMaterial.SetVector("_CameraRotationPoint", transform.position);

		if (GameManager.instance && GameManager.instance.linesRenderer)
			GameManager.instance.linesRenderer.sharedMaterial.SetVector("_CameraRotationPoint", transform.position);
	}

	public void FixedUpdate() {
		// Velocity is zeroed each step, so the rigidbody does not drift; position is set only by
		// this script.
		GetComponent<Rigidbody>().velocity = Vector3.zero;

		// While a player is followed, LateUpdate owns the position and this method only applies
		// the height floor and records the ball.
		if ((GameManager.instance.followPlayer || GameManager.instance.isAutoLook == 6) && GameManager.instance.followNumber >= 0) {
		} else {
			// Mode 2 moves the camera by the ball's displacement since the last step, so it keeps
			// its offset from the ball.
			if (GameManager.instance.isAutoLook == 2 && GameManager.instance.ballObjects[0].ballObject)
				transform.Translate(GameManager.instance.ballObjects[0].ballObject.transform.position - prevBallPosition, Space.World);

			// Key flying in modes 0, 1 and 6, blocked while the cursor, a menu or the chat is
			// shown. Kick moves down and Jump moves up.
			if (!Cursor.visible && !GameManager.instance.isMenuOpened && !GameManager.instance.isGameChatOpened) {
				if (GameManager.instance.isAutoLook == 0 || GameManager.instance.isAutoLook == 1 || GameManager.instance.isAutoLook == 6) {
					Vector3 move = new Vector3(GlobalManager.instance.GetKeyAxis(KeyAxis.Horizontal), 0, GlobalManager.instance.GetKeyAxis(KeyAxis.Vertical));
					if (GlobalManager.instance.GetKey(Keys.Kick))
						move.y = -1;
					else if (GlobalManager.instance.GetKey(Keys.Jump))
						move.y = 1;

					// Input is normalized, its length capped at 1 and then squared, so small
					// inputs give fine control. For example, a stick at 0.5 moves at 0.25 speed,
					// and a diagonal (1, 0, 1) gives a unit vector rather than 1.41.
					if (move != Vector3.zero) {
						float moveSpeed = move.magnitude;
						move /= moveSpeed;
						moveSpeed = Mathf.Min(1, moveSpeed);
						moveSpeed *= moveSpeed;
						move *= moveSpeed;
					}

					if (ReplayAGManager.instance.isPlaying)
						move = Vector3.zero;

					// Movement follows the full view direction, pitch included, so pressing
					// forward while looking down moves the camera downward.
					transform.Translate(Quaternion.Euler(v, h, 0) * move * this.moveSpeed * PredictionManager.instance.normalFixedDeltaTime * (!(GameManager.instance.isRacing || GameManager.instance.isRacingBall) ? 1.0f : 3.0f), Space.World);
				}
			}

			// Mode 3 is a side view. The Rect fields are used as xMax, xMin, zMax and zMin, not as
			// a rectangle. x = ball x + 10, clamped; z = ball z, clamped; height = 4. For a
			// Classic stadium (22, 10, 8, -8): ball x 5 gives x 15, ball x 20 gives 22, and ball z
			// 12 gives z 8. Small and Volleyball fix z at 0.
			if (GameManager.instance.isAutoLook == 3 && GameManager.instance.ballObjects[0].ballObject) {
				Rect bound = new Rect();
				float boundY = 0;
				float lookUp = 0;

				switch (GameManager.instance.currentStadiumType) {
					case StadiumType.Unknown:
						bound = new Rect(23, 10, 10, -10);
						boundY = 10;
						lookUp = 4;
						break;
					case StadiumType.Small:
					case StadiumType.Volleyball:
						bound = new Rect(15, 10, 0, 0);
						boundY = 10;
						lookUp = 4;
						break;
					case StadiumType.Classic:
						bound = new Rect(22, 10, 8, -8);
						boundY = 10;
						lookUp = 4;
						break;
					case StadiumType.Big:
					case StadiumType.RealBig:
					case StadiumType.Good:
						bound = new Rect(30, 10, 13, -13);
						boundY = 10;
						lookUp = 4;
						break;
					case StadiumType.Huge:
						bound = new Rect(35, 10, 18, -18);
						boundY = 10;
						lookUp = 4;
						break;
					case StadiumType.BattleRoyale:
						bound = new Rect(22, 10, 8, -8);
						boundY = 10;
						lookUp = 4;
						break;
					default:
						bound = new Rect(23, 10, 10, -10);
						boundY = 10;
						lookUp = 4;
						break;
				}

				// Morph start, captured once per morph reset because bit 2 is set at the end of
				// FixedUpdate.
				if ((GameManager.instance.morphFlags & 2) == 0)
					prevPosition = transform.position;
				Vector3 tempPosition = transform.position;

				transform.position = new Vector3(GameManager.instance.ballObjects[0].ballObject.transform.position.x + boundY, transform.position.y, transform.position.z);

				if (transform.position.x > bound.x)
					transform.position = new Vector3(bound.x, transform.position.y, transform.position.z);
				
				if (transform.position.x < bound.y)
					transform.position = new Vector3(bound.y, transform.position.y, transform.position.z);

				transform.position = new Vector3(transform.position.x, transform.position.y, GameManager.instance.ballObjects[0].ballObject.transform.position.z);

				if (transform.position.z > bound.width)
					transform.position = new Vector3(transform.position.x, transform.position.y, bound.width);

				if (transform.position.z < bound.height)
					transform.position = new Vector3(transform.position.x, transform.position.y, bound.height);
				
				transform.position = new Vector3(transform.position.x, lookUp, transform.position.z);

				transform.position = Vector3.Lerp(prevPosition, transform.position, GameManager.instance.morphFactor);


				// Per-step smoothing that is not scaled by time, because it runs once per fixed
				// step. It is skipped on a mode change so the camera lands directly on its morph
				// blend.
				if (GameManager.instance.prevIsAutoLook == GameManager.instance.isAutoLook)
					transform.position = Vector3.Lerp(tempPosition, transform.position, GameManager.instance.moveCameraLerpFactor);
			}

			// Mode 5 stays 12 units in z behind the ball, on the side nearest the centre line (z
			// below 0.05 puts it at ball z + 12), and is then clamped to [height, width]. x is
			// clamped to [0, 0], so it stays at x 0, and the height is 3.5. For Classic with the
			// ball at z 5: z = -7.
			if (GameManager.instance.isAutoLook == 5 && GameManager.instance.ballObjects[0].ballObject) {
				float boundY = 12;
				Rect bound = new Rect();
				float lookUp = 3.5f;

				switch (GameManager.instance.currentStadiumType) {
					case StadiumType.Unknown:
						bound = new Rect(0, 0, 10, -10);
						break;
					case StadiumType.Small:
					case StadiumType.Volleyball:
						bound = new Rect(0, 0, 0, 0);
						break;
					case StadiumType.Classic:
						bound = new Rect(0, 0, 12, -12);
						break;
					case StadiumType.Big:
					case StadiumType.RealBig:
					case StadiumType.Good:
						bound = new Rect(0, 0, 13, -13);
						break;
					case StadiumType.Huge:
						bound = new Rect(0, 0, 18, -18);
						break;
					case StadiumType.BattleRoyale:
						bound = new Rect(0, 0, 8, -8);
						break;
					default:
						bound = new Rect(0, 0, 10, -10);
						break;
				}

				if ((GameManager.instance.morphFlags & 2) == 0)
					prevPosition = transform.position;
				Vector3 tempPosition = transform.position;

				transform.position = new Vector3(GameManager.instance.ballObjects[0].ballObject.transform.position.x, transform.position.y, transform.position.z);

				if (transform.position.x > bound.x)
					transform.position = new Vector3(bound.x, transform.position.y, transform.position.z);
				
				if (transform.position.x < bound.y)
					transform.position = new Vector3(bound.y, transform.position.y, transform.position.z);

				transform.position = new Vector3(transform.position.x, transform.position.y, GameManager.instance.ballObjects[0].ballObject.transform.position.z);

				if (!(GameManager.instance.ballObjects[0].ballObject.transform.position.z < 0.05f))
					transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - boundY);
				else
					transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + boundY);

				if (transform.position.z > bound.width)
					transform.position = new Vector3(transform.position.x, transform.position.y, bound.width);

				if (transform.position.z < bound.height)
					transform.position = new Vector3(transform.position.x, transform.position.y, bound.height);
				
				transform.position = new Vector3(transform.position.x, lookUp, transform.position.z);

				// On a mode change the morph starts at the target itself, so mode 5 appears at
				// once.
				if (GameManager.instance.prevIsAutoLook != GameManager.instance.isAutoLook) {
					prevPosition = transform.position;
				}

				transform.position = Vector3.Lerp(prevPosition, transform.position, GameManager.instance.morphFactor);


				// When the ball crosses to the other side, the smoothing start is set to the
				// target, so the camera cuts to the new side instead of gliding through the ball.
				if ((actionCameraPrevDirection == 0 && GameManager.instance.ballObjects[0].ballObject.transform.position.z >= 0.05f) ||
				    (actionCameraPrevDirection == 1 && !(GameManager.instance.ballObjects[0].ballObject.transform.position.z >= 0.05f)))
					tempPosition = transform.position;

				actionCameraPrevDirection = GameManager.instance.ballObjects[0].ballObject.transform.position.z < 0.05f ? 0 : 1;

				if (GameManager.instance.prevIsAutoLook != GameManager.instance.isAutoLook)
					tempPosition = transform.position;
				if (GameManager.instance.prevIsAutoLook == GameManager.instance.isAutoLook)
					transform.position = Vector3.Lerp(tempPosition, transform.position, GameManager.instance.moveCameraLerpFactor);
			}

			// Mode 4 looks straight down from height 17, with x clamped to ±bound.x and z to
			// ±bound.y. For Classic, a ball at (8, -7) gives x 4.5, z -5; Small and Volleyball
			// stay over the centre.
			if (GameManager.instance.isAutoLook == 4 && GameManager.instance.ballObjects[0].ballObject) {
				Rect bound = new Rect();
				float lookUp = 0;

				switch (GameManager.instance.currentStadiumType) {
					case StadiumType.Unknown:
						bound = new Rect(10, 12, 0, 0);
						lookUp = 17;
						break;
					case StadiumType.Small:
					case StadiumType.Volleyball:
						bound = new Rect(0, 0, 0, 0);
						lookUp = 17;
						break;
					case StadiumType.Classic:
						bound = new Rect(4.5f, 5, 0, 0);
						lookUp = 17;
						break;
					case StadiumType.Big:
					case StadiumType.RealBig:
					case StadiumType.Good:
						bound = new Rect(10, 12, 0, 0);
						lookUp = 17;
						break;
					case StadiumType.Huge:
						bound = new Rect(15, 21.5f, 6, 0);
						lookUp = 17;
						break;
					default:
						bound = new Rect(10, 12, 0, 0);
						lookUp = 17;
						break;
				}

				if ((GameManager.instance.morphFlags & 2) == 0) {
					prevPosition = transform.position;
					prevRotation2 = transform.rotation;
				}
				Vector3 tempPosition = transform.position;

				transform.position = new Vector3(GameManager.instance.ballObjects[0].ballObject.transform.position.x, transform.position.y, transform.position.z);

				if (transform.position.x > bound.x)
					transform.position = new Vector3(bound.x, transform.position.y, transform.position.z);
				
				if (transform.position.x < -bound.x)
					transform.position = new Vector3(-bound.x, transform.position.y, transform.position.z);

				transform.position = new Vector3(transform.position.x, transform.position.y, GameManager.instance.ballObjects[0].ballObject.transform.position.z);

				if (transform.position.z > bound.y)
					transform.position = new Vector3(transform.position.x, transform.position.y, bound.y);

				if (transform.position.z < -bound.y)
					transform.position = new Vector3(transform.position.x, transform.position.y, -bound.y);
				
				transform.position = new Vector3(transform.position.x, lookUp, transform.position.z);

				transform.position = Vector3.Lerp(prevPosition, transform.position, GameManager.instance.morphFactor);


				if (GameManager.instance.prevIsAutoLook == GameManager.instance.isAutoLook)
					transform.position = Vector3.Lerp(tempPosition, transform.position, GameManager.instance.moveCameraLerpFactor);

				// Faces the camera down, then forces yaw to -90 so the field appears in a fixed
				// orientation. The rotation is blended from prevRotation2 by morphFactor.
				gameObject.transform.LookAt(transform.position + new Vector3(0, -1.0f, 0));
				transform.eulerAngles = new Vector3(transform.eulerAngles.x, -90, transform.eulerAngles.z);
				transform.rotation = Quaternion.Slerp(prevRotation2, transform.rotation, GameManager.instance.morphFactor);
			}
		}

		// Marks that FixedUpdate has captured its morph start.
		GameManager.instance.morphFlags |= 2;

		// The camera is never allowed below 0.31 height in any mode.
		if (transform.position.y < 0.31f)
			transform.position = new Vector3(transform.position.x, 0.31f, transform.position.z);

		// Stored last, so that the next mode 2 step shifts by exactly one step of ball movement.
		if (GameManager.instance.ballObjects[0].ballObject)
			prevBallPosition = GameManager.instance.ballObjects[0].ballObject.transform.position;
	}

	/// <summary>
	/// Draws the followed player's name centred near the top of the screen. This happens only when
	/// stats are hidden, no countdown or menu is showing, it is not after a goal or game end, and
	/// the player exists on Red or Blue.
	/// </summary>
	public void OnGUI() {
		if (AdminManager.instance.activeConsole)
			return;

		GUI.skin = skin;
		if (StatsManager.instance.showStats == 0 && GameManager.instance.gameStatus != GameStatus.Countdown)
		if (GameManager.instance.followPlayer || GameManager.instance.isAutoLook == 6)
		if (GameManager.instance.followNumber >= 0 && !GameManager.instance.isMenuOpened && !GameManager.instance.isAfterGoal && !GameManager.instance.isAfterGame)
		if (GameManager.instance.players[GameManager.instance.followNumber].exist)
		if (GameManager.instance.players[GameManager.instance.followNumber].team == Team.Red || GameManager.instance.players[GameManager.instance.followNumber].team == Team.Blue) {
			bool addPRO = false;
			int tempPlayerIndex = GameManager.instance.FindPlayerByNick(GameManager.instance.players[GameManager.instance.followNumber].nick);
			String color = "^x";
			// Players with a proLevel above zero get the colour from GetBGColor in place of the
			// default prefix, and addPRO is passed to the name formatting.
			if (tempPlayerIndex >= 0 && GameManager.instance.players[tempPlayerIndex].basPlayer.proLevel > 0) {
				addPRO = true;
				color = StaticVariables.GetBGColor(GameManager.instance.players[GameManager.instance.followNumber].nick);
			}
			if (followNickCache != GameManager.instance.players[GameManager.instance.followNumber].nick)
				followNickCache = StaticVariables.ColorsToHTML(GameManager.instance.players[GameManager.instance.followNumber].nick, true);
			if (followNickCacheColor != GameManager.instance.players[GameManager.instance.followNumber].nick)
				followNickCacheColor = StaticVariables.ColorsToHTML(GameManager.instance.players[GameManager.instance.followNumber].nick, false, false, addPRO);

			if (!GameManager.instance.recordingTrailer) {
				// Shadow first, 3 px right and down, built from the colour prefix plus the name;
				// then the coloured name is drawn over it. Both are skipped while recording a
				// trailer.
				GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 53, 800, 50), StaticVariables.ColorsToHTML(color + followNickCache, false, false, true), "LabelArialBigWhite");
				GUI.Label(new Rect(Screen.width * 0.5f - 400, 50, 800, 50), followNickCacheColor, "LabelArialBigWhite");
			}
		}
	}
}
