/*
 * Splits six matched players into two teams of three with close rank-point totals, and sends three
 * account requests to the server at basSystemPath: registration with a ticket, a team upgrade and
 * a nick change. Each request coroutine resets BAS_ErrorCode and wwwTimer, posts a WWWForm, yields
 * until the reply arrives, and maps the reply text to a finish-status field that callers poll. A
 * successful upgrade or nick change also updates the local basPlayer and starts
 * GetInformationFromServer(false) to reload account data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;
using System.Security.Cryptography;
using UnityEngine.UI;
using Open.Nat;

public partial class BASManager : MonoBehaviour {
	#region Public Methods

	public virtual void MMCreateTeams() {
		if (Network.isClient || ReplayManager.instance.isPlaying)
			// Client leave it to manager server to decide teams
			return;

		// Once teams are built, later calls do nothing until teamsCreated is cleared elsewhere.
		if (teamsCreated)
			return;
			
		int index = 0;
		// This gathers the indexes of existing players on Red, Blue or Spec until
		// mmPlayersIndexesTmp is full. If fewer are found, no teams are created on this call.
		for (int i = 0; i < StaticVariables.maxPlayersMax && index < mmPlayersIndexesTmp.Length; i++) {
			if (GameManager.instance.players[i].exist && (GameManager.instance.players[i].team == Team.Red || GameManager.instance.players[i].team == Team.Blue || GameManager.instance.players[i].team == Team.Spec))
				mmPlayersIndexesTmp[index++] = i;
		}
		if (index < mmPlayersIndexesTmp.Length)
			return;
		
		int minRankPointsDiff = 999999;
		int minRankPointsDiffTimes = 3000;
		// Each of 3000 rounds shuffles the indexes and moves the lowest-rank player to slot 0 and
		// the next lowest to slot 3, so the two weakest players always land on opposite teams. The
		// round's order is kept if its red/blue gap is the smallest so far.
		for (int k = 0; k < minRankPointsDiffTimes; k++) {
			StaticVariables.RandomizeBuiltinArrayInt(mmPlayersIndexesTmp);
			
			int valueTmp = 0;
			int rankTeam0Min = 999999;
			for (int i = 0; i < mmPlayersIndexesTmp.Length; i++) {
				if (GameManager.instance.players[mmPlayersIndexesTmp[i]].basPlayer.rankPoints < rankTeam0Min) {
					rankTeam0Min = GameManager.instance.players[mmPlayersIndexesTmp[i]].basPlayer.rankPoints;
					valueTmp = i;
				}
			}
			int tmp = mmPlayersIndexesTmp[0];
			mmPlayersIndexesTmp[0] = mmPlayersIndexesTmp[valueTmp];
			mmPlayersIndexesTmp[valueTmp] = tmp;
			
			int rankTeam1Min = 999999;
			valueTmp = 0;
			for (int i = 0; i < mmPlayersIndexesTmp.Length; i++) {
				// Skipping i == 0 leaves out the minimum just placed in slot 0, so this finds the
				// second-lowest rank.
				if (GameManager.instance.players[mmPlayersIndexesTmp[i]].basPlayer.rankPoints < rankTeam1Min && i != 0) {
					rankTeam1Min = GameManager.instance.players[mmPlayersIndexesTmp[i]].basPlayer.rankPoints;
					valueTmp = i;
				}
			}
			tmp = mmPlayersIndexesTmp[3];
			mmPlayersIndexesTmp[3] = mmPlayersIndexesTmp[valueTmp];
			mmPlayersIndexesTmp[valueTmp] = tmp;

			// Fills mmPlayersIndexes with the first round's order, so a valid assignment exists
			// even if no round's gap falls below 999999.
			if (k == 0) {
				for (int i = 0; i < mmPlayersIndexes.Length; i++) {
					mmPlayersIndexes[i] = mmPlayersIndexesTmp[i];
				}
			}

			// Slots 0-2 become Red and slots 3-5 Blue. For ranks 100..600, red 100,300,600 = 1000
			// against blue 200,400,500 = 1100 gives a gap of 100, the smallest possible once 100
			// and 200 are split.
			int sum3 = 0;
			int sum6 = 0;
			for (int i = 0; i < mmPlayersIndexesTmp.Length; i++) {
				if (i < 3)
					sum3 += GameManager.instance.players[mmPlayersIndexesTmp[i]].basPlayer.rankPoints;
				else 
					sum6 += GameManager.instance.players[mmPlayersIndexesTmp[i]].basPlayer.rankPoints;
			}
			
			if (Mathf.Abs(sum3 - sum6) < minRankPointsDiff) {
				for (int i = 0; i < mmPlayersIndexes.Length; i++) {
					mmPlayersIndexes[i] = mmPlayersIndexesTmp[i];
				}
				minRankPointsDiff = Mathf.Abs(sum3 - sum6);
			}
		}

		// Players are reset locally and RPC P is sent to the others before any team is assigned,
		// so every peer applies the six O assignments after the reset.
		GameManager.instance.ResetPlayers();
		NetworkManager.instance.networkView2.RPC("P", RPCMode.Others);

		for (int i = 0; i < 6; i++) {
			GameManager.instance.ChangeTeamAt(mmPlayersIndexes[i], i < 3 ? Team.Red : Team.Blue);
			// RPC O carries the player index and the team as an int, matching the local
			// ChangeTeamAt call.
			NetworkManager.instance.networkView2.RPC("O", RPCMode.Others, new object[] {mmPlayersIndexes[i], (int)(i < 3 ? Team.Red : Team.Blue)});
		}

		teamsCreated = true;
	}


	public IEnumerator RegisterAccountSteam(String ticket, String login, String passwordSha1) {
		BAS_ErrorCode = BASErrorCode.Ok;
		// The data check uses the lowercased login, but the form still sends the original casing
		// as login_case.
		RegisterAccountErrorCode returnError = CheckRegistrationDataSteam(login.ToLower());
		string loginTMP = login;
		login = login.ToLower();

		// If the stored duid differs from this device's identifier, nothing is sent and
		// registerAccountSteamFinishStatus keeps its previous value.
		if (GlobalManager.instance.duid == SystemInfo.deviceUniqueIdentifier) {
			lastRegSteamLogin =  loginTMP;
			if (returnError != RegisterAccountErrorCode.Ok) {
				registerAccountSteamFinishStatus = RegisterAccountSteamFinishStatus.Error;
				Debug.Log ("Checking Data Wrong");
			} else {
				registerAccountSteamFinishStatus = RegisterAccountSteamFinishStatus.Registering;
				wwwTimer = 0;
				// The rnd parameter joins two random ints from 1 to 99999, for example
				// rnd=4821_77013, so each request URL differs.
				string stringToSend = basSystemPath + "?o=30&rnd=" + UnityEngine.Random.Range (1, 100000) + "_" + UnityEngine.Random.Range (1, 100000) + "&ver=" + version;
				var form = new WWWForm();
				form.AddField("login_case", loginTMP);
				form.AddField("ticket", ticket);
				form.AddField("password_sha1", passwordSha1);
				form.AddField("first_duid", GlobalManager.instance.firstDuid);
				form.AddField("duid", SystemInfo.deviceUniqueIdentifier);
				form.AddBinaryData("binary", new byte[1]);
				
				WWW www = new WWW(stringToSend, form);
				yield return www;
				// A transport error sets the WWWFail bit and the Error status. Any reply text
				// other than the codes listed below also maps to Error.
				if (www.error != null) {
					BAS_ErrorCode |= BASErrorCode.WWWFail;
					Debug.Log("Account Registration ERROR: " + www.text);
					registerAccountSteamFinishStatus = RegisterAccountSteamFinishStatus.Error;
				} else {
					Debug.Log ("Result reg finish: " + www.text);
					//=0 ok; =1 login used; =7 login used but free; =8 login used, wrong password; =2 steam id in use; =12 both rreg and steam id used
					if (www.text == "0") {
						registerAccountSteamFinishStatus = RegisterAccountSteamFinishStatus.OK;
					} else if (www.text == "1") {
						registerAccountSteamFinishStatus = RegisterAccountSteamFinishStatus.LoginInUse;
					} else if (www.text == "7") {
						registerAccountSteamFinishStatus = RegisterAccountSteamFinishStatus.LoginInUseFree;
					} else if (www.text == "8") {
						registerAccountSteamFinishStatus = RegisterAccountSteamFinishStatus.WrongPassword;
					} else if (www.text == "2") {
						registerAccountSteamFinishStatus = RegisterAccountSteamFinishStatus.SteamIDInUse;
					} else if (www.text == "12") {
						registerAccountSteamFinishStatus = RegisterAccountSteamFinishStatus.LoginAndSteamIDInUse;

					} else {
						registerAccountSteamFinishStatus = RegisterAccountSteamFinishStatus.Error;
					}
				}
			}
		}
	}


	public IEnumerator TeamUpgrade(String teamTag, int itemID, CBASTeam basTeam) {
		BAS_ErrorCode = BASErrorCode.Ok;
		teamUpgradeFinishStatus = TeamUpgradeFinishStatus.Upgrading;
		wwwTimer = 0;
		// The tag is converted with ColorsToHTML and lowercased before sending.
		teamTag = StaticVariables.ColorsToHTML(teamTag, true).ToLower();
		string stringToSend = basSystemPath + "?o=39&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + version;
		var form = new WWWForm();
		form.AddField("tag", teamTag);
		form.AddField("item_id", itemID);
		form.AddField("login", basPlayer.login);
		form.AddField("password_sha1", basPlayer.passwordSha1);
		form.AddBinaryData("binary", new byte[1]);
		
		WWW www = new WWW(stringToSend, form);
		yield return www;
		if (www.error != null) {
			BAS_ErrorCode |= BASErrorCode.WWWFail;
			Debug.Log("Account TeamUpgrade ERROR");
			teamUpgradeFinishStatus = TeamUpgradeFinishStatus.Error;
		} else {
			Debug.Log ("Result TeamUpgrade finish: " + www.text);
			//=0 ok; =1 already upgraded
			if (www.text == "0") {
				teamUpgradeFinishStatus = TeamUpgradeFinishStatus.OK;
				// On success the item is marked used locally. itemID must be a valid index into
				// basPlayer.items.
				basPlayer.items[itemID] = false;
				CBASTeamUpgrade teamUpgrade = new CBASTeamUpgrade();
				teamUpgrade.upgradeID = itemID;
				basTeam.teamUpgrades.Add(teamUpgrade);
				StartCoroutine(GetInformationFromServer(false));
			} else if (www.text == "1") {
				teamUpgradeFinishStatus = TeamUpgradeFinishStatus.AlreadyUpgraded;
			} else {
				teamUpgradeFinishStatus = TeamUpgradeFinishStatus.Error;
			}
		}
	}


	public IEnumerator RegisterAccountChangeNick(String newLogin) {
		BAS_ErrorCode = BASErrorCode.Ok;
		// Validation runs on newLogin as typed, and lowercasing happens only after it passes.
		RegisterAccountErrorCode returnError = CheckChangeNickData (newLogin);
		
		if (returnError != RegisterAccountErrorCode.Ok) {
			registerAccountFinishStatus = RegisterAccountFinishStatus.Error;
			Debug.Log ("Checking Data Wrong");
		} else {
			registerAccountFinishStatus = RegisterAccountFinishStatus.Registering;
			wwwTimer = 0;
			newLogin = newLogin.ToLower();
			string stringToSend = basSystemPath + "?o=38&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + version;
			var form = new WWWForm();
			form.AddField("login_new", newLogin);
			// The current login and password hash authenticate the request, so basPlayer.login
			// must not change until the reply is "0".
			form.AddField("login", basPlayer.login);
			form.AddField("password_sha1", basPlayer.passwordSha1);
			form.AddBinaryData("binary", new byte[1]);
			
			WWW www = new WWW(stringToSend, form);
			yield return www;
			if (www.error != null) {
				BAS_ErrorCode |= BASErrorCode.WWWFail;
				Debug.Log("Account ChangeNick ERROR");
				registerAccountFinishStatus = RegisterAccountFinishStatus.Error;
			} else {
				Debug.Log ("Result ChangeNick finish: " + www.text);
				//=0 ok; =1 login used
				if (www.text == "0") {
					registerAccountFinishStatus = RegisterAccountFinishStatus.OK;
					basPlayer.login = newLogin;
					// loginSha1 is recomputed from the new login wrapped in sw on both sides, and
					// nickColors falls back to the plain new login.
					basPlayer.loginSha1 = StaticVariables.Sha1Sum(sw + basPlayer.login + sw);
					basPlayer.nickColors = basPlayer.login;
					StaticVariables.nick = basPlayer.nickColors;
					// The nick-change item at ShopManager.nickID is consumed locally once the
					// server accepts the change.
					basPlayer.items[ShopManager.nickID] = false;
					StartCoroutine(GetInformationFromServer(false));

					// local prefs
					PlayerPrefs.SetString("BAS_login", basPlayer.login);
					// The new login is written to PlayerPrefs, so later runs start with it.
					PlayerPrefs.Save();
					ShopManager.instance.SavePrefs();
				} else if (www.text == "1") {
					registerAccountFinishStatus = RegisterAccountFinishStatus.LoginInUse;
				} else {
					registerAccountFinishStatus = RegisterAccountFinishStatus.Error;
				}
			}
		}
	}

	#endregion

}
