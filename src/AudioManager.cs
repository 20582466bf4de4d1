/*
 * Keeps one persistent AudioManager that plays sound effects, crowd ambience and menu music.
 * PlaySound throttles repeats of the same clip against a short history (clipStartTimes), plays the
 * clip through the first free source in the oneShotAudios pool, and writes numbered events into
 * the replay. PlaySound also sets the playMissedSound and playAfterGoalSound flags, and Update
 * consumes them on its next pass. Each frame, Update fades the five crowd layers and the menu
 * playlist in or out according to game and menu state. On a dedicated server, Awake drops clip
 * references and destroys sources, and Update returns at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = System.Array;

[Serializable]
public class AudioManager : MonoBehaviour
{
	/// <summary>
	/// Clips are matched by reference in PlaySound, both to choose throttle times and to pick the
	/// replay number for each sound.
	/// </summary>
	public AudioClip soundMetalHit;

	public AudioClip soundBallKick;

	public AudioClip soundFenceHit;

	public AudioClip soundGoalNetHit;

	public AudioClip soundGroundHit;

	public AudioClip soundChatBeep;

	public AudioClip soundWhistle;

	public AudioClip soundWhistleGoal;

	public AudioClip soundWhistleGameEnd;

	public AudioClip soundTeleport;

	public AudioClip soundWaterSplash;

	public AudioClip soundOvertime;

	public AudioClip soundWoodFenceHit;

	public AudioClip soundWoodFloorHit;

	public AudioClip soundJingleBells;

	public AudioClip soundGoalCrowd;

	public AudioClip asphaltHit;

	public AudioClip carRace;

	public AudioClip countdownBell;

	public AudioClip soundBasketballHit;

	public AudioClip soundBuzzer;

	public AudioClip soundVoteStart;

	public AudioClip crowdAmbient1;

	public AudioClip crowdExcting;

	public AudioClip crowdBassdrum;

	public AudioClip crowdAfterGoal;

	public AudioClip crowdMissed;

	/// <summary>
	/// ambient1 to ambient5 line up with PlayAmbient numbers 1 to 5, and Awake gives them the five
	/// crowd clips in the same order.
	/// </summary>
	public AudioSource ambient1;

	public AudioSource ambient2;

	public AudioSource ambient3;

	public AudioSource ambient4;

	public AudioSource ambient5;

	public AudioSource menuMusic;

	public AudioClip[] menuMusicClips;

	/// <summary>
	/// The pool used by PlayClipAtPoint; its length also sets how many entries clipStartTimes
	/// keeps.
	/// </summary>
	public AudioSource[] oneShotAudios;

	[NonSerialized]
	public static AudioManager instance;

	public bool musicEnabled = true;

	public bool soundEnabled = true;

	public bool ambientEnabled = true;

	/// <summary>
	/// Excited fades ambient2 in and any other value fades it out; the goal and game-end whistles
	/// set Excited.
	/// </summary>
	[NonSerialized]
	public CrowdSoundStatus crowdSoundStatus = CrowdSoundStatus.Normal;

	[NonSerialized]
	public float a3Timer;

	[NonSerialized]
	public float a3RandomTime = 45f;

	/// <summary>
	/// Set by PlaySound and cleared by Update on its next ambient pass; the after-goal flag wins
	/// and clears the missed flag too.
	/// </summary>
	[NonSerialized]
	public bool playAfterGoalSound;

	[NonSerialized]
	public bool playMissedSound;

	/// <summary>
	/// Most recent first: entry 0 is the newest start, and each entry ages by unscaled time in
	/// Update.
	/// </summary>
	[NonSerialized]
	public ClipStartTimes[] clipStartTimes;

	/// <summary>
	/// Seconds that must pass before the same clip may start again; ball kicks use the shorter
	/// clipMaxTimeKick.
	/// </summary>
	[NonSerialized]
	public float clipMaxTime = 0.3f;

	[NonSerialized]
	public float clipMaxTimeKick = 0.2f;

	/// <summary>
	/// Position in the shuffled playlist; reaching 0 at the top of a track change reshuffles
	/// menuMusicClips.
	/// </summary>
	[NonSerialized]
	public int menuMusicIndex;

	/// <summary>
	/// Update snaps any of these volumes below 0.005 to zero.
	/// </summary>
	[NonSerialized]
	public double sfxVolume = StaticVariables.defSFXVolume;

	[NonSerialized]
	public double ambientVolume = StaticVariables.defAmbientVolume;

	[NonSerialized]
	public double menuMusicVolume = StaticVariables.defMenuMusicVolume;

	/// <summary>
	/// Menu state from the previous frame. A new track starts only if the menu was already open
	/// then, so on the frame it opens the paused track resumes instead.
	/// </summary>
	private bool prevIsMenuOpened;

	/// <summary>
	/// Used to avoid playing the same clip twice in a row across a wrap of the playlist.
	/// </summary>
	private AudioClip prevMenuClip;

	public virtual void Awake()
	{
		// The first instance claims the singleton. A later copy destroys its own object and
		// returns before DontDestroyOnLoad.
		if (!instance)
		{
			instance = this;
			ambient1.clip = crowdAmbient1;
			ambient2.clip = crowdExcting;
			ambient3.clip = crowdBassdrum;
			ambient4.clip = crowdAfterGoal;
			ambient5.clip = crowdMissed;
			if (Extensions.get_length((Array)oneShotAudios) > 0)
			{
				clipStartTimes = new ClipStartTimes[Extensions.get_length((Array)oneShotAudios)];
			}
			int i = 0;
			while (i < Extensions.get_length((Array)clipStartTimes))
			{
				clipStartTimes[i] = new ClipStartTimes();
				i++;
			}
			if (!GlobalManager.instance.isDedicated)
			{
				menuMusic.clip = menuMusicClips[menuMusicIndex];
			}
		}
		else
		{
			Destroy(((Component)this).gameObject);
			return;
		}
		DontDestroyOnLoad(((Component)this).gameObject);
		// From here on only a dedicated server runs: it drops clips and sources so that nothing
		// loads or plays.
		if (!GlobalManager.instance.isDedicated)
		{
			return;
		}
		soundMetalHit = null;
		soundBallKick = null;
		soundFenceHit = null;
		soundChatBeep = null;
		soundWhistle = null;
		soundWhistleGoal = null;
		soundWhistleGameEnd = null;
		soundTeleport = null;
		soundWaterSplash = null;
		soundOvertime = null;
		soundWoodFenceHit = null;
		soundWoodFloorHit = null;
		soundJingleBells = null;
		soundGoalCrowd = null;
		asphaltHit = null;
		carRace = null;
		countdownBell = null;
		soundBasketballHit = null;
		soundBuzzer = null;
		crowdAmbient1 = null;
		crowdExcting = null;
		crowdBassdrum = null;
		crowdAfterGoal = null;
		crowdMissed = null;
		menuMusic = null;
		Destroy(ambient1);
		Destroy(ambient2);
		Destroy(ambient3);
		Destroy(ambient4);
		Destroy(ambient5);
		Destroy(menuMusic);
		int j = 0;
		// Null pool entries are skipped by PlayClipAtPoint.
		while (j < Extensions.get_length((Array)oneShotAudios))
		{
			oneShotAudios[j] = null;
			j++;
		}
		int k = 0;
		while (k < Extensions.get_length((Array)menuMusicClips))
		{
			menuMusicClips[k] = null;
			k++;
		}
	}

	public virtual void Update()
	{
		if (GlobalManager.instance.isDedicated)
		{
			return;
		}
		// Written as !(x >= 0.005) so that a NaN volume also becomes zero.
		if (!(sfxVolume >= 0.005f))
		{
			sfxVolume = (double)(float)0;
		}
		if (!(ambientVolume >= 0.005f))
		{
			ambientVolume = (double)(float)0;
		}
		if (!(menuMusicVolume >= 0.005f))
		{
			menuMusicVolume = (double)(float)0;
		}
		// Raising a volume above zero turns the matching channel back on by itself.
		if (soundEnabled)
		{
			if (!(ambientVolume <= 0) && !ambientEnabled)
			{
				SetAmbientState(true);
			}
			if (!(menuMusicVolume <= 0) && !musicEnabled)
			{
				SetMusicState(true);
			}
		}
		int i = 0;
		// Uses unscaled time so throttling keeps working while timeScale is 0 or changed.
		while (i < Extensions.get_length((Array)clipStartTimes))
		{
			clipStartTimes[i].time += Time.unscaledDeltaTime;
			i++;
		}
		if (soundEnabled && ambientEnabled && (bool)GameManager.instance)
		{
			// Random pitch each frame between 0.95 and 1.05 keeps the loops from sounding static.
			ambient1.pitch = UnityEngine.Random.Range(0.95f, 1.05f);
			ambient2.pitch = UnityEngine.Random.Range(0.95f, 1.05f);
			ambient3.pitch = UnityEngine.Random.Range(0.95f, 1.05f);
			ambient4.pitch = UnityEngine.Random.Range(0.95f, 1.05f);
			ambient5.pitch = UnityEngine.Random.Range(0.95f, 1.05f);
			// ambient2 is left out because its volume fades instead of being set.
			ambient1.volume = (float)ambientVolume;
			ambient3.volume = (float)ambientVolume;
			ambient4.volume = (float)ambientVolume;
			ambient5.volume = (float)ambientVolume;
			if (crowdSoundStatus == CrowdSoundStatus.Excited)
			{
				PlayAmbient(2);
				// At 0.333 per second, going from 0 to a volume of 1 takes about 3 s.
				ambient2.volume += StaticVariables.UnscaledDeltaTimeOrPause() * 0.333f;
				if (!(ambient2.volume <= ambientVolume))
				{
					ambient2.volume = (float)ambientVolume;
				}
			}
			else
			{
				ambient2.volume -= StaticVariables.UnscaledDeltaTimeOrPause() * 0.333f;
				if (!(ambient2.volume > 0))
				{
					ambient2.volume = (float)0;
					ambient2.Stop();
				}
			}
			a3Timer += StaticVariables.UnscaledDeltaTimeOrPause();
			if (!(a3Timer < a3RandomTime))
			{
				a3Timer = 0f;
				PlayAmbient(3);
				a3RandomTime = UnityEngine.Random.Range(30f, 60f);
			}
			if (playAfterGoalSound)
			{
				if (!ambient4.isPlaying)
				{
					PlayAmbient(4);
				}
				playAfterGoalSound = false;
				playMissedSound = false;
			}
			else if (playMissedSound)
			{
				// Skipped in basketball. Setting time to 0 rewinds a source that is already
				// playing, because PlayAmbient only calls Play when the source is stopped.
				if (!GameManager.instance || !GameManager.instance.isBasketball)
				{
					ambient5.time = 0f;
					PlayAmbient(5);
				}
				playMissedSound = false;
			}
		}
		else
		{
			SetAmbientState(false);
		}
		// Picks the next track when nothing is playing, the menu is shown (or there is no game, or
		// stats are open), and the previous frame allowed it.
		if (soundEnabled && musicEnabled && (!GameManager.instance || (GameManager.instance.isMenuOpened && Cursor.visible) || StatsManager.instance.showStats != StatsMenu.None) && !menuMusic.isPlaying && (!GameManager.instance || prevIsMenuOpened))
		{
			if (menuMusicIndex == 0)
			{
				StaticVariables.RandomizeBuiltinArray(menuMusicClips);
			}
			menuMusicIndex++;
			if (menuMusicIndex >= Extensions.get_length((Array)menuMusicClips))
			{
				menuMusicIndex = 0;
			}
			// Skips a first entry equal to the last clip played. With a single clip the index
			// wraps 0→1→0, so that clip repeats.
			if (menuMusicIndex == 0 && (prevMenuClip != null) && prevMenuClip == menuMusicClips[menuMusicIndex])
			{
				menuMusicIndex++;
				if (menuMusicIndex >= Extensions.get_length((Array)menuMusicClips))
				{
					menuMusicIndex = 0;
				}
			}
			menuMusic.clip = menuMusicClips[menuMusicIndex];
			prevMenuClip = menuMusicClips[menuMusicIndex];
			menuMusic.Play();
		}
		if (soundEnabled && musicEnabled)
		{
			if ((bool)GameManager.instance)
			{
				if (GameManager.instance.isMenuOpened && Cursor.visible)
				{
					if (!menuMusic.isPlaying)
					{
						menuMusic.Play();
					}
					// Fades at 0.3 per second. Pause rather than Stop keeps the track position for
					// when the menu reopens.
					menuMusic.volume += Time.unscaledDeltaTime * 0.3f;
					if (!(menuMusic.volume <= menuMusicVolume))
					{
						menuMusic.volume = (float)menuMusicVolume;
					}
				}
				else
				{
					menuMusic.volume -= Time.unscaledDeltaTime * 0.3f;
					if (!(menuMusic.volume > 0))
					{
						menuMusic.volume = (float)0;
						menuMusic.Pause();
					}
				}
				prevIsMenuOpened = GameManager.instance.isMenuOpened;
			}
			else
			{
				// Without a game the music plays at full set volume, and prevIsMenuOpened = true
				// lets the playlist advance.
				menuMusic.volume = (float)menuMusicVolume;
				prevIsMenuOpened = true;
			}
		}
		else
		{
			menuMusic.Stop();
		}
	}

	/// <summary>
	/// Enabling starts only ambient1; Update starts the other layers. Stopping is skipped on a
	/// dedicated server, whose sources Awake destroyed.
	/// </summary>
	public virtual void SetSoundState(bool state)
	{
		if (state)
		{
			soundEnabled = true;
			if (!ambient1.isPlaying)
			{
				ambient1.Play();
			}
			return;
		}
		soundEnabled = false;
		if (!GlobalManager.instance.isDedicated)
		{
			ambient1.Stop();
			ambient2.Stop();
			ambient3.Stop();
			ambient4.Stop();
			ambient5.Stop();
		}
	}

	public virtual void SetAmbientState(bool state)
	{
		if (state)
		{
			ambientEnabled = true;
			PlayAmbient(1);
			return;
		}
		ambientEnabled = false;
		if (!GlobalManager.instance.isDedicated)
		{
			ambient1.Stop();
			ambient2.Stop();
			ambient3.Stop();
			ambient4.Stop();
			ambient5.Stop();
		}
	}

	/// <summary>
	/// Enabling does not play anything; Update starts the music on a later frame.
	/// </summary>
	public virtual void SetMusicState(bool state)
	{
		if (state)
		{
			musicEnabled = true;
			return;
		}
		musicEnabled = false;
		if (!GlobalManager.instance.isDedicated)
		{
			menuMusic.Stop();
		}
	}

	/// <summary>
	/// Starts the coroutine without forcePlay and returns an empty enumerator, so a caller that
	/// yields on it does not wait.
	/// </summary>
	public virtual IEnumerator PlaySound(AudioClip clip, Vector3 position, float volume)
	{
		StartCoroutine(PlaySound(clip, position, volume, false));
		return UnityRuntimeServices.EmptyEnumerator;
	}

	public virtual IEnumerator PlaySound(AudioClip clip, Vector3 position, float volume, bool forcePlay)
		{
			// No sounds while a replay is being wound.
			if (ReplayManager.instance.isPlaying && ReplayManager.instance.isWinding)
			{
				yield break;
			}
			// For a predicting client on a team, sounds raised during one-frame simulation or
			// after prediction is done this frame are dropped unless forcePlay is set.
			if ((bool)GameManager.instance && !forcePlay && (!ReplayManager.instance || !ReplayManager.instance.isPlaying) && Network.isClient && GameManager.instance.localPlayerIndex >= 0 && GameManager.instance.players[GameManager.instance.localPlayerIndex].team != Team.Spec && PredictionManager.instance.usePrediction && (PredictionManager.instance.oneFrameSimulation || PredictionManager.instance.doneThisFrame))
			{
				yield break;
			}
			bool recordSound = false;
			Vector3 newPosition = position;
			// Scales by sfxVolume. The plain whistle ignores both the scale and the position and
			// plays at full volume from the origin.
			float newVolume = (float)(volume * sfxVolume);
			if (soundEnabled)
			{
				if (clip == soundWhistle)
				{
					newPosition = Vector3.zero;
					newVolume = 1f;
				}
				// Replay playback bypasses throttling and is never re-recorded, because
				// recordSound stays false.
				if (ReplayManager.instance.isPlaying)
				{
					PlayClipAtPoint(clip, newPosition, newVolume);
				}
				else
				{
					double usedMaxTime = clipMaxTime;
					if (clip == soundBallKick)
					{
						usedMaxTime = clipMaxTimeKick;
					}
					// Plays only if this clip last started longer ago than the limit. Example: a
					// kick 0.15 s ago is blocked and one 0.25 s ago passes; a clip not in history
					// gets 99999 and passes.
					if (!(GetClipStartTime(clip) <= usedMaxTime))
					{
						// A predicting client also requires that the clip's recorded prediction
						// msec be earlier than the current one, so a re-simulated moment does not
						// play it again. A clip not in history gives 0.
						if (Network.isClient && GameManager.instance.localPlayerIndex >= 0 && GameManager.instance.players[GameManager.instance.localPlayerIndex].team != Team.Spec && PredictionManager.instance.usePrediction)
						{
							ulong usedMsec = 0uL;
							// Same msec choice as AddClipStartTime: in one-frame simulation it
							// takes the displayed ball state when counter is -1 and the temporary
							// state otherwise; otherwise it uses currentStartMsec + counter.
							usedMsec = ((!PredictionManager.instance.oneFrameSimulation) ? ((ulong)((long)PredictionManager.instance.currentStartMsec + PredictionManager.instance.counter)) : ((PredictionManager.instance.counter != -1L) ? PredictionManager.instance.tmpBallState.ballStateHelper[0].msec : PredictionManager.instance.displayedBallState.ballStateHelper[0].msec));
							if (forcePlay || (long)GetClipStartMsec(clip) < (long)usedMsec)
							{
								PlayClipAtPoint(clip, newPosition, newVolume);
								AddClipStartTime(clip);
								recordSound = true;
							}
						}
						else
						{
							PlayClipAtPoint(clip, newPosition, newVolume);
							AddClipStartTime(clip);
							recordSound = true;
						}
					}
				}
			}
			if (ReplayManager.instance.isRecording && recordSound)
			{
				// Clips without a number stay at byte.MaxValue and are not recorded.
				byte clipNr = byte.MaxValue;
				if (clip == soundMetalHit)
				{
					clipNr = 0;
				}
				else if (clip == soundBallKick)
				{
					clipNr = 1;
				}
				else if (clip == soundFenceHit)
				{
					clipNr = 2;
				}
				else if (clip == soundWhistle)
				{
					clipNr = 3;
				}
				else if (clip == soundTeleport)
				{
					clipNr = 4;
				}
				else if (clip == soundWaterSplash)
				{
					clipNr = 5;
				}
				else if (clip == soundOvertime)
				{
					clipNr = 6;
				}
				else if (clip == soundWoodFenceHit)
				{
					clipNr = 7;
				}
				else if (clip == soundWoodFloorHit)
				{
					clipNr = 8;
				}
				else if (clip == soundJingleBells)
				{
					clipNr = 9;
				}
				else if (clip == soundGoalCrowd)
				{
					clipNr = 10;
				}
				else if (clip == asphaltHit)
				{
					clipNr = 11;
				}
				else if (clip == soundBasketballHit)
				{
					clipNr = 12;
				}
				else if (clip == soundBuzzer)
				{
					clipNr = 13;
				}
				else if (clip == soundWhistleGoal)
				{
					clipNr = 14;
				}
				else if (clip == soundWhistleGameEnd)
				{
					clipNr = 15;
				}
				else if (clip == soundVoteStart)
				{
					clipNr = 16;
				}
				else if (clip == soundGoalNetHit)
				{
					clipNr = 17;
				}
				else if (clip == soundGroundHit)
				{
					clipNr = 18;
				}
				if (clipNr != byte.MaxValue)
				{
					// Params go in this order: clip number, position x, y, z, then the scaled
					// volume.
					CReplayFunc cReplayFunc = new CReplayFunc(8);
					cReplayFunc.@params.Add(clipNr);
					cReplayFunc.@params.Add(newPosition.x);
					cReplayFunc.@params.Add(newPosition.y);
					cReplayFunc.@params.Add(newPosition.z);
					cReplayFunc.@params.Add(newVolume);
					ReplayManager.instance.AddReplayFunc(cReplayFunc);
				}
			}
			// A metal or fence hit during live play can count as a missed shot. Fences count
			// except in the Hockey and Volleyball stadiums, and the unscaled volume must exceed
			// 0.3.
			if ((clip == soundMetalHit || (clip == soundFenceHit && (!GameManager.instance || GameManager.instance.currentStadiumIndex < 0 || (StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] != "Hockey" && StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] != "Volleyball")))) && GameManager.instance.gameStatus == GameStatus.Play && !GameManager.instance.isAfterGoal && !GameManager.instance.isAfterGame && !GameManager.instance.isAtCenter && (!GameManager.instance.isRealFootball && !GameManager.instance.isHandball || GameManager.instance.realStadiumState == RealStadiumState.NormalPlay) && !(volume <= 0.3f) && GameManager.instance.CheckMissedShot(position))
			{
				playMissedSound = true;
			}
			// The goal and game-end whistles trigger the after-goal crowd and switch the crowd to
			// excited.
			if (clip == soundWhistleGoal || clip == soundWhistleGameEnd)
			{
				playAfterGoalSound = true;
				crowdSoundStatus = CrowdSoundStatus.Excited;
			}
			if (!(clip == soundWhistle))
			{
				yield break;
			}
			// For a plain whistle in replays older than version 11, the code waits one frame and
			// then infers a goal, game end or miss from the game state.
			if (ReplayManager.instance.isPlaying && ReplayManager.instance.replayVersion < 11)
			{
				yield return null;
				if (GameManager.instance.isAfterGoal || GameManager.instance.isAfterGame)
				{
					playAfterGoalSound = true;
					if (GameManager.instance.isAfterGame)
					{
						// Goes straight through AudioSource.PlayClipAtPoint rather than through
						// the pool.
						AudioSource.PlayClipAtPoint(soundWhistleGameEnd, Vector3.zero, 1f);
					}
				}
				else if (!(GameManager.instance.ballSpeed <= 4f) && GameManager.instance.CheckMissedShot(GameManager.instance.ballObjects[0].ballObject.transform.position))
				{
					playMissedSound = true;
				}
			}
			else if (!(volume <= 0.3f) && GameManager.instance.CheckMissedShot(position))
			{
				playMissedSound = true;
			}
		}

	/// <summary>
	/// Plays at the origin with volume 1 before sfxVolume is applied.
	/// </summary>
	public virtual void PlaySound(AudioClip clip, bool forcePlay) => StartCoroutine(PlaySound(clip, Vector3.zero, 1f, forcePlay));

	/// <summary>
	/// Numbers outside 1 to 5 are ignored.
	/// </summary>
	public virtual void PlayAmbient(int number)
	{
		AudioSource audioSource = null;
		if (number == 1)
		{
			audioSource = ambient1;
		}
		else if (number == 2)
		{
			audioSource = ambient2;
		}
		else if (number == 3)
		{
			audioSource = ambient3;
		}
		else if (number == 4)
		{
			audioSource = ambient4;
		}
		else if (number == 5)
		{
			audioSource = ambient5;
		}
		else
		{
			return;
		}
		// A source that is already playing is left alone; a source with no clip is stopped instead
		// of played.
		if (soundEnabled && ambientEnabled && !audioSource.isPlaying)
		{
			if ((bool)audioSource.clip)
			{
				audioSource.Play();
			}
			else
			{
				audioSource.Stop();
			}
		}
	}

	/// <summary>
	/// The first idle source takes the clip. If every source is busy, the sound is dropped.
	/// </summary>
	public virtual void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
	{
		int i = 0;
		while (i < Extensions.get_length((Array)oneShotAudios))
		{
			// a dedicated server dropped its sources (Awake): nothing plays there
			if (oneShotAudios[i] && !oneShotAudios[i].isPlaying)
			{
				oneShotAudios[i].clip = clip;
				((Component)oneShotAudios[i]).transform.position = position;
				oneShotAudios[i].volume = volume;
				oneShotAudios[i].Play();
				break;
			}
			i++;
		}
	}

	/// <summary>
	/// Shifts entries one place toward the end and drops the oldest. Example with three entries:
	/// [A,B,C] plus D gives [D,A,B]. Entry 0 then gets the clip with age 0 and the current
	/// prediction msec.
	/// </summary>
	public virtual void AddClipStartTime(AudioClip clip)
	{
		int i = Extensions.get_length((Array)clipStartTimes) - 1;
		while (i >= 1)
		{
			clipStartTimes[i].clip = clipStartTimes[i - 1].clip;
			clipStartTimes[i].time = clipStartTimes[i - 1].time;
			clipStartTimes[i].predictionMsec = clipStartTimes[i - 1].predictionMsec;
			i--;
		}
		clipStartTimes[0].clip = clip;
		clipStartTimes[0].time = 0f;
		ulong predictionMsec = ((!PredictionManager.instance.oneFrameSimulation) ? ((ulong)((long)PredictionManager.instance.currentStartMsec + PredictionManager.instance.counter)) : ((PredictionManager.instance.counter != -1L) ? PredictionManager.instance.tmpBallState.ballStateHelper[0].msec : PredictionManager.instance.displayedBallState.ballStateHelper[0].msec));
		clipStartTimes[0].predictionMsec = predictionMsec;
	}

	/// <summary>
	/// Scans from the newest entry, so the first match is the clip's most recent start. A missing
	/// clip returns 99999, which passes any throttle limit.
	/// </summary>
	public virtual double GetClipStartTime(AudioClip clip)
	{
		int i = 0;
		double result;
		while (true)
		{
			if (i < Extensions.get_length((Array)clipStartTimes))
			{
				if (clipStartTimes[i].clip == clip)
				{
					result = clipStartTimes[i].time;
					break;
				}
				i++;
				continue;
			}
			result = 99999.0;
			break;
		}
		return result;
	}

	/// <summary>
	/// A missing clip returns 0, which is earlier than any later prediction msec.
	/// </summary>
	public virtual ulong GetClipStartMsec(AudioClip clip)
	{
		int i = 0;
		ulong result;
		while (true)
		{
			if (i < Extensions.get_length((Array)clipStartTimes))
			{
				if (clipStartTimes[i].clip == clip)
				{
					result = clipStartTimes[i].predictionMsec;
					break;
				}
				i++;
				continue;
			}
			result = 0uL;
			break;
		}
		return result;
	}

	public virtual void Main()
	{
	}
}
