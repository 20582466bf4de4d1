/*
 * Draws the account screens of the menu with Unity's immediate-mode GUI. Each Menu method runs on
 * every GUI event while menuState selects it. It rebuilds its validation from the BAS_ fields,
 * which keep the typed input between frames and screens, and draws a centred box. A button either
 * switches menuState or starts a BASManager coroutine and moves to a Finish screen. A Finish
 * screen polls that coroutine's status field on BASManager and, through FinishBox, shows a wait
 * text until the status leaves its in-progress value; its button then moves on, or back to the
 * form. Steam sign-in goes through AutoLoginSteam and loginFinishStatus, and a successful
 * registration starts a fresh sign-in.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

// The account screens: sign-in, registration, the user panel and team management, each with its
// Finish screen shown while the request runs and with its result (modelled on Menu.InvitationsAndPasswordReset.cs and Menu.ReplaysAndPrefs.cs).
public partial class Menu : MonoBehaviour
{
	// A dialog box with its title; the caller ends it with EndBox.
	public virtual void BeginBox(string title, float width, float height)
	{
		// The background box reaches 10 px past the layout area on every side. For example, a
		// 480x240 box on a 1920x1080 screen draws the box at (710, 410) with size 500x260 and the
		// area at (720, 420) with size 480x240.
		GUI.Box(new Rect(Screen.width * 0.5f - width * 0.5f - 10f, Screen.height * 0.5f - height * 0.5f - 10f, width + 20f, height + 20f), string.Empty);
		// The area opened here stays open until EndBox, so every BeginBox must be paired with an
		// EndBox in the same pass or Unity's layout groups no longer match.
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - width * 0.5f, Screen.height * 0.5f - height * 0.5f, width, height));
		GUILayout.Label(title, "LabelTitle");
		GUILayout.Space(10f);
	}

	public virtual void EndBox()
	{
		GUILayout.EndArea();
	}

	public virtual bool EnterPressed()
	{
		// This reads Event.current, so it is true only in the KeyDown pass of Return or keypad
		// Enter. Callers read it before drawing their fields, so the value reflects the event as
		// it reached the screen.
		return Event.current.type == EventType.KeyDown && (Event.current.keyCode == KeyCode.KeypadEnter || Event.current.keyCode == KeyCode.Return);
	}

	// A field's validation icon and message (empty message: valid).
	public virtual void ValidationIcon(string error, bool fieldEmpty)
	{
		// An empty error shows okIcon; anything else shows noIcon, even for an empty field.
		GUILayout.Label(new GUIContent(error == string.Empty ? okIcon : noIcon), GUILayout.Width(30f));
		// The message column stays blank when the field is empty, so a blank field shows only the
		// cross and not a complaint such as "Too short".
		GUILayout.Label(error != string.Empty && !fieldEmpty ? StaticVariables.AddHTMLColor(error, BASManager.instance.errorColor) : string.Empty, GUILayout.Width(130f));
	}

	/// <summary>
	/// A Finish screen: "Please wait..." while the request runs (its Cancel only after buttonTime),
	/// then the result; the button leads to next (the result's screen) or back.
	/// </summary>
	public virtual void FinishBox(string title, bool waiting, string result, bool ok, MenuState next, MenuState back)
	{
		// Enter is taken before the box and its controls are drawn.
		bool enter = EnterPressed();
		BeginBox(title, 480f, 240f);
		// The wait text wins over the result, so a stale result from an earlier request is never
		// shown while waiting is true.
		if (waiting)
			GUILayout.Label("Please wait...");
		else if (ok)
			GUILayout.Label(result);
		else
			GUILayout.Label(StaticVariables.AddHTMLColor(result, BASManager.instance.errorColor));
		GUILayout.FlexibleSpace();
		// While waiting, the Cancel button appears only once wwwTimer has reached buttonTime.
		// After the request ends, the button shows at once. For example, with buttonTime 5 and
		// wwwTimer 2 there is no button; at 5 Cancel appears.
		if (!waiting || !(BASManager.instance.wwwTimer < BASManager.instance.buttonTime))
		{
			// Enter confirms only a finished result; it never cancels a running request.
			if (GUILayout.Button(waiting ? "Cancel" : "OK", GUILayout.Height(30f)) || (!waiting && enter))
			{
				// Success goes to next. A failure, or cancelling while waiting (the status is not
				// OK then), goes to back with its fields as they were.
				menuState = ok ? next : back;
				// This lets the screen reached next focus its first field once.
				menuJustOpened = true;
			}
		}
		GUILayout.Space(10f);
		EndBox();
	}

	// Where the menu goes once the account matter is done: the room of a room link, or the main menu.
	public virtual MenuState AfterLoginState()
	{
		// A pending room link (non-empty roomLinkGUID) leads to the PlayerName screen; otherwise
		// the menu returns to Main.
		return roomLinkGUID != string.Empty ? MenuState.PlayerName : MenuState.Main;
	}

	public virtual void MenuBasAccLoginMain()
	{
		BeginBox("Login", 400f, 200f);
		GUILayout.Label("Sign in with your Steam account. A new player registers a login once.", "LabelWrap");
		GUILayout.FlexibleSpace();
		// Without Steam, the sign-in button is drawn disabled and a reason is shown above it.
		if (!SteamManager.Initialized)
		{
			GUILayout.Label(StaticVariables.AddHTMLColor("Steam is not running.", BASManager.instance.errorColor));
			GUI.enabled = false;
		}
		if (GUILayout.Button("Sign in with Steam", GUILayout.Height(30f)))
			AutoLoginSteam(false);
		// Re-enabling here keeps Forgot Password and Back usable when Steam is missing.
		GUI.enabled = true;
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Forgot Password", GUILayout.Height(30f)))
		{
			// The reset screen opens with an empty e-mail field.
			BAS_PasswordResetEMail = string.Empty;
			menuState = MenuState.BAS_AccPasswordReset;
			menuJustOpened = true;
		}
		if (GUILayout.Button("Back", GUILayout.Height(30f)))
			menuState = AfterLoginState();
		GUILayout.EndHorizontal();
		EndBox();
	}

	public virtual void MenuBasAccLoginFinish()
	{
		// The status is read once so that every branch of this pass agrees on it.
		LoginFinishStatus status = BASManager.instance.loginFinishStatus;
		BeginBox("Login", 480f, 240f);
		// Without Steam no sign-in runs: the player goes on as a guest.
		bool noSteam = !SteamManager.Initialized && status != LoginFinishStatus.OK && !BASManager.instance.loginInProgress;
		// Null counts as waiting, since a request that has just started may not have set a status
		// yet.
		bool waiting = !noSteam && (status == LoginFinishStatus.Logging || status == LoginFinishStatus.Null);
		if (noSteam)
			GUILayout.Label(StaticVariables.AddHTMLColor("Steam is not running: you can play as a guest.", BASManager.instance.errorColor), "LabelWrap");
		else if (waiting)
			GUILayout.Label("Please wait...");
		else if (status == LoginFinishStatus.OK)
			GUILayout.Label("You are logged in as " + StaticVariables.ColorsToHTML(BASManager.instance.basPlayer.nickColors, false) + ".");
		else
		{
			// This default message covers any status not named below.
			string message = "Error: Something went wrong. Try again later.";
			if (status == LoginFinishStatus.LoginNotExists)
				message = "This Steam account has no login yet. Register one!";
			else if (status == LoginFinishStatus.LoginNotActive)
				message = "This account is not active yet.";
			else if (status == LoginFinishStatus.LoginBanned)
				message = "You have been banned. End time: " + StaticVariables.ToProEndTimeString((float)(BASManager.instance.basPlayer.banEndDateTime - BASManager.instance.serverTime)) + "\nReason: " + BASManager.instance.basPlayer.banDescription;
			else if (status == LoginFinishStatus.WrongTicket)
				message = "Steam could not confirm your account. Try again.";
			else if (status == LoginFinishStatus.ConnectionProblem)
				message = "Cannot connect to the server. Try again later.";
			GUILayout.Label(StaticVariables.AddHTMLColor(message, BASManager.instance.errorColor), "LabelWrap");
		}
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		// After a successful sign-in, OK or Enter leaves at once, with no buttonTime wait.
		if (status == LoginFinishStatus.OK)
		{
			if (GUILayout.Button("OK", GUILayout.Height(30f)) || EnterPressed())
				menuState = AfterLoginState();
		}
		else if (!waiting || !(BASManager.instance.wwwTimer < BASManager.instance.buttonTime))
		{
			// Register is offered only when the Steam account has no login. The three registration
			// fields are cleared before that screen opens.
			if (status == LoginFinishStatus.LoginNotExists && !noSteam && GUILayout.Button("Register", GUILayout.Height(30f)))
			{
				BAS_RegLogin = string.Empty;
				BAS_RegPassword = string.Empty;
				BAS_RegPasswordConfirmation = string.Empty;
				menuState = MenuState.BAS_AccRegSteamMain;
				menuJustOpened = true;
			}
			// Try Again appears for the other finished failures. Resetting the status to Null
			// turns this screen back into its wait text until the new request reports.
			if (!waiting && !noSteam && status != LoginFinishStatus.LoginNotExists && GUILayout.Button("Try Again", GUILayout.Height(30f)))
			{
				BASManager.instance.loginFinishStatus = LoginFinishStatus.Null;
				AutoLoginSteam(false);
			}
			// The player goes on as a guest.
			if (GUILayout.Button(waiting ? "Cancel" : "Play as Guest", GUILayout.Height(30f)))
			{
				// BAS_AutoLoginFromStart is cleared so the guest choice is not overridden.
				BAS_AutoLoginFromStart = false;
				// An account already Logged keeps that status; only a player who is not signed in
				// becomes Guest.
				if (BASManager.instance.basPlayer.loginStatus != LoginStatus.Logged)
					BASManager.instance.basPlayer.loginStatus = LoginStatus.Guest;
				// The status is reset only when leaving a wait or the no-Steam case; a finished
				// error status stays as it is.
				if (waiting || noSteam)
					BASManager.instance.loginFinishStatus = LoginFinishStatus.Null;
				menuState = AfterLoginState();
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.Space(10f);
		EndBox();
	}

	// Registration with the Steam ticket: a login and a password for the new account.
	public virtual void MenuBasAccRegSteamMain()
	{
		// Enter is read first, before the fields can use the event.
		bool enter = EnterPressed();
		BAS_RegLogin = StaticVariables.RemoveNewLines(BAS_RegLogin);
		BAS_RegPassword = StaticVariables.RemoveNewLines(BAS_RegPassword);
		BAS_RegPasswordConfirmation = StaticVariables.RemoveNewLines(BAS_RegPasswordConfirmation);
		// The login is checked lowercased, but the field keeps what was typed.
		RegisterAccountErrorCode code = BASManager.instance.CheckRegistrationDataSteam(BAS_RegLogin.ToLower());
		// The LoginTooShort bit takes priority; any other non-Ok code reads as wrong characters.
		// For example, a two-letter login with a bad character still shows "Too short".
		string loginError = (code & RegisterAccountErrorCode.LoginTooShort) != 0 ? "Too short" : code != RegisterAccountErrorCode.Ok ? "Wrong characters" : string.Empty;
		// Length is checked before characters, so a short password always reports "Too short".
		string passwordError = BAS_RegPassword.Length < BASManager.instance.minPasswordLength ? "Too short" : !BASManager.instance.CheckPassword(BAS_RegPassword) ? "Wrong characters" : string.Empty;
		// An empty confirmation counts as a mismatch even when the password is empty too, so two
		// blank fields never pass.
		string confirmationError = BAS_RegPasswordConfirmation != BAS_RegPassword || BAS_RegPasswordConfirmation.Length == 0 ? "Doesn't match" : string.Empty;
		BeginBox("Register Your Login", 480f, 240f);
		GUILayout.BeginHorizontal();
		GUILayout.Label("Login:");
		GUILayout.FlexibleSpace();
		GUI.SetNextControlName("loginField");
		BAS_RegLogin = GUILayout.TextField(BAS_RegLogin, BASManager.instance.maxLoginLength, GUILayout.Width(160f), GUILayout.Height(27f));
		ValidationIcon(loginError, BAS_RegLogin.Length == 0);
		GUILayout.EndHorizontal();
		// The focus call is repeated on every pass until a Repaint has run. That way, the field
		// drawn in that same pass receives the focus before menuJustOpened is cleared.
		if (menuJustOpened)
		{
			GUI.FocusControl("loginField");
			if (Event.current.type == EventType.Repaint)
				menuJustOpened = false;
		}
		GUILayout.BeginHorizontal();
		GUILayout.Label("Password:");
		GUILayout.FlexibleSpace();
		BAS_RegPassword = GUILayout.PasswordField(BAS_RegPassword, '*', BASManager.instance.maxPasswordLength, GUILayout.Width(160f), GUILayout.Height(27f));
		ValidationIcon(passwordError, BAS_RegPassword.Length == 0);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Confirm Password:");
		GUILayout.FlexibleSpace();
		BAS_RegPasswordConfirmation = GUILayout.PasswordField(BAS_RegPasswordConfirmation, '*', BASManager.instance.maxPasswordLength, GUILayout.Width(160f), GUILayout.Height(27f));
		ValidationIcon(confirmationError, BAS_RegPasswordConfirmation.Length == 0);
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Cancel", GUILayout.Height(30f)))
		{
			// Cancelling registration leaves the player as a guest.
			BASManager.instance.basPlayer.loginStatus = LoginStatus.Guest;
			menuState = AfterLoginState();
		}
		// Any field error disables Register. Because the Enter shortcut is also gated by
		// GUI.enabled, it cannot bypass the checks.
		if (loginError != string.Empty || passwordError != string.Empty || confirmationError != string.Empty)
			GUI.enabled = false;
		if (GUILayout.Button("Register", GUILayout.Height(30f)) || (GUI.enabled && enter))
		{
			menuState = MenuState.BAS_AccRegFinish;
			// The login is kept as typed for the Finish screen's message.
			BAS_RegCheckedLogin = BAS_RegLogin;
			// The password is sent only as its SHA-1 sum, together with the Steam ticket hex
			// string that GlobalManager holds from the sign-in request.
			StartCoroutine(BASManager.instance.RegisterAccountSteam(GlobalManager.instance.steamTicketString, BAS_RegLogin, StaticVariables.Sha1Sum(BAS_RegPassword)));
		}
		GUI.enabled = true;
		GUILayout.EndHorizontal();
		EndBox();
	}

	public virtual void MenuBasAccRegFinish()
	{
		RegisterAccountSteamFinishStatus status = BASManager.instance.registerAccountSteamFinishStatus;
		// This default message covers unnamed statuses; LoginInUse and LoginInUseFree share one
		// message.
		string result = "Error: Something went wrong. Try again later.";
		if (status == RegisterAccountSteamFinishStatus.OK)
			result = "Your login " + BAS_RegCheckedLogin + " is ready!";
		else if (status == RegisterAccountSteamFinishStatus.LoginInUse || status == RegisterAccountSteamFinishStatus.LoginInUseFree)
			result = "This login is already used. Try another one.";
		else if (status == RegisterAccountSteamFinishStatus.WrongPassword)
			result = "Wrong password.";
		else if (status == RegisterAccountSteamFinishStatus.SteamIDInUse)
			result = "This Steam account already has a login.";
		else if (status == RegisterAccountSteamFinishStatus.LoginAndSteamIDInUse)
			result = "This login and this Steam account are already used.";
		// Comparing menuState before and after FinishBox detects the one pass in which its button
		// was pressed.
		MenuState before = menuState;
		// Success leads to the login Finish screen; a failure returns to the form with the typed
		// values kept.
		FinishBox("Register Your Login", status == RegisterAccountSteamFinishStatus.Registering, result, status == RegisterAccountSteamFinishStatus.OK, MenuState.BAS_AccLoginFinish, MenuState.BAS_AccRegSteamMain);
		// Registered: sign in with the same ticket.
		if (before != menuState && status == RegisterAccountSteamFinishStatus.OK)
		{
			// The status is cleared and the player set to Guest before the new sign-in starts, so
			// the login Finish screen shows its wait text and not the earlier LoginNotExists
			// result.
			BASManager.instance.loginFinishStatus = LoginFinishStatus.Null;
			BASManager.instance.basPlayer.loginStatus = LoginStatus.Guest;
			AutoLoginSteam(true);
		}
	}

	// A new login, paid with the nick item.
	public virtual void MenuBasAccChangeNick()
	{
		bool enter = EnterPressed();
		BAS_RegLogin = StaticVariables.RemoveNewLines(BAS_RegLogin);
		RegisterAccountErrorCode code = BASManager.instance.CheckChangeNickData(BAS_RegLogin);
		// Ownership of the nick item is read as a flag from the player's items at
		// ShopManager.nickID.
		bool hasItem = BASManager.instance.basPlayer.items[ShopManager.nickID];
		// The missing-item error is checked first, so it stays even when the typed login is valid.
		string error = !hasItem ? "You need the nick item" : (code & RegisterAccountErrorCode.LoginTooShort) != 0 ? "Too short" : code != RegisterAccountErrorCode.Ok ? "Wrong characters" : string.Empty;
		BeginBox("Change Login", 480f, 200f);
		GUILayout.BeginHorizontal();
		GUILayout.Label("New Login:");
		GUILayout.FlexibleSpace();
		BAS_RegLogin = GUILayout.TextField(BAS_RegLogin, BASManager.instance.maxLoginLength, GUILayout.Width(160f), GUILayout.Height(27f));
		// With no item, the field is never treated as empty, so the "You need the nick item"
		// message shows even before typing.
		ValidationIcon(error, BAS_RegLogin.Length == 0 && hasItem);
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Back", GUILayout.Height(30f)))
			menuState = MenuState.BAS_AccUserPanel;
		if (error != string.Empty)
			GUI.enabled = false;
		if (GUILayout.Button("Change", GUILayout.Height(30f)) || (GUI.enabled && enter))
		{
			menuState = MenuState.BAS_AccChangeNickFinish;
			// A lowercased copy is kept for the Finish screen's message.
			BAS_RegCheckedLogin = BAS_RegLogin.ToLower();
			// The login goes to the server as typed, with its case unchanged.
			StartCoroutine(BASManager.instance.RegisterAccountChangeNick(BAS_RegLogin));
		}
		GUI.enabled = true;
		GUILayout.EndHorizontal();
		EndBox();
	}

	public virtual void MenuBasAccChangeNickFinish()
	{
		RegisterAccountFinishStatus status = BASManager.instance.registerAccountFinishStatus;
		string result = status == RegisterAccountFinishStatus.OK ? "Done! Your login is now " + BAS_RegCheckedLogin + "."
			: status == RegisterAccountFinishStatus.LoginInUse ? "This login is already used. Try another one." : "Error: Something went wrong. Try again later.";
		FinishBox("Change Login", status == RegisterAccountFinishStatus.Registering, result, status == RegisterAccountFinishStatus.OK, MenuState.BAS_AccUserPanel, MenuState.BAS_AccChangeNick);
		// menuState is UserPanel here only in the pass where OK was pressed after success, since
		// failure returns to ChangeNick. The panel's nick field then takes the account's updated
		// nickColors.
		if (menuState == MenuState.BAS_AccUserPanel)
			BAS_UserPanelNick = BASManager.instance.basPlayer.nickColors;
	}

	// The selected team of the user panel (BAS_UserPanelTeam counts from 1; 0 is no team).
	public virtual CBASTeam UserPanelTeam()
	{
		// For example, BAS_UserPanelTeam 2 gives teamsBelong[1], and 0 gives index -1 and so null.
		// An index left past the end after the list shrinks also gives null.
		int i = BAS_UserPanelTeam - 1;
		return i >= 0 && i < BASManager.instance.basPlayer.teamsBelong.length ? BASManager.instance.basPlayer.teamsBelong[i] as CBASTeam : null;
	}

	// The user panel: the nick's colours, the team whose tag is worn, its players, and the account's other screens.
	public virtual void MenuBasAccUserPanel()
	{
		CBASPlayer player = BASManager.instance.basPlayer;
		BAS_UserPanelNick = StaticVariables.RemoveNewLines(BAS_UserPanelNick);
		// Any code other than None marks the nick as invalid.
		string nickError = BASManager.instance.CheckUpdateUserPanelInfoData(player.login, BAS_UserPanelNick) != UpdateUserPanelInfoErrorCode.None ? "Must spell your login" : string.Empty;
		BeginBox("User Panel", 740f, 380f);
		GUILayout.Label("Login: " + player.login);
		GUILayout.BeginHorizontal();
		GUILayout.Label("Nick:");
		// The nick field allows three times maxLoginLength characters.
		BAS_UserPanelNick = GUILayout.TextField(BAS_UserPanelNick, BASManager.instance.maxLoginLength * 3, GUILayout.Width(250f), GUILayout.Height(27f));
		// fieldEmpty is false here, so the message shows even for an empty nick.
		ValidationIcon(nickError, false);
		// The typed nick is previewed in its colours beside the field.
		GUILayout.Label(StaticVariables.ColorsToHTML(BAS_UserPanelNick, false));
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.BeginVertical(GUILayout.Width(170f));
		GUILayout.Label("Your Team Tag:");
		BAS_UserPanelTeamScroll = GUILayout.BeginScrollView(BAS_UserPanelTeamScroll, GUILayout.Height(150f));
		// The grid's index is stored directly in BAS_UserPanelTeam, which UserPanelTeam then
		// reads.
		int team = GUILayout.SelectionGrid(BAS_UserPanelTeam, player.ArrayToStringArray("teamsBelong", 0, true, "No Team", false), 1, "ListPosition2");
		// Choosing another team resets the player selection, since the old row could lie past the
		// new team's list.
		if (team != BAS_UserPanelTeam)
			BAS_UserPanelTeamPlayers = 0;
		BAS_UserPanelTeam = team;
		GUILayout.EndScrollView();
		GUILayout.EndVertical();
		CBASTeam selected = UserPanelTeam();
		if (selected != null)
		{
			GUILayout.BeginVertical(GUILayout.Width(170f));
			GUILayout.Label("Players:");
			BAS_UserPanelTeamPlayersScroll = GUILayout.BeginScrollView(BAS_UserPanelTeamPlayersScroll, GUILayout.Height(150f));
			// The players list is taken for the zero-based team index, BAS_UserPanelTeam - 1.
			BAS_UserPanelTeamPlayers = GUILayout.SelectionGrid(BAS_UserPanelTeamPlayers, player.ArrayToStringArray("playersBelong", BAS_UserPanelTeam - 1, false, string.Empty, false), 1, "ListPosition2");
			GUILayout.EndScrollView();
			GUILayout.EndVertical();
			GUILayout.BeginVertical();
			GUILayout.Label("Name: " + StaticVariables.ColorsToHTML(selected.name, true));
			GUILayout.Label("Owner: " + StaticVariables.ColorsToHTML(selected.GetPlayerOwnerString(), false));
			GUILayout.Label("Created: " + selected.createDateTime);
			// The confirmation screen looks the team up again through UserPanelTeam.
			if (GUILayout.Button("Leave the Team", GUILayout.Height(30f)))
				menuState = MenuState.BAS_AccUserPanelLeaveTheTeamConfirmation;
			GUILayout.EndVertical();
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Manage Teams", GUILayout.Height(30f)))
		{
			// Team management opens on the first owned team. LoadManagedTeam fills its edit fields
			// before the screen is drawn.
			BAS_UserPanelTeamManage = 0;
			BAS_UserPanelTeamPlayersManage = 0;
			LoadManagedTeam();
			menuState = MenuState.BAS_AccUserPanelTeamManage;
		}
		if (GUILayout.Button("Change Login", GUILayout.Height(30f)))
		{
			BAS_RegLogin = string.Empty;
			menuState = MenuState.BAS_AccChangeNick;
		}
		if (GUILayout.Button("Change Password", GUILayout.Height(30f)))
		{
			BAS_PasswordResetOldPwd = string.Empty;
			BAS_PasswordResetNewPwd = string.Empty;
			BAS_PasswordResetNewPwdConfirmation = string.Empty;
			menuState = MenuState.BAS_AccPasswordChange;
			menuJustOpened = true;
		}
		if (GUILayout.Button("Logout", GUILayout.Height(30f)))
		{
			// Logout is handled by BASManager; the menu only returns to Main.
			BASManager.instance.Logout();
			menuState = MenuState.Main;
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Back", GUILayout.Height(30f)))
			menuState = MenuState.Main;
		// Save is disabled while the nick does not pass the check.
		if (nickError != string.Empty)
			GUI.enabled = false;
		if (GUILayout.Button("Save", GUILayout.Height(30f)))
		{
			menuState = MenuState.BAS_AccUserPanelFinish;
			// The chosen team's tagColors is saved as the tag worn, or an empty string when No
			// Team is selected.
			StartCoroutine(BASManager.instance.UpdateUserPanelInfo(BAS_UserPanelNick, selected != null ? selected.tagColors : string.Empty));
		}
		GUI.enabled = true;
		GUILayout.EndHorizontal();
		EndBox();
	}

	public virtual void MenuBasAccUserPanelFinish()
	{
		UpdateUserPanelInfoFinishStatus status = BASManager.instance.updateUserPanelInfoFinishStatus;
		// Both success and failure return to the user panel.
		FinishBox("User Panel", status == UpdateUserPanelInfoFinishStatus.Updating, status == UpdateUserPanelInfoFinishStatus.OK ? "Done!" : "Error: Something went wrong. Try again later.", status == UpdateUserPanelInfoFinishStatus.OK, MenuState.BAS_AccUserPanel, MenuState.BAS_AccUserPanel);
	}

	// A yes/no question; yes starts the request and opens its Finish screen.
	public virtual bool Confirmation(string title, string question, MenuState no)
	{
		// This returns true only in the pass where Yes is clicked. No changes menuState itself,
		// while the caller reacts to a true result.
		bool yes = false;
		BeginBox(title, 440f, 160f);
		GUILayout.Label(question, "LabelWrap");
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("No", GUILayout.Height(30f)))
			menuState = no;
		if (GUILayout.Button("Yes", GUILayout.Height(30f)))
			yes = true;
		GUILayout.EndHorizontal();
		EndBox();
		return yes;
	}

	public virtual void MenuBasAccUserPanelLeaveTheTeamConfirmation()
	{
		CBASTeam team = UserPanelTeam();
		// If the team is no longer in the list, the screen returns to the panel instead of asking.
		if (team == null)
		{
			menuState = MenuState.BAS_AccUserPanel;
			return;
		}
		if (Confirmation("Leave the Team", "Do you really want to leave the team " + StaticVariables.ColorsToHTML(team.tagColors, false) + "?", MenuState.BAS_AccUserPanel))
		{
			menuState = MenuState.BAS_AccUserPanelLeaveTheTeamFinish;
			// The team is identified to the server by its tagColors.
			StartCoroutine(BASManager.instance.LeaveTheTeam(team.tagColors));
		}
	}

	public virtual void MenuBasAccUserPanelLeaveTheTeamFinish()
	{
		UpdateUserPanelLeaveTheTeamFinishStatus status = BASManager.instance.updateUserPanelLeaveTheTeamFinishStatus;
		FinishBox("Leave the Team", status == UpdateUserPanelLeaveTheTeamFinishStatus.Updating, status == UpdateUserPanelLeaveTheTeamFinishStatus.OK ? "Done! You have left the team." : "Error: Something went wrong. Try again later.", status == UpdateUserPanelLeaveTheTeamFinishStatus.OK, MenuState.BAS_AccUserPanel, MenuState.BAS_AccUserPanel);
		// While the OK status stands, the panel's selection resets to No Team, because the left
		// team is no longer in teamsBelong.
		if (status == UpdateUserPanelLeaveTheTeamFinishStatus.OK)
		{
			BAS_UserPanelTeam = 0;
			BAS_UserPanelTeamPlayers = 0;
		}
	}

	// The owned team chosen in team management, or null.
	public virtual CBASTeam ManagedTeam()
	{
		UnityScript.Lang.Array owned = BASManager.instance.basPlayer.teamsOwned;
		// This gives null when the player owns no team or the index has fallen past the end of the
		// list.
		return BAS_UserPanelTeamManage >= 0 && BAS_UserPanelTeamManage < owned.length ? owned[BAS_UserPanelTeamManage] as CBASTeam : null;
	}

	// The edit fields show the chosen team's tag colours and name.
	public virtual void LoadManagedTeam()
	{
		CBASTeam team = ManagedTeam();
		BAS_UserPanelTeamManageTagColors = team != null ? team.tagColors : string.Empty;
		BAS_UserPanelTeamManageName = team != null ? team.name : string.Empty;
		// -1 clears any upgrade chosen for the team shown before.
		BAS_UserPanelTeamManageUpgradeTeamItemID = -1;
	}

	// The teams the player owns: their tag colours and name, players, invitations, upgrades; and a new team.
	public virtual void MenuBasAccUserPanelTeamManage()
	{
		CBASPlayer player = BASManager.instance.basPlayer;
		BeginBox("Manage Your Teams", 740f, 380f);
		CBASTeam team = ManagedTeam();
		// With no owned team, only Back and Create Team are offered.
		if (team == null)
			GUILayout.Label("You don't own any team yet.");
		else
		{
			GUILayout.BeginHorizontal();
			GUILayout.BeginVertical(GUILayout.Width(150f));
			GUILayout.Label("Your Teams:");
			BAS_UserPanelTeamManageScroll = GUILayout.BeginScrollView(BAS_UserPanelTeamManageScroll, GUILayout.Height(150f));
			int chosen = GUILayout.SelectionGrid(BAS_UserPanelTeamManage, player.ArrayToStringArray("teamsOwned", 0, false, string.Empty, false), 1, "ListPosition2");
			GUILayout.EndScrollView();
			GUILayout.EndVertical();
			// On a new choice, the edit fields are reloaded and the team re-read, so the rest of
			// this pass draws the newly chosen team.
			if (chosen != BAS_UserPanelTeamManage)
			{
				BAS_UserPanelTeamManage = chosen;
				BAS_UserPanelTeamPlayersManage = 0;
				LoadManagedTeam();
				team = ManagedTeam();
			}
			GUILayout.BeginVertical(GUILayout.Width(150f));
			GUILayout.Label("Players:");
			BAS_UserPanelTeamPlayersManageScroll = GUILayout.BeginScrollView(BAS_UserPanelTeamPlayersManageScroll, GUILayout.Height(150f));
			// The players list is taken for the managed team's index in teamsOwned.
			BAS_UserPanelTeamPlayersManage = GUILayout.SelectionGrid(BAS_UserPanelTeamPlayersManage, player.ArrayToStringArray("playersOwned", BAS_UserPanelTeamManage, false, string.Empty, false), 1, "ListPosition2");
			GUILayout.EndScrollView();
			GUILayout.EndVertical();
			GUILayout.BeginVertical();
			BAS_UserPanelTeamManageTagColors = StaticVariables.RemoveNewLines(BAS_UserPanelTeamManageTagColors);
			BAS_UserPanelTeamManageName = StaticVariables.RemoveNewLines(BAS_UserPanelTeamManageName);
			// The tag's colours may change, its letters not.
			string plainTag = StaticVariables.ColorsToHTML(team.tagColors.ToLower(), true);
			CreateTeamErrorCode code = BASManager.instance.CheckTeamCreationData(plainTag, BAS_UserPanelTeamManageTagColors, BAS_UserPanelTeamManageName);
			GUILayout.BeginHorizontal();
			GUILayout.Label("Tag:");
			BAS_UserPanelTeamManageTagColors = GUILayout.TextField(BAS_UserPanelTeamManageTagColors, 64, GUILayout.Width(150f));
			// TagsDontMatch and TagColorsWrong share one message.
			ValidationIcon((code & (CreateTeamErrorCode.TagsDontMatch | CreateTeamErrorCode.TagColorsWrong)) != 0 ? "Must spell " + plainTag : string.Empty, false);
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			GUILayout.Label("Name:");
			BAS_UserPanelTeamManageName = GUILayout.TextField(BAS_UserPanelTeamManageName, 32, GUILayout.Width(150f));
			ValidationIcon((code & CreateTeamErrorCode.NameWrong) != 0 ? "Letters and digits" : string.Empty, false);
			GUILayout.EndHorizontal();
			// Any error bit disables Update Team.
			if (code != CreateTeamErrorCode.None)
				GUI.enabled = false;
			if (GUILayout.Button("Update Team", GUILayout.Height(30f)))
			{
				menuState = MenuState.BAS_AccUserPanelTeamManageUpdateTeamFinish;
				StartCoroutine(BASManager.instance.UpdateTeamInfo(BAS_UserPanelTeamManageTagColors, BAS_UserPanelTeamManageName));
			}
			GUI.enabled = true;
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("Invite Player", GUILayout.Height(30f)))
			{
				BAS_UserPanelTeamManageInviteLogin = string.Empty;
				menuJustOpened = true;
				menuState = MenuState.BAS_AccUserPanelTeamManageInvitePlayer;
			}
			// The selected member is null when the players index lies outside the team's players
			// list.
			CBASTeamPlayer member = BAS_UserPanelTeamPlayersManage >= 0 && BAS_UserPanelTeamPlayersManage < team.players.length ? team.players[BAS_UserPanelTeamPlayersManage] as CBASTeamPlayer : null;
			// Remove is disabled with no selection and for the owner, so the owner is never
			// removed here.
			if (member == null || member.rank == TeamPlayerRank.Owner)
				GUI.enabled = false;
			if (GUILayout.Button("Remove Player", GUILayout.Height(30f)))
				menuState = MenuState.BAS_AccUserPanelTeamManageRemovePlayerConfirmation;
			GUI.enabled = true;
			GUILayout.EndHorizontal();
			// The upgrades (the team's shirt net and shirt grass) are paid with the item the player owns.
			GUILayout.BeginHorizontal();
			// Only these two shop items are offered as upgrades.
			foreach (int i in new int[] { ShopManager.shirtNetID, ShopManager.shirtGrassID })
			{
				// An item is skipped if its id lies outside the shop's or the player's item list,
				// if the player does not own it, or if the team already has it. So between zero
				// and two buttons appear.
				if (i < 0 || i >= ShopManager.instance.items.Length || i >= player.items.Length || !player.items[i] || team.HasUpgrade(i))
					continue;
				if (GUILayout.Button("Upgrade: " + ShopManager.instance.items[i].name, GUILayout.Height(30f)))
				{
					// The chosen item id is kept for the confirmation screen, which checks its
					// range again.
					BAS_UserPanelTeamManageUpgradeTeamItemID = i;
					menuState = MenuState.BAS_AccUserPanelTeamManageUpgradeTeamConfirmation;
				}
			}
			GUILayout.EndHorizontal();
			if (GUILayout.Button("Delete Team", GUILayout.Height(30f)))
				menuState = MenuState.BAS_AccUserPanelTeamManageDeleteTeamConfirmation;
			GUILayout.EndVertical();
			GUILayout.EndHorizontal();
		}
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Back", GUILayout.Height(30f)))
			menuState = MenuState.BAS_AccUserPanel;
		if (GUILayout.Button("Create Team", GUILayout.Height(30f)))
		{
			// Clearing the checked tag too ensures that the first valid tag typed is sent to the
			// server for a check.
			BAS_UserPanelTeamManageCreateTag = string.Empty;
			BAS_UserPanelTeamManageCreateTagColors = string.Empty;
			BAS_UserPanelTeamManageCreateName = string.Empty;
			BAS_UserPanelTeamManageCreateTagChecked = string.Empty;
			menuState = MenuState.BAS_AccUserPanelTeamManageCreate;
		}
		GUILayout.EndHorizontal();
		EndBox();
	}

	// A new team: its tag (checked free at the server as it is typed), the tag's colours and a name.
	public virtual void MenuBasAccUserPanelTeamManageCreate()
	{
		bool enter = EnterPressed();
		// The tag is lowercased on every pass, so the field itself always shows lowercase.
		BAS_UserPanelTeamManageCreateTag = StaticVariables.RemoveNewLines(BAS_UserPanelTeamManageCreateTag).ToLower();
		BAS_UserPanelTeamManageCreateTagColors = StaticVariables.RemoveNewLines(BAS_UserPanelTeamManageCreateTagColors);
		BAS_UserPanelTeamManageCreateName = StaticVariables.RemoveNewLines(BAS_UserPanelTeamManageCreateName);
		string tag = BAS_UserPanelTeamManageCreateTag;
		CreateTeamErrorCode code = BASManager.instance.CheckTeamCreationData(tag, BAS_UserPanelTeamManageCreateTagColors, BAS_UserPanelTeamManageCreateName);
		// A valid tag is checked once at the server.
		if (tag.Length > 0 && (code & CreateTeamErrorCode.TagWrong) == 0 && tag != BAS_UserPanelTeamManageCreateTagChecked && Event.current.type == EventType.Repaint)
		{
			BAS_UserPanelTeamManageCreateTagChecked = tag;
			StartCoroutine(BASManager.instance.CheckTagAvailability(tag));
		}
		TagAvaCheckStatus availability = BASManager.instance.tagAvaCheckStatus;
		// The server's answer counts only when BASManager's checkingTag is the current tag. An
		// answer for an earlier tag shows "Checking..." instead.
		bool checkedHere = BASManager.instance.checkingTag == tag && tag == BAS_UserPanelTeamManageCreateTagChecked;
		// The order is: empty, then wrong characters, then waiting or stale, then already used.
		// Any status other than Checked_OK after that reads "Cannot check".
		string tagError = tag.Length == 0 ? "Empty" : (code & CreateTeamErrorCode.TagWrong) != 0 ? "Wrong characters"
			: !checkedHere || availability == TagAvaCheckStatus.Checking ? "Checking..." : availability == TagAvaCheckStatus.Checked_NOTOK ? "Already used"
			: availability != TagAvaCheckStatus.Checked_OK ? "Cannot check" : string.Empty;
		BeginBox("Create Team", 480f, 240f);
		GUILayout.BeginHorizontal();
		GUILayout.Label("Tag:");
		GUILayout.FlexibleSpace();
		BAS_UserPanelTeamManageCreateTag = GUILayout.TextField(BAS_UserPanelTeamManageCreateTag, BASManager.instance.maxLoginLength, GUILayout.Width(160f), GUILayout.Height(27f));
		ValidationIcon(tagError, tag.Length == 0);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Tag Colors:");
		GUILayout.FlexibleSpace();
		BAS_UserPanelTeamManageCreateTagColors = GUILayout.TextField(BAS_UserPanelTeamManageCreateTagColors, 64, GUILayout.Width(160f), GUILayout.Height(27f));
		// An empty colours field shows only the cross, without the message.
		ValidationIcon((code & (CreateTeamErrorCode.TagsDontMatch | CreateTeamErrorCode.TagColorsWrong)) != 0 ? "Must spell the tag" : string.Empty, BAS_UserPanelTeamManageCreateTagColors.Length == 0);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Name:");
		GUILayout.FlexibleSpace();
		BAS_UserPanelTeamManageCreateName = GUILayout.TextField(BAS_UserPanelTeamManageCreateName, 32, GUILayout.Width(160f), GUILayout.Height(27f));
		// An empty name is treated as an error here, although the check passed in this call does
		// not flag it.
		ValidationIcon((code & CreateTeamErrorCode.NameWrong) != 0 || BAS_UserPanelTeamManageCreateName.Length == 0 ? "Letters and digits" : string.Empty, BAS_UserPanelTeamManageCreateName.Length == 0);
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Back", GUILayout.Height(30f)))
			menuState = MenuState.BAS_AccUserPanelTeamManage;
		// Create needs no error code, a tag the server confirmed free and a non-empty name.
		if (code != CreateTeamErrorCode.None || tagError != string.Empty || BAS_UserPanelTeamManageCreateName.Length == 0)
			GUI.enabled = false;
		if (GUILayout.Button("Create", GUILayout.Height(30f)) || (GUI.enabled && enter))
		{
			menuState = MenuState.BAS_AccUserPanelTeamManageCreateFinish;
			StartCoroutine(BASManager.instance.CreateTeam(tag, BAS_UserPanelTeamManageCreateTagColors, BAS_UserPanelTeamManageCreateName));
		}
		GUI.enabled = true;
		GUILayout.EndHorizontal();
		EndBox();
	}

	public virtual void MenuBasAccUserPanelTeamManageCreateFinish()
	{
		CreateTeamFinishStatus status = BASManager.instance.createTeamFinishStatus;
		string result = status == CreateTeamFinishStatus.OK ? "Done! Your team is created." : status == CreateTeamFinishStatus.TagInUse ? "This tag is already used. Try another one."
			: status == CreateTeamFinishStatus.TooManyTeams ? "You belong to too many teams! Leave one team and try again." : "Error: Something went wrong. Try again later.";
		FinishBox("Create Team", status == CreateTeamFinishStatus.Creating, result, status == CreateTeamFinishStatus.OK, MenuState.BAS_AccUserPanelTeamManage, MenuState.BAS_AccUserPanelTeamManageCreate);
		// Returning after success reloads the edit fields for the team at the current index.
		if (menuState == MenuState.BAS_AccUserPanelTeamManage)
			LoadManagedTeam();
	}

	public virtual void MenuBasAccUserPanelTeamManageUpdateTeamFinish()
	{
		UpdateTeamInfoFinishStatus status = BASManager.instance.updateTeamInfoFinishStatus;
		FinishBox("Update Team", status == UpdateTeamInfoFinishStatus.Updating, status == UpdateTeamInfoFinishStatus.OK ? "Done!" : "Error: Something went wrong. Try again later.", status == UpdateTeamInfoFinishStatus.OK, MenuState.BAS_AccUserPanelTeamManage, MenuState.BAS_AccUserPanelTeamManage);
	}

	public virtual void MenuBasAccUserPanelTeamManageRemovePlayerConfirmation()
	{
		CBASTeam team = ManagedTeam();
		// The member is looked up again with a range check, since the list can change while this
		// screen is shown.
		CBASTeamPlayer member = team != null && BAS_UserPanelTeamPlayersManage >= 0 && BAS_UserPanelTeamPlayersManage < team.players.length ? team.players[BAS_UserPanelTeamPlayersManage] as CBASTeamPlayer : null;
		if (member == null)
		{
			menuState = MenuState.BAS_AccUserPanelTeamManage;
			return;
		}
		if (Confirmation("Remove Player", "Do you really want to remove " + StaticVariables.ColorsToHTML(member.nickColors, false) + " from the team " + StaticVariables.ColorsToHTML(team.tagColors, false) + "?", MenuState.BAS_AccUserPanelTeamManage))
		{
			menuState = MenuState.BAS_AccUserPanelTeamManageRemovePlayerFinish;
			StartCoroutine(BASManager.instance.RemovePlayer(member.nickColors, team.tagColors));
		}
	}

	public virtual void MenuBasAccUserPanelTeamManageRemovePlayerFinish()
	{
		RemovePlayerFinishStatus status = BASManager.instance.removePlayerFinishStatus;
		FinishBox("Remove Player", status == RemovePlayerFinishStatus.Removing, status == RemovePlayerFinishStatus.OK ? "Done!" : "Error: Something went wrong. Try again later.", status == RemovePlayerFinishStatus.OK, MenuState.BAS_AccUserPanelTeamManage, MenuState.BAS_AccUserPanelTeamManage);
		// After a removal, the player selection returns to the first row so it cannot point past
		// the shorter list.
		if (status == RemovePlayerFinishStatus.OK)
			BAS_UserPanelTeamPlayersManage = 0;
	}

	public virtual void MenuBasAccUserPanelTeamManageDeleteTeamConfirmation()
	{
		CBASTeam team = ManagedTeam();
		if (team == null)
		{
			menuState = MenuState.BAS_AccUserPanelTeamManage;
			return;
		}
		if (Confirmation("Delete Team", "Do you really want to delete the team " + StaticVariables.ColorsToHTML(team.tagColors, false) + "? This cannot be undone.", MenuState.BAS_AccUserPanelTeamManage))
		{
			menuState = MenuState.BAS_AccUserPanelTeamManageDeleteTeamFinish;
			StartCoroutine(BASManager.instance.DeleteTeam(team.tagColors));
		}
	}

	public virtual void MenuBasAccUserPanelTeamManageDeleteTeamFinish()
	{
		DeleteTeamFinishStatus status = BASManager.instance.deleteTeamFinishStatus;
		FinishBox("Delete Team", status == DeleteTeamFinishStatus.Deleting, status == DeleteTeamFinishStatus.OK ? "Done! The team is deleted." : "Error: Something went wrong. Try again later.", status == DeleteTeamFinishStatus.OK, MenuState.BAS_AccUserPanelTeamManage, MenuState.BAS_AccUserPanelTeamManage);
		// After deleting, both the managed index and the panel's worn-team selection reset, and
		// the edit fields reload for the first remaining owned team.
		if (status == DeleteTeamFinishStatus.OK && menuState == MenuState.BAS_AccUserPanelTeamManage)
		{
			BAS_UserPanelTeamManage = 0;
			BAS_UserPanelTeamPlayersManage = 0;
			BAS_UserPanelTeam = 0;
			LoadManagedTeam();
		}
	}

	public virtual void MenuBasAccUserPanelTeamManageUpgradeTeamConfirmation()
	{
		CBASTeam team = ManagedTeam();
		int item = BAS_UserPanelTeamManageUpgradeTeamItemID;
		// The item id is checked against the shop's list before its name is used in the question.
		if (team == null || item < 0 || item >= ShopManager.instance.items.Length)
		{
			menuState = MenuState.BAS_AccUserPanelTeamManage;
			return;
		}
		if (Confirmation("Upgrade Team", "Do you want to upgrade the team " + StaticVariables.ColorsToHTML(team.tagColors, false) + " with " + ShopManager.instance.items[item].name + "? The item is used up.", MenuState.BAS_AccUserPanelTeamManage))
		{
			menuState = MenuState.BAS_AccUserPanelTeamManageUpgradeTeamFinish;
			// The team object is passed along with its tagColors and the item id.
			StartCoroutine(BASManager.instance.TeamUpgrade(team.tagColors, item, team));
		}
	}

	public virtual void MenuBasAccUserPanelTeamManageUpgradeTeamFinish()
	{
		TeamUpgradeFinishStatus status = BASManager.instance.teamUpgradeFinishStatus;
		// AlreadyUpgraded gets its own message; any other non-OK status gets the generic one.
		string result = status == TeamUpgradeFinishStatus.OK ? "Done! The team is upgraded." : status == TeamUpgradeFinishStatus.AlreadyUpgraded ? "The team already has this upgrade." : "Error: Something went wrong. Try again later.";
		// Both outcomes return to team management.
		FinishBox("Upgrade Team", status == TeamUpgradeFinishStatus.Upgrading, result, status == TeamUpgradeFinishStatus.OK, MenuState.BAS_AccUserPanelTeamManage, MenuState.BAS_AccUserPanelTeamManage);
	}
}
