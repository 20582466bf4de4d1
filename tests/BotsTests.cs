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
// itself (its stdin is closed).
sealed class DedicatedServer : IDisposable
{
	readonly Process process;
	readonly StringBuilder log = new StringBuilder();

	public DedicatedServer(string arguments)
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
		process = Process.Start(start);
		process.OutputDataReceived += (s, e) => { };
		process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (log) log.AppendLine(e.Data); };
		process.BeginOutputReadLine();
		process.BeginErrorReadLine();
		process.StandardInput.Close();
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

// Issue 12's jobs: a bot game, the tutorial, a dedicated server; each from the start as a player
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
		Room.Run("frames 20\nhold " + jump + "\nframes 30\nrelease " + jump + "\nframes 40\n");
		Assert.Equal(TutorialPhase.Sprint, GameManager.instance.tutorialPhase);
		// Sprint: hold the sprint key
		Room.Run("hold W\nhold " + GlobalManager.instance.keys[(int)Keys.Sprint] + "\n");
		Room.WaitUntil(() => GameManager.instance.tutorialPhase == TutorialPhase.Kick, 3);
		// (the placeholder hero rests at y 0.5, above StaticVariables.shiftHeightLimit where sprint
		// works: held down as low as the game's hero stands)
		for (int i = 0; i < 150 && GameManager.instance.tutorialPhase == TutorialPhase.Sprint; i++) {
			Rigidbody body = hero.GetComponent<Rigidbody>();
			body.position = new Vector3(body.position.x, 0.25f, body.position.z);
			hero.transform.position = body.position;
			Room.Run("frames 1\n");
		}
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
		// the ball at its feet (held as low as the game's hero stands: the placeholder rests higher)
		Assert.True(KickUntil(TutorialPhase.SwitchKick, -StaticVariables.kickPowerMax, 0f), "vertical kick");
		Room.Run("frames 200\n");
		Assert.True(KickUntil(TutorialPhase.Finished, -1f, StaticVariables.kickCurvePowerMax + StaticVariables.kickCurvePowerBottomEdge), "switch kick");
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

	// the ball at the hero's feet and the hero's kick, until the phase comes
	static bool KickUntil(TutorialPhase phase, float power, float curve)
	{
		GameObject hero = GameManager.instance.localPlayer.@object;
		HeroController controller = hero.GetComponent<HeroController>();
		for (int i = 0; i < 10 && GameManager.instance.tutorialPhase != phase; i++) {
			Rigidbody body = hero.GetComponent<Rigidbody>();
			body.position = new Vector3(body.position.x, 0.28f, body.position.z);
			hero.transform.position = body.position;
			Rigidbody ball = GameManager.instance.ballObjects[0].ballObjectRigidbody;
			Vector3 front = body.position + hero.transform.forward * 0.7f;
			ball.position = new Vector3(front.x, 0.2f, front.z);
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
}
