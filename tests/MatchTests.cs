using System;
using UnityEngine;
using Xunit;

// A match in a room hosted through the host (warmup, start, countdown, GO, moving
// and kicking the ball into a goal, the time limit and overtime, the end, the stats screen, pause,
// the HUD), with a second host process joined; and the rules they rest on.
public class MatchTests : IDisposable
{
	// The engine is static: the room of a test is closed at its end.
	public void Dispose()
	{
		Network.Disconnect();
	}

	static GameManager Game => GameManager.instance;

	// A fresh game hosting a room as a guest (no Steam): Play as Guest, PLAY ONLINE, Create Room,
	// Create; the menu open. Returns the room's name (the guest's nick).
	static string Host()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N")));
		Environment.SetEnvironmentVariable("STEAM_USER", null);
		Network.Disconnect();
		GameHost.Program.Start();
		Assert.True(Room.WaitFor("Play as Guest", 30), "sign-in: " + Room.Screen());
		Room.Run("click Play as Guest\nframes 5\n");
		Assert.True(Room.WaitFor("PLAY ONLINE", 30), "menu: " + Room.Screen());
		Room.Run("click PLAY ONLINE\nframes 5\nclick Create Room\nframes 5\nclick Create\n");
		Assert.True(Room.WaitUntil(() => GameManager.instance != null && GameManager.instance.localPlayer != null && Network.isServer), "hosting: " + Room.Screen());
		Room.Run("frames 10\n");
		Room.OpenMenu();
		return StaticVariables.nick;
	}

	// A hosted room with the match started: Start Game in the menu, the menu closed, the countdown run out.
	static void HostAndStart()
	{
		Host();
		Assert.Contains("WARMUP", Room.Screen());
		Room.Run("click Start Game\nframes 3\nkey Escape\nframes 3\n");
		Assert.Equal(GameStatus.Countdown, Game.gameStatus);
		Assert.Contains("PREPARE TO PLAY", Room.Screen());
		Room.Run("frames " + Frames(StaticVariables.countdownDuration + 0.1f) + "\n");
		Assert.Equal(GameStatus.Play, Game.gameStatus);
	}

	static int Frames(float seconds) => (int)Math.Ceiling(seconds / EngineLoop.frameDelta);

	// The local hero right behind the ball, facing the blue goal (+z).
	static void BehindTheBall()
	{
		GameObject hero = Game.localPlayer.@object;
		hero.GetComponent<Rigidbody>().position = hero.transform.position = Game.ballObjects[0].ballObjectTransform.position + new Vector3(0f, -0.5f, -0.75f);
		hero.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Game.localPlayer.heroControllerComponent.rotationY = 0f;
	}

	// Holds the kick key (charging the kick bar) and lets it go; runs until the goal counts.
	static void KickIntoTheBlueGoal()
	{
		BehindTheBall();
		Room.Run("hold Mouse0\nframes 30\n");
		Assert.True(Game.showKickBar);
		Room.Run("release Mouse0\nframes 1\n");
		Assert.True(Room.WaitUntil(() => Game.scoreRed == 1, 10), "goal: ball at " + Game.ballObjects[0].ballObjectTransform.position);
	}

	[Fact]
	public void HostedMatchStartsCountsDownAndAKickedGoalScoresAndResets()
	{
		HostAndStart();
		string screen = Room.Screen();
		Assert.Contains("GO!!!", screen);
		Assert.Contains("0 - 0", screen);

		// moving forward
		float z = Game.localPlayer.@object.transform.position.z;
		Room.Run("hold W\nframes 30\nrelease W\nframes 1\n");
		Assert.True(Game.localPlayer.@object.transform.position.z > z + 1f);

		// jumping: the held key lifts the hero past the powered part of the jump (0.45)
		float y = Game.localPlayer.@object.transform.position.y;
		Room.Run("hold Space\nframes 25\n");
		Assert.True(Game.localPlayer.@object.transform.position.y > y + 0.45f, "jump to " + Game.localPlayer.@object.transform.position.y);
		Room.Run("release Space\nframes 60\n");

		KickIntoTheBlueGoal();
		screen = Room.Screen();
		Assert.Contains("SCORES!!!", screen);
		Assert.Contains(Game.localPlayer.nick, screen);
		Assert.Contains("1 - 0", screen);
		Assert.True(Game.isAfterGoal);

		// the after-goal replay, then back to the centre
		Room.Run("frames " + Frames(3f) + "\n");
		Assert.Contains("REPLAY", Room.Screen());
		Assert.True(Room.WaitUntil(() => !Game.isAfterGoal, 15));
		Assert.True(Game.isAtCenter);
		Assert.Equal(Vector3.zero, new Vector3(Game.ballObjects[0].ballObjectTransform.position.x, 0f, Game.ballObjects[0].ballObjectTransform.position.z));
		Assert.True(Game.localPlayer.@object.transform.position.z < -5f);
		Assert.Equal(1, Game.scoreRed);
	}

	[Fact]
	public void TimeLimitOnATieGoesToOvertimeAndTheNextGoalEndsTheGameWithWinnerManOfTheMatchAndStats()
	{
		HostAndStart();
		Game.timeLimit = 1;
		BehindTheBall();
		Room.Run("frames 5\n");
		Assert.False(Game.isAtCenter);
		Game.time = 59.5f;
		Room.Run("frames " + Frames(1f) + "\n");
		Assert.True(Game.isOvertime);
		Assert.False(Game.isAfterGame);

		KickIntoTheBlueGoal();
		Assert.True(Game.isAfterGame);
		Room.Run("frames " + Frames(5f) + "\n");
		string chat = Room.ChatText();
		Assert.Contains("Red Wins!", chat);
		Assert.Contains("Man of the Match:", chat);

		// after the game: the stats screen, back to warmup
		Room.Run("frames " + Frames(4f) + "\n");
		Assert.Equal(GameStatus.Warmup, Game.gameStatus);
		Assert.Contains("Copy to Clipboard", Room.Screen());
		Room.Run("click Copy to Clipboard\nframes 2\n");
		Assert.Contains("RED 1 : 0 BLUE", GUIUtility.systemCopyBuffer);
	}

	[Fact]
	public void PauseStopsTheClockAndResumesAfterItsCountdown()
	{
		HostAndStart();
		BehindTheBall();
		Room.Run("frames 5\n");
		Room.Run("key P\nframes 2\n");
		Assert.True(Game.isPaused);
		Assert.Contains("PAUSE", Room.Screen());
		float time = Game.time;
		Room.Run("frames 120\n");
		Assert.Equal(time, Game.time);

		Room.Run("key P\nframes 2\n");
		Assert.True(Game.isPaused);
		Room.Run("frames " + Frames(StaticVariables.pauseCountdownDuration + 0.1f) + "\n");
		Assert.False(Game.isPaused);
		Room.Run("frames 60\n");
		Assert.True(Game.time > time + 0.5f);
	}

	[Fact]
	public void HudShowsScoreClockKickBarAndSprintBar()
	{
		HostAndStart();
		BehindTheBall();
		Room.Run("frames " + Frames(2f) + "\n");
		string screen = Room.Screen();
		Assert.Contains("0 - 0", screen);
		Assert.Contains("00:02", screen);

		Room.Run("hold Mouse0\nframes 20\n");
		Assert.True(Game.showKickBar);
		float power = Game.kickPower;
		Room.Run("hold E\nframes 20\n");
		Assert.True(Game.kickPower > power);
		Assert.True(Game.kickCurvePower > 0f);
		Room.Run("release E\nrelease Mouse0\nframes 2\n");
		Assert.False(Game.showKickBar);

		float boost = Game.localPlayer.heroControllerComponent.boostTimer;
		Room.Run("hold W\nhold LeftShift\nframes 20\nrelease LeftShift\nrelease W\nframes 1\n");
		Assert.True(Game.localPlayer.heroControllerComponent.boostTimer < boost);
	}

	// A room with a second game joined: the host red, the guest blue (the menu's Rand until so),
	// the match started. Returns the guest's player index here.
	static int JoinedAndStarted(JoinedGame guest, string host)
	{
		guest.Join(host);
		Room.OpenMenu();
		int g = -1;
		for (int i = 0; i < Game.players.Length; i++)
			if (Game.players[i].exist && i != Game.localPlayerIndex)
				g = i;
		for (int i = 0; i < 20 && (Game.localPlayer.team != Team.Red || Game.players[g].team != Team.Blue); i++) {
			Room.Run("click Rand\nframes 2\n");
			guest.Both(0.3);
		}
		Assert.Equal(Team.Blue, Game.players[g].team);
		Room.Run("click Start Game\nframes 3\nkey Escape\nframes 3\n");
		guest.Both(StaticVariables.countdownDuration + 0.5f);
		Assert.Equal(GameStatus.Play, Game.gameStatus);
		// the guest's menu (opened by the team change) closed: the HUD shows
		string screen = string.Empty;
		for (int i = 0; i < 50 && !screen.Contains("0 - 0"); i++) {
			guest.Send("screen\n");
			Room.Run("wait 0.2\n");
			screen = guest.Take();
			if (screen.Contains("[button] Stats"))
				guest.Send("key Escape\nframes 3\n");
		}
		Assert.Contains("0 - 0", screen);
		return g;
	}

	[Fact]
	public void JoinedPlayerPlaysAndSeesTheSameScoreAndPositions()
	{
		string host = Room.Host();
		string replay = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".b3r");
		try {
			Vector3 me, him, ball;
			using (JoinedGame guest = new JoinedGame()) {
				int g = JoinedAndStarted(guest, host);
				// the host scores: the guest sees the score
				KickIntoTheBlueGoal();
				Assert.True(guest.WaitFor("1 - 0", 15), "guest's score");
				Assert.True(Room.WaitUntil(() => !Game.isAfterGoal, 15));
				guest.Both(1);

				// the guest records what his game shows
				guest.Send("key Escape\nframes 3\nclick Rec\nframes 3\nkey Escape\nframes 3\n");
				guest.Both(0.5);

				// both run forward (the guest toward the red goal): the host sees the guest go
				GameObject hero = Game.players[g].@object;
				float z = hero.transform.position.z;
				guest.Send("hold W\n");
				Room.Run("hold W\n");
				guest.Both(1);
				guest.Send("release W\n");
				Room.Run("release W\n");
				guest.Both(1);
				Assert.True(hero.transform.position.z < z - 2f, "guest's hero at " + hero.transform.position + " from z " + z);
				me = Game.localPlayer.@object.transform.position;
				him = hero.transform.position;
				ball = Game.ballObjects[0].ballObjectTransform.position;

				// the guest saves his replay
				guest.Send("key Escape\nframes 3\nclick Rec\nframes 3\nclick Save\nframes 3\nscreen\n");
				System.Threading.Thread.Sleep(1000);
				int field = 0;
				foreach (string line in guest.Take().Split('\n'))
					if (line.StartsWith("field ") && line.Contains(".b3r"))
						field = Room.FieldNumber(line);
				Assert.True(field > 0, "the guest's save dialog");
				guest.Send("type " + field + " " + replay + "\nframes 1\nclick OK\nframes 3\n");
				guest.Both(1);
				Assert.True(System.IO.File.Exists(replay), "the guest's replay");
			}

			// the guest's last frame: the heroes and the ball where the host had them
			Network.Disconnect();
			ReplayManager rm = ReplayManager.instance;
			rm.StartCoroutine(rm.LoadReplay(replay, System.IO.File.ReadAllBytes(replay)));
			Assert.True(Room.WaitUntil(() => rm.isPlaying && GameManager.instance != null && rm.currentFrame > 0, 20), "playing");
			Room.Run("click >>\nframes 2\n");
			Assert.True(Room.WaitUntil(() => rm.isPlayEnded, 20), "played to the end");
			foreach (CPlayer p in Game.players)
				if (p.exist && p.@object)
					Assert.True(Vector3.Distance(p.team == Team.Red ? me : him, p.@object.transform.position) < 0.5f, p.team + " at " + p.@object.transform.position + " on the host " + (p.team == Team.Red ? me : him));
			Assert.True(Vector3.Distance(ball, Game.ballObjects[0].ballObjectTransform.position) < 0.5f, "ball at " + Game.ballObjects[0].ballObjectTransform.position + " on the host " + ball);
		}
		finally {
			System.IO.File.Delete(replay);
			ReplayManager.instance.isPlaying = false;
		}
	}

	[Fact]
	public void ScoreLimitEndsTheGameAndOnlyOvertimeGoalsEndItAtTheTimeLimit()
	{
		HostAndStart();
		Game.scoreLimit = 2;
		Game.StartCoroutine(Game.AddScore(Team.Blue));
		Room.Run("frames 2\n");
		Assert.True(Game.isAfterGoal);
		Assert.False(Game.isAfterGame);
		Assert.True(Room.WaitUntil(() => !Game.isAfterGoal, 15));
		Game.StartCoroutine(Game.AddScore(Team.Blue));
		Room.Run("frames 2\n");
		Assert.True(Game.isAfterGame);
		Room.Run("frames " + Frames(5f) + "\n");
		Assert.Contains("Blue Wins!", Room.ChatText());
	}

	[Fact]
	public void TimeLimitWithoutATieOrWithoutOvertimeEndsTheGame()
	{
		HostAndStart();
		Game.timeLimit = 1;
		Game.useOvertime = false;
		BehindTheBall();
		Room.Run("frames 5\n");
		Game.time = 59.9f;
		Room.Run("frames 10\n");
		Assert.False(Game.isOvertime);
		Assert.True(Game.isAfterGame);
		Room.Run("frames " + Frames(5f) + "\n");
		Assert.Contains("Tie!", Room.ChatText());
	}

	[Fact]
	public void ClockStopsAtTheCentreUntilTheKickoff()
	{
		HostAndStart();
		Assert.True(Game.isAtCenter);
		Room.Run("frames 60\n");
		Assert.Equal(0f, Game.time);
		BehindTheBall();
		Room.Run("frames 60\n");
		Assert.False(Game.isAtCenter);
		Assert.True(Game.time > 0.5f);
	}

	[Fact]
	public void KickoffShieldPushesOnlyItsTeamOutOfTheCircleAndTheReverseShieldKeepsItIn()
	{
		HostAndStart();
		Vector3 ball = Game.ballObjects[0].ballObjectTransform.position;
		GameObject hero = Game.localPlayer.@object;
		hero.transform.position = ball + new Vector3(1f, 0.2f, 0f);
		Game.Shield(ball, 3f, Team.Blue);
		Assert.Equal(1f, Vector3.Distance(Flat(hero.transform.position), Flat(ball)), 3);
		Game.Shield(ball, 3f, Team.Red);
		Assert.Equal(3f, Vector3.Distance(Flat(hero.transform.position), Flat(ball)), 3);

		hero.transform.position = new Vector3(0f, 0.5f, 10f);
		Game.ReverseShield(Vector3.zero, 4f, Team.None);
		Assert.Equal(4f, Flat(hero.transform.position).magnitude, 3);
	}

	static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0f, v.z);
}
