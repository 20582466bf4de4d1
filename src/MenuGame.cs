/*
 * Draws and drives the in-match menu overlay with Unity's immediate-mode GUI. Update does the
 * per-frame upkeep: it runs dragging on the main screen, tracks chat scroll and closes player
 * options when that player is gone. It also mirrors the replay recording state, keeps a racing
 * score limit of at least 1 and samples latency once a second. OnGUI returns early while the
 * console, dedicated mode, first help or the shop is active; otherwise it manages chat-field
 * focus, closes the menu on Escape and dispatches on menuState. The many public dialog flags are
 * shared state: any one that is set disables the underlying menu and draws its own dialog, and
 * OnEnable clears them.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[Serializable]
public partial class MenuGame : MonoBehaviour
{
	public GUISkin skin;

	[NonSerialized]
	public MenuGameState menuState = MenuGameState.Main;

	float baseMenuWidth = 860;
	float baseMenuHeight = 500;
	/// <summary>
	/// Halves are computed from the same literals as the sizes above, giving 430 and 250.
	/// </summary>
	float baseMenuWidthHalf = 860 * 0.5f;
	float baseMenuHeightHalf = 500 * 0.5f;

	/// <summary>
	/// Reset to -1 in OnEnable.
	/// </summary>
	int dragIndex = -1;
	Vector2 redListScroll;
	Vector2 blueListScroll;
	Vector2 specListScroll;
	Vector2 stadiumsScroll;
	Vector2 ballsScroll;
	Vector2 muteScroll;
	Vector2 voteKickScroll;

	string tooltip;

	string chatInput = string.Empty;
	string chatTextArea = string.Empty;
	[NonSerialized]
	public Vector2 chatScroll;

	int autoJoinCount;
	int sendRateCount;

	[NonSerialized]
	public int scoreLimit;
	[NonSerialized]
	public int timeLimit;
	[NonSerialized]
	public bool useOvertime = true;
	[NonSerialized]
	public int pickedStadium;
	int pickedStadiumMenu;
	[NonSerialized]
	public int pickedBall;
	int pickedBallMenu;
	[NonSerialized]
	public int pickedDayTime;
	int pickedDayTimeMenu;
	[NonSerialized]
	public int chatScrollMax;

	string roomLink = string.Empty;

	/// <summary>
	/// Focus request for the "message" field, handled in OnGUI. A value of 1 asks to select all
	/// chat text and 2 asks to place the caret at messageFieldPos. The first Repaint adds 3, so the
	/// request is applied once more on the next pass. After that, any value of 3 or more drops to
	/// 0, or to 3 again if that pass is also a Repaint.
	/// </summary>
	int setMessageFieldFocus = 1;
	int messageFieldPos = 0;
	int messageFieldSelectPos = 0;

	int messageScrollOffsetX;
	int messageGraphicalCursorPosX;

	[NonSerialized]
	public bool leaveConfirmation;
	[NonSerialized]
	public bool linkCopy;
	[NonSerialized]
	public bool options;

	[NonSerialized]
	public bool playerOptions;
	[NonSerialized]
	public int playerOptionsIndex = -1;

	[NonSerialized]
	public bool help;
	[NonSerialized]
	public bool changeStadium;
	[NonSerialized]
	public bool changeBall;
	[NonSerialized]
	public bool saveReplayConfirmation;
	[NonSerialized]
	public bool saveReplayDialog;
	[NonSerialized]
	public bool changeMute;
	[NonSerialized]
	public bool autoJoin;
	[NonSerialized]
	public bool sendRateOptions;
	[NonSerialized]
	public bool fullscreenOptions;
	[NonSerialized]
	public bool fullscreenOptions2;
	[NonSerialized]
	public bool shirtNumberOptions;
	[NonSerialized]
	public bool muteEffectsOptions;
	[NonSerialized]
	public bool ballEditorOptions;
	[NonSerialized]
	public bool proOptions;
	[NonSerialized]
	public bool voteMenu;
	[NonSerialized]
	public bool showTopRanks;

	bool isReplayRecording;

	int stadiumFilterNumber;

	StringBuilder sb;

	float latencyTimer = 9999;
	int lastLatency;

	public virtual void OnEnable()
	{
		dragIndex = -1;

		// A y of infinity is clamped by the scroll view to its end, so the chat opens showing the
		// newest lines.
		chatScroll = new Vector2(0, float.PositiveInfinity);
		setMessageFieldFocus = 1;
		messageFieldPos = 0;
		messageFieldSelectPos = 0;

		leaveConfirmation = false;
		linkCopy = false;
		options = false;
		playerOptions = false;
		help = false;
		changeStadium = false;
		changeBall = false;
		saveReplayConfirmation = false;
		saveReplayDialog = false;
		changeMute = false;
		autoJoin = false;
		sendRateOptions = false;
		fullscreenOptions = false;
		fullscreenOptions2 = false;
		shirtNumberOptions = false;
		ballEditorOptions = false;
		proOptions = false;
		showTopRanks = false;
		voteMenu = false;
	}
	
	public virtual void Update()
	{
		switch(menuState)
		{
			case MenuGameState.Main: DragService(); break;
		}

		// chatScrollMax only ever grows here, recording the furthest scroll offset reached.
		if(chatScroll.y > chatScrollMax) chatScrollMax = (int)chatScroll.y;

		// The index is range-checked before players is read, so a stale index just leaves the
		// dialog open instead of throwing.
		if(playerOptions && playerOptionsIndex >= 0 && playerOptionsIndex < GameManager.instance.players.Length && !GameManager.instance.players[playerOptionsIndex].exist) playerOptions = false;

		isReplayRecording = ReplayManager.instance.isRecording;

		// Racing needs a positive score limit, so 0 or a negative value is raised to 1.
		if(GameManager.instance.isRacing && scoreLimit <= 0)
		{
			scoreLimit = 1;
		}

		// Latency
		latencyTimer += Time.unscaledDeltaTime;
		if(latencyTimer >= 1f)
		{
			latencyTimer = 0;
			// Scaled by 1000 and truncated, so 0.0457 becomes 45.
			lastLatency = (int)(NetworkManager.instance.GetLastLatency() * 1000);
		}
	}

	public virtual void OnGUI()
	{
		if(AdminManager.instance.activeConsole) return;

		if(GlobalManager.instance.isDedicated) return;

		// The skin is set only after the console and dedicated checks, so those cases never touch
		// GUI state.
		GUI.skin = skin;

		if(GameManager.instance.showFirstHelp) return;

		if(ShopManager.instance.menuState != ShopMenuState.Off) return;

		// Focus is forced only while no dialog is open, a focus request is pending, and the
		// ShowMenu key is neither held nor released this frame.
		if(!leaveConfirmation && !linkCopy && !options && !playerOptions && !help && !changeStadium && !changeBall && !saveReplayConfirmation && !saveReplayDialog && !changeMute && !autoJoin && !sendRateOptions && !fullscreenOptions && !fullscreenOptions2 && !shirtNumberOptions && !muteEffectsOptions && !ballEditorOptions && !proOptions && !showTopRanks && !voteMenu && setMessageFieldFocus != 0 && !GlobalManager.instance.GetKey(Keys.ShowMenu) && !GlobalManager.instance.GetKeyUp(Keys.ShowMenu))
		{
			TextEditor t = null;

			GUI.FocusControl("message");

			if(setMessageFieldFocus == 1 || setMessageFieldFocus == 4)
			{
				// Fetches the TextEditor of the control holding keyboard focus. Its text is
				// compared with chatInput before selecting, so another field that kept focus is
				// left alone.
				t = GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl) as TextEditor;

				if(t.content.text == chatInput) t.SelectAll();
			}
			else if(setMessageFieldFocus == 2 || setMessageFieldFocus == 5)
			{
				t = GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl) as TextEditor;

				if(t.content.text == chatInput)
				{
					t.cursorIndex = messageFieldPos;
					t.selectIndex = t.cursorIndex;
				}
			}

			setMessageFieldFocus = setMessageFieldFocus >= 3 ? 0 : setMessageFieldFocus;

			if(Event.current.type.Equals(EventType.Repaint)) setMessageFieldFocus = setMessageFieldFocus + 3;
		}

		// Escape closes the menu only on KeyUp, outside the web player and tutorial, while the
		// menu is open on the main screen.
		if(!Application.isWebPlayer && !GlobalManager.instance.isTutorial && Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Escape && Event.current.type.Equals(EventType.KeyUp) && GameManager.instance.isMenuOpened && menuState == MenuGameState.Main)
		{
			if(!leaveConfirmation && !linkCopy && !options && !playerOptions && !help && !changeStadium && !changeBall && !saveReplayConfirmation && !saveReplayDialog && !changeMute && !autoJoin && !sendRateOptions && !fullscreenOptions && !fullscreenOptions2 && !shirtNumberOptions && !muteEffectsOptions && !ballEditorOptions && !proOptions && !showTopRanks && !voteMenu)
			{
				// Closing the menu also hides and locks the cursor for play.
				StartCoroutine(GameManager.instance.SetMenu(false, MenuGameState.Main));

				Cursor.visible = false;
				Cursor.lockState = CursorLockMode.Locked;
			}
		}

		switch(menuState)
		{
			// Outside the tutorial, MenuMain is started as a coroutine on every OnGUI call.
			case MenuGameState.Main: if(GlobalManager.instance.isTutorial) MenuTutorial(); else StartCoroutine(MenuMain()); break;
			case MenuGameState.Disconnected: MenuDisconnected(); break;
		}
	}

	public virtual void MenuTutorial()
	{
		// Any open dialog greys out the pause menu. Each dialog block below sets GUI.enabled back
		// to true before drawing itself.
		if(leaveConfirmation || linkCopy || options || playerOptions || help || changeStadium || changeBall || saveReplayConfirmation || saveReplayDialog || changeMute || autoJoin || sendRateOptions || fullscreenOptions || fullscreenOptions2 || shirtNumberOptions || muteEffectsOptions || ballEditorOptions || proOptions || showTopRanks || voteMenu) GUI.enabled = false;

		if(GUI.enabled)
		{
			// Oversized by 20 pixels on every side so the black backdrop covers the whole screen.
			GUI.Box(new Rect(-20, -20, Screen.width + 40, Screen.height + 40), string.Empty, "BoxBlack");

			if(GameManager.instance.tutorialPhase == TutorialPhase.Finished)
			{
				// The finished phase shows tutorialTextures[5], centred horizontally, in a rect
				// twice its height.
				GUI.Label(new Rect(Screen.width * 0.5f - GameManager.instance.tutorialTextures[5].width * 0.5f, Screen.height * 0.5f - 180, GameManager.instance.tutorialTextures[5].width, GameManager.instance.tutorialTextures[5].height * 2), new GUIContent(GameManager.instance.tutorialTextures[5]));
			}
			else
			{
				// Each label is drawn first in black, offset by 3 pixels, and then in white,
				// giving a drop shadow.
				GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 20 - 60 - 20, Screen.height * 0.5f - 180, 300, 200));
				GUILayout.BeginArea(new Rect(13, 3, 400, 50));
				GUILayout.BeginHorizontal();
				GUILayout.Label("TUTORIAL", "LabelBigBlack");
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
				GUILayout.BeginArea(new Rect(10, 0, 400, 50));
				GUILayout.BeginHorizontal();
				GUILayout.Label("TUTORIAL", "LabelBigWhite");
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
				GUILayout.BeginArea(new Rect(73, 53, 400, 50));
				GUILayout.BeginHorizontal();
				// Shows the phase number out of 8; for example, phase 3 reads "3/8".
				GUILayout.Label(string.Empty + (int)GameManager.instance.tutorialPhase + "/" + 8, "LabelBigBlack");
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
				GUILayout.BeginArea(new Rect(70, 50, 400, 50));
				GUILayout.BeginHorizontal();
				GUILayout.Label(string.Empty + (int)GameManager.instance.tutorialPhase + "/" + 8, "LabelBigWhite");
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
				GUILayout.EndArea();

			}

			GUI.Box(new Rect(Screen.width * 0.5f - 250, Screen.height * 0.5f - 60, 500, 120), string.Empty);

			GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 250 + 30, Screen.height * 0.5f - 100 + 30, 440, 140));
			GUILayout.Space(50);
			GUILayout.BeginHorizontal();
			if(GUILayout.Button("Continue Tutorial", "ButtonBlue", GUILayout.Height(35))) StartCoroutine(GameManager.instance.SetMenu(false, MenuGameState.Main));

			if(GUILayout.Button("Restart", GUILayout.Width(80), GUILayout.Height(35)))
			{
				// Stats are sent as parallel key and value arrays, matched by position.
				StaticVariables.SendStats
				(
					new string[] { "action", "firstRun", "phase", "time" },
					new string[] { "tutorialRestart", GlobalManager.instance.firstRun ? "true" : "false", GameManager.instance.tutorialPhase.ToString(), ((int)GameManager.instance.tutorialTimer).ToString() }
				);
	
				GlobalManager.instance.firstRun = false;
				GameManager.instance.resetTutorialTimer = false;

				// Restarts from Warmup with the currently picked stadium, limits, overtime setting
				// and day time, then closes the menu.
				GameManager.instance.StartNewGame(-1, pickedStadium, scoreLimit, timeLimit, useOvertime, GameStatus.Warmup, 0, (DayTime)pickedDayTime);

				StartCoroutine(GameManager.instance.SetMenu(false, MenuGameState.Main));
			}

			if(GUILayout.Button("Options", GUILayout.Width(80), GUILayout.Height(35)))
			{
				options = true;
				GlobalManager.instance.InitOptions();
			}

			if(GUILayout.Button("Exit", GUILayout.Width(80), GUILayout.Height(35)))
			{
				// Exit always opens the leave confirmation dialog.
				if(ReplayManager.instance.isPlaying) leaveConfirmation = true;
				else leaveConfirmation = true;
			}

			if(GUILayout.Button(new GUIContent(GameManager.instance.fullscreenIcon), GUILayout.Height(35), GUILayout.Width(35)))
			{
				// Leaving fullscreen drops to the minimum windowed resolution.
				if(Screen.fullScreen)
				{
					Screen.fullScreen = false;

					Screen.SetResolution(StaticVariables.minWidth, StaticVariables.minHeight, false);
				}
				else
				{
					// When the fullscreen dialog setting is on, the current resolution choice is
					// copied into the dialog before it opens. Otherwise the stored resolution is
					// applied directly in fullscreen.
					if(ShopManager.instance.currentShowFullscreenDialog || Screen.fullScreen)
					{
						fullscreenOptions2 = true;
						ShopManager.instance.selectedResolution = ShopManager.instance.currentSelectedResolution;
						ShopManager.instance.showFullscreenDialog = ShopManager.instance.currentShowFullscreenDialog;
					}
					else Screen.SetResolution(ShopManager.instance.resWidth, ShopManager.instance.resHeight, true, ShopManager.instance.resRefreshRate);
				}
			}

			GUILayout.EndHorizontal();
			GUILayout.EndArea();
		}
		
		// Open dialogs are drawn in this fixed order on each pass, and more than one can be drawn
		// if several flags are set.
		if(leaveConfirmation)
		{
			GUI.enabled = true;
			LeaveConfirmation();
		}

		if(linkCopy)
		{
			GUI.enabled = true;
			LinkCopy();
		}

		if(options)
		{
			GUI.enabled = true;
			Options();
		}

		if(playerOptions)
		{
			GUI.enabled = true;
			PlayerOptions();
		}

		if(help)
		{
			GUI.enabled = true;
			HelpWindow();
		}

		if(changeStadium)
		{
			GUI.enabled = true;
			ChangeStadium();
		}

		if(changeBall)
		{
			GUI.enabled = true;
			ChangeBall();
		}

		if(saveReplayConfirmation)
		{
			GUI.enabled = true;
			SaveReplayConfirmation();
		}

		if(saveReplayDialog)
		{
			GUI.enabled = true;
			SaveReplayDialog();
		}

		if(changeMute)
		{
			GUI.enabled = true;
			ChangeMute();
		}

		if(autoJoin)
		{
			GUI.enabled = true;
			AutoJoin();
		}

		if(showTopRanks)
		{
			GUI.enabled = true;
			ShowTopRanks();
		}

		if(sendRateOptions)
		{
			GUI.enabled = true;
			SendRateOptions();
		}

		if(fullscreenOptions)
		{
			GUI.enabled = true;
			// FullscreenOptions returns true when the dialog finishes. This path then returns to
			// the options dialog it came from.
			if(ShopManager.instance.FullscreenOptions())
			{
				fullscreenOptions = false;
				options = true;
			}
		}

		if(fullscreenOptions2)
		{
			GUI.enabled = true;
			// The copy opened from the fullscreen button just closes when done, without reopening
			// options.
			if(ShopManager.instance.FullscreenOptions()) fullscreenOptions2 = false;
		}

		if(shirtNumberOptions)
		{
			GUI.enabled = true;
			// Shirt number and mute effects dialogs follow the same pattern: once they report
			// done, the options dialog is reopened.
			if(ShopManager.instance.ShirtNumberOptions(false))
			{
				shirtNumberOptions = false;
				options = true;
			}
		}

		if(muteEffectsOptions)
		{
			GUI.enabled = true;
			if(ShopManager.instance.MuteEffectsOptions())
			{
				muteEffectsOptions = false;
				options = true;
			}
		}

		if(voteMenu)
		{
			GUI.enabled = true;
			VoteMenu();
		}
	}
}
