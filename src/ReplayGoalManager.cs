/*
 * Records player and ball poses into a ring buffer at recordRate samples per second and replays a
 * stretch of them through NetworkManager's interpolation buffer. LateUpdate drives both services:
 * RecordingService samples into a scratch frame that AddFrameState copies into afterGoalFrames,
 * and PlayingService pushes one stored frame per period into bufferedStates, then calls
 * UpdateState. StartPlayingFromPast chooses the start frame, StartPlaying swaps the local camera
 * for a spectator, and StopPlaying undoes that. Playback also stops on its own when it reaches the
 * write position.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CInfos {
}

[System.Serializable]
public class ReplayAGManager : MonoBehaviour {
	
	/// <summary>
	/// One period is 1/recordRate seconds, which is 0.05 at the default of 20.
	/// </summary>
	[System.NonSerialized]
	public int recordRate = 20;
	[System.NonSerialized]
	public bool isRecording;
	[System.NonSerialized]
	public bool isPlaying;
	[System.NonSerialized]
	public uint currentPlayingFrame;
	[System.NonSerialized]
	public uint currentRecordingFrame;
	/// <summary>
	/// Starts at 1, grows with each stored frame and stops at the buffer length. When it equals
	/// that length, StartPlayingFromPast treats the buffer as wrapped.
	/// </summary>
	[System.NonSerialized]
	public uint framesCount = 1;
	[System.NonSerialized]
	public bool isPlayEnded;
	/// <summary>
	/// Ring buffer in which currentRecordingFrame is the next slot to overwrite; once the buffer is
	/// full, that slot holds the oldest frame.
	/// </summary>
	[System.NonSerialized]
	public CReplayFrameState[] afterGoalFrames;
	[System.NonSerialized]
	public CPlayer playerSpectator;
	[System.NonSerialized]
	public float playingTime;
	[System.NonSerialized]
	public UnityScript.Lang.Array infos;
	
	private double timerPlaying;
	private double timerRecording;

	private double lastRealTimeSinceStartup;
	
	/// <summary>
	/// Reused for every sample; AddFrameState copies it and never stores it.
	/// </summary>
	[System.NonSerialized]
	public CReplayFrameState replayFrameStateTmp;
	[System.NonSerialized]
	public bool startReplayCameraReset;
	[System.NonSerialized]
	public int isAutoLookValueRestore;
	
	public static ReplayAGManager instance;
	
	/// <summary>
	/// Later instances destroy their own GameObject.
	/// </summary>
	public virtual void  Awake () {
		if(!instance)
			instance = this;
		else GameObject.Destroy(gameObject);
		
		infos = new UnityScript.Lang.Array();
		replayFrameStateTmp = new CReplayFrameState(StaticVariables.maxPlayersMax);
	}
	
	public virtual void  Start () {
		if(!GlobalManager.instance.isDedicated)
		{
			// Holds recordRate*60*40 frames: 48000 at the default rate of 20, which is 40 minutes
			// of history.
			afterGoalFrames = new CReplayFrameState[recordRate*60*40];
			for(int i = 0; i < afterGoalFrames.Length; i++)
				afterGoalFrames[i] = new CReplayFrameState(StaticVariables.maxPlayersMax);
			
			playerSpectator = new CPlayer();
			playerSpectator.SetTeam(Team.ReplayAGSpec);
			if(playerSpectator.@object)
				playerSpectator.@object.SetActive(false);
		}
	}
	
	public virtual void  LateUpdate () {
		// StopRecording itself ignores this on dedicated instances or while ReplayManager is
		// playing.
		if(!GameManager.instance || GlobalManager.instance.isDedicated)
			StopRecording();
		else
		{
			RecordingService();
			if(isPlaying)
				PlayingService();
		}
	}

	public virtual void  RecordingService () {
		if (isRecording && GameManager.instance) {
			// Paused time is skipped, but the timestamp is still updated so the pause is never
			// counted later.
			if(!GameManager.instance.isPaused)
				timerRecording += Time.realtimeSinceStartup - lastRealTimeSinceStartup;
			lastRealTimeSinceStartup = Time.realtimeSinceStartup;
			if(timerRecording >= 1.0f/recordRate)
			{
				// Stores at most one frame per call and drops any remaining backlog. Example at 20
				// per second: a timer of 0.12 becomes 0.07, which is still at least 0.05, so it
				// resets to 0.
				timerRecording -= 1.0f/recordRate;
				if (timerRecording >= 1.0f/recordRate)
					timerRecording = 0;

				// Counts the Red and Blue players that exist and have an object, then fills that
				// many slots in the same order, keeping each one's GameManager.players index for
				// playback.
				int _playersPlayingCount = 0;
				for(int i = 0; i < GameManager.instance.players.Length; i++)
					if(GameManager.instance.players[i].exist && GameManager.instance.players[i].@object)
						if(GameManager.instance.players[i].team == Team.Red || GameManager.instance.players[i].team == Team.Blue)
						    _playersPlayingCount++;
				replayFrameStateTmp.playingPlayersCount = _playersPlayingCount;
				
				int _pi= 0;
				for(int i = 0; i < GameManager.instance.players.Length && _pi < _playersPlayingCount; i++)
					if(GameManager.instance.players[i].exist && GameManager.instance.players[i].@object)
						if(GameManager.instance.players[i].team == Team.Red || GameManager.instance.players[i].team == Team.Blue)
						{
							replayFrameStateTmp.players[_pi].position = GameManager.instance.players[i].@object.transform.position;
							replayFrameStateTmp.players[_pi].rotationY = GameManager.instance.players[i].@object.transform.rotation.eulerAngles.y;
							replayFrameStateTmp.players[_pi].index = i;
							replayFrameStateTmp.players[_pi].team = GameManager.instance.players[i].team;
							_pi++;
						}
				
				
				for (int i = 0; i < StaticVariables.ballObjectsMax; i++)
				{
					replayFrameStateTmp.ballPosition[i] = GameManager.instance.ballObjects[i].ballObject.transform.position;
					replayFrameStateTmp.ballRotation[i] = GameManager.instance.ballObjects[i].ballObject.transform.rotation;
				}
				
				AddFrameState(replayFrameStateTmp);
			}
		}
	}
	
	public virtual void  StartRecording () {
		if(ReplayManager.instance.isPlaying || GlobalManager.instance.isDedicated)
			return;
			
		if(isRecording)
			StopRecording();
		isRecording = true;
		currentRecordingFrame = 0;
		timerRecording = 0;
		lastRealTimeSinceStartup = Time.realtimeSinceStartup;
	}
	
	public virtual void  StopRecording () {
		if(ReplayManager.instance.isPlaying || GlobalManager.instance.isDedicated)
			return;
			
		if(!isRecording)
			return;
		isRecording = false;
	}
	
	public virtual void  AddFrameState (CReplayFrameState replayFrameState) {
		// Copies the frame, so callers may reuse it; the write index wraps to 0 and overwrites the
		// oldest frame.
		replayFrameState.CopyTo(afterGoalFrames[currentRecordingFrame]);
		currentRecordingFrame++;
		currentRecordingFrame = (uint)(currentRecordingFrame % afterGoalFrames.Length);
		framesCount++;
		if((int)framesCount > afterGoalFrames.Length)
			framesCount = (uint)afterGoalFrames.Length;
	}
	
	public virtual void  PlayingService () {
		if (isPlaying) {
			// Uses the same one-period pacing as RecordingService, but is timed by
			// StaticVariables.UnscaledDeltaTimeOrPause().
			timerPlaying += StaticVariables.UnscaledDeltaTimeOrPause();
			if(timerPlaying >= 1.0f/recordRate)
			{
				timerPlaying -= 1.0f/recordRate;
				if (timerPlaying >= 1.0f/recordRate)
					timerPlaying = 0;
				
				CState[] values;
				
				int i = -1;
				values = NetworkManager.instance.bufferedStates;
				// Shifts states one slot toward the end, walking downward so each slot is read
				// before it is overwritten. Slot 0 then takes the replay frame as the newest
				// state.
				for (i = values.Length - 1; i > 0; i--) {
					values[i].timestamp = values[i - 1].timestamp;
					for(int j = 0; j < StaticVariables.ballObjectsMax; j++)
					{
						values[i].ballPosition[j] = values[i - 1].ballPosition[j];
						values[i].ballRotation[j] = values[i - 1].ballRotation[j];
					}
					for(int j = 0; j < StaticVariables.maxPlayersMax; j++)
					{
						values[i].players[j].position = values[i - 1].players[j].position;
						values[i].players[j].rotationY = values[i - 1].players[j].rotationY;
					}
				}

				int _index = 0;
				// Only players present in this frame are flagged, so absent players stay false.
				for(int i2 = 0; i2 < GameManager.instance.players.Length; i2++)
					GameManager.instance.players[i2].agReplayExist = false;
				for(int i2 = 0; i2 < afterGoalFrames[currentPlayingFrame].playingPlayersCount; i2++)
				{
					_index = afterGoalFrames[currentPlayingFrame].players[i2].index;
					GameManager.instance.players[_index].agReplayExist = true;
					values[0].players[_index].position = afterGoalFrames[currentPlayingFrame].players[i2].position;
					values[0].players[_index].rotationY = afterGoalFrames[currentPlayingFrame].players[i2].rotationY;
					// A jump of at least interpolationResetDistance from the previous state
					// rewrites all buffered states for that player with the new pose, so
					// interpolation does not blend across the gap.
					if(NetworkManager.instance.validStateCount > 0 && Vector3.Distance(values[0].players[_index].position, values[1].players[_index].position) >= StaticVariables.interpolationResetDistance)
						NetworkManager.instance.SetAllBufferedStatesForPlayer(_index, values[0].players[_index].position, values[0].players[_index].rotationY);
				}
				
				values[0].timestamp = Time.unscaledTime;
				values[0].ballPosition[0] = afterGoalFrames[currentPlayingFrame].ballPosition[0];
				values[0].ballRotation[0] = afterGoalFrames[currentPlayingFrame].ballRotation[0];

				if(NetworkManager.instance.validStateCount > 0)
					for(int i2 = 0; i2 < StaticVariables.ballObjectsMax; i2++)
						if(Vector3.Distance(values[0].ballPosition[i2], values[1].ballPosition[i2]) >= StaticVariables.interpolationResetDistance)
							NetworkManager.instance.SetAllBufferedStatesForBall(values[0].ballPosition[i2], values[0].ballRotation[i2], i2);
				
				// Capped at the buffer length. The validStateCount > 0 checks keep slot 1 out of
				// comparisons until it holds a state.
				NetworkManager.instance.validStateCount = Mathf.Min(NetworkManager.instance.validStateCount + 1, values.Length);
				currentPlayingFrame++;
				currentPlayingFrame = (uint)(currentPlayingFrame % afterGoalFrames.Length);
				// Playback ends once the index reaches the current recording position.
				if(currentPlayingFrame == currentRecordingFrame)
				{
					isPlayEnded = true;
					StopPlaying();
					return;
				}
			}

			NetworkManager.instance.UpdateState(false);
		}
	}
	
	public virtual void  StartPlayingFromPast (float sec) {
		// The server relays the call to other peers first.
		if(Network.isServer)
			NetworkManager.instance.networkView2.RPC("AGReplayStartPlayingFromPast", RPCMode.Others, sec);
		isPlaying = true;
		bool _ok = true;
		int _tF = 0;
		// Goes sec*recordRate frames back. Example: write index 100, sec 10 and rate 20 give -100,
		// which wraps to 47900 in a full 48000-frame buffer; otherwise playback is cancelled.
		// While ReplayManager plays or on a dedicated instance, the start frame stays 0.
		if(!ReplayManager.instance.isPlaying && !GlobalManager.instance.isDedicated)
		{
			_tF = (int)((int)currentRecordingFrame - sec * recordRate);
			if(_tF < 0)
				if((int)framesCount == afterGoalFrames.Length)
					_tF = afterGoalFrames.Length - Mathf.Abs(_tF);
				else
				{
					_tF = 0;
					_ok = false;
				}
		}
		if(_ok)
			StartPlaying((uint)_tF);
		else isPlaying = false;
	}
	
	public virtual void  StartPlaying (uint frame) {
		isPlaying = true;
		
		// Effects are cleared before the early return below, and that return leaves isPlaying
		// true.
		for(int playerID = 0; playerID < StaticVariables.maxPlayersMax; playerID++)
			ShopManager.instance.DeactivateAllEffectsForPlayer(playerID, true, true, false, false);
		
		if(ReplayManager.instance.isPlaying || GlobalManager.instance.isDedicated)
			return;
		// isAutoLook is saved for StopPlaying. Clearing validStateCount and the prediction state
		// keeps older buffered states from being treated as valid.
		isAutoLookValueRestore = GameManager.instance.isAutoLook;
		startReplayCameraReset = true;
		GameManager.instance.prevIsAutoLook = -1;
		NetworkManager.instance.validStateCount = 0;
		
		PredictionManager.instance.ClearFinished();
		PredictionManager.instance.ClearOneFrame();
		PredictionManager.instance.localPlayerMinusFrames = 0;
		
		GoToFrame(frame);
		
		isPlayEnded = false;
		
		playingTime = 0;
		timerPlaying = 0;
		
		// Hides the local player's camera, taken from HeroSpecController for spectators and from
		// HeroController otherwise.
		if(GameManager.instance.localPlayer != null && GameManager.instance.localPlayer.@object)
			if(GameManager.instance.localPlayer.team == Team.Spec)
			{
				HeroSpecController _c = GameManager.instance.localPlayer.@object.GetComponent<HeroSpecController>();
				if(_c && _c.cameraObject)
					_c.cameraObject.SetActive(false);
			}
			else
			{
				HeroController _c = GameManager.instance.localPlayer.@object.GetComponent<HeroController>();
				if(_c && _c.cameraObject)
					_c.cameraObject.SetActive(false);
			}
		playerSpectator.@object.SetActive(true);
		GameManager.instance.SetAutoLook(5);
		
		// A full timer plus this LateUpdate call applies the first frame at once; RecordingService
		// also runs here and may store a frame.
		timerPlaying = 1.0f/recordRate;
		LateUpdate();
	}
	
	public virtual void  StopPlaying () {
		if(Network.isServer)
			NetworkManager.instance.networkView2.RPC("AGReplayStopPlaying", RPCMode.Others);
		if(ReplayManager.instance.isPlaying || GlobalManager.instance.isDedicated)
			isPlaying = false;
		else
		{
			// Restores auto-look only after a real playback, so a stop without a start applies no
			// unsaved value.
			if(isPlaying)
				GameManager.instance.SetAutoLook(isAutoLookValueRestore);
			
			isPlaying = false;
			startReplayCameraReset = false;
			GameManager.instance.prevIsAutoLook = -1;
			NetworkManager.instance.validStateCount = 0;
			
			PredictionManager.instance.ClearFinished();
			PredictionManager.instance.ClearOneFrame();
			PredictionManager.instance.localPlayerMinusFrames = 0;


			for(int i = 0; i < GameManager.instance.players.Length; i++)
				GameManager.instance.players[i].agReplayExist = false;
			
			NetworkManager.instance.validStateCount = 0;
			
			playerSpectator.@object.SetActive(false);
			if(GameManager.instance.localPlayer != null && GameManager.instance.localPlayer.@object)
				if(GameManager.instance.localPlayer.team == Team.Spec)
				{
					HeroSpecController _c = GameManager.instance.localPlayer.@object.GetComponent<HeroSpecController>();
					if(_c && _c.cameraObject)
						_c.cameraObject.SetActive(true);
				}
				else
				{
					HeroController _c = GameManager.instance.localPlayer.@object.GetComponent<HeroController>();
					if(_c && _c.cameraObject)
						_c.cameraObject.SetActive(true);
				}
		}
	}
	
	public virtual void  GoToFrame (uint frame) {
		// Resets validStateCount so the interpolation history rebuilds from the new position.
		currentPlayingFrame = frame;
		
		NetworkManager.instance.validStateCount = 0;
	}
	
}
