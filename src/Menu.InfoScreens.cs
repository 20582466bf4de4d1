/*
 * Draws the menu's loading, news, information and ranking screens with Unity's immediate-mode GUI,
 * and opens the room list. Each Menu method lays out one screen from scratch on every GUI event,
 * reading shared state from GlobalManager, BASManager and StaticVariables. Most screens leave by
 * setting menuState back to MenuState.Main. Every screen is centred on the screen with
 * hand-computed rectangles: a GUI.Box drawn 10 pixels larger on each side frames the GUILayout
 * area. Textures and error transitions are handled only on Repaint events.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;

public partial class Menu : MonoBehaviour
{
	/// <summary>
	/// Shows the replay loading panel and, while the replay download is in flight, a bar and a
	/// percentage for it. It switches to the error screen once errorMessage is set.
	/// </summary>
	public void MenuReplayLoading()
	{
		// The box is 20 pixels wider and taller than the 380x140 area below it, so it leaves a
		// 10-pixel border. On a 1280-wide screen the box runs from x 440 to 840, and the area runs
		// from 450 to 830.
		GUI.Box(new Rect(Screen.width * 0.5f - 190 - 10, Screen.height * 0.5f - 70 - 10, (float)400, (float)160), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 190, Screen.height * 0.5f - 70, (float)380, (float)140));
		GUILayout.FlexibleSpace();
		GUILayout.Label("Replay is loading...", "LabelTitle", new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
		// The bar and the percentage exist only while ReplayManager reports an active download,
		// because the progress is read from wwwReplay.
		if (true == ReplayManager.instance.isWwwLoading)
		{
			float progress = (float)ReplayManager.instance.wwwReplay.progress;
			// The bar is placed relative to the bottom edge of the screen. Its top sits 240 - 3
			// pixels above the point where the bar's own height reaches the bottom of the screen.
			int barOffsetY = 240;
			// GUI.DrawTexture-style drawing has no layout role, so it runs on Repaint only. Layout
			// events would otherwise draw nothing useful.
			if (true == ((Enum)Event.current.type).Equals((object)EventType.Repaint))
			{
				Graphics.DrawTexture(new Rect(Screen.width * 0.5f - replayBarBlack.width * 0.5f, (float)(Screen.height - replayBarBlack.height - barOffsetY + 3), (float)replayBarBlack.width, (float)replayBarBlack.height), replayBarBlack);
				Graphics.DrawTexture(new Rect(Screen.width * 0.5f - kickBarFrameTexture.width * 0.5f, (float)(Screen.height - kickBarFrameTexture.height - barOffsetY + 5 + 3), (float)kickBarFrameTexture.width, (float)kickBarFrameTexture.height), kickBarFrameTexture);
				// Both the destination width and the source rectangle are scaled by progress. At
				// 0.37, the bar shows the left 37% of the texture at its natural size instead of
				// squeezing the whole texture.
				Graphics.DrawTexture(new Rect(Screen.width * 0.5f - replayBar.width * 0.5f, (float)(Screen.height - replayBar.height - barOffsetY + 3), (float)replayBar.width * progress, (float)replayBar.height), replayBar, new Rect(0f, 0f, progress, 1f), 0, 0, 0, 0);
			}
			// The label area reuses the black bar's rectangle but sits 6 pixels lower, so the
			// percentage text lands over the bar.
			GUILayout.BeginArea(new Rect(Screen.width * 0.5f - replayBarBlack.width * 0.5f, (float)(Screen.height - replayBarBlack.height - barOffsetY + 3 + 6), (float)replayBarBlack.width, (float)replayBarBlack.height));
			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
			GUILayout.FlexibleSpace();
			// Progress 0.37 becomes 37, and the label reads "37%".
			GUILayout.Label(RuntimeServices.op_Addition((object)UnityBuiltins.parseInt(progress * 100f), "%"), new GUILayoutOption[0]);
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
		}
		// Changing menuState only on Repaint keeps the controls the same between the Layout and
		// Repaint passes of one GUI cycle. GUILayout raises errors if the set of controls changes
		// between those two passes. ExternalCall then asks the hosting web page to run its ShowDiv
		// function with "divLoad" and 0.
		if (true == ((Enum)Event.current.type).Equals((object)EventType.Repaint) && errorMessage != String.Empty)
		{
			menuState = MenuState.Error;
			Application.ExternalCall("ShowDiv", new object[2]
			{
				"divLoad",
				0
			});
		}
	}

	/// <summary>
	/// Same panel and bar layout as the replay loader. The progress here is the streaming progress
	/// of level 1. After drawing, the method either joins the last chosen host or creates a room,
	/// depending on isJoin.
	/// </summary>
	public void MenuGameLoading()
	{
		GUI.Box(new Rect(Screen.width * 0.5f - 190 - 10, Screen.height * 0.5f - 70 - 10, (float)400, (float)160), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 190, Screen.height * 0.5f - 70, (float)380, (float)140));
		GUILayout.FlexibleSpace();
		GUILayout.Label("Game is loading...", "LabelTitle", new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
		float progress = (float)Application.GetStreamProgressForLevel(1);
		// A negative offset moves the bar below screen centre. The top is centre - bar height + 60
		// + 3, unlike the replay bar, which is anchored to the bottom edge.
		int barOffsetY = -60;
		if (true == ((Enum)Event.current.type).Equals((object)EventType.Repaint))
		{
			Graphics.DrawTexture(new Rect(Screen.width * 0.5f - replayBarBlack.width * 0.5f, Screen.height * 0.5f - replayBarBlack.height - barOffsetY + 3, (float)replayBarBlack.width, (float)replayBarBlack.height), replayBarBlack);
			Graphics.DrawTexture(new Rect(Screen.width * 0.5f - kickBarFrameTexture.width * 0.5f, Screen.height * 0.5f - kickBarFrameTexture.height - barOffsetY + 5 + 3, (float)kickBarFrameTexture.width, (float)kickBarFrameTexture.height), kickBarFrameTexture);
			Graphics.DrawTexture(new Rect(Screen.width * 0.5f - replayBar.width * 0.5f, Screen.height * 0.5f - replayBar.height - barOffsetY + 3, (float)replayBar.width * progress, (float)replayBar.height), replayBar, new Rect(0f, 0f, progress, 1f), 0, 0, 0, 0);
		}
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - replayBarBlack.width * 0.5f, Screen.height * 0.5f - replayBarBlack.height - barOffsetY + 3 + 6, (float)replayBarBlack.width, (float)replayBarBlack.height));
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		GUILayout.Label(RuntimeServices.op_Addition((object)UnityBuiltins.parseInt(progress * 100f), "%"), new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		// Same Repaint-only error switch as in MenuReplayLoading, for the same layout-consistency
		// reason.
		if (true == ((Enum)Event.current.type).Equals((object)EventType.Repaint) && errorMessage != String.Empty)
		{
			menuState = MenuState.Error;
			Application.ExternalCall("ShowDiv", new object[2]
			{
				"divLoad",
				0
			});
		}
		// This runs on every call of this screen, not only once. Whatever JoinRoom and CreateRoom
		// do is repeated for each GUI event while this screen is active.
		if (true == isJoin)
		{
			JoinRoom(lastCurrentHostData);
		}
		else
		{
			CreateRoom();
		}
	}

	public void MenuLevelLoading()
	{
		if (true == ((Enum)Event.current.type).Equals((object)EventType.Repaint))
		{
			// The background texture is drawn only on Repaint, so it stays behind the box drawn
			// next.
			StaticVariables.DrawBG(GlobalManager.instance.menuBG);
		}
		GUI.Box(new Rect(Screen.width * 0.5f - 190 - 10, Screen.height * 0.5f - 70 - 10, (float)400, (float)160), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 190, Screen.height * 0.5f - 70, (float)380, (float)140));
		GUILayout.FlexibleSpace();
		// With no operation in @async, the label drops the percentage instead of reading a null
		// object. With @async.progress at 0.5 it reads "Loading... 50%".
		if (null != (object)@async)
		{
			GUILayout.Label(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Loading... ", (object)UnityBuiltins.parseInt(@async.progress * 100f)), "%"), "LabelTitle", new GUILayoutOption[0]);
		}
		else
		{
			GUILayout.Label("Loading... ", "LabelTitle", new GUILayoutOption[0]);
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Shows two scrolling columns inside one 720x520 box: news items on the left and upcoming
	/// streams on the right. A shared Back button sits at the bottom.
	/// </summary>
	public void MenuNews()
	{
		GUI.Box(new Rect(Screen.width * 0.5f - 350 - 10, Screen.height * 0.5f - 250 - 10, (float)720, (float)520), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 350, Screen.height * 0.5f - 250, (float)440, (float)450));
		GUILayout.Label("News!", "LabelTitle", new GUILayoutOption[0]);
		GUILayout.Space((float)10);
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		// The scroll position is kept in a field, because an immediate-mode scroll view forgets
		// its offset unless the returned value is fed back on the next call.
		newsScroll = GUILayout.BeginScrollView(newsScroll, false, false, new GUILayoutOption[2]
		{
			GUILayout.ExpandHeight(true),
			GUILayout.Width((float)400)
		});
		int i = 0;
		// newsStr holds the displayable text, and news[i] supplies the button data for the same
		// index. Both arrays must be at least as long as newsStr.
		for (; i < global::UnityScript.Lang.Extensions.get_length(GlobalManager.instance.newsStr); i++)
		{
			// Items at the front of the list that arrived since the last visit get the highlighted
			// style. With newsNumber 12 and prevNewsNumber 10, indices 0 and 1 are highlighted.
			// When prevNewsNumber is 0, nothing is highlighted.
			if (prevNewsNumber > 0 && i < GlobalManager.instance.newsNumber - prevNewsNumber)
			{
				GUILayout.TextArea(StaticVariables.ColorsToHTML(GlobalManager.instance.newsStr[i], false), "NewsAreaNew", new GUILayoutOption[0]);
			}
			else
			{
				GUILayout.TextArea(StaticVariables.ColorsToHTML(GlobalManager.instance.newsStr[i], false), "NewsArea", new GUILayoutOption[0]);
			}
			// A button row is added only for items with a non-empty label. Clicking it opens that
			// item's link through OpenURLTop.
			if (GlobalManager.instance.news[i].buttonLabel != String.Empty)
			{
				GUILayout.BeginHorizontal(new GUILayoutOption[0]);
				if (GUILayout.Button(GlobalManager.instance.news[i].buttonLabel, "ButtonRedNews", new GUILayoutOption[1]
				{
					GUILayout.Height((float)28)
				}))
				{
					StaticVariables.OpenURLTop(GlobalManager.instance.news[i].buttonLink);
				}
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
			}
			// The 20-pixel gap goes between items, so none follows the last one.
			if (i < global::UnityScript.Lang.Extensions.get_length(GlobalManager.instance.newsStr) - 1)
			{
				GUILayout.Space((float)20);
			}
		}
		GUILayout.EndScrollView();
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		// The streams column starts 410 pixels right of the news column's left edge. That places
		// it just past the 400-wide news scroll view.
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 350 + 410, Screen.height * 0.5f - 250, (float)290, (float)450));
		GUILayout.Label("Upcoming Streams!", "LabelTitle", new GUILayoutOption[0]);
		GUILayout.Space((float)10);
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		streamsScroll = GUILayout.BeginScrollView(streamsScroll, false, false, new GUILayoutOption[2]
		{
			GUILayout.ExpandHeight(true),
			GUILayout.Width((float)290)
		});
		i = 0;
		for (; i < global::UnityScript.Lang.Extensions.get_length(GlobalManager.instance.streams); i++)
		{
			// The seconds until the stream starts, counted against server time rather than local
			// time. It turns negative once the stream is running.
			double secondsToStart = GlobalManager.instance.streams[i].time - BASManager.instance.serverTime;
			// Streams whose start lies further back than streamRemoveTime allows are skipped
			// entirely. Later streams in the array are still checked.
			if (!(secondsToStart >= StaticVariables.streamRemoveTime))
			{
				continue;
			}
			// The label gets a prefix code and then goes through ColorsToHTML, the same colour
			// conversion used for the news text.
			GUILayout.Label(StaticVariables.ColorsToHTML(RuntimeServices.op_Addition("^4", GlobalManager.instance.streams[i].label), false), new GUILayoutOption[0]);
			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
			if (GUILayout.Button("WATCH NOW", "ButtonRedNews", new GUILayoutOption[1]
			{
				GUILayout.Height((float)28)
			}))
			{
				StaticVariables.OpenURLTop(GlobalManager.instance.streams[i].link);
			}
			GUILayout.Space((float)5);
			GUILayout.BeginVertical(new GUILayoutOption[0]);
			GUILayout.Space((float)6);
			// A positive remaining time shows a countdown formatted by ToTimeString. Zero or
			// negative means the stream has started, and it is shown as live.
			if (!(secondsToStart <= 0f))
			{
				GUILayout.Label(StaticVariables.ColorsToHTML(RuntimeServices.op_Addition("^0Starts in ", StaticVariables.ToTimeString((float)secondsToStart, false, true)), false), new GUILayoutOption[0]);
			}
			else
			{
				GUILayout.Label(StaticVariables.ColorsToHTML("^2LIVE!", false), new GUILayoutOption[0]);
			}
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			if (i < global::UnityScript.Lang.Extensions.get_length(GlobalManager.instance.streams) - 1)
			{
				GUILayout.Space((float)20);
			}
		}
		GUILayout.EndScrollView();
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		// This full-size area overlaps both columns. It exists only to push the Back button to the
		// bottom centre with flexible space.
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 350, Screen.height * 0.5f - 250, (float)700, (float)500));
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("Back", new GUILayoutOption[2]
		{
			GUILayout.Height((float)30),
			GUILayout.Width((float)160)
		}))
		{
			menuState = MenuState.Main;
			// Recording the current news count and saving prefs means the items seen now are no
			// longer highlighted on the next visit. Highlights return only when newsNumber grows
			// past this value.
			prevNewsNumber = GlobalManager.instance.newsNumber;
			SavePlayerPrefs();
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Shows the change log text in a scroll view inside a framed panel. OK returns to the main
	/// menu.
	/// </summary>
	public void MenuUpdateInfo()
	{
		GUI.Box(new Rect(Screen.width * 0.5f - 160 - 10, Screen.height * 0.5f - 170 - 10, (float)340, (float)360), string.Empty);
		// This second, transparent-styled box frames the scroll region inside the outer box. Its
		// size, 268x245, roughly matches the 270-wide scroll view.
		GUI.Box(new Rect(Screen.width * 0.5f - 133, Screen.height * 0.5f - 123, (float)268, (float)245), string.Empty, "BoxTransparent");
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 170, Screen.height * 0.5f - 170, (float)340, (float)340));
		GUILayout.Label("Game has been updated!", "LabelTitle", new GUILayoutOption[0]);
		GUILayout.Space((float)10);
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		updateInfoScroll = GUILayout.BeginScrollView(updateInfoScroll, false, false, new GUILayoutOption[2]
		{
			GUILayout.ExpandHeight(true),
			GUILayout.Width((float)270)
		});
		GUILayout.TextArea(StaticVariables.ColorsToHTML(StaticVariables.changeLogString, false), "ChatArea", new GUILayoutOption[1]
		{
			GUILayout.ExpandHeight(true)
		});
		GUILayout.EndScrollView();
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.Space((float)20);
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("OK", new GUILayoutOption[2]
		{
			GUILayout.Height((float)30),
			GUILayout.Width((float)160)
		}))
		{
			menuState = MenuState.Main;
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Shows an about panel with a logo above it and two rows of buttons that each open a page
	/// through OpenURLTop. OK returns to the main menu.
	/// </summary>
	public void MenuAbout()
	{
		GUI.Box(new Rect(Screen.width * 0.5f - 350 - 10, Screen.height * 0.5f - 125 - 10, (float)720, (float)270), string.Empty);
		// The logo's top is 250 pixels above centre, while the box starts 135 pixels above centre.
		// So the logo sits above the box rather than inside the layout.
		GUI.DrawTexture(new Rect(Screen.width * 0.5f - logoBall3D.width * 0.5f, Screen.height * 0.5f - 250, (float)logoBall3D.width, (float)logoBall3D.height), logoBall3D);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 350, Screen.height * 0.5f - 125, (float)700, (float)250));
		GUILayout.Label("About", "LabelTitle", new GUILayoutOption[0]);
		GUILayout.Space((float)10);
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.Label("You can play Ball 3D at www.game-portal.example", "LabelWrap", new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("www.game-portal.example", new GUILayoutOption[1]
		{
			GUILayout.Height((float)30)
		}))
		{
			StaticVariables.OpenURLTop("http://www.game-portal.example");
		}
		if (GUILayout.Button("Terms and Conditions", new GUILayoutOption[1]
		{
			GUILayout.Height((float)30)
		}))
		{
			StaticVariables.OpenURLTop("http://www.game-portal.example/?url=terms");
		}
		if (GUILayout.Button("Privacy Policy", new GUILayoutOption[1]
		{
			GUILayout.Height((float)30)
		}))
		{
			StaticVariables.OpenURLTop("http://www.game-portal.example/?url=privacy-policy");
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("Returns and Refunds Policy", new GUILayoutOption[1]
		{
			GUILayout.Height((float)30)
		}))
		{
			StaticVariables.OpenURLTop("http://www.game-portal.example/?url=refund-policy");
		}
		if (GUILayout.Button("Contact", new GUILayoutOption[1]
		{
			GUILayout.Height((float)30)
		}))
		{
			StaticVariables.OpenURLTop("http://www.game-portal.example/?url=contact-info");
		}
		if (GUILayout.Button("Warunki Użytkowania SMS", new GUILayoutOption[1]
		{
			GUILayout.Height((float)30)
		}))
		{
			StaticVariables.OpenURLTop("http://www.game-portal.example/?url=terms-sms-pl");
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.Space((float)50);
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("OK", new GUILayoutOption[2]
		{
			GUILayout.Height((float)30),
			GUILayout.Width((float)160)
		}))
		{
			menuState = MenuState.Main;
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Shows a credits panel with a scaled logo, a studio link button, a credits label and an OK
	/// button back to the main menu.
	/// </summary>
	public void MenuCredits()
	{
		GUI.Box(new Rect(Screen.width * 0.5f - 200 - 10, Screen.height * 0.5f - 225 - 10, (float)420, (float)470), string.Empty);
		float logoScale = 0.4f;
		// The logo is drawn at 40% of its texture size and centred horizontally. A 500-pixel-wide
		// texture becomes 200 wide, starting 100 pixels left of centre.
		GUI.DrawTexture(new Rect(Screen.width * 0.5f - GlobalManager.instance.zaldatraLogo.width * logoScale * 0.5f, Screen.height * 0.5f - 210, (float)GlobalManager.instance.zaldatraLogo.width * logoScale, (float)GlobalManager.instance.zaldatraLogo.height * logoScale), GlobalManager.instance.zaldatraLogo);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 200, Screen.height * 0.5f - 225, (float)400, (float)450));
		GUILayout.Label("Credits", "LabelTitle", new GUILayoutOption[0]);
		GUILayout.Space((float)10);
		// This extra 120-pixel gap keeps the layout clear of the logo drawn directly with
		// GUI.DrawTexture, which takes no layout space.
		GUILayout.Space((float)120);
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("www.studio.example", new GUILayoutOption[1]
		{
			GUILayout.Height((float)30)
		}))
		{
			StaticVariables.OpenURLTop("http://www.studio.example");
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.Space((float)30);
		GUILayout.Label("Programmer\nAlex Sample", "LabelCredits", new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("OK", new GUILayoutOption[2]
		{
			GUILayout.Height((float)30),
			GUILayout.Width((float)160)
		}))
		{
			menuState = MenuState.Main;
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Shows every rank with its icon and range on the left, and the ranked-play rules on the
	/// right. OK returns to the main menu.
	/// </summary>
	public void MenuAboutRanks()
	{
		GUI.Box(new Rect(Screen.width * 0.5f - 400 - 10, Screen.height * 0.5f - 280 - 10, (float)820, (float)580), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 400, Screen.height * 0.5f - 280, (float)400, (float)560));
		GUILayout.Label("Ranks", "LabelTitle", new GUILayoutOption[0]);
		GUILayout.Space((float)10);
		// Rows use fixed coordinates relative to the area, 70 pixels apart from y 30, so row 2
		// sits at y 170. rankIconsBig and ranksRange must have at least as many entries as ranks.
		for (int i = 0; i < global::UnityScript.Lang.Extensions.get_length(StaticVariables.ranks); i++)
		{
			GUI.Label(new Rect(10f, (float)(30 + i * 70), 64f, 64f), BASManager.instance.rankIconsBig[i]);
			GUI.Label(new Rect(80f, (float)(30 + i * 70), 460f, 64f), StaticVariables.ranks[i], "LabelTitleLeft");
			GUI.Label(new Rect(253f, (float)(30 + i * 70), 460f, 64f), RuntimeServices.op_Addition(": ", StaticVariables.ranksRange[i]), "LabelTitleLeft");
		}
		GUILayout.EndArea();
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f + 10, Screen.height * 0.5f - 280, (float)380, (float)560));
		GUILayout.Label("Ranked Games Rules", "LabelTitle", new GUILayoutOption[0]);
		GUILayout.Space((float)10);
		// The beginner period is divided by 86400, the number of seconds in a day, with integer
		// division. A value of 259200 shows as 3 days, and any partial day is dropped.
		GUILayout.Label(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Welcome to the Ball 3D Rankings!\n\n", "Play ranked games, for every game you play you will get points.\n\nTo play ranked games go to Play Online->Find Game\n"), "You have to play the game for at least "), (object)(StaticVariables.beginnerNoRankingDuration / 86400L)), " days to see the rankings!\n\n"), "Good luck everyone!"), "LabelWrap", new GUILayoutOption[0]);
		GUILayout.EndArea();
		// This full-width area overlaps both columns only to place the OK button at the bottom
		// centre.
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 400, Screen.height * 0.5f - 280, (float)800, (float)560));
		GUILayout.FlexibleSpace();
		GUILayout.Space((float)50);
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("OK", new GUILayoutOption[2]
		{
			GUILayout.Height((float)30),
			GUILayout.Width((float)160)
		}))
		{
			menuState = MenuState.Main;
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	public void MenuTopRanks()
	{
		GUI.Box(new Rect(Screen.width * 0.5f - 200 - 10, Screen.height * 0.5f - 280 - 10, (float)420, (float)580), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 200, Screen.height * 0.5f - 280, (float)400, (float)560));
		GUILayout.Label("Top 100", "LabelTitle", new GUILayoutOption[0]);
		GUILayout.Space((float)10);
		// GlobalManager draws the ranking list itself, inside this area's layout, between the
		// title and the OK button.
		GlobalManager.instance.ShowTopRanks(new Vector2(0f, 0f));
		GUILayout.FlexibleSpace();
		GUILayout.Space((float)50);
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("OK", new GUILayoutOption[2]
		{
			GUILayout.Height((float)30),
			GUILayout.Width((float)160)
		}))
		{
			menuState = MenuState.Main;
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Shows a fixed season top-ten text, with an OK button back to the main menu.
	/// </summary>
	public void MenuHallOfFame()
	{
		GUI.Box(new Rect(Screen.width * 0.5f - 200 - 10, Screen.height * 0.5f - 180 - 10, (float)420, (float)380), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 200, Screen.height * 0.5f - 180, (float)400, (float)360));
		GUILayout.Label("Hall of Fame", "LabelTitle", new GUILayoutOption[0]);
		GUILayout.Space((float)10);
		GUILayout.Label("1st Ball 3D Ranking Season TOP 10:\n\n1. PlayerOne\n2. PlayerTwo\n3. PlayerThree\n4. PlayerFour\n5. PlayerFive\n6. PlayerSix\n7. PlayerSeven\n8. PlayerEight\n9. PlayerNine\n10. PlayerTen", new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		GUILayout.Space((float)50);
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("OK", new GUILayoutOption[2]
		{
			GUILayout.Height((float)30),
			GUILayout.Width((float)160)
		}))
		{
			menuState = MenuState.Main;
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Opens the server list. It prepares the master server list, starts the state change and
	/// refreshes the list. It sets the beginner filter and starts loading the top ranks.
	/// </summary>
	public void RunRoomList()
	{
		PrepareMasterServerList();
		// ChangeMenuStateWithYield runs as a coroutine. Anything it does after its first yield
		// happens after this method has returned, so ListRefresh below runs before that point.
		StartCoroutine(ChangeMenuStateWithYield(MenuState.ServerList));
		ListRefresh();
		// The beginner filter starts out matching the player's beginner status each time the list
		// is opened.
		if (StaticVariables.isBeginner)
		{
			filterBeginners = true;
		}
		else
		{
			filterBeginners = false;
		}
		StartCoroutine(GlobalManager.instance.LoadTopRank());
	}
}
