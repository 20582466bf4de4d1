/*
 * Draws the stadium-picker dialog with Unity's immediate-mode GUI, so it is rebuilt on every GUI
 * pass and keeps its state in fields between passes. A filter row from GlobalManager picks a
 * category, and a hard-coded set of stadium indices is shown for that category as thumbnail
 * buttons. pickedStadiumMenu holds the choice in the dialog, and pickedStadium holds the stadium
 * actually applied. On confirm, an admin starts a new game: locally and by broadcast when not a
 * client, or by a request to the server when a client. A non-admin starts a stadium vote instead,
 * and each of the three buttons clears changeStadium.
 */
using UnityEngine;

public partial class MenuGame : MonoBehaviour
{
	/// <summary>
	/// Runs once per GUI event, so every Begin call (area, scroll view, horizontal) must be matched
	/// by its End call on every branch. Otherwise Unity's layout pass and repaint pass fall out of
	/// step.
	/// </summary>
	public void ChangeStadium()
	{
		// The outer box is 920x510 and sits 10 px outside the 900x490 area opened below on each
		// side. Its left edge is at width/2-460 and its top at height/2-255.
		GUI.Box(new Rect(Screen.width*0.5f-450-10, Screen.height*0.5f-245-10, 920, 510), string.Empty);
		// This inner panel starts 30 px below the area's top and is 6 px wider than the area (3 px
		// each side). It is 400 px tall and sits behind the filter row and the stadium list.
		GUI.Box(new Rect(Screen.width*0.5f-450-3, Screen.height*0.5f-245+30, 906, 400), string.Empty, "BoxTransparent");

		GUILayout.BeginArea(new Rect(Screen.width*0.5f-450, Screen.height*0.5f-245, 900, 490));
		GUILayout.Label("Stadiums", "LabelTitle");
		// Pushes the layout-driven scroll list down 80 px, past the filter row, which is placed by
		// an explicit Rect in the next call rather than by layout.
		GUILayout.Space(80);

		// Filter 8 has no stadium row of its own. It is turned into filter 1, with 71 preselected,
		// before the filter row is drawn.
		if (stadiumFilterNumber == 8)
		{
			pickedStadiumMenu = 71;
			stadiumFilterNumber = 1;
		}
		// Keeps the value from before this frame's call, so a click on the filter row can be
		// detected below.
		int prevStadiumFilterNumber = stadiumFilterNumber;
		stadiumFilterNumber = GlobalManager.instance.ServiceSportsList(new Rect(-29, 40, 960, 120), new Vector2(18, 5), stadiumFilterNumber, true, false, true, true);
		if (prevStadiumFilterNumber != stadiumFilterNumber)
		{
			// If the stadium currently applied belongs to the newly chosen filter, the dialog
			// choice snaps back to it. Otherwise the scroll resets and the filter's default is
			// preselected. For example, switching to filter 4 while pickedStadium is in another
			// filter sets pickedStadiumMenu to 75.
			if (GlobalManager.instance.StadiumIndexToFilter(pickedStadium) != stadiumFilterNumber)
			{
				// Resets the scroll so the new, possibly shorter row is shown from its start.
				stadiumsScroll = Vector2.zero;

				// Each default here equals the first index drawn in the matching branch below, so
				// changing a branch's first button means changing this table too. Filter 9 and any
				// unlisted value leave pickedStadiumMenu as it was, and no buttons are drawn for
				// them.
				if (stadiumFilterNumber == 1) pickedStadiumMenu = 71;
				else if (stadiumFilterNumber == 2) pickedStadiumMenu = 69;
				else if (stadiumFilterNumber == 3) pickedStadiumMenu = 77;
				else if (stadiumFilterNumber == 4) pickedStadiumMenu = 75;
				else if (stadiumFilterNumber == 5) pickedStadiumMenu = 81;
				else if (stadiumFilterNumber == 6) pickedStadiumMenu = 37;
				else if (stadiumFilterNumber == 7) pickedStadiumMenu = 49;
				else if (stadiumFilterNumber == 8) 
				{
					// Handles an 8 returned by the filter row in this same frame, so the filter-1
					// branch below still draws instead of an empty list.
					pickedStadiumMenu = 71;
					stadiumFilterNumber = 1;
				}
				else if (stadiumFilterNumber == 10) pickedStadiumMenu = 84;
				else if (stadiumFilterNumber == 11) pickedStadiumMenu = 85;
			}
			else pickedStadiumMenu = pickedStadium;
		}

		// The scroll view is 900x305. Its offset is stored back in stadiumsScroll so it persists
		// across frames.
		stadiumsScroll = GUILayout.BeginScrollView(stadiumsScroll, false, false, GUILayout.Width(900), GUILayout.Height(305));
		
		// Reused for each button as the index into StaticVariables.stadiums for the caption and
		// into StaticVariables.stadiumScreens, which in turn indexes GameManager's thumbnail
		// textures.
		int stadiumSelected; 
		// The thumbnails are square, 135x135 px. Six of them take 810 px, which fits the 900 px
		// row in filter 1.
		int width = 135;
		int height = 135;
	
		// Set when a highlight frame is drawn in the current row, so the extra height it adds can
		// be taken back after the row.
		bool isButtonHighlightDrawn = false;

		if (stadiumFilterNumber == 1)
		{
			GUILayout.BeginHorizontal();

			// Filter 1 shows stadiums 71, 70, 94, 72, 74 and 67 in one row. Clicking any button
			// makes that stadium the dialog choice.
			stadiumSelected = 71;
			if (GUILayout.Button(new GUIContent(StaticVariables.stadiums[stadiumSelected], GameManager.instance.stadiumScreens[StaticVariables.stadiumScreens[stadiumSelected]]), GUILayout.Width(width), GUILayout.Height(height))) pickedStadiumMenu = stadiumSelected;
			if (pickedStadiumMenu == stadiumSelected)
			{
				// Steps back 139 px (width+4) so the 141 px frameSelection label lands over the
				// button just drawn, ringing it. The -6 that follows cancels the label's extra 6
				// px of width so later buttons keep their places.
				GUILayout.Space(-width-4);
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(width+6), GUILayout.Height(height+6));
				GUILayout.Space(-6);
				// Marks that this row grew 6 px taller than a plain row, because the label is 141
				// px tall against the buttons' 135 px.
				isButtonHighlightDrawn = true;
			}

			stadiumSelected = 70;
			if (GUILayout.Button(new GUIContent(StaticVariables.stadiums[stadiumSelected], GameManager.instance.stadiumScreens[StaticVariables.stadiumScreens[stadiumSelected]]), GUILayout.Width(width), GUILayout.Height(height))) pickedStadiumMenu = stadiumSelected;
			if (pickedStadiumMenu == stadiumSelected)
			{
				GUILayout.Space(-width-4);
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(width+6), GUILayout.Height(height+6));
				GUILayout.Space(-6);
				isButtonHighlightDrawn = true;
			}

			stadiumSelected = 94;
			if (GUILayout.Button(new GUIContent(StaticVariables.stadiums[stadiumSelected], GameManager.instance.stadiumScreens[StaticVariables.stadiumScreens[stadiumSelected]]), GUILayout.Width(width), GUILayout.Height(height))) pickedStadiumMenu = stadiumSelected;
			if (pickedStadiumMenu == stadiumSelected)
			{
				GUILayout.Space(-width-4);
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(width+6), GUILayout.Height(height+6));
				GUILayout.Space(-6);
				isButtonHighlightDrawn = true;
			}

			stadiumSelected = 72;
			if (GUILayout.Button(new GUIContent(StaticVariables.stadiums[stadiumSelected], GameManager.instance.stadiumScreens[StaticVariables.stadiumScreens[stadiumSelected]]), GUILayout.Width(width), GUILayout.Height(height))) pickedStadiumMenu = stadiumSelected;
			if (pickedStadiumMenu == stadiumSelected)
			{
				GUILayout.Space(-width-4);
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(width+6), GUILayout.Height(height+6));
				GUILayout.Space(-6);
				isButtonHighlightDrawn = true;
			}

			stadiumSelected = 74;
			if (GUILayout.Button(new GUIContent(StaticVariables.stadiums[stadiumSelected], GameManager.instance.stadiumScreens[StaticVariables.stadiumScreens[stadiumSelected]]), GUILayout.Width(width), GUILayout.Height(height))) pickedStadiumMenu = stadiumSelected;
			if (pickedStadiumMenu == stadiumSelected)
			{
				GUILayout.Space(-width-4);
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(width+6), GUILayout.Height(height+6));
				GUILayout.Space(-6);
				isButtonHighlightDrawn = true;
			}

			stadiumSelected = 67;
			if (GUILayout.Button(new GUIContent(StaticVariables.stadiums[stadiumSelected], GameManager.instance.stadiumScreens[StaticVariables.stadiumScreens[stadiumSelected]]), GUILayout.Width(width), GUILayout.Height(height))) pickedStadiumMenu = stadiumSelected;
			if (pickedStadiumMenu == stadiumSelected)
			{
				GUILayout.Space(-width-4);
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(width+6), GUILayout.Height(height+6));
				GUILayout.Space(-6);
				isButtonHighlightDrawn = true;
			}

			GUILayout.EndHorizontal();

			// Removes the 6 px of extra height that the highlight label added to the row, so the
			// list's total height does not shift when the selection moves into or out of this row.
			// The flag is then reset.
			if (isButtonHighlightDrawn)
			{
				GUILayout.Space(-6);
				isButtonHighlightDrawn = false;
			}
		}
		else if (stadiumFilterNumber == 2)
		{
			GUILayout.BeginHorizontal();

			// Filter 2 has a single stadium, 69.
			stadiumSelected = 69;
			if (GUILayout.Button(new GUIContent(StaticVariables.stadiums[stadiumSelected], GameManager.instance.stadiumScreens[StaticVariables.stadiumScreens[stadiumSelected]]), GUILayout.Width(width), GUILayout.Height(height))) pickedStadiumMenu = stadiumSelected;
			if (pickedStadiumMenu == stadiumSelected)
			{
				GUILayout.Space(-width-4);
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(width+6), GUILayout.Height(height+6));
				GUILayout.Space(-6);
				isButtonHighlightDrawn = true;
			}

			GUILayout.EndHorizontal();

			if (isButtonHighlightDrawn)
			{
				GUILayout.Space(-6);
				isButtonHighlightDrawn = false;
			}
		}
		else if (stadiumFilterNumber == 3)
		{
			GUILayout.BeginHorizontal();

			// Filter 3 has a single stadium, 77.
			stadiumSelected = 77;
			if (GUILayout.Button(new GUIContent(StaticVariables.stadiums[stadiumSelected], GameManager.instance.stadiumScreens[StaticVariables.stadiumScreens[stadiumSelected]]), GUILayout.Width(width), GUILayout.Height(height))) pickedStadiumMenu = stadiumSelected;
			if (pickedStadiumMenu == stadiumSelected)
			{
				GUILayout.Space(-width-4);
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(width+6), GUILayout.Height(height+6));
				GUILayout.Space(-6);
				isButtonHighlightDrawn = true;
			}

			GUILayout.EndHorizontal();

			if (isButtonHighlightDrawn)
			{
				GUILayout.Space(-6);
				isButtonHighlightDrawn = false;
			}
		}
		else if (stadiumFilterNumber == 4)
		{
			GUILayout.BeginHorizontal();

			stadiumSelected = 75;
			if (GUILayout.Button(new GUIContent(StaticVariables.stadiums[stadiumSelected], GameManager.instance.stadiumScreens[StaticVariables.stadiumScreens[stadiumSelected]]), GUILayout.Width(width), GUILayout.Height(height))) pickedStadiumMenu = stadiumSelected;
			if (pickedStadiumMenu == stadiumSelected)
			{
				GUILayout.Space(-width-4);
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(width+6), GUILayout.Height(height+6));
				GUILayout.Space(-6);
				isButtonHighlightDrawn = true;
			}

			stadiumSelected = 76;
			if (GUILayout.Button(new GUIContent(StaticVariables.stadiums[stadiumSelected], GameManager.instance.stadiumScreens[StaticVariables.stadiumScreens[stadiumSelected]]), GUILayout.Width(width), GUILayout.Height(height))) pickedStadiumMenu = stadiumSelected;
			if (pickedStadiumMenu == stadiumSelected)
			{
				GUILayout.Space(-width-4);
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(width+6), GUILayout.Height(height+6));
				GUILayout.Space(-6);
				isButtonHighlightDrawn = true;
			}

			stadiumSelected = 39;
			if (GUILayout.Button(new GUIContent(StaticVariables.stadiums[stadiumSelected], GameManager.instance.stadiumScreens[StaticVariables.stadiumScreens[stadiumSelected]]), GUILayout.Width(width), GUILayout.Height(height))) pickedStadiumMenu = stadiumSelected;
			if (pickedStadiumMenu == stadiumSelected)
			{
				GUILayout.Space(-width-4);
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(width+6), GUILayout.Height(height+6));
				GUILayout.Space(-6);
				isButtonHighlightDrawn = true;
			}

			GUILayout.EndHorizontal();

			if (isButtonHighlightDrawn)
			{
				GUILayout.Space(-6);
				isButtonHighlightDrawn = false;
			}
		}
		else if (stadiumFilterNumber == 5)
		{
			GUILayout.BeginHorizontal();

			// Filter 5 shows 81, 82 and 38, with 81 as the default.
			stadiumSelected = 81;
			if (GUILayout.Button(new GUIContent(StaticVariables.stadiums[stadiumSelected], GameManager.instance.stadiumScreens[StaticVariables.stadiumScreens[stadiumSelected]]), GUILayout.Width(width), GUILayout.Height(height))) pickedStadiumMenu = stadiumSelected;
			if (pickedStadiumMenu == stadiumSelected)
			{
				GUILayout.Space(-width-4);
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(width+6), GUILayout.Height(height+6));
				GUILayout.Space(-6);
				isButtonHighlightDrawn = true;
			}

			stadiumSelected = 82;
			if (GUILayout.Button(new GUIContent(StaticVariables.stadiums[stadiumSelected], GameManager.instance.stadiumScreens[StaticVariables.stadiumScreens[stadiumSelected]]), GUILayout.Width(width), GUILayout.Height(height))) pickedStadiumMenu = stadiumSelected;
			if (pickedStadiumMenu == stadiumSelected)
			{
				GUILayout.Space(-width-4);
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(width+6), GUILayout.Height(height+6));
				GUILayout.Space(-6);
				isButtonHighlightDrawn = true;
			}

			stadiumSelected = 38;
			if (GUILayout.Button(new GUIContent(StaticVariables.stadiums[stadiumSelected], GameManager.instance.stadiumScreens[StaticVariables.stadiumScreens[stadiumSelected]]), GUILayout.Width(width), GUILayout.Height(height))) pickedStadiumMenu = stadiumSelected;
			if (pickedStadiumMenu == stadiumSelected)
			{
				GUILayout.Space(-width-4);
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(width+6), GUILayout.Height(height+6));
				GUILayout.Space(-6);
				isButtonHighlightDrawn = true;
			}

			GUILayout.EndHorizontal();

			if (isButtonHighlightDrawn)
			{
				GUILayout.Space(-6);
				isButtonHighlightDrawn = false;
			}
		}
		else if (stadiumFilterNumber == 6)
		{
			GUILayout.BeginHorizontal();

			// Filter 6 has a single stadium, 37.
			stadiumSelected = 37;
			if (GUILayout.Button(new GUIContent(StaticVariables.stadiums[stadiumSelected], GameManager.instance.stadiumScreens[StaticVariables.stadiumScreens[stadiumSelected]]), GUILayout.Width(width), GUILayout.Height(height))) pickedStadiumMenu = stadiumSelected;
			if (pickedStadiumMenu == stadiumSelected)
			{
				GUILayout.Space(-width-4);
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(width+6), GUILayout.Height(height+6));
				GUILayout.Space(-6);
				isButtonHighlightDrawn = true;
			}

			GUILayout.EndHorizontal();

			if (isButtonHighlightDrawn)
			{
				GUILayout.Space(-6);
				isButtonHighlightDrawn = false;
			}
		}
		else if (stadiumFilterNumber == 7)
		{
			GUILayout.BeginHorizontal();

			// Filter 7 shows 49, 46, 47 and 48, with 49 as the default.
			stadiumSelected = 49;
			if (GUILayout.Button(new GUIContent(StaticVariables.stadiums[stadiumSelected], GameManager.instance.stadiumScreens[StaticVariables.stadiumScreens[stadiumSelected]]), GUILayout.Width(width), GUILayout.Height(height))) pickedStadiumMenu = stadiumSelected;
			if (pickedStadiumMenu == stadiumSelected)
			{
				GUILayout.Space(-width-4);
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(width+6), GUILayout.Height(height+6));
				GUILayout.Space(-6);
				isButtonHighlightDrawn = true;
			}

			stadiumSelected = 46;
			if (GUILayout.Button(new GUIContent(StaticVariables.stadiums[stadiumSelected], GameManager.instance.stadiumScreens[StaticVariables.stadiumScreens[stadiumSelected]]), GUILayout.Width(width), GUILayout.Height(height))) pickedStadiumMenu = stadiumSelected;
			if (pickedStadiumMenu == stadiumSelected)
			{
				GUILayout.Space(-width-4);
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(width+6), GUILayout.Height(height+6));
				GUILayout.Space(-6);
				isButtonHighlightDrawn = true;
			}

			stadiumSelected = 47;
			if (GUILayout.Button(new GUIContent(StaticVariables.stadiums[stadiumSelected], GameManager.instance.stadiumScreens[StaticVariables.stadiumScreens[stadiumSelected]]), GUILayout.Width(width), GUILayout.Height(height))) pickedStadiumMenu = stadiumSelected;
			if (pickedStadiumMenu == stadiumSelected)
			{
				GUILayout.Space(-width-4);
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(width+6), GUILayout.Height(height+6));
				GUILayout.Space(-6);
				isButtonHighlightDrawn = true;
			}

			stadiumSelected = 48;
			if (GUILayout.Button(new GUIContent(StaticVariables.stadiums[stadiumSelected], GameManager.instance.stadiumScreens[StaticVariables.stadiumScreens[stadiumSelected]]), GUILayout.Width(width), GUILayout.Height(height))) pickedStadiumMenu = stadiumSelected;
			if (pickedStadiumMenu == stadiumSelected)
			{
				GUILayout.Space(-width-4);
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(width+6), GUILayout.Height(height+6));
				GUILayout.Space(-6);
				isButtonHighlightDrawn = true;
			}

			GUILayout.EndHorizontal();

			if (isButtonHighlightDrawn)
			{
				GUILayout.Space(-6);
				isButtonHighlightDrawn = false;
			}
		}
		else if (stadiumFilterNumber == 10)
		{
			GUILayout.BeginHorizontal();

			// Filter 10 has a single stadium, 84.
			stadiumSelected = 84;
			if (GUILayout.Button(new GUIContent(StaticVariables.stadiums[stadiumSelected], GameManager.instance.stadiumScreens[StaticVariables.stadiumScreens[stadiumSelected]]), GUILayout.Width(width), GUILayout.Height(height))) pickedStadiumMenu = stadiumSelected;
			if (pickedStadiumMenu == stadiumSelected)
			{
				GUILayout.Space(-width-4);
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(width+6), GUILayout.Height(height+6));
				GUILayout.Space(-6);
				isButtonHighlightDrawn = true;
			}

			GUILayout.EndHorizontal();

			if (isButtonHighlightDrawn)
			{
				GUILayout.Space(-6);
				isButtonHighlightDrawn = false;
			}
		}
		else if (stadiumFilterNumber == 11)
		{
			GUILayout.BeginHorizontal();

			// Filter 11 has a single stadium, 85.
			stadiumSelected = 85;
			if (GUILayout.Button(new GUIContent(StaticVariables.stadiums[stadiumSelected], GameManager.instance.stadiumScreens[StaticVariables.stadiumScreens[stadiumSelected]]), GUILayout.Width(width), GUILayout.Height(height))) pickedStadiumMenu = stadiumSelected;
			if (pickedStadiumMenu == stadiumSelected)
			{
				GUILayout.Space(-width-4);
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(width+6), GUILayout.Height(height+6));
				GUILayout.Space(-6);
				isButtonHighlightDrawn = true;
			}

			GUILayout.EndHorizontal();

			if (isButtonHighlightDrawn)
			{
				GUILayout.Space(-6);
				isButtonHighlightDrawn = false;
			}
		}

		GUILayout.EndScrollView();

		// Reset on every frame, so the OK button always applies day time 0, cast to DayTime.
		pickedDayTimeMenu = 0;

		// Pushes the button row to the bottom of the 490 px area.
		GUILayout.FlexibleSpace();

		GUILayout.BeginHorizontal();

		// Closes the dialog without touching pickedStadium. pickedStadiumMenu keeps whatever was
		// chosen in the dialog.
		if (GUILayout.Button("Cancel", GUILayout.Height(30)))
		{
			changeStadium = false;
		}

		// Only an admin can apply the choice directly. Every other player gets the Vote button.
		if (GameManager.instance.localPlayer.isAdmin)
		{
			if (GUILayout.Button("OK", GUILayout.Height(30)))
			{
				changeStadium = false;

				// Commits the dialog choice to the applied fields before they are used in the
				// calls below.
				pickedStadium = pickedStadiumMenu;
				pickedDayTime = pickedDayTimeMenu;

				// Not being a client covers both a server and an offline game, and in both cases
				// the game is started right here in warmup. A server also sends RPC K to the
				// others with the same stadium, limits, overtime flag and day time, passing a
				// literal 1 where the local call passes GameStatus.Warmup.
				if (!Network.isClient)
				{
					GameManager.instance.StartNewGame(-1, pickedStadium, scoreLimit, timeLimit, useOvertime, GameStatus.Warmup, 0, (DayTime)pickedDayTime);
					if (Network.isServer) NetworkManager.instance.networkView2.RPC("K", RPCMode.Others, -1, pickedStadium, scoreLimit, timeLimit, useOvertime, 1, (float) 0, (int) pickedDayTime);
				}

				// A client does not start the game itself. It sends the same argument list to the
				// server as a RequestStartNewGame RPC.
				if (Network.isClient) NetworkManager.instance.networkView1.RPC("RequestStartNewGame", RPCMode.Server, -1, pickedStadium, scoreLimit, timeLimit, useOvertime, 1, (float) 0, (int) pickedDayTime);
			}
		}
		else
		{
			if (GUILayout.Button("Vote", GUILayout.Height(30)))
			{
				changeStadium = false;
				// Starts a stadium vote with the local player's index and the dialog choice.
				// pickedStadium is not changed here.
				GameManager.instance.StartVoteHelper(GameManager.instance.localPlayerIndex, VoteType.Stadium, pickedStadiumMenu);
			}
		}

		GUILayout.EndHorizontal();

		GUILayout.EndArea();
	}
}
