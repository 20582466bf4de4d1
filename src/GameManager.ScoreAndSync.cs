/*
 * Handles scoring, syncing of match state and several in-match helpers for the game manager.
 * AddScore is the main path: on a goal it updates the team score for the stadium's mode, records a
 * replay entry, decides whether the match or only the goal ends, plays whistles, then calls
 * SyncScores and SyncTime. On the server, those two send state to the other peers through legacy
 * Unity RPCs, and while a replay is recording they also append replay functions. The shirt and
 * column methods write team colours into shared materials. The remaining methods handle chat
 * filtering and input, pause requests, the menu, network view scoping and saved options.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

public partial class GameManager : MonoBehaviour
{
	/// <summary>
	/// Applies the chosen team's active shirt set to a hero model and copies that texture to the
	/// stat board and the minimap flag material. The first-set flag picks both the texture and the
	/// colour pair: set 1 uses Color1 and set 2 uses Color2. Nothing changes unless the model
	/// exists and both the team's texture for that set and its colours-done flag are set.
	/// </summary>
	public virtual void  ChangeHeroShirt (GameObject heroModel, bool red)
	{
		// Both colour sets are computed for the chosen team before the set flag is tested, and
		// only one of them is used.
		CShirtColorSet colSetLow = new CShirtColorSet ();
		CShirtColorSet colSetHigh = new CShirtColorSet ();
		
		//red
		if (heroModel) {
			if (red) {
				colSetLow = ColorToCShirtColorSet (teamRedShirtColor1);
				colSetHigh = ColorToCShirtColorSet (teamRedShirtColor2);

				if (teamRedShirtFirstSet) {
					if (teamRedShirtTexture1 && teamRedShirtColorsDone) {

						// Material slot 1 takes the shirt texture and slot 0 the colours. Because
						// these are sharedMaterials, every renderer using them changes, not only
						// this hero. The model gets a clone made with Instantiate, while the stat
						// board and minimap get the original texture.
						heroModel.GetComponent<Renderer>().sharedMaterials [1].mainTexture = GameObject.Instantiate (teamRedShirtTexture1);

						heroModel.GetComponent<Renderer>().sharedMaterials [0].SetColor ("_Color", colSetLow.lowColor);
						heroModel.GetComponent<Renderer>().sharedMaterials [0].SetColor ("_SpecColor", colSetLow.highColor);

						//Shirt on statboard
						StatsManager.instance.redTexture = teamRedShirtTexture1;
						StatsManager.instance.CacheTextures (true);
						
						//Shirt on minimap icon
						instance.heroTopDownRedSharedFlagMaterial.mainTexture = teamRedShirtTexture1;
					}
				} else {
					if (teamRedShirtTexture2 && teamRedShirtColorsDone) {
						heroModel.GetComponent<Renderer>().sharedMaterials [1].mainTexture = GameObject.Instantiate (teamRedShirtTexture2);
						
						heroModel.GetComponent<Renderer>().sharedMaterials [0].SetColor ("_Color", colSetHigh.lowColor);
						heroModel.GetComponent<Renderer>().sharedMaterials [0].SetColor ("_SpecColor", colSetHigh.highColor);
						
						//Shirt on statboard
						StatsManager.instance.redTexture = teamRedShirtTexture2;
						StatsManager.instance.CacheTextures (true);
						
						//Shirt on minimap icon
						instance.heroTopDownRedSharedFlagMaterial.mainTexture = teamRedShirtTexture2;
					}
				}
			}
			else {
				colSetLow = ColorToCShirtColorSet (teamBlueShirtColor1);
				colSetHigh = ColorToCShirtColorSet (teamBlueShirtColor2);
				
				// The blue branch mirrors the red one field for field, writing to blueTexture and
				// the blue flag material.
				if (teamBlueShirtFirstSet) {
					if (teamBlueShirtTexture1 && teamBlueShirtColorsDone) {
						heroModel.GetComponent<Renderer>().sharedMaterials [1].mainTexture = GameObject.Instantiate (teamBlueShirtTexture1);
						
						heroModel.GetComponent<Renderer>().sharedMaterials [0].SetColor ("_Color", colSetLow.lowColor);
						heroModel.GetComponent<Renderer>().sharedMaterials [0].SetColor ("_SpecColor", colSetLow.highColor);
						
						//Shirt on statboard
						StatsManager.instance.blueTexture = teamBlueShirtTexture1;
						StatsManager.instance.CacheTextures (true);
						
						//Shirt on minimap icon
						instance.heroTopDownBlueSharedFlagMaterial.mainTexture = teamBlueShirtTexture1;
					}
				} else {
					if (teamBlueShirtTexture2 && teamBlueShirtColorsDone) {
						heroModel.GetComponent<Renderer>().sharedMaterials [1].mainTexture = GameObject.Instantiate (teamBlueShirtTexture2);

						heroModel.GetComponent<Renderer>().sharedMaterials [0].SetColor ("_Color", colSetHigh.lowColor);
						heroModel.GetComponent<Renderer>().sharedMaterials [0].SetColor ("_SpecColor", colSetHigh.highColor);
						
						//Shirt on statboard
						StatsManager.instance.blueTexture = teamBlueShirtTexture2;
						StatsManager.instance.CacheTextures (true);
						
						//Shirt on minimap icon
						instance.heroTopDownBlueSharedFlagMaterial.mainTexture = teamBlueShirtTexture2;
					}
				}
			}
		}
	}

	/// <summary>
	/// Recolours the two goal columns of one side. In normal play the columns use Color1 when that
	/// side's first set is active and Color2 otherwise. In one-goal mode the colour follows
	/// oneGoalBallOwner: the red columns take the colour of the team not holding the ball, the blue
	/// columns take the owner's colour, and both take a fixed neutral colour when nobody owns it.
	/// </summary>
	public virtual void ChangeColumnsColor (bool red)
	{
		CShirtColorSet colSet;
		CShirtColorSet colSetOld;
		
		//red
		if (red) {
			
			// Here colSet and colSetOld are filled identically, so in one-goal mode the side's own
			// set flag tested below makes no difference.
			if (isOneGoal) {
				if (oneGoalBallOwner == Team.Blue) {
					if (teamRedShirtFirstSet) {
						colSet = ColorToCShirtColorSet (teamRedShirtColor1);
						colSetOld = ColorToCShirtColorSet (teamRedShirtColor1);
					} else {
						colSet = ColorToCShirtColorSet (teamRedShirtColor2);
						colSetOld = ColorToCShirtColorSet (teamRedShirtColor2);
					}
				} else if (oneGoalBallOwner == Team.Red) {
					if (teamBlueShirtFirstSet) {
						colSet = ColorToCShirtColorSet (teamBlueShirtColor1);
						colSetOld = ColorToCShirtColorSet (teamBlueShirtColor1);
					} else {
						colSet = ColorToCShirtColorSet (teamBlueShirtColor2);
						colSetOld = ColorToCShirtColorSet (teamBlueShirtColor2);
					}
				} else {
					// No owner: both sets use the fixed colour (0.7, 0.7, 0.8).
					colSet = ColorToCShirtColorSet (new Color (0.7f, 0.7f, 0.8f));
					colSetOld = ColorToCShirtColorSet (new Color (0.7f, 0.7f, 0.8f));
				}
			}
			else {
				// Normal play: colSet holds the set 1 colours and colSetOld the set 2 colours, and
				// teamRedShirtFirstSet below chooses between them.
				colSet = ColorToCShirtColorSet (teamRedShirtColor1);
				colSetOld = ColorToCShirtColorSet (teamRedShirtColor2);
			}
			
			
			// Both columns must exist; if either one is missing, neither is recoloured.
			if (columnRedLeft && columnRedRight) {
				if (teamRedShirtFirstSet) {
					columnRedLeft.GetComponent<Renderer>().sharedMaterials [0].SetColor ("_Color", colSet.lowColor);
					columnRedLeft.GetComponent<Renderer>().sharedMaterials [0].SetColor ("_SpecColor", colSet.highColor);
					columnRedRight.GetComponent<Renderer>().sharedMaterials [0].SetColor ("_Color", colSet.lowColor);
					columnRedRight.GetComponent<Renderer>().sharedMaterials [0].SetColor ("_SpecColor", colSet.highColor);
				} else {
					columnRedLeft.GetComponent<Renderer>().sharedMaterials [0].SetColor ("_Color", colSetOld.lowColor);
					columnRedLeft.GetComponent<Renderer>().sharedMaterials [0].SetColor ("_SpecColor", colSetOld.highColor);
					columnRedRight.GetComponent<Renderer>().sharedMaterials [0].SetColor ("_Color", colSetOld.lowColor);
					columnRedRight.GetComponent<Renderer>().sharedMaterials [0].SetColor ("_SpecColor", colSetOld.highColor);
				}
			}
		}
		//blue
		else {
			// Unlike the red side, the blue columns take the ball owner's own colour, e.g. when
			// Red owns the ball they get the red shirt colour.
			if (isOneGoal) {
				if (oneGoalBallOwner == Team.Blue) {
					if (teamBlueShirtFirstSet) {
						colSet = ColorToCShirtColorSet (teamBlueShirtColor1);
						colSetOld = ColorToCShirtColorSet (teamBlueShirtColor1);
					} else {
						colSet = ColorToCShirtColorSet (teamBlueShirtColor2);
						colSetOld = ColorToCShirtColorSet (teamBlueShirtColor2);
					}
				} else if (oneGoalBallOwner == Team.Red) {
					if (teamRedShirtFirstSet) {
						colSet = ColorToCShirtColorSet (teamRedShirtColor1);
						colSetOld = ColorToCShirtColorSet (teamRedShirtColor1);
					} else {
						colSet = ColorToCShirtColorSet (teamRedShirtColor2);
						colSetOld = ColorToCShirtColorSet (teamRedShirtColor2);
					}
				} else {
					colSet = ColorToCShirtColorSet (new Color (0.7f, 0.7f, 0.8f));
					colSetOld = ColorToCShirtColorSet (new Color (0.7f, 0.7f, 0.8f));
				}
			}
			else {
				colSet = ColorToCShirtColorSet (teamBlueShirtColor1);
				colSetOld = ColorToCShirtColorSet (teamBlueShirtColor2);
			}
			
			if (columnBlueLeft && columnBlueRight) {
				if (teamBlueShirtFirstSet) {
					columnBlueLeft.GetComponent<Renderer>().sharedMaterials [0].SetColor ("_Color", colSet.lowColor);
					columnBlueLeft.GetComponent<Renderer>().sharedMaterials [0].SetColor ("_SpecColor", colSet.highColor);
					columnBlueRight.GetComponent<Renderer>().sharedMaterials [0].SetColor ("_Color", colSet.lowColor);
					columnBlueRight.GetComponent<Renderer>().sharedMaterials [0].SetColor ("_SpecColor", colSet.highColor);
				} else {
					columnBlueLeft.GetComponent<Renderer>().sharedMaterials [0].SetColor ("_Color", colSetOld.lowColor);
					columnBlueLeft.GetComponent<Renderer>().sharedMaterials [0].SetColor ("_SpecColor", colSetOld.highColor);
					columnBlueRight.GetComponent<Renderer>().sharedMaterials [0].SetColor ("_Color", colSetOld.lowColor);
					columnBlueRight.GetComponent<Renderer>().sharedMaterials [0].SetColor ("_SpecColor", colSetOld.highColor);
				}
			}
		}
	}

		
	
	/// <summary>
	/// Coroutine run when a goal is scored. It exits at once if the match is over, an after-goal
	/// phase is already running or the status is not Play, so a second goal during the after-goal
	/// phase is ignored. The order below matters: scores and flags are set before SyncScores sends
	/// them, and the stats sync waits one second at the end.
	/// </summary>
	public virtual IEnumerator AddScore (Team team)
	{
		if (isAfterGame || isAfterGoal || gameStatus != GameStatus.Play)
			yield break;

		// Zones are reset only on the authority (not a client) and never while a replay is playing
		// back.
		if (instance.isZones && !Network.isClient && !ReplayManager.instance.isPlaying)
			instance.SetZones (-1, false);

		// Unscaled time, so the timestamp is not affected by Time.timeScale.
		lastGoalTime = Time.unscaledTime;
		// Stays empty in the one-point mode; the basketball and darts branches append a points
		// suffix to the scorer's name.
		string dScore = string.Empty;

		if (team == Team.Red) {
			// Basketball and the darts stadiums add dartsScore rather than one, e.g. a 3-point
			// basket adds 3 to scoreRed and passes 3 to the stats. A value with no listed suffix
			// still counts but shows no suffix.
			if (isBasketball) {
				scoreRed += dartsScore;
				lastGoalRed = true;

				if (dartsScore == 2)
					dScore = " ^0(^22^0)";
				else if (dartsScore == 3)
					dScore = " ^0(^13^0)";

				scorerName = lastTouchPlayerRedName + dScore;

				StartCoroutine (StatsManager.instance.AddGoal (team, dartsScore));
			}
			else if (StaticVariables.stadiums [currentStadiumIndex] == "Darts" || StaticVariables.stadiums [currentStadiumIndex] == "Darts Ping Pong" || StaticVariables.stadiums [currentStadiumIndex] == "Darts 3 Balls") {
				scoreRed += dartsScore;
				lastGoalRed = true;

				if (dartsScore == 1)
					dScore = " ^0(^31^0)";
				else if (dartsScore == 3)
					dScore = " ^0(^63^0)";
				else if (dartsScore == 5)
					dScore = " ^0(^45^0)";
				else if (dartsScore == 7)
					dScore = " ^0(^77^0)";
				else if (dartsScore == 10)
					dScore = " ^0(^1!!! 10 !!!^0)";

				scorerName = lastTouchPlayerRedName + dScore;

				StartCoroutine (StatsManager.instance.AddGoal (team, dartsScore));
			}
			else {
				// The one-point mode is used for every stadium that is neither basketball nor one
				// of the three darts names.
				scoreRed++;
				lastGoalRed = true;
				scorerName = lastTouchPlayerRedName;

				StartCoroutine (StatsManager.instance.AddGoal (team, 1));
			}
		}
		else if (team == Team.Blue) {
			// Blue mirrors red; lastGoalRed set to false marks blue as the last scorer, and that
			// flag is sent later by SyncScores.
			if (isBasketball) {
				scoreBlue += dartsScore;
				lastGoalRed = false;

				if (dartsScore == 2) {
					dScore = " ^0(^22^0)";
				}
				else if (dartsScore == 3)
					dScore = " ^0(^13^0)";

				scorerName = lastTouchPlayerBlueName + dScore;

				StartCoroutine (StatsManager.instance.AddGoal (team, dartsScore));
			}
			else if (StaticVariables.stadiums [currentStadiumIndex] == "Darts" || StaticVariables.stadiums [currentStadiumIndex] == "Darts Ping Pong" || StaticVariables.stadiums [currentStadiumIndex] == "Darts 3 Balls") {
				scoreBlue += dartsScore;
				lastGoalRed = false;

				if (dartsScore == 1)
					dScore = " ^0(^31^0)";
				else if (dartsScore == 3)
					dScore = " ^0(^63^0)";
				else if (dartsScore == 5)
					dScore = " ^0(^45^0)";
				else if (dartsScore == 7)
					dScore = " ^0(^77^0)";
				else if (dartsScore == 10)
					dScore = " ^0(^1!!! 10 !!!^0)";

				scorerName = lastTouchPlayerBlueName + dScore;

				StartCoroutine (StatsManager.instance.AddGoal (team, dartsScore));
			}
			else {
				scoreBlue++;
				lastGoalRed = false;
				scorerName = lastTouchPlayerBlueName;

				StartCoroutine (StatsManager.instance.AddGoal (team, 1));
			}
		}

		//Add to replay fucnction that will say score after etc etc
		if (ReplayManager.instance.isRecording && scorerName != string.Empty) {
			// The goal is recorded only while recording and only when scorerName is not empty,
			// with the scorer text as its single parameter.
			CReplayFunc replayFunc = new CReplayFunc ((byte)ReplayFunctionCode.Goal);
			replayFunc.@params.Add ((object)(scorerName));
			ReplayManager.instance.AddReplayFunc (replayFunc);
		}
		
		// In overtime any goal ends the match, whatever the score limit.
		if (isOvertime) {
			isAfterGame = true;

			// Only the server posts the result and the man-of-the-match messages to chat. A tie
			// message is possible because, e.g., the score limit can be reached while the scores
			// are equal.
			if (Network.isServer) {
				if (scoreRed > scoreBlue)
					AddCommandToChatAtServer ("^1Red Wins!");
				else if (scoreRed < scoreBlue)
					AddCommandToChatAtServer ("^3Blue Wins!");
				else
					AddCommandToChatAtServer ("^0Tie!");

				StartCoroutine (AddToChatManOfTheMatch ());
			}
			
			// Stats are finalised only on the authority and not during replay playback.
			if (!Network.isClient && !ReplayManager.instance.isPlaying)
				StatsManager.instance.EndGame ();
		} else {
			// A scoreLimit of 0 or less turns the limit off. For example, with a limit of 5, a red
			// basket of 3 taking the score from 3-4 to 6-4 ends the match as a red win.
			if (scoreLimit > 0 && (scoreRed >= scoreLimit || scoreBlue >= scoreLimit)) {
				isAfterGame = true;

				if (Network.isServer) {
					if (scoreRed > scoreBlue)
						AddCommandToChatAtServer ("^1Red Wins!");
					else if (scoreRed < scoreBlue)
						AddCommandToChatAtServer ("^3Blue Wins!");
					else
						AddCommandToChatAtServer ("^0Tie!");

					StartCoroutine (AddToChatManOfTheMatch ());
				}
				
				if (!Network.isClient && !ReplayManager.instance.isPlaying)
					StatsManager.instance.EndGame ();
			}
			else if (!isRacing) {
					// Otherwise the after-goal phase starts with its timer reset to 0; racing mode
					// skips this, so play goes on.
					isAfterGoal = true;
					afterGoalTimer = 0;
			}
		}
		
		// Racing plays no whistle. Otherwise the whistle plays locally, and the server relays it
		// with RPC "U" and an AudioSoundCode, then sends RPC "X" with scorerName.
		if (!isRacing) {
			if (isAfterGame)
				StartCoroutine (AudioManager.instance.PlaySound (AudioManager.instance.soundWhistleGameEnd, Vector3.zero, 1f));
			else
				StartCoroutine (AudioManager.instance.PlaySound (AudioManager.instance.soundWhistleGoal, Vector3.zero, 1f));
			
			if (Network.isServer) {
				if (isAfterGame)
					NetworkManager.instance.networkView2.RPC ("U", RPCMode.Others, (int)AudioSoundCode.SoundWhistleGameEnd, Vector3.zero, 1f);
				else
					NetworkManager.instance.networkView2.RPC ("U", RPCMode.Others, (int)AudioSoundCode.SoundWhistleGoal, Vector3.zero, 1f);
				
				NetworkManager.instance.networkView2.RPC ("X", RPCMode.Others, scorerName);
			}
		}
		
		// LMS zeroes both scores after the limit check, so that check sees the new score but
		// SyncScores sends 0-0.
		if (isLMS) {
			scoreRed = 0;
			scoreBlue = 0;
		}
		
		// This runs after every flag change above, so peers receive isAfterGoal and isAfterGame
		// together with the score.
		SyncScores ();
		
		if (!isRacing)
			SyncTime ();
		
		// On the listed snow stadiums, chosen by name, a bell sound plays at 0.25 volume and the
		// server relays it with RPC "U".
		if (StaticVariables.stadiums [instance.currentStadiumIndex] == "Small Snow" || StaticVariables.stadiums [instance.currentStadiumIndex] == "Classic Snow" || StaticVariables.stadiums [instance.currentStadiumIndex] == "Big Snow" || StaticVariables.stadiums [instance.currentStadiumIndex] == "Huge Snow" || StaticVariables.stadiums [instance.currentStadiumIndex] == "Ping Pong Snow" || StaticVariables.stadiums [instance.currentStadiumIndex] == "PPong C Snow") {
			StartCoroutine (AudioManager.instance.PlaySound (AudioManager.instance.soundJingleBells, Vector3.zero, 0.25f));

			if (Network.isServer)
				NetworkManager.instance.networkView2.RPC ("U", RPCMode.Others, (int)AudioSoundCode.SoundJingleBells, Vector3.zero, 0.25f);
		}
		
		// The full stats sync follows one second later; in racing it runs only when the match has
		// ended.
		if (!isRacing || isAfterGame) {
			yield return (new WaitForSeconds (1f));
			
			StartCoroutine (StatsManager.instance.SyncStats (false));
		}
	}
	
	
	/// <summary>
	/// Broadcast form: a default NetworkPlayer with onePlayer set to false sends to all other
	/// peers.
	/// </summary>
	public virtual void SyncScores ()
	{
		SyncScores (new NetworkPlayer (), false);
	}

	/// <summary>
	/// On the server, sends RPC "S" with seven values to one player or to all others. While
	/// recording, it also stores the same seven values in the same order as a Scores replay
	/// function. RPC arguments are positional, so any added field has to go into both lists at the
	/// same place.
	/// </summary>
	public virtual void SyncScores (NetworkPlayer player, bool onePlayer)
	{
		if (Network.isServer) {
			if (onePlayer)
				NetworkManager.instance.networkView2.RPC ("S", player, scoreRed, scoreBlue, isAfterGoal, isAtCenter, isAfterGame, isOvertime, lastGoalRed);
			else
				NetworkManager.instance.networkView2.RPC ("S", RPCMode.Others, scoreRed, scoreBlue, isAfterGoal, isAtCenter, isAfterGame, isOvertime, lastGoalRed);
		}
		
		if (ReplayManager.instance.isRecording) {
			CReplayFunc replayFunc = new CReplayFunc ((byte)ReplayFunctionCode.Scores);
			replayFunc.@params.Add ((object)(scoreRed));
			replayFunc.@params.Add ((object)(scoreBlue));
			replayFunc.@params.Add ((object)(isAfterGoal));
			replayFunc.@params.Add ((object)(isAtCenter));
			replayFunc.@params.Add ((object)(isAfterGame));
			replayFunc.@params.Add ((object)(isOvertime));
			replayFunc.@params.Add ((object)(lastGoalRed));
			ReplayManager.instance.AddReplayFunc (replayFunc);
		}
	}
	
	public virtual void SyncTime ()
	{
		SyncTime (new NetworkPlayer (), false);
	}

	/// <summary>
	/// Sends the match time from the server. In racing, once rankings are done, RPC "AA" also
	/// carries a per-player rank array; otherwise RPC "T" sends only the time. The replay entry
	/// stores only the time.
	/// </summary>
	public virtual void SyncTime (NetworkPlayer player, bool onePlayer)
	{
		if (Network.isServer) {
			if (instance.isRacing && StatsManager.instance.rankingsDone) {
				// Taking bestRanking[i] as the player slot at position i, this inverts it into
				// rankedPlayers[slot] = position. For example, bestRanking = {2, 0, 1} gives
				// rankedPlayers = {1, 2, 0}. Positions are stored as bytes.
				byte[] rankedPlayers = new byte[StatsManager.instance.statPlayers.length];
				
				for (int i=0; i<StatsManager.instance.statPlayers.length; i++)
					rankedPlayers [StatsManager.instance.bestRanking [i]] = (byte)i;
				
				if (onePlayer)
					NetworkManager.instance.networkView2.RPC ("AA", player, time, rankedPlayers);
				else
					NetworkManager.instance.networkView2.RPC ("AA", RPCMode.Others, time, rankedPlayers);
			} else {
				if (onePlayer)
					NetworkManager.instance.networkView2.RPC ("T", player, time);
				else
					NetworkManager.instance.networkView2.RPC ("T", RPCMode.Others, time);
			}
		}
		
		if (ReplayManager.instance.isRecording) {
			CReplayFunc replayFunc = new CReplayFunc ((byte)ReplayFunctionCode.Time);
			replayFunc.@params.Add ((object)(time));
			ReplayManager.instance.AddReplayFunc (replayFunc);
		}
	}
	
	/// <summary>
	/// Coroutine wrapper that sends the time to one player; the 0.2 s wait comes after the send and
	/// only delays the end of the coroutine.
	/// </summary>
	public virtual IEnumerator SyncTimeFunction (NetworkPlayer networkPlayer)
	{
		SyncTime (networkPlayer, true);
		
		yield return (new WaitForSeconds (0.2f));
	}
	
	
	/// <summary>
	/// Sends each existing remote player the red shirt (team 0) and then the blue shirt (team 1),
	/// each with its code and set number 1 or 2. There is a 0.2 s gap between players and 1 s
	/// between the two passes. The local player (networkPlayer equal to Network.player) is skipped.
	/// It must run through StartCoroutine.
	/// </summary>
	public virtual IEnumerator SyncShirts ()
	{
		for (int i=0; i<players.Length; i++) {
			if (players [i].exist && players[i].networkPlayer != Network.player) {
				NetworkManager.instance.networkView2.RPC ("B", players [i].networkPlayer, 0, instance.teamRedShirtCode, (instance.teamRedShirtFirstSet ? 1 : 2));
				
				yield return (new WaitForSeconds (0.2f));
			}
		}
		
		yield return (new WaitForSeconds (1f));
		
		for (int i=0; i<players.Length; i++) {
			if (players [i].exist && players[i].networkPlayer != Network.player) {
				NetworkManager.instance.networkView2.RPC ("B", players [i].networkPlayer, 1, instance.teamBlueShirtCode, (instance.teamBlueShirtFirstSet ? 1 : 2));
				
				yield return (new WaitForSeconds (0.2f));
			}
		}
	}
	
	/// <summary>
	/// Filters a chat line before passing it to the menu's chat. On the server, black colour codes
	/// are removed unless the line is a system line (empty name) or comes from a logged-in player
	/// with proLevel above 0. Lines from muted or not-logged-in players are dropped, while names
	/// not found by FindPlayerByNick are never muted here.
	/// </summary>
	public virtual void AddToChat (string message, string playerName, bool teamOnly, bool clearInput, bool saveToReplay)
	{
		int playerIndex = FindPlayerByNick (playerName);
		bool removeBlackColor;
		
		if (Network.isServer) {
			removeBlackColor = false;
			
			// An empty name short-circuits both tests, so players[playerIndex] is read only for a
			// found index.
			if (playerName == string.Empty || playerIndex >= 0) {
				if (playerName == string.Empty || (players[playerIndex].basPlayer.loginStatus == LoginStatus.Logged && players[playerIndex].basPlayer.proLevel > 0))
					removeBlackColor = true;
			}
			
			//only the server removes ^0, since the GUI doesn't support 100% black
			if (!removeBlackColor) {
				playerName = StaticVariables.RemoveBlackColor (playerName);
				message = StaticVariables.RemoveBlackColor (message);
			}
		}
		
		bool isMuted = false;
		
		// Either a non-zero muteList entry or a login status other than Logged hides the line.
		if (playerIndex >= 0) {
			if (muteList [playerIndex] != 0)
				isMuted = true;
			
			if (players [playerIndex].basPlayer.loginStatus != LoginStatus.Logged)
				isMuted = true;
		}
		
		if (!isMuted)
			menuGameComponent.AddToChat (message, playerName, teamOnly, clearInput, saveToReplay);
	}
	
	/// <summary>
	/// Applies a pause state on this peer; it does nothing outside Play or after the match.
	/// countdownTimer 0 starts the countdown and plays the bell, while -1 keeps a plain pause with
	/// no countdown.
	/// </summary>
	public virtual void SetPause (bool pause, int playerIndex, float countdownTimer)
	{
		if (gameStatus == GameStatus.Play && !isAfterGame) {
			if (pause && playerIndex >= 0) {
				// Blame and the pause count change only for a new pause or when a countdown is
				// running (timer >= 0). An admin's pause belongs to Team.None and uses none of
				// their pause allowance.
				if (!isPaused || (pauseCountdownTimer >= 0)) {
					if (players [playerIndex].isAdmin) {
						pausedTeam = Team.None;
					} else {
						pausedTeam = players [playerIndex].team;
						instance.players [playerIndex].pauseUsed = (instance.players [playerIndex].pauseUsed + 1);
					}
				}
			}
			
			// A negative playerIndex records Team.Spec as the pausing side.
			if (pause && playerIndex < 0)
				pausedTeam = Team.Spec;
			
			isPaused = pause;
			pausedPlayerIndex = playerIndex;
			pauseCountdownTimer = countdownTimer;
			
			if (isPaused && pauseCountdownTimer == 0)
				StartCoroutine (AudioManager.instance.PlaySound (AudioManager.instance.countdownBell, Vector3.zero, 1f, true));
			
			if (Network.isServer)
				NetworkManager.instance.networkView2.RPC ("Z", RPCMode.Others, pause, playerIndex, countdownTimer);
            
            // Replay function
            if (ReplayManager.instance.isRecording) {
				// Parameters are stored in argument order: pause, playerIndex, countdownTimer.
				CReplayFunc replayFunc = new CReplayFunc ((byte)ReplayFunctionCode.Pause);
				replayFunc.@params.Add ((object)(pause));
				replayFunc.@params.Add ((object)(playerIndex));
				replayFunc.@params.Add ((object)(countdownTimer));
				ReplayManager.instance.AddReplayFunc (replayFunc);
			}
		}
	}

	/// <summary>
	/// Handles the local pause key. Replay playback and ranking games cannot be paused, and
	/// spectators who are not admins are ignored. A non-client calls SetPause directly, while a
	/// client asks the server through RequestSetPause, subject to admin rights, dedicated-room
	/// limits and which team paused.
	/// </summary>
	public virtual void PauseHelper ()
	{
		if (ReplayManager.instance.isPlaying) {
			return;
		}

		if (instance.isRanking || isTeamRanking) {
			AddToChat ("^0You can not pause ranking games.", String.Empty, false, false, false);
			return;
		} else {
			if (localPlayer.team == Team.Spec && !localPlayer.isAdmin)
				return;
			
			float countdownTimer;
			
			// Cases: not paused gives -1. Paused with no countdown (timer -1) gives 0, which
			// starts the countdown. Paused with a countdown inside [0, pauseCountdownDuration)
			// gives -1, which cancels it back to a plain pause.
			if (isPaused) {
				if (pauseCountdownTimer >= 0 && pauseCountdownTimer < StaticVariables.pauseCountdownDuration)
					countdownTimer = -1;
				else
					countdownTimer = 0;
			} else {
				countdownTimer = -1;
			}
			
			// The client request sends only !isPaused; the countdownTimer computed above is used
			// only on the non-client path.
			if (Network.isClient) {
				if (!isPaused) {
					// Pausing needs admin rights, or in a dedicated room a Red or Blue player
					// whose pauseUsed is below pauseLimit; e.g. with a limit of 2 and 2 already
					// used, the request is refused with a message. Non-dedicated rooms refuse
					// without a message.
					if (localPlayer.isAdmin || (StaticVariables.roomIsDedicated && localPlayer.pauseUsed < StaticVariables.pauseLimit && (localPlayer.team == Team.Red || localPlayer.team == Team.Blue)))
						NetworkManager.instance.networkView1.RPC ("RequestSetPause", RPCMode.Server, !isPaused);
					else if (StaticVariables.roomIsDedicated)
						AddToChat ("^0Your pause limit is " + StaticVariables.pauseLimit + ", you can not pause anymore.", String.Empty, false, false, false);
				} else {
					// Unpausing needs admin rights, or in a dedicated room membership of the team
					// that paused.
					if (localPlayer.isAdmin || (StaticVariables.roomIsDedicated && instance.pausedTeam == localPlayer.team && (localPlayer.team == Team.Red || localPlayer.team == Team.Blue)))
						NetworkManager.instance.networkView1.RPC ("RequestSetPause", RPCMode.Server, !isPaused);
					else if (instance.pausedTeam == Team.Red || instance.pausedTeam == Team.Blue) {
						if (StaticVariables.roomIsDedicated)
							AddToChat ("^0Only players from " + (instance.pausedTeam == Team.Red ? redNameInfo.name : blueNameInfo.name) + " team can unpause the game.", String.Empty, false, false, false);
					} else
					if (StaticVariables.roomIsDedicated)
						AddToChat ("^0Only admin can unpause the game.", String.Empty, false, false, false);
				}
			} else {
				// The non-client path always passes pause as true, so repeated presses change only
				// the countdown state through countdownTimer.
				SetPause (true, localPlayerIndex, countdownTimer);
			}
		}
	}
	
	/// <summary>
	/// Coroutine that opens or closes the in-game menu; on a dedicated instance it is always closed
	/// and set to Main. The flag and the menu state change at once, but the menu object is switched
	/// on or off only after the current frame ends.
	/// </summary>
	public virtual IEnumerator SetMenu (bool open, MenuGameState menuState)
	{
		if (GlobalManager.instance.isDedicated) {
			open = false;
			menuState = MenuGameState.Main;
		}
		
		isMenuOpened = open;
		menuGameComponent.menuState = menuState;
		
		if (open) {
			yield return new WaitForEndOfFrame();
			menuObject.SetActiveRecursively (true);
		} else {
			yield return new WaitForEndOfFrame();
			menuObject.SetActiveRecursively (false);
		}
	}
	
	/// <summary>
	/// Wraps the angle by at most one turn and then clamps it. For example, -370 becomes -10, and
	/// with min -80 and max 80 it stays -10.
	/// </summary>
	public virtual float ClampAngle (float angle, float min, float max)
	{
		if (angle < -360)
			angle += 360.0f;
		
		if (angle > 360)
			angle -= 360.0f;
		
		return (Mathf.Clamp (angle, min, max));
	}

	/// <summary>
	/// Server only: turns the network view scope of player index off for every other existing
	/// player. Slot 0 is excluded on both sides. The index checks do not depend on i, so an index
	/// of 0 does nothing.
	/// </summary>
	public virtual void ServerOnlyScopeNewViewID (int index)
	{
		if (Network.isServer) {
			for (int i=0; i<players.Length; i++) {
				if (players [index].exist && players [index].@object && players [index].@object.GetComponent<NetworkView>() && players [i].exist && index != i && index != 0 && i != 0) {
					players [index].@object.GetComponent<NetworkView>().SetScope (instance.players [i].networkPlayer, false);
				}
			}
		}
	}

	/// <summary>
	/// Reverse direction: turns every other existing player's view scope off for player index,
	/// again leaving slot 0 out.
	/// </summary>
	public virtual void ServerOnlyScopeNewConnection (int index)
	{
		if (Network.isServer) {
			for (int i=0; i<players.Length; i++) {
				if (players [i].exist && players [i].@object && players [i].@object.GetComponent<NetworkView>() && players [index].exist && index != i && index != 0 && i != 0) {
					players [i].@object.GetComponent<NetworkView>().SetScope (players [index].networkPlayer, false);
				}
			}
		}
	}

	/// <summary>
	/// Turns off, for the new connection, every view except its own and slot 0's, then disables
	/// receiving group 2 from that connection.
	/// </summary>
	public virtual void FirstServerOnlyScopeForAll (NetworkPlayer newPlayer)
	{
		if (Network.isServer) {
			for (int i=0; i<players.Length; i++) {
				if (players [i].exist && players [i].@object && players [i].@object.GetComponent<NetworkView>() && players[i].networkPlayer != newPlayer && i!=0) {
					players [i].@object.GetComponent<NetworkView>().SetScope (newPlayer, false);
				}
			}
			Network.SetReceivingEnabled (newPlayer, 2, false);
		}
	}
	
	/// <summary>
	/// Stores editBallString in PlayerPrefs and then delegates to GlobalManager; LoadOptions runs
	/// the same two steps in reverse order.
	/// </summary>
	public virtual void SaveOptions ()
	{
		PlayerPrefs.SetString ("editBallString", editBallString);
		
		GlobalManager.instance.SaveOptions ();
	}
	
	public virtual void LoadOptions ()
	{
		GlobalManager.instance.LoadOptions ();
		
		// Falls back to an empty string when nothing has been saved.
		editBallString = PlayerPrefs.GetString ("editBallString", string.Empty);
	}
	
	/// <summary>
	/// IMGUI chat box, so it must be called from OnGUI. Up and Down browse chatArchiveInput, where
	/// slot 0 holds the current draft. Enter runs the spam check, then archives the text and passes
	/// it to ParseChatService. Enter or Escape closes the box.
	/// </summary>
	public virtual void GameChatInput (Rect rect)
	{
		GUI.Box (rect, string.Empty, "BoxBlack");

		bool textComplete = true;
		
		GUILayout.BeginArea (new Rect (rect.x + 4, rect.y, rect.width - 8, rect.height));
		
		bool keyDown = false;
		
		if (Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.UpArrow && GUI.GetNameOfFocusedControl () == "message2") {
			// Up moves only while the next slot exists and is not empty. When it leaves index 0,
			// the draft is first saved into slot 0 so Down can bring it back. For example, at
			// index 0 with draft "hi" and an archive of {"", "a"}, slot 0 becomes "hi", the index
			// becomes 1 and the field shows "a".
			if ((instance.chatArchiveInputCurrent < instance.chatArchiveInput.Length-1) && instance.chatArchiveInput [instance.chatArchiveInputCurrent + 1] != string.Empty) {
				if (instance.chatArchiveInputCurrent == 0)
					instance.chatArchiveInput [instance.chatArchiveInputCurrent] = gameChatInput;

				instance.chatArchiveInputCurrent++;
				gameChatInput = instance.chatArchiveInput [instance.chatArchiveInputCurrent];
			}
			
			keyDown = true;
		}
		else if (Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.DownArrow && GUI.GetNameOfFocusedControl () == "message2") {
			if (instance.chatArchiveInputCurrent > 0) {
				instance.chatArchiveInputCurrent--;
				gameChatInput = instance.chatArchiveInput [instance.chatArchiveInputCurrent];
			}
			
			keyDown = true;
		}
		
		// Sending needs the named field focused and non-empty text; if CheckSpamProtection returns
		// false, textComplete stays false and the text is kept.
		if (Event.current.type == EventType.KeyDown && (Event.current.keyCode == KeyCode.KeypadEnter || Event.current.keyCode == KeyCode.Return) && GUI.GetNameOfFocusedControl () == "message2" && gameChatInput != string.Empty)
		{
			textComplete = CheckSpamProtection ();

			if (textComplete) {
				instance.AddChatArchiveInput (gameChatInput);
			
				ParseChatService (gameChatInput);
				gameChatInput = string.Empty;
				isGameChatOpened = false;
			}
		}
		
		// Closes on Enter or Escape unless a send was just blocked. Input.GetKey also catches a
		// held Enter, and an empty field simply closes.
		if (Input.GetKey (KeyCode.Return) || Input.GetKey (KeyCode.KeypadEnter) || (Event.current.type == EventType.KeyDown && (Event.current.keyCode == KeyCode.KeypadEnter || Event.current.keyCode == KeyCode.Return || Event.current.keyCode == KeyCode.Escape))) {
			if (textComplete) {
				gameChatInput = string.Empty;
				isGameChatOpened = false;
			}
		}
			
		// The name tags the next control, which the focus checks above compare against.
		GUI.SetNextControlName ("message2");
		// maxLength stops typing beyond StaticVariables.chatLengthMax characters.
		gameChatInput = GUILayout.TextField (gameChatInput, StaticVariables.chatLengthMax, "GameChatInput");
		
		GUILayout.EndArea ();
		
		TextEditor editor;
		
		// Focus is asked for on each event until a Repaint event clears the flag.
		if (setMessageFieldFocus) {
			GUI.FocusControl ("message2");
			
			if (Event.current.type.Equals (EventType.Repaint))
				setMessageFieldFocus = false;
			
			editor = GUIUtility.GetStateObject (typeof(TextEditor), GUIUtility.keyboardControl) as TextEditor;
			
			// When the field was filled with "/t ", the cursor and selection move to the end so
			// that typing continues after that prefix.
			if (gameChatInput == "/t " && editor.content.text == gameChatInput) {
				editor.cursorIndex = editor.content.text.Length;
				editor.selectIndex = editor.content.text.Length;
			}
		}
		
		// After Up or Down replaced the text, the cursor moves to the end once the editor holds
		// the new text.
		editor = GUIUtility.GetStateObject (typeof(TextEditor), GUIUtility.keyboardControl) as TextEditor;
		
		if (keyDown && editor.content.text == gameChatInput) {
			editor.cursorIndex = editor.content.text.Length;
			editor.selectIndex = editor.content.text.Length;
		}
	}

}
