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
// itself (its stdin is closed); or driven on stdin ("frames N" runs game time faster than real time).
sealed class DedicatedServer : IDisposable
{
	readonly Process process;
	readonly StringBuilder log = new StringBuilder();

	public DedicatedServer(string arguments, bool driven = false, string rankPass = null)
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
		if (rankPass != null)
			start.Environment["RANK_PASS"] = rankPass;
		process = Process.Start(start);
		process.OutputDataReceived += (s, e) => { };
		process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (log) log.AppendLine(e.Data); };
		process.BeginOutputReadLine();
		process.BeginErrorReadLine();
		if (!driven)
			process.StandardInput.Close();
	}

	public void Send(string commands)
	{
		process.StandardInput.Write(commands);
		process.StandardInput.Flush();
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

// Issue 12's jobs: a bot game, the tutorial, a dedicated server, a ranked game; each from the
// start as a player (or an operator) runs it.
public class BotsTests
{
	// a second game process signed in (a new Steam user) at its main menu
	internal static JoinedGame SecondGame()
	{
		JoinedGame game = new JoinedGame();
		Stopwatch clock = Stopwatch.StartNew();
		string screen = string.Empty;
		while (!screen.Contains("PLAY ONLINE") && clock.Elapsed.TotalSeconds < 60) {
			game.Send(Room.SignInStep(screen, game.login) + "wait 0.1\nscreen\n");
			Room.Run("wait 0.2\n");
			screen = game.Take();
		}
		Assert.Contains("PLAY ONLINE", screen);
		return game;
	}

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
		// the match runs its time limit and ends
		Assert.True(Room.WaitUntil(() => GameManager.instance.isAfterGame, 240), "the match ends: " + GameManager.instance.time);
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
		for (int i = 0; i < 5 && GameManager.instance.tutorialPhase == TutorialPhase.Jump; i++)
			Room.Run("frames 20\nkey " + jump + "\nframes 40\n");
		Assert.Equal(TutorialPhase.Sprint, GameManager.instance.tutorialPhase);
		// Sprint: hold the sprint key
		Room.Run("hold W\nhold " + GlobalManager.instance.keys[(int)Keys.Sprint] + "\nframes 30\nrelease " + GlobalManager.instance.keys[(int)Keys.Sprint] + "\nrelease W\nframes 5\n");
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
		// vertical kick, then the switch kick
		Assert.True(KickUntil(TutorialPhase.SwitchKick, "hold " + GlobalManager.instance.keys[(int)Keys.VerticalKick] + "\n", "release " + GlobalManager.instance.keys[(int)Keys.VerticalKick] + "\n"), "vertical kick");
		Assert.True(KickUntil(TutorialPhase.Finished, "hold " + GlobalManager.instance.keys[(int)Keys.VerticalKick] + "\nhold " + GlobalManager.instance.keys[(int)Keys.CurveLeft] + "\n",
			"release " + GlobalManager.instance.keys[(int)Keys.VerticalKick] + "\nrelease " + GlobalManager.instance.keys[(int)Keys.CurveLeft] + "\n"), "switch kick");
		Room.Run("frames 60\n");
		Assert.Contains("You are a Ball 3D player now!", Room.Screen());
		Assert.Equal(1, GlobalManager.instance.tutorialDone);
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

	// with the ball at the hero's feet, the keys held and the kick key clicked, until the phase comes
	static bool KickUntil(TutorialPhase phase, string hold, string release)
	{
		GameObject hero = GameManager.instance.localPlayer.@object;
		string kick = GlobalManager.instance.keys[(int)Keys.Kick].ToString();
		for (int i = 0; i < 10 && GameManager.instance.tutorialPhase != phase; i++) {
			Rigidbody ball = GameManager.instance.ballObjects[0].ballObjectRigidbody;
			ball.position = hero.transform.position + hero.transform.forward * 0.8f + Vector3.up * 0.3f;
			ball.transform.position = ball.position;
			ball.velocity = Vector3.zero;
			Room.Run(hold + "frames 2\nkey " + kick + "\nframes 20\n" + release + "frames 5\n");
		}
		return GameManager.instance.tutorialPhase == phase;
	}

	[Fact]
	public void DedicatedServerStartedWithItsArgumentsIsListedJoinedAndStartsByItself()
	{
		// room name, max players, password, team max, stadium, ball, time limit, score limit, send rate,
		// overtime, country, admin password, vote stadium, beginner, target frame rate
		using (DedicatedServer server = new DedicatedServer("\"Dedicated Test\" 10 - 3 70 0 3 0 30 n - adminpw n n 60")) {
			string[] room = null;
			Stopwatch clock = Stopwatch.StartNew();
			while (room == null && clock.Elapsed.TotalSeconds < 40 && !server.HasExited) {
				room = DedicatedServer.MasterList().Select(l => l.Split('\t')).FirstOrDefault(f => f[3] == "Dedicated Test");
				Thread.Sleep(200);
			}
			Assert.True(room != null, "listed: " + server.Log());
			Assert.Equal("1", room[9]);
			Assert.Equal("10", room[6]);

			// two players join from the room list; both press READY and the server starts the match
			Room.Start();
			Room.Run("click PLAY ONLINE\n");
			Assert.True(Room.WaitFor("Dedicated Test", 30), "on the list: " + Room.Screen());
			Room.Run("click Dedicated Test\nframes 5\nclick Join\n");
			Assert.True(Room.WaitUntil(() => Network.isClient && GameManager.instance != null && GameManager.instance.localPlayer != null, 30), "joined: " + Room.Screen());
			Assert.True(StaticVariables.roomIsDedicated || GameManager.instance.players[0].team == Team.None);
			using (JoinedGame second = SecondGame()) {
				second.Send("click PLAY ONLINE\n");
				Assert.True(second.WaitFor("Dedicated Test", 30), "second: on the list");
				second.Send("click Dedicated Test\nwait 0.2\nclick Join\n");
				Assert.True(Room.WaitUntil(() => GameManager.instance.players.Count(p => p.exist && p.team != Team.None) >= 2, 30), "second joined");
				second.Both(1);
				// on the teams (the room puts its players on them), then READY in the menu
				Assert.True(Room.WaitUntil(() => GameManager.instance.CountPlayers(Team.Red) == 1 && GameManager.instance.CountPlayers(Team.Blue) == 1, 20), "teams");
				Assert.Equal(GameStatus.Warmup, GameManager.instance.gameStatus);
				foreach (Action ready in new Action[] { () => Room.Run("key Escape\nframes 5\nclick READY\nframes 5\nkey Escape\n"), () => second.Send("key Escape\nwait 0.2\nclick READY\nwait 0.2\nkey Escape\n") })
					ready();
				Assert.True(Room.WaitUntil(() => GameManager.instance.gameStatus != GameStatus.Warmup, 20), "auto start: " + Room.Screen());
			}
		}
	}
}
