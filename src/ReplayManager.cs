/*
 * Records a match into a compact binary replay and plays such replays back by driving the game's
 * own managers. While recording, game events are appended as tagged function records (frame
 * number, id, typed parameters). Player and ball poses are appended as frame records at recordRate
 * samples per second of real time. StopRecording puts a 13-byte header in front and hands the
 * bytes to the page or to saveBytes. Loading checks that header and uses the stored function byte
 * count to split the payload into a function stream and a frame stream; it then loads the GamePlay
 * scene and winds through the whole replay once to collect goal and marker times before rewinding.
 * Each playback step first executes the function records tagged with the current frame and then
 * pushes the next pose into NetworkManager's buffered states, and every version-keyed reader
 * branch must consume exactly the bytes its writer produced because records carry no length.
 */
using UnityEngine;
using System;
using System.Collections;
using Array = UnityScript.Lang.Array;
using MenuManager = Menu;

[System.Serializable]
public class ReplayManager : MonoBehaviour {
	[System.NonSerialized]
	public int recordRate = 20;
	[System.NonSerialized]
	public bool isRecording = false;
	[System.NonSerialized]
	public bool isPlaying = false;
	[System.NonSerialized]
	public uint currentFrame = 0;
	[System.NonSerialized]
	public uint framesCount = 1;
	[System.NonSerialized]
	public bool isPaused = false;
	[System.NonSerialized]
	public bool isPlayEnded = false;
	[System.NonSerialized]
	public bool isWinding = false;
	[System.NonSerialized]
	public Array replayFuncsBytesArray;
	[System.NonSerialized]
	public byte[] replayFuncsBytes;
	[System.NonSerialized]
	public uint replayFuncsBytesIndex = 0;
	[System.NonSerialized]
	public Array replayFramesBytesArray;
	[System.NonSerialized]
	public byte[] replayFramesBytes;
	[System.NonSerialized]
	public uint replayFramesBytesIndex = 0;
	[System.NonSerialized]
	public CPlayer playerSpectator;
	[System.NonSerialized]
	public float playingSpeed = 1;
	[System.NonSerialized]
	public WWW wwwReplay;
	[System.NonSerialized]
	public bool isWwwLoading = false;
	[System.NonSerialized]
	public string lastRedShirtCode = "";
	[System.NonSerialized]
	public string lastBlueShirtCode = "";
	[System.NonSerialized]
	public bool getGoalsInfoMode = false;
	[System.NonSerialized]
	public Array goalInfos;
	[System.NonSerialized]
	public Array markerInfos;
	[System.NonSerialized]
	public bool loadedFromWeb = false;
	[System.NonSerialized]
	public byte[] saveBytes = null;
	[System.NonSerialized]
	public CReplayFrameState replayFrameStateTmp;
	[System.NonSerialized]
	public bool isDemoReplay = false;
	[System.NonSerialized]
	public bool isTVRecording = false;
	[System.NonSerialized]
	public float saveTime = 10;
	[System.NonSerialized]
	public float saveTimer = 0;
	[System.NonSerialized]
	public uint lastWriteFuncsIndex = 0;
	[System.NonSerialized]
	public uint lastWriteFramesIndex = 0;
	
	[System.NonSerialized]
	public static ReplayManager instance;
	
	public void Awake () {
		// The first component becomes the singleton and a later one destroys its game object. The
		// object is kept across scene loads, which lets LoadReplay continue its coroutine after it
		// loads the GamePlay scene.
		if(instance) {
			Destroy(this.gameObject);
		} else {
			instance = this;
		}
		DontDestroyOnLoad(this.gameObject);
		
		// Goal and marker lists live for the whole session and are cleared by LoadReplay before
		// each scan.
		this.goalInfos = new Array();
		this.markerInfos = new Array();
		this.replayFrameStateTmp = new CReplayFrameState(StaticVariables.maxPlayersMax);
	}
	
	public void Start () {
	}

	/// <summary>
	/// Time accumulated toward the next frame. Recording adds real time to it, and playback adds
	/// unscaled delta time multiplied by playingSpeed.
	/// </summary>
	private double timer = 0.0;
	private double lastRealTimeSinceStartup = 0.0;
	[System.NonSerialized]
	public int replayVersion;
	
	/// <summary>
	/// Takes a recording sample when one is due, then, during playback, sets the time scale and
	/// advances playback. While paused, PlayingService is not called at all, so the replay does not
	/// advance.
	/// </summary>
	public void Update () {
		this.RecordingService();
		
		if(this.isPlaying) {
			if(!this.isPaused) {
				Time.timeScale = 1;
				
				if(GameManager.instance && GameManager.instance.recordingTrailer)
					Time.timeScale = 1 * this.playingSpeed;
				
				this.PlayingService();
			} else {
				// Uses a near-zero scale rather than zero; the replay itself is held by skipping
				// PlayingService in this branch.
				Time.timeScale = .0001f;
			}
			
			if(GameManager.instance && GameManager.instance.recordingTrailer)
				Time.fixedDeltaTime = GameManager.instance.recordingTrailerDelta * this.playingSpeed;
		}
	}
	
	/// <summary>
	/// Samples poses on a real-time clock, so changes to the game time scale do not alter the
	/// sample rate. Sampling is skipped when no GameManager or ReplayAGManager exists, or when
	/// ReplayAGManager is playing.
	/// </summary>
	public void RecordingService () {
		if(this.isRecording && GameManager.instance && ReplayAGManager.instance && !ReplayAGManager.instance.isPlaying) {			
			this.timer += Time.realtimeSinceStartup - this.lastRealTimeSinceStartup;
			this.lastRealTimeSinceStartup = Time.realtimeSinceStartup;
			
			// At most one sample is taken per Update. With recordRate 20 and a timer of 0.12 s,
			// one interval is taken off to give 0.07 s; that is still due, so the backlog is
			// dropped to 0 instead of being caught up.
			if(this.timer >= 1f / this.recordRate) {
				this.timer -= 1f / this.recordRate;
				if(this.timer >= 1f / this.recordRate) {
					this.timer = 0;
				}
				
				// Counts players that exist, have a spawned object and are on Red or Blue;
				// spectators and players without an object are left out of the frame.
				int playingPlayersCount = 0;
				for(int z=0; z<GameManager.instance.players.Length; z++) {
					if(GameManager.instance.players[z].exist && GameManager.instance.players[z].@object) {
						if(GameManager.instance.players[z].team == Team.Red || GameManager.instance.players[z].team == Team.Blue) {
							playingPlayersCount++;
						}
					}
				}
				
				this.replayFrameStateTmp.playingPlayersCount = playingPlayersCount;
				
				int playersAdded = 0;
				// Fills the packed list in slot order using the same test. The frame bytes carry
				// no slot numbers, so playback recovers the pairing by applying the same test to
				// its own player list in the same order.
				for(int z=0; z<GameManager.instance.players.Length && playersAdded<playingPlayersCount; z++) {
					if(GameManager.instance.players[z].exist && GameManager.instance.players[z].@object) {
						if(GameManager.instance.players[z].team == Team.Red || GameManager.instance.players[z].team == Team.Blue) {
							this.replayFrameStateTmp.players[playersAdded].position = GameManager.instance.players[z].@object.transform.position;
							this.replayFrameStateTmp.players[playersAdded].rotationY = GameManager.instance.players[z].@object.transform.rotation.eulerAngles.y;
							
							playersAdded++;
						}
					}
				}
				
				// All ballObjectsMax balls are captured here, but AddFrameState writes only
				// currentBallsCount of them.
				for(int z=0; z<StaticVariables.ballObjectsMax; z++) {
					this.replayFrameStateTmp.ballPosition[z] = GameManager.instance.ballObjects[z].ballObject.transform.position;
					this.replayFrameStateTmp.ballRotation[z] = GameManager.instance.ballObjects[z].ballObject.transform.rotation;
				}
				
				// Serializes the sample and advances currentFrame.
				this.AddFrameState(this.replayFrameStateTmp);
			}	
		}
	}
	
	/// <summary>
	/// Starts a recording that is also flushed to two files named after the local network player's
	/// guid, with _funcs and _frames suffixes. FileMode.Create empties any earlier files, and the
	/// write indices are reset so the first flush starts from chunk 0.
	/// </summary>
	public void StartTVRecording () {
		this.isTVRecording = true;
		this.saveTimer = 0;
		this.lastWriteFuncsIndex = 0;
		this.lastWriteFramesIndex = 0;
		System.IO.FileStream f = new System.IO.FileStream(Network.player.guid + "_funcs", System.IO.FileMode.Create);
		f.Close();
		f = new System.IO.FileStream(Network.player.guid + "_frames", System.IO.FileMode.Create);
		f.Close();
		this.StartRecording();
	}
	
	/// <summary>
	/// Appends the chunks added since the last call to the two TV files, treating each stream the
	/// same way. The files receive raw function and frame bytes only, with no header.
	/// </summary>
	public void TVWriteToFiles () {
		byte[] recordData = null;
		int tmpInt = 0;
		uint tmpInt2 = 0;
		
		// Works out how many chunks to write and where to start. Example: with 10 chunks and a
		// last written index of 4, it writes 10-1-4 = 5 chunks starting at index 5. A last index
		// of 0 counts as nothing written, so all 10 chunks are written from index 0.
		tmpInt = (int)this.replayFuncsBytesArray.length - 1 - (int)this.lastWriteFuncsIndex;
		tmpInt2 = this.lastWriteFuncsIndex + 1;
		if(this.lastWriteFuncsIndex == 0) {
			tmpInt++;
			tmpInt2 = 0;
		}
		
		if(tmpInt > 0) {
			Array funcsChunks = new Array();
			for(int i=0; i<tmpInt; i++)
				funcsChunks.Add(this.replayFuncsBytesArray[(int)tmpInt2 + i]);
			recordData = this.ArrayBytesToBytes(funcsChunks);
			
			// save bytes
			System.IO.FileStream f = new System.IO.FileStream(Network.player.guid + "_funcs", System.IO.FileMode.Append);
			f.Write(recordData, 0, recordData.Length);
			f.Close();
			
			// Remembers the index of the final chunk just written.
			this.lastWriteFuncsIndex = (uint)this.replayFuncsBytesArray.length - 1;
		}
			
		
		
		
		// Same bookkeeping for the frame chunks.
		tmpInt = (int)this.replayFramesBytesArray.length - 1 - (int)this.lastWriteFramesIndex;
		tmpInt2 = this.lastWriteFramesIndex + 1;
		if(this.lastWriteFramesIndex == 0) {
			tmpInt++;
			tmpInt2 = 0;
		}
		
		if(tmpInt > 0) {
			Array framesChunks = new Array();
			for(int i=0; i<tmpInt; i++)
				framesChunks.Add(this.replayFramesBytesArray[(int)tmpInt2 + i]);
			recordData = this.ArrayBytesToBytes(framesChunks);
			
			// save bytes
			System.IO.FileStream f = new System.IO.FileStream(Network.player.guid + "_frames", System.IO.FileMode.Append);
			f.Write(recordData, 0, recordData.Length);
			f.Close();
			
			this.lastWriteFramesIndex = (uint)this.replayFramesBytesArray.length - 1;
		}
	}
	
	/// <summary>
	/// Begins a new recording. The function stream opens with a snapshot of the current match
	/// state, all tagged frame 0, so a replay that starts mid-match can rebuild the scene before
	/// the first pose is applied.
	/// </summary>
	public void StartRecording () {
		if(this.isRecording) {
			// StopRecording finalizes the previous recording into saveBytes or the page before its
			// buffers are replaced.
			this.StopRecording();
		}
		// A replay that is being played cannot be recorded; if a recording was just stopped above,
		// no new one starts.
		if(this.isPlaying) {
			return;
		}
		
		this.isRecording = true;
		this.replayFuncsBytesArray = new Array();
		this.replayFramesBytesArray = new Array();
		
		// currentFrame restarts at 0 so the snapshot records and the first pose share tag 0.
		this.currentFrame = 0;
		
		/* handle functions and frames */

		CReplayFunc funcTmp = null;
		// Each record's id and parameter order here must match the newest branch for that id in
		// FunctionExecution. The runtime type of each boxed value decides its encoding in
		// AddReplayFunc.
		funcTmp = new CReplayFunc((byte)9); // server name
		funcTmp.@params.Add((object)StaticVariables.connectedServerName);
		this.AddReplayFunc(funcTmp);
		// Id 0's newest branch reads these back as four 4-byte ints, a bool, a byte, a 4-byte
		// float and a byte. The GameManager fields must therefore box as those types, which is why
		// the enums are converted to byte here.
		funcTmp = new CReplayFunc((byte)0); // new game
		funcTmp.@params.Add((object)GameManager.instance.currentBallIndex);
		funcTmp.@params.Add((object)GameManager.instance.currentStadiumIndex);
		funcTmp.@params.Add((object)GameManager.instance.scoreLimit);
		funcTmp.@params.Add((object)GameManager.instance.timeLimit);
		funcTmp.@params.Add((object)GameManager.instance.useOvertime);
		funcTmp.@params.Add((object)(System.Convert.ToByte((GameStatus)GameManager.instance.gameStatus)));
		funcTmp.@params.Add((object)GameManager.instance.countdownTimer);
		funcTmp.@params.Add((object)(System.Convert.ToByte((DayTime)GameManager.instance.dayTime)));
		this.AddReplayFunc(funcTmp);
		funcTmp = new CReplayFunc((byte)5); // scores
		funcTmp.@params.Add((object)GameManager.instance.scoreRed);
		funcTmp.@params.Add((object)GameManager.instance.scoreBlue);
		funcTmp.@params.Add((object)GameManager.instance.isAfterGoal);
		funcTmp.@params.Add((object)GameManager.instance.isAtCenter);
		funcTmp.@params.Add((object)GameManager.instance.isAfterGame);
		funcTmp.@params.Add((object)GameManager.instance.isOvertime);
		funcTmp.@params.Add((object)GameManager.instance.lastGoalRed);
		this.AddReplayFunc(funcTmp);
		funcTmp = new CReplayFunc((byte)6); // game timer
		funcTmp.@params.Add((object)GameManager.instance.time);
		this.AddReplayFunc(funcTmp);
		CPlayer tmpPlayer = null;
		// For each existing slot this emits the player record, the item ids, two effect
		// activations, the ready flag and, for spawned players, the zone. The slot index f is
		// stored as a byte in each record.
		for(int f=0; f<GameManager.instance.players.Length; f++) { // add/modify/change team
			tmpPlayer = GameManager.instance.players[f] as CPlayer;
			if(tmpPlayer.exist) {
				// Id 1 reads length-prefixed strings at the nickColors, countryCode and
				// currentTagColors positions, and reads the six values after the login status as
				// six 4-byte ints, so these fields must box as string and int.
				funcTmp = new CReplayFunc((byte)1);
				funcTmp.@params.Add((object)(System.Convert.ToByte(f)));
				funcTmp.@params.Add((object)(System.Convert.ToByte((Team)tmpPlayer.team)));
				funcTmp.@params.Add((object)tmpPlayer.basPlayer.nickColors);
				funcTmp.@params.Add((object)tmpPlayer.countryCode);
				funcTmp.@params.Add((object)tmpPlayer.isAdmin);
				funcTmp.@params.Add((object)tmpPlayer.basPlayer.currentTagColors);
				funcTmp.@params.Add((object)(System.Convert.ToByte((Rank)tmpPlayer.basPlayer.rank)));
				funcTmp.@params.Add((object)(System.Convert.ToByte((LoginStatus)tmpPlayer.basPlayer.loginStatus)));
				funcTmp.@params.Add((object)tmpPlayer.basPlayer.currentVisualID);
				funcTmp.@params.Add((object)tmpPlayer.basPlayer.currentShirtNumber);
				funcTmp.@params.Add((object)tmpPlayer.basPlayer.currentBadgeID);
				funcTmp.@params.Add((object)tmpPlayer.basPlayer.proLevel);
				funcTmp.@params.Add((object)tmpPlayer.basPlayer.rankPoints);
				funcTmp.@params.Add((object)tmpPlayer.basPlayer.rankGames);
				funcTmp.@params.Add((object)(System.Convert.ToByte((FieldPosition)tmpPlayer.basPlayer.fieldPosition)));
				funcTmp.@params.Add((object)(System.Convert.ToByte((BASPlayerStatus)tmpPlayer.basPlayer.status)));
				funcTmp.@params.Add((object)tmpPlayer.basPlayer.shirtGrass);
				funcTmp.@params.Add((object)tmpPlayer.basPlayer.shirtNet);
				this.AddReplayFunc(funcTmp);
				// Item ids are written as Int16, matching the five two-byte reads of id 25 in
				// version 9 and later.
				funcTmp = new CReplayFunc((byte)25); // preview effects
				funcTmp.@params.Add((object)(System.Convert.ToByte(f)));
				funcTmp.@params.Add((object)(System.Convert.ToInt16(tmpPlayer.basPlayer.currentShotEffectID)));
				funcTmp.@params.Add((object)(System.Convert.ToInt16(tmpPlayer.basPlayer.currentCelebrationID)));
				funcTmp.@params.Add((object)(System.Convert.ToInt16(tmpPlayer.basPlayer.currentVisualID)));
				funcTmp.@params.Add((object)(System.Convert.ToInt16(tmpPlayer.basPlayer.currentShirtNumber)));
				funcTmp.@params.Add((object)(System.Convert.ToInt16(tmpPlayer.basPlayer.currentBadgeID)));
				this.AddReplayFunc(funcTmp);
				// Two id 26 records reactivate the visual item and the shirt-number item. Each is
				// a slot byte, an Int16 id and an item-type byte.
				funcTmp = new CReplayFunc((byte)26); // activate preview effects
				funcTmp.@params.Add((object)(System.Convert.ToByte(f)));
				funcTmp.@params.Add((object)(System.Convert.ToInt16(tmpPlayer.basPlayer.currentVisualID)));
				funcTmp.@params.Add((object)(System.Convert.ToByte(ItemType.Visual)));
				this.AddReplayFunc(funcTmp);
				funcTmp = new CReplayFunc((byte)26); // activate preview effects
				funcTmp.@params.Add((object)(System.Convert.ToByte(f)));
				funcTmp.@params.Add((object)(System.Convert.ToInt16(ShopManager.shirtNumberID)));
				funcTmp.@params.Add((object)(System.Convert.ToByte(ItemType.Main)));
				this.AddReplayFunc(funcTmp);
				funcTmp = new CReplayFunc((byte)31); // ready
				funcTmp.@params.Add((object)(System.Convert.ToByte(f)));
				funcTmp.@params.Add((object)tmpPlayer.isReady);
				this.AddReplayFunc(funcTmp);
				// Zone state is recorded only for players that have a spawned object.
				if(tmpPlayer.@object) {
					funcTmp = new CReplayFunc((byte)24); // zone
					funcTmp.@params.Add((object)(System.Convert.ToByte(f)));
					funcTmp.@params.Add((object)tmpPlayer.isZoneOn);
					funcTmp.@params.Add((object)tmpPlayer.zoneCenter.x);
					funcTmp.@params.Add((object)tmpPlayer.zoneCenter.y);
					ReplayManager.instance.AddReplayFunc(funcTmp);
				}
			}
		}
		funcTmp = new CReplayFunc((byte)11); // red shirt
		funcTmp.@params.Add((object)true);
		funcTmp.@params.Add((object)GameManager.instance.teamRedShirtCode);
		this.AddReplayFunc(funcTmp);
		funcTmp = new CReplayFunc((byte)11); // blue shirt
		funcTmp.@params.Add((object)false);
		funcTmp.@params.Add((object)GameManager.instance.teamBlueShirtCode);
		this.AddReplayFunc(funcTmp);
		funcTmp = new CReplayFunc((byte)29); // one goal ball owner
		funcTmp.@params.Add((object)(System.Convert.ToByte((Team)GameManager.instance.oneGoalBallOwner)));
		ReplayManager.instance.AddReplayFunc(funcTmp);
		// Stats are captured only while a game is in progress. Id 14 restarts stats on playback,
		// then each stat player and goal time is re-added in order, so goal indices keep pointing
		// at the same stat players.
		if(StatsManager.instance.status == StatsStatus.GameInProgress) { // stats
			funcTmp = new CReplayFunc((byte)14);
			this.AddReplayFunc(funcTmp);
			for(int f=0; f<StatsManager.instance.statPlayers.length; f++) {
				CStatPlayer statPlayer = StatsManager.instance.statPlayers[f] as CStatPlayer;
				funcTmp = new CReplayFunc((byte)16);
				funcTmp.@params.Add((object)statPlayer.nick);
				funcTmp.@params.Add((object)statPlayer.countryCode);
				funcTmp.@params.Add((object)(System.Convert.ToByte(statPlayer.team)));
				funcTmp.@params.Add((object)(System.Convert.ToByte(statPlayer.playerIndex)));
				this.AddReplayFunc(funcTmp);
			}
			for(int f=0; f<StatsManager.instance.goalTimes.length; f++) {
				funcTmp = new CReplayFunc((byte)17);
				funcTmp.@params.Add((object)(System.Convert.ToInt16(((CGoalTime)StatsManager.instance.goalTimes[f]).index)));
				funcTmp.@params.Add((object)(((CGoalTime)StatsManager.instance.goalTimes[f]).time));
				this.AddReplayFunc(funcTmp);
			}
		}
		
		
		// Starts the sample clock fresh, so the first pose is taken one interval after recording
		// begins.
		this.timer = 0.0f;
		this.lastRealTimeSinceStartup = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// Finalizes a recording into one byte array: a 13-byte header, then the function stream, then
	/// the frame stream. In the web player the result goes to the page as a hex-like string through
	/// ExternalCall; otherwise it is kept in saveBytes.
	/// </summary>
	public void StopRecording () {
		if(!this.isRecording) {
			return;	
		}
		
		this.isTVRecording = false;
		
		this.isRecording = false;
		
		
		byte[] arrByte1 = null;
		byte[] arrByte2 = null;
		byte[] arrByte3 = null;
		byte[] recordData = null;
		int recordBytesLen = 0;
		int j = 0;
		// The header is assembled as hex-like text and converted back to bytes. It holds three
		// one-byte characters, a UInt16 version, a UInt32 frame count and a UInt32 function byte
		// count, 3+2+4+4 = 13 bytes, which is the minimum LoadReplay accepts.
		string recordDataAsHex = "";
		
		//1. header
		recordDataAsHex += this.StringToHexLikeString("b3r", false);
		recordDataAsHex += this.BytesToHexLikeString(BitConverter.GetBytes(System.Convert.ToUInt16(StaticVariables.replayVersion)));
		// currentFrame equals the number of frames written, because AddFrameState increments it
		// once per frame.
		recordDataAsHex += this.BytesToHexLikeString(BitConverter.GetBytes(System.Convert.ToUInt32(this.currentFrame))); // frames count
		// This count lets the loader find where the function stream ends and the frame stream
		// begins.
		recordDataAsHex += this.BytesToHexLikeString(BitConverter.GetBytes(System.Convert.ToUInt32(this.CountArrayBytes(this.replayFuncsBytesArray)))); // functions bytes count
		arrByte1 = this.HexLikeStringToBytes(recordDataAsHex);
		recordBytesLen += arrByte1.Length;
		//2. frame functions
		arrByte2 = this.ArrayBytesToBytes(this.replayFuncsBytesArray);
		recordBytesLen += arrByte2.Length;
		//3. players frames
		arrByte3 = this.ArrayBytesToBytes(this.replayFramesBytesArray);
		recordBytesLen += arrByte3.Length;
		
		
		// merge them all
		recordData = new byte[recordBytesLen];
		// 1.
		j = 0;
		for(int i=0; i<arrByte1.Length; i++, j++)
			recordData[j] = arrByte1[i];
		// 2.
		for(int i=0; i<arrByte2.Length; i++, j++)
			recordData[j] = arrByte2[i];
		// 3.
		for(int i=0; i<arrByte3.Length; i++, j++)
			recordData[j] = arrByte3[i];
		
		// The page receives the bytes as letter pairs, so the text is twice the byte length.
		if(Application.isWebPlayer) {
			string dataString = this.BytesToHexLikeString(recordData);
			Application.ExternalCall("SetReplayBytesToFlash", new object[]{dataString});
		} else {
			this.saveBytes = recordData;
		}
		
		// should clear arrays
		this.replayFuncsBytesArray.Clear();
		// The chunk lists are released; the next StartRecording creates fresh ones.
		this.replayFuncsBytesArray = null;
		this.replayFramesBytesArray.Clear();
		this.replayFramesBytesArray = null;
	}
	
	/// <summary>
	/// Appends one function record: the current frame as a UInt32, the id byte, then each parameter
	/// encoded by its runtime type. Records carry no length, so the reader must know each id's
	/// layout. A parameter of a type not listed here writes nothing.
	/// </summary>
	public void AddReplayFunc (CReplayFunc replayFunc) {
		byte[] arrByte = null;
		
		// Tagging with currentFrame makes the record run just before that frame's pose on
		// playback, because AddFrameState increments the counter only after writing a pose.
		arrByte = BitConverter.GetBytes(System.Convert.ToUInt32(this.currentFrame));
		this.replayFuncsBytesArray.Add(arrByte);
		
		arrByte = new byte[]{replayFunc.id};
		this.replayFuncsBytesArray.Add(arrByte);
		
		if(replayFunc.@params != null) {
			for(int p=0; p<replayFunc.@params.length; p++) {
				System.Type t = replayFunc.@params[p].GetType();
				
				// A bool becomes a single 0 or 1 byte.
				if(t == typeof(byte) || t == typeof(bool)) {
					arrByte = new byte[]{System.Convert.ToByte(replayFunc.@params[p])};
					this.replayFuncsBytesArray.Add(arrByte);
				} else if(t == typeof(short)) {
					arrByte = BitConverter.GetBytes(System.Convert.ToInt16(replayFunc.@params[p]));
					this.replayFuncsBytesArray.Add(arrByte);
				} else if(t == typeof(ushort)) {
					arrByte = BitConverter.GetBytes(System.Convert.ToUInt16(replayFunc.@params[p]));
					this.replayFuncsBytesArray.Add(arrByte);
				} else if(t == typeof(int)) {
					arrByte = BitConverter.GetBytes(System.Convert.ToInt32(replayFunc.@params[p]));
					this.replayFuncsBytesArray.Add(arrByte);
				} else if(t == typeof(uint)) {
					arrByte = BitConverter.GetBytes(System.Convert.ToUInt32(replayFunc.@params[p]));
					this.replayFuncsBytesArray.Add(arrByte);
				} else if(t == typeof(float) || t == typeof(double)) {
					arrByte = BitConverter.GetBytes(System.Convert.ToSingle(replayFunc.@params[p]));
					this.replayFuncsBytesArray.Add(arrByte);
				} else if(t == typeof(string)) {
					// A string is written as a UInt16 character count followed by the high byte
					// and low byte of each character. Convert.ToUInt16 throws OverflowException
					// for more than 65535 characters. Example: "AB" gives the count 2, then 0x00
					// 0x41 0x00 0x42, six bytes in all.
					arrByte = BitConverter.GetBytes(System.Convert.ToUInt16(((string)replayFunc.@params[p]).Length));
					this.replayFuncsBytesArray.Add(arrByte);
					
					// An empty string writes only its count, because HexLikeStringToBytes returns
					// null for text shorter than two letters.
					if(System.Convert.ToString(replayFunc.@params[p]).Length > 0) {
						this.replayFuncsBytesArray.Add(this.HexLikeStringToBytes(this.StringToHexLikeString(replayFunc.@params[p] as string, true)));
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Appends one frame. For each of the playingPlayersCount packed players it writes position x,
	/// y, z and the Y rotation as two bytes each, using the StaticVariables packers. For each
	/// current ball it writes the position as three 4-byte floats and the rotation as four one-byte
	/// components. With 6 players and 1 ball that is 6*8 + 16 = 64 bytes per frame, or 76,800 bytes
	/// for 60 s at 20 frames per second.
	/// </summary>
	public void AddFrameState (CReplayFrameState replayFrameState) {
		byte[] arrByte = null;
		char c = '\0';
		
		for(int i=0; i<replayFrameState.playingPlayersCount; i++) {
			// position
			c = StaticVariables.FloatTo2Chars(replayFrameState.players[i].position.x, 0);
			arrByte = new byte[1];
			arrByte[0] = (byte)c;
			this.replayFramesBytesArray.Add(arrByte);
			c = StaticVariables.FloatTo2Chars(replayFrameState.players[i].position.x, 1);
			arrByte = new byte[1];
			arrByte[0] = (byte)c;
			this.replayFramesBytesArray.Add(arrByte);
			c = StaticVariables.FloatTo2Chars(replayFrameState.players[i].position.y, 0);
			arrByte = new byte[1];
			arrByte[0] = (byte)c;
			this.replayFramesBytesArray.Add(arrByte);
			c = StaticVariables.FloatTo2Chars(replayFrameState.players[i].position.y, 1);
			arrByte = new byte[1];
			arrByte[0] = (byte)c;
			this.replayFramesBytesArray.Add(arrByte);
			c = StaticVariables.FloatTo2Chars(replayFrameState.players[i].position.z, 0);
			arrByte = new byte[1];
			arrByte[0] = (byte)c;
			this.replayFramesBytesArray.Add(arrByte);
			c = StaticVariables.FloatTo2Chars(replayFrameState.players[i].position.z, 1);
			arrByte = new byte[1];
			arrByte[0] = (byte)c;
			this.replayFramesBytesArray.Add(arrByte);
			
			// rotationY
			c = StaticVariables.Angle360To2Chars(replayFrameState.players[i].rotationY, 0);
			arrByte = new byte[1];
			arrByte[0] = (byte)c;
			this.replayFramesBytesArray.Add(arrByte);
			c = StaticVariables.Angle360To2Chars(replayFrameState.players[i].rotationY, 1);
			arrByte = new byte[1];
			arrByte[0] = (byte)c;
			this.replayFramesBytesArray.Add(arrByte);
		}
		
		// The ball count comes from GameManager at write time rather than from the frame state.
		// Playback of version 20 and later reads currentBallsCount balls the same way, so that
		// count must match between recording and playback at each frame.
		for(int b=0; b<GameManager.instance.currentBallsCount; b++) {
			// ball position
			arrByte = BitConverter.GetBytes(replayFrameState.ballPosition[b].x);
			this.replayFramesBytesArray.Add(arrByte);
			arrByte = BitConverter.GetBytes(replayFrameState.ballPosition[b].y);
			this.replayFramesBytesArray.Add(arrByte);
			arrByte = BitConverter.GetBytes(replayFrameState.ballPosition[b].z);
			this.replayFramesBytesArray.Add(arrByte);
			
			// ball rotation
			c = StaticVariables.FloatTo1Char(replayFrameState.ballRotation[b].x);
			arrByte = new byte[1];
			arrByte[0] = (byte)c;
			this.replayFramesBytesArray.Add(arrByte);
			c = StaticVariables.FloatTo1Char(replayFrameState.ballRotation[b].y);
			arrByte = new byte[1];
			arrByte[0] = (byte)c;
			this.replayFramesBytesArray.Add(arrByte);
			c = StaticVariables.FloatTo1Char(replayFrameState.ballRotation[b].z);
			arrByte = new byte[1];
			arrByte[0] = (byte)c;
			this.replayFramesBytesArray.Add(arrByte);
			c = StaticVariables.FloatTo1Char(replayFrameState.ballRotation[b].w);
			arrByte = new byte[1];
			arrByte[0] = (byte)c;
			this.replayFramesBytesArray.Add(arrByte);
		}
		
		
		// Advancing here keeps the header's frame count equal to the number of frames written.
		this.currentFrame++;
	}
	
	/// <summary>
	/// Starts loading from a hex-like string. The flag is cleared after the coroutine's first
	/// segment has already run.
	/// </summary>
	public void LoadReplay (string bytesStr) {
		this.StartCoroutine(this.LoadReplay(bytesStr, null));
		this.loadedFromWeb = false;
	}
	
	/// <summary>
	/// Loads a replay from hex-like text or, when newBytes is not null, from raw bytes, then
	/// switches to the GamePlay scene and prepares playback. For a file that is too short or has
	/// the wrong header, it shows an error menu and clears isPlaying.
	/// </summary>
	public IEnumerator LoadReplay (string bytesStr, byte[] newBytes) {
		ShopManager.instance.DeactivateAllPreviewEffects();
		
		if(MenuManager.instance)
			MenuManager.instance.ShowReplayLoadingScreen();
		
		this.loadedFromWeb = false;
		
		// Parsing starts on the next frame, after the preview effects are switched off and the
		// loading screen has been requested.
		yield return null;
		
		byte[] bytes = null;
		uint bytesIndex = 0;
		
		// Playback state is reset before parsing; the error paths below set isPlaying back to
		// false.
		this.isPlaying = true;
		this.timer = 0;
		this.isPaused = false;
		this.isPlayEnded = false;
		this.isWinding = false;
		this.currentFrame = 0;
		
		if(newBytes == null)
			bytes = this.HexLikeStringToBytes(bytesStr);
		else
			bytes = newBytes;
		
		// 13 bytes is the full header; anything shorter, or text that converted to null, is
		// rejected.
		if(bytes == null || bytes.Length < 13) {
			MenuManager.instance.roomLinkGUID = "";
			MenuManager.instance.errorMessage = "It is not a replay or the file is broken.";
			MenuManager.instance.menuState = MenuState.Error;
			Application.ExternalCall("ShowDiv", new object[]{"divLoad", 0});
			this.isPlaying = false;
			yield break;
		}
		
		string headerStr = "";
		
		// The header begins with three single-byte characters, which are compared with the tag
		// StopRecording writes.
		headerStr += System.Convert.ToChar(bytes[bytesIndex]);
		headerStr += System.Convert.ToChar(bytes[bytesIndex+1]);
		headerStr += System.Convert.ToChar(bytes[bytesIndex+2]);
		bytesIndex += 3;
		if(headerStr != "b3r") {
			MenuManager.instance.roomLinkGUID = "";
			MenuManager.instance.errorMessage = "It is not a replay or the file is broken.";
			MenuManager.instance.menuState = MenuState.Error;
			Application.ExternalCall("ShowDiv", new object[]{"divLoad", 0});
			this.isPlaying = false;
			yield break;
		}
		
		// Version, frame count and function byte count follow in the same order and widths that
		// StopRecording writes them.
		this.replayVersion = BitConverter.ToInt16(bytes, (int)bytesIndex);
		bytesIndex += 2;
		this.framesCount = BitConverter.ToUInt32(bytes, (int)bytesIndex);
		bytesIndex += 4;
		
		uint replayFuncsLen = 0;
		replayFuncsLen = BitConverter.ToUInt32(bytes, (int)bytesIndex);
		bytesIndex += 4;
		// A function count larger than the bytes that remain is clamped. A truncated file
		// therefore yields a shorter function stream and an empty frame stream rather than a read
		// past the end.
		if(replayFuncsLen > (uint)(bytes.Length - bytesIndex))
			replayFuncsLen = (uint)(bytes.Length - bytesIndex);
		
		this.replayFuncsBytes = new byte[replayFuncsLen];
		uint j = 0;
		for(j=0; j<this.replayFuncsBytes.Length && bytesIndex < bytes.Length; j++, bytesIndex++) 
			this.replayFuncsBytes[j] = bytes[bytesIndex];
		this.replayFuncsBytesIndex = 0;
		
		// Everything after the function stream is the frame stream.
		uint replayFramesLen = (uint)(bytes.Length - bytesIndex);
		this.replayFramesBytes = new byte[replayFramesLen];
		j = 0;
		for(j=0; j<this.replayFramesBytes.Length && bytesIndex < bytes.Length; j++, bytesIndex++)
			this.replayFramesBytes[j] = bytes[bytesIndex];
		this.replayFramesBytesIndex = 0;
		
		StaticVariables.roomIsBeginner = false;
		
		// LoadLevel finishes on the next frame, so the coroutine yields once before touching the
		// new scene's managers; this object survives the load through DontDestroyOnLoad.
		Application.LoadLevel("GamePlay");
		
		yield return null;
		
		// A spectator player on the ReplaySpec team becomes the local player, and validStateCount
		// 0 marks the interpolation buffer as empty.
		this.playerSpectator = new CPlayer(); // my player, server spectator
		this.playerSpectator.SetTeam(Team.ReplaySpec);
		GameManager.instance.localPlayer = this.playerSpectator;
		NetworkManager.instance.validStateCount = 0;
		GameManager.instance.isAutoLook = 3;
		GameManager.instance.isAutoCamera = true;
		
		// Winding through every frame with getGoalsInfoMode set runs all records once and collects
		// goal and marker times in seconds.
		this.getGoalsInfoMode = true;
		this.goalInfos.Clear();
		this.markerInfos.Clear();
		this.GoToFrame(this.framesCount);
		this.getGoalsInfoMode = false;
		// Going back to frame 0 takes GoToFrame's reset path, which clears players, chat and stats
		// and rewinds both read indices. Playback then begins from the start, and the collected
		// lists are kept.
		this.GoToFrame(0);
		
		StatsManager.instance.showStats = 0;
		
		// Clears the page's stored replay text now that it has been parsed.
		Application.ExternalCall("SetReplayBytes", new object[]{""});
	}
	
	/// <summary>
	/// Advances playback by one frame when one is due. It runs the function records tagged with
	/// currentFrame, shifts the older buffered states down, then decodes one frame of poses into
	/// slot 0 of NetworkManager's buffered states. When the frame stream is exhausted, it opens the
	/// main menu, pauses and sets isPlayEnded without advancing the frame.
	/// </summary>
	public void PlayingService () {
		if(this.isPlaying) {
			char tmpChar1 = '\0';
			char tmpChar2 = '\0';
			
			if(!this.isWinding) {
				// Trailer recording advances the timer at unscaled speed. While rTShotActive is
				// set, it saves one screenshot per Update at eight times resolution, with
				// five-digit zero-padded numbering, so frame 42 gives _00042.png.
				if(GameManager.instance && GameManager.instance.recordingTrailer) {
					this.timer += StaticVariables.UnscaledDeltaTimeOrPause();
					if(GameManager.instance.rTShotActive) {
						Application.CaptureScreenshot("SCREEN_CAPTURE/" + GameManager.instance.rTFileName + "_" + GameManager.instance.rTFrameCount.ToString("D5") + ".png", 8);
						GameManager.instance.rTFrameCount = GameManager.instance.rTFrameCount + 1;
					}
				} else {
					this.timer += StaticVariables.UnscaledDeltaTimeOrPause() * this.playingSpeed;
				}
			}
			// While winding, each call processes exactly one frame. Otherwise the same
			// drop-the-backlog rule as recording applies, so at most one frame is applied per
			// Update.
			if(this.isWinding || (this.timer >= 1f / this.recordRate)) {
				if(!this.isWinding) {
					this.timer -= 1f / this.recordRate;
					if(this.timer >= 1f / this.recordRate) {
						this.timer = 0;
					}
				}
				
				/* functions */
				uint funcFrame = 0;
				byte funcID = 0;
				// Runs records in stream order while at least a 5-byte record header remains and
				// its tag equals currentFrame; the first later tag stops the loop. This requires
				// tags in non-decreasing order, which recording produces, and each executed id
				// must consume exactly its own parameters.
				while(this.replayFuncsBytesIndex + 5 <= this.replayFuncsBytes.Length) {
					
					funcFrame = BitConverter.ToUInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
					if(funcFrame == this.currentFrame) {
						this.replayFuncsBytesIndex += 4;
						
						funcID = this.replayFuncsBytes[this.replayFuncsBytesIndex];
						this.replayFuncsBytesIndex += 1;
					
						this.FunctionExecution(funcID);
					} else {
						break;
					}
				}
				
				
				/* players frames */
				if(this.replayFramesBytesIndex >= this.replayFramesBytes.Length) { // end of play
					// End of the frames: the menu is shown, the cursor is released and playback is
					// paused. currentFrame is not advanced, so repeated calls land here again.
					this.StartCoroutine(GameManager.instance.SetMenu(true, MenuGameState.Main));
					Cursor.visible = true;
					Cursor.lockState = CursorLockMode.None;
					this.isPaused = true;
					this.isPlayEnded = true;
					return;
				}
				
				int i;
				i = 0;
				// Shifts the buffered states one slot older, copying timestamps and every player
				// and ball pose. Slot 0 keeps its old values until they are overwritten below, so
				// slots not present in this frame keep their previous pose.
				CState[] tmpStates = NetworkManager.instance.bufferedStates;
				for(i=tmpStates.Length - 1; i>0; i--) {
					tmpStates[i].timestamp = tmpStates[i-1].timestamp;
					
					for(int xxx=0; xxx<StaticVariables.ballObjectsMax; xxx++) {
						tmpStates[i].ballPosition[xxx] = tmpStates[i-1].ballPosition[xxx];
						tmpStates[i].ballRotation[xxx] = tmpStates[i-1].ballRotation[xxx];
					}
					
					for(int xxx=0; xxx<StaticVariables.maxPlayersMax; xxx++) {
						tmpStates[i].players[xxx].position = tmpStates[i-1].players[xxx].position;
						tmpStates[i].players[xxx].rotationY = tmpStates[i-1].players[xxx].rotationY;
					}
				}
				
				int v = 0;
				// players frames
				for(v=0; v<StaticVariables.maxPlayersMax; v++) {
					// Uses the same exist, object and Red/Blue test as recording, in slot order,
					// so frame bytes reach the right players. The function records applied just
					// above have already updated the list for this frame.
					if(GameManager.instance.players[v].exist && GameManager.instance.players[v].@object) {
						if(GameManager.instance.players[v].team == Team.Red || GameManager.instance.players[v].team == Team.Blue) {							
							// Version 17 and later: two bytes per coordinate and two for the Y
							// angle, 8 bytes per player.
							if(this.replayVersion >= 17) {
								tmpChar1 = (char)this.replayFramesBytes[this.replayFramesBytesIndex];
								tmpChar2 = (char)this.replayFramesBytes[this.replayFramesBytesIndex + 1];
								tmpStates[0].players[v].position.x = StaticVariables.Char2ToFloat(tmpChar1, tmpChar2);
								
								tmpChar1 = (char)this.replayFramesBytes[this.replayFramesBytesIndex + 2];
								tmpChar2 = (char)this.replayFramesBytes[this.replayFramesBytesIndex + 3];
								tmpStates[0].players[v].position.y = StaticVariables.Char2ToFloat(tmpChar1, tmpChar2);
								
								tmpChar1 = (char)this.replayFramesBytes[this.replayFramesBytesIndex + 4];
								tmpChar2 = (char)this.replayFramesBytes[this.replayFramesBytesIndex + 5];
								tmpStates[0].players[v].position.z = StaticVariables.Char2ToFloat(tmpChar1, tmpChar2);
								
								tmpChar1 = (char)this.replayFramesBytes[this.replayFramesBytesIndex + 6];
								tmpChar2 = (char)this.replayFramesBytes[this.replayFramesBytesIndex + 7];
								tmpStates[0].players[v].rotationY = StaticVariables.Char2ToAngle360(tmpChar1, tmpChar2);
								
								this.replayFramesBytesIndex += 8;
							} else {
								// Before version 17: three 4-byte floats and a 4-byte rotation, 16
								// bytes per player.
								tmpStates[0].players[v].position = new Vector3(
														   BitConverter.ToSingle(this.replayFramesBytes, (int)this.replayFramesBytesIndex),
														   BitConverter.ToSingle(this.replayFramesBytes, (int)this.replayFramesBytesIndex + 4),
														   BitConverter.ToSingle(this.replayFramesBytes, (int)this.replayFramesBytesIndex + 8)
														   );
														
								this.replayFramesBytesIndex += 12;
								
								tmpStates[0].players[v].rotationY = BitConverter.ToSingle(this.replayFramesBytes, (int)this.replayFramesBytesIndex);
								
								this.replayFramesBytesIndex += 4;
							}
							
							
							// Once at least one earlier state exists, a move of
							// interpolationResetDistance or more from the previous pose passes the
							// new pose to SetAllBufferedStatesForPlayer.
							if(NetworkManager.instance.validStateCount > 0) {
								if(Vector3.Distance(tmpStates[0].players[v].position, tmpStates[1].players[v].position) >= StaticVariables.interpolationResetDistance) {
									NetworkManager.instance.SetAllBufferedStatesForPlayer(v, tmpStates[0].players[v].position, tmpStates[0].players[v].rotationY);
								}
							}
						}
					}
				}
				
				// The timestamp uses scaled game time.
				tmpStates[0].timestamp = Time.time;
				
				// ball frames
				if(this.replayVersion >= 20) {
					// Version 20 and later: currentBallsCount balls, each with 12 bytes of float
					// position and four one-byte rotation components, 16 bytes per ball.
					for(v=0; v<GameManager.instance.currentBallsCount; v++) {
						tmpStates[0].ballPosition[v] = new Vector3(
														 BitConverter.ToSingle(this.replayFramesBytes, (int)this.replayFramesBytesIndex),
														 BitConverter.ToSingle(this.replayFramesBytes, (int)this.replayFramesBytesIndex + 4),
														 BitConverter.ToSingle(this.replayFramesBytes, (int)this.replayFramesBytesIndex + 8)
														 );
														
						this.replayFramesBytesIndex += 12;
						
						tmpChar1 = (char)this.replayFramesBytes[this.replayFramesBytesIndex];
						tmpStates[0].ballRotation[v].x = StaticVariables.Char1ToFloat(tmpChar1);
						tmpChar1 = (char)this.replayFramesBytes[this.replayFramesBytesIndex + 1];
						tmpStates[0].ballRotation[v].y = StaticVariables.Char1ToFloat(tmpChar1);
						tmpChar1 = (char)this.replayFramesBytes[this.replayFramesBytesIndex + 2];
						tmpStates[0].ballRotation[v].z = StaticVariables.Char1ToFloat(tmpChar1);
						tmpChar1 = (char)this.replayFramesBytes[this.replayFramesBytesIndex + 3];
						tmpStates[0].ballRotation[v].w = StaticVariables.Char1ToFloat(tmpChar1);
						
						this.replayFramesBytesIndex += 4;
					}
				} else if(this.replayVersion >= 17) {
					// Versions 17 to 19: one ball only, with the same 16-byte layout.
					tmpStates[0].ballPosition[0] = new Vector3(
													 BitConverter.ToSingle(this.replayFramesBytes, (int)this.replayFramesBytesIndex),
													 BitConverter.ToSingle(this.replayFramesBytes, (int)this.replayFramesBytesIndex + 4),
													 BitConverter.ToSingle(this.replayFramesBytes, (int)this.replayFramesBytesIndex + 8)
													 );
													
					this.replayFramesBytesIndex += 12;
					
					tmpChar1 = (char)this.replayFramesBytes[this.replayFramesBytesIndex];
					tmpStates[0].ballRotation[0].x = StaticVariables.Char1ToFloat(tmpChar1);
					tmpChar1 = (char)this.replayFramesBytes[this.replayFramesBytesIndex + 1];
					tmpStates[0].ballRotation[0].y = StaticVariables.Char1ToFloat(tmpChar1);
					tmpChar1 = (char)this.replayFramesBytes[this.replayFramesBytesIndex + 2];
					tmpStates[0].ballRotation[0].z = StaticVariables.Char1ToFloat(tmpChar1);
					tmpChar1 = (char)this.replayFramesBytes[this.replayFramesBytesIndex + 3];
					tmpStates[0].ballRotation[0].w = StaticVariables.Char1ToFloat(tmpChar1);
					
					this.replayFramesBytesIndex += 4;
				} else {
					// Before version 17: one ball with a float position and four float rotation
					// components, 28 bytes.
					tmpStates[0].ballPosition[0] = new Vector3(
													 BitConverter.ToSingle(this.replayFramesBytes, (int)this.replayFramesBytesIndex),
													 BitConverter.ToSingle(this.replayFramesBytes, (int)this.replayFramesBytesIndex + 4),
													 BitConverter.ToSingle(this.replayFramesBytes, (int)this.replayFramesBytesIndex + 8)
													 );
													
					this.replayFramesBytesIndex += 12;
					
					tmpStates[0].ballRotation[0] = new Quaternion(
													 BitConverter.ToSingle(this.replayFramesBytes, (int)this.replayFramesBytesIndex),
													 BitConverter.ToSingle(this.replayFramesBytes, (int)this.replayFramesBytesIndex + 4),
													 BitConverter.ToSingle(this.replayFramesBytes, (int)this.replayFramesBytesIndex + 8),
													 BitConverter.ToSingle(this.replayFramesBytes, (int)this.replayFramesBytesIndex + 12)
													 );
													
					this.replayFramesBytesIndex += 16;
				}
				
				// Ball jumps are checked for every ballObjectsMax slot, including slots this frame
				// did not write.
				if(NetworkManager.instance.validStateCount > 0) {
					for(v=0; v<StaticVariables.ballObjectsMax; v++) {
						if(Vector3.Distance(tmpStates[0].ballPosition[v], tmpStates[1].ballPosition[v]) >= StaticVariables.interpolationResetDistance) {
							NetworkManager.instance.SetAllBufferedStatesForBall(tmpStates[0].ballPosition[v], tmpStates[0].ballRotation[v], v);
						}
					}
				}
				
				this.currentFrame++;
				// Count of buffered states that hold real data, capped at the buffer length.
				NetworkManager.instance.validStateCount = Mathf.Min(NetworkManager.instance.validStateCount + 1, tmpStates.Length);
			}
		}
	}
	
	/// <summary>
	/// Decodes the parameters of one function record, starting at replayFuncsBytesIndex, and calls
	/// the matching game or stats method. The reading order and widths in each branch mirror what
	/// AddReplayFunc produced for that id and version. An id with no branch here consumes no
	/// parameter bytes.
	/// </summary>
	public void FunctionExecution (byte funcID) {
		if(funcID == 1) { // AddPlayerToListAt
			// The player layout grew by version. Below 5 it holds slot, team, nick, country and
			// admin; 5 adds tags, rank and login status; 6-7 add a 4-byte pro level; 8 adds rank
			// points; 9-11 add rank games; 12-13 add an emotion id; 14 adds celebration and shot
			// effect ids; 15-21 add a field position byte; 22 and later add status, grass and net
			// flags. Fields a version lacks get the defaults passed in each call.
			if(this.replayVersion < 5) {
				byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				byte team = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				string nick = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				// Each string takes its 2-byte count plus two bytes per character, so a
				// 5-character nick advances 12 bytes.
				this.replayFuncsBytesIndex += (uint)(2 + nick.Length*2);
				string countryCode = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + countryCode.Length*2);
				bool isAdmin = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
				this.replayFuncsBytesIndex += 1;
				
				GameManager.instance.AddPlayerToListAt(playerIndex, (Team)team, nick, "", countryCode, Rank.User, LoginStatus.Null, isAdmin, -1, -1, -1, 0, -1, -1, 0, BASPlayerStatus.Active, false, false, new NetworkPlayer());
			} else if(this.replayVersion == 5) {
				byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				byte team = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				string nick = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + nick.Length*2);
				string countryCode = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + countryCode.Length*2);
				bool isAdmin = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
				this.replayFuncsBytesIndex += 1;
				string currentTags = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + currentTags.Length*2);
				byte rank = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				byte loginStatus = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				
				GameManager.instance.AddPlayerToListAt(playerIndex, (Team)team, nick, currentTags, countryCode, (Rank)rank, (LoginStatus)loginStatus, isAdmin, -1, -1, -1, 0, -1, -1, 0, BASPlayerStatus.Active, false, false, new NetworkPlayer());
			}   else if(this.replayVersion < 8) {
				byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				byte team = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				string nick = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + nick.Length*2);
				string countryCode = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + countryCode.Length*2);
				bool isAdmin = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
				this.replayFuncsBytesIndex += 1;
				string currentTags = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + currentTags.Length*2);
				byte rank = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				byte loginStatus = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				
				int proLevel = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				GameManager.instance.AddPlayerToListAt(playerIndex, (Team)team, nick, currentTags, countryCode, (Rank)rank, (LoginStatus)loginStatus, isAdmin, proLevel, -1, -1, 0, -1, -1, 0, BASPlayerStatus.Active, false, false, new NetworkPlayer());
			} else if(this.replayVersion < 9) {
				byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				byte team = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				string nick = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + nick.Length*2);
				string countryCode = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + countryCode.Length*2);
				bool isAdmin = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
				this.replayFuncsBytesIndex += 1;
				string currentTags = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + currentTags.Length*2);
				byte rank = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				byte loginStatus = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				
				int proLevel = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				int rankPoints = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				GameManager.instance.AddPlayerToListAt(playerIndex, (Team)team, nick, currentTags, countryCode, (Rank)rank, (LoginStatus)loginStatus, isAdmin, proLevel, rankPoints, -1, 0, -1, -1, 0, BASPlayerStatus.Active, false, false, new NetworkPlayer());
			} else if(this.replayVersion < 12) {
				byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				byte team = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				string nick = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + nick.Length*2);
				string countryCode = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + countryCode.Length*2);
				bool isAdmin = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
				this.replayFuncsBytesIndex += 1;
				string currentTags = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + currentTags.Length*2);
				byte rank = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				byte loginStatus = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				
				int proLevel = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				int rankPoints = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				int rankGames = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				GameManager.instance.AddPlayerToListAt(playerIndex, (Team)team, nick, currentTags, countryCode, (Rank)rank, (LoginStatus)loginStatus, isAdmin, proLevel, rankPoints, rankGames, 0, -1, -1, 0, BASPlayerStatus.Active, false, false, new NetworkPlayer());
			} else if(this.replayVersion < 14) {
				byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				byte team = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				string nick = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + nick.Length*2);
				string countryCode = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + countryCode.Length*2);
				bool isAdmin = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
				this.replayFuncsBytesIndex += 1;
				string currentTags = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + currentTags.Length*2);
				byte rank = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				byte loginStatus = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				
				int proLevel = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				int rankPoints = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				int rankGames = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				int currentEmotionID = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				GameManager.instance.AddPlayerToListAt(playerIndex, (Team)team, nick, currentTags, countryCode, (Rank)rank, (LoginStatus)loginStatus, isAdmin, proLevel, rankPoints, rankGames, currentEmotionID, -1, -1, 0, BASPlayerStatus.Active, false, false, new NetworkPlayer());
			}  else if(this.replayVersion < 15) {
				byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				byte team = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				string nick = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + nick.Length*2);
				string countryCode = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + countryCode.Length*2);
				bool isAdmin = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
				this.replayFuncsBytesIndex += 1;
				string currentTags = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + currentTags.Length*2);
				byte rank = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				byte loginStatus = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				
				int proLevel = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				int rankPoints = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				int rankGames = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				int currentEmotionID = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				int currentCelebrationID = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				int currentShotEffectID = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				GameManager.instance.AddPlayerToListAt(playerIndex, (Team)team, nick, currentTags, countryCode, (Rank)rank, (LoginStatus)loginStatus, isAdmin, proLevel, rankPoints, rankGames, currentEmotionID, currentCelebrationID, currentShotEffectID, 0, BASPlayerStatus.Active, false, false, new NetworkPlayer());
			}  else if(this.replayVersion < 22) {
				byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				byte team = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				string nick = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + nick.Length*2);
				string countryCode = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + countryCode.Length*2);
				bool isAdmin = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
				this.replayFuncsBytesIndex += 1;
				string currentTags = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + currentTags.Length*2);
				byte rank = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				byte loginStatus = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				
				int proLevel = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				int rankPoints = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				int rankGames = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				int currentEmotionID = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				int currentCelebrationID = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				int currentShotEffectID = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				byte fieldPosition = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				
				GameManager.instance.AddPlayerToListAt(playerIndex, (Team)team, nick, currentTags, countryCode, (Rank)rank, (LoginStatus)loginStatus, isAdmin, proLevel, rankPoints, rankGames, currentEmotionID, currentCelebrationID, currentShotEffectID, fieldPosition, BASPlayerStatus.Active, false, false, new NetworkPlayer());
			} else {
				// Newest layout; StartRecording writes its id 1 records in this shape.
				byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				byte team = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				string nick = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + nick.Length*2);
				string countryCode = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + countryCode.Length*2);
				bool isAdmin = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
				this.replayFuncsBytesIndex += 1;
				string currentTags = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + currentTags.Length*2);
				byte rank = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				byte loginStatus = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				
				int proLevel = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				int rankPoints = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				int rankGames = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				int currentEmotionID = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				int currentCelebrationID = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				int currentShotEffectID = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				byte fieldPosition = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				
				byte status = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				
				bool shirtGrass = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
				this.replayFuncsBytesIndex += 1;
				
				bool shirtNet = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
				this.replayFuncsBytesIndex += 1;
				
				GameManager.instance.AddPlayerToListAt(playerIndex, (Team)team, nick, currentTags, countryCode, (Rank)rank, (LoginStatus)loginStatus, isAdmin, proLevel, rankPoints, rankGames, currentEmotionID, currentCelebrationID, currentShotEffectID, fieldPosition, (BASPlayerStatus)status, shirtGrass, shirtNet, new NetworkPlayer());
			}
		} else if(funcID == 0) { // StartNewGame
			// Game start layout by version. Version 1 has no ball index (0 is used) and no
			// overtime flag (true is used); 2-3 add the ball index; 4-9 add the overtime flag; 10
			// and later add the day time byte. Older replays get DayTime.OldReplay.
			if(this.replayVersion == 1) {
				int stadiumIndex = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				int scoreLimit = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				int timeLimit = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				byte gameStatus = this.replayFuncsBytes[this.replayFuncsBytesIndex]; this.replayFuncsBytesIndex += 1;
				float countdownTimer = BitConverter.ToSingle(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				GameManager.instance.StartNewGame(0, stadiumIndex, scoreLimit, timeLimit, true, (GameStatus)gameStatus, countdownTimer, DayTime.OldReplay);
			} else if(this.replayVersion > 1 && this.replayVersion <= 3) {
				int ballIndex = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				int stadiumIndex = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				int scoreLimit = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				int timeLimit = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				byte gameStatus = this.replayFuncsBytes[this.replayFuncsBytesIndex]; this.replayFuncsBytesIndex += 1;
				float countdownTimer = BitConverter.ToSingle(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				GameManager.instance.StartNewGame(ballIndex, stadiumIndex, scoreLimit, timeLimit, true, (GameStatus)gameStatus, countdownTimer, DayTime.OldReplay);
			} else if(this.replayVersion < 10) {
				int ballIndex = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				int stadiumIndex = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				int scoreLimit = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				int timeLimit = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				bool useOvertime = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
				this.replayFuncsBytesIndex += 1;
				byte gameStatus = this.replayFuncsBytes[this.replayFuncsBytesIndex]; this.replayFuncsBytesIndex += 1;
				float countdownTimer = BitConverter.ToSingle(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				GameManager.instance.StartNewGame(ballIndex, stadiumIndex, scoreLimit, timeLimit, useOvertime, (GameStatus)gameStatus, countdownTimer, DayTime.OldReplay);
			} else {
				int ballIndex = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				int stadiumIndex = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				int scoreLimit = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				int timeLimit = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				bool useOvertime = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
				this.replayFuncsBytesIndex += 1;
				byte gameStatus = this.replayFuncsBytes[this.replayFuncsBytesIndex]; this.replayFuncsBytesIndex += 1;
				float countdownTimer = BitConverter.ToSingle(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				byte dayTime = this.replayFuncsBytes[this.replayFuncsBytesIndex]; this.replayFuncsBytesIndex += 1;
				
				GameManager.instance.StartNewGame(ballIndex, stadiumIndex, scoreLimit, timeLimit, useOvertime, (GameStatus)gameStatus, countdownTimer, (DayTime)dayTime);
			}
			
		} else if(funcID == 2) { // RemovePlayerFromListAt
			// Removes the player in the given slot.
			byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
			this.replayFuncsBytesIndex += 1;
			
			GameManager.instance.RemovePlayerFromListAt(playerIndex);
		} else if(funcID == 3) { // ChangeTeamAt
			byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
			this.replayFuncsBytesIndex += 1;
			byte team = this.replayFuncsBytes[this.replayFuncsBytesIndex];
			this.replayFuncsBytesIndex += 1;
			
			GameManager.instance.ChangeTeamAt(playerIndex, (Team)team);
		} else if(funcID == 4) { // ChangeNickAt
			// Nick-change layout by version. Below 5 it holds slot, nick and country; 5-11 add
			// tags, rank and login status; 12-13 add a pro level; 14-15 add emotion and
			// celebration ids; 16-20 add a field position; 21 and later add status, grass and net.
			if(this.replayVersion < 5) {
				byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				string nick = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + nick.Length*2);
				string countryCode = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + countryCode.Length*2);
				
				GameManager.instance.ChangeNickAt(playerIndex, nick, "", countryCode, Rank.User, LoginStatus.Null, 0, -1, -1, FieldPosition.NULL, BASPlayerStatus.Active, false, false);
			} else if(this.replayVersion < 12) {
				byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				string nick = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + nick.Length*2);
				string countryCode = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + countryCode.Length*2);
				string currentTags = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + currentTags.Length*2);
				byte rank = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				byte loginStatus = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				
				GameManager.instance.ChangeNickAt(playerIndex, nick, currentTags, countryCode, (Rank)rank, (LoginStatus)loginStatus, 0, -1, -1, FieldPosition.NULL, BASPlayerStatus.Active, false, false);
			} else if(this.replayVersion < 14) {
				byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				string nick = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + nick.Length*2);
				string countryCode = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + countryCode.Length*2);
				string currentTags = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + currentTags.Length*2);
				byte rank = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				byte loginStatus = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				
				int proLevel = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				GameManager.instance.ChangeNickAt(playerIndex, nick, currentTags, countryCode, (Rank)rank, (LoginStatus)loginStatus, proLevel, -1, -1, FieldPosition.NULL, BASPlayerStatus.Active, false, false);
			} else if(this.replayVersion < 16) {
				byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				string nick = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + nick.Length*2);
				string countryCode = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + countryCode.Length*2);
				string currentTags = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + currentTags.Length*2);
				byte rank = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				byte loginStatus = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				
				int proLevel = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				int currentEmotionID = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				int currentCelebrationID = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				GameManager.instance.ChangeNickAt(playerIndex, nick, currentTags, countryCode, (Rank)rank, (LoginStatus)loginStatus, proLevel, currentEmotionID, currentCelebrationID, FieldPosition.NULL, BASPlayerStatus.Active, false, false);
			} else if(this.replayVersion < 21) {
				byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				string nick = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + nick.Length*2);
				string countryCode = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + countryCode.Length*2);
				string currentTags = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + currentTags.Length*2);
				byte rank = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				byte loginStatus = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				
				int proLevel = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				int currentEmotionID = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				int currentCelebrationID = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				byte fieldPosition = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				
				GameManager.instance.ChangeNickAt(playerIndex, nick, currentTags, countryCode, (Rank)rank, (LoginStatus)loginStatus, proLevel, currentEmotionID, currentCelebrationID, (FieldPosition)fieldPosition, BASPlayerStatus.Active, false, false);
			} else {
				byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				string nick = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + nick.Length*2);
				string countryCode = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + countryCode.Length*2);
				string currentTags = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += (uint)(2 + currentTags.Length*2);
				byte rank = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				byte loginStatus = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				
				int proLevel = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				int currentEmotionID = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				int currentCelebrationID = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				byte fieldPosition = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				
				byte status = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				
				bool shirtGrass = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
				this.replayFuncsBytesIndex += 1;
				
				bool shirtNet = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
				this.replayFuncsBytesIndex += 1;
				
				GameManager.instance.ChangeNickAt(playerIndex, nick, currentTags, countryCode, (Rank)rank, (LoginStatus)loginStatus, proLevel, currentEmotionID, currentCelebrationID, (FieldPosition)fieldPosition, (BASPlayerStatus)status, shirtGrass, shirtNet);
			}
		} else if(funcID == 5) { // ScoreChange
			// Scores are two ints and five flags, read in the order StartRecording writes them for
			// id 5.
			int red = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 4;
			int blue = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 4;
			
			bool isAfterGoal = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
			this.replayFuncsBytesIndex += 1;
			bool isAtCenter = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
			this.replayFuncsBytesIndex += 1;
			bool isAfterGame = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
			this.replayFuncsBytesIndex += 1;
			bool isOvertime = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
			this.replayFuncsBytesIndex += 1;
			bool lastGoalRed = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
			this.replayFuncsBytesIndex += 1;
			
			NetworkManager.instance.S(red, blue, isAfterGoal, isAtCenter, isAfterGame, isOvertime, lastGoalRed, new NetworkMessageInfo());
		} else if(funcID == 6) { // TimeChange
			float time = BitConverter.ToSingle(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 4;
			
			NetworkManager.instance.T(time, new NetworkMessageInfo());
		} else if(funcID == 7) { // AddToChat
			// The chat line, header and bold flag are consumed in every case; only the demo replay
			// skips adding them to the chat.
			string chatLine = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += (uint)(2 + chatLine.Length*2);
			string chatHeader = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += (uint)(2 + chatHeader.Length*2);
			bool bold = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
			this.replayFuncsBytesIndex += 1;
			
			if(!this.isDemoReplay)
				GameManager.instance.AddToChat(chatLine, chatHeader, bold, false, false);
		} else if(funcID == 8) { // UHelper

			// A name byte, three floats and one more float, 17 bytes.
			byte vectorName = this.replayFuncsBytes[this.replayFuncsBytesIndex];
			this.replayFuncsBytesIndex += 1;
			Vector3 tmpVector3 = new Vector3();
			tmpVector3.x = BitConverter.ToSingle(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 4;
			tmpVector3.y = BitConverter.ToSingle(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 4;
			tmpVector3.z = BitConverter.ToSingle(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 4;
			float floatValue = BitConverter.ToSingle(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 4;
			
			NetworkManager.instance.UHelper(vectorName, tmpVector3, floatValue);
		} else if(funcID == 9) { // set server name
			// Overwrites StaticVariables.connectedServerName with the recorded name.
			string connectedServerName = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += (uint)(2 + connectedServerName.Length*2);
			StaticVariables.connectedServerName = connectedServerName;
		} else if(funcID == 10) { // UHelperClient
			// Stores the scorer's name and sets the goal time from unscaled time.
			string scorerName = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += (uint)(2 + scorerName.Length*2);
			GameManager.instance.scorerName = scorerName;
			GameManager.instance.lastGoalTime = Time.unscaledTime;
		} else if(funcID == 11) { // change shirt
			// Shirt code for one team; the text passes through StaticVariables.CipherCode before
			// loading.
			bool forRedTeam = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
			this.replayFuncsBytesIndex += 1;
			string shirtCode = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += (uint)(2 + shirtCode.Length*2);
			
			shirtCode = StaticVariables.CipherCode(shirtCode);
			
			// With rtDisableShirts set, an empty code is passed instead of the recorded one.
			if(GameManager.instance && GameManager.instance.rtDisableShirts)
				StartCoroutine(GameManager.instance.LoadTeamShirtsFromWebAndSetThem(forRedTeam, "", 0));
			else if(GameManager.instance)
				StartCoroutine(GameManager.instance.LoadTeamShirtsFromWebAndSetThem(forRedTeam, shirtCode, 0));
		} else if(funcID == 12) { // change floor
			bool red = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
			this.replayFuncsBytesIndex += 1;
			// Floor change: a team flag and a 4-byte int, passed to ChangeFloorHot.
			int hot = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 4;
			
			GameManager.instance.ChangeFloorHot(red, hot);
		} else if(funcID == 13) { // pause

			// Before version 18 no pausing player was stored, so -1 is passed.
			if(this.replayVersion < 18) {
				bool isPaused = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
				this.replayFuncsBytesIndex += 1;
				float resumeTimer = BitConverter.ToSingle(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				GameManager.instance.SetPause(isPaused, -1, resumeTimer);
			} else {
				bool isPaused = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
				this.replayFuncsBytesIndex += 1;
				int pausedPlayer = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				float resumeTimer = BitConverter.ToSingle(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 4;
				
				GameManager.instance.SetPause(isPaused, pausedPlayer, resumeTimer);
			}
			
		} else if(funcID == 14) { // StartNewGame
			
			// Id 14 takes no parameters.
			StatsManager.instance.StartNewGame();
		} else if(funcID == 15) { // StatsEndGame
			
			int gameLength = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 4;
			int winnerTeam = BitConverter.ToInt32(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 4;
			
			StatsManager.instance.StatsEndGame(gameLength, winnerTeam);
		} else if(funcID == 16) { // AddStatPlayer
			string nick = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += (uint)(2 + nick.Length*2);
			string countryCode = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += (uint)(2 + countryCode.Length*2);
			byte team = this.replayFuncsBytes[this.replayFuncsBytesIndex];
			this.replayFuncsBytesIndex += 1;
			byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
			this.replayFuncsBytesIndex += 1;
			
			StatsManager.instance.AddStatPlayer(nick, countryCode, (Team)team, playerIndex, "");
		} else if(funcID == 17) { // AddGoalTime
			// Goal time: an Int16 stat-player index and a float time.
			short index = BitConverter.ToInt16(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 2;
			float time = BitConverter.ToSingle(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 4;
			
			StatsManager.instance.AddGoalTime(index, time);
			if(this.getGoalsInfoMode) {
				CGoalInfo goalInfo = new CGoalInfo();
				// The team is looked up only for an index inside statPlayers; otherwise isTeamRed
				// keeps whatever CGoalInfo's constructor gives it.
				if(index >= 0 && index < StatsManager.instance.statPlayers.length) {
					if((StatsManager.instance.statPlayers[index] as CStatPlayer).team == Team.Red)
						goalInfo.isTeamRed = true;
					else
						goalInfo.isTeamRed = false;
				}
				// Replay time of the goal in seconds: frame 1200 at 20 per second gives 60.
				goalInfo.time = this.currentFrame / (1.0f * this.recordRate);
				this.goalInfos.Add(goalInfo);
			}
		} else if(funcID == 18) { // StatsPlayerSync
			byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
			this.replayFuncsBytesIndex += 1;
			ushort goals = BitConverter.ToUInt16(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 2;
			ushort assists = BitConverter.ToUInt16(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 2;
			ushort ownGoals = BitConverter.ToUInt16(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 2;
			ushort playerStatus = BitConverter.ToUInt16(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 2;
			ushort shootsBlocked = BitConverter.ToUInt16(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 2;
			ushort ballKnocksBlocked = BitConverter.ToUInt16(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 2;
			float timeWithBall = BitConverter.ToSingle(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 4;
			float timeOnField = BitConverter.ToSingle(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 4;
			float minPlayerDistance = BitConverter.ToSingle(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 4;
			ushort maxBallSpeed = 0;
			// Versions from 3 onward carry a maximum ball speed; older ones use 0.
			if(this.replayVersion >= 3) {
				maxBallSpeed = BitConverter.ToUInt16(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 2;
			}
			
			StatsManager.instance.SyncStatPlayer(playerIndex, goals, assists, ownGoals, playerStatus, shootsBlocked, ballKnocksBlocked, timeWithBall, timeOnField, minPlayerDistance, maxBallSpeed);
		} else if(funcID == 19) { // StatsOverallSync
			float possessionRed = BitConverter.ToSingle(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 4;
			float possessionBlue = BitConverter.ToSingle(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 4;
			float maxSpeed = BitConverter.ToSingle(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 4;
			
			StatsManager.instance.SyncOverallStats(possessionRed, possessionBlue, maxSpeed);
		} else if(funcID == 20) { // SetEndDateInReplay
			// Five single bytes, in the order seconds, minutes, hours, day, month.
			byte secs = this.replayFuncsBytes[this.replayFuncsBytesIndex];
			this.replayFuncsBytesIndex += 1;
			byte mins = this.replayFuncsBytes[this.replayFuncsBytesIndex];
			this.replayFuncsBytesIndex += 1;
			byte hours = this.replayFuncsBytes[this.replayFuncsBytesIndex];
			this.replayFuncsBytesIndex += 1;
			byte day = this.replayFuncsBytes[this.replayFuncsBytesIndex];
			this.replayFuncsBytesIndex += 1;
			byte month = this.replayFuncsBytes[this.replayFuncsBytesIndex];
			this.replayFuncsBytesIndex += 1;
			
			StatsManager.instance.SetEndDateInReplay(secs, mins, hours, day, month);
		} else if(funcID == 21) { // StatPlayerEnd
			byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
			this.replayFuncsBytesIndex += 1;
			
			StatsManager.instance.StatPlayerEnd(playerIndex);
		} else if(funcID == 22) { // SetStatPlayerIsPlaying
			byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
			this.replayFuncsBytesIndex += 1;
			bool isPlaying = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
			this.replayFuncsBytesIndex += 1;
			
			StatsManager.instance.SetIsPlaying(playerIndex, isPlaying);
		} else if(funcID == 23) { // ChangeRealStadiumState
			byte realStadiumState = this.replayFuncsBytes[this.replayFuncsBytesIndex];
			this.replayFuncsBytesIndex += 1;
			bool goNormal = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
			this.replayFuncsBytesIndex += 1;
			
			GameManager.instance.ChangeRealStadiumState((RealStadiumState) realStadiumState, goNormal);
		} else if(funcID == 24) { // SetZoneAt
			byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
			this.replayFuncsBytesIndex += 1;
			bool isZoneOn = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
			this.replayFuncsBytesIndex += 1;
			float centerX = BitConverter.ToSingle(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 4;
			float centerY = BitConverter.ToSingle(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 4;
			
			GameManager.instance.SetZoneAt(playerIndex, isZoneOn, centerX, centerY);
		} else if(funcID == 25) { // ChangeCurrentItemsIDAt
			// Item ids are stored as UInt16 and reinterpreted as Int16, so 65535 comes back as -1.
			// Before version 9 there is no badge id and -1 is passed.
			if(this.replayVersion < 9) {
				byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				
				short currentShotEffectID = (short)BitConverter.ToUInt16(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 2;
				
				short currentCelebrationID = (short)BitConverter.ToUInt16(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 2;
				
				short currentVisualID = (short)BitConverter.ToUInt16(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 2;
				
				short currentShirtNumber = (short)BitConverter.ToUInt16(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 2;
				
				GameManager.instance.ChangeCurrentItemsIDAt(playerIndex, (int)currentShotEffectID, (int)currentCelebrationID, (int)currentVisualID, (int)currentShirtNumber, -1, false);
			} else {
				byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
				this.replayFuncsBytesIndex += 1;
				
				short currentShotEffectID = (short)BitConverter.ToUInt16(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 2;
				
				short currentCelebrationID = (short)BitConverter.ToUInt16(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 2;
				
				short currentVisualID = (short)BitConverter.ToUInt16(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 2;
				
				short currentShirtNumber = (short)BitConverter.ToUInt16(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 2;
				
				short currentBadgeID = (short)BitConverter.ToUInt16(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 2;
				
				GameManager.instance.ChangeCurrentItemsIDAt(playerIndex, (int)currentShotEffectID, (int)currentCelebrationID, (int)currentVisualID, (int)currentShirtNumber, (int)currentBadgeID, false);
			}
		} else if(funcID == 26) { // ActivateEffect
			byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
			this.replayFuncsBytesIndex += 1;
			
			short effectID = (short)BitConverter.ToUInt16(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 2;
			
			byte itemType = this.replayFuncsBytes[this.replayFuncsBytesIndex];
			this.replayFuncsBytesIndex += 1;
			
			// The effect activation runs as a coroutine on this component.
			StartCoroutine(ShopManager.instance.ActivateEffect(playerIndex, (int)effectID, (ItemType)itemType, false));
		} else if(funcID == 27) { // Replay marker
			// The byte is consumed but not used; only the record's frame matters, and the goal
			// scan converts it to seconds.
			byte goalTime = this.replayFuncsBytes[this.replayFuncsBytesIndex];
			this.replayFuncsBytesIndex += 1;
			
			if(this.getGoalsInfoMode) {
				CMarkerInfo markerInfo = new CMarkerInfo();
				markerInfo.time = this.currentFrame / (1.0f * this.recordRate);
				this.markerInfos.Add(markerInfo);
			}
		} else if(funcID == 28) { // new player
			// Two strings are read and discarded, which keeps the stream aligned for the records
			// that follow.
			string headerText1 = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += (uint)(2 + headerText1.Length*2);
			string headerText2 = this.ReadStringFromBytes(this.replayFuncsBytes, this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += (uint)(2 + headerText2.Length*2);
		} else if(funcID == 29) { // change one goal ball owner
			byte ballOwnerTeam = this.replayFuncsBytes[this.replayFuncsBytesIndex];
			this.replayFuncsBytesIndex += 1;
			
			GameManager.instance.ChangeOneGoalBallOwner((Team)ballOwnerTeam);
		} else if(funcID == 30) { // change pings
			// Pings are listed in order of existing slots, so the i-th ping goes to the i-th slot
			// with exist set. Example: slots 0 and 2 exist and the count is 2; the first ping goes
			// to slot 0, the search resumes at slot 1, and the second ping goes to slot 2.
			byte playersCount = this.replayFuncsBytes[this.replayFuncsBytesIndex];
			this.replayFuncsBytesIndex += 1;
			short ping = 0;
			
			int tmpCounter = 0;
			int tmpPingCounter = 0;
			for(int i=0; i<playersCount; i++) {
				ping = (short)BitConverter.ToUInt16(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
				this.replayFuncsBytesIndex += 2;
				
				// tmpCounter resumes the search after the last slot filled. Pings beyond the
				// number of existing slots are read but not assigned.
				for(int j=tmpCounter; j<GameManager.instance.players.Length && tmpPingCounter < playersCount; j++) {
					if(GameManager.instance.players[j].exist) {
						GameManager.instance.players[j].ping = ping;
						tmpCounter = j+1;
						tmpPingCounter++;
						break;
					}
				}
			}
		} else if(funcID == 31) { // player ready
			byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
			this.replayFuncsBytesIndex += 1;
			bool ready = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
			this.replayFuncsBytesIndex += 1;
			
			GameManager.instance.ChangeIsReadyAt(playerIndex, ready);
		} else if(funcID == 32) { // Activate Emotion
			byte playerIndex = this.replayFuncsBytes[this.replayFuncsBytesIndex];
			this.replayFuncsBytesIndex += 1;
			
			short emotionID = (short)BitConverter.ToUInt16(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 2;
			
			ShopManager.instance.StartEmotion(playerIndex, (int)emotionID);
		} else if(funcID == 33) {
			float strength = BitConverter.ToSingle(this.replayFuncsBytes, (int)this.replayFuncsBytesIndex);
			this.replayFuncsBytesIndex += 4;
			bool forPlayerOnly = System.Convert.ToBoolean(this.replayFuncsBytes[this.replayFuncsBytesIndex]);
			this.replayFuncsBytesIndex += 1;
			
			// Id 33 is a float strength and a flag, 5 bytes.
			GameManager.instance.SetVibrationStrength(strength, forPlayerOnly);
		}
	}
	
	/// <summary>
	/// Jumps playback to a frame by replaying every record and pose from a known point. Forward
	/// jumps continue from currentFrame; backward ones reset the scene and start again from frame
	/// 0. The cost grows with the distance wound, at one PlayingService call per frame.
	/// </summary>
	public void GoToFrame (uint frame) {
		int tmpFollowNumber = GameManager.instance.followNumber;
		uint currentFrameTmp = this.currentFrame;
		int tmpCurrentStadiumIndex = GameManager.instance.currentStadiumIndex;
		this.isPlayEnded = false;
		
		// Backward seek: effects, chat, game status, every player slot and the stats are cleared
		// and both read indices return to 0, because the streams can only be read forward.
		if(frame < this.currentFrame) {
			
			for(int i=0; i<StaticVariables.maxPlayersMax; i++) {
				ShopManager.instance.DeactivateAllEffectsForPlayer(i, true, true, true);
			}
			
			GameManager.instance.ClearChat();
			GameManager.instance.gameStatus = GameStatus.None;
			
			// RemovePlayerFromListAt is called for every slot, whether or not it exists.
			for(int i=0; i<GameManager.instance.players.Length; i++)
				GameManager.instance.RemovePlayerFromListAt(i);
			
			StatsManager.instance.statPlayers.Clear();
			StatsManager.instance.goalTimes.Clear();
			StatsManager.instance.status = StatsStatus.None;
			
			StatsManager.instance.rankingsDone = false;
			
			this.replayFuncsBytesIndex = 0;
			this.replayFramesBytesIndex = 0;
			currentFrameTmp = 0;
		}
		
		// isWinding makes each PlayingService call process one frame immediately, ignoring the
		// timer.
		this.isWinding = true;
		this.currentFrame = currentFrameTmp;
		for(uint i=currentFrameTmp; i<frame; i++) { // winding replay
			this.PlayingService();
		}
		
		this.isWinding = false;
		
		// After winding, both shirts are reapplied from lastRedShirtCode and lastBlueShirtCode.
		if(GameManager.instance) {
			StartCoroutine(GameManager.instance.LoadTeamShirtsFromWebAndSetThem(true, this.lastRedShirtCode, 0));
			StartCoroutine(GameManager.instance.LoadTeamShirtsFromWebAndSetThem(false, this.lastBlueShirtCode, 0));
		}
		
		// Treats the buffer as holding one valid state, the pose just decoded.
		NetworkManager.instance.validStateCount = 1;
		
		// If winding changed the stadium, the spectator is moved to (0, 2, 0) with zero rotation.
		if(tmpCurrentStadiumIndex != GameManager.instance.currentStadiumIndex) {
			if(this.playerSpectator != null && this.playerSpectator.@object) {
				this.playerSpectator.@object.transform.position = new Vector3(0, 2, 0);
				this.playerSpectator.@object.transform.rotation = Quaternion.Euler(0, 0, 0);
			}
		}
		
		// When followPlayer is set and the follow number after winding is not negative, the saved
		// follow number is restored and FollowNext then FollowPrev are called.
		GameManager.instance.goTimer = 999;
		if(GameManager.instance.followPlayer && GameManager.instance.followNumber >= 0) {
			GameManager.instance.followNumber = tmpFollowNumber;
			GameManager.instance.FollowNext();
			GameManager.instance.FollowPrev();
		}
	}
	
	/// <summary>
	/// A paused state stops Update from calling PlayingService and drops the time scale.
	/// </summary>
	public void SetPause (bool pause) {
		this.isPaused = pause;
	}
	
	/// <summary>
	/// While recording, appends marker record 27 with one placeholder byte; loading turns its frame
	/// into a marker time. Also resets replayMarkerInfoTimer.
	/// </summary>
	public void AddReplayMarker () {
		if(ReplayManager.instance.isRecording) {
			CReplayFunc funcTmp = new CReplayFunc((byte)27);
			funcTmp.@params.Add((object)System.Convert.ToByte(0)); // this one will make the mark
			ReplayManager.instance.AddReplayFunc(funcTmp);
			
			GameManager.instance.replayMarkerInfoTimer = 0;
		}
	}
	
	/// <summary>
	/// Reads a string written by AddReplayFunc at bytesIndex: a UInt16 count in machine byte order,
	/// then two bytes per character, high byte first. It returns empty text when fewer than two
	/// bytes remain and clamps the count to the characters that fit. Callers advance by 2 + 2 * the
	/// result's length, so even a clamped read leaves the index within the array.
	/// </summary>
	public string ReadStringFromBytes (byte[] bytes, uint bytesIndex) {
		if((long)bytesIndex + 2 > bytes.Length) {
			return "";
		}
		
		uint strLength = (uint)BitConverter.ToUInt16(bytes, (int)bytesIndex);
		uint availableChars = (uint)((bytes.Length - (long)bytesIndex - 2) / 2);
		if(strLength > availableChars)
			strLength = availableChars;
		string str = "";
		// Example: the bytes 02 00 00 41 00 42 give a count of 2 and the characters 0x0041 and
		// 0x0042, the text AB.
		for(int i=0; i<strLength*2; i+=2)
			str += System.Convert.ToChar(bytes[bytesIndex + 2 + i] * 256 + bytes[bytesIndex + 2 + i + 1])	;
		
		return str;
	}
	
	/// <summary>
	/// Encodes each byte as two capital letters, 'A' plus the high nibble and then 'A' plus the low
	/// nibble, so only A to P appear. Example: 60 is 3*16+12, giving D then M.
	/// </summary>
	public string BytesToHexLikeString (byte[] bytes) {
		string str = "";
		for(int i=0; i<bytes.Length; i++) {
			str += System.Convert.ToChar((int)(bytes[i] / 16) + 65);
			str += System.Convert.ToChar((int)(bytes[i] % 16) + 65);
		}
		
		return str;
	}
	
	/// <summary>
	/// Converts text to hex-like letters. With useUnicode each character yields its high and low
	/// byte, four letters; otherwise only its low byte, two letters, so characters above 255 lose
	/// their high byte.
	/// </summary>
	public string StringToHexLikeString (string strNormal, bool useUnicode) {
		string str = "";
		uint c = 0;
		
		for(int i=0; i<strNormal.Length; i++) {
			if(useUnicode) { // 2 bytes, 4 chars
				c = (uint)(System.Convert.ToUInt16(strNormal[i]) / 256);
				
				str += System.Convert.ToChar(System.Convert.ToByte(c) / 16 + 65);
				str += System.Convert.ToChar(System.Convert.ToByte(c) % 16 + 65);
			}
			
			c = (uint)(System.Convert.ToUInt16(strNormal[i]) % 256);
			
			str += System.Convert.ToChar(System.Convert.ToByte(c) / 16 + 65);
			str += System.Convert.ToChar(System.Convert.ToByte(c) % 16 + 65);
		}
		
		return str;
	}
	
	/// <summary>
	/// Inverse of BytesToHexLikeString: each letter pair becomes (first - 65) * 16 + (second - 65).
	/// It returns null for text under two letters, and an odd trailing letter is ignored because
	/// the result holds Length/2 bytes. Example: DM gives 3*16 + 12 = 60.
	/// </summary>
	public byte[] HexLikeStringToBytes (string str) {
		if(str.Length < 2)
			return null; // returns null if invalid data
		
		int a = 65; // A
		int k = 16;
		byte[] newBytes = new byte[(int)(str.Length/2)];
		int c = 0;
		for(int i=0; i<str.Length - 1; i+=2) {
			c = 0;
			c += (int)((System.Convert.ToByte(str[i]) - a)) * k;
			c += (int)((System.Convert.ToByte(str[i+1]) - a));
			newBytes[(int)(i/2)] = (byte)c;
		}
		
		return newBytes;
	}
	
	/// <summary>
	/// Downloads a replay from the link and starts LoadReplay with the bytes; empty or
	/// one-character links do nothing. loadedFromWeb is set after StartCoroutine because LoadReplay
	/// clears it in its first segment, which runs before StartCoroutine returns. Exceptions raised
	/// after LoadReplay's first yield fall outside this try.
	/// </summary>
	public IEnumerator LoadReplayFromWeb (string link) {
		if(link != "" && link.Length > 1) {
			this.wwwReplay = new WWW(link);
			this.isWwwLoading = true;
			yield return this.wwwReplay;
			
			try {
				this.isWwwLoading = false;
				// The public replay link is built from StaticVariables.domain and the link text.
				StaticVariables.replayLink = StaticVariables.domain + "/?replay=" + link;
				this.StartCoroutine(this.LoadReplay("", this.wwwReplay.bytes));
				this.loadedFromWeb = true;
			} catch (System.Exception) {
				MenuManager.instance.roomLinkGUID = "";
				MenuManager.instance.errorMessage = "Replay file can not be loaded.";
				MenuManager.instance.menuState = MenuState.Error;
				Application.ExternalCall("ShowDiv", new object[]{"divLoad", 0});
				this.isPlaying = false;
			}
		}
		
		yield break;
	}
	
	public IEnumerator LoadReplayFromDisk (string filePath) {
		WWW www = new WWW("file://" + filePath);
		yield return www;
		
		this.StartCoroutine(this.LoadReplay("", www.bytes));
		
		yield break;
	}
	
	/// <summary>
	/// Loads the bundled replay TextAsset from Resources. This method is not an iterator: the body
	/// runs when it is called, and an empty enumerator is returned. isDemoReplay keeps chat records
	/// out of the chat in FunctionExecution.
	/// </summary>
	public IEnumerator LoadDemoReplay () {
		this.isDemoReplay = true;
		
		TextAsset txt = Resources.Load("replay", typeof(TextAsset)) as TextAsset;
		this.StartCoroutine(this.LoadReplay("", txt.bytes));
		
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	
	/// <summary>
	/// Loads a fixed file URL the same way LoadReplayFromDisk does.
	/// </summary>
	public IEnumerator TestLoadReplayFromDisk () {
		string url = "file:////fileserver.example/B3D_SHARE/B3Replays/shop_test8.b3r";
		WWW www = new WWW(url);
		yield return www;
		
		this.StartCoroutine(this.LoadReplay("", www.bytes));
		
		yield break;
	}
	
	/// <summary>
	/// Total length of the byte[] entries in a chunk list, skipping entries of other types. It
	/// supplies the header's function byte count and sizes the result of ArrayBytesToBytes.
	/// </summary>
	public int CountArrayBytes (Array arr) {
		int c = 0;
		
		byte[] foo = null;
		for(int outer=0; outer<arr.length; outer++) {
			foo = arr[outer] as byte[];
			if(foo != null)
				c += foo.Length;
		}
		
		return c;
	}
	
	/// <summary>
	/// Concatenates the byte[] chunks in list order into one array; an empty list gives an empty
	/// array.
	/// </summary>
	public byte[] ArrayBytesToBytes (Array arr) {
		int bytesCount = this.CountArrayBytes(arr);
		
		byte[] newBytes = new byte[bytesCount];
		int newBytesIndex = 0;
		
		byte[] foo = null;
		for(int outer=0; outer<arr.length; outer++) {
			foo = arr[outer] as byte[];
			if(foo != null) {
				for(int inner=0; inner<foo.Length; inner++) {
					newBytes[newBytesIndex++] = foo[inner];
				}
			}
		}
		
		return newBytes;
	}
	

}
