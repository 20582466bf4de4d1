using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// A dedicated server: the host program started with the 15 arguments, a service that runs by
// itself (its stdin is closed). Kept on commands, it runs in real time (short waits) until the
// test runs its own commands on it.
sealed class DedicatedServer : IDisposable
{
	readonly Process process;
	readonly StringBuilder log = new StringBuilder();
	readonly AutoResetEvent screen = new AutoResetEvent(false);
	volatile bool paced;
	Thread pacer;

	public DedicatedServer(string arguments, bool commands = false)
	{
		DirectoryInfo bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
		string dll = Path.GetFullPath(Path.Combine(bin.FullName, "../../../../host/bin", bin.Parent.Name, bin.Name, "Host.dll"));
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + arguments) {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
			WorkingDirectory = Path.GetDirectoryName(dll)
		};
		start.Environment["PLAYERPREFS_FILE"] = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
		start.Environment["STEAM_USER"] = null;
		start.Environment["GAME_SERVER"] = Environment.GetEnvironmentVariable("GAME_SERVER");
		start.Environment["RANK_PASS"] = GameServerFixture.RankPass;
		process = Process.Start(start);
		process.OutputDataReceived += (s, e) => screen.Set();
		process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (log) log.AppendLine(e.Data); };
		process.BeginOutputReadLine();
		process.BeginErrorReadLine();
		if (!commands) {
			process.StandardInput.Close();
			return;
		}
		// real time in short waits, each answered by its screen before the next
		paced = true;
		pacer = new Thread(() => {
			try {
				while (paced && !process.HasExited) {
					process.StandardInput.Write("wait 0.1\nscreen\n");
					process.StandardInput.Flush();
					screen.WaitOne(5000);
				}
			}
			catch (IOException) {
			}
		}) { IsBackground = true };
		pacer.Start();
	}

	// the commands run on the server (e.g. `frames N`, faster than real time); the pacer stops
	public void Run(string commands)
	{
		if (paced) {
			paced = false;
			pacer.Join();
		}
		screen.Reset();
		process.StandardInput.Write(commands + "screen\n");
		process.StandardInput.Flush();
		screen.WaitOne(30000);
	}

	public string Log()
	{
		lock (log)
			return log.ToString();
	}

	public bool HasExited => process.HasExited;

	public void Dispose()
	{
		try {
			if (!process.HasExited)
				process.Kill(true);
			process.WaitForExit(3000);
		}
		catch (Exception) {
		}
		process.Dispose();
	}

	// the master server's (game server stand-in's) list of this game's rooms, one a line, fields tab-separated
	public static string[] MasterList()
	{
		using (HttpClient http = new HttpClient()) {
			string text = http.GetStringAsync("http://" + Environment.GetEnvironmentVariable("GAME_SERVER") + "/master/list?gameType=" + StaticVariables.gameTypeName).Result;
			return text.Split('\n', StringSplitOptions.RemoveEmptyEntries);
		}
	}
}

// A bot game, the tutorial, a dedicated server; each from the start as a player
// (or an operator) runs it.
public class BotsTests
{
	static int Bots() => GameManager.instance == null || GameManager.instance.players == null ? 0 : GameManager.instance.players.Count(p => p.exist && p.basPlayer.rank == Rank.Bot);

	[Fact]
	public void BotGameTheBotsPlayAndTheMatchEnds()
	{
		Room.Start();
		Room.Run("click PLAY VS BOTS\n");
		Assert.True(Room.WaitUntil(() => Bots() == 5, 30), "five bots: " + Room.Screen());
		Assert.False(Network.isServer || Network.isClient);
		Assert.Equal(2, GameManager.instance.CountPlayers(Team.Red) - (GameManager.instance.players[GameManager.instance.localPlayerIndex].team == Team.Red ? 1 : 0));
		// botStartGameTimer starts the match once the bots have joined
		Assert.True(Room.WaitUntil(() => GameManager.instance.gameStatus == GameStatus.Play, 30), "the match starts");
		CPlayer[] bots = GameManager.instance.players.Where(p => p.exist && p.basPlayer.rank == Rank.Bot).ToArray();
		Assert.All(bots, b => Assert.NotNull(b.@object));
		Vector3[] before = bots.Select(b => b.@object.transform.position).ToArray();
		Vector3 ball = GameManager.instance.ballObjects[0].ballObject.transform.position;
		Room.Run("frames 600\n");
		// HeroBot drives them: they run, and to the ball
		Assert.Contains(bots.Select((b, i) => Vector3.Distance(b.@object.transform.position, before[i])), d => d > 2f);
		Assert.True(Vector3.Distance(ball, GameManager.instance.ballObjects[0].ballObject.transform.position) > 0.5f, "the ball was played");
		// the match runs its time limit and ends; the stats count the bots' kicks and the players' time
		Assert.True(Room.WaitUntil(() => GameManager.instance.isAfterGame, 240), "the match ends: " + GameManager.instance.time);
		Assert.True(StatsManager.instance.statPlayers.Cast<CStatPlayer>().Sum(p => p.kicks) > 0, "the bots kicked");
		Assert.All(StatsManager.instance.statPlayers.Cast<CStatPlayer>(), p => Assert.True(p.time > 0f));
	}

	[Fact]
	public void TutorialFromTheFirstPhaseToFinished()
	{
		Room.Start();
		Room.Run("click TUTORIAL\n");
		Assert.True(Room.WaitUntil(() => GameManager.instance != null && GameManager.instance.localPlayer != null && GameManager.instance.localPlayer.@object != null, 30), "tutorial: " + Room.Screen());
		Assert.Equal(78, GameManager.instance.currentStadiumIndex);
		Assert.Equal(TutorialPhase.ASDW, GameManager.instance.tutorialPhase);
		Room.Run("frames 10\n");
		Assert.Contains("Now get the ball", Room.Screen());
		GameObject hero = GameManager.instance.localPlayer.@object;

		// ASDW: run into the stadium's first trigger (forward; else straight to it)
		TutorialTrigger first = UnityEngine.Object.FindObjectsOfType<TutorialTrigger>().First(t => t.currentPhase == TutorialPhase.ASDW);
		Room.Run("hold W\n");
		bool ran = Room.WaitUntil(() => GameManager.instance.tutorialPhase == TutorialPhase.Jump, 3);
		Room.Run("release W\nframes 2\n");
		if (!ran)
			WalkTo(hero, first.transform.position);
		Assert.True(Room.WaitUntil(() => GameManager.instance.tutorialPhase == TutorialPhase.Jump, 5), "phase Jump at " + hero.transform.position);
		Assert.Contains("Jump!", Room.Screen());
		// Jump: up into the second
		string jump = GlobalManager.instance.keys[(int)Keys.Jump].ToString();
		Room.Run("frames 20\nhold " + jump + "\nframes 30\nrelease " + jump + "\nframes 40\n");
		Assert.Equal(TutorialPhase.Sprint, GameManager.instance.tutorialPhase);
		// Sprint: hold the sprint key
		Room.Run("hold W\nhold " + GlobalManager.instance.keys[(int)Keys.Sprint] + "\n");
		Room.WaitUntil(() => GameManager.instance.tutorialPhase == TutorialPhase.Kick, 3);
		Room.Run("release " + GlobalManager.instance.keys[(int)Keys.Sprint] + "\nrelease W\nframes 5\n");
		Assert.Equal(TutorialPhase.Kick, GameManager.instance.tutorialPhase);
		// Kick, low kick, curve kick: each a ball on the target
		TargetHit target = UnityEngine.Object.FindObjectOfType<TargetHit>();
		Assert.NotNull(target);
		foreach (TutorialPhase next in new[] { TutorialPhase.LowKick, TutorialPhase.CurveKick, TutorialPhase.VerticalKick }) {
			Room.Run("frames 130\n");
			Rigidbody ball = GameManager.instance.ballObjects[0].ballObjectRigidbody;
			Vector3 aim = target.transform.position;
			ball.position = aim + new Vector3(0f, 0f, -3f);
			ball.transform.position = ball.position;
			ball.velocity = new Vector3(0f, 0f, 15f);
			Assert.True(Room.WaitUntil(() => GameManager.instance.tutorialPhase == next, 10), "phase " + next);
		}
		Assert.Contains("vertical kick", Room.Screen());
		// the vertical kick, then the switch kick (vertical with full curve): the hero's own kick,
		// the ball at its feet
		Assert.True(KickUntil(TutorialPhase.SwitchKick, -StaticVariables.kickPowerMax, 0f), "vertical kick");
		Room.Run("frames 200\n");
		Assert.True(KickUntil(TutorialPhase.Finished, -1f, StaticVariables.kickCurvePowerMax + StaticVariables.kickCurvePowerBottomEdge), "switch kick");
		Room.Run("frames 60\n");
		Assert.Contains("You are a Ball 3D player now!", Room.Screen());
		Assert.Equal(1, GlobalManager.instance.tutorialDone);
		// the tutorial's menu after its end
		Room.Run("key Escape\nframes 3\n");
		Assert.Contains("[button] Continue Tutorial", Room.Screen());
	}

	// the hero runs to a point (W forward, A/D to turn toward it)
	static void WalkTo(GameObject hero, Vector3 point)
	{
		for (int i = 0; i < 600 && Vector2.Distance(new Vector2(hero.transform.position.x, hero.transform.position.z), new Vector2(point.x, point.z)) > 0.5f; i++) {
			Rigidbody body = hero.GetComponent<Rigidbody>();
			body.position = Vector3.MoveTowards(body.position, new Vector3(point.x, body.position.y, point.z), 0.15f);
			hero.transform.position = body.position;
			Room.Run("frames 1\n");
		}
	}

	// the ball at the hero's feet and the hero's kick, until the phase comes
	static bool KickUntil(TutorialPhase phase, float power, float curve)
	{
		GameObject hero = GameManager.instance.localPlayer.@object;
		HeroController controller = hero.GetComponent<HeroController>();
		for (int i = 0; i < 10 && GameManager.instance.tutorialPhase != phase; i++) {
			Rigidbody ball = GameManager.instance.ballObjects[0].ballObjectRigidbody;
			Vector3 front = hero.transform.position + hero.transform.forward * 0.7f;
			ball.position = new Vector3(front.x, 0.3f, front.z);
			ball.transform.position = ball.position;
			ball.velocity = Vector3.zero;
			controller.KickNowServerOneBall(power, curve, false, 0);
			Room.Run("frames 20\n");
		}
		return GameManager.instance.tutorialPhase == phase;
	}

	[Fact]
	public void DedicatedServerStartedWithItsArgumentsIsListedJoinedAndStartsByItself()
	{
		// room name, max players, password, team max, stadium, ball, time limit, score limit, send rate,
		// overtime, country, admin password, vote stadium, beginner, target frame rate
		using (DedicatedServer server = new DedicatedServer("\"Dedicated Test\" 10 - 3 70 0 3 0 30 n - adminpw n y 60")) {
			string[] room = null;
			Stopwatch clock = Stopwatch.StartNew();
			while (room == null && clock.Elapsed.TotalSeconds < 40 && !server.HasExited) {
				room = DedicatedServer.MasterList().Select(l => l.Split('\t')).FirstOrDefault(f => f[3] == "Dedicated Test");
				Thread.Sleep(200);
			}
			Assert.True(room != null, "listed: " + server.Log());
			Assert.Equal("1", room[9]);

			// two players join from the room list and take the two teams; the server starts the match
			Room.Start();
			Room.Run("click PLAY ONLINE\nframes 10\nclick For Everyone\nframes 5\n");
			Assert.True(Room.WaitFor("Dedicated Test", 30), "on the list: " + Room.Screen());
			Room.Run("click Dedicated Test\nframes 5\nclick Join\n");
			Assert.True(Room.WaitUntil(() => Network.isClient && GameManager.instance != null && GameManager.instance.localPlayer != null, 30), "joined: " + Room.Screen());
			Assert.True(StaticVariables.roomIsDedicated || GameManager.instance.players[0].team == Team.None);
			using (JoinedGame second = new JoinedGame()) {
				second.Join("Dedicated Test");
				second.Both(1);
				// both join a team from the menu: the second red (the first "Join"), this one blue (its
				// "Join" is the second on the screen: pressed as the button does)
				second.Send("click Join\nwait 0.2\n");
				Assert.True(Room.WaitUntil(() => GameManager.instance.CountPlayers(Team.Red) == 1, 20), "red");
				if (!GameManager.instance.isMenuOpened)
					Room.Run("key Escape\nframes 3\n");
				Room.WaitUntil(() => GameManager.instance.localPlayer.teamJoinTimer > StaticVariables.teamJoinTime, 10);
				GameManager.instance.ChangeTeamAtHelper(GameManager.instance.localPlayerIndex, Team.Blue);
				Assert.True(Room.WaitUntil(() => GameManager.instance.CountPlayers(Team.Red) == 1 && GameManager.instance.CountPlayers(Team.Blue) == 1, 20), "teams: " + string.Join(",", GameManager.instance.players.Where(p => p.exist).Select(p => p.nick + ":" + p.team)));
				// both press Ready in the menu; the server starts the match by itself
				if (!GameManager.instance.isMenuOpened)
					Room.Run("key Escape\nframes 3\n");
				Room.Run("click Ready\nframes 5\n");
				second.Send("click Ready\nwait 0.2\n");
				Assert.True(Room.WaitUntil(() => GameManager.instance.gameStatus == GameStatus.Play, 30), "auto start: " + GameManager.instance.gameStatus);
			}
		}
	}

	[Fact]
	public void RankedGameFoundByMatchmakingOpenedAndReportedAtTheGameServer()
	{
		// a ranked room: stadium 83 on a dedicated server; max players 7 is six players and the
		// server's own slot, listed as 6
		using (DedicatedServer server = new DedicatedServer("\"Ranked Test\" 7 - 3 83 0 5 0 30 n - adminpw n n 60", true)) {
			string[] room = null;
			Stopwatch clock = Stopwatch.StartNew();
			while (room == null && clock.Elapsed.TotalSeconds < 40 && !server.HasExited) {
				room = DedicatedServer.MasterList().Select(l => l.Split('\t')).FirstOrDefault(f => f[3] == "Ranked Test");
				Thread.Sleep(200);
			}
			Assert.True(room != null, "listed: " + server.Log());
			Assert.Equal("6", room[6]);
			(int opened, int reported) = GameServerFixture.RankGames();

			// six signed-in players (this game and five host processes) press Find Game: the menu's
			// ranked matchmaking finds the room and joins it
			// (a ranked room takes one player an address: each game connects from its own loopback address)
			JoinedGame[] others = Enumerable.Range(0, 5).Select(i => {
				Environment.SetEnvironmentVariable("NET_LOCAL_IP", "127.0.0." + (i + 2));
				return new JoinedGame();
			}).ToArray();
			Environment.SetEnvironmentVariable("NET_LOCAL_IP", null);
			try {
				string login = Room.Start();
				Room.Run("click PLAY ONLINE\nframes 10\nclick Find Game\nframes 5\n");
				string[] screens = Enumerable.Repeat(string.Empty, others.Length).ToArray();
				bool[] searching = new bool[others.Length];
				clock.Restart();
				while (searching.Contains(false) && clock.Elapsed.TotalSeconds < 60) {
					for (int i = 0; i < others.Length; i++)
						if (!searching[i]) {
							searching[i] = screens[i].Contains("PLAY ONLINE") && screens[i].Contains("label: " + others[i].login);
							others[i].Send(searching[i] ? "click PLAY ONLINE\nwait 0.2\nclick Find Game\nhold W\nwait 240\n" : Room.SignInStep(screens[i], others[i].login) + "wait 0.1\nscreen\n");
						}
					Room.Run("wait 0.2\n");
					for (int i = 0; i < others.Length; i++)
						screens[i] = others[i].Take();
				}
				Assert.True(Room.WaitUntil(() => Network.isClient && GameManager.instance != null && GameManager.instance.localPlayer != null, 40), "found: " + Room.Screen());
				Assert.True(GameManager.instance.isRanking && BASManager.instance.isRanking);
				Assert.True(Room.WaitUntil(() => GameManager.instance.CountPlayers(Team.None) == 6, 40), "six players: " + GameManager.instance.CountPlayers(Team.None) + server.Log());

				// the server makes the teams, three a side, starts the match and opens the game at the account server
				Assert.True(Room.WaitUntil(() => GameManager.instance.CountPlayers(Team.Red) == 3 && GameManager.instance.CountPlayers(Team.Blue) == 3, 20), "3v3");
				Assert.True(Room.WaitUntil(() => GameManager.instance.gameStatus == GameStatus.Play, 30), "started: " + GameManager.instance.gameStatus);
				Assert.True(Room.WaitUntil(() => GameServerFixture.RankGames().opened == opened + 1, 10), "opened: " + server.Log());
				Assert.Equal(5, GameManager.instance.timeLimit);

				// the 5 game minutes pass on the server faster than real time while the six play on (all
				// run forward; this one runs to the ball at each kickoff, in real time: the clock runs
				// from the first touch)
				Room.Run("hold W\n");
				clock.Restart();
				// (the result is read as the match ends: the next match makes new teams; so the last
				// seconds run a second a step, and from the end on the server runs in real time)
				int won = 2;
				// (each kickoff runs in real time: a match with many goals takes minutes)
				while (GameManager.instance.localPlayer.basPlayer.rankGames == 0 && clock.Elapsed.TotalSeconds < 180) {
					GameManager game = GameManager.instance;
					bool kickoff = game.isAtCenter && !game.isAfterGame;
					if (kickoff)
						TurnTo(game.ballObjects[0].ballObjectTransform.position);
					server.Run(kickoff || won != 2 ? "wait 0.1\n" : game.time > game.timeLimit * 60f - 20f ? "frames 60\n" : "frames 600\n");
					Room.Run("wait 0.1\n");
					// (the end and the report's answer may arrive in the same step)
					if (won == 2 && game.isAfterGame)
						won = Math.Sign(game.scoreRed - game.scoreBlue) * (game.localPlayer.team == Team.Red ? 1 : -1);
				}
				Assert.True(won != 2, "the end seen: " + GameManager.instance.time);
				// the match ends and StatsManager reports it; the six stayed in it, each counted a ranked
				// game at the account server, whose answer (the points, by the result) reaches the players
				Assert.True(GameServerFixture.RankGames().reported == reported + 1, "reported: " + GameManager.instance.time + server.Log());
				Assert.True(GameManager.instance.CountPlayers(Team.Red) == 3 && GameManager.instance.CountPlayers(Team.Blue) == 3, "stayed");
				Assert.All(others.Select(o => o.login).Append(login), l => Assert.Equal(1, (int)GameServerFixture.Account(l, "RankGames")));
				Assert.Equal(1, GameManager.instance.localPlayer.basPlayer.rankGames);
				int points = (int)GameServerFixture.Account(login, "RankPoints");
				Assert.Equal(points, GameManager.instance.localPlayer.basPlayer.rankPoints);
				Assert.Equal(won, Math.Sign(points - 1000));
				// the ranking panel shows the change
				Assert.Contains("Ranking: ", Room.Screen());
			}
			finally {
				foreach (JoinedGame other in others)
					other.Dispose();
			}
		}
	}

	// this player's hero turns toward a point (the mouse's yaw for one frame)
	static void TurnTo(Vector3 point)
	{
		Vector3 from = GameManager.instance.localPlayer.@object.transform.position;
		float yaw = Mathf.Atan2(point.x - from.x, point.z - from.z) * Mathf.Rad2Deg;
		float turn = Mathf.DeltaAngle(PredictionManager.instance.lastRotationY, yaw) / (GlobalManager.instance.mouseSpeed * StaticVariables.sensitivityFactor);
		Room.Run("mouse " + turn.ToString(System.Globalization.CultureInfo.InvariantCulture) + " 0\nframes 1\nmouse 0 0\n");
	}

	// The ranked report's rules (SendRankGame, o=25, sent from StatsManager.EndGame at the end of a
	// ranked room's match; a qualified one runs in RankedGameFoundByMatchmakingOpenedAndReportedAtTheGameServer):
	// a game with a nick whose hash is not its login's, under 70% signed in, or fewer than 3 a team is
	// not reported.
	[Fact]
	public void RankedReportRules()
	{
		Room.Host();
		int me = GameManager.instance.localPlayerIndex;
		// the room's ranked state (a dedicated server's stadium 83)
		GameManager.instance.isRanking = true;
		int reported = GameServerFixture.RankGames().reported;

		// this player (red) and five others
		Func<string> report = () => {
			BASManager.instance.StartCoroutine(BASManager.instance.SendRankGame());
			Room.Run("frames 5\n");
			return Room.ChatText();
		};
		CStatPlayer[] six = new CStatPlayer[6];
		for (int i = 0; i < six.Length; i++) {
			string nick = i == 0 ? GameManager.instance.players[me].nick : "ranked" + i;
			six[i] = new CStatPlayer { nick = nick, team = i < 3 ? Team.Red : Team.Blue, loginStatus = LoginStatus.Logged, isPlaying = false, time = 300f,
				loginSha1 = StaticVariables.Sha1Sum(BASManager.instance.sw + StaticVariables.NickToLogin(nick) + BASManager.instance.sw) };
		}
		StatsManager.instance.statPlayers.Clear();
		foreach (CStatPlayer p in six)
			StatsManager.instance.statPlayers.Add(p);

		// a nick whose hash is not its login's
		string hash = six[5].loginSha1;
		six[5].loginSha1 = StaticVariables.Sha1Sum("other");
		Assert.Contains("nick mismatch", report());
		six[5].loginSha1 = hash;
		// two guests of six: under 70% signed in
		six[4].loginStatus = six[5].loginStatus = LoginStatus.Guest;
		Assert.Contains("too many guests", report());
		six[4].loginStatus = six[5].loginStatus = LoginStatus.Logged;
		// four red and two blue: fewer than 3 a team
		six[3].team = Team.Red;
		Assert.Contains("not enough players", report());
		Assert.Equal(reported, GameServerFixture.RankGames().reported);
	}
}
