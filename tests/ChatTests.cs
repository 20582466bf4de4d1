using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// The game run as a player runs it, for the chat and replay tests: the host in this process, and a
// second host process that joins the room.
static class Room
{
	static string prefsFile;

	// host commands (one a line) in this process; what `screen` printed
	public static string Run(string commands)
	{
		StringWriter screen = new StringWriter();
		GameHost.Program.Run(new StringReader(commands), screen, false);
		return screen.ToString();
	}

	public static string Screen() => Run("screen\n");

	// runs frames until the screen shows text; false when the time is up
	public static bool WaitFor(string text, double seconds = 20)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (clock.Elapsed.TotalSeconds < seconds) {
			if (Run("frames 6\nscreen\n").Contains(text))
				return true;
		}
		return false;
	}

	// runs frames until the condition holds; false when the time is up
	public static bool WaitUntil(Func<bool> done, double seconds = 20)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (clock.Elapsed.TotalSeconds < seconds) {
			if (done())
				return true;
			Run("frames 6\n");
		}
		return done();
	}

	static int users;
	static StringWriter log = new StringWriter(); // what the game wrote on stderr

	// the end of the game's log, for a failure's message
	public static string Log()
	{
		string s = log.ToString();
		return s.Length > 3000 ? s.Substring(s.Length - 3000) : s;
	}

	// a new Steam user id and the login it registers
	public static string NewUser(out string login)
	{
		int n = Interlocked.Increment(ref users);
		login = "cr" + n + "x" + System.Random.Shared.Next(10000, 99999);
		return "7656" + n + "1" + System.Random.Shared.Next(100000, 999999);
	}

	// the screens from the start to the main menu for a new Steam user: register a login, sign in
	public static string SignInStep(string screen, string login)
	{
		if (screen.Contains("Register Your Login") && screen.Contains("field 1: \"\""))
			return "type 1 " + login + "\ntype 2 secret1\ntype 3 secret1\nframes 1\nclick Register\n";
		if (screen.Contains("Register one!"))
			return "click Register\n";
		if (screen.Contains("is ready!") || screen.Contains("You are logged in as"))
			return "click OK\n";
		return string.Empty;
	}

	// PlayerPrefs of a game installed eight days ago: its player is no longer a beginner
	public static string OldInstall() => "i\tfirstRunTime\t" + (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 8 * 86400) + "\n";

	// a fresh game signed in as a new Steam user, in the main menu (prefs: the PlayerPrefs file it starts with)
	public static string Start(string prefs = "")
	{
		string login;
		string user = NewUser(out login);
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N")));
		File.WriteAllText(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE"), prefs);
		Environment.SetEnvironmentVariable("STEAM_USER", user);
		Console.SetError(log = new StringWriter());
		// the last test's room is closed
		if (Network.peerType != NetworkPeerType.Disconnected)
			Network.Disconnect();
		GameHost.Program.Start();
		Stopwatch clock = Stopwatch.StartNew();
		string screen = string.Empty;
		while (!screen.Contains("PLAY ONLINE") && clock.Elapsed.TotalSeconds < 30)
			screen = Run(SignInStep(screen, login) + "wait 0.1\nscreen\n");
		Assert.Contains("PLAY ONLINE", screen);
		return login;
	}

	// a fresh game hosting a room (PLAY ONLINE, Create Room, Create), with the menu open
	public static string Host()
	{
		string login = Start();
		// a free port: other games on this machine may hold the game's own
		System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		StaticVariables.networkPort = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Run("click PLAY ONLINE\nframes 5\nclick Create Room\nframes 5\nclick Create\n");
		Assert.True(WaitUntil(() => GameManager.instance != null && GameManager.instance.localPlayer != null && Network.isServer), "hosting: " + Screen() + Log());
		Run("frames 10\n");
		OpenMenu();
		return login;
	}

	public static void OpenMenu()
	{
		if (!GameManager.instance.isMenuOpened)
			Run("key Escape\nframes 3\n");
		Assert.True(GameManager.instance.isMenuOpened, "menu: " + Screen());
	}

	// the chat line, as the menu's chat field sends it (field "message" has the focus)
	public static void Say(string line)
	{
		OpenMenu();
		int field = ChatField(Screen());
		Run("type " + field + " " + line + "\nkey Return\nframes 3\n");
	}

	// the number of the chat field on the screen (the last one-line text field drawn)
	public static int ChatField(string screen)
	{
		int chat = 1;
		foreach (string line in screen.Split('\n'))
			if (line.StartsWith("field "))
				chat = FieldNumber(line);
		return chat;
	}

	// "field 3: ..." -> 3
	public static int FieldNumber(string line)
	{
		string n = line.Substring(line.IndexOf(' ') + 1);
		return int.Parse(n.Substring(0, n.IndexOf(':')));
	}

	public static string ChatText() => GameManager.instance.menuGameComponent == null ? string.Empty : GUIRecorder.PlainText((string)typeof(MenuGame).GetField("chatTextArea", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(GameManager.instance.menuGameComponent));
}

// A second game process: the same host program, driven on its stdin.
sealed class JoinedGame : IDisposable
{
	readonly Process process;
	readonly StringBuilder output = new StringBuilder();

	public readonly string login;

	public JoinedGame(string prefs = "")
	{
		string user = Room.NewUser(out login);
		DirectoryInfo bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
		string dll = Path.GetFullPath(Path.Combine(bin.FullName, "../../../../host/bin", bin.Parent.Name, bin.Name, "Host.dll"));
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + dll + "\"") {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
			WorkingDirectory = Path.GetDirectoryName(dll)
		};
		start.Environment["PLAYERPREFS_FILE"] = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
		File.WriteAllText(start.Environment["PLAYERPREFS_FILE"], prefs);
		start.Environment["STEAM_USER"] = user;
		start.Environment["GAME_SERVER"] = Environment.GetEnvironmentVariable("GAME_SERVER");
		process = Process.Start(start);
		process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
		process.ErrorDataReceived += (s, e) => { };
		process.BeginOutputReadLine();
		process.BeginErrorReadLine();
	}

	public void Send(string commands)
	{
		process.StandardInput.Write(commands);
		process.StandardInput.Flush();
	}

	// what the joined game's screen showed since the last call
	public string Take()
	{
		lock (output) {
			string s = output.ToString();
			output.Clear();
			return s;
		}
	}

	// both games run until the joined game's screen shows text
	public bool WaitFor(string text, double seconds = 30)
	{
		Stopwatch clock = Stopwatch.StartNew();
		StringBuilder seen = new StringBuilder();
		while (clock.Elapsed.TotalSeconds < seconds) {
			Send("wait 0.1\nscreen\n");
			Room.Run("wait 0.1\n");
			seen.Append(Take());
			if (seen.ToString().Contains(text))
				return true;
		}
		return false;
	}

	// both games run until the condition (on this process's game) holds
	public bool Until(Func<bool> done, double seconds = 20)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done() && clock.Elapsed.TotalSeconds < seconds) {
			Send("wait 0.1\n");
			Room.Run("wait 0.1\n");
		}
		Take();
		return done();
	}

	// both games run for a while
	public void Both(double seconds)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (clock.Elapsed.TotalSeconds < seconds) {
			Send("wait 0.1\n");
			Room.Run("wait 0.1\n");
		}
		Take();
	}

	// signs in as a new Steam user and joins the room whose row shows roomText
	public void Join(string roomText)
	{
		Stopwatch clock = Stopwatch.StartNew();
		string screen = string.Empty;
		while (!screen.Contains("PLAY ONLINE") && clock.Elapsed.TotalSeconds < 60) {
			Send(Room.SignInStep(screen, login) + "wait 0.1\nscreen\n");
			Room.Run("wait 0.2\n");
			screen = Take();
		}
		Assert.Contains("PLAY ONLINE", screen);
		Send("click PLAY ONLINE\n");
		Assert.True(WaitFor(roomText, 30), "room on the list");
		Send("click " + roomText + "\nwait 0.2\nclick Join\n");
		Assert.True(Until(() => GameManager.instance.CountPlayers(Team.None) >= 2, 30), "joined");
		Both(1);
		Send("key Escape\nframes 3\n");
		Both(0.5);
	}

	// the joined game's chat line, through its menu's chat field
	public void Say(string line)
	{
		Send("screen\n");
		Both(0.3);
		Send("type 2 " + line + "\nkey Return\nframes 3\n");
	}

	public void Dispose()
	{
		try {
			Send("quit\n");
			if (!process.WaitForExit(3000))
				process.Kill(true);
		}
		catch (Exception) {
		}
		process.Dispose();
	}
}

// Chat, the admin's commands, mute, votes and the in-match dialogs, in a room
// hosted through the host; and the rules they rest on.
public class ChatTests
{
	[Fact]
	public void ChatAndTeamChatReachTheJoinedPlayer()
	{
		string host = Room.Host();
		using (JoinedGame guest = new JoinedGame()) {
			guest.Join(host);
			Room.Say("hello from the host");
			Assert.True(guest.WaitFor("hello from the host"), "chat line at the guest");
			Assert.Contains("hello from the host", Room.ChatText());

			// the guest is a spectator, the host on a team: a team line stays in the host's team
			int me = GameManager.instance.localPlayerIndex;
			if (GameManager.instance.players[me].team == Team.Spec)
				GameManager.instance.ChangeTeamAtHelper(me, Team.Red);
			Room.Say("/t only my team");
			guest.Both(1);
			Assert.Contains("(TEAM)", Room.ChatText());
			Assert.False(guest.WaitFor("only my team", 2));
		}
	}

	[Fact]
	public void HelpListsTheCommands()
	{
		Room.Host();
		Room.Run("click ?\nframes 3\n");
		string chat = Room.ChatText();
		foreach (string command in new[] { "/t ", "/kick", "/ban", "/unbanall", "/admin", "/adminrights", "/dadminpass", "/droompass", "/editball", "/autojoin" })
			Assert.Contains(command, chat);
	}

	[Fact]
	public void AdminCommandsKickBanUnbanRightsAndAutoJoin()
	{
		string host = Room.Host();
		using (JoinedGame guest = new JoinedGame()) {
			guest.Join(host);
			int g = Guest();

			// admin rights, given and taken
			Room.Say("/adminrights " + g + " 1");
			Assert.True(guest.Until(() => GameManager.instance.players[g].isAdmin, 5));
			Room.Say("/adminrights " + g + " 0");
			Assert.True(guest.Until(() => !GameManager.instance.players[g].isAdmin, 5));

			// auto-join count
			Room.Say("/autojoin 2");
			Assert.True(guest.Until(() => GameManager.instance.autoJoinCount == 2, 5));

			// kick: the guest leaves and is told so
			Room.Say("/kick " + g);
			Assert.True(guest.WaitFor("kicked", 20), "the guest is told");
			Assert.True(guest.Until(() => !GameManager.instance.players[g].exist, 10));
		}
		using (JoinedGame guest = new JoinedGame()) {
			guest.Join(host);
			int g = Guest();
			Room.Run("frames 300\n"); // past the spam protection's five seconds
			Room.Say("/ban " + g);
			Assert.True(guest.Until(() => !GameManager.instance.players[g].exist, 10));
			Assert.Equal(1, GameManager.instance.banList.length);
			Room.Say("/unbanall");
			Assert.True(guest.Until(() => GameManager.instance.banList.length == 0, 5));
		}
	}

	[Fact]
	public void PlayerOptionsKickTheGuestAndTheMuteDialogMutesHim()
	{
		string host = Room.Host();
		using (JoinedGame guest = new JoinedGame()) {
			guest.Join(host);
			int g = Guest();

			// mute: his lines no longer show here
			Room.Run("click Mute\nframes 2\n");
			Assert.Contains("Spectators", Room.Screen());
			Room.Run("click Spectators\nframes 2\nclick OK\nframes 2\n");
			Assert.True(GameManager.instance.muteSpec);
			guest.Say("muted words");
			guest.Both(1.5);
			Assert.DoesNotContain("muted words", Room.ChatText());

			GameManager.instance.menuGameComponent.playerOptionsIndex = g;
			GameManager.instance.menuGameComponent.playerOptions = true;
			Room.Run("frames 2\nclick Kick\nframes 2\n");
			Assert.True(guest.Until(() => !GameManager.instance.players[g].exist, 10));
		}
	}

	[Fact]
	public void DialogsOpenFromChatAndClose()
	{
		Room.Host();
		foreach (string[] d in new[] {
			new[] { "/keys", "Help", "OK" }, new[] { "/sendrate", "Send Rate", "OK" }, new[] { "/autojoin", "Auto Join", "OK" },
			new[] { "/top", "Top 100", "OK" } }) {
			Room.Say(d[0]);
			Room.Run("frames 2\n");
			Assert.Contains(d[1], Room.Screen());
			Room.Run("click " + d[2] + "\nframes 2\n");
		}
		MenuGame menu = GameManager.instance.menuGameComponent;
		Assert.False(menu.help || menu.sendRateOptions || menu.autoJoin || menu.showTopRanks);
	}

	[Fact]
	public void TeamManagementRandResetAndAdminRights()
	{
		string host = Room.Host();
		using (JoinedGame guest = new JoinedGame()) {
			guest.Join(host);
			int g = Guest();
			GameManager gm = GameManager.instance;
			Room.Run("click Rand\nframes 2\n");
			Assert.True(guest.Until(() => gm.CountPlayers(Team.Spec) == 0, 5), "Rand puts everyone in a team");
			Room.Run("click Reset\nframes 2\n");
			Assert.True(guest.Until(() => gm.CountPlayers(Team.Red) + gm.CountPlayers(Team.Blue) == 0, 5), "Reset makes everyone a spectator");

			gm.menuGameComponent.playerOptionsIndex = g;
			gm.menuGameComponent.playerOptions = true;
			Room.Run("frames 2\nclick Give Admin\nframes 2\nclick Close\nframes 2\n");
			Assert.True(gm.players[g].isAdmin);
			Assert.True(guest.WaitFor("Rand", 10), "the guest gets the admin's buttons");
		}
	}

	[Fact]
	public void ChangeStadiumReachesTheJoinedPlayer()
	{
		string host = Room.Host();
		using (JoinedGame guest = new JoinedGame()) {
			guest.Join(host);
			int before = GameManager.instance.currentStadiumIndex;
			// the stadium is changed in warmup
			if (!GameManager.instance.isWarmup)
				Room.Run("click Stop Game\nframes 3\n");
			Assert.True(GameManager.instance.isWarmup);
			Room.Run("click ...\nframes 2\n");
			string stadium = null;
			foreach (string line in Room.Screen().Split('\n'))
				if (line.StartsWith("[button] ") && stadium == null) {
					string name = line.Substring(9);
					// not the sports above the list
					bool sport = System.Array.IndexOf(new[] { "Soccer", "Basketball", "Hockey", "Volleyball", "Fun", "Penalties", "Racing", "Handball", "Battle Royale" }, name) >= 0;
					if (!sport && name != StaticVariables.stadiums[before] && System.Array.IndexOf(StaticVariables.stadiums, name) >= 0)
						stadium = name;
				}
			Assert.True(stadium != null, Room.Screen());
			Room.Run("click " + stadium + "\nframes 2\nclick OK\nframes 2\n");
			Assert.True(guest.Until(() => StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] == stadium, 10), stadium + " / " + StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] + "\n" + Room.Screen());
			Assert.True(guest.WaitFor(stadium, 15), "the guest plays there too");
		}
	}

	[Fact]
	public void LimitsSetInTheMenuReachTheJoinedPlayer()
	{
		string host = Room.Host();
		using (JoinedGame guest = new JoinedGame()) {
			guest.Join(host);
			Assert.True(GameManager.instance.isWarmup);
			// the score limit's arrows come first, the time limit's second
			Room.Run("click [image arrowRight]\nframes 1\nclick [image arrowRight]\nframes 1\n");
			for (int i = 0; i < 3; i++)
				Room.Run("click [image arrowRight] #2\nframes 1\n");
			Room.Run("click [image arrowLeft] #2\nframes 1\nclick Start Game\nframes 3\n");
			Assert.Equal(2, GameManager.instance.scoreLimit);
			Assert.Equal(2, GameManager.instance.timeLimit);
			Assert.True(guest.WaitFor("label: Score limit: \nlabel: 2\n", 15), "the guest plays to 2 goals");
			Assert.True(guest.WaitFor("label: 2 mins", 5), "and 2 minutes");

			// the ball is each player's own: the ball's "..." (the stadium's is gone in play), a ball, OK
			Room.OpenMenu();
			Room.Run("click ...\nframes 2\nclick Golden Ball\nframes 1\nclick OK\nframes 2\n");
			Assert.Equal(5, GameManager.instance.currentBallIndex);
			Assert.Equal(5, GlobalManager.instance.localBallIndex);
		}
	}

	[Fact]
	public void VotesOnStadiumAndKickPassAndFailInADedicatedRoom()
	{
		// room name, max players, password, team max, stadium, ball, time limit, score limit, send rate,
		// overtime, country, admin password, vote stadium, beginner, target frame rate; an expert room
		// carries out a passed kick
		using (DedicatedServer server = new DedicatedServer("\"EXPERT Votes\" 10 - 3 70 0 3 0 30 n - adminpw y n 60")) {
			// listed at the master server before the menu asks for the list
			Stopwatch clock = Stopwatch.StartNew();
			while (!Array.Exists(DedicatedServer.MasterList(), l => l.Split('\t')[3] == "EXPERT Votes") && clock.Elapsed.TotalSeconds < 40)
				Thread.Sleep(200);
			Room.Start(Room.OldInstall());
			Room.Run("click PLAY ONLINE\nframes 10\nclick For Everyone\nframes 5\n");
			Assert.True(Room.WaitFor("EXPERT Votes", 40), "on the list: " + Room.Screen() + server.Log());
			// (pressed again while the list's refresh drops the selection)
			Assert.True(Room.WaitUntil(() => {
				if (Network.peerType == NetworkPeerType.Disconnected)
					Room.Run("click EXPERT Votes\nframes 5\nclick Join\nframes 10\n");
				return Network.isClient && GameManager.instance != null && GameManager.instance.localPlayer != null;
			}, 30), "joined: " + Room.Screen());
			GameManager gm = GameManager.instance;
			using (JoinedGame guest = new JoinedGame(Room.OldInstall())) {
				guest.Join("EXPERT Votes");
				int g = Array.FindIndex(gm.players, p => p.exist && p.nick == guest.login), me = gm.localPlayerIndex;
				// the guest joins red, this player blue (its menu's second "Join")
				guest.Send("click Join\nwait 0.2\n");
				Room.OpenMenu();
				Room.Run("click Join #2\nframes 3\n");
				Assert.True(guest.Until(() => gm.players[g].team == Team.Red && gm.players[me].team == Team.Blue, 10), "teams: " + gm.players[g].team + " " + gm.players[me].team + "\n" + Room.Screen());
				int stadium = gm.currentStadiumIndex;
				string other = StaticVariables.stadiums[stadium == 94 ? 72 : 94];

				// a stadium vote: this player calls it in the vote menu, the guest says No; it fails
				Room.Run("click Vote\nframes 2\nclick Change stadium\nframes 2\nclick " + other + "\nframes 2\nclick Vote\nframes 3\n");
				Assert.True(guest.WaitFor("[button] No", 10), "the guest is asked");
				guest.Send("click No\n");
				Assert.True(guest.Until(() => Room.ChatText().Contains("Vote failed."), 10), "failed: " + Room.ChatText());
				Assert.Equal(stadium, gm.currentStadiumIndex);

				// the guest calls it, this player says Yes: both play there
				guest.Send("click Vote\nwait 0.1\nclick Change stadium\nwait 0.1\nclick " + other + "\nwait 0.1\nclick Vote\nwait 0.1\n");
				Assert.True(Room.WaitFor("[button] Yes", 10), "asked: " + Room.Screen());
				Room.Run("click Yes\nframes 3\n");
				Assert.True(guest.Until(() => StaticVariables.stadiums[gm.currentStadiumIndex] == other, 10), "passed: " + Room.ChatText());
				Assert.True(guest.WaitFor(other, 10), "the guest plays there too");

				// both are ready: the match starts, which ends each caller's wait for his next vote
				guest.Send("click Ready\n");
				Room.Run("click Ready\nframes 3\n");
				Assert.True(guest.Until(() => gm.gameStatus == GameStatus.Play, 20), "play: " + gm.gameStatus);
				guest.Send("screen\n");
				Room.Run("wait 0.3\n");
				if (!guest.Take().Contains("[button] Vote"))
					guest.Send("key Escape\nframes 3\n");
				Room.OpenMenu();

				// a kick vote against this player: the guest calls it, this player says No
				guest.Send("click Vote\nwait 0.1\nclick Kick a player\nwait 0.1\nclick Kick\nwait 0.1\n");
				Assert.True(Room.WaitFor("[button] No", 10), "asked: " + Room.Screen());
				Room.Run("click No\nframes 3\n");
				Assert.True(guest.Until(() => Room.ChatText().Split("Vote failed.").Length == 3, 10), "failed: " + Room.ChatText());
				Assert.True(gm.players[me].exist);

				// a kick vote against the guest, who says Yes: he is kicked
				Room.Run("click Vote\nframes 2\nclick Kick a player\nframes 2\nclick Kick\nframes 3\n");
				Assert.True(guest.WaitFor("[button] Yes", 10), "the guest is asked");
				guest.Send("click Yes\n");
				Assert.True(guest.WaitFor("kicked", 15), "the guest is told");
				Assert.True(guest.Until(() => !gm.players[g].exist, 10));
			}
		}
	}

	// the rules

	// the rules

	[Fact]
	public void SpamProtectionStopsTheSixthLineInFiveSeconds()
	{
		Room.Host();
		for (int i = 1; i <= 6; i++)
			Room.Say("line" + i);
		string chat = Room.ChatText();
		Assert.Contains("line5", chat);
		Assert.DoesNotContain("line6", chat);
		Assert.Contains("You are chatting too fast", chat);
		// five seconds on, a line goes again
		Room.Run("frames 300\n");
		Room.Say("line7");
		Assert.Contains("line7", Room.ChatText());
	}

	[Fact]
	public void MuteDropsLinesOfMutedPlayersAndTeams()
	{
		Room.Host();
		GameManager gm = GameManager.instance;
		int other = gm.localPlayerIndex == 0 ? 1 : 0;
		gm.AddPlayerToListAt(other, Team.Red, "Other", string.Empty, "pl", Rank.User, LoginStatus.Logged, false, -1, -1, -1, 0, 0, 0, 0, BASPlayerStatus.Active, false, false, new NetworkPlayer());
		gm.AddToChat("first", "Other", false, false, false);
		gm.muteList[other] = 2;
		gm.AddToChat("second", "Other", false, false, false);
		gm.muteList[other] = 0;
		gm.muteRed = true;
		gm.AddToChat("third", "Other", false, false, false);
		gm.muteRed = false;
		gm.AddToChat("fourth", "Other", false, false, false);
		gm.muteAll = true;
		gm.AddToChat("fifth", "Other", false, false, false);
		gm.AddToChat("system line", string.Empty, false, false, false);
		gm.muteAll = false;
		string chat = Room.ChatText();
		Assert.Contains("first", chat);
		Assert.DoesNotContain("second", chat);
		Assert.DoesNotContain("third", chat);
		Assert.Contains("fourth", chat);
		Assert.DoesNotContain("fifth", chat);
		Assert.Contains("system line", chat);
	}

	[Fact]
	public void VotesPassOnAMajorityAndFailOnHalfTheNos()
	{
		Room.Host();
		GameManager gm = GameManager.instance;
		bool dedicated = StaticVariables.roomIsDedicated;
		StaticVariables.roomIsDedicated = true;
		try {
			int me = gm.localPlayerIndex;
			gm.ChangeTeamAtHelper(me, Team.Red);
			int[] others = new int[3];
			for (int i = 0, slot = 0; i < others.Length; slot++)
				if (slot != me && !gm.players[slot].exist) {
					gm.AddPlayerToListAt(slot, Team.Blue, "Voter" + i, string.Empty, "pl", Rank.User, LoginStatus.Logged, false, -1, -1, -1, 0, 0, 0, 0, BASPlayerStatus.Active, false, false, new NetworkPlayer());
					gm.players[slot].voteTimer = StaticVariables.voteTime;
					others[i++] = slot;
				}
			gm.players[me].isAdmin = false;
			gm.players[me].voteTimer = StaticVariables.voteTime;
			gm.voteStadiumEnabled = true;

			// a stop vote outside play is refused, a mode vote in warmup starts
			gm.StartVote(others[0], VoteType.Stop, 0);
			Assert.Equal(VoteType.None, gm.currentVoteType);
			gm.StartVote(others[0], VoteType.Mode, 4);
			Assert.Equal(VoteType.Mode, gm.currentVoteType);
			Assert.Contains("called a vote", Room.ChatText());
			// a second vote of the same player does not count; two Nos of four fail it
			gm.VoteNow(others[0], Vote.No);
			gm.VoteNow(others[1], Vote.No);
			Assert.Equal(VoteType.Mode, gm.currentVoteType);
			gm.VoteNow(others[2], Vote.No);
			Assert.Equal(VoteType.None, gm.currentVoteType);
			Assert.Contains("Vote failed.", Room.ChatText());

			// the caller's cooldown blocks him; another's vote passes with three Yes of four
			gm.StartVote(others[0], VoteType.Mode, 4);
			Assert.Equal(VoteType.None, gm.currentVoteType);
			gm.StartVote(others[1], VoteType.Mode, 4);
			gm.VoteNow(others[2], Vote.Yes);
			gm.VoteNow(me, Vote.Yes);
			Assert.Equal(VoteType.None, gm.currentVoteType);
			Assert.Contains("Vote passed.", Room.ChatText());
			Assert.Equal(4, gm.teamMax);
		}
		finally {
			StaticVariables.roomIsDedicated = dedicated;
		}
	}

	static int Guest()
	{
		for (int i = 0; i < GameManager.instance.players.Length; i++)
			if (GameManager.instance.players[i].exist && i != GameManager.instance.localPlayerIndex)
				return i;
		return -1;
	}
}
