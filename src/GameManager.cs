/*
 * Declares the data of a Unity MonoBehaviour as two kinds of field. The first kind is assets
 * assigned in the Inspector: a GUI skin, textures, prefabs, materials, audio clips, meshes and a
 * physics material. The second is runtime state for score, timers, players, balls, goals, camera,
 * chat, voting, shirts, special modes, a ball editor and trailer recording. Public fields without
 * [NonSerialized] are saved by Unity with the scene or prefab. The [NonSerialized] and private
 * fields start at C# defaults each time the component is created, so code must set them before
 * relying on them. A static instance field gives one reference that every GameManager shares.
 */
using UnityEngine;
using System;

[Serializable]
public partial class GameManager : MonoBehaviour {
	/// <summary>
	/// Public fields of serializable types like this one, and the textures, prefabs and materials
	/// that follow, are stored by Unity with the scene or prefab; their values come from the
	/// Inspector, and any slot left empty there is null at runtime.
	/// </summary>
	public GUISkin skin;
	public Texture recIconOn;
	public Texture recIconOff;
	public Texture replayBar;
	public Texture replayBarBlack;
	public Texture replayPlay;
	public Texture replayPause;
	public Texture helpControl;
	public Texture statsField;
	public Texture starGold;
	public Texture starSilver;
	public Texture starBronze;
	public Texture frameSelection;
	public Texture newIcon;
	public Texture redDot;
	public Texture blueDot;
	public Texture greenDot;
	public Texture fullscreenIcon;
	public Texture closeIcon;
	public Texture zoneRectangleWhite;
	public Texture zoneRectangleWhiteNoBorder;
	public Texture goalMessageBG;
	public Texture rankingInfoBG;
	public GameObject heroInputClientPrefab;
	public GameObject heroInputServerPrefab;
	public GameObject heroModelClientPrefab;
	public GameObject heroModelServerPrefab;
	public GameObject heroSpecPrefab;
	/// <summary>
	/// Serialized arrays keep the length and order set in the Inspector; reading an index at or
	/// past that length throws IndexOutOfRangeException, and an array left empty in the Inspector
	/// has length 0.
	/// </summary>
	public GameObject[] stadiumPrefabs;
	public Texture[] stadiumScreens;
	public GameObject[] ballPrefabs;
	public Texture[] ballScreens;
	
	public Material heroSideRedMaterial;
	public Material heroSideBlueMaterial;
	public Material heroTopDownRedMaterial;
	public Material heroTopDownBlueMaterial;
	public Material heroSideRedSharedMaterial;
	public Material heroSideBlueSharedMaterial;
	public Material heroTopDownRedSharedMaterial;
	public Material heroTopDownBlueSharedMaterial;
	public Material heroTopDownRedSharedFlagMaterial;
	public Material heroTopDownBlueSharedFlagMaterial;
	public Material goalMetalMaterial;
	public Material goalMetalTransparentMaterial;
	public Material goalMetalMaterialUrban;
	public Material goalMetalTransparentMaterialUrban;
	public Material goalMetalMaterialHall;
	public Material goalMetalTransparentMaterialHall;
	public Material goalMiniMetalMaterial;
	public Material goalMiniMetalTransparentMaterial;
	
	public GameObject footballStadiumObject;
	public GameObject[] footballStadiumSeats;
	public GameObject footballStadiumLamps;
	public Material seatFrontMaterial;
	public GameObject menuObject;
	public Texture kickBarTexture;
	public Texture kickBarFrameTexture;
	public Texture kickCurveBarTexture;
	public Texture kickCurveBarLineTexture;
	public Texture kickVerticalArrowGreen;
	
	public Texture boostBarTexture;
	public Texture boostBarFullTexture;
	public Texture boostFrameTexture;
	public Texture switchKickTexture;
	public Texture switchKickFullTexture;
	public Texture switchKickFrameTexture;
	
	// Shirts preview for in-game screenshots
	public bool shirtsPreview;
	// Top20 object for Esports
	public GameObject top20Object;

	/// <summary>
	/// Prefab entries in GameObject arrays like this one are assets, not scene objects; they appear
	/// in the scene only once something instantiates them.
	/// </summary>
	public GameObject[] christmasPrefabs;
	public GameObject christmasFolder;
	public GameObject zoneCircleRedPrefab;
	public GameObject zoneCircleBluePrefab;
	public GameObject zoneCirclesFolder;
	public Material nightLoveSkyBox;
	public Material moonshineMaterial;
	public Material daySkyBox;
	public Material nightSkyBox;
	public AudioClip dayAmbient;
	public AudioClip nightAmbient;
	public Texture[] tutorialTextures;
	public Texture[] hudScoreTextures;
	public Material terrainMaterial;
	public GameObject hockeyPuckPrefab;
	/// <summary>
	/// PhysicMaterial is Unity's physics surface asset, holding friction and bounciness; like the
	/// other asset fields, it is null unless set in the Inspector.
	/// </summary>
	public PhysicMaterial heroPhysicMaterial;
	public Texture[] ballEditorTextures;
	public Mesh[] ballEditorMeshes;
	public GameObject ballEditorCameraPrefab;
	public GameObject ballEditorPreviewFolder;
	/// <summary>
	/// This field holds a component of type Ball rather than a GameObject, so the Inspector accepts
	/// only an object that carries that component.
	/// </summary>
	public Ball ballEditorBallComponent;

	public GameObject[] groundTypePrefabs;
	public GameObject groundMarkPrefab;
	public GameObject[] weatherPrefabs;
	public Material[] skyboxMaterials;
	public Texture[] grass3DTextures;
	/// <summary>
	/// Unity stores and shows the elements of this array only if TeamRankingParams is itself a
	/// serializable type.
	/// </summary>
	public TeamRankingParams[] teamRankingParams;

	// Match
	[NonSerialized] public GameObject[] groundTypeObjects;
	/// <summary>
	/// [NonSerialized] public fields are hidden from the Inspector and not saved with the scene.
	/// Each starts at its C# default when the component is created: null for arrays, references and
	/// strings, 0 for numbers, false for bools and the zero-valued member for enums such as
	/// gameStatus.
	/// </summary>
	[NonSerialized] public GameObject[] weatherObjects;
	/// <summary>
	/// The pool arrays are null until allocated, so indexing them earlier throws
	/// NullReferenceException; the matching index field starts at 0 and is only valid while it
	/// stays below the pool's length.
	/// </summary>
	[NonSerialized] public GameObject[] groundMarksPool;
	[NonSerialized] public Transform[] groundMarksPoolTransform;
	[NonSerialized] public int groundMarksPoolIndex;
	[NonSerialized] public Vector3[] groundMarksLastPositionsForBall;
	/// <summary>
	/// Hero marks have their own pool, Transform array, index and last-position array, separate
	/// from the ball-mark set above, so stepping one index never moves the other.
	/// </summary>
	[NonSerialized] public GameObject[] groundMarksPoolHero;
	[NonSerialized] public Transform[] groundMarksPoolTransformHero;
	[NonSerialized] public int groundMarksPoolIndexHero;
	[NonSerialized] public Vector3[] groundMarksLastPositionsForHero;
	[NonSerialized] public GameStatus gameStatus;
	[NonSerialized] public float countdownTimer;
	[NonSerialized] public float goTimer;
	[NonSerialized] public CPlayer[] players;
	[NonSerialized] public CPlayer localPlayer;
	/// <summary>
	/// localPlayerIndex starts at 0, which is also a valid array index, so the default value alone
	/// cannot mark a missing local player; the same holds for the other index fields below.
	/// </summary>
	[NonSerialized] public int localPlayerIndex;
	[NonSerialized] public int scoreLimit;
	[NonSerialized] public int timeLimit; // Minutes
	[NonSerialized] public int currentStadiumIndex;
	[NonSerialized] public int currentBallIndex;
	[NonSerialized] public bool useOvertime;
	/// <summary>
	/// Non-serialized strings start as null, not as an empty string, so calling Length or other
	/// members on them throws until a value is assigned.
	/// </summary>
	[NonSerialized] public string editBallString;
	[NonSerialized] public string editBallName;
	[NonSerialized] public int scoreRed;
	[NonSerialized] public int scoreBlue;
	[NonSerialized] public float time;
	[NonSerialized] public bool isWarmup;
	[NonSerialized] public CBallObj[] ballObjects;
	/// <summary>
	/// currentBallsCount is its own field and is not derived from ballObjects.Length, so the two
	/// values can differ and each must be updated on its own.
	/// </summary>
	[NonSerialized] public int currentBallsCount; // How many balls currently in game (basket)
	[NonSerialized] public GameObject currentStadiumObject;
	[NonSerialized] public GameObject goalRed;
	[NonSerialized] public GameObject goalBlue;
	[NonSerialized] public Goal goalRedGoal;
	[NonSerialized] public Goal goalBlueGoal;
	[NonSerialized] public GameObject columnRedLeft;
	[NonSerialized] public GameObject columnRedRight;
	[NonSerialized] public GameObject columnBlueLeft;
	[NonSerialized] public GameObject columnBlueRight;
	[NonSerialized] public GameObject goalMetalRed;
	[NonSerialized] public GameObject goalMetalBlue;
	[NonSerialized] public bool isGoalMini;
	/// <summary>
	/// The vibration time, strength and Sin values come as separate red and blue floats, and all
	/// six start at 0.
	/// </summary>
	[NonSerialized] public float goalRedVibrationTime;
	[NonSerialized] public float goalBlueVibrationTime;
	[NonSerialized] public float goalRedVibrationStrength;
	[NonSerialized] public float goalBlueVibrationStrength;
	[NonSerialized] public float goalRedVibrationStrengthSin;
	[NonSerialized] public float goalBlueVibrationStrengthSin;
	[NonSerialized] public GameObject blocker;
	[NonSerialized] public bool isMenuOpened;
	[NonSerialized] public bool isGameChatOpened;
	[NonSerialized] public bool isAfterGoal;
	[NonSerialized] public float afterGoalTimer;
	[NonSerialized] public bool isAfterGame;
	[NonSerialized] public float afterGameTimer;
	[NonSerialized] public bool isAtCenter;
	[NonSerialized] public float isAtCenterTimer;
	[NonSerialized] public float timeSyncTimer;
	[NonSerialized] public float shirtsSyncTimer;
	[NonSerialized] public float pingSyncTimer;
	[NonSerialized] public bool lastGoalRed;
	[NonSerialized] public bool isOvertime;
	[NonSerialized] public bool isPaused;
	[NonSerialized] public float pauseCountdownTimer;
	[NonSerialized] public RealStadiumState realStadiumState;
	[NonSerialized] public bool realStadiumStateRed; // true - red, false - blue
	[NonSerialized] public Vector3 realStadiumStateBallPosition;
	[NonSerialized] public bool lastTouchRed;
	[NonSerialized] public float realStatetimer;
	// Hero right click kick
	[NonSerialized] public bool showKickBar;
	[NonSerialized] public float kickBarTimer;
	[NonSerialized] public float kickPower;
	[NonSerialized] public float kickCurvePower;
	[NonSerialized] public bool drawVerticalArrow;
	[NonSerialized] public string disconnectedMessage;
	[NonSerialized] public bool leave; // Leave after the end of the game
	[NonSerialized] public string gameChatInput;
	[NonSerialized] public CGameChatLine[] gameChatLines;
	
	[NonSerialized] public float delta;
	/// <summary>
	/// Float time values lose precision as they grow. At 100000 seconds the gap between adjacent
	/// floats is about 0.0078 s, so differences taken between large float timestamps are coarse.
	/// </summary>
	[NonSerialized] public float lastRealtimeSinceStartup;
	[NonSerialized] public float lastUnscaledTime;
	[NonSerialized] public string lastTouchPlayerRedName;
	[NonSerialized] public string lastTouchPlayerBlueName;
	[NonSerialized] public string scorerName;

	
	[NonSerialized] public bool followPlayer;
	[NonSerialized] public int isAutoLook;
	/// <summary>
	/// prevIsAutoLook starts at 0, the same as isAutoLook, so a comparison between the two reports
	/// no change until one of them is assigned.
	/// </summary>
	[NonSerialized] public int prevIsAutoLook;
	[NonSerialized] public int followNumber;
	[NonSerialized] public bool isAutoCamera;
	[NonSerialized] public AutoCameraState autoCameraState;
	[NonSerialized] public float autoCameraTimer;
	[NonSerialized] public int autoCameraFollowCounter;
	[NonSerialized] public float autoCameraTimeFirstTouchEnd;
	[NonSerialized] public float autoCameraTimeChangeFollow;
	[NonSerialized] public float autoCameraTimeOther;
	[NonSerialized] public int autoCameraTimeFollowLimit;
	
	/// <summary>
	/// Color fields left at their default are (0,0,0,0), which is transparent black. The ColorsDone
	/// and FirstSet flags for each team start false.
	/// </summary>
	[NonSerialized] public Texture teamRedShirtTexture1;
	[NonSerialized] public Texture teamRedShirtTexture2;
	[NonSerialized] public Color teamRedShirtColor1;
	[NonSerialized] public Color teamRedShirtColor2;
	[NonSerialized] public bool teamRedShirtColorsDone;
	[NonSerialized] public string teamRedShirtCode;
	[NonSerialized] public bool teamRedShirtFirstSet;
	[NonSerialized] public Texture teamBlueShirtTexture1;
	[NonSerialized] public Texture teamBlueShirtTexture2;
	[NonSerialized] public Texture teamBlueShirtTextureCurrent;
	[NonSerialized] public Color teamBlueShirtColor1;
	[NonSerialized] public Color teamBlueShirtColor2;
	[NonSerialized] public bool teamBlueShirtColorsDone;
	[NonSerialized] public string teamBlueShirtCode;
	[NonSerialized] public bool teamBlueShirtFirstSet;
	[NonSerialized] public int dartsScore;
	// Special Modes
	[NonSerialized] public bool isRacing;
	[NonSerialized] public bool resetCarSound;
	/// <summary>
	/// Each special mode is a separate bool that starts false, and the fields themselves do not
	/// keep the modes mutually exclusive.
	/// </summary>
	[NonSerialized] public bool isRealFootball;
	[NonSerialized] public bool isZones;
	[NonSerialized] public bool isBasketball;
	[NonSerialized] public bool isHockey;
	[NonSerialized] public bool isOneGoal;
	[NonSerialized] public bool isLMS;
	[NonSerialized] public bool isRanking;
	[NonSerialized] public bool isTeamRanking;
	[NonSerialized] public bool isUrbanBeta;
	[NonSerialized] public bool isPong;
	[NonSerialized] public bool isHandball;
	[NonSerialized] public bool isRoyale;
	[NonSerialized] public bool isFireStadium;
	[NonSerialized] public bool isRacingBall;
	[NonSerialized] public bool showFirstHelp;
	/// <summary>
	/// UnityScript.Lang.Array is the untyped dynamic array of the UnityScript runtime. Its elements
	/// are stored as object, so values read from banList and banListTimer need a cast, and nothing
	/// in their types keeps the two lists the same length.
	/// </summary>
	[NonSerialized] public UnityScript.Lang.Array banList;
	[NonSerialized] public UnityScript.Lang.Array banListTimer;
	[NonSerialized] public int[] muteList;
	[NonSerialized] public bool muteRed;
	[NonSerialized] public bool muteBlue;
	[NonSerialized] public bool muteSpec;
	[NonSerialized] public bool muteAll;
	[NonSerialized] public int avgPingRed;
	[NonSerialized] public int avgPingBlue;
	[NonSerialized] public int avgRankRed;
	[NonSerialized] public int avgRankBlue;
	[NonSerialized] public int redPlayersCount;
	[NonSerialized] public int bluePlayersCount;
	[NonSerialized] public int serverRank;
	[NonSerialized] public GameObject[] christmasObjects;
	[NonSerialized] public bool runCannon;
	[NonSerialized] public bool isMenuTab;
	[NonSerialized] public int autoJoinCount;
	/// <summary>
	/// The zone circle arrays, like christmasObjects above, are null until code allocates them,
	/// even though the prefabs they would be built from are serialized.
	/// </summary>
	[NonSerialized] public GameObject[] zoneCircleRedObjects;
	[NonSerialized] public GameObject[] zoneCircleBlueObjects;
	[NonSerialized] public int sendRateCount;
	[NonSerialized] public DayTime dayTime;
	[NonSerialized] public bool dayTimeChanged;
	[NonSerialized] public int isBallEnded;
	[NonSerialized] public int ballCheckerNumber;
	/// <summary>
	/// Vector3 fields start at (0,0,0), the world origin, which is also a valid position, so a zero
	/// value does not by itself show that the field was never set.
	/// </summary>
	[NonSerialized] public Vector3 lastBallHeroPosition;
	[NonSerialized] public int lastTouchIndex;
	[NonSerialized] public int prevLastTouchIndex;
	[NonSerialized] public int prevLastTouchExistingIndex;
	[NonSerialized] public float prevLastTouchTime;
	[NonSerialized] public bool ballCatched;
	[NonSerialized] public float afterGoalShowLabelsTimer;
	[NonSerialized] public string scorerNameHelper;
	[NonSerialized] public bool isFloorLast;
	[NonSerialized] public TutorialPhase tutorialPhase;
	[NonSerialized] public float tutorialFinishedTimer;
	[NonSerialized] public float tutorialTimer;
	[NonSerialized] public string tutorialCurrentInfoStr;
	[NonSerialized] public float tutorialNiceTimer;
	[NonSerialized] public float tutorialNiceTime;
	[NonSerialized] public string[] tutorialInfoStrings;
	[NonSerialized] public float morphFactor;
	[NonSerialized] public float morphTime;
	[NonSerialized] public int morphFlags;
	/// <summary>
	/// If these factors are passed as t to Unity's Lerp functions, t = 0 returns the start value
	/// unchanged; Lerp also clamps t to 0..1, so 1.5 behaves like 1.
	/// </summary>
	[NonSerialized] public float autoLookCelebrationCameraLerpFactor;
	[NonSerialized] public float moveCameraLerpFactor;
	[NonSerialized] public float followCameraLerpFactor;
	[NonSerialized] public float followCameraLookLerpFactor;
	[NonSerialized] public float cameraLookLerpFactor;
	
	[NonSerialized] public StadiumType currentStadiumType;
	/// <summary>
	/// prevCurrentStadiumType starts at the same zero-valued member as currentStadiumType, so the
	/// two compare equal until one of them is assigned.
	/// </summary>
	[NonSerialized] public StadiumType prevCurrentStadiumType;
	[NonSerialized] public TeamNameInfo redNameInfo;
	[NonSerialized] public TeamNameInfo blueNameInfo;
	[NonSerialized] public string redNameColors;
	[NonSerialized] public string blueNameColors;
	[NonSerialized] public Vector3 lastCameraChangeBallPosition;
	[NonSerialized] public float replayMarkerInfoTimer;
	[NonSerialized] public float hideEffectsInfoTimer;
	[NonSerialized] public MenuGame menuGameComponent;
	[NonSerialized] public int closestIndex;
	[NonSerialized] public int closestIndexRed;
	[NonSerialized] public int closestIndexBlue;
	[NonSerialized] public int closestNonGKIndexRed;
	[NonSerialized] public int closestNonGKIndexBlue;
	[NonSerialized] public float ballSpeed;
	[NonSerialized] public Team lastClosestTeam;
	[NonSerialized] public float closestRedBallDistance;
	[NonSerialized] public float closestBlueBallDistance;
	/// <summary>
	/// timeTime is a double. It keeps sub-millisecond resolution over very long sessions, where a
	/// float would step in thousandths of a second, as worked above.
	/// </summary>
	[NonSerialized] public double timeTime;
	/// <summary>
	/// Unity's non-allocating physics queries write at most buffer.Length hits into an array the
	/// caller supplies; this field stays null until an array is assigned to it.
	/// </summary>
	[NonSerialized] public RaycastHit[] raycastHitBuffer;
	/// <summary>
	/// A default Bounds has its center and size both at zero.
	/// </summary>
	[NonSerialized] public Bounds ballBounds;
	[NonSerialized] public Vector3 playerBoundsCenter;
	[NonSerialized] public Vector3 playerBoundsSize;
	[NonSerialized] public float ballRadius;
	[NonSerialized] public float ballHalfHeight;
	[NonSerialized] public float playerRadius;
	[NonSerialized] public bool stadiumJustChanged;
	[NonSerialized] public float racingKnockFactor;
	[NonSerialized] public double lastGoalTime;
	/// <summary>
	/// Each of these prev fields starts at 0. For a setting whose first real value is also 0, a
	/// comparison against them sees no change.
	/// </summary>
	[NonSerialized] public int prevTribunesEnabled;
	[NonSerialized] public int prevGrass3DLevel;
	[NonSerialized] public int prevGroundType;
	[NonSerialized] public int prevWeather;
	[NonSerialized] public int prevDayTime;
	[NonSerialized] public Texture linesTexture;
	[NonSerialized] public Renderer linesRenderer;
	[NonSerialized] public Color linesTintColor;
	[NonSerialized] public Texture grass3DTexture;
	[NonSerialized] public Color grass3DTintColor;
	[NonSerialized] public int scorerIndex;
	[NonSerialized] public string currentGoalMessage;
	/// <summary>
	/// ballStringLengthOld and ballStringLength both start at 0, so they compare equal until one of
	/// them is written.
	/// </summary>
	[NonSerialized] public int ballStringLengthOld;
	[NonSerialized] public int ballStringLength;
	/// <summary>
	/// The min and max editor limits all start at 0, so clamping a value into either range gives 0
	/// until real limits are set.
	/// </summary>
	[NonSerialized] public float ballEditorMinContrast;
	[NonSerialized] public float ballEditorMaxContrast;
	[NonSerialized] public int ballEditorMinScale;
	[NonSerialized] public int ballEditorMaxScale;
	[NonSerialized] public int ballEditorType;
	[NonSerialized] public Color ballEditorColor1;
	[NonSerialized] public Color ballEditorColor2;
	[NonSerialized] public int ballEditorTextureIndex1;
	[NonSerialized] public int ballEditorTextureIndex2;
	[NonSerialized] public float ballEditorContrast1;
	[NonSerialized] public float ballEditorContrast2;
	[NonSerialized] public int ballEditorScale1X;
	[NonSerialized] public int ballEditorScale1Y;
	[NonSerialized] public int ballEditorScale2X;
	[NonSerialized] public int ballEditorScale2Y;
	[NonSerialized] public float ballEditorOffset1X;
	[NonSerialized] public float ballEditorOffset1Y;
	[NonSerialized] public float ballEditorOffset2X;
	[NonSerialized] public float ballEditorOffset2Y;
	[NonSerialized] public bool ballEditorSomethingChanged;
	[NonSerialized] public string ballEditorBallString;
	/// <summary>
	/// Each Tmp field has the same name and type as a ballEditor field above it, fifteen pairs in
	/// all, so the two sets can be copied field by field; a new setting added to one set has no
	/// twin in the other unless one is added too.
	/// </summary>
	[NonSerialized] public int ballEditorTypeTmp;
	[NonSerialized] public Color ballEditorColor1Tmp;
	[NonSerialized] public Color ballEditorColor2Tmp;
	[NonSerialized] public int ballEditorTextureIndex1Tmp;
	[NonSerialized] public int ballEditorTextureIndex2Tmp;
	[NonSerialized] public float ballEditorContrast1Tmp;
	[NonSerialized] public float ballEditorContrast2Tmp;
	[NonSerialized] public int ballEditorScale1XTmp;
	[NonSerialized] public int ballEditorScale1YTmp;
	[NonSerialized] public int ballEditorScale2XTmp;
	[NonSerialized] public int ballEditorScale2YTmp;
	[NonSerialized] public float ballEditorOffset1XTmp;
	[NonSerialized] public float ballEditorOffset1YTmp;
	[NonSerialized] public float ballEditorOffset2XTmp;
	[NonSerialized] public float ballEditorOffset2YTmp;
	[NonSerialized] public Camera ballEditorCamera;
	[NonSerialized] public float editBallNameTimer;
	[NonSerialized] public Team oneGoalBallOwner;
	[NonSerialized] public float rankPointsTimer;
	[NonSerialized] public int rankPointsToShow;
	[NonSerialized] public float rankingBetweenGamesTimer;
	[NonSerialized] public string[] chatArchiveInput;
	/// <summary>
	/// chatArchiveInputCurrent starts at 0, but chatArchiveInput is null until allocated, so that
	/// starting index cannot be used before the array exists.
	/// </summary>
	[NonSerialized] public int chatArchiveInputCurrent;
	[NonSerialized] public Team pausedTeam;
	[NonSerialized] public int pausedPlayerIndex;
	[NonSerialized] public int teamMax;
	[NonSerialized] public float masterServerTimer;
	[NonSerialized] public float botStartGameTimer;
	[NonSerialized] public bool noShiftMode;
	[NonSerialized] public bool fastMode;
	[NonSerialized] public bool proMode;
	[NonSerialized] public bool oldSchoolMode;
	[NonSerialized] public int playerGoalClosestRed;
	[NonSerialized] public int playerGoalClosestBlue;
	[NonSerialized] public float hbTouchTimer;
	[NonSerialized] public bool videoMode;
	/// <summary>
	/// Unlike the fields around it, this field and the rT fields down to rTLookAt have no
	/// [NonSerialized], so Unity saves them with the scene and they are set in the Inspector; the
	/// rT fields after them are runtime-only again.
	/// </summary>
	public bool recordingTrailer;
	public bool rtDisableShirts;
	public Vector3 rTCameraMoveVector;
	public float rTFovSpeed;
	public Vector3 rTRotateAroundVector;
	public float rTRotateAroundSpeed;
	public bool rTLookAt;
	[NonSerialized] public Vector3 rTRotateAroundVectorPrev;
	[NonSerialized] public Vector3 rTRotateAroundVectorGlobal;
	/// <summary>
	/// recordingTrailerFramerate starts at 0. Integer division by it throws DivideByZeroException,
	/// and float division by it gives infinity.
	/// </summary>
	[NonSerialized] public int recordingTrailerFramerate;
	[NonSerialized] public float recordingTrailerDelta;
	[NonSerialized] public double recordingTrailerTime;
	[NonSerialized] public string rTFileName;
	[NonSerialized] public int rTFileNameCount;
	[NonSerialized] public int rTFrameCount;
	[NonSerialized] public bool rTShotActive;
	[NonSerialized] public Vector3 rTSaveCameraPos;
	/// <summary>
	/// A default Quaternion is (0,0,0,0), not Quaternion.identity (0,0,0,1), so a saved rotation
	/// that was never assigned is not a valid rotation.
	/// </summary>
	[NonSerialized] public Quaternion rTSaveCameraRot;
	[NonSerialized] public float rTSaveCameraFov;
	[NonSerialized] public Vector3 rTSaveRotateAroundVectorGlobal;
	/// <summary>
	/// rTSaveReplayFrame is unsigned, so subtracting past 0 wraps around to 4294967295 instead of
	/// going negative.
	/// </summary>
	[NonSerialized] public uint rTSaveReplayFrame;
	[NonSerialized] public float floorY;
	[NonSerialized] public int editBallIndex;
	/// <summary>
	/// Unity does not save private fields without [SerializeField], so these also start at their
	/// defaults, and only the class's own code can reach them.
	/// </summary>
	private bool setMessageFieldFocus;
	private Shader shader1;
	private Shader shader2;
	[NonSerialized] public int extrapolationCounter;
	[NonSerialized] public float speedometerValue;
	[NonSerialized] public float speedometerTimer;
	[NonSerialized] public float speedometerTime;
	[NonSerialized] public Vector3 prevBallPosition;
	[NonSerialized] public float dedicatedWarmupTimer;
	/// <summary>
	/// heroModelObjects starts null, like the other non-serialized arrays.
	/// </summary>
	[NonSerialized] public CModelObject[] heroModelObjects;
	[NonSerialized] public VoteType currentVoteType;
	[NonSerialized] public int currentVoteValue1;
	[NonSerialized] public float currentVoteTimer;
	[NonSerialized] public int voteYesCount;
	[NonSerialized] public int voteNoCount;
	[NonSerialized] public int currentVotersCount;
	[NonSerialized] public bool voteStadiumEnabled;
	[NonSerialized] public float currentRoyaleRadius;
	/// <summary>
	/// royaleBorder holds no object until code assigns one, because it is a non-serialized
	/// GameObject reference.
	/// </summary>
	[NonSerialized] public GameObject royaleBorder;
	[NonSerialized] public float royaleBorderSpeed;
	[NonSerialized] public float royaleBallChangeTimer;
	[NonSerialized] public Vector3 royaleBallVelocity;
	[NonSerialized] public float dedicatedRoyaleStartTimer;
	[NonSerialized] public float royaleScaleMinus;
	[NonSerialized] public string royaleWinnerName;
	[NonSerialized] public int alive;
	[NonSerialized] public bool royaleWin;
	[NonSerialized] public float gameplayTimer;
	[NonSerialized] public float timeInTheField;
	[NonSerialized] public bool abductionAchDone;
	[NonSerialized] public bool quickMuteListOpen;
	[NonSerialized] public Texture prevRedTexture;
	[NonSerialized] public Texture prevBlueTexture;
	[NonSerialized] public string prevRedName;
	[NonSerialized] public string prevBlueName;
	[NonSerialized] public bool resetTutorialTimer;
	[NonSerialized] public float lastAverageFps;
	[NonSerialized] public float tutorialHitTimer;

	/// <summary>
	/// The private GUIStyle fields are null until code creates them, so any style taken from them
	/// before then throws NullReferenceException.
	/// </summary>
	private GUIStyle hudStyle1;
	private GUIStyle hudStyle2;
	private GUIStyle tmpStyle;
	private GUIStyle hudStyle3;
	private GUIStyle hudStyle4;
	private TeamNameInfo lastNewRedNameInfo;
	private TeamNameInfo lastNewBlueNameInfo;
	private TeamNameInfo redNameInfoCache;
	private TeamNameInfo blueNameInfoCache;
	private float findNameTimer;
	/// <summary>
	/// spamProtectionTimers uses double elements, unlike the float timers elsewhere, and is null
	/// until allocated.
	/// </summary>
	private double[] spamProtectionTimers;
	[NonSerialized] public float freeMemoryTimer;

	private int menuTabPage;
	private float menuTabTimer;
	private CShirtColorSet shirtcolorSetTmpCache;

	/// <summary>
	/// As a static field, instance belongs to the type rather than to any one component. Every
	/// GameManager shares it, Unity's serializer ignores static fields, and it stays null until
	/// code assigns it.
	/// </summary>
	[NonSerialized] public static GameManager instance;

	private int[] incs;

	// Goal effects
	private float blinkingGoalTimer;
	/// <summary>
	/// blinkingColor starts as transparent black (0,0,0,0).
	/// </summary>
	private Color blinkingColor;
	/// <summary>
	/// The transparency fields for goals and columns are ints rather than bools, so each can hold
	/// more than two values; all four start at 0.
	/// </summary>
	private int redGoalTransparent;
	private int blueGoalTransparent;
	private int redColumnsTransparent;
	private int blueColumnsTransparent;
}
