/*
 * Draws parts of the main menu with Unity's immediate-mode GUI and starts games from it. Each draw
 * method runs on every GUI pass and reads the shared singletons BASManager, GlobalManager and
 * ShopManager. When a button is pressed it changes menuState or secondMenuNumber, and that choice
 * decides what the next pass draws. CreateRoom copies room settings from Menu fields into
 * StaticVariables and opens a Network server, retrying on higher ports. RunTutorial and RunBotGame
 * preset those same fields and start the StartGame coroutine instead. JoinRoomHelper decides
 * whether a listed host can be joined: it joins directly, asks for a password, or sets an
 * errorMessage for the Error state.
 */
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

public partial class Menu : MonoBehaviour {
	/// <summary>
	/// Muted players cannot create a room at all. The dedicated flag is copied before the level
	/// check, so it is updated even when no server gets started.
	/// </summary>
	public virtual void CreateRoom() {
		if (BASManager.instance.basPlayer.status == BASPlayerStatus.Muted) {
			return;
		}
		if (GlobalManager.instance.isDedicated) {
			StaticVariables.roomIsDedicated = true;
		}
		else {
			StaticVariables.roomIsDedicated = false;
		}
		// If level index 1 cannot be loaded yet, only the loading screen is shown and no server is
		// opened, so nothing below runs in that case.
		if (!(Application.CanStreamedLevelBeLoaded(1))) {
			ShowGameLoadingScreen(false);
		}
		else {
			// The isTutorial flag set by RunTutorial is what keeps a tutorial room from saving
			// player prefs here.
			if (!(GlobalManager.instance.isTutorial)) {
				SavePlayerPrefs();
			}
			// Non-dedicated expert rooms get the "EXPERT " prefix, the same prefix JoinRoomHelper
			// looks for in host names to keep beginners out. The fast flag gives the same name as
			// plain expert.
			if (roomIsPro && roomIsFast && !GlobalManager.instance.isDedicated) {
				StaticVariables.connectedServerName = RuntimeServices.op_Addition("EXPERT ", roomName);
			}
			else if (roomIsPro && !GlobalManager.instance.isDedicated) {
				StaticVariables.connectedServerName = RuntimeServices.op_Addition("EXPERT ", roomName);
			}
			else if (GlobalManager.instance.isDedicated) {
				StaticVariables.connectedServerName = roomName;
			}
			else {
				StaticVariables.connectedServerName = roomName;
			}
			// The flag only follows whether the password is empty, while Network.incomingPassword
			// receives the string in both cases.
			if (roomPassword != string.Empty) {
				StaticVariables.isConnectedServerUsingPassword = true;
			}
			else {
				StaticVariables.isConnectedServerUsingPassword = false;
			}
			Network.incomingPassword = roomPassword;
			// Clamps roomMaxPlayers into 0..maxPlayersMax and writes it back to the field, so a
			// requested 40 with a maximum of 20 is stored as 20.
			if (roomMaxPlayers > StaticVariables.maxPlayersMax) {
				roomMaxPlayers = StaticVariables.maxPlayersMax;
			}
			if (roomMaxPlayers < 0) {
				roomMaxPlayers = 0;
			}
			StaticVariables.connectedServerMaxPlayers = roomMaxPlayers;
			NetworkConnectionError networkError = new NetworkConnectionError();
			int tryNumber = 0;
			int networkPort = StaticVariables.networkPort;
			while (true) {
				// The connection count excludes the host, so 10 players give 9 connections; NAT
				// punchthrough is requested only when the machine has no public address.
				networkError = Network.InitializeServer((roomMaxPlayers - 1), networkPort, !(Network.HavePublicAddress()));
				// Only a socket or thread creation failure moves on to the next port; success or
				// any other error ends the loop. With start port p, a non-dedicated host tries p,
				// p+1 and p+2, while a dedicated host may try up to 500 ports.
				if (networkError == NetworkConnectionError.CreateSocketOrThreadFailure) {
					networkPort++;
				}
				else {
					break;
				}
				tryNumber++;
				if ((tryNumber >= 3 && !GlobalManager.instance.isDedicated) || (tryNumber >= 500 && GlobalManager.instance.isDedicated)) {
					break;
				}
			}
			// These two settings are copied whatever the outcome of the server attempts.
			StaticVariables.roomShowOnList = roomShowOnList;
			StaticVariables.roomIsBeginner = roomIsBeginner;
		}
	}
	/// <summary>
	/// Sends the stats pair first: key "action" gets "tutorialRun" and key "firstRun" gets "true"
	/// or "false", matched by position in the two arrays.
	/// </summary>
	public virtual void RunTutorial() {
		StaticVariables.SendStats(new string[] {"action","firstRun"}, new string[] {"tutorialRun",(!GlobalManager.instance.firstRun ? "false" : "true")});
		GlobalManager.instance.isTutorial = true;
		roomName = "Tutorial";
		roomMaxPlayers = 1;
		roomShowOnList = false;
		roomIsBeginner = false;
		StaticVariables.isConnectedServerUsingPassword = false;
		roomPassword = string.Empty;
		StaticVariables.connectedServerName = roomName;
		// Ranking is switched off so a single-player tutorial does not count.
		BASManager.instance.isRanking = false;
		StartCoroutine(StartGame());
	}
	/// <summary>
	/// Presets a ten-slot, unlisted, passwordless room and hands it to StartGame like the tutorial
	/// does.
	/// </summary>
	public virtual void RunBotGame() {
		GlobalManager.instance.isBotGame = true;
		roomName = "Welcome to Ball 3D!";
		roomMaxPlayers = 10;
		roomShowOnList = false;
		roomIsBeginner = false;
		StaticVariables.isConnectedServerUsingPassword = false;
		// an offline game: a dedicated room joined before leaves none of its rules behind
		StaticVariables.roomIsDedicated = false;
		roomPassword = string.Empty;
		StaticVariables.connectedServerName = roomName;
		BASManager.instance.isRanking = false;
		StartCoroutine(StartGame());
	}
	/// <summary>
	/// A logged-in player gets the account box with nick, panel buttons and icon buttons, and a
	/// guest gets only a Login button. The fullscreen toggle at the end is drawn for every login
	/// status.
	/// </summary>
	public virtual void LoggedBox(Rect rect) {
		if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged) {
			if (menuState == MenuState.Main) {
				// The mute notice is centred on screen, 300 wide, at the same height as the
				// account box, and appears only on the main menu state.
				Rect muteRec = rect;
				muteRec.width = 300;
				muteRec.x = Screen.width * 0.5f - muteRec.width * 0.5f;
				if (BASManager.instance.basPlayer.status == BASPlayerStatus.Muted) {
					GUI.Box(muteRec, string.Empty);
					// Remaining mute time is the ban end minus the current server time; anything
					// above the fixed threshold below is shown as Permanent instead of a duration.
					string banEndTimeString = StaticVariables.ToProEndTimeString((float)(BASManager.instance.basPlayer.banEndDateTime - BASManager.instance.serverTime));
					if (BASManager.instance.basPlayer.banEndDateTime - BASManager.instance.serverTime > 157680000) {
						banEndTimeString = "Permanent";
					}
					string mutedText = string.Empty;
					mutedText = RuntimeServices.op_Addition(mutedText, "^1You have been muted!");
					mutedText = RuntimeServices.op_Addition(mutedText, RuntimeServices.op_Addition(" End time: ", banEndTimeString));
					mutedText = RuntimeServices.op_Addition(mutedText, RuntimeServices.op_Addition("\nReason: ", BASManager.instance.basPlayer.banDescription));
					GUI.Label(new Rect(muteRec.x + 5, muteRec.y, muteRec.width - 10, muteRec.height), StaticVariables.ColorsToHTML(mutedText, false), "LabelWrap");
				}
			}
			GUI.Box(rect, string.Empty);
			bool isPro = false;
			if (BASManager.instance.basPlayer.proLevel > 0) {
				isPro = true;
			}
			// The " ^0" separator is inserted only when the player has a tag, so an untagged
			// player shows just the nick; the pro flag is passed when proLevel is above 0.
			GUI.Label(new Rect(rect.x + 10, rect.y + 19 + 10, 130, rect.height), StaticVariables.ColorsToHTML(RuntimeServices.op_Addition(RuntimeServices.op_Addition(BASManager.instance.basPlayer.currentTagColors, (!(BASManager.instance.basPlayer.currentTagColors == string.Empty) ? " ^0" : string.Empty)), BASManager.instance.basPlayer.nickColors), false, false, isPro));
			if (GUI.Button(new Rect(rect.x + 145, rect.y + 5 + 25, 95, 25), "User Panel")) {
				menuState = MenuState.BAS_AccUserPanel;
				BAS_UserPanelNick = BASManager.instance.basPlayer.nickColors;
				// The panel's team selection is stored one above the found index, so the first
				// team in the list becomes 1.
				BAS_UserPanelTeam = BASManager.instance.basPlayer.FindIndexInStringArray(BASManager.instance.basPlayer.currentTagColors, BASManager.instance.basPlayer.ArrayToStringArray("teamsBelong", 0, false, string.Empty, true));
				BAS_UserPanelTeam++;
				BAS_UserPanelTeamPlayers = 0;
			}
			if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged && BASManager.instance.basPlayer.rank == Rank.Admin && GUI.Button(new Rect(rect.x + 145, rect.y + 5 + 25 + 25, 95, 25), "Console")) {
				AdminManager.instance.OpenConsole();
			}
			string playerHatActive = string.Empty;
			// The shared skin's image position is switched for the icon buttons below and set back
			// to ImageAbove at the end, otherwise later buttons would keep the left layout.
			GUI.skin.button.imagePosition = ImagePosition.ImageLeft;
			int numberOfNews = 0;
			if (GlobalManager.instance.streams != null) {
				// Counts streams whose start time relative to server time is at most zero but not
				// below streamRemoveTime. With a remove time of -3600, a stream started 600
				// earlier counts, one started 7200 earlier is skipped, and a future one is not
				// counted.
				for (int newsNumber = 0; newsNumber < GlobalManager.instance.streams.Length; newsNumber++) {
					double elapseTime = (GlobalManager.instance.streams[newsNumber].time - BASManager.instance.serverTime);
					if (elapseTime < StaticVariables.streamRemoveTime) {
						continue;
					}
					if (!(elapseTime > 0)) {
						numberOfNews++;
					}
				}
			}
			// The news button has three looks: green with the live stream count, red with the
			// number of news items newer than prevNewsNumber, or a plain icon. A prevNewsNumber of
			// 0 never shows the red count.
			if (numberOfNews > 0) {
				if (GUI.Button(new Rect(rect.x + 10, rect.y - 16, 64, 32), new GUIContent(RuntimeServices.op_Addition(" ", numberOfNews), GlobalManager.instance.newsIcon), "ButtonGreen")) {
					menuState = MenuState.News;
				}
			}
			else if (GlobalManager.instance.newsNumber > prevNewsNumber && prevNewsNumber > 0) {
				// The red count is capped by the news array length: newsNumber 12 with
				// prevNewsNumber 9 shows 3 unless fewer than 3 news entries exist.
				int newerNews = Mathf.Min((GlobalManager.instance.newsNumber - prevNewsNumber), GlobalManager.instance.news.Length);
				if (GUI.Button(new Rect(rect.x + 10, rect.y - 16, 64, 32), new GUIContent(RuntimeServices.op_Addition(" ", newerNews), GlobalManager.instance.newsIcon), "ButtonRed")) {
					menuState = MenuState.News;
				}
			}
			else if (GUI.Button(new Rect(rect.x + 10, rect.y - 16, 64, 32), new GUIContent(string.Empty, GlobalManager.instance.newsIcon))) {
				menuState = MenuState.News;
			}
			if (BASManager.instance.basPlayer.teamInvitations.length > 0) {
				if (GUI.Button(new Rect(rect.x + 10 + 37 + 32, rect.y - 16, 64, 32), new GUIContent(RuntimeServices.op_Addition(" ", BASManager.instance.basPlayer.teamInvitations.length), GlobalManager.instance.teamInvIcon), "ButtonRed")) {
					menuState = MenuState.BAS_AccTeamInvitations;
				}
			}
			else if (GUI.Button(new Rect(rect.x + 10 + 37 + 32, rect.y - 16, 64, 32), new GUIContent(string.Empty, GlobalManager.instance.teamInvIcon))) {
				menuState = MenuState.BAS_AccTeamInvitations;
			}
			// The key count shown is capped at 999. Pressing opens the in-game shop when the
			// player has keys and the store page when they have none.
			if (GUI.Button(new Rect(rect.x + 10 + 138, rect.y - 16, 64, 32), new GUIContent(RuntimeServices.op_Addition(" ", (BASManager.instance.basPlayer.keyCount <= 999 ? BASManager.instance.basPlayer.keyCount : 999)), ShopManager.instance.goldenKeySmall))) {
				if (BASManager.instance.basPlayer.keyCount > 0) {
					ShopManager.instance.StartShop(-1, true, true);
				}
				else {
					GlobalManager.instance.OpenSteamBallStoreMainItems();
				}
			}
			GUI.skin.button.imagePosition = ImagePosition.ImageAbove;
		}
		else if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Guest) {
			GUI.Box(rect, string.Empty);
			if (GUI.Button(new Rect(rect.x + 22 + 57 - 50, rect.y + 25, 95, 25), "Login")) {
				AutoLoginSteam(false);
			}
		}
		// Leaving fullscreen always drops to the minimum windowed resolution. Entering it either
		// opens the FullscreenOptions state, loaded with the current selections, when that dialog
		// is enabled, or switches straight to the stored resolution.
		if (GUI.Button(new Rect(rect.x + rect.width + 10, rect.y + 20, 32, 32), new GUIContent(fullscreenIcon))) {
			if (Screen.fullScreen) {
				Screen.fullScreen = false;
				Screen.SetResolution(StaticVariables.minWidth, StaticVariables.minHeight, false);
			}
			else {
				if (ShopManager.instance.currentShowFullscreenDialog || Screen.fullScreen) {
					menuState = MenuState.FullscreenOptions;
					ShopManager.instance.selectedResolution = ShopManager.instance.currentSelectedResolution;
					ShopManager.instance.showFullscreenDialog = ShopManager.instance.currentShowFullscreenDialog;
				}
				else {
					Screen.SetResolution(ShopManager.instance.resWidth, ShopManager.instance.resHeight, true, ShopManager.instance.resRefreshRate);
				}
			}
		}
	}
	/// <summary>
	/// Shows either the short tips text or one of two long pages, chosen by isGuideShort and
	/// guidePage (0 basics, 1 tricks).
	/// </summary>
	public virtual void GuideBox(Rect rect) {
		GUI.Box(rect, string.Empty);
		if (isGuideShort) {
			GUI.Label(new Rect(rect.x + 10, rect.y + 14, rect.width - 20, rect.height), StaticVariables.ColorsToHTML(StaticVariables.guideShortString, false), "LabelWrap");
			if (GUI.Button(new Rect(rect.x + 10, rect.y + rect.height - 10 - 25, 100, 25), "Read Tips")) {
				// Setting readTipsDone to 1 stops the highlight frame below from being drawn,
				// except in the editor.
				GlobalManager.instance.readTipsDone = 1;
				isGuideShort = false;
				guidePage = 0;
			}
			// The community button is placed from the screen's right edge, 200 below the box top,
			// independent of the box's own x.
			Rect buttonRect = rect;
			buttonRect.x = Screen.width - 280;
			buttonRect.y = buttonRect.y + 200;
			if (GUI.Button(new Rect(buttonRect.x, buttonRect.y, 270, 150), new GUIContent(discordCups))) {
				StaticVariables.OpenURLTop("http://www.game-site.example/discord");
			}
			// The frame is widened by ffScale and shifted by half of it so it stays centred on the
			// Read Tips button.
			if (GlobalManager.instance.readTipsDone == 0 || Application.isEditor) GUI.DrawTexture(new Rect(rect.x + 10 - ffScale * 0.5f + 0.5f, rect.y + rect.height - 10 - 25 - ffScale * 0.5f, 100 + ffScale, 25 + ffScale), featureFrame);
		}
		else if (guidePage == 0) {
			GUI.Label(new Rect(rect.x + 10, rect.y + 14, rect.width - 20, rect.height), StaticVariables.ColorsToHTML(StaticVariables.guideLongString, false), "LabelWrap");
			if (GUI.Button(new Rect(rect.x + 10 + 10, rect.y + 106, 85, 19), "Click here")) {
				StartCoroutine(ReplayManager.instance.LoadDemoReplay());
			}
			// GUI.Button is evaluated first, so the button is always drawn; a click only opens the
			// guide when SteamManager is initialized.
			if (GUI.Button(new Rect(rect.x + 10, rect.y + rect.height - 10 - 25 - 30, 150, 25), "Read Ball 3D Guide") && SteamManager.Initialized) {
				StaticVariables.OpenURLTop("https://steamcommunity.com/sharedfiles/filedetails/?id=2049413701");
			}
			if (GUI.Button(new Rect(rect.x + 10, rect.y + rect.height - 10 - 25, 100, 25), "Hide")) {
				isGuideShort = true;
				guidePage = 0;
			}
			if (GUI.Button(new Rect(rect.x + rect.width - 100 - 10, rect.y + rect.height - 10 - 25, 100, 25), "Tricks")) {
				guidePage = 1;
			}
		}
		else if (guidePage == 1) {
			GUI.Label(new Rect(rect.x + 10, rect.y + 14, rect.width - 20, rect.height), StaticVariables.ColorsToHTML(StaticVariables.guideLongTricksString, false), "LabelWrap");
			if (GUI.Button(new Rect(rect.x + rect.width - 10 - 110, rect.y + rect.height - 10 - 25, 110, 25), "Watch Replay")) {
				ReplayManager.instance.isDemoReplay = true;
				StartCoroutine(ReplayManager.instance.LoadDemoReplay());
			}
			if (GUI.Button(new Rect(rect.x + 10, rect.y + rect.height - 10 - 25, 100, 25), "Basics")) {
				guidePage = 0;
			}
		}
	}
	public virtual void MenuMain() {
		prevMenuState = MenuState.Main;
		// The switch to the update notes happens only on a Repaint event and resets showUpdateInfo
		// to 0, so it fires once and does not change state between this frame's layout and repaint
		// passes.
		if (Event.current.type == EventType.Repaint && showUpdateInfo == 2) {
			menuState = MenuState.UpdateInfo;
			showUpdateInfo = 0;
		}
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 460, Screen.height * 0.5f - 240, 270, 500));
		long timeBan = (long)(198927087 - BASManager.instance.serverTime);
		string ban = RuntimeServices.op_Addition(RuntimeServices.op_Addition(" (", StaticVariables.ToTimeString((float)(timeBan), false, true)), ")");
		if (timeBan < 0) {
			ban = string.Empty;
		}
		GUILayout.EndArea();
		float sXSize = 250;
		float sYSize = 32;
		// The button column is 250 wide, centred horizontally and starting 70 above screen centre;
		// currentMenuXOffset shifts both columns together.
		float sX = Screen.width * 0.5f - sXSize * 0.5f;
		float sY = Screen.height * 0.5f - 70;
		string secondMenuActive = null;
		GUI.DrawTexture(new Rect(Screen.width * 0.5f - logoBall3D.width * 0.5f, Screen.height * 0.5f - 300, logoBall3D.width, logoBall3D.height), logoBall3D);
		GUILayout.BeginArea(new Rect(sX + currentMenuXOffset, sY, 500, 500));
		// secondMenuNumber picks the right-hand submenu: 3 community, 4 shop, 0 none. The active
		// style highlights PLAY ONLINE for 1 and COMMUNITY for 3, while SHOP always keeps the
		// normal style.
		if (secondMenuNumber == 1) {
			secondMenuActive = "ButtonMainMenuActive";
		}
		else {
			secondMenuActive = "ButtonMainMenu";
		}
		if (GUILayout.Button("PLAY ONLINE", secondMenuActive, GUILayout.Width(sXSize), GUILayout.Height(sYSize))) {
			secondMenuNumber = 0;
			StaticVariables.filterNumber = 0;
			filterServerMode = 0;
			// Non-admin beginners start the room list with player-type filter 0 and everyone else
			// with 1.
			if (StaticVariables.isBeginner && BASManager.instance.basPlayer.rank != Rank.Admin) {
				filterPlayerType = 0;
			}
			else {
				filterPlayerType = 1;
			}
			RunRoomList();
		}
		if (GUILayout.Button("PLAY VS BOTS", "ButtonMainMenu", GUILayout.Width(sXSize), GUILayout.Height(sYSize))) {
			secondMenuNumber = 0;
			RunBotGame();
		}
		if (GUILayout.Button("TUTORIAL", "ButtonMainMenu", GUILayout.Width(sXSize), GUILayout.Height(sYSize))) {
			secondMenuNumber = 0;
			RunTutorial();
		}
		if (GUILayout.Button("SHOP", "ButtonMainMenu", GUILayout.Width(sXSize), GUILayout.Height(sYSize))) {
			secondMenuNumber = 4;
		}
		if (secondMenuNumber == 3) {
			secondMenuActive = "ButtonMainMenuActive";
		}
		else {
			secondMenuActive = "ButtonMainMenu";
		}
		if (GUILayout.Button("COMMUNITY", secondMenuActive, GUILayout.Width(sXSize), GUILayout.Height(sYSize))) {
			secondMenuNumber = 3;
		}
		if (GUILayout.Button("OPTIONS", "ButtonMainMenu", GUILayout.Width(sXSize), GUILayout.Height(sYSize))) {
			secondMenuNumber = 0;
			GlobalManager.instance.InitOptions();
			menuState = MenuState.Options;
		}
		if (GUILayout.Button("EXIT", "ButtonMainMenu", GUILayout.Width(sXSize), GUILayout.Height(sYSize))) {
			secondMenuNumber = 0;
			menuState = MenuState.ExitConfirmation;
		}
		GUILayout.EndArea();
		// The submenu column sits 20 to the right of the main column and draws nothing for value
		// 1.
		GUILayout.BeginArea(new Rect(sX + currentMenuXOffset + sXSize + 20, sY, 500, 500));
		if (secondMenuNumber == 1) {
		}
		else if (secondMenuNumber == 3) {
			if (GUILayout.Button("WATCH REPLAYS", "ButtonMainMenu", GUILayout.Width(sXSize), GUILayout.Height(sYSize))) {
				secondMenuNumber = 0;
				menuState = MenuState.OpenReplayDialog;
				ReplayManager.instance.isDemoReplay = false;
				// When the remembered replay folder no longer exists, the browser resets to its
				// default path and that path is remembered in its place.
				if (!(Directory.Exists(GlobalManager.instance.defFilePath))) {
					UniFileBrowser.use.SetDefaultPath();
					GlobalManager.instance.defFilePath = UniFileBrowser.use.filePath;
				}
				UniFileBrowser.use.filePath = GlobalManager.instance.defFilePath;
				UniFileBrowser.use.defaultFileName = string.Empty;
				UniFileBrowser.use.SetFileWindowSize(new Vector2(500, 500));
				// Cancelling the window calls OpenReplayCancel and choosing a file calls
				// OpenReplayFromDisk.
				UniFileBrowser.use.SendWindowCloseMessage(OpenReplayCancel);
				UniFileBrowser.use.OpenFileWindow(OpenReplayFromDisk);
				UniFileBrowser.use.SetWindowTitle("Open Replay");
			}
			if (GUILayout.Button("NEWS", GUILayout.Width(sXSize), GUILayout.Height(sYSize))) {
				secondMenuNumber = 0;
				menuState = MenuState.News;
			}
			if (GUILayout.Button("STEAM COMMUNITY (WEB)", "ButtonMainMenu", GUILayout.Width(sXSize), GUILayout.Height(sYSize))) {
				secondMenuNumber = 0;
				StaticVariables.OpenURLTop("http://steamcommunity.com/app/YOUR_STEAM_APP_ID");
			}
			if (GUILayout.Button("DISCORD (WEB)", "ButtonMainMenu", GUILayout.Width(sXSize), GUILayout.Height(sYSize))) {
				secondMenuNumber = 0;
				StaticVariables.OpenURLTop("http://www.game-site.example/discord");
			}
			if (GUILayout.Button("FORUM (WEB)", "ButtonMainMenu", GUILayout.Width(sXSize), GUILayout.Height(sYSize))) {
				secondMenuNumber = 0;
				StaticVariables.OpenURLTop("http://www.game-site.example/forum");
			}
			if (GUILayout.Button("FACEBOOK (WEB)", "ButtonMainMenu", GUILayout.Width(sXSize), GUILayout.Height(sYSize))) {
				secondMenuNumber = 0;
				StaticVariables.OpenURLTop("https://www.facebook.com/examplegamepage");
			}
			if (GUILayout.Button("CHANGELOG", GUILayout.Width(sXSize), GUILayout.Height(sYSize))) {
				secondMenuNumber = 0;
				menuState = MenuState.UpdateInfo;
			}
			if (GUILayout.Button("HALL OF FAME", GUILayout.Width(sXSize), GUILayout.Height(sYSize))) {
				secondMenuNumber = 0;
				menuState = MenuState.HallOfFame;
			}
			if (GUILayout.Button("CREDITS", "ButtonMainMenu", GUILayout.Width(sXSize), GUILayout.Height(sYSize))) {
				secondMenuNumber = 0;
				menuState = MenuState.Credits;
			}
		}
		else if (secondMenuNumber == 4) {
			if (GUILayout.Button("BUY ITEMS", "ButtonMainMenu", GUILayout.Width(sXSize), GUILayout.Height(sYSize))) {
				GlobalManager.instance.OpenSteamBallStore();
			}
			if (GUILayout.Button("BALL 3D MARKET", "ButtonMainMenu", GUILayout.Width(sXSize), GUILayout.Height(sYSize))) {
				GlobalManager.instance.OpenSteamBallMarket();
			}
			if (GUILayout.Button("YOUR ITEMS", "ButtonMainMenu", GUILayout.Width(sXSize), GUILayout.Height(sYSize))) {
				secondMenuNumber = 0;
				// Shop item info is fetched again only when the previous attempt ended in Error,
				// and coins are checked only for logged-in players. The shop opens at once without
				// waiting for either coroutine.
				if (BASManager.instance.getShopItemsInfoFinishStatus == GetShopItemsInfoFinishStatus.Error) {
					StartCoroutine(BASManager.instance.GetShopItemsInfo());
				}
				if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged) {
					StartCoroutine(BASManager.instance.CheckBuyCoins(false));
				}
				ShopManager.instance.StartShop(-1, true, true);
			}
			if (GUILayout.Button("YOUR INVENTORY", "ButtonMainMenu", GUILayout.Width(sXSize), GUILayout.Height(sYSize))) {
				GlobalManager.instance.OpenSteamBallInventory();
			}
			if (GUILayout.Button("BUY A BOX", "ButtonMainMenu", GUILayout.Width(sXSize), GUILayout.Height(sYSize))) {
				GlobalManager.instance.OpenSteamBallMarketBoxSearch();
			}
		}
		GUILayout.EndArea();
		// A highlight frame surrounds the menu column until tutorialDone becomes non-zero, and
		// always in the editor; ffScale enlarges it around its centre.
		if (GlobalManager.instance.tutorialDone == 0 || Application.isEditor) GUI.DrawTexture(new Rect(Screen.width * 0.5f - featureFrame.width * 0.5f - ffScale * 0.5f + 0.5f + currentMenuXOffset, Screen.height * 0.5f - 9 - ffScale * 0.5f, featureFrame.width + ffScale, featureFrame.height + ffScale), featureFrame);
	}
	/// <summary>
	/// Stores the host in lastCurrentHostData, then applies the checks in order: access, Old School
	/// item, beginner on an expert room, password, and finally a direct join.
	/// </summary>
	public virtual void JoinRoomHelper(HostData currentHostData) {
		lastCurrentHostData = currentHostData;
		// A host fails here if UserCanJoin rejects it or the filter number read from its comment
		// is 8, and every failure gets the beginners-only message in the else branch.
		if (UserCanJoin(currentHostData) && TheRoomFilterNumberFromMaster(currentHostData.comment) != 8) {
			// Upper-casing the game name makes the prefix check case-insensitive, so a room named
			// "old school cup" still needs the item.
			if (currentHostData.gameName.ToUpper().StartsWith("OLD SCHOOL ") && !ShopManager.instance.PlayerHasItem(-1, ShopManager.oldSchoolID)) {
				roomLinkGUID = string.Empty;
				errorMessage = "To play on Old School rooms on 27 special stadiums, you need to buy the Old School DLC!";
				menuState = MenuState.Error;
			}
			else if (StaticVariables.isBeginner && BASManager.instance.basPlayer.rank != Rank.Admin && currentHostData.gameName.ToUpper().StartsWith("EXPERT ")) {
				// Days left use integer division: a beginnerDuration of 259200 with 86400 elapsed
				// gives 172800, which becomes 2 days.
				long timeLeft = ((StaticVariables.beginnerDuration - StaticVariables.elapse) / 86400);
				roomLinkGUID = string.Empty;
				errorMessage = RuntimeServices.op_Addition(RuntimeServices.op_Addition("This room is not for beginners! You will be able to play on it in ", timeLeft), " days. Be patient and play on normal rooms!");
				menuState = MenuState.Error;
			}
			else if (currentHostData.passwordProtected) {
				BASManager.instance.isRanking = false;
				setPasswordFieldFocus = true;
				enteredPassword = string.Empty;
				menuState = MenuState.EnterPassword;
			}
			else {
				BASManager.instance.isRanking = false;
				JoinRoom(currentHostData);
			}
		}
		else {
			roomLinkGUID = string.Empty;
			errorMessage = RuntimeServices.op_Addition(RuntimeServices.op_Addition("This room is only for beginners! They can play here for the first ", (StaticVariables.beginnerDuration / 86400)), " days, let's not disturb them ;)");
			menuState = MenuState.Error;
		}
	}
}
