/*
 * Drives one player-controlled character as a Unity component. Input fields are written from
 * outside and consumed in FixedUpdate, which turns them into rigidbody velocity or force using
 * speed, acceleration and deceleration factors chosen per game mode, and also handles jumping and
 * the boost and switch-kick timers. Update positions the attached camera for mouse or gamepad play
 * and toggles goal transparency. KickNow and KickNowServerOneBall apply kicks to balls within
 * reach. If no ball is reachable, KickNow stores the kick in the kickPowerHold fields, and
 * FixedUpdate retries it until kickPowerHoldTime runs out. Awake runs Prepare once so the camera
 * defaults exist before OnEnable and ResetCamera use them.
 */
using UnityEngine;


[System.Serializable]
public class HeroController : MonoBehaviour
{
	/// <summary>
	/// Optional: each camera step checks it first, and cameraCache is taken from it in Awake.
	/// </summary>
	public GameObject cameraObject;
	/// <summary>
	/// Read without a null check in Awake; its local height becomes heroYOffset, which is added to
	/// positions for every reach check.
	/// </summary>
	public GameObject heroModelObject;

	/// <summary>
	/// Runtime-only input and state: NonSerialized keeps these public fields out of the inspector
	/// and saved data, and OnEnable clears them.
	/// </summary>
	[System.NonSerialized]
	public int 		inputHorizontal;
	[System.NonSerialized]
	public int 		inputVertical;
	[System.NonSerialized]
	public float 	inputMouseX;
	[System.NonSerialized]
	public float 	inputMouseY;
	/// <summary>
	/// Tested with a bitwise AND against ButtonState.Pressed, so it is used as a set of flags.
	/// </summary>
	[System.NonSerialized]
	public ButtonState	inputJump;
	[System.NonSerialized]
	public ButtonState inputFire;
	
	[System.NonSerialized]
	public bool 	inputBoost;
	/// <summary>
	/// Fast-mode boost budget in seconds. It drains while boosting and refills at boostDownFactor,
	/// clamped to [0, boostTime]. While it is negative, the refill step is skipped.
	/// </summary>
	[System.NonSerialized]
	public float	boostTimer 					= -1.0f;
	/// <summary>
	/// Refills each fast-mode step up to switchKickTime. A switch kick needs
	/// switchKickRequiredPercentage of it and spends switchKickDecreasePercentage of it.
	/// </summary>
	[System.NonSerialized]
	public float	switchKickTimer				= -1.0f;
	
	/// <summary>
	/// When useRotationY is set, FixedUpdate writes this yaw, in degrees, to the rigidbody rotation
	/// every step.
	/// </summary>
	[System.NonSerialized]
	public float 	rotationY;
	[System.NonSerialized]
	public bool 	useRotationY;

	/// <summary>
	/// Bitmask of balls in reach: bit (t &amp; 0x1f) is set by KickNowServerOneBall for ball t. The
	/// mask keeps ball indexes within the 32 bits of an int.
	/// </summary>
	[System.NonSerialized]
	public int 		canKick;
	
	/// <summary>
	/// FixedUpdate clears this at the end of every non-racing step, so it must be set again before
	/// each step for a jump to begin.
	/// </summary>
	[System.NonSerialized]
	public bool 	canJump;
	
	/// <summary>
	/// Signed speeds along the player's local x and z. Outside racing they ramp toward the caps; in
	/// racing they are set directly.
	/// </summary>
	[System.NonSerialized]
	public float 	speedHorizontal;
	[System.NonSerialized]
	public float 	speedVertical;
	/// <summary>
	/// Loaded from StaticVariables defaults in OnEnable, then scaled in FixedUpdate by the per-mode
	/// factors tgc, tac and tdc.
	/// </summary>
	float 			speedHorizontalMax;
	float 			speedVerticalMax;
	float 			acceleration;
	float 			deceleration;
	
	/// <summary>
	/// Upper bound for kick power. It also normalises power into the 0..1 volume of the kick sound.
	/// </summary>
	float 			kickPowerMax 				= StaticVariables.kickPowerMax;
	/// <summary>
	/// Curve is clamped to ±(kickCurvePowerMax + kickCurvePowerBottomEdge). A lock kick only counts
	/// as a switch kick when the curve is within 0.1 of this bound.
	/// </summary>
	float 			kickCurvePowerMax			= StaticVariables.kickCurvePowerMax + StaticVariables.kickCurvePowerBottomEdge;

	/// <summary>
	/// -1 means no pending kick. A value of 0 or more counts the seconds since a kick found no
	/// ball, and FixedUpdate retries the stored kick until kickPowerHoldTime is passed.
	/// </summary>
	[System.NonSerialized]
	public float 	kickPowerHoldTimer;
	[System.NonSerialized]
	public float 	kickPowerHoldPower			= 0.0f;
	[System.NonSerialized]
	public float 	kickPowerHoldCurvePower		= 0.0f;
	/// <summary>
	/// Stored positions that the FixedUpdate retry passes to KickNowServerOneBall on its
	/// position-based path.
	/// </summary>
	[System.NonSerialized]
	public Vector3 	kickPowerHoldPlayerPosition;
	/// <summary>
	/// Allocated with ballObjectsMax entries in Awake and indexed by ball number.
	/// </summary>
	[System.NonSerialized]
	public Vector3[] kickPowerHoldBallPositions;
	[System.NonSerialized]
	public bool 	kickPowerHoldUsePlayerPosition;
	
	[System.NonSerialized]
	public bool 	kickHoldOldShift			= false;
	
	/// <summary>
	/// Multiply the speeds when FixedUpdate builds the force. Update resets both to 1 every frame,
	/// so any other value lasts only until the next Update.
	/// </summary>
	[System.NonSerialized]
	public float 	celebrationVerticalBoost;
	[System.NonSerialized]
	public float 	celebrationHorizontalBoost;
	
	/// <summary>
	/// Scales only the horizontal force, and only in isUrbanBeta matches that are none of the other
	/// listed sports.
	/// </summary>
	[System.NonSerialized]
	public float	closeBallSlowDownFactor		= 1.0f;

	/// <summary>
	/// A jump keeps adding lift while the button is held, until the body rises maxJumpDistance
	/// above this start height or drops below it.
	/// </summary>
	[System.NonSerialized]
	public float 	jumpStartY;
	[System.NonSerialized]
	public bool 	canIncreaseJump;
	float 			maxJumpDistance 			= 0.45f;
	float 			jumpPower 					= StaticVariables.defJumpPower;
	float 			maxJumpTime 				= 0.25f;

	/// <summary>
	/// Camera pitch and height at rest. Mouse pitch is clamped at baseRotationX, and camera height
	/// is derived from how far the pitch moves away from it.
	/// </summary>
	float 			baseRotationX;
	float 			baseCameraY;
	Quaternion		defaultCameraRotation;

	Rigidbody		rigidbodyCache;
	Transform 		transformCache;
	Camera			cameraCache;

	/// <summary>
	/// Restored every frame in racing before the look-back offset is applied.
	/// </summary>
	Vector3			defCameraPosition;
	/// <summary>
	/// Makes Prepare capture the camera defaults at most once, and only once a camera object
	/// exists.
	/// </summary>
	bool 			prepareDone 				= false;
	float 			heroYOffset;

	/// <summary>
	/// Index into GameManager.instance.players, or -1 while unknown. FixedUpdate fills it lazily
	/// and it only becomes valid for Red or Blue team members.
	/// </summary>
	int 			currentPlayerIndex 			= -1;

	
	// Use this for initialization
	public virtual void Awake()
	{
		// Components are cached once because FixedUpdate and the kick code touch them many times
		// per step.
		rigidbodyCache				= GetComponent<Rigidbody>();
		transformCache 				= transform;
		
		if (cameraObject)
			cameraCache 			= cameraObject.GetComponent<Camera>();

		heroYOffset 				= heroModelObject.transform.localPosition.y;

		// One slot per possible ball, so kicks can be retried against stored positions for any
		// ball number.
		kickPowerHoldBallPositions 	= new Vector3[StaticVariables.ballObjectsMax];
		for (int t = 0; t < kickPowerHoldBallPositions.Length; t++)
			kickPowerHoldBallPositions[t] = new Vector3();
		
		// Runs before the first OnEnable, so defaultCameraRotation is captured before ResetCamera
		// applies it.
		Prepare();
	}

	public virtual void OnEnable()
	{
		// The camera is restored first, so baseRotationX read next comes from the default rotation
		// and not from the last mouse pitch.
		ResetCamera();

		if (cameraObject)
		{
			baseRotationX = cameraObject.transform.localEulerAngles.x;
			baseCameraY = cameraObject.transform.localPosition.y;
		}
	
		inputHorizontal 			= 0;
		inputVertical 				= 0;
		inputMouseX 				= 0;
		inputMouseY 				= 0;
		inputJump 					= 0;
		inputFire 					= 0;
		inputBoost 					= false;
	
		rotationY					= 0;
		useRotationY				= true;
		
		canKick 					= 0;
		
		canJump 					= false;
		
		speedHorizontal 			= 0;
		speedVertical 				= 0;

		// Both timers start full whenever the component is enabled.
		boostTimer 					= StaticVariables.boostTime;
		switchKickTimer 			= StaticVariables.switchKickTime;
		kickPowerHoldTimer			= -1;
		kickPowerHoldPower			= 0;
		kickPowerHoldCurvePower		= 0;
		kickHoldOldShift 			= false;

		celebrationVerticalBoost	= 1;
		celebrationHorizontalBoost	= 1;

		speedHorizontalMax 			= StaticVariables.defSpeedHorizontalMax;
		speedVerticalMax 			= StaticVariables.defSpeedVerticalMax;
		acceleration 				= StaticVariables.defAcceleration;
		deceleration 				= StaticVariables.defDeceleration;

		jumpStartY					= 0;
		canIncreaseJump				= false;
		maxJumpDistance 			= 0.45f;
		// Jump tuning returns to these fixed values on every enable.
		jumpPower					= 25f;
		maxJumpTime					= 0.25f;
		// Forces FixedUpdate to search the player list again, since the object may now sit in a
		// different slot.
		currentPlayerIndex 			= -1;
	}


	/// <summary>
	/// Captures the camera's local pitch, height, rotation and position as defaults. Later calls do
	/// nothing once this has succeeded.
	/// </summary>
	public virtual void Prepare()
	{
		if (prepareDone)
			return;

		if (cameraObject)
		{
			baseRotationX 			= cameraObject.transform.localEulerAngles.x;
			baseCameraY 			= cameraObject.transform.localPosition.y;
			defaultCameraRotation 	= cameraObject.transform.localRotation;

			defCameraPosition 		= cameraObject.transform.localPosition;

			prepareDone 			= true;
		}
	}


	// Update is called once per frame
	public virtual void Update()
	{
		// The field of view follows the global setting every frame. The top-down branch below can
		// still override it.
		if (cameraCache)
		{
			cameraCache.fieldOfView = GlobalManager.instance.cameraFov;
		
			// Gamepad camera: placed behind the player at a height that depends on pitch, aimed
			// just below ball 0, with pitch clamped.
			if (GlobalManager.instance.usingGamepad)
			{
				float yOff				= 0;
				float xAng				= cameraCache.gameObject.transform.localEulerAngles.x;
				
				// Euler x comes back in 0..360, so 250 and above is mapped to negative (looking
				// up). For example, 350 gives -10, so yOff = 2 + (-26) × 0.04 = 0.96. The 0.5
				// floor is reached from xAng -21.5 downward.
				if (xAng >= 250)
					xAng 				= xAng - 360;
				
				yOff					= 2 + (xAng - 16) * 0.04f;
				if (yOff <= 0.5f)
					yOff 				= 0.5f;
				
				// The point 4 units behind the player and yOff above it, in the player's local
				// space.
				cameraCache.gameObject.transform.position = 
					transformCache.TransformPoint(new Vector3(0, yOff, -4));
				
				if (GameManager.instance.ballObjects[0].ballObject)
					cameraCache.gameObject.transform.LookAt( GameManager.instance.ballObjects[0].ballObject.transform.position + new Vector3(0, -2, 0) );
				
				// After LookAt, a pitch in 150..300 snaps to 300 (looking up at most 60 degrees)
				// and a pitch in 16..150 snaps to 16 (looking down at most 16 degrees).
				if (cameraCache.gameObject.transform.localEulerAngles.x >= 150 && cameraCache.gameObject.transform.localEulerAngles.x < 300)
					cameraCache.gameObject.transform.localEulerAngles = new Vector3( 300, cameraCache.gameObject.transform.localEulerAngles.y, cameraCache.gameObject.transform.localEulerAngles.z );
				else if (cameraCache.gameObject.transform.localEulerAngles.x > 16 &&  cameraCache.gameObject.transform.localEulerAngles.x < 150)
					cameraCache.gameObject.transform.localEulerAngles = new Vector3( 16, cameraCache.gameObject.transform.localEulerAngles.y, cameraCache.gameObject.transform.localEulerAngles.z );
				else if (cameraCache.gameObject.transform.localEulerAngles.x < 0)
					cameraCache.gameObject.transform.localEulerAngles = 
						new Vector3( 360 + cameraCache.gameObject.transform.localEulerAngles.x, cameraCache.gameObject.transform.localEulerAngles.y, cameraCache.gameObject.transform.localEulerAngles.z );
				
				// Local yaw and roll are zeroed so the camera keeps only the pitch that LookAt
				// produced, relative to its parent.
				cameraCache.gameObject.transform.localEulerAngles 	= new Vector3( cameraCache.gameObject.transform.localEulerAngles.x, 0, cameraCache.gameObject.transform.localEulerAngles.z );
				cameraCache.gameObject.transform.localEulerAngles 	= new Vector3( cameraCache.gameObject.transform.localEulerAngles.x, cameraCache.gameObject.transform.localEulerAngles.y, 0 );
			}
		}
		
		// Reset every frame, so celebration speed-ups only apply to the FixedUpdate steps before
		// the next Update.
		celebrationHorizontalBoost 	= 1;
		celebrationVerticalBoost 	= 1;
		
		if (cameraObject)
		{
			if (GlobalManager.instance.usingGamepad == false)
			{
				// Pitch is turned by the mouse Y delta times mouseSpeed. Positive input tilts the
				// camera up unless invertMouseY flips the sign.
				cameraObject.transform.Rotate(inputMouseY * -GlobalManager.instance.mouseSpeed * (GlobalManager.instance.invertMouseY ? -1 : 1), 0, 0);
				
				// Yaw and roll are cleared so that mouse input only ever changes pitch.
				cameraObject.transform.localEulerAngles 		= new Vector3( cameraObject.transform.localEulerAngles.x, 0, cameraObject.transform.localEulerAngles.z );
				cameraObject.transform.localEulerAngles 		= new Vector3( cameraObject.transform.localEulerAngles.x, cameraObject.transform.localEulerAngles.y, 0 );

				// The allowed pitch band wraps from 300 through 360 and 0 up to baseRotationX.
				// Landing inside the gap means the turn went past a bound, so the mouse direction
				// picks the bound. For example, with base 10, moving the mouse down to pitch 25
				// snaps back to 10.
				if (cameraObject.transform.localEulerAngles.x >= baseRotationX && cameraObject.transform.localEulerAngles.x <= 300)
				{
					if (GlobalManager.instance.invertMouseY)
					{
						if (inputMouseY < 0)
							cameraObject.transform.localEulerAngles = new Vector3( 300, cameraObject.transform.localEulerAngles.y, cameraObject.transform.localEulerAngles.z );
						else if (inputMouseY > 0)
							cameraObject.transform.localEulerAngles = new Vector3( baseRotationX, cameraObject.transform.localEulerAngles.y, cameraObject.transform.localEulerAngles.z );
					}
					else
					{
						if (inputMouseY > 0)
							cameraObject.transform.localEulerAngles = new Vector3( 300, cameraObject.transform.localEulerAngles.y, cameraObject.transform.localEulerAngles.z );
						else if (inputMouseY < 0)
							cameraObject.transform.localEulerAngles = new Vector3( baseRotationX, cameraObject.transform.localEulerAngles.y, cameraObject.transform.localEulerAngles.z );
					}
				}
			}
		
			// Racing rebuilds the camera from its defaults every frame. Holding the CurveLeft key
			// moves it 8 units forward and turns it 180 degrees to look behind.
			if (GameManager.instance.isRacing)
			{
				cameraObject.transform.localPosition 	= defCameraPosition;
				cameraObject.transform.localRotation 	= defaultCameraRotation;
				
				cameraObject.transform.localEulerAngles = new Vector3( baseRotationX, cameraObject.transform.localEulerAngles.y, cameraObject.transform.localEulerAngles.z );
				
				if (GlobalManager.instance.GetKey(Keys.CurveLeft))
				{
					cameraObject.transform.localPosition 	= new Vector3( cameraObject.transform.localPosition.x, cameraObject.transform.localPosition.y, cameraObject.transform.localPosition.z + 8);
					cameraObject.transform.localEulerAngles = new Vector3( cameraObject.transform.localEulerAngles.x, cameraObject.transform.localEulerAngles.y + 180, cameraObject.transform.localEulerAngles.z );
				}
			}
			
			// Height follows pitch: tyOff = baseCameraY + (xAng - baseRotationX) × 0.04. With a
			// base of 10 degrees and 2 units, pitch 350 (-10) gives 2 + (-20) × 0.04 = 1.2. Below
			// 0.5 the height is clamped to 0.5.
			float xAng					= cameraObject.transform.localEulerAngles.x;
			if (xAng >= 250)
				xAng 					= xAng - 360;
			float tyOff					= baseCameraY + (xAng - baseRotationX) * 0.04f;
			
			cameraObject.transform.localPosition 	= new Vector3( cameraObject.transform.localPosition.x, tyOff, cameraObject.transform.localPosition.z );

			if (cameraObject.transform.localPosition.y < 0.5)
				cameraObject.transform.localPosition = new Vector3( cameraObject.transform.localPosition.x, 0.5f, cameraObject.transform.localPosition.z );

			// Top-down view overrides the height, pitch, depth and field of view set above.
			// Otherwise the camera sits 4 units behind.
			if (GlobalManager.instance.useTopDownCamera)
			{
				cameraObject.transform.localPosition 	= new Vector3( cameraObject.transform.localPosition.x, 10, cameraObject.transform.localPosition.z );
				
				cameraObject.transform.localEulerAngles = new Vector3( 40, cameraObject.transform.localEulerAngles.y, cameraObject.transform.localEulerAngles.z );

				cameraObject.transform.localPosition 	= new Vector3( cameraObject.transform.localPosition.x, cameraObject.transform.localPosition.y, -7 );
				cameraCache.fieldOfView = 60;
			}
			else
				cameraObject.transform.localPosition 	= new Vector3( cameraObject.transform.localPosition.x, cameraObject.transform.localPosition.y, -4 );


			// The red goal turns transparent when the camera is beyond its z. The blue goal is
			// checked in the other direction, against its mirrored z when there is only one goal.
			if (GameManager.instance.goalRed && cameraObject.transform.position.z < GameManager.instance.goalRed.transform.position.z)
				GameManager.instance.SetGoalTransparent(true, true);
			else
				GameManager.instance.SetGoalTransparent(true, false);
			
			if (GameManager.instance.isOneGoal)
			{
				if (GameManager.instance.goalBlue && cameraObject.transform.position.z > -GameManager.instance.goalBlue.transform.position.z)
					GameManager.instance.SetGoalTransparent(false, true);
				else
					GameManager.instance.SetGoalTransparent(false, false);
			}
			else
			{
				if (GameManager.instance.goalBlue && cameraObject.transform.position.z > GameManager.instance.goalBlue.transform.position.z)
					GameManager.instance.SetGoalTransparent(false, true);
				else
					GameManager.instance.SetGoalTransparent(false, false);
			}
		}
	}


	public virtual void FixedUpdate()
	{
		float tmin					= 1;
		float tmax					= -1;

		// A client only simulates movement for prediction. Spectators, or clients with prediction
		// off, return here with no movement, jump or kick retry.
		if (Network.isClient)
		{
			if (GameManager.instance.localPlayerIndex >= 0 && 
				GameManager.instance.players[GameManager.instance.localPlayerIndex].team == Team.Spec)
				return;

			if (PredictionManager.instance.usePrediction == false)
				return;
		}

		if (GameManager.instance.isHockey)
			canJump 					= false;

		if (useRotationY)
			rigidbodyCache.rotation		= Quaternion.Euler(0, rotationY, 0);
		// Vertical velocity is saved before horizontal velocity is replaced, so gravity and
		// jumping carry over.
		var tvy							= rigidbodyCache.velocity.y;

		// tgc scales the top speed, tac the acceleration and tdc the deceleration. Defaults come
		// first, then fast-mode values, then a sport's values, which replace them.
		float tgc						= StaticVariables.defTurbo;
		float tac						= StaticVariables.defAccelTurbo;
		float tdc						= StaticVariables.defDecelTurbo;

		// First existing entry that owns this object. The index is kept only for Red or Blue, so a
		// spectator stays at -1 and is searched for again next step.
		if (currentPlayerIndex == -1)
		{
			for (int t = 0; t < GameManager.instance.players.Length; t++)
			{
				if (GameManager.instance.players[t].exist && GameManager.instance.players[t].@object == gameObject)
				{
					if (GameManager.instance.players[t].team == Team.Red || GameManager.instance.players[t].team == Team.Blue)
						currentPlayerIndex 	= t;

					break;
				}
			}
		}

		if (GameManager.instance.fastMode)
		{
			tgc 						= StaticVariables.defFastTurbo;
			tac 						= StaticVariables.defFastAccelTurbo;
			tdc 						= StaticVariables.defFastDecelTurbo;
		}

		if (GameManager.instance.isRacing)
		{
			tgc 						= StaticVariables.defRacingTurbo;
			tac 						= StaticVariables.defRacingAccelTurbo;
			tdc 						= StaticVariables.defRacingDecelTurbo;
		}
		else if (GameManager.instance.isRacingBall)
		{
			tgc 						= StaticVariables.defRacingBallTurbo;
			tac 						= StaticVariables.defRacingBallAccelTurbo;
			tdc 						= StaticVariables.defRacingBallDecelTurbo;
		}
		else if (GameManager.instance.isBasketball)
		{
			// The player who last touched the ball gets the touch top speed. Acceleration and
			// deceleration are the same either way.
			if (currentPlayerIndex >= 0 && currentPlayerIndex == GameManager.instance.lastTouchIndex)
			{
				tgc 					= StaticVariables.defBasketballTurboTouch;
				tac 					= StaticVariables.defBasketballAccelTurbo;
				tdc 					= StaticVariables.defBasketballDecelTurbo;
			}
			else
			{
				tgc 					= StaticVariables.defBasketballTurbo;
				tac 					= StaticVariables.defBasketballAccelTurbo;
				tdc 					= StaticVariables.defBasketballDecelTurbo;
			}
		
			// In these sports fast mode multiplies the chosen top speed instead of replacing it.
			if (GameManager.instance.fastMode)
				tgc 					= tgc * StaticVariables.defFastTurboOtherSports;
		}
		else if (GameManager.instance.isHockey)
		{
			if (currentPlayerIndex >= 0 && currentPlayerIndex == GameManager.instance.lastTouchIndex)
			{
				tgc 					= StaticVariables.defHockeyTurboTouch;
				tac 					= StaticVariables.defHockeyAccelTurbo;
				tdc 					= StaticVariables.defHockeyDecelTurbo;
			}
			else
			{
				tgc 					= StaticVariables.defHockeyTurbo;
				tac 					= StaticVariables.defHockeyAccelTurbo;
				tdc 					= StaticVariables.defHockeyDecelTurbo;
			}
			
			if (GameManager.instance.fastMode)
				tgc 					= tgc * StaticVariables.defFastTurboOtherSports;
		}
		else if (GameManager.instance.isHandball)
		{
			if (currentPlayerIndex >= 0 && currentPlayerIndex == GameManager.instance.lastTouchIndex)
			{
				tgc 					= StaticVariables.defHandballTurboTouch;
				tac 					= StaticVariables.defHandballAccelTurbo;
				tdc 					= StaticVariables.defHandballDecelTurbo;
			}
			else
			{
				tgc 					= StaticVariables.defHandballTurbo;
				tac 					= StaticVariables.defHandballAccelTurbo;
				tdc 					= StaticVariables.defHandballDecelTurbo;
			}
		
			if (GameManager.instance.fastMode)
				tgc 					= tgc * StaticVariables.defFastTurboOtherSports;
		}


		bool tuseBoost 					= false;

		// remove timing in replay
		if (GameManager.instance.fastMode && ReplayManager.instance.isPlaying == false)
		{
			// Boost drains only while boost is held with full forward input below
			// shiftHeightLimit, and it only takes effect while time remains.
			if (inputBoost == true && inputVertical == 1)
			{
				if (rigidbodyCache.position.y < StaticVariables.shiftHeightLimit)
				{
					boostTimer 			-= PredictionManager.instance.normalFixedDeltaTime;
					if (boostTimer < 0)
						boostTimer 		= 0;
					
					if (boostTimer > 0)
						tuseBoost 		= true;
				}
			}
			// Any step that is not draining, or has run dry, refills at boostDownFactor times the
			// step length, capped at boostTime.
			if (inputBoost == false || inputVertical != 1 || rigidbodyCache.position.y >= StaticVariables.shiftHeightLimit || boostTimer < Mathf.Epsilon )
			{
				if (boostTimer >= 0)
				{
					boostTimer 			+= PredictionManager.instance.normalFixedDeltaTime * StaticVariables.boostDownFactor;
					if (boostTimer >= StaticVariables.boostTime)
						boostTimer 		= StaticVariables.boostTime;
				}
			}

			if (switchKickTimer >= 0)
			{
				switchKickTimer 		+= PredictionManager.instance.normalFixedDeltaTime * StaticVariables.switchKickDownFactor;
				if (switchKickTimer >= StaticVariables.switchKickTime)
					switchKickTimer 	= StaticVariables.switchKickTime;
			}
		}

		// The sprint tutorial step finishes once boost is in use and more than half of boostTime
		// has been spent.
		if (GlobalManager.instance.isTutorial && GameManager.instance.tutorialPhase == TutorialPhase.Sprint)
		{
			if (tuseBoost && boostTimer < StaticVariables.boostTime * 0.5f)
			{
				GameManager.instance.tutorialPhase = TutorialPhase.Kick;
				StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.soundWhistle, Vector3.zero, 0.5f));
			}
		}


		// Inputs are reduced to -1, 0 or 1, since tmin is 1 and tmax is -1. For example, an input
		// of 5 becomes 1.
		if (inputHorizontal > 0)
			inputHorizontal				= (int)tmin;
		else if (inputHorizontal < 0)
			inputHorizontal				= (int)tmax;

		if (inputVertical > 0)
			inputVertical				= (int)tmin;
		else if (inputVertical < 0)
			inputVertical				= (int)tmax;

		
		// Racing modes skip ramping: speed jumps straight to ±tgc, or 1.5 × tgc when boosting
		// forward in fast mode.
		if (GameManager.instance.isRacing || GameManager.instance.isRacingBall)
		{
			speedVertical 				= 0;
			if (inputVertical > 0)
			{
				if (GameManager.instance.fastMode && tuseBoost)
					speedVertical 		= tgc * 1.5f;
				else
					speedVertical 		= tgc;
			}
			else if (inputVertical < 0)
				speedVertical 			= -tgc;
			
			speedHorizontal 			= 0;
			if (inputHorizontal > 0)
				speedHorizontal 		= tgc;
			else if (inputHorizontal < 0)
				speedHorizontal 		= -tgc;
		}
		else
		{
			// With no input, or input against the motion, speed moves toward 0 by deceleration ×
			// tdc × dt without passing 0.
			if (inputHorizontal == 0 || inputHorizontal * speedHorizontal < 0)
			{
				if (speedHorizontal > 0)
				{
					speedHorizontal 	-= deceleration * tdc * PredictionManager.instance.normalFixedDeltaTime;
					if (speedHorizontal < 0)
						speedHorizontal = 0;
				}
				else if (speedHorizontal < 0)
				{
					speedHorizontal 	+= deceleration * tdc * PredictionManager.instance.normalFixedDeltaTime;
					if (speedHorizontal > 0)
						speedHorizontal = 0;
				}
			
				// Outside hockey, opposing input zeroes speed at once so the reversal starts from
				// rest. Hockey keeps the slowed speed and turns gradually.
				if (!GameManager.instance.isHockey)
				{
					if (inputHorizontal * speedHorizontal < 0)
					speedHorizontal 	= 0;
				}
			}
			// Acceleration toward the input side, capped at speedHorizontalMax × tgc.
			if (inputHorizontal != 0)
			{
				if (inputHorizontal > 0)
				{
					speedHorizontal 	+= acceleration * tac * PredictionManager.instance.normalFixedDeltaTime;
					if (speedHorizontal > speedHorizontalMax * tgc)
						speedHorizontal = speedHorizontalMax * tgc;
				}
				else if (inputHorizontal < 0)
				{
					speedHorizontal 	-= acceleration * tac * PredictionManager.instance.normalFixedDeltaTime;
					if (speedHorizontal < -speedHorizontalMax * tgc)
						speedHorizontal = -speedHorizontalMax * tgc;
				}
			}
			
			if (inputVertical == 0 || inputVertical * speedVertical < 0)
			{
				if (speedVertical > 0)
				{
					speedVertical 		-= deceleration * tdc * PredictionManager.instance.normalFixedDeltaTime;
					if (speedVertical < 0)
						speedVertical 	= 0;
				}
				else if (speedVertical < 0)
				{
					speedVertical 		+= deceleration * tdc * PredictionManager.instance.normalFixedDeltaTime;
					if (speedVertical > 0)
						speedVertical 	= 0;
				}
				
				if (!GameManager.instance.isHockey)
				{
					if (inputVertical * speedVertical < 0)
						speedVertical 	= 0;
				}
			}
			if (inputVertical != 0)
			{
				if (inputVertical > 0)
				{
					// Boosting forward: above the normal cap, acceleration grows by
					// boostAccelerationFactor, and the overall cap becomes boostMaxSpeed × tgc.
					if (GameManager.instance.fastMode && tuseBoost)
					{
						if (speedVertical > speedVerticalMax * tgc)
							speedVertical += (acceleration * StaticVariables.boostAccelerationFactor) * tac * PredictionManager.instance.normalFixedDeltaTime;
						else
							speedVertical += (acceleration) * tac * PredictionManager.instance.normalFixedDeltaTime;
						
						var tmb	= StaticVariables.boostMaxSpeed * tgc;
						if (speedVertical > tmb)
							speedVertical = tmb;
					}
					else
					{
						// Fast mode without boost: any leftover speed above the normal cap bleeds
						// off, faster by boostDecelerationFactor outside hockey, but never below
						// the cap.
						if (GameManager.instance.fastMode && tuseBoost == false)
						{
							if (speedVertical > speedVerticalMax * tgc)
							{
								if (GameManager.instance.isHockey == false)
									speedVertical -= (deceleration * StaticVariables.boostDecelerationFactor) * tdc * PredictionManager.instance.normalFixedDeltaTime;
								else
									speedVertical -= (deceleration) * tdc * PredictionManager.instance.normalFixedDeltaTime;
								
								if (speedVertical < speedVerticalMax * tgc)
									speedVertical = speedVerticalMax * tgc;
							}
						}

						// Ordinary forward acceleration up to speedVerticalMax × tgc. It is
						// skipped while the speed is still above the cap.
						if (speedVertical <= speedVerticalMax * tgc)
						{
							speedVertical += acceleration * tac * PredictionManager.instance.normalFixedDeltaTime;
							if (speedVertical > speedVerticalMax * tgc)
								speedVertical = speedVerticalMax * tgc;
						}
					}
				}
				else if (inputVertical < 0)
				{
					speedVertical 		-= acceleration * tac * PredictionManager.instance.normalFixedDeltaTime;
					if (speedVertical < -speedVerticalMax * tgc)
						speedVertical 	= -speedVerticalMax * tgc;
				}
			}
		}
		
		
		Vector3 force 					= new Vector3();

		if (GameManager.instance.isRacing)
		{
			// Racing damps velocity by 0.5% per step and pushes along local z only while jump is
			// released. The jump button brakes further down.
			rigidbodyCache.velocity 	= rigidbodyCache.velocity * 0.995f;
		
			if ((inputJump & ButtonState.Pressed) == 0)
			{
				force 					= new Vector3(0, 0, speedVertical);
				rigidbodyCache.AddRelativeForce(force, ForceMode.Force);
			}
		}
		else
		{
			// The force points along (tsh, tsv) with magnitude max(|tsh|, |tsv|), so diagonals are
			// no faster than one axis. For example, tsh = 3 and tsv = 4 give len 25, tft 0.2 and
			// force (2.4, 0, 3.2), magnitude 4 rather than 5.
			float tsh					= speedHorizontal * celebrationHorizontalBoost;
			float tsv					= speedVertical * celebrationVerticalBoost;
			
			float itsh					= tsh;
			float itsv					= tsv;
			if (itsh < 0)
				itsh 					*= -1;
			if (itsv < 0)
				itsv 					*= -1;
			
			float len 					= tsh * tsh + tsv * tsv;
			if (len > Mathf.Epsilon)
			{
				float tft				= 1 / Mathf.Sqrt( len );
				force.x 				= tsh * tft * Mathf.Max(itsh, itsv);
				force.y 				= 0;
				force.z 				= tsv * tft * Mathf.Max(itsh, itsv);
			}
			else
			{
				force.x 				= 0;
				force.y 				= 0;
				force.z 				= 0;
			}

			if (GameManager.instance.isUrbanBeta && 
				(GameManager.instance.isRacing == false && GameManager.instance.isBasketball == false && GameManager.instance.isHockey == false && 
				 GameManager.instance.isHandball == false && GameManager.instance.isRoyale == false && GameManager.instance.isRacingBall == false))
			{
				force.x *= closeBallSlowDownFactor;
				force.z *= closeBallSlowDownFactor;
			}

			// Hockey never lets the body move upward and pins its height to a fixed y every step.
			if (GameManager.instance.isHockey)
			{
				if (tvy > 0)
					tvy 				= 0;

				if (rigidbodyCache.position.y != -0.136692f)
					rigidbodyCache.position = new Vector3(rigidbodyCache.position.x, -0.136692f, rigidbodyCache.position.z);
			}

			// Racing-ball mode damps x and z velocity by 2.5% per step, adds a continuous force,
			// and then restores the vertical velocity saved earlier.
			if (GameManager.instance.isRacingBall)
			{
				var trvz					= rigidbodyCache.velocity.z * 0.975f;
				rigidbodyCache.velocity 	= new Vector3(rigidbodyCache.velocity.x, rigidbodyCache.velocity.y, trvz);
				var trvx					= rigidbodyCache.velocity.x * 0.975f;
				rigidbodyCache.velocity 	= new Vector3(trvx, rigidbodyCache.velocity.y, rigidbodyCache.velocity.z);
				rigidbodyCache.AddRelativeForce(force, ForceMode.Force);
				
				var tvyy					= tvy;
				rigidbodyCache.velocity 	= new Vector3(rigidbodyCache.velocity.x, tvyy, rigidbodyCache.velocity.z);
			}
			else
			{
				// Other modes rebuild velocity every step: everything but the vertical part is
				// dropped, and the force is applied as a velocity change in the player's facing.
				rigidbodyCache.velocity = new Vector3(0, tvy, 0);
				rigidbodyCache.AddRelativeForce(force, ForceMode.VelocityChange);
			}
		}



		if (GameManager.instance.isRacing)
		{
			// In racing the jump button instead removes 1% of velocity per step.
			if ((inputJump & ButtonState.Pressed) != 0)
				rigidbodyCache.velocity	= rigidbodyCache.velocity * 0.99f;
		}
		else
		{
			// A jump starts only on a step where canJump was set, and records the height it starts
			// from.
			if (canJump && !canIncreaseJump && (inputJump & ButtonState.Pressed) != 0)
			{
				canIncreaseJump 			= true;
				jumpStartY 					= rigidbodyCache.position.y;
			}
		
			// While held, vertical velocity becomes max(tvy, 0) + jumpPower × dt. With jumpPower
			// 25 that adds 25 × dt per step, until the body rises 0.45 or sinks below the start.
			if (canIncreaseJump && (inputJump & ButtonState.Pressed) != 0)
			{
				var tvvy				 	= tvy;
				if (tvy < 0)
					tvvy 					= 0;

				rigidbodyCache.velocity 	= new Vector3(rigidbodyCache.velocity.x, 
															tvvy + jumpPower * PredictionManager.instance.normalFixedDeltaTime, 
															rigidbodyCache.velocity.z);
			
				if (rigidbodyCache.position.y - jumpStartY >= maxJumpDistance || rigidbodyCache.position.y < jumpStartY)
				{
					canIncreaseJump 		= false;
					canJump 				= false;
					if (currentPlayerIndex >= 0)
						GameManager.instance.players[currentPlayerIndex].canJump = canJump;
				}
			}
			// Releasing the button ends the jump, so a fresh ground contact is needed for the next
			// one.
			if ((inputJump & ButtonState.Pressed) == 0)
			{
				canIncreaseJump 		= false;
				canJump 				= false;
			}

			// The grounded flag lasts one step, and the players entry mirrors it.
			canJump 					= false;
			if (currentPlayerIndex >= 0)
				GameManager.instance.players[currentPlayerIndex].canJump = canJump;
		}

		// Pending-kick retry: within kickPowerHoldTime, each ball is tried again and the retry
		// ends once any ball's canKick bit is set.
		if (kickPowerHoldTimer >= 0)
		{
			kickPowerHoldTimer 			+= PredictionManager.instance.normalFixedDeltaTime;
			if (kickPowerHoldTimer <= StaticVariables.kickPowerHoldTime)
			{
				bool texecuted			= false;
				for (int t = 0; t < GameManager.instance.currentBallsCount; t++)
				{
					// The stored positions are only used on the host for a predicted remote player
					// with a stored player position. The other path only kicks balls whose canKick
					// bit is already set.
					if (Network.isClient || currentPlayerIndex <= 0 || !GameManager.instance.players[currentPlayerIndex].usePrediction || !kickPowerHoldUsePlayerPosition)
					{
						if ((canKick & (1 << (t & 0x1f))) != 0)
							KickNowServerOneBall(kickPowerHoldPower, kickPowerHoldCurvePower, kickHoldOldShift, t);
					}
					else
					{
						// canKick is cleared once per retry so the bits reflect only this step's
						// position-based checks.
						if (t == 0)
							canKick 		= 0;

						KickNowServerOneBall(kickPowerHoldPower, kickPowerHoldCurvePower, kickHoldOldShift, true, kickPowerHoldBallPositions[t], kickPowerHoldPlayerPosition, t);
					}

					if ((canKick & (1 << (t & 0x1f))) != 0)
						texecuted 			= true;
				}

				if (texecuted)
					kickPowerHoldTimer 		= -1;
			}
			else
				kickPowerHoldTimer 			= -1;
		}

		// Ball sports get their service step from every player's FixedUpdate.
		if (GameManager.instance.isBasketball || GameManager.instance.isHockey || GameManager.instance.isHandball)
			GameManager.instance.BasketballServiceFixedUpdate(false);
	}

	/// <summary>
	/// Puts the camera back at the captured height and rotation. It relies on Prepare having run,
	/// or the defaults stay zero.
	/// </summary>
	public virtual void ResetCamera()
	{
		if (cameraObject)
		{
			cameraObject.transform.localPosition 	= new Vector3( cameraObject.transform.localPosition.x, baseCameraY, cameraObject.transform.localPosition.z );
			cameraObject.transform.localRotation 	= defaultCameraRotation;
		}
	}


	// forward kick
	public virtual void KickNow(float kickPower, float kickCurvePower, bool oldShift, 
		bool useBallPosition, Vector3[] ballPosition, Vector3 playerPosition)
	{
		// CanKick returns a bitmask of the balls in reach, with bit t for ball t. Each of those
		// balls is kicked. If none is, the kick is stored with the timer at 0 so FixedUpdate
		// retries it.
		var tmy							= GameManager.instance.FindPlayerIndex(gameObject);
		var texecuted					= false;

		// Without supplied positions, the live rigidbody positions are gathered, and an array is
		// allocated when none was passed.
		if (useBallPosition == false)
		{
			if (ballPosition == null)
				ballPosition 			= new Vector3[StaticVariables.ballObjectsMax];

			for (int t = 0; t < GameManager.instance.currentBallsCount; t++)
			{
				playerPosition 			= rigidbodyCache.position;
				ballPosition[t] 		= GameManager.instance.ballObjects[t].ballObjectRigidbody.position;
			}
		}

		// The model's height offset is added so reach is measured from the model, not from the
		// rigidbody origin.
		var tkicy						= GameManager.instance.CanKick(playerPosition + new Vector3(0, heroYOffset, 0), useBallPosition, ballPosition, tmy);
		if (tkicy != 0)
		{
			for (int t = 0; t < GameManager.instance.currentBallsCount; t++)
			{
				if ((tkicy & (1 << (t & 0x1f))) != 0)
				{
					KickNowServerOneBall(kickPower, kickCurvePower, oldShift, useBallPosition, ballPosition[t], playerPosition, t);
					texecuted 			= true;
				}
			}
		}


		if (texecuted)
			kickPowerHoldTimer 			= -1;
		else
		{
			kickPowerHoldTimer 			= 0;
			kickPowerHoldPower			= kickPower;
			kickPowerHoldCurvePower		= kickCurvePower;
			kickHoldOldShift			= oldShift;
		}
	}

	/// <summary>
	/// Network entry point: always uses live positions.
	/// </summary>
	[RPC]
	public virtual void KickNow(float kickPower, float kickCurvePower, bool oldShift)
	{
		KickNow(kickPower, kickCurvePower, oldShift, false, null, Vector3.zero);
	}


	/// <summary>
	/// Kicks one ball using live positions.
	/// </summary>
	public virtual void KickNowServerOneBall(float kickPower, float kickCurvePower, bool oldShift, int ballObjectNumber)
	{
		KickNowServerOneBall(kickPower, kickCurvePower, oldShift, false, Vector3.zero, Vector3.zero, ballObjectNumber);
	}

	/// <summary>
	/// Applies one kick to one ball. Negative power means a lifted lock kick; in fast mode a weak,
	/// fully curved lock kick becomes a switch kick. The call also sets the ball's canKick bit and
	/// updates stats, sound, network and match state.
	/// </summary>
	public virtual void KickNowServerOneBall(float kickPower, float kickCurvePower, bool oldShift, 
		bool useBallPosition, Vector3 ballPosition, Vector3 playerPosition, int ballObjectNumber)
	{
		// Royale never applies kicks.
		if (GameManager.instance.isRoyale)
			return;

		if (GameManager.instance.isHockey || GameManager.instance.isHandball)
		{
			if (kickPower < 0)
				return;
		}

		// The caller's values are kept for the server retry at the end, before they get scaled
		// below.
		float tokickPower				= kickPower;
		float tokickCurvePower			= kickCurvePower;


		Rigidbody tballObjectRigidbody 	= GameManager.instance.ballObjects[ballObjectNumber].ballObjectRigidbody;

		bool checkForLockBall			= false;

		// btkp halves lock-kick power. bhkp is the weak-kick threshold and the power given to lock
		// kicks; in fast mode it is kickPowerMax × 0.25.
		float btkp						= 0.5f;
		float bhkp						= 3;
		if (GameManager.instance.fastMode)
			bhkp						= StaticVariables.kickPowerMax * btkp * 0.5f;

		bool isFightingMove				= false;
		bool isFreezeKickPowerRange		= false;

		bool checkTackleAnim			= false;
		float ctatpk					= 1.3f;

		// Racing-ball mode drops curve and multiplies power by 1.3. Elsewhere a negative power
		// turns into a lock kick, for example -6 becomes 3.
		if (GameManager.instance.isRacingBall)
		{
			checkForLockBall 			= false;

			kickCurvePower 				= 0;

			kickPower 					*= ctatpk;
		}
		else if (kickPower < 0)
		{
			kickPower 					*= -1;
			kickPower 					*= btkp;
			checkForLockBall 			= true;
		}

		if (GameManager.instance.isUrbanBeta)
		{
		}

		bool tcanKicy					= false;

		// Reported positions are pulled toward the real ones so they lie within the allowed
		// distance, keeping their direction. For example, with a limit of 1, a point reported 3
		// units off is moved to 1 unit off.
		if (useBallPosition)
		{
			if (Vector3.Distance(ballPosition, tballObjectRigidbody.position) > StaticVariables.useBallPositionDistance)
				ballPosition 			= tballObjectRigidbody.position + (ballPosition - tballObjectRigidbody.position).normalized * StaticVariables.useBallPositionDistance;

			if (Vector3.Distance(playerPosition, rigidbodyCache.position) > StaticVariables.usePlayerPositionDistance)
				playerPosition 			= rigidbodyCache.position + (playerPosition - rigidbodyCache.position).normalized * StaticVariables.usePlayerPositionDistance;
			
			tcanKicy 					= GameManager.instance.CanKickOneBall(playerPosition + new Vector3(0, heroYOffset, 0), true, ballPosition, 
				GameManager.instance.FindPlayerIndex(gameObject), ballObjectNumber);
		}
		else
			tcanKicy 					= GameManager.instance.CanKickOneBall(rigidbodyCache.position + new Vector3(0, heroYOffset, 0), 
					GameManager.instance.FindPlayerIndex(gameObject), ballObjectNumber);

		// The reach bit is set even when the kick itself is skipped for zero power or pause.
		if (tcanKicy)
			canKick 					|= (1 << (ballObjectNumber & 0x1f));


		if (tcanKicy && kickPower > 0 && GameManager.instance.isPaused == false)
		{
			if (GameManager.instance.isRacingBall)
			{
				if (kickPower > kickPowerMax * ctatpk)
					kickPower 			= kickPowerMax * ctatpk;
			}
			else if (kickPower > kickPowerMax)
				kickPower 				= kickPowerMax;

			if (kickCurvePower < -kickCurvePowerMax)
				kickCurvePower 			= -kickCurvePowerMax;
			if (kickCurvePower > kickCurvePowerMax)
				kickCurvePower 			= kickCurvePowerMax;

			// This boost comes after the clamp, so the final power can exceed kickPowerMax.
			if (StaticVariables.balls[GameManager.instance.currentBallIndex] == "Low Ball")
				kickPower 				*= 1.3f;

			// The default direction points from the player to the ball, using the reported
			// positions when they are in use.
			Vector3 tdir 				= tballObjectRigidbody.position - rigidbodyCache.position;
			if (useBallPosition)
				tdir 					= ballPosition - playerPosition;

			Vector3 tposit				= rigidbodyCache.position;
			if (useBallPosition)
				tposit 					= playerPosition;
			// Above shiftHeightLimit there are no lock kicks. Below it, a lock kick that is weak
			// and has near-maximum curve becomes a bhkp-power kick.
			if (tposit.y >= StaticVariables.shiftHeightLimit)
				checkForLockBall		= false;
			else if (kickPower <= bhkp && Mathf.Abs(kickCurvePower) >= kickCurvePowerMax - 0.1f)
			{
				if (checkForLockBall)
				{
					kickPower 				= bhkp;
					checkForLockBall 		= false;

					// A switch kick needs enough switch timer. It spends its share and then kicks
					// sideways along the cross product of the flat direction and the curve, plus a
					// forward part of 0.45 × |curve|, so the sign of the curve picks the side.
					if (GameManager.instance.fastMode && switchKickTimer >= StaticVariables.switchKickTime * StaticVariables.switchKickRequiredPercentage)
					{
						if (switchKickTimer >= StaticVariables.switchKickTime * StaticVariables.switchKickDecreasePercentage)
							switchKickTimer -= StaticVariables.switchKickTime * StaticVariables.switchKickDecreasePercentage;
						else
							switchKickTimer = 0;

						if (switchKickTimer < 0)
							switchKickTimer = 0;

						kickCurvePower 			*= 1;
						kickPower 				= 0; 										// changing tactics
						kickPower 				= 3.5f;									// normal
						Vector3 tflatDir 		= new Vector3(tdir.x, 0, tdir.z);
						tflatDir.Normalize();
						tdir 					= Vector3.Cross(tflatDir, Vector3.up * kickCurvePower);
						tdir 					+= tflatDir * Mathf.Abs(kickCurvePower) * 0.45f;

						// Finishing the switch-kick tutorial marks it done and saves the options.
						if (GlobalManager.instance.isTutorial && GameManager.instance.tutorialPhase == TutorialPhase.SwitchKick)
						{
							GameManager.instance.tutorialPhase 		= TutorialPhase.Finished;
							GameManager.instance.tutorialFinishedTimer = 0;

							GlobalManager.instance.tutorialDone 	= 1;
							GlobalManager.instance.SaveOptions();

							StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.soundWhistle, Vector3.zero, 0.5f));
						}
					}
				}
			}
			
		
			// Any lock kick still pending goes straight up, except in basketball, where it doubles
			// the power.
			if (checkForLockBall)
			{
				if (GameManager.instance.isBasketball)
					kickPower 				*= 2;
				else
					tdir 					= Vector3.up;
			}

			// Basketball frees the ball and fixes the shot direction relative to the player's
			// facing: forward with 0.5 up, or 0.25 up for a lock kick.
			if (GameManager.instance.isBasketball)
			{
				tballObjectRigidbody.constraints 	= 0;
				tballObjectRigidbody.mass 			= 1;

				if (checkForLockBall == false)
				{
					tdir 				= transformCache.TransformDirection(new Vector3(0, 0.5f, 1));
					kickPower 			*= 1;
				}
				else
					tdir 				= transformCache.TransformDirection(new Vector3(0, 0.25f, 1));

				if (GameManager.instance.isBallEnded == 0)
					GameManager.instance.isBallEnded = 1;
			}

			// Hockey keeps the puck from tipping over, sets its mass by name, and shoots it
			// forward with a lift taken from the player's vertical velocity.
			if (GameManager.instance.isHockey)
			{
				tballObjectRigidbody.constraints = (RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ);

				if (GameManager.instance.currentBallIndex >= 0 && StaticVariables.balls[GameManager.instance.currentBallIndex] == "Hockey Puck")
					tballObjectRigidbody.mass	= 0.8f;
				else if (GameManager.instance.currentBallIndex >= 0 && StaticVariables.balls[GameManager.instance.currentBallIndex] == "Fire Hockey Puck")
					tballObjectRigidbody.mass	= 0.5f;
				else
					tballObjectRigidbody.mass	= 1;

				if (checkForLockBall == false)
					tdir 				= transformCache.TransformDirection(new Vector3(0, rigidbodyCache.velocity.y * 0.05f, 1));
			}

			if (GameManager.instance.isHandball)
			{
				tballObjectRigidbody.constraints	= 0;
				tballObjectRigidbody.mass			= 1;

				tdir 					= transformCache.TransformDirection(new Vector3(0, 0.2f + rigidbodyCache.velocity.y * 0.05f, 1));
				kickPower 				*= 1;

				GameManager.instance.prevLastTouchTime 	= 0;
			}

			// Marks the kick in the prediction history. A kick replayed from a pending hold is
			// written to the previous frame's entry.
			if (Network.isClient && PredictionManager.instance.counter >= 0 && PredictionManager.instance.oneFrameSimulation == false)
			{
				if (PredictionManager.instance.counter > 0 && kickPowerHoldTimer != -1.0f)
					PredictionManager.instance.currentBallStates[PredictionManager.instance.counter - 1].ballStateHelper[ballObjectNumber].localKickThisFrame = true;
				else
					PredictionManager.instance.currentBallStates[PredictionManager.instance.counter].ballStateHelper[ballObjectNumber].localKickThisFrame = true;
			}



			if (GameManager.instance.isUrbanBeta)
			{
			}


			// fire
			if (GameManager.instance.isFireStadium)
				kickPower 				*= StaticVariables.kickFireFactor;


			// The velocity change is power divided by mass along the direction. For example, a
			// puck of mass 0.5 gains twice the speed of mass 1.
			tballObjectRigidbody.velocity 	= tballObjectRigidbody.velocity + 
							tdir.normalized * kickPower / tballObjectRigidbody.mass;

			// The fast-mode speed cap does not apply to racing ball or the fire stadium.
			if (GameManager.instance.fastMode)
			if (GameManager.instance.isRacingBall == false && GameManager.instance.isFireStadium == false &&
				tballObjectRigidbody.velocity.sqrMagnitude > StaticVariables.ballSpeedLimit * StaticVariables.ballSpeedLimit)
				tballObjectRigidbody.velocity = tballObjectRigidbody.velocity.normalized * StaticVariables.ballSpeedLimit;

			// The fire factor is removed again from vertical speed, so only the horizontal part
			// keeps the boost.
			if (GameManager.instance.isFireStadium)
				tballObjectRigidbody.velocity = new Vector3(tballObjectRigidbody.velocity.x, 
					tballObjectRigidbody.velocity.y / StaticVariables.kickFireFactor, 
					tballObjectRigidbody.velocity.z);


			// In these sports the ball also inherits the player's velocity.
			if (GameManager.instance.isBasketball)
				tballObjectRigidbody.velocity 	= tballObjectRigidbody.velocity + rigidbodyCache.velocity;
			else if (GameManager.instance.isHockey)
				tballObjectRigidbody.velocity 	= tballObjectRigidbody.velocity + rigidbodyCache.velocity;
			else if (GameManager.instance.isHandball)
				tballObjectRigidbody.velocity 	= tballObjectRigidbody.velocity + rigidbodyCache.velocity;
			
			if (isFightingMove)
			{
				GameManager.instance.ballObjects[ballObjectNumber].ballObjectBallComponent.curveVelocity 
												= Vector3.up * (kickPower * 2 + 1000);
				tballObjectRigidbody.angularVelocity 	= tballObjectRigidbody.angularVelocity * 0.33f;
			}
			else if (checkTackleAnim)
			{
				if (tdir.y > 0.25f && tdir.y < 0.35f)
				{
					GameManager.instance.ballObjects[ballObjectNumber].ballObjectBallComponent.curveVelocity 
						= Vector3.up * (kickCurvePower + (kickCurvePower <= 0 ? -2000 : 2000));
					tballObjectRigidbody.angularVelocity 	= tballObjectRigidbody.angularVelocity * 0.33f;
				}
			}
			else
			{
				// Curve is stored on the ball component and also added as spin about the up axis,
				// with the opposite sign and times 5, both scaled in the fire stadium.
				GameManager.instance.ballObjects[ballObjectNumber].ballObjectBallComponent.curveVelocity 
					= Vector3.up * kickCurvePower;
				if (GameManager.instance.isFireStadium)
					GameManager.instance.ballObjects[ballObjectNumber].ballObjectBallComponent.curveVelocity 
						= GameManager.instance.ballObjects[ballObjectNumber].ballObjectBallComponent.curveVelocity * StaticVariables.kickFireFactor;

				tballObjectRigidbody.angularVelocity 	= tballObjectRigidbody.angularVelocity + 
					Vector3.up * -kickCurvePower * 5 * (!GameManager.instance.isFireStadium ? 1.0f : StaticVariables.kickFireFactor);
			}

			// A lock kick during the vertical-kick tutorial step moves the tutorial on to the
			// switch kick.
			if (GlobalManager.instance.isTutorial && GameManager.instance.tutorialPhase == TutorialPhase.VerticalKick)
			{
				if (checkForLockBall == true)
				{
					GameManager.instance.tutorialPhase = TutorialPhase.SwitchKick;
					StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.soundWhistle, Vector3.zero, 0.5f));
				}
			}

			
			
			// sound
			float tsKickPower 				= (float)kickPower / kickPowerMax;

			// Volume is power over kickPowerMax. For example, half of the maximum plays at 0.5.
			StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.soundBallKick, 
				GameManager.instance.ballObjects[ballObjectNumber].ballObject.transform.position, tsKickPower));


			// A predicting client records where and when its own kick sound played.
			if (Network.isClient && GameManager.instance.localPlayerIndex >= 0 && 
				GameManager.instance.players[GameManager.instance.localPlayerIndex].team != Team.Spec && PredictionManager.instance.usePrediction)
			{
				PredictionManager.instance.lastLocalPlayerKickSoundPosition = GameManager.instance.ballObjects[ballObjectNumber].ballObject.transform.position;
				PredictionManager.instance.lastLocalPlayerKickSoundTime 	= Time.unscaledTime;
			}
		
			if (Network.isServer)
			{
				// The server tells the other peers to play the kick sound at the ball with the
				// same volume.
				NetworkManager.instance.networkView2.RPC("U", RPCMode.Others, 
					(int)1, GameManager.instance.ballObjects[ballObjectNumber].ballObject.transform.position, tsKickPower);
			}
		
			
			// The first kick after a centre restart removes the blocker and syncs score and time.
			if (GameManager.instance.isAtCenter)
			{
				GameManager.instance.isAtCenter 	= false;
		
				if (GameManager.instance.blocker)
					GameManager.instance.blocker.SetActiveRecursively(false);
		
				GameManager.instance.SyncScores();
		
				GameManager.instance.SyncTime();
			}
		
		
			int tplayerIndex					= -1;
			// For the kicker's team entry: records the last toucher's nick, switches the hot floor
			// side on volleyball stadiums, and counts the touch and kick in stats.
			for (int t = 0; t < GameManager.instance.players.Length; t++)
			{
				if (GameManager.instance.players[t].@object == gameObject)
				{
					if (GameManager.instance.players[t].team == Team.Red)
					{
						GameManager.instance.lastTouchPlayerRedName 	= GameManager.instance.players[t].nick;
		
						if (StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] == "Volleyball" || 
							StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] == "Volleyball Night")
							GameManager.instance.ChangeFloorHot(false, 0);
					}
					else if (GameManager.instance.players[t].team == Team.Blue)
					{
						GameManager.instance.lastTouchPlayerBlueName 	= GameManager.instance.players[t].nick;
		
						if (StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] == "Volleyball" || 
							StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] == "Volleyball Night")
							GameManager.instance.ChangeFloorHot(true, 0);
					}
					
					if (GameManager.instance.players[t].team == Team.Red || GameManager.instance.players[t].team == Team.Blue)
					{
						StatsManager.instance.AddBallTouchPlayerIndex(t, true, true);
		
						StatsManager.instance.AddBallKickPlayerIndex(t);
		
						tplayerIndex 							= t;
					}
		
					break;
				}
			}
		
			// After a kick, no one counts as the last toucher and the ball is no longer caught.
			GameManager.instance.ChangeLastTouchIndex(-1);
		
			GameManager.instance.ballCatched 	= false;
		
			// The shot effect threshold is measured on lock kicks before their halving. For
			// example, a lock kick now at 4 counts as 8.
			var ttokickPower					= kickPower;
			if (checkForLockBall)
				ttokickPower					= ttokickPower / btkp;

			if (ttokickPower >= kickPowerMax * StaticVariables.shotEffectPercentActivate && tplayerIndex >= 0)
				ShopManager.instance.ActivateEffect(tplayerIndex, -1, ItemType.ShotEffect);
		}
		else if (tcanKicy == false)
		{
			// When the reported positions fail the reach check on the server, the kick is retried
			// with live positions. That call passes useBallPosition false, so it cannot recurse
			// again.
			if (Network.isServer)
			{
				if (useBallPosition)
					KickNowServerOneBall(tokickPower, tokickCurvePower, oldShift, ballObjectNumber);
			}
		}
	}


	/// <summary>
	/// Tests for ground under the feet. A thin box is cast 0.02 down from just above the feet,
	/// ignoring triggers and the built-in Ignore Raycast layer (mask -5 clears layer 2).
	/// </summary>
	public virtual bool CheckCanJump()
	{
		float tdist 					= 0.01f;

		Vector3 torigin 				= rigidbodyCache.position + new Vector3(0, 0.1f + 0.1671932f, 0);
		Vector3 tdir					= new Vector3(0, -1, 0);
		
		int thitCount 					= Physics.BoxCastNonAlloc(torigin, new Vector3(0.5f, 0.1175f - tdist, 0.5f),
										tdir, GameManager.instance.raycastHitBuffer, rigidbodyCache.rotation, tdist * 2, -5, QueryTriggerInteraction.Ignore);
		
		if (thitCount > 0)
		{
			for (int i = 0; i < thitCount; i++ )
			{
				// A hit counts if it is another body with a surface tilted less than 60 degrees
				// from up (dot > 0.5), and its point is not more than 0.03 above the cast origin.
				if (GameManager.instance.raycastHitBuffer[i].rigidbody != rigidbodyCache &&
					Vector3.Dot(GameManager.instance.raycastHitBuffer[i].normal, Vector3.up) > 0.5f)
					if (GameManager.instance.raycastHitBuffer[i].point.y - 0.03f <= torigin.y)
					return true;
			}
		}

		return false;
	}


	/// <summary>
	/// Sets canJump on the first contact whose normal points mostly up and that lies no more than
	/// 0.03 above the model, and mirrors it into the matching players entries.
	/// </summary>
	public virtual void NOTUSED_OnCollisionStay(Collision collision) {
		foreach (ContactPoint contact in collision.contacts)
		{
			if (contact.normal.y > 0.5f)
				if (contact.point.y - 0.03f <= heroModelObject.transform.position.y)
				{
					canJump = true;

					for (int i = 0; i < GameManager.instance.players.Length; i++)
					{
						if (GameManager.instance.players[i].@object == gameObject)
						{
							GameManager.instance.players[i].canJump = canJump;
						}
					}
					break;
				}
		}
	}
}
