/*
 * Resets and reconfigures a match whenever its status, stadium, ball, time of day or limits
 * change, and fills slots in the fixed-size players array. StartNewGame compares the current
 * status with the requested one and runs only the blocks that fit that transition, such as Warmup
 * to Countdown, Countdown to Play or Play to Warmup. Those blocks cover ball physics, scores and
 * timers, stadium and ball choice, ball and player spawn positions, client prediction buffers,
 * per-mode limits and the number of active balls. AddBot fetches a bot's profile through a web
 * request and passes it to SendAddBot. AddPlayerToList finds the first free slot and
 * AddPlayerToListAt fills it. While a replay is recording, StartNewGame and AddPlayerToListAt each
 * append a CReplayFunc holding their arguments.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Steamworks;

public partial class GameManager : MonoBehaviour
{
	/// <summary>
	/// Unity calls this after a scene finishes loading; it resumes processing of queued incoming
	/// network messages.
	/// </summary>
	public void OnLevelWasLoaded()
	{
		Network.isMessageQueueRunning = true;
	}
	
	/// <summary>
	/// Moves the match from its current gameStatus to the given one. Every later branch keys off
	/// the pair (oldStatus, gameStatus), so the old value must be read before this.gameStatus is
	/// overwritten. A negative ballIndex keeps the current ball, and negative stadiumIndex values
	/// skip the per-stadium ball override.
	/// </summary>
	public void StartNewGame(int ballIndex, int stadiumIndex, int scoreLimit, int timeLimit, bool useOvertime, GameStatus gameStatus, float countdownTimer, DayTime dayTime)
	{
		GlobalManager.instance.SteamTriggerFirstTimeDrop();
		dedicatedRoyaleStartTimer = 0;
		if (ballIndex < 0)
			ballIndex = currentBallIndex;
		GameStatus oldStatus = this.gameStatus;
		// Touch tracking and ball physics are reset on every transition except Warmup to Warmup,
		// so repeated warmup restarts keep the last-touch state.
		if (oldStatus != GameStatus.Warmup || gameStatus != GameStatus.Warmup)
		{
			ChangeLastTouchIndex(-1);
			prevLastTouchIndex = -1;
			prevLastTouchTime = 0;
			ballCatched = false;
			timeInTheField = 0;
			if ((isBasketball || isHockey || isHandball) && !ReplayManager.instance.isPlaying)
			{
				if (ballObjects[0].ballObject)
				{
					if (isHockey)
					{
						// Hockey balls may only spin around Y, so the puck stays flat; mass is
						// chosen by the ball's name and defaults to 1 for any other ball.
						ballObjects[0].ballObjectRigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
						if (currentBallIndex >= 0 && StaticVariables.balls[currentBallIndex] == "Hockey Puck")
							ballObjects[0].ballObjectRigidbody.mass = 0.8f;
						else if (currentBallIndex >= 0 && StaticVariables.balls[currentBallIndex] == "Fire Hockey Puck")
							ballObjects[0].ballObjectRigidbody.mass = 0.5f;
						else
							ballObjects[0].ballObjectRigidbody.mass = 1f;
					}
					else
					{
						ballObjects[0].ballObjectRigidbody.constraints = RigidbodyConstraints.None;
						ballObjects[0].ballObjectRigidbody.mass = 1f;
					}
				}
			}
		}
		// Recording starts on any call that sets Play, unless a replay is playing, this is a
		// dedicated server, or recording is already running.
		if (gameStatus == GameStatus.Play && !ReplayManager.instance.isPlaying && !GlobalManager.instance.isDedicated && !ReplayAGManager.instance.isRecording)
			ReplayAGManager.instance.StartRecording();
		// The Play to Warmup transition marks the end of a match: recording stops, the IP country
		// and achievements are refreshed on Steam clients, and in royale the host puts every
		// existing player back on Red.
		if (oldStatus == GameStatus.Play && gameStatus == GameStatus.Warmup)
		{
			if (!ReplayManager.instance.isPlaying)
			{
				ReplayAGManager.instance.StopRecording();
				ReplayAGManager.instance.StopPlaying();
			}
			if (!GlobalManager.instance.isDedicated && SteamManager.Initialized)
			{
				StaticVariables.countryCode = SteamUtils.GetIPCountry().ToLower();
				GlobalManager.instance.SetAchievementsFromList();
			}
			if (!Network.isClient && isRoyale && !ReplayManager.instance.isPlaying)
			{
				// On a dedicated server the loop starts at slot 1, so slot 0 is left untouched;
				// the same start index is used for the royale alive count below.
				for (int a = (!GlobalManager.instance.isDedicated ? 0 : 1); a < players.Length; a++)
				{
					if (players[a].exist)
					{
						ChangeTeamAt(a, Team.Red);
						if (Network.isServer)
							NetworkManager.instance.networkView2.RPC("O", RPCMode.Others, a, 0);
					}
				}
			}
		}
		ShopManager.instance.ChangeDefaultLook(-2, false);
		// Captured before ChangeStadium runs, so later checks can tell whether the stadium
		// actually changed during this call.
		int prevStadiumIndex = currentStadiumIndex;
		this.gameStatus = gameStatus;
		if (gameStatus == GameStatus.Warmup)
			isWarmup = true;
		else
			isWarmup = false;
		if (this.dayTime != dayTime)
			dayTimeChanged = true;
		else
			dayTimeChanged = false;
		this.dayTime = dayTime;
		menuGameComponent.pickedDayTime = (int)dayTime;

		scorerName = string.Empty;
		lastTouchPlayerRedName = string.Empty;
		lastTouchPlayerBlueName = string.Empty;
		oneGoalBallOwner = Team.None;
		int i;
		// Full reset of scores, timers, tutorial state, pause state and per-player flags. It runs
		// when Countdown becomes Play, when Play becomes Warmup, or always in the tutorial.
		if ((oldStatus == GameStatus.Countdown && gameStatus == GameStatus.Play) ||
			(oldStatus == GameStatus.Play && gameStatus == GameStatus.Warmup) ||
			GlobalManager.instance.isTutorial)
		{
			ClearMarkPool();
			// End-of-match stats are recorded only by the host and outside replays, and the stats
			// screen opens only if no menu is open.
			if (oldStatus == GameStatus.Play && gameStatus == GameStatus.Warmup && isAfterGame == false)
			{
				if (!Network.isClient && !ReplayManager.instance.isPlaying)
					StatsManager.instance.EndGame();
				if (!isMenuOpened)
				{
					StatsManager.instance.ShowStats(1);
					StatsManager.instance.showPlayer = -2;
				}
			}
			BASManager.instance.teamsCreated = false;
			resetCarSound = true;
			goTimer = 0;
			isAfterGoal = false;
			isAfterGame = false;
			isAtCenter = true;
			isOvertime = false;
			scoreRed = 0;
			scoreBlue = 0;
			time = 0;
			realStadiumState = RealStadiumState.NormalPlay;
			scorerIndex = -1;
			currentGoalMessage = string.Empty;
			speedometerValue = 0;
			speedometerTimer = 0;
			scorerName = string.Empty;
			lastTouchPlayerRedName = string.Empty;
			lastTouchPlayerBlueName = string.Empty;
			ChangeLastTouchIndex(-1);
			ballCatched = false;
			afterGoalShowLabelsTimer = -1f;
			ballCheckerNumber = 0;
			isBallEnded = -1;
			tutorialPhase = TutorialPhase.ASDW;
			tutorialFinishedTimer = -1f;
			// resetTutorialTimer acts as a one-shot flag: when it is false, tutorialTimer survives
			// this one reset, and the flag is then re-armed to true.
			if (resetTutorialTimer)
				tutorialTimer = 0;
			resetTutorialTimer = true;
			tutorialNiceTimer = 0;
			tutorialCurrentInfoStr = string.Empty;
			botStartGameTimer = -1f;
			if (blocker)
				blocker.SetActiveRecursively(false);
			showKickBar = false;
			drawVerticalArrow = false;
			isPaused = false;
			pauseCountdownTimer = 0;
			for (i = 0; i < players.Length; i++)
			{
				players[i].raceLine = 0;
				players[i].raceObjectNumber = 0;
				players[i].afterFinishTimer = -1f;
				players[i].pauseUsed = 0;
				players[i].isReady = false;
				// The three join/vote timers are set to 9999, the same value AddPlayerToListAt
				// gives a newly added player.
				players[i].voteTimer = 9999f;
				players[i].isReadyTimer = 9999f;
				players[i].teamJoinTimer = 9999f;
				players[i].afkTimer = 0;
			}
			if (!Network.isClient && !ReplayManager.instance.isPlaying && oldStatus == GameStatus.Countdown && gameStatus == GameStatus.Play && isAfterGame == false)
				StatsManager.instance.StartNewGame();
			// Racing and royale never start with the ball-at-center state, even right after the
			// reset above.
			if (isRacing)
				isAtCenter = false;
			if (isRoyale)
				isAtCenter = false;
		}
		// Royale counts Red and Blue players as alive when entering Countdown and again on
		// entering Play, so players who join during countdown are included.
		if ((oldStatus == GameStatus.Countdown && gameStatus == GameStatus.Play) ||
			(oldStatus == GameStatus.Warmup && gameStatus == GameStatus.Countdown))
		{
			if (isRoyale)
			{
				alive = 0;
				for (int a = (!GlobalManager.instance.isDedicated ? 0 : 1); a < players.Length; a++)
				{
					if (players[a].exist)
					{
						if (players[a].team == Team.Red || players[a].team == Team.Blue)
							alive++;
					}
				}
				// Fewer players give a larger value: 32 alive gives 0, 16 alive gives (16/32)*0.5
				// = 0.25, and 0 alive gives 0.5. The zone radius restarts at its maximum.
				royaleScaleMinus = ((32f - alive) / 32f) * 0.5f;
				currentRoyaleRadius = StaticVariables.maxRoyaleRadius;
			}
		}
		// Entering or repeating Countdown stores the given timer and marks every slot ready,
		// including empty ones.
		if (gameStatus == GameStatus.Countdown)
		{
			this.countdownTimer = countdownTimer;
			for (i = 0; i < players.Length; i++)
				players[i].isReady = true;
		}

		// The bell plays only on entry into Countdown, not when Countdown is set again.
		if (oldStatus != GameStatus.Countdown && gameStatus == GameStatus.Countdown)
			StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.countdownBell, Vector3.zero, 1f, true));

		// Stadium, ball and spawn setup runs on the first call (old status None), on Warmup to
		// Warmup, in the tutorial, and on any transition whose target is not Countdown, except
		// Countdown to Warmup. Warmup to Countdown and Countdown to Warmup therefore skip it.
		if (oldStatus == GameStatus.None ||
			(gameStatus != GameStatus.Countdown && (oldStatus != GameStatus.Countdown || gameStatus != GameStatus.Warmup)) ||
			(oldStatus == GameStatus.Warmup && gameStatus == GameStatus.Warmup) ||
			GlobalManager.instance.isTutorial)
		{
			// Clients and replay playback drop their count of valid network states, because
			// positions are about to jump.
			if (Network.isClient || ReplayManager.instance.isPlaying)
				NetworkManager.instance.validStateCount = 0;
			StartCoroutine(ChangeStadium(stadiumIndex));
			// Some stadiums force a ball: Hockey allows 18 or 20 and otherwise uses 18, Basket
			// Urban allows 50 to 54 and otherwise uses 50, Handball forces 57, and Battle Royale
			// forces 58. Leaving one of those four for any other stadium resets the ball to 0.
			if (stadiumIndex >= 0 && prevStadiumIndex >= 0)
			{
				if (StaticVariables.stadiums[stadiumIndex] == "Hockey")
				{
					switch (ballIndex)
					{
						case (18):
						case (20):
							break;
						default:
							ballIndex = 18;
							break;
					}
				}
				else if (StaticVariables.stadiums[stadiumIndex] == "Basket Urban")
				{
					switch (ballIndex)
					{
						case (50):
						case (51):
						case (52):
						case (53):
						case (54):
							break;
						default:
							ballIndex = 50;
							break;
					}
				}
				else if (StaticVariables.stadiums[stadiumIndex] == "Handball")
				{
					if (ballIndex != 57)
						ballIndex = 57;
				}
				else if (StaticVariables.stadiums[stadiumIndex] == "Battle Royale")
				{
					if (ballIndex != 58)
						ballIndex = 58;
				}
				else if (StaticVariables.stadiums[stadiumIndex] != "Hockey" &&
					StaticVariables.stadiums[stadiumIndex] != "Basket Urban" &&
					StaticVariables.stadiums[stadiumIndex] != "Handball" &&
					StaticVariables.stadiums[stadiumIndex] != "Battle Royale")
				{
					if (StaticVariables.stadiums[prevStadiumIndex] == "Hockey" ||
						StaticVariables.stadiums[prevStadiumIndex] == "Basket Urban" ||
						StaticVariables.stadiums[prevStadiumIndex] == "Handball" ||
						StaticVariables.stadiums[prevStadiumIndex] == "Battle Royale")
						ballIndex = 0;
				}
			}
			resetCarSound = true;
			ChangeBall(ballIndex);
			if (Network.isServer)
				StartCoroutine(StaticVariables.RegisterServerAtMasterServer());

			// Balls are repositioned unless this is a plain Warmup restart with the same stadium
			// and time of day; in that case balls stay where they are.
			if (prevStadiumIndex != currentStadiumIndex ||
				dayTimeChanged ||
				oldStatus != this.gameStatus ||
				gameStatus != GameStatus.Warmup ||
				GlobalManager.instance.isTutorial)
			{
				if (StaticVariables.stadiums[currentStadiumIndex] == "Volleyball" || StaticVariables.stadiums[currentStadiumIndex] == "Volleyball Night")
				{
					ballObjects[0].ballObject.transform.position = new Vector3(0, 7, 0);
					prevBallPosition = ballObjects[0].ballObject.transform.position;
					ChangeFloorHot(true, 0);
					ChangeFloorHot(false, 0);
				}
				else if (StaticVariables.stadiums[currentStadiumIndex] == "Penalties")
				{
					ballObjects[0].ballObject.transform.position = new Vector3(0, 0.3f, 25.37f);
					prevBallPosition = ballObjects[0].ballObject.transform.position;
				}
				else if (isRoyale)
				{
					ballObjects[0].ballObject.transform.position = new Vector3(-23f, 0.3f, 0f);
				}
				else if (isZones)
				{
					ballObjects[0].ballObject.transform.position = new Vector3(0f, 10f, 0f);
					prevBallPosition = ballObjects[0].ballObject.transform.position;
				}
				else
				{
					// This branch is skipped only for basketball on a Play to Play call, whose
					// ball is placed further below. Otherwise balls are laid out along X with
					// alternating sides.
					if (!isBasketball || oldStatus != this.gameStatus || this.gameStatus != GameStatus.Play)
					{
						for (i = 0; i < StaticVariables.ballObjectsMax; i++)
						{
							float multi = 1f;
							if (i % 2 == 1)
								multi = -1f;
							float zOffset = !GlobalManager.instance.isTutorial ? 0 : StaticVariables.tutorialBallZOffset;
							if (i == 0)
								ballObjects[i].ballObject.transform.position = new Vector3(0, 0.3f, zOffset);
							else
								ballObjects[i].ballObject.transform.position = new Vector3(((i + 1) / 2) * multi * 2f, 0.3f, zOffset);
						}
						// In pong, once any goal has been scored, the first ball is shifted 1.5
						// along Z: +1.5 when lastGoalRed is set, -1.5 otherwise.
						if (isPong)
						{
							if (scoreRed > 0 || scoreBlue > 0)
							{
								float z = ballObjects[0].ballObject.transform.position.z + 1.5f * (!lastGoalRed ? -1f : 1f);
								Vector3 vzv = ballObjects[0].ballObject.transform.position;
								vzv.z = z;
								ballObjects[0].ballObject.transform.position = vzv;
							}
						}
					}

					prevBallPosition = ballObjects[0].ballObject.transform.position;
				}
				ballCheckerNumber = 0;
				for (i = 0; i < StaticVariables.ballObjectsMax; i++)
				{
					ballObjects[i].ballObjectRigidbody.rotation = Quaternion.identity;
					// Buffered network states are overwritten with the new pose before the
					// basketball skip below, so interpolation restarts from the reset position
					// even when velocity is kept.
					NetworkManager.instance.SetAllBufferedStatesForBall(ballObjects[i].ballObjectRigidbody.position, ballObjects[i].ballObjectRigidbody.rotation, i);
					if (!ReplayManager.instance.isPlaying)
					{
						if (isBasketball && oldStatus == this.gameStatus && this.gameStatus == GameStatus.Play)
						{
							continue;
						}
						if (!ballObjects[i].ballObjectRigidbody.isKinematic)
						{
							ballObjects[i].ballObjectRigidbody.velocity = Vector3.zero;
							ballObjects[i].ballObjectRigidbody.angularVelocity = Vector3.zero;
							// Basketball balls start with an upward velocity of 15 after the
							// zeroing above, which gives them an initial vertical toss.
							if (isBasketball)
							{
								float less = 15f;
								Vector3 vzv = ballObjects[i].ballObjectRigidbody.velocity;
								vzv.y = less;
								ballObjects[i].ballObjectRigidbody.velocity = vzv;
							}
						}
					}
				}
				runCannon = true;
			}
			// During live replay playback, not while winding, the spectator camera returns to
			// (0,2,0). This uses the same transition filter as spectator players below.
			if (ReplayManager.instance.isPlaying && !ReplayManager.instance.isWinding)
			{
				if (oldStatus != GameStatus.Play || gameStatus != GameStatus.Play)
				{
					if (oldStatus != GameStatus.Countdown || gameStatus != GameStatus.Play)
					{
						if (oldStatus != GameStatus.Play || gameStatus != GameStatus.Warmup)
						{
							if (prevStadiumIndex != currentStadiumIndex ||
								dayTimeChanged ||
								oldStatus != this.gameStatus ||
								gameStatus != GameStatus.Warmup)
							{
								if (ReplayManager.instance.playerSpectator != null && ReplayManager.instance.playerSpectator.@object)
								{
									ReplayManager.instance.playerSpectator.@object.transform.position = new Vector3(0, 2, 0);
									ReplayManager.instance.playerSpectator.@object.transform.rotation = Quaternion.Euler(0, 0, 0);
								}
							}
						}
					}
				}
			}
			// Cleared when players should keep their current positions. Zones entering Play always
			// clears it, because gameStatus is Play here and so the inner check against Warmup is
			// always true.
			bool moveAnyPlayer = true;
			if (prevStadiumIndex != currentStadiumIndex ||
				dayTimeChanged ||
				oldStatus != this.gameStatus ||
				gameStatus != GameStatus.Warmup ||
				GlobalManager.instance.isTutorial)
			{
				if (isZones && gameStatus == GameStatus.Play)
				{
					if (!Network.isClient && !ReplayManager.instance.isPlaying)
						instance.SetZones(-1, true);
					if (oldStatus != this.gameStatus ||
						gameStatus != GameStatus.Warmup)
						moveAnyPlayer = false;
				}
				// Basketball on a Play to Play call only re-serves the ball. The host places it 3
				// units in front of the blue goal when lastGoalRed is set, otherwise in front of
				// the red goal, at a random |x| between 2 and 3 on a random side.
				if (isBasketball && oldStatus == this.gameStatus && this.gameStatus == GameStatus.Play)
				{
					if (!isAfterGame)
					{
						if (!Network.isClient && !ReplayManager.instance.isPlaying)
						{
							float distance = 0;
							if (lastGoalRed)
								distance = instance.goalBlue.transform.position.z - 3f;
							else
								distance = instance.goalRed.transform.position.z + 3f;
							ballObjects[0].ballObject.transform.position = new Vector3(2f + UnityEngine.Random.Range(0f, 1f), 0.3f, distance);
							{
								// Random.Range(0, 2) with int arguments returns 0 or 1, which
								// gives a 50/50 choice of sign for x.
								float z = ballObjects[0].ballObject.transform.position.x * (UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1);
								Vector3 vzv = ballObjects[0].ballObject.transform.position;
								vzv.x = z;
								ballObjects[0].ballObject.transform.position = vzv;
							}
							if (!ballObjects[0].ballObjectRigidbody.isKinematic)
							{
								ballObjects[0].ballObjectRigidbody.velocity = Vector3.zero;
								ballObjects[0].ballObjectRigidbody.angularVelocity = Vector3.zero;
							}
							// A radius-2 shield with no team is raised around the served ball.
							Shield(ballObjects[0].ballObject.transform.position, 2f, Team.None);
						}
						if (Network.isClient && instance.localPlayerIndex >= 0 && instance.players[instance.localPlayerIndex].team != Team.Spec)
						{
							// Predicting clients that play on a team resync the ball from the next
							// packet instead of predicting from the stale position.
							if (PredictionManager.instance.usePrediction)
								PredictionManager.instance.resetBallPositionNextPacket = true;
						}
					}
				}
				else
				{
					// Flank counters give each team's players distinct spawn slots, in slot order.
					int redsPositionFlankCount = 0;
					int bluesPositionFlankCount = 0;
					HeroController hc = null;
					float oneGoalOffset = 6f;
					for (int a = 0; a < players.Length; a++)
					{
						if (players[a].exist)
						{
							if (players[a].@object)
							{
								float z = 0;
								float x = 0;
								float spawnAngle = 0;
								if (instance.isRacing && (players[a].team == Team.Red || players[a].team == Team.Blue))
								{
									if (players[a].team == Team.Red)
									{
										z = instance.goalRed.transform.position.z;
										// Racing grid for Red: each pair steps 1.3 back along Z.
										// Counts 0 to 3 give x = -2, 2.5, -0.5 and 1.0. Blue uses
										// the opposite row parity, giving -0.5, 1.0, -2 and 2.5,
										// so the two grids are staggered.
										z -= 1.3f * (redsPositionFlankCount / 2);
										if (((redsPositionFlankCount / 2) % 2) != 0)
											x = -0.5f + 1.5f * (redsPositionFlankCount % 2);
										else
											x = -2f + 4.5f * (redsPositionFlankCount % 2);
										redsPositionFlankCount++;
									}
									else if (players[a].team == Team.Blue)
									{
										z = instance.goalBlue.transform.position.z;
										z -= 1.3f * (bluesPositionFlankCount / 2);
										if (((bluesPositionFlankCount / 2) % 2) == 0)
											x = -0.5f + 1.5f * (bluesPositionFlankCount % 2);
										else
											x = -2f + 4.5f * (bluesPositionFlankCount % 2);
										bluesPositionFlankCount++;
									}
								}
								else
								{
									if (players[a].team == Team.Red)
									{
										if (moveAnyPlayer)
										{
											z = instance.goalRed.transform.position.z * 0.7f;
											// Counts 0 to 3 give x = 0.75, -0.75, 2.25 and -2.25
											// at 70% of the goal's Z. The counter then wraps, so a
											// fifth player shares the first player's spot.
											x = 0.75f + (int)(redsPositionFlankCount * 0.5f) * 1.5f;
											if (isBasketball)
												z += 1;
											if ((redsPositionFlankCount % 2) != 0)
												x *= -1;
											redsPositionFlankCount++;
											if (redsPositionFlankCount >= 4)
												redsPositionFlankCount = 0;
											spawnAngle = 0;
											if (StaticVariables.stadiums[currentStadiumIndex] == "Penalties")
												z = 17f;
											// With a single goal, both teams face the same way and
											// are pushed apart by 6 on X. Red count 0 lands at
											// -5.25 and blue count 0 at 5.25, because blue's X is
											// mirrored first.
											if (instance.isOneGoal)
												x -= oneGoalOffset;
										}
									}
									else if (players[a].team == Team.Blue)
									{
										if (moveAnyPlayer)
										{
											z = instance.goalBlue.transform.position.z * 0.7f;
											x = 0.75f + (int)(bluesPositionFlankCount * 0.5f) * 1.5f;
											if (isBasketball)
												z -= 1;
											if ((bluesPositionFlankCount % 2) != 0)
												x *= -1;
											if (instance.isOneGoal)
												x *= -1;
											bluesPositionFlankCount++;
											if (bluesPositionFlankCount >= 4)
												bluesPositionFlankCount = 0;
											spawnAngle = 180f;
											if (StaticVariables.stadiums[currentStadiumIndex] == "Penalties")
												z = 32.5f;
											if (instance.isOneGoal)
												x += oneGoalOffset;
										}
									}
									else if (players[a].team == Team.Spec)
									{
										z = 0;
										x = 0;
										spawnAngle = 0;
									}
									if (instance.isOneGoal)
										spawnAngle = 0;
								}
								// Royale players in Play keep their positions. Everyone else on a
								// team has camera and boost/kick timers reset, and is moved only
								// when moveAnyPlayer is set or in racing, where the grid is offset
								// by 87.75 on X.
								if (players[a].team == Team.Red || players[a].team == Team.Blue)
								{
									if (isRoyale && gameStatus == GameStatus.Play)
									{

									}
									else
									{
										if (players[a].@object)
										{
											hc = players[a].@object.GetComponent("HeroController") as HeroController;
											if (hc)
											{
												hc.ResetCamera();
												hc.boostTimer = StaticVariables.boostTime;
												hc.switchKickTimer = StaticVariables.switchKickTime;
											}
										}
										if (players[a].@object.GetComponent<Rigidbody>())
										{
											players[a].@object.GetComponent<Rigidbody>().velocity = Vector3.zero;
											players[a].@object.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
										}
										if (isRacing)
										{
											players[a].@object.transform.position = new Vector3(87.75f + x, 0.2f, z);
											players[a].@object.transform.rotation = Quaternion.Euler(0, spawnAngle, 0);
										}
										else if (moveAnyPlayer)
										{
											players[a].@object.transform.position = new Vector3(x, 0.2f, z);
											players[a].@object.transform.rotation = Quaternion.Euler(0, spawnAngle, 0);
										}
									}
								}
								else if (players[a].team == Team.Spec)
								{
									if (oldStatus != GameStatus.Play || gameStatus != GameStatus.Play)
									{
										if (oldStatus != GameStatus.Countdown || gameStatus != GameStatus.Play)
										{
											if (oldStatus != GameStatus.Play || gameStatus != GameStatus.Warmup)
											{
												players[a].@object.transform.position = new Vector3(0, 2, 0);
												players[a].@object.transform.rotation = Quaternion.Euler(0, 0, 0);
											}
										}
									}

								}
								// Velocity is cleared for every existing player, including
								// spectators and players who were not moved.
								if (players[a].@object.GetComponent<Rigidbody>())
								{
									players[a].@object.GetComponent<Rigidbody>().velocity = Vector3.zero;
									players[a].@object.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
								}
							}
						}
					}
				}
				// Prediction's stored yaw is synced to the local player's new heading, so
				// prediction does not rotate the player back toward the old heading.
				if (localPlayerIndex >= 0 && players[localPlayerIndex].cacheTransform)
					PredictionManager.instance.lastRotationY = players[localPlayerIndex].cacheTransform.rotation.eulerAngles.y;
			}
		}
		// A client on a team refills every prediction history slot with the current ball and
		// player poses, so rollback cannot restore pre-reset positions. On basketball Play to Play
		// calls, player slots are skipped because players were not moved.
		if (oldStatus != GameStatus.Warmup || gameStatus != GameStatus.Warmup)
		{
			if (Network.isClient && instance.localPlayerIndex >= 0 && instance.players[instance.localPlayerIndex].team != Team.Spec)
			{
				PredictionManager.instance.EndSimulation();
				for (int scounter = 0; scounter < PredictionManager.instance.maxStates; scounter++)
				{
					PredictionManager.instance.SaveBallToCurrent(true, SaveState.Finished, scounter);
					PredictionManager.instance.SaveBallToCurrent(true, SaveState.OneFrame, scounter);
					PredictionManager.instance.SaveBallToCurrent(true, SaveState.Displayed);
					if (isBasketball && oldStatus == this.gameStatus && this.gameStatus == GameStatus.Play)
					{
						continue;
					}
					for (int a = 0; a < players.Length; a++)
					{
						if (players[a].exist)
						{
							if (players[a].@object)
							{
								if (players[a].team == Team.Red || players[a].team == Team.Blue)
								{
									PredictionManager.instance.SavePlayerToCurrent(a, true, SaveState.Finished, scounter);
									PredictionManager.instance.SavePlayerToCurrent(a, true, SaveState.OneFrame, scounter);
									PredictionManager.instance.SavePlayerToCurrent(a, true, SaveState.Displayed);
								}
							}
						}
					}
				}
			}
		}

		// Mode overrides for limits are applied after the reset work and before storing the
		// limits. Racing needs at least one point, and royale clears both limits.
		if (isLMS)
		{
			timeLimit = 0;
			scoreLimit = 0;
		}
		if (isRanking)
		{
			timeLimit = 5;
			scoreLimit = 0;
			useOvertime = false;
			if (ballIndex == 8)
				ballIndex = 0;
			// A ranked host refuses to leave Warmup unless the teams are exactly 3 and 3. The
			// return happens after the status and resets above took effect, but before the limits,
			// ball count and replay entry below.
			if (oldStatus == GameStatus.Warmup && gameStatus == GameStatus.Countdown && Network.isServer && isRanking)
				if (redPlayersCount != 3 || bluePlayersCount != 3)
					return;
		}
		if (isRacing)
		{
			if (scoreLimit <= 0)
				scoreLimit = 1;
		}
		if (isRoyale)
		{
			scoreLimit = 0;
			timeLimit = 0;
		}
		this.scoreLimit = scoreLimit;
		this.timeLimit = timeLimit;
		this.useOvertime = useOvertime;
		menuGameComponent.scoreLimit = scoreLimit;
		menuGameComponent.timeLimit = timeLimit;
		menuGameComponent.useOvertime = useOvertime;

		// The count of active balls is one in single-ball modes, bot games and one named replay
		// server. Stadiums 88 and 93 use three balls, stadiums 89 to 92 and the tutorial use five,
		// and standard warmup uses every ball.
		instance.currentBallsCount = 1;
		if (isRacing ||
			isZones ||
			isBasketball ||
			isHockey ||
			isHandball ||
			isRoyale ||
			GlobalManager.instance.isBotGame ||
			(ReplayManager.instance.isPlaying && StaticVariables.connectedServerName.Contains("Welcome to Ball 3D!")))
			currentBallsCount = 1;
		else if (currentStadiumIndex == 88 || currentStadiumIndex == 93)
			currentBallsCount = 3;
		else if (currentStadiumIndex == 89 || currentStadiumIndex == 90 || currentStadiumIndex == 91 || currentStadiumIndex == 92 || GlobalManager.instance.isTutorial)
			currentBallsCount = 5;
		else if (!isWarmup)
			currentBallsCount = 1;
		else
			currentBallsCount = StaticVariables.ballObjectsMax;
		// Balls at or past currentBallsCount are deactivated. The array length is always
		// ballObjectsMax, whatever the mode.
		for (i = 0; i < StaticVariables.ballObjectsMax; i++)
		{
			if (i >= instance.currentBallsCount)
				ballObjects[i].ballObject.SetActive(false);
			else
				ballObjects[i].ballObject.SetActive(true);
		}
		if (ReplayManager.instance.isRecording)
		{
			// Recorded values are taken after the mode overrides above, so ballIndex and the
			// limits are the adjusted ones. Enums are narrowed to a byte.
			CReplayFunc rpcFunc = new CReplayFunc((byte)ReplayRPC.StartNewGame);
			rpcFunc.@params.Add(ballIndex);
			rpcFunc.@params.Add(stadiumIndex);
			rpcFunc.@params.Add(scoreLimit);
			rpcFunc.@params.Add(timeLimit);
			rpcFunc.@params.Add(useOvertime);
			rpcFunc.@params.Add(Convert.ToByte(gameStatus));
			rpcFunc.@params.Add(countdownTimer);
			rpcFunc.@params.Add(Convert.ToByte(dayTime));
			ReplayManager.instance.AddReplayFunc(rpcFunc);
		}
		hbTouchTimer = 0;
		prevLastTouchExistingIndex = -1;
	}

	/// <summary>
	/// On a dedicated server this waits one frame and then until the end of that frame before
	/// removing the player's buffered RPCs. In every case the connection is then closed with a
	/// disconnection notification.
	/// </summary>
	public IEnumerator CloseConnectionHelper(NetworkPlayer networkPlayer)
	{
		if (GlobalManager.instance.isDedicated)
		{
			yield return null;
			yield return new WaitForEndOfFrame();
			Network.RemoveRPCs(networkPlayer);
		}
		Network.CloseConnection(networkPlayer, true);
	}

	/// <summary>
	/// True only for a non-negative index whose slot is marked as existing; -1, used elsewhere as
	/// "no player", returns false.
	/// </summary>
	public bool ValidPlayer(int index)
	{
		if (index >= 0 && players[index].exist)
			return true;
		return false;
	}

	/// <summary>
	/// Each call takes a new bot number from the global counter before the request, so failed
	/// requests still consume a number.
	/// </summary>
	public IEnumerator AddBot(Team team, string nick, FieldPosition fieldPosition, int shirtNumber, int shotEffectID, int celebrationID)
	{
		StaticVariables.botsMasterCounter++;
		int count = StaticVariables.botsMasterCounter;
		// The host registers with its own IP and listen port, while a client uses the address and
		// port of the server it is connected to.
		uint address = StaticVariables.AddressToUInt(!Network.isClient ? StaticVariables.GetLocalIP() : network.ipAddress);
		uint port = (uint)(!Network.isClient ? StaticVariables.listenPort : network.port);
		string resultOut = string.Empty;
		yield return StartCoroutine(GlobalManager.instance.GetPlayerInformation(
			string.Format("http://game.example/ajax.php?action=registerBot&address={0}&port={1}&botName={2}&botNumber={3}",
				address,
				port,
				WWW.EscapeURL(nick),
				count),
			string.Format("ajax.php?action=registerBot&address={0}&port={1}&botName={2}&botNumber={3}",
				address,
				port,
				WWW.EscapeURL(nick),
				count),
			string.Empty, (result, outString) => resultOut = result));
		// An empty result or unparsable data ends the coroutine without adding the bot.
		if (resultOut == StaticVariables.emptyFunctionResult)
		{
			yield break;
		}
		StaticVariables.ParseData(resultOut);
		if (StaticVariables.data == null)
			yield break;
		// Every profile field is read by direct cast from the parsed data, so each key must be
		// present with the matching type.
		string tagColors = (string)StaticVariables.data["nickTag"];
		string countryCode = (string)StaticVariables.data["countryCode"];
		Rank rank = (Rank)StaticVariables.data["rank"];
		bool isAdmin = (bool)StaticVariables.data["isAdmin"];
		BASPlayerStatus status = (BASPlayerStatus)StaticVariables.data["status"];
		int currentVisualID = (int)StaticVariables.data["currentVisualID"];
		int currentShirtNumber = (int)StaticVariables.data["currentShirtNumber"];
		int currentBadgeID = (int)StaticVariables.data["currentBadgeID"];
		int proLevel = (int)StaticVariables.data["proLevel"];
		int rankPoints = (int)StaticVariables.data["rankPoints"];
		int rankGames = (int)StaticVariables.data["rankGames"];
		bool shirtGrass = (bool)StaticVariables.data["shirtGrass"];
		bool shirtNet = (bool)StaticVariables.data["shirtNet"];
		LoginStatus loginStatus = (LoginStatus)StaticVariables.data["loginStatus"];
		SendAddBot(nick, team, fieldPosition, shirtNumber,
			tagColors, rank, loginStatus, currentVisualID, currentShirtNumber, currentBadgeID, proLevel, rankPoints, rankGames, countryCode, isAdmin,
			status, shirtGrass, shirtNet, (int)GlobalManager.instance.botDifficulty, shotEffectID, celebrationID, count);
	}

	/// <summary>
	/// Uses the first slot whose exist flag is false and returns its index. When every slot is
	/// taken, the server sends RPC "V" to a non-bot joiner, closes their connection, and -1 is
	/// returned.
	/// </summary>
	public int AddPlayerToList(Team team, string nick, string tagColors, string countryCode, Rank rank, LoginStatus loginStatus, bool isAdmin, int currentVisualID, int currentShirtNumber,
		int currentBadgeID, int proLevel, int rankPoints, int rankGames, FieldPosition fieldPosition, BASPlayerStatus status, bool shirtGrass, bool shirtNet, NetworkPlayer networkPlayer)
	{
		for (int a = 0; a < players.Length; a++)
		{
			if (!players[a].exist)
			{
				AddPlayerToListAt(a, team, nick, tagColors, countryCode, rank, loginStatus, isAdmin, currentVisualID, currentShirtNumber,
					currentBadgeID, proLevel, rankPoints, rankGames, (int)fieldPosition, status, shirtGrass, shirtNet, networkPlayer);
				return a;
			}
		}
		if (Network.isServer && rank != Rank.Bot)
		{
			NetworkManager.instance.networkView2.RPC("V", networkPlayer);
			StartCoroutine(CloseConnectionHelper(networkPlayer));
		}
		return -1;
	}

	/// <summary>
	/// Overwrites the slot at index without checking whether it already exists, and returns false
	/// only when the index is out of range. All per-player network counters, timers and shop items
	/// are reset.
	/// </summary>
	public bool AddPlayerToListAt(int index, Team team, string nick, string tagColors, string countryCode, Rank rank, LoginStatus loginStatus, bool isAdmin, int currentVisualID, int currentShirtNumber,
		int currentBadgeID, int proLevel, int rankPoints, int rankGames, int fieldPosition, BASPlayerStatus status, bool shirtGrass, bool shirtNet, NetworkPlayer networkPlayer)
	{
		if (index >= 0 && index < players.Length)
		{
			players[index].basPlayer.loginStatus = LoginStatus.Null;
			players[index].networkPlayer = networkPlayer;
			// A non-empty tag is joined to the nick with " ^0" in between. For example, tag "[T]"
			// and nick "Bob" give "[T] ^0Bob", while an empty tag leaves just "Bob".
			players[index].nick = tagColors + ((tagColors != string.Empty) ? " ^0" : string.Empty) + nick;
			players[index].isAdmin = isAdmin;
			players[index].exist = true;
			players[index].wasKicked = false;
			players[index].banned = false;
			players[index].flagTexture = null;
			players[index].joinedTime = Time.time;
			players[index].isZoneOn = false;
			players[index].msec = 0;
			players[index].lastSentMsec = 0;
			players[index].minusFrames = 0;
			players[index].lastSentMinusFrames = 0;
			players[index].packetCounter = 0;
			players[index].packetCounterToClient = 0;
			players[index].pauseUsed = 0;
			players[index].isReady = false;
			players[index].voteTimer = 9999f;
			players[index].isReadyTimer = 9999f;
			players[index].teamJoinTimer = 9999f;
			players[index].afkTimer = 0;
			players[index].SetFlag(countryCode);
			players[index].basPlayer.nickColors = nick;
			players[index].basPlayer.currentTagColors = tagColors;
			players[index].basPlayer.rank = rank;
			players[index].basPlayer.loginStatus = loginStatus;
			players[index].basPlayer.currentVisualID = currentVisualID;
			players[index].basPlayer.currentShirtNumber = currentShirtNumber;
			players[index].basPlayer.currentBadgeID = currentBadgeID;
			players[index].basPlayer.proLevel = proLevel;
			players[index].basPlayer.rankPoints = rankPoints;
			players[index].basPlayer.rankGames = rankGames;
			players[index].basPlayer.fieldPosition = (FieldPosition)fieldPosition;
			players[index].basPlayer.loginSha1 = string.Empty;
			players[index].basPlayer.status = status;
			players[index].basPlayer.shirtGrass = shirtGrass;
			players[index].basPlayer.shirtNet = shirtNet;
			players[index].SetTeam(team);
			for (int a = 0; a < players[index].basPlayer.items.Length; a++)
				players[index].basPlayer.items[a] = false;
			// On a live client, logged-in players on Red or Blue get their visual and shirt-number
			// effects applied right away.
			if (Network.isClient && !ReplayManager.instance.isPlaying)
			{
				if (players[index].exist)
				{
					if (players[index].team == Team.Red || players[index].team == Team.Blue)
					{
						if (players[index].basPlayer.loginStatus == LoginStatus.Logged)
						{
							ShopManager.instance.ActivateEffect(index, players[index].basPlayer.currentVisualID, ItemType.Visual);
							ShopManager.instance.ActivateEffect(index, ShopManager.shirtNumberID, ItemType.Main);
						}
					}
				}
			}
			// A new occupant starts unmuted, even if the slot's previous player was muted.
			muteList[index] = 0;
			if (ReplayManager.instance.isRecording)
			{
				CReplayFunc rpcFunc = new CReplayFunc((byte)ReplayRPC.AP);
				rpcFunc.@params.Add(Convert.ToByte(index));
				rpcFunc.@params.Add(Convert.ToByte(team));
				// The raw nick and tag are recorded separately, not the combined display nick, and
				// the order of Add calls fixes the parameter order of the AP entry.
				rpcFunc.@params.Add(players[index].basPlayer.nickColors);
				rpcFunc.@params.Add(countryCode);
				rpcFunc.@params.Add(isAdmin);
				rpcFunc.@params.Add(players[index].basPlayer.currentTagColors);
				rpcFunc.@params.Add(Convert.ToByte(players[index].basPlayer.rank));
				rpcFunc.@params.Add(Convert.ToByte(players[index].basPlayer.loginStatus));
				rpcFunc.@params.Add(currentVisualID);
				rpcFunc.@params.Add(currentShirtNumber);
				rpcFunc.@params.Add(currentBadgeID);
				rpcFunc.@params.Add(players[index].basPlayer.proLevel);
				rpcFunc.@params.Add(players[index].basPlayer.rankPoints);
				rpcFunc.@params.Add(players[index].basPlayer.rankGames);
				rpcFunc.@params.Add(Convert.ToByte(players[index].basPlayer.fieldPosition));
				rpcFunc.@params.Add(Convert.ToByte(players[index].basPlayer.status));
				rpcFunc.@params.Add(players[index].basPlayer.shirtGrass);
				rpcFunc.@params.Add(players[index].basPlayer.shirtNet);
				ReplayManager.instance.AddReplayFunc(rpcFunc);
			}
			// Only the host outside replay playback creates a stats entry, using the untagged
			// nick.
			if (!Network.isClient && !ReplayManager.instance.isPlaying)
				StatsManager.instance.AddStatPlayer(nick, countryCode, team, index, string.Empty);

			return true;
		}
		return false;
	}
}
