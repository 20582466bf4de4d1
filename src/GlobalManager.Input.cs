using System;
using UnityEngine;

/// <summary>
/// Key bindings, input and the options (kept in PlayerPrefs), and the options dialog shared by
/// the menu and the match.
/// </summary>
public partial class GlobalManager : MonoBehaviour
{
	// The key of each action of Keys (indexed by its number).
	public static readonly KeyCode[] defaultKeys = {
		KeyCode.A, KeyCode.D, KeyCode.W, KeyCode.S, KeyCode.Space, KeyCode.Mouse0, KeyCode.Mouse1, KeyCode.Q, KeyCode.E,
		KeyCode.LeftShift, KeyCode.Mouse2, KeyCode.P, KeyCode.LeftControl, KeyCode.H, KeyCode.Return, KeyCode.Y, KeyCode.Escape, KeyCode.G
	};

	[NonSerialized] public KeyCode[] keys = (KeyCode[])defaultKeys.Clone();

	// options
	[NonSerialized] public float mouseSpeed = 3f;
	[NonSerialized] public bool invertMouseY;
	[NonSerialized] public bool usingGamepad;
	[NonSerialized] public bool oldShift;
	[NonSerialized] public float cameraFov = 60f;
	[NonSerialized] public bool playerNamesEnabled = true;
	[NonSerialized] public int grass3DLevel = 0;
	[NonSerialized] public int groundType = 0;
	// the stadium's weather (0 clear), a look the match applies with the ground type
	[NonSerialized] public int weather = 0;
	[NonSerialized] public bool useTopDownCamera;
	[NonSerialized] public bool isPlayerGK;
	[NonSerialized] public string defFilePath = string.Empty;

	// the dialog's working copy: Cancel drops it, OK saves it
	private KeyCode[] optionsKeys;
	private float optionsMouseSpeed;
	private float optionsCameraFov;
	private bool optionsInvertMouseY;
	private bool optionsPlayerNames;
	private bool optionsOldShift;
	private bool optionsTopDown;
	private int optionsGrass3DLevel;
	// the action waiting for its new key (-1 none)
	private int optionsWaitingKey = -1;
	private Vector2 optionsScroll;

	public virtual bool GetKey(Keys key)
	{
		return Input.GetKey(keys[(int)key]) || Input.GetKey(AlternativeKey(key));
	}

	public virtual bool GetKeyDown(Keys key)
	{
		return Input.GetKeyDown(keys[(int)key]) || Input.GetKeyDown(AlternativeKey(key));
	}

	public virtual bool GetKeyUp(Keys key)
	{
		return Input.GetKeyUp(keys[(int)key]) || Input.GetKeyUp(AlternativeKey(key));
	}

	// The arrow keys move too, whatever the bindings are.
	private KeyCode AlternativeKey(Keys key)
	{
		switch (key)
		{
			case Keys.MoveLeft: return KeyCode.LeftArrow;
			case Keys.MoveRight: return KeyCode.RightArrow;
			case Keys.MoveForward: return KeyCode.UpArrow;
			case Keys.MoveBack: return KeyCode.DownArrow;
			default: return KeyCode.None;
		}
	}

	// -1, 0 or 1 from the movement keys.
	public virtual float GetKeyAxis(KeyAxis axis)
	{
		if (axis == KeyAxis.Horizontal)
			return (GetKey(Keys.MoveRight) ? 1f : 0f) - (GetKey(Keys.MoveLeft) ? 1f : 0f);
		return (GetKey(Keys.MoveForward) ? 1f : 0f) - (GetKey(Keys.MoveBack) ? 1f : 0f);
	}

	// The mouse movement of this frame (a gamepad's right stick comes through the same axes).
	public virtual float GetMouseGamepadAxisRaw(MouseAxis axis)
	{
		return Input.GetAxisRaw(axis == MouseAxis.X ? "Mouse X" : "Mouse Y");
	}

	// The key of an action as a player reads it ("Left Mouse Button", "Space", "1").
	// shortName gives the short form ("LMB"); colored puts it in the highlight colour ^3.
	public virtual string GetBetterKeyName(Keys key, bool shortName = false, bool colored = false)
	{
		string name = KeyName(keys[(int)key], shortName);
		return colored ? "^3" + name + "^0" : name;
	}

	public static string KeyName(KeyCode key, bool shortName)
	{
		switch (key)
		{
			case KeyCode.Mouse0: return shortName ? "LMB" : "Left Mouse Button";
			case KeyCode.Mouse1: return shortName ? "RMB" : "Right Mouse Button";
			case KeyCode.Mouse2: return shortName ? "MMB" : "Middle Mouse Button";
			case KeyCode.LeftShift: return shortName ? "LShift" : "Left Shift";
			case KeyCode.RightShift: return shortName ? "RShift" : "Right Shift";
			case KeyCode.LeftControl: return shortName ? "LCtrl" : "Left Ctrl";
			case KeyCode.RightControl: return shortName ? "RCtrl" : "Right Ctrl";
			case KeyCode.LeftAlt: return shortName ? "LAlt" : "Left Alt";
			case KeyCode.RightAlt: return shortName ? "RAlt" : "Right Alt";
			case KeyCode.Return: return "Enter";
			case KeyCode.Escape: return "Esc";
		}
		string s = key.ToString();
		if (s.StartsWith("Alpha") && s.Length == 6)
			return s.Substring(5);
		if (s.StartsWith("Keypad"))
			return "Num " + s.Substring(6);
		return s;
	}

	public virtual void LoadOptions()
	{
		for (int i = 0; i < keys.Length; i++)
			keys[i] = (KeyCode)PlayerPrefs.GetInt("key" + i, (int)defaultKeys[i]);
		mouseSpeed = PlayerPrefs.GetFloat("mouseSpeed", 3f);
		invertMouseY = PlayerPrefs.GetInt("invertMouseY", 0) == 1;
		oldShift = PlayerPrefs.GetInt("oldShift", 0) == 1;
		cameraFov = PlayerPrefs.GetFloat("cameraFov", 60f);
		playerNamesEnabled = PlayerPrefs.GetInt("playerNamesEnabled", 1) == 1;
		grass3DLevel = PlayerPrefs.GetInt("grass3DLevel", 0);
		groundType = PlayerPrefs.GetInt("groundType", 0);
		weather = PlayerPrefs.GetInt("weather", 0);
		useTopDownCamera = PlayerPrefs.GetInt("useTopDownCamera", 0) == 1;
		isPlayerGK = PlayerPrefs.GetInt("isPlayerGK", 0) == 1;
		defFilePath = PlayerPrefs.GetString("defFilePath", Application.persistentDataPath);
		localBallIndex = PlayerPrefs.GetInt("localBallIndex", 0);
		localBasketBallIndex = PlayerPrefs.GetInt("localBasketBallIndex", 50);
		botLevel = (BotLevel)PlayerPrefs.GetInt("botLevel", (int)BotLevel.Normal);
	}

	public virtual void SaveOptions()
	{
		for (int i = 0; i < keys.Length; i++)
			PlayerPrefs.SetInt("key" + i, (int)keys[i]);
		PlayerPrefs.SetFloat("mouseSpeed", mouseSpeed);
		PlayerPrefs.SetInt("invertMouseY", invertMouseY ? 1 : 0);
		PlayerPrefs.SetInt("oldShift", oldShift ? 1 : 0);
		PlayerPrefs.SetFloat("cameraFov", cameraFov);
		PlayerPrefs.SetInt("playerNamesEnabled", playerNamesEnabled ? 1 : 0);
		PlayerPrefs.SetInt("grass3DLevel", grass3DLevel);
		PlayerPrefs.SetInt("groundType", groundType);
		PlayerPrefs.SetInt("weather", weather);
		PlayerPrefs.SetInt("useTopDownCamera", useTopDownCamera ? 1 : 0);
		PlayerPrefs.SetInt("isPlayerGK", isPlayerGK ? 1 : 0);
		PlayerPrefs.SetString("defFilePath", defFilePath);
		PlayerPrefs.SetInt("localBallIndex", localBallIndex);
		PlayerPrefs.SetInt("localBasketBallIndex", localBasketBallIndex);
		PlayerPrefs.SetInt("botLevel", (int)botLevel);
		PlayerPrefs.SetInt("tutorialDone", tutorialDone);
		PlayerPrefs.SetInt("readTipsDone", readTipsDone);
		PlayerPrefs.Save();
	}

	// Called when the options dialog opens: the dialog edits a copy of the options.
	public virtual void InitOptions()
	{
		optionsKeys = (KeyCode[])keys.Clone();
		optionsMouseSpeed = mouseSpeed;
		optionsCameraFov = cameraFov;
		optionsInvertMouseY = invertMouseY;
		optionsPlayerNames = playerNamesEnabled;
		optionsOldShift = oldShift;
		optionsTopDown = useTopDownCamera;
		optionsGrass3DLevel = grass3DLevel;
		optionsWaitingKey = -1;
		optionsScroll = Vector2.zero;
	}

	/// <summary>
	/// The options dialog (menu and match): mouse, camera, names, grass and the key bindings (a
	/// click on a key, then the new key). OK keeps and saves the changes, Cancel drops them; both
	/// return true, the dialog is closed.
	/// </summary>
	public virtual bool Options(bool inGame)
	{
		if (optionsKeys == null)
			InitOptions();
		// the key pressed for the action waiting for one
		if (optionsWaitingKey >= 0 && Event.current != null && (Event.current.type == EventType.KeyDown || Event.current.type == EventType.MouseDown))
		{
			KeyCode pressed = Event.current.type == EventType.KeyDown ? Event.current.keyCode : KeyCode.Mouse0 + Event.current.button;
			if (pressed != KeyCode.None)
			{
				optionsKeys[optionsWaitingKey] = pressed;
				optionsWaitingKey = -1;
				Event.current.Use();
			}
		}
		GUI.Box(new Rect(Screen.width * 0.5f - 300 - 10, Screen.height * 0.5f - 260 - 10, 620, 540), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 300, Screen.height * 0.5f - 260, 600, 520));
		GUILayout.Label("Options", "LabelTitle");
		GUILayout.BeginHorizontal();
		GUILayout.Label("Mouse speed: " + optionsMouseSpeed.ToString("0.0"), GUILayout.Width(200));
		optionsMouseSpeed = GUILayout.HorizontalSlider(optionsMouseSpeed, 0.5f, 10f);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Camera FOV: " + (int)optionsCameraFov, GUILayout.Width(200));
		optionsCameraFov = GUILayout.HorizontalSlider(optionsCameraFov, 40f, 90f);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		optionsInvertMouseY = GUILayout.Toggle(optionsInvertMouseY, "Invert mouse Y");
		optionsPlayerNames = GUILayout.Toggle(optionsPlayerNames, "Player names");
		optionsOldShift = GUILayout.Toggle(optionsOldShift, "Old shift");
		optionsTopDown = GUILayout.Toggle(optionsTopDown, "Top down camera");
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("3D grass:", GUILayout.Width(200));
		optionsGrass3DLevel = GUILayout.SelectionGrid(optionsGrass3DLevel, new string[] { "Off", "Low", "High" }, 3);
		GUILayout.EndHorizontal();
		GUILayout.Space(10);
		optionsScroll = GUILayout.BeginScrollView(optionsScroll, GUILayout.Height(260));
		for (int i = 0; i < optionsKeys.Length; i++)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(((Keys)i).ToString(), GUILayout.Width(200));
			string label = optionsWaitingKey == i ? "Press a key..." : KeyName(optionsKeys[i], false);
			if (GUILayout.Button(label, GUILayout.Width(250)))
				optionsWaitingKey = i;
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();
		// the shop's dialogs for what applies to the player: Options closes (its changes kept) and
		// the dialog opens; closing the dialog brings Options back (the tutorial's menu has no PRO
		// dialog; the main menu's fullscreen dialog returns to the screen it came from)
		MenuState dialog = MenuState.Off;
		GUILayout.BeginHorizontal();
		if (inGame && ShopManager.instance.PlayerHasItem(-1, ShopManager.fullscreenID) && GUILayout.Button("Fullscreen Options", GUILayout.Height(30)))
			dialog = MenuState.FullscreenOptions;
		if (ShopManager.instance.PlayerHasItem(-1, ShopManager.shirtNumberID) && GUILayout.Button("Shirt Number", GUILayout.Height(30)))
			dialog = MenuState.ShirtNumberOptions;
		if (!isTutorial && BASManager.instance.basPlayer.proLevel > 0 && BASManager.instance.basPlayer.proExpDateTime > BASManager.instance.serverTime && GUILayout.Button("PRO Options", GUILayout.Height(30)))
			dialog = MenuState.ProOptions;
		if (GUILayout.Button("Hide Shot Effects", GUILayout.Height(30)))
			dialog = MenuState.HideShotEffectsOptions;
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		bool closed = false;
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Default keys", GUILayout.Height(30)))
		{
			optionsKeys = (KeyCode[])defaultKeys.Clone();
			optionsWaitingKey = -1;
		}
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("OK", GUILayout.Width(120), GUILayout.Height(30)))
		{
			keys = (KeyCode[])optionsKeys.Clone();
			mouseSpeed = optionsMouseSpeed;
			cameraFov = optionsCameraFov;
			invertMouseY = optionsInvertMouseY;
			playerNamesEnabled = optionsPlayerNames;
			oldShift = optionsOldShift;
			useTopDownCamera = optionsTopDown;
			grass3DLevel = optionsGrass3DLevel;
			// in a match the game saves its own options with these
			if (inGame && GameManager.instance)
				GameManager.instance.SaveOptions();
			else
				SaveOptions();
			closed = true;
		}
		if (GUILayout.Button("Cancel", GUILayout.Width(120), GUILayout.Height(30)))
			closed = true;
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		if (dialog != MenuState.Off)
		{
			if (inGame)
			{
				MenuGame menu = GameManager.instance.menuGameComponent;
				menu.fullscreenOptions = dialog == MenuState.FullscreenOptions;
				// (the fullscreen dialog starts from the applied settings, as the shop's does)
				if (menu.fullscreenOptions)
				{
					ShopManager.instance.selectedResolution = ShopManager.instance.currentSelectedResolution;
					ShopManager.instance.showFullscreenDialog = ShopManager.instance.currentShowFullscreenDialog;
				}
				menu.shirtNumberOptions = dialog == MenuState.ShirtNumberOptions;
				menu.proOptions = dialog == MenuState.ProOptions;
				menu.muteEffectsOptions = dialog == MenuState.HideShotEffectsOptions;
			}
			else
				Menu.instance.menuState = dialog;
			return true;
		}
		if (closed)
			optionsKeys = null;
		return closed;
	}
}
