/*
 * Draws the in-game main menu with Unity's immediate-mode GUI: the team and spectator lists, admin
 * and vote controls, a server header, the record/exit/fullscreen/close strip, team join and ready
 * buttons, chat and info panels, and shop buttons. A set of boolean dialog flags decides both
 * whether the base menu is drawn at all and which dialogs are drawn after it. Each dialog block
 * turns GUI back on before drawing. Several ShopManager sub-dialogs clear their own flag and
 * reopen Options when their method returns true. PlayersList gathers one team's existing players,
 * sorts them and draws one 35-pixel row each, and returns the total height so MenuMain can reserve
 * that space inside each scroll view.
 */
using UnityEngine;
using System.Collections;

public partial class MenuGame : MonoBehaviour
{
    /// <summary>
    /// As an iterator, none of this body runs until the returned enumerator is advanced. The only
    /// yields are in the "already voted" branches, which push the chat notice to the end of the
    /// frame.
    /// </summary>
    public virtual IEnumerator MenuMain()
    {
        // If any dialog flag is set, GUI goes disabled here, and the check below then skips the
        // whole base menu, so only the open dialogs draw this pass.
        if(leaveConfirmation || linkCopy || options || playerOptions || help || changeStadium || changeBall || saveReplayConfirmation || saveReplayDialog || changeMute || autoJoin || sendRateOptions || fullscreenOptions || fullscreenOptions2 || shirtNumberOptions || muteEffectsOptions || ballEditorOptions || proOptions || showTopRanks || voteMenu)
            GUI.enabled = false;
        // Both team names are converted to rich-text markup once, before the enabled check, and
        // are reused by the team header labels further down.
        string redName = StaticVariables.ColorsToHTML(GameManager.instance.FindTeamName(Team.Red).name, true);
        string blueName = StaticVariables.ColorsToHTML(GameManager.instance.FindTeamName(Team.Blue).name, true);

        if(GUI.enabled)
        {
            // Every rectangle in the base menu is measured from Screen.width * 0.5f -
            // baseMenuWidthHalf and Screen.height * 0.5f - baseMenuHeightHalf, so the fixed pixel
            // offsets below are all relative to this box's top-left corner.
            GUI.Box(new Rect(Screen.width * 0.5f - baseMenuWidthHalf, Screen.height * 0.5f - baseMenuHeightHalf, baseMenuWidth, baseMenuHeight), string.Empty);

            // The three 260x245 backdrops at x offsets 10, 300 and 590 carry the tooltips
            // "RedList", "SpecList" and "BlueList". While the pointer is over one of them,
            // GUI.tooltip picks up that string, and it is copied into the tooltip field further
            // down.
            GUILayout.BeginArea(new Rect(Screen.width * 0.5f - baseMenuWidthHalf + 10, Screen.height * 0.5f - baseMenuHeightHalf + 35, 260, 245), new GUIContent(string.Empty, "RedList"));
            GUILayout.Box(new GUIContent(string.Empty, "RedList"), "BoxTransparent", GUILayout.ExpandHeight(true));
            GUILayout.EndArea();

            GUILayout.BeginArea(new Rect(Screen.width * 0.5f - baseMenuWidthHalf + 300, Screen.height * 0.5f - baseMenuHeightHalf + 35, 260, 245), new GUIContent(string.Empty, "SpecList"));
            GUILayout.Box(new GUIContent(string.Empty, "SpecList"), "BoxTransparent", GUILayout.ExpandHeight(true));
            GUILayout.EndArea();

            GUILayout.BeginArea(new Rect(Screen.width * 0.5f - baseMenuWidthHalf + 590, Screen.height * 0.5f - baseMenuHeightHalf + 35, 260, 245), new GUIContent(string.Empty, "BlueList"));
            GUILayout.Box(new GUIContent(string.Empty, "BlueList"), "BoxTransparent", GUILayout.ExpandHeight(true));
            GUILayout.EndArea();

            // This 266x100 strip holds one horizontal row of admin and vote buttons. Which buttons
            // appear depends on admin rights, replay state and whether the room is dedicated.
            GUILayout.BeginArea(new Rect(Screen.width * 0.5f - baseMenuWidthHalf + 10, Screen.height * 0.5f - baseMenuHeightHalf + 285, 266, 100));
            GUILayout.BeginHorizontal();
            // This is the admin branch: it needs no replay playing, an existing local player, and
            // isAdmin. Non-admins fall to the dedicated-room branch below.
            if(!ReplayManager.instance.isPlaying && GameManager.instance.localPlayer != null && GameManager.instance.localPlayer.isAdmin)
            {
                if (GUILayout.Button("Reset", GUILayout.Width(50), GUILayout.Height(25)))
                {
                    // Resetting is refused during solo or team ranking. A server resets locally
                    // and also sends RPC "P" to the other peers, while a client only asks the
                    // server. A peer that is neither does nothing.
                    if (!GameManager.instance.isRanking && !GameManager.instance.isTeamRanking)
                    {
                        if (Network.isServer)
                        {
                            GameManager.instance.ResetPlayers();
                            NetworkManager.instance.networkView2.RPC("P", RPCMode.Others, new object[0]);
                        }
                        else if(Network.isClient)
                            NetworkManager.instance.networkView1.RPC("RequestResetPlayers", RPCMode.Server);
                    }
                }
                // Same pattern as Reset, except that the server only calls RandomPlayer locally
                // and sends no RPC of its own from here.
                if (GUILayout.Button("Rand", GUILayout.Width(50), GUILayout.Height(25)))
                {
                    if (!GameManager.instance.isRanking && !GameManager.instance.isTeamRanking)
                    {
                        if (Network.isServer)
                            GameManager.instance.RandomPlayer();
                        else if (Network.isClient)
                            NetworkManager.instance.networkView1.RPC("RequestRandomPlayer", RPCMode.Server);
                    }
                }
                if (GUILayout.Button("Pause (P)", GUILayout.Width(80), GUILayout.Height(25)))
                    GameManager.instance.PauseHelper();
                if(StaticVariables.roomIsDedicated)
                {
                    // The Vote button appears when no vote is running or the local player has
                    // already voted. Otherwise a vote is open and still unanswered, so Yes/No are
                    // shown instead.
                    if(GameManager.instance.currentVoteType == VoteType.None || GameManager.instance.localPlayer.vote != Vote.None)
                    {
                        // A muted player gets a red Vote button drawn disabled, so it is visible
                        // but cannot be clicked. GUI is set back to true afterwards, which matches
                        // its state on entry since this whole block only runs while GUI is
                        // enabled.
                        if(BASManager.instance.basPlayer.status != BASPlayerStatus.Muted)
                        {
                            if(GUILayout.Button("Vote", GUILayout.Width(60), GUILayout.Height(25)))
                            {
                                voteMenu = true;
                                InitVoteMenu();
                            }
                        }
                        else
                        {
                            GUI.enabled = false;
                            GUILayout.Button(StaticVariables.ColorsToHTML("^1Vote", false), GUILayout.Width(60), GUILayout.Height(25));
                            GUI.enabled = true;
                        }
                    }
                    else
                    {
                        // Yes sends 1 and No sends 2 to the server's RequestVote. The server is
                        // not told which button was pressed in any other way.
                        if(GUILayout.Button("Yes", GUILayout.Width(37), GUILayout.Height(25)))
                        {
                            if(GameManager.instance.localPlayer.vote == Vote.None)
                                NetworkManager.instance.networkView1.RPC("RequestVote", RPCMode.Server, 1);
                            else
                            {
                                // Yielding here ends this pass of the menu early, so the rest of
                                // the menu is not drawn this time round; the chat message is added
                                // after the end-of-frame wait.
                                yield return new WaitForEndOfFrame();
                                AddToChat("You have already voted.", string.Empty, false, false, false);
                            }
                        }
                        if(GUILayout.Button("No", GUILayout.Width(32), GUILayout.Height(25)))
                        {
                            if(GameManager.instance.localPlayer.vote == Vote.None)
                                NetworkManager.instance.networkView1.RPC("RequestVote", RPCMode.Server, 2);
                            else
                            {
                                yield return new WaitForEndOfFrame();
                                AddToChat("You have already voted.", string.Empty, false, false, false);
                            }
                        }
                    }
                }
            }
            else if(!ReplayManager.instance.isPlaying && GameManager.instance.localPlayer != null && StaticVariables.roomIsDedicated)
            {
                // Because of the && short-circuit, spectators get no Pause button at all, rather
                // than a disabled one.
                if(GameManager.instance.localPlayer.team != Team.Spec && GUILayout.Button("Pause (P)", GUILayout.Width(80), GUILayout.Height(25)))
                    GameManager.instance.PauseHelper();

                // A non-admin may start a vote only once voteTimer has reached voteTime, only as a
                // non-spectator, and only when no vote is running or they have already voted.
                if(GameManager.instance.localPlayer.voteTimer >= StaticVariables.voteTime && GameManager.instance.localPlayer.team != Team.Spec
                    && (GameManager.instance.currentVoteType == VoteType.None || GameManager.instance.localPlayer.vote != Vote.None))
                {
                    if(GUILayout.Button("Vote", GUILayout.Width(60), GUILayout.Height(25)))
                    {
                        voteMenu = true;
                        InitVoteMenu();
                    }
                }
                else if(GameManager.instance.currentVoteType != VoteType.None && GameManager.instance.localPlayer.vote == Vote.None)
                {
                    if(GUILayout.Button("Yes", GUILayout.Width(37), GUILayout.Height(25)))
                    {
                        if(GameManager.instance.localPlayer.vote == Vote.None)
                            NetworkManager.instance.networkView1.RPC("RequestVote", RPCMode.Server, 1);
                        else
                        {
                            yield return new WaitForEndOfFrame();
                            AddToChat("You have already voted.", string.Empty, false, false, false);
                        }
                    }
                    if(GUILayout.Button("No", GUILayout.Width(32), GUILayout.Height(25)))
                    {
                        if(GameManager.instance.localPlayer.vote == Vote.None)
                            NetworkManager.instance.networkView1.RPC("RequestVote", RPCMode.Server, 2);
                        else
                        {
                            yield return new WaitForEndOfFrame();
                            AddToChat("You have already voted.", string.Empty, false, false, false);
                        }
                    }
                }
                else if(GameManager.instance.localPlayer.team != Team.Spec)
                    GUILayout.Label(string.Empty + (int)(StaticVariables.voteTime - GameManager.instance.localPlayer.voteTimer), GUILayout.Width(60), GUILayout.Height(25));
            }
            GUILayout.EndHorizontal();
            GUILayout.EndArea();

            GUI.Label(new Rect(Screen.width * 0.5f - baseMenuWidthHalf + 10, Screen.height * 0.5f - baseMenuHeightHalf, 160, 30), "www.sportsgame.example", "LabelYellow");
            // The header grows left to right. In a dedicated team-ranking room it reads, for
            // example, "- [7/10] [RANKING] <mode> | <server name>". The player count is left out
            // during replays, the tutorial and bot games.
            string serverStr = "- ";
            if(!ReplayManager.instance.isPlaying && !GlobalManager.instance.isTutorial && !GlobalManager.instance.isBotGame)
                serverStr += "[" + GameManager.instance.CountPlayers(Team.None) + "/" + StaticVariables.connectedServerMaxPlayers +  "] ";
            if(StaticVariables.roomIsDedicated)
            {
                if(GameManager.instance.isTeamRanking)
                    serverStr += "[RANKING] ";
                serverStr += GameManager.instance.TeamMaxToModeName(GameManager.instance.teamMax) + " | ";
            }
            serverStr += StaticVariables.connectedServerName;
            // Beginner rooms use the yellow header style and all other rooms use white, with the
            // same rectangle in both cases.
            if(StaticVariables.roomIsBeginner)
                GUI.Label(new Rect(Screen.width * 0.5f - baseMenuWidthHalf + 10 + 160, Screen.height * 0.5f - baseMenuHeightHalf, baseMenuWidth - 405, 30), serverStr, "LabelYellow2");
            else
                GUI.Label(new Rect(Screen.width * 0.5f - baseMenuWidthHalf + 10 + 160, Screen.height * 0.5f - baseMenuHeightHalf, baseMenuWidth - 405, 30), serverStr, "LabelWhite");

            // This is the 225-pixel strip at the top right. The FlexibleSpace pushes the buttons
            // to the right edge, with a 10-pixel gap kept after the close button.
            GUILayout.BeginArea(new Rect(Screen.width * 0.5f + baseMenuWidthHalf - 225, Screen.height * 0.5f - baseMenuHeightHalf + 5, 225, 30));
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            if(!ReplayManager.instance.isPlaying)
            {
                // The skin's button imagePosition is shared by every button drawn while it is set.
                // It is switched to ImageLeft only for the Rec button and restored to ImageAbove
                // right after; without the restore, every later button would lay out its icon
                // beside the text.
                GUI.skin.button.imagePosition = ImagePosition.ImageLeft;
                // The icon follows isReplayRecording, while the click handling checks
                // ReplayManager.isRecording. Clicking while recording stops the recording and
                // opens the save confirmation; clicking otherwise starts recording.
                if(GUILayout.Button(new GUIContent("Rec", isReplayRecording ? GameManager.instance.recIconOn : GameManager.instance.recIconOff), GUILayout.Height(25), GUILayout.Width(80)))
                {
                    if(ReplayManager.instance.isRecording)
                    {
                        // In the web player, the stop also calls the page's "ShowDiv" function
                        // with "divSave" and leaves fullscreen, before the same save confirmation
                        // is opened.
                        if(Application.isWebPlayer)
                        {
                            Application.ExternalCall("ShowDiv", "divSave", 1);
                            ReplayManager.instance.StopRecording();
                            saveReplayConfirmation = true;
                            Screen.fullScreen = false;
                        }
                        else
                        {
                            ReplayManager.instance.StopRecording();
                            saveReplayConfirmation = true;
                        }
                    }
                    else
                        ReplayManager.instance.StartRecording();
                }
                GUI.skin.button.imagePosition = ImagePosition.ImageAbove;
            }
            // During a replay, Exit always asks for confirmation. In a ranking game during
            // Countdown or Play, red and blue players and the player at index 0 are refused with a
            // chat message instead.
            if(GUILayout.Button("Exit", GUILayout.Height(25)))
            {
                if(ReplayManager.instance.isPlaying)
                    leaveConfirmation = true;
                else
                {
                    if(GameManager.instance.isRanking && (GameManager.instance.gameStatus == GameStatus.Countdown || GameManager.instance.gameStatus == GameStatus.Play)
                        && (GameManager.instance.localPlayer.team == Team.Red || GameManager.instance.localPlayer.team == Team.Blue || GameManager.instance.localPlayerIndex == 0))
                        AddToChat("^0You can not leave ranking games.", string.Empty, false, false, false);
                    else
                        leaveConfirmation = true;
                }
            }
            // Leaving fullscreen always drops to the minWidth x minHeight window. Entering
            // fullscreen either opens the fullscreenOptions2 dialog, when
            // currentShowFullscreenDialog is set, or switches straight to the stored resolution
            // and refresh rate.
            if(GUILayout.Button(new GUIContent(GameManager.instance.fullscreenIcon), GUILayout.Height(25), GUILayout.Width(25)))
            {
                if(Screen.fullScreen)
                {
                    Screen.fullScreen = false;
                    Screen.SetResolution(StaticVariables.minWidth, StaticVariables.minHeight, false);
                }
                else if(ShopManager.instance.currentShowFullscreenDialog || Screen.fullScreen)
                {
                    fullscreenOptions2 = true;
                    // The saved resolution and dialog setting are copied into the working fields,
                    // so the dialog opens showing the current choices rather than leftover edits.
                    ShopManager.instance.selectedResolution = ShopManager.instance.currentSelectedResolution;
                    ShopManager.instance.showFullscreenDialog = ShopManager.instance.currentShowFullscreenDialog;
                }
                else
                    Screen.SetResolution(ShopManager.instance.resWidth, ShopManager.instance.resHeight, true, ShopManager.instance.resRefreshRate);
            }
            // The close button starts GameManager's SetMenu coroutine with false and
            // MenuGameState.Main; it does not change the dialog flags itself.
            if(GUILayout.Button(new GUIContent(GameManager.instance.closeIcon), "ButtonRed", GUILayout.Height(25), GUILayout.Width(24)))
                StartCoroutine(GameManager.instance.SetMenu(false, MenuGameState.Main));
            GUILayout.Space(10);
            GUILayout.EndHorizontal();
            GUILayout.EndArea();

            // This full-size area starts 40 pixels down. The team headers inside it use absolute
            // GUI rectangles measured from the area's corner, so they reserve no layout space.
            GUILayout.BeginArea(new Rect(Screen.width * 0.5f - baseMenuWidthHalf, Screen.height * 0.5f - baseMenuHeightHalf, baseMenuWidth, baseMenuHeight));
            GUILayout.Space(40);
            GUILayout.BeginHorizontal();

            // Joining red requires a dedicated, non-ranking room, no replay, not already being
            // red, and teamJoinTimer past teamJoinTime. When the Join button shows, the name label
            // moves from x 70 to x 50 to make room for it.
            if(StaticVariables.roomIsDedicated && !GameManager.instance.isRanking && GameManager.instance.localPlayer != null && GameManager.instance.localPlayer.team != Team.Red && !ReplayManager.instance.isPlaying && GameManager.instance.localPlayer.teamJoinTimer > StaticVariables.teamJoinTime)
            {
                GUI.Label(new Rect(50, 45, 70, 36), redName, "LabelRed");
                if(GUI.Button(new Rect(140, 42, 100, 22), "Join", "ButtonRed2"))
                    GameManager.instance.ChangeTeamAtHelper(GameManager.instance.localPlayerIndex, Team.Red);
            }
            else
                GUI.Label(new Rect(70, 45, 130, 36), redName, "LabelRed");
            // The average ping is prefixed with the color code from PingToColorStr and then turned
            // into markup, so the number's color follows its value.
            GUI.Label(new Rect(220, 35, 40, 36), StaticVariables.ColorsToHTML(StaticVariables.PingToColorStr(GameManager.instance.avgPingRed) + GameManager.instance.avgPingRed, false), "LabelPing");

            // Joining the spectators has no teamJoinTimer condition, unlike joining red or blue.
            if(StaticVariables.roomIsDedicated && !GameManager.instance.isRanking && GameManager.instance.localPlayer != null && GameManager.instance.localPlayer.team != Team.Spec && !ReplayManager.instance.isPlaying)
            {
                GUI.Label(new Rect(315, 45, 130, 36), "SPECTATORS", "LabelSpec");
                if(GUI.Button(new Rect(445, 42, 100, 22), "Join"))
                    GameManager.instance.ChangeTeamAtHelper(GameManager.instance.localPlayerIndex, Team.Spec);
            }
            else
                GUI.Label(new Rect(365, 45, 130, 36), "SPECTATORS", "LabelSpec");

            // Same rules as red, mirrored: the label moves from x 650 to x 630 when the Join
            // button shows.
            if(StaticVariables.roomIsDedicated && !GameManager.instance.isRanking && GameManager.instance.localPlayer != null && GameManager.instance.localPlayer.team != Team.Blue && !ReplayManager.instance.isPlaying && GameManager.instance.localPlayer.teamJoinTimer > StaticVariables.teamJoinTime)
            {
                GUI.Label(new Rect(630, 45, 70, 36), blueName, "LabelBlue");
                if(GUI.Button(new Rect(720, 42, 100, 22), "Join", "ButtonBlue2"))
                    GameManager.instance.ChangeTeamAtHelper(GameManager.instance.localPlayerIndex, Team.Blue);
            }
            else
                GUI.Label(new Rect(650, 45, 130, 36), blueName, "LabelBlue");
            GUI.Label(new Rect(800, 35, 40, 36), StaticVariables.ColorsToHTML(StaticVariables.PingToColorStr(GameManager.instance.avgPingBlue) + GameManager.instance.avgPingBlue, false), "LabelPing");

            GUILayout.EndHorizontal();

            GUILayout.Space(30);

            GUILayout.BeginHorizontal();
            GUILayout.Space(20);
            // The three scroll offsets are kept in fields, so each list keeps its scroll position
            // from one GUI pass to the next.
            redListScroll = GUILayout.BeginScrollView(redListScroll, false, false, GUILayout.Height(200));
            GUILayout.BeginVertical();
            int height = PlayersList(Team.Red);
            GUILayout.EndVertical();
            // PlayersList places its rows with explicit rectangles, which take up no layout space.
            // Adding the returned height as a Space is what gives the scroll view content that
            // tall; without it, rows past the 200-pixel view could not be scrolled into sight.
            GUILayout.Space(height);
            GUILayout.EndScrollView();
            GUILayout.Space(50);
            specListScroll = GUILayout.BeginScrollView(specListScroll, false, false, GUILayout.Height(200));
            GUILayout.BeginVertical();
            height = PlayersList(Team.Spec);
            GUILayout.EndVertical();
            GUILayout.Space(height);
            GUILayout.EndScrollView();
            GUILayout.Space(50);
            blueListScroll = GUILayout.BeginScrollView(blueListScroll, false, false, GUILayout.Height(200));
            GUILayout.BeginVertical();
            height = PlayersList(Team.Blue);
            GUILayout.EndVertical();
            GUILayout.Space(height);
            GUILayout.EndScrollView();
            GUILayout.Space(20);
            GUILayout.EndHorizontal();

            GUILayout.EndArea();

            // Chat, game info and ping info are drawn at fixed offsets from the bottom of the menu
            // box, after the layout area has been closed.
            Chat(new Rect(Screen.width * 0.5f - baseMenuWidthHalf + 296, Screen.height * 0.5f + baseMenuHeightHalf - 210, 370, 200));

            GameInfo(new Rect(Screen.width * 0.5f - baseMenuWidthHalf + 22, Screen.height * 0.5f + baseMenuHeightHalf - 185, 250, 250));

            PingInfo(new Rect(Screen.width * 0.5f - baseMenuWidthHalf + 690 + 80 - 10, Screen.height * 0.5f + baseMenuHeightHalf - 215, 250, 200));
            // The ready toggle appears only in dedicated rooms that are neither ranking nor
            // royale, only for red or blue players, and only during Warmup or Countdown.
            if(StaticVariables.roomIsDedicated && !GameManager.instance.isRanking && !GameManager.instance.isRoyale && GameManager.instance.localPlayer != null && (GameManager.instance.localPlayer.team == Team.Red || GameManager.instance.localPlayer.team == Team.Blue) && (GameManager.instance.gameStatus == GameStatus.Warmup || GameManager.instance.gameStatus == GameStatus.Countdown))
            {
                string readyStr = "Ready";
                if(GameManager.instance.players[GameManager.instance.localPlayerIndex].isReady)
                    readyStr = "Unready";
                if(GUI.Button(new Rect(Screen.width * 0.5f - baseMenuWidthHalf + 690, Screen.height * 0.5f + baseMenuHeightHalf - 215, 64, 22), readyStr, "ButtonOrange2"))
                {
                    // The new value is always the negation of the current isReady. A server
                    // applies it directly, a client asks the server, and a peer that is neither
                    // applies it locally just like a server.
                    if(Network.isServer)
                        GameManager.instance.ChangeIsReadyAt(GameManager.instance.localPlayerIndex, !GameManager.instance.players[GameManager.instance.localPlayerIndex].isReady);
                    else if(Network.isClient)
                        NetworkManager.instance.networkView1.RPC("RequestChangeIsReadyAt", RPCMode.Server, GameManager.instance.localPlayerIndex, !GameManager.instance.players[GameManager.instance.localPlayerIndex].isReady);
                    else
                        GameManager.instance.ChangeIsReadyAt(GameManager.instance.localPlayerIndex, !GameManager.instance.players[GameManager.instance.localPlayerIndex].isReady);
                }
            }

            if(GUI.Button(new Rect(Screen.width * 0.5f + baseMenuWidthHalf - 160 - 10, Screen.height * 0.5f + baseMenuHeightHalf - 175 - 10, 79, 32), "Stats"))
            {
                // ShowStats is called with 1 and showPlayer is then set to -2; this order matters
                // if ShowStats itself writes showPlayer.
                StatsManager.instance.ShowStats(1);
                StatsManager.instance.showPlayer = -2;
            }

            if(GUI.Button(new Rect(Screen.width * 0.5f + baseMenuWidthHalf - 160 - 10 + 81, Screen.height * 0.5f + baseMenuHeightHalf - 175 - 10, 79, 32), "Mute"))
            {
                // The mute dialog is opened through menuGameComponent rather than this instance's
                // own changeMute field, and the quick mute list is flagged open at the same time.
                GameManager.instance.menuGameComponent.changeMute = true;
                GameManager.instance.quickMuteListOpen = true;
            }

            if(GUI.Button(new Rect(Screen.width * 0.5f + baseMenuWidthHalf - 160 - 10, Screen.height * 0.5f + baseMenuHeightHalf - 130 - 10 - 8, 160, 32), "Options"))
            {
                options = true;
                GlobalManager.instance.InitOptions();
            }

            if(GUI.Button(new Rect(Screen.width * 0.5f + baseMenuWidthHalf - 160 - 10, Screen.height * 0.5f + baseMenuHeightHalf - 85 - 10 - 16, 160, 32), "Buy Items"))
                GlobalManager.instance.OpenSteamBallStore();

            if(GUI.Button(new Rect(Screen.width * 0.5f + baseMenuWidthHalf - 160 - 10, Screen.height * 0.5f + baseMenuHeightHalf - 40 - 10 - 24, 160, 32), "Ball 3D Market"))
                GlobalManager.instance.OpenSteamBallMarket();

            if(GUI.Button(new Rect(Screen.width * 0.5f + baseMenuWidthHalf - 160 - 10, Screen.height * 0.5f + baseMenuHeightHalf + 5 - 10 - 32, 160, 32), "Your Items"))
            {
                // A shop-info fetch that previously ended in Error is retried, and a logged-in
                // player gets a coin check. Both are started as coroutines, so StartShop runs at
                // once without waiting for either to finish.
                if(BASManager.instance.getShopItemsInfoFinishStatus == GetShopItemsInfoFinishStatus.Error)
                    StartCoroutine(BASManager.instance.GetShopItemsInfo());
                if(BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged)
                    StartCoroutine(BASManager.instance.CheckBuyCoins(false));
                ShopManager.instance.StartShop(-1, true, true);
            }

            // Spectators outside replays get the camera bar, centred by two FlexibleSpaces, along
            // the bottom 47 pixels across the full screen width.
            if(!ReplayManager.instance.isPlaying && GameManager.instance.localPlayer != null && GameManager.instance.localPlayer.team == Team.Spec)
            {
                GUILayout.BeginArea(new Rect(0, Screen.height - 47, Screen.width, 45));
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                GameManager.instance.CameraBar(false);
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
                GUILayout.EndArea();
            }

            if(GUI.enabled)
            {
                // GUI.tooltip is copied only during Repaint events, so the field keeps the value
                // from the drawing pass rather than from the layout or input passes.
                if (Event.current.type.Equals(EventType.Repaint))
                    tooltip = GUI.tooltip;
                DragServiceGUI();
            }

            // Whenever the "message" control does not have keyboard focus, setMessageFieldFocus is
            // set to 2 again.
            if(GUI.GetNameOfFocusedControl() != "message")
                setMessageFieldFocus = 2;
        }

        // The dialogs are checked in a fixed order, and all flags that are set draw in the same
        // pass, with later ones drawn over earlier ones. Each one re-enables GUI, because the
        // check at the top left it disabled.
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
            // This dialog is treated as a sub-page of Options: once it reports true, its flag is
            // cleared and Options is reopened. fullscreenOptions2, opened from the fullscreen
            // button, simply closes instead.
            if(ShopManager.instance.FullscreenOptions())
            {
                fullscreenOptions = false;
                options = true;
            }
        }

        if(fullscreenOptions2)
        {
            GUI.enabled = true;
            if(ShopManager.instance.FullscreenOptions())
                fullscreenOptions2 = false;
        }

        if(shirtNumberOptions)
        {
            GUI.enabled = true;
            // The shirt number, mute effects and pro dialogs follow the same
            // close-and-return-to-Options pattern as fullscreenOptions.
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

        if(ballEditorOptions)
        {
            // The ball editor preview object is active only while the editor is open. The
            // activeSelf checks mean SetActive is called only when the state actually has to
            // change, not on every pass.
            if(!GameManager.instance.ballEditorPreviewFolder.activeSelf)
                GameManager.instance.ballEditorPreviewFolder.SetActive(true);
            GUI.enabled = true;
            BallEditor();
        }
        else if(GameManager.instance.ballEditorPreviewFolder.activeSelf)
            GameManager.instance.ballEditorPreviewFolder.SetActive(false);

        if(proOptions)
        {
            GUI.enabled = true;
            if(ShopManager.instance.ProOptions(false))
            {
                proOptions = false;
                options = true;
            }
        }

        if(voteMenu)
        {
            GUI.enabled = true;
            VoteMenu();
        }
    }

    /// <summary>
    /// Returns the pixel height of the drawn list: 35 per row. For example, 4 players give 140, and
    /// an empty team gives 0 with nothing drawn.
    /// </summary>
    public virtual int PlayersList(Team team)
    {
        int skinHeight = 0;
        int num = 0;
        CPlayer player = null;
        UnityScript.Lang.Array playersArray = null;
        playersArray = new UnityScript.Lang.Array();
        // Only slots whose player exists and is on the requested team are collected, so empty
        // slots and other teams are skipped.
        for(int i = 0; i < GameManager.instance.players.Length; i++)
        {
            player = GameManager.instance.players[i];
            if(player.exist && player.team == team)
                playersArray.Add(player);
            // The sort is given the index range from 0 to the array's last index, so it covers
            // every player collected so far.
            GameManager.instance.ShellsortPlayersArray(playersArray, 0, playersArray.length - 1);
        }
        for(int i = 0; i < playersArray.length; i++)
        {
            player = playersArray[i] as CPlayer;
            if(player.exist && player.team == team)
            {
                // Once sorted, the list position no longer matches a slot in players, so the real
                // slot index is looked up and passed to ShowPlayer twice.
                int index = GameManager.instance.FindPlayerIndex(player);
                int adj = 0;
                // Lists with fewer than 6 players are shifted 10 pixels right. For example, 5
                // players are drawn at x 10, and 6 or more at x 0.
                if(playersArray.length < 6)
                    adj = 10;
                // Rows are stacked at num * 35 with a height of 30, which leaves a 5-pixel gap
                // between rows.
                GlobalManager.instance.ShowPlayer(new Rect(adj, num * 35, 220, 30), player, index, index);
                num++;
                skinHeight += 35;
            }
        }
        return skinHeight;
    }
}
