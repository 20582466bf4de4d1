using System;
using System.Linq;
using UnityEngine;
using Xunit;

// In a room hosted through the host: the modes by their stadiums reaching their
// scoring rules, the spectator camera, team shirts from the web and the ball editor.
public class ModesTests
{
	static GameManager Game => GameManager.instance;

	// the admin's "change stadium" (a warmup on it), then "Start Game"
	static void PlayOn(int stadium)
	{
		Game.StartNewGame(-1, stadium, 0, 0, false, GameStatus.Warmup, 0f, DayTime.Night);
		Room.Run("frames 3\n");
		// the last game's stats are on the screen: closed
		if (Room.Screen().Contains("Copy to Clipboard"))
			Room.Run("click Close\nframes 3\n");
		Game.StartNewGame(-1, stadium, 0, 0, false, GameStatus.Countdown, 0f, DayTime.Night);
		Assert.True(Room.WaitUntil(() => Game.currentStadiumIndex == stadium && Game.gameStatus == GameStatus.Play && !Game.isAfterGoal, 20), StaticVariables.stadiums[stadium] + " starts: " + Game.currentStadiumIndex + " " + Game.gameStatus);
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

	// a fresh game hosting a room: PLAY ONLINE, Create Room, Create
	internal static string Host()
	{
		string login = Room.Start();
		Room.Run("click PLAY ONLINE\nframes 10\n");
		for (int i = 0; i < 5 && !(Game != null && Game.localPlayer != null && Network.isServer); i++) {
			if (Room.Screen().Contains("Create Room"))
				Room.Run("click Create Room\nframes 10\n");
			Room.Run("click Create\n");
			Room.WaitUntil(() => Game != null && Game.localPlayer != null && Network.isServer, 5);
		}
		Assert.True(Network.isServer && Game.localPlayer != null, "hosting: " + Room.Screen());
		Room.Run("frames 10\n");
		if (Game.isMenuOpened)
			Room.Run("key Escape\nframes 3\n");
		return login;
	}

	// the local player, facing the blue end at z, picks the ball up, holds the kick key for some
	// frames and lets go: the carried ball leaves the hero, forward
	static void Shoot(float z, int frames)
	{
		Rigidbody hero = Game.localPlayer.cacheRigidbody;
		Vector3 at = new Vector3(0f, hero.position.y, z);
		hero.position = at;
		hero.transform.position = at;
		hero.velocity = Vector3.zero;
		Ball(at + new Vector3(0f, 0.5f, 0.7f), Vector3.zero, 10);
		Assert.Equal(Game.localPlayerIndex, Game.lastTouchIndex);
		Room.Run("hold Mouse0\nframes " + frames + "\nrelease Mouse0\nframes 3\n");
		Assert.Equal(-1, Game.lastTouchIndex);
		Assert.True(Game.ballObjects[0].ballObjectRigidbody.velocity.z > 10f, "shot: " + Game.ballObjects[0].ballObjectRigidbody.velocity);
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
		Host();

		// soccer (and pong, racing ball, fire: their goals): the ball in the blue goal is red's
		foreach (int stadium in new[] { 70, 39, 87, 86 }) {
			PlayOn(stadium);
			Ball(Goal(false) + new Vector3(0f, 0f, -2f), new Vector3(0f, 0f, 10f));
			Assert.Equal(1, Game.scoreRed);
			AfterGoal();
		}
		// (a ball beyond the walls falls back onto the field's centre)
		Ball(new Vector3(20f, 1f, 0f), Vector3.zero, 200);
		Assert.True(new Vector2(Game.ballObjects[0].ballObjectTransform.position.x, Game.ballObjects[0].ballObjectTransform.position.z).magnitude < 1f, "back: " + Game.ballObjects[0].ballObjectTransform.position);

		// hockey: the puck shot from the stick into the blue goal is red's, in the red goal blue's
		PlayOn(77);
		Assert.True(Game.isHockey);
		Shoot(5f, 40);
		Assert.True(Room.WaitUntil(() => Game.scoreRed == 1, 5), "the shot scores");
		AfterGoal();
		Ball(Goal(true) + new Vector3(0f, 0f, 2f), new Vector3(0f, 0f, -10f));
		Assert.Equal(1, Game.scoreBlue);
		AfterGoal();

		// volleyball: the first touch of a half's floor marks it (ChangeFloorHot), the second scores
		PlayOn(75);
		Goal blueFloor = Game.goalBlue.GetComponent<Goal>();
		Ball(Goal(false) + new Vector3(0f, 1.6f, 0f), new Vector3(0f, -8f, 0f), 5);
		Assert.Equal(1, blueFloor.volleyBallCounter);
		Assert.Equal(0, Game.scoreRed);
		Ball(Goal(false) + new Vector3(0f, 4f, 0f), Vector3.zero, 2);
		Ball(Goal(false) + new Vector3(0f, 2f, 0f), new Vector3(0f, -8f, 0f), 12);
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
		Room.Run("frames 2\n");
		string screen = Room.Screen();
		Assert.True(screen.Contains("OUT FOR"), screen);
		Assert.True(Room.WaitUntil(() => Game.realStadiumState == RealStadiumState.Out, 5), "the out is taken");
		Assert.Equal(Game.realStadiumStateBallPosition.x, Game.ballObjects[0].ballObject.transform.position.x, 1);
		Assert.True(Room.WaitUntil(() => Game.realStadiumState == RealStadiumState.NormalPlay, 15), "back to normal play");
		// over the red end line, last touched by red: a corner for blue
		Game.lastTouchRed = true;
		Ball(new Vector3(7f, 0.3f, -10f), new Vector3(0f, 0f, -15f), 40);
		Assert.Equal(RealStadiumState.CornerWaiting, Game.realStadiumState);
		Room.Run("frames 2\n");
		Assert.Contains("CORNER KICK FOR", Room.Screen());
		Assert.True(Room.WaitUntil(() => Game.realStadiumState == RealStadiumState.Corner, 5), "the corner is taken");
		Assert.Equal(-22.8f, Game.ballObjects[0].ballObject.transform.position.z, 1);
		// a goal is a goal
		Assert.True(Room.WaitUntil(() => Game.realStadiumState == RealStadiumState.NormalPlay, 15), "back to normal play");
		Ball(Goal(false) + new Vector3(0f, 0f, -2f), new Vector3(0f, 0f, 10f));
		Assert.Equal(1, Game.scoreRed);
		AfterGoal();

		// handball: the carried ball is thrown; a foul is a free kick for the other team, the ball on its spot
		PlayOn(84);
		Assert.True(Game.isHandball);
		Shoot(5f, 40);
		Game.SetHandballFoul(new Vector3(2f, 1f, 5f), false);
		Assert.Equal(RealStadiumState.OutWaiting, Game.realStadiumState);
		Room.Run("frames 3\n");
		Assert.Contains("FREE KICK FOR", Room.Screen());
		Assert.True(Room.WaitUntil(() => Game.realStadiumState == RealStadiumState.Out, 5), "the free kick is taken");
		Assert.True(Vector3.Distance(new Vector3(2f, 0.3f, 5f), Game.ballObjects[0].ballObject.transform.position) < 0.2f, "on the spot");

		// zones: a player's zone is set when the player lands; a goal counts and clears the zones
		PlayOn(38);
		Assert.True(Game.isZones);
		Assert.True(Room.WaitUntil(() => Game.localPlayer.isZoneOn, 10), "the zone on landing");
		Ball(Goal(false) + new Vector3(0f, 0f, -2f), new Vector3(0f, 0f, 10f));
		Assert.Equal(1, Game.scoreRed);
		Assert.False(Game.localPlayer.isZoneOn);
		AfterGoal();

		// last man standing: a goal counts, the score goes back to 0:0, and nobody joins a team
		// while playing
		PlayOn(82);
		Assert.True(Game.isLMS);
		Ball(Goal(false) + new Vector3(0f, 0f, -2f), new Vector3(0f, 0f, 10f));
		Assert.True(Game.isAfterGoal);
		Assert.Equal(0, Game.scoreRed);
		Game.ChangeTeamAtHelper(Game.localPlayerIndex, Team.Blue);
		Assert.Equal(Team.Red, Game.localPlayer.team);
		AfterGoal();

		// basketball: the ball down through a hoop's three checkers is worth 2 from inside the
		// circle, 3 from beyond it (where the shot was taken), to the other team
		PlayOn(69);
		Assert.True(Game.isBasketball);
		Vector3 blueHoop = new Vector3(0f, 3f, 13f), redHoop = new Vector3(0f, 3f, -13f);
		// (a ball rolled past a hoop to the court's end scores nothing: its goal is closed)
		Ball(new Vector3(2f, 0.3f, 10f), new Vector3(0f, 0f, 12f), 40);
		Assert.False(Game.isAfterGoal);
		Assert.Equal(0, Game.scoreRed);
		Game.lastBallHeroPosition = blueHoop + new Vector3(0f, -3f, -3f);
		Ball(blueHoop + new Vector3(0f, 1.5f, 0f), new Vector3(0f, -2f, 0f), 40);
		Assert.Equal(2, Game.scoreRed);
		AfterGoal();
		Game.lastBallHeroPosition = Vector3.zero;
		Ball(redHoop + new Vector3(0f, 1.5f, 0f), new Vector3(0f, -2f, 0f), 40);
		Assert.Equal(3, Game.scoreBlue);
		AfterGoal();
		// a shot from the court, 8 before the blue hoop, with the kick key held a second
		Shoot(5f, 60);
		Assert.True(Room.WaitUntil(() => Game.scoreRed == 5, 5), "the shot scores 3: " + Game.scoreRed);
		AfterGoal();

		// penalties: the ball on the spot, back on it when it stops elsewhere; in the blue goal it
		// is red's
		PlayOn(37);
		Vector3 spot = new Vector3(0f, 0.3f, 25.37f);
		Assert.True(Vector3.Distance(spot, Game.ballObjects[0].ballObject.transform.position) < 0.5f, "on the spot");
		Ball(new Vector3(3f, 0.3f, 20f), Vector3.zero, 5);
		Assert.True(Vector3.Distance(spot, Game.ballObjects[0].ballObject.transform.position) < 0.5f, "back on the spot");
		// (and when it flies over the wall behind the goal)
		Ball(spot, new Vector3(0f, 12f, 15f), 90);
		Assert.True(Vector3.Distance(spot, Game.ballObjects[0].ballObject.transform.position) < 0.5f, "back from behind the wall: " + Game.ballObjects[0].ballObject.transform.position);
		Ball(spot, new Vector3(0f, 2f, 15f), 60);
		Assert.Equal(1, Game.scoreRed);
		AfterGoal();

		// one goal: the first touch gives the ball to the other team (a red touch: blue's); out of
		// the fence before the goal it changes hands; the goal is its owner's
		PlayOn(81);
		Assert.True(Game.isOneGoal);
		Assert.Same(Game.goalRed, Game.goalBlue);
		Assert.Equal(Team.None, Game.oneGoalBallOwner);
		Vector3 me = Game.localPlayer.cacheTransform.position;
		Ball(new Vector3(me.x, 0.3f, me.z + 0.6f), Vector3.zero, 5);
		Assert.False(Game.isAtCenter);
		Assert.Equal(Team.Blue, Game.oneGoalBallOwner);
		Ball(new Vector3(0f, 0.3f, 0f), Vector3.zero, 5);
		Assert.Equal(Team.Red, Game.oneGoalBallOwner);
		Ball(Goal(true) + new Vector3(0f, 0f, 3f), new Vector3(0f, 0f, -10f));
		Assert.Equal(1, Game.scoreRed);
		AfterGoal();

		// the cannon fires the ball at the red goal until it scores for blue
		PlayOn(89);
		Assert.True(Room.WaitUntil(() => Game.scoreBlue >= 1, 30), "the cannon scores");
		AfterGoal();

		// racing: a lap (finish, 2, 3, checkpoint, 2, 3, finish), driven with W and the mouse round the
		// track's island, is the racer's goal; the speed shown follows the car; at the score limit the
		// racer has finished, goes to the spectators and the race ends
		PlayOn(46);
		Assert.True(Game.isRacing);
		Room.Run("hold W\nframes 60\n");
		Assert.Contains(Room.Screen().Split('\n'), l => l.EndsWith(" km/h") && !l.EndsWith(" 0 km/h"));
		Vector2[] round = { new Vector2(87.75f, 40f), new Vector2(127.75f, 40f), new Vector2(127.75f, -40f), new Vector2(87.75f, -40f), new Vector2(87.75f, 40f) };
		for (int i = 0, next = 0; i < 2000 && next < round.Length && Game.localPlayer.afterFinishTimer < 0f; i++) {
			Vector3 car = Game.localPlayer.cacheTransform.position;
			if (Vector2.Distance(new Vector2(car.x, car.z), round[next]) < 6f)
				next++;
			else {
				float yaw = Mathf.Atan2(round[next].x - car.x, round[next].y - car.z) * Mathf.Rad2Deg;
				float turn = Mathf.Clamp(Mathf.DeltaAngle(PredictionManager.instance.lastRotationY, yaw) / GlobalManager.instance.mouseSpeed, -1f, 1f);
				Room.Run("mouse " + turn.ToString(System.Globalization.CultureInfo.InvariantCulture) + " 0\nframes 5\n");
			}
		}
		Room.Run("release W\nmouse 0 0\n");
		Assert.True(Game.localPlayer.afterFinishTimer >= 0f, "the racer has finished at " + Game.localPlayer.cacheTransform.position);
		Assert.True(Room.WaitUntil(() => Game.isAfterGame, 10), "the race ends");
		Assert.Equal(Team.Spec, Game.localPlayer.team);

		// battle royale: the ball knocks out whoever it touches; the last one standing wins
		Game.ChangeTeamAt(Game.localPlayerIndex, Team.Red);
		Game.StartCoroutine(Game.AddBot(Team.Blue, "Joe", FieldPosition.DF, 7, 29, 161));
		Assert.True(Room.WaitUntil(() => Game.players.Count(p => p.exist) == 2, 10), "the bot");
		PlayOn(85);
		Assert.True(Game.isRoyale);
		CPlayer bot = Game.players.First(p => p.exist && p.basPlayer.rank == Rank.Bot);
		Vector3 at = bot.cacheTransform.position;
		Ball(new Vector3(at.x - 1.5f, 0.3f, at.z), new Vector3(7f, 0f, 0f), 20);
		Assert.Equal(Team.Spec, bot.team);
		Assert.True(Room.WaitUntil(() => Game.isAfterGame, 10), "the royale ends");
		Assert.Equal(Game.localPlayer.nick, Game.royaleWinnerName);
	}

	[Fact]
	public void SpectatorCameraFollowsThePlayersInTurn()
	{
		Room.Start();
		Room.Run("click PLAY VS BOTS\n");
		Assert.True(Room.WaitUntil(() => Game != null && Game.players != null && Game.players.Count(p => p.exist && p.basPlayer.rank == Rank.Bot) == 5, 30), "bots");
		Assert.True(Game.ChangeTeamAt(Game.localPlayerIndex, Team.Spec));
		Room.Run("frames 10\n");
		int[] onTeams = Enumerable.Range(0, Game.players.Length).Where(i => Game.players[i].exist && (Game.players[i].team == Team.Red || Game.players[i].team == Team.Blue)).ToArray();
		Assert.Equal(5, onTeams.Length);

		// the auto camera off (its button), then M: follow a player; the right and left keys go
		// through the players, round
		if (Game.isAutoCamera)
			Room.Run("key Escape\nframes 3\nclick Auto Camera: ON\nframes 3\nkey Escape\nframes 3\n");
		Assert.False(Game.isAutoCamera, Room.Screen());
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
		Room.Start();
		// the player founds a team and shows its tag (the account's team and user panel calls)
		BASManager bas = BASManager.instance;
		string tag = "m" + System.Random.Shared.Next(1000, 9999);
		bas.StartCoroutine(bas.CreateTeam(tag, tag, "Team " + tag));
		Assert.True(Room.WaitUntil(() => bas.createTeamFinishStatus == CreateTeamFinishStatus.OK, 10), "team: " + bas.createTeamFinishStatus);
		bas.StartCoroutine(bas.UpdateUserPanelInfo(bas.basPlayer.nickColors, tag));
		Assert.True(Room.WaitUntil(() => bas.basPlayer.currentTagColors == tag, 10), "tag: " + bas.updateUserPanelInfoFinishStatus);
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
		string login = Host();
		using (JoinedGame guest = new JoinedGame()) {
			guest.Join(login);
			// the host: menu, the ball's "...", Editor, Random, OK (the first "..." on an admin's
			// menu is the stadium's: the ball's is opened as its button does)
			if (!Game.isMenuOpened)
				Room.Run("key Escape\nframes 3\n");
			Game.menuGameComponent.changeBall = true;
			string shown = Room.Run("frames 3\nscreen\nclick Editor\nframes 3\nscreen\nclick Random\nframes 3\n");
			// the preview ball shows the edited ball
			Material[] preview = Game.ballEditorBallComponent.GetComponent<Renderer>().sharedMaterials;
			Assert.Equal(Game.ballEditorColor1, preview[0].color);
			Assert.Same(Game.ballEditorTextures[Game.ballEditorTextureIndex2], preview[1].mainTexture);
			Room.Run("click OK\nframes 3\n");
			Assert.True(Game.editBallString.Length == Game.ballStringLength, shown);
			Assert.True(Game.StringToEditBall(Game.editBallString));
			// the guest has the look: its ball editor offers the "Current" ball
			guest.Both(1);
			// (its menu is open: Join leaves it open)
			guest.Send("click ...\nwait 0.3\nclick Editor\nwait 0.3\n");
			string seen = string.Empty;
			for (int i = 0; i < 30 && !seen.Contains("Current"); i++) {
				guest.Send("wait 0.1\nscreen\n");
				Room.Run("wait 0.1\n");
				seen += guest.Take();
			}
			Assert.True(seen.Contains("Current"), "the look at the guest: " + seen);
		}
	}
}
