/*
 * Draws an in-game admin console with IMGUI and runs the admin player search, team search, ban
 * list and ban/unban requests behind it. OpenConsole raises a request flag, and OnGUI draws the
 * console only while that flag is set and BASManager reports a logged-in admin; Update, Escape or
 * the Exit button clear the flag. Each request is a coroutine that waits for BASManager to leave
 * the Searching state, splits the reply on newlines and reads it field by field into a new
 * CResultTab in the shared tabs list. ShowTabs renders the tab strip and the selected tab, and its
 * buttons start further searches and bans, so results and actions feed each other through tabs and
 * currentTabIndex. BASManager.instance.adminSearchFinishStatus is shared by every request, so only
 * one runs at a time.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A single instance is kept alive across scenes, and other code reaches it through the static
/// instance field.
/// </summary>
[System.Serializable]
public class AdminManager : MonoBehaviour {
	/// <summary>
	/// Assigned to GUI.skin only while the console is drawn; the styles named by string in
	/// ShowTabs, such as ButtonBlue and LabelWrap, are looked up in this skin.
	/// </summary>
	public GUISkin skin;
	/// <summary>
	/// Backdrop that ShowBackground stretches to cover the whole screen behind the console.
	/// </summary>
	public Texture consoleBG;
	
	/// <summary>
	/// Indexed by reason number: the checkbox at position i adds i to a ban description, and
	/// GetReadableBanDescription maps those numbers back to names.
	/// </summary>
	public CBanReason[] banReasons;
	
	/// <summary>
	/// Reset to false at the start of every OnGUI pass and set to true only when that pass actually
	/// draws the console, so it reflects what is on screen rather than the request.
	/// </summary>
	[System.NonSerialized]
	public bool activeConsole = false;
	
	/// <summary>
	/// Player search text, capped at 25 characters by its TextField. PlayerSearch, BanList and Ban
	/// clear it when they start, and TeamSearch clears the team box below.
	/// </summary>
	[System.NonSerialized]
	public string findPlayerStr = "";
	[System.NonSerialized]
	public string findTeamStr = "";
	
	/// <summary>
	/// Untyped list of CResultTab objects in opening order. Index 0 is the oldest and is the one
	/// OpenTab evicts, and ShowTabs draws the list newest first.
	/// </summary>
	[System.NonSerialized]
	public UnityScript.Lang.Array tabs;
	
	/// <summary>
	/// Set by OpenConsole and cleared by Escape or Exit; OnGUI still requires the admin login check
	/// before it draws anything.
	/// </summary>
	bool activeConsoleRequest = false;
	/// <summary>
	/// Makes the first GUI pass after opening move keyboard focus into the player search box, then
	/// is cleared.
	/// </summary>
	bool activeThisFrame = false;
	
	/// <summary>
	/// Recomputed in every Update from the screen width; OpenTab evicts the oldest tab once this
	/// many are open.
	/// </summary>
	[System.NonSerialized]
	public int maxTabs = 0;
	/// <summary>
	/// Width in pixels of each tab button, and the divisor Update uses to work out maxTabs.
	/// </summary>
	[System.NonSerialized]
	public int tabWidth = 80;
	
	/// <summary>
	/// Index into tabs of the tab whose body is shown. -1 means none, and ShowTabs draws a body
	/// only when the index is inside the list.
	/// </summary>
	[System.NonSerialized]
	public int currentTabIndex = -1;
	
	/// <summary>
	/// Status text for the player row, passed through ColorsToHTML when drawn. PlayerSearch,
	/// BanList and Ban all write it.
	/// </summary>
	[System.NonSerialized]
	public string lastPlayerSearchMessage = "";
	[System.NonSerialized]
	public string lastTeamSearchMessage = "";
	
	/// <summary>
	/// Decides which message row keeps its text, because OnGUI blanks the other one. BanList and
	/// Ban also set Player, so their results appear on the player row.
	/// </summary>
	[System.NonSerialized]
	public ResultTabType lastSearchType;
	
	/// <summary>
	/// Rows requested per ban list page. It is also the step between page buttons and the divisor
	/// that turns an offset into a page number.
	/// </summary>
	[System.NonSerialized]
	public int banPageCount = 100;
	
	/// <summary>
	/// Labels for the duration grid. Every entry except the last is a day count that
	/// GetDurationByIndex parses, and the last is mapped to 7300.
	/// </summary>
	[System.NonSerialized]
	public string[] banDurationTab = new string[]{"1","2","3","4","5","6","7","14","30","60","90","180","360","Infinity"};
	

	/// <summary>
	/// Claimed by the first Awake; any later copy destroys its own GameObject.
	/// </summary>
	[System.NonSerialized]
	public static AdminManager instance = null;
	
	// singleton
	public virtual void Awake() {
		// Unity's overloaded bool test on Object also treats a destroyed earlier instance as
		// empty, so a replacement can claim the slot.
		if (!instance)
			instance = this;
		else {
			// A duplicate returns straight after destroying itself, before it creates a tabs list
			// or marks itself persistent.
			UnityEngine.Object.Destroy(gameObject);
			return;
		}
		// Keeps the console and its open tabs alive through scene loads.
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		
		// tabs exists only after Awake, so OnGUI, OpenTab and CloseTab depend on Awake having run
		// first.
		tabs = new UnityScript.Lang.Array();
		// an inspector array left unset is an empty list, as the editor serializes it
		if (banReasons == null)
			banReasons = new CBanReason[0];
	}
	
	public virtual void Update() {
		// On a dedicated server no input is read and maxTabs is never recomputed.
		if (GlobalManager.instance.isDedicated)
			return;
		
		// Escape closes the console here, outside the GUI pass. OnGUI also checks Escape, but only
		// while the player search field has focus.
		if (Input.GetKeyDown(KeyCode.Escape))
			activeConsoleRequest = false;
		
		// Integer division of the usable width (screen minus 20 pixels of margin) by tabWidth. For
		// example, a 1300-pixel screen gives 1280 / 80 = 16 tabs.
		maxTabs = (int)((Screen.width - 20) / (tabWidth*1.0f));
	}
	
	public virtual void OnGUI() {
		// Cleared on every pass, so it stays false on passes where the console is not drawn.
		activeConsole = false;
		
		// The request flag alone is not enough: on every GUI pass the console also needs
		// BASManager to report the local player as logged in with the Admin rank.
		if (activeConsoleRequest && BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged && BASManager.instance.basPlayer.rank == Rank.Admin) {
			// The cursor is shown and unlocked on every pass the console is drawn, so the admin
			// can click its controls.
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
			
			GUI.skin = skin;
			activeConsole = true;
			// Drawn before the layout area opens, so all controls paint over the backdrop.
			ShowBackground();
			
			// Every console control sits inside a 10-pixel inset from each screen edge.
			GUILayout.BeginArea(new Rect(10, 10, Screen.width-20, Screen.height-20));
			
			// control panel
			GUILayout.Label("Ball 3D, version "+StaticVariables.versionName+", Admin Console");
			
			GUILayout.BeginHorizontal();
			
			GUILayout.Label("Find Player: ", GUILayout.Width(90));
			// Naming the field lets the Enter and Escape checks and the first-pass focus find it
			// through GUI.GetNameOfFocusedControl and GUI.FocusControl.
			GUI.SetNextControlName("findPlayer");
			findPlayerStr = GUILayout.TextField(findPlayerStr, 25, GUILayout.Width(200));
			
			// Enter or keypad Enter starts a search only on a KeyDown event while this field has
			// focus and holds text. The Search button below does the same with the mouse.
			if (Event.current.type == EventType.KeyDown) if (Event.current.keyCode == KeyCode.KeypadEnter || Event.current.keyCode == KeyCode.Return) if (GUI.GetNameOfFocusedControl() == "findPlayer" && findPlayerStr != "")
				StartCoroutine(PlayerSearch(GlobalManager.instance.steamTicketString, findPlayerStr, true));
			
			if (GUILayout.Button("Search") && findPlayerStr != "")
				StartCoroutine(PlayerSearch(GlobalManager.instance.steamTicketString, findPlayerStr, true));
			
			GUILayout.Space(5);
			// While any request is running, both rows are set to the searching text. The check
			// below then blanks whichever row does not match lastSearchType.
			if (BASManager.instance.adminSearchFinishStatus == AdminSearchFinishStatus.Searching)
				lastPlayerSearchMessage = "^4Searching...";
			if (lastSearchType != ResultTabType.Player)
				lastPlayerSearchMessage = "";
			GUILayout.Label(StaticVariables.ColorsToHTML(lastPlayerSearchMessage, false));
			
			GUILayout.FlexibleSpace();
			
			if (GUILayout.Button("Recently Seen")) {
				
			}
			
			// Opens the first page of the ban list: offset 0 with banPageCount rows.
			if (GUILayout.Button("Ban/Mute List"))
				StartCoroutine(BanList(GlobalManager.instance.steamTicketString, 0, banPageCount, true));
			
			// Exit always closes the console. Escape closes it here only while the player search
			// field has focus, because Update covers the other cases.
			if (GUILayout.Button("Exit") || Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Escape && GUI.GetNameOfFocusedControl() == "findPlayer")
				activeConsoleRequest = false;
			
			GUILayout.EndHorizontal();
			GUILayout.Space(5);
			
			GUILayout.BeginHorizontal();
			
			GUILayout.Label("Find Team: ", GUILayout.Width(90));
			// The team row mirrors the player row, but runs TeamSearch and uses its own field name
			// for focus checks.
			GUI.SetNextControlName("findTeam");
			findTeamStr = GUILayout.TextField(findTeamStr, 25, GUILayout.Width(200));
			
			if (Event.current.type == EventType.KeyDown) if (Event.current.keyCode == KeyCode.KeypadEnter || Event.current.keyCode == KeyCode.Return) if (GUI.GetNameOfFocusedControl() == "findTeam" && findTeamStr != "")
				StartCoroutine(TeamSearch(GlobalManager.instance.steamTicketString, findTeamStr, true));
			
			if (GUILayout.Button("Search") && findTeamStr != "")
				StartCoroutine(TeamSearch(GlobalManager.instance.steamTicketString, findTeamStr, true));
			
			GUILayout.Space(5);
			// Same two-step message logic as the player row, so after a player search this row is
			// empty.
			if (BASManager.instance.adminSearchFinishStatus == AdminSearchFinishStatus.Searching)
				lastTeamSearchMessage = "^4Searching...";
			if (lastSearchType != ResultTabType.Team)
				lastTeamSearchMessage = "";
			GUILayout.Label(StaticVariables.ColorsToHTML(lastTeamSearchMessage, false));
			
			GUILayout.FlexibleSpace();
			
			GUILayout.EndHorizontal();
			
			GUILayout.Space(10);
			
			// tabs
			ShowTabs();
			
			GUILayout.EndArea();
		
			// Focus is set at the end of the pass, once the named field exists. The flag is
			// consumed on that first pass only.
			if (activeThisFrame) {
				GUI.FocusControl("findPlayer");
				activeThisFrame = false;
			}
		}
	}
	
	/// <summary>
	/// Repeated calls while the console is already requested do nothing, so focus jumps to the
	/// search box only when the console is first opened.
	/// </summary>
	public virtual void OpenConsole() {
		if (!activeConsoleRequest) {
			activeConsoleRequest = true;
			activeThisFrame = true;
		}
	}
	
	/// <summary>
	/// Draws the tab strip, then the body of the selected tab according to its type. Buttons in the
	/// body start new coroutines or close the tab.
	/// </summary>
	public virtual void ShowTabs() {
		GUILayout.BeginHorizontal();
		
		// Iterates backwards, so the newest tab appears leftmost.
		for(int i = tabs.length-1; i >= 0; i--) {
			CResultTab tab = tabs[i] as CResultTab;
			
			// The selected tab's button is disabled and drawn with the ButtonBlue style, so
			// clicking it has no effect.
			if (i == currentTabIndex)
				GUI.enabled = false;
			
			if (GUILayout.Button(StaticVariables.ColorsToHTML(tab.name, true), i != currentTabIndex ? "Button" : "ButtonBlue", GUILayout.Width(tabWidth)))
				currentTabIndex = i;
			
			// GUI.enabled is restored after every button, so only the selected tab is disabled.
			GUI.enabled = true;
		}
		
		GUILayout.EndHorizontal();
		
		// current tab
		if (currentTabIndex >= 0 && currentTabIndex < tabs.length) {
			GUILayout.Space(5);
			
			CResultTab currentTab = tabs[currentTabIndex] as CResultTab;
			// Each tab keeps its own scroll position, so switching back to a tab restores where it
			// was scrolled. The vertical bar is always shown.
			currentTab.scrollPosition = GUILayout.BeginScrollView(currentTab.scrollPosition, false, true);
			
			// Player view: a header with the close button, identity and ban controls, the record
			// details, the ban log, teams, devices and accounts that share a device.
			if (currentTab.type == ResultTabType.Player) {
				GUILayout.BeginHorizontal();
				if (GUILayout.Button("Close Tab"))
					CloseTab(currentTab);
				GUILayout.Space(10);
				GUILayout.Label("Player");
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.Space(5);
				
				GUILayout.BeginHorizontal();
				GUILayout.Label(currentTab.player.flagTexture, GUILayout.Width(16));
				GUILayout.Space(2);
				// The tag and nick are drawn together through ColorsToHTML with extra flags, then
				// the nick alone follows a bar. A space separates tag and nick only when there is
				// a tag.
				GUILayout.Label(StaticVariables.ColorsToHTML(currentTab.player.tag+ (currentTab.player.tag != "" ? " ^0": "^0")+currentTab.player.nickColors, false, true, true));
				GUILayout.Label(" | " + StaticVariables.ColorsToHTML(currentTab.player.nickColors, true));
				GUILayout.Space(5);
				// The Ban/Mute and Unban/Unmute panels are exclusive: opening one closes the
				// other.
				if (GUILayout.Button("Ban/Mute")) {
					currentTab.banButtons = !currentTab.banButtons;
					if (currentTab.banButtons)
						currentTab.unbanButtons = false;
				}
				
				// Unban is offered only while the player's status is Banned or Muted.
				if (currentTab.player.status == BASPlayerStatus.Banned || currentTab.player.status == BASPlayerStatus.Muted) {
					GUILayout.Space(5);
					if (GUILayout.Button("Unban/Unmute")) {
						currentTab.unbanButtons = !currentTab.unbanButtons;
						if (currentTab.unbanButtons)
							currentTab.banButtons = false;
					}
				}
				
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				
				// unban
				if (currentTab.unbanButtons) {
					GUILayout.Label("Comment why you unban (only admins see it):");
					currentTab.unbanCommentStr = GUILayout.TextField(currentTab.unbanCommentStr, 5000);
					
					GUILayout.Space(5);
					
					// Unban sends action number 0, an empty description and a duration of 0. The
					// login is the nick passed through ColorsToHTML with the true flag.
					if (GUILayout.Button("UNBAN/UNMUTE NOW!", GUILayout.Width(200)))
						StartCoroutine(Ban(GlobalManager.instance.steamTicketString, 0, StaticVariables.ColorsToHTML(currentTab.player.nickColors, true), "", currentTab.unbanCommentStr, 0, currentTab, true));
					
					GUILayout.Space(25);
				}
				
				// ban
				if (currentTab.banButtons) {
					GUILayout.BeginHorizontal();
					// This flag decides the action number sent on confirm: 2 for a mute, 1 for a
					// ban.
					GUILayout.Label("Ban or Mute: "+(currentTab.isThisMute ? "MUTE" : "BAN"));
					if (GUILayout.Button("Change"))
						currentTab.isThisMute = !currentTab.isThisMute;
					GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
					GUILayout.Space(5);
					
					GUILayout.Label("Reasons for the ban/mute (visible to the player): ");
					// The description is rebuilt from the checkboxes on every GUI pass, so it
					// always matches what is ticked.
					currentTab.banDescriptionStr = "";
					
					bool banDescAdd = false;
					// banReasonsChecked must have at least as many entries as banReasons. Ticked
					// positions are joined with single spaces; for example, ticking 1 and 3 gives
					// "1 3".
					for(int i = 0; i < instance.banReasons.Length; i++) {
						GUILayout.BeginHorizontal();
						if (GUILayout.Button("[" + (!currentTab.banReasonsChecked[i] ? " " : "*") + "] " + instance.banReasons[i].nameForAdmins))
							currentTab.banReasonsChecked[i] = !currentTab.banReasonsChecked[i];
						GUILayout.FlexibleSpace();
						GUILayout.EndHorizontal();
						
						if (currentTab.banReasonsChecked[i]) {
							// banDescAdd puts a space before every entry except the first.
							if (banDescAdd)
								currentTab.banDescriptionStr += " ";
							currentTab.banDescriptionStr += i;
							banDescAdd = true;
						}
					}
					
					GUILayout.Space(5);
					
					GUILayout.Label("Comment (only admins see it):");
					currentTab.banCommentStr = GUILayout.TextField(currentTab.banCommentStr, 5000);
					
					GUILayout.Space(5);
					
					GUILayout.Label("Ban/Mute Duration (in days):");
					// All durations are laid out in one row. The selected index becomes a day
					// count through GetDurationByIndex only when the action is sent.
					currentTab.banDurationIndex = GUILayout.SelectionGrid(currentTab.banDurationIndex, banDurationTab, banDurationTab.Length);
					
					GUILayout.Space(5);
					
					// On success, Ban re-runs the player search and closes this tab, so the
					// refreshed record opens as a new tab.
					if (GUILayout.Button(currentTab.isThisMute ? "MUTE NOW!" : "BAN NOW!", GUILayout.Width(200)))
						StartCoroutine(Ban(GlobalManager.instance.steamTicketString, currentTab.isThisMute ? 2 : 1, StaticVariables.ColorsToHTML(currentTab.player.nickColors, true), currentTab.banDescriptionStr, currentTab.banCommentStr, GetDurationByIndex(currentTab.banDurationIndex), currentTab, true));
					
					GUILayout.Space(25);
				}
				
				GUILayout.Label("Status: "+ currentTab.player.status);
				GUILayout.Label("Registration Date: "+ currentTab.player.regDatetime);
				GUILayout.Label("Last Login Date: "+ currentTab.player.checkTime);
				GUILayout.Label("Country: "+ currentTab.player.countryCode);
				
				if (currentTab.player.status == BASPlayerStatus.Banned || currentTab.player.status == BASPlayerStatus.Muted) {
					GUILayout.Space(5);
					// These details come from the ban block of the reply. For a ban without a row
					// they read OLD BAN SYSTEM with empty dates and texts.
					GUILayout.Label(currentTab.player.status + " by " + StaticVariables.ColorsToHTML(currentTab.player.banAdminLogin, true));
					GUILayout.Label(currentTab.player.status + " Datetime: "+ currentTab.player.banDatetime);
					GUILayout.Label(currentTab.player.status + " End Datetime: "+ currentTab.player.banEndDatetime);
					GUILayout.Label("Description (visible to player): "+ currentTab.player.banDescription, "LabelWrap");
					GUILayout.Label("Comment (only admins see it): "+ currentTab.player.banComment, "LabelWrap");
				}
				
				// ban log
				GUILayout.Space(25);
				
				GUILayout.Label("Ban/Mute Log:");
				// An empty log shows a placeholder instead of the header row.
				if (currentTab.banLogRow.Length == 0)
					GUILayout.Label("The log is empty (no bans/mute in the past)");
				else {
					GUILayout.BeginHorizontal();
					GUILayout.Label("Action", GUILayout.Width(120));
					GUILayout.Label("Admin Login", GUILayout.Width(130));
					GUILayout.Label("Datetime", GUILayout.Width(200));
					GUILayout.Label("Description");
					GUILayout.Label(StaticVariables.ColorsToHTML("^4 | ", false));
					GUILayout.Label("Comment");
					GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
					
					for(int i = 0; i < currentTab.banLogRow.Length; i++) {
						GUILayout.BeginHorizontal();
						// BanLogActionToColorAction adds a prefix to known actions before
						// ColorsToHTML renders the text.
						GUILayout.Label(StaticVariables.ColorsToHTML(BanLogActionToColorAction(currentTab.banLogRow[i].banLogAction), false), GUILayout.Width(120));
						GUILayout.Label(currentTab.banLogRow[i].banAdminLogin, GUILayout.Width(130));
						GUILayout.Label(currentTab.banLogRow[i].banDatetime, GUILayout.Width(200));
						GUILayout.Label(currentTab.banLogRow[i].banDescription);
						GUILayout.Label(StaticVariables.ColorsToHTML("^4 | ", false));
						GUILayout.Label(currentTab.banLogRow[i].banComment);
						GUILayout.FlexibleSpace();
						GUILayout.EndHorizontal();
					}
				}
				
				// teams
				GUILayout.Space(25);
				GUILayout.BeginHorizontal();
				GUILayout.Label("Tag", GUILayout.Width(100));
				GUILayout.Label("Created", GUILayout.Width(200));
				GUILayout.Label("Joined", GUILayout.Width(200));
				GUILayout.Label("Rank", GUILayout.Width(100));
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				
				for(int i = 0; i < currentTab.teams.Length; i++) {
					GUILayout.BeginHorizontal();
					GUILayout.Label(StaticVariables.ColorsToHTML(currentTab.teams[i].tag, false, true, true), GUILayout.Width(100));
					GUILayout.Label(currentTab.teams[i].createDatetime, GUILayout.Width(200));
					GUILayout.Label(currentTab.teams[i].joinDateTime, GUILayout.Width(200));
					GUILayout.Label(currentTab.teams[i].playerRank, GUILayout.Width(100));
					// The team tag goes through ColorsToHTML with the true flag before it is
					// searched, and the result opens as a new, selected tab.
					if (GUILayout.Button("Search"))
						StartCoroutine(TeamSearch(GlobalManager.instance.steamTicketString, StaticVariables.ColorsToHTML(currentTab.teams[i].tag, true), true));
					GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
				}
				
				// devices
				GUILayout.Space(25);
				GUILayout.BeginHorizontal();
				GUILayout.Label("Device ID", GUILayout.Width(200));
				GUILayout.Label("Last Login", GUILayout.Width(200));
				GUILayout.Label("Login Count", GUILayout.Width(200));
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				
				for(int i = 0; i < currentTab.devices.Length; i++) {
					GUILayout.BeginHorizontal();
					// Only the first 12 characters of each device ID are shown, so every ID must
					// be at least that long.
					GUILayout.Label(currentTab.devices[i].deviceID.Substring(0, 12)+"...", GUILayout.Width(200));
					GUILayout.Label(currentTab.devices[i].checkTime, GUILayout.Width(200));
					GUILayout.Label(""+currentTab.devices[i].counter, GUILayout.Width(200));
					GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
				}
				
				// related by device
				GUILayout.Space(25);
				GUILayout.Label("Related by Device ID:");
				GUILayout.BeginHorizontal();
				GUILayout.Label("Nick", GUILayout.Width(180));
				GUILayout.Label("Status", GUILayout.Width(70));
				GUILayout.Label("Registration Date", GUILayout.Width(160));
				GUILayout.Label("Last Login Date", GUILayout.Width(160));
				GUILayout.Label("Country", GUILayout.Width(70));
				GUILayout.Label("Device ID", GUILayout.Width(180));
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				
				for(int i = 0; i < currentTab.relatedByDevice.Length; i++) {
					GUILayout.BeginHorizontal();
					GUILayout.Label(StaticVariables.ColorsToHTML(currentTab.relatedByDevice[i].nickColors, true), GUILayout.Width(180));
					GUILayout.Label(""+currentTab.relatedByDevice[i].status, GUILayout.Width(70));
					GUILayout.Label(currentTab.relatedByDevice[i].regDatetime, GUILayout.Width(160));
					GUILayout.Label(currentTab.relatedByDevice[i].checkTime, GUILayout.Width(160));
					GUILayout.Label(currentTab.relatedByDevice[i].countryCode, GUILayout.Width(70));
					GUILayout.Label(currentTab.relatedByDevice[i].deviceID.Substring(0, 12)+"...", GUILayout.Width(180));
					if (GUILayout.Button("Search"))
						StartCoroutine(PlayerSearch(GlobalManager.instance.steamTicketString, StaticVariables.ColorsToHTML(currentTab.relatedByDevice[i].nickColors, true), true));
					GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
				}
			}
			else if (currentTab.type == ResultTabType.Team) {
				GUILayout.BeginHorizontal();
				if (GUILayout.Button("Close Tab"))
					CloseTab(currentTab);
				GUILayout.Space(10);
				GUILayout.Label("Team");
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.Space(5);
				
				GUILayout.BeginHorizontal();
				GUILayout.Label(StaticVariables.ColorsToHTML(currentTab.team.tag, false, true, true));
				GUILayout.Label(" | " + StaticVariables.ColorsToHTML(currentTab.team.tag, true));
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				
				GUILayout.Label("Name: "+ currentTab.team.name);
				GUILayout.Label("Creation Date: "+ currentTab.team.createDatetime);
				
				GUILayout.Space(15);
				
				GUILayout.BeginHorizontal();
				GUILayout.Label("", GUILayout.Width(16));
				GUILayout.Space(2);
				GUILayout.Label("Nick", GUILayout.Width(180));
				GUILayout.Label("Status", GUILayout.Width(100));
				GUILayout.Label("Joined", GUILayout.Width(200));
				GUILayout.Label("Rank", GUILayout.Width(100));
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				
				for(int i = 0; i < currentTab.teamPlayers.Length; i++) {
					GUILayout.BeginHorizontal();
					GUILayout.Label(currentTab.teamPlayers[i].flagTexture, GUILayout.Width(16));
					GUILayout.Space(2);
					GUILayout.Label(StaticVariables.ColorsToHTML(currentTab.teamPlayers[i].nickColors, true), GUILayout.Width(180));
					GUILayout.Label(""+currentTab.teamPlayers[i].status, GUILayout.Width(100));
					GUILayout.Label(currentTab.teamPlayers[i].joinDateTime, GUILayout.Width(200));
					GUILayout.Label(currentTab.teamPlayers[i].playerRank, GUILayout.Width(100));
					if (GUILayout.Button("Search"))
						StartCoroutine(PlayerSearch(GlobalManager.instance.steamTicketString, StaticVariables.ColorsToHTML(currentTab.teamPlayers[i].nickColors, true), true));
					GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
				}
			}
			else if (currentTab.type == ResultTabType.PlayerList) {
				GUILayout.BeginHorizontal();
				if (GUILayout.Button("Close Tab"))
					CloseTab(currentTab);
				GUILayout.Space(10);
				GUILayout.Label("Player List");
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.Space(5);
				
				GUILayout.BeginHorizontal();
				GUILayout.Label("", GUILayout.Width(16));
				GUILayout.Space(2);
				GUILayout.Label("Nick", GUILayout.Width(180));
				GUILayout.Label("Status", GUILayout.Width(70));
				GUILayout.Label("Registration Date", GUILayout.Width(160));
				GUILayout.Label("Last Login Date", GUILayout.Width(160));
				GUILayout.Label("Country", GUILayout.Width(70));
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				
				for(int i = 0; i < currentTab.players.Length; i++) {
					GUILayout.BeginHorizontal();
					GUILayout.Label(currentTab.players[i].flagTexture, GUILayout.Width(16));
					GUILayout.Space(2);
					GUILayout.Label(StaticVariables.ColorsToHTML(currentTab.players[i].nickColors, true), GUILayout.Width(180));
					GUILayout.Label(""+currentTab.players[i].status, GUILayout.Width(70));
					GUILayout.Label(currentTab.players[i].regDatetime, GUILayout.Width(160));
					GUILayout.Label(currentTab.players[i].checkTime, GUILayout.Width(160));
					GUILayout.Label(currentTab.players[i].countryCode, GUILayout.Width(70));
					if (GUILayout.Button("Search"))
						StartCoroutine(PlayerSearch(GlobalManager.instance.steamTicketString, StaticVariables.ColorsToHTML(currentTab.players[i].nickColors, true), true));
					GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
				}
			}
			else if (currentTab.type == ResultTabType.BanList) {
				GUILayout.BeginHorizontal();
				if (GUILayout.Button("Close Tab"))
					CloseTab(currentTab);
				GUILayout.Space(10);
				GUILayout.Label("Ban/Mute List");
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.Space(5);
				GUILayout.Label("Ban/Mute Count: "+ currentTab.banCount);
				GUILayout.Space(5);
				
				GUILayout.BeginHorizontal();
				GUILayout.Label("", GUILayout.Width(16));
				GUILayout.Space(2);
				GUILayout.Label("Nick", GUILayout.Width(180));
				GUILayout.Label("Status", GUILayout.Width(70));
				GUILayout.Label("Admin Login", GUILayout.Width(180));
				GUILayout.Label("Comment", GUILayout.Width(300));
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
			
				for(int i = 0; i < currentTab.players.Length; i++) {
					GUILayout.BeginHorizontal();
					GUILayout.Label(currentTab.players[i].flagTexture, GUILayout.Width(16));
					GUILayout.Space(2);
					GUILayout.Label(StaticVariables.ColorsToHTML(currentTab.players[i].nickColors, true), GUILayout.Width(180));
					GUILayout.Label(""+currentTab.players[i].status, GUILayout.Width(70));
					GUILayout.Label(currentTab.players[i].banAdminLogin, GUILayout.Width(180));
					GUILayout.Label(currentTab.players[i].banComment, GUILayout.Width(300));
					if (GUILayout.Button("Search"))
						StartCoroutine(PlayerSearch(GlobalManager.instance.steamTicketString, StaticVariables.ColorsToHTML(currentTab.players[i].nickColors, true), true));
					GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
				}
				
				// pages
				GUILayout.Space(15);
				GUILayout.Label("Pages: ");
				GUILayout.BeginHorizontal();
				// One button per page start offset. For example, with 250 bans and 100 per page
				// the buttons read 1, 101 and 201 and request offsets 0, 100 and 200. The button
				// for currentPage uses the ButtonBlue style.
				for (int i = 0; i < currentTab.banCount; i += banPageCount)
					if (GUILayout.Button(""+ (i+1), currentTab.currentPage != i/banPageCount ? "Button" : "ButtonBlue", GUILayout.Width(30)))
						StartCoroutine(BanList(GlobalManager.instance.steamTicketString, i/banPageCount*banPageCount, banPageCount, true));
				GUILayout.EndHorizontal();
			}
			
			// Every tab type, including one with no matching branch, ends the scroll view opened
			// above.
			GUILayout.EndScrollView();
		}
	}
	
	/// <summary>
	/// Appends a new empty tab and returns it. The caller fills in its type and content. With 16
	/// tabs open and maxTabs 16, the oldest is removed first, so the new tab lands at index 15.
	/// </summary>
	public virtual CResultTab OpenTab(bool activateTab) {
		CResultTab result = new CResultTab();
		
		if (tabs.length >= maxTabs)
			tabs.RemoveAt(0);
		
		tabs.Add(result);
		
		// With nothing selected (-1), the new tab is selected even when activateTab is false.
		if (activateTab || currentTabIndex == -1)
			currentTabIndex = tabs.length - 1;
		
		return result;
	}
	
	/// <summary>
	/// Removes only the first tab that matches by reference, then pulls currentTabIndex back into
	/// range. For example, closing the selected last tab of three moves the index from 2 to 1, and
	/// closing the only tab leaves -1.
	/// </summary>
	public virtual void CloseTab(CResultTab tab) {
		for(int i = 0; i < tabs.length; i++)
			if (tabs[i] == tab) {
				tabs.RemoveAt(i);
				if (currentTabIndex >= tabs.length)
					currentTabIndex = tabs.length - 1;
				break;
			}
	}
	
	/// <summary>
	/// Runs a player search through BASManager and turns the newline-separated reply into a Player
	/// or PlayerList tab.
	/// </summary>
	public virtual IEnumerator PlayerSearch(string ticket, string searchLogin, bool activateTab) {
		// Waiting one frame first means the rest of the coroutine runs outside the OnGUI pass that
		// started it.
		yield return null;
		
		// The status is shared by every request, so a search started while another is running is
		// dropped, not queued.
		if (BASManager.instance.adminSearchFinishStatus == AdminSearchFinishStatus.Searching)
			yield break;
		
		// The escaped text is only what is sent to BASManager. Tab names and nicks come from the
		// reply.
		searchLogin = searchLogin.Replace("_", "\\_");
		
		lastSearchType = ResultTabType.Player;
		findPlayerStr = "";
		
		CResultHelper resultHelper = new CResultHelper();
		// The BASManager coroutine fills resultHelper.str. This loop polls once per frame and
		// leaves as soon as the shared status is anything other than Searching.
		StartCoroutine(BASManager.instance.AdminPlayerSearch(ticket, searchLogin, resultHelper));
		while (true) {
			if (BASManager.instance.adminSearchFinishStatus != AdminSearchFinishStatus.Searching)
				break;
			yield return null;
		}
		
		// The first line is the result code: 0 for success, 1 for no such login, 4 for a wrong
		// ticket, anything else an error. The code is written back into the shared status, so
		// OnGUI stops showing the searching text.
		string[] splitStr = resultHelper.str.Split("\n"[0]);
		int splitStrIndex = 0;
		
		if (splitStr.Length > 0)
			if (splitStr[splitStrIndex] == "0") {
				BASManager.instance.adminSearchFinishStatus = AdminSearchFinishStatus.OK;
				lastPlayerSearchMessage = "^2Done!";
			}
			else if (splitStr[splitStrIndex] == "1") {
				BASManager.instance.adminSearchFinishStatus = AdminSearchFinishStatus.LoginNotExists;
				lastPlayerSearchMessage = "^1Login doesn't exist.";
			}
			else if (splitStr[splitStrIndex] == "4") {
				BASManager.instance.adminSearchFinishStatus = AdminSearchFinishStatus.WrongTicket;
				lastPlayerSearchMessage = "^1Wrong ticket.";
			}
			else {
				BASManager.instance.adminSearchFinishStatus = AdminSearchFinishStatus.Error;
				lastPlayerSearchMessage = "^1Error 1";
			}
		else {
			BASManager.instance.adminSearchFinishStatus = AdminSearchFinishStatus.Error;
			lastPlayerSearchMessage = "^1Error 2";
		}
		
		// From index 1 the reply is read in strict order, with splitStrIndex advancing once per
		// field, so the reads below must match the reply layout field for field.
		if (BASManager.instance.adminSearchFinishStatus == AdminSearchFinishStatus.OK) if (splitStr.Length >= 0) {
			splitStrIndex = 1;
			
			CResultTab tab = OpenTab(activateTab);
			
			int playerCount = 0;
			// The count picks the view: above 1 gives a list, exactly 1 a full record. A count of
			// 0 or an unparsable line still opens a tab but sets none of its fields.
			int.TryParse(splitStr[splitStrIndex++], out playerCount);
			if (playerCount > 1) {
				tab.type = ResultTabType.PlayerList;
				tab.players = new CResultPlayer[playerCount];
				for(int i = 0; i < tab.players.Length; i++) {
					tab.players[i] = new CResultPlayer();
					// Every list row is five lines: nick, status, registration date, last check
					// time and country. Each nick gets a ^0 prefix.
					tab.players[i].nickColors = "^0"+splitStr[splitStrIndex++];
					tab.name = "Player List";
					
					// A status string other than these four leaves the field at its default value.
					string statusStr = splitStr[splitStrIndex++];
					if (statusStr == "ACTIVE")
						tab.players[i].status = BASPlayerStatus.Active;
					else if (statusStr == "BANNED")
						tab.players[i].status = BASPlayerStatus.Banned;
					else if (statusStr == "CONFIRMATION")
						tab.players[i].status = BASPlayerStatus.Confirmation;
					else if (statusStr == "MUTED")
						tab.players[i].status = BASPlayerStatus.Muted;
					
					tab.players[i].regDatetime = splitStr[splitStrIndex++];
					tab.players[i].checkTime = splitStr[splitStrIndex++];
					tab.players[i].countryCode = splitStr[splitStrIndex++];
					// The flag texture is loaded from Resources/Flags by country code.
					// Resources.Load returns null when no such asset exists.
					tab.players[i].flagTexture = (Texture)Resources.Load("Flags/"+tab.players[i].countryCode, typeof(Texture));
				}
			}
			else if (playerCount == 1) {
				// One-player layout: nick, tag, status, registration date, check time and country,
				// then the ban block, ban log, IP type, teams, devices, related-by-device and
				// related-by-IP sections. Each list section is led by its count.
				tab.type = ResultTabType.Player;
				tab.player.nickColors = "^0"+splitStr[splitStrIndex++];
				tab.player.tag = "^0"+splitStr[splitStrIndex++];
				tab.name = tab.player.nickColors;
				
				string statusStr = splitStr[splitStrIndex++];
				if (statusStr == "ACTIVE")
					tab.player.status = BASPlayerStatus.Active;
				else if (statusStr == "BANNED")
					tab.player.status = BASPlayerStatus.Banned;
				else if (statusStr == "CONFIRMATION")
					tab.player.status = BASPlayerStatus.Confirmation;
				else if (statusStr == "MUTED")
					tab.player.status = BASPlayerStatus.Muted;
				
				tab.player.regDatetime = splitStr[splitStrIndex++];
				tab.player.checkTime = splitStr[splitStrIndex++];
				tab.player.countryCode = splitStr[splitStrIndex++];
				tab.player.flagTexture = (Texture)Resources.Load("Flags/"+tab.player.countryCode, typeof(Texture));
				
				// The ban block is present only for a Banned or Muted status. A row count of 0
				// means there are no details, and the tab shows OLD BAN SYSTEM instead.
				if (tab.player.status == BASPlayerStatus.Banned || tab.player.status == BASPlayerStatus.Muted) {
					int rowsCount = 0;
					int.TryParse(splitStr[splitStrIndex++], out rowsCount);
					
					if (rowsCount > 0) {
						tab.player.banAdminLogin = splitStr[splitStrIndex++];
						tab.player.banDatetime = splitStr[splitStrIndex++];
						tab.player.banEndDatetime = splitStr[splitStrIndex++];
						// Stored description numbers are turned into admin-facing reason names
						// here, so the tab shows names rather than numbers.
						tab.player.banDescription = GetReadableBanDescription(splitStr[splitStrIndex++], true);
						tab.player.banComment = splitStr[splitStrIndex++];
					}
					else {
						tab.player.banAdminLogin = "OLD BAN SYSTEM";
						tab.player.banDatetime = "";
						tab.player.banEndDatetime = "";
						tab.player.banDescription = "";
						tab.player.banComment = "";
					}
				}
				
				int logCount = 0;
				int.TryParse(splitStr[splitStrIndex++], out logCount);
				
				// Each log row is six lines: admin, action, start, end, description numbers and
				// comment.
				tab.banLogRow = new CResultPlayer[logCount];
				for(int i = 0; i < tab.banLogRow.Length; i++) {
					tab.banLogRow[i] = new CResultPlayer();
					tab.banLogRow[i].banAdminLogin = splitStr[splitStrIndex++];
					tab.banLogRow[i].banLogAction = splitStr[splitStrIndex++];
					tab.banLogRow[i].banDatetime = splitStr[splitStrIndex++];
					tab.banLogRow[i].banEndDatetime = splitStr[splitStrIndex++];
					tab.banLogRow[i].banDescription = GetReadableBanDescription(splitStr[splitStrIndex++], true);
					tab.banLogRow[i].banComment = splitStr[splitStrIndex++];
				}
				
				// A code other than 0, 1 or 2 leaves ipType at its default.
				string ipTypeStr = splitStr[splitStrIndex++];
				if (ipTypeStr == "0")
					tab.ipType = ResultIpType.Unknown;
				else if (ipTypeStr == "1")
					tab.ipType = ResultIpType.ProbablyNonStatic;
				else if (ipTypeStr == "2")
					tab.ipType = ResultIpType.ProbablyStatic;
				
				int teamCount = 0;
				int.TryParse(splitStr[splitStrIndex++], out teamCount);
				tab.teams = new CResultTeam[teamCount];
				// Each team row is four lines: tag, creation date, join date and the player's rank
				// in the team.
				for(int i = 0; i < tab.teams.Length; i++) {
					tab.teams[i] = new CResultTeam();
					tab.teams[i].tag = splitStr[splitStrIndex++];
					tab.teams[i].createDatetime = splitStr[splitStrIndex++];
					tab.teams[i].joinDateTime = splitStr[splitStrIndex++];
					tab.teams[i].playerRank = splitStr[splitStrIndex++];
				}
				
				int devicesCount = 0;
				int.TryParse(splitStr[splitStrIndex++], out devicesCount);
				tab.devices = new CResultDevice[devicesCount];
				for(int i = 0; i < tab.devices.Length; i++) {
					tab.devices[i] = new CResultDevice();
					tab.devices[i].deviceID = splitStr[splitStrIndex++];
					tab.devices[i].counter = 0;
					// A counter that fails to parse stays 0.
					int.TryParse(splitStr[splitStrIndex++], out tab.devices[i].counter);
					tab.devices[i].checkTime = splitStr[splitStrIndex++];
				}
				
				int relatedDevicesCount = 0;
				int.TryParse(splitStr[splitStrIndex++], out relatedDevicesCount);
				tab.relatedByDevice = new CResultPlayer[relatedDevicesCount];
				// Each related account is six lines: nick, status, registration date, check time,
				// country and the device ID it shares. These nicks get no ^0 prefix.
				for(int i = 0; i < tab.relatedByDevice.Length; i++) {
					tab.relatedByDevice[i] = new CResultPlayer();
					tab.relatedByDevice[i].nickColors = splitStr[splitStrIndex++];
					
					statusStr = splitStr[splitStrIndex++];
					if (statusStr == "ACTIVE")
						tab.relatedByDevice[i].status = BASPlayerStatus.Active;
					else if (statusStr == "BANNED")
						tab.relatedByDevice[i].status = BASPlayerStatus.Banned;
					else if (statusStr == "CONFIRMATION")
						tab.relatedByDevice[i].status = BASPlayerStatus.Confirmation;
					else if (statusStr == "MUTED")
						tab.relatedByDevice[i].status = BASPlayerStatus.Muted;
					
					tab.relatedByDevice[i].regDatetime = splitStr[splitStrIndex++];
					tab.relatedByDevice[i].checkTime = splitStr[splitStrIndex++];
					tab.relatedByDevice[i].countryCode = splitStr[splitStrIndex++];
					tab.relatedByDevice[i].flagTexture = (Texture)Resources.Load("Flags/"+tab.relatedByDevice[i].countryCode, typeof(Texture));
					tab.relatedByDevice[i].deviceID = splitStr[splitStrIndex++];
				}
				
				// not used
				int relatedIpsCount = 0;
				// Each entry here has five lines, the same as in the related-by-device section but
				// without the device ID.
				int.TryParse(splitStr[splitStrIndex++], out relatedIpsCount);
				tab.relatedByIp = new CResultPlayer[relatedIpsCount];
				for(int i = 0; i < tab.relatedByIp.Length; i++) {
					tab.relatedByIp[i] = new CResultPlayer();
					tab.relatedByIp[i].nickColors = splitStr[splitStrIndex++];
					
					statusStr = splitStr[splitStrIndex++];
					if (statusStr == "ACTIVE")
						tab.relatedByIp[i].status = BASPlayerStatus.Active;
					else if (statusStr == "BANNED")
						tab.relatedByIp[i].status = BASPlayerStatus.Banned;
					else if (statusStr == "CONFIRMATION")
						tab.relatedByIp[i].status = BASPlayerStatus.Confirmation;
					else if (statusStr == "MUTED")
						tab.relatedByIp[i].status = BASPlayerStatus.Muted;
					
					tab.relatedByIp[i].regDatetime = splitStr[splitStrIndex++];
					tab.relatedByIp[i].checkTime = splitStr[splitStrIndex++];
					tab.relatedByIp[i].countryCode = splitStr[splitStrIndex++];
					tab.relatedByIp[i].flagTexture = (Texture)Resources.Load("Flags/"+tab.relatedByIp[i].countryCode, typeof(Texture));
				}
			}
		}
	}
	
	/// <summary>
	/// Same request flow as PlayerSearch, but for a team tag. Code 1 here means no such tag, and a
	/// positive existence flag fills a Team tab.
	/// </summary>
	public virtual IEnumerator TeamSearch(string ticket, string searchTag, bool activateTab) {
		yield return null;
		
		if (BASManager.instance.adminSearchFinishStatus == AdminSearchFinishStatus.Searching)
			yield break;
		
		lastSearchType = ResultTabType.Team;
		findTeamStr = "";
		
		CResultHelper resultHelper = new CResultHelper();
		// The tag is sent as typed, without the underscore escaping that PlayerSearch applies.
		StartCoroutine(BASManager.instance.AdminTeamSearch(ticket, searchTag, resultHelper));
		while (true) {
			if (BASManager.instance.adminSearchFinishStatus != AdminSearchFinishStatus.Searching)
				break;
			yield return null;
		}
		
		string[] splitStr = resultHelper.str.Split("\n"[0]);
		int splitStrIndex = 0;

		if (splitStr.Length > 0)
			if (splitStr[splitStrIndex] == "0") {
				BASManager.instance.adminSearchFinishStatus = AdminSearchFinishStatus.OK;
				lastTeamSearchMessage = "^2Done!";
			}
			else if (splitStr[splitStrIndex] == "1") {
				BASManager.instance.adminSearchFinishStatus = AdminSearchFinishStatus.LoginNotExists;
				lastTeamSearchMessage = "^1Tag doesn't exist.";
			}
			else if (splitStr[splitStrIndex] == "4") {
				BASManager.instance.adminSearchFinishStatus = AdminSearchFinishStatus.WrongTicket;
				lastTeamSearchMessage = "^1Wrong ticket.";
			}
			else {
				BASManager.instance.adminSearchFinishStatus = AdminSearchFinishStatus.Error;
				lastTeamSearchMessage = "^1Error 1";
			}
		else {
			BASManager.instance.adminSearchFinishStatus = AdminSearchFinishStatus.Error;
			lastTeamSearchMessage = "^1Error 2";
		}
		
		if (BASManager.instance.adminSearchFinishStatus == AdminSearchFinishStatus.OK) if (splitStr.Length >= 0) {
			splitStrIndex = 1;
			
			// The tab is opened before the existence flag is read, so it is added whatever the
			// flag says.
			CResultTab tab = OpenTab(activateTab);
			
			int teamExists = 0;
			int.TryParse(splitStr[splitStrIndex++], out teamExists);
			if (teamExists > 0) {
				tab.type = ResultTabType.Team;
				// After the flag come the tag, name, creation date and member count, then five
				// lines per member: nick, join date, country, rank and status.
				tab.team.tag = "^0"+splitStr[splitStrIndex++];
				tab.name = tab.team.tag;
				tab.team.name = splitStr[splitStrIndex++];
				tab.team.createDatetime = splitStr[splitStrIndex++];
				
				int playerCount = 0;
				int.TryParse(splitStr[splitStrIndex++], out playerCount);
				tab.teamPlayers = new CResultPlayer[playerCount];
				
				for(int i = 0; i < tab.teamPlayers.Length; i++) {
					tab.teamPlayers[i] = new CResultPlayer();
					tab.teamPlayers[i].nickColors = splitStr[splitStrIndex++];
					tab.teamPlayers[i].joinDateTime = splitStr[splitStrIndex++];
					tab.teamPlayers[i].countryCode = splitStr[splitStrIndex++];
					tab.teamPlayers[i].flagTexture = (Texture)Resources.Load("Flags/"+tab.teamPlayers[i].countryCode, typeof(Texture));
					tab.teamPlayers[i].playerRank = splitStr[splitStrIndex++];
					
					string statusStr = splitStr[splitStrIndex++];
					if (statusStr == "ACTIVE")
						tab.teamPlayers[i].status = BASPlayerStatus.Active;
					else if (statusStr == "BANNED")
						tab.teamPlayers[i].status = BASPlayerStatus.Banned;
					else if (statusStr == "CONFIRMATION")
						tab.teamPlayers[i].status = BASPlayerStatus.Confirmation;
					else if (statusStr == "MUTED")
						tab.teamPlayers[i].status = BASPlayerStatus.Muted;
					
				}
			}
		}
	}
	
	/// <summary>
	/// Requests one page of the ban/mute list, count rows starting at offset start, and shows it in
	/// a BanList tab named after the offset, such as "100...".
	/// </summary>
	public virtual IEnumerator BanList(string ticket, int start, int count, bool activateTab) {
		yield return null;
		
		if (BASManager.instance.adminSearchFinishStatus == AdminSearchFinishStatus.Searching)
			yield break;
		
		lastSearchType = ResultTabType.Player;
		findPlayerStr = "";
		
		CResultHelper resultHelper = new CResultHelper();
		StartCoroutine(BASManager.instance.AdminBanList(ticket, start, count, resultHelper));
		while (true) {
			if (BASManager.instance.adminSearchFinishStatus != AdminSearchFinishStatus.Searching)
				break;
			yield return null;
		}
		
		string[] splitStr = resultHelper.str.Split("\n"[0]);
		int splitStrIndex = 0;
		
		// Only codes 0 and 4 are recognised here. Any other first line, including 1, is reported
		// as an error.
		if (splitStr.Length > 0)
			if (splitStr[splitStrIndex] == "0") {
				BASManager.instance.adminSearchFinishStatus = AdminSearchFinishStatus.OK;
				lastPlayerSearchMessage = "^2Done!";
			}
			else if (splitStr[splitStrIndex] == "4") {
				BASManager.instance.adminSearchFinishStatus = AdminSearchFinishStatus.WrongTicket;
				lastPlayerSearchMessage = "^1Wrong ticket.";
			}
			else {
				BASManager.instance.adminSearchFinishStatus = AdminSearchFinishStatus.Error;
				lastPlayerSearchMessage = "^1Error 1";
			}
		else {
			BASManager.instance.adminSearchFinishStatus = AdminSearchFinishStatus.Error;
			lastPlayerSearchMessage = "^1Error 2";
		}
		
		if (BASManager.instance.adminSearchFinishStatus == AdminSearchFinishStatus.OK) if (splitStr.Length >= 0) {
			splitStrIndex = 1;
			
			CResultTab tab = OpenTab(activateTab);
			
			tab.type = ResultTabType.BanList;
			tab.name = start+"...";
			// Page number from the offset: start 200 with 100 rows per page gives page 2, the page
			// ShowTabs highlights.
			tab.currentPage = start/banPageCount;
			
			tab.banCount = 0;
			// banCount is the total across all pages and drives the page buttons.
			// banCurrentPageCount is the number of rows that follow on this page.
			int.TryParse(splitStr[splitStrIndex++], out tab.banCount);
			
			tab.banCurrentPageCount = 0;
			int.TryParse(splitStr[splitStrIndex++], out tab.banCurrentPageCount);
			tab.players = new CResultPlayer[tab.banCurrentPageCount];
			
			// Each row is eight lines: nick, admin, start, end, description numbers, comment,
			// status and country.
			for(int i = 0; i < tab.players.Length; i++) {
				tab.players[i] = new CResultPlayer();
				tab.players[i].nickColors = splitStr[splitStrIndex++];
				tab.players[i].banAdminLogin = splitStr[splitStrIndex++];
				tab.players[i].banDatetime = splitStr[splitStrIndex++];
				tab.players[i].banEndDatetime = splitStr[splitStrIndex++];
				tab.players[i].banDescription = GetReadableBanDescription(splitStr[splitStrIndex++], true);
				tab.players[i].banComment = splitStr[splitStrIndex++];
				
				// status
				string statusStr = splitStr[splitStrIndex++];
				if (statusStr == "ACTIVE")
					tab.players[i].status = BASPlayerStatus.Active;
				else if (statusStr == "BANNED")
					tab.players[i].status = BASPlayerStatus.Banned;
				else if (statusStr == "CONFIRMATION")
					tab.players[i].status = BASPlayerStatus.Confirmation;
				else if (statusStr == "MUTED")
					tab.players[i].status = BASPlayerStatus.Muted;
				
				tab.players[i].countryCode = splitStr[splitStrIndex++];
				tab.players[i].flagTexture = (Texture)Resources.Load("Flags/"+tab.players[i].countryCode, typeof(Texture));
			}
		}
	}
	
	/// <summary>
	/// banNumber is 0 for unban or unmute, 1 for ban and 2 for mute, as ShowTabs passes it.
	/// duration is in days. The reply is checked only for its result code.
	/// </summary>
	public virtual IEnumerator Ban(string ticket, int banNumber, string login, string description, string comment, int duration, CResultTab ownerTab, bool activateTab) {
		yield return null;
		
		if (BASManager.instance.adminSearchFinishStatus == AdminSearchFinishStatus.Searching)
			yield break;
		
		lastSearchType = ResultTabType.Player;
		findPlayerStr = "";
		
		CResultHelper resultHelper = new CResultHelper();
		StartCoroutine(BASManager.instance.AdminBan(ticket, banNumber, login, description, comment, duration, resultHelper));
		while (true) {
			if (BASManager.instance.adminSearchFinishStatus != AdminSearchFinishStatus.Searching)
				break;
			yield return null;
		}
		
		string[] splitStr = resultHelper.str.Split("\n"[0]);
		int splitStrIndex = 0;
		
		if (splitStr.Length > 0)
			if (splitStr[splitStrIndex] == "0") {
				BASManager.instance.adminSearchFinishStatus = AdminSearchFinishStatus.OK;
				lastPlayerSearchMessage = "^2Done!";
			}
			else if (splitStr[splitStrIndex] == "4") {
				BASManager.instance.adminSearchFinishStatus = AdminSearchFinishStatus.WrongTicket;
				lastPlayerSearchMessage = "^1Wrong ticket.";
			}
			else {
				BASManager.instance.adminSearchFinishStatus = AdminSearchFinishStatus.Error;
				lastPlayerSearchMessage = "^1Error 1";
			}
		else {
			BASManager.instance.adminSearchFinishStatus = AdminSearchFinishStatus.Error;
			lastPlayerSearchMessage = "^1Error 2";
		}
		
		if (BASManager.instance.adminSearchFinishStatus == AdminSearchFinishStatus.OK) if (splitStr.Length >= 0) {
			splitStrIndex = 1;
			
			// On success the player is searched again, so a fresh tab shows the new status. The
			// tab the action came from is closed at once, a frame before that search opens its
			// tab.
			StartCoroutine(PlayerSearch(GlobalManager.instance.steamTicketString, StaticVariables.ColorsToHTML(ownerTab.player.nickColors, true), true));
			CloseTab(ownerTab);
		}
	}
	
	/// <summary>
	/// Converts a grid index to days. Index 12 parses "360" to 360; the last index, 13, and any
	/// index past it return 7300. An entry that failed to parse would give 0.
	/// </summary>
	public virtual int GetDurationByIndex(int index) {
		if (index < banDurationTab.Length-1) {
			int result = 0;
			int.TryParse(banDurationTab[index], out result);
			return result;
		}
		else
			return 7300;
	}
	
	/// <summary>
	/// Turns space-separated reason numbers into a comma-separated list of names ending with a
	/// period. For example, "1 3" gives the names of reasons 1 and 3 joined by ", " plus a period.
	/// An empty list, or one with no number above zero, gives "Bad behaviour."
	/// </summary>
	public virtual string GetReadableBanDescription(string numberDescription, bool forAdmins) {
		string result = "";
		
		string[] strNumbers = numberDescription.Split(" "[0]);
		for(int i = 0; i < strNumbers.Length; i++) {
			int intNumber = 0;
			// Unparsable entries become 0, and only numbers above zero are looked up.
			int.TryParse(strNumbers[i], out intNumber);
			if (intNumber > 0) {
				if (result != "")
					result += ", ";
				// forAdmins picks nameForAdmins, otherwise userVisibleName. Every number must be
				// below banReasons.Length. Each caller here passes true.
				result += !forAdmins ? banReasons[intNumber].userVisibleName : banReasons[intNumber].nameForAdmins;
			}
		}

		if (result == "") result = "Bad behaviour.";
		else result += ".";

		return result;
	}
	
	/// <summary>
	/// Gives each known log action a prefix for ColorsToHTML. Any other action string is returned
	/// unchanged, without a prefix.
	/// </summary>
	public virtual string BanLogActionToColorAction(string action) {
		if (action == "BAN")
			action = "^1"+action;
		else if (action == "MUTE")
			action = "^4"+action;
		else if (action == "UNBAN" || action == "UNMUTE" || action == "AUTOUNBAN" || action == "AUTOUNMUTE")
			action = "^2"+action;
		return action;
	}
	
	/// <summary>
	/// Stretches consoleBG to cover the screen while keeping its aspect ratio, anchored at the
	/// bottom-left corner.
	/// </summary>
	public virtual void ShowBackground() {
        // Drawn only on Repaint events; layout and input events in the same pass skip it.
        if (Event.current.type.Equals(EventType.Repaint)) {
            // ratio is the texture width after scaling to screen height. For a 1024x512 texture on
            // an 800-pixel-tall screen it is 800 / 512 * 1024 = 1600. On a 1920-wide screen that
            // is too narrow, so the height becomes 1920 / 1600 * 800 = 960 and the width becomes
            // 1920.
            int ratio = (int)(Screen.height / (float)consoleBG.height * consoleBG.width);
            int height = Screen.height;
            if (ratio < Screen.width) {
                height = (int)(Screen.width / (float)ratio * height);
                ratio = Screen.width;
            }

            // The whole texture is used as the source rectangle. With the x position fixed at 0,
            // extra width spills past the right edge; with y at Screen.height minus height, extra
            // height goes above the top (y = -160 in the example).
            Graphics.DrawTexture(new Rect(0, Screen.height - height, (int)ratio, height), consoleBG, new Rect(0,0, 1, 1), 0,0,0,0);
        }
	}
	
	public virtual void Main() {
		
	}
}
