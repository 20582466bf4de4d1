using UnityEngine;
using Steamworks;

/// <summary>
/// Starts the Steamworks API once for the whole run and pumps its callbacks every frame.
/// Initialized tells the game whether Steam is there.
/// </summary>
[System.Serializable]
public class SteamManager : MonoBehaviour
{
	public static bool Initialized;

	private static SteamManager instance;

	public virtual void Awake()
	{
		if (instance && instance != this)
		{
			Destroy(this);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		Initialized = false;
		if (!SteamAPI.IsSteamRunning())
		{
			Debug.Log("Steam is not running.");
			return;
		}
		Initialized = SteamAPI.Init();
		if (!Initialized)
			Debug.Log("SteamAPI.Init() failed.");
	}

	public virtual void Update()
	{
		if (Initialized)
			SteamAPI.RunCallbacks();
	}

	public virtual void OnDestroy()
	{
		if (instance != this)
			return;
		instance = null;
		if (Initialized)
		{
			SteamAPI.Shutdown();
			Initialized = false;
		}
	}
}
