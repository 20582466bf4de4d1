using UnityEngine;
using System;

// GameManager's per-frame loop, the local player's controls, the shields and the first-run help window.
public partial class GameManager : MonoBehaviour {
	// Seconds of the match phases the loop runs (the fields hold the running timers).
	const float afterGoalReplayStart = 2f;		// after a goal: the after-goal replay starts ...
	const float afterGoalReplaySeconds = 5f;	// ... showing these last seconds before the goal
	const float afterGoalMax = 9f;				// back to the centre at the latest after this
	const float afterGameDuration = 8f;			// after the game: back to warmup
	const float timeSyncInterval = 5f;			// the server sends the clock ("T")
	const float shirtsSyncInterval = 60f;		// and the team shirts ("B")
	const float pingSyncInterval = 2f;			// and the pings ("A2"/"A3")
	const float masterServerInterval = 30f;	// a hosted room re-registers at the master server
	const float botStartGameDelay = 3f;		// a bot game starts once its bots have joined
	const float dedicatedWarmupDuration = 60f;	// a dedicated room starts after this warmup
	const float afkKickTime = 180f;			// a dedicated server kicks a player idle this long
	const float raceFinishedDuration = 3f;		// a racer who finished goes to the spectators
	const float royaleShrinkSpeed = 0.5f;		// battle royale: metres a second the circle shrinks
	const float royaleMinRadius = 4f;

	float fpsTimer;
	int fpsFrames;
	int environmentStadiumIndex = -1;
	bool afterGoalReplayStarted;

	// The server connection of a client (its first and only connection).
	NetworkPlayer network {
		get { return Network.connections.Length > 0 ? Network.connections[0] : Network.player; }
	}

	public virtual void Update()
	{
		// Unscaled time since the last frame: the timers below and NetworkManager/StatsManager run on it.
		delta = Time.unscaledTime - lastUnscaledTime;
		if (delta < 0f)
			delta = 0f;
		lastUnscaledTime = Time.unscaledTime;
		lastRealtimeSinceStartup = Time.realtimeSinceStartup;
		StaticVariables.delta = delta;
		timeTime += delta;
		PredictionManager.instance.unscaledTime += delta;
		fpsTimer += delta;
		fpsFrames++;
		if (fpsTimer >= 1f) {
			lastAverageFps = fpsFrames / fpsTimer;
			fpsTimer = 0f;
			fpsFrames = 0;
		}
		if (players == null)
			return;
		// The local player: the first of this connection that is not a bot (a replay sets its own).
		if (!ReplayManager.instance.isPlaying) {
			localPlayerIndex = -1;
			for (int i = 0; i < players.Length && localPlayerIndex < 0; i++)
				if (players[i].exist && players[i].networkPlayer == Network.player && players[i].basPlayer.rank != Rank.Bot)
					localPlayerIndex = i;
			localPlayer = localPlayerIndex >= 0 ? players[localPlayerIndex] : null;
		}

		bool authority = !Network.isClient && !ReplayManager.instance.isPlaying;
		float gameDelta = isPaused ? 0f : delta;

		UpdateTimers(gameDelta);
		ClosestService();
		if (!GlobalManager.instance.isDedicated) {
			GameChatOutputService();
			LocalKeys();
			LocalPlayerControls();
		}
		CountdownService(authority);
		ClockService(authority, gameDelta);
		AfterGoalService(authority, gameDelta);
		AfterGameService(authority);
		PauseService(authority);
		if (authority) {
			VoteService();
			DedicatedService();
			RoyaleService(gameDelta);
			RaceService();
			BotGameService();
		}
		if (Network.isServer)
			ServerSyncService();
		if (isZones)
			ZoneStadiumUpdate();
		if (!GlobalManager.instance.isDedicated) {
			ServiceGroundMarks();
			if (currentStadiumObject && (prevGroundType != GlobalManager.instance.groundType || prevWeather != GlobalManager.instance.weather || prevDayTime != (int)dayTime || environmentStadiumIndex != currentStadiumIndex)) {
				prevGroundType = GlobalManager.instance.groundType;
				prevWeather = GlobalManager.instance.weather;
				prevDayTime = (int)dayTime;
				environmentStadiumIndex = currentStadiumIndex;
				SetEnvironment(prevGroundType, prevWeather, prevDayTime);
			}
		}
		// FindTeamName answers from a shared cache; the team names are copied from it twice a second.
		findNameTimer += delta;
		if (findNameTimer >= 0.5f || string.IsNullOrEmpty(redNameInfo.name)) {
			findNameTimer = 0f;
			// the HUD's names are plain (its styles colour them); the *NameColors keep the colour codes
			TeamNameInfo info = FindTeamName(Team.Red);
			redNameInfo.name = StaticVariables.ColorsToHTML(info.name, true);
			redNameInfo.isRealTag = info.isRealTag;
			redNameColors = info.name;
			info = FindTeamName(Team.Blue);
			blueNameInfo.name = StaticVariables.ColorsToHTML(info.name, true);
			blueNameInfo.isRealTag = info.isRealTag;
			blueNameColors = info.name;
		}
	}

	// The timers that only count: the HUD, the tutorial and the modes read them.
	void UpdateTimers(float gameDelta)
	{
		if (gameStatus == GameStatus.Play && goTimer < StaticVariables.goDuration)
			goTimer += gameDelta;
		if (afterGoalShowLabelsTimer >= 0f)
			afterGoalShowLabelsTimer += gameDelta;
		if (afterGoalShowLabelsTimer >= StaticVariables.afterGoalShowLabelsTime)
			afterGoalShowLabelsTimer = -1f;
		if (rankPointsTimer >= 0f)
			rankPointsTimer += delta;
		if (rankingBetweenGamesTimer >= 0f)
			rankingBetweenGamesTimer += delta;
		if (editBallNameTimer >= 0f)
			editBallNameTimer += delta;
		replayMarkerInfoTimer += delta;
		hideEffectsInfoTimer += delta;
		speedometerTimer += delta;
		royaleBallChangeTimer += gameDelta;
		hbTouchTimer += gameDelta;
		prevLastTouchTime += gameDelta;
		if (gameStatus == GameStatus.Play && !isAfterGame)
			gameplayTimer += gameDelta;
		if (goalRedVibrationTime > 0f) {
			goalRedVibrationTime -= delta;
			goalRedVibrationStrengthSin = goalRedVibrationStrength * Mathf.Sin(goalRedVibrationTime * 60f);
			if (goalRedVibrationTime <= 0f)
				goalRedVibrationStrength = goalRedVibrationStrengthSin = 0f;
		}
		if (goalBlueVibrationTime > 0f) {
			goalBlueVibrationTime -= delta;
			goalBlueVibrationStrengthSin = goalBlueVibrationStrength * Mathf.Sin(goalBlueVibrationTime * 60f);
			if (goalBlueVibrationTime <= 0f)
				goalBlueVibrationStrength = goalBlueVibrationStrengthSin = 0f;
		}
		if (morphFactor < 1f)
			morphFactor = Mathf.Min(1f, morphFactor + delta / morphTime);
		for (int i = 0; i < players.Length; i++) {
			if (!players[i].exist)
				continue;
			players[i].voteTimer += delta;
			players[i].isReadyTimer += delta;
			players[i].teamJoinTimer += delta;
		}
		// The tutorial's timers.
		if (GlobalManager.instance.isTutorial) {
			if (tutorialPhase != TutorialPhase.Finished)
				tutorialTimer += delta;
			tutorialHitTimer += delta;
			tutorialNiceTimer += delta;
			if (tutorialFinishedTimer >= 0f)
				tutorialFinishedTimer += delta;
		}
		if (isAtCenter)
			isAtCenterTimer += gameDelta;
		else
			isAtCenterTimer = 0f;
	}

	// The keys that are read nowhere else: pause, menu, chat, team chat and the emotion.
	void LocalKeys()
	{
		if (ReplayManager.instance.isPlaying || localPlayer == null || !localPlayer.exist)
			return;
		if (isGameChatOpened)
			return;
		if (GlobalManager.instance.GetKeyUp(Keys.ShowMenu) && StatsManager.instance.showStats == 0)
			StartCoroutine(SetMenu(!isMenuOpened, MenuGameState.Main));
		if (isMenuOpened)
			return;
		if (GlobalManager.instance.GetKeyDown(Keys.Pause))
			PauseHelper();
		// The chat opens when its key goes up, so the Return that opens it does not close it at once.
		if (GlobalManager.instance.GetKeyUp(Keys.Chat) || GlobalManager.instance.GetKeyUp(Keys.TeamChat)) {
			isGameChatOpened = true;
			setMessageFieldFocus = true;
			chatArchiveInputCurrent = 0;
			gameChatInput = GlobalManager.instance.GetKeyUp(Keys.TeamChat) ? "/t " : string.Empty;
		}
		if (GlobalManager.instance.GetKeyDown(Keys.Emotion) && (localPlayer.team == Team.Red || localPlayer.team == Team.Blue)) {
			int emotionID = localPlayer.basPlayer.currentEmotionID;
			if (emotionID >= 0 && ShopManager.instance.PlayerHasItem(localPlayerIndex, emotionID)) {
				if (Network.isClient)
					NetworkManager.instance.networkView1.RPC("AQ", RPCMode.Server, emotionID);
				else {
					ShopManager.instance.StartEmotion(localPlayerIndex, emotionID);
					if (Network.isServer)
						NetworkManager.instance.networkView2.RPC("AP", RPCMode.Others, localPlayerIndex, emotionID);
				}
			}
		}
	}

	/// <summary>
	/// Reads the local player's keys and mouse into its HeroController as HeroBot drives a bot's:
	/// directly on the host, through PredictionManager's input buffer on a client. Holding the kick
	/// key charges the kick bar; letting it go kicks with the charged power, the curve of the curve
	/// keys and, with the vertical key, a vertical kick (a short click of it is the switch kick).
	/// </summary>
	void LocalPlayerControls()
	{
		HeroController hero = localPlayer != null && localPlayer.exist && localPlayer.@object ? localPlayer.heroControllerComponent : null;
		if (!hero || ReplayManager.instance.isPlaying || (localPlayer.team != Team.Red && localPlayer.team != Team.Blue)) {
			showKickBar = false;
			return;
		}
		bool control = !isMenuOpened && !isGameChatOpened && !isPaused && !ReplayAGManager.instance.isPlaying && gameStatus != GameStatus.Countdown;
		int horizontal = 0;
		int vertical = 0;
		ButtonState jump = ButtonState.Up;
		bool boost = false;
		float mouseX = 0f;
		float mouseY = 0f;
		if (control) {
			float h = GlobalManager.instance.GetKeyAxis(KeyAxis.Horizontal);
			float v = GlobalManager.instance.GetKeyAxis(KeyAxis.Vertical);
			horizontal = h > 0.1f ? 1 : (h < -0.1f ? -1 : 0);
			vertical = v > 0.1f ? 1 : (v < -0.1f ? -1 : 0);
			if (GlobalManager.instance.GetKey(Keys.Jump))
				jump = ButtonState.Pressed;
			boost = GlobalManager.instance.GetKey(Keys.Sprint);
			mouseX = GlobalManager.instance.GetMouseGamepadAxisRaw(MouseAxis.X);
			mouseY = GlobalManager.instance.GetMouseGamepadAxisRaw(MouseAxis.Y);
			if (horizontal != 0 || vertical != 0 || jump != ButtonState.Up)
				localPlayer.afkTimer = 0f;
		}
		// The yaw goes on from the last one (the spawn's at a reset: CPlayer, StartNewGame).
		float rotationY = PredictionManager.instance.lastRotationY + GlobalManager.instance.mouseSpeed * mouseX * StaticVariables.sensitivityFactor;
		rotationY = Mathf.Repeat(rotationY, 360f);
		PredictionManager.instance.lastRotationY = rotationY;

		// The kick bar.
		float kick = 0f;
		float curve = 0f;
		if (control && !isRacing && !isRoyale && GlobalManager.instance.GetKey(Keys.Kick)) {
			if (!showKickBar) {
				showKickBar = true;
				kickBarTimer = 0f;
				kickPower = 0f;
			}
			kickBarTimer += delta;
			float powerMax = currentBallIndex >= 0 && StaticVariables.balls[currentBallIndex] == "Intergalactic Ball" ? StaticVariables.kickPowerMaxGlueBall : StaticVariables.kickPowerMax;
			kickPower = Mathf.Min(kickPower + StaticVariables.kickPowerIncrease * delta, powerMax);
			float curveMax = StaticVariables.kickCurvePowerMax + StaticVariables.kickCurvePowerBottomEdge;
			kickCurvePower = GlobalManager.instance.GetKey(Keys.CurveRight) ? curveMax : (GlobalManager.instance.GetKey(Keys.CurveLeft) ? -curveMax : 0f);
			drawVerticalArrow = GlobalManager.instance.GetKey(Keys.VerticalKick);
			if (GlobalManager.instance.GetKey(Keys.KickCancel)) {
				showKickBar = false;
				kickPower = 0f;
				kickCurvePower = 0f;
				drawVerticalArrow = false;
			}
		}
		else if (showKickBar) {
			showKickBar = false;
			if (control) {
				kick = drawVerticalArrow ? -kickPower : kickPower;
				curve = kickCurvePower;
			}
			kickPower = 0f;
			kickCurvePower = 0f;
			drawVerticalArrow = false;
			localPlayer.afkTimer = 0f;
		}

		if (Network.isClient) {
			NetworkInputExchange exchange = localPlayer.@object.GetComponent<NetworkInputExchange>();
			if (exchange)
				exchange.kickIncrease = showKickBar;
			hero.inputMouseY = mouseY;
			hero.rotationY = rotationY;
			Vector3[] balls = new Vector3[StaticVariables.ballObjectsMax];
			for (int i = 0; i < currentBallsCount && i < balls.Length; i++)
				if (ballObjects[i].ballObject)
					balls[i] = ballObjects[i].ballObjectTransform.position;
			bool spectating = !PredictionManager.instance.usePrediction;
			PredictionManager.instance.AddLocalPlayerInput(horizontal, vertical, rotationY, jump, boost, kick, curve, false, balls, kick != 0f && !spectating, localPlayer.cacheTransform.position, 0);
			// a new input is ready: NetworkInputExchange sends it once
			PredictionManager.instance.inputSent = false;
			if (spectating) {
				hero.inputHorizontal = horizontal;
				hero.inputVertical = vertical;
			}
		}
		else {
			hero.inputHorizontal = horizontal;
			hero.inputVertical = vertical;
			hero.inputJump = jump;
			hero.inputBoost = boost;
			hero.inputMouseX = mouseX;
			hero.inputMouseY = mouseY;
			hero.rotationY = rotationY;
			hero.useRotationY = true;
			if (kick != 0f)
				hero.KickNow(kick, curve, false);
		}
	}

	// Countdown to play: the server (or the offline host) starts the match when it ends.
	void CountdownService(bool authority)
	{
		if (gameStatus != GameStatus.Countdown)
			return;
		countdownTimer += delta;
		if (authority && countdownTimer >= StaticVariables.countdownDuration)
			StartAndSend(GameStatus.Play);
	}

	// StartNewGame here and, on the server, RPC "K" to the others.
	void StartAndSend(GameStatus status)
	{
		StartNewGame(-1, currentStadiumIndex, scoreLimit, timeLimit, useOvertime, status, 0f, dayTime);
		if (Network.isServer)
			NetworkManager.instance.networkView2.RPC("K", RPCMode.Others, -1, currentStadiumIndex, scoreLimit, timeLimit, useOvertime, (int)status, 0f, (int)dayTime);
	}

	/// <summary>
	/// The match clock runs while playing, not paused and not waiting at the centre or after a
	/// goal. At the time limit a tie goes to overtime (when used); otherwise the game ends.
	/// </summary>
	void ClockService(bool authority, float gameDelta)
	{
		if (gameStatus != GameStatus.Play || isAfterGame || isAfterGoal || ReplayManager.instance.isPlaying)
			return;
		if (isAtCenter && !isRacing && !isRoyale)
			return;
		time += gameDelta;
		// the players' time, possession and possessions run with the clock
		StatsManager.instance.IncreasePlayersTime(gameDelta);
		if (!authority || timeLimit <= 0 || isOvertime || time < timeLimit * 60f)
			return;
		if (scoreRed == scoreBlue && useOvertime && !isRacing) {
			isOvertime = true;
			if (Network.isServer)
				AddCommandToChatAtServer("^0Overtime!");
			SyncScores();
			SyncTime();
		}
		else
			EndGame();
	}

	// The end of a game by time or by the last one standing: the winner line, the man of the match and the stats.
	void EndGame()
	{
		isAfterGame = true;
		afterGameTimer = 0f;
		if (Network.isServer) {
			if (isRoyale)
				AddCommandToChatAtServer("^7Winner:^0 " + royaleWinnerName);
			else if (scoreRed > scoreBlue)
				AddCommandToChatAtServer("^1Red Wins!");
			else if (scoreRed < scoreBlue)
				AddCommandToChatAtServer("^3Blue Wins!");
			else
				AddCommandToChatAtServer("^0Tie!");
			if (!isRoyale)
				StartCoroutine(AddToChatManOfTheMatch());
		}
		StatsManager.instance.EndGame();
		StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.soundWhistleGameEnd, Vector3.zero, 1f));
		if (Network.isServer)
			NetworkManager.instance.networkView2.RPC("U", RPCMode.Others, (int)AudioSoundCode.SoundWhistleGameEnd, Vector3.zero, 1f);
		SyncScores();
		SyncTime();
	}

	// After a goal: the after-goal replay, then back to the centre with the blocker.
	void AfterGoalService(bool authority, float gameDelta)
	{
		if (!isAfterGoal || isAfterGame || gameStatus != GameStatus.Play) {
			afterGoalReplayStarted = false;
			return;
		}
		afterGoalTimer += gameDelta;
		if (afterGoalTimer < afterGoalReplayStart || !authority)
			return;
		if (!afterGoalReplayStarted) {
			afterGoalReplayStarted = true;
			if (!GlobalManager.instance.isDedicated && !isRacing)
				ReplayAGManager.instance.StartPlayingFromPast(afterGoalReplaySeconds);
		}
		if (ReplayAGManager.instance.isPlaying && afterGoalTimer < afterGoalMax)
			return;
		if (ReplayAGManager.instance.isPlaying)
			ReplayAGManager.instance.StopPlaying();
		afterGoalReplayStarted = false;
		StartAndSend(GameStatus.Play);
		isAfterGoal = false;
		afterGoalTimer = 0f;
		isAtCenter = !isRacing && !isRoyale;
		scorerIndex = -1;
		currentGoalMessage = string.Empty;
		if (blocker && isAtCenter)
			blocker.SetActiveRecursively(true);
		SyncScores();
		SyncTime();
	}

	// After the game: the stats screen and back to warmup (a player who chose to leave goes).
	void AfterGameService(bool authority)
	{
		if (!isAfterGame || gameStatus != GameStatus.Play) {
			afterGameTimer = 0f;
			return;
		}
		afterGameTimer += delta;
		if (afterGameTimer < afterGameDuration)
			return;
		afterGameTimer = 0f;
		if (!GlobalManager.instance.isDedicated && !isMenuOpened && StatsManager.instance.showStats == 0) {
			StatsManager.instance.ShowStats(1);
			StatsManager.instance.showPlayer = -2;
		}
		if (leave && Network.isClient) {
			Network.Disconnect();
			return;
		}
		if (authority)
			StartAndSend(GameStatus.Warmup);
	}

	// The pause countdown: at its end the game goes on.
	void PauseService(bool authority)
	{
		if (!isPaused || pauseCountdownTimer < 0f)
			return;
		pauseCountdownTimer += delta;
		if (pauseCountdownTimer >= StaticVariables.pauseCountdownDuration) {
			isPaused = false;
			if (authority)
				SetPause(false, pausedPlayerIndex, pauseCountdownTimer);
		}
	}

	// A vote runs voteDuration seconds; the server tells the others its count and then fails it.
	void VoteService()
	{
		if (currentVoteType == VoteType.None)
			return;
		float before = currentVoteTimer;
		currentVoteTimer += delta;
		if (Network.isServer && (int)before != (int)currentVoteTimer)
			NetworkManager.instance.networkView2.RPC("A7", RPCMode.Others, voteYesCount, voteNoCount, currentVoteTimer);
		if (currentVoteTimer >= StaticVariables.voteDuration)
			StartVote(-1, VoteType.None, 0);
	}

	// A dedicated server: warmup auto-start, ban expiry and the AFK kick.
	void DedicatedService()
	{
		for (int i = banListTimer.length - 1; i >= 0; i--) {
			CFloat left = banListTimer[i] as CFloat;
			if (left == null || left.value < 0f)
				continue;
			left.value -= delta;
			if (left.value <= 0f) {
				banList.RemoveAt(i);
				banListTimer.RemoveAt(i);
			}
		}
		RankedService();
		if (!GlobalManager.instance.isDedicated)
			return;
		int red = CountPlayers(Team.Red);
		int blue = CountPlayers(Team.Blue);
		if (gameStatus == GameStatus.Warmup && currentVoteType == VoteType.None && !isRanking && red > 0 && blue > 0) {
			bool allReady = true;
			for (int i = 0; i < players.Length; i++)
				if (players[i].exist && (players[i].team == Team.Red || players[i].team == Team.Blue) && !players[i].isReady)
					allReady = false;
			dedicatedWarmupTimer += delta;
			if (allReady || dedicatedWarmupTimer >= dedicatedWarmupDuration) {
				dedicatedWarmupTimer = 0f;
				StartAndSend(GameStatus.Countdown);
			}
		}
		else
			dedicatedWarmupTimer = 0f;
		if (gameStatus == GameStatus.Play && !isPaused && !isAfterGame) {
			for (int i = 1; i < players.Length; i++) {
				if (!players[i].exist || (players[i].team != Team.Red && players[i].team != Team.Blue))
					continue;
				players[i].afkTimer += delta;
				if (players[i].afkTimer >= afkKickTime) {
					players[i].afkTimer = 0f;
					AddCommandToChatAtServerHelper(players[i].nick, "^0 was kicked for being away", true);
					KickAt(i);
				}
			}
		}
	}

	// Battle royale: the circle shrinks while playing; the last player standing wins.
	void RoyaleService(float gameDelta)
	{
		if (!isRoyale)
			return;
		if (gameStatus == GameStatus.Warmup && GlobalManager.instance.isDedicated && CountPlayers(Team.Red) + CountPlayers(Team.Blue) >= 2) {
			dedicatedRoyaleStartTimer += delta;
			if (dedicatedRoyaleStartTimer >= dedicatedWarmupDuration) {
				dedicatedRoyaleStartTimer = 0f;
				StartAndSend(GameStatus.Countdown);
			}
		}
		if (gameStatus != GameStatus.Play || isAfterGame)
			return;
		currentRoyaleRadius = Mathf.Max(royaleMinRadius, currentRoyaleRadius - (royaleShrinkSpeed + royaleScaleMinus) * gameDelta);
		if (royaleBorder)
			royaleBorder.transform.localScale = Vector3.one * (currentRoyaleRadius / StaticVariables.maxRoyaleRadius);
		alive = 0;
		int last = -1;
		for (int i = 0; i < players.Length; i++)
			if (players[i].exist && (players[i].team == Team.Red || players[i].team == Team.Blue)) {
				alive++;
				last = i;
			}
		if (alive <= 1 && CountPlayers(Team.Spec) > 0) {
			royaleWinnerName = last >= 0 ? players[last].nick : string.Empty;
			royaleWin = last >= 0 && last == localPlayerIndex;
			EndGame();
		}
	}

	// Racing: a racer who finished goes to the spectators after a while; the race ends when none is left.
	void RaceService()
	{
		if (!isRacing || gameStatus != GameStatus.Play || isAfterGame)
			return;
		bool racing = false;
		for (int i = 0; i < players.Length; i++) {
			if (!players[i].exist || (players[i].team != Team.Red && players[i].team != Team.Blue))
				continue;
			if (players[i].afterFinishTimer < 0f) {
				racing = true;
				continue;
			}
			players[i].afterFinishTimer += delta;
			if (players[i].afterFinishTimer >= raceFinishedDuration) {
				ChangeTeamAt(i, Team.Spec);
				if (Network.isServer)
					NetworkManager.instance.networkView2.RPC("O", RPCMode.Others, i, (int)Team.Spec);
			}
			else
				racing = true;
		}
		if (!racing && CountPlayers(Team.Spec) > 0)
			EndGame();
	}

	// A bot game starts its match once the bots have joined.
	void BotGameService()
	{
		if (!GlobalManager.instance.isBotGame || botStartGameTimer < 0f)
			return;
		botStartGameTimer += delta;
		if (botStartGameTimer >= botStartGameDelay && gameStatus == GameStatus.Warmup) {
			botStartGameTimer = -1f;
			StartAndSend(GameStatus.Countdown);
		}
	}

	// The server's periodic work: the clock, the shirts, the pings and the master server.
	void ServerSyncService()
	{
		timeSyncTimer += delta;
		if (timeSyncTimer >= timeSyncInterval) {
			timeSyncTimer = 0f;
			if (gameStatus == GameStatus.Play)
				SyncTime();
		}
		shirtsSyncTimer += delta;
		if (shirtsSyncTimer >= shirtsSyncInterval) {
			shirtsSyncTimer = 0f;
			StartCoroutine(SyncShirts());
		}
		pingSyncTimer += delta;
		if (pingSyncTimer >= pingSyncInterval) {
			pingSyncTimer = 0f;
			int count = 0;
			for (int i = 0; i < players.Length; i++)
				if (players[i].exist) {
					if (players[i].networkPlayer != Network.player)
						players[i].ping = Network.GetAveragePing(players[i].networkPlayer);
					count++;
				}
			byte[] pings = new byte[count * 2];
			int index = 0;
			for (int i = 0; i < players.Length; i++)
				if (players[i].exist) {
					int ping = Mathf.Clamp(players[i].ping, 0, 65535);
					pings[index] = (byte)(ping / 256);
					pings[index + 1] = (byte)(ping % 256);
					index += 2;
				}
			NetworkManager.instance.networkView2.RPC("A3", RPCMode.Others, pings);
		}
		masterServerTimer += delta;
		if (masterServerTimer >= masterServerInterval) {
			masterServerTimer = 0f;
			StartCoroutine(StaticVariables.RegisterServerAtMasterServer());
		}
	}

	/// <summary>
	/// Pushes the players of a team (every team for Team.None) out of a circle around center.
	/// </summary>
	public virtual void Shield(Vector3 center, float radius, Team team)
	{
		if (Network.isClient || ReplayManager.instance.isPlaying)
			return;
		for (int i = 0; i < players.Length; i++) {
			if (!players[i].exist || !players[i].@object || (players[i].team != Team.Red && players[i].team != Team.Blue))
				continue;
			if (team != Team.None && players[i].team != team)
				continue;
			Vector3 position = players[i].@object.transform.position;
			Vector3 away = new Vector3(position.x - center.x, 0f, position.z - center.z);
			float distance = away.magnitude;
			if (distance >= radius)
				continue;
			// A player standing on the centre is sent back toward the own goal.
			if (distance < 0.001f)
				away = new Vector3(0f, 0f, players[i].team == Team.Blue ? 1f : -1f);
			Vector3 edge = center + away.normalized * radius;
			players[i].@object.transform.position = new Vector3(edge.x, position.y, edge.z);
		}
	}

	/// <summary>
	/// Keeps the players of a team (every team for Team.None) inside a circle around center.
	/// </summary>
	public virtual void ReverseShield(Vector3 center, float radius, Team team)
	{
		if (Network.isClient || ReplayManager.instance.isPlaying)
			return;
		for (int i = 0; i < players.Length; i++) {
			if (!players[i].exist || !players[i].@object || (players[i].team != Team.Red && players[i].team != Team.Blue))
				continue;
			if (team != Team.None && players[i].team != team)
				continue;
			Vector3 position = players[i].@object.transform.position;
			Vector3 away = new Vector3(position.x - center.x, 0f, position.z - center.z);
			if (away.magnitude <= radius)
				continue;
			Vector3 edge = center + away.normalized * radius;
			players[i].@object.transform.position = new Vector3(edge.x, position.y, edge.z);
		}
	}

	/// <summary>
	/// The first-run window with the controls (helpControl) and the keys; OK closes it for good.
	/// </summary>
	public virtual void FirstHelpWindow()
	{
		Rect rect = new Rect(Screen.width * 0.5f - 320f, Screen.height * 0.5f - 240f, 640f, 480f);
		GUI.Box(rect, string.Empty);
		GUILayout.BeginArea(new Rect(rect.x + 10f, rect.y + 10f, rect.width - 20f, rect.height - 20f));
		GUILayout.Label("CONTROLS", "LabelBigWhite");
		GUILayout.Label(new GUIContent(helpControl));
		GUILayout.Label("Move: " + GlobalManager.instance.GetBetterKeyName(Keys.MoveForward, false, true) + ", " + GlobalManager.instance.GetBetterKeyName(Keys.MoveLeft, false, true) + ", " + GlobalManager.instance.GetBetterKeyName(Keys.MoveBack, false, true) + ", " + GlobalManager.instance.GetBetterKeyName(Keys.MoveRight, false, true));
		GUILayout.Label("Jump: " + GlobalManager.instance.GetBetterKeyName(Keys.Jump, false, true) + "   Sprint: " + GlobalManager.instance.GetBetterKeyName(Keys.Sprint, false, true));
		GUILayout.Label("Kick (hold to charge): " + GlobalManager.instance.GetBetterKeyName(Keys.Kick, false, true) + "   Curve: " + GlobalManager.instance.GetBetterKeyName(Keys.CurveLeft, false, true) + " / " + GlobalManager.instance.GetBetterKeyName(Keys.CurveRight, false, true) + "   Vertical: " + GlobalManager.instance.GetBetterKeyName(Keys.VerticalKick, false, true));
		GUILayout.Label("Menu: " + GlobalManager.instance.GetBetterKeyName(Keys.ShowMenu, false, true) + "   Chat: " + GlobalManager.instance.GetBetterKeyName(Keys.Chat, false, true) + "   Pause: " + GlobalManager.instance.GetBetterKeyName(Keys.Pause, false, true));
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("OK", GUILayout.Height(35f)))
			showFirstHelp = false;
		GUILayout.EndArea();
	}
}
