/*
 * Runs the game's front-end menu: Update does the per-frame work, OnGUI draws one screen chosen by
 * menuState, and Unity's network and master-server callbacks move the menu between states. A
 * host-list refresh starts in ListRefresh. OnMasterServerEvent then starts masterServerTimer, and
 * Update calls PrepareMasterServerList once masterServerWaitTime has passed. Update also pings the
 * visible hosts one at a time, sharing results through hostDataPing. A successful host or client
 * connection starts the StartGame coroutine, which loads the GamePlay level asynchronously. The
 * version and comment helpers read fixed character positions of the strings that room listings
 * carry.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using UnityEngine;

using UnityScript.Lang;

[Serializable]
public partial class Menu : MonoBehaviour
{
    public GUISkin skin;
    public Texture arrowLeft;
    public Texture arrowRight;
    public Texture kickBarFrameTexture;
    public Texture replayBar;
    public Texture replayBarBlack;
    public Texture okIcon;
    public Texture noIcon;
    public GameObject[] sceneObjects;
    public Texture[] otherGamesBanners;
    public Texture whiteSquare;
    public Texture fbIcon;
    public Texture b3dIcon;
    public Texture fullscreenIcon;
    public Texture logoBall3D;
    public GameObject menuBGObjects;
    public Texture linesTexture;
    public Material heroTopDownRedSharedFlagMaterial;
    public Material heroTopDownBlueSharedFlagMaterial;
    public Texture heroTopDownRedTexture;
    public Texture heroTopDownBlueTexture;
    public Texture featureFrame;
    public Texture headGoal;
    public Texture ball2d;
    public Texture anoix;
    public Texture discordCups;
    public Texture shopAdBanner;
    /// <summary>
    /// Row offset into the server list. Update raises it on wheel-down or a Down-arrow release and
    /// lowers it on wheel-up or an Up-arrow release; no bounds are applied there.
    /// </summary>
    private int serverListScrollPosition;
    private int selectedServer = -1;
    private string lastSelectedServerGuid = string.Empty;
    private int positionHeight = 24;
    private int visibleCount = 15;
    /// <summary>
    /// Full host list. hostDataPing is indexed in parallel with it, and Update matches entries by
    /// their first IP address.
    /// </summary>
    private HostData[] hostData;
    /// <summary>
    /// Cached pings indexed like hostData. OnMasterServerEvent sets it to null on each new host
    /// list, and every Update access is null-guarded.
    /// </summary>
    private Ping[] hostDataPing;
    /// <summary>
    /// Rows currently shown. Each hostDataVisible* array is indexed by visible row.
    /// </summary>
    private HostData[] hostDataVisible;
    /// <summary>
    /// Maps a visible row to its index in hostData and hostDataPing, so a ping started for a row
    /// can be cached and reused across list rebuilds.
    /// </summary>
    private int[] hostDataVisibleIndex;
    private Ping[] hostDataVisiblePing;
    private bool[] hostDataVisiblePingIsDone;
    private Texture[] hostDataVisibleFlagsTextures;
    private bool[] hostDataVisibleShowDarker;
    private int[] hostDataVisibleFilterNumber;
    private bool[] hostDataVisibleIsDedicated;
    private int[] hostDataVisibleRank;
    private int[] hostDataVisibleRankPoints;
    private int[] hostDataVisibleGKCount;
    private int[] hostDataVisibleDFCount;
    private int[] hostDataVisibleATCount;
    private string[] hostDataVisibleCC;
    private string[] hostDataVisiblePlayersInfo;
    private string[] hostDataPlayersInfo;
    /// <summary>
    /// Chooses the screen OnGUI draws. It is forced to Off while the shop is open and goes back to
    /// Main when the shop closes.
    /// </summary>
    [NonSerialized]
    public MenuState menuState = MenuState.Main;
    /// <summary>
    /// Return target for the FullscreenOptions screen once ShopManager reports it finished.
    /// </summary>
    private MenuState prevMenuState;
    private bool menuJustOpened;
    private string BAS_RegLogin = string.Empty;
    private string BAS_RegPassword = string.Empty;
    private string BAS_RegPasswordConfirmation = string.Empty;
    private string BAS_RegEMail = string.Empty;
    private string BAS_RegCheckedLogin = string.Empty;
    private string BAS_LoginLogin = string.Empty;
    private string BAS_LoginPassword = string.Empty;
    private bool BAS_AutoLogin;
    private bool BAS_AutoLoginFromStart;
    private string BAS_UserPanelNick = string.Empty;
    private int BAS_UserPanelTeam;
    private Vector2 BAS_UserPanelTeamScroll;
    private int BAS_UserPanelTeamPlayers;
    private Vector2 BAS_UserPanelTeamPlayersScroll;
    private int BAS_UserPanelTeamManage;
    private Vector2 BAS_UserPanelTeamManageScroll;
    private int BAS_UserPanelTeamPlayersManage;
    private Vector2 BAS_UserPanelTeamPlayersManageScroll;
    private string BAS_UserPanelTeamManageTagColors = string.Empty;
    private string BAS_UserPanelTeamManageName = string.Empty;
    private string BAS_UserPanelTeamManageCreateTag = string.Empty;
    private string BAS_UserPanelTeamManageCreateTagColors = string.Empty;
    private string BAS_UserPanelTeamManageCreateName = string.Empty;
    private string BAS_UserPanelTeamManageCreateTagChecked = string.Empty;
    private int BAS_UserPanelTeamManageUpgradeTeamItemID = -1;
    private string BAS_UserPanelTeamManageInviteLogin = string.Empty;
    private string BAS_PasswordResetEMail = string.Empty;
    private string BAS_PasswordResetCode = string.Empty;
    private string BAS_PasswordResetOldPwd = string.Empty;
    private string BAS_PasswordResetNewPwd = string.Empty;
    private string BAS_PasswordResetNewPwdConfirmation = string.Empty;
    private int BAS_TeamInvitations;
    private Vector2 BAS_TeamInvitationsScroll;
    private int BAS_TeamInvitationsPlayers;
    private Vector2 BAS_TeamInvitationsPlayersScroll;
    private string roomName = string.Empty;
    private string roomPassword = string.Empty;
    private int roomMaxPlayers = StaticVariables.defMaxPlayers;
    private bool roomShowOnList = true;
    /// <summary>
    /// Rewritten by Update from the player's beginner status; the user's choice is kept only while
    /// that status does not change.
    /// </summary>
    private bool roomIsBeginner;
    private bool roomIsPro;
    private bool roomIsOldSchool;
    private bool roomIsFast = true;
    private string lastVersionString = string.Empty;
    private int showUpdateInfo;
    private string enteredPassword = string.Empty;
    private bool setPasswordFieldFocus = true;
    [NonSerialized]
    public string errorMessage = string.Empty;
    private bool roomLinkHasPassword;
    [NonSerialized]
    public string roomLinkGUID = string.Empty;
    private bool connectNow;
    private int playersCount;
    private int roomsCount;
    /// <summary>
    /// Negative means idle. OnMasterServerEvent sets it to 0, and Update counts it up to
    /// masterServerWaitTime (0.05 s), then processes the list and sets it back to -1.
    /// </summary>
    private float masterServerTimer = -1f;
    private float masterServerWaitTime = 0.05f;
    /// <summary>
    /// Starts high and grows every Update, so it measures time since it was last set to a lower
    /// value.
    /// </summary>
    private float selectedTime = 99f;
    private bool mouseDown;
    private bool isJoin = true;
    private bool nickPaletteOpened;
    private bool panelNickPaletteOpened;
    private bool panelCreateTeamTagPaletteOpened;
    private bool panelTeamTagPaletteOpened;
    private float lastRealtimeSinceStartup;
    private int[] incs = new int[16];
    private Texture[] filterSmallIcons;
    /// <summary>
    /// -2 means no refresh has been requested yet. The first ListRefresh sets it to 0, Update
    /// counts it to 4 s, and then it settles at -1 for good.
    /// </summary>
    private float firstRefreshTimer = -2f;
    private bool isMatchmaking;
    private int bestServerIndex = -1;
    private string bestServerGuid = string.Empty;
    /// <summary>
    /// Matchmaking progress. Update moves Started to Search when a host list arrives, and the
    /// connection callbacks set ConnectionOK or ConnectionFailed.
    /// </summary>
    private MMStatus mmStatus = MMStatus.NULL;
    private float mmConnectingTimer;
    private float mmRoomRefreshTimer;
    private float mmLastConnectionTryTimer;
    private int mmRoomCount;
    private bool mmNoRoomsToConnect;
    private bool mmHostPossible;
    private UnityScript.Lang.Array failedRoomGuides;
    private int secondMenuNumber;
    private int prevSecondMenuNumber;
    /// <summary>
    /// Horizontal slide of the menu, kept between -250 (secondMenuNumber non-zero) and 0
    /// (secondMenuNumber zero) by Update.
    /// </summary>
    private float currentMenuXOffset;
    /// <summary>
    /// Holds the LoadLevelAsync operation started by StartGame.
    /// </summary>
    private AsyncOperation async;
    private float ffScale;
    private Vector2 updateInfoScroll;
    private Vector2 newsScroll;
    private Vector2 streamsScroll;
    private bool isGuideShort = true;
    private int guidePage;
    private bool filterPassword = true;
    private bool filterBeginners = true;
    private bool filterDedicated = true;
    private bool filterNormal = true;
    private string filterName = string.Empty;
    private bool filterShowEmpty = true;
    private int prevNewsNumber;
    /// <summary>
    /// Two matchmaking server slots, both set to GameServerHost(). Awake sizes mmServersPing to
    /// match.
    /// </summary>
    private string[] mmServersIp = new string[]{GameServerHost(), GameServerHost()};
    private Ping[] mmServersPing;
    private bool mmPingsDone;
    private Vector2 playersInfoScroll;
    private string playersInfoRedSpec = string.Empty;
    private string playersInfoBlue = string.Empty;
    private Vector2 playersPlayingScroll;
    private UnityScript.Lang.Array playersPlaying;
    private HostData lastCurrentHostData;
    private int filterPlayerType;
    private int filterServerMode;
    [NonSerialized]
    public static Menu instance;
    public virtual void Awake()
    {
        // Uses Unity's object truth test, so a destroyed earlier instance also counts as missing.
        if (!instance) instance = this;
        StaticVariables.replayLink = string.Empty;
        // Points Unity's legacy master server and NAT facilitator at the game host on ports 23466
        // and 50005 before any list request or connection.
        MasterServer.ipAddress = GameServerHost();
        MasterServer.port = 23466;
        Network.natFacilitatorIP = GameServerHost();
        Network.natFacilitatorPort = 50005;
        StaticVariables.filterNumber = 0;
        roomIsBeginner = StaticVariables.roomIsBeginner;
        roomIsFast = true;
        roomIsPro = false;
        roomIsOldSchool = false;
        failedRoomGuides = new UnityScript.Lang.Array();
        // One ping slot for each matchmaking server address, cleared whenever a new host list is
        // processed.
        mmServersPing = new Ping[Extensions.get_length(mmServersIp)];
    }

    public virtual void Update()
    {
        {
            // Dedicated servers skip the animation, the refresh timers and the shop and shader
            // updates below.
            if (!GlobalManager.instance.isDedicated)
            {

                GlobalManager.instance.timeSinceTheLastRankGame += Time.unscaledDeltaTime;
                // ffScale oscillates between -8 and +8 at 7 radians per second of unscaled time.
                // It is updated only while the tutorial or tips are unfinished, or in the editor;
                // otherwise it keeps its last value.
                if (((GlobalManager.instance.tutorialDone == 0) || (GlobalManager.instance.readTipsDone == 0)) || Application.isEditor) ffScale = Mathf.Sin(Time.unscaledTime * 7f) * 8f;
                prevSecondMenuNumber = secondMenuNumber;

                // Ease-out slide: the speed starts at 1000 px/s and drops in proportion to how
                // close the offset is to its target, with a floor of 20 px/s.
                float velocityBig = 1000f;
                float velocitySmall = -250f;
                if (secondMenuNumber == 0)
                {
                    // Moving toward 0. At an offset of -125 the ratio is 0.5, so the speed is 1000
                    // - 0.5*1000 = 500. At -25 it is 100, and at -5 it would be 20.
                    if (currentMenuXOffset > velocitySmall)
                    {
                        velocityBig -= (1f - currentMenuXOffset / velocitySmall) * velocityBig;
                        if (velocityBig < 20f) velocityBig = 20f;
                    }
                    currentMenuXOffset += Time.unscaledDeltaTime * velocityBig;
                    if (currentMenuXOffset > 0) currentMenuXOffset = 0;
                }
                else
                {
                    // Moving toward -250. At an offset of -125 the speed is 1000 - 0.5*1000 = 500.
                    // At -240 it is 40, and at 0 the full 1000 applies.
                    if (currentMenuXOffset < 0)
                    {
                        velocityBig -= currentMenuXOffset / velocitySmall * velocityBig;
                        if (velocityBig < 20f) velocityBig = 20f;
                    }
                    currentMenuXOffset -= Time.unscaledDeltaTime * velocityBig;
                    if (currentMenuXOffset < velocitySmall) currentMenuXOffset = velocitySmall;
                }
                // The second refresh timer runs only while it is non-negative. Once the first
                // timer has finished (-1), it is stopped at -1 after 8 s.
                if (GlobalManager.instance.secondRefreshTimer >= 0) GlobalManager.instance.secondRefreshTimer += StaticVariables.UnscaledDeltaTimeOrPause();
                if ((firstRefreshTimer == -1f) && (GlobalManager.instance.secondRefreshTimer >= 8f))
                {
                    GlobalManager.instance.secondRefreshTimer = -1f;
                }
                if (firstRefreshTimer >= 0) firstRefreshTimer += StaticVariables.UnscaledDeltaTimeOrPause();
                // After 4 s the first timer retires to -1 and retries the request once if the host
                // list arrived empty. Because ListRefresh resets the timer only from -2, this
                // retry cannot repeat.
                if (firstRefreshTimer >= 4f)
                {
                    firstRefreshTimer = -1f;
                    if ((hostData != null) && (Extensions.get_length(hostData) == 0)) ListRefresh();
                }
                ShopManager.instance.MuteEffects(false, false);
                // Publishes Time.time to every shader as _UnscaledTime.
                Shader.SetGlobalFloat("_UnscaledTime", Time.time);
            }
            ShopManager.instance.prevSkyBoxMaterial = ShopManager.instance.skyBoxMaterial;
            long elapsed;
            long myTime;
            // Beginner status is computed only when the server time and the first-run time are
            // both known and the first-run time is not in the future; otherwise the player is
            // never a beginner.
            if ((BASManager.instance.serverTime > 0) && (StaticVariables.firstRunTime > 0) && (BASManager.instance.serverTime >= StaticVariables.firstRunTime))
            {
                // Account age is the larger of the time since first run and the time since
                // registration. For example, a first run 1,000 s ago and a registration 5,000 s
                // ago give elapse = 5,000.
                elapsed = (long)(BASManager.instance.serverTime - StaticVariables.firstRunTime);
                myTime = 0;
                if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged)
                    myTime = (long)(BASManager.instance.serverTime - StaticVariables.StrDateTimeToTime(BASManager.instance.basPlayer.regDateTime));
                StaticVariables.elapse = (long)Mathf.Max((float)elapsed, (float)myTime);
                // Admins are treated as beginners regardless of age; everyone else only while
                // elapse is below beginnerDuration.
                if ((StaticVariables.elapse < StaticVariables.beginnerDuration) || ((BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged) && (BASManager.instance.basPlayer.rank == Rank.Admin)))
                {
                    // Runs only on the frame the player becomes a beginner, so the default room
                    // setting is applied once: off for admins, on for others. After that, user
                    // changes persist.
                    if (!StaticVariables.isBeginner) if ((BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged) && (BASManager.instance.basPlayer.rank == Rank.Admin))
                        {
                            roomIsBeginner = false;
                            StaticVariables.roomIsBeginner = roomIsBeginner;
                        }
                        else
                        {
                            roomIsBeginner = true;
                            StaticVariables.roomIsBeginner = roomIsBeginner;
                        }
                    StaticVariables.isBeginner = true;
                }
                else
                {
                    // Once out of the beginner window, the room setting is cleared every frame.
                    StaticVariables.isBeginner = false;
                    roomIsBeginner = false;
                }
            }
            else
            {
                StaticVariables.isBeginner = false;
                roomIsBeginner = false;
            }
            if (Input.GetAxis("Mouse ScrollWheel")<0 || Input.GetKeyUp(KeyCode.DownArrow)) serverListScrollPosition++;
            else if (Input.GetAxis("Mouse ScrollWheel")>0 || Input.GetKeyUp(KeyCode.UpArrow)) serverListScrollPosition--;
            // Real seconds since the previous Update, unaffected by timeScale or pausing.
            StaticVariables.delta = Time.realtimeSinceStartup-lastRealtimeSinceStartup;
            lastRealtimeSinceStartup = Time.realtimeSinceStartup;
            // The menu needs a free pointer, so the cursor is made visible and unlocked every
            // frame.
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            selectedTime = (selectedTime+StaticVariables.UnscaledDeltaTimeOrPause());
            if (masterServerTimer>=0) masterServerTimer += (StaticVariables.UnscaledDeltaTimeOrPause());
            int i;
            // Runs once per received host list, after the short wait: it builds the list and moves
            // matchmaking from Started to Search. It also clears the server pings so they are
            // taken again.
            if (masterServerTimer>=masterServerWaitTime)
            {
                masterServerTimer = -1f;
                PrepareMasterServerList();
                if (isMatchmaking && mmStatus == MMStatus.Started) mmStatus = MMStatus.Search;
                mmPingsDone = false;
                for (i=0 ; i<Extensions.get_length(mmServersPing); i ++) mmServersPing[i] = null;
            }
            // A recording still running when the menu is active is stopped here, and the player is
            // asked whether to save it.
            if (ReplayManager.instance.isRecording)
            {
                ReplayManager.instance.StopRecording();
                menuState = MenuState.SaveReplayConfirmation;
            }
            // Pings visible hosts one at a time, in row order. A finished ping is marked done, and
            // a pending ping stops the scan. A dedicated row without a ping gets one started and
            // also stops the scan; non-dedicated rows without a ping are passed over. For example,
            // with rows A (done), B (dedicated, none) and C, the first frame marks A and starts B,
            // later frames stop at B until it finishes, and only then is C reached.
            if ((hostDataVisible as object[]).Length > 0)
            {
                for (i=0 ; i<(hostDataVisible as object[]).Length ; i ++)
                {
                    // Reuses a ping cached for the same hostData entry, so rows rebuilt from the
                    // list do not ping again.
                    if (hostDataPing != null && hostDataPing[hostDataVisibleIndex[i]] != null) hostDataVisiblePing[i] = hostDataPing[hostDataVisibleIndex[i]];
                    if ((hostDataVisiblePing[i] != null) && (hostDataVisiblePing[i].isDone))
                    {
                        hostDataVisiblePingIsDone[i] = true;
                        // Copies the finished ping to every hostData entry with the same first IP,
                        // so hosts sharing an address are not pinged separately.
                        for (int j = 0; j < (hostData as object[]).Length; j++)
                            if ((hostDataVisible[i].ip[0] == hostData[j].ip[0]) && (hostDataPing != null)) hostDataPing[j] = hostDataVisiblePing[i];
                    }
                    else if (((hostDataVisiblePing[i] != null) && (!(hostDataVisiblePing[i].isDone))) || (((object)(hostDataVisiblePing[i]) == null) && hostDataVisibleIsDedicated[i]))
                    {
                        if (hostDataVisiblePing[i] != null && !hostDataVisiblePing[i].isDone)
                        {
                            break;
                        }
                        if (((object)(hostDataVisiblePing[i]) == null) && hostDataVisibleIsDedicated[i])
                        {
                            hostDataVisiblePing[i] = new Ping(hostDataVisible[i].ip[0]);
                            hostDataVisiblePingIsDone[i] = false;
                            // Caches the new ping under the row's hostData index so later list
                            // rebuilds can pick it up.
                            if (hostDataPing != null) hostDataPing[hostDataVisibleIndex[i]] = hostDataVisiblePing[i];
                            break;
                        }
                    }
                }
            }
            if (ReplayManager.instance.isWwwLoading) ShowReplayLoadingScreen();
            if (ShopManager.instance.menuState == ShopMenuState.Off) ShopManager.instance.PromoPreviewControl();
            MatchMakingService();
        }
    }

    public virtual void OnGUI()
    {
        // Nothing is drawn while the admin console is open or on a dedicated server.
        if (AdminManager.instance.activeConsole) return;
        if (GlobalManager.instance.isDedicated) return;
        GUI.skin = skin;
        ShopManager.instance.OnGUIService();
        // Keeps requesting focus for the control named passwordField until a Repaint event has
        // gone by, so the focus takes effect in a drawn frame.
        if (setPasswordFieldFocus)
        {
            GUI.FocusControl("passwordField");
            if (Event.current.type.Equals(EventType.Repaint)) setPasswordFieldFocus = false;
        }
        // Login box anchored bottom-left: 250x75 pixels with a 10-pixel margin (top at height-85,
        // so its bottom sits at height-10).
        if (ShopManager.instance.menuState == ShopMenuState.Off)
            if (menuState == MenuState.Main || menuState == MenuState.ServerList)
                LoggedBox(new Rect((float)10, (float)(Screen.height - 85), (float)250, (float)75));
        if (ShopManager.instance.menuState == ShopMenuState.Off && menuState == MenuState.Main)
        {
            // Right-aligned 270-pixel-wide guide box with a 10-pixel margin. Short form: top at
            // mid-screen minus 100, height 180. Long form: top at mid-screen minus 300, height
            // 500. On a 1080-pixel screen the tops are 440 and 240.
            Rect rectGuideBox = new Rect(Screen.width - 270 - 10, Screen.height * 0.5f - 150f + 40f + 10f, 270f, 180f);
            if (!isGuideShort) rectGuideBox = new Rect(Screen.width - 270 - 10, Screen.height * 0.5f - (150f + 150f), 270f, 500f);
            GuideBox(rectGuideBox);
        }
        // Exactly one screen routine runs per GUI event. Several paired states (the two replay
        // dialogs, both password-change states, both change-finish states) share one routine.
        switch (menuState)
        {
            case MenuState.Main:
                // Reaching the main screen ends any connection attempt flag.
                GlobalManager.instance.connectingInProgress = false;
                MenuMain();
                break;
            case MenuState.ServerList:
                MenuServerList();
                break;
            case MenuState.CreateRoom:
                MenuCreateRoom();
                break;
            case MenuState.EnterPassword:
                MenuEnterPassword();
                break;
            case MenuState.Connecting:
                MenuConnecting();
                break;
            case MenuState.Error:
                MenuError();
                break;
            case MenuState.PlayerName:
                MenuPlayerName();
                break;
            case MenuState.LinkConnecting:
                MenuLinkConnecting();
                break;
            case MenuState.SaveReplayConfirmation:
                MenuSaveReplayConfirmation();
                break;
            case MenuState.ReplayLoading:
                MenuReplayLoading();
                break;
            case MenuState.GameLoading:
                MenuGameLoading();
                break;
            case MenuState.UpdateInfo:
                MenuUpdateInfo();
                break;
            case MenuState.News:
                MenuNews();
                break;
            case MenuState.FullscreenOptions:
                // The option screens return true when closed. Fullscreen options go back to
                // whichever screen opened them; the other three go back to Options.
                if (ShopManager.instance.FullscreenOptions()) menuState = prevMenuState;
                break;
            case MenuState.About:
                MenuAbout();
                break;
            case MenuState.AboutRanks:
                MenuAboutRanks();
                break;
            case MenuState.TopRanks:
                MenuTopRanks();
                break;
            case MenuState.OpenReplayDialog:
            case MenuState.SaveReplayDialog:
                OpenReplayDialog();
                break;
            case MenuState.ExitConfirmation:
                MenuExitConfirmation();
                break;
            case MenuState.Options:
                MenuOptions();
                break;
            case MenuState.ShirtNumberOptions:
                if (ShopManager.instance.ShirtNumberOptions(false)) menuState = MenuState.Options;
                break;
            case MenuState.ProOptions:
                if (ShopManager.instance.ProOptions(false)) menuState = MenuState.Options;
                break;
            case MenuState.HideShotEffectsOptions:
                if (ShopManager.instance.MuteEffectsOptions()) menuState = MenuState.Options;
                break;
            case MenuState.LevelLoading:
                MenuLevelLoading();
                break;
            case MenuState.Credits:
                MenuCredits();
                break;
            case MenuState.HallOfFame:
                MenuHallOfFame();
                break;
            case MenuState.GameSelection:
                MenuGameSelection();
                break;
            case MenuState.BAS_AccRegSteamMain:
                MenuBasAccRegSteamMain();
                break;
            case MenuState.BAS_AccRegFinish:
                MenuBasAccRegFinish();
                break;
            case MenuState.BAS_AccLoginMain:
                MenuBasAccLoginMain();
                break;
            case MenuState.BAS_AccLoginFinish:
                MenuBasAccLoginFinish();
                break;
            case MenuState.BAS_AccUserPanel:
                MenuBasAccUserPanel();
                break;
            case MenuState.BAS_AccUserPanelFinish:
                MenuBasAccUserPanelFinish();
                break;
            case MenuState.BAS_AccUserPanelLeaveTheTeamConfirmation:
                MenuBasAccUserPanelLeaveTheTeamConfirmation();
                break;
            case MenuState.BAS_AccUserPanelLeaveTheTeamFinish:
                MenuBasAccUserPanelLeaveTheTeamFinish();
                break;
            case MenuState.BAS_AccUserPanelTeamManage:
                MenuBasAccUserPanelTeamManage();
                break;
            case MenuState.BAS_AccUserPanelTeamManageUpdateTeamFinish:
                MenuBasAccUserPanelTeamManageUpdateTeamFinish();
                break;
            case MenuState.BAS_AccUserPanelTeamManageCreate:
                MenuBasAccUserPanelTeamManageCreate();
                break;
            case MenuState.BAS_AccUserPanelTeamManageCreateFinish:
                MenuBasAccUserPanelTeamManageCreateFinish();
                break;
            case MenuState.BAS_AccUserPanelTeamManageRemovePlayerConfirmation:
                MenuBasAccUserPanelTeamManageRemovePlayerConfirmation();
                break;
            case MenuState.BAS_AccUserPanelTeamManageRemovePlayerFinish:
                MenuBasAccUserPanelTeamManageRemovePlayerFinish();
                break;
            case MenuState.BAS_AccUserPanelTeamManageDeleteTeamConfirmation:
                MenuBasAccUserPanelTeamManageDeleteTeamConfirmation();
                break;
            case MenuState.BAS_AccUserPanelTeamManageDeleteTeamFinish:
                MenuBasAccUserPanelTeamManageDeleteTeamFinish();
                break;
            case MenuState.BAS_AccUserPanelTeamManageUpgradeTeamConfirmation:
                MenuBasAccUserPanelTeamManageUpgradeTeamConfirmation();
                break;
            case MenuState.BAS_AccUserPanelTeamManageUpgradeTeamFinish:
                MenuBasAccUserPanelTeamManageUpgradeTeamFinish();
                break;
            case MenuState.BAS_AccUserPanelTeamManageInvitePlayer:
                MenuBasAccUserPanelTeamManageInvitePlayer();
                break;
            case MenuState.BAS_AccUserPanelTeamManageInvitePlayerFinish:
                MenuBasAccUserPanelTeamManageInvitePlayerFinish();
                break;
            case MenuState.BAS_AccTeamInvitations:
                MenuBasAccTeamInvitations();
                break;
            case MenuState.BAS_AccTeamInvitationsFinish:
                MenuBasAccTeamInvitationsFinish();
                break;
            case MenuState.BAS_AccPasswordReset:
                MenuBasAccPasswordReset();
                break;
            case MenuState.BAS_AccPasswordResetSendCodeFinish:
                MenuBasAccPasswordResetSendCodeFinish();
                break;
            case MenuState.BAS_AccPasswordChange:
            case MenuState.BAS_AccPasswordResetChangePassword:
                MenuBasAccPasswordChange();
                break;
            case MenuState.BAS_AccPasswordChangeFinish:
            case MenuState.BAS_AccPasswordResetChangeFinish:
                BAS_AccPasswordChangeFinish();
                break;
            case MenuState.BAS_AccChangeNick:
                MenuBasAccChangeNick();
                break;
            case MenuState.BAS_AccChangeNickFinish:
                MenuBasAccChangeNickFinish();
                break;
        }
        // State changes from the shop are applied only on Repaint, so the Layout and Repaint
        // passes of one frame draw the same controls. JustOff is a one-frame handoff that closes
        // the shop and brings back the main menu.
        if (Event.current.type.Equals(EventType.Repaint))
        {
            if ((ShopManager.instance.menuState != ShopMenuState.Off) && (ShopManager.instance.menuState != ShopMenuState.JustOff)) menuState = MenuState.Off;
            else if (ShopManager.instance.menuState == ShopMenuState.JustOff)
            {
                ShopManager.instance.menuState = ShopMenuState.Off;
                menuState = MenuState.Main;
            }
        }
    }

    /// <summary>
    /// Called when this client has started hosting. It follows the same path as a successful client
    /// connection.
    /// </summary>
    public virtual void OnServerInitialized()
    {
        if (isMatchmaking) mmStatus = MMStatus.ConnectionOK;
        StartCoroutine(StartGame());
    }

    public virtual void OnConnectedToServer()
    {
        if (isMatchmaking) mmStatus = MMStatus.ConnectionOK;
        StartCoroutine(StartGame());
    }

    /// <summary>
    /// In matchmaking, a failure only sets the status and no error screen is shown. Otherwise a
    /// message is chosen, and the room link is dropped unless the password was wrong, so a retry
    /// can use the same link.
    /// </summary>
    public virtual void OnFailedToConnect(NetworkConnectionError error)
    {
        errorMessage = string.Empty;
        if (isMatchmaking) mmStatus = MMStatus.ConnectionFailed;
        else
        {
            if (error == NetworkConnectionError.InvalidPassword) errorMessage = "Invalid password.";
            else if (error == NetworkConnectionError.TooManyConnectedPlayers)
            {
                errorMessage = "The room is full.";
                roomLinkGUID = string.Empty;
            }
            else
            {
                errorMessage = "Cannot connect to this room. Try another one.";
                roomLinkGUID = string.Empty;
            }
            if (errorMessage != string.Empty)
            {
                menuState = MenuState.Error;
                // Calls the ShowDiv function of the hosting web page with the arguments divLoad
                // and 0.
                Application.ExternalCall("ShowDiv", new object[]{"divLoad",0});
            }
        }
        // Disconnects after every failure, whether or not matchmaking is active.
        Network.Disconnect();
    }

    public virtual void OnMasterServerEvent(MasterServerEvent msEvent)
    {
        if (msEvent == MasterServerEvent.HostListReceived)
        {
            // Starts the short wait that Update uses before processing the list, and drops the
            // ping cache because hostData indices may now refer to different hosts.
            masterServerTimer = 0;
            hostDataPing = null;
        }
    }

    public virtual void OnFailedToConnectToMasterServer(NetworkConnectionError info)
    {
        Debug.Log(("Could not connect to master server: ") + (info));
        Network.Disconnect();
        // On a dedicated server, a master-server failure reloads the MenuServerList scene.
        if (GlobalManager.instance.isDedicated) Application.LoadLevel("MenuServerList");
    }

    public virtual int IsSparringRoom(int i)
    {
        string strTrainingCheckRed = MasterToPlayerInfo(hostDataPlayersInfo[i], Team.Red, false);
        string strTrainingCheckBlue = MasterToPlayerInfo(hostDataPlayersInfo[i], Team.Blue, false);
        string strTrainingCheckNow = null;
        bool bSameTeamRed = true;
        bool bSameTeamBlue = true;
        for (int x = 0; x < 2; x++)
        {
            bool bSameTeam = true;
            if (x == 0) strTrainingCheckNow = strTrainingCheckRed;
            else strTrainingCheckNow = strTrainingCheckBlue;
            string[] splitted = strTrainingCheckNow.Split("\n".ToCharArray());
            if ((splitted as System.Array).Length>=4)
            {
                string[] splittedStatus = splitted[1].Split(" ".ToCharArray());
                if ((splittedStatus as System.Array).Length>=2)
                {
                    string team1 = splittedStatus[0];
                    if (team1!=string.Empty && team1!="^0")
                    {
                        for (int j = 2; j < (splitted as System.Array).Length; j++)
                        {
                            string[] splittedNow = splitted[j].Split(" ".ToCharArray());
                            if ((splittedNow as System.Array).Length >= 2)
                            {
                                string team2 = splittedNow[0];
                                if (team1 != team2)
                                {
                                    bSameTeam = false;
                                    break;
                                }
                            }
                        }
                    }
                    else bSameTeam = false;
                }
                else bSameTeam = false;
            }
            else bSameTeam = false;
            if (x == 0) bSameTeamRed = bSameTeam;
            else bSameTeamBlue = bSameTeam;
        }
        // Both sides uniform gives 2, exactly one gives 1, neither gives 0.
        return ((bSameTeamRed && bSameTeamBlue) != false)?2:((bSameTeamRed||bSameTeamBlue) != false)?1:0;
    }

    /// <summary>
    /// Returns 0 when the global version is unknown, not exactly 5 characters long, or equal to the
    /// local version. Otherwise it returns 1 if the global version sorts at or after the local one
    /// in a case-insensitive, culture-aware comparison, and -1 if it sorts before. For example,
    /// "1.2.4" against a local "1.2.3" gives 1.
    /// </summary>
    public virtual int CheckTheCurrentGlobalVersion()
    {
        return ((StaticVariables.currentGlobalVersionString != string.Empty) && (StaticVariables.currentGlobalVersionString.Length == 5)) ? ((StaticVariables.currentGlobalVersionString == StaticVariables.versionString) ? 0 : ((string.Compare(StaticVariables.currentGlobalVersionString, StaticVariables.versionString, true) >= 0) ? 1 : (-1))) : 0;
    }

    /// <summary>
    /// Returns -1 for comments shorter than 8 characters. Otherwise characters 3-7 are the room's
    /// version. A match with the local version, or with a version in supportedPrevServerVersions,
    /// gives 0; a version that sorts after the local one gives 1; one that sorts before gives -1.
    /// </summary>
    public virtual int CheckTheRoomVersionFromMaster(string comment)
    {
        if (comment.Length > 3)
        {
            string roomVersion = string.Empty;
            if (comment.Length >= 8)
            {
                roomVersion = comment.Substring(3, 5);
                return ((roomVersion == StaticVariables.versionString) || (StaticVariables.supportedPrevServerVersions.Contains(roomVersion))) ? 0 : ((string.Compare(roomVersion, StaticVariables.versionString, true) >= 0) ? 1 : (-1));
            }
            else return -1;
        }
        else return -1;
    }

    /// <summary>
    /// Same rule as CheckTheCurrentGlobalVersion, applied to lastVersionString instead.
    /// </summary>
    public virtual int CheckTheLastVersion()
    {
        return ((lastVersionString != string.Empty) && (lastVersionString.Length == 5)) ? ((lastVersionString == StaticVariables.versionString) ? 0 : ((string.Compare(lastVersionString, StaticVariables.versionString, true) >= 0) ? 1 : (-1))) : 0;
    }

    /// <summary>
    /// With at least 10 characters, character 8 is read as a digit and made zero-based: '3' gives
    /// stadium index 2, which GlobalManager maps to a filter number. Shorter comments give 1.
    /// </summary>
    public virtual int TheRoomFilterNumberFromMaster(string comment)
    {
        int stadium = 0;
        int doubleGoal = 0;
        if (comment.Length >= 10)
        {
            stadium = (System.Convert.ToInt32(comment[8]) - 0x30) - 1;
            doubleGoal = (System.Convert.ToInt32(comment[9]) - 0x30) - 1;
            return GlobalManager.instance.StadiumIndexToFilter(stadium);
        }
        else return 1;
    }

    /// <summary>
    /// Coroutine that loads the GamePlay level if level 1 is streamed in; otherwise it shows the
    /// game-loading screen.
    /// </summary>
    public virtual IEnumerator StartGame()
    {
        ShopManager.instance.DeactivateAllPreviewEffects();
        if (Application.CanStreamedLevelBeLoaded(1))
        {
            StaticVariables.nick = StaticVariables.ValidateNick(StaticVariables.nick, true);
            // Pausing the network message queue keeps incoming messages from being handled while
            // the scene is switching.
            Network.isMessageQueueRunning = false;
            if (Application.isWebPlayer) Cursor.visible = false;
            menuState = MenuState.LevelLoading;
            // Waits one frame so the LevelLoading screen can be drawn before the asynchronous load
            // starts.
            yield return null;
            async = Application.LoadLevelAsync("GamePlay");
        }
        else ShowGameLoadingScreen(false);
    }

    /// <summary>
    /// Asks the master server for hosts of StaticVariables.gameTypeName. The reply arrives through
    /// OnMasterServerEvent, and the first call also starts the 4-second empty-list retry timer.
    /// </summary>
    public virtual void ListRefresh()
    {
        Debug.Log("ListRefresh");
        if (firstRefreshTimer == -2f) firstRefreshTimer = 0;
        MasterServer.RequestHostList(StaticVariables.gameTypeName);
    }
}
