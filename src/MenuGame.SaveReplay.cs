public partial class MenuGame : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Stores the given text as the chat text area's contents, replacing any previous value.
	/// </summary>
	public virtual void SetTextAreaString(string textArea)
	{
		chatTextArea = textArea;
	}
	
	/// <summary>
	/// Draws the save-replay prompt with immediate-mode GUI, so it has to be called on every GUI
	/// pass while saveReplayConfirmation is set. Both buttons clear that flag, and Save also sets
	/// saveReplayDialog and opens the file browser.
	/// </summary>
	public virtual void SaveReplayConfirmation()
	{
		// The box reaches 20 pixels past every screen edge, so the "BoxBlack" backdrop covers the
		// whole screen behind the prompt.
		UnityEngine.GUI.Box(new UnityEngine.Rect((float)-20f, (float)-20f, (float)(UnityEngine.Screen.width + 40), (float)(UnityEngine.Screen.height + 40)), string.Empty, "BoxBlack");
		// The web player build offers only Cancel. Cancel calls the hosting page's "ShowDiv"
		// function with "divSaveSpecial" and 1 before the prompt is closed.
		if (UnityEngine.Application.isWebPlayer)
		{
			// The box starts 10 pixels left of and above the 380x500 layout area and is 20 pixels
			// larger in each dimension, which leaves a 10-pixel frame. On a 1280-wide screen the
			// box starts at x = 640 - 190 - 10 = 440.
			UnityEngine.GUI.Box(new UnityEngine.Rect(UnityEngine.Screen.width*0.5f-190-10, UnityEngine.Screen.height*0.5f-70-10, (float)400, (float)520), string.Empty);
			
			UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(UnityEngine.Screen.width*0.5f-190, UnityEngine.Screen.height*0.5f-70, (float)380, (float)500));
			UnityEngine.GUILayout.Label("Save Replay", "LabelTitle");
			UnityEngine.GUILayout.Space((float)10f);
			UnityEngine.GUILayout.BeginHorizontal(new UnityEngine.GUILayoutOption[]{});
			UnityEngine.GUILayout.Label("Do you want to save the replay?");
			UnityEngine.GUILayout.FlexibleSpace();
			UnityEngine.GUILayout.EndHorizontal();
			
			// The fixed 260-pixel gap keeps the Cancel row low in the tall web-player panel.
			UnityEngine.GUILayout.Space((float)260f);
			
			UnityEngine.GUILayout.BeginHorizontal(new UnityEngine.GUILayoutOption[]{});
			UnityEngine.GUILayout.FlexibleSpace();
			if (UnityEngine.GUILayout.Button("Cancel", new UnityEngine.GUILayoutOption[]{UnityEngine.GUILayout.Height((float)30), UnityEngine.GUILayout.Width((float)160)}))
			{
				UnityEngine.Application.ExternalCall("ShowDiv", "divSaveSpecial", 1);
				saveReplayConfirmation = false;
			}
			UnityEngine.GUILayout.FlexibleSpace();
			UnityEngine.GUILayout.EndHorizontal();
			UnityEngine.GUILayout.EndArea();
		}
		else
		{
			UnityEngine.GUI.Box(new UnityEngine.Rect(UnityEngine.Screen.width*0.5f-190-10, UnityEngine.Screen.height*0.5f-70-10, (float)400, (float)160), string.Empty);
			
			UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(UnityEngine.Screen.width*0.5f-190, UnityEngine.Screen.height*0.5f-70, (float)380, (float)140));
			UnityEngine.GUILayout.Label("Save Replay", "LabelTitle");
			UnityEngine.GUILayout.Space((float)10f);
			UnityEngine.GUILayout.BeginHorizontal(new UnityEngine.GUILayoutOption[]{});
			UnityEngine.GUILayout.Label("Do you want to save the replay?");
			UnityEngine.GUILayout.FlexibleSpace();
			UnityEngine.GUILayout.EndHorizontal();
			
			UnityEngine.GUILayout.FlexibleSpace();
			
			UnityEngine.GUILayout.BeginHorizontal(new UnityEngine.GUILayoutOption[]{});
			UnityEngine.GUILayout.FlexibleSpace();
			if (UnityEngine.GUILayout.Button("Cancel", new UnityEngine.GUILayoutOption[]{UnityEngine.GUILayout.Height((float)30), UnityEngine.GUILayout.Width((float)160)}))
			{
				saveReplayConfirmation = false;
			}
			// Save swaps the confirmation prompt for the file dialog and sets up the browser
			// before its window opens.
			if (UnityEngine.GUILayout.Button("Save", new UnityEngine.GUILayoutOption[]{UnityEngine.GUILayout.Height((float)30), UnityEngine.GUILayout.Width((float)160)}))
			{
				saveReplayConfirmation = false;
				
				saveReplayDialog = true;
				
				string filePath = string.Empty;
				// The suggested name takes the form year_month_day-hour_minute_second. The "00"
				// format pads each part to at least two digits, so a four-digit year stays
				// unchanged.
				filePath = string.Concat(System.DateTime.Now.Year.ToString("00"), "_", System.DateTime.Now.Month.ToString("00"), "_", System.DateTime.Now.Day.ToString("00"));
				filePath = string.Concat(filePath, "-");
				filePath = string.Concat(filePath, System.DateTime.Now.Hour.ToString("00"), "_", System.DateTime.Now.Minute.ToString("00"), "_", System.DateTime.Now.Second.ToString("00"));
				// When the remembered folder no longer exists, the browser is reset to its own
				// default path, and that path becomes the new remembered folder.
				if (!System.IO.Directory.Exists(GlobalManager.instance.defFilePath))
				{
					UniFileBrowser.use.SetDefaultPath();
					GlobalManager.instance.defFilePath = UniFileBrowser.use.filePath;
				}
				UniFileBrowser.use.filePath = GlobalManager.instance.defFilePath;
				UniFileBrowser.use.defaultFileName = string.Concat(filePath, ".b3r");
				UniFileBrowser.use.SetFileWindowSize(new UnityEngine.Vector2(500f, 500f));
				// Closing the window calls SaveReplayCancel, and confirming a name calls
				// SaveReplayToDisk with the chosen path.
				UniFileBrowser.use.SendWindowCloseMessage(SaveReplayCancel);
				UniFileBrowser.use.SaveFileWindow(SaveReplayToDisk);
				UniFileBrowser.use.SetWindowTitle("Save Replay");
			}
			UnityEngine.GUILayout.FlexibleSpace();
			UnityEngine.GUILayout.EndHorizontal();
			UnityEngine.GUILayout.EndArea();
		}
	}
	
	/// <summary>
	/// Dims the screen and re-centres the file browser window from its current size on every call.
	/// The window stays centred even if the screen size changes.
	/// </summary>
	public virtual void SaveReplayDialog()
	{
		UnityEngine.GUI.Box(new UnityEngine.Rect((float)-20f, (float)-20f, (float)(UnityEngine.Screen.width + 40), (float)(UnityEngine.Screen.height + 40)), string.Empty, "BoxBlack");
		UnityEngine.Rect fileRect = UniFileBrowser.use.fileWindowRect;
		UniFileBrowser.use.SetFileWindowPosition(new UnityEngine.Vector2(UnityEngine.Screen.width*0.5f-fileRect.width*0.5f, UnityEngine.Screen.height*0.5f-fileRect.height*0.5f));
	}
	
	/// <summary>
	/// FileMode.Create overwrites any existing file at the path. The replay buffer is cleared, the
	/// dialog closed and the folder saved to PlayerPrefs only after the write returns.
	/// </summary>
	public virtual void SaveReplayToDisk(string filePath)
	{
		System.IO.FileStream fileloadreplay = new System.IO.FileStream(filePath, System.IO.FileMode.Create);
		fileloadreplay.Write(ReplayManager.instance.saveBytes, 0, UnityScript.Lang.Extensions.get_length(ReplayManager.instance.saveBytes));
		fileloadreplay.Close();
		ReplayManager.instance.saveBytes = null;
		saveReplayDialog = false;
		// The browser's current filePath becomes the next default and persists under the
		// "defFilePath" key.
		GlobalManager.instance.defFilePath = UniFileBrowser.use.filePath;
		UnityEngine.PlayerPrefs.SetString("defFilePath", GlobalManager.instance.defFilePath);
		UnityEngine.PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Only clears saveReplayDialog and leaves the replay bytes untouched.
	/// </summary>
	public virtual void SaveReplayCancel()
	{
		saveReplayDialog = false;
	}
	
	public virtual void Main()
	{
	}
}
