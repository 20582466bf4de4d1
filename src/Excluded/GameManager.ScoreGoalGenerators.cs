// Not built: ScoreGoalGenerator, SyncTimeGenerator and ManOfTheMatchGenerator, second copies of GameManager.AddScore (GameManager.ScoreAndSync.cs), SyncTimeFunction (GameManager.ScoreAndSync.cs) and AddToChatManOfTheMatch (GameManager.ZonesAndBasketball.cs).
using Boo.Lang;
using UnityEngine;
using Object = System.Object;

public partial class GameManager : MonoBehaviour
{
	/// <summary>
	/// Coroutine body that applies one goal for the given team to the shared GameManager state;
	/// GetEnumerator returns a fresh Run on each call, so every enumeration repeats the whole goal
	/// handling.
	/// </summary>
	internal sealed class ScoreGoalGenerator : GenericGenerator<WaitForSeconds>
	{
		internal Team team;

		internal GameManager gameManager;

		public ScoreGoalGenerator(Team team, GameManager self_)
		{
			this.team = team;
			gameManager = self_;
		}

		public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return Run();
		}

		private System.Collections.Generic.IEnumerator<WaitForSeconds> Run()
		{
			// Returns with no change while a game or goal is already being resolved or play is not
			// running, so a second goal trigger during the after-goal pause adds nothing.
			if (gameManager.isAfterGame || gameManager.isAfterGoal || gameManager.gameStatus != GameStatus.Play)
			{
				yield break;
			}
			// Only a non-client outside replay playback resets the zones.
			if (GameManager.instance.isZones && !Network.isClient && !ReplayManager.instance.isPlaying)
			{
				GameManager.instance.SetZones(-1, false);
			}
			gameManager.lastGoalTime = Time.unscaledTime;
			string suffix = string.Empty;
			// For a team other than Red or Blue no score changes and scorerName keeps its previous
			// value for the steps below.
			if (team == Team.Red)
			{
				// Basketball adds dartsScore points; a suffix is appended to the scorer name only
				// for 2 or 3, and the stats get the same point count.
				if (gameManager.isBasketball)
				{
					gameManager.scoreRed += gameManager.dartsScore;
					gameManager.lastGoalRed = true;
					if (gameManager.dartsScore == 2)
					{
						suffix = " ^0(^22^0)";
					}
					else if (gameManager.dartsScore == 3)
					{
						suffix = " ^0(^13^0)";
					}
					gameManager.scorerName = gameManager.lastTouchPlayerRedName + suffix;
					gameManager.StartCoroutine(StatsManager.instance.AddGoal(team, gameManager.dartsScore));
				}
				else if (StaticVariables.stadiums[gameManager.currentStadiumIndex] == "Darts" || StaticVariables.stadiums[gameManager.currentStadiumIndex] == "Darts Ping Pong" || StaticVariables.stadiums[gameManager.currentStadiumIndex] == "Darts 3 Balls")
				{
					gameManager.scoreRed += gameManager.dartsScore;
					gameManager.lastGoalRed = true;
					if (gameManager.dartsScore == 1)
					{
						suffix = " ^0(^31^0)";
					}
					else if (gameManager.dartsScore == 3)
					{
						suffix = " ^0(^63^0)";
					}
					else if (gameManager.dartsScore == 5)
					{
						suffix = " ^0(^45^0)";
					}
					else if (gameManager.dartsScore == 7)
					{
						suffix = " ^0(^77^0)";
					}
					else if (gameManager.dartsScore == 10)
					{
						suffix = " ^0(^1!!! 10 !!!^0)";
					}
					gameManager.scorerName = gameManager.lastTouchPlayerRedName + suffix;
					gameManager.StartCoroutine(StatsManager.instance.AddGoal(team, gameManager.dartsScore));
				}
				else
				{
					// Every other stadium counts exactly one point per goal.
					gameManager.scoreRed++;
					gameManager.lastGoalRed = true;
					gameManager.scorerName = gameManager.lastTouchPlayerRedName;
					gameManager.StartCoroutine(StatsManager.instance.AddGoal(team, 1));
				}
			}
			else if (team == Team.Blue)
			{
				if (gameManager.isBasketball)
				{
					gameManager.scoreBlue += gameManager.dartsScore;
					gameManager.lastGoalRed = false;
					if (gameManager.dartsScore == 2)
					{
						suffix = " ^0(^22^0)";
					}
					else if (gameManager.dartsScore == 3)
					{
						suffix = " ^0(^13^0)";
					}
					gameManager.scorerName = gameManager.lastTouchPlayerBlueName + suffix;
					gameManager.StartCoroutine(StatsManager.instance.AddGoal(team, gameManager.dartsScore));
				}
				else if (StaticVariables.stadiums[gameManager.currentStadiumIndex] == "Darts" || StaticVariables.stadiums[gameManager.currentStadiumIndex] == "Darts Ping Pong" || StaticVariables.stadiums[gameManager.currentStadiumIndex] == "Darts 3 Balls")
				{
					gameManager.scoreBlue += gameManager.dartsScore;
					gameManager.lastGoalRed = false;
					if (gameManager.dartsScore == 1)
					{
						suffix = " ^0(^31^0)";
					}
					else if (gameManager.dartsScore == 3)
					{
						suffix = " ^0(^63^0)";
					}
					else if (gameManager.dartsScore == 5)
					{
						suffix = " ^0(^45^0)";
					}
					else if (gameManager.dartsScore == 7)
					{
						suffix = " ^0(^77^0)";
					}
					else if (gameManager.dartsScore == 10)
					{
						suffix = " ^0(^1!!! 10 !!!^0)";
					}
					gameManager.scorerName = gameManager.lastTouchPlayerBlueName + suffix;
					gameManager.StartCoroutine(StatsManager.instance.AddGoal(team, gameManager.dartsScore));
				}
				else
				{
					gameManager.scoreBlue++;
					gameManager.lastGoalRed = false;
					gameManager.scorerName = gameManager.lastTouchPlayerBlueName;
					gameManager.StartCoroutine(StatsManager.instance.AddGoal(team, 1));
				}
			}
			// The scorer name goes into the replay as function 10 only when it is non-empty.
			if (ReplayManager.instance.isRecording && gameManager.scorerName != string.Empty)
			{
				CReplayFunc replayFunc = new CReplayFunc(10);
				replayFunc.@params.Add(gameManager.scorerName);
				ReplayManager.instance.AddReplayFunc(replayFunc);
			}
			// In overtime any goal ends the game at once, whatever the score; the server announces
			// the result and the man of the match.
			if (gameManager.isOvertime)
			{
				gameManager.isAfterGame = true;
				if (Network.isServer)
				{
					if (gameManager.scoreRed > gameManager.scoreBlue)
					{
						gameManager.AddCommandToChatAtServer("^1Red Wins!");
					}
					else if (gameManager.scoreRed < gameManager.scoreBlue)
					{
						gameManager.AddCommandToChatAtServer("^3Blue Wins!");
					}
					else
					{
						gameManager.AddCommandToChatAtServer("^0Tie!");
					}
					gameManager.StartCoroutine(gameManager.AddToChatManOfTheMatch());
				}
				if (!Network.isClient && !ReplayManager.instance.isPlaying)
				{
					StatsManager.instance.EndGame();
				}
			}
			else
			{
				// A scoreLimit of 0 or less disables the limit; with a limit of 5, Red going from
				// 4 to 5 ends the game even if Blue also has 5, which the server announces as a
				// tie.
				if (gameManager.scoreLimit > 0 && (gameManager.scoreRed >= gameManager.scoreLimit || gameManager.scoreBlue >= gameManager.scoreLimit))
				{
					gameManager.isAfterGame = true;
					if (Network.isServer)
					{
						if (gameManager.scoreRed > gameManager.scoreBlue)
						{
							gameManager.AddCommandToChatAtServer("^1Red Wins!");
						}
						else if (gameManager.scoreRed < gameManager.scoreBlue)
						{
							gameManager.AddCommandToChatAtServer("^3Blue Wins!");
						}
						else
						{
							gameManager.AddCommandToChatAtServer("^0Tie!");
						}
						gameManager.StartCoroutine(gameManager.AddToChatManOfTheMatch());
					}
					if (!Network.isClient && !ReplayManager.instance.isPlaying)
					{
						StatsManager.instance.EndGame();
					}
				}
				else if (!gameManager.isRacing)
				{
					gameManager.isAfterGoal = true;
					gameManager.afterGoalTimer = 0;
				}
			}
			// The same whistle choice is sent to the other peers through RPC U, followed by the
			// scorer name through RPC X.
			if (!gameManager.isRacing)
			{
				if (gameManager.isAfterGame)
				{
					gameManager.StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.soundWhistleGameEnd, Vector3.zero, 1.0f));
				}
				else
				{
					gameManager.StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.soundWhistleGoal, Vector3.zero, 1.0f));
				}
				if (Network.isServer)
				{
					if (gameManager.isAfterGame)
					{
						NetworkManager.instance.networkView2.RPC("U", RPCMode.Others, new object[3]
						{
							15,
							Vector3.zero,
							1.0f
						});
					}
					else
					{
						NetworkManager.instance.networkView2.RPC("U", RPCMode.Others, new object[3]
						{
							14,
							Vector3.zero,
							1.0f
						});
					}
					NetworkManager.instance.networkView2.RPC("X", RPCMode.Others, gameManager.scorerName);
				}
			}
			// Last-man-standing clears both scores only after the end-of-game check and the
			// announcements above have used them.
			if (gameManager.isLMS)
			{
				gameManager.scoreRed = 0;
				gameManager.scoreBlue = 0;
			}
			// Scores are always synced; the time is synced only outside racing.
			gameManager.SyncScores();
			if (!gameManager.isRacing)
			{
				gameManager.SyncTime();
			}
			// Snow stadiums also play jingle bells at volume 0.25 and mirror it to the other peers
			// with sound id 9.
			if (StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] == "Small Snow" || StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] == "Classic Snow" || StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] == "Big Snow" || StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] == "Huge Snow" || StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] == "Ping Pong Snow" || StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] == "PPong C Snow")
			{
				gameManager.StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.soundJingleBells, Vector3.zero, 0.25f));
				if (Network.isServer)
				{
					NetworkManager.instance.networkView2.RPC("U", RPCMode.Others, new object[3]
					{
						9,
						Vector3.zero,
						0.25f
					});
				}
			}
			// A racing goal that does not end the game stops here, skipping the delayed stats
			// sync.
			if (gameManager.isRacing && !gameManager.isAfterGame)
			{
				yield break;
			}
			// Waits one second after the goal before syncing stats with false.
			yield return new WaitForSeconds(1f);
			gameManager.StartCoroutine(StatsManager.instance.SyncStats(false));
		}
	}

	/// <summary>
	/// Coroutine body that syncs the time to a single network player, passing true, and then waits
	/// 0.2 seconds before it finishes; nothing runs after the wait.
	/// </summary>
	internal sealed class SyncTimeGenerator : GenericGenerator<WaitForSeconds>
	{
		internal NetworkPlayer networkPlayer;

		internal GameManager gameManager;

		public SyncTimeGenerator(NetworkPlayer networkPlayer, GameManager self_)
		{
			this.networkPlayer = networkPlayer;
			gameManager = self_;
		}

		public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return Run();
		}

		private System.Collections.Generic.IEnumerator<WaitForSeconds> Run()
		{
			gameManager.SyncTime(networkPlayer, true);
			yield return new WaitForSeconds(0.2f);
		}
	}

	/// <summary>
	/// Coroutine body that waits four seconds, then announces in chat the stats player at the first
	/// index of bestRanking.
	/// </summary>
	internal sealed class ManOfTheMatchGenerator : GenericGenerator<WaitForSeconds>
	{
		internal GameManager gameManager;

		public ManOfTheMatchGenerator(GameManager self_)
		{
			gameManager = self_;
		}

		public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return Run();
		}

		private System.Collections.Generic.IEnumerator<WaitForSeconds> Run()
		{
			yield return new WaitForSeconds(4f);
			// The announcement is skipped unless the stats status is 1 and at least one stat
			// player exists.
			if (StatsManager.instance.status == 1 && StatsManager.instance.statPlayers.length > 0 && StatsManager.instance.statPlayers.length > 0)
			{
				CStatPlayer bestPlayer = StatsManager.instance.statPlayers[StatsManager.instance.bestRanking[0]] as CStatPlayer;
				// Racing announces the top player as the winner instead of man of the match.
				if (gameManager.isRacing)
				{
					gameManager.AddCommandToChatAtServer("^7Winner:^0 " + bestPlayer.nick);
				}
				else
				{
					gameManager.AddCommandToChatAtServer("^7Man of the Match:^0 " + bestPlayer.nick);
				}
			}
		}
	}
}
