/*
 * Draws an immediate-mode panel for editing a ball's look: a mesh type and two texture layers,
 * each with color, contrast, scale and offset. A live camera preview sits beside the controls, and
 * a small hook closes the options screen. Every edited value lives on GameManager.instance. Each
 * control compares the field's old and new value and sets ballEditorSomethingChanged; once per
 * pass that flag rebuilds the ball string from the fields and refreshes the preview ball. The text
 * field runs the other way, parsing a full-length string back into the fields. OK commits the
 * string, records the ball index and saves.
 */
using UnityEngine;

public partial class MenuGame : MonoBehaviour {
	
	/// <summary>
	/// Layout is anchored on the screen center: the outer area's top-left is (width/2 − 400,
	/// height/2 − 235). On a 960x600 screen that is (80, 65). Nested BeginArea rects are relative
	/// to this area, so the columns stay positioned as the window resizes.
	/// </summary>
	public virtual void BallEditor (){
        // value holds each field's reading from before its widget runs, so a difference after the
        // widget returns marks a user edit. The same local is reused for every slider.
        float value = 0f;
        int previousType = 0;
		
		// The backdrop box is 10 pixels larger on every side than the area it frames: 820x490
		// against 800x470, offset by −410 and −245.
		GUI.Box(new Rect(Screen.width*0.5f - 300f - 100f - 10f, Screen.height*0.5f - 235f - 10f, 820f, 490f), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width*0.5f - 300f - 100f, Screen.height*0.5f - 235f, 800f, 470f));
		GUILayout.Label("Ball Editor", "LabelTitle");
		GUILayout.BeginArea(new Rect(330f, 40f, 360f, 440f));
		GUILayout.BeginHorizontal();
		GUILayout.Label("Ball Type:");
        previousType = GameManager.instance.ballEditorType;
        // SelectionGrid returns the index of the clicked cell (0–3 for these four labels).
        // Comparing it with previousType flags only a real type switch.
        GameManager.instance.ballEditorType = GUILayout.SelectionGrid(GameManager.instance.ballEditorType, new string[]{"Type 1", "Type 2", "Type 3", "Type 4"}, 4);
        if (GameManager.instance.ballEditorType != previousType) GameManager.instance.ballEditorSomethingChanged = true;
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		GUILayout.BeginArea(new Rect(330f, 78f, 260f, 440f));
		GUILayout.BeginHorizontal();
		GUILayout.Label("Texture:");
		if (GUILayout.Button(new GUIContent(GlobalManager.instance.arrowLeft))){
			// Mathf.Max keeps the index at 0 or above. The flag is set even when the index cannot
			// move, which only causes a rebuild with unchanged values.
			GameManager.instance.ballEditorTextureIndex1 = Mathf.Max(GameManager.instance.ballEditorTextureIndex1 - 1, 0);
			GameManager.instance.ballEditorSomethingChanged = true;
		}
		// The index is shown 1-based, so index 0 of 12 textures reads "1 / 12".
		GUILayout.Label(string.Empty + (GameManager.instance.ballEditorTextureIndex1 + 1) + " / " + GameManager.instance.ballEditorTextures.Length);
		if (GUILayout.Button(new GUIContent(GlobalManager.instance.arrowRight))){
			// Mathf.Min keeps the index at Length − 1 or below, the last valid slot of
			// ballEditorTextures.
			GameManager.instance.ballEditorTextureIndex1 = Mathf.Min(GameManager.instance.ballEditorTextureIndex1 + 1, GameManager.instance.ballEditorTextures.Length - 1);
			GameManager.instance.ballEditorSomethingChanged = true;
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Red: ");
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		// The 12-pixel space inside the vertical group drops the slider so it lines up with its
		// label text.
		GUILayout.Space(12f);
		value = GameManager.instance.ballEditorColor1.r;
		// The 0–1 range matches the range of a Color channel.
		GameManager.instance.ballEditorColor1.r = GUILayout.HorizontalSlider(GameManager.instance.ballEditorColor1.r, 0f, 1f, GUILayout.Width(150f));
		if (GameManager.instance.ballEditorColor1.r != value) GameManager.instance.ballEditorSomethingChanged = true;
		GUILayout.EndVertical();
		GUILayout.Space(50f);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Green: ");
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		GUILayout.Space(12f);
		value = GameManager.instance.ballEditorColor1.g;
		GameManager.instance.ballEditorColor1.g = GUILayout.HorizontalSlider(GameManager.instance.ballEditorColor1.g, 0f, 1f, GUILayout.Width(150f));
		if (GameManager.instance.ballEditorColor1.g != value) GameManager.instance.ballEditorSomethingChanged = true;
		GUILayout.EndVertical();
		GUILayout.Space(50f);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Blue: ");
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		GUILayout.Space(12f);
		value = GameManager.instance.ballEditorColor1.b;
		GameManager.instance.ballEditorColor1.b = GUILayout.HorizontalSlider(GameManager.instance.ballEditorColor1.b, 0f, 1f, GUILayout.Width(150f));
		if (GameManager.instance.ballEditorColor1.b != value) GameManager.instance.ballEditorSomethingChanged = true;
		GUILayout.EndVertical();
		GUILayout.Space(50f);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Contrast: ");
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		GUILayout.Space(12f);
		value = GameManager.instance.ballEditorContrast1;
		// Contrast is limited to the range held in ballEditorMinContrast and
		// ballEditorMaxContrast, the same bounds the Random button uses.
		GameManager.instance.ballEditorContrast1 = GUILayout.HorizontalSlider(GameManager.instance.ballEditorContrast1, GameManager.instance.ballEditorMinContrast, GameManager.instance.ballEditorMaxContrast, GUILayout.Width(130f));
		if (GameManager.instance.ballEditorContrast1 != value) GameManager.instance.ballEditorSomethingChanged = true;
		GUILayout.EndVertical();
		GUILayout.Space(50f);
		GUILayout.EndHorizontal();
		// The second layer's controls mirror the first layer's, bound to TextureIndex2, Color2 and
		// Contrast2.
		GUILayout.Space(10f);
		GUILayout.BeginHorizontal();
		GUILayout.Label("Texture:");
		if (GUILayout.Button(new GUIContent(GlobalManager.instance.arrowLeft))){
			GameManager.instance.ballEditorTextureIndex2 = Mathf.Max(GameManager.instance.ballEditorTextureIndex2 - 1, 0);
			GameManager.instance.ballEditorSomethingChanged = true;
		}
		GUILayout.Label(string.Empty + (GameManager.instance.ballEditorTextureIndex2 + 1) + " / " + GameManager.instance.ballEditorTextures.Length);
		if (GUILayout.Button(new GUIContent(GlobalManager.instance.arrowRight))){
			GameManager.instance.ballEditorTextureIndex2 = Mathf.Min(GameManager.instance.ballEditorTextureIndex2 + 1, GameManager.instance.ballEditorTextures.Length - 1);
			GameManager.instance.ballEditorSomethingChanged = true;
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Red: ");
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		GUILayout.Space(12f);
		value = GameManager.instance.ballEditorColor2.r;
		GameManager.instance.ballEditorColor2.r = GUILayout.HorizontalSlider(GameManager.instance.ballEditorColor2.r, 0f, 1f, GUILayout.Width(150f));
		if (GameManager.instance.ballEditorColor2.r != value) GameManager.instance.ballEditorSomethingChanged = true;
		GUILayout.EndVertical();
		GUILayout.Space(50f);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Green: ");
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		GUILayout.Space(12f);
		value = GameManager.instance.ballEditorColor2.g;
		GameManager.instance.ballEditorColor2.g = GUILayout.HorizontalSlider(GameManager.instance.ballEditorColor2.g, 0f, 1f, GUILayout.Width(150f));
		if (GameManager.instance.ballEditorColor2.g != value) GameManager.instance.ballEditorSomethingChanged = true;
		GUILayout.EndVertical();
		GUILayout.Space(50f);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Blue: ");
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		GUILayout.Space(12f);
		value = GameManager.instance.ballEditorColor2.b;
		GameManager.instance.ballEditorColor2.b = GUILayout.HorizontalSlider(GameManager.instance.ballEditorColor2.b, 0f, 1f, GUILayout.Width(150f));
		if (GameManager.instance.ballEditorColor2.b != value) GameManager.instance.ballEditorSomethingChanged = true;
		GUILayout.EndVertical();
		GUILayout.Space(50f);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Contrast: ");
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		GUILayout.Space(12f);
		value = GameManager.instance.ballEditorContrast2;
		GameManager.instance.ballEditorContrast2 = GUILayout.HorizontalSlider(GameManager.instance.ballEditorContrast2, GameManager.instance.ballEditorMinContrast, GameManager.instance.ballEditorMaxContrast, GUILayout.Width(130f));
		if (GameManager.instance.ballEditorContrast2 != value) GameManager.instance.ballEditorSomethingChanged = true;
		GUILayout.EndVertical();
		GUILayout.Space(50f);
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		GUILayout.BeginArea(new Rect(570f, 40f, 260f, 440f));
		GUILayout.Space(66f);
		GUILayout.BeginHorizontal();
		GUILayout.Label("Scale X: ");
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		GUILayout.Space(12f);
		// If the field holds a fractional value, Convert.ToInt32 rounds it to the nearest whole
		// number, with ties going to even. value is read after that rounding, so the rounding
		// alone does not count as an edit.
		GameManager.instance.ballEditorScale1X = System.Convert.ToInt32(GameManager.instance.ballEditorScale1X);
		value = GameManager.instance.ballEditorScale1X;
		// The int cast truncates the slider output. A drag to 4.9 stores 4, so only a value of
		// exactly max reaches the top of the range.
		GameManager.instance.ballEditorScale1X = (int)GUILayout.HorizontalSlider(GameManager.instance.ballEditorScale1X, GameManager.instance.ballEditorMinScale, GameManager.instance.ballEditorMaxScale, GUILayout.Width(130f));
		if (GameManager.instance.ballEditorScale1X != value) GameManager.instance.ballEditorSomethingChanged = true;
		GUILayout.EndVertical();
		GUILayout.Space(50f);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Scale Y: ");
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		GUILayout.Space(12f);
		GameManager.instance.ballEditorScale1Y = System.Convert.ToInt32(GameManager.instance.ballEditorScale1Y);
		value = GameManager.instance.ballEditorScale1Y;
		GameManager.instance.ballEditorScale1Y = (int)GUILayout.HorizontalSlider(GameManager.instance.ballEditorScale1Y, GameManager.instance.ballEditorMinScale, GameManager.instance.ballEditorMaxScale, GUILayout.Width(130f));
		if (GameManager.instance.ballEditorScale1Y != value) GameManager.instance.ballEditorSomethingChanged = true;
		GUILayout.EndVertical();
		GUILayout.Space(50f);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Offset X: ");
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		GUILayout.Space(12f);
		value = GameManager.instance.ballEditorOffset1X;
		// Offsets run from 0 to 1 and are not snapped, unlike the scales.
		GameManager.instance.ballEditorOffset1X = GUILayout.HorizontalSlider(GameManager.instance.ballEditorOffset1X, 0f, 1f, GUILayout.Width(130f));
		if (GameManager.instance.ballEditorOffset1X != value) GameManager.instance.ballEditorSomethingChanged = true;
		GUILayout.EndVertical();
		GUILayout.Space(50f);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Offset Y: ");
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		GUILayout.Space(12f);
		value = GameManager.instance.ballEditorOffset1Y;
		GameManager.instance.ballEditorOffset1Y = GUILayout.HorizontalSlider(GameManager.instance.ballEditorOffset1Y, 0f, 1f, GUILayout.Width(130f));
		if (GameManager.instance.ballEditorOffset1Y != value) GameManager.instance.ballEditorSomethingChanged = true;
		GUILayout.EndVertical();
		GUILayout.Space(50f);
		GUILayout.EndHorizontal();
		GUILayout.Space(38f);
		GUILayout.BeginHorizontal();
		GUILayout.Label("Scale X: ");
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		GUILayout.Space(12f);
		// The same whole-number handling as the first layer's scale applies here to the second
		// layer.
		GameManager.instance.ballEditorScale2X = System.Convert.ToInt32(GameManager.instance.ballEditorScale2X);
		value = GameManager.instance.ballEditorScale2X;
		GameManager.instance.ballEditorScale2X = (int)GUILayout.HorizontalSlider(GameManager.instance.ballEditorScale2X, GameManager.instance.ballEditorMinScale, GameManager.instance.ballEditorMaxScale, GUILayout.Width(130f));
		if (GameManager.instance.ballEditorScale2X != value) GameManager.instance.ballEditorSomethingChanged = true;
		GUILayout.EndVertical();
		GUILayout.Space(50f);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Scale Y: ");
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		GUILayout.Space(12f);
		GameManager.instance.ballEditorScale2Y = System.Convert.ToInt32(GameManager.instance.ballEditorScale2Y);
		value = GameManager.instance.ballEditorScale2Y;
		GameManager.instance.ballEditorScale2Y = (int)GUILayout.HorizontalSlider(GameManager.instance.ballEditorScale2Y, GameManager.instance.ballEditorMinScale, GameManager.instance.ballEditorMaxScale, GUILayout.Width(130f));
		if (GameManager.instance.ballEditorScale2Y != value) GameManager.instance.ballEditorSomethingChanged = true;
		GUILayout.EndVertical();
		GUILayout.Space(50f);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Offset X: ");
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		GUILayout.Space(12f);
		value = GameManager.instance.ballEditorOffset2X;
		GameManager.instance.ballEditorOffset2X = GUILayout.HorizontalSlider(GameManager.instance.ballEditorOffset2X, 0f, 1f, GUILayout.Width(130f));
		if (GameManager.instance.ballEditorOffset2X != value) GameManager.instance.ballEditorSomethingChanged = true;
		GUILayout.EndVertical();
		GUILayout.Space(50f);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Offset Y: ");
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		GUILayout.Space(12f);
		value = GameManager.instance.ballEditorOffset2Y;
		GameManager.instance.ballEditorOffset2Y = GUILayout.HorizontalSlider(GameManager.instance.ballEditorOffset2Y, 0f, 1f, GUILayout.Width(130f));
		if (GameManager.instance.ballEditorOffset2Y != value) GameManager.instance.ballEditorSomethingChanged = true;
		GUILayout.EndVertical();
		GUILayout.Space(50f);
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		GUILayout.BeginArea(new Rect(10f, 40f, 400f, 440f));
		// This runs after all the controls, so any number of edits in one pass causes a single
		// rebuild. It sits before the text field so the field shows the freshly built string. The
		// flag is cleared before SetEditBall updates the preview ball.
		if (GameManager.instance.ballEditorSomethingChanged){
			GameManager.instance.ballEditorBallString = GameManager.instance.BallEditorToString();
			GameManager.instance.ballEditorSomethingChanged = false;
			GameManager.instance.ballEditorBallComponent.SetEditBall();
		}
		GUILayout.Space(310f);
		GUILayout.Label("Ball String: ");
		string previousBallEditorString = GameManager.instance.ballEditorBallString;
		// The maxLength argument stops typing at ballStringLength characters.
		GameManager.instance.ballEditorBallString = GUILayout.TextField(GameManager.instance.ballEditorBallString, GameManager.instance.ballStringLength, GUILayout.Width(370f));
		// A string is parsed only when it is exactly full length and differs from the previous
		// text, so partial typing stays as raw text. After parsing, the string is rebuilt from the
		// fields, which normalizes it. Setting the flag makes the next pass refresh the preview
		// through the block above.
		if (GameManager.instance.ballEditorBallString.Length == GameManager.instance.ballStringLength && GameManager.instance.ballEditorBallString != previousBallEditorString){
			GameManager.instance.StringToEditBall(GameManager.instance.ballEditorBallString);
			GameManager.instance.ballEditorBallString = GameManager.instance.BallEditorToString();
			GameManager.instance.ballEditorSomethingChanged = true;
		}
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Copy", GUILayout.Width(90f))){
			// The TextEditor is only a helper for the system clipboard: after its content is
			// filled and selected, Copy places the ball string on the clipboard.
			TextEditor ballEditorCopyHelper = new TextEditor();
			ballEditorCopyHelper.content = new GUIContent(GameManager.instance.ballEditorBallString);
			ballEditorCopyHelper.SelectAll();
			ballEditorCopyHelper.Copy();
		}
		if (GUILayout.Button("Random", GUILayout.Width(90f))){
			// The int overload of Random.Range excludes its maximum, giving 0 to Length − 1. The
			// float overloads below include both ends.
			GameManager.instance.ballEditorType = Random.Range(0, GameManager.instance.ballEditorMeshes.Length);
			GameManager.instance.ballEditorTextureIndex1 = Random.Range(0, GameManager.instance.ballEditorTextures.Length);
			GameManager.instance.ballEditorTextureIndex2 = Random.Range(0, GameManager.instance.ballEditorTextures.Length);
			GameManager.instance.ballEditorColor1.r = Random.Range(0.0f, 1f);
			GameManager.instance.ballEditorColor1.g = Random.Range(0.0f, 1f);
			GameManager.instance.ballEditorColor1.b = Random.Range(0.0f, 1f);
			GameManager.instance.ballEditorColor2.r = Random.Range(0.0f, 1f);
			GameManager.instance.ballEditorColor2.g = Random.Range(0.0f, 1f);
			GameManager.instance.ballEditorColor2.b = Random.Range(0.0f, 1f);
			GameManager.instance.ballEditorContrast1 = Random.Range(GameManager.instance.ballEditorMinContrast, GameManager.instance.ballEditorMaxContrast);
			// Scales drawn here may be fractional if the bounds are floats. The Convert.ToInt32
			// step above rounds them on the next pass without raising the flag.
			GameManager.instance.ballEditorScale1X = Random.Range(GameManager.instance.ballEditorMinScale, GameManager.instance.ballEditorMaxScale);
			GameManager.instance.ballEditorScale1Y = Random.Range(GameManager.instance.ballEditorMinScale, GameManager.instance.ballEditorMaxScale);
			GameManager.instance.ballEditorOffset1X = Random.Range(0.0f, 1f);
			GameManager.instance.ballEditorOffset1Y = Random.Range(0.0f, 1f);
			GameManager.instance.ballEditorContrast2 = Random.Range(GameManager.instance.ballEditorMinContrast, GameManager.instance.ballEditorMaxContrast);
			GameManager.instance.ballEditorScale2X = Random.Range(GameManager.instance.ballEditorMinScale, GameManager.instance.ballEditorMaxScale);
			GameManager.instance.ballEditorScale2Y = Random.Range(GameManager.instance.ballEditorMinScale, GameManager.instance.ballEditorMaxScale);
			GameManager.instance.ballEditorOffset2X = Random.Range(0.0f, 1f);
			GameManager.instance.ballEditorOffset2Y = Random.Range(0.0f, 1f);
			// Setting the flag makes the rebuild block, on the next pass, turn the random fields
			// into a new ball string and preview.
			GameManager.instance.ballEditorSomethingChanged = true;
		}
		// Because of short-circuit evaluation, the Current button is not laid out at all while
		// editBallString is empty. When clicked, the string is parsed into the fields at once, and
		// the flag rebuilds the string from them on the next pass.
		if (GameManager.instance.editBallString != string.Empty && GUILayout.Button("Current", GUILayout.Width(90f))){
			GameManager.instance.ballEditorBallString = GameManager.instance.editBallString;
			GameManager.instance.ballEditorSomethingChanged = true;
			GameManager.instance.StringToEditBall(GameManager.instance.ballEditorBallString);
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();	
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		// Back switches the menu state to the ball chooser without committing anything. The edited
		// fields stay on GameManager as they are.
		if (GUILayout.Button("Back", GUILayout.Height(30f))){
			changeBall = true;
			ballEditorOptions = false;
		}
		if (GUILayout.Button("OK", GUILayout.Height(30f))){
			ballEditorOptions = false;
			// Committing passes the edited string with an empty second argument.
			GameManager.instance.ChangeEditBallInfo(GameManager.instance.ballEditorBallString, string.Empty);
			// The edited index is stored as localBallIndex only when none of the five mode flags
			// is set. It goes to localBasketBallIndex in basketball mode, and to neither in the
			// other four modes.
			if (!GameManager.instance.isBasketball && !GameManager.instance.isRacing && !GameManager.instance.isHockey && !GameManager.instance.isHandball && !GameManager.instance.isRoyale)
				GlobalManager.instance.localBallIndex = GameManager.instance.editBallIndex;
			else if (GameManager.instance.isBasketball)
				GlobalManager.instance.localBasketBallIndex = GameManager.instance.editBallIndex;
			
			// ChangeBall runs before SaveOptions, so the saved options include the committed ball.
			GameManager.instance.ChangeBall(pickedBall);
			GameManager.instance.SaveOptions();
		}		
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		// OnGUI runs for layout and input events as well as painting, so the texture is drawn only
		// on Repaint. The black square it draws is a backdrop for the preview. On a 960x600 screen
		// it spans x 88.7–389 and y 109.3–411 in GUI pixels.
		if (Event.current.type.Equals(EventType.Repaint))
			Graphics.DrawTexture (new Rect (Screen.width*0.5f - 291.3f - 100f, Screen.height*0.5f - 190.7f, 300.3f, 301.7f), ShopManager.instance.whiteSquare, new Rect(0.0f, 0.0f, 1f, 1f), 0, 0, 0, 0, StaticVariables.HexColorToColor("#000000FF"));
		
		// Camera.rect is normalized to 0–1 and measured from the bottom-left, unlike GUI
		// coordinates. Multiplying 0.311 and 0.5 by 960/width and 600/height keeps the size at a
		// fixed 298.6x300 pixels. On 960x600 the rect is (0.0934, 0.316, 0.311, 0.5), which puts
		// its top at 110.2 GUI pixels, just inside the backdrop.
		GameManager.instance.ballEditorCamera.rect = new Rect((Screen.width*0.5f - 290.3f - 100f)/Screen.width, (Screen.height*0.5f - 110.2f)/Screen.height, 0.311f*(960f/(float)Screen.width), 0.5f*(600f/(float)Screen.height));
		// The preview camera is rendered manually on every call, drawing the edit ball into the
		// viewport set above.
		GameManager.instance.ballEditorCamera.Render();
	}
	
	/// <summary>
	/// GlobalManager draws the options screen, and a true return clears this menu's options flag so
	/// the screen closes.
	/// </summary>
	public virtual void Options (){
		if (GlobalManager.instance.Options(true))
			options = false;
	}
	
}
