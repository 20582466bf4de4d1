using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Issue 13's jobs, in a room hosted through the host: the modes by their stadiums reaching their
// scoring rules, the spectator camera, team shirts from the web and the ball editor.
public class ModesTests
{
	static GameManager Game => GameManager.instance;

	// the admin's "change stadium": a new game on that stadium, started at once
	static void PlayOn(int stadium)
	{
		Game.StartNewGame(-1, stadium, 0, 0, false, GameStatus.Countdown, 0f, DayTime.Night);
		Assert.True(Room.WaitUntil(() => Game.gameStatus == GameStatus.Play && !Game.isAfterGoal, 20), StaticVariables.stadiums[stadium] + " starts");
		Room.Run("frames 5\n");
	}

	// the ball flies to a point
	static void Ball(Vector3 position, Vector3 velocity, int frames = 30)
	{
		Rigidbody ball = Game.ballObjects[0].ballObjectRigidbody;
		ball.position = position;
		ball.transform.position = position;
		ball.velocity = velocity;
		ball.angularVelocity = Vector3.zero;
		Room.Run("frames " + frames + "\n");
	}

	static Vector3 Goal(bool red) => (red ? Game.goalRed : Game.goalBlue).transform.position;

	// the next goal's pause over, back at the kick-off
	static void AfterGoal()
	{
		Assert.True(Room.WaitUntil(() => !Game.isAfterGoal && Game.gameStatus == GameStatus.Play, 30), "after the goal");
	}

	[Fact]
	public void EachModeReachesItsScoringRule()
	{
		Room.Host();
		Room.Run("key Escape\nframes 3\n");

		// soccer (and pong, racing ball: their goals): the ball in the blue goal is red's
		foreach (int stadium in new[] { 70, 39, 87 }) {
			PlayOn(stadium);
			Ball(Goal(false) + new Vector3(0f, 0f, -2f), new Vector3(0f, 0f, 10f));
			Assert.Equal(1, Game.scoreRed);
			AfterGoal();
		}

		// hockey: the puck in the red goal is blue's
		PlayOn(77);
		Assert.True(Game.isHockey);
		Ball(Goal(true) + new Vector3(0f, 0f, 2f), new Vector3(0f, 0f, -10f));
		Assert.Equal(1, Game.scoreBlue);
		AfterGoal();

		// volleyball: the first touch of a half's floor marks it (ChangeFloorHot), the second scores
		PlayOn(75);
		Goal blueFloor = Game.goalBlue.GetComponent<Goal>();
		Ball(Goal(false) + new Vector3(0f, 3f, 0f), new Vector3(0f, -8f, 0f), 10);
		Assert.Equal(1, blueFloor.volleyBallCounter);
		Assert.Equal(0, Game.scoreRed);
		Ball(Goal(false) + new Vector3(0f, 4f, 0f), Vector3.zero, 1);
		Ball(Goal(false) + new Vector3(0f, 3f, 0f), new Vector3(0f, -8f, 0f), 10);
		Assert.Equal(1, Game.scoreRed);
		AfterGoal();
		// a player's touch clears the other side's count (HeroController), as a new rally does
		Game.ChangeFloorHot(false, 0);
		Assert.Equal(0, blueFloor.volleyBallCounter);

		// darts: the blue target is worth its score to red
		PlayOn(79);
		Ball(Goal(false) + new Vector3(0f, 0.3f, -5f), new Vector3(0f, 0f, 12f));
		Assert.Equal(3, Game.scoreRed);
		AfterGoal();

		// real soccer: out of the side line, an out for the other team; the ball on its spot, the
		// call on the screen, then play goes on
		PlayOn(71);
		Assert.True(Game.isRealFootball);
		Game.lastTouchRed = true;
		Ball(new Vector3(-8f, 0.3f, 3f), new Vector3(-15f, 0f, 0f), 40);
		Assert.Equal(RealStadiumState.OutWaiting, Game.realStadiumState);
		Assert.False(Game.realStadiumStateRed);
		Assert.Contains("OUT FOR", Room.Screen());
		Assert.True(Room.WaitUntil(() => Game.realStadiumState == RealStadiumState.Out, 5), "the out is taken");
		Assert.Equal(Game.realStadiumStateBallPosition.x, Game.ballObjects[0].ballObject.transform.position.x, 1);
		Assert.True(Room.WaitUntil(() => Game.realStadiumState == RealStadiumState.NormalPlay, 15), "back to normal play");
		// over the red end line, last touched by red: a corner for blue
		Game.lastTouchRed = true;
		Ball(new Vector3(7f, 0.3f, -10f), new Vector3(0f, 0f, -15f), 40);
		Assert.Equal(RealStadiumState.CornerWaiting, Game.realStadiumState);
		Assert.Contains("CORNER KICK FOR", Room.Screen());
		Assert.True(Room.WaitUntil(() => Game.realStadiumState == RealStadiumState.Corner, 5), "the corner is taken");
		Assert.Equal(-22.8f, Game.ballObjects[0].ballObject.transform.position.z, 1);
		// a goal is a goal
		Assert.True(Room.WaitUntil(() => Game.realStadiumState == RealStadiumState.NormalPlay, 15), "back to normal play");
		Ball(Goal(false) + new Vector3(0f, 0f, -2f), new Vector3(0f, 0f, 10f));
		Assert.Equal(1, Game.scoreRed);
		AfterGoal();

		// handball: a foul is a free kick for the other team, the ball on its spot
		PlayOn(84);
		Assert.True(Game.isHandball);
		Game.SetHandballFoul(new Vector3(2f, 1f, 5f), false);
		Assert.Equal(RealStadiumState.OutWaiting, Game.realStadiumState);
		Room.Run("frames 3\n");
		Assert.Contains("FREE KICK FOR", Room.Screen());
		Assert.True(Room.WaitUntil(() => Game.realStadiumState == RealStadiumState.Out, 5), "the free kick is taken");
		Assert.True(Vector3.Distance(new Vector3(2f, 0.3f, 5f), Game.ballObjects[0].ballObject.transform.position) < 0.2f, "on the spot");
	}

	[Fact]
	public void SpectatorCameraFollowsThePlayersInTurn()
	{
		Room.Start();
		Room.Run("click PLAY VS BOTS\n");
		Assert.True(Room.WaitUntil(() => Game != null && Game.players.Count(p => p.exist && p.basPlayer.rank == Rank.Bot) == 5, 30), "bots");
		Assert.True(Game.ChangeTeamAt(Game.localPlayerIndex, Team.Spec));
		Room.Run("frames 10\n");
		int[] onTeams = Enumerable.Range(0, Game.players.Length).Where(i => Game.players[i].exist && (Game.players[i].team == Team.Red || Game.players[i].team == Team.Blue)).ToArray();
		Assert.Equal(5, onTeams.Length);

		// M: follow a player; the right and left keys go through the players, round
		Room.Run("key M\nframes 3\n");
		Assert.True(Game.followPlayer);
		Assert.Contains(Game.followNumber, onTeams);
		string right = GlobalManager.instance.keys[(int)Keys.MoveRight].ToString(), left = GlobalManager.instance.keys[(int)Keys.MoveLeft].ToString();
		int first = Game.followNumber;
		int[] seen = new int[onTeams.Length];
		for (int i = 0; i < onTeams.Length; i++) {
			seen[i] = Game.followNumber;
			Room.Run("key " + right + "\nframes 2\n");
		}
		Assert.Equal(onTeams.OrderBy(i => i), seen.OrderBy(i => i));
		Assert.Equal(first, Game.followNumber);
		Room.Run("key " + left + "\nframes 2\n");
		Assert.Equal(seen[onTeams.Length - 1], Game.followNumber);

		// nobody on the teams: nobody to follow
		foreach (int i in onTeams)
			Game.ChangeTeamAt(i, Team.Spec);
		Game.FollowNext();
		Assert.Equal(-1, Game.followNumber);
		Game.FollowPrev();
		Assert.Equal(-1, Game.followNumber);
	}

	[Fact]
	public void TeamShirtsAreDownloadedWhenATeamSharesAShirtCode()
	{
		string tag = "mdt";
		AddTeam(tag);
		Room.Start();
		// the player's team (the account's sign-in gives it)
		GlobalManager.instance.teamShirtsCode = tag;
		Room.Run("click PLAY ONLINE\nframes 10\nclick Create Room\nframes 5\nclick Create\n");
		Assert.True(Room.WaitUntil(() => Game != null && Game.localPlayer != null && Network.isServer), "hosting");
		string code = StaticVariables.CipherCode(tag);
		Assert.True(Room.WaitUntil(() => Game.teamRedShirtCode == code && Game.teamRedShirtColorsDone && Game.teamRedShirtTexture1 != null, 20), "red shirts: " + Game.teamRedShirtCode);
		Assert.NotNull(Game.teamRedShirtTexture2);
		// the colours the game server gives the team: the first six hex digits of the tag's SHA-1
		string hex = StaticVariables.Sha1Sum(tag).ToUpperInvariant();
		Assert.Equal(Convert.ToInt32(hex.Substring(0, 2), 16) / 255f, Game.teamRedShirtColor1.r, 2);
		Assert.Equal(Convert.ToInt32(hex.Substring(6, 2), 16) / 255f, Game.teamRedShirtColor2.r, 2);
		// the blue team shares no code: its default shirts
		Assert.Equal(string.Empty, Game.teamBlueShirtCode);

		// a team with no shirts at the game server falls back to the team's material
		Game.ChangeTeamShirtsCodeAt(Game.localPlayerIndex, StaticVariables.CipherCode("nosuchteam"));
		Assert.True(Room.WaitUntil(() => Game.teamRedShirtCode == string.Empty && !Game.teamRedShirtColorsDone, 20), "fallback");
		Assert.Null(Game.teamRedShirtTexture1);
	}

	[Fact]
	public void TheBallEditorsLookReachesTheOtherPlayers()
	{
		using (JoinedGame host = BotsTests.SecondGame()) {
			host.Send("click PLAY ONLINE\nwait 0.3\nclick Create Room\nwait 0.3\nclick Create\nwait 2\n");
			Room.Start();
			Room.Run("click PLAY ONLINE\n");
			Assert.True(Room.WaitFor(host.login, 30), "room on the list: " + Room.Screen());
			Room.Run("click " + host.login + "\nframes 5\nclick Join\n");
			Assert.True(Room.WaitUntil(() => Network.isClient && Game != null && Game.localPlayer != null, 30), "joined");
			Assert.Equal(string.Empty, Game.editBallString);
			// the host: menu, change ball, Editor, Random, OK
			host.Send("key Escape\nwait 0.3\nclick Ball\nwait 0.3\nclick Editor\nwait 0.3\nclick Random\nwait 0.3\nclick OK\nwait 0.3\n");
			Assert.True(Room.WaitUntil(() => Game.editBallString != string.Empty, 20), "the look arrives: " + host.Take());
			Assert.True(Game.StringToEditBall(Game.editBallString));
		}
	}

	// a team at the game server stand-in (its shirts and colours are served from its tag)
	static void AddTeam(string tag)
	{
		Assembly server = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "GameServer");
		Type teamType = server.GetType("GameServer.Team");
		object team = Activator.CreateInstance(teamType, true);
		teamType.GetField("Tag").SetValue(team, tag);
		teamType.GetField("TagColors").SetValue(team, tag);
		teamType.GetField("Name").SetValue(team, "Team " + tag);
		IList teams = (IList)server.GetType("GameServer.State").GetField("Teams").GetValue(null);
		lock (teams)
			teams.Add(team);
	}
}
