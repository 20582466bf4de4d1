/*
 * Tracks match statistics per player and per team for a networked ball game and its racing mode,
 * and draws them in an immediate-mode stats menu and racing HUD. On the server or in an offline
 * game, the stats are gathered in several places. Update adds up running distance, the kick and
 * touch hooks keep short histories of who last played the ball, IncreasePlayersTime adds play and
 * possession time, and AddGoal credits goals and assists. CountStats folds these into team totals,
 * percentages, points and sorted rankings. The server sends results to others through
 * single-letter RPCs and records replay funcs, while the Sync methods and AddStatPlayer apply
 * incoming values on clients and during replay playback. StartNewGame must run before anything is
 * counted, because most of the mutating methods act only while status is 2.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Security.Cryptography;
using System.Linq;

// DescriptiOn: Manages stats
[System.Serializable]
public class StatsManager : MonoBehaviour
{
    /// <summary>
    /// Skin whose "LabelBigBlack" and "LabelBigWhite" styles ShowPlayerRacingStats fetches,
    /// left-aligns while drawing, and then restores to their earlier alignment.
    /// </summary>
    public GUISkin                  skin;
    /// <summary>
    /// Singleton set by the first Awake. Most methods use it and GameManager.instance directly, so
    /// both must exist before Update runs.
    /// </summary>
    [NonSerialized] public static StatsManager instance;

    // Class var
    [NonSerialized] public UnityScript.Lang.Array   statPlayers; // CStatPlayers
    /// <summary>
    /// Newest-first history of recent kickers, holding indexes into statPlayers and not GameManager
    /// player slots. -1 marks an empty slot, and the whole array is cleared after every goal and at
    /// a new game.
    /// </summary>
    [NonSerialized] public int[]            ballKickPlayerIndexes; // For getting who kicked the ball last
    /// <summary>
    /// Newest-first history of recent touchers, also holding statPlayers indexes. AddGoal scans all
    /// ten slots for the scorer and the first four for an assist. IncreasePlayersTime credits
    /// possession to slot 0.
    /// </summary>
    [NonSerialized] public int[]            ballTouchPlayerIndexes; // For getting who touch the ball last

    /// <summary>
    /// Any non-zero value makes Update close the game menu every frame. The value 2 is cleared by
    /// the next Update, while 1 stays until Escape or the menu key is released.
    /// </summary>
    [NonSerialized] public int              showStats                       =   0; // 0 = nothing, 1 = end game, 2 = press key menu
    /// <summary>
    /// Page shown by StatsMenu. In the code, -2 draws the overview, -1 the rankings page, and
    /// values of 0 or more index statPlayers directly for a single-player page. The arrow buttons
    /// cycle through all of these.
    /// </summary>
    [NonSerialized] public int              showPlayer                      =   -2; // -2 = non, -1 = overall, 0 > bestRanking
    /// <summary>
    /// statPlayers index used by the racing HUD. Update recomputes it every frame in racing mode,
    /// and it stays -2 when no entry matches the local or followed player.
    /// </summary>
    [NonSerialized] public int              showPlayerRacing                =   -2; // -2 = non, 0 > playerIndexes

    // Games
    [NonSerialized] public int              status; // 0 = waiting, 1 = finished, 2 = playing
    /// <summary>
    /// Main texture of the red hero material, taken in Start. CacheTextures copies it into
    /// redTextureCached, which is what the menus actually draw.
    /// </summary>
    [NonSerialized] public Texture          redTexture;
    /// <summary>
    /// Main texture of the blue hero material, copied by CacheTextures the same way.
    /// </summary>
    [NonSerialized] public Texture          blueTexture;
    /// <summary>
    /// Pixel copy of redTexture used as the red team icon. It is null when redTexture is missing,
    /// and every draw call checks it first.
    /// </summary>
    [NonSerialized] public Texture          redTextureCached;
    /// <summary>
    /// Pixel copy of blueTexture used as the blue team icon, with the same null rule.
    /// </summary>
    [NonSerialized] public Texture          blueTextureCached;
    /// <summary>
    /// Day of the end-of-game timestamp, set by EndGame from the local clock or by
    /// SetEndDateInReplay from a replay.
    /// </summary>
    [NonSerialized] public byte             day;
    /// <summary>
    /// Month of the end-of-game timestamp, stored as 1 to 12 straight from DateTime.
    /// </summary>
    [NonSerialized] public byte             month;
    /// <summary>
    /// Year stored as an offset so it fits in a byte. StatsMenu and the clipboard report add the
    /// same base back when they print it.
    /// </summary>
    [NonSerialized] public byte             year; // 0 = 2012
    /// <summary>
    /// Hour of the end-of-game timestamp.
    /// </summary>
    [NonSerialized] public byte             hour;
    /// <summary>
    /// Minute of the end-of-game timestamp. StatsMenu reads it as this.minutes because a local
    /// variable shadows the name there.
    /// </summary>
    [NonSerialized] public byte             minutes;

    /// <summary>
    /// Score limit copied from GameManager in Update while status is 0 or 2. It then freezes once
    /// the game ends, so the end screen shows the settings the game was played with. In racing it
    /// is the lap count.
    /// </summary>
    [NonSerialized] public byte             scoreLimit;
    /// <summary>
    /// Time limit copied the same way. EndGame and StatsEndGame compare the game time against this
    /// value times 60.
    /// </summary>
    [NonSerialized] public byte             timeLimit;
    /// <summary>
    /// Index into StaticVariables.stadiums used for the stadium name in the menu and the report.
    /// </summary>
    [NonSerialized] public byte             stadiumIndex;
    /// <summary>
    /// Index into StaticVariables.balls used for the ball name in the menu and the report.
    /// </summary>
    [NonSerialized] public byte             ballIndex;
    /// <summary>
    /// Game clock used as the denominator of every time percentage. The server and offline games
    /// copy it from GameManager, and clients receive it through SyncOverallStats.
    /// </summary>
    [NonSerialized] public float            time;
    /// <summary>
    /// Sum of the possessionTime of all red entries, rebuilt from zero on every CountStats.
    /// </summary>
    [NonSerialized] public double           possessionTimeRed                   =   0.0f;
    /// <summary>
    /// Sum of the possessionTime of all blue entries, rebuilt from zero on every CountStats.
    /// </summary>
    [NonSerialized] public double           possessionTimeBlue                  =   0.0f;
    /// <summary>
    /// Red running distance summed by CountStats. The menus divide it by 1000 and print it with two
    /// decimals.
    /// </summary>
    [NonSerialized] public double           distanceRed                         =   0.0f;
    /// <summary>
    /// Blue running distance summed by CountStats.
    /// </summary>
    [NonSerialized] public double           distanceBlue                        =   0.0f;
    /// <summary>
    /// Red kick total. It is a ushort, so a sum above 65535 would wrap.
    /// </summary>
    [NonSerialized] public ushort           kicksRed                            =   0;
    /// <summary>
    /// Blue kick total, also summed as a ushort.
    /// </summary>
    [NonSerialized] public ushort           kicksBlue                           =   0;
    /// <summary>
    /// Red accurate-kick total, the numerator of accurateKicksRedPercentage.
    /// </summary>
    [NonSerialized] public ushort           accurateKicksRed                    =   0;
    /// <summary>
    /// Blue accurate-kick total, the numerator of accurateKicksBluePercentage.
    /// </summary>
    [NonSerialized] public ushort           accurateKicksBlue                   =   0;
    /// <summary>
    /// Red share of the game time spent in possession. Blue is always shown as 100 minus this
    /// value, and it stays 50 while time is 0.
    /// </summary>
    [NonSerialized] public int              possessionTimeRedPercentage         =   50;
    /// <summary>
    /// Red kick accuracy. It is only recomputed when red has kicks; otherwise the menu shows "---".
    /// </summary>
    [NonSerialized] public int              accurateKicksRedPercentage          =   0;
    /// <summary>
    /// Blue kick accuracy, under the same rule as the red value.
    /// </summary>
    [NonSerialized] public int              accurateKicksBluePercentage         =   0;
    /// <summary>
    /// Seconds the ball spent in the red third, added by IncreasePlayersTime and synced to clients.
    /// </summary>
    [NonSerialized] public float            possessionTimeRedZone               =   0.0f;
    /// <summary>
    /// Seconds the ball spent in the blue third, added by IncreasePlayersTime and synced to
    /// clients.
    /// </summary>
    [NonSerialized] public float            possessionTimeBlueZone              =   0.0f;
    /// <summary>
    /// Seconds the ball spent in the middle third. It is counted but never synced or turned into a
    /// percentage, because the menus derive the middle share as a remainder.
    /// </summary>
    [NonSerialized] public float            possessionTimeMiddleZone            =   0.0f;
    /// <summary>
    /// Red zone percentage, which defaults to 33 while time is 0.
    /// </summary>
    [NonSerialized] public int              possessionTimeRedZonePercentage     =   33;
    /// <summary>
    /// Blue zone percentage, which defaults to 33 while time is 0. The middle is displayed as 100
    /// minus red minus blue.
    /// </summary>
    [NonSerialized] public int              possessionTimeBlueZonePercentage    =   33;
    /// <summary>
    /// Red score copied from GameManager while status is 0 or 2. On clients and in replays,
    /// StatsEndGame overwrites it with the final received value.
    /// </summary>
    [NonSerialized] public ushort           redScore                            =   0;
    /// <summary>
    /// Blue score, copied and overwritten the same way as the red score.
    /// </summary>
    [NonSerialized] public ushort           blueScore                           =   0;

    /// <summary>
    /// Adds up frame delta so that Update runs CountStats about once per second while the game is
    /// playing.
    /// </summary>
    [NonSerialized] public float            countStatsTimer;
    /// <summary>
    /// Server-only interval timer for SyncStats. StartNewGame sets it to 999, so the first sync
    /// starts on the first Update of a game.
    /// </summary>
    [NonSerialized] public float            statSyncTimer;
    /// <summary>
    /// True while a SyncStats coroutine is running, so Update does not start a second one on top of
    /// it.
    /// </summary>
    [NonSerialized] public bool             statSyncing;

    /// <summary>
    /// Tells the GUI that the ranking arrays hold a valid order for the current lists. StartNewGame
    /// clears it, and its own CountStats call sets it again.
    /// </summary>
    [NonSerialized] public bool             rankingsDone;
    /// <summary>
    /// Permutation of statPlayers indexes sorted by bestPoints. It has a fixed capacity of 200, and
    /// CountStats writes one slot per stat player, so the list must stay within that size.
    /// </summary>
    [NonSerialized] public int[]            bestRanking;
    /// <summary>
    /// Permutation of statPlayers indexes sorted by goals, descending, with the same capacity of
    /// 200.
    /// </summary>
    [NonSerialized] public int[]            goalRanking;
    /// <summary>
    /// Permutation of goalTimes indexes sorted by time, descending, so the GUI walks it backwards
    /// to list the fastest laps first. Capacity is 200.
    /// </summary>
    [NonSerialized] public int[]            lapsRanking;

    /// <summary>
    /// Goals or laps in the order they happened. Each entry's index is a statPlayers index, or -1
    /// or -2 when no red or blue toucher could be credited. In racing, each entry's time is the
    /// single lap time.
    /// </summary>
    [NonSerialized] public UnityScript.Lang.Array   goalTimes; // CGoalTimes

    // GUI
    [NonSerialized] public Vector2          bestPlayersScrollPosition       =   Vector2.zero;
    /// <summary>
    /// Scroll offset of the goal ranking list, which ShowStats resets.
    /// </summary>
    [NonSerialized] public Vector2          goalsScrollPosition             =   Vector2.zero;
    /// <summary>
    /// Scroll offset shared by the goal-time list and the lap lists.
    /// </summary>
    [NonSerialized] public Vector2          goalTimesScrollPosition         =   Vector2.zero;

    // Class funcs

    // DescriptiOn: Awake
    // Parameter:   -
    // Returns:     -
    public virtual void Awake()
    {
        // Only the first instance initialises the lists and arrays. A later instance keeps null
        // lists and leaves the static reference alone.
        if (!instance)
        {
            instance = this;

            // Holds CStatPlayer entries. A player's position in this list is the index sent over
            // the network and used by every history and ranking array.
            statPlayers = new UnityScript.Lang.Array();
            // Holds CGoalTime entries, cleared at each StartNewGame.
            goalTimes = new UnityScript.Lang.Array();

            // Both histories have ten slots, which bounds how far back AddGoal can look for a
            // scorer.
            ballKickPlayerIndexes = new int[10];
            ballTouchPlayerIndexes = new int[10];

            // Fills the histories with -1, meaning nobody, because 0 is a valid statPlayers index.
            for (int i = 0; i < ballKickPlayerIndexes.Length; i++) ballKickPlayerIndexes[i] = -1;
            for (int i = 0; i < ballTouchPlayerIndexes.Length; i++) ballTouchPlayerIndexes[i] = -1;

            // The ranking arrays are allocated once here and only overwritten afterwards, never
            // resized.
            bestRanking = new int[200];
            goalRanking = new int[200];
            lapsRanking = new int[200];
        }
    }

    // DescriptiOn: Start
    // Parameter:   -
    // Returns:     -
    public virtual void Start()
    {
        // Relies on GameManager.instance and its hero materials being ready by Start. This class
        // only reads them.
        redTexture = GameManager.instance.heroTopDownRedMaterial.mainTexture;
        blueTexture = GameManager.instance.heroTopDownBlueMaterial.mainTexture;

        // Passing false skips the status test, so the icons are copied right away.
        CacheTextures(false);
    }

    // DescriptiOn: Update
    // Parameter:   -
    // Returns:     -
    public virtual void Update()
    {
        // While waiting or playing, the game settings and score follow GameManager live. Once
        // status becomes 1 they stay frozen at their final values.
        if (status == 2 || status == 0)
        {
            scoreLimit = (byte)GameManager.instance.scoreLimit;
            timeLimit = (byte)GameManager.instance.timeLimit;
            stadiumIndex = (byte)GameManager.instance.currentStadiumIndex;
            ballIndex = (byte)GameManager.instance.currentBallIndex;
            // Only the authoritative side takes the clock from GameManager. Clients and replays
            // get time through SyncOverallStats, so this copy would otherwise overwrite the synced
            // value.
            if (!Network.isClient && !ReplayManager.instance.isPlaying) time = GameManager.instance.time;
            redScore = (ushort)GameManager.instance.scoreRed;
            blueScore = (ushort)GameManager.instance.scoreBlue;
        }

        // Distance and login status are gathered only by the server or an offline game, and only
        // while a game is playing.
        if (!Network.isClient && !ReplayManager.instance.isPlaying && status == 2)
        {
            CStatPlayer statPlayer = null;

            // Distance counts only during live play. After goals, after the game, while the ball
            // is at the centre, or outside GameStatus.Play, the else branch breaks the position
            // chain instead.
            if (!GameManager.instance.isAfterGame && !GameManager.instance.isAfterGoal && GameManager.instance.gameStatus == GameStatus.Play && !GameManager.instance.isAtCenter)
            {
                for (int i = 0; i < statPlayers.Count; i++)
                {
                    statPlayer = statPlayers[i] as CStatPlayer;
                    // Departed entries keep their final distance, and their player slot may
                    // already belong to someone else.
                    if (statPlayer.isPlaying)
                    {
                        CPlayer player = GameManager.instance.players[statPlayer.playerIndex];
                        if (player.exist)
                        {
                            // The first live frame after a break only records a position. This
                            // keeps a reset to kickoff positions from being counted as running.
                            if (statPlayer.prevPositionDone)
                            {
                                // Squared step on the ground plane, with prevPosition.y holding
                                // the z coordinate. For example, a move from (x 0, z 0) to (x 3, z
                                // 4) gives 25, and the square root adds 5 to distance.
                                float magnitude = ((player.cacheRigidbody.position.x - statPlayer.prevPosition.x) * (player.cacheRigidbody.position.x - statPlayer.prevPosition.x) +
                                    (player.cacheRigidbody.position.z - statPlayer.prevPosition.y) * (player.cacheRigidbody.position.z - statPlayer.prevPosition.y));
                                statPlayer.distance += Mathf.Sqrt(magnitude);   
                            }

                            // Keeps x and z only, so jumps and falls do not add to distance.
                            if (player.cacheRigidbody) statPlayer.prevPosition = new Vector2(player.cacheRigidbody.position.x, player.cacheRigidbody.position.z);
                            statPlayer.prevPositionDone = true;
                        }
                    }
                }
            }
            else
            {
                // Clearing the flag on every non-live frame makes the next live frame start a new
                // baseline.
                for (int i = 0; i < statPlayers.Count; i++)
                {
                    statPlayer = statPlayers[i] as CStatPlayer;
                    statPlayer.prevPositionDone = false;
                }
            }

            // Copies each playing entry's login status from its player. The copy only happens
            // while the player slot still exists.
            for (int i = 0; i < statPlayers.Count; i++)
            {
                statPlayer = statPlayers[i] as CStatPlayer;                      
                if (statPlayer.isPlaying)
                {
                    CPlayer player = GameManager.instance.players[statPlayer.playerIndex];
                    if (player.exist) statPlayer.loginStatus = GameManager.instance.players[statPlayer.playerIndex].basPlayer.loginStatus;
                }
            }
        }
        
        // The timer runs in every status, but it is only consumed while the game is playing.
        countStatsTimer += GameManager.instance.delta;

        // Throttles the full recount to roughly once a second. A timer of 1.02 is reset to 0, so
        // the leftover fraction is dropped.
        if (countStatsTimer >= 1 && status == 2)
        {
            countStatsTimer = 0;

            CountStats();
        }

        int localIndex = GameManager.instance.localPlayerIndex;

        // A request for value 2 is cleared here on the next frame, and ShowStats also resets the
        // scroll positions.
        if (showStats == 2) ShowStats(0);
        // The end-of-game screen (value 1) closes only on a key release.
        if (Input.GetKeyUp(KeyCode.Escape) || GlobalManager.instance.GetKeyUp(Keys.ShowMenu)) if (showStats == 1) ShowStats(0);

        // Keeps the main game menu closed for as long as any stats view is open.
        if (showStats != 0) StartCoroutine(GameManager.instance.SetMenu(false, MenuGameState.Main));

        // The server pushes all live stats to every connection every 16 seconds of game delta. A
        // new sync is skipped while the previous paced one is still running.
        if (Network.isServer && status == 2)
        {
            statSyncTimer += GameManager.instance.delta;

            if (statSyncTimer >= 16 && !statSyncing)
            {
                statSyncTimer = 0;

                // The paced mode waits between sends and stops early if the game stops playing.
                StartCoroutine(SyncStats(true));
            }
        }

        // In racing, picks the entry that the HUD follows. This is the local player, or the
        // followed player when spectating or watching a replay with follow mode on.
        if (GameManager.instance.isRacing)
        {
            showPlayerRacing = -2;
            localIndex = GameManager.instance.localPlayerIndex;
            if (GameManager.instance.localPlayer != null) if (GameManager.instance.localPlayer.team == Team.Spec || ReplayManager.instance.isPlaying) if (GameManager.instance.followPlayer && GameManager.instance.followNumber >= 0) localIndex = GameManager.instance.followNumber;

            if (localIndex >= 0)
            {
                // Runs backwards through the list. The first match found is taken whatever its
                // state, and lower-index matches replace it only if they are playing. With several
                // entries for one slot, the lowest playing one wins, or else the highest-index
                // one.
                for (int i = statPlayers.Count - 1; i >= 0; i--)
                {
                    CStatPlayer statPlayer = statPlayers[i] as CStatPlayer;
                    if (showPlayerRacing == -2 || statPlayer.isPlaying) if (statPlayer.playerIndex == localIndex) showPlayerRacing = i;
                }
            }
        }
    }

    // DescriptiOn: StartNewGame
    // Parameter:   -
    // Returns:     -
    public virtual void StartNewGame()
    {
        // Tells every other connection to reset its stats through RPC "F" before the new list is
        // announced.
        if (Network.isServer) NetworkManager.instance.networkView2.RPC("F", RPCMode.Others);
        if (ReplayManager.instance.isRecording)
        {
            // Replay func 14 marks the reset so that playback also starts a fresh stats list.
            CReplayFunc replayFunc = new CReplayFunc(14);
            ReplayManager.instance.AddReplayFunc(replayFunc);
        }

        // Must be set before AddStatPlayer is called below, because AddStatPlayer and the other
        // mutators do nothing unless status is 2.
        status = 2;
        time = 0;
        countStatsTimer = 0;
        // 999 is far above the 16-second interval, so the first full sync starts on the next
        // server Update.
        statSyncTimer = 999;
        statSyncing = false;
        possessionTimeRedPercentage = 50;
        accurateKicksRedPercentage = 0;
        accurateKicksBluePercentage = 0;
        possessionTimeRedZone = 0.0f;
        possessionTimeBlueZone = 0.0f;
        possessionTimeMiddleZone = 0.0f;
        possessionTimeRedZonePercentage = 33;
        possessionTimeBlueZonePercentage = 33;
        rankingsDone = false;

        // Old entries are dropped instead of reset, so any statPlayers indexes held in the
        // histories or rankings are stale until they are cleared below and recounted.
        statPlayers.Clear();
        goalTimes.Clear();

        // Only the authoritative side builds the list from the current red and blue players.
        // Clients and replays receive the same entries through AddStatPlayer calls driven by the
        // "H" messages and replay func 16.
        if (!Network.isClient && !ReplayManager.instance.isPlaying)
        {
            for (int i = 0; i < GameManager.instance.players.Length; i++) if (GameManager.instance.players[i].team == Team.Red || GameManager.instance.players[i].team == Team.Blue) AddStatPlayer(GameManager.instance.players[i].nick, GameManager.instance.players[i].countryCode, GameManager.instance.players[i].team, i, GameManager.instance.players[i].basPlayer.loginSha1);

            // Clears the kick and touch histories so that no index points into the old list.
            for (int i = 0; i < ballKickPlayerIndexes.Length; i++) ballKickPlayerIndexes[i] = -1;
            for (int i = 0; i < ballTouchPlayerIndexes.Length; i++) ballTouchPlayerIndexes[i] = -1;
        }

        // With time 0 this sets the default percentages and a fresh ranking order, and it makes
        // rankingsDone true.
        CountStats();

        // Sends the menu back to the overview page, because old single-player indexes no longer
        // apply.
        showPlayer = -2;

        // Recopies the team icons in case the hero textures changed between games.
        CacheTextures(false);

        // Only a server outside replay playback registers a ranked game, and only when GameManager
        // says ranking is on.
        if (Network.isServer && !ReplayManager.instance.isPlaying && GameManager.instance.isRanking) StartCoroutine(BASManager.instance.CreateRankGame());
    }

    // DescriptiOn: EndGame
    // Parameter:   -
    // Returns:     -
    public virtual void EndGame()
    {
        // Runs one more Update while status is still 2. This pulls the final score, clock and
        // distances in before status changes to 1 and freezes them.
        Update();

        // Takes the end time from the local clock. Clients call EndGame through StatsEndGame, so
        // each machine stamps its own clock.
        day = (byte)DateTime.Now.Day;
        month = (byte)DateTime.Now.Month;
        // Subtracting the base year keeps the value inside a byte, and the display adds it back.
        year = (byte)(DateTime.Now.Year - 2012);
        hour = (byte)DateTime.Now.Hour;
        minutes = (byte)DateTime.Now.Minute;

        // Final recount, so the end screen and the last sync use the totals including the last
        // frame.
        CountStats();

        // From here on, Update stops copying settings and gathering stats, and the Add and Set
        // methods ignore their calls.
        status = 1;

        if (Network.isServer)
        {
            // The unpaced sync runs through all players and entries without yielding, so every
            // client gets the final numbers straight away even though status is already 1.
            StartCoroutine(SyncStats(false));

            // The server runs the shared end-game work itself (replay recording and achievements),
            // and others get the same scores through RPC "G".
            StatsEndGame(redScore,blueScore);
            NetworkManager.instance.networkView2.RPC("G", RPCMode.Others, Convert.ToInt32(redScore), Convert.ToInt32(blueScore));

            if (!GameManager.instance.isRacing && !ReplayManager.instance.isPlaying)
            {
                // A ranked result is only submitted when the clock has passed the time limit. For
                // example, with a limit of 5 the clock must be above 300 seconds, so games ended
                // early by score are not sent.
                if (GameManager.instance.isRanking && GameManager.instance.time > GameManager.instance.timeLimit * 60) StartCoroutine(BASManager.instance.SendRankGame());
                if (GameManager.instance.isTeamRanking) StartCoroutine(BASManager.instance.SendTeamRankGame());
            }
        }

        // Turns off zone mode at the end of the game, on the authoritative side only.
        if (GameManager.instance.isZones && !Network.isClient && !ReplayManager.instance.isPlaying) GameManager.instance.SetZones(-1, false);
    }

    // DescriptiOn: StatsEndGame
    // Parameter:   redScore int, blueScore int
    // Returns:     -
    public virtual void StatsEndGame(int redScore, int blueScore)
    {
        // On clients and during playback, this is where the game actually ends. EndGame stamps and
        // freezes the stats, and the received scores then replace the copies taken from
        // GameManager.
        if (Network.isClient || ReplayManager.instance.isPlaying)
        {
            instance.EndGame();
            instance.redScore = (ushort)redScore;
            instance.blueScore = (ushort)blueScore;
        }

        if (ReplayManager.instance.isRecording)
        {
            // Replay func 15 stores the final score so that playback calls back into this method.
            CReplayFunc replayFunc = new CReplayFunc(15);
            replayFunc.@params.Add(redScore);
            replayFunc.@params.Add(blueScore);
            ReplayManager.instance.AddReplayFunc(replayFunc);

            // Replay func 20 stores the end timestamp set by EndGame, so playback shows the
            // original end time instead of the viewer's clock.
            replayFunc = new CReplayFunc(20);
            replayFunc.@params.Add(day);
            replayFunc.@params.Add(month);
            replayFunc.@params.Add(year);
            replayFunc.@params.Add(hour);
            replayFunc.@params.Add(minutes);
            ReplayManager.instance.AddReplayFunc(replayFunc);
        }

        // Achievements are only awarded in live games, never during replay playback.
        if (!ReplayManager.instance.isPlaying)
        {
            GlobalManager.instance.SteamTriggerNormalDrop();

            // Uses the same rule as ranked submission: the game must run past the time limit in
            // minutes times 60 before the local player earns anything.
            if (GameManager.instance.time > GameManager.instance.timeLimit * 60)
            {
                if (GameManager.instance.localPlayer.team == Team.Red || GameManager.instance.localPlayer.team == Team.Blue)
                {
                    GlobalManager.instance.SetAchievement("ACH_B3D_PLAYER");

                    if (GameManager.instance.localPlayer.team == Team.Red)
                    {
                        // A win for red needs a strictly higher red score. The extra bot-game
                        // achievement also needs a shutout of at least ten goals, for example 10
                        // to 0.
                        if (redScore > blueScore)
                        {
                            GlobalManager.instance.SetAchievement("ACH_WINNER");
                            if (GlobalManager.instance.isBotGame && blueScore == 0 && redScore >= 10) GlobalManager.instance.SetAchievement("ACH_BOT_10");
                        }
                    }
                    else if (GameManager.instance.localPlayer.team == Team.Blue) if (redScore < blueScore)
                    {
                        GlobalManager.instance.SetAchievement("ACH_WINNER");
                        if (GlobalManager.instance.isBotGame && blueScore >= 10 && redScore == 0) GlobalManager.instance.SetAchievement("ACH_BOT_10");
                    }
                }
            }
        }
    }

    // DescriptiOn: SetEndDateInReplay
    // Parameter:   day byte, byte month, byte year, byte hour, byte minutes
    // Returns:     -
    public virtual void SetEndDateInReplay(byte day, byte month, byte year, byte hour, byte minutes)
    {
        // Replaces the timestamp that EndGame took during playback with the five values stored by
        // replay func 20. It takes the same order StatsEndGame records them in.
        this.day = day;
        this.month = month;
        this.year = year;
        this.hour = hour;
        this.minutes = minutes;
    }

    // DescriptiOn: AddStatPlayer
    // Parameter:   nick string, countryCode string, team Team, playerIndex int, loginSha1 string
    // Returns:     -
    public virtual void AddStatPlayer(string nick, string countryCode, Team team, int playerIndex, string loginSha1)
    {
        // Only red or blue players join, and only while a game is playing, so spectators and late
        // calls after the end are ignored.
        if (status == 2) if (team == Team.Blue || team == Team.Red)
        {
            // Holds the index of a reused entry, or -1 when a new entry has to be appended.
            int hook = -1;
            CStatPlayer statPlayer = null;
            // On the authoritative side, a returning player whose nick, country and team match a
            // departed entry continues that entry. Their earlier goals, time and distance carry on
            // instead of starting from zero.
            if (!Network.isClient && !ReplayManager.instance.isPlaying) for (int i = 0; i < statPlayers.Count; i++)
            {
                statPlayer = statPlayers[i] as CStatPlayer;
                // A matching entry that is still playing is not reused, so a second player with
                // the same nick and country gets a separate entry.
                if (statPlayer.nick == nick && statPlayer.countryCode == countryCode && statPlayer.team == team && !statPlayer.isPlaying)
                {
                    statPlayer.isPlaying = true;
                    statPlayer.playerIndex = playerIndex;
                    // Marks the reused entry as playing again through SetIsPlaying, which also
                    // broadcasts "J" and records replay func 22 for it.
                    SetIsPlaying(i, true);
                    hook = i;

                    // rage quit afk
                    statPlayer.rankRageQuit = false;
                    break;
                }
            }

            CStatPlayer newStatPlayer = null;
            // Clients and replays skip the reuse search, so they always append. The server sends
            // "H" only for appended entries, which matches that behaviour.
            if (hook == -1)
            {
                newStatPlayer = new CStatPlayer();
                newStatPlayer.isPlaying = true;
                newStatPlayer.nick = nick;
                newStatPlayer.countryCode = countryCode;
                newStatPlayer.team = team;
                newStatPlayer.playerIndex = playerIndex;
                // Only the local call stores the login hash. The RPC and the replay record below
                // carry the nick, country, team and slot but not the hash.
                newStatPlayer.loginSha1 = loginSha1;

                // Get flag
                if (countryCode == "  ") newStatPlayer.flagTexture = (Texture)Resources.Load("Flags/empty", typeof(Texture));
                else newStatPlayer.flagTexture = (Texture)Resources.Load("Flags/" + countryCode, typeof(Texture));

                // Appending sets this entry's network index to its position in the list. The order
                // of additions must be the same on every machine for the stats messages to reach
                // the right entries.
                statPlayers.Add(newStatPlayer);
            }

            if (Network.isServer && hook == -1) NetworkManager.instance.networkView2.RPC("H", RPCMode.Others, nick, countryCode, (int)team, playerIndex);
            if (ReplayManager.instance.isRecording && hook == -1)
            {
                CReplayFunc replayFunc = new CReplayFunc(16);
                replayFunc.@params.Add(nick);
                replayFunc.@params.Add(countryCode);
                replayFunc.@params.Add(Convert.ToByte(team));
                // The player slot and the team are stored as bytes in the replay.
                replayFunc.@params.Add(Convert.ToByte(playerIndex));
                ReplayManager.instance.AddReplayFunc(replayFunc);
            }
        }
    }

    // DescriptiOn: StatPlayerEnd
    // Parameter:   index int
    // Returns:     -
    public virtual void StatPlayerEnd(int index)
    {
        // Stays null when no playing entry is found. In that case the stats RPC below is skipped
        // but the "I" notice is still sent.
        CStatPlayer statPlayer = null;

        // After the search it holds the matching statPlayers index, or the list count when nothing
        // matched.
        int statPlayerIndex = 0;

        // The server, an offline game and old replays (version 2 or lower) look the entry up by
        // player slot. Other callers pass a statPlayers index, which is handled in the else
        // branch.
        if (!Network.isClient && !ReplayManager.instance.isPlaying || (ReplayManager.instance.isPlaying && ReplayManager.instance.replayVersion <= 2))
        {
            for (statPlayerIndex = 0; statPlayerIndex < statPlayers.Count; statPlayerIndex++)
            {
                statPlayer = statPlayers[statPlayerIndex] as CStatPlayer;
                // Only the entry that is currently playing for the slot is closed, so an earlier
                // departed entry for the same slot is left alone.
                if (statPlayer.playerIndex == index && statPlayer.isPlaying)
                {
                    statPlayer.isPlaying = false;
                    // Leaving while one's team is behind or level counts as a rage quit. For
                    // example, a red player leaving at 1:1 or 0:2 is flagged, and one leaving at
                    // 2:1 is not.
                    if (statPlayer.team == Team.Red && GameManager.instance.scoreRed <= GameManager.instance.scoreBlue || statPlayer.team == Team.Blue && GameManager.instance.scoreBlue <= GameManager.instance.scoreRed) statPlayer.rankRageQuit = true;
                    break;
                }
            }
        }
        else
        {
            // In this branch the index is already a statPlayers index, as sent by the server, and
            // it is checked against the list bounds.
            if (index >= 0 && index < instance.statPlayers.Count)
            {
                statPlayer = instance.statPlayers[index] as CStatPlayer;
                statPlayer.isPlaying = false;
            }
        }

        if (Network.isServer)
        {
            // Tells the others which entry stopped playing, then sends its final numbers.
            // SyncStats only sends playing entries, so this is the last update a departed entry
            // gets.
            NetworkManager.instance.networkView2.RPC("I", RPCMode.Others, statPlayerIndex);
            if (statPlayer != null)
            {
                NetworkManager.instance.networkView2.RPC("C", RPCMode.Others, statPlayerIndex, Convert.ToInt32(statPlayer.goals), Convert.ToInt32(statPlayer.assists), Convert.ToInt32(statPlayer.kicks), Convert.ToInt32(statPlayer.accurateKicks), Convert.ToInt32(statPlayer.ballSteals), Convert.ToInt32(statPlayer.ballLosses), statPlayer.possessionTime, statPlayer.distance, statPlayer.time, Convert.ToInt32(statPlayer.ballReceptions));
                // On the server this call changes no stats. It only records replay func 18, so
                // playback also gets the final values.
                SyncStatPlayer(statPlayerIndex, Convert.ToInt32(statPlayer.goals), Convert.ToInt32(statPlayer.assists), Convert.ToInt32(statPlayer.kicks), Convert.ToInt32(statPlayer.accurateKicks), Convert.ToInt32(statPlayer.ballSteals), Convert.ToInt32(statPlayer.ballLosses), statPlayer.possessionTime, statPlayer.distance, statPlayer.time, Convert.ToInt32(statPlayer.ballReceptions));
            }
        }

        if (ReplayManager.instance.isRecording)
        {
            // Replay func 21 marks the departure using the statPlayers index as a byte.
            CReplayFunc replayFunc = new CReplayFunc(21);
            replayFunc.@params.Add(Convert.ToByte(statPlayerIndex));
            ReplayManager.instance.AddReplayFunc(replayFunc);
        }
    }

    // DescriptiOn: SetIsPlaying
    // Parameter:   index int, isPlaying bool
    // Returns:     -
    public virtual void SetIsPlaying(int index, bool isPlaying)
    {
        // Ignored unless a game is playing, both for local changes and for incoming ones.
        if (status == 2)
        {
            // Out-of-range indexes leave the list unchanged, which protects against messages that
            // refer to entries the receiver does not have.
            if (index >= 0 && index < instance.statPlayers.Count)
            {
                CStatPlayer statPlayer = instance.statPlayers[index] as CStatPlayer;
                statPlayer.isPlaying = isPlaying;
            }

            // The flag is sent as 1 or 0 because the RPC carries an int.
            if (Network.isServer) NetworkManager.instance.networkView2.RPC("J", RPCMode.Others, index, isPlaying ? 1 : 0);
            if (ReplayManager.instance.isRecording)
            {
                // Replay func 22 stores the index and the flag, so playback can reproduce each
                // change in playing state.
                CReplayFunc replayFunc = new CReplayFunc(22);
                replayFunc.@params.Add(Convert.ToByte(index));
                replayFunc.@params.Add(Convert.ToBoolean(isPlaying));
                ReplayManager.instance.AddReplayFunc(replayFunc);
            }
        }
    }

    // DescriptiOn: InitStatsForNewPlayer
    // Parameter:   index int
    // Returns:     IEnumerator
    public virtual IEnumerator InitStatsForNewPlayer(int index)
    {
        // Server-side catch-up for a connection that joins mid-game. It rebuilds that client's
        // whole stats list through the same messages the client would have received live.
        if (Network.isServer && status == 2)
        {
            if (index >= 0 && index < GameManager.instance.players.Length)
            {
                if (GameManager.instance.players[index].exist)
                {
                    // The joining client first resets its list with "F", so the "H" messages that
                    // follow rebuild it with the same indexes as the server.
                    NetworkManager.instance.networkView2.RPC("F", GameManager.instance.players[index].networkPlayer);

                    for (int i = 0; i < statPlayers.Count; i++)
                    {
                        CStatPlayer statPlayer = statPlayers[i] as CStatPlayer;
                        // Sends every entry, departed ones included, so the client's list has the
                        // same length and order as the server's.
                        NetworkManager.instance.networkView2.RPC("H", GameManager.instance.players[index].networkPlayer, statPlayer.nick, statPlayer.countryCode, (int)statPlayer.team, statPlayer.playerIndex);
                        // The coroutine pauses here until a later frame, which spreads the
                        // messages over time instead of sending them all at once.
                        yield return 0.4f;

                        // Only departed entries get their final stats and "I" here. Playing
                        // entries are filled in by the regular SyncStats pass.
                        if (!statPlayer.isPlaying)
                        {
                            NetworkManager.instance.networkView2.RPC("C", GameManager.instance.players[index].networkPlayer, i, Convert.ToInt32(statPlayer.goals), Convert.ToInt32(statPlayer.assists), Convert.ToInt32(statPlayer.kicks), Convert.ToInt32(statPlayer.accurateKicks), Convert.ToInt32(statPlayer.ballSteals), Convert.ToInt32(statPlayer.ballLosses), statPlayer.possessionTime, statPlayer.distance, statPlayer.time, Convert.ToInt32(statPlayer.ballReceptions));
                            NetworkManager.instance.networkView2.RPC("I", GameManager.instance.players[index].networkPlayer, i);
                            yield return 0.4f;
                        }
                    }

                    for (int i = 0; i < goalTimes.Count; i++)
                    {
                        // Sends the goal time. For racing, the earlier laps are added back so the
                        // client gets the running time, because it does the lap subtraction again
                        // in AddGoalTime.
                        float sentTime = (goalTimes[i] as CGoalTime).time;
                        // The client subtracts earlier laps again when it receives the time. For
                        // example, stored laps of 60 and 55 for one entry send the second lap as
                        // 115, and the client gets back to 55.
                        if (GameManager.instance.isRacing) for (int j = 0; j < i; j++) if ((goalTimes[j] as CGoalTime).index == (goalTimes[i] as CGoalTime).index) sentTime += (goalTimes[j] as CGoalTime).time;
                        NetworkManager.instance.networkView2.RPC("E", GameManager.instance.players[index].networkPlayer, (goalTimes[i] as CGoalTime).index, sentTime);
                        yield return 0.4f;
                    }
                }
            }
        }
    }

    // DescriptiOn: SyncStats
    // Parameter:   slowly bool
    // Returns:     IEnumerator
    public virtual IEnumerator SyncStats(bool slowly)
    {
        // Only the server pushes stats, and any other caller gets an empty coroutine.
        if (Network.isServer)
        { 
            CStatPlayer statPlayer = null;
            
            // Runs over every player slot. Slot 0 is applied locally through SyncStatPlayer and
            // SyncOverallStats, and every other existing slot gets RPCs addressed to that
            // connection.
            for (int i = 0; i < GameManager.instance.players.Length; i++)
            {
                // Set inside the loop so that Update sees a sync in progress as soon as the first
                // player is handled.
                statSyncing = true;

                if (GameManager.instance.players[i].exist)
                {
                    for (int j = 0; j < statPlayers.Count; j++)
                    {
                        statPlayer = statPlayers[j] as CStatPlayer;
                        // Departed entries are skipped, because StatPlayerEnd and
                        // InitStatsForNewPlayer already sent them their final numbers.
                        if (statPlayer.isPlaying)
                        {
                            if (i > 0 && GameManager.instance.players[i].exist) NetworkManager.instance.networkView2.RPC("C", GameManager.instance.players[i].networkPlayer, j, Convert.ToInt32(statPlayer.goals), Convert.ToInt32(statPlayer.assists), Convert.ToInt32(statPlayer.kicks), Convert.ToInt32(statPlayer.accurateKicks), Convert.ToInt32(statPlayer.ballSteals), Convert.ToInt32(statPlayer.ballLosses), statPlayer.possessionTime, statPlayer.distance, statPlayer.time, Convert.ToInt32(statPlayer.ballReceptions));
                            if (i == 0) SyncStatPlayer(j, Convert.ToInt32(statPlayer.goals), Convert.ToInt32(statPlayer.assists), Convert.ToInt32(statPlayer.kicks), Convert.ToInt32(statPlayer.accurateKicks), Convert.ToInt32(statPlayer.ballSteals), Convert.ToInt32(statPlayer.ballLosses), statPlayer.possessionTime, statPlayer.distance, statPlayer.time, Convert.ToInt32(statPlayer.ballReceptions));

                            // In paced mode it waits 0.4 s after each entry and 0.5 s after each
                            // player. With three existing slots and six playing entries, that is 3
                            // × (6 × 0.4 + 0.5) = 8.7 s, under the 16-second interval.
                            if (slowly)
                            {
                                // If the game ends while a paced sync is waiting, it stops and
                                // clears the flag. EndGame's unpaced sync then sends the final
                                // values.
                                if (status == 2)
                                {
                                    yield return new WaitForSeconds(0.4f);
                                }
                                else
                                {
                                    statSyncing = false;
                                    yield break;
                                }
                            }
                        }
                    }

                    // After a player's per-entry values, RPC "D" sends the zone times and the
                    // clock. The middle zone is not sent, because receivers derive it.
                    if (i > 0 && GameManager.instance.players[i].exist) NetworkManager.instance.networkView2.RPC("D", GameManager.instance.players[i].networkPlayer, possessionTimeRedZone, possessionTimeBlueZone,time);
                    if (i == 0) SyncOverallStats(possessionTimeRedZone, possessionTimeBlueZone, time);

                    if (slowly)
                    {
                        if (status == 2)
                        {
                            yield return new WaitForSeconds(0.5f);
                        }
                        else
                        {
                            statSyncing = false;
                            yield break;
                        }
                    }
                }
            }
            
            // Reached when every player was handled without an early stop, and it allows the next
            // periodic sync.
            statSyncing = false;
        }
    }

    // DescriptiOn: SyncStatPlayer
    // Parameter:   index int, goals int, assists int, kicks int, ballSteals int, ballLosses int, possessionTime float, distance float, time float, ballReceptions int
    // Returns:     -
    public virtual void SyncStatPlayer(int index, int goals, int assists, int kicks, int accurateKicks, int ballSteals, int ballLosses, float possessionTime, float distance, float time, int ballReceptions)
    {
        // Only clients and replay playback take these values. On the server or in an offline game
        // its own counters are the source, so this block is skipped.
        if (Network.isClient || ReplayManager.instance.isPlaying)
        {
            // Messages for indexes the receiver does not have are dropped.
            if (index >= 0 && index < instance.statPlayers.Count)
            {
                CStatPlayer statPlayer = instance.statPlayers[index] as CStatPlayer;
                // The int wire values are stored back into the entry's ushort fields.
                statPlayer.goals = (ushort)goals;
                statPlayer.assists = (ushort)assists;
                statPlayer.kicks = (ushort)kicks;
                statPlayer.accurateKicks = (ushort)accurateKicks;
                statPlayer.ballSteals = (ushort)ballSteals;
                statPlayer.ballLosses = (ushort)ballLosses;
                statPlayer.possessionTime = possessionTime;
                statPlayer.distance = distance;
                statPlayer.time = time;
                statPlayer.ballReceptions = (ushort)ballReceptions;
            }
        }
        // Recording happens on whichever side is recording, including the server. That is why the
        // server calls this method for slot 0 and for departures even though it changes no stats
        // there.
        if (ReplayManager.instance.isRecording)
        {
            CReplayFunc replayFunc = new CReplayFunc(18);
            // The replay stores the index as a byte and the counters as UInt16, matching the
            // ushort fields they come from.
            replayFunc.@params.Add(Convert.ToByte(index));
            replayFunc.@params.Add(Convert.ToUInt16(goals));
            replayFunc.@params.Add(Convert.ToUInt16(assists));
            replayFunc.@params.Add(Convert.ToUInt16(kicks));
            replayFunc.@params.Add(Convert.ToUInt16(accurateKicks));
            replayFunc.@params.Add(Convert.ToUInt16(ballSteals));
            replayFunc.@params.Add(Convert.ToUInt16(ballLosses));
            replayFunc.@params.Add(possessionTime);
            replayFunc.@params.Add(distance);
            replayFunc.@params.Add(time);
            replayFunc.@params.Add(Convert.ToUInt16(ballReceptions));
            ReplayManager.instance.AddReplayFunc(replayFunc);
        }
    }

    // DescriptiOn: SyncOverallStats
    // Parameter:   possessionTimeRedZone float, possessionTimeBlueZone float, time float
    // Returns:     -
    public virtual void SyncOverallStats(float possessionTimeRedZone, float possessionTimeBlueZone, float time)
    {
        // Applies the server's zone times and clock on clients and in playback. Because Update
        // does not copy time on these sides, this value lasts until the next sync.
        if (Network.isClient || ReplayManager.instance.isPlaying)
        {
            instance.possessionTimeRedZone = possessionTimeRedZone;
            instance.possessionTimeBlueZone = possessionTimeBlueZone;
            instance.time = time;
        }

        if (ReplayManager.instance.isRecording)
        {
            // Replay func 19 stores the overall values, so that playback gets the same clock and
            // zones.
            CReplayFunc replayFunc = new CReplayFunc(19);
            replayFunc.@params.Add(possessionTimeRedZone);
            replayFunc.@params.Add(possessionTimeBlueZone);
            replayFunc.@params.Add(time);
            ReplayManager.instance.AddReplayFunc(replayFunc);
        }
    }

    // DescriptiOn: AddBallKickPlayerIndex
    // Parameter:   playerIndex int
    // Returns:     -
    public virtual void AddBallKickPlayerIndex(int playerIndex)
    {
        // Kicks made outside live play, or while a throw-in, corner or goal kick is waiting to be
        // taken, are not counted.
        if (GameManager.instance.isAfterGame || GameManager.instance.isAfterGoal || GameManager.instance.gameStatus != GameStatus.Play || GameManager.instance.realStadiumState == RealStadiumState.OutWaiting || GameManager.instance.realStadiumState == RealStadiumState.CornerWaiting || GameManager.instance.realStadiumState == RealStadiumState.GoalKickWaiting) return;

        // Only the authoritative side counts kicks during a game. Clients receive the results
        // through SyncStatPlayer.
        if (!Network.isClient && !ReplayManager.instance.isPlaying && status == 2)
        {
            int searchPoint = -1;
            CStatPlayer statPlayer = null;

            for (int i = 0; i < statPlayers.Count; i++)
            {
                statPlayer = statPlayers[i] as CStatPlayer;
                // playerIndex is a GameManager slot, and the search turns it into the entry that
                // is playing for that slot.
                if (statPlayer.isPlaying && statPlayer.playerIndex == playerIndex)
                {
                    searchPoint = i;
                    // A kick counts only after the entry's previous kick has been resolved.
                    // AddBallTouchPlayerIndex or AddGoal sets semiKickDone once the ball reaches a
                    // teammate or opponent, or goes in, and counting clears it again.
                    if (statPlayer.semiKickDone)
                    {
                        // Repeated kicks within CStatPlayer.statLimitTime of the entry's own play
                        // time are counted once. A negative ballKickTime means the entry has not
                        // kicked yet.
                        if (statPlayer.ballKickTime < 0 || statPlayer.time - statPlayer.ballKickTime > CStatPlayer.statLimitTime)
                        {
                            statPlayer.kicks++;
                            statPlayer.semiKickDone = false;
                            statPlayer.ballKickTime = statPlayer.time;
                        }
                    }
                    break;
                }
            }

            // Save to ballKickPlayerIndex
            if (searchPoint >= 0 && searchPoint != ballKickPlayerIndexes[0])
            {
                // Push back
                for (int i = ballKickPlayerIndexes.Length - 1; i > 0; i--) ballKickPlayerIndexes[i] = ballKickPlayerIndexes[i - 1];

                // Save new
                ballKickPlayerIndexes[0] = searchPoint;
            }
        }
    }

    // DescriptiOn: AddBallTouchPlayerIndex
    // Parameter:   playerIndex int, fromOnCollisionEnter bool
    // Returns:     -
    public virtual void AddBallTouchPlayerIndex(int playerIndex, bool fromOnCollisionEnter)
    {
        // Ordinary touches are not kicks, so the fromKick flag is passed as false.
        AddBallTouchPlayerIndex(playerIndex, fromOnCollisionEnter, false);
    }

    // DescriptiOn: AddBallTouchPlayerIndex
    // Parameter:   playerIndex int, fromOnCollisionEnter bool
    // Returns:     -
    public virtual void AddBallTouchPlayerIndex(int playerIndex, bool fromOnCollisionEnter, bool fromKick)
    {
        // Uses the same live-play gate as the kick hook, so touches during restarts and after
        // goals do not change possession or counts.
        if (GameManager.instance.isAfterGame || GameManager.instance.isAfterGoal || GameManager.instance.gameStatus != GameStatus.Play || GameManager.instance.realStadiumState == RealStadiumState.OutWaiting || GameManager.instance.realStadiumState == RealStadiumState.CornerWaiting || GameManager.instance.realStadiumState == RealStadiumState.GoalKickWaiting) return;
        
        // Only the authoritative side processes touches during a game.
        if (!Network.isClient && !ReplayManager.instance.isPlaying && status == 2)
        {

            int searchPoint = -1;
            CStatPlayer statPlayer = null;
            // Set whenever the newest toucher changes, whether or not the team changes. Accuracy,
            // steal, loss and reception credit below are only given then.
            bool isNewTeamTouch = false;
            // Set when a handball foul is called, so the real-stadium state below does not switch
            // straight back to normal play.
            bool fouled = false;

            // After the search, statPlayer is only the toucher when searchPoint is 0 or more, and
            // every block that uses it checks searchPoint or isNewTeamTouch first.
            for (int i = 0; i < statPlayers.Count; i++)
            {
                statPlayer = statPlayers[i] as CStatPlayer;

                if (statPlayer.isPlaying && statPlayer.playerIndex == playerIndex)
                {
                    searchPoint = i;
                    break;
                }
            }

            if (playerIndex >= 0)
            {
                // On kicks, the GameManager slot of the kicker is stored, even if no stats entry
                // matched it.
                if (fromKick) GameManager.instance.prevLastTouchExistingIndex = playerIndex;
            }

            // Save to ballTouchPlayerIndex
            if (searchPoint >= 0 && searchPoint != ballTouchPlayerIndexes[0])
            {
                // Push back
                for (int i = ballTouchPlayerIndexes.Length - 1; i > 0; i--) ballTouchPlayerIndexes[i] = ballTouchPlayerIndexes[i - 1];

                // Save new
                ballTouchPlayerIndexes[0] = searchPoint;
                isNewTeamTouch = true;

                if (GameManager.instance.isHandball) GameManager.instance.hbTouchTimer = 0;
            }
            else if (searchPoint >= 0 && GameManager.instance.isHandball)
            {
                if ((!fromKick && GameManager.instance.hbTouchTimer > StaticVariables.hbFaulTime && GameManager.instance.players[playerIndex].canJump) || (fromKick && GameManager.instance.lastTouchIndex == -1))
                {
                    // The foul is placed at the first ball's position. The flag passed is true
                    // when the offender is red.
                    GameManager.instance.SetHandballFoul(GameManager.instance.ballObjects[0].ballObjectTransform.position, GameManager.instance.players[playerIndex].team == Team.Red ? true : false);
                    fouled = true;
                }
            }

            // lastTouchRed follows the newest toucher's team even when this touch did not change
            // it. In one-goal mode, an unowned ball is given to the other team.
            if (ballTouchPlayerIndexes[0] >= 0 && ballTouchPlayerIndexes[0] < statPlayers.Count)
            {
                if ((statPlayers[ballTouchPlayerIndexes[0]] as CStatPlayer).team == Team.Red) GameManager.instance.lastTouchRed = true;
                else GameManager.instance.lastTouchRed = false;

                if (GameManager.instance.isOneGoal && GameManager.instance.oneGoalBallOwner == Team.None) GameManager.instance.ChangeOneGoalBallOwner(GameManager.instance.lastTouchRed ? Team.Blue : Team.Red);
            }

            // Physical contact ends a waiting real-football or handball restart and returns play
            // to normal, unless this touch has just caused a foul.
            if (fromOnCollisionEnter) if ((GameManager.instance.isRealFootball || GameManager.instance.isHandball) && !fouled) if (GameManager.instance.realStadiumState != RealStadiumState.NormalPlay) GameManager.instance.ChangeRealStadiumState(RealStadiumState.NormalPlay, GameManager.instance.realStadiumStateRed);

            // Kick accuracy is decided by who touches the ball next after a kick. A new teammate
            // touching it makes the kick accurate once, an opponent resolves it without credit,
            // and the kicker touching it again leaves it open.
            if (fromOnCollisionEnter)
            {
                // Save it to stats
                if (searchPoint >= 0 && ballKickPlayerIndexes[0] != -1)
                {
                    // The kick history also holds statPlayers indexes, so it can be used directly
                    // on the list.
                    CStatPlayer safeKickPlayer = statPlayers[ballKickPlayerIndexes[0]] as CStatPlayer;
                    if (statPlayer.team == safeKickPlayer.team)
                    {
                        if (statPlayer != safeKickPlayer)
                        {
                            // For example, red entry 2 kicks and red entry 4 then becomes the
                            // newest toucher. Entry 2 gains one accurate kick, and semiKickDone
                            // makes further touches from the same kick give no more credit.
                            if (isNewTeamTouch && !safeKickPlayer.semiKickDone)
                            {
                                safeKickPlayer.accurateKicks += 1;
                                safeKickPlayer.semiKickDone = true;
                            }
                        }
                    }
                    else
                    {
                        // An opponent reaching the ball closes the kick with no credit, which lets
                        // the kicker's next kick count.
                        safeKickPlayer.semiKickDone = true;
                    }
                }
            }

            if (fromOnCollisionEnter)
            {
                // Steals, losses and receptions compare the new toucher with the previous one, so
                // at least two touches must be recorded.
                if (isNewTeamTouch && ballTouchPlayerIndexes[0] != -1 && ballTouchPlayerIndexes[1] != -1)
                {
                    CStatPlayer safelossPlayer = statPlayers[ballTouchPlayerIndexes[1]] as CStatPlayer;
                    // A change of team gives the new toucher a steal and the previous toucher a
                    // loss. Each is limited by statLimitTime measured on that entry's own play
                    // time.
                    if (statPlayer.team != safelossPlayer.team)
                    {
                        if (statPlayer.ballStealTime < 0 || statPlayer.time - statPlayer.ballStealTime > CStatPlayer.statLimitTime)
                        {
                            statPlayer.ballSteals += 1;
                            statPlayer.ballStealTime = statPlayer.time;
                        }

                        if (safelossPlayer.ballLossTime < 0 || safelossPlayer.time - safelossPlayer.ballLossTime > CStatPlayer.statLimitTime)
                        {
                            safelossPlayer.ballLosses += 1;
                            safelossPlayer.ballLossTime = safelossPlayer.time;
                            // ballLossTimeGoal lets AddGoal undo this loss if the same entry
                            // scores less than one second of play time later.
                            safelossPlayer.ballLossTimeGoal = safelossPlayer.time;
                        }
                    }
                    else if (statPlayer != safelossPlayer)
                    {
                        // A pass between two different teammates counts as a reception for the
                        // receiver, limited by the same time window.
                        if (statPlayer.ballReceptionTime < 0 || statPlayer.time - statPlayer.ballReceptionTime > CStatPlayer.statLimitTime)
                        {
                            statPlayer.ballReceptions += 1;
                            statPlayer.ballReceptionTime = statPlayer.time;
                        }
                    }
                }
            }
        }
    }

    // DescriptiOn: IncreasePlayersTime
    // Parameter:   deltaTime float
    // Returns:     -
    public virtual void IncreasePlayersTime(float deltaTime)
    {
        // Play time, possession and zones only advance during live play outside restart waits, so
        // they match the gates of the other hooks.
        if (GameManager.instance.isAfterGame || GameManager.instance.isAfterGoal || GameManager.instance.gameStatus != GameStatus.Play || GameManager.instance.realStadiumState == RealStadiumState.OutWaiting || GameManager.instance.realStadiumState == RealStadiumState.CornerWaiting || GameManager.instance.realStadiumState == RealStadiumState.GoalKickWaiting) return;
        if (!Network.isClient && !ReplayManager.instance.isPlaying && status == 2)
        {
            CStatPlayer statPlayer = null;
            for (int i = 0; i < statPlayers.Count; i++)
            {
                statPlayer = statPlayers[i] as CStatPlayer;
                // In racing, entries do not gain play time here.
                if (statPlayer.isPlaying && !GameManager.instance.isRacing) statPlayer.time += deltaTime;
            }

            // All possession time goes to the newest toucher. Because the history is cleared after
            // each goal, nobody gains possession until the ball is touched again.
            if (ballTouchPlayerIndexes[0] != -1 && !GameManager.instance.isRacing)
            {
                (statPlayers[ballTouchPlayerIndexes[0]] as CStatPlayer).possessionTime += deltaTime;
            }

            // Possessions
            if (GameManager.instance.ballObjects[0].ballObject && GameManager.instance.goalRed && GameManager.instance.goalBlue)
            {
                // The field is split at one third of each goal's z position. For example, with the
                // red goal at z -30 the red line is at -10, so a ball at z -12 adds to the red
                // zone and a ball at -5 to the middle.
                if (GameManager.instance.ballObjects[0].ballObject.transform.position.z < GameManager.instance.goalRed.transform.position.z * 0.333f) possessionTimeRedZone += deltaTime;
                else if (GameManager.instance.ballObjects[0].ballObject.transform.position.z > GameManager.instance.goalBlue.transform.position.z * 0.333f) possessionTimeBlueZone += deltaTime;
                else possessionTimeMiddleZone += deltaTime;
            }
        }
    }

    // DescriptiOn: AddGoal
    // Parameter:   team Team, goals int
    // Returns:     IEnumerator
    public virtual IEnumerator AddGoal(Team team, int goals)
    {
        // Goals scored outside live play are ignored entirely, so no credit is given and no goal
        // time is added.
        if (GameManager.instance.isAfterGame || GameManager.instance.isAfterGoal || GameManager.instance.gameStatus != GameStatus.Play || GameManager.instance.realStadiumState == RealStadiumState.OutWaiting || GameManager.instance.realStadiumState == RealStadiumState.CornerWaiting || GameManager.instance.realStadiumState == RealStadiumState.GoalKickWaiting) yield break;
        if (!Network.isClient && !ReplayManager.instance.isPlaying)
        {
            int searchPoint = -1;
            CStatPlayer statPlayer = null;
            CStatPlayer statPlayerAssist = null;
            // The scorer is the most recent toucher in the history who belongs to the given team.
            // For example, with history [blue 4, red 2] and team Red, entry 2 is credited.
            for (int i = 0; i < ballTouchPlayerIndexes.Length; i++) if (ballTouchPlayerIndexes[i] != -1 && (statPlayers[ballTouchPlayerIndexes[i]] as CStatPlayer).team == team)
                {
                    searchPoint = ballTouchPlayerIndexes[i];
                    break;
                }
            
            if (searchPoint != -1)
            {
                // The GameManager stores the scorer's player slot, not the statPlayers index. It
                // is -1 when nobody from that team was found.
                GameManager.instance.scorerIndex = (statPlayers[searchPoint] as CStatPlayer).playerIndex;

                statPlayer = statPlayers[searchPoint] as CStatPlayer;
                statPlayer.goals += (ushort)goals;

                // A ball loss recorded less than one second of play time before scoring is taken
                // back, because it came from the touch that put the ball in.
                if (statPlayer.ballLossTimeGoal >= 0 && statPlayer.time - statPlayer.ballLossTimeGoal < 1.0f) 
                {
                    if (statPlayer.ballLosses > 0) statPlayer.ballLosses -= 1;
                    statPlayer.ballLossTimeGoal = -1;
                }

                // Only the server handles the special goal message for scorers with a pro level
                // above 0. Slot 0 is applied locally, and other scorers are told through RPC "AK".
                if (Network.isServer)
                {
                    GameManager.instance.currentGoalMessage = string.Empty;
                    if (GameManager.instance.scorerIndex >= 0 && GameManager.instance.players[GameManager.instance.scorerIndex].basPlayer.proLevel > 0)
                    {
                        if (GameManager.instance.scorerIndex == 0) NetworkManager.instance.ChangeCurrentGoalMessageHelper(BASManager.instance.proGoalMessage);
                        else NetworkManager.instance.networkView2.RPC("AK", GameManager.instance.players[GameManager.instance.scorerIndex].networkPlayer);
                    }
                }
                
                statPlayerAssist = null;
                // The assist goes to the first of the four newest touchers who is another entry on
                // the scorer's team, and no assist is given in racing. For example, history [2, 9
                // opponent, 7 teammate] credits entry 7.
                for (int i = 0; i < ballTouchPlayerIndexes.Length && i < 4; i++) if (ballTouchPlayerIndexes[i] != -1)
                    {
                        statPlayerAssist = statPlayers[ballTouchPlayerIndexes[i]] as CStatPlayer;
                        
                        if (statPlayer != statPlayerAssist && statPlayer.team == statPlayerAssist.team)
                        {
                            if (!GameManager.instance.isRacing) statPlayerAssist.assists += 1;
                            break;
                        }
                    }
            }
            else GameManager.instance.scorerIndex = -1;

            // If the newest kicker is the scorer, that kick counts as accurate and is closed,
            // because it went into the goal.
            if (ballKickPlayerIndexes[0] != -1)
            {
                statPlayerAssist = statPlayers[ballKickPlayerIndexes[0]] as CStatPlayer;
                
                if (statPlayer == statPlayerAssist)
                {
                    if (statPlayer == statPlayerAssist) statPlayerAssist.accurateKicks += 1;
                    statPlayerAssist.semiKickDone = true;
                }
            }

            // Both histories are cleared so the next possession starts fresh and the next goal
            // cannot credit touches from before this one.
            for (int i = 0; i < ballKickPlayerIndexes.Length; i++) ballKickPlayerIndexes[i] = -1;
            for (int i = 0; i < ballTouchPlayerIndexes.Length; i++) ballTouchPlayerIndexes[i] = -1;

            // A goal with no credited toucher is stored as -1 for a non-blue team and -2 for blue,
            // so the goal list can still show the right team's icon.
            if (searchPoint == -1 && team == Team.Blue) searchPoint = -2;
            // The stats clock is passed as the goal time. In racing, AddGoalTime turns it into a
            // lap time.
            AddGoalTime(searchPoint, time);

            // Scorer celebrations are not shown for unattributed goals, in replays, in racing or
            // in basketball.
            if (searchPoint != -1 && !ReplayManager.instance.isPlaying && !GameManager.instance.isRacing && !GameManager.instance.isBasketball)
            {
                // The coroutine pauses until a later frame before the celebration effect is
                // started.
                yield return 0.5f;
                if (statPlayer != null) ShopManager.instance.ActivateEffect(statPlayer.playerIndex, GameManager.instance.players[statPlayer.playerIndex].basPlayer.currentCelebrationID, ItemType.Celebration);
            }
        }
    }

    // DescriptiOn: AddGoalTime
    // Parameter:   index int, time float
    // Returns:     -
    public virtual void AddGoalTime(int index, float time)
    {
        // Goal times are only recorded while a game is playing.
        if (status == 2)
        {
            CGoalTime goalTime = new CGoalTime();
            goalTime.index = index;
            goalTime.time = time;

            // In racing the stored time is the single lap. For example, with earlier laps of 60
            // and 55 for this index, a finish at 130 stores 130 − 115 = 15.
            if (GameManager.instance.isRacing)
            {
                float previousTime = 0;
                for (int i = 0; i < goalTimes.Count; i++) if ((goalTimes[i] as CGoalTime).index == index) previousTime += (goalTimes[i] as CGoalTime).time;
                goalTime.time -= previousTime;
            }

            goalTimes.Add(goalTime);

            // The raw cumulative time is sent and recorded, because every receiver and replay does
            // the same lap subtraction itself.
            if (Network.isServer) NetworkManager.instance.networkView2.RPC("E", RPCMode.Others, index, time);
            if (ReplayManager.instance.isRecording)
            {
                CReplayFunc replayFunc = new CReplayFunc(17);
                // The index is stored as a signed Int16 so the -1 and -2 team markers survive.
                replayFunc.@params.Add(Convert.ToInt16(index));
                replayFunc.@params.Add(time);
                ReplayManager.instance.AddReplayFunc(replayFunc);
            }

            // Achievements here are only checked outside replay playback.
            if (!ReplayManager.instance.isPlaying && GameManager.instance.localPlayerIndex == index)
            {
                GlobalManager.instance.SetAchievement("ACH_FIRST_GOAL");

                int playerGoals = 0;
                // Counts this game's goal-time entries with that index, and the second achievement
                // is given at three.
                for (int i = 0; i < goalTimes.Count; i++) if ((goalTimes[i] as CGoalTime).index == GameManager.instance.localPlayerIndex) playerGoals++;

                if (playerGoals >= 3) GlobalManager.instance.SetAchievement("ACH_HATTRICK");
            }
        }
    }

    // DescriptiOn: CountStats
    // Parameter:   -
    // Returns:     -
    public virtual void CountStats()
    {
        // All team totals are rebuilt from scratch on each call, so counts never build up across
        // calls.
        possessionTimeRed = 0.0f;
        possessionTimeBlue = 0.0f;
        distanceRed = 0.0f;
        distanceBlue = 0.0f;
        kicksRed = 0;
        kicksBlue = 0;
        accurateKicksRed = 0;
        accurateKicksBlue = 0;

        CStatPlayer statPlayer = null;
        for (int i = 0; i < statPlayers.Count; i++)
        {
            statPlayer = statPlayers[i] as CStatPlayer;

            if (statPlayer.team == Team.Red)
            {
                possessionTimeRed += statPlayer.possessionTime;
                distanceRed += statPlayer.distance;
                // The kick totals are summed into ushort fields.
                kicksRed += statPlayer.kicks;
                accurateKicksRed += statPlayer.accurateKicks;
            }
            else if (statPlayer.team == Team.Blue)
            {
                possessionTimeBlue += statPlayer.possessionTime;
                distanceBlue += statPlayer.distance;
                kicksBlue += statPlayer.kicks;
                accurateKicksBlue += statPlayer.accurateKicks;
            }

            // Each entry's accuracy keeps its previous value when it has no kicks, and the
            // displays show "---" in that case. For example, 3 accurate kicks out of 4 gives 75.
            if (statPlayer.kicks > 0)
            {
                statPlayer.accurateKicksPercentage = (int)Mathf.Round((float)statPlayer.accurateKicks / (statPlayer.kicks * 1.0f) * 100);
            }

            if (time > 0)
            {
                // An entry's possession is a share of the whole game clock, capped at 100. For
                // example, 30 s in a 120 s game gives 25.
                statPlayer.possessionTimePercentage = (int)Mathf.Round(statPlayer.possessionTime / time * 100);
                if (statPlayer.possessionTimePercentage > 100) statPlayer.possessionTimePercentage = 100;
            }

            if (GameManager.instance.isRacing)
            {
                // In racing the rank value is the entry's assists, set only when not a client, so
                // clients keep what they have.
                if (!Network.isClient) statPlayer.bestPoints = statPlayer.assists;
            }
            else
            {
                // For example, 120 s of possession, 2 steals, 1 loss, 1 assist, 1 goal, 3 accurate
                // kicks and 4 receptions give 120 + 60 − 20 + 40 + 80 + 120 + 40 = 440 points.
                statPlayer.bestPoints = statPlayer.possessionTime + statPlayer.ballSteals * 30 + statPlayer.ballLosses * -20 + statPlayer.assists * 40 + statPlayer.goals * 80 + statPlayer.accurateKicks * 40 + statPlayer.ballReceptions * 10;
            }
        }

        // The defaults are restored first, so a clock of 0 shows 50% possession and 33% per zone
        // instead of dividing by zero.
        possessionTimeRedPercentage = 50;
        possessionTimeRedZonePercentage = 33;
        possessionTimeBlueZonePercentage = 33;
        if (time > 0)
        {
            // Red's share is red possession divided by the game clock, and the menus show blue as
            // the rest. For example, 45 s out of 90 gives 50 and 50.
            possessionTimeRedPercentage = (int)Mathf.Round((float)(possessionTimeRed / time * 100));
            if (possessionTimeRedPercentage > 100) possessionTimeRedPercentage = 100;

            // The zone shares are capped at 100 each, and the middle is displayed as 100 minus
            // both.
            possessionTimeRedZonePercentage = (int)Mathf.Round(possessionTimeRedZone / time * 100);
            if (possessionTimeRedZonePercentage > 100) possessionTimeRedZonePercentage = 100;

            possessionTimeBlueZonePercentage = (int)Mathf.Round(possessionTimeBlueZone / time * 100);
            if (possessionTimeBlueZonePercentage > 100) possessionTimeBlueZonePercentage = 100;
        }

        // Team accuracy is only updated when that team has kicks. StartNewGame resets it to 0 for
        // a new game.
        if (kicksRed > 0) accurateKicksRedPercentage = (int)Mathf.Round((float)accurateKicksRed / (kicksRed * 1.0f) * 100);
        if (kicksBlue > 0) accurateKicksBluePercentage = (int)Mathf.Round((float)accurateKicksBlue / (kicksBlue * 1.0f) * 100);

        // Ranking
        for (int i = 0; i < statPlayers.Count; i++)
        {
            // Both rankings start from the identity order before sorting, so equal values keep the
            // list order only as far as the sort allows.
            bestRanking[i] = i;
            goalRanking[i] = i;
        }

        // The lap ranking holds indexes into goalTimes, not statPlayers.
        for (int i = 0; i < goalTimes.Count; i++)
        {
            lapsRanking[i] = i;
        }

        // Each sort runs over indexes 0 to count − 1. With an empty list that range is 0 to -1 and
        // the sort does nothing.
        ShellsortRanking(bestRanking, 0, statPlayers.Count - 1, 1);
        ShellsortRanking(goalRanking, 0, statPlayers.Count - 1, 2);
        ShellsortRanking(lapsRanking, 0, goalTimes.Count - 1, 3);

        // Set after the arrays are valid, which lets the GUI read the ranking arrays.
        rankingsDone = true;
    }

    // DescriptiOn: ShowStats
    // Parameter:   show int
    // Returns:     -
    public virtual void ShowStats(int show)
    {
        // Opening or closing the stats view always closes the game menu first.
        StartCoroutine(GameManager.instance.SetMenu(false, MenuGameState.Main));

        showStats = show;

        // All scroll lists start at the top each time the view changes.
        bestPlayersScrollPosition = Vector2.zero;
        goalsScrollPosition = Vector2.zero;
        goalTimesScrollPosition = Vector2.zero;
    }

    // DescriptiOn: ShowStatPlayer
    // Parameter:   rect Rect, player CStatPlayer
    // Returns:     -
    public virtual void ShowStatPlayer(Rect rect, CStatPlayer player)
    {
        // The first area holds only an empty full-size button that makes the whole row clickable.
        // The flag, nick and time are then drawn over it in a second, inset area.
        GUILayout.BeginArea(rect);

        string style = null;

        if (GUILayout.Button(new GUIContent(string.Empty), GUILayout.ExpandHeight(true)))
        {
            for (int i = 0; i < statPlayers.Count; i++)
            {
                CStatPlayer statPlayer = statPlayers[i] as CStatPlayer;
                // The click target is found by object identity, because nicks can repeat across
                // entries.
                if (ReferenceEquals(statPlayer, player))
                {
                    showPlayer = i;
                    break;
                }
            }
        }

        GUILayout.EndArea();

        GUILayout.BeginArea(new Rect(rect.x + 10, rect.y, rect.width - 20, rect.height));
        GUILayout.BeginHorizontal();

            style = "LabelPlayer";

            GUILayout.BeginVertical();
            GUILayout.FlexibleSpace();
            GUILayout.Label(new GUIContent(player.flagTexture), style);
            GUILayout.FlexibleSpace();
            GUILayout.EndVertical();

            GUILayout.BeginVertical();
            GUILayout.FlexibleSpace();

            bool isPro = false;
            // The nick is looked up in the current players only to decide whether it is drawn with
            // pro styling.
            int playerIndex = GameManager.instance.FindPlayerByNick(player.nick);
            if (playerIndex >= 0 && GameManager.instance.players[playerIndex].basPlayer.proLevel > 0) isPro = true;

            GUILayout.Label(new GUIContent(StaticVariables.ColorsToHTML(player.nick, false, false, isPro)), style, GUILayout.Width(135));
            GUILayout.FlexibleSpace();
            GUILayout.EndVertical();

            GUILayout.FlexibleSpace();

            GUILayout.BeginVertical();
            GUILayout.FlexibleSpace();
            string timeS = string.Empty;
            // Play time is shown as mm:ss. For example, 125.7 s gives 2 minutes and 5 seconds,
            // shown as "02:05".
            int minutes = (int)(player.time / 60);
            int seconds = (int)(player.time - (minutes * 60));

            if (minutes < 10) timeS += "0";
            timeS += minutes;
            timeS += ":";
            if (seconds < 10) timeS += "0";
            timeS += seconds;

            GUILayout.Label(timeS);
            GUILayout.FlexibleSpace();
            GUILayout.EndVertical();
        GUILayout.EndHorizontal();
        
        GUILayout.EndArea();
    }

    // DescriptiOn: ShowPlayerRacingStats
    // Parameter:   -
    // Returns:     -
    public virtual void ShowPlayerRacingStats()
    {
        // The racing HUD is drawn only in racing mode, for an entry selected by Update that is
        // still inside the list.
        if (GameManager.instance.isRacing && showPlayerRacing >= 0 && showPlayerRacing < statPlayers.Count)
        {
            CStatPlayer player = null;
            player = statPlayers[showPlayerRacing] as CStatPlayer;

            int place = -1;
            // The place is the entry's position in bestRanking, and it stays -1, shown as "-",
            // until rankings are ready.
            if (rankingsDone) for (int i = 0; i < statPlayers.Count; i++) if (showPlayerRacing == bestRanking[i]) { place = i; break; }

            GUIStyle leftStyle = skin.GetStyle("LabelBigBlack");
            // The skin style's alignment is stored first so it can be put back after the HUD
            // labels are drawn.
            TextAnchor normalAlignment = leftStyle.alignment;
            leftStyle.alignment = TextAnchor.MiddleLeft;

            // Each HUD text is drawn twice, in black offset by 3 pixels and then in white, which
            // gives a drop shadow.
            GUILayout.BeginArea(new Rect(13, 3, 400, 50));
            // A finished entry (not playing, with a time) shows its own time, and everyone else
            // shows the live game clock.
            if (!player.isPlaying && player.time != 0) GUILayout.Label(StaticVariables.ToTimeString(player.time, true), "LabelBigBlack");
            else GUILayout.Label(StaticVariables.ToTimeString(GameManager.instance.time, true), "LabelBigBlack");
            GUILayout.EndArea();

            GUILayout.BeginArea(new Rect(Screen.width - 250 + 3, 3, 400, 50));
            GUILayout.Label("POS: " + (place < 0 ? "-" : (place + 1).ToString()) + "/" + statPlayers.Count, "LabelBigBlack");
            GUILayout.EndArea();

            leftStyle.alignment = normalAlignment;

            GUIStyle whiteLeftStyle = skin.GetStyle("LabelBigWhite");
            normalAlignment = whiteLeftStyle.alignment;
            whiteLeftStyle.alignment = TextAnchor.MiddleLeft;

            GUILayout.BeginArea(new Rect(10, 0, 400, 50));
            if (!player.isPlaying && player.time != 0) GUILayout.Label(StaticVariables.ToTimeString(player.time, true), "LabelBigWhite");
            else GUILayout.Label(StaticVariables.ToTimeString(GameManager.instance.time, true), "LabelBigWhite");
            GUILayout.EndArea();

            GUILayout.BeginArea(new Rect(Screen.width - 250, 0, 460, 50));
            GUILayout.Label("POS: " + (place < 0 ? "-" : (place + 1).ToString()) + "/" + statPlayers.Count, "LabelBigWhite");
            GUILayout.EndArea();

            whiteLeftStyle.alignment = normalAlignment;

            string nextLap = string.Empty;
            // The goal count is used as the number of laps completed. For example, with a limit of
            // 3, two laps show "LAP: 3/3" and three laps show "FINISHED".
            if (player.goals + 1 > GameManager.instance.scoreLimit) nextLap = "FINISHED";
            else nextLap = "LAP: " + (player.goals + 1) + "/" + GameManager.instance.scoreLimit;
            
            GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 150 + 3, 3, 300, 50));
            GUILayout.Label(nextLap, "LabelBigBlack");
            GUILayout.EndArea();
            GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 150, 0, 300, 50));
            GUILayout.Label(nextLap, "LabelBigWhite");
            GUILayout.EndArea();

            if (!GameManager.instance.isMenuOpened)
            {
                GUI.Box(new Rect(10, 50, 210, 60), string.Empty);

                GUILayout.BeginArea(new Rect(15, 55, 200, 50));
                // 9999999 works as the empty marker for the best lap, and the label checks for it
                // to print "---".
                float totalTime = 0;
                float bestTime = 9999999;
                float lastTime = 0;
                for (int i = 0; i < goalTimes.Count; i++) if ((goalTimes[i] as CGoalTime).index == showPlayerRacing)
                    {
                        lastTime = (goalTimes[i] as CGoalTime).time;
                        totalTime += lastTime;
                        if (!((goalTimes[i] as CGoalTime).time >= bestTime)) bestTime = (goalTimes[i] as CGoalTime).time;
                    }
                // The last lap is shown after finishing and for five seconds after each lap, and
                // otherwise the running lap. For example, a clock of 118 with 115 s of laps is
                // within 5 s, while at 130 the label shows 15.
                if (!player.isPlaying && player.time != 0 || (GameManager.instance.time - totalTime <= 5 && totalTime > 0)) GUILayout.Label("Lap: " + StaticVariables.ToTimeString(lastTime, true));
                else GUILayout.Label("Lap: " + StaticVariables.ToTimeString(GameManager.instance.time - totalTime, true));
                GUILayout.Label("Best Lap: " + (bestTime == 9999999 ? "---" : StaticVariables.ToTimeString(bestTime, true)));
                GUILayout.EndArea();
            }

            // The speed bar is drawn only during the repaint event, because Graphics.DrawTexture
            // outside repaint would draw in layout passes too.
            if (Event.current.type.Equals(EventType.Repaint))
            {
                if (!GameManager.instance.isMenuOpened)
                {
                    // Uses the followed entry's current player slot, so the bar shows that
                    // player's vehicle while it has an object and a Hero component.
                    CPlayer porsche = GameManager.instance.players[player.playerIndex];
                    if (porsche.team == Team.Red || porsche.team == Team.Blue) if ((bool)porsche.@object)
                        {
                            Hero hero = porsche.@object.GetComponent("Hero") as Hero;
                            if ((bool)hero)
                            {
                                Texture kickBarFrame = GameManager.instance.kickBarFrameTexture;
                                Texture kickBar = GameManager.instance.kickBarTexture;

                                Graphics.DrawTexture(new Rect(Screen.width * 0.5f - kickBarFrame.width * 0.5f, 50, kickBarFrame.width, kickBarFrame.height), kickBarFrame);

                                // The bar fills at a speed of 16, and the label shows the speed
                                // times 10. For example, a speed of 8 gives a half bar and "80
                                // km/h".
                                float chargeProgress = hero.speed / 16;
                                if (chargeProgress > 1) chargeProgress = 1;
                                Graphics.DrawTexture(new Rect(Screen.width * 0.5f - kickBar.width * 0.5f, 50 + 5, kickBar.width * chargeProgress, kickBar.height), kickBar, new Rect(0, 0, chargeProgress, 1), 0, 0, 0, 0);

                                GUI.Label(new Rect(Screen.width * 0.5f - kickBarFrame.width * 0.5f + 3, 50 + 3, kickBarFrame.width, kickBarFrame.height), string.Empty + (int)(hero.speed * 10) + " km/h", "LabelArialBigBlack");
                                GUI.Label(new Rect(Screen.width * 0.5f - kickBarFrame.width * 0.5f, 50, kickBarFrame.width, kickBarFrame.height), string.Empty + (int)(hero.speed * 10) + " km/h", "LabelArialBigWhite");
                            }
                        }
                }
            }
        }
    }

    // DescriptiOn: ShowRacingPositions
    // Parameter:   showCount int
    // Returns:     -
    public virtual void ShowRacingPositions(int showCount)
    {
        // Draws up to showCount rows of the current racing order on the right side of the screen.
        if (GameManager.instance.isRacing)
        {
            // The empty buttons are drawn first as row backgrounds, spaced 29 pixels apart to
            // match the label rows laid out afterwards.
            if (rankingsDone)
                for (int i = 0; i < statPlayers.Count && i < showCount; i++)
                {
                    GUILayout.BeginArea(new Rect(Screen.width - 250 - 4 + 2, 50 + i * 29, 244, 27));
                    GUILayout.Button(new GUIContent(string.Empty), GUILayout.ExpandHeight(true));
                    GUILayout.EndArea();
                }

            GUILayout.BeginArea(new Rect(Screen.width - 250 + 2, 50, 236, 470));

            // The bestRanking bound check stops the loop if the ranking was built for a longer
            // list than the current one.
            if (rankingsDone) for (int i = 0; i < statPlayers.Count && i < showCount && bestRanking[i] < statPlayers.Count; i++)
                {
                    CStatPlayer player = statPlayers[bestRanking[i]] as CStatPlayer;

                    GUILayout.BeginHorizontal();

                    bool isPro = false;
                    int playerIndex = GameManager.instance.FindPlayerByNick(player.nick);
                    if (playerIndex >= 0 && GameManager.instance.players[playerIndex].basPlayer.proLevel > 0) isPro = true;
                    GUILayout.Label((i + 1) + ". " + StaticVariables.ColorsToHTML(player.nick, false, false, isPro), GUILayout.Width(170), GUILayout.Height(25));

                    GUILayout.FlexibleSpace();

                    // Racers still on the track get no right-hand text. Departed entries with no
                    // time show "LEFT", and finished ones show their time.
                    if (player.isPlaying)
                    {
                    }
                    else if (!player.isPlaying && player.time == 0) GUILayout.Label("LEFT", GUILayout.Height(25));
                    else if (player.time != 0) GUILayout.Label(string.Empty + StaticVariables.ToTimeString(player.time, true), GUILayout.Height(25));

                    GUILayout.EndHorizontal();
                }

            GUILayout.EndArea();
        }
    }

    // DescriptiOn: StatsMenu
    // Parameter:   -
    // Returns:     -
    public virtual void StatsMenu()
    {
        string s = string.Empty;

        CStatPlayer player = null;

        // Backdrop of about 820 by 580 pixels, centred on the screen, which every page draws on.
        GUI.Box(new Rect(Screen.width * 0.5f - 400 - 10, Screen.height * 0.5f - 280 - 10, 820, 580), string.Empty);

        // Overview page with the score, game info, team comparison, top players, zones and both
        // team rosters.
        if (showPlayer == -2)
        {
            // The team icons appear only if their cached copies exist.
            if (redTextureCached) GUI.DrawTexture(new Rect(Screen.width * 0.5f - 215 - 128, Screen.height * 0.5f - 260, 128, 128), redTextureCached);
            if (blueTextureCached) GUI.DrawTexture(new Rect(Screen.width * 0.5f + 215, Screen.height * 0.5f - 260, 128, 128), blueTextureCached);

            GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 100, Screen.height * 0.5f - 240 - 6, 200, 50));
            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Empty + redScore, "LabelBigWhite");
            GUILayout.FlexibleSpace();
            GUILayout.Label(":", "LabelBigWhite");
            GUILayout.FlexibleSpace();
            GUILayout.Label(string.Empty + blueScore, "LabelBigWhite");
            GUILayout.EndHorizontal();
            GUILayout.EndArea();

            if (GameManager.instance.isRacing) GUI.Box(new Rect(Screen.width * 0.5f - 150, Screen.height * 0.5f - 190, 300, 420), string.Empty, "BoxTransparent");
            else GUI.Box(new Rect(Screen.width * 0.5f - 150, Screen.height * 0.5f - 190, 300, 310), string.Empty, "BoxTransparent");

            GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 150, Screen.height * 0.5f - 190, 300, 300));
            GUILayout.Space(2);
            GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                // While status is 1, the page shows the end timestamp, built with zero padding and
                // ^ colour codes that ColorsToHTML turns into display text.
                if (status == 1)
                {
                    // hour, minutes, day, month, year
                    s = "^2GAME ENDED ^0- ^4" + (day < 10 ? "0" : string.Empty) + day + "." + (month < 10 ? "0" : string.Empty) + month + "." + (year + 2012) + " " + (hour < 10 ? "0" : string.Empty) + hour + ":" + (this.minutes < 10 ? "0" : string.Empty) + this.minutes;
                    GUILayout.Label(StaticVariables.ColorsToHTML(s, false));
                }
                else if (status == 2) GUILayout.Label(StaticVariables.ColorsToHTML("^4GAME IN PROGRESS", false));
                else GUILayout.Label(StaticVariables.ColorsToHTML("---", false));
                GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                string timeS = string.Empty;
                // The game clock is shown as "mm : ss". For example, 61 s gives "01 : 01".
                int minutes = (int)(time / 60);
                int seconds = (int)(time - (minutes * 60));

                if (minutes < 10) timeS += "0";
                timeS += minutes;
                timeS += " : ";
                if (seconds < 10) timeS += "0";
                timeS += seconds;
                GUILayout.Label("Time: " + timeS);
                GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Space(5);
                // stadiumIndex and ballIndex are used directly on StaticVariables' name tables, so
                // they must stay within those tables.
                GUILayout.Label("Stadium: " + StaticVariables.stadiums[stadiumIndex]);
                GUILayout.FlexibleSpace();
            // Racing has no time limit or ball, so those fields are hidden and the score limit is
            // labelled as a lap limit.
            if (!GameManager.instance.isRacing) GUILayout.Label("Time L: " + timeLimit);
            GUILayout.Space(5);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Space(5);
            if (!GameManager.instance.isRacing)
            {
                GUILayout.Label("Ball: " + StaticVariables.balls[ballIndex]);
                GUILayout.FlexibleSpace();
            }
            if (!GameManager.instance.isRacing) GUILayout.Label("Score L: " + scoreLimit);
            else GUILayout.Label("Lap L: " + scoreLimit);
            GUILayout.Space(5);
            GUILayout.EndHorizontal();
            GUILayout.Space(30);
            GUILayout.EndArea();

            // The team comparison uses two areas over the same rectangle, with centred captions in
            // one and red and blue values at the sides of the other. Their rows line up because
            // both lay out the same number of rows.
            if (!GameManager.instance.isRacing)
            {
                GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 150, Screen.height * 0.5f - 80, 300, 310));
                    GUILayout.BeginHorizontal();
                        GUILayout.FlexibleSpace();
                        GUILayout.Label(" Kicks ");
                        GUILayout.FlexibleSpace();
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal();
                        GUILayout.FlexibleSpace();
                        GUILayout.Label(" Kick Accuracy ");
                        GUILayout.FlexibleSpace();
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal();
                        GUILayout.FlexibleSpace();
                        GUILayout.Label(" Ball Possession ");
                        GUILayout.FlexibleSpace();
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal();
                        GUILayout.FlexibleSpace();
                        GUILayout.Label(" Distance ");
                        GUILayout.FlexibleSpace();
                    GUILayout.EndHorizontal();
                GUILayout.EndArea();

                GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 150, Screen.height * 0.5f - 80, 300, 310));
                    GUILayout.BeginHorizontal();
                        GUILayout.Space(20);
                        GUILayout.Label(string.Empty + kicksRed);
                        GUILayout.FlexibleSpace();
                        GUILayout.Label(string.Empty + kicksBlue);
                        GUILayout.Space(20);
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal();
                        GUILayout.Space(20);
                        // Accuracy shows "---" for a team without kicks instead of the stored
                        // percentage.
                        GUILayout.Label(string.Empty + (kicksRed == 0 ? "---" : accurateKicksRedPercentage + "%"));
                        GUILayout.FlexibleSpace();
                        GUILayout.Label(string.Empty + (kicksBlue == 0 ? "---" : accurateKicksBluePercentage + "%"));
                        GUILayout.Space(20);
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal();
                        GUILayout.Space(20);
                        GUILayout.Label(string.Empty + possessionTimeRedPercentage + "%");
                        GUILayout.FlexibleSpace();
                        // Blue possession is derived as the rest of 100, so the two sides always
                        // add up to 100.
                        GUILayout.Label(string.Empty + (100 - possessionTimeRedPercentage) + "%");
                        GUILayout.Space(20);
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal();
                        GUILayout.Space(20);
                        // Distance is divided by 1000 with two decimals. For example, 2345.6 is
                        // shown as "2.35 km".
                        GUILayout.Label(string.Empty + (distanceRed / 1000f).ToString("f2") + " km");
                        GUILayout.FlexibleSpace();
                        GUILayout.Label(string.Empty + (distanceBlue / 1000f).ToString("f2") + " km");
                        GUILayout.Space(20);
                    GUILayout.EndHorizontal();
                GUILayout.EndArea();
            }

            // Racing lists the top ten and moves the block up 100 pixels to use the space of the
            // hidden team comparison, while football lists the top three.
            int showCount = 0;
            int yOffset = 0;

            if (GameManager.instance.isRacing)
            {
                showCount = 10;
                yOffset = -100;
            }
            else
            {
                showCount = 3;
                yOffset = 0;
            }

            // Invisible buttons are laid out under the ranking rows, so clicking a row opens that
            // entry's page.
            if (rankingsDone)
                for (int i = 0; i < statPlayers.Count && i < showCount; i++)
                {
                    player = statPlayers[bestRanking[i]] as CStatPlayer;

                    GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 145 - 4 + 2, Screen.height * 0.5f + 30 - 1 + i * 29 + yOffset, 294, 27));
                    if (GUILayout.Button(new GUIContent(string.Empty), GUILayout.ExpandHeight(true)))
                    {
                        for (int j = 0; j < statPlayers.Count; j++)
                        {
                            CStatPlayer statPlayer = statPlayers[j] as CStatPlayer;
                            if (ReferenceEquals(statPlayer, player))
                            {
                                showPlayer = j;
                                break;
                            }
                        }
                    }
                    GUILayout.EndArea();
                }

            GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 145 + 2, Screen.height * 0.5f + 30 + yOffset, 286, 470));

            if (rankingsDone) for (int i = 0; i < statPlayers.Count && i < showCount; i++)
                {
                    player = statPlayers[bestRanking[i]] as CStatPlayer;

                    GUILayout.BeginHorizontal();

                    // The top three rows get gold, silver and bronze star icons.
                    if (i == 0)
                    {
                        GUILayout.Label(new GUIContent(GameManager.instance.starGold, string.Empty), GUILayout.Width(20), GUILayout.Height(25));
                    }
                    else if (i == 1)
                    {
                        GUILayout.Label(new GUIContent(GameManager.instance.starSilver, string.Empty), GUILayout.Width(20), GUILayout.Height(25));
                    }
                    else if (i == 2)
                    {
                        GUILayout.Label(new GUIContent(GameManager.instance.starBronze, string.Empty), GUILayout.Width(20), GUILayout.Height(25));
                    }

                    if (player.team == Team.Red)
                    {
                        if (redTextureCached) GUILayout.Label(new GUIContent(redTextureCached), GUILayout.Width(25), GUILayout.Height(25));
                    }
                    else if (player.team == Team.Blue)
                    {
                        if (blueTextureCached) GUILayout.Label(new GUIContent(blueTextureCached), GUILayout.Width(25), GUILayout.Height(25));
                    }

                    bool isPro = false;
                    int playerIndex = GameManager.instance.FindPlayerByNick(player.nick);
                    if (playerIndex >= 0 && GameManager.instance.players[playerIndex].basPlayer.proLevel > 0) isPro = true;
                    GUILayout.Label((i + 1) + ". " + StaticVariables.ColorsToHTML(player.nick, false, false, isPro), GUILayout.Width(170));

                    GUILayout.FlexibleSpace();

                    if (GameManager.instance.isRacing)
                    {
                        if (player.isPlaying)
                        {
                        }
                        else if (!player.isPlaying && player.time == 0) GUILayout.Label("LEFT", GUILayout.Height(25));
                        else if (player.time != 0) GUILayout.Label(string.Empty + StaticVariables.ToTimeString(player.time, true), GUILayout.Height(25));
                    }
                    else GUILayout.Label(String.Empty + (int)Mathf.Round(player.bestPoints));

                    GUILayout.EndHorizontal();
                }

            GUILayout.EndArea();
            
            // The field graphic shows the three zone shares. For example, red 40 and blue 25 leave
            // 35 for the middle.
            if (!GameManager.instance.isRacing)
            {
                GUI.DrawTexture(new Rect(Screen.width * 0.5f - 72, Screen.height * 0.5f + 127, 143, 110), GameManager.instance.statsField);

                GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 102, Screen.height * 0.5f + 169, 100, 50));
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                GUILayout.Label(string.Empty + possessionTimeRedZonePercentage + "%");
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
                GUILayout.EndArea();

                GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 50, Screen.height * 0.5f + 169, 100, 50));
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                GUILayout.Label(string.Empty + (100 - (possessionTimeRedZonePercentage + possessionTimeBlueZonePercentage)) + "%");
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
                GUILayout.EndArea();

                GUILayout.BeginArea(new Rect(Screen.width * 0.5f + 2, Screen.height * 0.5f + 169, 100, 50));
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                GUILayout.Label(string.Empty + possessionTimeBlueZonePercentage + "%");
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
                GUILayout.EndArea();
            }

            // Separate row counters let red entries stack on the left and blue on the right, each
            // from the top.
            int redY = 0;
            int blueY = 0;
            for (int i = 0; i < statPlayers.Count; i++)
            {
                player = statPlayers[i] as CStatPlayer;

                if (player.team == Team.Red)
                {
                    ShowStatPlayer(new Rect(Screen.width * 0.5f - 400 + 5, Screen.height * 0.5f - 125 + 1 + redY * 29, 230, 27), player);
                    redY++;
                }
                else if (player.team == Team.Blue)
                {
                    ShowStatPlayer(new Rect(Screen.width * 0.5f + 400 - 5 - 230, Screen.height * 0.5f - 125 + 1 + blueY * 29, 230, 27), player);
                    blueY++;
                }
            }
        }
        else if (showPlayer == -1)
        {
            // Rankings page with the best players on the left. On the right it shows goals and
            // goal times, or best laps in racing.
            GUI.Label(new Rect(Screen.width * 0.5f - 370, Screen.height * 0.5f - 180 - 50, 320, 40), "Best Players", "LabelBigWhite");
            GUI.Box(new Rect(Screen.width * 0.5f - 370 - 5, Screen.height * 0.5f - 180, 330, 415), string.Empty, "BoxTransparent");
            GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 370 - 3, Screen.height * 0.5f - 180 - 50, 345, 460));

            GUILayout.Space(51);

            if (rankingsDone)
            {
                // The list sits in a vertical scroll view. The row buttons are placed with areas
                // at fixed 29-pixel steps inside it, under the labels laid out afterwards.
                bestPlayersScrollPosition = GUILayout.BeginScrollView(bestPlayersScrollPosition, false, true);

                for (int i = 0; i < statPlayers.Count; i++)
                {
                    player = statPlayers[bestRanking[i]] as CStatPlayer;

                    GUILayout.BeginArea(new Rect(0, 2 + i * 29, 326, 27));
                    if (GUILayout.Button(new GUIContent(string.Empty), GUILayout.ExpandHeight(true)))
                    {
                        for (int j = 0; j < statPlayers.Count; j++)
                        {
                            CStatPlayer statPlayer = statPlayers[j] as CStatPlayer;
                            if (ReferenceEquals(statPlayer, player))
                            {
                                showPlayer = j;
                                break;
                            }
                        }
                    }
                    GUILayout.EndArea();
                }

                for (int i = 0; i < statPlayers.Count; i++)
                {
                    player = statPlayers[bestRanking[i]] as CStatPlayer;

                    GUILayout.BeginHorizontal();

                    // Medal icons here are 25 pixels wide, compared with 20 on the overview page.
                    if (i == 0)
                    {
                        GUILayout.Label(new GUIContent(GameManager.instance.starGold), GUILayout.Width(25), GUILayout.Height(25));
                    }
                    else if (i == 1)
                    {
                        GUILayout.Label(new GUIContent(GameManager.instance.starSilver), GUILayout.Width(25), GUILayout.Height(25));
                    }
                    else if (i == 2)
                    {
                        GUILayout.Label(new GUIContent(GameManager.instance.starBronze), GUILayout.Width(25), GUILayout.Height(25));
                    }

                    if (player.team == Team.Red)
                    {
                        if (redTextureCached) GUILayout.Label(new GUIContent(redTextureCached), GUILayout.Width(25), GUILayout.Height(25));
                    }
                    else if (player.team == Team.Blue)
                    {
                        if (blueTextureCached) GUILayout.Label(new GUIContent(blueTextureCached), GUILayout.Width(25), GUILayout.Height(25));
                    }

                    bool isPro = false;
                    int playerIndex = GameManager.instance.FindPlayerByNick(player.nick);
                    if (playerIndex >= 0 && GameManager.instance.players[playerIndex].basPlayer.proLevel > 0) isPro = true;
                    GUILayout.Label((i + 1) + ". " + StaticVariables.ColorsToHTML(player.nick, false, false, isPro), GUILayout.Width(190));

                    GUILayout.FlexibleSpace();

                    if (GameManager.instance.isRacing)
                    {
                        if (player.isPlaying)
                        {
                        }
                        else if (!player.isPlaying && player.time == 0) GUILayout.Label("LEFT", GUILayout.Height(25));
                        else if (player.time != 0) GUILayout.Label(string.Empty + StaticVariables.ToTimeString(player.time, true), GUILayout.Height(25));
                    }
                    else GUILayout.Label(String.Empty + (int)Mathf.Round(player.bestPoints));

                    GUILayout.Space(5);

                    GUILayout.EndHorizontal();
                }

                GUILayout.EndScrollView();
            }
            GUILayout.EndArea();

            if (!GameManager.instance.isRacing)
            {
                GUI.Label(new Rect(Screen.width * 0.5f - 370 + 415, Screen.height * 0.5f - 180 - 50, 320, 40), "Goals", "LabelBigWhite");

                GUI.Box(new Rect(Screen.width * 0.5f - 370 - 5 + 415, Screen.height * 0.5f - 180, 330, 295), string.Empty, "BoxTransparent");

                GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 370 + 415 - 3, Screen.height * 0.5f - 180 - 50, 345, 340));
                GUILayout.Space(51);

                if (rankingsDone)
                {
                    goalsScrollPosition = GUILayout.BeginScrollView(goalsScrollPosition, false, true);

                    // Only entries with at least one goal get a row, and this separate counter
                    // packs them with no gaps.
                    int yOffset = 0;

                    for (int i = 0; i < statPlayers.Count; i++)
                    {
                        player = statPlayers[goalRanking[i]] as CStatPlayer;

                        if (player.goals > 0)
                        {
                            GUILayout.BeginArea(new Rect(0, 2 + yOffset * 29, 326, 27));
                            if (GUILayout.Button(new GUIContent(string.Empty), GUILayout.ExpandHeight(true)))
                            {
                                for (int j = 0; j < statPlayers.Count; j++)
                                {
                                    CStatPlayer statPlayer = statPlayers[j] as CStatPlayer;
                                    if (ReferenceEquals(statPlayer, player))
                                    {
                                        showPlayer = j;
                                        break;
                                    }
                                }
                            }
                            GUILayout.EndArea();

                            yOffset++;
                        }
                    }

                    yOffset = 0;

                    for (int i = 0; i < statPlayers.Count; i++)
                    {
                        player = statPlayers[goalRanking[i]] as CStatPlayer;

                        if (player.goals > 0)
                        {
                            GUILayout.BeginHorizontal();

                            if (player.team == Team.Red)
                            {
                                if (redTextureCached) GUILayout.Label(new GUIContent(redTextureCached), GUILayout.Width(25), GUILayout.Height(25));
                            }
                            else if (player.team == Team.Blue)
                            {
                                if (blueTextureCached) GUILayout.Label(new GUIContent(blueTextureCached), GUILayout.Width(25), GUILayout.Height(25));
                            }

                            bool isPro = false;
                            int playerIndex = GameManager.instance.FindPlayerByNick(player.nick);
                            if (playerIndex >= 0 && GameManager.instance.players[playerIndex].basPlayer.proLevel > 0) isPro = true;
                            // The number shown is the position among scorers, taken from the
                            // packed counter.
                            GUILayout.Label((yOffset + 1) + ". " + StaticVariables.ColorsToHTML(player.nick, false, false, isPro), GUILayout.Width(190));
                            GUILayout.FlexibleSpace();
                            GUILayout.Label(String.Empty + (int)Mathf.Round(player.goals));

                            GUILayout.Space(5);
                            GUILayout.EndHorizontal();

                            yOffset++;
                        }
                    }

                    GUILayout.EndScrollView();
                }

                GUILayout.EndArea();
            }

            if (!GameManager.instance.isRacing)
            {
                // Goal times are listed in the order they happened, and each row opens the
                // scorer's page when it belongs to an entry.
                int ownPlayerIndex = -1;

                GUI.Box(new Rect(Screen.width * 0.5f - 370 - 5 + 415, Screen.height * 0.5f + 120, 330, 115), string.Empty, "BoxTransparent");
                GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 370 + 415 - 3, Screen.height * 0.5f + 120 - 50, 345, 160));

                GUILayout.Space(51);

                if (rankingsDone)
                {
                    goalTimesScrollPosition = GUILayout.BeginScrollView(goalTimesScrollPosition, false, true);

                    for (int i = 0; i < goalTimes.Count; i++)
                    {
                        ownPlayerIndex = (goalTimes[i] as CGoalTime).index;

                        // For negative team markers, player keeps its value from before, and every
                        // later use checks the index range first.
                        if (ownPlayerIndex >= 0 && ownPlayerIndex < statPlayers.Count) player = statPlayers[ownPlayerIndex] as CStatPlayer;

                        GUILayout.BeginArea(new Rect(0, 2 + i * 29, 326, 27));
                        if (GUILayout.Button(new GUIContent(string.Empty), GUILayout.ExpandHeight(true)))
                        {
                            if (ownPlayerIndex >= 0 && ownPlayerIndex < statPlayers.Count)
                            {
                                for (int j = 0; j < statPlayers.Count; j++)
                                {
                                    CStatPlayer statPlayer = statPlayers[j] as CStatPlayer;
                                    if (ReferenceEquals(statPlayer, player))
                                    {
                                        showPlayer = j;
                                        break;
                                    }
                                }
                            }
                        }
                        GUILayout.EndArea();
                    }

                    for (int i = 0; i < goalTimes.Count; i++)
                    {
                        ownPlayerIndex = (goalTimes[i] as CGoalTime).index;

                        if (ownPlayerIndex >= 0 && ownPlayerIndex < statPlayers.Count) player = statPlayers[ownPlayerIndex] as CStatPlayer;

                        GUILayout.BeginHorizontal();

                        if (ownPlayerIndex >= 0 && ownPlayerIndex < statPlayers.Count)
                        {
                            if (player.team == Team.Red)
                            {
                                if (redTextureCached) GUILayout.Label(new GUIContent(redTextureCached), GUILayout.Width(25), GUILayout.Height(25));
                            }
                            else if (player.team == Team.Blue)
                            {
                                if (blueTextureCached) GUILayout.Label(new GUIContent(blueTextureCached), GUILayout.Width(25), GUILayout.Height(25));
                            }
                        }
                        else if (ownPlayerIndex == -1)
                        {
                            if (redTextureCached) GUILayout.Label(new GUIContent(redTextureCached), GUILayout.Width(25), GUILayout.Height(25));
                        }
                        else if (ownPlayerIndex == -2)
                        {
                            if (blueTextureCached) GUILayout.Label(new GUIContent(blueTextureCached), GUILayout.Width(25), GUILayout.Height(25));
                        }

                        string timeS = string.Empty;
                        // Goal times are shown as mm:ss from the stats clock value stored in the
                        // entry.
                        int minutes = (int)((goalTimes[i] as CGoalTime).time / 60);
                        int seconds = (int)((goalTimes[i] as CGoalTime).time - (minutes * 60));
                        if (minutes < 10) timeS += "0";
                        timeS += minutes;
                        timeS += ":";
                        if (seconds < 10) timeS += "0";
                        timeS += seconds;

                        if (ownPlayerIndex >= 0 && ownPlayerIndex < statPlayers.Count)
                        {
                            bool isPro = false;
                            int playerIndex = GameManager.instance.FindPlayerByNick(player.nick);
                            if (playerIndex >= 0 && GameManager.instance.players[playerIndex].basPlayer.proLevel > 0) isPro = true;
                            GUILayout.Label(StaticVariables.ColorsToHTML(player.nick, false, false, isPro), GUILayout.Width(190));
                        }
                        else if (ownPlayerIndex == -1) GUILayout.Label(StaticVariables.ColorsToHTML("^0OWN GOAL", false), GUILayout.Width(190));
                        else GUILayout.Label(StaticVariables.ColorsToHTML("^0OWN GOAL", false), GUILayout.Width(190));

                        GUILayout.FlexibleSpace();
                        GUILayout.Label(string.Empty + timeS);

                        GUILayout.Space(5);
                        GUILayout.EndHorizontal();
                    }

                    GUILayout.EndScrollView();
                }

                GUILayout.EndArea();
            }
            else
            {
                int ownPlayerIndex = -1;
                GUI.Label(new Rect(Screen.width * 0.5f - 370 + 415, Screen.height * 0.5f - 180 - 50, 320, 40), "Best Laps", "LabelBigWhite");
                GUI.Box(new Rect(Screen.width * 0.5f - 370 - 5 + 415, Screen.height * 0.5f - 180, 330, 415), string.Empty, "BoxTransparent");
                GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 370 + 415 - 3, Screen.height * 0.5f - 180 - 50, 345, 460));

                GUILayout.Space(51);

                if (rankingsDone)
                {
                    goalTimesScrollPosition = GUILayout.BeginScrollView(goalTimesScrollPosition, false, true);

                    // Walking lapsRanking backwards lists the fastest laps first, because the sort
                    // orders times from slowest to fastest.
                    for (int i = goalTimes.Count - 1; i >= 0; i--)
                    {
                        ownPlayerIndex = (goalTimes[lapsRanking[i]] as CGoalTime).index;

                        if (ownPlayerIndex >= 0 && ownPlayerIndex < statPlayers.Count) player = statPlayers[ownPlayerIndex] as CStatPlayer;

                        GUILayout.BeginArea(new Rect(0, 2 + i * 29, 326, 27));
                        if (GUILayout.Button(new GUIContent(string.Empty), GUILayout.ExpandHeight(true)))
                        {
                            if (ownPlayerIndex >= 0 && ownPlayerIndex < statPlayers.Count)
                            {
                                for (int j = 0; j < statPlayers.Count; j++)
                                {
                                    CStatPlayer statPlayer = statPlayers[j] as CStatPlayer;
                                    if (ReferenceEquals(statPlayer, player))
                                    {
                                        showPlayer = j;
                                        break;
                                    }
                                }
                            }
                        }
                        GUILayout.EndArea();
                    }

                    for (int i = goalTimes.Count - 1; i >= 0; i--)
                    {
                        ownPlayerIndex = (goalTimes[lapsRanking[i]] as CGoalTime).index;

                        if (ownPlayerIndex >= 0 && ownPlayerIndex < statPlayers.Count) player = statPlayers[ownPlayerIndex] as CStatPlayer;

                        GUILayout.BeginHorizontal();

                        if (ownPlayerIndex >= 0 && ownPlayerIndex < statPlayers.Count)
                        {
                            if (player.team == Team.Red)
                            {
                                if (redTextureCached) GUILayout.Label(new GUIContent(redTextureCached), GUILayout.Width(25), GUILayout.Height(25));
                            }
                            else if (player.team == Team.Blue)
                            {
                                if (blueTextureCached) GUILayout.Label(new GUIContent(blueTextureCached), GUILayout.Width(25), GUILayout.Height(25));
                            }
                        }
                        else if (ownPlayerIndex == -1)
                        {
                            if (redTextureCached) GUILayout.Label(new GUIContent(redTextureCached), GUILayout.Width(25), GUILayout.Height(25));
                        }
                        else if (ownPlayerIndex == -2)
                        {
                            if (blueTextureCached) GUILayout.Label(new GUIContent(blueTextureCached), GUILayout.Width(25), GUILayout.Height(25));
                        }

                        string timeS = string.Empty;
                        int minutes = (int)((goalTimes[lapsRanking[i]] as CGoalTime).time / 60);
                        int seconds = (int)((goalTimes[lapsRanking[i]] as CGoalTime).time - (minutes * 60));
                        // Hundredths come from the fractional second. For example, 65.437 s gives
                        // 1 minute, 5 seconds and 43, shown as "01:05.43".
                        int milliSeconds = (int)(((goalTimes[lapsRanking[i]] as CGoalTime).time - (minutes * 60) - seconds) * 100);
                        if (minutes < 10) timeS += "0";
                        timeS += minutes;
                        timeS += ":";
                        if (seconds < 10) timeS += "0";
                        timeS += seconds;
                        
                        if (GameManager.instance.isRacing)
                        {
                            timeS += ".";

                            if (milliSeconds < 10) timeS += "0";
                            timeS += milliSeconds;
                        }

                        if (ownPlayerIndex >= 0 && ownPlayerIndex < statPlayers.Count)
                        {
                            bool isPro = false;
                            int playerIndex = GameManager.instance.FindPlayerByNick(player.nick);
                            if (playerIndex >= 0 && GameManager.instance.players[playerIndex].basPlayer.proLevel > 0) isPro = true;
                            GUILayout.Label(StaticVariables.ColorsToHTML(player.nick, false, false, isPro), GUILayout.Width(190));
                        }
                        else if (ownPlayerIndex == -1) GUILayout.Label(StaticVariables.ColorsToHTML(string.Empty, false), GUILayout.Width(190));
                        else GUILayout.Label(StaticVariables.ColorsToHTML(string.Empty, false), GUILayout.Width(190));

                        GUILayout.FlexibleSpace();
                        GUILayout.Label(string.Empty + timeS);

                        GUILayout.Space(5);
                        GUILayout.EndHorizontal();
                    }

                    GUILayout.EndScrollView();
                }

                GUILayout.EndArea();
            }
        }
        else if (showPlayer >= 0 && showPlayer < statPlayers.Count)
        {
            // Single-player page for the selected entry, with a racing layout and a football
            // layout.
            player = statPlayers[showPlayer] as CStatPlayer;

            if (GameManager.instance.isRacing)
            {
                if (player.team == Team.Red)
                {
                    if (redTextureCached) GUI.DrawTexture(new Rect(Screen.width * 0.5f - 254, Screen.height * 0.5f - 230, 128, 128), redTextureCached);
                }
                else if (player.team == Team.Blue)
                {
                    if (blueTextureCached) GUI.DrawTexture(new Rect(Screen.width * 0.5f - 254, Screen.height * 0.5f - 230, 128, 128), blueTextureCached);
                }

                GUI.Box(new Rect(Screen.width * 0.5f - 290 - 5, Screen.height * 0.5f - 90 - 5, 210, 105), string.Empty, "BoxTransparent");
                GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 290, Screen.height * 0.5f - 90, 200, 100));

                string playingS = string.Empty;
                // The state suffix is shown only while the game is playing: racing, left with no
                // time, or finished with a time.
                if (status == 2)
                    if (player.isPlaying) playingS = StaticVariables.ColorsToHTML(" ^0(^4RACING^0)", false);
                    else if (!player.isPlaying && player.time == 0) playingS = StaticVariables.ColorsToHTML(" ^0(^1LEFT^0)", false);
                    else if (player.time != 0) playingS = StaticVariables.ColorsToHTML(" ^0(^2FINISHED^0)", false);

                GUILayout.BeginHorizontal();
                GUILayout.Label("Country: ");
                GUILayout.Label(new GUIContent(" " + player.countryCode.ToUpper() + playingS, player.flagTexture));
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();

                if (player.time != 0) GUILayout.Label("Finish Time: " + StaticVariables.ToTimeString(player.time, true));
                else GUILayout.Label("Finish Time: " + "---");

                // The position is the entry's place in bestRanking, shown as "-" until rankings
                // are ready.
                int searchPoint = -1;
                if (rankingsDone)
                {
                    for (int i = 0; i < statPlayers.Count; i++)
                    {
                        if (showPlayer == bestRanking[i])
                        {
                            searchPoint = i;
                            break;
                        }
                    }
                }
                GUILayout.Label("Position: " + (searchPoint < 0 ? "-" : (searchPoint + 1).ToString()));

                GUILayout.EndArea();

                int ownPlayerIndex = -1;
                GUI.Label(new Rect(Screen.width * 0.5f - 370 + 415, Screen.height * 0.5f - 180 - 50, 320, 40), "Best Laps", "LabelBigWhite");
                GUI.Box(new Rect(Screen.width * 0.5f - 370 - 5 + 415, Screen.height * 0.5f - 180, 330, 415), string.Empty, "BoxTransparent");
                GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 370 + 415 - 3, Screen.height * 0.5f - 180 - 50, 345, 460));

                GUILayout.Space(51);

                if (rankingsDone)
                {
                    goalTimesScrollPosition = GUILayout.BeginScrollView(goalTimesScrollPosition, false, true);

                    // This counter packs the clickable rows of this entry's laps only, so they
                    // stack from the top of the list.
                    int newY = 0;

                    for (int i = goalTimes.Count - 1; i >= 0; i--)
                    {
                        ownPlayerIndex = (goalTimes[lapsRanking[i]] as CGoalTime).index;

                        if (ownPlayerIndex >= 0 && ownPlayerIndex < statPlayers.Count)
                            if (ReferenceEquals(player, statPlayers[ownPlayerIndex] as CStatPlayer))
                            {
                                GUILayout.BeginArea(new Rect(0, 2 + newY * 29, 326, 27));
                                if (GUILayout.Button(new GUIContent(string.Empty), GUILayout.ExpandHeight(true)))
                                {
                                    if (ownPlayerIndex >= 0 && ownPlayerIndex < statPlayers.Count)
                                    {
                                        for (int j = 0; j < statPlayers.Count; j++)
                                        {
                                            CStatPlayer statPlayer = statPlayers[j] as CStatPlayer;
                                            if (ReferenceEquals(statPlayer, player))
                                            {
                                                showPlayer = j;
                                                break;
                                            }
                                        }
                                    }
                                }
                                newY++;
                                GUILayout.EndArea();
                            }
                    }

                    for (int i = goalTimes.Count - 1; i >= 0; i--)
                    {
                        ownPlayerIndex = (goalTimes[lapsRanking[i]] as CGoalTime).index;

                        CStatPlayer ownPlayer = null;
                        if (ownPlayerIndex >= 0 && ownPlayerIndex < statPlayers.Count) ownPlayer = statPlayers[ownPlayerIndex] as CStatPlayer;

                        GUILayout.BeginHorizontal();

                        // Laps of other entries produce empty horizontal groups, so only this
                        // entry's laps show, fastest first.
                        if (ReferenceEquals(player, ownPlayer))
                        {
                            if (ownPlayerIndex >= 0 && ownPlayerIndex < statPlayers.Count)
                            {
                                if (ownPlayer.team == Team.Red)
                                {
                                    if (redTextureCached) GUILayout.Label(new GUIContent(redTextureCached), GUILayout.Width(25), GUILayout.Height(25));
                                }
                                else if (ownPlayer.team == Team.Blue)
                                {
                                    if (blueTextureCached) GUILayout.Label(new GUIContent(blueTextureCached), GUILayout.Width(25), GUILayout.Height(25));
                                }
                            }
                            else if (ownPlayerIndex == -1)
                            {
                                if (redTextureCached) GUILayout.Label(new GUIContent(redTextureCached), GUILayout.Width(25), GUILayout.Height(25));
                            }
                            else if (ownPlayerIndex == -2)
                            {
                                if (blueTextureCached) GUILayout.Label(new GUIContent(blueTextureCached), GUILayout.Width(25), GUILayout.Height(25));
                            }

                            if (ownPlayerIndex >= 0 && ownPlayerIndex < statPlayers.Count)
                            {
                                bool isPro = false;
                                int playerIndex = GameManager.instance.FindPlayerByNick(ownPlayer.nick);
                                if (playerIndex >= 0 && GameManager.instance.players[playerIndex].basPlayer.proLevel > 0) isPro = true;
                                GUILayout.Label(StaticVariables.ColorsToHTML(ownPlayer.nick, false, false, isPro), GUILayout.Width(190));
                            }
                            else if (ownPlayerIndex == -1) GUILayout.Label(StaticVariables.ColorsToHTML(string.Empty, false), GUILayout.Width(190));
                            else GUILayout.Label(StaticVariables.ColorsToHTML(string.Empty, false), GUILayout.Width(190));

                            GUILayout.FlexibleSpace();
                            GUILayout.Label(string.Empty + StaticVariables.ToTimeString((goalTimes[lapsRanking[i]] as CGoalTime).time, true));

                            GUILayout.Space(5);
                        }

                        GUILayout.EndHorizontal();
                    }

                    GUILayout.EndScrollView();
                }

                GUILayout.EndArea();
            }
            else
            {
                if (player.team == Team.Red)
                {
                    if (redTextureCached) GUI.DrawTexture(new Rect(Screen.width * 0.5f - 64, Screen.height * 0.5f - 230, 128, 128), redTextureCached);
                }
                else if (player.team == Team.Blue)
                {
                    if (blueTextureCached) GUI.DrawTexture(new Rect(Screen.width * 0.5f - 64, Screen.height * 0.5f - 230, 128, 128), blueTextureCached);
                }
                
                GUI.Box(new Rect(Screen.width * 0.5f - 100 - 5, Screen.height * 0.5f - 90 - 5, 210, 330), string.Empty, "BoxTransparent");
                GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 100, Screen.height * 0.5f - 90, 200, 325));

                string playingS = string.Empty;
                // The playing or left suffix is added only while the game is playing, and after
                // the end no state is shown.
                if (status == 2)
                    if (player.isPlaying) playingS = StaticVariables.ColorsToHTML(" ^0(^4PLAYING^0)", false);
                    else playingS = StaticVariables.ColorsToHTML(" ^0(^1LEFT^0)", false);

                GUILayout.BeginHorizontal();
                GUILayout.Label("Country: ");
                GUILayout.Label(new GUIContent(" " + player.countryCode.ToUpper() + playingS, player.flagTexture));
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();

                // The whole stat sheet is read from the entry's synced fields. Possession is shown
                // as "---" while the game clock is 0.
                GUILayout.Label("Time Played: " + StaticVariables.ToTimeString(player.time, false));
                GUILayout.Space(-2);
                GUILayout.Label("Goals: " + player.goals);
                GUILayout.Space(-2);
                GUILayout.Label("Assists: " + player.assists);
                GUILayout.Space(-2);
                GUILayout.Label("Kicks: " + player.kicks);
                GUILayout.Space(-2);
                GUILayout.Label("Kick Accuracy: " + (player.kicks == 0 ? "---" : player.accurateKicksPercentage + "%"));
                GUILayout.Space(-2);
                GUILayout.Label("Ball Receptions: " + player.ballReceptions);
                GUILayout.Space(-2);
                GUILayout.Label("Ball Interceptions: " + player.ballSteals);
                GUILayout.Space(-2);
                GUILayout.Label("Ball Losses: " + player.ballLosses);
                GUILayout.Space(-2);
                GUILayout.Label("Ball Possession: " + (time <= 0 ? "---" : player.possessionTimePercentage + "%"));
                GUILayout.Space(-2);
                GUILayout.Label("Distance: " + (player.distance / 1000f).ToString("f2") + " km");
                GUILayout.Space(-2);
                
                // ranking
                int searchPoint = -1;
                // The rank shown beside the points is the entry's position in bestRanking.
                if (rankingsDone)
                {
                    for (int i = 0; i < statPlayers.Count; i++)
                    {
                        if (showPlayer == bestRanking[i])
                        {
                            searchPoint = i;
                            break;
                        }
                    }
                }
                GUILayout.Label("Ranking Points: " + (int)Mathf.Round(player.bestPoints) + " (" + (searchPoint < 0 ? "-" : (searchPoint + 1).ToString()) + ")");

                GUILayout.EndArea();
            }
        }

        // Bottom bar with page navigation, quick page buttons, the copy action and closing.
        GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 400, Screen.height * 0.5f - 280, 800, 560));
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();

        string s2 = string.Empty;

        player = null;

        // The title names the current page, or the selected entry's nick styled as on the other
        // pages.
        if (showPlayer == -2) s2 = "Overall";
        else if (showPlayer == -1)
        {
            if (GameManager.instance.isRacing) s2 = "Laps and Ranking";
            else s2 = "Goals and Ranking";
        }
        else if (showPlayer >= 0 && showPlayer < statPlayers.Count)
        {
            player = statPlayers[showPlayer] as CStatPlayer;
            bool isPro = false;
            int playerIndex = GameManager.instance.FindPlayerByNick(player.nick);
            if (playerIndex >= 0 && GameManager.instance.players[playerIndex].basPlayer.proLevel > 0) isPro = true;
            s2 = StaticVariables.ColorsToHTML(player.nick, false, false, isPro);
        }

        if (GUILayout.Button(GlobalManager.instance.arrowLeft, GUILayout.Width(35), GUILayout.Height(35)))
        {
            // The arrows cycle through -2, -1 and every entry index, wrapping at both ends. For
            // example, with three entries, left from -2 goes to 2 and right from 2 goes to -2.
            showPlayer--;
            if (showPlayer < -2) showPlayer = statPlayers.Count - 1;
        }

        if (GUILayout.Button(s2, GUILayout.Width(250), GUILayout.Height(35)))
        {
            // uselesss
        }

        if (GUILayout.Button(GlobalManager.instance.arrowRight, GUILayout.Width(35), GUILayout.Height(35)))
        {
            showPlayer++;
            if (showPlayer > statPlayers.Count - 1) showPlayer = -2;
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.FlexibleSpace();
        
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
            if (GUILayout.Button("Overall", GUILayout.Width(110), GUILayout.Height(35))) showPlayer = -2;
            if (GUILayout.Button(!GameManager.instance.isRacing ? "Goals and Ranking" : "Laps and Ranking", GUILayout.Width(190), GUILayout.Height(35))) showPlayer = -1;
            // Jumps to the local player's entry, or to the followed player when spectating or in a
            // replay with follow mode on.
            if (GUILayout.Button("You", GUILayout.Width(80), GUILayout.Height(35)))
            {
                int foundIndex = -2;
                int localIndex = GameManager.instance.localPlayerIndex;
                if (GameManager.instance.localPlayer.team == Team.Spec || ReplayManager.instance.isPlaying) if (GameManager.instance.followPlayer && GameManager.instance.followNumber >= 0) localIndex = GameManager.instance.followNumber;

                if (localIndex >= 0)
                {
                    // foundIndex does not change in the loop, so each matching entry is assigned
                    // and, walking downwards, the lowest-index match remains.
                    for (int i = statPlayers.Count - 1; i >= 0; i--)
                    {
                        CStatPlayer statPlayer = statPlayers[i] as CStatPlayer;
                        if (foundIndex == -2 || statPlayer.isPlaying) if (statPlayer.playerIndex == localIndex) showPlayer = i;
                    }
                }
            }
            // Builds a plain-text report of the whole stats screen and puts it on the system
            // clipboard.
            if (GUILayout.Button("Copy to Clipboard", GUILayout.Width(180), GUILayout.Height(35)))
            {
                // Stats Start
                string diplicateS = string.Empty;
                int gg = 0;

                string allS = string.Empty;
                allS += "www.stats.example";
                allS += "\n--------------------------------------------";
                allS += "\n" + "RED " + redScore + " : " + blueScore + " " + "BLUE";
                allS += "\n--------------------------------------------";
                allS += "\n" + "Status: ";

                // The status line reuses the coloured timestamp text, and the report's colour
                // codes are handled by the ColorsToHTML call made before copying.
                if (status == 1)
                {
                    s = "^2GAME ENDED ^0- ^4" + (day < 10 ? "0" : string.Empty) + day + "." + (month < 10 ? "0" : string.Empty) + month + "." + (year + 2012) + " " + (hour < 10 ? "0" : string.Empty) + hour + ":" + (this.minutes < 10 ? "0" : string.Empty) + this.minutes;
                    allS += s;
                }
                else if (status == 2) allS += "^4GAME IN PROGRESS";
                else allS += "---";

                string timeS = string.Empty;
                int minutes = (int)(time / 60);
                int seconds = (int)(time - (minutes * 60));
                if (minutes < 10) timeS += "0";
                timeS += minutes;
                timeS += " : ";
                if (seconds < 10) timeS += "0";
                timeS += seconds;
                            
                allS += "\nTime: " + timeS;
                // The report always includes the ball and time limit, even in racing where the
                // menu hides them.
                allS += "\nStadium: " + StaticVariables.stadiums[stadiumIndex];
                allS += "\nBall: " + StaticVariables.balls[ballIndex];
                allS += "\nTime Limit: " + timeLimit;
                allS += "\nScore Limit: " + scoreLimit;

                allS += "\n--------------------------------------------";
                allS += "\n" + "Kicks: " + kicksRed + " : " + kicksBlue;
                allS += "\n" + "Kick Accuracy: " + (kicksRed == 0 ? "---" : accurateKicksRedPercentage + "%") + " : " + (kicksBlue == 0 ? "---" : accurateKicksBluePercentage + "%");
                allS += "\n" + "Ball Possession: " + possessionTimeRedPercentage + "%" + " : " + (100 - possessionTimeRedPercentage) + "%";
                allS += "\n" + "Distance: " + (distanceRed / 1000f).ToString("f2") + " km" + " : " + (distanceBlue / 1000f).ToString("f2") + " km";
                allS += "\n" + "Ball Possession Zones: " + possessionTimeRedZonePercentage + "%" + " | " + (100 - (possessionTimeRedZonePercentage + possessionTimeBlueZonePercentage)) + "%" + " | " + possessionTimeBlueZonePercentage + "%";

                string playerStringRed = string.Empty;
                string playerStringBlue = string.Empty;

                for (int i = 0; i < statPlayers.Count; i++)
                {
                    player = statPlayers[i] as CStatPlayer;

                    timeS = string.Empty;
                    minutes = (int)(player.time / 60);
                    seconds = (int)(player.time - (minutes * 60));
                    if (minutes < 10) timeS += "0";
                    timeS += minutes;
                    timeS += ":";
                    if (seconds < 10) timeS += "0";
                    timeS += seconds;

                    if (player.team == Team.Red)
                    {
                        playerStringRed += "\n";
                        // The host slot (player index 0) is marked with "[H] " before the country
                        // and nick.
                        diplicateS = (player.playerIndex == 0 ? "[H] " : string.Empty) + player.countryCode.ToUpper() + " | " + player.nick;
                        playerStringRed += diplicateS;
                        // Pads to column 38 of the visible text length, with at least five spaces.
                        // For example, a 20-character name gets 18 spaces and a 36-character name
                        // gets 5.
                        for (gg = 0; gg < 38 - StaticVariables.ColorsToHTML(diplicateS, true).Length || gg < 5; gg++) playerStringRed += " ";
                        playerStringRed += timeS;
                    }
                    else if (player.team == Team.Blue)
                    {
                        playerStringBlue += "\n";
                        diplicateS = (player.playerIndex == 0 ? "[H] " : string.Empty) + player.countryCode.ToUpper() + " | " + player.nick;
                        playerStringBlue += diplicateS;
                        for (gg = 0; gg < 38 - StaticVariables.ColorsToHTML(diplicateS, true).Length || gg < 5; gg++) playerStringBlue += " ";
                        playerStringBlue += timeS;
                    }
                }

                allS += "\n--------------------------------------------";
                allS += "\nRED Players:";
                allS += playerStringRed;
                allS += "\n--------------------------------------------";
                allS += "\nBLUE Players:";
                allS += playerStringBlue;
                allS += "\n--------------------------------------------";
                allS += "\nBest Players:";
                if (rankingsDone) for (int i = 0; i < statPlayers.Count; i++)
                {
                    allS += "\n";
                    player = statPlayers[bestRanking[i]] as CStatPlayer;
                    if (player.team == Team.Red) allS += ("[RED]  " );
                    else if (player.team == Team.Blue) allS += ("[BLUE] ");
                    diplicateS = (i + 1) + ". " + player.nick;
                    allS += diplicateS;
                    // The ranking lines pad to column 31 with the same rule that keeps at least
                    // five spaces.
                    for (gg = 0; gg < 31 - StaticVariables.ColorsToHTML(diplicateS, true).Length || gg < 5; gg++) allS += (" ");
                    allS += (int)Mathf.Round(player.bestPoints);
                }
                allS += "\n--------------------------------------------";
                allS += "\nGoals:";
                if (rankingsDone)
                {
                    int yOffset = 0;
                    for (int i = 0; i < statPlayers.Count; i++)
                    {
                        player = statPlayers[goalRanking[i]] as CStatPlayer;

                        if (player.goals > 0)
                        {
                            allS += "\n";
                            if (player.team == Team.Red) allS += ("[RED]  ");
                            else if (player.team == Team.Blue) allS += ("[BLUE] ");
                            // The number printed here is the position in the goal ranking among
                            // all entries.
                            diplicateS = (i + 1) + ". " + player.nick;
                            allS += diplicateS;
                            for (gg = 0; gg < 31 - StaticVariables.ColorsToHTML(diplicateS, true).Length || gg < 5; gg++) allS += (" ");
                            allS += (int)Mathf.Round(player.goals);

                            yOffset++;
                        }
                    }
                }
                allS += "\n--------------------------------------------";
                allS += "\nGoal Times:";
                for (int i = 0; i < goalTimes.Count; i++)
                {
                    allS += ("\n");

                    // Negative markers print the team tag of the -1 or -2 goal as "OWN GOAL",
                    // matching the menu.
                    int ownPlayerIndex = (goalTimes[i] as CGoalTime).index;
                    if (ownPlayerIndex >= 0 && ownPlayerIndex < statPlayers.Count) player = statPlayers[ownPlayerIndex] as CStatPlayer;
                    if (ownPlayerIndex >= 0 && ownPlayerIndex < statPlayers.Count)
                    {
                        if (player.team == Team.Red) allS += ("[RED]  ");
                        else if (player.team == Team.Blue) allS += ("[BLUE] ");
                    }
                    else if (ownPlayerIndex == -1) allS += ("[RED]  ");
                    else if (ownPlayerIndex == -2) allS += ("[BLUE] ");

                    timeS = string.Empty;
                    minutes = (int)((goalTimes[i] as CGoalTime).time / 60);
                    seconds = (int)((goalTimes[i] as CGoalTime).time - (minutes * 60));
                    if (minutes < 10) timeS += "0";
                    timeS += minutes;
                    timeS += ":";
                    if (seconds < 10) timeS += "0";
                    timeS += seconds;

                    if (ownPlayerIndex >= 0 && ownPlayerIndex < statPlayers.Count) diplicateS = player.nick;
                    else if (ownPlayerIndex == -1) diplicateS = ("OWN GOAL");
                    else diplicateS = ("OWN GOAL");
                    allS += diplicateS;
                            
                    for (gg = 0; gg < 31 - StaticVariables.ColorsToHTML(diplicateS, true).Length || gg < 5; gg++) allS += (" ");
                    allS += timeS;
                }

                // Appends a full stat sheet per entry, with the same fields and rules as the
                // single-player page.
                for (int i = 0; i < statPlayers.Count; i++)
                {
                    player = statPlayers[i] as CStatPlayer;

                    allS += "\n--------------------------------------------";
                    allS += "\n" + player.nick + ":" ;
                    if (player.team == Team.Red) allS += ("\nTeam: " + "RED " );
                    else if (player.team == Team.Blue) allS += ("\nTeam: " + "BLUE " );

                    string playingS = string.Empty;
                    if (status == 2)
                        if (player.isPlaying) playingS = " ^0(^4PLAYING^0)";
                        else playingS = " ^0(^1LEFT^0)";

                    allS += ("\nCountry: " );
                    allS += (player.countryCode.ToUpper() + playingS );

                    timeS = string.Empty;
                    minutes = (int)(player.time / 60);
                    seconds = (int)(player.time - (minutes * 60));
                    if (minutes < 10) timeS += "0";
                    timeS += minutes;
                    timeS += ":";
                    if (seconds < 10) timeS += "0";
                    timeS += seconds;

                    allS += ("\nTime Played: " + timeS);
                    allS += ("\nGoals: " + player.goals);
                    allS += ("\nAssists: " + player.assists);
                    allS += ("\nKicks: " + player.kicks);
                    allS += ("\nKick Accuracy: " + (player.kicks == 0 ? "---" : player.accurateKicksPercentage + "%"));
                    allS += ("\nBall Receptions: " + player.ballReceptions);
                    allS += ("\nBall Interceptions: " + player.ballSteals);
                    allS += ("\nBall Losses: " + player.ballLosses);
                    allS += ("\nBall Possession: " + (time <= 0 ? "---" : player.possessionTimePercentage + "%"));
                    allS += ("\nDistance: " + (player.distance / 1000f).ToString("f2") + " km");

                    // ranking
                    int searchPoint = -1;
                    if (rankingsDone)
                    {
                        for (int j = 0; j < statPlayers.Count; j++)
                        {
                            // Finds the entry's place in bestRanking so the sheet shows its rank
                            // beside the points.
                            if (i == bestRanking[j])
                            {
                                searchPoint = j;
                                break;
                            }
                        }
                    }
                    allS += ("\nRanking Points: " + (int)Mathf.Round(player.bestPoints) + " (" + (searchPoint < 0 ? "-" : (searchPoint + 1).ToString()) + ")");
                }

                allS += "\n";

                // A temporary TextEditor is used to copy: its content is set, everything is
                // selected, and Copy places the text on the system clipboard.
                TextEditor te = new TextEditor();
                te.content = new GUIContent(StaticVariables.ColorsToHTML(allS, true));
                te.SelectAll();
                te.Copy();
            }

            // Closing clears showStats through ShowStats, which also resets the scroll positions.
            if (GUILayout.Button("Close", GUILayout.Width(80), GUILayout.Height(35))) ShowStats(0);
            
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        
        GUILayout.EndArea();
    }

    // DescriptiOn: CacheTextures
    // Parameter:   statusCheck bool
    // Returns:     -
    public virtual void CacheTextures(bool statusCheck)
    {
        // With statusCheck set, copying happens only while waiting or playing, so icons stay fixed
        // after the game ends. Start and StartNewGame pass false to copy every time.
        if (!statusCheck || status == 2 || status == 0)
        {
            if (redTexture)
            {
                // Makes a separate RGB24 texture with mipmaps and copies the source pixels into
                // it. GetPixels needs a readable Texture2D source of at least the same size.
                Texture2D newTexture = new Texture2D(redTexture.width, redTexture.height, TextureFormat.RGB24, true);
                newTexture.SetPixels((redTexture as Texture2D).GetPixels(0, 0, newTexture.width, newTexture.height));
                // Apply uploads the copied pixels so the new texture can be drawn.
                newTexture.Apply();
                redTextureCached = newTexture;
            }
            else
            {
                // Clearing the cache when the source is missing makes the GUI's checks skip the
                // icon.
                redTextureCached = null;
            }

            if (blueTexture)
            {
                Texture2D newTexture = new Texture2D(blueTexture.width, blueTexture.height, TextureFormat.RGB24, true);
                newTexture.SetPixels((blueTexture as Texture2D).GetPixels(0, 0, newTexture.width, newTexture.height));
                newTexture.Apply();
                blueTextureCached = newTexture;
            }
            else
            {
                blueTextureCached = null;
            }
        }
    }

    // DescriptiOn: ShellsortRanking
    // Parameter:   a int[], l int, r int, what int
    // Returns:     -
    public virtual void ShellsortRanking(int[] a, int l, int r, int what)
    {
        // Shell sort of an index array in place, ordered by the field that the what argument
        // selects. It compares the entries the indexes point to, not the indexes themselves.
        int i; int j; int k; int h; int v;
        // Gaps shrink from largest to 1. A gap larger than the range does nothing because its loop
        // start l + h is already past r, and the final gap of 1 is a plain insertion sort that
        // leaves the range fully sorted.
        int[] incs = new int[16];
        incs[0] = 1391376;
        incs[1] = 463792;
        incs[2] = 198768;
        incs[3] = 86961;
        incs[4] = 33936;
        incs[5] = 13776;
        incs[6] = 4592;
        incs[7] = 1968;
        incs[8] = 861;
        incs[9] = 336;
        incs[10] = 112;
        incs[11] = 48;
        incs[12] = 21;
        incs[13] = 7;
        incs[14] = 3;
        incs[15] = 1;

        for (k = 0; k < 16; k++)
        {
            h = incs[k];
            for (i = l + h; i <= r; i++)
            {
                // v is the index being inserted. Larger-gap neighbours whose values rank below it
                // are shifted up one gap before it is placed.
                v = a[i];

                j = i;
                // The j >= h bound keeps j − h inside the array only because every caller passes l
                // = 0.
                if (what == 1)
                {
                    // Best points are sorted from high to low. In racing, ties are broken by lower
                    // possessionTime first.
                    if (GameManager.instance.isRacing) for (; j >= h && ((statPlayers[a[j - h]] as CStatPlayer).bestPoints < (statPlayers[v] as CStatPlayer).bestPoints || ((statPlayers[a[j - h]] as CStatPlayer).bestPoints == (statPlayers[v] as CStatPlayer).bestPoints && (statPlayers[a[j - h]] as CStatPlayer).possessionTime > (statPlayers[v] as CStatPlayer).possessionTime)); j -= h) a[j] = a[j - h];
                    else for (; j >= h && (statPlayers[a[j - h]] as CStatPlayer).bestPoints < (statPlayers[v] as CStatPlayer).bestPoints; j -= h) a[j] = a[j - h];
                }
                else if (what == 2)
                {
                    // Goals are sorted from high to low, and equal goals have no tie-breaker.
                    for (; j >= h && (statPlayers[a[j - h]] as CStatPlayer).goals < (statPlayers[v] as CStatPlayer).goals; j -= h) a[j] = a[j - h];
                }
                else if (what == 3)
                {
                    // Lap times are sorted from slowest to fastest, which is why the lap lists
                    // walk this ranking backwards.
                    for (; j >= h && (goalTimes[a[j - h]] as CGoalTime).time < (goalTimes[v] as CGoalTime).time; j -= h) a[j] = a[j - h];
                }

                // The held index goes into the gap left after the shifting stops.
                a[j] = v;
            }
        }
    }

    // DescriptiOn: UpdateSha1
    // Parameter:   login string, loginSha1 string
    // Returns:     -
    public virtual void UpdateSha1(string login, string loginSha1)
    {
        CStatPlayer statPlayer = null;
        for (int i = 0; i < statPlayers.Count; i++)
        {
            statPlayer = statPlayers[i] as CStatPlayer;
            // Entries are matched by converting each nick with NickToLogin. Every matching entry
            // gets the new hash, including earlier departed entries for the same nick.
            if (StaticVariables.NickToLogin(statPlayer.nick) == login) statPlayer.loginSha1 = loginSha1;
        }
    }
}
