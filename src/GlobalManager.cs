using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The persistent manager of the whole game: the start flags (dedicated server, tutorial, bot
/// game), the key bindings and options, the news and top ranks from the game server, and the
/// Steam side (sign-in ticket, achievements, store pages).
/// </summary>
[System.Serializable]
public partial class GlobalManager : MonoBehaviour
{
	public static GlobalManager instance;

	// start and session flags
	[NonSerialized] public bool isDedicated;
	[NonSerialized] public bool isTutorial;
	[NonSerialized] public bool isBotGame;
	[NonSerialized] public bool connectingInProgress;
	[NonSerialized] public bool backFromOnline;
	[NonSerialized] public bool firstRun;
	[NonSerialized] public int tutorialDone;
	[NonSerialized] public int readTipsDone;

	// the dedicated server's settings (its command line, read by the menu's start-up)
	[NonSerialized] public int dedicatedSendRate;
	[NonSerialized] public bool dedicatedUseOvertime = true;
	[NonSerialized] public int dedicatedTimeLimit = 5;
	[NonSerialized] public int dedicatedScoreLimit = 0;
	[NonSerialized] public int dedicatedDefTeamMax = 5;
	[NonSerialized] public int dedicatedStadiumIndex = 70;
	[NonSerialized] public int dedicatedBallIndex = 0;
	[NonSerialized] public bool dedicatedVoteStadiumEnabled = true;
	[NonSerialized] public string dedicatedAdminPassword = string.Empty;
	[NonSerialized] public string dedicatedRankPass = string.Empty;
	[NonSerialized] public string cmdLineCopy = string.Empty;

	// device
	[NonSerialized] public string duid = string.Empty;
	[NonSerialized] public string firstDuid = string.Empty;

	// match helpers
	[NonSerialized] public int localBallIndex = 0;
	[NonSerialized] public int localBasketBallIndex = 50;
	[NonSerialized] public BotLevel botLevel = BotLevel.Normal;
	[NonSerialized] public int botDifficulty = 1;
	// the shirts of the team whose tag the player shows (the account's sign-in and user panel set it)
	public string teamShirtsCode { get { return BASManager.instance.basPlayer.currentTagColors; } }
	[NonSerialized] public float timeSinceTheLastRankGame = 9999f;
	[NonSerialized] public float secondRefreshTimer = -1f;
	[NonSerialized] public int displayedClientSendRate;
	[NonSerialized] public int displayedClientSendRateCount;
	[NonSerialized] public float displayedClientSendRateStartTime;
	[NonSerialized] public int displayedServerSendRate;
	[NonSerialized] public int displayedServerSendRateCount;
	[NonSerialized] public float displayedServerSendRateStartTime;

	// content from the game server
	[NonSerialized] public CNews[] news = new CNews[0];
	[NonSerialized] public string[] newsStr = new string[0];
	[NonSerialized] public int newsNumber;
	[NonSerialized] public CStream[] streams = new CStream[0];
	[NonSerialized] public List<CTopRankPlayer> topRankPlayers = new List<CTopRankPlayer>();

	// Steam
	[NonSerialized] public string steamTicketString = string.Empty;

	// art
	public Texture menuBG;
	public Texture teamInvIcon;
	public Texture zaldatraLogo;
	public Texture newsIcon;
	public Texture[] filterSmallIcons;
	public Texture arrowLeft;
	public Texture arrowRight;

	public virtual void Awake()
	{
		// One manager for the whole run: a later copy (a scene loaded again) removes itself.
		if (instance && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		// Steam starts with the game's manager and lives as long
		if (!GetComponent<SteamManager>())
			gameObject.AddComponent<SteamManager>();
		// The dedicated start passes its 15 settings on the command line (Menu's start-up reads
		// arguments 1..15); any shorter command line is a player's game.
		isDedicated = Environment.GetCommandLineArgs().Length > 15;
		firstRun = PlayerPrefs.GetInt("firstRun", 1) == 1;
		PlayerPrefs.SetInt("firstRun", 0);
		tutorialDone = PlayerPrefs.GetInt("tutorialDone", 0);
		readTipsDone = PlayerPrefs.GetInt("readTipsDone", 0);
		duid = SystemInfo.deviceUniqueIdentifier;
		// the first device the game ran on stays the first one
		firstDuid = PlayerPrefs.GetString("firstDuid", string.Empty);
		if (firstDuid == string.Empty)
		{
			firstDuid = duid;
			PlayerPrefs.SetString("firstDuid", firstDuid);
		}
		LoadOptions();
	}

	public virtual void Update()
	{
		// the frame's real time step, for what moves also while the game is paused (previews, spinners)
		StaticVariables.delta = Time.unscaledDeltaTime;
	}

	// what was learnt during the run (tips read, tutorial done) is kept
	public virtual void OnApplicationQuit()
	{
		SaveOptions();
	}
}
