/*
 * Provides menu helpers for server search and ranked matchmaking, plus the menu's startup
 * sequence. Several methods read the host list through arrays that share one index: hostData holds
 * names and comments, and hostDataPlayersInfo holds space-separated triples of team letter, a
 * second field and nick. MasterToPlayerInfo formats those triples for display, IsPlayerOnServer
 * matches a nick inside them, and PreparePlayersPlaying uses that match to place team-mates on
 * servers. StartRankedSearch resets matchmaking state and filters. StartGenerator runs startup: it
 * empties the list state, waits for login on clients, and on a dedicated server builds its room
 * from command-line arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityScript.Lang;

public partial class Menu : MonoBehaviour
{
    /// <summary>
    /// Run as a coroutine, this waits one frame before it applies the new state, so the change
    /// takes effect on the next frame and not at once.
    /// </summary>
    public virtual IEnumerator ChangeMenuStateWithYield(MenuState newMenuState)
    {
        yield return null;
        menuState = newMenuState;
    }

    /// <summary>
    /// Does an exact, case-sensitive linear search of mmServersIp.
    /// </summary>
    public virtual bool CheckRankingIP(string ip)
    {
        for (int i = 0; i < Extensions.get_length(mmServersIp); i++)
        {
            if (mmServersIp[i] == ip)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reads mmServersPing at the same index as the matching mmServersIp entry, so the two arrays
    /// must stay parallel. It returns the finished Ping.time, or -1 when no matching entry has a
    /// finished ping.
    /// </summary>
    public virtual int CheckRankingPing(string ip)
    {
        for (int i = 0; i < Extensions.get_length(mmServersIp); i++)
        {
            if (mmServersIp[i] == ip)
            {
                Ping ping = mmServersPing[i];
                // A match whose ping is missing or still running does not end the search, so a
                // later entry with the same IP can still supply a time.
                if (ping != null && ping.isDone)
                {
                    return mmServersPing[i].time;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Tells whether host index passes a search query. Every non-empty word must appear, ignoring
    /// case, in the game name, in the color-converted player info or in the host's stadium name.
    /// For example, "cup bob" passes only if "cup" and "bob" each hit one of those three places.
    /// </summary>
    public virtual bool ServerSearch(int index, string query)
    {
        // Splitting on single spaces turns double spaces into empty words, and the loop skips
        // those. A query that is empty or only spaces therefore matches every host.
        string[] words = query.Split(" ".ToCharArray());
        for (int i = 0; i < Extensions.get_length(words); i++)
        {
            if (words[i] != string.Empty && !hostData[index].gameName.ToLower().Contains(words[i].ToLower()) && !StaticVariables.ColorsToHTML(hostDataPlayersInfo[index].ToLower(), autoAddWhite: true).Contains(words[i].ToLower()))
            {
                // The stadium comes from the code point of the ninth comment character minus one,
                // so a character with code 3 selects stadiums[2]. A comment of eight characters or
                // fewer, or a code past the end of the stadium list, counts as no match.
                if (Extensions.get_length(hostData[index].comment) <= 8 || Convert.ToInt32(hostData[index].comment[8]) - 1 >= Extensions.get_length(StaticVariables.stadiums) || !StaticVariables.stadiums[Convert.ToInt32(hostData[index].comment[8]) - 1].ToLower().Contains(words[i].ToLower()))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Formats the triples of one team as a block with a header, using the caret color codes as
    /// written. With doSpecs set and team Red, a spectator block is appended after it.
    /// </summary>
    public virtual string MasterToPlayerInfo(string playersInfo, Team team, bool doSpecs)
    {
        string info = string.Empty;
        // Splitting is on every space, so a field that holds a space would shift every later
        // triple.
        string[] array = playersInfo.Split(" ".ToCharArray());
        if (team == Team.Red)
        {
            info = RuntimeServices.op_Addition(info, "^1RED:\n");
        }
        else if (team == Team.Blue)
        {
            info = RuntimeServices.op_Addition(info, "^3BLUE:\n");
        }
        else
        {
            info = RuntimeServices.op_Addition(info, "^4SPECTATORS:\n");
        }
        // Only whole triples are read; one or two leftover fields at the end are ignored.
        for (int i = 0; i + 2 < Extensions.get_length(array); i += 3)
        {
            // A row is kept when its letter matches the team, R for Red or B for Blue. For Red or
            // Blue a mismatch goes to the switch and is skipped there; for any other team only S
            // rows are kept.
            if (team != Team.Red || !(array[i] == "R"))
            {
                if (team != Team.Blue || !(array[i] == "B"))
                {
                    switch (team)
                    {
                        case Team.Red:
                            continue;
                        case Team.Blue:
                            continue;
                    }
                    if (!(array[i] == "S"))
                    {
                        continue;
                    }
                }
            }
            // Each kept row becomes "^0" + second field + " ^0" + nick + newline. For example, "R
            // 5 Bob" under Red gives "^05 ^0Bob\n".
            info = RuntimeServices.op_Addition(info, RuntimeServices.op_Addition("^0", array[i + 1]));
            info = RuntimeServices.op_Addition(info, " ^0");
            info = RuntimeServices.op_Addition(info, array[i + 2]);
            info = RuntimeServices.op_Addition(info, "\n");
        }
        // The nested call passes false, so the spectator block appears only once, after the red
        // rows.
        if (doSpecs && team == Team.Red)
        {
            info = RuntimeServices.op_Addition(info, MasterToPlayerInfo(playersInfo, Team.Spec, false));
        }
        return info;
    }

    public virtual bool IsPlayerOnServer(string playersInfo, string nick)
    {
        string[] array = playersInfo.Split(" ".ToCharArray());
        for (int i = 0; i + 2 < Extensions.get_length(array); i += 3)
        {
            // Both sides go through ColorsToHTML and are lowercased, so two nicks that match after
            // the conversion count as the same player whatever their case.
            if (StaticVariables.ColorsToHTML(array[i + 2], autoAddWhite: true).ToLower() == StaticVariables.ColorsToHTML(nick, autoAddWhite: true).ToLower())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Rebuilds playersPlaying from scratch. For each player of each team the local player belongs
    /// to, it records the converted nick and the first host index whose player info contains that
    /// nick. Players found on no server are left out.
    /// </summary>
    public virtual void PreparePlayersPlaying()
    {
        if (playersPlaying == null)
        {
            playersPlaying = new UnityScript.Lang.Array();
        }
        playersPlaying.Clear();
        for (int i = 0; i < BASManager.instance.basPlayer.teamsBelong.length; i++)
        {
            for (int j = 0; j < (BASManager.instance.basPlayer.teamsBelong[i] as CBASTeam).players.length; j++)
            {
                // The nick is stored in its ColorsToHTML form, so later comparisons and the stored
                // record both use the converted text.
                string nick = StaticVariables.ColorsToHTML(((BASManager.instance.basPlayer.teamsBelong[i] as CBASTeam).players[j] as CBASTeamPlayer).nickColors, autoAddWhite: true);
                bool listed = false;
                // The duplicate check compares nicks exactly, with case.
                for (int k = 0; k < playersPlaying.length; k++)
                {
                    if ((playersPlaying[k] as CPlayerPlaying).nick == nick)
                    {
                        listed = true;
                        break;
                    }
                }
                // The local player's own nick is compared without case and is never added.
                if (listed || nick.ToLower() == StaticVariables.ColorsToHTML(BASManager.instance.basPlayer.nickColors, autoAddWhite: true).ToLower())
                {
                    continue;
                }
                // Only the first server found is recorded, because the loop breaks after the first
                // hit.
                for (int l = 0; l < Extensions.get_length(hostDataPlayersInfo); l++)
                {
                    if (IsPlayerOnServer(hostDataPlayersInfo[l], nick))
                    {
                        CPlayerPlaying cPlayerPlaying = new CPlayerPlaying();
                        cPlayerPlaying.nick = nick;
                        cPlayerPlaying.hostIndex = l;
                        playersPlaying.Add(cPlayerPlaying);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Switches the menu into matchmaking: sets the status to Started, refreshes the server list,
    /// zeroes both matchmaking timers, forgets rooms that failed earlier and saves shop
    /// preferences.
    /// </summary>
    public virtual void StartRankedSearch()
    {
        isMatchmaking = true;
        mmStatus = MMStatus.Started;
        ListRefresh();
        mmRoomRefreshTimer = 0;
        mmLastConnectionTryTimer = 0;
        mmNoRoomsToConnect = false;
        failedRoomGuides.Clear();
        BASManager.instance.ignoreFieldPositions = false;
        ShopManager.instance.SavePrefs();
        // Resets the list filters so dedicated, normal and empty rooms are all shown, with no name
        // filter.
        filterDedicated = true;
        filterNormal = true;
        filterName = string.Empty;
        filterShowEmpty = true;
    }

    public virtual void Main()
    {
    }

    /// <summary>
    /// Runs the menu's startup sequence against self, an enumerator in which each yield return null
    /// hands control back for one step.
    /// </summary>
    [Serializable]
    internal sealed class StartGenerator : Boo.Lang.GenericGenerator<object>
    {
        internal Menu self;

        public StartGenerator(Menu self_)
        {
            self = self_;
        }

        public override IEnumerator<object> GetEnumerator()
        {
            ReplayManager.instance.isDemoReplay = false;
            GlobalManager.instance.connectingInProgress = false;
            // A menu state is chosen only for a logged-in player or a dedicated server. Coming
            // back from online play opens the server list, with the beginner filter following the
            // player's beginner status; otherwise the main menu opens. When neither condition
            // holds, menuState keeps its earlier value.
            if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged || GlobalManager.instance.isDedicated)
            {
                if (GlobalManager.instance.backFromOnline)
                {
                    self.menuState = MenuState.ServerList;
                    if (!GlobalManager.instance.isDedicated)
                    {
                        self.ListRefresh();
                    }
                    if (StaticVariables.isBeginner)
                    {
                        self.filterBeginners = true;
                    }
                    else
                    {
                        self.filterBeginners = false;
                    }
                }
                else
                {
                    self.menuState = MenuState.Main;
                }
            }
            if (!GlobalManager.instance.isDedicated)
            {
                self.ChangeSceneObject();
            }
            self.secondMenuNumber = 0;
            GlobalManager.instance.isTutorial = false;
            GlobalManager.instance.isBotGame = false;
            self.filterSmallIcons = GlobalManager.instance.filterSmallIcons;
            Time.timeScale = 1f;
            // 0.01666 s is about 1/60 s, which gives roughly 60 fixed physics steps per second.
            Time.fixedDeltaTime = 0.01666f;
            // Clears the ping array and every visible-list array, discarding the rows of any
            // earlier list.
            self.hostDataPing = null;
            self.hostDataVisible = new HostData[0];
            self.hostDataVisibleIndex = new int[0];
            self.hostDataVisiblePing = new Ping[0];
            self.hostDataVisiblePingIsDone = new bool[0];
            self.hostDataVisibleFlagsTextures = new Texture[0];
            self.hostDataVisibleShowDarker = new bool[0];
            self.hostDataVisibleFilterNumber = new int[0];
            self.hostDataVisibleIsDedicated = new bool[0];
            self.hostDataVisibleRank = new int[0];
            self.hostDataVisibleRankPoints = new int[0];
            self.hostDataVisibleGKCount = new int[0];
            self.hostDataVisibleDFCount = new int[0];
            self.hostDataVisibleATCount = new int[0];
            self.hostDataVisibleCC = new string[0];
            self.hostDataVisiblePlayersInfo = new string[0];
            self.LoadPlayerPrefs();
            // showUpdateInfo is set to 0 or 1 here. It moves from 1 to 2 only after a client
            // finishes logging in below.
            if (self.CheckTheLastVersion() == -1)
            {
                self.showUpdateInfo = 1;
            }
            else
            {
                self.showUpdateInfo = 0;
            }
            self.lastVersionString = StaticVariables.versionString;
            self.SavePlayerPrefs();
            // Clears shot, celebration and shirt-number effects for every player slot from 0 to
            // maxPlayersMax - 1.
            int playerIndex = 0;
            while (playerIndex < StaticVariables.maxPlayersMax)
            {
                ShopManager.instance.DeactivateAllEffectsForPlayer(playerIndex, deactivateShotEffects: true, deactivateCelebrationEffects: true, deactivateShirtNumber: true);
                playerIndex++;
            }
            if (!GlobalManager.instance.isDedicated)
            {
                self.menuBGObjects.active = true;
                if ((bool)GrassManager.instance)
                {
                    GrassManager.instance.firstRenderer.sharedMaterial.SetTexture("_LinesTex", self.linesTexture);
                }
                self.heroTopDownRedSharedFlagMaterial.mainTexture = self.heroTopDownRedTexture;
                self.heroTopDownBlueSharedFlagMaterial.mainTexture = self.heroTopDownBlueTexture;
            }
            else
            {
                self.menuBGObjects.active = false;
            }
            if (!GlobalManager.instance.isDedicated)
            {
                self.AutoLoginSteam(false);
                // Polls once per step with no time limit, so on a client the shop, top-rank,
                // country, news and ads steps below run only after the login status becomes
                // Logged.
                while (BASManager.instance.basPlayer.loginStatus != LoginStatus.Logged)
                {
                    yield return null;
                }
                self.StartCoroutine(BASManager.instance.GetShopItemsInfo());
                if (self.showUpdateInfo == 1)
                {
                    self.showUpdateInfo = 2;
                }
            }
            if (!GlobalManager.instance.isDedicated)
            {
                self.StartCoroutine(GlobalManager.instance.LoadTopRank());
            }
            if (!GlobalManager.instance.isDedicated)
            {
                // The country code starts empty and is filled from Steam only when SteamManager is
                // initialized. autoCC keeps that Steam value, and a pro-level player with a
                // non-empty proCC overrides countryCode only.
                StaticVariables.countryCode = string.Empty;
                if (SteamManager.Initialized)
                {
                    StaticVariables.countryCode = SteamUtils.GetIPCountry().ToLower();
                    GlobalManager.instance.SetAchievementsFromList();
                }
                BASManager.instance.autoCC = StaticVariables.countryCode;
                if (BASManager.instance.basPlayer.proLevel > 0 && BASManager.instance.proCC != string.Empty)
                {
                    StaticVariables.countryCode = BASManager.instance.proCC;
                }
                self.selectedServer = -1;
                self.PrepareMasterServerList();
            }
            if (!GlobalManager.instance.isDedicated)
            {
                self.StartCoroutine(GlobalManager.instance.LoadNews());
                self.StartCoroutine(AdsManager.instance.LoadAdsList());
            }
            // A dedicated server first takes fixed defaults: no vsync at 60 fps, 14 players, no
            // password, send rate 1000, overtime on and stadium index 70. Command-line values may
            // then override them.
            if (GlobalManager.instance.isDedicated)
            {
                MasterServer.dedicatedServer = true;
                QualitySettings.vSyncCount = 0;
                Application.targetFrameRate = 60;
                StaticVariables.nick = "SERVER";
                self.roomName = "DEDICATED SERVER TEST";
                self.roomMaxPlayers = 14;
                self.roomShowOnList = true;
                self.roomIsBeginner = false;
                StaticVariables.isConnectedServerUsingPassword = false;
                self.roomPassword = string.Empty;
                GlobalManager.instance.dedicatedSendRate = 1000;
                GlobalManager.instance.dedicatedUseOvertime = true;
                GlobalManager.instance.dedicatedStadiumIndex = 70;
                // cmdLineCopy rejoins the arguments after the executable path into one
                // space-separated string.
                string[] args = Environment.GetCommandLineArgs();
                GlobalManager.instance.cmdLineCopy = string.Empty;
                int argIndex = 1;
                while (argIndex < Extensions.get_length(args))
                {
                    bool quote = false;
                    // Positions 1, 3 and 12 (room name, password and admin password, as read
                    // below) and any argument that contains a space are wrapped in quotes. For
                    // example, the arguments My Room, 10 and - become "My Room" 10 "-".
                    if (argIndex == 1 || argIndex == 3 || argIndex == 12 || args[argIndex].Contains(" "))
                    {
                        quote = true;
                    }
                    GlobalManager.instance.cmdLineCopy = RuntimeServices.op_Addition(GlobalManager.instance.cmdLineCopy, RuntimeServices.op_Addition(RuntimeServices.op_Addition(quote ? "\"" : string.Empty, args[argIndex]), quote ? "\"" : string.Empty));
                    // An empty unquoted argument would vanish from the string, so "" is written
                    // for it.
                    if (args[argIndex] == string.Empty && !quote)
                    {
                        GlobalManager.instance.cmdLineCopy = RuntimeServices.op_Addition(GlobalManager.instance.cmdLineCopy, "\"\"");
                    }
                    // The separator goes between arguments only, never after the last one.
                    if (argIndex < Extensions.get_length(args) - 1)
                    {
                        GlobalManager.instance.cmdLineCopy = RuntimeServices.op_Addition(GlobalManager.instance.cmdLineCopy, " ");
                    }
                    argIndex++;
                }
                // The overrides need more than 15 entries, which means arguments 1 through 15 are
                // all present; with fewer, every default stays. The numeric positions use
                // int.Parse, which throws FormatException on non-numeric text and ends this
                // startup there.
                if (Extensions.get_length(args) > 15)
                {
                    self.roomName = args[1];
                    self.roomMaxPlayers = int.Parse(args[2]);
                    self.roomPassword = args[3];
                    // An empty password or - means no password, and the field is then stored as
                    // empty.
                    if (self.roomPassword != string.Empty && self.roomPassword != "-")
                    {
                        StaticVariables.isConnectedServerUsingPassword = true;
                    }
                    else
                    {
                        StaticVariables.isConnectedServerUsingPassword = false;
                        self.roomPassword = string.Empty;
                    }
                    GlobalManager.instance.dedicatedDefTeamMax = int.Parse(args[4]);
                    GlobalManager.instance.dedicatedStadiumIndex = int.Parse(args[5]);
                    GlobalManager.instance.dedicatedBallIndex = int.Parse(args[6]);
                    GlobalManager.instance.dedicatedTimeLimit = int.Parse(args[7]);
                    GlobalManager.instance.dedicatedScoreLimit = int.Parse(args[8]);
                    GlobalManager.instance.dedicatedSendRate = int.Parse(args[9]);
                    // Flag arguments 10, 13 and 14 are true only for exactly "y"; any other text
                    // turns them off.
                    if (args[10] == "y")
                    {
                        GlobalManager.instance.dedicatedUseOvertime = true;
                    }
                    else
                    {
                        GlobalManager.instance.dedicatedUseOvertime = false;
                    }
                    // An empty or - country code keeps the current codes; otherwise both
                    // countryCode and autoCC take it.
                    string countryCode = args[11];
                    if (countryCode != string.Empty && countryCode != "-")
                    {
                        StaticVariables.countryCode = countryCode;
                        BASManager.instance.autoCC = countryCode;
                    }
                    GlobalManager.instance.dedicatedAdminPassword = args[12];
                    if (args[13] == "y")
                    {
                        GlobalManager.instance.dedicatedVoteStadiumEnabled = true;
                    }
                    else
                    {
                        GlobalManager.instance.dedicatedVoteStadiumEnabled = false;
                    }
                    if (args[14] == "y")
                    {
                        self.roomIsBeginner = true;
                    }
                    else
                    {
                        self.roomIsBeginner = false;
                    }
                    // Argument 15 replaces the default 60 fps target.
                    Application.targetFrameRate = int.Parse(args[15]);
                }
                // On a dedicated server, isRanking is cleared before CreateRoom runs.
                BASManager.instance.isRanking = false;
                StaticVariables.roomIsBeginner = self.roomIsBeginner;
                self.CreateRoom();
            }
            // Every path that runs to the end clears isRanking here.
            BASManager.instance.isRanking = false;
        }
    }
}
