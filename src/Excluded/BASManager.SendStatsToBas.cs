/*
 * Coroutine that reports a finished ranked game to the stats server and applies the ranks the
 * server returns. It first checks each player's login hash, the share of logged-in players and the
 * team sizes, and stops with a chat message at the first check that fails. It then posts the
 * scores, the time and per-player fields, together with an SHA-1 signature over the same values
 * wrapped in sw. When the request completes, it parses the reply line by line. On the server, it
 * updates each matched player's rank and pro level and sends the change to the other peers.
 */
using UnityEngine;
using System.Collections;

public partial class BASManager : MonoBehaviour
{
	private IEnumerator SendStatsToBas ()
	{
		// Runs when ranking is on and a rank game id is set; otherwise the coroutine does
		// nothing.
		if (GameManager.instance.isRanking && rankGameID != string.Empty)
		{
			// These resets happen even when a check below later stops the coroutine.
			GameManager.instance.rankingBetweenGamesTimer = 0;
			BAS_ErrorCode = BASErrorCode.None;
			wwwTimer = 0;
			
			var wwwErrorText = string.Empty;
			
			// The two random numbers make each request URL differ.
			var postUrl = basSystemPath + "?o=25&rnd=" + Random.Range(1,100000) + "_" + Random.Range(1,100000) + "&ver=" + version;
			var form = new WWWForm();
			form.AddField("id", rankGameID);
			form.AddField("password", rankGamePassword);
			
			form.AddBinaryData("binary", new byte[1]);
			
			// A goal is credited to the scorer's team when its index is a valid player, to red
			// when the index is -1, and to blue when it is -2. Any other index counts for neither
			// team.
			var goalTime = 0; var scoreRed = 0; var scoreBlue = 0;
			for (var k =0; k < StatsManager.instance.goalTimes.length; k++)
			{
				goalTime = (StatsManager.instance.goalTimes[k] as CGoalTime).index;
				if (goalTime >= 0 && goalTime < StatsManager.instance.statPlayers.length)
				{
					var cStatPlayer = (StatsManager.instance.statPlayers[goalTime] as CStatPlayer);
					if (cStatPlayer.team == Team.Red) scoreRed++;
					else if (cStatPlayer.team == Team.Blue) scoreBlue++;
				}
				else if (goalTime == -1)
				{
					scoreRed++;
				}
				else if (goalTime == -2)
				{
					scoreBlue++;
				}
			}
			
			var cStatPlayer2 = null as CStatPlayer;
			// Each player's stored login hash must equal the hash of the login derived from its
			// nick, wrapped in sw. A single mismatch stops the report.
			for (var ik = 0; ik < StatsManager.instance.statPlayers.length; ik++)
			{
				cStatPlayer2 = (StatsManager.instance.statPlayers[ik] as CStatPlayer);
				if (StaticVariables.Sha1Sum(sw + StaticVariables.NickToLogin(cStatPlayer2.nick) + sw) != cStatPlayer2.loginSha1)
				{
					GameManager.instance.AddCommandToChatAtServer("^0Error (nick mismatch) report to support@stats.example please.");
					yield break;
				}
			}
			
			var loggedCount = 0;
			for (var pk = 0; pk < StatsManager.instance.statPlayers.length; pk++)
			{
				cStatPlayer2 = (StatsManager.instance.statPlayers[pk] as CStatPlayer);
				if (cStatPlayer2.loginStatus == LoginStatus.Logged) loggedCount++;
			}
			// At least 70% of the players must be logged in: 7 of 10 passes and 6 of 10 fails.
			// With no players the ratio is 0/0, which is NaN, so this check fails as well.
			if (StatsManager.instance.statPlayers.length >= 0 && !(loggedCount/(1.0f*StatsManager.instance.statPlayers.length) >= 0.7f))
			{
				GameManager.instance.AddCommandToChatAtServer("^0This game has been not qualified as ranked (too many guests).");
				yield break;
			}
			
			var redTeamCount = 0; var blueTeamCount = 0;
			for (var pk2 = 0; pk2 < StatsManager.instance.statPlayers.length; pk2++)
			{
				cStatPlayer2 = (StatsManager.instance.statPlayers[pk2] as CStatPlayer);
				if (cStatPlayer2.team == Team.Red) redTeamCount++;
				else if (cStatPlayer2.team == Team.Blue) blueTeamCount++;
			}
			// Each team needs at least 3 players. Players on neither team count toward neither.
			if (redTeamCount < 3 || blueTeamCount < 3)
			{
				GameManager.instance.AddCommandToChatAtServer("^0This game has been not qualified as ranked (not enough players were playing).");
				yield break;
			}
			
			form.AddField("stats_score_red", (int)StatsManager.instance.redScore);
			form.AddField("stats_score_blue", (int)StatsManager.instance.blueScore);
			form.AddField("stats_time", (int)StatsManager.instance.timeLimit);
			form.AddField("stats_players_length", StatsManager.instance.statPlayers.length);
			
			// wwwErrorText collects the sent values one per line, in field order. The sw signature
			// covers only what is appended here and in this order.
			wwwErrorText = wwwErrorText + "\n" + StatsManager.instance.redScore;
			wwwErrorText = wwwErrorText + "\n" + StatsManager.instance.blueScore;
			wwwErrorText = wwwErrorText + "\n" + StatsManager.instance.timeLimit;
			wwwErrorText = wwwErrorText + "\n" + StatsManager.instance.statPlayers.length;
			for (var i = 0; i < StatsManager.instance.statPlayers.length; i++)
			{
				cStatPlayer2 = (StatsManager.instance.statPlayers[i] as CStatPlayer);
				form.AddField("stats_players_nick_" + i, cStatPlayer2.nick);
				form.AddField("stats_players_logged_" + i, cStatPlayer2.loginStatus == LoginStatus.Logged ? 1 : 0);
				// Any team other than Red is sent as Blue.
				form.AddField("stats_players_team_" + i, cStatPlayer2.team == Team.Red ? "Red" : "Blue");
				// int.Parse throws if a player's time is not an integer string, which ends the
				// coroutine before anything is sent.
				form.AddField("stats_players_time_" + i, int.Parse(cStatPlayer2.time));
				form.AddField("stats_players_rageQuit_" + i, cStatPlayer2.rankRageQuit ? 1: 0);
				
				wwwErrorText = wwwErrorText + "\n" + cStatPlayer2.nick;
				wwwErrorText = wwwErrorText + "\n" + (cStatPlayer2.loginStatus == LoginStatus.Logged ? 1 : 0);
				wwwErrorText = wwwErrorText + "\n" + (cStatPlayer2.team == Team.Red ? "Red" : "Blue");
				wwwErrorText = wwwErrorText + "\n" + int.Parse(cStatPlayer2.time);
				wwwErrorText = wwwErrorText + "\n" + (cStatPlayer2.rankRageQuit ? 1 : 0);
			}
			
			var sw2 = StaticVariables.Sha1Sum(sw + wwwErrorText + sw);
			form.AddField("sw", sw2);
			
			var www = new WWW(postUrl, form);
			yield return www;
			
			// A transport error only sets the WWWFail bit and posts no chat message.
			if (www.error != null) BAS_ErrorCode |= BASErrorCode.WWWFail;
			else
			{
				wwwErrorText = string.Empty;
				var line = www.text.Split("\n"[0]);
				// The reply is split on newlines. Codes 3 and 6 post a not-qualified message, code
				// 4 posts nothing, and any other code posts the code followed by the full reply.
				if (line.Length > 0)
				{
					// Code 0 is followed by a count, then one login line, rank line and pro-level
					// line per player. A triple is read only while three more lines remain, and
					// the index advances by three each time. An unparsable count becomes 0, so
					// nothing is read. Logins that match no current player are skipped, and only
					// the server applies and broadcasts the new values.
					if (line[0] == "0")
					{
						if (line.Length >= 2)
						{
							var numOfTransferred = 0;
							int.TryParse(line[1], out numOfTransferred);
							var count = 2;
							var login = null as string;
							var rank = 0;
							var proLvl = 0;
							for (var i = 0; i < numOfTransferred; i ++)
							{
								if (line.Length >= (count + 3))
								{
									login = line[count ++];
									rank = -1;
									int.TryParse(line[count ++], out rank);
									proLvl = -1;
									int.TryParse(line[count ++], out proLvl);
									
									var playerIndex = GameManager.instance.FindPlayerByLogin(login);
									if (playerIndex >= 0)
									{
										if (Network.isServer)
										{
											GameManager.instance.ChangeNickAt(playerIndex, GameManager.instance.players[playerIndex].basPlayer.nickColors, GameManager.instance.players[playerIndex].basPlayer.currentTagColors, GameManager.instance.players[playerIndex].countryCode, GameManager.instance.players[playerIndex].basPlayer.rank, GameManager.instance.players[playerIndex].basPlayer.loginStatus, GameManager.instance.players[playerIndex].basPlayer.proLevel, rank, proLvl, GameManager.instance.players[playerIndex].basPlayer.fieldPosition, GameManager.instance.players[playerIndex].basPlayer.status, GameManager.instance.players[playerIndex].basPlayer.shirtGrass, GameManager.instance.players[playerIndex].basPlayer.shirtNet);
											NetworkManager.instance.networkView2.RPC("N", RPCMode.Others, new object[] { playerIndex, GameManager.instance.players[playerIndex].basPlayer.nickColors, GameManager.instance.players[playerIndex].basPlayer.currentTagColors, GameManager.instance.players[playerIndex].countryCode, (int)GameManager.instance.players[playerIndex].basPlayer.rank, (int)GameManager.instance.players[playerIndex].basPlayer.loginStatus, GameManager.instance.players[playerIndex].basPlayer.proLevel, rank, proLvl, (int)GameManager.instance.players[playerIndex].basPlayer.fieldPosition, (int)GameManager.instance.players[playerIndex].basPlayer.status, GameManager.instance.players[playerIndex].basPlayer.shirtGrass, GameManager.instance.players[playerIndex].basPlayer.shirtNet });
										}
									}
								}
							}
						}
					}
					else if (line[0] == "3") GameManager.instance.AddCommandToChatAtServer("^0This game has been not qualified as ranked.");
					else if (line[0] == "6") GameManager.instance.AddCommandToChatAtServer("^0This game has been not qualified as ranked (too many guests).");
					else if (line[0] != "4") GameManager.instance.AddCommandToChatAtServer("^0Error " + line[0] + www.text + ", report to support@stats.example please.");
				}
			}
			
			yield return null;
		}
	}
}
