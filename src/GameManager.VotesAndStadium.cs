/*
 * Runs the in-match voting flow and the swapping of stadium, ball, edit-ball look and team shirts
 * on the shared GameManager state. A vote is opened through StartVote, each ballot goes through
 * VoteNow, and StartVote is called again with voter -1 and VoteType.None to report the outcome.
 * Through that call the server applies the result, resets the vote state and relays the same call
 * to the other peers. ChangeStadium is a coroutine that rebuilds the stadium object, sets the
 * boost tuning and the mode flags that ChangeBall and the vote checks read later. Team shirt codes
 * are resolved per team and trigger a shirt reload when the shared code changes.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

public partial class GameManager : MonoBehaviour
{

	/// <summary>
	/// Serves two jobs, told apart by the arguments. voterIndex -1 with VoteType.None reports a
	/// result, where voteValue1 1 means passed and 0 means failed. Any other call is a request to
	/// open a new vote.
	/// </summary>
	public void StartVote(int voterIndex, VoteType voteType, int voteValue1)
	{
		// Replays do not open, end or apply votes.
		if (ReplayManager.instance.isPlaying) return;
				
		if ((voteType == VoteType.None) && (voterIndex == -1))
		{
			if (voteValue1 == 1) // Vote passed
			{
				AddToChat("Vote passed.", string.Empty, false, false, true);
			
				// Only the server or an offline game applies the outcome, and it pushes the
				// changes to clients itself. Clients only print the result and clear their vote
				// state.
				if (!Network.isClient)
				{
					if (currentVoteType == VoteType.Kick)
					{
						// A passed kick has no effect in beginner rooms or when proMode is off.
						if ((!StaticVariables.roomIsBeginner) && (instance.proMode)) instance.KickAt(currentVoteValue1);
					}
					else if ((currentVoteType == VoteType.Stadium) && voteStadiumEnabled && (gameStatus == GameStatus.Warmup))
					{
						// The voted stadium is loaded in warmup with the current limits first. The
						// block below may then restart the game a second time with different
						// limits.
						if (!Network.isClient) instance.StartNewGame(-1, currentVoteValue1, scoreLimit, timeLimit, useOvertime, GameStatus.Warmup, 0, dayTime);

						if (Network.isServer)
							NetworkManager.instance.networkView2.RPC("K", RPCMode.Others, -1, currentVoteValue1, scoreLimit, timeLimit, useOvertime, (int) GameStatus.Warmup, 0.0f, (int) dayTime);
												
						// Start from the current limits, so a stadium index outside every list
						// below keeps them and the restart at the end is skipped.
						int newTimeLimit = timeLimit;
						int newScoreLimit = scoreLimit;
												
						if ((currentVoteValue1 == 71) || (currentVoteValue1 == 75) || (currentVoteValue1 == 91)) // Battle Royale
						{
							// The first argument is the team size passed to SetServerParameters,
							// and the limits set here pair with it for each stadium group.
							SetServerParameters(1, voteStadiumEnabled);
							if (currentVoteValue1 == 75)
							{
								newScoreLimit = 10;
								newTimeLimit = 0;
							}
							else
							{
								newScoreLimit = 0;
								newTimeLimit = 5;
							}
						}
						else if ((currentVoteValue1 == 70) || (currentVoteValue1 == 67) || (currentVoteValue1 == 79) || (currentVoteValue1 == 80) || (currentVoteValue1 == 88)) // Small
						{
							SetServerParameters(3, voteStadiumEnabled);
							newScoreLimit = 0;
							newTimeLimit = 8;
						}
						else if ((currentVoteValue1 == 37) || (currentVoteValue1 == 93) || (currentVoteValue1 == 94)) // Classic
						{
							SetServerParameters(4, voteStadiumEnabled);
							newScoreLimit = 0;
							newTimeLimit = 10;
						}
						else if ((currentVoteValue1 == 69) || (currentVoteValue1 == 72) || (currentVoteValue1 == 73) || (currentVoteValue1 == 89)) // Good
						{
							SetServerParameters(5, voteStadiumEnabled);
							newScoreLimit = 0;
							newTimeLimit = 10;
						}
						else if ((currentVoteValue1 == 74) || (currentVoteValue1 == 90)) // Big
						{
							SetServerParameters(7, voteStadiumEnabled);
							newScoreLimit = 0;
							newTimeLimit = 10;
						}
						else if ((currentVoteValue1 == 46) || (currentVoteValue1 == 47) || (currentVoteValue1 == 48) || (currentVoteValue1 == 49)) // Fight
						{
							SetServerParameters(7, voteStadiumEnabled);
							newScoreLimit = 5;
							newTimeLimit = 0;
						}
						else if ((currentVoteValue1 == 87) || (currentVoteValue1 == 92)) // Racing Ball
						{
							SetServerParameters(3, voteStadiumEnabled);
							newScoreLimit = 0;
							newTimeLimit = 8;
						}
						else if (currentVoteValue1 == 77) // Volleyball
						{
							SetServerParameters(4, voteStadiumEnabled);
							newScoreLimit = 0;
							newTimeLimit = 5;
						}
						
						// The game restarts only when the chosen group changed a limit. For
						// example, a Volleyball vote while timeLimit is already 5 and scoreLimit 0
						// skips the restart.
						if ((newTimeLimit != timeLimit) || (newScoreLimit != scoreLimit))
						{
							instance.StartNewGame(-1, currentStadiumIndex, newScoreLimit, newTimeLimit, useOvertime, gameStatus, 0, dayTime);
							if (Network.isServer)
								NetworkManager.instance.networkView2.RPC("K", RPCMode.Others, -1, currentStadiumIndex, newScoreLimit, newTimeLimit, useOvertime, (int) gameStatus, 0.0f, (int) dayTime);
						}
					}
					else if ((currentVoteType == VoteType.Mode) && voteStadiumEnabled && (gameStatus == GameStatus.Warmup))
						SetServerParameters(currentVoteValue1, voteStadiumEnabled);
					else if ((currentVoteType == VoteType.Stop) && (gameStatus == GameStatus.Play))
					{
						if (!Network.isClient) instance.StartNewGame(-1, currentStadiumIndex, scoreLimit, timeLimit, useOvertime, GameStatus.Warmup, 0, dayTime);
						if (Network.isServer)
							NetworkManager.instance.networkView2.RPC("K", RPCMode.Others, -1, currentStadiumIndex, scoreLimit, timeLimit, useOvertime, (int) GameStatus.Warmup, 0.0f, (int) dayTime);
					}
					else if (currentVoteType == VoteType.TeamRanking)
					{
						// Value 0 turns team ranking off and value 1 turns it on. Each is
						// rechecked here because the game state may have changed while the vote
						// was running.
						if ((currentVoteValue1 == 0) && (gameStatus == GameStatus.Warmup) && isTeamRanking)
						{
							instance.SetTeamRanking(false);
							if (Network.isServer)
								NetworkManager.instance.networkView2.RPC("AS", RPCMode.Others, false);
						}
						else if ((currentVoteValue1 == 1) && (gameStatus == GameStatus.Warmup) && (!isTeamRanking) && CheckTeamRankingParams(true, true, true))
						{
							instance.SetTeamRanking(true);
							if (Network.isServer)
								NetworkManager.instance.networkView2.RPC("AS", RPCMode.Others, true);
						}
					}
				}
			}
			else if (voteValue1 == 0) // Vote failed
				AddToChat("Vote failed.", string.Empty, false, false, true);

			// The vote state is cleared whether the vote passed or failed. This lets
			// StartVoteHelper accept the next vote.
			currentVoteType = VoteType.None;
			currentVoteValue1 = 0;
			currentVoteTimer = 0;
			voteYesCount = 0;
			voteNoCount = 0;
			currentVotersCount = 0;
			
			// Clients receive the same result arguments and run this branch themselves to show the
			// message and reset their state.
			if (Network.isServer)
				NetworkManager.instance.networkView2.RPC("A6", RPCMode.Others, voterIndex, (int) voteType, voteValue1);
		}
		else
		{
			// Only one vote can run at a time, and votes exist only in dedicated rooms. Ranking
			// games never allow votes.
			if ((currentVoteType != VoteType.None) || !StaticVariables.roomIsDedicated) return;
			if (isRanking) return;
			// In team-ranking games stop and stadium votes are blocked, and mode votes are limited
			// to values 2 through 5.
			if (isTeamRanking)
			{
				if (voteType == VoteType.Stop) return;
				if (voteType == VoteType.Stadium) return;
				if (voteType == VoteType.Mode)
					if ((voteValue1 < 2) || (voteValue1 > 5)) return;
				if (voteType == VoteType.Kick)
					if (voterIndex >= 0)
						if (players[voterIndex].exist)
						{
							// In team ranking a player may only vote to kick a spectator or
							// someone from their own team.
							if ((voteValue1 < 0) || voteValue1 >= StaticVariables.maxPlayersMax) return;
							if ((players[voteValue1].team != Team.Spec) && (players[voterIndex].team != players[voteValue1].team)) return;
						}
			}
			
			// The caller must exist and be an admin or on the Red or Blue team. Non-admins must
			// also have waited until their voteTimer reaches StaticVariables.voteTime.
			if ((voterIndex >= 0) && players[voterIndex].exist)
				if (players[voterIndex].isAdmin || (players[voterIndex].team == Team.Red) || (players[voterIndex].team == Team.Blue))
					if (StaticVariables.roomIsDedicated)
						if ((players[voterIndex].voteTimer >= StaticVariables.voteTime) || players[voterIndex].isAdmin)
						{
							if (voteType == VoteType.Kick)
								if ((voteValue1 < 0) || (voteValue1 >= StaticVariables.maxPlayersMax) || players[voteValue1].isAdmin || (voteValue1 == voterIndex)) return;
							if ((voteType == VoteType.Kick) && StaticVariables.roomIsBeginner) return;
							if (voteType == VoteType.Stadium)
								if ((voteValue1 < 0) || (voteValue1 >= stadiumPrefabs.Length) || !voteStadiumEnabled || (instance.gameStatus != GameStatus.Warmup)) return;
							if (voteType == VoteType.Mode)
								if ((voteValue1 < 1) || (voteValue1 > 11) || (voteValue1 == 6) || !voteStadiumEnabled || (instance.gameStatus != GameStatus.Warmup)) return;
							if ((voteType == VoteType.Stop) && (gameStatus != GameStatus.Play)) return;
							if (voteType == VoteType.TeamRanking)
								if (voteValue1 == 0)
									if ((gameStatus != GameStatus.Warmup) || !isTeamRanking) return;
							if (voteType == VoteType.TeamRanking)
								if (voteValue1 == 1)
									if ((gameStatus != GameStatus.Warmup) || isTeamRanking || !CheckTeamRankingParams(true, true, true)) return;
						
							// Starts the caller's cooldown again, while admins never get one.
							if (!players[voterIndex].isAdmin) players[voterIndex].voteTimer = 0;
							AddToChat(players[voterIndex].nick + " ^0called a vote.", string.Empty, false, false, true);
							StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.soundVoteStart, Vector3.zero, 1f, true));

							// Earlier ballots are cleared so every player can vote once in this
							// new vote.
							for(int c = 0; c < players.Length; c++)
								players[c].vote = Vote.None;

							currentVoteType = voteType;
							currentVoteValue1 = voteValue1;
							currentVoteTimer = 0;
							voteYesCount = 0;
							voteNoCount = 0;
							currentVotersCount = 0;
							
							// The caller counts as a Yes right away. If that already makes a
							// majority, for example with one counted voter (2 > 1), the vote ends
							// inside this call.
							VoteNow(voterIndex, Vote.Yes);
							
							if (Network.isServer)
								NetworkManager.instance.networkView2.RPC("A6", RPCMode.Others, voterIndex, (int) voteType, voteValue1);
						}
		}
	}
	
	/// <summary>
	/// Entry point used by the UI. The server and offline games open the vote locally, while a
	/// client asks the server through an RPC, and muted clients send nothing.
	/// </summary>
	public void StartVoteHelper(int voterIndex, VoteType voteType, int voteValue1)
	{
		if (currentVoteType != VoteType.None)
			AddToChat("Voting is already in progress.", string.Empty, false, false, true);
		else
		{
			if (Network.isServer)
				instance.StartVote(voterIndex, voteType, voteValue1);
			else if (Network.isClient)
			{
				if (BASManager.instance.basPlayer.status != BASPlayerStatus.Muted)
					NetworkManager.instance.networkView1.RPC("RequestStartVote", RPCMode.Server, (int) voteType, voteValue1);
			}
			else
				instance.StartVote(voterIndex, voteType, voteValue1);
		}
	}
	
	/// <summary>
	/// Counts one ballot per player per running vote and ends the vote as soon as either side
	/// decides it.
	/// </summary>
	public void VoteNow(int voterIndex, Vote vote)
	{
		if ((vote == Vote.Yes) || (vote == Vote.No))
			if ((players[voterIndex].vote == Vote.None) && (currentVoteType != VoteType.None) && StaticVariables.roomIsDedicated)
			{
				// The tally is raised before the voter count is taken and before the player's
				// ballot is recorded.
				if (vote == Vote.Yes) voteYesCount++; else if (vote == Vote.No) voteNoCount++;
				int voteAllCount = CalculateVotersCount();
				
				players[voterIndex].vote = vote;
				
				// An admin ballot gets 999 more on top of its normal count, so it outweighs the
				// other voters as long as the counted voters stay under 2000.
				if (players[voterIndex].isAdmin)
					if (vote == Vote.Yes) voteYesCount += 999; else if (vote == Vote.No) voteNoCount += 999;

				// Clients get the running tally and timer for display.
				if (Network.isServer)
					NetworkManager.instance.networkView2.RPC("A7", RPCMode.Others, voteYesCount, voteNoCount, currentVoteTimer);

				// Yes needs a strict majority and No needs at least half. With 5 voters, 3 Yes
				// passes (6 > 5) and 3 No fails (6 >= 5). A networked game with zero counted
				// voters never ends the vote here, while an offline game does.
				if ((voteAllCount > 0) || (!Network.isServer && !Network.isClient))
					if ((voteYesCount * 2) > voteAllCount)
						StartVote(-1, VoteType.None, 1);
					else if ((voteNoCount * 2) >= voteAllCount)
						StartVote(-1, VoteType.None, 0);
			}
	}

	/// <summary>
	/// Reads Event.current, so it only works when called while Unity is handling a GUI event. Only
	/// clients send votes here: F1 sends 1 and F2 sends 2 to the server on key release.
	/// </summary>
	public void VoteYesNoHelper()
	{
		if ((Event.current.type == EventType.KeyUp) && Network.isClient)
			if (Event.current.keyCode == KeyCode.F1)
				if (localPlayer.vote == Vote.None)
					NetworkManager.instance.networkView1.RPC("RequestVote", RPCMode.Server, 1);
				else StartCoroutine(AlreadyVotedHelper());
			else if (Event.current.keyCode == KeyCode.F2)
				if (localPlayer.vote == Vote.None)
					NetworkManager.instance.networkView1.RPC("RequestVote", RPCMode.Server, 2);
				else StartCoroutine(AlreadyVotedHelper());
	}
	
	/// <summary>
	/// Waits for the end of the current frame before adding the chat line.
	/// </summary>
	public IEnumerator AlreadyVotedHelper()
	{
		yield return new WaitForEndOfFrame();
		AddToChat("You have already voted.", string.Empty, false, false, true);
	}
	
	/// <summary>
	/// Under Battle Royale the team size is always 32, and any value above 11 falls back to 3. For
	/// example, 12 becomes 3. The adjusted value is the one sent to clients.
	/// </summary>
	public void SetServerParameters(int newTeamMax, bool newVoteStadiumEnabled)
	{
		if (isRoyale) newTeamMax = 32; else if (newTeamMax > 11) newTeamMax = 3;
		teamMax = newTeamMax;
		voteStadiumEnabled = newVoteStadiumEnabled;
				
		if (Network.isServer)
			NetworkManager.instance.networkView2.RPC("A4", RPCMode.Others, newTeamMax, newVoteStadiumEnabled);
	}
	
	/// <summary>
	/// Builds the label by repeating the number around "v", so 3 gives "3v3".
	/// </summary>
	public string TeamMaxToModeName(int teamMax)
	{
		return teamMax + "v" + teamMax;
	}
	
	/// <summary>
	/// Coroutine. It rebuilds the stadium only when needed, but it recomputes the mode flags and
	/// column colours on every call. It then waits one frame before reapplying goal transparency.
	/// </summary>
	public IEnumerator ChangeStadium(int index)
	{
		// Outside dedicated servers and replays, these stadium indices are refused in old-school
		// mode unless the local player owns the old-school item, and the coroutine stops without
		// changing anything.
		if (!GlobalManager.instance.isDedicated && !ReplayManager.instance.isPlaying)
			if (oldSchoolMode && !ShopManager.instance.PlayerHasItem(-1, ShopManager.oldSchoolID))
				if ((index == 0) || (index == 1) || (index == 2) || (index == 3) || (index == 7) || (index == 8) || (index == 10) || (index == 15) || (index == 16) || (index == 17) || (index == 22) || (index == 25) || (index == 29) || (index == 30) || (index == 36) || (index == 40) || (index == 41) || (index == 45) || (index == 51) || (index == 52) || (index == 53) || (index == 57) || (index == 58) || (index == 60) || (index == 65) || (index == 66) || (index == 86))
					yield break;
	
		bool changed = false;
		// The stadium is rebuilt for a new index, after a day-time change, or always in the
		// tutorial.
		if ((index != currentStadiumIndex) || dayTimeChanged || GlobalManager.instance.isTutorial)
		{
			stadiumJustChanged = true;
			// -1 clears the cached transparency states so the goals and columns get set again for
			// the new stadium.
			redGoalTransparent = -1;
			blueGoalTransparent = -1;
			redColumnsTransparent = -1;
			blueColumnsTransparent = -1;
			
				ChangeLastTouchIndex(-1);
			prevLastTouchIndex = -1;
			prevLastTouchTime = 0;
			ballCatched = false;
			timeInTheField = 0;
			changed = true;
			
			if (currentStadiumObject)
			{
				Destroy(currentStadiumObject);
				currentStadiumObject = null;
			}
			
			currentStadiumIndex = index;
			menuGameComponent.pickedStadium = currentStadiumIndex;
			// The new stadium is placed at the world origin with no rotation.
			currentStadiumObject = (GameObject) Instantiate(stadiumPrefabs[currentStadiumIndex], Vector3.zero, Quaternion.identity);
			
			StadiumType stadiumType = ((currentStadiumObject.GetComponent("Stadium")) as Stadium).stadiumType;
			// Boost time is the classic time plus an extra that depends on the stadium type. For
			// example, Big and RealBig get the classic time plus 0.7. Racing, Hockey and
			// Basketball use the other-sports top speed, and Hockey adds 1.0 more.
			if (
				(stadiumType == StadiumType.Small) || 
				(stadiumType == StadiumType.Classic) || 
				(stadiumType == StadiumType.ClassicHall) ||
				(stadiumType == StadiumType.BattleRoyale) ||
				(stadiumType == StadiumType.Volleyball) ||
				(stadiumType == StadiumType.OldSchool) ||
				(stadiumType == StadiumType.Unknown)
			   )
			{
				StaticVariables.boostMaxSpeed = StaticVariables.boostMaxSpeedClassic;
				StaticVariables.boostTime = StaticVariables.boostTimeClassic + 0.2f;
			}
			else if (stadiumType == StadiumType.Good)
			{
				StaticVariables.boostMaxSpeed = StaticVariables.boostMaxSpeedClassic;
				StaticVariables.boostTime = StaticVariables.boostTimeClassic + 0.4f;
			}
			else if ((stadiumType == StadiumType.Big) || (stadiumType == StadiumType.RealBig))
			{
				StaticVariables.boostMaxSpeed = StaticVariables.boostMaxSpeedClassic;
				StaticVariables.boostTime = StaticVariables.boostTimeClassic + 0.7f;
			}
			else if (stadiumType == StadiumType.Huge)
			{
				StaticVariables.boostMaxSpeed = StaticVariables.boostMaxSpeedClassic;
				StaticVariables.boostTime = StaticVariables.boostTimeClassic + 1.7f;
			}
			else if (stadiumType == StadiumType.Racing)
			{
				StaticVariables.boostMaxSpeed = StaticVariables.boostMaxSpeedOtherSports;
				StaticVariables.boostTime = StaticVariables.boostTimeClassic + 1.7f;
			}
			else if (stadiumType == StadiumType.Hockey)
			{
				StaticVariables.boostMaxSpeed = StaticVariables.boostMaxSpeedOtherSports + 1.0f;
				StaticVariables.boostTime = StaticVariables.boostTimeClassic + 1.7f;
			}
			else if (stadiumType == StadiumType.Basketball)
			{
				StaticVariables.boostMaxSpeed = StaticVariables.boostMaxSpeedOtherSports;
				StaticVariables.boostTime = StaticVariables.boostTimeClassic + 0.2f;
			}
			else
			{
				StaticVariables.boostMaxSpeed = StaticVariables.boostMaxSpeedClassic;
				StaticVariables.boostTime = StaticVariables.boostTimeClassic + 0.2f;
			}
			
			// This factor uses only the classic values, so it is the same for every stadium type.
			StaticVariables.boostDownFactor = StaticVariables.boostTimeClassic / StaticVariables.boostCooldownTimeClassic;
			
			goalRed = ((Stadium) currentStadiumObject.GetComponent("Stadium")).goalRed;
			goalBlue = ((Stadium) currentStadiumObject.GetComponent("Stadium")).goalBlue;
			goalRedGoal = goalRed.GetComponent<Goal>();
			goalBlueGoal = goalBlue.GetComponent<Goal>();
			// Shirt textures are passed only once a team's colours are done, and null is passed
			// otherwise.
			SetShirtNet(!teamRedShirtColorsDone ? null : StatsManager.instance.redTexture, true);
			SetShirtNet(!teamBlueShirtColorsDone ? null : StatsManager.instance.blueTexture, false);
			SetShirtGrass(!teamRedShirtColorsDone ? null : StatsManager.instance.redTexture, !teamBlueShirtColorsDone ? null : StatsManager.instance.blueTexture, false);
			columnRedLeft = ((Stadium) currentStadiumObject.GetComponent("Stadium")).columnRedLeft;
			columnRedRight = ((Stadium) currentStadiumObject.GetComponent("Stadium")).columnRedRight;
			columnBlueLeft = ((Stadium) currentStadiumObject.GetComponent("Stadium")).columnBlueLeft;
			columnBlueRight = ((Stadium) currentStadiumObject.GetComponent("Stadium")).columnBlueRight;
			if (goalRed)
				goalMetalRed = ((Goal) goalRed.GetComponent("Goal")).goalMetalObject;
			if (goalBlue)
				goalMetalBlue = ((Goal) goalBlue.GetComponent("Goal")).goalMetalObject;
			
			blocker = ((Stadium) currentStadiumObject.GetComponent("Stadium")).blocker;
			// The blocker starts out inactive on every newly loaded stadium.
			if (blocker) blocker.SetActiveRecursively(false);
			royaleBorder = ((Stadium) currentStadiumObject.GetComponent("Stadium")).royaleBorder;
			
			AudioManager.instance.PlayAmbient(1);
			
			// Client prediction data belongs to the old stadium, so it is dropped.
			if (Network.isClient)
			{
				PredictionManager.instance.ClearFinished();
				PredictionManager.instance.ClearOneFrame();
				PredictionManager.instance.localPlayerMinusFrames = 0;
			}
		}
		
		// The container's rotation is reset on every call, including calls that do not rebuild the
		// stadium.
		if (currentStadiumObject)
		{
			GameObject stadiumContainer = null;
			stadiumContainer = ((Stadium) currentStadiumObject.GetComponent("Stadium")).stadiumContainer;
			if (stadiumContainer)
			stadiumContainer.transform.rotation = Quaternion.identity;
		}
	
		ChangeColumnsColor(false);
		ChangeColumnsColor(true);
		
		// The mode flags are worked out again on each call, some from stadium names and some from
		// fixed indices. Both the vote checks and ChangeBall rely on them.
		if ((currentStadiumIndex >= 0) &&
			((StaticVariables.stadiums[currentStadiumIndex] == "Race 01") ||
			(StaticVariables.stadiums[currentStadiumIndex] == "Race 02") ||
			(StaticVariables.stadiums[currentStadiumIndex] == "Race 03") ||
			(StaticVariables.stadiums[currentStadiumIndex] == "Race Speedway")
			))
			isRacing = true;
		else isRacing = false;

		if ((currentStadiumIndex >= 0) &&
			((StaticVariables.stadiums[currentStadiumIndex] == "Real Soccer") ||
			(StaticVariables.stadiums[currentStadiumIndex] == "Real Soccer N") ||
			(StaticVariables.stadiums[currentStadiumIndex] == "Real Soccer S") ||
			(StaticVariables.stadiums[currentStadiumIndex] == "Real F. Snow")
			))
			isRealFootball = true;
		else isRealFootball = false;

		if (currentStadiumIndex >= 0 && StaticVariables.stadiums[instance.currentStadiumIndex] == "Zones") isZones = true; else isZones = false;
		if (currentStadiumIndex >= 0 && StaticVariables.stadiums[currentStadiumIndex] == "Basket Urban") isBasketball = true; else isBasketball = false;
		if (currentStadiumIndex >= 0 && StaticVariables.stadiums[currentStadiumIndex] == "Hockey") isHockey = true; else isHockey = false;
		if (currentStadiumIndex == 84) isHandball = true; else isHandball = false;
		if (currentStadiumIndex == 85) isRoyale = true; else isRoyale = false;
		if (currentStadiumIndex == 86) isFireStadium = true; else isFireStadium = false;
		if ((currentStadiumIndex == 87) || (currentStadiumIndex == 92)) isRacingBall = true; else isRacingBall = false;
		if (currentStadiumIndex == 81) isOneGoal = true; else isOneGoal = false;
		if (currentStadiumIndex == 82) isLMS = true; else isLMS = false;
		// Index 83 counts as ranking only when a ranking session, a replay or a dedicated server
		// is active.
		if ((currentStadiumIndex == 83) &&
			(BASManager.instance.isRanking || ReplayManager.instance.isPlaying || GlobalManager.instance.isDedicated))
			isRanking = true;
		else isRanking = false;
		
		if ((currentStadiumIndex >= 0) &&
			((StaticVariables.stadiums[currentStadiumIndex] == "Classic PPong") ||
			(StaticVariables.stadiums[currentStadiumIndex] == "Darts Ping Pong") ||
			(StaticVariables.stadiums[currentStadiumIndex] == "Small PPong")
			))
			isPong = true;
		else isPong = false;
		

		// Tips are shown only when the stadium was actually rebuilt.
		if (isRacing)
		{
			if (changed)
			{
				AddToChat("^4Tip #2: Use " + GlobalManager.instance.keys[4] + " to brake.", string.Empty, false, false, true);
				AddToChat("^2Tip #3: Press Q to use the mirror.", string.Empty, false, false, true);
			}
		}
		
		if (isRanking)
		{
			if (changed)
				AddToChat("^7Tip #4: If you will leave a ranking game, you will lose 30 points.", string.Empty, false, false, true);
		}

		if (isRoyale)
		{
			if (changed)
			{
				AddToChat("^4Tip #2: Jump on the other players to eliminate them.", string.Empty, false, false, true);
				AddToChat("^4Tip #3: Avoid the red ball.", string.Empty, false, false, true);
			}
		}

		if (isHandball)
		{
			if (changed)
			{
				AddToChat("^4Tip #2: You have " + StaticVariables.hbFaulTime + " seconds to kick the ball.", string.Empty, false, false, true);
				AddToChat("^4Tip #3: Jump before the kick to have more than " + StaticVariables.hbFaulTime + " seconds.", string.Empty, false, false, true);
			}
		}

		// Waits one frame before the goal transparency is reset and applied again, for both goals.
		yield return null;
		redGoalTransparent = -1;
		blueGoalTransparent = -1;
		SetGoalTransparent(true, false);
		SetGoalTransparent(false, false);
	}

	/// <summary>
	/// Works out which ball model to use, then rebuilds every ball slot while keeping each ball's
	/// position, rotation and velocities.
	/// </summary>
	public void ChangeBall(int index)
	{
		// In ordinary modes the player's own ball choice replaces the requested index, unless that
		// choice is one of the listed indices.
		if (!isBasketball && !isRacing && !isHockey && !isHandball && !isRoyale)
		{
			if ((GlobalManager.instance.localBallIndex != 18) &&
				(GlobalManager.instance.localBallIndex != 20) &&
				(GlobalManager.instance.localBallIndex != 50) &&
				(GlobalManager.instance.localBallIndex != 51) &&
				(GlobalManager.instance.localBallIndex != 52) &&
				(GlobalManager.instance.localBallIndex != 53) &&
				(GlobalManager.instance.localBallIndex != 54) &&
				(GlobalManager.instance.localBallIndex != 57))
				index = GlobalManager.instance.localBallIndex;
		}
		else
			if (isBasketball)
			{
				// In basketball the player's basketball choice is used only if it is between 50
				// and 54. Hockey, handball and royale each force one fixed ball.
				if ((GlobalManager.instance.localBasketBallIndex >= 50) && (GlobalManager.instance.localBasketBallIndex <= 54))
					index = GlobalManager.instance.localBasketBallIndex;
			}
			else if (isHockey)
				index = 18;
			else if (isHandball)
				index = 57;
			else if (isRoyale)
				index = 58;
		
		// The edit ball is always rebuilt, even when it is already current, so a changed edit look
		// takes effect.
		if ((index != currentBallIndex) || (index == editBallIndex))
		{
			if (index != editBallIndex) editBallNameTimer = -1;
			
			// Slots that had no ball keep default values, so their new ball appears at the origin
			// and does not move.
			Vector3[] previousObjectsPosition = new Vector3[StaticVariables.ballObjectsMax];
			Quaternion[] previousObjectsRotation = new Quaternion[StaticVariables.ballObjectsMax];
			Vector3[] previousObjectsVelocity = new Vector3[StaticVariables.ballObjectsMax];
			Vector3[] previousObjectsAngularVelocity = new Vector3[StaticVariables.ballObjectsMax];
			
			for(int c = 0; c < StaticVariables.ballObjectsMax; c++)
				if (ballObjects[c].ballObject)
				{
					previousObjectsPosition[c] = ballObjects[c].ballObject.transform.position;
					previousObjectsRotation[c] = ballObjects[c].ballObject.transform.rotation;
					previousObjectsVelocity[c] = ballObjects[c].ballObjectRigidbody.velocity;
					previousObjectsAngularVelocity[c] = ballObjects[c].ballObjectRigidbody.angularVelocity;
					Destroy(ballObjects[c].ballObject);
					ballObjects[c].ballObject = null;
					ballObjects[c].ballObjectRigidbody = null;
					ballObjects[c].ballObjectTransform = null;
					ballObjects[c].ballObjectBallComponent = null;
				}
				
			currentBallIndex = index;
			menuGameComponent.pickedBall = currentBallIndex;
			
			for(int c = 0; c < StaticVariables.ballObjectsMax; c++)
			{
				if (!ballObjects[c].ballObject)
				{
					// The new prefab takes over the saved physics state, so play carries on
					// without a jump.
					ballObjects[c].ballObject = (GameObject) Instantiate(ballPrefabs[currentBallIndex], previousObjectsPosition[c], previousObjectsRotation[c]);
					ballObjects[c].ballObjectRigidbody = (Rigidbody) ballObjects[c].ballObject.GetComponent<Rigidbody>();
					ballObjects[c].ballObjectTransform = ballObjects[c].ballObject.transform;
					ballObjects[c].ballObjectBallComponent = (Ball) ballObjects[c].ballObject.GetComponent<Ball>();
					ballObjects[c].ballObjectRigidbody.velocity = previousObjectsVelocity[c];
					ballObjects[c].ballObjectRigidbody.angularVelocity = previousObjectsAngularVelocity[c];
					
					// The hockey size comes from the object's scale with the half-height taken
					// from its own axis. Other balls use the sphere collider's bounds, moved to
					// the origin, so the half-height equals the radius. These shared values are
					// set from the last slot built.
					if (isHockey)
					{
						ballBounds = new Bounds(Vector3.zero, ballObjects[c].ballObject.transform.localScale);
						ballRadius = ballBounds.size.x * 0.5f;
						ballHalfHeight = ballBounds.size.y * 0.5f;
					}
					else
					{
						ballBounds = ballObjects[c].ballObject.GetComponent<SphereCollider>().bounds;
						ballBounds.center = new Vector3(0, 0, 0);
						ballRadius = ballBounds.size.x * 0.5f;
						ballHalfHeight = ballRadius;
					}
					
					// Every slot gets an object, but slots at or beyond currentBallsCount stay
					// inactive.
					if (c >= currentBallsCount)
						ballObjects[c].ballObject.SetActive(false);
				}
				if (currentBallIndex == editBallIndex) instance.ballObjects[c].ballObjectBallComponent.SetEditBall();
			}
		}
	}
	
	/// <summary>
	/// Used for a local change. It applies the data, broadcasts it and records it for replays.
	/// </summary>
	public void ChangeEditBallInfo(string ballString, string ballName)
	{
		ChangeEditBallInfo(ballString, ballName, false, new NetworkPlayer());
	}

	public void ChangeEditBallInfo(string ballString, string ballName, bool useNetworkPlayer, NetworkPlayer networkPlayer)
	{
		if (!useNetworkPlayer)
		{
			// The timer ends up at 0 only when the ball string actually changed, and at -1
			// otherwise.
			instance.editBallNameTimer = -1;
			if (ballString != editBallString) instance.editBallNameTimer = 0;
			editBallString = ballString;
			editBallName = ballName;
			if (Network.isServer) NetworkManager.instance.networkView2.RPC("AN", RPCMode.Others, ballString, ballName);
			// The change is saved as a replay function call so playback repeats it.
			if (ReplayManager.instance.isRecording)
			{
				CReplayFunc rf = new CReplayFunc((byte)ReplayFuncID.ChangeEditBallInfo);
				rf.@params.Add(ballString);
				rf.@params.Add(ballName);
				ReplayManager.instance.AddReplayFunc(rf);
			}
		}
		// A player who has just joined gets the current ball look from the server.
		else if (Network.isServer) NetworkManager.instance.networkView2.RPC("AN", networkPlayer, ballString, ballName);
	}
	
	/// <summary>
	/// Looks up the slot whose connection matches networkPlayer. It returns that index, or -1 if no
	/// existing player uses that connection.
	/// </summary>
	public int ChangeTeamShirtsCode(NetworkPlayer networkPlayer, string teamShirtsCode)
	{
		for(int playerIndex = 0; playerIndex < players.Length; playerIndex++)
			if (players[playerIndex].exist && (players[playerIndex].networkPlayer == networkPlayer))
			{
				ChangeTeamShirtsCodeAt(playerIndex, teamShirtsCode);
				return playerIndex;
			}
		
		return -1;
	}

	/// <summary>
	/// Out-of-range or empty slots return false and change nothing. On success both teams are
	/// checked for a shirt reload.
	/// </summary>
	public bool ChangeTeamShirtsCodeAt(int index, string teamShirtsCode)
	{
		if ((index >= 0) && (index < players.Length))
			if (players[index].exist)
			{
				players[index].teamShirtsCode = teamShirtsCode;
				DetectTeamShirtsChange(0);
				return true;
			}
		return false;
	}

	/// <summary>
	/// Finds the one shirt code shared by each team. If one team member differs, or the team has no
	/// players, the result for that team is empty. For example, red codes "A","A" give "A" and
	/// "A","B" give empty.
	/// </summary>
	public bool DetectTeamShirtsChange(int detectOnlyForTeam)
	{
		string newRedTeamShirtsCode = string.Empty;
		string newBlueTeamShirtsCode = string.Empty;
		
		bool setNewRedTeamShirtsCode = false;
		bool setNewBlueTeamShirtsCode = false;
		
		for (int playerIndex = 0; playerIndex < players.Length; playerIndex++)
			if (players[playerIndex].exist)
			{
				if (players[playerIndex].team == Team.Red)
					if (!setNewRedTeamShirtsCode)
					{
						setNewRedTeamShirtsCode = true;
						newRedTeamShirtsCode = players[playerIndex].teamShirtsCode;
					}
					else if (newRedTeamShirtsCode != players[playerIndex].teamShirtsCode)
						newRedTeamShirtsCode = string.Empty;

				if (players[playerIndex].team == Team.Blue)
					if (!setNewBlueTeamShirtsCode)
					{
						setNewBlueTeamShirtsCode = true;
						newBlueTeamShirtsCode = players[playerIndex].teamShirtsCode;
					}
					else if (newBlueTeamShirtsCode != players[playerIndex].teamShirtsCode)
						newBlueTeamShirtsCode = string.Empty;
			}

		// Modes 1 and 2 only report whether red or blue changed. Modes -1 and -2 reload that one
		// team, and any other value reloads both teams. The reload modes always return true.
		if (detectOnlyForTeam == 1)
		{
			if (newRedTeamShirtsCode != teamRedShirtCode) return true;
		}
		else if (detectOnlyForTeam == 2)
		{
			if (newBlueTeamShirtsCode != teamBlueShirtCode) return true;
		}
		else if (detectOnlyForTeam == -1)
		{
			if (newRedTeamShirtsCode != teamRedShirtCode) StartCoroutine(LoadTeamShirtsFromWebAndSetThem(true, newRedTeamShirtsCode, 0));
			return true;
		}
		else if (detectOnlyForTeam == -2)
		{
			if (newBlueTeamShirtsCode != teamBlueShirtCode) StartCoroutine(LoadTeamShirtsFromWebAndSetThem(false, newBlueTeamShirtsCode, 0));
			return true;
		}
		else
		{
			if (newRedTeamShirtsCode != teamRedShirtCode) StartCoroutine(LoadTeamShirtsFromWebAndSetThem(true, newRedTeamShirtsCode, 0));
			if (newBlueTeamShirtsCode != teamBlueShirtCode) StartCoroutine(LoadTeamShirtsFromWebAndSetThem(false, newBlueTeamShirtsCode, 0));
			return true;
		}
		
		// Reached only by modes 1 and 2 when the team's code is unchanged.
		return false;
	}
}
