/*
 * Draws a full immediate-mode GUI screen: a background, two dark full-screen boxes, a centred
 * title and one download button that opens a link through StaticVariables.OpenURLTop. The layout
 * is rebuilt on every OnGUI call.
 */
using UnityEngine;


public class WebPlayerLastScene : MonoBehaviour {
	
	// skin
	public GUISkin skin;
	
	public Texture b3dIcon;
	public Texture menuBG;
	
	
	void OnGUI() {
		GUI.skin = skin;
		
		
		// OnGUI also runs for layout and input events, so the background is drawn only during
		// Repaint.
		if (Event.current.type.Equals(EventType.Repaint))
			StaticVariables.DrawBG(menuBG);
		
		GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty, "BoxBlack");
		GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty, "BoxBlack");
		
		// start main window area
		GUILayout.BeginArea(new Rect(Screen.width*0.5f - 440, Screen.height*0.5f - 140, 880, 400));
		
		
		// The area is 880 by 400 and offset by 440 and 140, so it is centred horizontally and its
		// top sits 140 above the middle of the screen.
		GUILayout.BeginVertical();
		
		GUILayout.BeginHorizontal();
		// FlexibleSpace on both sides centres the label.
		GUILayout.FlexibleSpace();
		GUILayout.Label("Ball 3D is now available only as a downloadable version!", "LabelTitle");
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.Space(35);
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		// Button returns true only in the click event, so the link opens once per click.
		if (GUILayout.Button(new GUIContent("Download Ball 3D", b3dIcon), GUILayout.Width(150), GUILayout.Height(80))) {
			StaticVariables.OpenURLTop("http://www.game-download.example");
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.EndVertical();
		
		GUILayout.EndArea();
		// end of main window area
	}
	
}
