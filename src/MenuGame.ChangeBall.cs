/*
 * Draws a centred modal panel in which the player picks a ball from a scrollable grid of picture
 * buttons, on every immediate-mode GUI pass that calls it. The filter number derived from
 * pickedStadium decides which balls the grid offers. Clicking a button only records its ball index
 * in pickedBallMenu, and a highlight frame is drawn over whichever shown button matches that
 * field. OK copies pickedBallMenu into pickedBall, stores it in GlobalManager according to the
 * game mode flags, applies it through GameManager.ChangeBall and then saves options. Cancel and
 * Editor both clear changeBall without committing, and Editor also raises ballEditorOptions and
 * loads GameManager's edit string.
 */
using UnityEngine;

public partial class MenuGame : MonoBehaviour
{
	/// <summary>
	/// IMGUI rebuilds the layout on each event, so whatever must survive between calls lives in
	/// fields (ballsScroll, pickedBallMenu, changeBall, pickedBall). The button size and the locals
	/// i and frameSelected are recomputed on every call. Every Begin call here is matched by its
	/// End before the method returns, so the layout stack stays balanced.
	/// </summary>
	public virtual void ChangeBall()
	{
		// The box is 740 by 510 and offset from the screen centre by half of that (370 and 255),
		// so it is centred. On a 1920 by 1080 screen it spans x 590 to 1330 and y 285 to 795. Its
		// empty content makes it a plain backdrop.
		GUI.Box(new Rect(Screen.width * 0.5f - 360 - 10, Screen.height * 0.5f - 245 - 10, 740, 510), string.Empty);
		// The layout area is 20 px smaller in each dimension and shifted 10 px right and down,
		// which leaves a 10 px border of the backdrop box on every side. All GUILayout calls below
		// are placed relative to this 720 by 490 area.
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 360, Screen.height * 0.5f - 245, 720, 490));

		// "LabelTitle" is a style name looked up in the active GUI skin, so the title's look
		// depends on the skin providing a style by that name.
		GUILayout.Label("Balls", "LabelTitle");
		GUILayout.Space(10);
		
		// This is recomputed on every draw from pickedStadium, so choosing another stadium changes
		// the ball list the next time the panel is drawn. Only the values 10, 11, 6 and 3 get
		// their own lists below; any other value falls through to the default grid.
		stadiumFilterNumber = GlobalManager.instance.StadiumIndexToFilter(pickedStadium);
		
		// The scroll position is written back into ballsScroll so it persists across draws. The
		// vertical scrollbar is always shown (third argument true), and the horizontal one appears
		// only if needed. The view is fixed at 720 by 380, so the default grid's eight rows of
		// 135-px buttons (over 1000 px tall) scroll, while the single-row lists fit.
		ballsScroll = GUILayout.BeginScrollView(ballsScroll, false, true, GUILayout.Width(720), GUILayout.Height(380));
		
		// Before each button, i is set to the ball index that button stands for. That one value
		// drives the label, the picture, the click result and the selection check.
		int i = 0;
		
		// Buttons are 135 px square (the height copies the width). Five per row take 675 px, which
		// fits the 720-px view, but six would take 810 px and would not fit. A new ball therefore
		// belongs in a row with fewer than five buttons or in a new row.
		int buttonW = 135;
		int buttonH = buttonW;
		
		// This flag is set when the current row contains the selected ball, so that once the row
		// ends, the extra height of the taller frame label can be taken back. It is cleared after
		// each row, so the correction applies only to that row.
		bool frameSelected = false;

		if (stadiumFilterNumber == 10) // work
		{	
			// Each filter branch lays its buttons out in horizontal rows; this branch holds a
			// single ball.
			GUILayout.BeginHorizontal();
			
			// Ball index 57 is the only choice offered for filter value 10.
			i = 57;
			// The button text comes from StaticVariables.balls[i]. The picture is found by mapping
			// i through StaticVariables.ballScreens and using the result to index
			// GameManager.instance.ballScreens, so both StaticVariables arrays need an entry at i.
			// A click only changes the pending choice in pickedBallMenu.
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			// The selection is checked right after the button, so a click is highlighted in the
			// same pass that records it.
			if (pickedBallMenu == i)
			{
				// This moves the layout cursor back 139 px (the 135-px button plus 4 px), so the
				// frame label that follows lands on top of the button just placed instead of
				// beside it.
				GUILayout.Space(-buttonW - (4));
				// The frame texture is drawn 141 px square, 6 px larger than the button in each
				// dimension, so it surrounds the button.
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				// This gives back the frame's 6 extra pixels of width, so the next button in the
				// row starts where it would without a selection.
				GUILayout.Space(-6);
				
				// The flag tells the code after this row that the row contains the taller frame
				// label.
				frameSelected = true;
			}
			
			// The row's height is the tallest item in it: 141 px when the frame is present, 135 px
			// otherwise.
			GUILayout.EndHorizontal();
		
			// Pulling back the 6 extra pixels after a selected row keeps the following content at
			// the same vertical spacing as after unselected rows.
			if (frameSelected)
			{
				GUILayout.Space(-6);
				frameSelected = false;
			}
		}
		else if (stadiumFilterNumber == 11) // helix
		{	
			// Filter value 11 offers only ball 58, using the same button-and-frame pattern as
			// above.
			GUILayout.BeginHorizontal();
			
			i = 58;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			GUILayout.EndHorizontal();
		
			if (frameSelected)
			{
				GUILayout.Space(-6);
				frameSelected = false;
			}
		}
		else if (stadiumFilterNumber == 6) // kitchen
		{	
			// Filter value 6 offers only ball 18.
			GUILayout.BeginHorizontal();
			
			i = 18;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			GUILayout.EndHorizontal();
		
			if (frameSelected)
			{
				GUILayout.Space(-6);
				frameSelected = false;
			}
		}
		else if (stadiumFilterNumber == 3) // halloween
		{	
			// Filter value 3 offers one row of five balls, 50 through 54. At 675 px the row fits
			// the width, and whichever of the five equals pickedBallMenu gets the frame.
			GUILayout.BeginHorizontal();
			
			i = 50;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			// Once frameSelected is set it stays set for the rest of the row. Only one index can
			// equal pickedBallMenu, so one correction after EndHorizontal is enough.
			i = 51;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 52;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 53;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 54;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			// The row is closed before the vertical correction, so the -6 space applies in the
			// scroll view's vertical layout rather than inside the row.
			GUILayout.EndHorizontal();
		
			if (frameSelected)
			{
				GUILayout.Space(-6);
				frameSelected = false;
			}
		}
		else // normal stadiums
		{	
			// Any other filter value shows the default grid of 37 balls in eight rows: seven rows
			// of five and a last row of two. Indices are listed explicitly and out of numeric
			// order, so the on-screen order is exactly the order of these blocks. An index not
			// listed here cannot be picked from this grid.
			GUILayout.BeginHorizontal();
			
			// First row: balls 0, 28, 27, 3 and 56.
			i = 0;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 28;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 27;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 3;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 56;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			GUILayout.EndHorizontal();
		
			// The frame correction follows every row because any of the eight rows may hold the
			// selection.
			if (frameSelected)
			{
				GUILayout.Space(-6);
				frameSelected = false;
			}
			
			
			// Second row: balls 6, 7, 26, 29 and 10.
			GUILayout.BeginHorizontal();
			
			i = 6;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 7;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 26;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 29;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 10;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			GUILayout.EndHorizontal();
		
			if (frameSelected)
			{
				GUILayout.Space(-6);
				frameSelected = false;
			}
			
			
			// Third row: balls 5, 1, 2, 4 and 15.
			GUILayout.BeginHorizontal();
			
			i = 5;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 1;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 2;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 4;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 15;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			GUILayout.EndHorizontal();
		
			if (frameSelected)
			{
				GUILayout.Space(-6);
				frameSelected = false;
			}
			
			
			// Fourth row: balls 11, 12, 23, 24 and 25.
			GUILayout.BeginHorizontal();
			
			i = 11;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 12;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 23;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 24;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 25;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			GUILayout.EndHorizontal();
		
			if (frameSelected)
			{
				GUILayout.Space(-6);
				frameSelected = false;
			}
			
			
			// Fifth row: balls 30, 31, 32, 36 and 37.
			GUILayout.BeginHorizontal();
			
			i = 30;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 31;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 32;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 36;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 37;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			GUILayout.EndHorizontal();
		
			if (frameSelected)
			{
				GUILayout.Space(-6);
				frameSelected = false;
			}
			
			
			// Sixth row: balls 38 to 42 in order.
			GUILayout.BeginHorizontal();
			
			i = 38;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 39;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 40;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 41;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 42;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			GUILayout.EndHorizontal();
		
			if (frameSelected)
			{
				GUILayout.Space(-6);
				frameSelected = false;
			}
			
			
			// Seventh row: balls 43 to 47 in order.
			GUILayout.BeginHorizontal();
			
			i = 43;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 44;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 45;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 46;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 47;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			GUILayout.EndHorizontal();
		
			if (frameSelected)
			{
				GUILayout.Space(-6);
				frameSelected = false;
			}
			
			
			// The last row holds only balls 48 and 49. They are placed from the left, and the rest
			// of the row stays empty.
			GUILayout.BeginHorizontal();
			
			i = 48;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			i = 49;
			if (GUILayout.Button(new GUIContent(StaticVariables.balls[i], GameManager.instance.ballScreens[StaticVariables.ballScreens[i]]), GUILayout.Width(buttonW), GUILayout.Height(buttonH)))
				pickedBallMenu = i;
			if (pickedBallMenu == i)
			{
				GUILayout.Space(-buttonW - (4));
				GUILayout.Label(GameManager.instance.frameSelection, GUILayout.Width(buttonW + 6), GUILayout.Height(buttonH + 6));
				GUILayout.Space(-6);
				
				frameSelected = true;
			}
			
			GUILayout.EndHorizontal();
		
			if (frameSelected)
			{
				GUILayout.Space(-6);
				frameSelected = false;
			}
		}
		
		// This ends the scroll view opened above. Each branch has already closed its own
		// horizontal groups, so the nesting unwinds in order.
		GUILayout.EndScrollView();
		
		// This takes up whatever height is left in the 490-px area after the title, the 10-px gap
		// and the 380-px scroll view, which puts the action buttons at the bottom of the panel.
		GUILayout.FlexibleSpace();
		
		// The three action buttons share one row. None is given a width, only a 30-px height.
		GUILayout.BeginHorizontal();
		
		// Cancel only closes the panel. pickedBall and the GlobalManager indices stay as they
		// were, and pickedBallMenu keeps the unconfirmed pick because nothing here resets it.
		if (GUILayout.Button("Cancel", GUILayout.Height(30)))
			changeBall = false;
		
		// OK is the only path that commits the pending choice.
		if (GUILayout.Button("OK", GUILayout.Height(30)))
		{
			// Clearing changeBall first does not stop the steps below, which still run in this
			// same call.
			changeBall = false;
			
			// The pending choice is copied whether or not its button is among those shown now; it
			// may have been picked under another filter.
			pickedBall = pickedBallMenu;
			
			// The pick goes to localBallIndex only when none of the five mode flags is set, and to
			// localBasketBallIndex in basketball. In racing, hockey, handball or royale mode
			// neither index is written, yet the ball is still applied and options still saved. For
			// example, with isHockey true both assignments are skipped and execution goes straight
			// to ChangeBall.
			if (!GameManager.instance.isBasketball && !GameManager.instance.isRacing && !GameManager.instance.isHockey && !GameManager.instance.isHandball && !GameManager.instance.isRoyale)
				GlobalManager.instance.localBallIndex = pickedBall;
			else if (GameManager.instance.isBasketball)
				GlobalManager.instance.localBasketBallIndex = pickedBall;
			
			// The ball is applied after the GlobalManager index has been updated, and options are
			// saved after that.
			GameManager.instance.ChangeBall(pickedBall);
			// Saving happens only here, so Cancel and Editor leave this panel's choice unsaved.
			GameManager.instance.SaveOptions();
		}
		
		// "ButtonBlue" is another style looked up by name in the active skin.
		if (GUILayout.Button("Editor", "ButtonBlue", GUILayout.Height(30)))
		{
			// In the same click, ballEditorOptions is raised and changeBall is cleared, swapping
			// this panel's flag for the editor's. pickedBallMenu is not committed on this path.
			ballEditorOptions = true;
			changeBall = false;
			// The editor state is marked as changed before the stored edit string is loaded.
			GameManager.instance.ballEditorSomethingChanged = true;
			// GameManager's own editBallString is passed back to its StringToEditBall, so the
			// editor starts from whatever string GameManager currently holds.
			GameManager.instance.StringToEditBall(GameManager.instance.editBallString);
		}
		
		GUILayout.EndHorizontal();
		
		// This closes the area begun at the top. It is the last call on every path through the
		// method, so the area and everything inside it stay balanced.
		GUILayout.EndArea();
	}
}
