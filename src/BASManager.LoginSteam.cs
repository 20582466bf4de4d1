/*
 * Two coroutines on BASManager POST forms to basSystemPath and read the account server's reply as
 * newline-separated lines. LoginSteam signs in the local player with a ticket and the device ids.
 * It maps the first reply line to a LoginFinishStatus, then fills basPlayer from a 19-field
 * profile block, a team list and an item list. It keeps the result only if a Sha1Sum over the
 * rebuilt fields equals the line after them. ServerAuthPlayer runs on the host for one player
 * slot: it re-checks that player's stored temporary password, reads a shorter profile the same
 * way, and on success sends the updated nick, rank and status to the local game and to the other
 * peers. Both write BAS_ErrorCode and loginFinishStatus, and LoginSteam uses loginInProgress so
 * that a second call made while one is running returns at once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Profiling;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
 
using XInputDotNetPure;
using Boo.Lang;
using UnityEngine.SceneManagement;
using UnityScript.Lang;
public partial class BASManager : MonoBehaviour
{
    /// <summary>
    /// Coroutine that callers must run with StartCoroutine. Callers poll loginFinishStatus and
    /// basPlayer.loginStatus for the outcome, since nothing is returned.
    /// </summary>
    public IEnumerator LoginSteam (string ticket)
    {
        if (loginInProgress)
        {
            yield break;
        }
        // Set before any yield so that a second call made before the reply arrives stops at the
        // check above.
        loginInProgress = true;
        Debug.Log ("LoginSteam()");
        BAS_ErrorCode = 0;
        // The request is sent only when the stored duid matches this device's identifier;
        // otherwise the coroutine ends here without contacting the server.
        if (GlobalManager.instance.duid == SystemInfo.deviceUniqueIdentifier)
        {
            loginFinishStatus = LoginFinishStatus.Logging;
            wwwTimer = 0;

			// The player counts as a guest until a reply with status 0 upgrades them, so a failed
			// request never leaves an earlier Logged state behind.
			basPlayer.loginStatus = LoginStatus.Guest;
			pendingRemained = true;
			buyCoinsFinishStatus = BuyCoinsFinishStatus.Null;
            // Operation 31 with two random numbers in the query, each from 1 to 99999 because
            // Random.Range excludes the int maximum, so repeated requests get distinct URLs.
            string str = basSystemPath + "?o=31&rnd=" + UnityEngine.Random.Range (1, 100000) + "_" + UnityEngine.Random.Range (1, 100000) + "&ver=" + version;

            WWWForm wWWForm = new WWWForm ();
            wWWForm.AddField ("ticket", ticket);
            wWWForm.AddField ("first_duid", GlobalManager.instance.firstDuid);
            wWWForm.AddField ("duid", SystemInfo.deviceUniqueIdentifier);
            // Adding a binary field makes WWWForm send multipart form data rather than a
            // URL-encoded body.
            wWWForm.AddBinaryData ("binary", new byte[1]);



            WWW wwwSend = new WWW (str, wWWForm);
            // Suspends the coroutine until the request completes or fails.
            yield return wwwSend;
            // Cleared as soon as a reply or error arrives, before parsing, so an early yield break
            // further down still allows a new login attempt.
            loginInProgress = false;
            if (wwwSend.error != null)
            {
                BAS_ErrorCode = BAS_ErrorCode | BASErrorCode.WWWFail;
                Debug.Log ("Account Login ERROR: " + wwwSend.error);
                loginFinishStatus = LoginFinishStatus.Error;
            }
            else
            {
                
                // Splitting on newline only; a reply ending in a newline yields an empty last
                // element, which the length checks below count as a line.
                string[] array = wwwSend.text.Split ("\n".ToCharArray ());
                basPlayer.loginStatus = LoginStatus.Guest;
                int num2 = 0;
                if (array.Length > num2)
                {
                    if (array [num2] == "0")
                    {
                        loginFinishStatus = LoginFinishStatus.OK;

						basPlayer.loginStatus = LoginStatus.Logged;
						ShopManager.instance.promoColumnTimer = 99999f;
                        checkBuyCoinsTimer = 99999f;
                        // Steam drops are triggered only for status 0, before the profile is
                        // parsed or its hash checked.
                        GlobalManager.instance.SteamTriggerFirstTimeDrop ();
                        GlobalManager.instance.SteamTriggerNormalDrop ();
                    }
                    else if (array [num2] == "1")
                    {
                        loginFinishStatus = LoginFinishStatus.LoginNotExists;
                    }
                    else if (array [num2] == "2")
                    {
                        loginFinishStatus = LoginFinishStatus.LoginNotActive;
                    }
                    else if (array [num2] == "3")
                    {
                        loginFinishStatus = LoginFinishStatus.LoginBanned;
                        // Ban details need four lines: status, server time, ban reason, ban end
                        // (indices 0 to 3).
                        if (array.Length > 3)
                        {
							serverTime = StaticVariables.StrDateTimeToTime (array [1]);
							basPlayer.banDescription = AdminManager.instance.GetReadableBanDescription (array [2], false);
							basPlayer.banEndDateTime = StaticVariables.StrDateTimeToTime (array [3]);
                        }
                    }
                    else if (array [num2] == "4")
                    {
                        loginFinishStatus = LoginFinishStatus.WrongTicket;
                    }
                    else
                    {
                        loginFinishStatus = LoginFinishStatus.Error;
                    }
                }
                else
                {
                    loginFinishStatus = LoginFinishStatus.Error;
                }
                // From here the index points at the first profile field, whatever status was read.
                num2 = 1;
                // The profile block is parsed whenever at least 20 lines arrived (status plus
                // fields 1 to 19), even for a non-zero status. loginStatus still becomes Logged
                // only through status 0 above.
                if (array.Length >= 20)
                {
                    basPlayer.fieldPosition = FieldPosition.NULL;

                    // Rebuilds fields 1 to 19, each prefixed by a newline; the item count and item
                    // ids are appended later and the whole string is hashed. Team lines are never
                    // added to it.
                    string strData = "\n" + array [1] + "\n" + array [2] + "\n" + array [3] + "\n" + array [4] + "\n" + array [5] + "\n" + array [6] + "\n" + array [7] + "\n" + array [8] + "\n" + array [9] + "\n" + array [10] + "\n" + array [11] + "\n" + array [12] + "\n" + array [13] + "\n" + array [14] + "\n" + array [15] + "\n" + array [16] + "\n" + array [17] + "\n" + array [18] + "\n" + array [19];
                    StaticVariables.isBeginner = false;
					basPlayer.login = array [1];
					// loginSha1 is the Sha1Sum of the login with sw on both sides, the same
					// wrapping used for the reply hash below.
					basPlayer.loginSha1 = StaticVariables.Sha1Sum (sw + basPlayer.login + sw);
					basPlayer.passwordTmp = array [2];
					basPlayer.email = array [3];
					basPlayer.nickColors = array [4];

                    // The guest nick is saved before the account nick replaces it.
                    StaticVariables.prevGuestNick = StaticVariables.nick;
                    StaticVariables.nick = basPlayer.nickColors;
                    if (array [5] == "ADMIN")
                    {
						basPlayer.rank = Rank.Admin;
                    }
                    else
                    {
						basPlayer.rank = Rank.User;
                    }
					basPlayer.regDateTime = (array [6]);
					basPlayer.currentTagColors = array [7];
                    ShopManager.instance.coins = 0;
                    // TryParse writes 0 to its out argument when a field is not a number, so a
                    // malformed coin count leaves 0 coins.
                    int.TryParse (array [8], out ShopManager.instance.coins);
					basPlayer.proLevel = 0;
					int.TryParse (array [9], out basPlayer.proLevel);
					basPlayer.proExpDateTime = StaticVariables.StrDateTimeToTime (array [10]);
					basPlayer.rankPoints = -1;
					int.TryParse (array [11], out basPlayer.rankPoints);
					basPlayer.rankGames = -1;
					int.TryParse (array [12], out basPlayer.rankGames);
					basPlayer.keyCount = 0;
					int.TryParse (array [13], out basPlayer.keyCount);
					basPlayer.boxCount = 0;
					int.TryParse (array [14], out basPlayer.boxCount);
					basPlayer.freeBoxDateTime = StaticVariables.StrDateTimeToTime (array [15]);
					basPlayer.passwordSha1 = (array [16]);
					basPlayer.status = BASPlayerStatus.Active;
                    if (array [17] == "MUTED")
                    {
						basPlayer.status = BASPlayerStatus.Muted;
                    }
					basPlayer.banDescription = AdminManager.instance.GetReadableBanDescription (array [18], false);
                    // An empty ban-end field sets banEndDateTime to serverTime plus the fixed
                    // offset 630720000, in the units of serverTime.
                    if (array [19] != string.Empty)
                    {
						basPlayer.banEndDateTime = StaticVariables.StrDateTimeToTime (array [19]);
                    }
                    else
                    {
						basPlayer.banEndDateTime = (BASManager.instance.serverTime + 630720000);
                    }
                    num2 = 20;
                    int num3 = 0;
                    it = 0;
                    int.TryParse (array [9], out it);
                    if (array.Length >= num2 + 1)
                    {
                        int.TryParse (array [num2++], out num3);
                    }
					// Team lists and shirt flags are emptied before refilling, so a repeated login
					// does not duplicate entries.
					basPlayer.teamsBelong.Clear ();
					basPlayer.teamsOwned.Clear ();
					basPlayer.shirtGrass = false;
					basPlayer.shirtNet = false;
                    int num6 = 0;
                    if (num3 > 0)
                    {
                        int num4 = 0;
                        CBASTeam cBASTeam = null;
                        CBASTeamPlayer cBASTeamPlayer = null;
                        string str2 = null;
                        bool flag = default(bool);
                        int num5 = 0;
                        num6 = 0;
                        // Each team is tagColors, name, create date, upgrade count, that many
                        // upgrade ids, player count, then four lines per player. For example, one
                        // upgrade and two players take 3+1+1+1+8 = 14 lines.
                        while (num6 < num3)
                        {
                            // When lines run out mid-team, the coroutine ends at once. Teams read
                            // so far stay, and the item list, hash check and follow-up requests
                            // are all skipped, while loginFinishStatus keeps the value from the
                            // status code.
                            if (array.Length >= num2 + 3)
                            {
                                cBASTeam = new CBASTeam ();
                                cBASTeam.tagColors = array [num2++];
                                cBASTeam.name = array [num2++];
                                cBASTeam.createDateTime = array [num2++];
                                if (array.Length >= num2 + 1)
                                {
                                    num5 = 0;
                                    int.TryParse (array [num2++], out num5);
                                    int num7 = 0;
                                    CBASTeamUpgrade cBASTeamUpgrade;
                                    // Upgrade ids are read until the count is reached or lines run
                                    // out; an id that does not parse is still added, as 0.
                                    for (; num7 < num5 && array.Length >= num2 + 1; cBASTeam.teamUpgrades.Add (cBASTeamUpgrade), num7++)
                                    {
                                        cBASTeamUpgrade = new CBASTeamUpgrade ();
                                        int.TryParse (array [num2++], out cBASTeamUpgrade.upgradeID);
                                    }
                                }
                                if (array.Length >= num2 + 1)
                                {
                                    num4 = 0;
                                    int.TryParse (array [num2++], out num4);
                                    flag = false;
                                    if (num4 > 0)
                                    {
                                        int num7 = 0;
                                        for (; num7 < num4; num7++)
                                        {
                                            if (array.Length >= num2 + 3)
                                            {
                                                cBASTeamPlayer = new CBASTeamPlayer ();
                                                cBASTeamPlayer.nickColors = array [num2++];
                                                str2 = array [num2++];
                                                // A rank or status string other than the listed
                                                // values leaves the new record's default in place.
                                                if (str2 == "OWNER")
                                                {
                                                    cBASTeamPlayer.rank = TeamPlayerRank.Owner;
                                                }
                                                else if (str2 == "PLAYER")
                                                {
                                                    cBASTeamPlayer.rank = TeamPlayerRank.Player;
                                                }
                                                str2 = array [num2++];
                                                if (str2 == "INVITATION")
                                                {
                                                    cBASTeamPlayer.status = TeamPlayerStatus.Invitation;
                                                }
                                                else if (str2 == "ACTIVE")
                                                {
                                                    cBASTeamPlayer.status = TeamPlayerStatus.Active;
                                                }
                                                cBASTeamPlayer.joinDateTime = array [num2++];
                                                cBASTeam.players.Add (cBASTeamPlayer);
												// The account owns this team when a player record's
												// nick, lowercased and passed through ColorsToHTML,
												// equals the login and that record's rank is Owner.
												if (basPlayer.login == StaticVariables.ColorsToHTML (cBASTeamPlayer.nickColors.ToLower (), true) && cBASTeamPlayer.rank == TeamPlayerRank.Owner)
                                                {
                                                    flag = true;
                                                }
                                            }
                                        }
                                        // Sorted once, after every player of the team is added.
                                        cBASTeam.SortPlayers ();
                                    }
									// Every parsed team goes into teamsBelong; only those with a
									// matching owner record also go into teamsOwned.
									basPlayer.teamsBelong.Add (cBASTeam);
                                    if (flag)
                                    {
										basPlayer.teamsOwned.Add (cBASTeam);
                                    }
                                }
                                else
                                {
                                    yield break;
                                }
                            }
                            else
                            {
                                yield break;
                            }
                            num6++;
                        }
                    }
                    num6 = 0;
					// All owned-item flags are cleared first, so only ids listed in this reply end
					// up set.
					for (; num6 < UnityScript.Lang.Extensions.get_length ((System.Array)basPlayer.items); num6++)
                    {
						basPlayer.items [num6] = false;
                    }
                    int num8 = 0;
                    if (array.Length >= num2 + 1)
                    {
                        int.TryParse (array [num2++], out num8);
                    }
                    // The item count joins the hashed string even when its line is missing, as 0.
                    strData += "\n" + num8;
                    if (num8 > 0)
                    {
                        num6 = 0;
                        for (; num6 < num8; num6++)
                        {
                            if (array.Length >= num2 + 1)
                            {
                                int result = 0;
                                // Only ids that parse are hashed. Ids outside the items array are
                                // still hashed but set no flag; for example, with 50 items an id
                                // of 60 is hashed and ignored.
                                if (int.TryParse (array [num2++], out result))
                                {
                                    if (result >= 0 && result < UnityScript.Lang.Extensions.get_length ((System.Array)basPlayer.items))
                                    {
										basPlayer.items [result] = true;
                                    }
                                    strData += "\n" + result;
                                }
                            }
                        }
                    }
					// Pro items are added after parsing and are not part of the hashed string.
					AddProItems (basPlayer, true);
                    string b = StaticVariables.Sha1Sum (sw + strData + sw);
                    // The line after the items must equal the Sha1Sum of the rebuilt string
                    // wrapped in sw; num2++ consumes that line. A missing line counts as a
                    // mismatch.
                    if (num2 >= UnityScript.Lang.Extensions.get_length ((System.Array)array) || array [num2++] != b)
                    {
                        it = 0;
                        num6 = 0;
                        for (; num6 < UnityScript.Lang.Extensions.get_length ((System.Array)basPlayer.items); num6++)
                        {
                            basPlayer.items [num6] = false;
                        }
						// On mismatch, status, rank, counters, hashes and item flags are reset and
						// the result becomes Error. Login, email, nick and team lists keep the
						// parsed values.
						basPlayer.loginStatus = LoginStatus.Guest;
						basPlayer.rank = Rank.User;
						basPlayer.proLevel = 0;
						basPlayer.rankPoints = -1;
						basPlayer.rankGames = -1;
						basPlayer.loginSha1 = string.Empty;
						basPlayer.keyCount = 0;
						basPlayer.boxCount = 0;
						basPlayer.passwordSha1 = string.Empty;
                        loginFinishStatus = LoginFinishStatus.Error;
                        yield break;
                    }
                }
                else
                {
					// Fewer than 20 lines forces Guest, so a status of 0 with a short reply ends
					// with loginFinishStatus OK but loginStatus Guest.
					basPlayer.loginStatus = LoginStatus.Guest;
                }
				// Only a fully parsed, hash-matched status 0 reaches this point as Logged and
				// starts the follow-up server fetch and shop preference load.
				if (basPlayer.loginStatus == LoginStatus.Logged)
                {
                    StartCoroutine (GetInformationFromServer (false));
                    ShopManager.instance.LoadPrefs ();
                }
            }
        }
    }
    /// <summary>
    /// Host-side coroutine that re-validates the player in GameManager.instance.players at index.
    /// Silent keeps the player's visible status unchanged while waiting and limits the broadcast at
    /// the end to pro players.
    /// </summary>
    public IEnumerator ServerAuthPlayer (int index, bool silent)
    {
        // Runs only on the host and never during replay playback.
        if (Network.isServer && !ReplayManager.instance.isPlaying)
        {
            // A player with no temporary password is made a guest without any request.
            if (GameManager.instance.players [index].basPlayer.passwordTmp == string.Empty)
            {
                GameManager.instance.players [index].basPlayer.loginStatus = LoginStatus.Guest;
                yield break;
            }
            BAS_ErrorCode = 0;
            // Kept to detect whether this check changed the player's login status.
            LoginStatus previousLoginStatus = GameManager.instance.players [index].basPlayer.loginStatus;
            if (!silent)
            {
                GameManager.instance.players [index].basPlayer.loginStatus = LoginStatus.Checking;
            }
            // Operation 5; the form carries the player's lowercased nick passed through
            // ColorsToHTML as the login, together with the stored temporary password.
            string code = basSystemPath + "?o=5&rnd=" + UnityEngine.Random.Range (1, 100000) + "_" + UnityEngine.Random.Range (1, 100000) + "&ver=" + version;
            WWWForm wwwForm = new WWWForm ();
            wwwForm.AddField ("login", StaticVariables.ColorsToHTML (GameManager.instance.players [index].basPlayer.nickColors.ToLower (), true));
            wwwForm.AddField ("password_tmp", GameManager.instance.players [index].basPlayer.passwordTmp);
            wwwForm.AddBinaryData ("binary", new byte[1]);

            WWW wwwSend = new WWW (code, wwwForm);
            yield return wwwSend;
            // num is the badge id applied later; -1 means no badge. flag marks that item effects
            // should be activated after a successful login.
            int num = -1;
            bool flag = false;
            // On a network error the player is marked TryAgain and nothing else in this method
            // runs.
            if (wwwSend.error != null)
            {
                BAS_ErrorCode = BAS_ErrorCode | BASErrorCode.WWWFail;
                GameManager.instance.players [index].basPlayer.loginStatus = LoginStatus.TryAgain;
            }
            else
            {
                
                string[] array = wwwSend.text.Split ("\n".ToCharArray ());

                // Guest is the default until status 0 is seen; status 3 and any other non-zero
                // code kick the player.
                GameManager.instance.players [index].basPlayer.loginStatus = LoginStatus.Guest;
                if (array.Length > 0)
                {
                    if (array [0] == "0")
                    {
                        GameManager.instance.players [index].basPlayer.loginStatus = LoginStatus.Logged;
                        if (!ReplayManager.instance.isPlaying)
                        {
                            flag = true;
                        }
                    }
                    else if (array [0] == "3")
                    {
                        GameManager.instance.KickAt (index);
                    }
                    else
                    {
                        GameManager.instance.players [index].basPlayer.loginStatus = LoginStatus.Guest;
                        GameManager.instance.KickAt (index);
                    }
                }
                else
                {
                    loginFinishStatus = LoginFinishStatus.Error;
                    GameManager.instance.players [index].basPlayer.loginStatus = LoginStatus.TryAgain;
                }
                // flag2 records a nick change in case or colors, flag3 a rank change, and flag4 a
                // login status change.
                bool flag2 = false;
                bool flag3 = false;
                bool flag4 = false;
                // These defaults are what the broadcast below sends when the profile block is not
                // parsed.
                string strOldNickColors = GameManager.instance.players [index].basPlayer.nickColors;
                string text = GameManager.instance.players [index].basPlayer.currentTagColors;
                // The profile is read only for a Logged player with at least 9 lines whose server
                // nick matches the current one after lowercasing and ColorsToHTML. Only case or
                // color differences are accepted, not a different login.
                if (array.Length >= 9 && GameManager.instance.players [index].basPlayer.loginStatus == LoginStatus.Logged && StaticVariables.ColorsToHTML (GameManager.instance.players [index].basPlayer.nickColors.ToLower (), true) == StaticVariables.ColorsToHTML (array [1].ToLower (), true))
                {
                    if (GameManager.instance.players [index].basPlayer.nickColors != array [1])
                    {
                        flag2 = true;
                    }
                    GameManager.instance.players [index].basPlayer.nickColors = array [1];
                    // loginSha1 is recomputed from the possibly re-colored nick and passed to
                    // StatsManager under the same login.
                    GameManager.instance.players [index].basPlayer.loginSha1 = StaticVariables.Sha1Sum (sw + StaticVariables.NickToLogin (GameManager.instance.players [index].basPlayer.nickColors) + sw);
                    StatsManager.instance.UpdateSha1 (StaticVariables.NickToLogin (GameManager.instance.players [index].basPlayer.nickColors), GameManager.instance.players [index].basPlayer.loginSha1);
                    Rank rank = GameManager.instance.players [index].basPlayer.rank;
                    if (array [2] == "ADMIN")
                    {
                        GameManager.instance.players [index].basPlayer.rank = Rank.Admin;
                    }
                    else
                    {
                        GameManager.instance.players [index].basPlayer.rank = Rank.User;
                    }
                    if (GameManager.instance.players [index].basPlayer.rank != rank)
                    {
                        flag3 = true;
                    }
                    GameManager.instance.players [index].basPlayer.currentTagColors = array [3];
                    // strOldNickColors carries the updated nick only when it changed and an empty
                    // string otherwise; that is the value passed to ChangeNickAt and the RPC.
                    if (flag2)
                    {
                        strOldNickColors = GameManager.instance.players [index].basPlayer.nickColors;
                    }
                    else
                    {
                        strOldNickColors = string.Empty;
                    }
                    text = GameManager.instance.players [index].basPlayer.currentTagColors;
                    GameManager.instance.players [index].basPlayer.proLevel = 0;
                    int.TryParse (array [4], out GameManager.instance.players [index].basPlayer.proLevel);
                    GameManager.instance.players [index].basPlayer.rankPoints = -1;
                    int.TryParse (array [5], out GameManager.instance.players [index].basPlayer.rankPoints);
                    GameManager.instance.players [index].basPlayer.rankGames = -1;
                    int.TryParse (array [6], out GameManager.instance.players [index].basPlayer.rankGames);
                    GameManager.instance.players [index].basPlayer.status = BASPlayerStatus.Active;
                    if (array [7] == "MUTED")
                    {
                        GameManager.instance.players [index].basPlayer.status = BASPlayerStatus.Muted;
                    }
                    int num2 = default(int);
                    num2 = 8;
                    // Hashed string for this reply: fields 1 to 7, then the shirt id count and
                    // ids, then the item count and item ids.
                    string strData = "\n" + array [1] + "\n" + array [2] + "\n" + array [3] + "\n" + array [4] + "\n" + array [5] + "\n" + array [6] + "\n" + array [7];
                    GameManager.instance.players [index].basPlayer.shirtGrass = false;
                    GameManager.instance.players [index].basPlayer.shirtNet = false;
                    int num3 = 0;
                    int.TryParse (array [num2++], out num3);
                    strData += "\n" + num3;
                    for (int j = 0; j < num3 && array.Length >= num2 + 1; j++)
                    {
                        int num4 = -1;
                        int.TryParse (array [num2++], out num4);
                        if (num4 == ShopManager.shirtGrassID)
                        {
                            GameManager.instance.players [index].basPlayer.shirtGrass = true;
                        }
                        if (num4 == ShopManager.shirtNetID)
                        {
                            GameManager.instance.players [index].basPlayer.shirtNet = true;
                        }
                        strData += "\n" + num4;
                    }
                    // Item flags are cleared before the owned-item list is applied, as in
                    // LoginSteam.
                    int num5 = 0;
					for (; num5 < UnityScript.Lang.Extensions.get_length ((System.Array)basPlayer.items); num5++)
                    {
                        GameManager.instance.players [index].basPlayer.items [num5] = false;
                    }
                    int num6 = 0;
                    if (array.Length >= num2 + 1)
                    {
                        int.TryParse (array [num2++], out num6);
                    }
                    strData += "\n" + num6;
                    if (num6 > 0)
                    {
                        num5 = 0;
                        for (; num5 < num6; num5++)
                        {
                            if (array.Length >= num2 + 1)
                            {
                                int result = 0;
                                if (int.TryParse (array [num2++], out result))
                                {
                                    if (result >= 0 && result < UnityScript.Lang.Extensions.get_length ((System.Array)GameManager.instance.players [index].basPlayer.items))
                                    {
                                        GameManager.instance.players [index].basPlayer.items [result] = true;
                                    }
                                    strData += "\n" + result;
                                }
                            }
                        }
                    }
                    // Pro items are added after parsing and are not part of the hashed string.
                    AddProItems (GameManager.instance.players [index].basPlayer, false);
                    string other = StaticVariables.Sha1Sum (sw + strData + sw);
                    // The hash must sit right after the items; a missing or different line undoes
                    // the login and returns before any badge change or broadcast.
                    if (num2 >= array.Length || array [num2] != other)
                    {
                        loginFinishStatus = LoginFinishStatus.Error;
                        GameManager.instance.players [index].basPlayer.loginStatus = LoginStatus.TryAgain;
                        flag = false;
                        flag2 = false;
                        flag3 = false;
                        GameManager.instance.players [index].basPlayer.rankPoints = -1;
                        GameManager.instance.players [index].basPlayer.rankGames = -1;
                        GameManager.instance.players [index].basPlayer.proLevel = 0;
                        GameManager.instance.players [index].basPlayer.loginSha1 = string.Empty;
                        num5 = 0;
						for (; num5 < UnityScript.Lang.Extensions.get_length ((System.Array)basPlayer.items); num5++)
                        {
                            GameManager.instance.players [index].basPlayer.items [num5] = false;
                        }
                        num = -1;
                        GameManager.instance.players [index].basPlayer.currentBadgeID = num;
                        // On a mismatch the player is kicked unless this is a dedicated server,
                        // where they only stay in TryAgain.
                        if (!GlobalManager.instance.isDedicated)
                        {
                            GameManager.instance.KickAt (index);
                        }
                        yield break;
                    }
                }
                // The current badge is kept only if the player owns it by the rules of
                // ShopManager.PlayerHasItem; otherwise it is cleared to -1 before the item ids are
                // applied.
                if (ShopManager.instance.PlayerHasItem (index, GameManager.instance.players [index].basPlayer.currentBadgeID))
                {
                    num = GameManager.instance.players [index].basPlayer.currentBadgeID;
                }
                else
                {
                    num = -1;
                }
                GameManager.instance.ChangeCurrentItemsIDAt (index, GameManager.instance.players [index].basPlayer.currentShotEffectID, GameManager.instance.players [index].basPlayer.currentCelebrationID, GameManager.instance.players [index].basPlayer.currentVisualID, GameManager.instance.players [index].basPlayer.currentShirtNumber, num, true);
                if (GameManager.instance.players [index].basPlayer.loginStatus != previousLoginStatus)
                {
                    flag4 = true;
                }
                if (Network.isServer)
                {
                    // A silent check broadcasts only for players with a pro level above 0. The
                    // same values are applied locally and sent to every other peer, with the enums
                    // passed as ints.
                    if (!silent || GameManager.instance.players [index].basPlayer.proLevel > 0)
                    {
                        GameManager.instance.ChangeNickAt (index, strOldNickColors, text, GameManager.instance.players [index].countryCode, GameManager.instance.players [index].basPlayer.rank, GameManager.instance.players [index].basPlayer.loginStatus, GameManager.instance.players [index].basPlayer.proLevel, GameManager.instance.players [index].basPlayer.rankPoints, GameManager.instance.players [index].basPlayer.rankGames, GameManager.instance.players [index].basPlayer.fieldPosition, GameManager.instance.players [index].basPlayer.status, GameManager.instance.players [index].basPlayer.shirtGrass, GameManager.instance.players [index].basPlayer.shirtNet);
                        NetworkManager.instance.networkView2.RPC ("N", RPCMode.Others, index, strOldNickColors, text, GameManager.instance.players [index].countryCode, UnityBuiltins.parseInt ((int)GameManager.instance.players [index].basPlayer.rank), UnityBuiltins.parseInt ((int)GameManager.instance.players [index].basPlayer.loginStatus), GameManager.instance.players [index].basPlayer.proLevel, GameManager.instance.players [index].basPlayer.rankPoints, GameManager.instance.players [index].basPlayer.rankGames, UnityBuiltins.parseInt ((int)GameManager.instance.players [index].basPlayer.fieldPosition), UnityBuiltins.parseInt ((int)GameManager.instance.players [index].basPlayer.status), GameManager.instance.players [index].basPlayer.shirtGrass, GameManager.instance.players [index].basPlayer.shirtNet);
                    }
                }
                // Visual and shirt number effects are activated only after a successful login of a
                // player who still exists and is on the red or blue team.
                if (flag && GameManager.instance.players [index].exist)
                {
                    if (GameManager.instance.players [index].team == Team.Red || GameManager.instance.players [index].team == Team.Blue)
                    {
                        ShopManager.instance.ActivateEffect (index, GameManager.instance.players [index].basPlayer.currentVisualID, ItemType.Visual);
                        ShopManager.instance.ActivateEffect (index, ShopManager.shirtNumberID, ItemType.Main);
                    }
                }
                // Admin rights are granted here only; nothing in this method removes them.
                if (GameManager.instance.players [index].basPlayer.loginStatus == LoginStatus.Logged && GameManager.instance.players [index].basPlayer.rank == Rank.Admin)
                {
                    GameManager.instance.ChangeAdminRightsAt (index, true);
                }
            }
        }
    }
}
