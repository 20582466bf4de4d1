using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

// The menu jobs, each from the start as a user (this process's game, and second host
// processes for the rooms of other players), through the game server stand-in.
public class MenuTests
{
	static StringWriter log = new StringWriter();

	// ---- this process's game ----

	// A fresh game at the main menu: a guest (no Steam) or a Steam user signed in at the start.
	static void StartGame(string steamUser = null)
	{
		if (Network.peerType != NetworkPeerType.Disconnected)
			Network.Disconnect();
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N")));
		Environment.SetEnvironmentVariable("STEAM_USER", steamUser);
		Console.SetError(log = new StringWriter());
		GameHost.Program.Start();
		Until(() => Application.loadedLevelName == "MenuServerList" && Menu.instance != null, 600);
		if (steamUser == null) {
			WaitFor("Play as Guest");
			Click("Play as Guest");
		}
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
			EngineLoop.RunFrame();
	}

	// frames in real time (the requests and the other processes are real) until the condition holds
	static void Until(Func<bool> condition, int maxFrames = 600)
	{
		for (int i = 0; i < maxFrames && !condition(); i++) {
			EngineLoop.RunFrame();
			Thread.Sleep(5);
		}
		Assert.True(condition(), "timed out; the screen:\n" + GUIRecorder.ScreenText() + "\nthe game's log:\n" + log);
	}

	static string WaitFor(string text, int maxFrames = 600)
	{
		Until(() => GUIRecorder.ScreenText().Contains(text), maxFrames);
		return GUIRecorder.ScreenText();
	}

	static void Click(string text)
	{
		Frames(1);
		Assert.True(GUIRecorder.Click(text), text + " is not on the screen:\n" + GUIRecorder.ScreenText());
		Frames(2);
	}

	static void Type(string label, string text)
	{
		string screen = GUIRecorder.ScreenText();
		Match m = Regex.Match(screen.Substring(screen.IndexOf(label)), @"(?:field|password) (\d+):");
		Assert.True(m.Success, screen);
		GUIRecorder.Type(int.Parse(m.Groups[1].Value), text);
		Frames(2);
	}

	// the room list, refreshed until it shows the room
	static string RoomList(string room)
	{
		Click("PLAY ONLINE");
		WaitFor("Rooms:");
		for (int i = 0; i < 20 && !GUIRecorder.ScreenText().Contains(room); i++) {
			Click("Refresh");
			for (int f = 0; f < 30 && !GUIRecorder.ScreenText().Contains(room); f++) {
				Frames(1);
				Thread.Sleep(10);
			}
		}
		return WaitFor(room, 1);
	}

	// the room's row is on the list (its name, then its players)
	static bool Listed(string room) => GUIRecorder.ScreenText().Split('\n').Any(l => l.Contains(room + "   ") && l.Contains("/"));

	static void Join(string room)
	{
		Click(room);
		Click("Join");
	}

	// ---- the other players: second host processes ----

	sealed class OtherHost : IDisposable
	{
		readonly Process process;
		readonly StringBuilder output = new StringBuilder();
		static readonly List<Process> all = new List<Process>();

		static OtherHost()
		{
			AppDomain.CurrentDomain.ProcessExit += (s, e) => { lock (all) foreach (Process p in all) try { p.Kill(); } catch (Exception) { } };
		}

		// starts the host with the game's arguments, types the commands, then lets it serve
		public OtherHost(string commands, string steamUser = null, params string[] args)
		{
			DirectoryInfo bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
			string host = Path.GetFullPath(Path.Combine(bin.FullName, "../../../../host/bin", bin.Parent.Name, bin.Name, "Host.dll"));
			ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
			start.ArgumentList.Add(host);
			foreach (string a in args)
				start.ArgumentList.Add(a);
			start.Environment["PLAYERPREFS_FILE"] = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
			start.Environment["STEAM_USER"] = steamUser ?? string.Empty;
			start.Environment["GAME_SERVER"] = GameServerFixture.Address;
			process = Process.Start(start);
			lock (all) all.Add(process);
			process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
			process.ErrorDataReceived += (s, e) => { };
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
			process.StandardInput.Write(commands);
			process.StandardInput.Close();
		}

		public string Output { get { lock (output) return output.ToString(); } }

		// (this process's game runs its frames meanwhile when it hosts the room)
		public string WaitFor(string text, int seconds = 30, bool runFrames = false)
		{
			for (int i = 0; i < seconds * 20 && !Output.Contains(text); i++) {
				if (runFrames)
					EngineLoop.RunFrame();
				Thread.Sleep(50);
			}
			Assert.True(Output.Contains(text), "the other host did not show " + text + ":\n" + Output);
			return Output;
		}

		public void Dispose()
		{
			try { process.Kill(); } catch (Exception) { }
			process.WaitForExit(5000);
		}
	}

	const string AsGuest = "frames 300\nclick Play as Guest\nframes 5\n";

	// a new Steam user registers a login at the start and signs in (rooms keep signed-in players only:
	// the room's host kicks a guest)
	static string SignUp(string login) => "frames 300\nwait 2\nclick Register\nframes 3\ntype 1 " + login + "\ntype 2 secret1\ntype 3 secret1\nframes 3\nclick Register\nwait 3\nclick OK\nwait 3\nclick OK\nframes 5\n";

	static string NewSteamUser() => "7657" + System.Random.Shared.Next(10000000, 99999999);

	static string NewLogin(string prefix) => prefix + System.Random.Shared.Next(100000, 999999);

	// a guest's room (with a password, and as many players as said) made in another host; returns its name
	static OtherHost HostRoom(out string name, string password = "", int maxPlayers = 10, string steamUser = null, string signIn = AsGuest)
	{
		string arrows = string.Concat(Enumerable.Repeat("click [image arrowLeft]\nframes 2\n", Math.Max(0, 10 - maxPlayers)));
		OtherHost other = new OtherHost(signIn + "click PLAY ONLINE\nframes 5\nclick Create Room\nframes 3\n"
			+ (password != string.Empty ? "type 1 " + password + "\nframes 2\n" : string.Empty) + arrows + "screen\nclick Create\nframes 10\n", steamUser);
		string screen = other.WaitFor("Room Name: ");
		name = Regex.Match(screen, @"Room Name: (\S+)").Groups[1].Value;
		return other;
	}

	// a room's guid as the master server lists it
	static string RoomGuid(string room)
	{
		using HttpClient http = new HttpClient();
		for (int i = 0; i < 100; i++) {
			foreach (string line in http.GetStringAsync("http://" + GameServerFixture.Address + "/master/list?gameType=" + StaticVariables.gameTypeName).Result.Split('\n'))
				if (line.Split('\t').Length > 3 && line.Split('\t')[3] == room)
					return line.Split('\t')[0];
			Thread.Sleep(100);
		}
		throw new Exception(room + " is not listed");
	}

	static bool InTheMatch() => Application.loadedLevelName == "GamePlay" && Network.isClient;

	// ---- the jobs ----

	[Fact]
	public void MainMenuOpensItsSubmenus()
	{
		StartGame();
		WaitFor("PLAY ONLINE");
		Click("PLAY ONLINE");
		WaitFor("Rooms:");
		Click("Top 100");
		WaitFor("Top 100");
		Click("OK");
		Click("PLAY ONLINE");
		Click("Ranks");
		WaitFor("Ranked Games Rules");
		Click("OK");
		Click("SHOP");
		WaitFor("YOUR ITEMS");
		Click("COMMUNITY");
		Click("NEWS");
		WaitFor("News!");
		Click("Back");
		foreach (var (button, title) in new[] { ("HALL OF FAME", "Hall of Fame"), ("CREDITS", "Credits"), ("CHANGELOG", "Game has been updated!") }) {
			Click("COMMUNITY");
			Click(button);
			WaitFor(title);
			Click("OK");
			WaitFor("PLAY ONLINE");
		}
		Click("OPTIONS");
		WaitFor("Mouse speed");
		Click("Cancel");
		Click("EXIT");
		WaitFor("Do you really want to exit the game?");
		Click("No");
		Click("TUTORIAL");
		Until(() => Application.loadedLevelName == "GamePlay");
		Assert.True(GlobalManager.instance.isTutorial);
		StartGame();
		Click("PLAY VS BOTS");
		Until(() => Application.loadedLevelName == "GamePlay");
		Assert.True(GlobalManager.instance.isBotGame);
		StartGame();
		StringWriter screen = new StringWriter();
		GameHost.Program.Run(new StringReader("click EXIT\nframes 2\nclick Yes\nframes 2\nscreen\n"), screen, false);
		// the game ended at Yes: the screen command after it is not run
		Assert.Equal(string.Empty, screen.ToString());
	}

	[Fact]
	public void SignInRegistersANewSteamUserAndOpensTheUserPanel()
	{
		string login = NewLogin("menu");
		StartGame(NewSteamUser());
		WaitFor("Register one!");
		Click("Register");
		WaitFor("Register Your Login");
		Type("Login:", login);
		Type("Password:", "secret1");
		Type("Confirm Password:", "secret1");
		Click("Register");
		WaitFor("is ready!");
		Click("OK");
		WaitFor("You are logged in as " + login);
		Click("OK");
		Click("User Panel");
		WaitFor("Login: " + login);
		Type("Nick:", "^1" + login);
		Click("Save");
		WaitFor("Done!");
		Click("OK");
		Assert.Equal("^1" + login, BASManager.instance.basPlayer.nickColors);
		Click("Manage Teams");
		WaitFor("You don't own any team yet.");
		Click("Back");
		Click("Logout");
		WaitFor("Login");
		Assert.Equal(LoginStatus.Guest, BASManager.instance.basPlayer.loginStatus);
	}

	[Fact]
	public void RoomBrowserListsAnotherHostsRoomAndFiltersIt()
	{
		using OtherHost other = HostRoom(out string room, "pw");
		StartGame();
		string list = RoomList(room);
		Assert.Contains("[password]", list.Split('\n').First(l => l.Contains(room)));
		// the password filter hides it, the search finds it, another name does not
		Click("With Password");
		Until(() => !Listed(room), 5);
		Click("With Password");
		Until(() => Listed(room), 5);
		Type("Search:", room);
		Until(() => Listed(room), 5);
		Type("Search:", room + "zz");
		Until(() => !Listed(room), 5);
		Type("Search:", string.Empty);
		Click("Dedicated");
		Until(() => !Listed(room), 5);
		Click("All Rooms");
		Until(() => Listed(room), 5);
	}

	[Fact]
	public void JoinARoomWithItsPasswordAfterAWrongOne()
	{
		using OtherHost other = HostRoom(out string room, "pw");
		StartGame();
		RoomList(room);
		Join(room);
		WaitFor("Password Required");
		Type("Password:", "nope");
		Click("OK");
		WaitFor("Invalid password.");
		// OK asks for the password again
		Click("OK");
		WaitFor("Password Required");
		Type("Password:", "pw");
		Click("OK");
		Until(InTheMatch);
		Assert.Equal(room, StaticVariables.connectedServerName);
	}

	[Fact]
	public void JoinARoomWithoutPassword()
	{
		using OtherHost other = HostRoom(out string room);
		StartGame();
		RoomList(room);
		Join(room);
		Until(InTheMatch);
		Assert.Equal(room, StaticVariables.connectedServerName);
	}

	[Fact]
	public void AFullRoomRefusesTheJoin()
	{
		using OtherHost other = HostRoom(out string room, maxPlayers: 2);
		// a third host takes the second place through the room link
		using OtherHost second = new OtherHost(SignUp(NewLogin("full")) + "click Play Now!\nwait 3\nscreen\n", NewSteamUser(), "room=" + RoomGuid(room));
		second.WaitFor("has joined", 60);
		StartGame();
		RoomList(room);
		Join(room);
		WaitFor("The room is full.");
	}

	[Fact]
	public void ABeginnersRoomIsOnlyForBeginners()
	{
		// a new player is a beginner: his room is a beginners' room
		using OtherHost other = HostRoom(out string room, steamUser: NewSteamUser(), signIn: SignUp(NewLogin("beg")));
		other.WaitFor("Room: Beginners");
		StartGame();
		Click("PLAY ONLINE");
		WaitFor("Rooms:");
		// a guest is no beginner: beginners' rooms are listed only when asked for
		Assert.Contains("[*For Everyone]", GUIRecorder.ScreenText());
		Click("Beginner Rooms");
		for (int i = 0; i < 20 && !GUIRecorder.ScreenText().Contains(room); i++) {
			Click("Refresh");
			Thread.Sleep(300);
			Frames(5);
		}
		Join(room);
		WaitFor("This room is only for beginners!");
	}

	[Fact]
	public void JoinThroughARoomLink()
	{
		using OtherHost other = HostRoom(out string room);
		string login = NewLogin("link");
		using OtherHost linked = new OtherHost(SignUp(login) + "screen\nclick Play Now!\nwait 3\nscreen\n", NewSteamUser(), "room=" + RoomGuid(room));
		linked.WaitFor("Your are logged as: " + login, 60);
		linked.WaitFor(login + " has joined");
	}

	[Fact]
	public void AGuestPicksANickBeforeJoining()
	{
		using OtherHost other = HostRoom(out string room);
		using OtherHost linked = new OtherHost(AsGuest + "type 1 Zed^1Nick\nframes 3\nscreen\nclick Play Now!\nwait 3\nscreen\n", null, "room=" + RoomGuid(room));
		linked.WaitFor("field 1: \"Zed^1Nick\"");
		// the guest enters the room with his nick; the host lets in signed-in players only
		linked.WaitFor("You were kicked.");
		Assert.Equal("Zed^1Nick", Regex.Match(linked.Output, "field 1: \"([^\"]*)\"").Groups[1].Value);
	}

	[Fact]
	public void FindGameSearchesTheRankedRooms()
	{
		StartGame();
		Click("PLAY ONLINE");
		WaitFor("Rooms:");
		// a guest cannot play ranked games
		Assert.Contains("Find Game (disabled)", GUIRecorder.ScreenText());
		StartGame(NewSteamUser());
		WaitFor("Register one!");
		Click("Register");
		Type("Login:", NewLogin("rank"));
		Type("Password:", "secret1");
		Type("Confirm Password:", "secret1");
		Click("Register");
		WaitFor("is ready!");
		Click("OK");
		WaitFor("You are logged in as");
		Click("OK");
		Click("PLAY ONLINE");
		Click("Find Game");
		WaitFor("Searching...");
		Until(() => GUIRecorder.ScreenText().Contains("No ranked rooms are free at the moment"), 1200);
		Click("Searching...");
		WaitFor("Find Game");
	}

	[Fact]
	public void ACreatedRoomIsListed()
	{
		StartGame();
		Click("PLAY ONLINE");
		Click("Create Room");
		string room = Regex.Match(WaitFor("Room Name: "), @"Room Name: (\S+)").Groups[1].Value;
		Click("Create");
		Until(() => Application.loadedLevelName == "GamePlay" && Network.isServer);
		using OtherHost other = new OtherHost(AsGuest + "click PLAY ONLINE\nwait 2\nclick Refresh\nwait 2\nscreen\n");
		other.WaitFor(room + "   ", 30, true);
	}
}
