/*
 * Holds the game's tuning numbers, identity strings and mutable session state as public static
 * fields, shared with no accessors in between. Only domain is computed: it reads the GAME_SERVER
 * environment variable on each access, so a change to that variable takes effect at the next read.
 * The other fields get their values when the type is initialized. changeLogString is built from
 * versionName at that point, so it keeps the version text it had then even if versionName is
 * changed later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's tuning constants, tables, session values and identity strings.
/// </summary>
public static partial class StaticVariables
{
	// Identity and server
	// The game's web server: "http://" + the setting GAME_SERVER, read each time it is used.
	public static string domain
	{
		get {
			string server = Environment.GetEnvironmentVariable("GAME_SERVER");
			return "http://" + (string.IsNullOrEmpty(server) ? "127.0.0.1" : server.Trim().TrimEnd('/'));
		}
	}
	// Five characters: the master server comment and the version checks compare it as text.
	public static string versionString = "2.100";
	/// <summary>
	/// Keep this above changeLogString in this file. Static field initializers in one file run in
	/// textual order. If this one ran later, the change log would read "^0Version " followed
	/// directly by the line break, because concatenating a null string adds nothing.
	/// </summary>
	public static string versionName = "2.1.00";
	public static string currentGlobalVersionString = string.Empty;
	/// <summary>
	/// Entries use the same five-character form as versionString. As text, "2.099" sorts before
	/// "2.100" because the third characters are '0' and '1'.
	/// </summary>
	public static List<string> supportedPrevServerVersions = new List<string> { "2.099" };
	public static string gameTypeName = "Ball3DGame";
	// Saved replays begin with this number; the reader knows versions up to 22.
	public static int replayVersion = 22;
	public static string emptyFunctionResult = string.Empty;
	public static int networkPort = 25000;
	public static int listenPort = 25000;
	public static bool webClient = false;

	// Texts
	public static string changeLogString = "^0Version " + versionName + "\n^0- The game runs on the stand-in engine.";
	/// <summary>
	/// Every line of these guide texts begins with ^0. ColorsToHTML in StaticVariables.cs turns
	/// that code into a white tag when autoAddWhite is set and into no tag otherwise, and drops it
	/// when removeColors is set. The \n line breaks pass through unchanged.
	/// </summary>
	public static string guideShortString = "^0Move with the arrow keys or WASD, kick with the left mouse button, jump with space.";
	public static string guideLongString = "^0Move with the arrow keys or WASD.\n^0Hold the kick key to charge a kick and release it to shoot.\n^0Curve the ball with the curve keys while kicking.\n^0Jump with space and sprint with shift.";
	public static string guideLongTricksString = "^0Tricks:\n^0Jump before the kick to lift the ball.\n^0A vertical kick sends the ball up.\n^0Cancel a charged kick with the cancel key.";

	// Session
	public static string nick = string.Empty;
	public static string prevGuestNick = string.Empty;
	public static string countryCode = string.Empty;
	/// <summary>
	/// Indexes defStadiumsForFilter and defBallsForFilter, which hold 14 entries each (filters
	/// 0..13). The start value 1 picks stadium 70, "Classic Arena", and ball 0, "Classic Ball".
	/// </summary>
	public static int filterNumber = 1;
	public static string connectedServerName = string.Empty;
	public static string connectedServerGUID = string.Empty;
	public static int connectedServerMaxPlayers = 0;
	public static bool isConnectedServerUsingPassword = false;
	public static bool roomIsBeginner = false;
	public static bool roomIsDedicated = false;
	public static bool roomShowOnList = true;
	public static bool isBeginner = false;
	public static long elapse = 0;
	public static long firstRunTime = 0;
	public static string replayLink = string.Empty;
	public static string passwordTmp = string.Empty;
	/// <summary>
	/// Has no initializer, so it is null until something assigns it, unlike the string session
	/// fields around it, which start empty.
	/// </summary>
	public static Dictionary<string, object> data;
	public static int botsMasterCounter = 0;
	public static float delta = 0f;

	// Limits
	public static int maxPlayersMax = 32;
	public static int ballObjectsMax = 5;
	public static int defMaxPlayers = 10;
	public static int maxLengthNick = 20;
	public static int maxLengthPassword = 20;
	public static int scoreLimitMax = 20;
	public static int timeLimitMax = 60;
	public static int chatLengthMax = 100;
	public static int gameChatLinesVisible = 8;
	public static float gameChatVisibleTime = 10f;
	public static int pauseLimit = 2;
	public static int visibleItemsInBox = 8;

	// Times (seconds)
	public static float countdownDuration = 5f;
	public static float goDuration = 1f;
	public static float pauseCountdownDuration = 3f;
	public static float afterGoalShowLabelsTime = 3f;
	public static float rankPointsShowTime = 10f;
	public static float voteDuration = 20f;
	public static float voteTime = 30f;
	/// <summary>
	/// 600 seconds is ten minutes, twenty times the 30 seconds of voteTime.
	/// </summary>
	public static float voteKickTime = 600f;
	public static float teamJoinTime = 5f;
	public static float isReadyTime = 10f;
	public static float hbFaulTime = 8f;
	/// <summary>
	/// A negative count of seconds, unlike the other times here: -7200 is two hours back.
	/// </summary>
	public static double streamRemoveTime = -7200;
	/// <summary>
	/// 604800 seconds is 7 × 86400, one week. beginnerNoRankingDuration below, 259200, is three
	/// days. Both are long integers, where the other times in this group are floats.
	/// </summary>
	public static long beginnerDuration = 604800;
	public static long beginnerNoRankingDuration = 259200;
	public static float goalVibrationTimeFactor = 0.5f;

	// Network
	public static int serverSendRate = 30;
	public static int clientSendRate = 30;
	public static float minInterpolationTime = 0.05f;
	public static float maxInterpolationTime = 0.3f;
	public static float interpolationResetDistance = 5f;
	public static float useBallPositionDistance = 1f;
	public static float usePlayerPositionDistance = 1f;
	public static float lessCanKickOnClient = 0.1f;
	public static int mmMaxPing = 150;
	public static int mmPointsTreshold = 1000;

	// Player movement
	public static float defSpeedHorizontalMax = 6f;
	public static float defSpeedVerticalMax = 6f;
	public static float defAcceleration = 30f;
	public static float defDeceleration = 30f;
	public static float defJumpPower = 5f;
	public static float defTurbo = 1f;
	public static float defAccelTurbo = 1f;
	public static float defDecelTurbo = 1f;
	public static float defFastTurbo = 1.2f;
	public static float defFastAccelTurbo = 1.2f;
	public static float defFastDecelTurbo = 1.2f;
	public static float defFastTurboOtherSports = 1.1f;
	public static float defRacingTurbo = 2.5f;
	public static float defRacingAccelTurbo = 0.5f;
	public static float defRacingDecelTurbo = 0.3f;
	public static float defRacingBallTurbo = 1.8f;
	public static float defRacingBallAccelTurbo = 0.6f;
	public static float defRacingBallDecelTurbo = 0.4f;
	public static float defBasketballTurbo = 1.1f;
	public static float defBasketballTurboTouch = 0.9f;
	public static float defBasketballAccelTurbo = 1.2f;
	public static float defBasketballDecelTurbo = 1.2f;
	public static float defHockeyTurbo = 1.3f;
	public static float defHockeyTurboTouch = 1.2f;
	public static float defHockeyAccelTurbo = 0.4f;
	public static float defHockeyDecelTurbo = 0.2f;
	public static float defHandballTurbo = 1.1f;
	public static float defHandballTurboTouch = 0.9f;
	public static float defHandballAccelTurbo = 1.2f;
	public static float defHandballDecelTurbo = 1.2f;
	public static float heroModelY = 0.2f;
	public static float jumpAllowedFromPlayerY = 0f;
	public static float shiftHeightLimit = -0.1f;
	public static float sensitivityFactor = 1f;

	// Boost
	public static float boostMaxSpeed = 9f;
	public static float boostMaxSpeedClassic = 9f;
	public static float boostMaxSpeedOtherSports = 8f;
	public static float boostTime = 1.2f;
	public static float boostTimeClassic = 1f;
	public static float boostCooldownTimeClassic = 5f;
	public static float boostDownFactor = 0.2f;
	public static float boostAccelerationFactor = 0.5f;
	public static float boostDecelerationFactor = 0.5f;

	// Kick
	public static float kickPowerMax = 20f;
	/// <summary>
	/// 30 is one and a half times kickPowerMax (20).
	/// </summary>
	public static float kickPowerMaxGlueBall = 30f;
	public static float kickPowerIncrease = 20f;
	public static float kickPowerHoldTime = 1f;
	public static float kickCurvePowerMax = 3f;
	public static float kickCurvePowerBottomEdge = 1f;
	public static float kickFireFactor = 1.5f;
	public static float ballSpeedLimit = 60f;
	public static float shotEffectPercentActivate = 0.9f;
	public static float switchKickTime = 3f;
	public static float switchKickRequiredPercentage = 0.25f;
	public static float switchKickDecreasePercentage = 0.5f;
	public static float switchKickDownFactor = 1f;

	// Field and modes
	public static Vector3 hockeyPuckStickPosition = new Vector3(0f, 0.7f, 0.9f);
	public static float tutorialBallZOffset = 10f;
	public static float maxRoyaleRadius = 30f;
	public static float zoneCircleY = 0.02f;
	public static float zoneShieldRectWidth = 60f;
	public static float zoneShieldRectHeight = 10f;
	public static float showNickDistance = 30f;
	public static float emojiWorldDistance = 3f;
	public static float emojiScreenDistance = 0.05f;

	// Audio
	public static double defSFXVolume = 1.0;
	public static double defAmbientVolume = 0.5;
	public static double defMenuMusicVolume = 0.5;
	// The clip numbers of NetworkManager.UHelper: 2 is the fence hit.
	public static int SoundFenceHit = 2;

	// Ranks
	public static string[] ranks = { "Beginner", "Amateur", "Semi-Pro", "Professional", "World Class", "Legend" };
	/// <summary>
	/// Pairs with ranks by index, and both arrays hold six entries. For example, ranks[2]
	/// "Semi-Pro" goes with "1500 - 1999". The ranges are only display text, so changing them moves
	/// no real rank boundary.
	/// </summary>
	public static string[] ranksRange = { "0 - 999", "1000 - 1499", "1500 - 1999", "2000 - 2499", "2500 - 2999", "3000+" };
}
