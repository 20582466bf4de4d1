/*
 * Sends the game's HTTP requests to the backend for password changes, Steam coin purchases,
 * ranked-game registration and reporting, and admin search and ban calls, and also provides two
 * local helpers for rank tiers and matchmaking country filtering. Each request is a coroutine that
 * resets BAS_ErrorCode and builds a URL from basSystemPath, an operation number, two random
 * numbers and version. It then posts a WWWForm and yields until the reply arrives. On transport
 * failure it ORs WWWFail into BAS_ErrorCode; otherwise it parses the newline-separated reply,
 * whose first line is a status code. Results go to shared status fields or a caller-supplied
 * CResultHelper, which callers poll after starting the coroutine, and SendRankGame posts the ID
 * and password that CreateRankGame stored.
 */
using UnityEngine; using System;using System.Collections;
#pragma warning disable 219
public partial class BASManager : MonoBehaviour {

	/// <summary>
	/// Handles both a normal change by a logged-in player (empty resetCode, old password required)
	/// and a reset by code (old password unused), validating locally first and reporting the
	/// outcome only through passwordChangeFinishStatus and BAS_ErrorCode.
	/// </summary>
	public virtual IEnumerator ChangePassword(string resetCode, string oldPassword, string newPassword, string newPasswordConfirmation)
	{
		BAS_ErrorCode = BASErrorCode.OK;

		PasswordChangeErrorCode errorCode = default(PasswordChangeErrorCode);

		// An empty reset code selects the old-password check; any other value selects the
		// reset-code check, and both yield OK or an error code.
		if (resetCode == string.Empty)
			errorCode = CheckPasswordChangeData(oldPassword, newPassword, newPasswordConfirmation);
		else 
			errorCode = CheckPasswordResetChangeData(resetCode, newPassword, newPasswordConfirmation);

		// A local validation failure ends the coroutine before any request is sent, so the server
		// is never contacted with data that fails the checks.
		if (errorCode != PasswordChangeErrorCode.OK) {
			passwordChangeFinishStatus = PasswordChangeFinishStatus.Error;
			Debug.Log("Checking Data Wrong");
			yield break;
		}

		passwordChangeFinishStatus = PasswordChangeFinishStatus.Changing;
		wwwTimer = 0;

		// Random.Range with ints excludes the upper bound, so each rnd part lies in 1..99999 and
		// the URL differs from call to call.
		string url = basSystemPath + "?o=17&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + version;
		
		WWWForm wwwForm = new WWWForm();
		// A player who is not logged in sends an empty login, which is the reset-by-code case.
		wwwForm.AddField("login" , basPlayer.loginStatus != LoginStatus.Logged ? string.Empty : basPlayer.login);
		wwwForm.AddField("reset_code" , resetCode);
		wwwForm.AddField("old_password" , oldPassword);
		wwwForm.AddField("new_password" , newPassword);
		wwwForm.AddField("new_password_confirmation" , newPasswordConfirmation);
		wwwForm.AddBinaryData ("binary", new byte[1]);
		
		WWW www = new WWW(url, wwwForm);
		
		yield return www;
		
		if(www.error != null){
			BAS_ErrorCode |= BASErrorCode.WWWFail;
			Debug.Log("ChangePassword ERROR");
			passwordChangeFinishStatus = PasswordChangeFinishStatus.Error;
		}
		else{
			Debug.Log("Result ChangePassword finish: " + www.text);
			
			// The reply is compared as a whole string: "0" success, "1" wrong old password, "2"
			// wrong reset code, anything else a generic error.
			if(www.text == "0"){
				passwordChangeFinishStatus = PasswordChangeFinishStatus.OK;

				// The stored SHA-1 is updated only for a logged-in change with both passwords
				// given, so a reset by code leaves the saved credential untouched and the player
				// must log in again with the new password.
				if(basPlayer.loginStatus == LoginStatus.Logged && oldPassword != string.Empty && newPassword != string.Empty){
					basPlayer.passwordSha1 = StaticVariables.Sha1Sum(newPassword);
					PlayerPrefs.SetString("BAS_password", basPlayer.passwordSha1);
					PlayerPrefs.Save();
				}
			}
			else if(www.text == "1"){
				passwordChangeFinishStatus = PasswordChangeFinishStatus.OldPasswordWrong;
			}
			else if(www.text == "2"){
				passwordChangeFinishStatus = PasswordChangeFinishStatus.ResetCodeWrong;
			}
			else{
				passwordChangeFinishStatus = PasswordChangeFinishStatus.Error;
			}
		}
	}


	/// <summary>
	/// Requests a coin transaction for the chosen option, identifying the player by Steam ID and
	/// stored password hash; on a valid transaction ID it moves the shop straight into the
	/// purchase-finish state.
	/// </summary>
	public virtual IEnumerator CreateTransactionCoinsSteam(int optionID)
	{
		BAS_ErrorCode = BASErrorCode.OK;

		lastTransactionCoinsTypeStr = "NORMAL";

		createTransactionCoinsFinishStatus = CreateTransactionCoinsFinishStatus.Creating;
		wwwTimer = 0;
		pendingRemained = true;

		// If Steam is not initialized the Steam ID stays empty and the request is still sent,
		// leaving rejection to the server.
		string steamIDStr = string.Empty;
		string steamLanguage = "EN";

		if(SteamManager.Initialized){
			Steamworks.CSteamID steamID = Steamworks.SteamUser.GetSteamID();
			steamIDStr = steamID.ToString();
			steamLanguage = "EN";
		}
		else
			Debug.Log("steam not initialized");

		string url = basSystemPath + "?o=32&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + version;
				
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("steam_id" , steamIDStr);
		wwwForm.AddField("password_sha1" , basPlayer.passwordSha1);
		wwwForm.AddField("transaction_language_code" , steamLanguage);
		wwwForm.AddField("transaction_option_id" , optionID);
		wwwForm.AddBinaryData ("binary", new byte[1]);	

		// Kept so later purchase steps know which option this transaction was for.
		lastOptionID = optionID;
			
		WWW www = new WWW(url, wwwForm);
		
		yield return www;
	
		if(www.error != null){
			BAS_ErrorCode |= BASErrorCode.WWWFail;
			Debug.Log("CreateTransactionCoins ERROR");
			createTransactionCoinsFinishStatus = CreateTransactionCoinsFinishStatus.Error;
		}
		else{
			Debug.Log("Result CreateTransactionCoins finish (" + optionID + "): " + www.text);
		
			// "\n"[0] is the newline char, so the reply is split into lines; the expected success
			// reply is "0" followed by the transaction ID.
			string[] splitStr = www.text.Split("\n"[0]);
			int splitStrIndex = 0;

			if(splitStr.Length > 0){
				if(splitStr[splitStrIndex] == "0"){
					createTransactionCoinsFinishStatus = CreateTransactionCoinsFinishStatus.OK;

					if(splitStr.Length >= 2){
						++splitStrIndex;
			
						// Reset before parsing so an unparsable ID leaves -1, which the check
						// below treats as an error.
						lastTransactionCoinsID = -1;
						int transactionIDTmp = -1;
						if(int.TryParse(splitStr[splitStrIndex++], out transactionIDTmp))
							lastTransactionCoinsID = transactionIDTmp;

						// Only a non-negative ID advances the shop; for example a reply of "0\n57"
						// sets lastTransactionCoinsID to 57 and switches to BuyCoinsFinish with
						// buyCoinsFinishStatus Buying and wwwTimer restarted.
						if(lastTransactionCoinsID >= 0){
							ShopManager.instance.menuState = ShopMenuState.BuyCoinsFinish;
							buyCoinsFinishStatus = BuyCoinsFinishStatus.Buying;
							wwwTimer = 0;
						}
						else{
							createTransactionCoinsFinishStatus = CreateTransactionCoinsFinishStatus.Error;
						}
					}
					else{
						createTransactionCoinsFinishStatus = CreateTransactionCoinsFinishStatus.Error;
					}
				}
				else{
					createTransactionCoinsFinishStatus = CreateTransactionCoinsFinishStatus.Error;
				}
			}
			else{
				createTransactionCoinsFinishStatus = CreateTransactionCoinsFinishStatus.Error;
			}
		}
	}

	/// <summary>
	/// Obtains a game ID and password from the backend that SendRankGame later posts with the
	/// results; only a dedicated server in a ranking game makes the request.
	/// </summary>
	public virtual IEnumerator CreateRankGame()
	{
		// Cleared first so a skipped or failed request never leaves the previous game's
		// credentials in place.
		rankGameID = string.Empty;
		rankGamePassword = string.Empty;
	
		if(GameManager.instance.isRanking == false)
			yield break;

		BAS_ErrorCode = BASErrorCode.OK;

		wwwTimer = 0;

		string returnStr = string.Empty;

		string url = basSystemPath + "?o=27&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + version;

		WWWForm wwwForm = new WWWForm();
		
		// Only a dedicated server authenticates here, with a hash of its configured rank password;
		// any other instance stops without sending.
		if(GlobalManager.instance.isDedicated){
			wwwForm.AddField("login" , "dedicated_sv");
			wwwForm.AddField("password_sha1" , StaticVariables.Sha1Sum(GlobalManager.instance.dedicatedRankPass));
		}
		else{
			yield break;
		}

		wwwForm.AddBinaryData ("binary", new byte[1]);	
		
		WWW www = new WWW(url, wwwForm);
		
		yield return www;
	
		if(www.error != null){
			BAS_ErrorCode |= BASErrorCode.WWWFail;
		}
		else{
			string[] splitStr = www.text.Split("\n"[0]);
			int splitStrIndex = 0;

			if(splitStr.Length > 0){
				if(splitStr[splitStrIndex] == "0"){
					// Both fields are stored only when the reply has at least three lines ("0",
					// ID, password); otherwise they stay empty.
					if(splitStr.Length >= 3){
						rankGameID = splitStr[1];
						rankGamePassword = splitStr[2];
					}
				}
			}
		}
	}

	public virtual IEnumerator SendTeamRankGame()
	{
		float statsTime = 44.2f;

		// Skips when there is no GameManager or team ranking is off; the form carries the plain
		// dedicated rank password and fixed values, and the reply is only logged.
		if(!GameManager.instance || !GameManager.instance.isTeamRanking)
			yield break;

		BAS_ErrorCode = BASErrorCode.OK;

		wwwTimer = 0;

		string url = basSystemPath + "?o=40&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + version;

		WWWForm wwwForm = new WWWForm();
		
		wwwForm.AddField("dedicated_rank_password" , GlobalManager.instance.dedicatedRankPass);

		wwwForm.AddField("ranking_type" , 2);
		wwwForm.AddField("team_won" , 2);

		wwwForm.AddField("stats_time" , (int)statsTime);

		wwwForm.AddField("red_tag" , "foo*");
		wwwForm.AddField("blue_tag" , "-x-");
		wwwForm.AddField("red_score" , 5);
		wwwForm.AddField("blue_score" , 2);

		wwwForm.AddBinaryData ("binary", new byte[1]);	
		
		WWW www = new WWW(url, wwwForm);
		
		yield return www;
	
		if(www.error != null){
			BAS_ErrorCode |= BASErrorCode.WWWFail;
			Debug.Log("SendTeamRankGame() ERROR: " + www.error);

			yield break;
		}								
		else {
			Debug.Log("SendTeamRankGame() Result: " + www.text);
		}
	}

	/// <summary>
	/// Validates the finished match, posts per-player stats with a hash over the same values, and
	/// on success applies each player's new points and game count and broadcasts them to the other
	/// peers.
	/// </summary>
	public virtual IEnumerator SendRankGame()
	{
		if(GameManager.instance.isRanking == false && rankGameID != string.Empty)
			yield break;

		// Restarts the between-games timer before any qualification check, so it resets even when
		// the match turns out not to qualify.
		GameManager.instance.rankingBetweenGamesTimer = 0;

		BAS_ErrorCode = BASErrorCode.OK;

		wwwTimer = 0;

		string returnStr = string.Empty;

		string url = basSystemPath + "?o=25&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + version;

		WWWForm wwwForm = new WWWForm();
	
		wwwForm.AddField("id" , rankGameID);
		wwwForm.AddField("password" , rankGamePassword);

		wwwForm.AddBinaryData ("binary", new byte[1]);	

		CStatPlayer playerTmp = null;

		// Each player's stored loginSha1 must equal the hash of sw around the login derived from
		// the nick; a single mismatch posts a chat error and sends nothing.
		foreach(CStatPlayer statPlayerTmp in StatsManager.instance.statPlayers){
			if(StaticVariables.Sha1Sum(sw + StaticVariables.NickToLogin(statPlayerTmp.nick) + sw) != statPlayerTmp.loginSha1){
				GameManager.instance.AddCommandToChatAtServer("^0Error (nick mismatch) report to support@game.example please.");
				yield break;
			}
		}

		int loggedPlayersCounter = 0;

		foreach(CStatPlayer statPlayerTmp in StatsManager.instance.statPlayers){
			if(statPlayerTmp.loginStatus == LoginStatus.Logged)
				++loggedPlayersCounter;
		}

		if(StatsManager.instance.statPlayers.length >= 0){
 			// At least 70 percent of the players must be logged in; for example 8 logged of 10
 			// gives 0.8 and passes, while 6 of 10 gives 0.6 and aborts with a guests message.
 			if(!((loggedPlayersCounter / (1.0f * StatsManager.instance.statPlayers.length)) >= 0.7f)){
				GameManager.instance.AddCommandToChatAtServer("^0This game has been not qualified as ranked (too many guests).");
				yield break;
			}
		}

		int redPlayersCount = 0;
		int bluePlayersCount = 0;

		foreach(CStatPlayer statPlayerTmp in StatsManager.instance.statPlayers){
			if(statPlayerTmp.team == Team.Red)
				++redPlayersCount;
			else if(statPlayerTmp.team == Team.Blue)
				++bluePlayersCount;
		}

		// Each team needs at least three players; players on neither team count for neither side.
		if(redPlayersCount < 3 || bluePlayersCount < 3){
			GameManager.instance.AddCommandToChatAtServer("^0This game has been not qualified as ranked (not enough players were playing).");
			yield break;
		}

		wwwForm.AddField("stats_score_red" , (int)StatsManager.instance.redScore);
		wwwForm.AddField("stats_score_blue" , (int)StatsManager.instance.blueScore);
		
		wwwForm.AddField("stats_time" , (int)StatsManager.instance.timeLimit);
		wwwForm.AddField("stats_players_length" , StatsManager.instance.statPlayers.length);

		// returnStr collects, line by line, the same values posted in the form fields and in the
		// same order, so the server can recompute the hash sent as "sw".
		returnStr += "\n" + StatsManager.instance.redScore;
		returnStr += "\n" + StatsManager.instance.blueScore;

		returnStr += "\n" + StatsManager.instance.timeLimit;
		returnStr += "\n" + StatsManager.instance.statPlayers.length;

		// Player fields are suffixed with their index, from 0 up to stats_players_length minus 1,
		// and the team is sent as "Red" for Red and "Blue" for anything else.
		for(int i = 0; i < StatsManager.instance.statPlayers.length; ++i){
			playerTmp = StatsManager.instance.statPlayers[i] as CStatPlayer;

			wwwForm.AddField("stats_players_nick_" + i, playerTmp.nick);
			wwwForm.AddField("stats_players_logged_" + i, playerTmp.loginStatus != LoginStatus.Logged ? 0 : 1);
			wwwForm.AddField("stats_players_team_" + i, playerTmp.team != Team.Red ? "Blue" : "Red");
			wwwForm.AddField("stats_players_time_" + i, UnityScript.Lang.UnityBuiltins.parseInt(playerTmp.time));
			wwwForm.AddField("stats_players_rageQuit_" + i, !playerTmp.rankRageQuit ? 0 : 1);

			returnStr += "\n" + playerTmp.nick;
			returnStr += "\n" + (playerTmp.loginStatus != LoginStatus.Logged ? 0 : 1);
			returnStr += "\n" + (playerTmp.team != Team.Red ? "Blue" : "Red");
			returnStr += "\n" + UnityScript.Lang.UnityBuiltins.parseInt(playerTmp.time);
			returnStr += "\n" + (!playerTmp.rankRageQuit ? 0 : 1);
		}

		// The checksum wraps the collected lines with sw on both sides before hashing, as the nick
		// check above does.
		string sha1Str = StaticVariables.Sha1Sum(sw + returnStr + sw);
		wwwForm.AddField("sw" , sha1Str);
			
		WWW www = new WWW(url, wwwForm);

		yield return www;
	
		if(www.error != null){
			BAS_ErrorCode |= BASErrorCode.WWWFail;
		}
		else{
			returnStr = string.Empty;

			string[] splitStr = www.text.Split("\n"[0]);
			int splitStrIndex = 0;

			if(splitStr.Length > 0){
				if(splitStr[splitStrIndex] == "0"){
					if(splitStr.Length >= 2){
						// A success reply is "0", a player count, then one login, points and games
						// triple per player; a count that fails to parse stays 0 and nothing is
						// applied.
						int playersCount = 0;
						int.TryParse(splitStr[1], out playersCount);
						splitStrIndex = 2;
						string playerLogin = null;
						int playerPoints = default(int);
						int playerGames = default(int);

						for (int i = 0; i < playersCount; ++i){
							// A triple is read only if all three lines exist, so a short reply
							// skips the remaining players instead of reading past the array.
							if(splitStr.Length >= splitStrIndex + 3){
								playerLogin = splitStr[splitStrIndex++];
								playerPoints = -1;
								// Points and games become -1 before parsing, but TryParse sets its
								// out value to 0 when it fails, so an unparsable entry is applied
								// as 0.
								int.TryParse(splitStr[splitStrIndex++], out playerPoints);
								playerGames = -1;
								int.TryParse(splitStr[splitStrIndex++], out playerGames);

								int playerIndex = GameManager.instance.FindPlayerByLogin(playerLogin);

								// Players not found by login get a negative index and are skipped,
								// and only the server updates and broadcasts state.
								if(playerIndex >= 0)
								{
									if (Network.isServer)
									{
										// Rewrites the player's record with every field unchanged
										// except the new points and games count.
										GameManager.instance.ChangeNickAt(playerIndex, GameManager.instance.players[playerIndex].basPlayer.nickColors, GameManager.instance.players[playerIndex].basPlayer.currentTagColors, GameManager.instance.players[playerIndex].countryCode , GameManager.instance.players[playerIndex].basPlayer.rank , GameManager.instance.players[playerIndex].basPlayer.loginStatus , GameManager.instance.players[playerIndex].basPlayer.proLevel , playerPoints , playerGames , GameManager.instance.players[playerIndex].basPlayer.fieldPosition , GameManager.instance.players[playerIndex].basPlayer.status , GameManager.instance.players[playerIndex].basPlayer.shirtGrass , GameManager.instance.players[playerIndex].basPlayer.shirtNet);

                                        CBASPlayer basPlayerTmp = GameManager.instance.players[playerIndex].basPlayer;
                                        // Sends the same values to all other peers through the "N"
                                        // RPC, so every client shows the updated points.
                                        NetworkManager.instance.networkView2.RPC("N", RPCMode.Others, playerIndex, basPlayerTmp.nickColors, basPlayerTmp.currentTagColors, GameManager.instance.players[playerIndex].countryCode, UnityScript.Lang.UnityBuiltins.parseInt((int)basPlayerTmp.rank), UnityScript.Lang.UnityBuiltins.parseInt((int)basPlayerTmp.loginStatus), basPlayerTmp.proLevel, playerPoints, playerGames, UnityScript.Lang.UnityBuiltins.parseInt((int)basPlayerTmp.fieldPosition), UnityScript.Lang.UnityBuiltins.parseInt((int)basPlayerTmp.status), basPlayerTmp.shirtGrass, basPlayerTmp.shirtNet);
                                    }
                                }
							}
						}
					}
				}
				else if(splitStr[splitStrIndex] == "3"){
					GameManager.instance.AddCommandToChatAtServer("^0This game has been not qualified as ranked.");
				}
				else if(splitStr[splitStrIndex] == "6"){
					GameManager.instance.AddCommandToChatAtServer("^0This game has been not qualified as ranked (too many guests).");
				}
				else if(splitStr[splitStrIndex] != "4"){
					GameManager.instance.AddCommandToChatAtServer("^0Error " + splitStr[splitStrIndex] + www.text + ", report to support@game.example please.");
				}
			}
		}
	}

	/// <summary>
	/// Looks up a player by login for an admin holding the given ticket; the raw reply text, or "1"
	/// on transport failure, is returned in resultHelper.str.
	/// </summary>
	public virtual IEnumerator AdminPlayerSearch(string ticket, string searchLogin, CResultHelper resultHelper)
	{
		BAS_ErrorCode = BASErrorCode.OK;

		string url = basSystemPath + "?o=1002&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + version;

		WWWForm wwwForm = new WWWForm();
		
		wwwForm.AddField("ticket", ticket);

		wwwForm.AddField("login" , searchLogin);
	
		wwwForm.AddBinaryData ("binary", new byte[1]);	
		
		WWW www = new WWW(url, wwwForm);
		
		// Set after the request starts and before the yield, so a caller polling the status sees
		// Searching while the reply is pending.
		adminSearchFinishStatus = AdminSearchFinishStatus.Searching;
		
		yield return www;
	
		if(www.error != null){
			BAS_ErrorCode |= BASErrorCode.WWWFail;
			adminSearchFinishStatus = AdminSearchFinishStatus.Error;
			// "1" is written on transport failure so the caller always finds a string in
			// resultHelper.str, whatever the outcome.
			resultHelper.str = "1";
		} 
		else {
			adminSearchFinishStatus = AdminSearchFinishStatus.SearchingFinished;	
			resultHelper.str = www.text;
		}
	}

	/// <summary>
	/// Same flow as AdminPlayerSearch but searches teams by tag, and it shares
	/// adminSearchFinishStatus, so concurrent admin calls overwrite each other's status.
	/// </summary>
	public virtual IEnumerator AdminTeamSearch(string ticket, string searchTag, CResultHelper resultHelper)
	{
		BAS_ErrorCode = BASErrorCode.OK;

		string url = basSystemPath + "?o=1006&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + version;

		WWWForm wwwForm = new WWWForm();
		
		wwwForm.AddField("ticket", ticket);

		wwwForm.AddField("tag" , searchTag);
	
		wwwForm.AddBinaryData ("binary", new byte[1]);	
		
		WWW www = new WWW(url, wwwForm);
		
		adminSearchFinishStatus = AdminSearchFinishStatus.Searching;
		
		yield return www;
	
		if(www.error != null){
			BAS_ErrorCode |= BASErrorCode.WWWFail;
			adminSearchFinishStatus = AdminSearchFinishStatus.Error;
			resultHelper.str = "1";
		} 
		else {
			adminSearchFinishStatus = AdminSearchFinishStatus.SearchingFinished;	
			resultHelper.str = www.text;
		}
	}

	/// <summary>
	/// Requests a page of the ban list starting at limitStart with at most limitCount entries,
	/// returning the raw reply in resultHelper.
	/// </summary>
	public virtual IEnumerator AdminBanList(string ticket, int limitStart, int limitCount, CResultHelper resultHelper)
	{
		BAS_ErrorCode = BASErrorCode.OK;
	
		string url = basSystemPath + "?o=1004&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + version;

		WWWForm wwwForm = new WWWForm();
		
		wwwForm.AddField("ticket" , ticket);
		wwwForm.AddField("limit_start" , limitStart);
		wwwForm.AddField("limit_count" , limitCount);
		wwwForm.AddBinaryData ("binary", new byte[1]);	
		
		WWW www = new WWW(url, wwwForm);
		
		adminSearchFinishStatus = AdminSearchFinishStatus.Searching;
		
		yield return www;

		if(www.error != null){
			BAS_ErrorCode |= BASErrorCode.WWWFail;
			adminSearchFinishStatus = AdminSearchFinishStatus.Error;
			resultHelper.str = "1";
		} 
		else {
			adminSearchFinishStatus = AdminSearchFinishStatus.SearchingFinished;	
			resultHelper.str = www.text;
		}
	}

	/// <summary>
	/// Posts a ban action with its number, target login, texts and duration; the server's raw reply
	/// is passed back unparsed through resultHelper.
	/// </summary>
	public virtual IEnumerator AdminBan(string ticket, int banNumber, string login, string description, string comment, int duration, CResultHelper resultHelper)
	{
		BAS_ErrorCode = BASErrorCode.OK;

		string url = basSystemPath + "?o=1003&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + version;
				
		WWWForm wwwForm = new WWWForm();
		
		wwwForm.AddField("ticket" , ticket);
		wwwForm.AddField("ban" , banNumber);
		wwwForm.AddField("login" , login);
		wwwForm.AddField("description" , description);
		wwwForm.AddField("comment" , comment);
		wwwForm.AddField("duration" , duration);
		wwwForm.AddBinaryData ("binary", new byte[1]);	
		
		WWW www = new WWW(url, wwwForm);
		
		adminSearchFinishStatus = AdminSearchFinishStatus.Searching;
		
		yield return www;
	
		if(www.error != null){
			BAS_ErrorCode |= BASErrorCode.WWWFail;
			adminSearchFinishStatus = AdminSearchFinishStatus.Error;
			resultHelper.str = "1";
		} 
		else {
			adminSearchFinishStatus = AdminSearchFinishStatus.SearchingFinished;	
			resultHelper.str = www.text;
		}
	}

	/// <summary>
	/// Maps rank points to a tier from 0 to 6 using the boundaries 1100, 1300, 1500, 1800, 2100 and
	/// 2400; for example 1500 passes the 1499 check but not 1799 and returns 3, and 1099 returns 0.
	/// </summary>
	public virtual int RankPointsToRankNumber(int rankPoints)
	{
		if(rankPoints > 1099){
			if(rankPoints > 1299){
				if(rankPoints > 1499){
					if(rankPoints > 1799){
						if(rankPoints > 2099){
							return (rankPoints > 2399 ? 6 : 5);
						}
						else
							return 4;
					}
					else
						return 3;
				}
				else
					return 2;
			}
			else
				return 1;
		}
		else
			return 0;
	}

	/// <summary>
	/// Returns true when countryCode belongs to any picked matchmaking region, where the "eu" entry
	/// expands to every code in mmEUCountries; with nothing picked it returns false.
	/// </summary>
	public virtual bool MMCountryCheck(string countryCode)
	{
		for (int i = 0;
			i < mmMainCountries.Length;
			i++){
			
			// mmPickedCountries is indexed in step with mmMainCountries, so it must be at least as
			// long.
			if(mmPickedCountries[i]){
				if(mmMainCountries[i] == "eu"){
					for (int euIndex = 0;
						euIndex < mmEUCountries.Length;
						euIndex++){
						
						if(mmEUCountries[euIndex] == countryCode)
                            return true;
                    }
				}
                else if(mmMainCountries[i] == countryCode)
					return true;
            }
		}

		return false;
	}
}
