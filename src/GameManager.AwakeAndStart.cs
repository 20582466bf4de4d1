/*
 * Builds and starts the match manager. The constructor sets default field values. Awake creates
 * the pooled objects and the per-mode resources, and Start sets the match modes, creates the
 * player and chat arrays, starts a new game when this instance is the authority, and places the
 * balls. Most branches depend on the same shared flags: GlobalManager's dedicated, tutorial and
 * bot-game settings, Network.isClient/isServer and ReplayManager.isPlaying. Start uses arrays that
 * Awake allocates, such as ballObjects, so Awake must run first. Hero models are taken from a
 * fixed pool with GetFirstUnusedHeroModelObject and returned with SetHeroModelAsUnused.
 */
using UnityEngine;
using System;

public partial class GameManager : MonoBehaviour{
	/// <summary>
	/// Gives every field its starting value before Awake runs. Most index fields start at -1,
	/// meaning "no index yet", and most text fields start as empty strings rather than null.
	/// </summary>
	public GameManager() {
		groundMarksPoolIndex = -1;
		groundMarksPoolIndexHero = -1;
		gameStatus = GameStatus.None;
		// Starts 10 above goDuration, so the timer begins outside the 0..goDuration range.
		goTimer = StaticVariables.goDuration + 10;
		localPlayerIndex = -1;
		currentStadiumIndex = -1;
		currentBallIndex = -1;
		useOvertime = true;
		editBallString = string.Empty;
		editBallName = string.Empty;
		isWarmup = true;
		currentBallsCount = 1;
		pauseCountdownTimer = StaticVariables.pauseCountdownDuration;
		disconnectedMessage = string.Empty;
		gameChatInput = string.Empty;
		lastTouchPlayerRedName = string.Empty;
		lastTouchPlayerBlueName = string.Empty;
		scorerName = string.Empty;
		// -999 differs from the value 3 that Start gives isAutoLook, so the two cannot match until
		// one is updated.
		prevIsAutoLook = -999;
		followNumber = -1;
		isAutoCamera = true;
		autoCameraState = AutoCameraState.Start;
		autoCameraTimeFirstTouchEnd = 5f;
		autoCameraTimeChangeFollow = 10f;
		autoCameraTimeOther = 8f;
		autoCameraTimeFollowLimit = 4;
		teamRedShirtColor1 = new Color(1f, 0f, 0f, 1f);
		teamRedShirtColor2 = new Color(1f, 0f, 0f, 1f);
		teamRedShirtCode = string.Empty;
		teamRedShirtFirstSet = true;
		teamBlueShirtColor1 = new Color(0f, 0f, 1f, 1f);
		teamBlueShirtColor2 = new Color(0f, 0f, 1f, 1f);
		teamBlueShirtCode = string.Empty;
		teamBlueShirtFirstSet = true;
		isUrbanBeta = true;
		runCannon = true;
		dayTime = DayTime.Night;
		isBallEnded = -1;
		lastTouchIndex = -1;
		prevLastTouchIndex = -1;
		prevLastTouchExistingIndex = -1;
		afterGoalShowLabelsTimer = -1f;
		scorerNameHelper = string.Empty;
		tutorialPhase = TutorialPhase.ASDW;
		tutorialFinishedTimer = -1f;
		tutorialCurrentInfoStr = string.Empty;
		tutorialNiceTime = 4f;
		// Nine messages that read as consecutive training steps, ending with a closing message.
		// Reordering them changes which instruction the player sees at each step.
		tutorialInfoStrings = new string[]{
			"Hello, let's see how talented you are.\nNow get the ball, go, go, go!",
			"Jump!",
			"Great! Use the sprint to move faster.\nPress and hold the button.",
			"You are fast! Now try to hit the target.",
			"Wow, what a shot! Now focus, it's important.\nJump a little before the kick to shoot low.",
			"Nice. We are almost done.\nNow use the curve kick to hit the target.",
			"You are good. Now use the vertical kick.\nYou don't need to hit the target, just use it once.",
			"OK. Now use the switch kick and we are done.\nDon't hold the kick button, just click it.",
			"Good job, really. You are a Ball 3D player now!\nContinue your training or try yourself vs bots or online"
		};
		morphFactor = 1f;
		morphTime = 0.5f;
		morphFlags = 3;
		autoLookCelebrationCameraLerpFactor = 0.03f;
		moveCameraLerpFactor = 0.03f;
		followCameraLerpFactor = 1f;
		followCameraLookLerpFactor = 1f;
		cameraLookLerpFactor = 1f;
		currentStadiumType = StadiumType.Unknown;
		prevCurrentStadiumType = StadiumType.Unknown;
		redNameColors = string.Empty;
		blueNameColors = string.Empty;
		replayMarkerInfoTimer = 9999f;
		hideEffectsInfoTimer = 9999f;
		closestIndex = -1;
		closestIndexRed = -1;
		closestIndexBlue = -1;
		closestNonGKIndexRed = -1;
		closestNonGKIndexBlue = -1;
		lastClosestTeam = Team.None;
		playerRadius = 0.5f;
		stadiumJustChanged = true;
		racingKnockFactor = 0.3f;
		// These remembered settings hold -1 until a real value is stored in them.
		prevTribunesEnabled = -1;
		prevGrass3DLevel = -1;
		prevGroundType = -1;
		prevWeather = -1;
		prevDayTime = -1;
		scorerIndex = -1;
		currentGoalMessage = string.Empty;
		ballStringLengthOld = 18;
		// Derived from the old length: 18 + 20 = 38.
		ballStringLength = ballStringLengthOld + 20;
		ballEditorMinContrast = 0.1f;
		ballEditorMaxContrast = 1f;
		ballEditorMinScale = 1;
		ballEditorMaxScale = 10;
		ballEditorType = 1;
		ballEditorColor1 = new Color(1f, 1f, 1f, 1f);
		ballEditorColor2 = new Color(0f, 0f, 0f, 1f);
		ballEditorTextureIndex1 = 1;
		ballEditorContrast1 = 0.5f;
		ballEditorContrast2 = 0.5f;
		ballEditorScale1X = 1;
		ballEditorScale1Y = 1;
		ballEditorScale2X = 1;
		ballEditorScale2Y = 1;
		ballEditorSomethingChanged = true;
		ballEditorBallString = string.Empty;
		ballEditorTypeTmp = 1;
		ballEditorColor1Tmp = new Color(1f, 1f, 1f, 1f);
		ballEditorColor2Tmp = new Color(0f, 0f, 0f, 1f);
		ballEditorTextureIndex1Tmp = 1;
		ballEditorScale1XTmp = 1;
		ballEditorScale1YTmp = 1;
		ballEditorScale2XTmp = 1;
		ballEditorScale2YTmp = 1;
		editBallNameTimer = -1f;
		oneGoalBallOwner = Team.None;
		rankPointsTimer = -1f;
		rankingBetweenGamesTimer = -1f;
		pausedTeam = Team.Spec;
		pausedPlayerIndex = -1;
		teamMax = 99;
		noShiftMode = true;
		fastMode = true;
		playerGoalClosestRed = -1;
		playerGoalClosestBlue = -1;
		videoMode = true;
		recordingTrailerFramerate = 60;
		// Computed once from the framerate: 1 / 60 ≈ 0.0167 seconds per recorded frame. Changing
		// recordingTrailerFramerate later does not update this value.
		recordingTrailerDelta = 1f / (recordingTrailerFramerate * 1f);
		rTFileName = string.Empty;
		floorY = 0.0131f;
		editBallIndex = 55;
		setMessageFieldFocus = true;
		speedometerTime = 4f;
		currentVoteType = VoteType.None;
		voteStadiumEnabled = true;
		currentRoyaleRadius = StaticVariables.maxRoyaleRadius;
		royaleBorderSpeed = 0.04f;
		royaleWinnerName = string.Empty;
		prevRedName = string.Empty;
		prevBlueName = string.Empty;
		resetTutorialTimer = true;
		lastAverageFps = -1f;
		freeMemoryTimer = 99999f;
		// Sixteen counters, all starting at zero.
		incs = new int[16];
		redGoalTransparent = -1;
		blueGoalTransparent = -1;
		redColumnsTransparent = -1;
		blueColumnsTransparent = -1;
	}

	/// <summary>
	/// Scans the pool in order and claims the first free slot. The claimed object is marked used,
	/// activated, and reset to the origin with identity rotation, so it never keeps the pose from
	/// its last use. Returns null when every slot is taken, so callers must handle null.
	/// </summary>
	public GameObject GetFirstUnusedHeroModelObject() {
		for (int i = 0; i < heroModelObjects.Length; i++) {
			if (!heroModelObjects[i].isUsed) {
				heroModelObjects[i].isUsed = true;
				heroModelObjects[i].heroModelObject.SetActive(true);
				heroModelObjects[i].heroModelObject.transform.position = new Vector3(0f, 0f, 0f);
				heroModelObjects[i].heroModelObject.transform.rotation = Quaternion.identity;
				return heroModelObjects[i].heroModelObject;
			}
		}
		return null;
	}

	/// <summary>
	/// Matches the object by reference, deactivates it and frees its slot. Returns false for an
	/// object that is not in the pool. The transform is left as it is, because
	/// GetFirstUnusedHeroModelObject resets it on reuse.
	/// </summary>
	public bool SetHeroModelAsUnused(GameObject heroModelObject) {
		for (int i = 0; i < heroModelObjects.Length; i++) {
			if (heroModelObjects[i].heroModelObject == heroModelObject) {
				heroModelObjects[i].heroModelObject.SetActive(false);
				heroModelObjects[i].isUsed = false;
				return true;
			}
		}
		return false;
	}

	public void Awake() {
		// Only the first GameManager to wake becomes the static instance. A later one does not
		// replace it.
		if (!instance) instance = this;
		lastRealtimeSinceStartup = Time.realtimeSinceStartup;
		lastUnscaledTime = Time.unscaledTime;
		banList = new UnityScript.Lang.Array();
		banListTimer = new UnityScript.Lang.Array();
		menuGameComponent = menuObject.GetComponent(typeof(MenuGame)) as MenuGame;
		// The pool size is fixed here: maxPlayersMax slots, or twice that on a dedicated server.
		// Claims beyond this size return null.
		if (!GlobalManager.instance.isDedicated) heroModelObjects = new CModelObject[StaticVariables.maxPlayersMax];
		else heroModelObjects = new CModelObject[StaticVariables.maxPlayersMax * 2];
		for (int i = 0; i < heroModelObjects.Length; i++) {
			heroModelObjects[i] = new CModelObject();
			// The pool: one hero model a slot, made inactive until GetFirstUnusedHeroModelObject hands it out.
			heroModelObjects[i].heroModelObject = Instantiate<GameObject>(Network.isClient || ReplayManager.instance.isPlaying ? heroModelClientPrefab : heroModelServerPrefab);
			heroModelObjects[i].heroModelObject.SetActive(false);
		}
		// A reusable array with room for 64 raycast hits.
		raycastHitBuffer = new RaycastHit[64];
		// The center is raised 0.115 above heroModelY, and the box is 1.01 wide in both X and Z.
		playerBoundsCenter = new Vector3(0f, StaticVariables.heroModelY + 0.115f, 0f);
		playerBoundsSize = new Vector3(1.01f, 0.23838f, 1.01f);
		// Everything visual in this block (ball editor camera, ground, weather, ground marks) is
		// created only when not running dedicated.
		if (!GlobalManager.instance.isDedicated) {
			GameObject cameraObject = Instantiate<GameObject>(ballEditorCameraPrefab);
			cameraObject.name = "Ball Editor Camera";
			cameraObject.transform.parent = ballEditorPreviewFolder.transform;
			ballEditorCamera = cameraObject.GetComponent<Camera>();
			groundTypeObjects = new GameObject[groundTypePrefabs.Length];
			for (int i = 0; i < groundTypeObjects.Length; i++) groundTypeObjects[i] = Instantiate<GameObject>(groundTypePrefabs[i]);
			weatherObjects = new GameObject[weatherPrefabs.Length];
			for (int i = 0; i < weatherObjects.Length; i++) weatherObjects[i] = Instantiate<GameObject>(weatherPrefabs[i]);
			// 512 ground marks are created at once and parked at y = -9999, out of view.
			// groundMarksPoolIndex starts at -1 from the constructor.
			groundMarksPool = new GameObject[512];
			groundMarksPoolTransform = new Transform[groundMarksPool.Length];
			for (int i = 0; i < groundMarksPool.Length; i++) {
				groundMarksPool[i] = Instantiate<GameObject>(groundMarkPrefab);
				groundMarksPoolTransform[i] = groundMarksPool[i].transform;
				Vector3 position = groundMarksPoolTransform[i].position;
				position.y = -9999f;
				groundMarksPoolTransform[i].position = position;
			}
			groundMarksLastPositionsForBall = new Vector3[StaticVariables.ballObjectsMax];
			// A second pool of the same size for hero marks, using the same prefab scaled to 0.6.
			groundMarksPoolHero = new GameObject[512];
			groundMarksPoolTransformHero = new Transform[groundMarksPoolHero.Length];
			for (int i = 0; i < groundMarksPoolHero.Length; i++) {
				groundMarksPoolHero[i] = Instantiate<GameObject>(groundMarkPrefab);
				groundMarksPoolTransformHero[i] = groundMarksPoolHero[i].transform;
				Vector3 position = groundMarksPoolTransformHero[i].position;
				position.y = -9999f;
				groundMarksPoolTransformHero[i].position = position;
				groundMarksPoolTransformHero[i].localScale = new Vector3(0.6f, 0.6f, 0.6f);
			}
			groundMarksLastPositionsForHero = new Vector3[StaticVariables.maxPlayersMax];
		}
		// On a dedicated server this block strips visual data from the stadium prefabs. It is
		// skipped in the editor, where changing prefab components would change the assets
		// themselves. Terrain entries are set to null inside stadium.objects, so any code that
		// walks that array must allow null entries.
		if (GlobalManager.instance.isDedicated) {
			for (int i = 0; i < stadiumPrefabs.Length; i++) {
				if (!Application.isEditor) {
					Stadium stadium = stadiumPrefabs[i].GetComponent<Stadium>();
					stadium.linesTexture = null;
					// This edits a shared material, so every renderer that uses it loses the
					// texture.
					if (stadium.linesRenderer) stadium.linesRenderer.sharedMaterials[0].mainTexture = null;
					for (int j = 0; j < stadium.objects.Length; j++) {
						if (stadium.objects[j].type == ObjectType.TerrainObject) stadium.objects[j] = null;
					}
				}
			}
			nightAmbient = null;
			dayAmbient = null;
		}
		spamProtectionTimers = new double[5];
		// Each timer starts far in the past (-999).
		for (int i = 0; i < spamProtectionTimers.Length; i++) spamProtectionTimers[i] = -999f;
		chatArchiveInput = new string[30];
		// All 30 history entries start as empty strings, never null.
		for (int i = 0; i < chatArchiveInput.Length; i++) chatArchiveInput[i] = string.Empty;
		ballObjects = new CBallObj[StaticVariables.ballObjectsMax];
		// One CBallObj is made for every possible ball, up to ballObjectsMax.
		for (int i = 0; i < ballObjects.Length; i++) ballObjects[i] = new CBallObj();
		redNameInfo = new TeamNameInfo();
		blueNameInfo = new TeamNameInfo();
		lastNewRedNameInfo = new TeamNameInfo();
		lastNewBlueNameInfo = new TeamNameInfo();
		redNameInfoCache = new TeamNameInfo();
		blueNameInfoCache = new TeamNameInfo();
		shirtcolorSetTmpCache = new CShirtColorSet();
	}

	public void Start() {
		// Runs only for a non-dedicated host that is not playing a replay. Both shirt upgrades are
		// cleared first, then set again only if a team the player belongs to has the same tag
		// colors as the player's current tag. Colors are compared as lowercase HTML, and the first
		// matching team ends the search.
		if (!GlobalManager.instance.isDedicated && Network.isServer && !ReplayManager.instance.isPlaying) {
			BASManager.instance.basPlayer.shirtGrass = false;
			BASManager.instance.basPlayer.shirtNet = false;
			string tagColorsHtml = StaticVariables.ColorsToHTML(BASManager.instance.basPlayer.currentTagColors, true).ToLower();
			// With an empty color string no team is checked, and both upgrades stay false.
			if (tagColorsHtml != string.Empty) {
				for (int i = 0; i < BASManager.instance.basPlayer.teamsBelong.length; i++) {
					CBASTeam team = BASManager.instance.basPlayer.teamsBelong[i] as CBASTeam;
					if (tagColorsHtml == StaticVariables.ColorsToHTML(team.tagColors, true).ToLower()) {
						if (team.HasUpgrade(ShopManager.shirtGrassID)) BASManager.instance.basPlayer.shirtGrass = true;
						if (team.HasUpgrade(ShopManager.shirtNetID)) BASManager.instance.basPlayer.shirtNet = true;
						break;
					}
				}
			}
		}
		noShiftMode = true;
		fastMode = true;
		// Case-insensitive prefix test. "Expert League" turns proMode on; "Expert" with no
		// trailing space does not.
		if (StaticVariables.connectedServerName.ToUpper().StartsWith("EXPERT ")) proMode = true;
		else proMode = false;
		oldSchoolMode = true;
		GlobalManager.instance.connectingInProgress = false;
		GlobalManager.instance.secondRefreshTimer = 0;
		lastRealtimeSinceStartup = Time.realtimeSinceStartup;
		lastUnscaledTime = Time.unscaledTime;
		if (!GlobalManager.instance.isDedicated) {
			// Records whether this scene was entered through a network session. Only non-dedicated
			// instances set it.
			if (Network.isClient || Network.isServer) GlobalManager.instance.backFromOnline = true;
			else GlobalManager.instance.backFromOnline = false;
		}
		ShopManager.instance.MuteEffects(ShopManager.instance.currentMuteEffects, true);
		// Clears effects on every player slot, not only the slots in use.
		for (int i = 0; i < StaticVariables.maxPlayersMax; i++) ShopManager.instance.DeactivateAllEffectsForPlayer(i, true, true, true);
		if (!GlobalManager.instance.isDedicated) {
			// One red and one blue zone circle per player slot. They are parented under
			// zoneCirclesFolder and start inactive.
			zoneCircleRedObjects = new GameObject[StaticVariables.maxPlayersMax];
			zoneCircleBlueObjects = new GameObject[StaticVariables.maxPlayersMax];
			for (int i = 0; i < StaticVariables.maxPlayersMax; i++) {
				zoneCircleRedObjects[i] = Instantiate<GameObject>(zoneCircleRedPrefab, new Vector3(0f, StaticVariables.zoneCircleY, 0f), Quaternion.identity);
				zoneCircleRedObjects[i].transform.parent = zoneCirclesFolder.transform;
				zoneCircleRedObjects[i].SetActive(false);
				zoneCircleBlueObjects[i] = Instantiate<GameObject>(zoneCircleBluePrefab, new Vector3(0f, StaticVariables.zoneCircleY, 0f), Quaternion.identity);
				zoneCircleBlueObjects[i].transform.parent = zoneCirclesFolder.transform;
				zoneCircleBlueObjects[i].SetActive(false);
			}
		}
		isAutoLook = 3;
		isAutoCamera = true;
		if (!shirtsPreview) LoadOptions();
		// The player array is created here, in Start, not in Awake. Each slot holds a fresh
		// CPlayer.
		players = new CPlayer[StaticVariables.maxPlayersMax];
		for (int i = 0; i < players.Length; i++) players[i] = new CPlayer();
		gameChatLines = new CGameChatLine[StaticVariables.gameChatLinesVisible];
		for (int i = 0; i < gameChatLines.Length; i++) gameChatLines[i] = new CGameChatLine();
		muteList = new int[StaticVariables.maxPlayersMax];
		// Only an instance that owns the simulation (not a client, not a replay, not a shirts
		// preview) starts a game. Dedicated servers use their configured ball, stadium, limits and
		// overtime. Tutorial and bot games use fixed stadium indices with no score or time limit
		// and no overtime. All other games use the filter defaults with overtime on. Every branch
		// starts in Warmup at night.
		if (!Network.isClient && !ReplayManager.instance.isPlaying && !shirtsPreview) {
			if (GlobalManager.instance.isDedicated) StartNewGame(GlobalManager.instance.dedicatedBallIndex, GlobalManager.instance.dedicatedStadiumIndex, GlobalManager.instance.dedicatedScoreLimit, GlobalManager.instance.dedicatedTimeLimit, GlobalManager.instance.dedicatedUseOvertime, GameStatus.Warmup, 0f, DayTime.Night);
			else if (GlobalManager.instance.isTutorial) StartNewGame(0, 78, 0, 0, false, GameStatus.Warmup, 0f, DayTime.Night);
			else if (GlobalManager.instance.isBotGame) StartNewGame(0, 70, 0, 0, false, GameStatus.Warmup, 0f, DayTime.Night);
			else StartNewGame(StaticVariables.defBallsForFilter[StaticVariables.filterNumber], StaticVariables.defStadiumsForFilter[StaticVariables.filterNumber], 0, 0, true, GameStatus.Warmup, 0f, DayTime.Night);
			if (!ReplayManager.instance.isPlaying) {
				// Adds the local account as a player.
				CBASPlayerHelperStart();
			}
		}
		if (!shirtsPreview) {
			ChangeBall(StaticVariables.defBallsForFilter[StaticVariables.filterNumber]);
			// Places the balls. The stadium named "Penalties" uses a fixed spot for ball 0, royale
			// mode puts ball 0 one unit outside the maximum royale radius, and all other modes
			// spread every ball in a row.
			if (currentStadiumIndex >= 0 && StaticVariables.stadiums[currentStadiumIndex] == "Penalties") ballObjects[0].ballObject.transform.position = new Vector3(0f, 0.3f, 25.37f);
			else if (isRoyale) ballObjects[0].ballObject.transform.position = new Vector3(0f, 0.3f, StaticVariables.maxRoyaleRadius + 1f);
			else {
				for (int i = 0; i < StaticVariables.ballObjectsMax; i++) {
					float side = 1f;
					// Odd indices go to negative X. (i + 1) / 2 is integer division, so the balls
					// alternate outward: i=0 → 0, i=1 → (2/2)·-1·2 = -2, i=2 → (3/2=1)·1·2 = 2,
					// i=3 → -4, i=4 → 4.
					if (i % 2 == 1) side = -1f;
					// Tutorial balls are shifted along Z by tutorialBallZOffset; in all other
					// games Z is 0.
					float z = !GlobalManager.instance.isTutorial ? 0f : StaticVariables.tutorialBallZOffset;
					if (i == 0) ballObjects[i].ballObject.transform.position = new Vector3(0f, 0.3f, z);
					else ballObjects[i].ballObject.transform.position = new Vector3((i + 1) / 2 * side * 2f, 0.3f, z);
				}
			}
			for (int i = 0; i < StaticVariables.ballObjectsMax; i++) {
				ballObjects[i].ballObject.transform.rotation = Quaternion.identity;
				// Fills the network buffers for each ball with its current rigidbody pose.
				NetworkManager.instance.SetAllBufferedStatesForBall(ballObjects[i].ballObjectRigidbody.position, ballObjects[i].ballObjectRigidbody.rotation, i);
				// Velocities are cleared only where this instance simulates the balls.
				if (!Network.isClient && !ReplayManager.instance.isPlaying) {
					ballObjects[i].ballObjectRigidbody.velocity = Vector3.zero;
					ballObjects[i].ballObjectRigidbody.angularVelocity = Vector3.zero;
				}
			}
		}
		StartCoroutine(SetMenu(false, MenuGameState.Main));
		if (!ReplayManager.instance.isPlaying && !shirtsPreview) {
			AddToChat("Tip #1: Admin can drag and drop players between teams.", string.Empty, false, false, true);
			// The second tip is left out in racing, royale and handball modes.
			if (!isRacing && !isRoyale && !isHandball) AddToChat("Tip #2: If you want to kick low, jump just before the kick.", string.Empty, false, false, true);
		}
		// Announces the host's own player, players[0], in chat.
		if (Network.isServer) AddCommandToChatAtServerHelper(players[0].nick, "^0 has joined", true);
		PlayerPrefs.SetInt("firstRun", 0);
		// The first-run flag is cleared for everyone, but it is saved to disk only on
		// non-dedicated instances.
		if (!GlobalManager.instance.isDedicated) PlayerPrefs.Save();
		// Shader.Find returns null if the shader is not in the build.
		shader1 = Shader.Find("Specular");
		shader2 = Shader.Find("Transparent/Specular");
		if (!GlobalManager.instance.firstRun && !GlobalManager.instance.isDedicated) StartCoroutine(AdsManager.instance.LoadAdsList());
		// The shared flag materials take their textures from the team top-down materials. Both are
		// reached through the static instance.
		instance.heroTopDownRedSharedFlagMaterial.mainTexture = heroTopDownRedMaterial.mainTexture;
		instance.heroTopDownBlueSharedFlagMaterial.mainTexture = heroTopDownBlueMaterial.mainTexture;
		if (Network.isServer) StartCoroutine(StaticVariables.RegisterServerAtMasterServer());
		if (GlobalManager.instance.isDedicated) {
			// A dedicated server overrides the team limit (default 99) and stadium voting with its
			// configured values.
			teamMax = GlobalManager.instance.dedicatedDefTeamMax;
			voteStadiumEnabled = GlobalManager.instance.dedicatedVoteStadiumEnabled;
		}
		// Bot games add two red and three blue bots. timeLimit is set to 5 here, after
		// StartNewGame was called with a time limit of 0, so this value replaces it.
		if (!GlobalManager.instance.isDedicated && GlobalManager.instance.isBotGame) {
			StartCoroutine(AddBot(Team.Red, "Danny", FieldPosition.GK, 1, 264, 173));
			StartCoroutine(AddBot(Team.Red, "^7Ron", FieldPosition.DF, 4, 19, 209));
			StartCoroutine(AddBot(Team.Blue, "T^2i^0m", FieldPosition.GK, 1, 16, 101));
			StartCoroutine(AddBot(Team.Blue, "Joe", FieldPosition.DF, 7, 29, 161));
			StartCoroutine(AddBot(Team.Blue, "R^1o^0b", FieldPosition.AT, 10, 229, 255));
			botStartGameTimer = 0;
			timeLimit = 5;
		}
	}

	/// <summary>
	/// A non-dedicated host adds itself to the red team and then copies its account data into
	/// players[0]. That copy relies on the new entry taking index 0. A dedicated server adds its
	/// entry with Team.None instead, and copies no account data.
	/// </summary>
	void CBASPlayerHelperStart() {
		CBASPlayer basPlayer = BASManager.instance.basPlayer;
		if (!GlobalManager.instance.isDedicated) {
			AddPlayerToList(Team.Red, StaticVariables.nick, basPlayer.currentTagColors, StaticVariables.countryCode, basPlayer.rank, basPlayer.loginStatus, true, basPlayer.currentVisualID, basPlayer.currentShirtNumber, basPlayer.currentBadgeID, basPlayer.proLevel, basPlayer.rankPoints, basPlayer.rankGames, basPlayer.fieldPosition, basPlayer.status, basPlayer.shirtGrass, basPlayer.shirtNet, Network.player);
			ChangeTeamShirtsCodeAt(0, StaticVariables.CipherCode(GlobalManager.instance.teamShirtsCode));
			players[0].basPlayer.loginSha1 = basPlayer.loginSha1;
			players[0].basPlayer.status = basPlayer.status;
			players[0].basPlayer.shirtGrass = basPlayer.shirtGrass;
			players[0].basPlayer.shirtNet = basPlayer.shirtNet;
			// Copies item by item, one entry for each element of the account's items array.
			for (int i = 0; i < basPlayer.items.Length; i++) instance.players[0].basPlayer.items[i] = basPlayer.items[i];
			ChangeCurrentItemsIDAt(0, basPlayer.currentShotEffectID, basPlayer.currentCelebrationID, basPlayer.currentVisualID, basPlayer.currentShirtNumber, basPlayer.currentBadgeID, false);
		}
		else AddPlayerToList(Team.None, StaticVariables.nick, basPlayer.currentTagColors, StaticVariables.countryCode, basPlayer.rank, basPlayer.loginStatus, true, basPlayer.currentVisualID, basPlayer.currentShirtNumber, basPlayer.currentBadgeID, basPlayer.proLevel, basPlayer.rankPoints, basPlayer.rankGames, basPlayer.fieldPosition, basPlayer.status, basPlayer.shirtGrass, basPlayer.shirtNet, Network.player);
	}
}
