/*
 * Draws the in-match overlay for GameManager through Unity's immediate-mode GUI, which calls OnGUI
 * several times per frame, once for each GUI event. A chain of early returns decides whether
 * anything is drawn. The admin console, dedicated instances, the shirt preview and an open shop
 * menu each stop it, and trailer recording draws the replay bar and nothing else. Past those
 * checks it paints layers in a fixed order, and later calls land on top: chat, sprint and kick
 * meters, player nicknames, centered status banners, tutorial prompts and short timed notices. Its
 * state is read each call from GameManager fields and from singleton managers, and it writes back
 * a few fields such as cached styles, the tutorial text and the basketball label timer.
 */
using System.Linq;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using System;
using UnityEngine.Profiling;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class GameManager : MonoBehaviour
{
    /// <summary>
    /// Unity runs this for every GUI event in a frame (layout, input and repaint), so it runs many
    /// times per frame. Any state it changes has to give the same result when repeated, as the
    /// cached-style creation and the one-time label-timer start below do. Direct texture drawing is
    /// limited to Repaint events for the same reason.
    /// </summary>
    public virtual void OnGUI()
    {
        // The admin console check comes before everything else, including trailer recording, so
        // while the console is active the method draws nothing at all, not even the replay bar.
        if (AdminManager.instance.activeConsole)
        {
            return;
        }

        // Trailer recording skips the dedicated-server, shirt-preview and shop checks entirely and
        // draws only the replay bar, so recorded frames contain none of the match HUD.
        if (recordingTrailer)
        {
            // The skin is assigned before drawing because style names passed as strings, here and
            // inside the called helpers, are resolved against the current GUI.skin at call time.
            GUI.skin = skin;

            ReplayBarButtons();
        }
        else
        {
            // Dedicated instances return here, after the trailer branch, so outside trailer
            // recording they draw nothing.
            if (GlobalManager.instance.isDedicated)
            {
                return;
            }

            // While the shirt preview is active the whole overlay is suppressed, including chat
            // and voting.
            if (shirtsPreview)
            {
                return;
            }

            // Must stay ahead of the lazy style creation below: new GUIStyle("LabelHudBase")
            // converts the name through the current GUI.skin. If this line moved below, the cached
            // styles would be built from whatever skin happened to be active.
            GUI.skin = skin;

            // The vote helper runs before the shop check, so it is still reached on calls where
            // the open shop menu makes the method return a few lines later.
            VoteYesNoHelper();

            // A nonzero showStats draws the stats menu here. The large banner block further down
            // only runs when showStats is zero, so the stats menu and the centered banners are
            // never drawn together.
            if (StatsManager.instance.showStats != 0)
            {
                StatsManager.instance.StatsMenu();
            }

            // The shop service is called on every pass so it can draw itself. When its menuState
            // is anything but Off, the return below hides the rest of the overlay: chat, meters,
            // nicknames and banners.
            ShopManager.instance.OnGUIService();

            if (ShopManager.instance.menuState != ShopMenuState.Off)
            {
                return;
            }

            // Each HUD style is built once, on the first call that gets this far, and kept in a
            // field, so later GUI events reuse it rather than allocating a new GUIStyle every
            // time. All five copy the skin's "LabelHudBase" style and differ only in their normal
            // text color.
            if (hudStyle1 == null)
            {
                hudStyle1 = new GUIStyle("LabelHudBase");
                hudStyle1.normal.textColor = StaticVariables.HexColorToColor("#F1F1F1FF");
            }

            if (hudStyle2 == null)
            {
                hudStyle2 = new GUIStyle("LabelHudBase");
                hudStyle2.normal.textColor = StaticVariables.HexColorToColor("#193760FF");
            }

            if (tmpStyle == null)
            {
                tmpStyle = new GUIStyle("LabelHudBase");
                tmpStyle.normal.textColor = StaticVariables.HexColorToColor("#F1F1F1FF");
            }

            if (hudStyle3 == null)
            {
                hudStyle3 = new GUIStyle("LabelHudBase");
                hudStyle3.normal.textColor = StaticVariables.HexColorToColor("#000000FF");
            }

            if (hudStyle4 == null)
            {
                hudStyle4 = new GUIStyle("LabelHudBase");
                hudStyle4.normal.textColor = StaticVariables.HexColorToColor("#E7D663FF");
            }

            // The first-help window replaces everything else in this branch. While it is shown,
            // chat, meters, nicknames, banners and the tutorial prompts are not drawn.
            if (showFirstHelp)
            {
                FirstHelpWindow();
            }
            else
            {
                if (!GlobalManager.instance.isTutorial)
                {
                    // Chat output is hidden in the tutorial. Its top edge moves down 60 px while a
                    // race is in Play, from 100 to 160, and the box spans the screen width less 10
                    // px on each side. Example: on a 1920-wide screen it is 1900 wide and starts
                    // at x 10.
                    GameChatOutputGUI(new Rect(10f, 100 + ((!isRacing || gameStatus != GameStatus.Play) ? 0 : 60), Screen.width - 20, 120));
                }

                if (isGameChatOpened)
                {
                    // The chat input strip is pinned 50 px above the bottom edge and is 45 px
                    // tall, so it ends 5 px above the bottom. It is drawn only while chat is open.
                    GameChatInput(new Rect(10, Screen.height - 50, Screen.width - 20, 45));
                }

                // Sprint and switch-kick meters are hidden while paused, while a menu is open and
                // during replay playback.
                if (!isPaused && !isMenuOpened && !ReplayAGManager.instance.isPlaying)
                {
                    // Graphics.DrawTexture paints immediately instead of going through GUI layout,
                    // so it is limited to Repaint events; otherwise it would also run on the
                    // layout and input passes of the same frame. The heroControllerComponent check
                    // guards the timer reads below.
                    if (Event.current.type.Equals(EventType.Repaint) && localPlayer != null && localPlayer.heroControllerComponent)
                    {
                        // -1 means the meter is inactive. The >= 0 tests further down use it to
                        // tell an idle meter from one that is running.
                        float sprintValue = -1f;
                        float kickValue = -1f;
                        float kickValue2 = -1f;

                        if (localPlayer.heroControllerComponent.boostTimer > 0)
                        {
                            // sprintValue is the boost timer as a fraction of
                            // StaticVariables.boostTime. Example: boostTimer 1.5 with boostTime 3
                            // gives 0.5, half a bar.
                            sprintValue = localPlayer.heroControllerComponent.boostTimer / StaticVariables.boostTime;
                        }

                        if (localPlayer.heroControllerComponent.switchKickTimer > 0)
                        {
                            // kickValue is the switch-kick timer as a fraction of switchKickTime,
                            // so it runs from 0 up to 1 as the timer fills.
                            kickValue = localPlayer.heroControllerComponent.switchKickTimer / StaticVariables.switchKickTime;
                            // switchKickTime cancels out, leaving parseInt(kickValue /
                            // switchKickRequiredPercentage) * switchKickRequiredPercentage, which
                            // snaps kickValue down to a whole multiple of the step. Example with a
                            // step of 0.25: kickValue 0.6 gives 0.6 / 0.25 = 2.4, which becomes 2
                            // and then 0.5. The "full" layer therefore grows in steps while the
                            // plain layer grows smoothly.
                            kickValue2 = UnityBuiltins.parseInt(kickValue * StaticVariables.switchKickTime / (StaticVariables.switchKickRequiredPercentage * StaticVariables.switchKickTime)) * StaticVariables.switchKickRequiredPercentage;
                        }

                        // The meter block is drawn while either meter is in progress: sprint from
                        // 0 up to just under 0.99, which counts a nearly full boost as finished,
                        // or switch kick from 0 up to just under 1.
                        if ((sprintValue >= 0f && sprintValue < 0.99f) || (kickValue >= 0f && kickValue < 1f))
                        {
                            // test is the distance from the bottom of the screen shared by the
                            // sprint bar and the switch-kick layers. The switch-kick layers are
                            // pushed a further 12 px down by yShiftSwitchKickValue.
                            int test = 165;

                            DrawSprintBar((int)(Screen.width * 0.5f), Screen.height - test, 1f, 1f, sprintValue);

                            var yShiftSwitchKickValue = 12f;

                            // The three layers are drawn back to front: smooth progress, then the
                            // stepped portion, then the frame on top. Each fill uses the same
                            // fraction for the destination width and the source rect width, so the
                            // texture is cropped from its left edge instead of squeezed. At 0.5,
                            // only the left half of the image appears, at its natural scale.
                            Graphics.DrawTexture(new Rect((Screen.width * 0.5f) - (switchKickTexture.width * 0.5f), (Screen.height - switchKickTexture.height - test) + (yShiftSwitchKickValue), switchKickTexture.width * kickValue, switchKickTexture.height), switchKickTexture, new Rect(0, 0, kickValue, 1), 0, 0, 0, 0);
                            Graphics.DrawTexture(new Rect((Screen.width * 0.5f) - (switchKickFullTexture.width * 0.5f), (Screen.height - switchKickFullTexture.height - test) + (yShiftSwitchKickValue), switchKickFullTexture.width * kickValue2, switchKickFullTexture.height), switchKickFullTexture, new Rect(0, 0, kickValue2, 1), 0, 0, 0, 0);
                            Graphics.DrawTexture(new Rect((Screen.width * 0.5f) - (switchKickFrameTexture.width * 0.5f), (Screen.height - switchKickFrameTexture.height - test) + (yShiftSwitchKickValue), switchKickFrameTexture.width, switchKickFrameTexture.height), switchKickFrameTexture);
                        }
                    }
                }

                // The kick power bar appears only when showKickBar is set, with no pause or open
                // menu, and never in racing or royale modes.
                if (showKickBar && !isPaused && !isMenuOpened && !isRacing && !isRoyale)
                {
                    if (Event.current.type.Equals(EventType.Repaint))
                    {
                        // The frame is drawn first, 5 px lower than the fill, so the fill drawn
                        // after it sits on top.
                        Graphics.DrawTexture(new Rect((Screen.width * 0.5f) - (kickBarFrameTexture.width * 0.5f), (Screen.height - kickBarFrameTexture.height - 10) + 5, kickBarFrameTexture.width,
                            kickBarFrameTexture.height), kickBarFrameTexture);
                        // kickValue is kickPower as a fraction of the maximum. The "Intergalactic
                        // Ball" uses kickPowerMaxGlueBall as the divisor, and every other ball
                        // uses kickPowerMax. The currentBallIndex >= 0 test runs first, so the
                        // balls array is never indexed with a negative value. Example: kickPower
                        // 30 against a maximum of 60 fills half the bar.
                        var kickValue = kickPower / (instance.currentBallIndex >= 0 && StaticVariables.balls[instance.currentBallIndex] == "Intergalactic Ball"
                            ? StaticVariables.kickPowerMaxGlueBall
                            : StaticVariables.kickPowerMax);
                        // As with the switch-kick layers, the source rect's width equals
                        // kickValue, so the bar texture is revealed from the left rather than
                        // stretched.
                        Graphics.DrawTexture(new Rect((Screen.width * 0.5f) - (kickBarTexture.width * 0.5f), Screen.height - kickBarTexture.height - 10, kickBarTexture.width * kickValue, kickBarTexture.height),
                            kickBarTexture, new Rect(0, 0, kickValue, 1), 0, 0, 0, 0);

                        // The curve marker and vertical-kick arrow are skipped when the racing
                        // ball is in use.
                        if (!instance.isRacingBall)
                        {
                            var xx = 0f;
                            var yy = 0f;

                            var to = new Vector3(0, 0, 0);

                            // The marker offset starts at the origin and moves toward (125, -45)
                            // for positive curve or (-125, -45) for negative curve. t is
                            // |kickCurvePower| / kickCurvePowerMax * 0.65, so full curve gives t
                            // 0.65 and half curve gives 0.325. Negative y raises the marker,
                            // because GUI y grows downward. Zero curve leaves the offset at the
                            // origin and the marker centered.
                            if (kickCurvePower > 0)
                            {
                                to = Vector3.Slerp(new Vector3(0, 0, 0), new Vector3(125, -45, 0), (kickCurvePower / StaticVariables.kickCurvePowerMax) * 0.65f);
                            }
                            else if (kickCurvePower < 0)
                            {
                                to = Vector3.Slerp(new Vector3(0, 0, 0), new Vector3(-125, -45, 0), (Mathf.Abs(kickCurvePower) / StaticVariables.kickCurvePowerMax) * 0.65f);
                            }

                            xx = to.x;
                            yy = to.y;

                            // The guide line sits at a fixed spot 65 px above the kick bar's
                            // baseline. The marker is placed 45 px above that baseline plus the
                            // offset from the curve, so it moves along the line as the curve
                            // changes.
                            Graphics.DrawTexture(
                                new Rect((Screen.width * 0.5f) - (kickCurveBarLineTexture.width * 0.5f), (Screen.height - kickCurveBarLineTexture.height - 10) - (45 + 20), kickCurveBarLineTexture.width,
                                    kickCurveBarLineTexture.height), kickCurveBarLineTexture);
                            Graphics.DrawTexture(
                                new Rect((Screen.width * 0.5f) - (kickCurveBarTexture.width * 0.5f) + xx, (Screen.height - kickCurveBarTexture.height - 10) - 45 + yy, kickCurveBarTexture.width,
                                    kickCurveBarTexture.height), kickCurveBarTexture);

                            // The vertical-kick arrow shows when drawVerticalArrow is set or the
                            // VerticalKick key is held, except in hockey and handball.
                            if (drawVerticalArrow || GlobalManager.instance.GetKey(Keys.VerticalKick))
                            {
                                if (!instance.isHockey && !instance.isHandball)
                                {
                                    Graphics.DrawTexture(new Rect((Screen.width * 0.5f) - (kickVerticalArrowGreen.width * 0.5f), (Screen.height - kickVerticalArrowGreen.height) - 100, kickVerticalArrowGreen.width,
                                        kickVerticalArrowGreen.height), kickVerticalArrowGreen);
                                }
                            }
                        }
                    }
                }

                // The replay bar is drawn after the meters and before the nicknames and banners,
                // so any of those that overlap it are painted on top of it.
                ReplayBarButtons();


                // Nicknames need the local player's object, because its position is the reference
                // for the distance limit and the facing test below.
                if (localPlayer != null && localPlayer.@object)
                {
                    Vector3 center = localPlayer.@object.transform.position;

                    for (int index = 0; index < players.Length; index++)
                    {
                        // && binds tighter than ||, so this reads (!followPlayer && isAutoLook !=
                        // PressToChange) || followNumber != index || local team is Red or Blue.
                        // The only player skipped here is the one at followNumber, and only when
                        // the local player is not on Red or Blue and is either following a player
                        // or using the PressToChange auto-look.
                        if (!instance.followPlayer && instance.isAutoLook != (int)AutoLook.PressToChange ||
                            ((instance.followNumber != index || localPlayer.team == Team.Red || localPlayer.team == Team.Blue)))
                        {
                            if (!isMenuOpened)
                            {
                                if (players[index].exist)
                                {
                                    // Labels are drawn only for existing players on Red or Blue,
                                    // never for the local player, and only when both the player's
                                    // object and Camera.current are present.
                                    if (players[index].team == Team.Blue || players[index].team == Team.Red)
                                    {
                                        if (!RuntimeServices.EqualityOperator(players[index], localPlayer))
                                        {
                                            if (players[index].@object && Camera.current)
                                            {
                                                bool display = false;
                                                // The ShowNames key flips the setting. With names
                                                // off, holding the key shows every name at any
                                                // distance. With names on, holding the key hides
                                                // them all. With names on and the key released, only
                                                // players within showNickDistance of the local
                                                // player are labeled.
                                                bool displayNick = (GlobalManager.instance.playerNamesEnabled == false && GlobalManager.instance.GetKey(Keys.ShowNames)) ||
                                                                   (GlobalManager.instance.playerNamesEnabled == true && !GlobalManager.instance.GetKey(Keys.ShowNames) &&
                                                                    Vector3.Distance(center, players[index].@object.transform.position) <= StaticVariables.showNickDistance);

                                                if (isAfterGoal || isAfterGame || GlobalManager.instance.isBotGame)
                                                {
                                                    display = false;
                                                }

                                                if (display || displayNick)
                                                {
                                                    // On stadium index 16, players whose position has y
                                                    // at or below 0.4 get no label, and the loop moves
                                                    // on to the next index.
                                                    if (currentStadiumIndex == 16)
                                                    {
                                                        if (players[index].@object.transform.position.y <= 0.4f)
                                                        {
                                                            continue;
                                                        }
                                                    }

                                                    // The facing test uses the vector from the local
                                                    // player to the target, not from the camera, and
                                                    // compares it with the camera's forward direction.
                                                    // Targets with a dot product of zero or less are
                                                    // skipped, because WorldToScreenPoint still returns
                                                    // a screen position for points behind the camera and
                                                    // the label would appear in the wrong place.
                                                    var dir = players[index].@object.transform.position - center;

                                                    if (!(Vector3.Dot(Camera.current.transform.forward, dir) <= 0))
                                                    {
                                                        // The label is anchored 1 unit above the player's
                                                        // position. WorldToScreenPoint measures y up from
                                                        // the bottom of the screen, which is why the draws
                                                        // use Screen.height - onScreen.y. Adding 10 to y
                                                        // lifts the label 10 px higher on screen.
                                                        Vector3 onScreen = Camera.current.WorldToScreenPoint(players[index].@object.transform.position + new Vector3(0, 1f, 0));
                                                        onScreen.y = onScreen.y + 10f;

                                                        string test = string.Empty;
                                                        test += (!displayNick) ? string.Empty : players[index].nick;

                                                        // The width is measured on the colorized text, and
                                                        // the drawn label is capped at maxCount (110) and
                                                        // centered on the anchor. Example: w 160 gives a
                                                        // 110-wide label starting 55 px left of the anchor.
                                                        // w 60 gives a 60-wide label starting 30 px left.
                                                        float w = GUI.skin.GetStyle("LabelPlayerNickWhite").CalcSize(new GUIContent(StaticVariables.ColorsToHTML(test, true))).x;
                                                        int maxCount = 110;

                                                        var isPro = false;

                                                        // A logged-in player with proLevel from 1 to 4 gets
                                                        // a background made by prefixing GetBGColor's
                                                        // result, drawn in the white style. Everyone else
                                                        // gets a black shadow copy. Either way the backing
                                                        // copy sits 1 px right and down, and the white
                                                        // foreground label drawn last covers it.
                                                        if (players[index].basPlayer.loginStatus == LoginStatus.Logged && players[index].basPlayer.proLevel >= 1 && players[index].basPlayer.proLevel <= 4)
                                                        {
                                                            isPro = true;
                                                            var bg = StaticVariables.GetBGColor(test);

                                                            GUI.Label(new Rect(onScreen.x - Mathf.Min(maxCount * 0.5f, w * 0.5f) + 1, Screen.height - onScreen.y + 1, Mathf.Min(maxCount, w), 15),
                                                                StaticVariables.ColorsToHTML(bg + StaticVariables.ColorsToHTML(test, true), false, false, true), "LabelPlayerNickWhite");
                                                        }
                                                        else
                                                        {
                                                            GUI.Label(new Rect(onScreen.x - Mathf.Min(maxCount * 0.5f, w * 0.5f) + 1, Screen.height - onScreen.y + 1, Mathf.Min(maxCount, w), 15), StaticVariables.ColorsToHTML(test, true),
                                                                "LabelPlayerNickBlack");
                                                        }
                                                        
                                                        // The foreground label is drawn last at the
                                                        // unshifted position, and isPro is passed to
                                                        // ColorsToHTML as its fourth argument.
                                                        GUI.Label(new Rect(onScreen.x - Mathf.Min(maxCount * 0.5f, w * 0.5f), Screen.height - onScreen.y, Mathf.Min(maxCount, w), 15), StaticVariables.ColorsToHTML(test, false, false, isPro),
                                                            "LabelPlayerNickWhite");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Every banner in this block is skipped while the stats menu is showing, as is the
                // racing-stats call at the end of the block.
                if (StatsManager.instance.showStats == 0)
                {
                    // The hint appears only on the first page of the tab menu, centered 250 px
                    // below mid-screen, with a 3 px black shadow drawn first.
                    if (isMenuTab && menuTabPage == 0)
                    {
                        GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, (Screen.height * 0.5f + 250) + 3, 800, 50), "USE MOUSE WHEEL TO CHANGE VIEW", "LabelBigBlack");
                        GUI.Label(new Rect(Screen.width * 0.5f - 400, Screen.height * 0.5f + 250, 800, 50), "USE MOUSE WHEEL TO CHANGE VIEW", "LabelBigWhite");
                    }

                    if (currentVoteType != VoteType.None)
                    {
                        // The seconds left are clamped at zero. Example: voteDuration 30 and
                        // currentVoteTimer 31.2 give -1.2, which is shown as 0 rather than a
                        // negative count.
                        float timer = StaticVariables.voteDuration - currentVoteTimer;

                        if (timer < 0)
                        {
                            timer = 0;
                        }

                        string msg = "Vote in progress (" + UnityBuiltins.parseInt(timer) + ")\n";

                        // currentVoteValue1 means something different for each vote type: a player
                        // index for Kick, a stadium index for Stadium, and the value passed to
                        // TeamMaxToModeName for Mode. A vote type not matched here shows only the
                        // timer line and the options.
                        if (currentVoteType == VoteType.Kick)
                        {
                            msg += "Kick " + players[currentVoteValue1].nick;
                        }
                        else if (currentVoteType == VoteType.Stop)
                        {
                            msg += "Stop the game";
                        }
                        else if (currentVoteType == VoteType.Stadium)
                        {
                            msg += "Change the stadium to ";
                            msg += StaticVariables.stadiums[currentVoteValue1];
                        }
                        else if (currentVoteType == VoteType.Mode)
                        {
                            msg += "Change the game mode to ";
                            msg += TeamMaxToModeName(currentVoteValue1);
                        }

                        // The options start with ^0, and the local player's current choice gets ^4
                        // in front of it. "^0 | " resets the marker before the second option.
                        // Example: having voted no produces "^0F1 - YES (3)^0 | ^4F2 - NO (1)".
                        msg += "\n^0";

                        if (localPlayer.vote == Vote.Yes)
                        {
                            msg += "^4";
                        }

                        msg += "F1 - YES (" + instance.voteYesCount + ")";
                        msg += "^0" + " | ";

                        if (localPlayer.vote == Vote.No)
                        {
                            msg += "^4";
                        }

                        msg += "F2 - NO (" + instance.voteNoCount + ")";

                        // The black copy is drawn 2 px right and down first, and the white copy
                        // drawn after it covers all but the offset edge.
                        GUI.Label(new Rect(Screen.width * 0.5f - 200 + 2, 2, 400, 150), StaticVariables.ColorsToHTML(msg, true), "LabelArialSmallBlackWrap");
                        GUI.Label(new Rect(Screen.width * 0.5f - 200, 0, 400, 150), StaticVariables.ColorsToHTML(msg, false), "LabelArialSmallWhiteWrap");
                    }

                    if (ReplayAGManager.instance.isPlaying)
                    {
                        GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 3, 800, 50), "REPLAY", "LabelBigBlack");
                        GUI.Label(new Rect(Screen.width * 0.5f - 400, 0, 800, 50), "REPLAY", "LabelBigWhite");
                    }


                    // The WARMUP banner is hidden in the tutorial and while the top-ranks view is
                    // shown. The ready reminder needs more conditions: no open menu, no vote in
                    // progress, a dedicated room outside ranking and royale modes, and a local
                    // player on Red or Blue during warmup or countdown who has not yet marked
                    // ready.
                    if (isWarmup && !GlobalManager.instance.isTutorial && !menuGameComponent.showTopRanks)
                    {
                        GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 3, 800, 50), "WARMUP", "LabelBigBlack");
                        GUI.Label(new Rect(Screen.width * 0.5f - 400, 0, 800, 50), "WARMUP", "LabelBigWhite");

                        if (!isMenuOpened && currentVoteType == VoteType.None && StaticVariables.roomIsDedicated &&
                            !instance.isRanking && !instance.isRoyale && instance.localPlayer != null)
                        {
                            if (instance.localPlayer.team == Team.Red || instance.localPlayer.team == Team.Blue)
                            {
                                if (instance.gameStatus == GameStatus.Warmup || instance.gameStatus == GameStatus.Countdown)
                                {
                                    if (!instance.players[instance.localPlayerIndex].isReady)
                                    {
                                        var wr = "^0Press ^4READY ^0in the menu to start";

                                        GUI.Label(new Rect(Screen.width * 0.5f - 400 + 2, 52, 800, 50), StaticVariables.ColorsToHTML(wr, true), "LabelArialSmallBlack");
                                        GUI.Label(new Rect(Screen.width * 0.5f - 400, 50, 800, 50), StaticVariables.ColorsToHTML(wr, false), "LabelArialSmallWhite");
                                    }
                                }
                            }
                        }
                    }

                    if (gameStatus == GameStatus.Countdown)
                    {
                        // The countdown counts down in whole numbers and never shows below 1.
                        // Example with countdownDuration 3: at timer 0.4 the value is 3.6, shown
                        // as 3. At 2.9 it is 1.1, shown as 1. At 3.2 it is 0.8, which becomes 0
                        // and is clamped to 1.
                        int count = UnityBuiltins.parseInt(StaticVariables.countdownDuration - countdownTimer + 1);

                        if (count < 1)
                        {
                            count = 1;
                        }

                        GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 43, 800, 50), "PREPARE TO PLAY", "LabelBigBlack");
                        GUI.Label(new Rect(Screen.width * 0.5f - 400, 40, 800, 50), "PREPARE TO PLAY", "LabelBigWhite");


                        GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 103, 800, 50), string.Empty + count, "LabelBigBlack");
                        GUI.Label(new Rect(Screen.width * 0.5f - 400, 100, 800, 50), string.Empty + count, "LabelBigWhite");
                    }
                    else if (!RuntimeServices.EqualityOperator(rankPointsToShow, string.Empty) && !isPaused && !recordingTrailer)
                    {
                        // Rank points show only while rankPointsTimer is between 0 and just under
                        // rankPointsShowTime, and only after a game or during warmup. Because this
                        // is the else branch of the countdown check, it never draws during a
                        // countdown, and it is also held back while paused or recording.
                        if (!(instance.rankPointsTimer < 0) && !(instance.rankPointsTimer >= StaticVariables.rankPointsShowTime))
                        {
                            if (isAfterGame || isWarmup)
                            {
                                // The icon comes from the local player's current rankPoints
                                // through RankPointsToRankNumber. The icon is drawn at the top,
                                // then the info background, then the ranking text over that
                                // background.
                                Texture2D rankIcon = BASManager.instance.rankIconsBig[BASManager.instance.RankPointsToRankNumber(players[localPlayerIndex].basPlayer.rankPoints)];

                                GUI.Label(new Rect(Screen.width * 0.5f - rankIcon.width * 0.5f, 19, rankIcon.width, rankIcon.height), new GUIContent(rankIcon));

                                GUI.Label(new Rect(Screen.width * 0.5f - 100, 84, 200, 150), new GUIContent(rankingInfoBG));

                                String str = "^0" + rankPointsToShow;

                                // The sign of the value picks the prefix. Positive values get
                                // "^2+" in front, so 12 becomes "^2+12". Negative values get "^1"
                                // and already carry their minus sign. Zero keeps the plain "^0".
                                if (rankPointsToShow > 0)
                                {
                                    str = "^2+" + rankPointsToShow;
                                }
                                else if (rankPointsToShow < 0)
                                {
                                    str = "^1" + rankPointsToShow;
                                }

                                GUI.Label(new Rect(Screen.width * 0.5f - 200 + 2, 132, 400, 25), StaticVariables.ColorsToHTML("Ranking: " + str, true), "LabelArialSmallBlack");
                                GUI.Label(new Rect(Screen.width * 0.5f - 200, 130, 400, 25), StaticVariables.ColorsToHTML("Ranking: " + str, false), "LabelArialSmallWhite");
                            }
                        }
                    }


                    // Pause, GO, goal, result, set-piece, HUD and royale elements below are drawn
                    // only while the game status is Play.
                    if (gameStatus == GameStatus.Play)
                    {
                        // total shifts the named-pauser label vertically. It stays 0 unless the
                        // pause countdown is running.
                        float total = 0;

                        // pauseCountdownTimer picks the phase. Below zero means paused with no
                        // countdown, and 0 up to just under pauseCountdownDuration means counting
                        // down. When no specific pauser is set (Spectator team or a negative
                        // index), a generic PAUSE title is used, at 160 without a countdown or at
                        // 100 with the digit at 160.
                        if (isPaused && !(instance.pauseCountdownTimer >= 0f))
                        {
                            if (pausedTeam == Team.Spec || pausedPlayerIndex < 0)
                            {
                                GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 163, 800, 50), "PAUSE", "LabelArialBigBlack");
                                GUI.Label(new Rect(Screen.width * 0.5f - 400, 160, 800, 50), "PAUSE", "LabelArialBigWhite");
                            }
                        }
                        else if (isPaused && !(instance.pauseCountdownTimer >= StaticVariables.pauseCountdownDuration))
                        {
                            // Same whole-number countdown as the match countdown, clamped to at
                            // least 1, and used here for the generic pause.
                            int count = UnityBuiltins.parseInt(StaticVariables.pauseCountdownDuration - pauseCountdownTimer + 1);

                            if (count < 1)
                            {
                                count = 1;
                            }

                            if (pausedTeam == Team.Spec || pausedPlayerIndex < 0)
                            {
                                GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 103, 800, 50), "PAUSE", "LabelArialBigBlack");
                                GUI.Label(new Rect(Screen.width * 0.5f - 400, 100, 800, 50), "PAUSE", "LabelArialBigWhite");

                                GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 163, 800, 50), string.Empty + count, "LabelArialBigBlack");
                                GUI.Label(new Rect(Screen.width * 0.5f - 400, 160, 800, 50), string.Empty + count, "LabelArialBigWhite");
                            }

                            // Moves the named-pauser label from 160 up to 100 while the countdown
                            // runs, leaving room for the digit drawn at 220.
                            total = -60;
                        }

                        // The named pause text is built only when a pausing player is recorded.
                        // The player's name is added only if that index still exists and is on Red
                        // or Blue; otherwise the label reads just PAUSE.
                        if (pausedTeam != Team.Spec && pausedPlayerIndex >= 0)
                        {
                            if (isPaused)
                            {
                                string str = "^0PAUSE\n";

                                var isPro = false;

                                if (players[pausedPlayerIndex].exist)
                                {
                                    if (players[pausedPlayerIndex].team == Team.Red || players[pausedPlayerIndex].team == Team.Blue)
                                    {
                                        // A bracketed tag goes in front of the nick only when the
                                        // pause came from team None, shown as ADMIN, or when the
                                        // pausing team's name string equals the exact literal
                                        // compared here. Any other team name gets the nick alone.
                                        if (pausedTeam == Team.None || ((pausedTeam == Team.Red && redNameColors == "^1RED") || (pausedTeam == Team.Blue && blueNameColors == "^3BLUE")))
                                        {
                                            str += "(";

                                            if (pausedTeam == Team.None)
                                            {
                                                str += "^4ADMIN";
                                            }
                                            else if (pausedTeam == Team.Red)
                                            {
                                                str += redNameColors;
                                            }
                                            else if (pausedTeam == Team.Blue)
                                            {
                                                str += blueNameColors;
                                            }

                                            str += "^0) ";
                                        }

                                        // Here any proLevel above zero counts as pro, unlike the
                                        // 1-to-4 range used for nicknames above.
                                        if (players[pausedPlayerIndex].basPlayer.proLevel > 0)
                                        {
                                            isPro = true;
                                        }
                                        
                                        str += players[pausedPlayerIndex].nick;
                                    }
                                }

                                GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, (163) + total, 800, 100), StaticVariables.ColorsToHTML(str, true), "LabelArialBigBlack");
                                GUI.Label(new Rect(Screen.width * 0.5f - 400, (160) + total, 800, 100), StaticVariables.ColorsToHTML(str, false, false, isPro), "LabelArialBigWhite");
                            }

                            // The countdown digit for a named pause sits at 220, below the lifted
                            // name, and uses the same rounding and clamp to 1.
                            if (isPaused && !(instance.pauseCountdownTimer < 0f) && !(instance.pauseCountdownTimer >= StaticVariables.pauseCountdownDuration))
                            {
                                var count = UnityBuiltins.parseInt(StaticVariables.pauseCountdownDuration - pauseCountdownTimer + 1);
                                if (count < 1)
                                {
                                    count = 1;
                                }

                                GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 223, 800, 50), string.Empty + count, "LabelArialBigBlack");
                                GUI.Label(new Rect(Screen.width * 0.5f - 400, 220, 800, 50), string.Empty + count, "LabelArialBigWhite");
                            }
                        }

                        // GO, SCORES, WINS, OVERTIME and the set-piece banners share the 160 row.
                        // When more than one applies in the same pass, the one drawn later is
                        // painted over the earlier one.
                        if (goTimer < StaticVariables.goDuration)
                        {
                            if (!isPaused)
                            {
                                GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 163, 800, 50), "GO!!!", "LabelBigBlack");
                                GUI.Label(new Rect(Screen.width * 0.5f - 400, 160, 800, 50), "GO!!!", "LabelBigWhite");
                            }
                        }

                        if (isAfterGoal && !isAfterGame && !recordingTrailer && !ReplayAGManager.instance.isPlaying)
                        {
                            if (!isPaused)
                            {
                                // In basketball, the SCORES banner appears only when isBallEnded
                                // is -1. Every other mode shows it after each goal.
                                if (!isBasketball || isBallEnded == -1)
                                {
                                    if (lastGoalRed)
                                    {
                                        GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 163, 800, 50), redNameInfo.name + " SCORES!!!", "LabelBigBlack");
                                        GUI.Label(new Rect(Screen.width * 0.5f - 400, 160, 800, 50), redNameInfo.name + " SCORES!!!", "LabelBigRed");
                                    }
                                    else
                                    {
                                        GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 163, 800, 50), blueNameInfo.name + " SCORES!!!", "LabelBigBlack");
                                        GUI.Label(new Rect(Screen.width * 0.5f - 400, 160, 800, 50), blueNameInfo.name + " SCORES!!!", "LabelBigBlue");
                                    }
                                }
                            }

                            // Starts the basketball label timer exactly once: the first pass after
                            // a goal changes -1 to 0, and later passes see a non-negative value
                            // and leave it alone. The scorer labels below are shown while it stays
                            // non-negative.
                            if (isBasketball && afterGoalShowLabelsTimer == -1)
                            {
                                afterGoalShowLabelsTimer = 0;
                            }
                        }

                        if (isAfterGame)
                        {
                            if (!recordingTrailer)
                            {
                                if (!ReplayAGManager.instance.isPlaying)
                                {
                                    if (!isPaused)
                                    {
                                        // In royale the result is WINNER with the winner's name,
                                        // or TIE. Team modes compare the scores instead.
                                        if (isRoyale)
                                        {
                                            if (royaleWin)
                                            {
                                                GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 163, 800, 50), "WINNER", "LabelBigBlack");
                                                GUI.Label(new Rect(Screen.width * 0.5f - 400, 160, 800, 50), "WINNER", "LabelBigWhite");
                                                
                                                var isPro = false;
                                                
                                                // FindPlayerByNick returns a negative index when the
                                                // nick is not found. In that case the name is drawn
                                                // without pro styling and with the default "^x"
                                                // prefix on the backing copy.
                                                var pindex = instance.FindPlayerByNick(royaleWinnerName);
                                                var iconColor = "^x";
                                                
                                                if (pindex >= 0 && instance.players[pindex].basPlayer.proLevel > 0)
                                                {
                                                    isPro = true;
                                                    iconColor = StaticVariables.GetBGColor(royaleWinnerName);
                                                }
                                                
                                                GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 213, 800, 50), StaticVariables.ColorsToHTML(iconColor + StaticVariables.ColorsToHTML(royaleWinnerName, true), false, false, true), "LabelArialBigWhite");
                                                GUI.Label(new Rect(Screen.width * 0.5f - 400, 210, 800, 50), StaticVariables.ColorsToHTML(royaleWinnerName, false, false, isPro), "LabelArialBigWhite");
                                            }
                                            else
                                            {
                                                GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 163, 800, 50), "TIE!!!", "LabelBigBlack");
                                                GUI.Label(new Rect(Screen.width * 0.5f - 400, 160, 800, 50), "TIE!!!", "LabelBigWhite");
                                            }
                                        }
                                        else
                                        {
                                            // Equal scores, including 0-0, fall through to TIE.
                                            if (scoreRed > scoreBlue)
                                            {
                                                GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 163, 800, 50), redNameInfo.name + " WINS!!!", "LabelBigBlack");
                                                GUI.Label(new Rect(Screen.width * 0.5f - 400, 160, 800, 50), redNameInfo.name + " WINS!!!", "LabelBigRed");
                                            }
                                            else if (scoreBlue > scoreRed)
                                            {
                                                GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 163, 800, 50), blueNameInfo.name + " WINS!!!", "LabelBigBlack");
                                                GUI.Label(new Rect(Screen.width * 0.5f - 400, 160, 800, 50), blueNameInfo.name + " WINS!!!", "LabelBigBlue");
                                            }
                                            else
                                            {
                                                GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 163, 800, 50), "TIE!!!", "LabelBigBlack");
                                                GUI.Label(new Rect(Screen.width * 0.5f - 400, 160, 800, 50), "TIE!!!", "LabelBigWhite");
                                            }

                                            // The best-player highlight needs StatsManager status
                                            // 1 and at least one stat player. It is titled WINNER
                                            // in racing and MAN OF THE MATCH otherwise.
                                            if (StatsManager.instance.status == 1 && StatsManager.instance.statPlayers.length > 0 && StatsManager.instance.statPlayers.length > 0)
                                            {
                                                GUI.DrawTexture(new Rect(Screen.width * 0.5f - 25, 310, 50, 50), starGold);

                                                if (isRacing)
                                                {
                                                    GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 363, 800, 50), "WINNER", "LabelBigBlack");
                                                    GUI.Label(new Rect(Screen.width * 0.5f - 400, 360, 800, 50), "WINNER", "LabelBigWhite");
                                                }
                                                else
                                                {
                                                    GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 363, 800, 50), "MAN OF THE MATCH", "LabelBigBlack");
                                                    GUI.Label(new Rect(Screen.width * 0.5f - 400, 360, 800, 50), "MAN OF THE MATCH", "LabelBigWhite");
                                                }

                                                // The highlighted player is the statPlayers entry at
                                                // the index stored first in bestRanking.
                                                CStatPlayer stat = StatsManager.instance.statPlayers[StatsManager.instance.bestRanking[0]] as CStatPlayer;

                                                var isPro = false;
                                                
                                                var pindex = instance.FindPlayerByNick(stat.nick);
                                                var iconColor = "^x";
                                                
                                                if (pindex >= 0 && instance.players[pindex].basPlayer.proLevel > 0)
                                                {
                                                    isPro = true;
                                                    iconColor = StaticVariables.GetBGColor(stat.nick);
                                                }
                                                
                                                // The backing copy is drawn with the background
                                                // prefix and 3 px offset, then the plain name over
                                                // it. This is the same layering used for the royale
                                                // winner and the scorer.
                                                GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 413, 800, 50), StaticVariables.ColorsToHTML(iconColor + StaticVariables.ColorsToHTML(stat.nick, true), false, false, true), "LabelArialBigWhite");
                                                GUI.Label(new Rect(Screen.width * 0.5f - 400, 410, 800, 50), StaticVariables.ColorsToHTML(stat.nick, false, false, isPro), "LabelArialBigWhite");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (isOvertime && !recordingTrailer)
                        {
                            GUI.Label(new Rect((Screen.width * 0.5f) - 400 + 3, 3, 800, 50), "OVERTIME!", "LabelBigBlack");
                            GUI.Label(new Rect((Screen.width * 0.5f) - 400, 0, 800, 50), "OVERTIME!", "LabelBigWhite");
                        }

                        if (!ReplayAGManager.instance.isPlaying)
                        {
                            // Scorer labels are hidden during replay playback. They are shown
                            // after a goal, after the game, or in basketball once the label timer
                            // has started.
                            if (isAfterGame || isAfterGoal || ((isBasketball && !(afterGoalShowLabelsTimer < 0))))
                            {
                                var isPro = false;
                                
                                var iconColor = "^x";

                                // An empty scorerName skips the lookup and keeps the default
                                // prefix and non-pro styling.
                                if (scorerName != string.Empty)
                                {
                                    var pindex = instance.FindPlayerByNick(scorerName);

                                    if (pindex >= 0 && instance.players[pindex].basPlayer.proLevel > 0)
                                    {
                                        iconColor = StaticVariables.GetBGColor(scorerName);
                                        isPro = true;
                                    }
                                }

                                if (instance.scorerName != string.Empty
                                    && !isPaused 
                                    && !recordingTrailer)
                                {
                                    GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 213, 800, 50), StaticVariables.ColorsToHTML(iconColor + StaticVariables.ColorsToHTML(scorerName, true), false, false, true), "LabelArialBigWhite");
                                    GUI.Label(new Rect(Screen.width * 0.5f - 400, 210, 800, 50), StaticVariables.ColorsToHTML(scorerName, false, false, isPro), "LabelArialBigWhite");
                                }

                                // The goal message with its background panel appears only during
                                // the after-goal phase, not after the game, and only when there is
                                // text to show.
                                if (isAfterGoal 
                                    && currentGoalMessage != string.Empty 
                                    && !isPaused
                                    && !recordingTrailer)
                                {
                                    GUI.Label(new Rect(Screen.width * 0.5f - 200 + 10, 191, 400, 150), new GUIContent(goalMessageBG));
                                    GUI.Label(new Rect(Screen.width * 0.5f - 200 + 2, 242, 400, 50), StaticVariables.ColorsToHTML(currentGoalMessage, true), "LabelArialSmallBlack");
                                    GUI.Label(new Rect(Screen.width * 0.5f - 200, 240, 400, 50), StaticVariables.ColorsToHTML(currentGoalMessage, false, false, isPro), "LabelArialSmallWhite");
                                }
                            }
                        }

                        if (realStadiumState == RealStadiumState.OutWaiting && !isPaused)
                        {
                            // Handball labels the out as a free kick. realStadiumStateRed picks
                            // the team name and the red or blue style for this banner and the
                            // corner and goal-kick banners below.
                            var add = isHandball ? "FREE KICK FOR " : "OUT FOR ";

                            if (realStadiumStateRed)
                            {
                                GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 163, 800, 50), add + redNameInfo.name, "LabelBigBlack");
                                GUI.Label(new Rect(Screen.width * 0.5f - 400, 160, 800, 50), add + redNameInfo.name, "LabelBigRed");
                            }
                            else
                            {
                                GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 163, 800, 50), add + blueNameInfo.name, "LabelBigBlack");
                                GUI.Label(new Rect(Screen.width * 0.5f - 400, 160, 800, 50), add + blueNameInfo.name, "LabelBigBlue");
                            }
                        }

                        if (realStadiumState == RealStadiumState.CornerWaiting && !isPaused)
                        {
                            if (realStadiumStateRed)
                            {
                                GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 163, 800, 50), "CORNER KICK FOR " + redNameInfo.name, "LabelBigBlack");
                                GUI.Label(new Rect(Screen.width * 0.5f - 400, 160, 800, 50), "CORNER KICK FOR " + redNameInfo.name, "LabelBigRed");
                            }
                            else
                            {
                                GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 163, 800, 50), "CORNER KICK FOR " + blueNameInfo.name, "LabelBigBlack");
                                GUI.Label(new Rect(Screen.width * 0.5f - 400, 160, 800, 50), "CORNER KICK FOR " + blueNameInfo.name, "LabelBigBlue");
                            }
                        }

                        if (realStadiumState == RealStadiumState.GoalKickWaiting && !isPaused)
                        {
                            if (realStadiumStateRed)
                            {
                                GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 163, 800, 50), "GOAL KICK FOR " + redNameInfo.name, "LabelBigBlack");
                                GUI.Label(new Rect(Screen.width * 0.5f - 400, 160, 800, 50), "GOAL KICK FOR " + redNameInfo.name, "LabelBigRed");
                            }
                            else
                            {
                                GUI.Label(new Rect(Screen.width * 0.5f - 400 + 3, 163, 800, 50), "GOAL KICK FOR " + blueNameInfo.name, "LabelBigBlack");
                                GUI.Label(new Rect(Screen.width * 0.5f - 400, 160, 800, 50), "GOAL KICK FOR " + blueNameInfo.name, "LabelBigBlue");
                            }
                        }

                        if (!instance.isRacing && !instance.isRoyale)
                        {
                            if (!isMenuOpened)
                            {
                                // The match HUD is drawn outside racing and royale modes while no
                                // menu is open, using the layout selected by
                                // BASManager.instance.proHudNumber.
                                DrawHud(BASManager.instance.proHudNumber);
                            }
                        }

                        if (isRoyale && !isWarmup)
                        {
                            // The alive count is centered by flexible space on both sides. The
                            // black copy's area is offset 3 px right and down and is drawn first,
                            // and the white copy is drawn over it.
                            GUILayout.BeginArea(new Rect(3, 3, Screen.width, 50));
                            GUILayout.BeginHorizontal();
                            GUILayout.FlexibleSpace();
                            GUILayout.Label(string.Empty + alive, "LabelBigBlack");
                            GUILayout.FlexibleSpace();
                            GUILayout.EndHorizontal();
                            GUILayout.EndArea();

                            GUILayout.BeginArea(new Rect(0, 0, Screen.width, 50));
                            GUILayout.BeginHorizontal();
                            GUILayout.FlexibleSpace();
                            GUILayout.Label(string.Empty + alive, "LabelBigWhite");
                            GUILayout.FlexibleSpace();
                            GUILayout.EndHorizontal();
                            GUILayout.EndArea();
                        }

                        if (isRacing)
                        {
                            GUILayout.BeginArea(new Rect(13, 3, 400, 50));
                            GUILayout.BeginHorizontal();
                            var s1 = skin.GetStyle("LabelBigBlack");
                            var anchor = s1.alignment;
                            s1.alignment = TextAnchor.MiddleLeft;
                            s1.alignment = anchor;
                            GUILayout.EndHorizontal();
                            GUILayout.EndArea();

                            GUILayout.BeginArea(new Rect(10, 0, 400, 50));
                            GUILayout.BeginHorizontal();
                            var s2 = skin.GetStyle("LabelBigWhite");
                            anchor = s1.alignment;
                            s2.alignment = TextAnchor.MiddleLeft;
                            s2.alignment = anchor;
                            GUILayout.EndHorizontal();
                            GUILayout.EndArea();
                        }
                    }

                    // Racing stats appear in Play whenever the stats menu is hidden. The positions
                    // list, called with 4, is also hidden while a menu is open.
                    if (isRacing && gameStatus == GameStatus.Play)
                    {
                        StatsManager.instance.ShowPlayerRacingStats();

                        if (!isMenuOpened)
                        {
                            StatsManager.instance.ShowRacingPositions(4);
                        }
                    }
                }

                // Tutorial prompts are drawn over everything above, whenever no menu is open.
                if (GlobalManager.instance.isTutorial && !isMenuOpened)
                {
                    var tutKeyUse = string.Empty;
                    var extraShiftX = 0f;
                    var extraShiftZ = 0f;

                    // Each phase picks one entry of tutorialInfoStrings and builds the matching
                    // key names with GetBetterKeyName. tutorialCurrentInfoStr is a field, so a
                    // phase that matches no branch keeps the text from the last phase that did.
                    if (tutorialPhase == TutorialPhase.ASDW)
                    {
                        tutorialCurrentInfoStr = tutorialInfoStrings[0];
                        tutKeyUse = GlobalManager.instance.GetBetterKeyName(Keys.MoveLeft, false, true) + ", " + GlobalManager.instance.GetBetterKeyName(Keys.MoveRight, false, true) + ", " +
                                    GlobalManager.instance.GetBetterKeyName(Keys.MoveForward, false, true) + ", " + GlobalManager.instance.GetBetterKeyName(Keys.MoveBack, false, true);
                        extraShiftX = -405;
                        extraShiftZ = -43;
                    }
                    else if (tutorialPhase == TutorialPhase.Jump)
                    {
                        tutorialCurrentInfoStr = tutorialInfoStrings[1];
                        tutKeyUse = GlobalManager.instance.GetBetterKeyName(Keys.Jump, false, true);
                        extraShiftX = -383;
                        extraShiftZ = -43;
                    }
                    else if (tutorialPhase == TutorialPhase.Sprint)
                    {
                        tutorialCurrentInfoStr = tutorialInfoStrings[2];
                        tutKeyUse = GlobalManager.instance.GetBetterKeyName(Keys.Sprint, false, true);
                        extraShiftX = -405;
                        extraShiftZ = -43;
                    }
                    else if (tutorialPhase == TutorialPhase.Kick)
                    {
                        tutorialCurrentInfoStr = tutorialInfoStrings[3];
                        tutKeyUse = GlobalManager.instance.GetBetterKeyName(Keys.Kick, false, true);
                        extraShiftX = -383;
                        extraShiftZ = -43;
                    }
                    else if (tutorialPhase == TutorialPhase.LowKick)
                    {
                        tutorialCurrentInfoStr = tutorialInfoStrings[4];
                        tutKeyUse = GlobalManager.instance.GetBetterKeyName(Keys.Jump, false, true) + " + " + GlobalManager.instance.GetBetterKeyName(Keys.Kick, false, true);
                        extraShiftX = -383;
                        extraShiftZ = -43;
                    }
                    else if (tutorialPhase == TutorialPhase.CurveKick)
                    {
                        tutorialCurrentInfoStr = tutorialInfoStrings[5];
                        tutKeyUse = GlobalManager.instance.GetBetterKeyName(Keys.CurveLeft, false, true) + " / " + GlobalManager.instance.GetBetterKeyName(Keys.CurveRight, false, true) + " + " +
                                    GlobalManager.instance.GetBetterKeyName(Keys.Kick, false, true);
                        extraShiftX = -375;
                        extraShiftZ = -43;
                    }
                    else if (tutorialPhase == TutorialPhase.VerticalKick)
                    {
                        tutorialCurrentInfoStr = tutorialInfoStrings[6];
                        tutKeyUse = GlobalManager.instance.GetBetterKeyName(Keys.VerticalKick, false, true) + " + " + GlobalManager.instance.GetBetterKeyName(Keys.Kick, false, true);
                        extraShiftX = -363;
                        extraShiftZ = -43;
                    }
                    else if (tutorialPhase == TutorialPhase.SwitchKick)
                    {
                        tutorialCurrentInfoStr = tutorialInfoStrings[7];
                        tutKeyUse = GlobalManager.instance.GetBetterKeyName(Keys.VerticalKick, false, true) + " + " + GlobalManager.instance.GetBetterKeyName(Keys.CurveLeft, false, true) + " / " +
                                    GlobalManager.instance.GetBetterKeyName(Keys.CurveRight, false, true) + " + " + GlobalManager.instance.GetBetterKeyName(Keys.Kick, false, true);
                        extraShiftX = -363;
                        extraShiftZ = -43;
                    }
                    else if (tutorialPhase == TutorialPhase.Finished)
                    {
                        // In the Finished phase, the last info entry and "Good luck!" appear only
                        // once tutorialFinishedTimer has reached zero. Before that the key line is
                        // empty and the info line keeps the previous text.
                        if (!(tutorialFinishedTimer < 0))
                        {
                            tutorialCurrentInfoStr = tutorialInfoStrings[8];
                            tutKeyUse = "Good luck!";
                        }
                    }

                    if (tutorialCurrentInfoStr != string.Empty)
                    {
                        // The box behind the prompt is drawn only when there is info text. The
                        // four labels below are drawn even when empty.
                        GUI.Box(new Rect(Screen.width * 0.5f - 320, 65, 640, 110), string.Empty);
                    }

                    // The info line and the key line each get a 2 px black copy first, then the
                    // white copy with its own prefix marker.
                    GUI.Label(new Rect(Screen.width * 0.5f - 400 + 2, 52, 800, 100), StaticVariables.ColorsToHTML(tutorialCurrentInfoStr, true), "LabelArialSmallBlack2");
                    GUI.Label(new Rect(Screen.width * 0.5f - 400, 50, 800, 100), StaticVariables.ColorsToHTML("^4" + tutorialCurrentInfoStr, false), "LabelArialSmallWhite2");

                    GUI.Label(new Rect(Screen.width * 0.5f - 400 + 2, 52 + 50, 800, 100), StaticVariables.ColorsToHTML(tutKeyUse, true), "LabelArialSmallBlack2");
                    GUI.Label(new Rect(Screen.width * 0.5f - 400, 50 + 50, 800, 100), StaticVariables.ColorsToHTML("^d" + tutKeyUse, false), "LabelArialSmallWhite2");

                    // This notice shows only in a web-player build while the cursor is unlocked.
                    // The inner areas are positioned relative to the outer one, and their 13/3
                    // versus 10/0 offsets produce the shadow. Every BeginArea has a matching
                    // EndArea, and the outer area is closed last.
                    if (Application.isWebPlayer && Cursor.lockState == CursorLockMode.None)
                    {
                        GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 40 - 100, Screen.height * 0.5f - 50, 300, 200));
                        GUILayout.BeginArea(new Rect(13, 3, 400, 50));
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("CLICK HERE!!!", "LabelBigBlack");
                        GUILayout.FlexibleSpace();
                        GUILayout.EndHorizontal();
                        GUILayout.EndArea();

                        GUILayout.BeginArea(new Rect(10, 0, 400, 50));
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("CLICK HERE!!!", "LabelBigWhite");
                        GUILayout.FlexibleSpace();
                        GUILayout.EndHorizontal();
                        GUILayout.EndArea();
                        GUILayout.EndArea();
                    }
                }

                if (Event.current.type.Equals(EventType.Repaint))
                {
                    // The replay marker dot shows while replayMarkerInfoTimer is below 2. It is
                    // drawn at three times the texture's size, centered horizontally near the
                    // bottom, and like the other DrawTexture calls it runs only on Repaint.
                    if (!(replayMarkerInfoTimer >= 2f))
                    {
                        Graphics.DrawTexture(new Rect(Screen.width * 0.5f - greenDot.width * 3f * 0.5f, (Screen.height - 100 - 10) + 3, greenDot.width * 3f, greenDot.height * 3f), greenDot);
                    }
                }

                // The shot-effects notice shows while hideEffectsInfoTimer is below 2. It reads ON
                // when ShopManager's currentMuteEffects is false and OFF when it is true. It uses
                // the same nested-area shadow layout as the tutorial's click notice.
                if (!(hideEffectsInfoTimer >= 2f))
                {
                    GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 200, Screen.height * 0.5f - 50, 600, 200));
                    GUILayout.BeginArea(new Rect(13, 3, 500, 50));
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Shot Effects: " + (!ShopManager.instance.currentMuteEffects ? "ON" : "OFF"), "LabelBigBlack");
                    GUILayout.FlexibleSpace();
                    GUILayout.EndHorizontal();
                    GUILayout.EndArea();

                    GUILayout.BeginArea(new Rect(10, 0, 500, 50));
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Shot Effects: " + (!ShopManager.instance.currentMuteEffects ? "ON" : "OFF"), "LabelBigWhite");
                    GUILayout.FlexibleSpace();
                    GUILayout.EndHorizontal();
                    GUILayout.EndArea();
                    GUILayout.EndArea();
                }
            }
        }
    }
}
