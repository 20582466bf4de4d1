using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class Menu : MonoBehaviour
{
	// The menu scene's start-up: the generator Menu.StartGenerator. A room link among the game's arguments
	// ("...room=GUID", as a room link URL carries it) opens that room once the list arrives.
	public virtual IEnumerator Start()
	{
		string[] args = Environment.GetCommandLineArgs();
		for (int i = 1; i < args.Length && !GlobalManager.instance.isDedicated; i++)
		{
			int at = args[i].IndexOf("room=");
			if (at >= 0 && args[i].Length > at + 5)
			{
				roomLinkGUID = args[i].Substring(at + 5);
				selectedServer = -1;
				// -2: waiting for the host list; OnMasterServerEvent starts the timer at 0.
				masterServerTimer = -2f;
				menuState = MenuState.PlayerName;
				ListRefresh();
			}
		}
		return new StartGenerator(this).GetEnumerator();
	}

	// The address of the game server (GAME_SERVER, host part) that stands for the master server,
	// the NAT facilitator and the matchmaking servers; empty when unset (nothing is contacted).
	public static string GameServerHost()
	{
		string gs = Environment.GetEnvironmentVariable("GAME_SERVER");
		if (string.IsNullOrEmpty(gs))
			return string.Empty;
		gs = gs.Trim();
		if (gs.StartsWith("http://"))
			gs = gs.Substring(7);
		gs = gs.TrimEnd('/');
		int colon = gs.LastIndexOf(':');
		return colon > 0 ? gs.Substring(0, colon) : gs;
	}

	// The room flags digit at comment[0] (written by StaticVariables.RegisterServerAtMasterServer):
	// '0' plus 1 for a beginners' room and 2 for a dedicated server.
	public virtual int RoomFlagsFromMaster(string comment)
	{
		if (comment.Length < 1 || comment[0] < '0' || comment[0] > '9')
			return 0;
		return comment[0] - '0';
	}

	// The players of a room, from comment[10] on: "team tag nick" triples (MasterToPlayerInfo).
	public virtual string PlayersInfoFromMaster(string comment)
	{
		return comment.Length > 10 ? comment.Substring(10).Trim() : string.Empty;
	}

	/// <summary>
	/// Rebuilds the room list from the master server's last answer: hostData (the player's country
	/// first, then the rooms with players), the hostDataVisible* rows that pass the filters, the
	/// room and player counts, and the selection (a room link resolves to its row, -2 when gone).
	/// </summary>
	public virtual void PrepareMasterServerList()
	{
		System.Collections.Generic.List<HostData> rooms = new System.Collections.Generic.List<HostData>();
		foreach (HostData h in MasterServer.PollHostList())
			if (h.comment != null && h.comment.Length >= 10)
				rooms.Add(h);
		hostData = rooms.ToArray();
		LocalFlagsFirstNew(hostData, StaticVariables.countryCode);
		NotEmptyFirst(hostData);
		int n = hostData.Length;
		if (hostDataPing == null || hostDataPing.Length != n)
			hostDataPing = new Ping[n];
		hostDataPlayersInfo = new string[n];
		playersCount = 0;
		roomsCount = n;
		System.Collections.Generic.List<int> visible = new System.Collections.Generic.List<int>();
		for (int i = 0; i < n; i++)
		{
			hostDataPlayersInfo[i] = PlayersInfoFromMaster(hostData[i].comment);
			playersCount += hostData[i].connectedPlayers;
			if (RoomPassesFilters(i))
				visible.Add(i);
		}
		int v = visible.Count;
		hostDataVisible = new HostData[v];
		hostDataVisibleIndex = new int[v];
		hostDataVisiblePing = new Ping[v];
		hostDataVisiblePingIsDone = new bool[v];
		hostDataVisibleFlagsTextures = new Texture[v];
		hostDataVisibleShowDarker = new bool[v];
		hostDataVisibleFilterNumber = new int[v];
		hostDataVisibleIsDedicated = new bool[v];
		hostDataVisibleRank = new int[v];
		hostDataVisibleRankPoints = new int[v];
		hostDataVisibleGKCount = new int[v];
		hostDataVisibleDFCount = new int[v];
		hostDataVisibleATCount = new int[v];
		hostDataVisibleCC = new string[v];
		hostDataVisiblePlayersInfo = new string[v];
		selectedServer = -1;
		for (int k = 0; k < v; k++)
		{
			HostData h = hostData[visible[k]];
			hostDataVisible[k] = h;
			hostDataVisibleIndex[k] = visible[k];
			hostDataVisiblePing[k] = hostDataPing[visible[k]];
			hostDataVisiblePingIsDone[k] = hostDataVisiblePing[k] != null && hostDataVisiblePing[k].isDone;
			hostDataVisibleFilterNumber[k] = TheRoomFilterNumberFromMaster(h.comment);
			hostDataVisibleIsDedicated[k] = (RoomFlagsFromMaster(h.comment) & 2) != 0;
			hostDataVisibleCC[k] = h.comment.Substring(1, 2);
			hostDataVisiblePlayersInfo[k] = hostDataPlayersInfo[visible[k]];
			// Rooms the player cannot enter are drawn darker: another version, full, or not for him.
			hostDataVisibleShowDarker[k] = CheckTheRoomVersionFromMaster(h.comment) != 0 || h.connectedPlayers >= h.playerLimit || !UserCanJoin(h);
			if (roomLinkGUID != string.Empty ? h.guid == roomLinkGUID : h.guid == lastSelectedServerGuid)
				selectedServer = k;
		}
		if (roomLinkGUID != string.Empty)
		{
			if (selectedServer >= 0)
			{
				lastCurrentHostData = hostDataVisible[selectedServer];
				roomLinkHasPassword = lastCurrentHostData.passwordProtected;
			}
			else
				selectedServer = -2;
		}
		if (serverListScrollPosition > v - visibleCount)
			serverListScrollPosition = v - visibleCount;
		if (serverListScrollPosition < 0)
			serverListScrollPosition = 0;
	}

	// The list's filters: sport, password, beginners, dedicated or player rooms, empty rooms and
	// the search words; a linked room is always listed. The ranked search (StartRankedSearch)
	// sees the rooms for everyone too.
	public virtual bool RoomPassesFilters(int i)
	{
		HostData h = hostData[i];
		if (roomLinkGUID != string.Empty && h.guid == roomLinkGUID)
			return true;
		int flags = RoomFlagsFromMaster(h.comment);
		bool beginners = (flags & 1) != 0;
		bool dedicated = (flags & 2) != 0;
		if (StaticVariables.filterNumber != 0 && TheRoomFilterNumberFromMaster(h.comment) != StaticVariables.filterNumber)
			return false;
		if (h.passwordProtected && !filterPassword)
			return false;
		if (beginners ? !filterBeginners : filterPlayerType == 0 && !isMatchmaking)
			return false;
		if ((dedicated && !filterDedicated) || (!dedicated && !filterNormal))
			return false;
		if (h.connectedPlayers == 0 && !filterShowEmpty)
			return false;
		return ServerSearch(i, filterName);
	}

	/// <summary>
	/// The room browser: the sport, the filters, the rooms with flag, ping and players, and Join,
	/// Create, Find Game, Refresh and Back; team-mates who are playing are listed beside it.
	/// </summary>
	public virtual void MenuServerList()
	{
		prevMenuState = MenuState.ServerList;
		GUI.Box(new Rect(Screen.width * 0.5f - 460f - 10f, Screen.height * 0.5f - 260f - 10f, 940f, 540f), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 460f, Screen.height * 0.5f - 260f, 920f, 520f));
		GUILayout.BeginHorizontal();
		GUILayout.Label("Rooms", "LabelTitle");
		GUILayout.FlexibleSpace();
		GUILayout.Label("Rooms: " + roomsCount + "   Players: " + playersCount);
		GUILayout.EndHorizontal();
		// Filters: any change rebuilds the visible rows at once.
		GUILayout.BeginHorizontal();
		bool changed = false;
		if (GUILayout.Button("Sport: " + (StaticVariables.filterNumber == 0 ? "All" : StaticVariables.filterNumber.ToString()), GUILayout.Width(120f)))
			menuState = MenuState.GameSelection;
		int newServerMode = GUILayout.Toolbar(filterServerMode, new string[] { "All Rooms", "Dedicated", "Players' Rooms" }, GUILayout.Width(300f));
		if (newServerMode != filterServerMode)
		{
			filterServerMode = newServerMode;
			filterDedicated = filterServerMode != 2;
			filterNormal = filterServerMode != 1;
			changed = true;
		}
		int newPlayerType = GUILayout.Toolbar(filterPlayerType, new string[] { "For Beginners", "For Everyone" }, GUILayout.Width(220f));
		if (newPlayerType != filterPlayerType)
		{
			filterPlayerType = newPlayerType;
			filterBeginners = filterPlayerType == 0 || StaticVariables.isBeginner;
			changed = true;
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		bool newPassword = GUILayout.Toggle(filterPassword, "With Password");
		bool newBeginners = GUILayout.Toggle(filterBeginners, "Beginner Rooms");
		bool newEmpty = GUILayout.Toggle(filterShowEmpty, "Empty Rooms");
		changed |= newPassword != filterPassword || newBeginners != filterBeginners || newEmpty != filterShowEmpty;
		filterPassword = newPassword;
		filterBeginners = newBeginners;
		filterShowEmpty = newEmpty;
		GUILayout.FlexibleSpace();
		GUILayout.Label("Search:");
		string newName = StaticVariables.RemoveNewLines(GUILayout.TextField(filterName, 32, GUILayout.Width(200f)));
		changed |= newName != filterName;
		filterName = newName;
		GUILayout.EndHorizontal();
		if (changed)
			PrepareMasterServerList();
		GUILayout.Space(5f);
		// The rows: name, players, ping, country; one page of visibleCount rows from the scroll
		// position (mouse wheel and arrow keys in Update).
		int last = Mathf.Min(serverListScrollPosition + visibleCount, hostDataVisible.Length);
		if (hostDataVisible.Length == 0)
			GUILayout.Label(hostData == null || hostData.Length == 0 ? "No rooms at the moment. Refresh or create one!" : "No rooms match the filters.");
		for (int k = serverListScrollPosition; k < last; k++)
		{
			HostData h = hostDataVisible[k];
			string ping = hostDataVisiblePingIsDone[k] && hostDataVisiblePing[k] != null && hostDataVisiblePing[k].time >= 0 ? hostDataVisiblePing[k].time + " ms" : "-";
			string row = StaticVariables.ColorsToHTML(h.gameName, true) + "   " + h.connectedPlayers + "/" + h.playerLimit + "   " + ping + "   " + hostDataVisibleCC[k].ToUpper()
				+ (h.passwordProtected ? "   [password]" : string.Empty) + (hostDataVisibleIsDedicated[k] ? "   [dedicated]" : string.Empty);
			GUILayout.BeginHorizontal();
			if (hostDataVisibleFlagsTextures[k] != null)
				GUILayout.Label(hostDataVisibleFlagsTextures[k], GUILayout.Width(24f));
			if (hostDataVisibleShowDarker[k])
				GUI.color = new Color(0.6f, 0.6f, 0.6f, 1f);
			if (GUILayout.Toggle(selectedServer == k, row, "ListPosition2", GUILayout.Height((float)positionHeight)) && selectedServer != k)
			{
				selectedServer = k;
				lastSelectedServerGuid = h.guid;
				selectedTime = 0f;
			}
			GUI.color = Color.white;
			GUILayout.EndHorizontal();
		}
		if (selectedServer >= 0 && selectedServer < hostDataVisible.Length)
			GUILayout.Label(StaticVariables.ColorsToHTML(MasterToPlayerInfo(hostDataVisiblePlayersInfo[selectedServer], Team.Red, true) + MasterToPlayerInfo(hostDataVisiblePlayersInfo[selectedServer], Team.Blue, false), false), "LabelWrap");
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Back", GUILayout.Height(30f)))
		{
			isMatchmaking = false;
			menuState = MenuState.Main;
		}
		if (GUILayout.Button("Refresh", GUILayout.Height(30f)))
			ListRefresh();
		if (GUILayout.Button("Create Room", GUILayout.Height(30f)))
		{
			isMatchmaking = false;
			menuState = MenuState.CreateRoom;
		}
		// Ranked matchmaking is for signed-in players only.
		if (BASManager.instance.basPlayer.loginStatus != LoginStatus.Logged)
			GUI.enabled = false;
		if (GUILayout.Button(isMatchmaking ? "Searching... (" + mmRoomCount + " rooms)" : "Find Game", GUILayout.Height(30f)))
		{
			if (isMatchmaking)
				isMatchmaking = false;
			else
				StartRankedSearch();
		}
		GUI.enabled = true;
		// the rankings: the top 100 (loaded when the list opens) and the rules of ranked games
		if (GUILayout.Button("Top 100", GUILayout.Height(30f)))
			menuState = MenuState.TopRanks;
		if (GUILayout.Button("Ranks", GUILayout.Height(30f)))
			menuState = MenuState.AboutRanks;
		GUI.enabled = selectedServer >= 0 && selectedServer < hostDataVisible.Length;
		if (GUILayout.Button("Join", GUILayout.Height(30f)))
		{
			isMatchmaking = false;
			JoinRoomHelper(hostDataVisible[selectedServer]);
		}
		GUI.enabled = true;
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		if (isMatchmaking && mmNoRoomsToConnect)
			GUI.Label(new Rect(Screen.width * 0.5f - 200f, Screen.height * 0.5f + 270f, 400f, 25f), "No ranked rooms are free at the moment. Still searching...");
		MenuPlayersPlaying(new Rect(Screen.width * 0.5f + 470f, Screen.height * 0.5f - 260f, 200f, 300f));
	}

	// Team-mates who are on a listed room; a click selects that room.
	public virtual void MenuPlayersPlaying(Rect rect)
	{
		if (BASManager.instance.basPlayer.loginStatus != LoginStatus.Logged || Event.current.type == EventType.Layout && hostDataPlayersInfo == null)
			return;
		if (Event.current.type == EventType.Layout)
			PreparePlayersPlaying();
		if (playersPlaying == null || playersPlaying.length == 0)
			return;
		GUILayout.BeginArea(rect);
		GUILayout.Label("Team-mates playing:");
		playersPlayingScroll = GUILayout.BeginScrollView(playersPlayingScroll);
		for (int i = 0; i < playersPlaying.length; i++)
		{
			CPlayerPlaying p = playersPlaying[i] as CPlayerPlaying;
			if (GUILayout.Button(p.nick))
			{
				for (int k = 0; k < hostDataVisibleIndex.Length; k++)
					if (hostDataVisibleIndex[k] == p.hostIndex)
					{
						selectedServer = k;
						lastSelectedServerGuid = hostDataVisible[k].guid;
					}
			}
		}
		GUILayout.EndScrollView();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Connects to a room with the entered password; OnConnectedToServer or OnFailedToConnect
	/// follows.
	/// </summary>
	public virtual void JoinRoom(HostData hostData)
	{
		if (hostData == null)
			return;
		StaticVariables.connectedServerName = hostData.gameName;
		StaticVariables.connectedServerGUID = hostData.guid;
		StaticVariables.connectedServerMaxPlayers = hostData.playerLimit;
		StaticVariables.isConnectedServerUsingPassword = hostData.passwordProtected;
		StaticVariables.roomIsBeginner = (RoomFlagsFromMaster(hostData.comment) & 1) != 0;
		StaticVariables.roomIsDedicated = (RoomFlagsFromMaster(hostData.comment) & 2) != 0;
		lastCurrentHostData = hostData;
		errorMessage = string.Empty;
		GlobalManager.instance.connectingInProgress = true;
		menuState = MenuState.Connecting;
		NetworkConnectionError error = Network.Connect(hostData, enteredPassword);
		if (error != NetworkConnectionError.NoError)
			OnFailedToConnect(error);
	}

	/// <summary>
	/// Beginners' rooms are only for beginners and admins; every other room is open.
	/// </summary>
	public virtual bool UserCanJoin(HostData hostData)
	{
		if ((RoomFlagsFromMaster(hostData.comment) & 1) == 0)
			return true;
		return StaticVariables.isBeginner || (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged && BASManager.instance.basPlayer.rank == Rank.Admin);
	}

	// The options dialog (GlobalManager.InitOptions was called when it opened); it closes to the
	// main menu, or to the shop's dialog that it opened.
	public virtual void MenuOptions()
	{
		if (GlobalManager.instance.Options(false) && menuState == MenuState.Options)
			menuState = MenuState.Main;
	}

	public virtual void MenuExitConfirmation()
	{
		GUI.Box(new Rect(Screen.width * 0.5f - 190f - 10f, Screen.height * 0.5f - 70f - 10f, 400f, 160f), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 190f, Screen.height * 0.5f - 70f, 380f, 140f));
		GUILayout.Label("Exit", "LabelTitle");
		GUILayout.Space(10f);
		GUILayout.Label("Do you really want to exit the game?");
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("No", GUILayout.Height(30f)))
			menuState = MenuState.Main;
		if (GUILayout.Button("Yes", GUILayout.Height(30f)))
		{
			SavePlayerPrefs();
			Application.Quit();
		}
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	// The sport picker of the room list: the menu background and the list follow the choice.
	public virtual void MenuGameSelection()
	{
		GUI.Box(new Rect(Screen.width * 0.5f - 357f, Screen.height * 0.5f - 208f, 720f, 220f), string.Empty);
		int newFilter = GlobalManager.instance.ServiceSportsList(new Rect(Screen.width * 0.5f - 347f, Screen.height * 0.5f - 198f, 700f, 120f), new Vector2(56f, 5f), StaticVariables.filterNumber, true, true, true, true);
		if (newFilter != StaticVariables.filterNumber)
		{
			StaticVariables.filterNumber = newFilter;
			ChangeSceneObject();
			PrepareMasterServerList();
		}
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 260f, Screen.height * 0.5f - 50f, 520f, 40f));
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("All Sports", GUILayout.Height(30f)))
		{
			StaticVariables.filterNumber = 0;
			ChangeSceneObject();
			PrepareMasterServerList();
			menuState = MenuState.ServerList;
		}
		if (GUILayout.Button("OK", GUILayout.Height(30f)))
			menuState = MenuState.ServerList;
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
}
