/*
 * Draws the in-match menu panels with Unity's immediate-mode GUI: team player lists for muting or
 * kick votes, admin drag-and-drop team changes, the chat box with input history, the match
 * settings panel, the ping readout and the disconnect dialog. Every method reads and writes the
 * shared GameManager.instance and GlobalManager.instance state, and keeps its own UI state in
 * MenuGame fields such as dragIndex, chatInput and the picked settings. DragService decides drops
 * from the hovered control's tooltip, and DragServiceGUI draws the dragged player while the mouse
 * button is held. GameInfo applies match changes locally, sends them to the server or broadcasts
 * them to clients, depending on the network role.
 */
using UnityEngine;

public partial class MenuGame : MonoBehaviour
{
    /// <summary>
    /// Lists every existing player of one team except the local player. When isVoting is true, each
    /// non-admin row gets a Kick button that starts a kick vote. Otherwise each row is a button
    /// that toggles that player's entry in GameManager.instance.muteList.
    /// </summary>
    public virtual void MutePlayersList(Team team, bool isVoting)
    {
        CPlayer player = null;
        for (int i = 0; i < GameManager.instance.players.Length; i++)
        {
            player = GameManager.instance.players[i];
            // The local player is skipped by comparing the array index, so a player can never mute
            // or vote-kick themselves from this list.
            if (player.exist && player.team == team && i != GameManager.instance.localPlayerIndex)
            {
                // A team that matches none of the three branches leaves teamStr null, and that
                // null is then passed to ColorsToHTML in the label.
                string teamStr = null;
                if (team == Team.Spec)
                    teamStr = "^4SPEC";
                else if (team == Team.Blue)
                    teamStr = "^3BLUE";
                else if (team == Team.Red)
                    teamStr = "^1RED";
                
                string rank = null;
                // Logged and Null login states are treated alike. Only they can show the admin
                // tag, and they show no tag otherwise. Checking and TryAgain show a pending tag,
                // and every other status falls to the last tag.
                if ((player.basPlayer.loginStatus == LoginStatus.Logged || player.basPlayer.loginStatus == LoginStatus.Null) && player.basPlayer.rank == Rank.Admin)
                {
                    rank = "^0[^4A^0] ";
                }
                else if (player.basPlayer.loginStatus == LoginStatus.Logged || player.basPlayer.loginStatus == LoginStatus.Null)
                {
                    rank = string.Empty;
                }
                else if (player.basPlayer.loginStatus == LoginStatus.Checking || player.basPlayer.loginStatus == LoginStatus.TryAgain)
                {
                    rank = "^0[^1?^0] ";
                }
                else
                {
                    rank = "^0[^3G^0] ";
                }
                
                // The team tag, rank tag and nick are each converted separately by ColorsToHTML,
                // so caret colour codes in one part do not run into the next.
                string label = "[" + StaticVariables.ColorsToHTML(teamStr, false) + "] " + StaticVariables.ColorsToHTML(rank, false) + StaticVariables.ColorsToHTML(player.nick, false);
                if (isVoting)
                {
                    // Admins get no row at all while voting, so they cannot be chosen as kick
                    // targets.
                    if (player.isAdmin == false)
                    {
                        GUILayout.BeginHorizontal();
                        if (GUILayout.Button("Kick", GUILayout.Width(80)))
                        {
                            // The vote is started by the local player against array index i, and
                            // voteMenu is cleared so the vote menu closes after one pick.
                            GameManager.instance.StartVoteHelper(GameManager.instance.localPlayerIndex, VoteType.Kick, i);
                            voteMenu = false;
                        }
                        GUILayout.Label(label);
                        GUILayout.EndHorizontal();
                    }
                }
                else
                {
                    // A mute value of 0 shows as OK. Any other value shows as MUTED, even values
                    // the click handler below cannot toggle.
                    label += " : " + ((GameManager.instance.muteList[i] == 0) ? StaticVariables.ColorsToHTML("^2OK", false) : StaticVariables.ColorsToHTML("^1MUTED", false));
                    // GUI.skin is shared by every GUI call, so the alignment is switched to left
                    // just for this button and put back to centre afterwards. Without the reset,
                    // every later button would be left-aligned.
                    GUI.skin.button.alignment = TextAnchor.MiddleLeft;
                    if (GUILayout.Button(label))
                    {
                        // Only 0 and 2 are toggled. A player whose entry holds any other value
                        // shows MUTED but stays unchanged when clicked.
                        if (GameManager.instance.muteList[i] == 0)
                            GameManager.instance.muteList[i] = 2;
                        else if (GameManager.instance.muteList[i] == 2)
                            GameManager.instance.muteList[i] = 0;
                    }
                    GUI.skin.button.alignment = TextAnchor.MiddleCenter;
                }
            }
        }
    }
    
    /// <summary>
    /// Admin-only drag-and-drop of players between the Red, Blue and Spec lists, driven by the
    /// current tooltip string. A hovered player row gives a numeric tooltip, its player index, and
    /// a list area gives a list name. Pressing on a row starts a drag, and releasing over a list or
    /// a row moves the player. It does nothing for non-admins, with no local player, or in bot
    /// games.
    /// </summary>
    public virtual void DragService()
    {
        if (GameManager.instance.localPlayer == null || GameManager.instance.localPlayer.isAdmin == false || GlobalManager.instance.isBotGame)
            return;
        if (tooltip != string.Empty)
        {
            // Tooltips are read only while no drag is active, or on the frame of release. A press
            // that starts a drag and a release that picks the drop target both go through here.
            if (dragIndex == -1 || (dragIndex >= 0 && Input.GetMouseButtonUp(0)))
            {
                bool error = false;
                int index = 0;
                // A failed parse is expected for list-name tooltips such as RedList. It only sets
                // the error flag so the numeric branch is skipped.
                try { index = int.Parse(tooltip); }
                catch { error = true; }
                if (error == false && index >= 0 && index < GameManager.instance.players.Length)
                {
                    if (Input.GetMouseButtonDown(0))
                        dragIndex = index;
                    // Releasing over a player row is turned into a drop on that player's team
                    // list. For example, dropping onto a Blue player sets the tooltip to BlueList,
                    // so the code below moves the dragged player to Blue.
                    if (Input.GetMouseButtonUp(0))
                    {
                        if (GameManager.instance.players[index].team == Team.Red)
                            tooltip = "RedList";
                        else if (GameManager.instance.players[index].team == Team.Blue)
                            tooltip = "BlueList";
                        else if (GameManager.instance.players[index].team == Team.Spec)
                            tooltip = "SpecList";
                    }
                }
            }
        }
        
        // This block runs on the release frame of an active drag. Every path through it ends with
        // dragIndex reset to -1, so a drag never outlives one release.
        if (dragIndex >= 0 && Input.GetMouseButtonUp(0))
        {
            // Moves into Red or Blue are refused during Play in racing, last-man and royale modes.
            // Moves to Spec are still allowed then.
            if (tooltip == "RedList" || tooltip == "BlueList")
            {
                if (GameManager.instance.isRacing)
                {
                    if (GameManager.instance.gameStatus == GameStatus.Play)
                    {
                        dragIndex = -1;
                        AddToChat("^0In Racing you can add players only before the start. Stop the current game first!", string.Empty, false, false, false);
                        return;
                    }
                }
                else if (GameManager.instance.isLMS)
                {
                    if (GameManager.instance.gameStatus == GameStatus.Play)
                    {
                        dragIndex = -1;
                        AddToChat("^0In Last Man you can add players only before the start. Stop the current game first!", string.Empty, false, false, false);
                        return;
                    }
                }
                else if (GameManager.instance.isRoyale)
                {
                    if (GameManager.instance.gameStatus == GameStatus.Play)
                    {
                        dragIndex = -1;
                        AddToChat("^0In Battle Royale you can add players only before the start. Stop the current game first!", string.Empty, false, false, false);
                        return;
                    }
                } 
            }

            // In ranking games, team changes in any direction are refused, whatever the mode or
            // target list.
            if (GameManager.instance.isRanking) 
            {
                dragIndex = -1;
                AddToChat("^0You can not change teams in ranking games!", string.Empty, false, false, false);
                return;
            }
            
            if (tooltip == "RedList")
            {
                // Moves to Red or Blue need a non-empty nick, while a move to Spec below does not.
                // Dropping onto the player's current team does nothing.
                if (GameManager.instance.players[dragIndex].team != Team.Red && GameManager.instance.players[dragIndex].nick != string.Empty)
                    GameManager.instance.ChangeTeamAtHelper(dragIndex, Team.Red);
            }
            else if (tooltip == "BlueList")
            {
                if (GameManager.instance.players[dragIndex].team != Team.Blue && GameManager.instance.players[dragIndex].nick != string.Empty)
                    GameManager.instance.ChangeTeamAtHelper(dragIndex, Team.Blue);
            }
            else if (tooltip == "SpecList")
            {
                if (GameManager.instance.players[dragIndex].team != Team.Spec)
                    GameManager.instance.ChangeTeamAtHelper(dragIndex, Team.Spec);
            }
            dragIndex = -1;
        }
    }

    /// <summary>
    /// Draws the dragged player's card under the cursor while the left button is held.
    /// Input.mousePosition counts y from the bottom and GUI from the top, so y is flipped with
    /// Screen.height. The 220 by 30 card is centred by subtracting 110 and 15.
    /// </summary>
    public virtual void DragServiceGUI()
    {
        if (dragIndex >= 0 && Input.GetMouseButton(0))
            GlobalManager.instance.ShowPlayer(new Rect(Input.mousePosition.x - 110, Screen.height - Input.mousePosition.y - 15, 220, 30), GameManager.instance.players[dragIndex], -2, dragIndex);
    }

    /// <summary>
    /// Draws the chat log, the input field and the help button inside rect. It also handles history
    /// recall, sending messages and restoring the input field's cursor and scroll position between
    /// frames.
    /// </summary>
    public virtual void Chat(Rect rect)
    {
        // The backdrop box is drawn outside the layout area and is 28 pixels shorter than rect, so
        // it covers only the log and leaves room for the input row below it.
        GUI.Box(new Rect(rect.x + 4, rect.y - 2, rect.width - 21, rect.height - 28), string.Empty, "BoxTransparent");
        GUILayout.BeginArea(rect);
        GUILayout.BeginVertical();

		GUILayout.BeginHorizontal();
		GUILayout.Space(4);
        // Scrolling is vertical only, and chatScroll persists in a field. Setting it to
        // Mathf.Infinity elsewhere pins the view to the newest line.
        chatScroll = GUILayout.BeginScrollView(chatScroll, false, true, GUILayout.ExpandHeight(true));
       	GUILayout.TextArea(chatTextArea, "ChatArea", GUILayout.ExpandHeight(true));
        GUILayout.EndScrollView();
		GUILayout.EndHorizontal();
        GUILayout.Space(5);
        bool setCursor = false;
        // While the menu tab is open, the input row is replaced by empty space and focus is taken
        // away, so typing goes nowhere.
        if (GameManager.instance.isMenuTab == false)
        {
            if (Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.UpArrow && GUI.GetNameOfFocusedControl() == "message")
            {
                // Up arrow moves to an older entry, but only while the next slot exists and is
                // non-empty. Slot 0 holds the unsent draft and is saved when it is left. For
                // example, with current 0, draft "hi" and slot 1 "gg", slot 0 becomes "hi",
                // current becomes 1 and the field shows "gg".
                if (GameManager.instance.chatArchiveInputCurrent < GameManager.instance.chatArchiveInput.Length - 1 &&
                    GameManager.instance.chatArchiveInput[GameManager.instance.chatArchiveInputCurrent + 1] != string.Empty)
                {
                    if (GameManager.instance.chatArchiveInputCurrent == 0)
                        GameManager.instance.chatArchiveInput[GameManager.instance.chatArchiveInputCurrent] = chatInput;
                    ++GameManager.instance.chatArchiveInputCurrent;
                    chatInput = GameManager.instance.chatArchiveInput[GameManager.instance.chatArchiveInputCurrent];
                }
                setCursor = true;
            }
            else if (Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.DownArrow && GUI.GetNameOfFocusedControl() == "message")
            {
                // Down arrow moves toward slot 0, so stepping all the way back restores the saved
                // draft.
                if (GameManager.instance.chatArchiveInputCurrent > 0)
                {
                    --GameManager.instance.chatArchiveInputCurrent;
                    chatInput = GameManager.instance.chatArchiveInput[GameManager.instance.chatArchiveInputCurrent];
                }
                setCursor = true;
            }
            
            // Keys are handled before the TextField is drawn, so the recalled or cleared text
            // appears in the field in the same event.
            if (Event.current.type == EventType.KeyDown)
                if (Event.current.keyCode == KeyCode.Return || Event.current.keyCode == KeyCode.KeypadEnter)
                    if (GUI.GetNameOfFocusedControl() == "message" && chatInput != string.Empty && GameManager.instance.CheckSpamProtection())
                    {
                        // The achievement is skipped while a replay is playing. The message is
                        // archived before parsing, so commands are recalled with the arrow keys
                        // too.
                        if (!ReplayManager.instance.isPlaying)
                            if (chatInput.Contains("<3"))
                                GlobalManager.instance.SetAchievement("ACH_LOVE");  
                        GameManager.instance.AddChatArchiveInput(chatInput);
                        GameManager.instance.ParseChatService(chatInput);                    
                        chatScroll = new Vector2(0, Mathf.Infinity);
                        chatInput = string.Empty;
                    }

            GUILayout.BeginHorizontal();          
            const int controlWidth = 336;
            // The control name "message" is what the focus checks above compare against. It must
            // be set right before the TextField it names.
            GUI.SetNextControlName("message");
            chatInput = GUILayout.TextField(chatInput, StaticVariables.chatLengthMax, GUILayout.Width(controlWidth));
            if (GUILayout.Button("?", GUILayout.Width(24), GUILayout.Height(24)))
            {
                GameManager.instance.ParseChatService("/help");
                chatScroll = new Vector2(0, Mathf.Infinity);
            }
            GUILayout.EndHorizontal();

            // Unity keeps per-control editing state in a TextEditor. The code only touches it when
            // its text equals chatInput, as a check that the editor belongs to the chat field and
            // not to another focused control.
            if (GUIUtility.keyboardControl >= 0)
            {
                TextEditor editor = GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl) as TextEditor;

                // After a history recall, the cursor and selection are moved to the end of the
                // recalled text.
                if (setCursor && editor.content.text == chatInput)
                {
                    editor.cursorIndex = editor.content.text.Length;
                    editor.selectIndex = editor.content.text.Length;
                }

                // An empty field resets the stored cursor, selection and scroll offset, so the
                // next message starts scrolled to the left.
                if (editor.content.text == chatInput && chatInput == string.Empty)
                {
                    messageScrollOffsetX = 0;
                    editor.scrollOffset.x = 0;
                    messageFieldPos = 0;
                    messageFieldSelectPos = 0;
                }

                // These states are skipped: cursor at 0 with the selection at the end, and cursor
                // at the end with the selection at 0, which means the whole text is selected. Any
                // other state is saved in messageFieldPos and messageFieldSelectPos.
                if (editor.content.text == chatInput)
                    if (editor.cursorIndex != 0 || editor.selectIndex != editor.content.text.Length)
                        if (editor.cursorIndex != editor.content.text.Length || editor.selectIndex != 0)
                        {
                            messageFieldPos = editor.cursorIndex;
                            messageFieldSelectPos = editor.selectIndex;
                            // A scroll jump of more than 100 pixels from the saved offset is
                            // undone by restoring the saved value. Smaller changes are accepted
                            // and saved.
                            if (Mathf.Abs(editor.scrollOffset.x - messageScrollOffsetX) > 100)
                                editor.scrollOffset.x = messageScrollOffsetX;
                            else
                                messageScrollOffsetX = (int)editor.scrollOffset.x;
                        }
            }
        }
        else
        {
            // Focus goes to a control named "a" so the chat field loses focus. The 27-pixel space
            // takes the place of the hidden input row.
            GUI.FocusControl("a");
            GUILayout.Space(27);
        }
        GUILayout.EndVertical();
        GUILayout.EndArea();
    }

    /// <summary>
    /// Shows the match settings and, for admins, edits them. Score or lap limit, time limit,
    /// stadium, ball and overtime are shown, followed by start and stop controls. Bot games get
    /// local controls, and other games send changes over the network. Edited values live in
    /// MenuGame fields until a start or stop passes them to StartNewGame.
    /// </summary>
    public virtual void GameInfo(Rect rect)
    {
        // Outside warmup, the settings are copied from GameManager every frame. During warmup the
        // fields are left alone, so an admin's arrow-button edits survive across frames until the
        // game is started.
        if (GameManager.instance.isWarmup == false)
        {
            scoreLimit = GameManager.instance.scoreLimit;
            timeLimit = GameManager.instance.timeLimit;
            useOvertime = GameManager.instance.useOvertime;
        }
        // Stadium, ball and daytime are copied on every frame, even during warmup.
        pickedStadium = GameManager.instance.currentStadiumIndex;
        pickedBall = GameManager.instance.currentBallIndex;
        pickedDayTime = (int)GameManager.instance.dayTime;

        GUILayout.BeginArea(rect);
        if (GameManager.instance.isRoyale == false)
        {
            GUILayout.BeginHorizontal();
            // Racing reuses scoreLimit as its lap count. A value of 0 is shown as None in both
            // modes.
            if (GameManager.instance.isRacing)
                GUILayout.Label("Laps: ");
            else
                GUILayout.Label("Score limit: ");
            GUILayout.FlexibleSpace();
            if (scoreLimit == 0)
                GUILayout.Label("None");
            else
                GUILayout.Label(string.Empty + scoreLimit);
            GUILayout.Space(5);
            if (GameManager.instance.isWarmup && GameManager.instance.localPlayer != null && GameManager.instance.localPlayer.isAdmin)
            {
                // In ranking games the arrows are drawn but disabled. GUI.enabled is global, so it
                // is set back to true after the buttons.
                if (GameManager.instance.isRanking) 
                    GUI.enabled = false;
                if (GUILayout.Button(GlobalManager.instance.arrowLeft))
                {
                    // The score limit is clamped to 0 through StaticVariables.scoreLimitMax.
                    // Pressing left at 0 leaves it at 0.
                    --scoreLimit;
                    if (scoreLimit < 0)
                        scoreLimit = 0;
                }
                if (GUILayout.Button(GlobalManager.instance.arrowRight))
                {
                    ++scoreLimit;
                    if (scoreLimit > StaticVariables.scoreLimitMax)
                        scoreLimit = StaticVariables.scoreLimitMax;
                }    
                if (GameManager.instance.isRanking) 
                    GUI.enabled = true;   
            }
            GUILayout.EndHorizontal();
        }
        
        if (GameManager.instance.isRacing == false && GameManager.instance.isRoyale == false)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Time limit: ");
            GUILayout.FlexibleSpace();
            // The value 1 gets the singular unit. Every other non-zero value gets the plural, and
            // 0 shows None.
            if (timeLimit == 0)
                GUILayout.Label("None");
            else if (timeLimit == 1)
                GUILayout.Label(string.Empty + timeLimit + " min");
            else
                GUILayout.Label(string.Empty + timeLimit + " mins");
            GUILayout.Space(5);
            if (GameManager.instance.isWarmup && GameManager.instance.localPlayer != null && GameManager.instance.localPlayer.isAdmin)
            {
                if (GameManager.instance.isRanking) 
                    GUI.enabled = false;
                if (GUILayout.Button(GlobalManager.instance.arrowLeft))
                {
                    // The time limit is clamped to 0 through StaticVariables.timeLimitMax, in the
                    // same way as the score limit.
                    --timeLimit;
                    if (timeLimit < 0)
                        timeLimit = 0;
                }
                if (GUILayout.Button(GlobalManager.instance.arrowRight))
                {
                    ++timeLimit;
                    if (timeLimit > StaticVariables.timeLimitMax)
                        timeLimit = StaticVariables.timeLimitMax;
                }    
                if (GameManager.instance.isRanking) 
                    GUI.enabled = true;
            }
           GUILayout.EndHorizontal();
        }
         
        GUILayout.BeginHorizontal();
        GUILayout.Label("Stadium: ", GUILayout.Height(25));
        GUILayout.FlexibleSpace();
        if (pickedStadium >= 0 && pickedStadium < StaticVariables.stadiums.Length)
            GUILayout.Label(string.Empty + StaticVariables.stadiums[pickedStadium], GUILayout.Height(25));
        GUILayout.Space(5);
        // Unlike the other settings, the stadium picker is also hidden in bot games.
        if (GameManager.instance.isWarmup && GameManager.instance.localPlayer != null && GameManager.instance.localPlayer.isAdmin && GlobalManager.instance.isBotGame == false)
        {
            if (GameManager.instance.isRanking) 
                GUI.enabled = false;
            // This only opens the stadium menu. It sets changeStadium and seeds the menu's picks
            // and filter from the current stadium and daytime.
            if (GUILayout.Button("...", GUILayout.Width(52), GUILayout.Height(25)))
            {
                changeStadium = true;
                pickedStadiumMenu = pickedStadium;
                pickedDayTimeMenu = pickedDayTime;
                stadiumFilterNumber = GlobalManager.instance.StadiumIndexToFilter(pickedStadiumMenu);
            }
            if (GameManager.instance.isRanking) 
                GUI.enabled = true;
        }
        GUILayout.EndHorizontal();

        if (GameManager.instance.isRacing == false && GameManager.instance.isRoyale == false)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Ball: ", GUILayout.Height(25));
            GUILayout.FlexibleSpace();
            if (pickedBall >= 0 && pickedBall < StaticVariables.balls.Length)
                GUILayout.Label(string.Empty + StaticVariables.balls[pickedBall], GUILayout.Height(25));
            GUILayout.Space(5);
            // This sets changeBall and seeds the ball menu with the current ball.
            if (GUILayout.Button("...", GUILayout.Width(52), GUILayout.Height(25)))
            {
                changeBall = true;
                pickedBallMenu = pickedBall;
            }
            GUILayout.EndHorizontal();
        }
        
        if (GameManager.instance.isRacing == false && GameManager.instance.isRoyale == false)
        {
            // GUI.enabled is turned off before the row starts, so in ranking games the Yes/No
            // label or button is greyed out.
            if (GameManager.instance.isRanking) 
                GUI.enabled = false;
            GUILayout.BeginHorizontal();
            GUILayout.Label("Overtime: ", GUILayout.Height(25));
            GUILayout.FlexibleSpace();
            GUILayout.Space(5);
            if (GameManager.instance.isWarmup && GameManager.instance.localPlayer != null && GameManager.instance.localPlayer.isAdmin)
            {
                if (GUILayout.Button(useOvertime == false ? "No" : "Yes", GUILayout.Width(52), GUILayout.Height(25)))
                    useOvertime = !useOvertime;
            }
            else
                GUILayout.Label(useOvertime == false ? "No" : "Yes", GUILayout.Height(25));
            GUILayout.EndHorizontal();
            if (GameManager.instance.isRanking) 
                GUI.enabled = true;
        }

        GUILayout.Space(10);
        // Bot games are offline, so start and stop call StartNewGame directly, with Countdown to
        // start and Warmup to stop. There are no RPCs in this branch.
        if (GlobalManager.instance.isBotGame)
        {
            GUILayout.Space(-13);
            GUILayout.BeginHorizontal();

            if (GameManager.instance.isWarmup)
            {
                if (GUILayout.Button("Start Game", GUILayout.Width(85), GUILayout.Height(35)))
                    GameManager.instance.StartNewGame(-1, pickedStadium, scoreLimit, timeLimit, useOvertime, GameStatus.Countdown, 0, (DayTime)pickedDayTime);
            }
            else
            {
                if (GUILayout.Button("Stop Game", GUILayout.Width(85), GUILayout.Height(35)))
                    GameManager.instance.StartNewGame(-1, pickedStadium, scoreLimit, timeLimit, useOvertime, GameStatus.Warmup, 0, (DayTime)pickedDayTime);
            }
            
            string label = null;
            if (GlobalManager.instance.isPlayerGK)
                label = "I'm GK";
            else
                label = "I'm not GK";
            if (GUILayout.Button(label, GUILayout.Width(80), GUILayout.Height(35)))
            {
                // The stored flag is flipped first, and the bot-game position follows it: GK when
                // set, AT otherwise.
                GlobalManager.instance.isPlayerGK = !GlobalManager.instance.isPlayerGK;
                if (GlobalManager.instance.isPlayerGK)
                    GlobalManager.instance.ChangeBotGamePlayerPosition(FieldPosition.GK);
                else
                    GlobalManager.instance.ChangeBotGamePlayerPosition(FieldPosition.AT);
            }
           
            label = string.Empty;
            if (GlobalManager.instance.botLevel == BotLevel.Beginner)
                label += "Beginner";
            else if (GlobalManager.instance.botLevel == BotLevel.Normal)
                label += "Normal";
            else if (GlobalManager.instance.botLevel == BotLevel.Hard)
                label += "Hard";
            else if (GlobalManager.instance.botLevel == BotLevel.Pro)
                label += "Expert";
            if (GUILayout.Button(label, GUILayout.Width(75), GUILayout.Height(35))) 
            {
                // The bot level steps to the next enum value and wraps back to Beginner once its
                // integer value goes past 3.
                GlobalManager.instance.botLevel = (BotLevel)((int)GlobalManager.instance.botLevel + 1);
                if ((int)GlobalManager.instance.botLevel > 3)
                    GlobalManager.instance.botLevel = BotLevel.Beginner;
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
        }
        else
        {
            GUILayout.Space(-5);
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            if (GameManager.instance.localPlayer != null && GameManager.instance.localPlayer.isAdmin && GameManager.instance.isRanking == false)
            {
                if (GameManager.instance.isWarmup)
                {
                    if (GUILayout.Button("Start Game", GUILayout.Width(160), GUILayout.Height(30)))
                    {
                        if (GameManager.instance.isRanking && (GameManager.instance.redPlayersCount != 3 || GameManager.instance.bluePlayersCount != 3))
                        {   
                            AddToChat("^0Ranking games are 3v3 only!", string.Empty, false, false, false);
                        }   
                        else if (GameManager.instance.isTeamRanking == false)
                        {
                            // A server or offline host applies the change itself, and a server
                            // also sends it to all other peers through RPC "K". A client does not
                            // apply it, and only asks the server through RequestStartNewGame. Both
                            // paths pass the same values, with 0f as a float argument.
                            if (Network.isClient == false)
                            {
                                GameManager.instance.StartNewGame(-1, pickedStadium, scoreLimit, timeLimit, useOvertime, GameStatus.Countdown, 0, (DayTime)pickedDayTime);
                                if (Network.isServer)
                                    NetworkManager.instance.networkView2.RPC("K", RPCMode.Others, -1, pickedStadium, scoreLimit, timeLimit, useOvertime, (int)GameStatus.Countdown, 0f, (int)pickedDayTime);
                            }
                            if (Network.isClient)
                                NetworkManager.instance.networkView1.RPC("RequestStartNewGame", RPCMode.Server, -1, pickedStadium, scoreLimit, timeLimit, useOvertime, (int)GameStatus.Countdown, 0f, (int)pickedDayTime);
                        }
                        else
                            AddToChat("^0You can not start ranking games, press ready to start.", string.Empty, false, false, false);
                    }     
                }
                else if (GUILayout.Button("Stop Game", GUILayout.Width(160), GUILayout.Height(30)))
                {
                    // Ranking and team-ranking games cannot be stopped during Countdown or Play.
                    // In any other status the stop goes ahead.
                    if ((GameManager.instance.isRanking || GameManager.instance.isTeamRanking) &&
                        (GameManager.instance.gameStatus == GameStatus.Countdown || GameManager.instance.gameStatus == GameStatus.Play))
                    {
                        AddToChat("^0You can not stop ranking games.", string.Empty, false, false, false);
                    }
                    else
                    {
                        if (Network.isClient == false)
                        {
                            GameManager.instance.StartNewGame(-1, pickedStadium, scoreLimit, timeLimit, useOvertime, GameStatus.Warmup, 0, (DayTime)pickedDayTime);
                            if (Network.isServer)
                                NetworkManager.instance.networkView2.RPC("K", RPCMode.Others, -1, pickedStadium, scoreLimit, timeLimit, useOvertime, (int)GameStatus.Warmup, 0f, (int)pickedDayTime);
                            // After a non-client stops the game, the first ready Red or Blue
                            // player found has their ready flag cleared. The loop breaks after
                            // that one player.
                            for(int i = 0; i < GameManager.instance.players.Length; i++)
                                if (GameManager.instance.players[i].exist && GameManager.instance.players[i].isReady)
                                    if (GameManager.instance.players[i].team == Team.Red || GameManager.instance.players[i].team == Team.Blue)
                                    {
                                        GameManager.instance.ChangeIsReadyAt(i, false);
                                        break;
                                    }
                        }
                        if (Network.isClient)
                            NetworkManager.instance.networkView1.RPC("RequestStartNewGame", RPCMode.Server, -1, pickedStadium, scoreLimit, timeLimit, useOvertime, (int)GameStatus.Warmup, 0f, (int)pickedDayTime);
                    }
                }
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            // The Console button appears only for the local account when it is logged in with the
            // Admin rank. It is not tied to match admin status.
            if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged)
                if (BASManager.instance.basPlayer.rank == Rank.Admin)
                {
                    GUILayout.Space(10);
                    GUILayout.BeginHorizontal();
                    GUILayout.FlexibleSpace();
                    if (GUILayout.Button("Console", GUILayout.Width(160), GUILayout.Height(30)))
                        AdminManager.instance.OpenConsole();
                    GUILayout.FlexibleSpace();
                    GUILayout.EndHorizontal();
                }
        }

        GUILayout.EndArea();
    }

    /// <summary>
    /// Shows the last ping to the first connection when this instance is a client. When the game is
    /// offline, not replaying and not a bot game, it shows a fixed value. Otherwise it shows
    /// nothing.
    /// </summary>
    public virtual void PingInfo(Rect rect)
    {
        GUILayout.BeginArea(rect);
        if (Network.isClient && Network.connections.Length > 0)
            GUILayout.Label("Ping: " + StaticVariables.ColorsToHTML(StaticVariables.PingToColorStr(Network.GetLastPing(Network.connections[0])) + Network.GetLastPing(Network.connections[0]), false));
        else if (Network.isClient == false && Network.isServer == false && ReplayManager.instance.isPlaying == false && GlobalManager.instance.isBotGame == false)
            GUILayout.Label("Ping: " + StaticVariables.ColorsToHTML("123", false));
        GUILayout.EndArea();
    }
   
    public virtual void MenuDisconnected()
    {
        // A centred dialog. The 400 by 160 box is 10 pixels larger on each side than the 380 by
        // 140 layout area inside it.
        GUI.Box(new Rect(Screen.width * 0.5f - 190 - 10, Screen.height * 0.5f - 70 - 10, 400, 160), string.Empty);
        GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 190, Screen.height * 0.5f - 70, 380, 140));
        GUILayout.Label("Disconnected", "LabelTitle");
        GUILayout.Space(10);
        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        // The FlexibleSpace on both sides centres the wrapped message from
        // GameManager.instance.disconnectedMessage.
        GUILayout.Label(GameManager.instance.disconnectedMessage, "LabelWrap");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Space(20);
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        // OK loads the MenuServerList scene, which leaves this menu and its state behind.
        if (GUILayout.Button("OK", GUILayout.Width(150), GUILayout.Height(30)))
            Application.LoadLevel("MenuServerList");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }
}
