/*
 * Manages the fixed array of player slots held by GameManager: finding slots by network player,
 * object or reference, clearing a slot when a player leaves, and changing a slot's nick, team,
 * admin flag, ready flag and equipped items. Changes that other peers must see follow one pattern:
 * the host applies them locally and then sends an RPC to the others, a client either stores what
 * it is told or asks the server, and a recording replay gets a CReplayFunc holding the arguments.
 * Team placement goes through ChangeTeamAt, which enforces the server-side limits, while
 * ChangeTeamAtHelper, RandomPlayer and AutoJoin decide which slot goes where. ChangeNickAt calls
 * AutoJoin the first time a slot gets a name on the server.
 */
using Boo.Lang.Runtime;
using UnityScript.Lang;

public partial class GameManager : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Clears the first slot whose networkPlayer equals the argument through RemovePlayerFromListAt
    /// and returns its index, or returns -1 if none matches. Unlike FindPlayerIndex, neither the
    /// exist flag nor the IP address is checked here.
    /// </summary>
    public virtual int RemovePlayerFromList(UnityEngine.NetworkPlayer networkPlayer)
    {
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i].networkPlayer == networkPlayer)
            {
                RemovePlayerFromListAt(i);
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Resets a slot to its empty state. Returns false only for an out-of-range index; the slot
    /// does not need to exist, so an already empty slot can be reset again.
    /// </summary>
    public virtual bool RemovePlayerFromListAt(int index)
    {
        if (index >= 0 && index < players.Length)
        {
            // Implicit bool on a Unity object is false both for null and for a destroyed object,
            // so this block only runs for a live hero model.
            if ((bool) players[index].@object)
            {
                // When SetHeroModelAsUnused accepts the object, it is kept alive and only the
                // references here are dropped; otherwise the object is destroyed.
                if (instance.SetHeroModelAsUnused(players[index].@object))
                {
                }
                else
                {
                    UnityEngine.Object.Destroy(players[index].@object);
                }

                players[index].@object = null;
                players[index].cacheRigidbody = null;
                players[index].cacheTransform = null;
                players[index].heroControllerComponent = null;
            }

            // Ends the statistics entry for this index; ChangeTeamAt opens a new one with
            // AddStatPlayer when a player later joins red or blue in this slot.
            StatsManager.instance.StatPlayerEnd(index);
            players[index].@object = null;
            players[index].cacheRigidbody = null;
            players[index].cacheTransform = null;
            players[index].heroControllerComponent = null;
            // CPlayer is a reference type (FindPlayer can return null), so setting networkPlayer
            // through this local changes the slot itself to the default NetworkPlayer value.
            CPlayer player = players[index];
            UnityEngine.NetworkPlayer networkPlayer = default(UnityEngine.NetworkPlayer);
            player.networkPlayer = networkPlayer;
            players[index].exist = false;
            players[index].wasKicked = false;
            players[index].banned = false;
            players[index].flagTexture = null;
            players[index].isZoneOn = false;
            players[index].SetTeam(Team.None);
            players[index].msec = 0;
            players[index].lastSentMsec = 0;
            players[index].minusFrames = 0;
            players[index].lastSentMinusFrames = 0;
            players[index].packetCounter = 0UL;
            players[index].packetCounterToClient = 0UL;
            players[index].pauseUsed = 0;
            players[index].isReady = false;
            // The three timers are set to 9999 seconds rather than 0; for isReadyTimer this lets
            // the next occupant's first ready change pass the throttle in ChangeIsReadyAt at once.
            players[index].voteTimer = 9999f;
            players[index].isReadyTimer = 9999f;
            players[index].teamJoinTimer = 9999f;
            players[index].afkTimer = 0;
            // Account data goes back to guest defaults: no colours or tag, User rank, Guest login,
            // no equipped items (-1) and no login hash.
            players[index].basPlayer.nickColors = string.Empty;
            players[index].basPlayer.currentTagColors = string.Empty;
            players[index].basPlayer.rank = Rank.User;
            players[index].basPlayer.loginStatus = LoginStatus.Guest;
            players[index].basPlayer.currentShotEffectID = -1;
            players[index].basPlayer.currentCelebrationID = -1;
            players[index].basPlayer.currentVisualID = -1;
            players[index].basPlayer.currentShirtNumber = -1;
            players[index].basPlayer.loginSha1 = string.Empty;
            // Turns off any shop effects still active for this index so they do not carry over to
            // the next player using the slot.
            ShopManager.instance.DeactivateAllEffectsForPlayer(index, false, false, true);

            // During recording the removal is stored as a replay function so playback clears the
            // same slot; Convert.ToByte throws OverflowException for an index above 255.
            if (ReplayManager.instance.isRecording)
            {
                CReplayFunc func = new CReplayFunc((byte) FunctionType.RemovePlayerFromListAt);
                func.@params.Add(System.Convert.ToByte(index));
                ReplayManager.instance.AddReplayFunc(func);
            }

            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Finds an existing slot by network player. A match needs the exist flag, equal NetworkPlayer
    /// values, a non-null argument under Boo runtime equality, equal IP addresses and a non-empty
    /// address, so a player with an empty ipAddress is never found. Returns -1 on no match or when
    /// players is null.
    /// </summary>
    public virtual int FindPlayerIndex(UnityEngine.NetworkPlayer networkPlayer)
    {
        for (int i = 0; players != null && i < players.Length; i++)
        {
            if (players[i].exist && players[i].networkPlayer == networkPlayer &&
                !RuntimeServices.EqualityOperator((object) networkPlayer, null) &&
                players[i].networkPlayer.ipAddress == networkPlayer.ipAddress &&
                networkPlayer.ipAddress != string.Empty)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the index of the first existing slot whose hero object equals the given GameObject
    /// under Unity's equality, or -1; a null players array also yields -1.
    /// </summary>
    public virtual int FindPlayerIndex(UnityEngine.GameObject @object)
    {
        for (int i = 0; players != null && i < players.Length; i++)
        {
            if (players[i].exist && players[i].@object == @object)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Looks up the slot holding a given CPlayer with the Boo runtime equality operator; AutoJoin
    /// uses it to turn the sorted spectator entry back into an index. Returns -1 if no existing
    /// slot matches.
    /// </summary>
    public virtual int FindPlayerIndex(CPlayer player)
    {
        for (int i = 0; players != null && i < players.Length; i++)
        {
            if (players[i].exist && RuntimeServices.EqualityOperator((object) players[i], player))
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Same match as FindPlayerIndex(NetworkPlayer) but without the exist check, returning the
    /// CPlayer itself or null instead of an index.
    /// </summary>
    public virtual CPlayer FindPlayer(UnityEngine.NetworkPlayer networkPlayer)
    {
        for (int i = 0; players != null && i < players.Length; i++)
        {
            if (players[i].networkPlayer == networkPlayer &&
                !RuntimeServices.EqualityOperator((object) networkPlayer, null) &&
                players[i].networkPlayer.ipAddress == networkPlayer.ipAddress &&
                networkPlayer.ipAddress != string.Empty)
            {
                return players[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Gives a player's live hero object a new NetworkViewID: its NetworkView receives the ID, is
    /// enabled and put in group 10, and then ServerOnlyScopeNewViewID is called for the slot. The
    /// index is returned whenever a live object matches, even if it has no NetworkView and nothing
    /// changed; -1 if no slot matches.
    /// </summary>
    public virtual int ChangeViewID(UnityEngine.NetworkPlayer networkPlayer, UnityEngine.NetworkViewID viewID)
    {
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i].exist && (bool) players[i].@object &&
                players[i].networkPlayer == networkPlayer &&
                !RuntimeServices.EqualityOperator((object) networkPlayer, null))
            {
                if ((bool) players[i].@object.GetComponent<UnityEngine.NetworkView>())
                {
                    players[i].@object.GetComponent<UnityEngine.NetworkView>().viewID = viewID;
                    players[i].@object.GetComponent<UnityEngine.NetworkView>().enabled = true;
                    players[i].@object.GetComponent<UnityEngine.NetworkView>().group = 10;
                    ServerOnlyScopeNewViewID(i);
                }

                return i;
            }
        }

        return -1;
    }

    public virtual int ChangeNick(UnityEngine.NetworkPlayer networkPlayer, string nick, string tagColors,
        string countryCode, string passwordTmp, FieldPosition fieldPosition)
    {
        // An empty nick is replaced with a fixed default name before anything is stored.
        if (nick == string.Empty)
        {
            nick = "Player01";
        }

        for (int i = 0; i < players.Length; i++)
        {
            if (players[i].exist && players[i].networkPlayer == networkPlayer)
            {
                // The temporary password picks the login path. Empty means guest; on the server
                // the guest is kicked right after ChangeNickAt, so the join message and AutoJoin
                // there run before KickAt.
                players[i].basPlayer.passwordTmp = passwordTmp;
                if (passwordTmp == string.Empty)
                {
                    players[i].basPlayer.loginStatus = LoginStatus.Guest;
                    ChangeNickAt(i, nick, tagColors, countryCode, Rank.User,
                        players[i].basPlayer.loginStatus, 0, -1, -1, fieldPosition,
                        BASPlayerStatus.Active, false, false);
                    if (UnityEngine.Network.isServer)
                    {
                        instance.KickAt(i);
                    }
                }
                else
                {
                    // A password starts authentication: the status becomes Null and authTimer
                    // restarts before ServerAuthPlayer runs as a coroutine for the slot, and the
                    // server re-registers itself at the master server.
                    players[i].basPlayer.loginStatus = LoginStatus.Null;
                    players[i].basPlayer.authTimer = 0;
                    ChangeNickAt(i, nick, tagColors, countryCode, Rank.User,
                        players[i].basPlayer.loginStatus, 0, -1, -1, fieldPosition,
                        BASPlayerStatus.Active, false, false);
                    StartCoroutine(BASManager.instance.ServerAuthPlayer(i, false));
                    if (UnityEngine.Network.isServer)
                    {
                        StartCoroutine(StaticVariables.RegisterServerAtMasterServer());
                    }
                }

                // Returns the updated slot index; -1 means no existing slot has this network
                // player.
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Applies name, flag, rank, login and ranking data to an existing slot, returning false for a
    /// bad index or empty slot. On the server a slot whose nick is still empty counts as joining:
    /// the join message goes out first and AutoJoin runs last, after the new data and the replay
    /// entry are stored.
    /// </summary>
    public virtual bool ChangeNickAt(int index, string nick, string tagColors, string countryCode, Rank rank,
        LoginStatus loginStatus, int proLevel, int rankPoints, int rankGames, FieldPosition fieldPosition,
        BASPlayerStatus status, bool shirtGrass, bool shirtNet)
    {
        if (index >= 0 && index < players.Length)
        {
            bool hasJoined = false;
            if (players[index].exist)
            {
                if (players[index].nick == string.Empty && UnityEngine.Network.isServer)
                {
                    // The announced name is built like nick below: tag, then " ^0", then the name,
                    // with the separator left out for an empty tag.
                    AddCommandToChatAtServerHelper(
                        tagColors + (!(tagColors == string.Empty) ? " ^0" : string.Empty) + nick,
                        "^0 has joined", false);
                    hasJoined = true;
                }

                // An empty nick keeps the previous nickColors, so a call that only updates tag or
                // rank does not erase the name.
                if (nick != string.Empty)
                {
                    players[index].basPlayer.nickColors = nick;
                }

                players[index].basPlayer.currentTagColors = tagColors;
                // Example: tag "^1AB" and name "Bob" give "^1AB ^0Bob"; an empty tag gives just
                // "Bob".
                players[index].nick = players[index].basPlayer.currentTagColors +
                                      (!(players[index].basPlayer.currentTagColors == string.Empty) ? " ^0" : string.Empty) +
                                      players[index].basPlayer.nickColors;
                players[index].SetFlag(countryCode);
                players[index].basPlayer.rank = rank;
                players[index].basPlayer.loginStatus = loginStatus;
                players[index].basPlayer.proLevel = proLevel;
                // The change is computed against the stored points before they are overwritten
                // below. Example: stored 1000 and new 1012 give lastRankPoints 12, shown as
                // "^2+12"; new 995 gives -5, shown as "^1-5"; no change shows "^00". A negative
                // value or a non-logged player resets lastRankPoints to 0.
                if (rankPoints >= 0 && players[index].basPlayer.loginStatus == LoginStatus.Logged)
                {
                    int lastRankPoints = rankPoints - instance.players[index].basPlayer.rankPoints;
                    players[index].basPlayer.lastRankPoints = lastRankPoints;
                    // Only the local player's own slot shows the chat line and updates
                    // BASManager's copy, and only when the stored rankGames is not -1; rankGames
                    // still holds the old value here because it is overwritten further down.
                    if (index == localPlayerIndex && players[index].basPlayer.rankGames != -1)
                    {
                        rankPointsToShow = lastRankPoints;
                        rankPointsTimer = 0;
                        string rankPointsText = "^0" + rankPointsToShow;
                        if (rankPointsToShow > 0)
                        {
                            rankPointsText = "^2+" + rankPointsToShow;
                        }
                        else if (rankPointsToShow < 0)
                        {
                            rankPointsText = "^1" + rankPointsToShow;
                        }

                        AddToChat("Ranking: " + rankPointsText, string.Empty, false, false, true);
                        BASManager.instance.basPlayer.rankPoints = rankPoints;
                        BASManager.instance.basPlayer.rankGames = rankGames;
                    }
                }
                else
                {
                    instance.players[index].basPlayer.lastRankPoints = 0;
                }

                // Stored even when negative, so the -1 values passed by ChangeNick become the
                // slot's rankPoints and rankGames.
                players[index].basPlayer.rankPoints = rankPoints;
                players[index].basPlayer.rankGames = rankGames;
                players[index].basPlayer.fieldPosition = fieldPosition;
                players[index].basPlayer.status = status;
                players[index].basPlayer.shirtGrass = shirtGrass;
                players[index].basPlayer.shirtNet = shirtNet;
                // Any nick change also resets NetworkManager's interpolation counter and back time
                // and GameManager's extrapolation counter.
                NetworkManager.instance.validInterpolationTimes = 0;
                NetworkManager.instance.interpolationBackTime = 0.1f;
                instance.extrapolationCounter = 0;

                if (ReplayManager.instance.isRecording)
                {
                    // The replay record holds the resolved nickColors and tag rather than the raw
                    // arguments, with index and enums narrowed to bytes; each must fit in 0..255
                    // or Convert.ToByte throws.
                    CReplayFunc func = new CReplayFunc((byte) FunctionType.ChangeNickAt);
                    func.@params.Add(System.Convert.ToByte(index));
                    func.@params.Add(players[index].basPlayer.nickColors);
                    func.@params.Add(countryCode);
                    func.@params.Add(players[index].basPlayer.currentTagColors);
                    func.@params.Add(System.Convert.ToByte(players[index].basPlayer.rank));
                    func.@params.Add(System.Convert.ToByte(players[index].basPlayer.loginStatus));
                    func.@params.Add(players[index].basPlayer.proLevel);
                    func.@params.Add(players[index].basPlayer.rankPoints);
                    func.@params.Add(players[index].basPlayer.rankGames);
                    func.@params.Add(System.Convert.ToByte(players[index].basPlayer.fieldPosition));
                    func.@params.Add(System.Convert.ToByte(players[index].basPlayer.status));
                    func.@params.Add(players[index].basPlayer.shirtGrass);
                    func.@params.Add(players[index].basPlayer.shirtNet);
                    ReplayManager.instance.AddReplayFunc(func);
                }

                if (hasJoined)
                {
                    instance.AutoJoin(index);
                }

                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Applies a team change under the server-side rules. Returns true with no effect when the team
    /// is unchanged, false for a bad index, an empty slot or a rejected move, and true after a
    /// change. Only the server enforces the limits; clients and offline play accept any team.
    /// </summary>
    public virtual bool ChangeTeamAt(int index, Team team)
    {
        if (index >= 0 && index < players.Length)
        {
            if (players[index].exist)
            {
                if (players[index].team != team)
                {
                    // In ranking games red and blue are each capped at 3 players. Example: red
                    // already has 3, so a request for red returns false.
                    if (UnityEngine.Network.isServer && isRanking &&
                        ((team == Team.Red && CountPlayers(Team.Red) >= 3) ||
                         (team == Team.Blue && CountPlayers(Team.Blue) >= 3)))
                    {
                        return false;
                    }

                    if (UnityEngine.Network.isServer)
                    {
                        // Dedicated rooms outside ranking use teamMax instead; Spec and other
                        // teams have no limit.
                        if (StaticVariables.roomIsDedicated && !instance.isRanking)
                        {
                            if (team == Team.Red || team == Team.Blue)
                            {
                                if (CountPlayers(team) >= teamMax)
                                {
                                    return false;
                                }
                            }
                        }

                        // In team ranking on a dedicated room, when a team's name is a real tag,
                        // the player's tag colours converted with ColorsToHTML must equal that
                        // name.
                        if (StaticVariables.roomIsDedicated && isTeamRanking &&
                            ((team == Team.Red && redNameInfo.isRealTag && StaticVariables.ColorsToHTML(
                                     players[index].basPlayer.currentTagColors, true) != redNameInfo.name) ||
                             (team == Team.Blue && blueNameInfo.isRealTag && StaticVariables.ColorsToHTML(
                                     players[index].basPlayer.currentTagColors, true) != blueNameInfo.name)))
                        {
                            return false;
                        }
                    }

                    // teamJoinTimer restarts on every accepted change.
                    players[index].SetTeam(team);
                    players[index].teamJoinTimer = 0;
                    if (ReplayManager.instance.isRecording)
                    {
                        CReplayFunc func = new CReplayFunc((byte) FunctionType.ChangeTeamAt);
                        func.@params.Add(System.Convert.ToByte(index));
                        func.@params.Add(System.Convert.ToByte(team));
                        ReplayManager.instance.AddReplayFunc(func);
                    }

                    // Only the authoritative side outside replay playback keeps stats: the slot's
                    // old entry is always ended, and a new one is opened when the player lands on
                    // red or blue, so moving to Spec just closes it.
                    if (!UnityEngine.Network.isClient && !ReplayManager.instance.isPlaying)
                    {
                        if (players[index].team == Team.Red || players[index].team == Team.Blue)
                        {
                            StatsManager.instance.StatPlayerEnd(index);
                            StatsManager.instance.AddStatPlayer(players[index].nick, players[index].countryCode,
                                players[index].team, index, players[index].basPlayer.loginSha1);
                        }
                        else
                        {
                            StatsManager.instance.StatPlayerEnd(index);
                        }
                    }
                }

                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Entry point for a team change request from the user interface. Game-mode and team limits are
    /// checked first, with a chat message for each refusal; then the server applies ChangeTeamAt
    /// and sends "O" to others only if it succeeded, a client only sends RequestChangeTeamAt to the
    /// server without changing anything locally, and offline play applies the change directly.
    /// </summary>
    public virtual void ChangeTeamAtHelper(int index, Team team)
    {
        // The tag HTML is only read from a valid existing slot; the team ranking check below
        // repeats those index checks before comparing it.
        string tagColorsHtml = string.Empty;
        if (index >= 0 && index < players.Length && players[index].exist)
        {
            tagColorsHtml = StaticVariables.ColorsToHTML(players[index].basPlayer.currentTagColors, true);
        }

        // Racing, Last Man and Battle Royale refuse any change while a game is in Play status.
        if (instance.isRacing)
        {
            if (instance.gameStatus == GameStatus.Play)
            {
                // Messages are only added when no GUI event is current or the current one is
                // Repaint or Used, so other GUI event passes return without adding a chat line.
                if (null == UnityEngine.Event.current ||
                    UnityEngine.Event.current.type.Equals(UnityEngine.EventType.Repaint) ||
                    UnityEngine.Event.current.type.Equals(UnityEngine.EventType.Used))
                {
                    AddToChat(
                        "^0In Racing you can add players only before the start. Stop the current game first!", string.Empty,
                        false, false, false);
                }

                return;
            }
        }
        else if (instance.isLMS)
        {
            if (instance.gameStatus == GameStatus.Play)
            {
                if (null == UnityEngine.Event.current ||
                    UnityEngine.Event.current.type.Equals(UnityEngine.EventType.Repaint) ||
                    UnityEngine.Event.current.type.Equals(UnityEngine.EventType.Used))
                {
                    AddToChat(
                        "^0In Last Man you can add players only before the start. Stop the current game first!",
                        string.Empty, false, false, false);
                }

                return;
            }
        }
        else if (instance.isRoyale)
        {
            if (instance.gameStatus == GameStatus.Play)
            {
                if (null == UnityEngine.Event.current ||
                    UnityEngine.Event.current.type.Equals(UnityEngine.EventType.Repaint) ||
                    UnityEngine.Event.current.type.Equals(UnityEngine.EventType.Used))
                {
                    AddToChat(
                        "^0In Battle Royale you can add players only before the start. Stop the current game first!",
                        string.Empty, false, false, false);
                }

                return;
            }
        }

        if (index >= 0 && index < players.Length && players[index].exist && StaticVariables.roomIsDedicated &&
            isTeamRanking && ((team == Team.Red && redNameInfo.isRealTag && tagColorsHtml != redNameInfo.name) ||
                              (team == Team.Blue && blueNameInfo.isRealTag && tagColorsHtml != blueNameInfo.name)))
        {
            if (null == UnityEngine.Event.current ||
                UnityEngine.Event.current.type.Equals(UnityEngine.EventType.Repaint) ||
                UnityEngine.Event.current.type.Equals(UnityEngine.EventType.Used))
            {
                AddToChat("In ranking games only players from the playing teams can join.", string.Empty, false, false,
                    false);
            }

            return;
        }

        if (team == Team.Blue || team == Team.Red)
        {
            // Outside ranking on a dedicated room a full team is refused. Example: teamMax 5 and
            // blue already has 5, so the blue-team-full message shows and nothing is sent.
            if (StaticVariables.roomIsDedicated && CountPlayers(team) >= teamMax && !instance.isRanking)
            {
                if (null == UnityEngine.Event.current ||
                    UnityEngine.Event.current.type.Equals(UnityEngine.EventType.Repaint) ||
                    UnityEngine.Event.current.type.Equals(UnityEngine.EventType.Used))
                {
                    AddToChat(
                        (team != Team.Red
                            ? "^3BLUE"
                            : "^1RED") + " ^0team is full.", string.Empty, false, false, false);
                }

                return;
            }
        }

        if (UnityEngine.Network.isServer)
        {
            if (instance.ChangeTeamAt(index, team))
            {
                NetworkManager.instance.networkView2.RPC("O", UnityEngine.RPCMode.Others,
                    new object[] {index, System.Convert.ToInt32(team)});
            }
        }
        else if (UnityEngine.Network.isClient)
        {
            NetworkManager.instance.networkView1.RPC("RequestChangeTeamAt", UnityEngine.RPCMode.Server,
                new object[] {index, System.Convert.ToInt32(team)});
        }
        else
        {
            instance.ChangeTeamAt(index, team);
        }
    }

    /// <summary>
    /// Moves every existing red or blue player to Spec through ChangeTeamAt, unless a racing or
    /// battle royale game is in play. This method sends no RPC itself.
    /// </summary>
    public virtual void ResetPlayers()
    {
        if (isRacing || isRoyale)
        {
            if (gameStatus == GameStatus.Play)
            {
                return;
            }
        }

        for (int i = 0; i < players.Length; i++)
        {
            if (players[i].exist)
            {
                if (players[i].team == Team.Red || players[i].team == Team.Blue)
                {
                    ChangeTeamAt(i, Team.Spec);
                }
            }
        }
    }

    /// <summary>
    /// Puts one randomly picked spectator on the smaller team, or on a random team when both are
    /// equal, as long as that team is below teamMax; nothing happens if there is no spectator or
    /// the chosen team is full. The change goes to other peers with the "O" RPC.
    /// </summary>
    public virtual void RandomPlayer()
    {
        if (isRacing || isRoyale)
        {
            if (gameStatus == GameStatus.Play)
            {
                return;
            }
        }

        int redPlayers = 0;
        int bluePlayers = 0;
        Array specPlayers = null;
        specPlayers = new Array();
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i].exist)
            {
                if (players[i].team == Team.Red)
                {
                    redPlayers++;
                }
                else if (players[i].team == Team.Blue)
                {
                    bluePlayers++;
                }
                else if (players[i].team == Team.Spec)
                {
                    specPlayers.Add(players[i]);
                }
            }
        }

        int randIndex = -1;
        if (specPlayers.length > 0)
        {
            // Random.Range with int bounds excludes the upper value, so this picks 0..length-1,
            // and Range(0, 2) below gives 0 or 1.
            randIndex = UnityEngine.Random.Range(0, specPlayers.length);
            // Maps the picked entry back to a slot through its network player.
            int index = FindPlayerIndex((specPlayers[randIndex] as CPlayer).networkPlayer);
            // Example: red 2 and blue 4 place the spectator on red; red 4 and blue 4 flip a coin.
            if (redPlayers < bluePlayers)
            {
                if (redPlayers < teamMax)
                {
                    ChangeTeamAt(index, Team.Red);
                    NetworkManager.instance.networkView2.RPC("O", UnityEngine.RPCMode.Others,
                        new object[] {index, System.Convert.ToInt32(Team.Red)});
                }
            }
            else if (bluePlayers < redPlayers)
            {
                if (bluePlayers < teamMax)
                {
                    ChangeTeamAt(index, Team.Blue);
                    NetworkManager.instance.networkView2.RPC("O", UnityEngine.RPCMode.Others,
                        new object[] {index, System.Convert.ToInt32(Team.Blue)});
                }
            }
            else if (UnityEngine.Random.Range(0, 2) == 1)
            {
                if (redPlayers < teamMax)
                {
                    ChangeTeamAt(index, Team.Red);
                    NetworkManager.instance.networkView2.RPC("O", UnityEngine.RPCMode.Others,
                        new object[] {index, System.Convert.ToInt32(Team.Red)});
                }
            }
            else
            {
                if (bluePlayers < teamMax)
                {
                    ChangeTeamAt(index, Team.Blue);
                    NetworkManager.instance.networkView2.RPC("O", UnityEngine.RPCMode.Others,
                        new object[] {index, System.Convert.ToInt32(Team.Blue)});
                }
            }
        }
    }

    /// <summary>
    /// Fills red and blue with a spectator while either has fewer than autoJoinCount players; index
    /// -1 picks the spectator who joined earliest, otherwise the given slot is used. Runs only on
    /// the authoritative side outside replay playback, and is skipped when autoJoinCount is 0 or
    /// less, in warmup on a non-dedicated non-ranking game, in a racing or royale game in play, and
    /// in team ranking.
    /// </summary>
    public virtual void AutoJoin(int index)
    {
        if (UnityEngine.Network.isClient || ReplayManager.instance.isPlaying)
        {
            return;
        }

        if (autoJoinCount <= 0)
        {
            return;
        }

        if (isWarmup && !GlobalManager.instance.isDedicated && !isRanking)
        {
            return;
        }

        if (isRacing || isRoyale)
        {
            if (gameStatus == GameStatus.Play)
            {
                return;
            }
        }

        if (isTeamRanking)
        {
            return;
        }

        Array specPlayers;
        int i;
        if (index < 0)
        {
            specPlayers = null;
            specPlayers = new Array();
            for (i = 0; i < players.Length; i++)
            {
                if (players[i].exist && players[i].team == Team.Spec)
                {
                    specPlayers.Add(players[i]);
                }
            }

            // Sorts spectators by ascending joinedTime so entry 0 is the earliest; with no
            // spectators r is -1 and the sort does nothing.
            ShellsortPlayersArray(specPlayers, 0, specPlayers.length - 1);
            if (specPlayers.length > 0)
            {
                index = FindPlayerIndex(specPlayers[0] as CPlayer);
            }
        }

        if (index >= 0)
        {
            int redCount = 0;
            int blueCount = 0;
            for (i = 0; i < players.Length; i++)
            {
                if (players[i].exist)
                {
                    if (players[i].team == Team.Red)
                    {
                        redCount++;
                    }
                    else if (players[i].team == Team.Blue)
                    {
                        blueCount++;
                    }
                }
            }

            // Example: autoJoinCount 3 with red 3 and blue 2 lets a player join, and since blue is
            // smaller the player goes to blue; with red 3 and blue 3 no one joins.
            if (redCount < autoJoinCount || blueCount < autoJoinCount)
            {
                // A ranking game with at least 3 on each side takes no one more; these counts come
                // from instance fields, not from the loop above.
                if (instance.isRanking && instance.redPlayersCount >= 3 && instance.bluePlayersCount >= 3)
                {
                    return;
                }

                // A slot without a nick is not placed yet; ChangeNickAt calls AutoJoin when the
                // first nick arrives on the server.
                if (instance.players[index].nick == string.Empty)
                {
                    return;
                }

                // Ties in player count are broken by the lower score, then by a coin flip.
                if (redCount < blueCount)
                {
                    ChangeTeamAt(index, Team.Red);
                    NetworkManager.instance.networkView2.RPC("O", UnityEngine.RPCMode.Others,
                        new object[] {index, System.Convert.ToInt32(Team.Red)});
                }
                else if (blueCount < redCount)
                {
                    ChangeTeamAt(index, Team.Blue);
                    NetworkManager.instance.networkView2.RPC("O", UnityEngine.RPCMode.Others,
                        new object[] {index, System.Convert.ToInt32(Team.Blue)});
                }
                else if (scoreRed < scoreBlue)
                {
                    ChangeTeamAt(index, Team.Red);
                    NetworkManager.instance.networkView2.RPC("O", UnityEngine.RPCMode.Others,
                        new object[] {index, System.Convert.ToInt32(Team.Red)});
                }
                else if (scoreBlue < scoreRed)
                {
                    ChangeTeamAt(index, Team.Blue);
                    NetworkManager.instance.networkView2.RPC("O", UnityEngine.RPCMode.Others,
                        new object[] {index, System.Convert.ToInt32(Team.Blue)});
                }
                else if (UnityEngine.Random.Range(0, 2) == 1)
                {
                    ChangeTeamAt(index, Team.Red);
                    NetworkManager.instance.networkView2.RPC("O", UnityEngine.RPCMode.Others,
                        new object[] {index, System.Convert.ToInt32(Team.Red)});
                }
                else
                {
                    ChangeTeamAt(index, Team.Blue);
                    NetworkManager.instance.networkView2.RPC("O", UnityEngine.RPCMode.Others,
                        new object[] {index, System.Convert.ToInt32(Team.Blue)});
                }
            }
        }
    }

    /// <summary>
    /// Sorts a[l..r] in place by ascending joinedTime with a shell sort. The gaps are written into
    /// the shared incs field on each call and run from large to small; the final gap of 1 is a
    /// plain insertion sort, which leaves the range fully ordered. Gaps larger than the range make
    /// their pass do nothing. incs must hold at least 16 elements.
    /// </summary>
    public virtual void ShellsortPlayersArray(Array a, int l, int r)
    {
        int i;
        int j;
        int h;
        int k;
        CPlayer t = null;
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
                t = a[i] as CPlayer;
                j = i;
                // Shifts larger elements up by h until the place for t is found; the strict
                // comparison leaves elements with equal joinedTime where they are.
                while (j >= h && ((a[j - h] as CPlayer).joinedTime > t.joinedTime))
                {
                    a[j] = a[j - h];
                    j -= h;
                }

                a[j] = t;
            }
        }
    }

    /// <summary>
    /// Sets a slot's admin flag; a logged-in player with Admin rank always keeps isAdmin true,
    /// whatever is passed. A client only stores the flag, while the host or an offline game also
    /// posts a chat notice, and the server sends "Q" with the requested value to others.
    /// </summary>
    public virtual bool ChangeAdminRightsAt(int index, bool isAdmin)
    {
        if (index >= 0 && index < players.Length)
        {
            if (players[index].exist)
            {
                if (UnityEngine.Network.isClient)
                {
                    players[index].isAdmin = isAdmin;
                    if (players[index].basPlayer.loginStatus == LoginStatus.Logged &&
                        players[index].basPlayer.rank == Rank.Admin)
                    {
                        players[index].isAdmin = true;
                    }
                }
                else
                {
                    players[index].isAdmin = isAdmin;
                    if (players[index].basPlayer.loginStatus == LoginStatus.Logged &&
                        players[index].basPlayer.rank == Rank.Admin)
                    {
                        players[index].isAdmin = true;
                    }

                    // Granting is announced unless the player is a logged-in Admin who already had
                    // the rights; revoking is always announced, even for such an admin whose flag
                    // stays true.
                    if (isAdmin)
                    {
                        if (players[index].basPlayer.loginStatus != LoginStatus.Logged ||
                            players[index].basPlayer.rank != Rank.Admin)
                        {
                            AddCommandToChatAtServerHelper(players[index].nick, "^4 is the admin now!", true);
                        }
                    }
                    else
                    {
                        AddCommandToChatAtServerHelper(players[index].nick, "^0 is no longer the admin!", true);
                    }

                    if (UnityEngine.Network.isServer)
                    {
                        NetworkManager.instance.networkView2.RPC("Q", UnityEngine.RPCMode.Others,
                            new object[] {index, isAdmin});
                    }
                }

                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Stores a slot's equipped item IDs. On the authoritative side outside replay playback, only a
    /// change of visual, shirt number or badge counts: with sendToClients the server sends "AB"
    /// with those three values, while shot effect and celebration are not sent. Players on red or
    /// blue get their visual and shirt number effects reactivated. Clients and replay playback only
    /// store the values, and any call on an existing slot is recorded while recording.
    /// </summary>
    public virtual bool ChangeCurrentItemsIDAt(int index, int newShotEffectID, int newCelebrationID,
        int newVisualID, int newShirtNumber, int newBadgeID, bool sendToClients)
    {
        if (index >= 0 && index < players.Length)
        {
            if (players[index].exist)
            {
                if (!UnityEngine.Network.isClient && !ReplayManager.instance.isPlaying)
                {
                    bool changed = false;
                    if (players[index].basPlayer.currentVisualID != newVisualID ||
                        players[index].basPlayer.currentShirtNumber != newShirtNumber ||
                        players[index].basPlayer.currentBadgeID != newBadgeID)
                    {
                        changed = true;
                    }

                    players[index].basPlayer.currentShotEffectID = newShotEffectID;
                    players[index].basPlayer.currentCelebrationID = newCelebrationID;
                    players[index].basPlayer.currentVisualID = newVisualID;
                    players[index].basPlayer.currentShirtNumber = newShirtNumber;
                    players[index].basPlayer.currentBadgeID = newBadgeID;
                    if (sendToClients)
                    {
                        if (changed && UnityEngine.Network.isServer)
                        {
                            NetworkManager.instance.networkView2.RPC("AB", UnityEngine.RPCMode.Others,
                                new object[] {index, newVisualID, newShirtNumber, newBadgeID});
                        }
                    }

                    if (!ReplayManager.instance.isPlaying && instance.players[index].exist)
                    {
                        if (instance.players[index].team == Team.Red || instance.players[index].team == Team.Blue)
                        {
                            ShopManager.instance.ActivateEffect(index, players[index].basPlayer.currentVisualID,
                                ItemType.Visual);
                            ShopManager.instance.ActivateEffect(index, ShopManager.shirtNumberID, ItemType.Main);
                        }
                    }
                }
                else if (UnityEngine.Network.isClient || ReplayManager.instance.isPlaying)
                {
                    players[index].basPlayer.currentShotEffectID = newShotEffectID;
                    players[index].basPlayer.currentCelebrationID = newCelebrationID;
                    players[index].basPlayer.currentVisualID = newVisualID;
                    players[index].basPlayer.currentShirtNumber = newShirtNumber;
                    players[index].basPlayer.currentBadgeID = newBadgeID;
                }

                if (ReplayManager.instance.isRecording)
                {
                    CReplayFunc func = new CReplayFunc((byte) FunctionType.ChangeCurrentItemsIDAt);
                    func.@params.Add(System.Convert.ToByte(index));
                    // The IDs are narrowed to 16 bits, so each must lie within the Int16 range or
                    // Convert.ToInt16 throws.
                    func.@params.Add(System.Convert.ToInt16(newShotEffectID));
                    func.@params.Add(System.Convert.ToInt16(newCelebrationID));
                    func.@params.Add(System.Convert.ToInt16(newVisualID));
                    func.@params.Add(System.Convert.ToInt16(newShirtNumber));
                    func.@params.Add(System.Convert.ToInt16(newBadgeID));
                    ReplayManager.instance.AddReplayFunc(func);
                }

                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Disconnects a player from the server, returning false only for a bad index or an empty slot.
    /// </summary>
    public virtual bool KickAt(int index)
    {
        if (index >= 0 && index < players.Length)
        {
            if (players[index].exist)
            {
                // As BanAt: logged-in admins and the host itself stay, but the call still returns
                // true.
                if (UnityEngine.Network.isServer && players[index].networkPlayer != UnityEngine.Network.player)
                {
                    if (players[index].basPlayer.loginStatus != LoginStatus.Logged ||
                        players[index].basPlayer.rank != Rank.Admin)
                    {
                        // On a dedicated server a kick bans the address for voteKickTime seconds.
                        if (GlobalManager.instance.isDedicated)
                        {
                            // banList and banListTimer are parallel lists, so the address and its
                            // timer are always added together.
                            banList.Add(players[index].networkPlayer.ipAddress);
                            banListTimer.Add(new CFloat(StaticVariables.voteKickTime));
                        }
                        // The kicked player gets the "V" RPC, then CloseConnectionHelper runs as a
                        // coroutine to drop the connection; wasKicked stays set until
                        // RemovePlayerFromListAt clears it.
                        NetworkManager.instance.networkView2.RPC("V", players[index].networkPlayer, new object[0]);
                        StartCoroutine(CloseConnectionHelper(players[index].networkPlayer));
                        players[index].wasKicked = true;
                    }
                }

                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Bans the player's address on the server and disconnects it. Unlike KickAt it does not skip
    /// the host's own player and bans on any server, not only a dedicated one; logged-in admins are
    /// still spared, yet the call returns true.
    /// </summary>
    public virtual bool BanAt(int index)
    {
        if (index >= 0 && index < players.Length)
        {
            if (players[index].exist)
            {
                if (UnityEngine.Network.isServer)
                {
                    if (players[index].basPlayer.loginStatus != LoginStatus.Logged ||
                        players[index].basPlayer.rank != Rank.Admin)
                    {
                        banList.Add(players[index].networkPlayer.ipAddress);
                        // The timer entry is -1 instead of a duration, kept aligned with the
                        // address just added.
                        banListTimer.Add(new CFloat(-1f));
                        // The banned player gets "W", then the coroutine closes the connection;
                        // banned stays set until RemovePlayerFromListAt clears it.
                        NetworkManager.instance.networkView2.RPC("W", players[index].networkPlayer, new object[0]);
                        StartCoroutine(CloseConnectionHelper(players[index].networkPlayer));
                        players[index].banned = true;
                    }
                }

                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Sets the ready flag of a player on a team; spectators and empty slots return false. A client
    /// stores the value as told. Elsewhere changes are throttled: one is applied only when
    /// isReadyTimer has reached StaticVariables.isReadyTime, which restarts the timer, and the
    /// server then sends "A5" to others. A throttled request still returns true.
    /// </summary>
    public virtual bool ChangeIsReadyAt(int index, bool isReady)
    {
        if (index >= 0 && index < players.Length)
        {
            if (players[index].exist && players[index].team != Team.Spec)
            {
                if (UnityEngine.Network.isClient)
                {
                    players[index].isReady = isReady;
                }
                else if (!(players[index].isReadyTimer < StaticVariables.isReadyTime))
                {
                    players[index].isReadyTimer = 0;
                    players[index].isReady = isReady;
                    if (UnityEngine.Network.isServer)
                    {
                        NetworkManager.instance.networkView2.RPC("A5", UnityEngine.RPCMode.Others,
                            new object[] {index, isReady});
                    }
                }

                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Counts existing slots from index 1, leaving slot 0 out, and keeps the highest count seen in
    /// currentVotersCount. Example: currentVotersCount 5 with 3 existing slots returns 5; 6
    /// existing slots raise it to 6.
    /// </summary>
    public virtual int CalculateVotersCount()
    {
        int voters = 0;
        for (int i = 1; i < players.Length; i++)
        {
            if (players[i].exist)
            {
                voters++;
            }
        }

        if (voters > currentVotersCount)
        {
            currentVotersCount = voters;
        }

        return currentVotersCount;
    }
}
