/*
 * Draws the in-game main menu with Unity's immediate-mode GUI, as a generator enumerator whose
 * MoveNext normally runs one whole pass and then finishes. A full pass draws the centered panel
 * and a control row with admin and vote buttons. It then calls DrawMenuBody for the header, window
 * buttons, team joins, player lists, info panels and action buttons, and ends with DrawDialogs,
 * which draws each open dialog. All three share the menu state held in akk and the team strings in
 * akf and akg. The Yes and No vote buttons can yield a WaitForEndOfFrame, and the next MoveNext
 * then resumes in states 2 to 5, which draw only the remaining pieces.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

public partial class MenuGame : MonoBehaviour
{
    internal sealed partial class MenuMainGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForEndOfFrame>
    {
        internal sealed partial class MenuMainEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForEndOfFrame>, System.Collections.IEnumerator
        {
            /// <summary>
            /// _state selects where drawing picks up: 0 starts a full pass, 1 marks a finished
            /// enumerator, and 2 to 5 are the resume points passed as yieldState to the vote button
            /// helpers. Returning false tells the caller there is nothing further to iterate.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    // YieldDefault(1) at the end of DrawDialogs leaves the enumerator here, so
                    // calling MoveNext again after a completed pass draws nothing.
                    case 1:
                        {
                            return false;
                        }

                    // Reached after the admin row's Yes button yielded with 2. The chat note is
                    // added once per resume. The No button is still drawn and yields to 3 on a
                    // click; otherwise the rest of the menu and the dialogs follow.
                    case 2:
                        {
                            akk.AddToChat("You have already voted.", string.Empty, false, false, false);
                            if (DrawVoteNoButton(3)) return true;
                            DrawMenuBody();
                            return DrawDialogs();
                        }

                    // Reached after the admin No button yielded with 3, either from a full pass or
                    // from state 2; only the menu body and dialogs are left to draw.
                    case 3:
                        {
                            akk.AddToChat("You have already voted.", string.Empty, false, false, false);
                            DrawMenuBody();
                            return DrawDialogs();
                        }

                    // Same as state 2, but for the non-admin vote row, whose Yes button yields 4
                    // and whose No button yields 5.
                    case 4:
                        {
                            akk.AddToChat("You have already voted.", string.Empty, false, false, false);
                            if (DrawVoteNoButton(5)) return true;
                            DrawMenuBody();
                            return DrawDialogs();
                        }

                    // Final resume point of the non-admin vote row, reached after its No button
                    // yielded with 5.
                    case 5:
                        {
                            akk.AddToChat("You have already voted.", string.Empty, false, false, false);
                            DrawMenuBody();
                            return DrawDialogs();
                        }

                    case 0:
                    default:
                        {
                            // Any open dialog flag turns GUI.enabled off, which makes the check
                            // below skip the whole menu panel. Only DrawDialogs then draws, and it
                            // re-enables the GUI before each dialog it shows.
                            if (akk.leaveConfirmation || akk.linkCopy || akk.options || akk.playerOptions || akk.help || akk.changeStadium || akk.changeBall || akk.saveReplayConfirmation || akk.saveReplayDialog || akk.changeMute || akk.autoJoin || akk.sendRateOptions || akk.fullscreenOptions || akk.fullscreenOptions2 || akk.shirtNumberOptions || akk.muteEffectsOptions || akk.ballEditorOptions || akk.proOptions || akk.showTopRanks || akk.voteMenu)
                                GUI.enabled = false;
                            // The team names are reconverted with ColorsToHTML on every pass and
                            // kept in akf and akg for the team labels in DrawMenuBody.
                            akf = StaticVariables.ColorsToHTML(GameManager.instance.FindTeamName(Team.Red).name, true);
                            akg = StaticVariables.ColorsToHTML(GameManager.instance.FindTeamName(Team.Blue).name, true);
                            if (GUI.enabled)
                            {
                                // Every rectangle is placed relative to the screen center. With a
                                // 1280-wide screen and a baseMenuWidthHalf of 430, the box starts
                                // at x = 640 − 430 = 210.
                                GUI.Box(new Rect(((float)Screen.width) * 0.5f - ((float)akk.baseMenuWidthHalf), ((float)Screen.height) * 0.5f - ((float)akk.baseMenuHeightHalf), ((float)akk.baseMenuWidth), ((float)akk.baseMenuHeight)), string.Empty);
                                // The three 260×245 list areas sit at offsets 10, 300 and 590.
                                // Each carries a tooltip string naming its list, which reaches
                                // akk.tooltip when DrawMenuBody copies GUI.tooltip.
                                GUILayout.BeginArea(new Rect(((float)Screen.width) * 0.5f - ((float)akk.baseMenuWidthHalf) + 10, ((float)Screen.height) * 0.5f - ((float)akk.baseMenuHeightHalf) + 35, ((float)260), ((float)245)), new GUIContent(string.Empty, "RedList"));
                                GUILayout.Box(new GUIContent(string.Empty, "RedList"), "BoxTransparent", GUILayout.ExpandHeight(true));
                                GUILayout.EndArea();
                                GUILayout.BeginArea(new Rect(((float)Screen.width) * 0.5f - ((float)akk.baseMenuWidthHalf) + 300, ((float)Screen.height) * 0.5f - ((float)akk.baseMenuHeightHalf) + 35, ((float)260), ((float)245)), new GUIContent(string.Empty, "SpecList"));
                                GUILayout.Box(new GUIContent(string.Empty, "SpecList"), "BoxTransparent", GUILayout.ExpandHeight(true));
                                GUILayout.EndArea();
                                GUILayout.BeginArea(new Rect(((float)Screen.width) * 0.5f - ((float)akk.baseMenuWidthHalf) + 590, ((float)Screen.height) * 0.5f - ((float)akk.baseMenuHeightHalf) + 35, ((float)260), ((float)245)), new GUIContent(string.Empty, "BlueList"));
                                GUILayout.Box(new GUIContent(string.Empty, "BlueList"), "BoxTransparent", GUILayout.ExpandHeight(true));
                                GUILayout.EndArea();
                                // Opens the 266×100 area and the horizontal group for the control
                                // row. The first two calls of DrawMenuBody close them, so every
                                // path from here must reach DrawMenuBody.
                                GUILayout.BeginArea(new Rect(((float)Screen.width) * 0.5f - ((float)akk.baseMenuWidthHalf) + 10, ((float)Screen.height) * 0.5f - ((float)akk.baseMenuHeightHalf) + 285, ((float)266), ((float)100)));
                                GUILayout.BeginHorizontal();
                                // Admin row: taken only outside replay playback, when a local
                                // player exists and that player is an admin.
                                if (!(ReplayManager.instance.isPlaying || GameManager.instance.localPlayer == null || (!GameManager.instance.localPlayer.isAdmin)))
                                {
                                    // Reset does nothing during ranking or team-ranking games. The
                                    // server resets the players itself and sends the P RPC to
                                    // every other peer; a client asks the server instead; with
                                    // neither role, the click has no effect.
                                    if (GUILayout.Button("Reset", GUILayout.Width(((float)50)), GUILayout.Height(((float)25))))
                                        if (!(GameManager.instance.isRanking || GameManager.instance.isTeamRanking))
                                            if (Network.isServer)
                                            {
                                                GameManager.instance.ResetPlayers();
                                                NetworkManager.instance.networkView2.RPC("P", RPCMode.Others, new object[0]);
                                            }
                                            else
                                                if (Network.isClient)
                                                NetworkManager.instance.networkView1.RPC("RequestResetPlayers", RPCMode.Server, new object[0]);
                                    // Rand follows the same server/client split, but here the
                                    // server only calls RandomPlayer and sends no RPC.
                                    if (GUILayout.Button("Rand", GUILayout.Width(((float)50)), GUILayout.Height(((float)25))))
                                        if (!(GameManager.instance.isRanking || GameManager.instance.isTeamRanking))
                                            if (Network.isServer)
                                                GameManager.instance.RandomPlayer();
                                            else
                                                if (Network.isClient)
                                                NetworkManager.instance.networkView1.RPC("RequestRandomPlayer", RPCMode.Server, new object[0]);
                                    // Admins get Pause regardless of their team, unlike the
                                    // non-admin row below.
                                    if (GUILayout.Button("Pause (P)", GUILayout.Width(((float)80)), GUILayout.Height(((float)25)))) GameManager.instance.PauseHelper();
                                    // In dedicated rooms the Vote button shows when no vote is
                                    // running or the local player has already voted; otherwise Yes
                                    // and No are offered.
                                    if (StaticVariables.roomIsDedicated)
                                        if (GameManager.instance.currentVoteType == VoteType.None || GameManager.instance.localPlayer.vote != Vote.None)
                                        {
                                            // A player with muted status sees a disabled Vote
                                            // button in its place.
                                            if (BASManager.instance.basPlayer.status != BASPlayerStatus.Muted)
                                            {
                                                if (GUILayout.Button("Vote", GUILayout.Width(((float)60)), GUILayout.Height(((float)25))))
                                                {
                                                    akk.voteMenu = true;
                                                    akk.InitVoteMenu();
                                                }
                                            }
                                            else
                                            {
                                                // GUI.enabled is turned off only around this button
                                                // and set back to true, so the controls after it
                                                // stay clickable.
                                                GUI.enabled = false;
                                                GUILayout.Button(StaticVariables.ColorsToHTML("^1Vote", false), GUILayout.Width(((float)60)), GUILayout.Height(((float)25)));
                                                GUI.enabled = true;
                                            }
                                        }
                                        else
                                        {
                                            // A true result means the button yielded: MoveNext
                                            // returns at once, and the next call resumes in state
                                            // 2 or 3.
                                            if (DrawVoteYesButton(2)) return true;
                                            if (DrawVoteNoButton(3)) return true;
                                        }
                                }
                                else
                                    if (!(ReplayManager.instance.isPlaying || GameManager.instance.localPlayer == null || (!StaticVariables.roomIsDedicated)))
                                {
                                    // Non-admin row, used only in dedicated rooms outside replay
                                    // with a local player. Spectators get neither Pause nor any
                                    // voting control here.
                                    if (GameManager.instance.localPlayer.team != Team.Spec && GUILayout.Button("Pause (P)", GUILayout.Width(((float)80)), GUILayout.Height(((float)25)))) GameManager.instance.PauseHelper();
                                    // The Vote button needs voteTimer to have reached voteTime, a
                                    // team other than spectators, and either no running vote or a
                                    // vote already cast.
                                    if (GameManager.instance.localPlayer.voteTimer >= StaticVariables.voteTime && GameManager.instance.localPlayer.team != Team.Spec && (GameManager.instance.currentVoteType == VoteType.None || GameManager.instance.localPlayer.vote != Vote.None))
                                    {
                                        if (GUILayout.Button("Vote", GUILayout.Width(((float)60)), GUILayout.Height(((float)25))))
                                        {
                                            akk.voteMenu = true;
                                            akk.InitVoteMenu();
                                        }
                                    }
                                    else
                                        if (GameManager.instance.currentVoteType == VoteType.None || GameManager.instance.localPlayer.vote != Vote.None)
                                    {
                                        // While the vote timer runs, the remaining time is shown
                                        // as a whole number. With voteTime 30 and voteTimer 12.4,
                                        // the difference 17.6 is shown as 17.
                                        if (GameManager.instance.localPlayer.team != Team.Spec)
                                            GUILayout.Label((string.Empty + UnityBuiltins.parseInt(StaticVariables.voteTime - GameManager.instance.localPlayer.voteTimer)), GUILayout.Width(((float)60)), GUILayout.Height(((float)25)));
                                    }
                                    else
                                    {
                                        // Same yielding contract as the admin row, but with resume
                                        // states 4 and 5.
                                        if (DrawVoteYesButton(4)) return true;
                                        if (DrawVoteNoButton(5)) return true;
                                    }
                                }

                                // Reached only when no dialog is open, so the menu body is skipped
                                // while any dialog is up.
                                DrawMenuBody();
                            }

                            // DrawDialogs returns false, so a pass with no vote yield ends the
                            // enumerator.
                            return DrawDialogs();
                        }
                }
            }

            /// <summary>
            /// Draws the Yes button and returns true only when it yields. A click with no vote cast
            /// sends RequestVote with value 1 to the server and drawing continues. A click after
            /// voting calls Yield with yieldState, and MoveNext returns that result, so the next
            /// call restarts at the matching case.
            /// </summary>
            private bool DrawVoteYesButton(int yieldState)
            {
                if (GUILayout.Button("Yes", GUILayout.Width(((float)37)), GUILayout.Height(((float)25))))
                    if (GameManager.instance.localPlayer.vote == Vote.None)
                        NetworkManager.instance.networkView1.RPC("RequestVote", RPCMode.Server, (new object[] { UnityBuiltins.parseInt(1) }));
                    else
                        return Yield(yieldState, new UnityEngine.WaitForEndOfFrame());
                return false;
            }

            /// <summary>
            /// Mirrors DrawVoteYesButton with a 32-wide button and vote value 2.
            /// </summary>
            private bool DrawVoteNoButton(int yieldState)
            {
                if (GUILayout.Button("No", GUILayout.Width(((float)32)), GUILayout.Height(((float)25))))
                    if (GameManager.instance.localPlayer.vote == Vote.None)
                        NetworkManager.instance.networkView1.RPC("RequestVote", RPCMode.Server, (new object[] { UnityBuiltins.parseInt(2) }));
                    else
                        return Yield(yieldState, new UnityEngine.WaitForEndOfFrame());
                return false;
            }

            /// <summary>
            /// Draws everything around and below the control row. It starts by closing the
            /// horizontal group and area opened in MoveNext, so it must only run after they were
            /// opened.
            /// </summary>
            private void DrawMenuBody()
            {
                GUILayout.EndHorizontal();
                GUILayout.EndArea();
                GUI.Label(new Rect(((float)Screen.width) * 0.5f - ((float)akk.baseMenuWidthHalf) + 10, ((float)Screen.height) * 0.5f - ((float)akk.baseMenuHeightHalf), ((float)160), ((float)30)), "www.gameportal.example", "LabelYellow");
                // The header text is rebuilt on every pass. With 5 of 10 players in a dedicated
                // team-ranking room it reads "- [5/10] [RANKING] ", then the mode name, then " |
                // ", then the server name.
                akh = "- ";
                if (!ReplayManager.instance.isPlaying && !GlobalManager.instance.isTutorial && !GlobalManager.instance.isBotGame)
                    akh += "[" + GameManager.instance.CountPlayers(Team.None) + "/" + StaticVariables.connectedServerMaxPlayers + "] ";
                if (StaticVariables.roomIsDedicated)
                {
                    if (GameManager.instance.isTeamRanking) akh += "[RANKING] ";
                    akh += (GameManager.instance.TeamMaxToModeName(GameManager.instance.teamMax) + " | ");
                }

                akh += StaticVariables.connectedServerName;
                // Beginner rooms get a different label style. The label starts 170 pixels in and
                // is baseMenuWidth − 405 wide, so a width of 860 gives 455.
                if (StaticVariables.roomIsBeginner)
                    GUI.Label(new Rect(((float)Screen.width) * 0.5f - ((float)akk.baseMenuWidthHalf) + 10 + 160, ((float)Screen.height) * 0.5f - ((float)akk.baseMenuHeightHalf), ((float)akk.baseMenuWidth - 405), ((float)30)), akh, "LabelYellow2");
                else
                    GUI.Label(new Rect(((float)Screen.width) * 0.5f - ((float)akk.baseMenuWidthHalf) + 10 + 160, ((float)Screen.height) * 0.5f - ((float)akk.baseMenuHeightHalf), ((float)akk.baseMenuWidth - 405), ((float)30)), akh, "LabelWhite");
                // A 225-wide strip flush with the panel's right edge; the FlexibleSpace pushes the
                // buttons against that edge.
                GUILayout.BeginArea(new Rect(((float)Screen.width) * 0.5f + ((float)akk.baseMenuWidthHalf) - 225, ((float)Screen.height) * 0.5f - ((float)akk.baseMenuHeightHalf) + 5, ((float)225), ((float)30)));
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                if (!ReplayManager.instance.isPlaying)
                {
                    // The shared skin's button image position is set to ImageLeft only for the Rec
                    // button. It is then set to ImageAbove, which later buttons see.
                    GUI.skin.button.imagePosition = ImagePosition.ImageLeft;
                    // The icon follows akk.isReplayRecording, while the click action checks
                    // ReplayManager's own isRecording flag.
                    if (GUILayout.Button(new GUIContent("Rec", (akk.isReplayRecording ? GameManager.instance.recIconOn : GameManager.instance.recIconOff)), GUILayout.Height(((float)25)), GUILayout.Width(((float)80))))
                        if (ReplayManager.instance.isRecording)
                            if (Application.isWebPlayer)
                            {
                                // In the web player, stopping a recording also calls the page's
                                // ShowDiv function and leaves fullscreen before the save
                                // confirmation is shown.
                                Application.ExternalCall("ShowDiv", (new object[] { "divSave", UnityBuiltins.parseInt(1) }));
                                ReplayManager.instance.StopRecording();
                                akk.saveReplayConfirmation = true;
                                Screen.fullScreen = false;
                            }
                            else
                            {
                                ReplayManager.instance.StopRecording();
                                akk.saveReplayConfirmation = true;
                            }
                        else
                            ReplayManager.instance.StartRecording();
                    GUI.skin.button.imagePosition = ImagePosition.ImageAbove;
                }

                // Exit never leaves directly; it only raises the leave confirmation dialog, or
                // refuses.
                if (GUILayout.Button("Exit", GUILayout.Height(((float)25))))
                    if (ReplayManager.instance.isPlaying)
                        akk.leaveConfirmation = true;
                    else
                    {
                        // Leaving is refused during the countdown or play phase of a ranking game
                        // when the local player is on Red or Blue, or holds player index 0.
                        if (GameManager.instance.isRanking
                            && (GameManager.instance.gameStatus == GameStatus.Countdown || GameManager.instance.gameStatus == GameStatus.Play)
                            && (GameManager.instance.localPlayer.team == Team.Red || GameManager.instance.localPlayer.team == Team.Blue || GameManager.instance.localPlayerIndex == 0))
                            akk.AddToChat("^0You can not leave ranking games.", string.Empty, false, false, false);
                        else
                            akk.leaveConfirmation = true;
                    }

                // When fullscreen, this switches to a window at the minimum resolution. Otherwise
                // it either opens the fullscreen dialog, when currentShowFullscreenDialog is set,
                // or goes straight to the stored fullscreen resolution and refresh rate.
                if (GUILayout.Button(new GUIContent(GameManager.instance.fullscreenIcon), GUILayout.Height(((float)25)), GUILayout.Width(((float)25))))
                    if (Screen.fullScreen)
                    {
                        Screen.fullScreen = false;
                        Screen.SetResolution(StaticVariables.minWidth, StaticVariables.minHeight, false);
                    }
                    else
                        if (ShopManager.instance.currentShowFullscreenDialog || Screen.fullScreen)
                    {
                        // Copies the current resolution choice and dialog preference into the
                        // fields that the fullscreen dialog edits, before that dialog is drawn.
                        akk.fullscreenOptions2 = true;
                        ShopManager.instance.selectedResolution = ShopManager.instance.currentSelectedResolution;
                        ShopManager.instance.showFullscreenDialog = ShopManager.instance.currentShowFullscreenDialog;
                    }
                    else
                        Screen.SetResolution(ShopManager.instance.resWidth, ShopManager.instance.resHeight, true, ShopManager.instance.resRefreshRate);
                // Closes the menu by starting SetMenu as a coroutine on akk, not by changing any
                // local flag.
                if (GUILayout.Button(new GUIContent(GameManager.instance.closeIcon), "ButtonRed", GUILayout.Height(((float)25)), GUILayout.Width(((float)24))))
                    akk.StartCoroutine(GameManager.instance.SetMenu(false, MenuGameState.Main));
                GUILayout.Space(((float)10));
                GUILayout.EndHorizontal();
                GUILayout.EndArea();
                // A second area covers the whole panel, and its first 40 pixels are left as
                // spacing under the header.
                GUILayout.BeginArea(new Rect(((float)Screen.width) * 0.5f - ((float)akk.baseMenuWidthHalf), ((float)Screen.height) * 0.5f - ((float)akk.baseMenuHeightHalf), ((float)akk.baseMenuWidth), ((float)akk.baseMenuHeight)));
                GUILayout.Space(((float)40));
                GUILayout.BeginHorizontal();
                // Red's Join button needs a dedicated, non-ranking room, a local player not
                // already on Red, no replay, and a teamJoinTimer past teamJoinTime. With the
                // button shown, the team label moves to x 50 and narrows to 70 to make room.
                if (StaticVariables.roomIsDedicated && !GameManager.instance.isRanking && GameManager.instance.localPlayer != null && GameManager.instance.localPlayer.team != Team.Red && !ReplayManager.instance.isPlaying && GameManager.instance.localPlayer.teamJoinTimer > StaticVariables.teamJoinTime)
                {
                    GUI.Label(new Rect(((float)50), ((float)45), ((float)70), ((float)36)), akf, "LabelRed");
                    if (GUI.Button(new Rect(((float)140), ((float)42), ((float)100), ((float)22)), "Join", "ButtonRed2")) GameManager.instance.ChangeTeamAtHelper(GameManager.instance.localPlayerIndex, Team.Red);
                }
                else
                    GUI.Label(new Rect(((float)70), ((float)45), ((float)130), ((float)36)), akf, "LabelRed");
                // The average ping label for Red is colored by PingToColorStr according to its
                // value.
                GUI.Label(new Rect(((float)220), ((float)35), ((float)40), ((float)36)), StaticVariables.ColorsToHTML((StaticVariables.PingToColorStr(GameManager.instance.avgPingRed) + GameManager.instance.avgPingRed), false), "LabelPing");
                // Joining the spectators has no teamJoinTimer condition, unlike the two teams.
                if (StaticVariables.roomIsDedicated && !GameManager.instance.isRanking && GameManager.instance.localPlayer != null && GameManager.instance.localPlayer.team != Team.Spec && !ReplayManager.instance.isPlaying)
                {
                    GUI.Label(new Rect(((float)315), ((float)45), ((float)130), ((float)36)), "SPECTATORS", "LabelSpec");
                    if (GUI.Button(new Rect(((float)445), ((float)42), ((float)100), ((float)22)), "Join")) GameManager.instance.ChangeTeamAtHelper(GameManager.instance.localPlayerIndex, Team.Spec);
                }
                else
                    GUI.Label(new Rect(((float)365), ((float)45), ((float)130), ((float)36)), "SPECTATORS", "LabelSpec");
                // Same conditions as the Red join, applied to Blue; the label shifts from x 650 to
                // x 630 when the button is shown.
                if (StaticVariables.roomIsDedicated && !GameManager.instance.isRanking && GameManager.instance.localPlayer != null && GameManager.instance.localPlayer.team != Team.Blue && !ReplayManager.instance.isPlaying && GameManager.instance.localPlayer.teamJoinTimer > StaticVariables.teamJoinTime)
                {
                    GUI.Label(new Rect(((float)630), ((float)45), ((float)70), ((float)36)), akg, "LabelBlue");
                    if (GUI.Button(new Rect(((float)720), ((float)42), ((float)100), ((float)22)), "Join", "ButtonBlue2")) GameManager.instance.ChangeTeamAtHelper(GameManager.instance.localPlayerIndex, Team.Blue);
                }
                else
                    GUI.Label(new Rect(((float)650), ((float)45), ((float)130), ((float)36)), akg, "LabelBlue");
                GUI.Label(new Rect(((float)800), ((float)35), ((float)40), ((float)36)), StaticVariables.ColorsToHTML((StaticVariables.PingToColorStr(GameManager.instance.avgPingBlue) + GameManager.instance.avgPingBlue), false), "LabelPing");
                GUILayout.EndHorizontal();
                GUILayout.Space(((float)30));
                // aki is reset before the lists and then reused for each list's returned value.
                aki = default(int);
                GUILayout.BeginHorizontal();
                GUILayout.Space(((float)20));
                // Each scroll position is written back into akk, so the list keeps its scroll
                // offset across passes.
                akk.redListScroll = GUILayout.BeginScrollView(akk.redListScroll, false, false, GUILayout.Height(((float)200)));
                GUILayout.BeginVertical();
                // The value returned by PlayersList becomes extra space after the list, inside its
                // scroll view.
                aki = akk.PlayersList(Team.Red);
                GUILayout.EndVertical();
                GUILayout.Space(((float)aki));
                GUILayout.EndScrollView();
                GUILayout.Space(((float)50));
                akk.specListScroll = GUILayout.BeginScrollView(akk.specListScroll, false, false, GUILayout.Height(((float)200)));
                GUILayout.BeginVertical();
                aki = akk.PlayersList(Team.Spec);
                GUILayout.EndVertical();
                GUILayout.Space(((float)aki));
                GUILayout.EndScrollView();
                GUILayout.Space(((float)50));
                akk.blueListScroll = GUILayout.BeginScrollView(akk.blueListScroll, false, false, GUILayout.Height(((float)200)));
                GUILayout.BeginVertical();
                aki = akk.PlayersList(Team.Blue);
                GUILayout.EndVertical();
                GUILayout.Space(((float)aki));
                GUILayout.EndScrollView();
                GUILayout.Space(((float)20));
                GUILayout.EndHorizontal();
                GUILayout.EndArea();
                // The chat, game info and ping panels are drawn by akk at fixed offsets from the
                // panel's bottom edge.
                akk.Chat(new Rect(((float)Screen.width) * 0.5f - ((float)akk.baseMenuWidthHalf) + 296, ((float)Screen.height) * 0.5f + ((float)akk.baseMenuHeightHalf) - 210, ((float)370), ((float)200)));
                akk.GameInfo(new Rect(((float)Screen.width) * 0.5f - ((float)akk.baseMenuWidthHalf) + 22, ((float)Screen.height) * 0.5f + ((float)akk.baseMenuHeightHalf) - 185, ((float)250), ((float)250)));
                akk.PingInfo(new Rect(((float)Screen.width) * 0.5f - ((float)akk.baseMenuWidthHalf) + 690 + 80 - 10, ((float)Screen.height) * 0.5f + ((float)akk.baseMenuHeightHalf) - 215, ((float)250), ((float)200)));
                // The Ready button appears only in dedicated, non-ranking, non-royale rooms, for a
                // Red or Blue player during warmup or countdown.
                if (StaticVariables.roomIsDedicated && !GameManager.instance.isRanking && !GameManager.instance.isRoyale && GameManager.instance.localPlayer != null)
                    if (GameManager.instance.localPlayer.team == Team.Red || GameManager.instance.localPlayer.team == Team.Blue)
                        if (GameManager.instance.gameStatus == GameStatus.Warmup || GameManager.instance.gameStatus == GameStatus.Countdown)
                        {
                            akj = "Ready";
                            // The label reflects the current flag, and a click asks for the
                            // opposite value.
                            if (GameManager.instance.players[GameManager.instance.localPlayerIndex].isReady) akj = "Unready";
                            // The server changes readiness itself and a client asks the server by
                            // RPC. With neither network role, the else binds to the client check,
                            // so the change is applied locally.
                            if (GUI.Button(new Rect(((float)Screen.width) * 0.5f - ((float)akk.baseMenuWidthHalf) + 690, ((float)Screen.height) * 0.5f + ((float)akk.baseMenuHeightHalf) - 215, ((float)64), ((float)22)), akj, "ButtonOrange2"))
                                if (Network.isServer) GameManager.instance.ChangeIsReadyAt(GameManager.instance.localPlayerIndex, !GameManager.instance.players[GameManager.instance.localPlayerIndex].isReady);
                                else
                                    if (Network.isClient)
                                    NetworkManager.instance.networkView1.RPC("RequestChangeIsReadyAt", RPCMode.Server, (new object[] { GameManager.instance.localPlayerIndex, !GameManager.instance.players[GameManager.instance.localPlayerIndex].isReady }));
                                else GameManager.instance.ChangeIsReadyAt(GameManager.instance.localPlayerIndex, !GameManager.instance.players[GameManager.instance.localPlayerIndex].isReady);
                        }

                if (GUI.Button(new Rect(((float)Screen.width) * 0.5f + ((float)akk.baseMenuWidthHalf) - 160 - 10, ((float)Screen.height) * 0.5f + ((float)akk.baseMenuHeightHalf) - 175 - 10, ((float)79), ((float)32)), "Stats"))
                {
                    // Stats opens with argument 1 and showPlayer set to −2.
                    StatsManager.instance.ShowStats(1);
                    StatsManager.instance.showPlayer = -2;
                }

                if (GUI.Button(new Rect(((float)Screen.width) * 0.5f + ((float)akk.baseMenuWidthHalf) - 160 - 10 + 81, ((float)Screen.height) * 0.5f + ((float)akk.baseMenuHeightHalf) - 175 - 10, ((float)79), ((float)32)), "Mute"))
                {
                    // Mute sets changeMute through GameManager's menuGameComponent reference
                    // rather than through akk, and also opens the quick mute list.
                    GameManager.instance.menuGameComponent.changeMute = true;
                    GameManager.instance.quickMuteListOpen = true;
                }

                if (GUI.Button(new Rect(((float)Screen.width) * 0.5f + ((float)akk.baseMenuWidthHalf) - 160 - 10, ((float)Screen.height) * 0.5f + ((float)akk.baseMenuHeightHalf) - 130 - 10 - 8, ((float)160), ((float)32)), "Options"))
                {
                    akk.options = true;
                    GlobalManager.instance.InitOptions();
                }

                if (GUI.Button(new Rect(((float)Screen.width) * 0.5f + ((float)akk.baseMenuWidthHalf) - 160 - 10, ((float)Screen.height) * 0.5f + ((float)akk.baseMenuHeightHalf) - 85 - 10 - 16, ((float)160), ((float)32)), "Buy Items"))
                    GlobalManager.instance.OpenSteamBallStore();
                if (GUI.Button(new Rect(((float)Screen.width) * 0.5f + ((float)akk.baseMenuWidthHalf) - 160 - 10, ((float)Screen.height) * 0.5f + ((float)akk.baseMenuHeightHalf) - 40 - 10 - 24, ((float)160), ((float)32)), "Ball 3D Market"))
                    GlobalManager.instance.OpenSteamBallMarket();
                if (GUI.Button(new Rect(((float)Screen.width) * 0.5f + ((float)akk.baseMenuWidthHalf) - 160 - 10, ((float)Screen.height) * 0.5f + ((float)akk.baseMenuHeightHalf) + 5 - 10 - 32, ((float)160), ((float)32)), "Your Items"))
                {
                    // Before opening the shop, a failed shop-info fetch is restarted, and a
                    // logged-in player's coins are checked again.
                    if (BASManager.instance.getShopItemsInfoFinishStatus == GetShopItemsInfoFinishStatus.Error)
                        akk.StartCoroutine(BASManager.instance.GetShopItemsInfo());
                    if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged)
                        akk.StartCoroutine(BASManager.instance.CheckBuyCoins(false));
                    ShopManager.instance.StartShop(-1, true, true);
                }

                // Spectators outside replay get the camera bar, centered in a 45-high strip at the
                // bottom of the screen. On a 1080-high screen the strip starts at y 1033.
                if (!ReplayManager.instance.isPlaying && GameManager.instance.localPlayer != null && GameManager.instance.localPlayer.team == Team.Spec)
                {
                    GUILayout.BeginArea(new Rect(((float)0), ((float)(Screen.height - 47)), ((float)Screen.width), ((float)45)));
                    GUILayout.BeginHorizontal();
                    GUILayout.FlexibleSpace();
                    GameManager.instance.CameraBar(false);
                    GUILayout.FlexibleSpace();
                    GUILayout.EndHorizontal();
                    GUILayout.EndArea();
                }

                // The tooltip copy and DragServiceGUI run only while the GUI is still enabled
                // here.
                if (GUI.enabled)
                {
                    // The tooltip is copied only during repaint events, when GUI.tooltip holds the
                    // hovered control's tooltip text.
                    if (Event.current.type.Equals(EventType.Repaint))
                        akk.tooltip = GUI.tooltip;
                    akk.DragServiceGUI();
                }

                // Whenever another control has focus, setMessageFieldFocus is set to 2.
                if (GUI.GetNameOfFocusedControl() != "message") akk.setMessageFieldFocus = 2;
            }

            /// <summary>
            /// Draws every dialog whose flag is set, in a fixed order, so later dialogs draw over
            /// earlier ones. It then finishes the enumerator.
            /// </summary>
            private bool DrawDialogs()
            {
                // Each dialog re-enables the GUI first, because MoveNext disabled it whenever any
                // dialog flag was set.
                if (akk.leaveConfirmation)
                {
                    GUI.enabled = true;
                    akk.LeaveConfirmation();
                }

                if (akk.linkCopy)
                {
                    GUI.enabled = true;
                    akk.LinkCopy();
                }

                if (akk.options)
                {
                    GUI.enabled = true;
                    akk.Options();
                }

                if (akk.playerOptions)
                {
                    GUI.enabled = true;
                    akk.PlayerOptions();
                }

                if (akk.help)
                {
                    GUI.enabled = true;
                    akk.HelpWindow();
                }

                if (akk.changeStadium)
                {
                    GUI.enabled = true;
                    akk.ChangeStadium();
                }

                if (akk.changeBall)
                {
                    GUI.enabled = true;
                    akk.ChangeBall();
                }

                if (akk.saveReplayConfirmation)
                {
                    GUI.enabled = true;
                    akk.SaveReplayConfirmation();
                }

                if (akk.saveReplayDialog)
                {
                    GUI.enabled = true;
                    akk.SaveReplayDialog();
                }

                if (akk.changeMute)
                {
                    GUI.enabled = true;
                    akk.ChangeMute();
                }

                if (akk.autoJoin)
                {
                    GUI.enabled = true;
                    akk.AutoJoin();
                }

                if (akk.showTopRanks)
                {
                    GUI.enabled = true;
                    akk.ShowTopRanks();
                }

                if (akk.sendRateOptions)
                {
                    GUI.enabled = true;
                    akk.SendRateOptions();
                }

                // When FullscreenOptions returns true, this dialog closes and the options dialog
                // reopens in its place.
                if (akk.fullscreenOptions)
                {
                    GUI.enabled = true;
                    if (ShopManager.instance.FullscreenOptions())
                    {
                        akk.fullscreenOptions = false;
                        akk.options = true;
                    }
                }

                // This variant, opened from the fullscreen button, closes without returning to the
                // options dialog.
                if (akk.fullscreenOptions2)
                {
                    GUI.enabled = true;
                    if (ShopManager.instance.FullscreenOptions()) akk.fullscreenOptions2 = false;
                }

                // Closing the shirt number dialog returns to the options dialog, the same way as
                // the fullscreen options dialog.
                if (akk.shirtNumberOptions)
                {
                    GUI.enabled = true;
                    if (ShopManager.instance.ShirtNumberOptions(false))
                    {
                        akk.shirtNumberOptions = false;
                        akk.options = true;
                    }
                }

                // Closing the mute effects dialog also returns to the options dialog.
                if (akk.muteEffectsOptions)
                {
                    GUI.enabled = true;
                    if (ShopManager.instance.MuteEffectsOptions())
                    {
                        akk.muteEffectsOptions = false;
                        akk.options = true;
                    }
                }

                if (akk.ballEditorOptions)
                {
                    // The ball editor's preview object is active only while the editor is open,
                    // and it is deactivated on any pass without the flag.
                    if (!GameManager.instance.ballEditorPreviewFolder.activeSelf) GameManager.instance.ballEditorPreviewFolder.SetActive(true);
                    GUI.enabled = true;
                    akk.BallEditor();
                }
                else
                    if (GameManager.instance.ballEditorPreviewFolder.activeSelf) GameManager.instance.ballEditorPreviewFolder.SetActive(false);
                // Closing the pro options dialog returns to the options dialog as well.
                if (akk.proOptions)
                {
                    GUI.enabled = true;
                    if (ShopManager.instance.ProOptions(false))
                    {
                        akk.proOptions = false;
                        akk.options = true;
                    }
                }

                // voteMenu is set together with InitVoteMenu by the Vote buttons in MoveNext.
                if (akk.voteMenu)
                {
                    GUI.enabled = true;
                    akk.VoteMenu();
                }

                // Sets the state to 1 so that later MoveNext calls return false. Returning false
                // ends the current pass.
                YieldDefault(1);
                return false;
            }
        }
    }
}
