// Stand-in for the UniFileBrowser asset (a file dialog): a plain IMGUI window with a path field, OK and Cancel.
using System;
using System.IO;
using UnityEngine;

public class UniFileBrowser : MonoBehaviour
{
	static UniFileBrowser instance;

	// the one browser; made on first use and kept across scenes
	public static UniFileBrowser use
	{
		get
		{
			if (!instance)
			{
				GameObject go = new GameObject("UniFileBrowser");
				instance = go.AddComponent<UniFileBrowser>();
				DontDestroyOnLoad(go);
			}
			return instance;
		}
	}

	public Rect fileWindowRect = new Rect(0f, 0f, 500f, 500f);
	// the folder the browser is in
	public string filePath = string.Empty;
	// the name offered in the save dialog
	public string defaultFileName = string.Empty;

	string windowTitle = string.Empty;
	Action<string> chosenCallback;
	Action closeCallback;
	bool open;
	bool saving;
	string typedPath = string.Empty;
	string message;

	public virtual void Awake()
	{
		if (!instance)
			instance = this;
	}

	public void SetDefaultPath()
	{
		filePath = Application.persistentDataPath;
	}

	public void SetFileWindowSize(Vector2 size)
	{
		fileWindowRect.width = size.x;
		fileWindowRect.height = size.y;
	}

	public void SetFileWindowPosition(Vector2 position)
	{
		fileWindowRect.x = position.x;
		fileWindowRect.y = position.y;
	}

	public void SetWindowTitle(string title)
	{
		windowTitle = title;
	}

	// called when the window is closed without a choice
	public void SendWindowCloseMessage(Action callback)
	{
		closeCallback = callback;
	}

	public void OpenFileWindow(Action<string> callback)
	{
		Show(callback, false);
	}

	public void SaveFileWindow(Action<string> callback)
	{
		Show(callback, true);
	}

	void Show(Action<string> callback, bool save)
	{
		chosenCallback = callback;
		saving = save;
		open = true;
		message = null;
		typedPath = Path.Combine(filePath ?? string.Empty, defaultFileName ?? string.Empty);
	}

	public virtual void OnGUI()
	{
		if (!open)
			return;
		Rect r = fileWindowRect;
		GUI.Box(r, windowTitle);
		GUI.Label(new Rect(r.x + 10f, r.y + 30f, r.width - 20f, 20f), saving ? "Save as:" : "File:");
		typedPath = GUI.TextField(new Rect(r.x + 10f, r.y + 55f, r.width - 20f, 22f), typedPath);
		if (message != null)
			GUI.Label(new Rect(r.x + 10f, r.y + 85f, r.width - 20f, 20f), message);
		if (GUI.Button(new Rect(r.x + r.width - 190f, r.y + r.height - 35f, 80f, 25f), "OK"))
			Choose();
		if (GUI.Button(new Rect(r.x + r.width - 100f, r.y + r.height - 35f, 80f, 25f), "Cancel"))
		{
			open = false;
			if (closeCallback != null)
				closeCallback();
		}
	}

	// checks the typed path, remembers its folder and calls back with the full path
	void Choose()
	{
		string path = (typedPath ?? string.Empty).Trim();
		if (path.Length == 0 || Directory.Exists(path))
		{
			message = "Type a file name.";
			return;
		}
		path = Path.GetFullPath(path);
		string folder = Path.GetDirectoryName(path);
		if (!saving && !File.Exists(path))
		{
			message = "File not found: " + path;
			return;
		}
		if (saving && !Directory.Exists(folder))
		{
			message = "Folder not found: " + folder;
			return;
		}
		filePath = folder;
		open = false;
		if (chosenCallback != null)
			chosenCallback(path);
	}
}
