using UnityEngine;

// ShopManager's option dialogs, shown by the shop, the menu and the in-match menu: each draws one
// frame of its dialog and returns true when the dialog is closed (OK or Cancel).
public partial class ShopManager : MonoBehaviour
{
	// the frame the last option dialog was drawn (a dialog not drawn in the previous frame has just opened)
	[System.NonSerialized]
	public int optionsDialogFrame = -10;

	[System.NonSerialized]
	public string[] proHudNames = new string[]{"Score Board 1", "Score Board 2", "Score Board 3"};

	/// <summary>
	/// True on the first frame a dialog is drawn again after it was closed.
	/// </summary>
	public virtual bool OptionsDialogOpened ()
	{
		bool opened = Time.frameCount - optionsDialogFrame > 1;
		optionsDialogFrame = Time.frameCount;
		return opened;
	}

	public virtual void BeginOptionsDialog (string title, float height)
	{
		GUI.Box(new Rect(Screen.width * 0.5f - 220, Screen.height * 0.5f - height * 0.5f, 440, height), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 200, Screen.height * 0.5f - height * 0.5f + 10, 400, height - 20));
		GUILayout.Label(title, "LabelTitle");
		GUILayout.Space(10);
	}

	/// <summary>
	/// The fullscreen resolution (resolutionStrings, mapped to Screen.resolutions by
	/// resolutionIndexes) and whether this dialog shows when going fullscreen. OK saves and applies
	/// the resolution in fullscreen.
	/// </summary>
	public virtual bool FullscreenOptions ()
	{
		bool closed = false;
		OptionsDialogOpened();
		BeginOptionsDialog("Fullscreen Options", 420);
		GUILayout.Label("Fullscreen resolution:");
		fullscreenScroll = GUILayout.BeginScrollView(fullscreenScroll, GUILayout.Height(220));
		if (resolutionStrings.Length > 0)
			selectedResolution = GUILayout.SelectionGrid(Mathf.Clamp(selectedResolution, 0, resolutionStrings.Length - 1), resolutionStrings, 1);
		GUILayout.EndScrollView();
		showFullscreenDialog = GUILayout.Toggle(showFullscreenDialog, "Show this dialog when going fullscreen");
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("OK", GUILayout.Width(120), GUILayout.Height(35)))
		{
			if (selectedResolution >= 0 && selectedResolution < resolutionIndexes.Length)
			{
				Resolution resolution = Screen.resolutions[resolutionIndexes[selectedResolution]];
				currentSelectedResolution = selectedResolution;
				resWidth = resolution.width;
				resHeight = resolution.height;
				resRefreshRate = resolution.refreshRate;
				Screen.SetResolution(resWidth, resHeight, true, resRefreshRate);
			}
			currentShowFullscreenDialog = showFullscreenDialog;
			SavePrefs();
			closed = true;
		}
		if (GUILayout.Button("Cancel", GUILayout.Width(120), GUILayout.Height(35)))
			closed = true;
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		return closed;
	}

	/// <summary>
	/// The number (0..99) on the shirt of a player who owns the shirt number item. OK puts it
	/// into basPlayer.currentShirtNumber; in a match outside the shop it is applied at once.
	/// </summary>
	public virtual bool ShirtNumberOptions (bool isShop)
	{
		bool closed = false;
		if (OptionsDialogOpened() && !isShop)
			selectedShirtNumber = BASManager.instance.basPlayer.currentShirtNumber;
		if (selectedShirtNumber < 0 || selectedShirtNumber > 99)
			selectedShirtNumber = 0;
		BeginOptionsDialog("Shirt Number Options", 260);
		if (!PlayerHasItem(-1, shirtNumberID))
		{
			GUILayout.Label("You need the Shirt Number item from the shop to wear a number.", "LabelWrap");
			GUILayout.FlexibleSpace();
			if (GUILayout.Button("Close", GUILayout.Height(35)))
				closed = true;
		}
		else
		{
			GUILayout.Label("Your shirt number (0-99):");
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("-", GUILayout.Width(40), GUILayout.Height(30)))
				selectedShirtNumber = (selectedShirtNumber + 99) % 100;
			int typed;
			string text = GUILayout.TextField(selectedShirtNumber.ToString(), 2, GUILayout.Width(60), GUILayout.Height(30));
			if (int.TryParse(text, out typed) && typed >= 0 && typed <= 99)
				selectedShirtNumber = typed;
			if (GUILayout.Button("+", GUILayout.Width(40), GUILayout.Height(30)))
				selectedShirtNumber = (selectedShirtNumber + 1) % 100;
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if (GUILayout.Button("OK", GUILayout.Width(120), GUILayout.Height(35)))
			{
				BASManager.instance.basPlayer.currentShirtNumber = selectedShirtNumber;
				SavePrefs();
				if (!isShop)
					ApplyItemsInMatch();
				closed = true;
			}
			if (GUILayout.Button("Cancel", GUILayout.Width(120), GUILayout.Height(35)))
				closed = true;
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}
		GUILayout.EndArea();
		return closed;
	}

	/// <summary>
	/// Whether the shot effects are hidden; OK applies it (MuteEffects) and saves it.
	/// </summary>
	public virtual bool MuteEffectsOptions ()
	{
		bool closed = false;
		if (OptionsDialogOpened())
			muteEffects = currentMuteEffects;
		BeginOptionsDialog("Shot Effects Options", 240);
		muteEffects = GUILayout.Toggle(muteEffects, "Hide shot effects");
		GUILayout.Label("Press " + GlobalManager.instance.GetBetterKeyName(Keys.HideEffects) + " in the game to show or hide them.", "LabelWrap");
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("OK", GUILayout.Width(120), GUILayout.Height(35)))
		{
			MuteEffects(muteEffects, true);
			SavePrefs();
			closed = true;
		}
		if (GUILayout.Button("Cancel", GUILayout.Width(120), GUILayout.Height(35)))
			closed = true;
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		return closed;
	}

	/// <summary>
	/// The PRO player's flag (a country code, empty for the automatic one), goal message and score
	/// board; OK puts them into BASManager.proCC/proGoalMessage/proHudNumber and saves them.
	/// </summary>
	public virtual bool ProOptions (bool isShop)
	{
		bool closed = false;
		if (OptionsDialogOpened() && !isShop)
		{
			selectedProCC = BASManager.instance.proCC;
			selectedProGoalMessage = BASManager.instance.proGoalMessage;
			selectedProHudNumber = BASManager.instance.proHudNumber;
			selectedCCScrollPosition = 0;
		}
		BeginOptionsDialog("PRO Options", 380);
		if (BASManager.instance.basPlayer.loginStatus != LoginStatus.Logged || BASManager.instance.basPlayer.proLevel <= 0 || BASManager.instance.basPlayer.proExpDateTime <= BASManager.instance.serverTime)
		{
			GUILayout.Label("These options are for PRO players only.", "LabelWrap");
			GUILayout.FlexibleSpace();
			if (GUILayout.Button("Close", GUILayout.Height(35)))
				closed = true;
		}
		else
		{
			GUILayout.Label("Your flag (a country code, empty for your own):");
			selectedProCC = GUILayout.TextField(selectedProCC, 2, GUILayout.Width(60)).ToLower();
			GUILayout.Label("Your goal message:");
			selectedProGoalMessage = GUILayout.TextField(selectedProGoalMessage, BASManager.instance.maxGoalMessageLength);
			GUILayout.Label("Your score board:");
			selectedProHudNumber = GUILayout.SelectionGrid(Mathf.Clamp(selectedProHudNumber, 0, proHudNames.Length - 1), proHudNames, 3);
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if (GUILayout.Button("OK", GUILayout.Width(120), GUILayout.Height(35)))
			{
				BASManager.instance.proCC = selectedProCC.Trim();
				BASManager.instance.proGoalMessage = selectedProGoalMessage;
				BASManager.instance.proHudNumber = selectedProHudNumber;
				// the flag shown is the PRO one, or the automatic one again
				if (BASManager.instance.proCC != string.Empty)
					StaticVariables.countryCode = BASManager.instance.proCC;
				else if (BASManager.instance.autoCC != string.Empty)
					StaticVariables.countryCode = BASManager.instance.autoCC;
				SavePrefs();
				closed = true;
			}
			if (GUILayout.Button("Cancel", GUILayout.Width(120), GUILayout.Height(35)))
				closed = true;
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}
		GUILayout.EndArea();
		return closed;
	}
}
