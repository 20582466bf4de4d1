/*
 * Runs the loading screen. Start first picks a screen resolution. On the second Update, the
 * MenuServerList scene starts loading in the background with activation held back. OnGUI shows the
 * load percentage and lets the scene activate once progress reaches 0.9. The scene switch
 * therefore waits until loading is ready, while the label keeps showing progress.
 */
using System;
using UnityEngine;

[System.Serializable]
public class FirstSceneManager : MonoBehaviour
{
	public GUISkin guiSkin;
	private float timer;
	private AsyncOperation async;
	private int frameCounter;
	
	public FirstSceneManager()
	{
		timer = -1;
	}
	
	public virtual void Start()
	{
		LoadAndSetResolution();
	}
	
	public virtual void Update()
	{
		frameCounter++;
		// The counter keeps rising past 2, so LoadScene runs only once.
		if(frameCounter == 2)
			LoadScene();
	}
	
	public virtual void OnGUI()
	{
		GUI.skin = guiSkin;
		GUILayout.BeginArea(new Rect((UnityEngine.Screen.width * 0.5f)-190, (UnityEngine.Screen.height * 0.5f)-70, 380, 140));
		GUILayout.FlexibleSpace();
		if (async!=null)
		{
			GUILayout.Label("Loading... " + (int)(async.progress * 100) + "%", "LabelTitle", new GUILayoutOption[0]);
		}
		else
		{
			GUILayout.Label("Loading... ", "LabelTitle", new GUILayoutOption[0]);
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
		if(async != null)
		{
			// While allowSceneActivation is false, Unity holds progress at 0.9, so reaching it
			// means the scene is loaded and may now activate.
			if (async.progress >= 0.9f)
			{
				GUILayout.Label(StaticVariables.ColorsToHTML("^x♥", false, false, true));
				async.allowSceneActivation = true;
			}
		}
	}
	
	public virtual void LoadScene()
	{
		async = Application.LoadLevelAsync("MenuServerList");
		async.allowSceneActivation = false;
	}
	
	public virtual void LoadAndSetResolution()
	{
		int validResAmount;
		validResAmount = default(int);
		// The first pass counts the resolutions that meet the minimum size, so the arrays can be
		// sized exactly. The second pass fills them, storing in resolutionIndex each entry's
		// position in Screen.resolutions.
		for(int i = 0; i < UnityEngine.Screen.resolutions.Length; i++)
		{
			if((UnityEngine.Screen.resolutions[i].width >= StaticVariables.minWidth) 
				&& (UnityEngine.Screen.resolutions[i].height >= StaticVariables.minHeight))
				validResAmount++;
		}
		
		int cnt = 0;
		string[] resolutions = new string[validResAmount];
		int[] resolutionIndex = new int[validResAmount];

		for(int j = 0; j < UnityEngine.Screen.resolutions.Length; j++)
		{
			if((UnityEngine.Screen.resolutions[j].width >= StaticVariables.minWidth) 
				&& (UnityEngine.Screen.resolutions[j].height>= StaticVariables.minHeight))
			{
				resolutions[cnt] = UnityEngine.Screen.resolutions[j].width + "x" + UnityEngine.Screen.resolutions[j].height + " " + (UnityEngine.Screen.resolutions[j].refreshRate <= 0? string.Empty:(UnityEngine.Screen.resolutions[j].refreshRate + "Hz"));
				resolutionIndex[cnt] = j;
				cnt++;
			}
		}
		
		// With nothing saved, the defaults of 0 match no listed resolution, so the last valid
		// entry is used.
		int resWidth = PlayerPrefs.GetInt("resWidth", 0);
		int resHeight = PlayerPrefs.GetInt("resHeight", 0);
		int resRefreshRate = PlayerPrefs.GetInt("resRefreshRate", 0);
		int tmpIndex = resolutions.Length - 1;
		if(tmpIndex < 0)
			tmpIndex = 0;
			
		for(int k = 0; k < resolutions.Length; k++)
		{
			if ((UnityEngine.Screen.resolutions[resolutionIndex[k]].width == resWidth) 
				&& (UnityEngine.Screen.resolutions[resolutionIndex[k]].height == resHeight) 
				&& (UnityEngine.Screen.resolutions[resolutionIndex[k]].refreshRate == resRefreshRate))
			{
				tmpIndex = k;
				break;
			}
		}
		// The chosen resolution is applied only in fullscreen mode.
		if(UnityEngine.Screen.fullScreen)
			UnityEngine.Screen.SetResolution(UnityEngine.Screen.resolutions[resolutionIndex[tmpIndex]].width, UnityEngine.Screen.resolutions[resolutionIndex[tmpIndex]].height, UnityEngine.Screen.fullScreen, UnityEngine.Screen.resolutions[resolutionIndex[tmpIndex]].refreshRate);
	}
}
