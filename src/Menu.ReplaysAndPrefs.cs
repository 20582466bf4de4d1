/*
 * Draws the Unity IMGUI screens for changing or resetting an account password and for showing the
 * result, and wires the replay file browser to load and save replay files. It also loads and saves
 * menu preferences, starts Steam auto-login, reorders server lists, switches the menu background
 * and runs matchmaking. The password screens validate their fields through BASManager on every GUI
 * call and then start a BASManager coroutine. The result screen reads the status that coroutine
 * sets. Matchmaking is a state machine, driven by repeated calls, that moves through Search,
 * StartConnecting, Connecting and ConnectionFailed; rooms that failed are remembered in
 * failedRoomGuides until a timer clears them.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using System.IO;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

public partial class Menu : MonoBehaviour
{
	public virtual void MenuBasAccPasswordChange()
	{
		PasswordChangeErrorCode returnValue = PasswordChangeErrorCode.None;
		string errorColor = BASManager.instance.errorColor;
		bool pressedEnter = false;
		// Line breaks are removed from all four fields before validating, so a pasted value with a
		// newline is checked and sent without it.
		BAS_PasswordResetCode = StaticVariables.RemoveNewLines(BAS_PasswordResetCode);
		BAS_PasswordResetOldPwd = StaticVariables.RemoveNewLines(BAS_PasswordResetOldPwd);
		BAS_PasswordResetNewPwd = StaticVariables.RemoveNewLines(BAS_PasswordResetNewPwd);
		BAS_PasswordResetNewPwdConfirmation = StaticVariables.RemoveNewLines(BAS_PasswordResetNewPwdConfirmation);
		// The same method serves two states: a logged-in change, which asks for the old password,
		// and a reset, which asks for a reset code. menuState picks which one is validated and
		// drawn.
		if (menuState == MenuState.BAS_AccPasswordChange)
		{
			// The result is a bit mask of PasswordChangeErrorCode flags, and each row below tests
			// its own bits. It is computed before drawing, so the icons match the values typed
			// before this GUI call.
			returnValue = BASManager.instance.CheckPasswordChangeData(BAS_PasswordResetOldPwd,BAS_PasswordResetNewPwd,BAS_PasswordResetNewPwdConfirmation);
		}
		else
		{
			returnValue = BASManager.instance.CheckPasswordResetChangeData(BAS_PasswordResetCode,BAS_PasswordResetNewPwd,BAS_PasswordResetNewPwdConfirmation);
		}
		GUI.Box(new Rect(Screen.width * 0.5f - 240 - 10, Screen.height * 0.5f - 100 - 10, 500, 220), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 240, Screen.height * 0.5f - 100, 480, 200));

		// Enter is only noted here. It acts further down, through the Change Password check, and
		// only while that button is enabled.
		if (Event.current.type == EventType.KeyDown)
		{
			if (Event.current.keyCode == KeyCode.KeypadEnter || Event.current.keyCode == KeyCode.Return)
			{
				pressedEnter = true;
			}
		}
		GUILayout.Label("Change Your Password", "LabelTitle");
		GUILayout.Space(10);
		if (menuState == MenuState.BAS_AccPasswordChange)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label("Old Password:");
			GUILayout.FlexibleSpace();
			GUI.SetNextControlName("firstField");
			BAS_PasswordResetOldPwd = GUILayout.PasswordField(BAS_PasswordResetOldPwd,"*"[0], BASManager.instance.maxPasswordLength,GUILayout.Width(160),GUILayout.Height(27));
			if ((returnValue & PasswordChangeErrorCode.OldPasswordTooShort) != 0 || (returnValue & PasswordChangeErrorCode.OldPasswordWrong) != 0)
			{
				GUILayout.Label(new GUIContent(noIcon), GUILayout.Width(30));
				// An empty field shows the red icon but no text, so an untouched form does not
				// print error messages.
				if (BAS_PasswordResetOldPwd.Length > 0)
				{
					if ((returnValue & PasswordChangeErrorCode.OldPasswordTooShort) != 0)
					{
						GUILayout.Label(StaticVariables.AddHTMLColor("Too short",errorColor), GUILayout.Width(130));
					}
					else if ((returnValue & PasswordChangeErrorCode.OldPasswordWrong) != 0)
					{
						GUILayout.Label(StaticVariables.AddHTMLColor("Wrong characters",errorColor), GUILayout.Width(130));
					}
				}
				else
				{
					GUILayout.Label(string.Empty, GUILayout.Width(130));
				}
			}
			else
			{
				GUILayout.Label(new GUIContent(okIcon), GUILayout.Width(30));
				GUILayout.Label(string.Empty, GUILayout.Width(130));
			}
			GUILayout.Space(5);
			GUILayout.EndHorizontal();
		}
		else
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label("Reset Code:");
			GUILayout.FlexibleSpace();
			GUI.SetNextControlName("firstField");
			BAS_PasswordResetCode = GUILayout.PasswordField(BAS_PasswordResetCode,"*"[0], BASManager.instance.passwordResetCodeLength,GUILayout.Width(160),GUILayout.Height(27));
			if ((returnValue & PasswordChangeErrorCode.ResetCodeWrongLength) != 0)
			{
				GUILayout.Label(new GUIContent(noIcon), GUILayout.Width(30));
				if (BAS_PasswordResetCode.Length > 0)
				{
					if ((returnValue & PasswordChangeErrorCode.ResetCodeWrongLength) != 0)
					{
						GUILayout.Label(StaticVariables.AddHTMLColor("Too short",errorColor), GUILayout.Width(130));
					}
				}
				else
				{
					GUILayout.Label(string.Empty, GUILayout.Width(130));
				}
			}
			else
			{
				GUILayout.Label(new GUIContent(okIcon), GUILayout.Width(30));
				GUILayout.Label(string.Empty, GUILayout.Width(130));
			}
			GUILayout.Space(5);
			GUILayout.EndHorizontal();
		}
		// The focus request repeats on every event until a Repaint has happened, so it is not lost
		// in the Layout pass that runs before controls exist.
		if (menuJustOpened)
		{
			GUI.FocusControl("firstField");
			if (Event.current.type.Equals(EventType.Repaint))
			{
				menuJustOpened = false;
			}
		}
		GUILayout.BeginHorizontal();
		GUILayout.Label("New Password:");
		GUILayout.FlexibleSpace();
		BAS_PasswordResetNewPwd = GUILayout.PasswordField(BAS_PasswordResetNewPwd,"*"[0], BASManager.instance.maxPasswordLength,GUILayout.Width(160),GUILayout.Height(27));
		if ((returnValue & PasswordChangeErrorCode.NewPasswordTooShort) != 0 || (returnValue & PasswordChangeErrorCode.NewPasswordWrong) != 0)
		{
			GUILayout.Label(new GUIContent(noIcon), GUILayout.Width(30));
			if (BAS_PasswordResetNewPwd.Length > 0)
			{
				if ((returnValue & PasswordChangeErrorCode.NewPasswordTooShort) != 0)
				{
					GUILayout.Label(StaticVariables.AddHTMLColor("Too short",errorColor), GUILayout.Width(130));
				}
				else if ((returnValue & PasswordChangeErrorCode.NewPasswordWrong) != 0)
				{
					GUILayout.Label(StaticVariables.AddHTMLColor("Wrong characters",errorColor), GUILayout.Width(130));
				}
			}
			else
			{
				GUILayout.Label(string.Empty, GUILayout.Width(130));
			}
		}
		else
		{
			GUILayout.Label(new GUIContent(okIcon), GUILayout.Width(30));
			GUILayout.Label(string.Empty, GUILayout.Width(130));
		}
		GUILayout.Space(5);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("New Password Confirmation:");
		GUILayout.FlexibleSpace();
		BAS_PasswordResetNewPwdConfirmation = GUILayout.PasswordField(BAS_PasswordResetNewPwdConfirmation,"*"[0], BASManager.instance.maxPasswordLength,GUILayout.Width(80),GUILayout.Height(27));
		if ((returnValue & PasswordChangeErrorCode.NewPasswordsDontMatch) != 0 || (returnValue & PasswordChangeErrorCode.NewPasswordTooShort) != 0 || (returnValue & PasswordChangeErrorCode.NewPasswordWrong) != 0)
		{
			GUILayout.Label(new GUIContent(noIcon), GUILayout.Width(30));
			if (BAS_PasswordResetNewPwdConfirmation.Length > 0)
			{
				if ((returnValue & PasswordChangeErrorCode.NewPasswordsDontMatch) != 0)
				{
					GUILayout.Label(StaticVariables.AddHTMLColor("Don\'t match",errorColor), GUILayout.Width(130));
				}
				else if ((returnValue & PasswordChangeErrorCode.NewPasswordTooShort) != 0)
				{
					GUILayout.Label(StaticVariables.AddHTMLColor("Too short",errorColor), GUILayout.Width(130));
				}
				else if ((returnValue & PasswordChangeErrorCode.NewPasswordWrong) != 0)
				{
					GUILayout.Label(StaticVariables.AddHTMLColor("Wrong characters",errorColor), GUILayout.Width(130));
				}
			}
			else
			{
				GUILayout.Label(string.Empty, GUILayout.Width(130));
			}
		}
		else
		{
			GUILayout.Label(new GUIContent(okIcon), GUILayout.Width(30));
			GUILayout.Label(string.Empty, GUILayout.Width(130));
		}
		GUILayout.Space(5);
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		// Cancel is drawn before GUI.enabled may be turned off, so it stays clickable while the
		// form is invalid.
		if (GUILayout.Button("Cancel", GUILayout.Height(30)))
		{
			if (menuState == MenuState.BAS_AccPasswordChange)
			{
				menuState = MenuState.BAS_AccUserPanel;
			}
			else
			{
				menuState = MenuState.BAS_AccPasswordReset;
			}
		}
		if (menuState == MenuState.BAS_AccPasswordChange)
		{
			// The submit button stays disabled while any error bit is set or any needed field is
			// empty.
			if (returnValue != 0 || BAS_PasswordResetOldPwd.Length == 0 || BAS_PasswordResetNewPwd.Length == 0 || BAS_PasswordResetNewPwdConfirmation.Length == 0)
			{
				GUI.enabled = false;
			}
		}
		else
		{
			if (returnValue != 0 || BAS_PasswordResetCode.Length == 0 || BAS_PasswordResetNewPwd.Length == 0 || BAS_PasswordResetNewPwdConfirmation.Length == 0)
			{
				GUI.enabled = false;
			}
		}
		// Enter submits only while GUI.enabled is true, so it follows the same rules as a click on
		// the disabled button.
		if (GUILayout.Button("Change Password", GUILayout.Height(30)) || (GUI.enabled && pressedEnter != false))
		{
			// menuState switches to the finish screen before the request coroutine starts, so the
			// next GUI call already shows the waiting text. The unused first argument (code or old
			// password) is sent as an empty string.
			if (menuState == MenuState.BAS_AccPasswordChange)
			{
				menuState = MenuState.BAS_AccPasswordChangeFinish;
				StartCoroutine(BASManager.instance.ChangePassword(string.Empty,BAS_PasswordResetOldPwd,BAS_PasswordResetNewPwd,BAS_PasswordResetNewPwdConfirmation));
			}
			else
			{
				menuState = MenuState.BAS_AccPasswordResetChangeFinish;
				StartCoroutine(BASManager.instance.ChangePassword(BAS_PasswordResetCode,string.Empty,BAS_PasswordResetNewPwd,BAS_PasswordResetNewPwdConfirmation));
			}
		}
		// GUI.enabled is global IMGUI state and must be reset, or every control drawn after this
		// one would stay disabled.
		GUI.enabled = true;
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Shows the outcome of the ChangePassword coroutine by reading
	/// BASManager.passwordChangeFinishStatus on each GUI call. The button goes back to the form,
	/// unless the change succeeded.
	/// </summary>
	public virtual void BAS_AccPasswordChangeFinish()
	{
		bool pressedEnter = false;
		if (Event.current.type == EventType.KeyDown)
		{
			if (Event.current.keyCode == KeyCode.KeypadEnter || Event.current.keyCode == KeyCode.Return)
			{
				pressedEnter = true;
			}
		}
		string errorColor = BASManager.instance.errorColor;
		GUI.Box(new Rect(Screen.width * 0.5f - 240 - 10, Screen.height * 0.5f - 120 - 10, 500, 260), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 240, Screen.height * 0.5f - 120, 480, 240));
		GUILayout.Label("Password Change", "LabelTitle");
		GUILayout.Space(10);
		string buttonText = "OK";
		// By default the button returns to the form the user came from, so a failed attempt can be
		// retried.
		MenuState newMenuState;
		if (menuState == MenuState.BAS_AccPasswordChangeFinish)
		{
			newMenuState = MenuState.BAS_AccPasswordChange;
		}
		else
		{
			newMenuState = MenuState.BAS_AccPasswordResetChangePassword;
		}
		if (BASManager.instance.passwordChangeFinishStatus == PasswordChangeFinishStatus.Changing)
		{
			GUILayout.Label("Please wait...");
			buttonText = "Cancel";
		}
		else if (BASManager.instance.passwordChangeFinishStatus == PasswordChangeFinishStatus.OK)
		{
			GUILayout.Label("Done! Your password has been changed.");
			// On success, a logged-in change goes back to the user panel, and a reset goes to the
			// login screen.
			if (menuState == MenuState.BAS_AccPasswordChangeFinish)
			{
				newMenuState = MenuState.BAS_AccUserPanel;
			}
			else
			{
				newMenuState = MenuState.BAS_AccLoginMain;
			}
		}
		else if (BASManager.instance.passwordChangeFinishStatus == PasswordChangeFinishStatus.OldPasswordWrong)
		{
			GUILayout.Label(StaticVariables.AddHTMLColor("Old password doesn\'t match.",errorColor));
		}
		else if (BASManager.instance.passwordChangeFinishStatus == PasswordChangeFinishStatus.ResetCodeWrong)
		{
			GUILayout.Label(StaticVariables.AddHTMLColor("This code doesn\'t exist. Try another one or generate the code again.",errorColor));
		}
		else
		{
			GUILayout.Label(StaticVariables.AddHTMLColor("Error: you can\'t change your password at the moment. Try again later.",errorColor));
		}
		GUILayout.FlexibleSpace();
		// While the request is still Changing, the Cancel button and Enter are hidden until
		// wwwTimer reaches buttonTime. Once any result has arrived, the button is shown at once.
		if (BASManager.instance.passwordChangeFinishStatus != PasswordChangeFinishStatus.Changing || !(BASManager.instance.wwwTimer < BASManager.instance.buttonTime))
		{
			if (GUILayout.Button(buttonText, GUILayout.Height(30)) || pressedEnter)
			{
				menuState = newMenuState;
				// Setting menuJustOpened makes the next form focus its first field again.
				menuJustOpened = true;
			}
		}
		GUILayout.Space(10);
		GUILayout.EndArea();
	}

	/// <summary>
	/// Darkens the whole screen with a box that reaches 20 pixels past every edge. It recenters the
	/// file browser window on each call, so the window follows changes in screen size.
	/// </summary>
	public virtual void OpenReplayDialog()
	{
		GUI.Box(new Rect(-20, -20, Screen.width + 40, Screen.height + 40), string.Empty, "BoxBlack");
		Rect windowRect = UniFileBrowser.use.fileWindowRect;
		UniFileBrowser.use.SetFileWindowPosition(new Vector2(Screen.width * 0.5f - windowRect.width * 0.5f, Screen.height * 0.5f - windowRect.height * 0.5f));
	}

	public virtual void OpenReplayFromDisk(string filePath)
	{
		// The folder remembered is the browser's own filePath, not the selected file. It is stored
		// in PlayerPrefs so the next dialog opens in the same place.
		GlobalManager.instance.defFilePath = UniFileBrowser.use.filePath;
		PlayerPrefs.SetString("defFilePath", GlobalManager.instance.defFilePath);
		PlayerPrefs.Save();
		StartCoroutine(ReplayManager.instance.LoadReplayFromDisk(filePath));
	}

	public virtual void OpenReplayCancel()
	{
		menuState = MenuState.Main;
	}

	public virtual void SaveReplayDialog()
	{
		GUI.Box(new Rect(-20, -20, Screen.width + 40, Screen.height + 40), string.Empty, "BoxBlack");
		Rect windowRect = UniFileBrowser.use.fileWindowRect;
		UniFileBrowser.use.SetFileWindowPosition(new Vector2(Screen.width * 0.5f - windowRect.width * 0.5f, Screen.height * 0.5f - windowRect.height * 0.5f));
	}

	/// <summary>
	/// FileMode.Create replaces an existing file of the same name. ReplayManager.saveBytes must
	/// hold the replay data before this is called.
	/// </summary>
	public virtual void SaveReplayToDisk(string filePath)
	{
		FileStream fileStream = new FileStream(filePath, FileMode.Create);
		fileStream.Write(ReplayManager.instance.saveBytes,0, ReplayManager.instance.saveBytes.Length);
		fileStream.Close();
		// The buffer is cleared once written, so it is not kept in memory after the save.
		ReplayManager.instance.saveBytes = null;
		menuState = MenuState.Main;
		GlobalManager.instance.defFilePath = UniFileBrowser.use.filePath;
		PlayerPrefs.SetString("defFilePath", GlobalManager.instance.defFilePath);
		PlayerPrefs.Save();
	}

	public virtual void SaveReplayCancel()
	{
		menuState = MenuState.Main;
	}

	public virtual void HideSaveReplayConfirmation()
	{
		menuState = MenuState.Main;
		// Application.ExternalCall calls the ShowDiv function of the hosting web page. Here it
		// passes 1, and the loading screens pass 0.
		Application.ExternalCall("ShowDiv", "divLoad", 1);
	}

	public virtual void ShowReplayLoadingScreen()
	{
		// The early return keeps repeated calls from calling the page again while the replay
		// loading screen is already up.
		if (menuState == MenuState.ReplayLoading)
		{
			return;
		}
		menuState = MenuState.ReplayLoading;
		Application.ExternalCall("ShowDiv", "divLoad", 0);
	}

	public virtual void ShowGameLoadingScreen(bool isJoin)
	{
		// isJoin is stored before the guard, so a repeated call still updates it even though the
		// screen is already showing.
		this.isJoin = isJoin;
		if (menuState == MenuState.GameLoading)
		{
			return;
		}
		menuState = MenuState.GameLoading;
		Application.ExternalCall("ShowDiv", "divLoad", 0);
	}

	public virtual void LoadPlayerPrefs()
	{
		// When not logged in, the nick is first rebuilt from an empty string, and the line after
		// it validates the result again.
		if (BASManager.instance.basPlayer.loginStatus != LoginStatus.Logged)
		{
			StaticVariables.nick = StaticVariables.ValidateNick(string.Empty, true);
		}
		StaticVariables.nick = StaticVariables.ValidateNick(StaticVariables.nick, true);
		// The default room name is built from the nick, so it is used only when no room name was
		// saved yet.
		roomName = PlayerPrefs.GetString("roomName", StaticVariables.ColorsToHTML(StaticVariables.nick, true));
		roomMaxPlayers = PlayerPrefs.GetInt("roomMaxPlayers", StaticVariables.defMaxPlayers);
		lastVersionString = PlayerPrefs.GetString("lastVersionString", StaticVariables.versionString);
		prevNewsNumber = PlayerPrefs.GetInt("prevNewsNumber", 0);
		// Booleans are stored as ints, and only exactly 1 reads as true. Defaults: pro false, fast
		// true, beginner false. A missing roomIsFast reads as 1, so true, while a stored 2 reads
		// as false.
		int isProValue = PlayerPrefs.GetInt("roomIsPro", 0);
		if (isProValue == 1)
		{
			roomIsPro = true;
		}
		else
		{
			roomIsPro = false;
		}
		int isFastValue = PlayerPrefs.GetInt("roomIsFast", 1);
		if (isFastValue == 1)
		{
			roomIsFast = true;
		}
		else
		{
			roomIsFast = false;
		}
		int isBeginnerValue = PlayerPrefs.GetInt("roomIsBeginner", 0);
		if (isBeginnerValue == 1)
		{
			roomIsBeginner = true;
		}
		else
		{
			roomIsBeginner = false;
		}
	}

	public virtual void SavePlayerPrefs()
	{
		// Dedicated servers never write preferences.
		if (GlobalManager.instance.isDedicated)
		{
			return;
		}
		// When logged in, the nick key gets prevGuestNick instead of the account's current nick.
		// LoadPlayerPrefs does not read this key.
		if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged)
		{
			PlayerPrefs.SetString("nick", StaticVariables.prevGuestNick);
		}
		else
		{
			PlayerPrefs.SetString("nick", StaticVariables.nick);
		}
		PlayerPrefs.SetString("roomName", roomName);
		PlayerPrefs.SetInt("roomMaxPlayers", roomMaxPlayers);
		PlayerPrefs.SetString("lastVersionString", lastVersionString);
		PlayerPrefs.SetInt("prevNewsNumber", prevNewsNumber);
		PlayerPrefs.SetInt("roomIsPro", (!roomIsPro) ? 0 : 1);
		PlayerPrefs.SetInt("roomIsFast", (!roomIsFast) ? 0 : 1);
		PlayerPrefs.SetInt("roomIsBeginner", (!roomIsBeginner) ? 0 : 1);
		// PlayerPrefs.Save writes the values to storage right away instead of waiting for the
		// application to quit.
		PlayerPrefs.Save();
	}

	public virtual void AutoLoginSteam(bool isAfterRegistration)
	{
		// The guard keeps a second login from starting while one is logged in or still in
		// progress.
		if (BASManager.instance.basPlayer.loginStatus != LoginStatus.Logged && BASManager.instance.loginFinishStatus != LoginFinishStatus.Logging)
		{
			BAS_AutoLogin = true;
			BAS_AutoLoginFromStart = BAS_AutoLogin;
			if (BAS_AutoLogin)
			{
				// The login-finish screen and the Checking and Logging statuses are set before any
				// request begins, so the UI shows progress at once.
				menuState = MenuState.BAS_AccLoginFinish;
				BASManager.instance.basPlayer.loginStatus = LoginStatus.Checking;
				BASManager.instance.loginFinishStatus = LoginFinishStatus.Logging;
				// Just after registration, the Steam ticket already held is reused. Otherwise a
				// new ticket is requested when Steam is up. If Steam is not initialized, only a
				// log line is written and the statuses stay at Checking and Logging.
				if (isAfterRegistration && GlobalManager.instance.steamTicketString != string.Empty)
				{
					StartCoroutine(BASManager.instance.LoginSteam(GlobalManager.instance.steamTicketString));
				}
				else if (SteamManager.Initialized)
				{
					GlobalManager.instance.GetAuthSesstionTicketResponse();
				}
				else
				{
					Debug.Log("steam not initialized");
				}
			}
		}
	}

	/// <summary>
	/// Shell sort of a[l..r], ordered by the code made from characters 1 and 2 of each entry's
	/// comment and compared without regard to case. An element is not shifted right past others
	/// when its own code equals cc.
	/// </summary>
	public virtual void ShellsortHostDataByCountryExcept(HostData[] a, int l, int r, string cc)
	{
		int i;
		int j;
		int incIndex;
		int gap;
		HostData hostData = null;
		// The gaps fall from large to 1, so the last pass is a plain insertion sort. A gap larger
		// than r - l skips its pass, because i starts beyond r.
		incs[0] = 1391376;
		incs[1] = 463792;
		incs[2] = 198768;
		incs[3] = 86961;
		incs[4] = 33936;
		incs[5] = 13776;
		incs[6] = 4592;
		incs[7] = 1968;
		incs[8] = 861;
		incs[9] = 336;
		incs[10] = 112;
		incs[11] = 48;
		incs[12] = 21;
		incs[13] = 7;
		incs[14] = 3;
		incs[15] = 1;
		for (incIndex = 0; incIndex < 16; incIndex++)
		{
			gap = incs[incIndex];
			for (i = l + gap; i <= r; i++)
			{
				hostData = a[i];
				// Example: with hostData coded "de" and a[j - gap] coded "FR", "FR" compares
				// greater, so it moves right unless cc is "FR". An entry coded cc stays in place
				// and stops this shift.
				for (j = i; j >= gap && (string.Compare(RuntimeServices.op_Addition(RuntimeServices.op_Addition(a[j - gap].comment[1],string.Empty),a[j - gap].comment[2]),RuntimeServices.op_Addition(RuntimeServices.op_Addition(hostData.comment[1],string.Empty),hostData.comment[2]), true) > 0 && RuntimeServices.op_Addition(RuntimeServices.op_Addition(a[j - gap].comment[1],string.Empty),a[j - gap].comment[2]) != cc); j -= gap)
				{
					a[j] = a[j - gap];
				}
				a[j] = hostData;
			}
		}
	}

	/// <summary>
	/// Stable partition: entries whose code equals cc move to the front in their original order,
	/// and the rest keep their order behind them. Example: codes [US, DE, US, FR] with cc "US"
	/// become [US, US, DE, FR].
	/// </summary>
	public virtual void LocalFlagsFirstNew(HostData[] hostData, string cc)
	{
		string countryCode = string.Empty;
		int insertIndex = 0;
		for (int i = 0; i < hostData.Length; i++)
		{
			countryCode = RuntimeServices.op_Addition(RuntimeServices.op_Addition(hostData[i].comment[1],string.Empty),hostData[i].comment[2]);
			if (countryCode == cc)
			{
				HostData current = hostData[i];
				// The entries between insertIndex and i move right by one slot to open the gap at
				// insertIndex. This costs up to O(n) per match, O(n²) overall.
				for (int j = i - 1; j >= insertIndex; j--)
				{
					hostData[j + 1] = hostData[j];
				}
				hostData[insertIndex] = current;
				insertIndex++;
			}
		}
	}

	/// <summary>
	/// Same stable partition as LocalFlagsFirstNew, keyed on connectedPlayers above zero. Example:
	/// players [0, 3, 0, 1] become [3, 1, 0, 0], with the empty rooms in their old order.
	/// </summary>
	public virtual void NotEmptyFirst(HostData[] hostData)
	{
		int insertIndex = 0;
		for (int i = 0; i < hostData.Length; i++)
		{
			if (hostData[i].connectedPlayers > 0)
			{
				HostData current = hostData[i];
				for (int j = i - 1; j >= insertIndex; j--)
				{
					hostData[j + 1] = hostData[j];
				}
				hostData[insertIndex] = current;
				insertIndex++;
			}
		}
	}

	public virtual void ChangeSceneObject()
	{
		// The menu background of the chosen sport (filterNumber) is shown, the first one for "all".
		int index = StaticVariables.filterNumber >= 0 && StaticVariables.filterNumber < sceneObjects.Length ? StaticVariables.filterNumber : 0;
		// Null slots are skipped, and every other object except the one at index is turned off.
		for (int i = 0; i < sceneObjects.Length; i++)
			if (sceneObjects[i] != null)
				sceneObjects[i].SetActive(i == index);
	}


	/// <summary>
	/// Runs one step of matchmaking and returns at once unless isMatchmaking is set. Timers use
	/// unscaled time, so a change to Time.timeScale does not slow them.
	/// </summary>
	public virtual void MatchMakingService()
	{
		if (!isMatchmaking)
		{
			return;
		}
		BASManager.instance.ignoreFieldPositions = true;
		mmRoomRefreshTimer += Time.unscaledDeltaTime;
		mmLastConnectionTryTimer += Time.unscaledDeltaTime;
		if (!mmPingsDone && mmStatus != MMStatus.Started)
		{
			// Pings start lazily, one per server IP. mmPingsDone then gates the room search, which
			// relies on CheckRankingPing.
			for (int i = 0; i < mmServersPing.Length; i++)
			{
				if (mmServersPing[i] == null || !mmServersPing[i].isDone)
				{
					if (mmServersPing[i] == null)
					{
						mmServersPing[i] = new Ping(mmServersIp[i]);
					}
				}
				else if (i == mmServersPing.Length - 1)
				{
					mmPingsDone = true;
				}
			}
		}
		// While not connecting, the room list refreshes every 10 seconds. The failed-room list is
		// cleared after 20 seconds, so rooms that failed are tried again later.
		if (mmStatus != MMStatus.Connecting)
		{
			if (mmRoomRefreshTimer > 10)
			{
				mmRoomRefreshTimer = 0;
				ListRefresh();
				mmNoRoomsToConnect = false;
			}
			if (mmLastConnectionTryTimer > 20)
			{
				mmLastConnectionTryTimer = 0;
				failedRoomGuides.Clear();
			}
		}
		if (mmStatus == MMStatus.Search && mmPingsDone)
		{
			StaticVariables.filterNumber = 8;
			mmConnectingTimer = 0;
			bestServerIndex = -1;
			bestServerGuid = string.Empty;
			mmRoomCount = 0;
			// mmRoomCount counts suitable ranked dedicated rooms whatever their fill or past
			// failures. The next loop also requires a free slot, a limit of exactly 6, and no
			// recorded failure.
			for (int j = 0; j < hostDataVisible.Length; j++)
			{
				if (hostDataVisibleFilterNumber[j] == 8 && hostDataVisibleIsDedicated[j] && CheckTheRoomVersionFromMaster(hostDataVisible[j].comment) == 0 && CheckRankingIP(hostDataVisible[j].ip[0]) && CheckRankingPing(hostDataVisible[j].ip[0]) >= 0 && CheckRankingPing(hostDataVisible[j].ip[0]) < StaticVariables.mmMaxPing)
				{
					mmRoomCount++;
				}
			}
			for (int k = 0; k < hostDataVisible.Length; k++)
			{
				if (hostDataVisibleFilterNumber[k] == 8 && hostDataVisibleIsDedicated[k] && hostDataVisible[k].connectedPlayers < hostDataVisible[k].playerLimit && hostDataVisible[k].connectedPlayers < 6 && hostDataVisible[k].playerLimit == 6 && CheckTheRoomVersionFromMaster(hostDataVisible[k].comment) == 0 && CheckFailedGuides(hostDataVisible[k].guid) && CheckRankingIP(hostDataVisible[k].ip[0]) && CheckRankingPing(hostDataVisible[k].ip[0]) >= 0 && CheckRankingPing(hostDataVisible[k].ip[0]) < StaticVariables.mmMaxPing)
				{
					if (bestServerIndex == -1)
					{
						bestServerIndex = k;
					}
					else if ((Mathf.Abs(BASManager.instance.basPlayer.rankPoints - hostDataVisibleRankPoints[k]) < Mathf.Abs(BASManager.instance.basPlayer.rankPoints - hostDataVisibleRankPoints[bestServerIndex]) && CheckRankingPing(hostDataVisible[k].ip[0]) >= 0 && CheckRankingPing(hostDataVisible[k].ip[0]) <= CheckRankingPing(hostDataVisible[bestServerIndex].ip[0])) || (CheckRankingPing(hostDataVisible[k].ip[0]) >= 0 && CheckRankingPing(hostDataVisible[k].ip[0]) < CheckRankingPing(hostDataVisible[bestServerIndex].ip[0])))
					{
						// The replacement also needs the player and the room on the same side of
						// mmPointsTreshold, or an empty room. Example: threshold 1000 and player
						// 1200; a room at 1100 qualifies, a room at 900 with players does not, and
						// an empty room at 900 does.
						if (BASManager.instance.basPlayer.rankPoints >= StaticVariables.mmPointsTreshold && hostDataVisibleRankPoints[k] >= StaticVariables.mmPointsTreshold || (BASManager.instance.basPlayer.rankPoints < StaticVariables.mmPointsTreshold && hostDataVisibleRankPoints[k] < StaticVariables.mmPointsTreshold) || hostDataVisible[k].connectedPlayers == 0)
						{
							bestServerIndex = k;
						}
					}
				}
			}
			if (bestServerIndex == -1)
			{
				// mmNoRoomsToConnect reports that nothing fit this search; the next list refresh
				// clears it.
				if (BASManager.instance.ignoreFieldPositions)
				{
					mmNoRoomsToConnect = true;
				}
				BASManager.instance.ignoreFieldPositions = true;
			}
			else
			{
				mmStatus = MMStatus.StartConnecting;
				BASManager.instance.isRanking = true;
				bestServerGuid = hostDataVisible[bestServerIndex].guid;
			}
		}
		if (mmStatus == MMStatus.StartConnecting)
		{
			StaticVariables.filterNumber = 8;
			// The state moves to Connecting in the same call, so Network.Connect runs once for
			// each chosen room.
			mmStatus = MMStatus.Connecting;
			StaticVariables.roomIsBeginner = false;
			// the search picks dedicated rooms only
			StaticVariables.roomIsDedicated = true;
			StaticVariables.connectedServerName = hostDataVisible[bestServerIndex].gameName;
			StaticVariables.isConnectedServerUsingPassword = false;
			StaticVariables.connectedServerGUID = string.Empty;
			StaticVariables.connectedServerMaxPlayers = hostDataVisible[bestServerIndex].playerLimit;
			BASManager.instance.isRanking = true;
			Network.Connect(hostDataVisible[bestServerIndex], enteredPassword);
		}
		if (mmStatus == MMStatus.Connecting)
		{
			StaticVariables.filterNumber = 8;
			// After 10 seconds in Connecting without another change of state, the attempt counts
			// as failed. Resetting mmLastConnectionTryTimer keeps the failed list from clearing
			// during the attempt.
			mmConnectingTimer += Time.unscaledDeltaTime;
			if (mmConnectingTimer > 10)
			{
				mmStatus = MMStatus.ConnectionFailed;
			}
			mmLastConnectionTryTimer = 0;
		}
		if (mmStatus == MMStatus.ConnectionFailed)
		{
			StaticVariables.filterNumber = 8;
			mmStatus = MMStatus.Search;
			// The failed room's guid is recorded so CheckFailedGuides skips it on the next search,
			// until the 20-second clear.
			failedRoomGuides.Add(bestServerGuid);
			Network.Disconnect();
		}
	}
	
	/// <summary>
	/// Returns false when currentGuid is already in failedRoomGuides, true otherwise, including
	/// when the list is empty. This is a linear scan over the UnityScript Array.
	/// </summary>
	public virtual bool CheckFailedGuides(string currentGuid)
	{
		for (int i = 0; i < failedRoomGuides.length; i++)
		{
			if (failedRoomGuides[i] as string == currentGuid)
			{
				return false;
			}
		}
		return true;
	}
}
