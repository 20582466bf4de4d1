/*
 * Keeps a client's predicted physics close to the server by re-simulating fixed steps and
 * smoothing what is drawn. On the server, FixedUpdate drives each player's hero from buffered
 * network inputs picked by frame number. On a predicting client, StartSimulation sets
 * Time.timeScale to 100 so one rendered frame holds many FixedUpdate calls: each call restores a
 * saved state, physics advances, and the result is saved into current, tmp and then finished or
 * oneFrame histories. EndSimulationService or EndNoSimulation ends the run once globalMsec is
 * reached. Update then interpolates drawn balls and players between finished states, pulling from
 * one-frame predictions. Every msec counts fixed steps.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using Array = System.Array;

/// <summary>
/// Awake stores the first component in the static instance field and allocates its buffers only for
/// that one; the methods below read shared state through instance or this interchangeably because
/// both refer to the same object.
/// </summary>
[Serializable]
public class PredictionManager : MonoBehaviour
{
	/// <summary>
	/// Ball correction factor applied when both finished states around the drawn frame move at 3.5
	/// or more: Update multiplies the displayed ball speed by it to get how far per second the
	/// drawn ball may be pulled toward the finished path; slower balls use 1 instead.
	/// </summary>
	public float testCorrectionFactorBall = 0.6f;
	/// <summary>
	/// Remote-player factor used by Update when the two bracketing finished positions differ by at
	/// least 0.005 horizontally; a standing remote player uses 1 and the local player uses
	/// testCorrectionFactorLocalPlayer. It scales how fast drawn endpoints move from one-frame
	/// toward finished positions.
	/// </summary>
	public float testCorrectionFactorPlayer = 0.3f;
	/// <summary>
	/// Correction factor for the local player, so its drawn position is pulled toward finished
	/// states ten times faster than the base horizontal speed limit.
	/// </summary>
	private float testCorrectionFactorLocalPlayer = 10f;
	[NonSerialized]
	public float testYBallFactor = 1f;
	/// <summary>
	/// Copied into playerDistanceCorrectionFactorY for every ball pass in Update and used as the
	/// multiplier on each player's vertical correction speed.
	/// </summary>
	public float testCorrectionFactorPlayerY = 0.5f;
	/// <summary>
	/// Blend weight for the displayed ball velocity, from the one-frame prediction at 0 to the
	/// finished state at 1; Update forces it to 0 while a remote collision window is open and
	/// otherwise sets it to testBallVelocityLerpFactor.
	/// </summary>
	[NonSerialized]
	public float ballVelocityLerpFactor = 1f;
	public float testBallVelocityLerpFactor = 1f;
	public int artificalLagPackets;
	public float minusMsecFactor;
	/// <summary>
	/// Receives the clamped ballMinusMsec every time Update recomputes the ball display delay.
	/// </summary>
	public float readBallMinusMsec;
	/// <summary>
	/// When false, a client takes the same plain fixed-step branch as the server in both
	/// FixedUpdate and Update, so no re-simulation or interpolation runs.
	/// </summary>
	[NonSerialized]
	public bool usePrediction = true;
	/// <summary>
	/// Snapshot a run re-simulates from: PrepareNewPlayerState and PrepareNewBallState fill it, and
	/// FixedUpdate applies it to the physics objects at the counter 0 step of a run begun by
	/// StartSimulation, so it must be filled before that step.
	/// </summary>
	[NonSerialized]
	public CPlayerState[] preparedPlayerStates;
	[NonSerialized]
	public CBallState preparedBallState;
	[NonSerialized]
	public CInputState[] preparedPlayerInputStates;
	/// <summary>
	/// State Update derives for the drawn frame: the right-hand finished state with a blended
	/// velocity and corrected position, stamped with globalMsec. The one-frame extrapolation in
	/// FixedUpdate starts from it, and isDisplayedSet says whether it was refreshed since the last
	/// Update.
	/// </summary>
	[NonSerialized]
	public CPlayerState[] displayedPlayerStates;
	[NonSerialized]
	public CBallState displayedBallState;
	[NonSerialized]
	public CInputState[] displayedPlayerInputStates;
	[NonSerialized]
	public bool isDisplayedSet;
	/// <summary>
	/// Working state of the one-frame extrapolation; each step saves the physics result here with
	/// the previous stamp plus one before it is copied into the oneFrame history.
	/// </summary>
	[NonSerialized]
	public CPlayerState[] tmpPlayerStates;
	[NonSerialized]
	public CBallState tmpBallState;
	/// <summary>
	/// History of extrapolated states in ascending order of ball 0's frame stamp, with
	/// oneFrameValidStates entries; Update compares it with the finished history to decide how hard
	/// to pull drawn objects.
	/// </summary>
	[NonSerialized]
	public CPlayerStateArray[] oneFramePlayers;
	[NonSerialized]
	public CBallState[] oneFrameBallStates;
	[NonSerialized]
	public CInputState[] oneFramePlayerInputStates;
	[NonSerialized]
	public int oneFrameValidStates;
	/// <summary>
	/// Local inputs newest first at index 0, each stamped with the frame it belongs to; the array
	/// holds maxStates + 100 entries and validLocalPlayerInputStates counts the filled ones.
	/// </summary>
	[NonSerialized]
	public CInputState[] localPlayerInputStates;
	[NonSerialized]
	public int validLocalPlayerInputStates;
	/// <summary>
	/// Per player, network inputs kept newest first by a frame stamp that wraps every 30000;
	/// AddServerPlayerInput inserts into them and the server's FixedUpdate reads them.
	/// </summary>
	[NonSerialized]
	public CServerPlayerInputStateArray[] serverPlayerInputStates;
	/// <summary>
	/// Step index of the current accelerated run: -1 before its first step, then the index into the
	/// current arrays, so the state at index counter belongs to frame currentStartMsec + counter.
	/// Every way of ending a run sets it back to -1.
	/// </summary>
	[NonSerialized]
	public int counter = -1;
	[NonSerialized]
	public bool simulationStarted;
	/// <summary>
	/// Counter value seen by the last Update. FixedUpdate skips saving when counter still equals
	/// it, because Update already saved the physics for that step; the -2 reset value can never
	/// match a real counter.
	/// </summary>
	[NonSerialized]
	public int lastUpdateCounter = -2;
	[NonSerialized]
	public bool simulationStartedThisFrame;
	/// <summary>
	/// States of the run in progress indexed by counter; currentValidStates counts the filled ones
	/// and currentStartMsec is the frame of index 0.
	/// </summary>
	[NonSerialized]
	public CPlayerStateArray[] currentPlayers;
	[NonSerialized]
	public CBallState[] currentBallStates;
	[NonSerialized]
	public CInputState[] currentPlayerInputStates;
	[NonSerialized]
	public int currentValidStates;
	[NonSerialized]
	public ulong currentStartMsec;
	/// <summary>
	/// Start frame of the last StartSimulation; when a new run begins, globalMsec minus this value
	/// is pushed into the run-length history by AddSimMsec.
	/// </summary>
	[NonSerialized]
	public ulong lastCurrentStartMsec;
	/// <summary>
	/// Completed states kept in ascending order of ball 0's frame stamp, at most maxStates entries,
	/// with the oldest dropped when full. Update interpolates drawn objects between neighbouring
	/// entries of this history.
	/// </summary>
	[NonSerialized]
	public CPlayerStateArray[] finishedPlayers;
	[NonSerialized]
	public CBallState[] finishedBallStates;
	[NonSerialized]
	public CInputState[] finishedPlayerInputStates;
	[NonSerialized]
	public int finishedValidStates;
	[NonSerialized]
	public ulong finishedStartMsec;
	/// <summary>
	/// Current frame number in fixed steps, unscaledTime divided by normalFixedDeltaTime, brought
	/// up to date by the first FixedUpdate of each rendered frame. Every msec field in this class
	/// counts fixed steps on this scale rather than milliseconds.
	/// </summary>
	[NonSerialized]
	public ulong globalMsec;
	[NonSerialized]
	public ulong lastGlobalMsec;
	[NonSerialized]
	public ulong localPlayerMsec;
	[NonSerialized]
	public short localPlayerMinusFrames;
	/// <summary>
	/// Frames added to the start frame by StartSimulation; CorrectInputMsec subtracts them again
	/// when looking up the local input for that first frame.
	/// </summary>
	[NonSerialized]
	public short localPlayerMinusFramesUsed;
	/// <summary>
	/// Set true for ordinary fixed steps (server, replay, the counter -1 step) and false for the
	/// steps of an accelerated run.
	/// </summary>
	[NonSerialized]
	public bool executeNonSimulatedFixedUpdate;
	/// <summary>
	/// Set when a run ends; until Update clears it, client FixedUpdate calls return at once, so any
	/// further fixed steps in the same rendered frame change nothing.
	/// </summary>
	[NonSerialized]
	public bool doneThisFrame;
	/// <summary>
	/// Server step counter added to each player's last sent frame to get the input frame to apply;
	/// serverFrameCounter2 instead counts steps since the last Update and is zeroed there.
	/// </summary>
	[NonSerialized]
	public long serverFrameCounter;
	[NonSerialized]
	public long serverFrameCounter2;
	/// <summary>
	/// Raised by Update on the server when 20 or more fixed steps ran between two Updates.
	/// </summary>
	[NonSerialized]
	public bool resetByFrameCounter;
	/// <summary>
	/// One shared object returned by both GetLocalPlayerInput and GetServerPlayerInput; every
	/// lookup overwrites it, so a result must be used or copied before the next lookup.
	/// </summary>
	[NonSerialized]
	public CInputState inputStateTmp;
	[NonSerialized]
	public bool inputSent;
	/// <summary>
	/// False until the first FixedUpdate of a rendered frame has advanced globalMsec; Update clears
	/// it again at the end of the frame.
	/// </summary>
	[NonSerialized]
	public bool firstFrameDone;
	[NonSerialized]
	public float lastRotationY;
	/// <summary>
	/// Result objects reused by the search methods; each search overwrites the fields of the same
	/// object, so the returned value is only valid until the next search of that kind.
	/// </summary>
	[NonSerialized]
	public CInputIndexInfo serverInputIndexInfo;
	[NonSerialized]
	public CFinishedIndexInfo finishedIndexInfo;
	[NonSerialized]
	public CFinishedIndexInfo oneFrameIndexInfo;
	/// <summary>
	/// Length of one frame step in seconds, about 1/60; dividing time by it gives the frame numbers
	/// used for every msec stamp.
	/// </summary>
	[NonSerialized]
	public float normalFixedDeltaTime = 0.016666f;
	/// <summary>
	/// Longest accelerated run in seconds; 0.5 s is 30 steps, and both the end checks and the
	/// run-length cap use it.
	/// </summary>
	[NonSerialized]
	public float maxSimulationTime = 0.5f;
	[NonSerialized]
	public int maxStates;
	[NonSerialized]
	public int localPlayerInputMaxStates;
	[NonSerialized]
	public int serverPlayerInputMaxStates;
	/// <summary>
	/// Frames subtracted from a predicting player's input frame on the server before its buffered
	/// input is looked up.
	/// </summary>
	[NonSerialized]
	public int serverLagFrames = 2;
	/// <summary>
	/// Client delay in frames: a floor for the ball's display delay, the value of every player's
	/// display delay, and the offset taken from the displayed frame when picking the local input
	/// for the counter -1 step.
	/// </summary>
	public int clientLagFrames;
	[NonSerialized]
	public float maxBallDistanceReset = 10f;
	[NonSerialized]
	public float maxPlayerDistanceReset = 10f;
	/// <summary>
	/// True while the physics objects hold the one-frame extrapolation; SetPlayerFrameState uses it
	/// to pick which frame a local kick must match.
	/// </summary>
	[NonSerialized]
	public bool oneFrameSimulation;
	/// <summary>
	/// Newest-first history of up to 60 run lengths in frames; SimMsecService turns its maximum
	/// into usedMaxSimMsec.
	/// </summary>
	[NonSerialized]
	public ulong[] simMsecs;
	[NonSerialized]
	public int validSimMsecs;
	/// <summary>
	/// Eased upper limit for display delays in frames; SimMsecService moves it toward the history
	/// maximum at 1.6 frames per second, and it caps ballMinusMsec and remote playerMinusMsec.
	/// </summary>
	public double usedMaxSimMsec;
	/// <summary>
	/// Per-player memory of the previous drawn frame: the displacement in local space, the position
	/// and the yaw. Update measures the next correction against them and starts remote yaw
	/// smoothing from lastPlayerAngleY.
	/// </summary>
	[NonSerialized]
	public Vector3[] lastPlayerCorrectionVectors;
	[NonSerialized]
	public Vector3[] lastPlayerPositions;
	[NonSerialized]
	public float[] lastPlayerAngleY;
	/// <summary>
	/// Per-player correction velocity in the player's local space, built up across frames by
	/// Update; ClearOneFrame zeroes it.
	/// </summary>
	[NonSerialized]
	public Vector3[] correctionPlayerPositionVector;
	[NonSerialized]
	public bool resetBallPositionNextPacket;
	[NonSerialized]
	public double resetBallPositionTimestamp;
	[NonSerialized]
	public double unscaledTime = 1f;
	[NonSerialized]
	public Vector3 lastLocalPlayerKickSoundPosition;
	[NonSerialized]
	public double lastLocalPlayerKickSoundTime;
	[NonSerialized]
	public bool testSimulation;
	[NonSerialized]
	public Vector3[] prevBallCorrVectors;
	[NonSerialized]
	public int validPrevBallCorrPositions;
	[NonSerialized]
	public ulong prevBallUsedMsec;
	/// <summary>
	/// Ball display delay in frames: ballMinusMsecNew is the target, ballMinusMsecTmp moves toward
	/// it at ballMinusMsecSpeed frames per second, and ballMinusMsec is the clamped value
	/// interpolation uses.
	/// </summary>
	[NonSerialized]
	public float ballMinusMsec;
	[NonSerialized]
	public float ballMinusMsecTmp;
	public float ballMinusMsecNew;
	public float ballMinusMsecSpeed = 10f;
	[NonSerialized]
	public int prevMsecDirection;
	/// <summary>
	/// Per ball, the player index SaveBallToCurrent copies into every saved ball state; -1 means no
	/// player.
	/// </summary>
	[NonSerialized]
	public int[] ballCollisionPlayerIndex;
	/// <summary>
	/// Per-ball timer in seconds for the remote-collision window in Update: it rises while the
	/// window is open, jumps to 0.6 on reaching 0.3, counts down again and is reset to 0 once it
	/// falls back below 0.3.
	/// </summary>
	public float[] ballCollisionTimer;
	[NonSerialized]
	public ulong prevAddedMsec;
	[NonSerialized]
	public ulong prevAddedMsec2;
	/// <summary>
	/// Seconds since the last AddTmpToOneFrame, capped at one fixed step; it multiplies every
	/// correction speed, so the pull toward finished states is limited to one step's worth at the
	/// current speed limit.
	/// </summary>
	[NonSerialized]
	public float oneFrameTimeElapsed;
	/// <summary>
	/// Per-ball gaps between the one-frame and finished histories at the left and right bracket, in
	/// full and vertically; they keep the previous frame's values whenever a bracket is not
	/// available.
	/// </summary>
	private float[] ballDistanceLeft;
	private float[] ballDistanceRight;
	private float[] ballDistanceLeftY;
	private float[] ballDistanceRightY;
	/// <summary>
	/// Per-ball speeds of the two bracketing finished states, used to tell a moving or fast ball
	/// from a slow one.
	/// </summary>
	private float[] finishedBallStatesLeftMagnitude;
	private float[] finishedBallStatesRightMagnitude;
	[NonSerialized]
	public static PredictionManager instance;

	/// <summary>
	/// Sizes follow from the step length: (int)(0.5 / 0.016666 + 30) = (int)60.0012 = 60 states, so
	/// the local input history holds 160. The constructor runs before Awake, which allocates every
	/// array with these counts.
	/// </summary>
	public PredictionManager()
	{
		maxStates = (int)(maxSimulationTime / normalFixedDeltaTime + 30);
		localPlayerInputMaxStates = maxStates + 100;
		serverPlayerInputMaxStates = 60;
	}

	public virtual void Awake()
	{
		// Only the first component becomes the singleton and allocates; a later one leaves its own
		// arrays unset.
		if (!instance)
		{
			instance = this;
			Time.fixedDeltaTime = normalFixedDeltaTime;
			Time.timeScale = 1f;
			// Start frame from the initial unscaledTime of 1: 1 / 0.016666 = 60.0024, truncated to
			// 60.
			globalMsec = (ulong)((double)unscaledTime / (double)normalFixedDeltaTime);
			preparedPlayerStates = new CPlayerState[StaticVariables.maxPlayersMax];
			preparedPlayerInputStates = new CInputState[StaticVariables.maxPlayersMax];
			preparedBallState = new CBallState();
			int i = 0;
			while (i < Extensions.get_length((Array)preparedPlayerStates))
			{
				preparedPlayerStates[i] = new CPlayerState();
				preparedPlayerInputStates[i] = new CInputState();
				i = i + 1;
			}
			displayedPlayerStates = new CPlayerState[StaticVariables.maxPlayersMax];
			displayedPlayerInputStates = new CInputState[StaticVariables.maxPlayersMax];
			displayedBallState = new CBallState();
			i = 0;
			while (i < Extensions.get_length((Array)displayedPlayerStates))
			{
				displayedPlayerStates[i] = new CPlayerState();
				displayedPlayerInputStates[i] = new CInputState();
				i = i + 1;
			}
			tmpPlayerStates = new CPlayerState[StaticVariables.maxPlayersMax];
			tmpBallState = new CBallState();
			i = 0;
			while (i < Extensions.get_length((Array)tmpPlayerStates))
			{
				tmpPlayerStates[i] = new CPlayerState();
				i = i + 1;
			}
			oneFramePlayers = new CPlayerStateArray[StaticVariables.maxPlayersMax];
			oneFramePlayerInputStates = new CInputState[StaticVariables.maxPlayersMax];
			i = 0;
			while (i < Extensions.get_length((Array)oneFramePlayers))
			{
				oneFramePlayers[i] = new CPlayerStateArray();
				oneFramePlayerInputStates[i] = new CInputState();
				i = i + 1;
			}

			// Ball histories hold maxStates entries, one per frame, while the player arrays are
			// sized by player count and hold their per-frame states inside each entry.
			oneFrameBallStates = new CBallState[instance.maxStates];

			i = 0;
			while (i < Extensions.get_length((Array)oneFrameBallStates))
			{
				oneFrameBallStates[i] = new CBallState();
				i = i + 1;
			}
			currentPlayers = new CPlayerStateArray[StaticVariables.maxPlayersMax];
			finishedPlayers = new CPlayerStateArray[StaticVariables.maxPlayersMax];
			currentPlayerInputStates = new CInputState[StaticVariables.maxPlayersMax];
			finishedPlayerInputStates = new CInputState[StaticVariables.maxPlayersMax];
			i = 0;
			while (i < Extensions.get_length((Array)currentPlayers))
			{
				currentPlayers[i] = new CPlayerStateArray();
				finishedPlayers[i] = new CPlayerStateArray();
				currentPlayerInputStates[i] = new CInputState();
				finishedPlayerInputStates[i] = new CInputState();
				i = i + 1;
			}

			currentBallStates = new CBallState[instance.maxStates];
			finishedBallStates = new CBallState[instance.maxStates];

			i = 0;
			while (i < Extensions.get_length((Array)currentBallStates))
			{
				currentBallStates[i] = new CBallState();
				finishedBallStates[i] = new CBallState();
				i = i + 1;
			}
			localPlayerInputStates = new CInputState[localPlayerInputMaxStates];
			i = 0;
			while (i < Extensions.get_length((Array)localPlayerInputStates))
			{
				localPlayerInputStates[i] = new CInputState();
				i = i + 1;
			}
			serverPlayerInputStates = new CServerPlayerInputStateArray[StaticVariables.maxPlayersMax];
			i = 0;
			while (i < Extensions.get_length((Array)serverPlayerInputStates))
			{
				serverPlayerInputStates[i] = new CServerPlayerInputStateArray();
				i = i + 1;
			}
			inputStateTmp = new CInputState();
			serverInputIndexInfo = new CInputIndexInfo();
			finishedIndexInfo = new CFinishedIndexInfo();
			oneFrameIndexInfo = new CFinishedIndexInfo();
			// Sixty run lengths, read newest first by SimMsecService.
			simMsecs = new ulong[60];
			lastPlayerCorrectionVectors = new Vector3[StaticVariables.maxPlayersMax];
			lastPlayerPositions = new Vector3[StaticVariables.maxPlayersMax];
			lastPlayerAngleY = new float[StaticVariables.maxPlayersMax];
			correctionPlayerPositionVector = new Vector3[StaticVariables.maxPlayersMax];
			prevBallCorrVectors = new Vector3[10];
			ballCollisionTimer = new float[StaticVariables.ballObjectsMax];
			ballCollisionPlayerIndex = new int[StaticVariables.ballObjectsMax];
			// -1 marks a ball with no colliding player recorded.
			for (int j = 0; j < StaticVariables.ballObjectsMax; j ++ )
			{
				ballCollisionPlayerIndex[j] = -1;
			}
			ballDistanceLeft = new float[StaticVariables.ballObjectsMax];
			ballDistanceRight = new float[StaticVariables.ballObjectsMax];
			ballDistanceLeftY = new float[StaticVariables.ballObjectsMax];
			ballDistanceRightY = new float[StaticVariables.ballObjectsMax];
			finishedBallStatesLeftMagnitude = new float[StaticVariables.ballObjectsMax];
			finishedBallStatesRightMagnitude = new float[StaticVariables.ballObjectsMax];
		}

	}

	/// <summary>
	/// One physics step. On the server it applies buffered network inputs to each playing hero. On
	/// a predicting client it acts on counter: at -1 it seeds the one-frame extrapolation from the
	/// displayed state; while the extrapolation has not reached globalMsec it repeats at 0; then it
	/// either catches up from the newest finished state or re-simulates from the prepared state,
	/// saving each step into the current arrays. The step counter only advances when no run ended
	/// during the call.
	/// </summary>
	public virtual void FixedUpdate()
	{
		HeroController hero;
		// After a run has ended in this rendered frame, any further fixed steps are ignored until
		// Update clears doneThisFrame.
		if (Network.isClient || testSimulation)
			if (doneThisFrame)
				return;
		// During a replay the step length is forced back to normal; with ReplayManager nothing
		// else runs, while ReplayAGManager still lets the rest of the step proceed.
		if ((bool)ReplayManager.instance && ReplayManager.instance.isPlaying || (bool)ReplayAGManager.instance && ReplayAGManager.instance.isPlaying)
		{
			executeNonSimulatedFixedUpdate = true;
			if (Time.timeScale > 99f)
				Time.timeScale = 1f;
			Time.fixedDeltaTime = normalFixedDeltaTime;
			if ((bool)ReplayManager.instance && ReplayManager.instance.isPlaying)
				return;
		}

		// Server side: picks each playing hero's input for this step from the buffered network
		// inputs.
		if (!Network.isClient && !testSimulation)
		{
			if (GlobalManager.instance.isDedicated)
			{
				if (GlobalManager.instance.dedicatedSendRate > 0)
					Network.sendRate = (float)GlobalManager.instance.dedicatedSendRate;
			}
			else
			{
				if (GameManager.instance.lastAverageFps > 0)
					Network.sendRate = NetworkManager.instance.CalculateSendrate((float)StaticVariables.serverSendRate, GameManager.instance.lastAverageFps);
				else
					Network.sendRate = (float)StaticVariables.serverSendRate;
			}

			executeNonSimulatedFixedUpdate = true;
			CInputState tmpState = null;
			bool send = default(bool);
			// Starts at index 1, so player slot 0 is never fed from network input here.
			int playerIndex = 1;
			while (playerIndex < StaticVariables.maxPlayersMax)
			{
				if (GameManager.instance.players[playerIndex].exist)
					if (GameManager.instance.players[playerIndex].team == Team.Red || GameManager.instance.players[playerIndex].team == Team.Blue)
					{
						hero = GameManager.instance.players[playerIndex].heroControllerComponent;
						if ((bool)hero)
						{
							// Input frame = standardized last sent frame + the player's minus
							// frames + serverFrameCounter. Example: last sent 1000 standardizes to
							// 16000, with minus frames -3 and counter 12 the lookup is frame
							// 16009.
							int msec = default(int);
							if (GameManager.instance.players[playerIndex].lastSentMinusFrames >= 0)
								msec = (int)(instance.StandarizeMsec(GameManager.instance.players[playerIndex].lastSentMsec)
										+ GameManager.instance.players[playerIndex].lastSentMinusFrames
										+ serverFrameCounter);
							else
								msec = (int)(instance.StandarizeMsec(GameManager.instance.players[playerIndex].lastSentMsec)
										+ GameManager.instance.players[playerIndex].lastSentMinusFrames
										+ serverFrameCounter);
							// Predicting clients are served serverLagFrames steps older input, so
							// with the default 2 the example above reads frame 16007.
							if (GameManager.instance.players[playerIndex].usePrediction)
								msec -= serverLagFrames;
							// The signed frame is cast to an unsigned value; GetServerPlayerInput
							// folds values of 30000 or more back by 30000 before searching.
							tmpState = instance.GetServerPlayerInput(playerIndex, (ulong)(uint)msec, true);
							if (tmpState != null)
							{
								send = false;
								hero.kickPowerHoldUsePlayerPosition = false;
								// The held kick position is applied only when the stored input was
								// recorded for exactly this frame; send tells KickNow whether that
								// happened.
								if (tmpState.usePlayerPosition && (long)tmpState.msec == msec)
								{
									send = true;
									hero.kickPowerHoldUsePlayerPosition = tmpState.usePlayerPosition;
									hero.kickPowerHoldPlayerPosition = tmpState.playerPosition;
									for (int ballIndex = 0; ballIndex < StaticVariables.ballObjectsMax; ballIndex++)
									{
										hero.kickPowerHoldBallPositions[ballIndex] = tmpState.ballPosition[ballIndex];
									}
								}
								hero.inputHorizontal = tmpState.inputHorizontal;
								hero.inputVertical = tmpState.inputVertical;
								hero.rotationY = tmpState.rotationY;
								hero.inputJump = tmpState.inputJump;
								hero.inputBoost = tmpState.inputBoost;
								hero.useRotationY = true;
								// GetServerPlayerInput with doAllStuff clears kick power in the
								// buffer after reading it, so each received kick reaches KickNow
								// once.
								if (tmpState.kickPower != 0)
									hero.KickNow(tmpState.kickPower, tmpState.kickCurvePower, tmpState.oldShift, send, tmpState.ballPosition, tmpState.playerPosition);
							}
						}
					}
				playerIndex = playerIndex + 1;
			}

			// Both counters count server steps; Update zeroes serverFrameCounter2, not
			// serverFrameCounter.
			serverFrameCounter = serverFrameCounter + 1L;
			serverFrameCounter2 = serverFrameCounter2 + 1L;
		}
		bool firstFrameCheck = false;
		CInputState tmpInput = null;
		// First step of a rendered frame: globalMsec is raised until globalMsec × step ≥
		// unscaledTime. Example: unscaledTime 2.0 gives 120 × 0.016666 = 1.99992, still short, so
		// globalMsec ends at 121.
		if (!firstFrameDone)
		{
			while ((long)globalMsec * normalFixedDeltaTime < unscaledTime)
				globalMsec = globalMsec + 1UL;
			// When not paused and globalMsec has not moved past lastGlobalMsec, it is pushed one
			// further so this frame still has a step to simulate; while paused only lastGlobalMsec
			// is updated.
			if (!(bool)GameManager.instance || !GameManager.instance.isPaused)
			{
				if (globalMsec == lastGlobalMsec)
					globalMsec = globalMsec + 1UL;
			}
			else
			{
				lastGlobalMsec = globalMsec;
			}
		}
		firstFrameDone = true;
		oneFrameSimulation = false;
		// Server, spectator or prediction off: plain fixed steps at the normal length, undoing the
		// timeScale of 100 if a run left it there.
		if ((!Network.isClient && !testSimulation) || (GameManager.instance.localPlayerIndex >= 0
				 && (GameManager.instance.players[GameManager.instance.localPlayerIndex].team == Team.Spec || GameManager.instance.players[GameManager.instance.localPlayerIndex].team == Team.None))
				 || !instance.usePrediction)
		{
			if (Time.timeScale > 99f)
				Time.timeScale = 1f;
			Time.fixedDeltaTime = normalFixedDeltaTime;
		}
		else
		{
			// Step -1 of a run: the one-frame extrapolation restarts from the state Update
			// displayed last.
			if (counter == -1)
			{
				executeNonSimulatedFixedUpdate = true;
				if (!simulationStarted)
					simulationStartedThisFrame = false;

				if (finishedValidStates > 0 && isDisplayedSet)
				{
					oneFrameSimulation = true;
					SetBallFrameState(displayedBallState);
					int playerIndex = 0;
					while (playerIndex < StaticVariables.maxPlayersMax)
					{
						if (GameManager.instance.players[playerIndex].exist)
							if (GameManager.instance.players[playerIndex].team == Team.Red || GameManager.instance.players[playerIndex].team == Team.Blue)
								if (playerIndex == GameManager.instance.localPlayerIndex)
								{
									// The local input comes from the displayed frame minus
									// clientLagFrames, the same frame SetPlayerFrameState checks
									// before it fires a kick in this mode.
									tmpInput = GetLocalPlayerInput((ulong)((long)displayedBallState.ballStateHelper[0].msec - clientLagFrames));
									if (tmpInput != null)
									{
										SetPlayerFrameState(playerIndex, displayedPlayerStates[playerIndex], tmpInput);
										InputStateToInputState(oneFramePlayerInputStates[playerIndex], tmpInput);
									}
								}
								else
								{
									SetPlayerFrameState(playerIndex, displayedPlayerStates[playerIndex], displayedPlayerInputStates[playerIndex]);
									InputStateToInputState(oneFramePlayerInputStates[playerIndex], displayedPlayerInputStates[playerIndex]);
								}
						playerIndex = playerIndex + 1;
					}

				}
			}
			else
			{
				executeNonSimulatedFixedUpdate = false;
			}
			// One-frame extrapolation, active at steps -1 and 0 while the displayed state is
			// fresh.
			if (counter == -1 || counter == 0)
				if (isDisplayedSet)
				{
					oneFrameSimulation = true;
					// Step -1 copies the physics (just set to the displayed state) into tmp with
					// the displayed stamp; at step 0 the saved result gets the previous tmp stamp
					// plus one. Skipped when Update already saved this step.
					if (counter == -1 || counter != lastUpdateCounter)
					{
						SaveBallToCurrent(false, SaveState.TmpState);
						int playerIndex = 0;
						while (playerIndex < StaticVariables.maxPlayersMax)
						{
							if (GameManager.instance.players[playerIndex].exist)
								if (GameManager.instance.players[playerIndex].team == Team.Red || GameManager.instance.players[playerIndex].team == Team.Blue)
									SavePlayerToCurrent(playerIndex, false, SaveState.TmpState);
							playerIndex = playerIndex + 1;
						}

					}
					// Only a state that physics has advanced at least one step is added to the
					// oneFrame history.
					if (counter >= 0)
						AddTmpToOneFrame();
					// Reloads tmp and the inputs for its frame, so the next physics step continues
					// the extrapolation from the saved state.
					if (counter >= 0)
					{
						SetBallFrameState(tmpBallState);
						int playerIndex = 0;
						while (playerIndex < StaticVariables.maxPlayersMax)
						{
							if (GameManager.instance.players[playerIndex].exist)
								if (GameManager.instance.players[playerIndex].team == Team.Red || GameManager.instance.players[playerIndex].team == Team.Blue)
									if (playerIndex == GameManager.instance.localPlayerIndex)
									{
										tmpInput = GetLocalPlayerInput(tmpBallState.ballStateHelper[0].msec);
										if (tmpInput != null)
										{
											SetPlayerFrameState(playerIndex, tmpPlayerStates[playerIndex], tmpInput);
											InputStateToInputState(oneFramePlayerInputStates[playerIndex], tmpInput);
										}
									}
									else
									{
										SetPlayerFrameState(playerIndex, tmpPlayerStates[playerIndex], displayedPlayerInputStates[playerIndex]);
										InputStateToInputState(oneFramePlayerInputStates[playerIndex], displayedPlayerInputStates[playerIndex]);
									}
							playerIndex = playerIndex + 1;
						}

					}
					// While the extrapolation has not caught up, counter goes back to -1 so the
					// increment at the end returns it to 0 and the next step extrapolates again.
					if (!EndOneFrameSimulation(false))
						counter = -1;
				}
			if (counter >= 0)
				oneFrameSimulation = false;

			// Catch-up path without a fresh server snapshot: continues from the newest finished
			// state up to globalMsec.
			if (!simulationStarted && counter >= 0)
				if (finishedValidStates > 0)
				{
					if (counter == 0)
					{
						ClearCurrent();

						// Records the frames elapsed since the last StartSimulation start frame as
						// this run's length, feeding usedMaxSimMsec.
						if (globalMsec > lastCurrentStartMsec)
							AddSimMsec(globalMsec - lastCurrentStartMsec);

						// The run starts from the newest finished state; remote players get that
						// state's stored inputs, the local player the input for its frame.
						SetBallFrameState(finishedBallStates[finishedValidStates - 1]);
						int playerIndex = 0;
						while (playerIndex < StaticVariables.maxPlayersMax)
						{
							if (GameManager.instance.players[playerIndex].exist)
								if (GameManager.instance.players[playerIndex].team == Team.Red || GameManager.instance.players[playerIndex].team == Team.Blue)
									if (playerIndex == GameManager.instance.localPlayerIndex)
									{
										tmpInput = GetLocalPlayerInput(finishedPlayers[playerIndex].playerStates[finishedValidStates - 1].msec);
										if (tmpInput != null)
											SetPlayerFrameState(playerIndex, finishedPlayers[playerIndex].playerStates[finishedValidStates - 1], tmpInput);
									}
									else
									{
										SetPlayerFrameState(playerIndex, finishedPlayers[playerIndex].playerStates[finishedValidStates - 1], finishedPlayerInputStates[playerIndex]);
									}
							playerIndex = playerIndex + 1;
						}

						// ClearCurrent has just reset every current kick flag, so this writes a
						// cleared localKickThisFrame into the newest finished state.
						int ballIndex = 0;
						while (ballIndex < StaticVariables.ballObjectsMax)
						{
							finishedBallStates[finishedValidStates - 1].ballStateHelper[ballIndex].localKickThisFrame
							= currentBallStates[0].ballStateHelper[ballIndex].localKickThisFrame;
							ballIndex = ballIndex + 1;
						}

					}
					// Saves the physics result into current[counter], stamped currentStartMsec +
					// counter.
					if (counter != lastUpdateCounter)
					{
						SaveBallToCurrent(false, SaveState.Current);
						int playerIndex = 0;
						while (playerIndex < StaticVariables.maxPlayersMax)
						{
							if (GameManager.instance.players[playerIndex].exist)
								if (GameManager.instance.players[playerIndex].team == Team.Red || GameManager.instance.players[playerIndex].team == Team.Blue)
									SavePlayerToCurrent(playerIndex, false, SaveState.Current);
							playerIndex = playerIndex + 1;
						}

					}
					// From step 1 on, the saved state and the inputs for its frame are written
					// back before physics runs the next step.
					if (counter > 0)
					{
						SetBallFrameState(currentBallStates[counter]);
						int playerIndex = 0;
						while (playerIndex < StaticVariables.maxPlayersMax)
						{
							if (GameManager.instance.players[playerIndex].exist)
								if (GameManager.instance.players[playerIndex].team == Team.Red || GameManager.instance.players[playerIndex].team == Team.Blue)
									if (playerIndex == GameManager.instance.localPlayerIndex)
									{
										tmpInput = GetLocalPlayerInput((ulong)((long)currentStartMsec + counter));
										if (tmpInput != null)
											SetPlayerFrameState(playerIndex, currentPlayers[playerIndex].playerStates[counter], tmpInput);
									}
									else
									{
										SetPlayerFrameState(playerIndex, currentPlayers[playerIndex].playerStates[counter], currentPlayerInputStates[playerIndex]);
									}
							playerIndex = playerIndex + 1;
						}

					}
					if (counter != lastUpdateCounter)
						currentValidStates = counter + 1;
					// Each step from 1 on is pushed into the finished history at once, so the
					// finished history grows one state per step.
					if (counter >= 1 && !firstFrameCheck)
						AddLastCurrentToFinished();
					// When EndNoSimulation ends the run it sets counter to -1 and returns true,
					// which stops the increment below so the next run starts at -1.
					if (counter >= 0)
						firstFrameCheck = EndNoSimulation(false);
				}
				else
				{
					firstFrameCheck = EndNoSimulation(false);
				}

			// Re-simulation from the server snapshot given before StartSimulation.
			if (simulationStarted && counter >= 0)
			{
				// Step 0 clears the current arrays, logs the run length and loads the prepared
				// ball state; later steps reload the state saved for their frame.
				if (counter == 0)
				{
					ClearCurrent();
					if (globalMsec > lastCurrentStartMsec)
						AddSimMsec(globalMsec - lastCurrentStartMsec);
				}
				if (counter == 0)
					SetBallFrameState(preparedBallState);
				if (counter != lastUpdateCounter)
					SaveBallToCurrent(false, SaveState.Current);
				if (counter > 0)
					SetBallFrameState(currentBallStates[counter]);
				int playerIndex = 0;
				while (playerIndex < StaticVariables.maxPlayersMax)
				{
					if (GameManager.instance.players[playerIndex].exist)
						if (GameManager.instance.players[playerIndex].team == Team.Red || GameManager.instance.players[playerIndex].team == Team.Blue)
						{
							if (counter == 0)
								if (playerIndex == GameManager.instance.localPlayerIndex)
								{
									// CorrectInputMsec moves the lookup back by
									// localPlayerMinusFramesUsed only for the run's start frame.
									tmpInput = GetLocalPlayerInput(CorrectInputMsec((ulong)((long)currentStartMsec + counter)));
									if (tmpInput != null)
									{
										SetPlayerFrameState(playerIndex, preparedPlayerStates[playerIndex], tmpInput);
										// The chosen inputs stay in currentPlayerInputStates;
										// remote players reuse them for every later step, and
										// AddCurrentToFinished copies them into finished when the
										// run ends.
										InputStateToInputState(currentPlayerInputStates[playerIndex], tmpInput);
									}
								}
								else
								{
									SetPlayerFrameState(playerIndex, preparedPlayerStates[playerIndex], preparedPlayerInputStates[playerIndex]);
									InputStateToInputState(currentPlayerInputStates[playerIndex], preparedPlayerInputStates[playerIndex]);
								}
							if (counter != lastUpdateCounter)
								SavePlayerToCurrent(playerIndex, false, SaveState.Current);
							if (counter > 0)
								if (playerIndex == GameManager.instance.localPlayerIndex)
								{
									tmpInput = GetLocalPlayerInput(CorrectInputMsec((ulong)((long)currentStartMsec + counter)));
									if (tmpInput != null)
										SetPlayerFrameState(playerIndex, currentPlayers[playerIndex].playerStates[counter], tmpInput);
								}
								else
								{
									SetPlayerFrameState(playerIndex, currentPlayers[playerIndex].playerStates[counter], currentPlayerInputStates[playerIndex]);
								}
						}
					playerIndex = playerIndex + 1;
				}

				if (counter != lastUpdateCounter)
					currentValidStates = counter + 1;

				// EndSimulationService copies every current state into finished only when the run
				// is over.
				if (counter != lastUpdateCounter)
					firstFrameCheck = EndSimulationService(false);
			}
			// The step counter stays put when a run ended, leaving it at -1 for the next run.
			if (!firstFrameCheck)
				counter = counter + 1;
		}
	}

	/// <summary>
	/// Per rendered frame: on a predicting client it first saves any step the fixed updates left
	/// half done, then draws balls and players by interpolating between finished states around a
	/// delayed frame, pulling the bracketing endpoints from one-frame predictions toward the
	/// finished ones. It ends by refreshing the displayed state and clearing the per-frame flags.
	/// Server and non-predicting clients only reset timing.
	/// </summary>
	public virtual void Update()
	{
		float ballDistanceCorrectionFactor = 0;
		float playerDistanceCorrectionFactorY = 0;
		float ballMaxMagnitude = 0;
		float ballMaxAngularVelocity = 0;
		float ballYMaxMagnitude = 0;
		bool allInterpolation = false;
		float acceleration = 0;
		float accel = 0;
		float decel = 0;
		Vector2 vector2 = new Vector2();
		Vector3 vector3 = new Vector3();
		if ((bool)ReplayManager.instance && ReplayManager.instance.isPlaying || (bool)ReplayAGManager.instance && ReplayAGManager.instance.isPlaying)
		{
			executeNonSimulatedFixedUpdate = true;
			if (Time.timeScale > 99f)
				Time.timeScale = 1f;
			Time.fixedDeltaTime = normalFixedDeltaTime;
			if ((bool)ReplayManager.instance && ReplayManager.instance.isPlaying)
				return;
		}
		// serverFrameCounter2 counts fixed steps since the last Update; 20 or more in one frame (a
		// third of a second of steps at once) sets resetByFrameCounter.
		if (Network.isServer)
		{
			if (serverFrameCounter2 >= 20L)
				resetByFrameCounter = true;
			serverFrameCounter2 = 0L;
		}

		// Eases usedMaxSimMsec toward the longest recent run before it is used to clamp display
		// delays below.
		SimMsecService();
		// Recording counter here lets the next FixedUpdate see that this step was already saved.
		lastUpdateCounter = counter;
		oneFrameSimulation = false;

		// No prediction: clearing both flags lets the next frame's FixedUpdate run and recompute
		// globalMsec.
		if (!Network.isClient && !testSimulation || (GameManager.instance.localPlayerIndex >= 0
				 && (GameManager.instance.players[GameManager.instance.localPlayerIndex].team == Team.Spec || GameManager.instance.players[GameManager.instance.localPlayerIndex].team == Team.None))
				 || !instance.usePrediction)
		{
			doneThisFrame = false;
			firstFrameDone = false;
			if (Time.timeScale > 99f)
				Time.timeScale = 1f;
			Time.fixedDeltaTime = normalFixedDeltaTime;
		}
		else
		{
			int index;
			// The frame ended during the one-frame extrapolation, so the latest physics is saved
			// as tmp and added to the oneFrame history.
			if (counter == 0)
			{

				if (finishedValidStates > 0 && isDisplayedSet)
				{
					oneFrameSimulation = true;
					SaveBallToCurrent(true, SaveState.TmpState);
					index = 0;
					while (index < StaticVariables.maxPlayersMax)
					{
						if (GameManager.instance.players[index].exist)
							if (GameManager.instance.players[index].team == Team.Red || GameManager.instance.players[index].team == Team.Blue)
								SavePlayerToCurrent(index, true, SaveState.TmpState);
						index = index + 1;
					}

					if (counter >= 0)
					{
						prevAddedMsec2 = tmpBallState.ballStateHelper[0].msec;
						AddTmpToOneFrame();
					}
				}
				oneFrameSimulation = false;
			}

			// The frame ended before a catch-up run reached globalMsec: the current step is saved,
			// pushed to finished and checked for the end, and the run carries on next frame.
			if (!simulationStarted && counter >= 1)
			{
				SaveBallToCurrent(true, SaveState.Current);
				index = 0;
				while (index < StaticVariables.maxPlayersMax)
				{
					if (GameManager.instance.players[index].exist)
						if (GameManager.instance.players[index].team == Team.Red || GameManager.instance.players[index].team == Team.Blue)
							SavePlayerToCurrent(index, true, SaveState.Current);
					index = index + 1;
				}

				prevAddedMsec = currentBallStates[counter].ballStateHelper[0].msec;
				currentValidStates = counter + 1;
				AddLastCurrentToFinished();
				EndNoSimulation(true);
			}
			// Same for a run from the server snapshot; finished receives its states only when
			// EndSimulationService sees the run is over.
			if (simulationStarted && counter > 0)
			{
				SaveBallToCurrent(true, SaveState.Current);
				index = 0;
				while (index < StaticVariables.maxPlayersMax)
				{
					if (GameManager.instance.players[index].exist)
						if (GameManager.instance.players[index].team == Team.Red || GameManager.instance.players[index].team == Team.Blue)
							SavePlayerToCurrent(index, true, SaveState.Current);
					index = index + 1;
				}

				currentValidStates = counter + 1;
				EndSimulationService(true);
			}

			// The end methods leave fixedDeltaTime at 99999 to stop further steps in the frame; it
			// is restored here while timeScale stays as it is.
			Time.fixedDeltaTime = normalFixedDeltaTime;

			// Drawing: first every ball and playing player is snapped to the newest finished
			// state, then the interpolation below overwrites them when brackets are found.
			if (finishedValidStates > 0 && GameManager.instance.localPlayerIndex >= 0)
			{
				if (!ReplayAGManager.instance.isPlaying)
				{
					index = 0;
					while (index < StaticVariables.ballObjectsMax)
					{
						GameManager.instance.ballObjects[index].ballObjectTransform.position = finishedBallStates[finishedValidStates - 1].ballStateHelper[index].position;
						GameManager.instance.ballObjects[index].ballObjectTransform.rotation = finishedBallStates[finishedValidStates - 1].ballStateHelper[index].rotation;
						index = index + 1;
					}
				}
				if (!ReplayAGManager.instance.isPlaying)
				{
					index = 0;
					while (index < StaticVariables.maxPlayersMax)
					{
						if (GameManager.instance.players[index].exist)
							if (GameManager.instance.players[index].team == Team.Red || GameManager.instance.players[index].team == Team.Blue)
							{
								GameManager.instance.players[index].cacheTransform.position
								= finishedPlayers[index].playerStates[finishedValidStates - 1].position;

								GameManager.instance.players[index].cacheTransform.rotation = Quaternion.identity;
								CInputState tmpInput = null;
								if (index == GameManager.instance.localPlayerIndex)
								{
									// Newest local input at or before a frame 100 steps ahead, in
									// practice the latest one; the yaw written last,
									// lastRotationY, is what remains.
									tmpInput = GetLocalPlayerInput(globalMsec + 100);
									if (tmpInput != null)
									{
										Vector3 eulerAngles = GameManager.instance.players[index].cacheTransform.eulerAngles;
										eulerAngles.y = tmpInput.rotationY;
										GameManager.instance.players[index].cacheTransform.eulerAngles = eulerAngles;
										eulerAngles = GameManager.instance.players[index].cacheTransform.eulerAngles;
										eulerAngles.y = lastRotationY;
										GameManager.instance.players[index].cacheTransform.eulerAngles = eulerAngles;
									}
								}
								else
								{
									// Remote yaw moves from last frame's yaw toward the finished
									// input yaw by 18 × frame time per frame; at 60 fps that is a
									// slerp factor of 0.3.
									float angleY = Quaternion.Slerp(Quaternion.Euler(0f, lastPlayerAngleY[index], 0f),
													Quaternion.Euler(0f, finishedPlayerInputStates[index].rotationY, 0f),
													18f * Time.unscaledDeltaTime).eulerAngles.y;
									Vector3 eulerAngles = GameManager.instance.players[index].cacheTransform.eulerAngles;
									eulerAngles.y = angleY;
									GameManager.instance.players[index].cacheTransform.eulerAngles = eulerAngles;
								}
							}
						index = index + 1;
					}

				}
				// Example: 0.010 s plus a 0.010 s frame gives 0.020, capped to 0.016666.
				oneFrameTimeElapsed = oneFrameTimeElapsed + Time.unscaledDeltaTime;
				if (!(oneFrameTimeElapsed <= normalFixedDeltaTime))
					oneFrameTimeElapsed = normalFixedDeltaTime;
				// isDisplayedSet is cleared and set again only when the interpolation below
				// succeeds, so the next one-frame extrapolation never seeds from a stale displayed
				// state.
				bool isDisplayedSetForcedLocalPlayer = isDisplayedSet;
				isDisplayedSet = false;

				if ((bool)GameManager.instance && !GameManager.instance.isPaused && (bool)ReplayAGManager.instance && !ReplayAGManager.instance.isPlaying
						 && finishedValidStates > 1 && (long)globalMsec > 0L)
				{
					// The delay target restarts from 0 whenever a displayed state was set, then
					// gains clientLagFrames.
					if (isDisplayedSetForcedLocalPlayer && GameManager.instance.localPlayerIndex >= 0)
					{
						ballMinusMsecNew = 0;
					}
					ballMinusMsecNew += clientLagFrames;
					// Moves at most ballMinusMsecSpeed frames per second toward the target: at the
					// default 10 and 60 fps that is 0.167 frames per Update, never overshooting.
					if (ballMinusMsecTmp < ballMinusMsecNew)
					{
						ballMinusMsecTmp += ballMinusMsecSpeed * Time.unscaledDeltaTime;
						if (ballMinusMsecTmp > ballMinusMsecNew)
							ballMinusMsecTmp = ballMinusMsecNew;
					}
					else if (ballMinusMsecTmp > ballMinusMsecNew)
					{
						ballMinusMsecTmp -= ballMinusMsecSpeed * Time.unscaledDeltaTime;
						if (ballMinusMsecTmp < ballMinusMsecNew)
							ballMinusMsecTmp = ballMinusMsecNew;
					}

					ballMinusMsec = ballMinusMsecTmp;

					// Racing always uses the plain client delay; the clamps below then keep it
					// within clientLagFrames and usedMaxSimMsec, with the lower bound winning if
					// the two cross.
					if (GameManager.instance.isRacing)
						ballMinusMsec = (float)clientLagFrames;

					if (!(ballMinusMsec >= (float)clientLagFrames))
						ballMinusMsec = (float)clientLagFrames;

					if (!(ballMinusMsec <= usedMaxSimMsec))
						ballMinusMsec = (float)usedMaxSimMsec;

					if (!(ballMinusMsec >= (float)clientLagFrames))
						ballMinusMsec = (float)clientLagFrames;

					readBallMinusMsec = ballMinusMsec;

					// Target frame = current frame minus the delay. Example: unscaledTime 2.0
					// gives 120.0048; minus a delay of 3.2 this is 116.8, truncated to 116.
					ulong newBallUsedMsec = (ulong)((double)unscaledTime / (double)normalFixedDeltaTime - (double)ballMinusMsec);
					prevBallUsedMsec = newBallUsedMsec;
					// Left is the newest finished state at or before the target and right the one
					// after it, capped at the last entry; a target before every entry gives left
					// -1, which the check below rejects.
					FindFinishedIndex(newBallUsedMsec);
					int finishedLeft = finishedIndexInfo.index;
					int finishedRight = Mathf.Min(finishedIndexInfo.index + 1, finishedValidStates - 1);

					if (finishedRight >= 0 && finishedRight < finishedValidStates && finishedLeft >= 0 && finishedLeft < finishedValidStates)
					{
						// One-frame brackets use the current frame without delay, since the
						// extrapolation runs up to globalMsec.
						FindOneFrameIndex((ulong)((double)unscaledTime / (double)normalFixedDeltaTime));
						int oneFrameLeft = oneFrameIndexInfo.index;
						int oneFrameRight = Mathf.Min(oneFrameIndexInfo.index + 1, oneFrameValidStates - 1);
						int ballIndex = 0;
						while (ballIndex < StaticVariables.ballObjectsMax)
						{
							// Per-ball defaults: speed limits of 1.5 for position and height and 3
							// for spin, the position limit raised by kickFireFactor in the fire
							// stadium.
							ballDistanceCorrectionFactor = testCorrectionFactorBall;
							playerDistanceCorrectionFactorY = testCorrectionFactorPlayerY;
							ballMaxMagnitude = 1.5f;
							ballMaxAngularVelocity = 3f;
							ballYMaxMagnitude = 1.5f;
							if (GameManager.instance.isFireStadium)
								ballMaxMagnitude *= StaticVariables.kickFireFactor;
							// Gaps are refreshed only when all four bracket indices are inside
							// their histories.
							if (oneFrameRight >= 0 && oneFrameRight < oneFrameValidStates && oneFrameLeft >= 0 && oneFrameLeft < oneFrameValidStates
								 && finishedRight >= 0 && finishedRight < finishedValidStates && finishedLeft >= 0 && finishedLeft < finishedValidStates)
							{
								ballDistanceLeft[ballIndex] = Vector3.Distance(oneFrameBallStates[oneFrameLeft].ballStateHelper[ballIndex].position, finishedBallStates[finishedLeft].ballStateHelper[ballIndex].position);
								ballDistanceRight[ballIndex] = Vector3.Distance(oneFrameBallStates[oneFrameRight].ballStateHelper[ballIndex].position, finishedBallStates[finishedRight].ballStateHelper[ballIndex].position);
								ballDistanceLeftY[ballIndex] = Mathf.Abs(oneFrameBallStates[oneFrameLeft].ballStateHelper[ballIndex].position.y - finishedBallStates[finishedLeft].ballStateHelper[ballIndex].position.y);
								ballDistanceRightY[ballIndex] = Mathf.Abs(oneFrameBallStates[oneFrameRight].ballStateHelper[ballIndex].position.y - finishedBallStates[finishedRight].ballStateHelper[ballIndex].position.y);
							}
							finishedBallStatesLeftMagnitude[ballIndex] = finishedBallStates[finishedLeft].ballStateHelper[ballIndex].velocity.magnitude;
							finishedBallStatesRightMagnitude[ballIndex] = finishedBallStates[finishedRight].ballStateHelper[ballIndex].velocity.magnitude;
							bool ballCollisionActive = false;
							// Remote collision window: prediction and finished agree within 0.7
							// (0.4 vertically), the ball moves faster than 1 in a bracket, a
							// non-local player is recorded as colliding, and the timer is under
							// 0.3. All pulling then stops so the ball shows the prediction.
							if (!(ballDistanceLeft[ballIndex] >= 0.7f) && !(ballDistanceRight[ballIndex] >= 0.7f) && !(ballDistanceLeftY[ballIndex] >= 0.4f) && !(ballDistanceRightY[ballIndex] >= 0.4f))
								if (finishedBallStatesLeftMagnitude[ballIndex] > 1f || !(finishedBallStatesRightMagnitude[ballIndex] <= 1f))
									if ((finishedBallStates[finishedLeft].ballStateHelper[ballIndex].ballCollisionPlayerIndex >= 0 && finishedBallStates[finishedLeft].ballStateHelper[ballIndex].ballCollisionPlayerIndex != GameManager.instance.localPlayerIndex) ||
											 (finishedBallStates[finishedRight].ballStateHelper[ballIndex].ballCollisionPlayerIndex >= 0 && finishedBallStates[finishedRight].ballStateHelper[ballIndex].ballCollisionPlayerIndex != GameManager.instance.localPlayerIndex))
										if (!(ballCollisionTimer[ballIndex] >= 0.3f))
										{
											// The window stays open for 0.3 s of frame time;
											// reaching it jumps the timer to 0.6, which closes the
											// window until it has counted back down.
											if (!(ballCollisionTimer[ballIndex] >= 0))
												ballCollisionTimer[ballIndex] = 0;
											ballCollisionTimer[ballIndex] += Time.unscaledDeltaTime;
											if (!(ballCollisionTimer[ballIndex] < 0.3f))
												ballCollisionTimer[ballIndex] = 0.6f;

											ballDistanceCorrectionFactor = 0;
											ballVelocityLerpFactor = 0;
											ballMaxMagnitude = 0;
											ballYMaxMagnitude = 0;
											ballCollisionActive = true;
										}

							if (!ballCollisionActive)
							{
								float prevCollisionTimer = ballCollisionTimer[ballIndex];
								ballCollisionTimer[ballIndex] -= Time.unscaledDeltaTime;

								// Crossing below 0.3 on the way down resets the timer to 0, so
								// after about 0.3 s of cooldown a new window can open.
								if (!(prevCollisionTimer < 0.3f) && !(ballCollisionTimer[ballIndex] >= 0.3f))
									ballCollisionTimer[ballIndex] = 0;

								if (!(ballCollisionTimer[ballIndex] >= 0))
									ballCollisionTimer[ballIndex] = 0;

								// Outside a collision a ball slower than 3.5 in either bracket is
								// pulled at full speed (factor 1), a fast one at
								// testCorrectionFactorBall.
								if (finishedBallStatesLeftMagnitude[ballIndex] < 3.5f || !(finishedBallStatesRightMagnitude[ballIndex] >= 3.5f))
								{
									ballDistanceCorrectionFactor = 1f;
									ballVelocityLerpFactor = testBallVelocityLerpFactor;
								}
								else
								{
									ballDistanceCorrectionFactor = testCorrectionFactorBall;
									ballVelocityLerpFactor = testBallVelocityLerpFactor;
								}
							}

							// When prediction and finished states agree within 0.01 everywhere,
							// the collision timer is cleared.
							if (!(ballDistanceLeft[ballIndex] >= 0.01f) && !(ballDistanceRight[ballIndex] >= 0.01f)
									 && !(ballDistanceLeftY[ballIndex] >= 0.01f) && !(ballDistanceRightY[ballIndex] >= 0.01f))
							{
								ballCollisionTimer[ballIndex] = 0;
							}

							Vector3 ballVelocity = new Vector3();
							Vector3 ballAngularVelocity = new Vector3();
							// Velocity blends from the one-frame right state toward the finished
							// right state; without one-frame brackets it blends from the newest
							// finished state instead.
							if (oneFrameLeft >= 0 && oneFrameRight >= 0)
							{
								ballVelocity = Vector3.Lerp(oneFrameBallStates[oneFrameRight].ballStateHelper[ballIndex].velocity, finishedBallStates[finishedRight].ballStateHelper[ballIndex].velocity, ballVelocityLerpFactor);
								ballAngularVelocity = Vector3.Lerp(oneFrameBallStates[oneFrameRight].ballStateHelper[ballIndex].angularVelocity, finishedBallStates[finishedRight].ballStateHelper[ballIndex].angularVelocity, ballVelocityLerpFactor);
							}
							else
							{
								ballVelocity = Vector3.Lerp(finishedBallStates[finishedValidStates - 1].ballStateHelper[ballIndex].velocity, finishedBallStates[finishedRight].ballStateHelper[ballIndex].velocity, ballVelocityLerpFactor);
								ballAngularVelocity = Vector3.Lerp(finishedBallStates[finishedValidStates - 1].ballStateHelper[ballIndex].angularVelocity, finishedBallStates[finishedRight].ballStateHelper[ballIndex].angularVelocity, ballVelocityLerpFactor);
							}
							// The displayed ball is the finished right state with the blended
							// velocities, stamped with the current frame so the next extrapolation
							// starts there.
							BallStateHelperToBallStateHelper(displayedBallState.ballStateHelper[ballIndex], finishedBallStates[finishedRight].ballStateHelper[ballIndex]);
							displayedBallState.ballStateHelper[ballIndex].velocity = ballVelocity;
							displayedBallState.ballStateHelper[ballIndex].angularVelocity = ballAngularVelocity;
							if (oneFrameRight >= 0)
								displayedBallState.ballStateHelper[ballIndex].msec = globalMsec;
							else if (finishedRight >= 0)
								displayedBallState.ballStateHelper[ballIndex].msec = globalMsec;
							else
								displayedBallState.ballStateHelper[ballIndex].msec = globalMsec;
							ballIndex = ballIndex + 1;
						}
						// Displayed inputs come from the finished inputs so remote players keep
						// them during extrapolation.
						index = 0;
						while (index < StaticVariables.maxPlayersMax)
						{
							if (GameManager.instance.players[index].exist)
								if (GameManager.instance.players[index].team == Team.Red || GameManager.instance.players[index].team == Team.Blue)
									InputStateToInputState(displayedPlayerInputStates[index], finishedPlayerInputStates[index]);
							index = index + 1;
						}
						isDisplayedSet = true;
						if (finishedLeft >= 0 && finishedLeft < finishedValidStates && finishedRight >= 0 && finishedRight < finishedValidStates)
						{
							ballIndex = 0;
							while (ballIndex < StaticVariables.ballObjectsMax)
							{
								bool oneFrameOk = false;
								allInterpolation = false;
								if (oneFrameRight >= 0 && oneFrameRight < oneFrameValidStates && oneFrameLeft >= 0 && oneFrameLeft < oneFrameValidStates)
									oneFrameOk = true;

								// Position weight across the finished bracket. Example: stamps 116
								// and 117, unscaledTime 2.0, delay 3.2: (2.0 − 1.933256 −
								// 0.053331) / 0.016666 = 0.805. With right equal to left the span
								// is 0 and the weight stays 1.
								float tempMinusfixedDelta = (long)(finishedBallStates[finishedRight].ballStateHelper[ballIndex].msec
										 - finishedBallStates[finishedLeft].ballStateHelper[ballIndex].msec) * normalFixedDeltaTime;
								float finishedInterpolationValue = 1f;
								if (!(tempMinusfixedDelta <= 0))
									finishedInterpolationValue = (float)((unscaledTime - (long)finishedBallStates[finishedLeft].ballStateHelper[ballIndex].msec * normalFixedDeltaTime - ballMinusMsec * normalFixedDeltaTime) / tempMinusfixedDelta);

								float tempMinusfixedDelta2 = 0;
								float interpolationValue = 1f;
								// Rotation weight uses the one-frame bracket without delay, and
								// stays 1 when that bracket is missing.
								if (oneFrameOk)
								{
									tempMinusfixedDelta2 = (long)(oneFrameBallStates[oneFrameRight].ballStateHelper[ballIndex].msec
											 - oneFrameBallStates[oneFrameLeft].ballStateHelper[ballIndex].msec) * normalFixedDeltaTime;
									interpolationValue = 1f;
									if (!(tempMinusfixedDelta2 <= 0))
										interpolationValue = (float)((unscaledTime - (long)oneFrameBallStates[oneFrameLeft].ballStateHelper[ballIndex].msec * normalFixedDeltaTime) / tempMinusfixedDelta2);
								}

								Vector3 ballPositionLeft = finishedBallStates[finishedLeft].ballStateHelper[ballIndex].position;
								Quaternion ballRotationLeft = finishedBallStates[finishedLeft].ballStateHelper[ballIndex].rotation;
								Vector3 ballPositionRight = finishedBallStates[finishedRight].ballStateHelper[ballIndex].position;
								Quaternion ballRotationRight = finishedBallStates[finishedRight].ballStateHelper[ballIndex].rotation;


								// With one-frame brackets the speed limits grow to the displayed
								// speed times the correction factor, and each endpoint starts at
								// its predicted position and moves toward the finished one by
								// limit × oneFrameTimeElapsed. Example: speed 10, factor 1,
								// elapsed 0.01 moves at most 0.1.
								if (oneFrameOk)
								{
									ballMaxMagnitude = Mathf.Max(ballMaxMagnitude, displayedBallState.ballStateHelper[ballIndex].velocity.magnitude * ballDistanceCorrectionFactor);
									ballYMaxMagnitude = Mathf.Max(ballYMaxMagnitude, displayedBallState.ballStateHelper[ballIndex].velocity.y * ballDistanceCorrectionFactor);
									ballMaxAngularVelocity = Mathf.Max(ballMaxAngularVelocity, finishedBallStates[finishedRight].ballStateHelper[ballIndex].angularVelocity.magnitude);
									if (!allInterpolation)
									{
										ballPositionLeft = Vector3.MoveTowards(oneFrameBallStates[oneFrameLeft].ballStateHelper[ballIndex].position, finishedBallStates[finishedLeft].ballStateHelper[ballIndex].position, ballMaxMagnitude * oneFrameTimeElapsed);
										ballPositionLeft.y = Mathf.MoveTowards(oneFrameBallStates[oneFrameLeft].ballStateHelper[ballIndex].position.y, finishedBallStates[finishedLeft].ballStateHelper[ballIndex].position.y, ballYMaxMagnitude * oneFrameTimeElapsed);
										ballRotationLeft = oneFrameBallStates[oneFrameLeft].ballStateHelper[ballIndex].rotation;
										ballPositionRight = Vector3.MoveTowards(oneFrameBallStates[oneFrameRight].ballStateHelper[ballIndex].position, finishedBallStates[finishedRight].ballStateHelper[ballIndex].position, ballMaxMagnitude * oneFrameTimeElapsed);
										ballPositionRight.y = Mathf.MoveTowards(oneFrameBallStates[oneFrameRight].ballStateHelper[ballIndex].position.y, finishedBallStates[finishedRight].ballStateHelper[ballIndex].position.y, ballYMaxMagnitude * oneFrameTimeElapsed);
										ballRotationRight = oneFrameBallStates[oneFrameRight].ballStateHelper[ballIndex].rotation;
									}

									// Snaps to the finished positions when prediction and finished
									// differ by more than 20, or agree within 0.005 at both ends;
									// rotations snap only in the first case.
									if (ballDistanceLeft[ballIndex] > 20f || ballDistanceRight[ballIndex] > 20f
											 || (!(ballDistanceLeft[ballIndex] >= 0.005f) && ballDistanceRight[ballIndex] < 0.005f)
											 || allInterpolation)
									{
										ballPositionLeft = finishedBallStates[finishedLeft].ballStateHelper[ballIndex].position;
										ballPositionRight = finishedBallStates[finishedRight].ballStateHelper[ballIndex].position;
										if (ballDistanceLeft[ballIndex] > 20f || !(ballDistanceRight[ballIndex] <= 20f))
										{
											ballRotationLeft = finishedBallStates[finishedLeft].ballStateHelper[ballIndex].rotation;
											ballRotationRight = finishedBallStates[finishedRight].ballStateHelper[ballIndex].rotation;
										}
									}
								}
								else
								{
									// Without one-frame brackets the finished states are drawn
									// unchanged.
									ballPositionLeft = finishedBallStates[finishedLeft].ballStateHelper[ballIndex].position;
									ballRotationLeft = finishedBallStates[finishedLeft].ballStateHelper[ballIndex].rotation;
									ballPositionRight = finishedBallStates[finishedRight].ballStateHelper[ballIndex].position;
									ballRotationRight = finishedBallStates[finishedRight].ballStateHelper[ballIndex].rotation;
								}


								// Hockey balls are always drawn unrotated.
								if (GameManager.instance.isHockey)
								{
									ballRotationLeft = Quaternion.identity;
									ballRotationRight = Quaternion.identity;
								}

								acceleration = StaticVariables.defTurbo;
								accel = StaticVariables.defAccelTurbo;
								decel = StaticVariables.defDecelTurbo;

								vector2 = new Vector2();
								vector3 = new Vector3();

								// Vector3.Lerp and Quaternion.Slerp clamp their weight to 0..1, so
								// the ball stays between the two endpoints.
								if (!ReplayAGManager.instance.isPlaying)
									GameManager.instance.ballObjects[ballIndex].ballObjectTransform.position = Vector3.Lerp(ballPositionLeft, ballPositionRight, finishedInterpolationValue);
								if (!ReplayAGManager.instance.isPlaying)
									GameManager.instance.ballObjects[ballIndex].ballObjectTransform.rotation = Quaternion.Slerp(ballRotationLeft, ballRotationRight, interpolationValue);

								// The displayed state keeps the corrected right endpoint, which
								// seeds the next extrapolation.
								displayedBallState.ballStateHelper[ballIndex].position = ballPositionRight;
								displayedBallState.ballStateHelper[ballIndex].rotation = ballRotationRight;

								ballIndex = ballIndex + 1;
							}

							float playerCorrectionFactor = default(float);
							float playerDistance = default(float);
							index = 0;
							while (index < StaticVariables.maxPlayersMax)
							{
								if (GameManager.instance.players[index].exist)
									if (GameManager.instance.players[index].team == Team.Red || GameManager.instance.players[index].team == Team.Blue)
									{
										// Speed constants per game mode; in basketball, hockey and
										// handball the player in lastTouchIndex gets the touch
										// variant. The values set before this loop persist for
										// modes not listed.
										if (GameManager.instance.isRacing)
										{
											acceleration = StaticVariables.defRacingTurbo;
											accel = StaticVariables.defRacingAccelTurbo;
											decel = StaticVariables.defRacingDecelTurbo;
										}
										else
											if (GameManager.instance.isRacingBall)
											{
												acceleration = StaticVariables.defRacingBallTurbo;
												accel = StaticVariables.defRacingBallAccelTurbo;
												decel = StaticVariables.defRacingBallDecelTurbo;
											}
											else
												if (GameManager.instance.isBasketball)
												{
													if (index >= 0 && index == GameManager.instance.lastTouchIndex)
													{
														acceleration = StaticVariables.defBasketballTurboTouch;
														accel = StaticVariables.defBasketballAccelTurbo;
														decel = StaticVariables.defBasketballDecelTurbo;
													}
													else
													{
														acceleration = StaticVariables.defBasketballTurbo;
														accel = StaticVariables.defBasketballAccelTurbo;
														decel = StaticVariables.defBasketballDecelTurbo;
													}
												}
												else
													if (GameManager.instance.isHockey)
													{
														if (index >= 0 && index == GameManager.instance.lastTouchIndex)
														{
															acceleration = StaticVariables.defHockeyTurboTouch;
															accel = StaticVariables.defHockeyAccelTurbo;
															decel = StaticVariables.defHockeyDecelTurbo;
														}
														else
														{
															acceleration = StaticVariables.defHockeyTurbo;
															accel = StaticVariables.defHockeyAccelTurbo;
															decel = StaticVariables.defHockeyDecelTurbo;
														}
													}
													else if (GameManager.instance.isHandball)
													{
														if (index >= 0 && index == GameManager.instance.lastTouchIndex)
														{
															acceleration = StaticVariables.defHandballTurboTouch;
															accel = StaticVariables.defHandballAccelTurbo;
															decel = StaticVariables.defHandballDecelTurbo;
														}
														else
														{
															acceleration = StaticVariables.defHandballTurbo;
															accel = StaticVariables.defHandballAccelTurbo;
															decel = StaticVariables.defHandballDecelTurbo;
														}
													}
										// Each player's display delay ends up equal to
										// clientLagFrames; for remote players it is then clamped
										// to 0..usedMaxSimMsec.
										GameManager.instance.players[index].playerMinusMsec = 0;

										if (GameManager.instance.isRacing)
											GameManager.instance.players[index].playerMinusMsec = 0;

										GameManager.instance.players[index].playerMinusMsec += clientLagFrames;
										if (index != GameManager.instance.localPlayerIndex)
										{
											if (!(GameManager.instance.players[index].playerMinusMsec >= 0))
												GameManager.instance.players[index].playerMinusMsec = 0;

											if (!(GameManager.instance.players[index].playerMinusMsec <= usedMaxSimMsec))
												GameManager.instance.players[index].playerMinusMsec = (float)usedMaxSimMsec;
										}

										// Same delayed target frame as for the ball, but with the
										// player's own delay.
										ulong newUsedMsec = (ulong)((double)unscaledTime / (double)normalFixedDeltaTime - (double)GameManager.instance.players[index].playerMinusMsec);

										FindFinishedIndex(newUsedMsec);
										int playerFinishedLeft = finishedIndexInfo.index;
										int playerFinishedRight = Mathf.Min(finishedIndexInfo.index + 1, finishedValidStates - 1);
										FindOneFrameIndex((ulong)((double)unscaledTime / (double)normalFixedDeltaTime));
										int playerOneFrameLeft = oneFrameIndexInfo.index;
										int playerOneFrameRight = Mathf.Min(oneFrameIndexInfo.index + 1, oneFrameValidStates - 1);
										bool playerOneFrameOk = false;
										// Without one-frame brackets the correction memory is
										// reset to the finished right position, so the next frame
										// measures from there.
										if (playerFinishedLeft >= 0 && playerFinishedLeft < finishedValidStates && playerFinishedRight >= 0 && playerFinishedRight < finishedValidStates)
										{
											if (playerOneFrameRight >= 0 && playerOneFrameRight < oneFrameValidStates && playerOneFrameLeft >= 0 && playerOneFrameLeft < oneFrameValidStates) playerOneFrameOk = true;
											else
											{
												lastPlayerCorrectionVectors[index] = Vector3.zero;
												lastPlayerPositions[index] = finishedPlayers[index].playerStates[playerFinishedRight].position;
												lastPlayerAngleY[index] = GameManager.instance.players[index].cacheTransform.eulerAngles.y;
											}
											// Player frame stamps are read from ball 0 of the same
											// finished index, since player and ball entries share
											// slots.
											float playerTimeDelta = (long)(finishedBallStates[playerFinishedRight].ballStateHelper[0].msec
															 - finishedBallStates[playerFinishedLeft].ballStateHelper[0].msec) * normalFixedDeltaTime;
											float playerInterpolationValue = 1f;
											if (!(playerTimeDelta <= 0))
												playerInterpolationValue = (float)((unscaledTime - (long)finishedBallStates[playerFinishedLeft].ballStateHelper[0].msec * normalFixedDeltaTime - GameManager.instance.players[index].playerMinusMsec * normalFixedDeltaTime) / playerTimeDelta);
											Vector3 vectorLeft = finishedPlayers[index].playerStates[playerFinishedLeft].position;
											Vector3 vectorRight = finishedPlayers[index].playerStates[playerFinishedRight].position;
											if (playerOneFrameOk)
											{
												// Needed move: the interpolated finished position
												// minus last frame's drawn position, turned into the
												// player's local axes.
												Vector3 correctionVector = Vector3.Lerp(finishedPlayers[index].playerStates[playerFinishedLeft].position, finishedPlayers[index].playerStates[playerFinishedRight].position, playerInterpolationValue) - lastPlayerPositions[index];
												correctionVector = GameManager.instance.players[index].cacheTransform.InverseTransformDirection(correctionVector);
												// Racing corrects at a fixed speed of defRacingTurbo
												// along the needed move, in all three axes.
												if (GameManager.instance.isRacing)
												{
													Vector3 racingVector = correctionVector.normalized * StaticVariables.defRacingTurbo;
													correctionPlayerPositionVector[index].x = racingVector.x;
													correctionPlayerPositionVector[index].y = racingVector.y;
													correctionPlayerPositionVector[index].z = racingVector.z;
												}
												else
												{
													// Racing-ball mode sets only the horizontal axes at
													// defRacingBallTurbo; the vertical part is handled
													// below as in other modes.
													if (GameManager.instance.isRacingBall)
													{
														Vector3 racingVector = correctionVector.normalized * StaticVariables.defRacingBallTurbo;
														correctionPlayerPositionVector[index].x = racingVector.x;
														correctionPlayerPositionVector[index].z = racingVector.z;
													}
													else
													{
														// Per axis, speed builds by defAcceleration × accel
														// per second toward the needed side, restarting at 0
														// if last frame moved the other way and clamped to
														// the mode's maximum; a move within ±0.001 sets 0.1.
														if (!(correctionVector.x <= 0.001f))
														{
															if (!(lastPlayerCorrectionVectors[index].x >= 0))
																correctionPlayerPositionVector[index].x = 0;
															correctionPlayerPositionVector[index].x = correctionPlayerPositionVector[index].x + StaticVariables.defAcceleration * accel * Time.unscaledDeltaTime;
															if (!(correctionPlayerPositionVector[index].x <= StaticVariables.defSpeedHorizontalMax * acceleration))
																correctionPlayerPositionVector[index].x = StaticVariables.defSpeedHorizontalMax * acceleration;
														}
														else
															if (!(correctionVector.x >= -0.001f))
															{
																if (!(lastPlayerCorrectionVectors[index].x <= 0))
																	correctionPlayerPositionVector[index].x = 0;
																correctionPlayerPositionVector[index].x = correctionPlayerPositionVector[index].x - StaticVariables.defAcceleration * accel * Time.unscaledDeltaTime;
																if (!(correctionPlayerPositionVector[index].x >= -StaticVariables.defSpeedHorizontalMax * acceleration))
																	correctionPlayerPositionVector[index].x = -StaticVariables.defSpeedHorizontalMax * acceleration;
															}
															else
																correctionPlayerPositionVector[index].x = 0.1f;
														if (!(correctionVector.z <= 0.001f))
														{
															if (!(lastPlayerCorrectionVectors[index].z >= 0))
																correctionPlayerPositionVector[index].z = 0;
															correctionPlayerPositionVector[index].z = correctionPlayerPositionVector[index].z + StaticVariables.defAcceleration * accel * Time.unscaledDeltaTime;
															if (!(correctionPlayerPositionVector[index].z <= StaticVariables.defSpeedVerticalMax * acceleration))
																correctionPlayerPositionVector[index].z = StaticVariables.defSpeedVerticalMax * acceleration;
														}
														else
															if (!(correctionVector.z >= -0.001f))
															{
																if (!(lastPlayerCorrectionVectors[index].z <= 0))
																	correctionPlayerPositionVector[index].z = 0;
																correctionPlayerPositionVector[index].z = correctionPlayerPositionVector[index].z - StaticVariables.defAcceleration * accel * Time.unscaledDeltaTime;
																if (!(correctionPlayerPositionVector[index].z >= -StaticVariables.defSpeedVerticalMax * acceleration))
																	correctionPlayerPositionVector[index].z = -StaticVariables.defSpeedVerticalMax * acceleration;
															}
															else
																correctionPlayerPositionVector[index].z = 0.1f;
														// Caps the horizontal correction: the check uses the
														// vertical maximum, the rescale the horizontal one.
														vector2 = new Vector2(correctionPlayerPositionVector[index].x, correctionPlayerPositionVector[index].z);
														if (!(vector2.magnitude <= StaticVariables.defSpeedVerticalMax * acceleration))
														{
															vector2 = vector2.normalized * StaticVariables.defSpeedHorizontalMax * acceleration;
															correctionPlayerPositionVector[index].x = vector2.x;
															correctionPlayerPositionVector[index].z = vector2.y;
														}
													}
													// Vertical speed gains gravity every frame and is
													// set to 0.1 when almost no vertical move is needed.
													correctionPlayerPositionVector[index].y = correctionPlayerPositionVector[index].y + Physics.gravity.y * Time.unscaledDeltaTime;
													if (!(Mathf.Abs(correctionVector.y) >= 0.001f))
														correctionPlayerPositionVector[index].y = 0.1f;
												}
												// Only the world-space vertical part of this vector
												// is used, as the speed for height correction.
												vector3 = GameManager.instance.players[index].cacheTransform.TransformDirection(correctionPlayerPositionVector[index]);
												if (index == GameManager.instance.localPlayerIndex)
													playerCorrectionFactor = testCorrectionFactorLocalPlayer;
												else
												{
													// Squared horizontal distance between the bracket
													// positions; below 0.000025 (0.005 units) a remote
													// player counts as standing and is pulled at factor
													// 1.
													playerDistance = (vectorLeft.x - vectorRight.x) * (vectorLeft.x - vectorRight.x) + (vectorLeft.z - vectorRight.z) * (vectorLeft.z - vectorRight.z);
													if (!(playerDistance >= 0.000025f))
														playerCorrectionFactor = 1f;
													else
														playerCorrectionFactor = testCorrectionFactorPlayer;
												}
												// Each endpoint moves from its predicted toward its
												// finished position by the horizontal speed limit ×
												// factor × oneFrameTimeElapsed.
												vector2 = Vector2.MoveTowards(new Vector2(oneFramePlayers[index].playerStates[playerOneFrameLeft].position.x, oneFramePlayers[index].playerStates[playerOneFrameLeft].position.z),
																new Vector2(finishedPlayers[index].playerStates[playerFinishedLeft].position.x, finishedPlayers[index].playerStates[playerFinishedLeft].position.z),
																StaticVariables.defSpeedHorizontalMax * acceleration * playerCorrectionFactor * oneFrameTimeElapsed);
												vectorLeft.x = vector2.x;
												vectorLeft.z = vector2.y;
												vectorLeft.y = Mathf.MoveTowards(oneFramePlayers[index].playerStates[playerOneFrameLeft].position.y, finishedPlayers[index].playerStates[playerFinishedLeft].position.y,
												 Mathf.Abs(vector3.y * playerDistanceCorrectionFactorY) * oneFrameTimeElapsed);

												vector2 = Vector2.MoveTowards(new Vector2(oneFramePlayers[index].playerStates[playerOneFrameRight].position.x, oneFramePlayers[index].playerStates[playerOneFrameRight].position.z),
																new Vector2(finishedPlayers[index].playerStates[playerFinishedRight].position.x, finishedPlayers[index].playerStates[playerFinishedRight].position.z),
																StaticVariables.defSpeedHorizontalMax * acceleration * playerCorrectionFactor * oneFrameTimeElapsed);
												vectorRight.x = vector2.x;
												vectorRight.z = vector2.y;
												vectorRight.y = Mathf.MoveTowards(oneFramePlayers[index].playerStates[playerOneFrameRight].position.y, finishedPlayers[index].playerStates[playerFinishedRight].position.y,
													 Mathf.Abs(vector3.y * playerDistanceCorrectionFactorY) * oneFrameTimeElapsed);

												float playerDistanceLeft = Vector3.Distance(oneFramePlayers[index].playerStates[playerOneFrameLeft].position, finishedPlayers[index].playerStates[playerFinishedLeft].position);
												float playerDistanceRight = Vector3.Distance(oneFramePlayers[index].playerStates[playerOneFrameRight].position, finishedPlayers[index].playerStates[playerFinishedRight].position);
												// Snaps to finished positions when prediction and
												// finished are more than 5 apart, or within 0.005 at
												// both ends.
												if (playerDistanceLeft > 5f || playerDistanceRight > 5f
														 || (!(playerDistanceLeft >= 0.005f) && playerDistanceRight < 0.005f)
														 || (allInterpolation && index == GameManager.instance.localPlayerIndex))
												{
													vectorLeft = finishedPlayers[index].playerStates[playerFinishedLeft].position;
													vectorRight = finishedPlayers[index].playerStates[playerFinishedRight].position;
												}
											}
											else
											{
												vectorLeft = finishedPlayers[index].playerStates[playerFinishedLeft].position;
												vectorRight = finishedPlayers[index].playerStates[playerFinishedRight].position;
											}

											if (!ReplayAGManager.instance.isPlaying)
												GameManager.instance.players[index].cacheTransform.position = Vector3.Lerp(vectorLeft, vectorRight, playerInterpolationValue);
											// Stores this frame's displacement in local axes, the
											// yaw and the position for the next frame's
											// correction.
											lastPlayerCorrectionVectors[index] = GameManager.instance.players[index].cacheTransform.position - lastPlayerPositions[index];
											lastPlayerCorrectionVectors[index] = GameManager.instance.players[index].cacheTransform.InverseTransformDirection(lastPlayerCorrectionVectors[index]);
											lastPlayerAngleY[index] = GameManager.instance.players[index].cacheTransform.eulerAngles.y;
											lastPlayerPositions[index] = GameManager.instance.players[index].cacheTransform.position;
											// Displayed player = finished right state with the
											// corrected position, seeding the next extrapolation.
											PlayerStateToPlayerState(displayedPlayerStates[index], finishedPlayers[index].playerStates[playerFinishedRight]);
											displayedPlayerStates[index].position = vectorRight;
										}
									}
								index = index + 1;
							}
						}
					}
				}
			}
			// Clearing both flags lets the next frame's first FixedUpdate recompute globalMsec and
			// run steps again.
			doneThisFrame = false;
			firstFrameDone = false;

		}

	}

	/// <summary>
	/// Begins a re-simulation from the prepared snapshot. The start frame includes
	/// localPlayerMinusFramesUsed, and timeScale 100 makes Unity run many fixed steps per rendered
	/// frame until an end method stops the run. Counter starts at -1, so the prepared state is
	/// applied at step 0. Ignored during an ReplayAGManager replay.
	/// </summary>
	public virtual void StartSimulation(ulong startMsec)
	{
		if (ReplayAGManager.instance.isPlaying)
			return;
		currentStartMsec = (ulong)((long)startMsec + (long)localPlayerMinusFramesUsed);
		lastCurrentStartMsec = currentStartMsec;
		Time.timeScale = (float)100;
		Time.fixedDeltaTime = normalFixedDeltaTime;
		counter = -1;
		simulationStarted = true;
		simulationStartedThisFrame = true;
		lastUpdateCounter = -2;
		doneThisFrame = false;
		firstFrameDone = false;
	}

	/// <summary>
	/// Copies the given state and input into the prepared slot for that player; the index must be
	/// within maxPlayersMax.
	/// </summary>
	public virtual void PrepareNewPlayerState(int playerIndex, CPlayerState playerState, CInputState inputState)
	{
		PlayerStateToPlayerState(preparedPlayerStates[playerIndex], playerState);
		InputStateToInputState(preparedPlayerInputStates[playerIndex], inputState);
	}

	/// <summary>
	/// Copies as many balls as the given state holds into the prepared ball state.
	/// </summary>
	public virtual void PrepareNewBallState(CBallState ballState)
	{
		for (int i = 0; i < Extensions.get_length((Array)ballState.ballStateHelper); i++)
		{
			BallStateHelperToBallStateHelper(preparedBallState.ballStateHelper[i], ballState.ballStateHelper[i]);
		}
	}

	/// <summary>
	/// Marks every current state as not done for playing players and all balls, and clears the kick
	/// flags; the states' values and stamps stay in place.
	/// </summary>
	public virtual void ClearCurrent()
	{
		currentValidStates = 0;
		int i = 0;
		while (i < StaticVariables.maxPlayersMax)
		{
			if (GameManager.instance.players[i].exist)
				if (GameManager.instance.players[i].team == Team.Red || GameManager.instance.players[i].team == Team.Blue)
				{
					for (int j = 0; j < maxStates; j++)
					{
						currentPlayers[i].playerStates[j].done = false;
					}
				}
			i = i + 1;
		}

		i = 0;
		while (i < maxStates)
		{
			for (int j = 0; j < StaticVariables.ballObjectsMax; j++)
			{
				currentBallStates[i].ballStateHelper[j].localKickThisFrame = false;
				currentBallStates[i].ballStateHelper[j].done = false;
			}
			i = i + 1;
		}

	}

	public virtual void ClearFinished()
	{
		ClearFinished(false);
	}

	/// <summary>
	/// Full clear resets the count, stamps and done flags for every player slot plus the run-length
	/// history; with ballOnly the counts and player entries stay and only ball entries are reset.
	/// The oneFrame history is cleared the same way.
	/// </summary>
	public virtual void ClearFinished(bool ballOnly)
	{
		int i;
		if (!ballOnly)
		{
			finishedValidStates = 0;
			i = 0;
			while (i < StaticVariables.maxPlayersMax)
			{
				for (int j = 0; j < maxStates; j++)
				{
					finishedPlayers[i].playerStates[j].msec = 0UL;
					finishedPlayers[i].playerStates[j].done = false;
				}
				i = i + 1;
			}

		}
		i = 0;
		while (i < maxStates)
		{
			for (int j = 0; j < StaticVariables.ballObjectsMax; j++)
			{
				finishedBallStates[i].ballStateHelper[j].msec = 0UL;
				finishedBallStates[i].ballStateHelper[j].localKickThisFrame = false;
				finishedBallStates[i].ballStateHelper[j].done = false;
			}
			i = i + 1;
		}

		ClearOneFrame(ballOnly);
		if (!ballOnly)
			validSimMsecs = 0;
	}

	public virtual void ClearOneFrame()
	{
		ClearOneFrame(false);
	}

	/// <summary>
	/// A full clear also drops isDisplayedSet, so no extrapolation starts until Update rebuilds a
	/// displayed state, and zeroes the correction memory.
	/// </summary>
	public virtual void ClearOneFrame(bool ballOnly)
	{
		int i;
		if (!ballOnly)
		{
			oneFrameValidStates = 0;
			isDisplayedSet = false;
			i = 0;
			while (i < StaticVariables.maxPlayersMax)
			{
				for (int j = 0; j < maxStates; j++)
				{
					oneFramePlayers[i].playerStates[j].msec = 0UL;
					oneFramePlayers[i].playerStates[j].done = false;
				}
				lastPlayerCorrectionVectors[i] = Vector3.zero;
				correctionPlayerPositionVector[i] = Vector3.zero;
				i = i + 1;
			}

		}
		i = 0;
		while (i < maxStates)
		{
			for (int j = 0; j < StaticVariables.ballObjectsMax; j++)
			{
				oneFrameBallStates[i].ballStateHelper[j].msec = 0UL;
				oneFrameBallStates[i].ballStateHelper[j].localKickThisFrame = false;
				oneFrameBallStates[i].ballStateHelper[j].done = false;
			}
			i = i + 1;
		}
		validPrevBallCorrPositions = 0;
	}

	public virtual void SavePlayerToCurrent(int playerIndex, bool fromUpdate, SaveState saveState)
	{
		SavePlayerToCurrent(playerIndex, fromUpdate, saveState, -1);
	}

	/// <summary>
	/// Copies the live rigidbody and hero values into the slot saveState selects. Current uses
	/// counter, so it needs counter ≥ 0; Finished and OneFrame need finishedIndex. Stamps: Current
	/// gets currentStartMsec + counter, TmpState the displayed stamp at counter -1 and its own
	/// stamp plus one otherwise, Displayed its stamp plus one; Finished and OneFrame keep theirs.
	/// </summary>
	public virtual void SavePlayerToCurrent(int playerIndex, bool fromUpdate, SaveState saveState, int finishedIndex)
	{
		CPlayerState playerState = null;
		if (saveState == SaveState.Current)
			playerState = currentPlayers[playerIndex].playerStates[counter];
		else if (saveState == SaveState.TmpState)
			playerState = tmpPlayerStates[playerIndex];
		else if (saveState == SaveState.Displayed)
			playerState = displayedPlayerStates[playerIndex];
		else if (saveState == SaveState.Finished)
			playerState = finishedPlayers[playerIndex].playerStates[finishedIndex];
		else if (saveState == SaveState.OneFrame)
			playerState = oneFramePlayers[playerIndex].playerStates[finishedIndex];
		HeroController hero = GameManager.instance.players[playerIndex].heroControllerComponent;
		playerState.position = GameManager.instance.players[playerIndex].cacheRigidbody.position;
		playerState.velocity = GameManager.instance.players[playerIndex].cacheRigidbody.velocity;
		playerState.speedHorizontal = hero.speedHorizontal;
		playerState.speedVertical = hero.speedVertical;
		playerState.canJump = hero.canJump;
		playerState.canIncreaseJump = hero.canIncreaseJump;
		playerState.jumpStartY = hero.jumpStartY;
		playerState.kickPowerHoldTimer = hero.kickPowerHoldTimer;
		playerState.kickPowerHoldPower = hero.kickPowerHoldPower;
		playerState.kickPowerHoldCurvePower = hero.kickPowerHoldCurvePower;
		playerState.boostTimer = hero.boostTimer;
		playerState.switchKickTimer = hero.switchKickTimer;
		if (saveState == SaveState.Current)
			playerState.msec = (ulong)((long)currentStartMsec + (long)counter);
		else if (saveState == SaveState.TmpState)
			if (counter == -1)
				playerState.msec = displayedPlayerStates[playerIndex].msec;
			else
				playerState.msec = tmpPlayerStates[playerIndex].msec + 1UL;
		else if (saveState == SaveState.Displayed)
			playerState.msec = displayedPlayerStates[playerIndex].msec + 1UL;
		playerState.done = true;

	}

	public virtual void SaveBallToCurrent(bool fromUpdate, SaveState saveState)
	{
		SaveBallToCurrent(fromUpdate, saveState, -1);
	}

	/// <summary>
	/// Same as SavePlayerToCurrent for every ball slot, also storing GameManager's touch indexes
	/// and the per-ball collision player into each ball entry, with the same stamp rules.
	/// </summary>
	public virtual void SaveBallToCurrent(bool fromUpdate, SaveState saveState, int finishedIndex)
	{
		CBallState ballState = null;
		if (saveState == SaveState.Current)
			ballState = currentBallStates[counter];
		else if (saveState == SaveState.TmpState)
			ballState = tmpBallState;
		else if (saveState == SaveState.Displayed)
			ballState = displayedBallState;
		else if (saveState == SaveState.Finished)
			ballState = finishedBallStates[finishedIndex];
		else if (saveState == SaveState.OneFrame)
			ballState = oneFrameBallStates[finishedIndex];
		for (int i = 0; i < StaticVariables.ballObjectsMax; i++)
		{
			ballState.ballStateHelper[i].position = GameManager.instance.ballObjects[i].ballObjectRigidbody.position;
			ballState.ballStateHelper[i].rotation = GameManager.instance.ballObjects[i].ballObjectRigidbody.rotation;
			ballState.ballStateHelper[i].velocity = GameManager.instance.ballObjects[i].ballObjectRigidbody.velocity;
			ballState.ballStateHelper[i].angularVelocity = GameManager.instance.ballObjects[i].ballObjectRigidbody.angularVelocity;
			ballState.ballStateHelper[i].curveVelocity = GameManager.instance.ballObjects[i].ballObjectBallComponent.curveVelocity;
			ballState.ballStateHelper[i].lastTouchIndex = GameManager.instance.lastTouchIndex;
			ballState.ballStateHelper[i].prevLastTouchIndex = GameManager.instance.prevLastTouchIndex;
			ballState.ballStateHelper[i].prevLastTouchTime = GameManager.instance.prevLastTouchTime;
			ballState.ballStateHelper[i].ballCollisionPlayerIndex = ballCollisionPlayerIndex[i];
			if (saveState == SaveState.Current)
				ballState.ballStateHelper[i].msec = (ulong)((long)currentStartMsec + (long)counter);
			else if (saveState == SaveState.TmpState)
				if (counter == -1)
					ballState.ballStateHelper[i].msec = displayedBallState.ballStateHelper[i].msec;
				else
					ballState.ballStateHelper[i].msec = tmpBallState.ballStateHelper[i].msec + 1UL;
			else if (saveState == SaveState.Displayed)
				ballState.ballStateHelper[i].msec = displayedBallState.ballStateHelper[i].msec + 1UL;
			ballState.ballStateHelper[i].done = true;
		}

	}

	/// <summary>
	/// Loads a saved player state and input into the live rigidbody and hero. Remote players lose
	/// any held kick (timer -1, power 0); only the local player keeps its hold.
	/// </summary>
	public virtual void SetPlayerFrameState(int index, CPlayerState playerState, CInputState playerInputState)
	{
		if (ReplayAGManager.instance.isPlaying)
			return;
		if (GameManager.instance.players[index].exist)
			if (GameManager.instance.players[index].team == Team.Red || GameManager.instance.players[index].team == Team.Blue)
			{
				HeroController hero = null;
				GameManager.instance.players[index].cacheRigidbody.position = playerState.position;
				GameManager.instance.players[index].cacheRigidbody.velocity = playerState.velocity;
				hero = GameManager.instance.players[index].heroControllerComponent;
				hero.speedHorizontal = playerState.speedHorizontal;
				hero.speedVertical = playerState.speedVertical;
				hero.canJump = playerState.canJump;
				hero.canIncreaseJump = playerState.canIncreaseJump;
				hero.jumpStartY = playerState.jumpStartY;
				if (index == GameManager.instance.localPlayerIndex)
				{
					hero.kickPowerHoldTimer = playerState.kickPowerHoldTimer;
					hero.kickPowerHoldPower = playerState.kickPowerHoldPower;
					hero.kickPowerHoldCurvePower = playerState.kickPowerHoldCurvePower;
				}
				else
				{
					hero.kickPowerHoldTimer = -1f;
					hero.kickPowerHoldPower = 0;
					hero.kickPowerHoldCurvePower = 0;
				}
				hero.boostTimer = playerState.boostTimer;
				hero.switchKickTimer = playerState.switchKickTimer;
				hero.inputHorizontal = playerInputState.inputHorizontal;
				hero.inputVertical = playerInputState.inputVertical;
				hero.useRotationY = true;
				hero.rotationY = playerInputState.rotationY;
				hero.inputJump = playerInputState.inputJump;
				hero.inputBoost = playerInputState.inputBoost;
				// A stored local kick fires only when its frame equals the frame being simulated
				// in the current mode: currentStartMsec + counter in a run, tmp's frame at step 0,
				// or the displayed frame minus clientLagFrames at -1. The input lookup returns the
				// newest entry at or before a frame, so without this the kick would repeat on
				// later frames.
				if (index == GameManager.instance.localPlayerIndex)
				{
					if (playerInputState.kickPower != 0)
					{
						if (
								!oneFrameSimulation
								&& (long)playerInputState.msec == (long)currentStartMsec + (long)this.counter
								|| (oneFrameSimulation && counter == 0 && playerInputState.msec == this.tmpBallState.ballStateHelper[0].msec)
								|| (oneFrameSimulation && counter == -1 && (long)playerInputState.msec == (long)displayedBallState.ballStateHelper[0].msec - clientLagFrames)
								)
						{
							hero.KickNow(playerInputState.kickPower, playerInputState.kickCurvePower, GlobalManager.instance.oldShift
								, playerInputState.usePlayerPosition, playerInputState.ballPosition, playerInputState.playerPosition);
						}
					}
				}
			}
	}

	/// <summary>
	/// Loads only the active ball count; the touch indexes come from each ball in turn, so the last
	/// ball's values are what GameManager keeps.
	/// </summary>
	public virtual void SetBallFrameState(CBallState ballState)
	{
		if (ReplayAGManager.instance.isPlaying)
			return;
		for (int i = 0; i < GameManager.instance.currentBallsCount; i++)
		{
			GameManager.instance.ballObjects[i].ballObjectRigidbody.position = ballState.ballStateHelper[i].position;
			GameManager.instance.ballObjects[i].ballObjectRigidbody.rotation = ballState.ballStateHelper[i].rotation;
			GameManager.instance.ballObjects[i].ballObjectRigidbody.velocity = ballState.ballStateHelper[i].velocity;
			GameManager.instance.ballObjects[i].ballObjectRigidbody.angularVelocity = ballState.ballStateHelper[i].angularVelocity;
			GameManager.instance.ballObjects[i].ballObjectBallComponent.curveVelocity = ballState.ballStateHelper[i].curveVelocity;
			GameManager.instance.prevLastTouchTime = ballState.ballStateHelper[i].prevLastTouchTime;
			GameManager.instance.prevLastTouchIndex = ballState.ballStateHelper[i].prevLastTouchIndex;
			GameManager.instance.lastTouchIndex = ballState.ballStateHelper[i].lastTouchIndex;
		}
	}

	/// <summary>
	/// A run ends when its frame reaches globalMsec or its length exceeds maxSimulationTime: step
	/// 31 gives 31 × 0.016666 = 0.517 &gt; 0.5. On ending, every current state moves to finished, a
	/// 99999 s step keeps Unity from running more fixed steps until Update resets it, and the next
	/// catch-up starts at globalMsec. Returns whether it ended.
	/// </summary>
	public virtual bool EndSimulationService(bool fromUpdate)
	{
		int result;
		if ((long)currentStartMsec + (long)counter >= (long)globalMsec
				 || !(counter * normalFixedDeltaTime <= maxSimulationTime))
		{
			for (int i = 0; i < currentValidStates; i = i + 1)
				AddCurrentToFinished(i, true);
			finishedStartMsec = currentStartMsec;
			if (!ReplayAGManager.instance.isPlaying)
			{
				Time.timeScale = (float)100;
				Time.fixedDeltaTime = (float)99999;
			}
			counter = -1;
			simulationStarted = false;
			lastUpdateCounter = -2;
			currentStartMsec = globalMsec;
			doneThisFrame = true;
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result != 0;
	}

	/// <summary>
	/// Same end test and reset as EndSimulationService without copying, because the catch-up path
	/// already added each step to finished.
	/// </summary>
	public virtual bool EndNoSimulation(bool fromUpdate)
	{
		int result;
		if ((long)currentStartMsec + (long)counter >= (long)globalMsec
				 || !(counter * normalFixedDeltaTime <= maxSimulationTime))
		{
			if (!ReplayAGManager.instance.isPlaying)
			{
				Time.timeScale = (float)100;
				Time.fixedDeltaTime = (float)99999;
			}
			counter = -1;
			simulationStarted = false;
			lastUpdateCounter = -2;
			currentStartMsec = globalMsec;
			doneThisFrame = true;
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result != 0;
	}

	/// <summary>
	/// Stops a run at once without touching timeScale or the step length.
	/// </summary>
	public virtual void EndSimulation()
	{
		counter = -1;
		simulationStarted = false;
		lastUpdateCounter = -2;
		currentStartMsec = globalMsec;
		doneThisFrame = true;
	}

	/// <summary>
	/// Reports whether the extrapolation is done: its latest frame (displayed at -1, tmp otherwise)
	/// has reached globalMsec, or it has run more than maxSimulationTime past the displayed frame.
	/// It changes no state.
	/// </summary>
	public virtual bool EndOneFrameSimulation(bool fromUpdate)
	{
		bool test = default(bool);
		if (counter == -1 && (long)displayedBallState.ballStateHelper[0].msec >= (long)globalMsec
			|| (counter >= 0 && (long)tmpBallState.ballStateHelper[0].msec >= (long)globalMsec)
			|| (counter >= 0 && !((long)(this.tmpBallState.ballStateHelper[0].msec - displayedBallState.ballStateHelper[0].msec)
						 * normalFixedDeltaTime <= maxSimulationTime)))
			test = true;
		else
			test = false;
		return test;
	}

	/// <summary>
	/// Puts current[currentIndex] into the finished history by frame stamp; states stamped after
	/// globalMsec are skipped. An exact match overwrites its slot. With room, the state goes into
	/// the slot after the match, which appends when the match is the newest entry. When full,
	/// entries up to the match shift one left, dropping the oldest, and the state takes the match's
	/// slot.
	/// </summary>
	public virtual void AddCurrentToFinished(int currentIndex, bool addInput)
	{
		if ((long)currentBallStates[currentIndex].ballStateHelper[0].msec > (long)globalMsec)
			return;
		CPlayerState finishedPlayerState = null;
		CPlayerState currentPlayerState = null;
		CBallState finishedBallState = null;
		CBallState currentBallState = null;
		FindFinishedIndex(currentBallStates[currentIndex].ballStateHelper[0].msec);
		int index = finishedIndexInfo.index;
		// No entry at or before the frame, for example an empty history: when full, every entry
		// first shifts one left; the state is then written to the last slot.
		if (index < 0)
		{
			if (finishedValidStates >= maxStates)
			{
				int shiftPlayerIndex = 0;
				while (shiftPlayerIndex < StaticVariables.maxPlayersMax)
				{
					if (GameManager.instance.players[shiftPlayerIndex].exist)
						if (GameManager.instance.players[shiftPlayerIndex].team == Team.Red || GameManager.instance.players[shiftPlayerIndex].team == Team.Blue)
						{
							int shiftStateIndex = 0;
							while (shiftStateIndex < maxStates - 1)
							{
								finishedPlayerState = finishedPlayers[shiftPlayerIndex].playerStates[shiftStateIndex];
								currentPlayerState = finishedPlayers[shiftPlayerIndex].playerStates[shiftStateIndex + 1];
								finishedPlayerState.position = currentPlayerState.position;
								finishedPlayerState.velocity = currentPlayerState.velocity;
								finishedPlayerState.speedHorizontal = currentPlayerState.speedHorizontal;
								finishedPlayerState.speedVertical = currentPlayerState.speedVertical;
								finishedPlayerState.canJump = currentPlayerState.canJump;
								finishedPlayerState.canIncreaseJump = currentPlayerState.canIncreaseJump;
								finishedPlayerState.jumpStartY = currentPlayerState.jumpStartY;
								finishedPlayerState.kickPowerHoldTimer = currentPlayerState.kickPowerHoldTimer;
								finishedPlayerState.kickPowerHoldPower = currentPlayerState.kickPowerHoldPower;
								finishedPlayerState.kickPowerHoldCurvePower = currentPlayerState.kickPowerHoldCurvePower;
								finishedPlayerState.boostTimer = currentPlayerState.boostTimer;
								finishedPlayerState.switchKickTimer = currentPlayerState.switchKickTimer;
								finishedPlayerState.msec = currentPlayerState.msec;
								finishedPlayerState.done = true;
								shiftStateIndex++;
							}
						}
					shiftPlayerIndex++;
				}
				int shiftBallStateIndex = 0;
				while (shiftBallStateIndex < maxStates - 1)
				{
					finishedBallState = finishedBallStates[shiftBallStateIndex];
					currentBallState = finishedBallStates[shiftBallStateIndex + 1];
					int shiftBallIndex = 0;
					while (shiftBallIndex < StaticVariables.ballObjectsMax)
					{
						finishedBallState.ballStateHelper[shiftBallIndex].position = currentBallState.ballStateHelper[shiftBallIndex].position;
						finishedBallState.ballStateHelper[shiftBallIndex].rotation = currentBallState.ballStateHelper[shiftBallIndex].rotation;
						finishedBallState.ballStateHelper[shiftBallIndex].velocity = currentBallState.ballStateHelper[shiftBallIndex].velocity;
						finishedBallState.ballStateHelper[shiftBallIndex].angularVelocity = currentBallState.ballStateHelper[shiftBallIndex].angularVelocity;
						finishedBallState.ballStateHelper[shiftBallIndex].curveVelocity = currentBallState.ballStateHelper[shiftBallIndex].curveVelocity;
						finishedBallState.ballStateHelper[shiftBallIndex].lastTouchIndex = currentBallState.ballStateHelper[shiftBallIndex].lastTouchIndex;
						finishedBallState.ballStateHelper[shiftBallIndex].prevLastTouchIndex = currentBallState.ballStateHelper[shiftBallIndex].prevLastTouchIndex;
						finishedBallState.ballStateHelper[shiftBallIndex].prevLastTouchTime = currentBallState.ballStateHelper[shiftBallIndex].prevLastTouchTime;
						finishedBallState.ballStateHelper[shiftBallIndex].localKickThisFrame = currentBallState.ballStateHelper[shiftBallIndex].localKickThisFrame;
						finishedBallState.ballStateHelper[shiftBallIndex].ballCollisionPlayerIndex = currentBallState.ballStateHelper[shiftBallIndex].ballCollisionPlayerIndex;
						finishedBallState.ballStateHelper[shiftBallIndex].msec = currentBallState.ballStateHelper[shiftBallIndex].msec;
						shiftBallIndex++;
					}
					shiftBallStateIndex++;
				}
			}
		}
		else if (index >= 0 && !finishedIndexInfo.equal)
		{
			if (finishedValidStates >= maxStates)
			{
				int shiftPlayerIndex = 0;
				while (shiftPlayerIndex < StaticVariables.maxPlayersMax)
				{
					if (GameManager.instance.players[shiftPlayerIndex].exist)
						if (GameManager.instance.players[shiftPlayerIndex].team == Team.Red || GameManager.instance.players[shiftPlayerIndex].team == Team.Blue)
						{
							int shiftStateIndex = 0;
							while (shiftStateIndex < index)
							{
								finishedPlayerState = finishedPlayers[shiftPlayerIndex].playerStates[shiftStateIndex];
								currentPlayerState = finishedPlayers[shiftPlayerIndex].playerStates[shiftStateIndex + 1];
								finishedPlayerState.position = currentPlayerState.position;
								finishedPlayerState.velocity = currentPlayerState.velocity;
								finishedPlayerState.speedHorizontal = currentPlayerState.speedHorizontal;
								finishedPlayerState.speedVertical = currentPlayerState.speedVertical;
								finishedPlayerState.canJump = currentPlayerState.canJump;
								finishedPlayerState.canIncreaseJump = currentPlayerState.canIncreaseJump;
								finishedPlayerState.jumpStartY = currentPlayerState.jumpStartY;
								finishedPlayerState.kickPowerHoldTimer = currentPlayerState.kickPowerHoldTimer;
								finishedPlayerState.kickPowerHoldPower = currentPlayerState.kickPowerHoldPower;
								finishedPlayerState.kickPowerHoldCurvePower = currentPlayerState.kickPowerHoldCurvePower;
								finishedPlayerState.boostTimer = currentPlayerState.boostTimer;
								finishedPlayerState.switchKickTimer = currentPlayerState.switchKickTimer;
								finishedPlayerState.msec = currentPlayerState.msec;
								finishedPlayerState.done = true;
								shiftStateIndex++;
							}
						}
					shiftPlayerIndex++;
				}
				int shiftBallStateIndex = 0;
				while (shiftBallStateIndex < index)
				{
					finishedBallState = finishedBallStates[shiftBallStateIndex];
					currentBallState = finishedBallStates[shiftBallStateIndex + 1];
					int shiftBallIndex = 0;
					while (shiftBallIndex < StaticVariables.ballObjectsMax)
					{
						finishedBallState.ballStateHelper[shiftBallIndex].position = currentBallState.ballStateHelper[shiftBallIndex].position;
						finishedBallState.ballStateHelper[shiftBallIndex].rotation = currentBallState.ballStateHelper[shiftBallIndex].rotation;
						finishedBallState.ballStateHelper[shiftBallIndex].velocity = currentBallState.ballStateHelper[shiftBallIndex].velocity;
						finishedBallState.ballStateHelper[shiftBallIndex].angularVelocity = currentBallState.ballStateHelper[shiftBallIndex].angularVelocity;
						finishedBallState.ballStateHelper[shiftBallIndex].curveVelocity = currentBallState.ballStateHelper[shiftBallIndex].curveVelocity;
						finishedBallState.ballStateHelper[shiftBallIndex].lastTouchIndex = currentBallState.ballStateHelper[shiftBallIndex].lastTouchIndex;
						finishedBallState.ballStateHelper[shiftBallIndex].prevLastTouchIndex = currentBallState.ballStateHelper[shiftBallIndex].prevLastTouchIndex;
						finishedBallState.ballStateHelper[shiftBallIndex].prevLastTouchTime = currentBallState.ballStateHelper[shiftBallIndex].prevLastTouchTime;
						finishedBallState.ballStateHelper[shiftBallIndex].localKickThisFrame = currentBallState.ballStateHelper[shiftBallIndex].localKickThisFrame;
						finishedBallState.ballStateHelper[shiftBallIndex].ballCollisionPlayerIndex = currentBallState.ballStateHelper[shiftBallIndex].ballCollisionPlayerIndex;
						finishedBallState.ballStateHelper[shiftBallIndex].msec = currentBallState.ballStateHelper[shiftBallIndex].msec;
						shiftBallIndex++;
					}
					shiftBallStateIndex++;
				}
			}
			else if (index < maxStates - 1)
			{
				index++;
			}
		}
		// The count grows by one unless the frame matched exactly, up to maxStates.
		if (index < 0 || !finishedIndexInfo.equal)
			if (finishedValidStates + 1 < maxStates)
				finishedValidStates++;
			else
				finishedValidStates = maxStates;
		if (index < 0)
			index = finishedValidStates - 1;
		if (index >= finishedValidStates)
			index = finishedValidStates - 1;
		int playerIndex = 0;
		while (playerIndex < StaticVariables.maxPlayersMax)
		{
			if (GameManager.instance.players[playerIndex].exist)
				if (GameManager.instance.players[playerIndex].team == Team.Red || GameManager.instance.players[playerIndex].team == Team.Blue)
				{
					finishedPlayerState = finishedPlayers[playerIndex].playerStates[index];
					currentPlayerState = currentPlayers[playerIndex].playerStates[currentIndex];
					finishedPlayerState.position = currentPlayerState.position;
					finishedPlayerState.velocity = currentPlayerState.velocity;
					finishedPlayerState.speedHorizontal = currentPlayerState.speedHorizontal;
					finishedPlayerState.speedVertical = currentPlayerState.speedVertical;
					finishedPlayerState.canJump = currentPlayerState.canJump;
					finishedPlayerState.canIncreaseJump = currentPlayerState.canIncreaseJump;
					finishedPlayerState.jumpStartY = currentPlayerState.jumpStartY;
					finishedPlayerState.kickPowerHoldTimer = currentPlayerState.kickPowerHoldTimer;
					finishedPlayerState.kickPowerHoldPower = currentPlayerState.kickPowerHoldPower;
					finishedPlayerState.kickPowerHoldCurvePower = currentPlayerState.kickPowerHoldCurvePower;
					finishedPlayerState.boostTimer = currentPlayerState.boostTimer;
					finishedPlayerState.switchKickTimer = currentPlayerState.switchKickTimer;
					finishedPlayerState.msec = currentPlayerState.msec;
					finishedPlayerState.done = true;
					// Inputs are copied only when asked; EndSimulationService asks,
					// AddLastCurrentToFinished does not.
					if (addInput)
						InputStateToInputState(finishedPlayerInputStates[playerIndex], currentPlayerInputStates[playerIndex]);
				}
			playerIndex = playerIndex + 1;
		}

		int ballIndex = 0;
		while (ballIndex < StaticVariables.ballObjectsMax)
		{
			BallStateHelperToBallStateHelper(finishedBallStates[index].ballStateHelper[ballIndex], currentBallStates[currentIndex].ballStateHelper[ballIndex]);
			ballIndex = ballIndex + 1;
		}

	}

	/// <summary>
	/// Same insertion as AddCurrentToFinished for the extrapolation: tmp (or the displayed stamp at
	/// -1) goes into the oneFrame history and displayed inputs are copied. It restarts
	/// oneFrameTimeElapsed, so corrections drawn before the next state are limited to one step.
	/// </summary>
	public virtual void AddTmpToOneFrame()
	{
		if (counter == -1 && (long)displayedBallState.ballStateHelper[0].msec > (long)globalMsec
			|| counter != -1 && (long)tmpBallState.ballStateHelper[0].msec > (long)globalMsec)
			return;
		oneFrameTimeElapsed = 0;
		CPlayerState playerState = null;
		CPlayerState playerState2 = null;
		CBallState ballState = null;
		CBallState ballState2 = null;
		if (counter == -1)
			FindOneFrameIndex(displayedBallState.ballStateHelper[0].msec);
		else
			FindOneFrameIndex(tmpBallState.ballStateHelper[0].msec);
		int index = oneFrameIndexInfo.index;
		if (index < 0)
		{
			if (oneFrameValidStates >= maxStates)
			{
				int shiftPlayerIndex = 0;
				while (shiftPlayerIndex < StaticVariables.maxPlayersMax)
				{
					if (GameManager.instance.players[shiftPlayerIndex].exist)
						if (GameManager.instance.players[shiftPlayerIndex].team == Team.Red || GameManager.instance.players[shiftPlayerIndex].team == Team.Blue)
						{
							int shiftStateIndex = 0;
							while (shiftStateIndex < maxStates - 1)
							{
								playerState = oneFramePlayers[shiftPlayerIndex].playerStates[shiftStateIndex];
								playerState2 = oneFramePlayers[shiftPlayerIndex].playerStates[shiftStateIndex + 1];
								playerState.position = playerState2.position;
								playerState.velocity = playerState2.velocity;
								playerState.speedHorizontal = playerState2.speedHorizontal;
								playerState.speedVertical = playerState2.speedVertical;
								playerState.canJump = playerState2.canJump;
								playerState.canIncreaseJump = playerState2.canIncreaseJump;
								playerState.jumpStartY = playerState2.jumpStartY;
								playerState.kickPowerHoldTimer = playerState2.kickPowerHoldTimer;
								playerState.kickPowerHoldPower = playerState2.kickPowerHoldPower;
								playerState.kickPowerHoldCurvePower = playerState2.kickPowerHoldCurvePower;
								playerState.boostTimer = playerState2.boostTimer;
								playerState.switchKickTimer = playerState2.switchKickTimer;
								playerState.msec = playerState2.msec;
								playerState.done = true;
								shiftStateIndex++;
							}
						}
					shiftPlayerIndex++;
				}
				int shiftBallStateIndex = 0;
				while (shiftBallStateIndex < maxStates - 1)
				{
					ballState = oneFrameBallStates[shiftBallStateIndex];
					ballState2 = oneFrameBallStates[shiftBallStateIndex + 1];
					int shiftBallIndex = 0;
					while (shiftBallIndex < StaticVariables.ballObjectsMax)
					{
						ballState.ballStateHelper[shiftBallIndex].position = ballState2.ballStateHelper[shiftBallIndex].position;
						ballState.ballStateHelper[shiftBallIndex].rotation = ballState2.ballStateHelper[shiftBallIndex].rotation;
						ballState.ballStateHelper[shiftBallIndex].velocity = ballState2.ballStateHelper[shiftBallIndex].velocity;
						ballState.ballStateHelper[shiftBallIndex].angularVelocity = ballState2.ballStateHelper[shiftBallIndex].angularVelocity;
						ballState.ballStateHelper[shiftBallIndex].curveVelocity = ballState2.ballStateHelper[shiftBallIndex].curveVelocity;
						ballState.ballStateHelper[shiftBallIndex].lastTouchIndex = ballState2.ballStateHelper[shiftBallIndex].lastTouchIndex;
						ballState.ballStateHelper[shiftBallIndex].prevLastTouchIndex = ballState2.ballStateHelper[shiftBallIndex].prevLastTouchIndex;
						ballState.ballStateHelper[shiftBallIndex].prevLastTouchTime = ballState2.ballStateHelper[shiftBallIndex].prevLastTouchTime;
						ballState.ballStateHelper[shiftBallIndex].localKickThisFrame = ballState2.ballStateHelper[shiftBallIndex].localKickThisFrame;
						ballState.ballStateHelper[shiftBallIndex].ballCollisionPlayerIndex = ballState2.ballStateHelper[shiftBallIndex].ballCollisionPlayerIndex;
						ballState.ballStateHelper[shiftBallIndex].msec = ballState2.ballStateHelper[shiftBallIndex].msec;
						shiftBallIndex++;
					}
					shiftBallStateIndex++;
				}
			}
		}
		else if (index >= 0 && !oneFrameIndexInfo.equal)
		{
			if (oneFrameValidStates >= maxStates)
			{
				int shiftPlayerIndex = 0;
				while (shiftPlayerIndex < StaticVariables.maxPlayersMax)
				{
					if (GameManager.instance.players[shiftPlayerIndex].exist)
						if (GameManager.instance.players[shiftPlayerIndex].team == Team.Red || GameManager.instance.players[shiftPlayerIndex].team == Team.Blue)
						{
							int shiftStateIndex = 0;
							while (shiftStateIndex < index)
							{
								playerState = oneFramePlayers[shiftPlayerIndex].playerStates[shiftStateIndex];
								playerState2 = oneFramePlayers[shiftPlayerIndex].playerStates[shiftStateIndex + 1];
								playerState.position = playerState2.position;
								playerState.velocity = playerState2.velocity;
								playerState.speedHorizontal = playerState2.speedHorizontal;
								playerState.speedVertical = playerState2.speedVertical;
								playerState.canJump = playerState2.canJump;
								playerState.canIncreaseJump = playerState2.canIncreaseJump;
								playerState.jumpStartY = playerState2.jumpStartY;
								playerState.kickPowerHoldTimer = playerState2.kickPowerHoldTimer;
								playerState.kickPowerHoldPower = playerState2.kickPowerHoldPower;
								playerState.kickPowerHoldCurvePower = playerState2.kickPowerHoldCurvePower;
								playerState.boostTimer = playerState2.boostTimer;
								playerState.switchKickTimer = playerState2.switchKickTimer;
								playerState.msec = playerState2.msec;
								playerState.done = true;
								shiftStateIndex++;
							}
						}
					shiftPlayerIndex++;
				}
				int shiftBallStateIndex = 0;
				while (shiftBallStateIndex < index)
				{
					ballState = oneFrameBallStates[shiftBallStateIndex];
					ballState2 = oneFrameBallStates[shiftBallStateIndex + 1];
					int shiftBallIndex = 0;
					while (shiftBallIndex < StaticVariables.ballObjectsMax)
					{
						ballState.ballStateHelper[shiftBallIndex].position = ballState2.ballStateHelper[shiftBallIndex].position;
						ballState.ballStateHelper[shiftBallIndex].rotation = ballState2.ballStateHelper[shiftBallIndex].rotation;
						ballState.ballStateHelper[shiftBallIndex].velocity = ballState2.ballStateHelper[shiftBallIndex].velocity;
						ballState.ballStateHelper[shiftBallIndex].angularVelocity = ballState2.ballStateHelper[shiftBallIndex].angularVelocity;
						ballState.ballStateHelper[shiftBallIndex].curveVelocity = ballState2.ballStateHelper[shiftBallIndex].curveVelocity;
						ballState.ballStateHelper[shiftBallIndex].lastTouchIndex = ballState2.ballStateHelper[shiftBallIndex].lastTouchIndex;
						ballState.ballStateHelper[shiftBallIndex].prevLastTouchIndex = ballState2.ballStateHelper[shiftBallIndex].prevLastTouchIndex;
						ballState.ballStateHelper[shiftBallIndex].prevLastTouchTime = ballState2.ballStateHelper[shiftBallIndex].prevLastTouchTime;
						ballState.ballStateHelper[shiftBallIndex].localKickThisFrame = ballState2.ballStateHelper[shiftBallIndex].localKickThisFrame;
						ballState.ballStateHelper[shiftBallIndex].ballCollisionPlayerIndex = ballState2.ballStateHelper[shiftBallIndex].ballCollisionPlayerIndex;
						ballState.ballStateHelper[shiftBallIndex].msec = ballState2.ballStateHelper[shiftBallIndex].msec;
						shiftBallIndex++;
					}
					shiftBallStateIndex++;
				}
			}
			else if (index < maxStates - 1)
			{
				index++;
			}
		}
		if (index < 0 || !oneFrameIndexInfo.equal)
			if (oneFrameValidStates + 1 < maxStates)
				oneFrameValidStates++;
			else
				oneFrameValidStates = maxStates;
		if (index < 0)
			index = oneFrameValidStates - 1;
		if (index >= oneFrameValidStates)
			index = oneFrameValidStates - 1;
		int playerIndex = 0;
		while (playerIndex < StaticVariables.maxPlayersMax)
		{
			if (GameManager.instance.players[playerIndex].exist)
				if (GameManager.instance.players[playerIndex].team == Team.Red || GameManager.instance.players[playerIndex].team == Team.Blue)
				{
					playerState = oneFramePlayers[playerIndex].playerStates[index];
					playerState2 = tmpPlayerStates[playerIndex];
					playerState.position = playerState2.position;
					playerState.velocity = playerState2.velocity;
					playerState.speedHorizontal = playerState2.speedHorizontal;
					playerState.speedVertical = playerState2.speedVertical;
					playerState.canJump = playerState2.canJump;
					playerState.canIncreaseJump = playerState2.canIncreaseJump;
					playerState.jumpStartY = playerState2.jumpStartY;
					playerState.kickPowerHoldTimer = playerState2.kickPowerHoldTimer;
					playerState.kickPowerHoldPower = playerState2.kickPowerHoldPower;
					playerState.kickPowerHoldCurvePower = playerState2.kickPowerHoldCurvePower;
					playerState.boostTimer = playerState2.boostTimer;
					playerState.switchKickTimer = playerState2.switchKickTimer;
					playerState.msec = playerState2.msec;
					playerState.done = true;
					InputStateToInputState(oneFramePlayerInputStates[playerIndex], displayedPlayerInputStates[playerIndex]);
				}
			playerIndex = playerIndex + 1;
		}

		int ballIndex = 0;
		while (ballIndex < StaticVariables.ballObjectsMax)
		{
			BallStateHelperToBallStateHelper(oneFrameBallStates[index].ballStateHelper[ballIndex], tmpBallState.ballStateHelper[ballIndex]);
			ballIndex = ballIndex + 1;
		}

	}

	/// <summary>
	/// Adds the newest current state without its inputs; currentValidStates must be at least 1.
	/// </summary>
	public virtual void AddLastCurrentToFinished()
	{
		AddCurrentToFinished(currentValidStates - 1, false);
	}

	/// <summary>
	/// Scans newest to oldest for the last entry whose ball 0 stamp is at or below msec. Example:
	/// stamps 100, 101, 103 give index 1 for 102, index 2 with equal for 103, and -1 for 99.
	/// </summary>
	public virtual CFinishedIndexInfo FindFinishedIndex(ulong msec)
	{
		finishedIndexInfo.index = -1;
		finishedIndexInfo.equal = false;
		for (int i = finishedValidStates - 1; i >= 0; i--)
		{
			if ((long)msec >= (long)finishedBallStates[i].ballStateHelper[0].msec)
			{
				finishedIndexInfo.index = i;
				if (msec == finishedBallStates[i].ballStateHelper[0].msec)
					finishedIndexInfo.equal = true;
				return finishedIndexInfo;
			}
		}

		return finishedIndexInfo;
	}

	/// <summary>
	/// Same search over the oneFrame history.
	/// </summary>
	public virtual CFinishedIndexInfo FindOneFrameIndex(ulong msec)
	{
		oneFrameIndexInfo.index = -1;
		oneFrameIndexInfo.equal = false;
		for (int i = oneFrameValidStates - 1; i >= 0; i--)
		{
			if ((long)msec >= (long)oneFrameBallStates[i].ballStateHelper[0].msec)
			{
				oneFrameIndexInfo.index = i;
				if (msec == oneFrameBallStates[i].ballStateHelper[0].msec)
					oneFrameIndexInfo.equal = true;
				return oneFrameIndexInfo;
			}
		}

		return oneFrameIndexInfo;
	}

	/// <summary>
	/// Copies every field and marks the target done; nothing happens when either side is null.
	/// </summary>
	public virtual void PlayerStateToPlayerState(CPlayerState lPlayerState, CPlayerState rPlayerState)
	{
		if (lPlayerState != null && rPlayerState != null)
		{
			lPlayerState.position = rPlayerState.position;
			lPlayerState.velocity = rPlayerState.velocity;
			lPlayerState.speedHorizontal = rPlayerState.speedHorizontal;
			lPlayerState.speedVertical = rPlayerState.speedVertical;
			lPlayerState.canJump = rPlayerState.canJump;
			lPlayerState.canIncreaseJump = rPlayerState.canIncreaseJump;
			lPlayerState.jumpStartY = rPlayerState.jumpStartY;
			lPlayerState.kickPowerHoldTimer = rPlayerState.kickPowerHoldTimer;
			lPlayerState.kickPowerHoldPower = rPlayerState.kickPowerHoldPower;
			lPlayerState.kickPowerHoldCurvePower = rPlayerState.kickPowerHoldCurvePower;
			lPlayerState.boostTimer = rPlayerState.boostTimer;
			lPlayerState.switchKickTimer = rPlayerState.switchKickTimer;
			lPlayerState.msec = rPlayerState.msec;
			lPlayerState.done = true;
		}
	}

	/// <summary>
	/// Copies all fields, writing ball positions element by element into the target's existing
	/// array, so both arrays need ballObjectsMax entries.
	/// </summary>
	public virtual void InputStateToInputState(CInputState lPlayerInputState, CInputState rPlayerInputState)
	{
		if (lPlayerInputState != null && rPlayerInputState != null)
		{
			lPlayerInputState.inputHorizontal = rPlayerInputState.inputHorizontal;
			lPlayerInputState.inputVertical = rPlayerInputState.inputVertical;
			lPlayerInputState.rotationY = rPlayerInputState.rotationY;
			lPlayerInputState.inputJump = rPlayerInputState.inputJump;
			lPlayerInputState.inputBoost = rPlayerInputState.inputBoost;
			lPlayerInputState.kickPower = rPlayerInputState.kickPower;
			lPlayerInputState.kickCurvePower = rPlayerInputState.kickCurvePower;
			lPlayerInputState.oldShift = rPlayerInputState.oldShift;
			lPlayerInputState.kickWasHere = rPlayerInputState.kickWasHere;
			for (int i = 0; i < StaticVariables.ballObjectsMax; i++)
			{
				lPlayerInputState.ballPosition[i] = rPlayerInputState.ballPosition[i];
			}
			lPlayerInputState.usePlayerPosition = rPlayerInputState.usePlayerPosition;
			lPlayerInputState.playerPosition = rPlayerInputState.playerPosition;
			lPlayerInputState.msec = rPlayerInputState.msec;
		}
	}

	public virtual void BallStateHelperToBallStateHelper(CBallStateHelper lBallState, CBallStateHelper rBallState)
	{
		if (lBallState != null && rBallState != null)
		{
			lBallState.position = rBallState.position;
			lBallState.rotation = rBallState.rotation;
			lBallState.velocity = rBallState.velocity;
			lBallState.angularVelocity = rBallState.angularVelocity;
			lBallState.curveVelocity = rBallState.curveVelocity;
			lBallState.lastTouchIndex = rBallState.lastTouchIndex;
			lBallState.prevLastTouchIndex = rBallState.prevLastTouchIndex;
			lBallState.prevLastTouchTime = rBallState.prevLastTouchTime;
			lBallState.localKickThisFrame = rBallState.localKickThisFrame;
			lBallState.ballCollisionPlayerIndex = rBallState.ballCollisionPlayerIndex;
			lBallState.msec = rBallState.msec;
		}
	}

	/// <summary>
	/// Records a local input as the newest entry: the whole 160-entry history shifts one slot
	/// right, dropping the oldest, and the new input is stamped globalMsec + msecOffset. A null
	/// ballPosition stores zeros. The lookup relies on entries arriving in non-decreasing frame
	/// order.
	/// </summary>
	public virtual void AddLocalPlayerInput(int inputHorizontal, int inputVertical,
			 float rotationY, ButtonState inputJump, bool inputBoost,
			 float kickPower, float kickCurvePower, bool oldShift,
			 Vector3[] ballPosition, bool usePlayerPosition, Vector3 playerPosition, int msecOffset)
	{
		for (int i = localPlayerInputStates.Length - 2; i >= 0; i--)
		{
			InputStateToInputState(this.localPlayerInputStates[i + 1], this.localPlayerInputStates[i]);
		}
		localPlayerInputStates[0].inputHorizontal = inputHorizontal;
		localPlayerInputStates[0].inputVertical = inputVertical;
		localPlayerInputStates[0].rotationY = rotationY;
		localPlayerInputStates[0].inputJump = inputJump;
		localPlayerInputStates[0].inputBoost = inputBoost;
		localPlayerInputStates[0].kickPower = kickPower;
		localPlayerInputStates[0].kickCurvePower = kickCurvePower;
		localPlayerInputStates[0].oldShift = oldShift;
		for (int i = 0; i < StaticVariables.ballObjectsMax; i++)
		{
			if (ballPosition != null)
			{
				localPlayerInputStates[0].ballPosition[i] = ballPosition[i];
			}
			else
			{
				localPlayerInputStates[0].ballPosition[i] = Vector3.zero;
			}
		}
		localPlayerInputStates[0].usePlayerPosition = usePlayerPosition;
		localPlayerInputStates[0].playerPosition = playerPosition;
		localPlayerInputStates[0].msec = (ulong)((long)globalMsec + (long)msecOffset);
		validLocalPlayerInputStates = Mathf.Min(validLocalPlayerInputStates + 1, Extensions.get_length((Array)localPlayerInputStates));
	}

	/// <summary>
	/// Inserts a network input into the player's newest-first buffer. Nothing is stored until the
	/// player's packetCounter passes 1. The frame is standardized, its slot found by
	/// FindServerPlayerInputIndex, and older entries shift right; an input older than everything
	/// stored is dropped unless the buffer is empty.
	/// </summary>
	public virtual void AddServerPlayerInput(int playerIndex, int inputHorizontal, int inputVertical,
			 float rotationY, ButtonState inputJump, bool inputBoost,
			 float kickPower, float kickCurvePower, bool oldShift,
			 Vector3[] ballPosition, bool usePlayerPosition, Vector3 playerPosition, short msec)
	{
		if (playerIndex < 0 || (long)GameManager.instance.players[playerIndex].packetCounter <= 1L)
			return;
		msec = StandarizeMsec(msec);
		FindServerPlayerInputIndex(playerIndex, (ulong)(uint)msec);
		if (serverPlayerInputStates[playerIndex].validStates == 0)
		{
			serverInputIndexInfo.index = 0;
			serverInputIndexInfo.equal = false;
		}
		else
			if (serverInputIndexInfo.index < 0)
				return;
		if (!serverInputIndexInfo.equal)
		{
			for (int i = serverPlayerInputStates[playerIndex].inputStates.Length - 2; i >= serverInputIndexInfo.index; i--)
			{
				InputStateToInputState(serverPlayerInputStates[playerIndex].inputStates[i + 1], serverPlayerInputStates[playerIndex].inputStates[i]);
			}
		}
		serverPlayerInputStates[playerIndex].inputStates[serverInputIndexInfo.index].inputHorizontal = inputHorizontal;
		serverPlayerInputStates[playerIndex].inputStates[serverInputIndexInfo.index].inputVertical = inputVertical;
		serverPlayerInputStates[playerIndex].inputStates[serverInputIndexInfo.index].rotationY = rotationY;
		serverPlayerInputStates[playerIndex].inputStates[serverInputIndexInfo.index].inputJump = inputJump;
		serverPlayerInputStates[playerIndex].inputStates[serverInputIndexInfo.index].inputBoost = inputBoost;
		// A repeat of a frame that already holds a kick does not erase it when the new copy
		// carries no kick power.
		if (serverInputIndexInfo.equal && serverPlayerInputStates[playerIndex].inputStates[serverInputIndexInfo.index].kickPower != 0
			&& kickPower == 0)
		{
		}
		else
		{
			serverPlayerInputStates[playerIndex].inputStates[serverInputIndexInfo.index].kickPower = kickPower;
			serverPlayerInputStates[playerIndex].inputStates[serverInputIndexInfo.index].kickCurvePower = kickCurvePower;
			serverPlayerInputStates[playerIndex].inputStates[serverInputIndexInfo.index].oldShift = oldShift;
			for (int i = 0; i < StaticVariables.ballObjectsMax; i++)
			{
				serverPlayerInputStates[playerIndex].inputStates[serverInputIndexInfo.index].ballPosition[i] = ballPosition[i];
			}
			serverPlayerInputStates[playerIndex].inputStates[serverInputIndexInfo.index].usePlayerPosition = usePlayerPosition;
			serverPlayerInputStates[playerIndex].inputStates[serverInputIndexInfo.index].playerPosition = playerPosition;
		}
		// kickWasHere follows the incoming packet; GetServerPlayerInput later treats kickWasHere
		// with zero power as a kick already read.
		if (kickPower != 0)
			serverPlayerInputStates[playerIndex].inputStates[serverInputIndexInfo.index].kickWasHere = true;
		else
			serverPlayerInputStates[playerIndex].inputStates[serverInputIndexInfo.index].kickWasHere = false;

		serverPlayerInputStates[playerIndex].inputStates[serverInputIndexInfo.index].msec = (uint)msec;

		if (!serverInputIndexInfo.equal)
			serverPlayerInputStates[playerIndex].validStates = Mathf.Min(serverPlayerInputStates[playerIndex].validStates + 1, Extensions.get_length((Array)serverPlayerInputStates[playerIndex].inputStates));
	}

	/// <summary>
	/// Newest stored local input at or before msec, copied into the shared inputStateTmp; null when
	/// every input is newer or none exist.
	/// </summary>
	public virtual CInputState GetLocalPlayerInput(ulong msec)
	{
		bool valid = false;
		for (int i = 0; i < validLocalPlayerInputStates; i++)
		{
			if ((long)msec >= (long)localPlayerInputStates[i].msec)
			{
				valid = true;
				InputStateToInputState(inputStateTmp, localPlayerInputStates[i]);
				break;

			}
		}
		if (!valid)
			return null;
		return inputStateTmp;
	}

	/// <summary>
	/// Newest buffered input at or before msec, compared on a 30000 cycle: a stored stamp more than
	/// 15000 away is moved by 30000. Example: stored 29950 against 100 counts as -50, older; stored
	/// 100 against 29950 counts as 30100, newer. The result is copied into inputStateTmp.
	/// </summary>
	public virtual CInputState GetServerPlayerInput(int playerIndex, ulong msec, bool doAllStuff)
	{
		bool valid = false;
		if ((long)msec >= 30000L)
		{
			msec = msec - 30000UL;
		}
		if ((long)msec < 0L)
		{
			msec = msec + 30000UL;
		}
		for (int i = 0; i < serverPlayerInputStates[playerIndex].validStates; i++)
		{
			long tempComparisonInput = (long)serverPlayerInputStates[playerIndex].inputStates[i].msec;
			if ((long)(serverPlayerInputStates[playerIndex].inputStates[i].msec - msec) < -15000L)
			{
				tempComparisonInput += 30000L;
			}
			if ((long)(serverPlayerInputStates[playerIndex].inputStates[i].msec - msec) > 15000L)
			{
				tempComparisonInput -= 30000L;
			}
			if ((long)msec >= tempComparisonInput)
			{
				valid = true;
				InputStateToInputState(inputStateTmp, serverPlayerInputStates[playerIndex].inputStates[i]);
				// With doAllStuff, an input without kick borrows the first kick found in an older
				// entry; kick power is then cleared in the chosen entry and all older ones so the
				// kick is read once.
				if (doAllStuff)
				{
					int tmpIndex = i;
					int j;
					if (serverPlayerInputStates[playerIndex].inputStates[i].kickPower == 0
							 && !serverPlayerInputStates[playerIndex].inputStates[i].kickWasHere)
					{
						j = i + 1;
						for (; j < serverPlayerInputStates[playerIndex].validStates; j++)
						{
							if (serverPlayerInputStates[playerIndex].inputStates[j].kickPower != 0)
							{
								inputStateTmp.kickPower = serverPlayerInputStates[playerIndex].inputStates[j].kickPower;
								inputStateTmp.kickCurvePower = serverPlayerInputStates[playerIndex].inputStates[j].kickCurvePower;
								inputStateTmp.oldShift = serverPlayerInputStates[playerIndex].inputStates[j].oldShift;
								for (int k = 0; k < StaticVariables.ballObjectsMax; k++)
								{
									inputStateTmp.ballPosition[k] = serverPlayerInputStates[playerIndex].inputStates[j].ballPosition[k];
								}
								inputStateTmp.usePlayerPosition = serverPlayerInputStates[playerIndex].inputStates[j].usePlayerPosition;
								inputStateTmp.playerPosition = serverPlayerInputStates[playerIndex].inputStates[j].playerPosition;
								tmpIndex = j;
								break;
							}
						}
					}
					serverPlayerInputStates[playerIndex].inputStates[i].kickPower = 0;
					serverPlayerInputStates[playerIndex].inputStates[i].kickCurvePower = 0;
					// The kick is dropped again if one of the two entries just older than its
					// source has kickWasHere with power already cleared by an earlier call.
					if (inputStateTmp.kickPower != 0)
						if (tmpIndex + 1 < serverPlayerInputStates[playerIndex].validStates
								 && serverPlayerInputStates[playerIndex].inputStates[tmpIndex + 1].kickPower == 0
								 && serverPlayerInputStates[playerIndex].inputStates[tmpIndex + 1].kickWasHere
							 || (tmpIndex + 2 < serverPlayerInputStates[playerIndex].validStates
									 && serverPlayerInputStates[playerIndex].inputStates[tmpIndex + 2].kickPower == 0
						&& serverPlayerInputStates[playerIndex].inputStates[tmpIndex + 2].kickWasHere))
						{
							inputStateTmp.kickPower = 0;
							inputStateTmp.kickCurvePower = 0;
						}
					j = i + 1;
					for (; j < serverPlayerInputStates[playerIndex].validStates; j++)
					{
						serverPlayerInputStates[playerIndex].inputStates[j].kickPower = 0;
						serverPlayerInputStates[playerIndex].inputStates[j].kickCurvePower = 0;
					}
				}
				break;
			}
		}
		if (!valid)
			return null;
		return inputStateTmp;
	}

	/// <summary>
	/// Empties one player's buffer; the index is passed boxed and unboxed to an int.
	/// </summary>
	public virtual void ClearServerPlayerInput(object playerIndex)
	{
		int tempPLayerIndex = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(playerIndex);
		serverPlayerInputStates[tempPLayerIndex].validStates = 0;
		serverPlayerInputStates[tempPLayerIndex].minusIndexCounter = 0;
		for (int i = 0; i < Extensions.get_length((Array)serverPlayerInputStates[tempPLayerIndex].inputStates); i++)
			serverPlayerInputStates[tempPLayerIndex].inputStates[i].msec = 0UL;

	}

	/// <summary>
	/// Finds where a frame belongs in the newest-first buffer using the same 30000 cycle as
	/// GetServerPlayerInput: the first entry at or before it, with equal set on an exact match. A
	/// hit resets minusIndexCounter; 20 misses in a row empty the buffer, so the next input starts
	/// it again at index 0.
	/// </summary>
	public virtual CInputIndexInfo FindServerPlayerInputIndex(int playerIndex, ulong msec)
	{
		if ((long)msec >= 30000L)
		{
			msec = msec - 30000UL;
		}
		if ((long)msec < 0L)
		{
			msec = msec + 30000UL;
		}
		for (int i = 0; i < serverPlayerInputStates[playerIndex].validStates; i++)
		{
			ulong tempComparisonInput = serverPlayerInputStates[playerIndex].inputStates[i].msec;
			if ((long)(serverPlayerInputStates[playerIndex].inputStates[i].msec - msec) < -15000L)
			{
				tempComparisonInput += 30000UL;
			}
			if ((long)(serverPlayerInputStates[playerIndex].inputStates[i].msec - msec) > 15000L)
			{
				tempComparisonInput -= 30000UL;
			}
			if ((long)msec >= (long)tempComparisonInput)
			{
				serverInputIndexInfo.index = i;
				if (msec == tempComparisonInput)
					serverInputIndexInfo.equal = true;
				else
					serverInputIndexInfo.equal = false;
				serverPlayerInputStates[playerIndex].minusIndexCounter = 0;
				return serverInputIndexInfo;
			}
		}
		serverInputIndexInfo.index = -1;
		serverInputIndexInfo.equal = false;
		serverPlayerInputStates[playerIndex].minusIndexCounter = serverPlayerInputStates[playerIndex].minusIndexCounter + 1;
		if (serverPlayerInputStates[playerIndex].minusIndexCounter >= 20)
		{
			ClearServerPlayerInput(playerIndex);
			serverPlayerInputStates[playerIndex].minusIndexCounter = 0;
		}

		return serverInputIndexInfo;
	}

	/// <summary>
	/// Moves only the run's start frame back by localPlayerMinusFramesUsed; every other frame is
	/// returned unchanged.
	/// </summary>
	public virtual ulong CorrectInputMsec(ulong msec)
	{
		ulong newMsec = msec;
		if (localPlayerMinusFramesUsed > 0)
		{
			if (msec == currentStartMsec)
				newMsec = currentStartMsec - (ulong)localPlayerMinusFramesUsed;
		}
		return newMsec;
	}

	/// <summary>
	/// Rebuilds a full frame from a short stamp near baseULongMsec, based on ULongToMsec's coding:
	/// values above 15000 belong to even 15000-blocks, others to odd ones. Example: 16000 near
	/// 31005 is 1000 in block 2 (even), giving 31000; 5000 near 20010 gives 15000 + 5000 = 20000.
	/// Negative stamps are mirrored and raised by 15000 first.
	/// </summary>
	public virtual ulong MsecToULong(short msec, ulong baseULongMsec)
	{
		double returnMsec = default(double);
		returnMsec = 0;
		bool positive = false;
		bool negative = false;
		if (msec < 0)
		{
			negative = true;
			msec *= -1;
		}
		if (msec > 15000)
		{
			positive = true;
			msec -= 15000;
		}
		if (negative)
		{
			msec += 15000;
		}
		uint baseMsec = (uint)((long)baseULongMsec / 15000L);
		if (positive && (int)((int)baseMsec % 2L) == 0 || !positive && (int)((int)baseMsec % 2L) != 0)
			returnMsec = (int)baseMsec * 15000L + msec;
		else
			returnMsec = ((int)baseMsec - 1L) * 15000L + msec;
		return (ulong)returnMsec;
	}

	/// <summary>
	/// Encodes a frame as a short: its offset inside its 15000-block, plus 15000 when the block
	/// number is even. Example: 31000 is block 2, so 1000 + 15000 = 16000; 20000 is block 1, giving
	/// 5000.
	/// </summary>
	public virtual short ULongToMsec(ulong uLongMsec)
	{
		uint baseMsec = (uint)((long)uLongMsec / 15000L);
		bool positive = false;
		if ((int)((int)baseMsec % 2L) == 0)
			positive = true;
		short retMsec = default(short);
		retMsec = 0;
		retMsec = (short)((long)uLongMsec - (int)baseMsec * 15000L);
		if (positive == true)
			retMsec += 15000;
		return retMsec;
	}

	/// <summary>
	/// Adds number to a short stamp inside its half: values above 15000 are handled without the
	/// 15000 and get it back after. When the sum reaches 15000 it wraps by 15000 and the sign
	/// flips.
	/// </summary>
	public virtual short AddToShortMsec(short msec, short number)
	{
		short returnMsec = default(short);
		returnMsec = 0;
		bool wasPositive = false;
		bool switchedSign = false;
		if (msec > 15000)
		{
			wasPositive = true;
			msec -= 15000;
		}
		returnMsec = (short)(msec + number);
		if (returnMsec >= 15000)
		{
			switchedSign = true;
			returnMsec -= 15000;
		}
		if (wasPositive)
			returnMsec += 15000;
		if (switchedSign)
			returnMsec *= -1;
		return returnMsec;
	}

	/// <summary>
	/// Swaps the two halves of the 0..29999 range: 1000 becomes 16000 and 20000 becomes 5000.
	/// </summary>
	public virtual short StandarizeMsec(short msec)
	{
		return msec < 15000 ? (short)(msec + 15000) : (short)(msec - 15000);
	}

	/// <summary>
	/// Pushes a run length to the front of the newest-first history, dropping the oldest once all
	/// 60 slots are full.
	/// </summary>
	public virtual void AddSimMsec(ulong msec)
	{
		for (int i = ((Array)simMsecs).Length - 1; i > 0; i--)
		{
			this.simMsecs[i] = this.simMsecs[i - 1];
		}
		validSimMsecs = Mathf.Min(validSimMsecs + 1, ((Array)simMsecs).Length);
		simMsecs[0] = msec;
	}

	/// <summary>
	/// Takes the longest recent run, caps it at maxSimulationTime / step (about 30), and moves
	/// usedMaxSimMsec toward it at 1.6 frames per second. Example: rising from 0 to 30 takes about
	/// 18.75 s.
	/// </summary>
	public virtual void SimMsecService()
	{
		ulong newMax = 0UL;
		for (int i = 0; i < validSimMsecs; i++)
		{
			if ((long)simMsecs[i] > (long)newMax)
				newMax = simMsecs[i];
		}
		if (!((long)newMax <= maxSimulationTime / normalFixedDeltaTime))
			newMax = (ulong)(maxSimulationTime / normalFixedDeltaTime);
		if (!(usedMaxSimMsec >= (long)newMax))
		{
			usedMaxSimMsec += 1.6f * Time.unscaledDeltaTime;
			if (!(usedMaxSimMsec <= (long)newMax))
				usedMaxSimMsec = (long)newMax;
		}
		else
			if (!(usedMaxSimMsec <= (long)newMax))
			{
				usedMaxSimMsec -= 1.6f * Time.unscaledDeltaTime;
				if (!(usedMaxSimMsec >= (long)newMax))
					usedMaxSimMsec = (long)newMax;
			}

	}

	/// <summary>
	/// On a client, overwrites every finished and oneFrame ball slot and the displayed ball with
	/// the current physics, keeping the stored stamps (displayed advances by one), then copies the
	/// displayed ball into the prepared state.
	/// </summary>
	public virtual void ResetBallPosition()
	{
		if (Network.isClient || testSimulation)
		{
			for (int i = 0; i < instance.maxStates; i = i + 1)
			{
				instance.SaveBallToCurrent(true, SaveState.Finished, i);
				instance.SaveBallToCurrent(true, SaveState.OneFrame, i);
			}
			instance.SaveBallToCurrent(true, SaveState.Displayed);

			for (int k = 0; k < StaticVariables.ballObjectsMax; k = k + 1)
			{
				instance.BallStateHelperToBallStateHelper(instance.preparedBallState.ballStateHelper[k], instance.displayedBallState.ballStateHelper[k]);
			}
		}
	}
}
