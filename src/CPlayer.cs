/*
 * Holds the state of one connected player: network identity, team, nick and flag, the hero object
 * with its cached components, packet and frame counters, the history of minus-frame values, and
 * vote, ready and join timers. SetTeam is the central operation. It resets the per-team network
 * counters and replaces or keeps the hero object, depending on the new team and on whether this is
 * the local player, a client, a server or a replay. It then places and colours the hero, turns
 * shop effects on or off and announces the move in chat. SetFlag loads the flag texture, with a
 * fallback. AddToMinusFramesList and CheckMinusFramesReset share a 20-entry history, and the check
 * may move minusFrames one step towards zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.CompilerServices;

[global::System.Serializable]
public class CPlayer
{
    public CPlayer() : 
        base()
    {
        team = Team.None;
        nick = string.Empty;
        countryCode = string.Empty;
        teamShirtsCode = string.Empty;
        afterFinishTimer =  - 1f;
        zoneCenter = Vector2.zero;
        voteTimer = 9999f;
        isReadyTimer = 9999f;
        vote = Vote.None;
        teamJoinTimer = 9999f;
        agReplayTeam = Team.None;
        exist = false;
        basPlayer = new CBASPlayer();
        // The array length sets how much history AddToMinusFramesList keeps and
        // CheckMinusFramesReset scans. Because it starts all zeros, the check returns false until
        // it has been filled with non-zero values.
        lastSentMinusFramesList = new short[20];
    }
    public NetworkPlayer networkPlayer;
    public Team team;
    public string nick;
    public bool isAdmin;
    public Texture flagTexture;
    public string countryCode;
    public string teamShirtsCode;
    public int ping;
    public GameObject @object;
    public Rigidbody cacheRigidbody;
    public Transform cacheTransform;
    public HeroController heroControllerComponent;
    public int raceLine;
    public int raceObjectNumber;
    public float afterFinishTimer;
    public bool exist;
    public bool wasKicked;
    public bool banned;
    public float joinedTime;
    public bool isZoneOn;
    public Vector2 zoneCenter;
    public short msec;
    public short lastSentMsec;
    public ulong packetCounter;
    public ulong packetCounterToClient;
    public bool usePrediction;
    public short minusFrames;
    public short lastSentMinusFrames;
    public bool resetMinusFrames;
    public short[] lastSentMinusFramesList;
    public float playerMinusMsec;
    public int pauseUsed;
    public bool isReady;
    public CBASPlayer basPlayer;
    public float voteTimer;
    public float isReadyTimer;
    public Vote vote;
    public float teamJoinTimer;
    public float afkTimer;
    public bool canJump;
    public bool agReplayExist;
    public Team agReplayTeam;
    /// <summary>
    /// Callers can treat this as a full team change. Calling it with the current team does nothing
    /// at all, so counters are not reset, objects are not replaced and no chat message is sent.
    /// </summary>
    public virtual void SetTeam(Team team)
    {
        int i;
        if (team == this.team)
        {
            return;
        }
        Hero heroScript;
        if (@object)
        {
            heroScript = @object.GetComponent("Hero") as Hero;
            if (heroScript)
            {
                heroScript.resetThisCarSound = true;
            }
        }
        // Packet counters, msec values, minus-frame history, readiness and race progress restart
        // on every real team change, including a direct Red to Blue switch.
        packetCounter = 0;
        packetCounterToClient = 0;
        msec = 0;
        lastSentMsec = 0;
        lastSentMinusFrames = 0;
        isReady = false;
        for (i = 0; i < lastSentMinusFramesList.Length; i++)
        {
            lastSentMinusFramesList[i] = 0;
        }
        raceLine = 0;
        raceObjectNumber = 0;
        afterFinishTimer =  - 1f;
        // The previous team is saved before assignment. It decides further down whether a hero
        // object must be created and whether the change is announced.
        Team oldTeam = this.team;
        this.team = team;
        if (GameManager.instance.followPlayer)
        {
            GameManager.instance.FollowNext();
            GameManager.instance.FollowPrev();
            GameManager.instance.morphFactor = 0;
            GameManager.instance.morphFlags = 0;
        }
        if ((team == Team.Red) || (team == Team.Blue))
        {
            HeroController heroControllerTmp;
            if (@object)
            {
                heroControllerTmp = @object.GetComponent("HeroController") as HeroController;
                if (heroControllerTmp)
                {
                    heroControllerTmp.ResetCamera();
                }
            }
            // A new hero object is obtained only when the player arrives from Spec or None. A Red
            // to Blue switch keeps the existing object and only repositions and recolours it.
            if ((oldTeam == Team.Spec) || (oldTeam == Team.None))
            {
                if (@object)
                {
                    // SetHeroModelAsUnused returning false means the object was not taken back by
                    // GameManager, so it is destroyed instead. Either way, every cached reference
                    // is cleared so that no stale component is used.
                    if (GameManager.instance.SetHeroModelAsUnused(@object))
                    {
                    }
                    else
                    {
                        Object.Destroy(@object);
                    }
                    @object = null;
                    cacheRigidbody = null;
                    cacheTransform = null;
                    heroControllerComponent = null;
                }
                // The local player gets a freshly instantiated input hero. A client uses the
                // client prefab and allocates its own NetworkView ID in group 10, scoped to the
                // first connection. It then reports that ID to the server through "M1".
                if (networkPlayer == Network.player)
                {
                    if (Network.isClient)
                    {
                        @object = Object.Instantiate(GameManager.instance.heroInputClientPrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
                        cacheRigidbody = @object.GetComponent<Rigidbody>();
                        cacheTransform = @object.transform;
                        heroControllerComponent = @object.GetComponent<HeroController>();
                        @object.GetComponent<NetworkView>().viewID = Network.AllocateViewID();
                        @object.GetComponent<NetworkView>().group = 10;
                        @object.GetComponent<NetworkView>().SetScope(Network.connections[0], true);
                        PredictionManager.instance.ClearFinished();
                        // An empty nick marks the first time this client enters a playing team. It
                        // sends its nick, cosmetics and shirts code to the server, then sets nick
                        // locally so the RPCs are not sent again.
                        if (nick == string.Empty)
                        {
                            NetworkManager.instance.networkView1.RPC("ChangeNick", RPCMode.Server, new object[]{ StaticVariables.nick, BASManager.instance.basPlayer.currentTagColors, StaticVariables.countryCode, BASManager.instance.basPlayer.passwordTmp, (int)BASManager.instance.basPlayer.fieldPosition});
                            nick = StaticVariables.nick;
                            SetFlag(StaticVariables.countryCode);
                            NetworkManager.instance.networkView1.RPC("AC", RPCMode.Server, new object[]{ BASManager.instance.basPlayer.currentShotEffectID, BASManager.instance.basPlayer.currentCelebrationID, BASManager.instance.basPlayer.currentVisualID, BASManager.instance.basPlayer.currentShirtNumber, BASManager.instance.basPlayer.currentBadgeID});
                            NetworkManager.instance.networkView1.RPC("Y", RPCMode.Server, new object[]{ StaticVariables.CipherCode(GlobalManager.instance.teamShirtsCode)});
                        }
                        NetworkManager.instance.networkView1.RPC("M1", RPCMode.Server, new object[]{@object.GetComponent<NetworkView>().viewID});
                    }
                    else
                    {
                        @object = Object.Instantiate(GameManager.instance.heroInputServerPrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
                        cacheRigidbody = @object.GetComponent<Rigidbody>();
                        cacheTransform = @object.transform;
                        heroControllerComponent = @object.GetComponent<HeroController>();
                    }
                    // In racing and royale modes, the local player's camera stops following
                    // another player once it has its own hero.
                    if (GameManager.instance.isRacing || GameManager.instance.isRoyale)
                    {
                        GameManager.instance.followPlayer = false;
                    }
                }
                else if (Network.isClient || ReplayManager.instance.isPlaying)
                {
                    @object = GameManager.instance.GetFirstUnusedHeroModelObject();
                    cacheRigidbody = @object.GetComponent<Rigidbody>();
                    cacheTransform = @object.transform;
                    heroControllerComponent = @object.GetComponent<HeroController>();
                }
                else
                {
                    // On the server, a remote player's pooled model has its NetworkView placed in
                    // group 10 and disabled.
                    @object = GameManager.instance.GetFirstUnusedHeroModelObject();
                    cacheRigidbody = @object.GetComponent<Rigidbody>();
                    cacheTransform = @object.transform;
                    heroControllerComponent = @object.GetComponent<HeroController>();
                    @object.GetComponent<NetworkView>().group = 10;
                    @object.GetComponent<NetworkView>().enabled = false;
                }
            }
            if (Network.isServer)
            {
                GameManager.instance.DetectTeamShirtsChange(0);
            }
            if (GameManager.instance.isZones)
            {
                isZoneOn = false;
            }
            float z;
            float y = 0;
            if (@object)
            {
                z = default(float);
                y = default(float);
                // With isOneGoal, both teams spawn on the red side facing 0 degrees. Otherwise a
                // Blue hero spawns on the blue side facing 180. For example, if the red goal is at
                // z -20, a Red hero spawns at z -18.5, or at -14.5 in basketball. On the
                // "Penalties" stadium, fixed z values replace this.
                if ((team == Team.Red) || GameManager.instance.isOneGoal)
                {
                    z = GameManager.instance.goalRed.transform.position.z + 1.5f;
                    y = 0;
                    if (GameManager.instance.isBasketball)
                    {
                        z += 4;
                    }
                    if (StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] == "Penalties")
                    {
                        z = 17;
                    }
                }
                else if (team == Team.Blue)
                {
                    z = GameManager.instance.goalBlue.transform.position.z - 1.5f;
                    y = 180f;
                    if (GameManager.instance.isBasketball)
                    {
                        z -= 4;
                    }
                    if (StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] == "Penalties")
                    {
                        z = 32.5f;
                    }
                }
                // Racing spawns are spread randomly, by up to ±2 on x around 87.75 and ±5 on z
                // around the team's goal, and always face 0 degrees.
                if (GameManager.instance.isRacing)
                {
                    if (team == Team.Red)
                    {
                        z = GameManager.instance.goalRed.transform.position.z;
                    }
                    else if (team == Team.Blue)
                    {
                        z = GameManager.instance.goalBlue.transform.position.z;
                    }
                    z += Random.Range(- 5f, 5f);
                    y = 0;
                    @object.transform.position = new Vector3(87.75f + Random.Range(- 2f, 2f), 0.2f, z);
                    @object.transform.rotation = Quaternion.Euler(0, y, 0);
                }
                else
                {
                    // A player joining a zones game already in Play is dropped in from height 15
                    // instead of standing at the spawn line.
                    if (GameManager.instance.isZones && (GameManager.instance.gameStatus == GameStatus.Play))
                    {
                        @object.transform.position = new Vector3(Random.Range(- 0.5f, 0.5f), 15, 0);
                    }
                    else
                    {
                        @object.transform.position = new Vector3(Random.Range(- 0.5f, 0.5f), 0.2f, z);
                    }
                    @object.transform.rotation = Quaternion.Euler(0, y, 0);
                }
                GameObject heroModelObjectTmp;
                heroModelObjectTmp = (@object.GetComponent(typeof(Hero)) as Hero).heroModelObject;
                Material[] materialsTmp = null;
                // The team's shared materials go into slots 0 and 1, and their properties are then
                // copied from the team template. Because they are shared, this refreshes the look
                // of every hero on that team. Any team other than Red takes the blue branch.
                if (team == Team.Red)
                {
                    materialsTmp = heroModelObjectTmp.GetComponent<Renderer>().sharedMaterials;
                    materialsTmp[0] = GameManager.instance.heroSideRedSharedMaterial;
                    materialsTmp[1] = GameManager.instance.heroTopDownRedSharedMaterial;
                    heroModelObjectTmp.GetComponent<Renderer>().sharedMaterials = materialsTmp;
                    GameManager.instance.heroSideRedSharedMaterial.CopyPropertiesFromMaterial(GameManager.instance.heroSideRedMaterial);
                    GameManager.instance.heroTopDownRedSharedMaterial.CopyPropertiesFromMaterial(GameManager.instance.heroTopDownRedMaterial);
                    GameManager.instance.heroTopDownRedSharedFlagMaterial.mainTexture = GameManager.instance.heroTopDownRedMaterial.mainTexture;
                    if (GameManager.instance.teamRedShirtCode != string.Empty)
                    {
                        GameManager.instance.ChangeHeroShirt(heroModelObjectTmp, true);
                    }
                }
                else
                {
                    materialsTmp = heroModelObjectTmp.GetComponent<Renderer>().sharedMaterials;
                    materialsTmp[0] = GameManager.instance.heroSideBlueSharedMaterial;
                    materialsTmp[1] = GameManager.instance.heroTopDownBlueSharedMaterial;
                    heroModelObjectTmp.GetComponent<Renderer>().sharedMaterials = materialsTmp;
                    GameManager.instance.heroSideBlueSharedMaterial.CopyPropertiesFromMaterial(GameManager.instance.heroSideBlueMaterial);
                    GameManager.instance.heroTopDownBlueSharedMaterial.CopyPropertiesFromMaterial(GameManager.instance.heroTopDownBlueMaterial);
                    GameManager.instance.heroTopDownBlueSharedFlagMaterial.mainTexture = GameManager.instance.heroTopDownBlueMaterial.mainTexture;
                    if (GameManager.instance.teamBlueShirtCode != string.Empty)
                    {
                        GameManager.instance.ChangeHeroShirt(heroModelObjectTmp, false);
                    }
                }
            }
            int playerIndex;
            playerIndex = GameManager.instance.FindPlayerIndex(this);
            if (playerIndex >= 0)
            {
                // Shop effects are switched on and server-side input is cleared only on the
                // non-client side and outside replay playback.
                if (!Network.isClient && !ReplayManager.instance.isPlaying)
                {
                    ShopManager.instance.ActivateEffect(playerIndex, GameManager.instance.players[playerIndex].basPlayer.currentVisualID, ItemType.Visual);
                    ShopManager.instance.ActivateEffect(playerIndex,ShopManager.shirtNumberID, ItemType.Main);
                    PredictionManager.instance.ClearServerPlayerInput(playerIndex);
                }
            }
            if (networkPlayer == Network.player)
            {
                // When no hero object exists, y keeps its initial 0. Otherwise the prediction
                // rotation starts from the spawn facing, 0 or 180.
                PredictionManager.instance.lastRotationY = y;
            }
        }
        else if ((team == Team.Spec) || (team == Team.ReplaySpec))
        {
            int playerIndex2;
            playerIndex2 = GameManager.instance.FindPlayerIndex(this);
            if (playerIndex2 >= 0)
            {
                // Going to a spectator team turns off shop effects and gives up the hero before
                // any spectator object is created.
                ShopManager.instance.DeactivateAllEffectsForPlayer(playerIndex2, false, false, true);
            }
            if (@object)
            {
                if (GameManager.instance.SetHeroModelAsUnused(@object))
                {
                }
                else
                {
                    Object.Destroy(@object);
                }
                @object = null;
                cacheRigidbody = null;
                cacheTransform = null;
                heroControllerComponent = null;
            }
            if (Network.isServer)
            {
                GameManager.instance.DetectTeamShirtsChange(0);
            }
            // Only the local player, or a ReplaySpec player during replay playback, gets a
            // spectator object. Remote spectators have no object at all.
            if ((networkPlayer == Network.player) || ((team == Team.ReplaySpec) && ReplayManager.instance.isPlaying))
            {
                @object = Object.Instantiate(GameManager.instance.heroSpecPrefab, new Vector3(0, 2, 0), Quaternion.identity) as GameObject;
                cacheRigidbody = @object.GetComponent<Rigidbody>();
                cacheTransform = @object.transform;
                heroControllerComponent = @object.GetComponent<HeroController>();
                if ((nick == string.Empty) && Network.isClient)
                {
                    NetworkManager.instance.networkView1.RPC("ChangeNick", RPCMode.Server, new object[]{ StaticVariables.nick, BASManager.instance.basPlayer.currentTagColors, StaticVariables.countryCode, BASManager.instance.basPlayer.passwordTmp, (int)BASManager.instance.basPlayer.fieldPosition});
                    nick = StaticVariables.nick;
                    SetFlag(StaticVariables.countryCode);
                    NetworkManager.instance.networkView1.RPC("AC", RPCMode.Server, new object[]{ BASManager.instance.basPlayer.currentShotEffectID, BASManager.instance.basPlayer.currentCelebrationID, BASManager.instance.basPlayer.currentVisualID, BASManager.instance.basPlayer.currentShirtNumber, BASManager.instance.basPlayer.currentBadgeID});
                    NetworkManager.instance.networkView1.RPC("Y", RPCMode.Server, new object[]{ StaticVariables.CipherCode(GlobalManager.instance.teamShirtsCode)});
                }
            }
            // A client that becomes a plain spectator resets the time scale to 1 unless the game
            // is paused.
            if (Network.isClient && (networkPlayer == Network.player) && (team == Team.Spec))
            {
                if (!GameManager.instance || !GameManager.instance.isPaused)
                {
                    Time.timeScale = 1f;
                }
            }
        }
        else if (team == Team.ReplayAGSpec)
        {
            // A ReplayAGSpec player gets a spectator object only on a non-dedicated instance
            // outside replay playback.
            if (!GlobalManager.instance.isDedicated && !ReplayManager.instance.isPlaying)
            {
                @object = Object.Instantiate(GameManager.instance.heroSpecPrefab, new Vector3(0, 2, 0), Quaternion.identity) as GameObject;
                cacheRigidbody = @object.GetComponent<Rigidbody>();
                cacheTransform = @object.transform;
                heroControllerComponent = @object.GetComponent<HeroController>();
            }
        }
        else if (team == Team.None)
        {
            if (Network.isServer)
            {
                GameManager.instance.DetectTeamShirtsChange(0);
            }
            int playerIndex3;
            playerIndex3 = GameManager.instance.FindPlayerIndex(this);
            if (playerIndex3 >= 0)
            {
                ShopManager.instance.DeactivateAllEffectsForPlayer(playerIndex3, false, false, true);
            }
            if (@object)
            {
                if (GameManager.instance.SetHeroModelAsUnused(@object))
                {
                }
                else
                {
                    Object.Destroy(@object);
                }
                @object = null;
                cacheRigidbody = null;
                cacheTransform = null;
                heroControllerComponent = null;
            }
        }
        string toTeamString;
        // Only the non-client side announces team changes, and never for a player coming from
        // None, so a first join stays silent. Moves to None, ReplaySpec or ReplayAGSpec leave the
        // string empty, so no message is sent for them.
        if (!Network.isClient && (oldTeam != Team.None))
        {
            toTeamString = string.Empty;
            if (team == Team.Red)
            {
                toTeamString = "^1Red";
            }
            else if (team == Team.Blue)
            {
                toTeamString = "^3Blue";
            }
            else if (team == Team.Spec)
            {
                toTeamString = "^4Spectators";
            }
            if ((toTeamString != string.Empty) && !ReplayManager.instance.isPlaying)
            {
                // In royale, moving to Spec while in Play is reported as an elimination rather
                // than as a team move.
                if (GameManager.instance.isRoyale && (team == Team.Spec) && (GameManager.instance.gameStatus == GameStatus.Play))
                {
                    GameManager.instance.AddCommandToChatAtServerHelper(nick, "^0 has been eliminated", true);
                }
                else
                {
                    GameManager.instance.AddCommandToChatAtServerHelper(nick, "^0 was moved to " + toTeamString, true);
                }
            }
        }
        if (NetworkManager.instance)
        {
            NetworkManager.instance.SendRateChanger();
        }
    }
    /// <summary>
    /// The given code is stored unchanged. The empty flag is used for an empty or two-space code,
    /// and also when no texture exists under Flags for the code.
    /// </summary>
    public virtual void SetFlag(string countryCode)
    {
        this.countryCode = countryCode;
        if ((countryCode == "  ") || (countryCode == string.Empty))
        {
            flagTexture = Resources.Load("Flags/empty", typeof(Texture)) as Texture;
        }
        else
        {
            flagTexture = Resources.Load("Flags/" + countryCode, typeof(Texture)) as Texture;
        }
        if (!flagTexture)
        {
            flagTexture = Resources.Load("Flags/empty", typeof(Texture)) as Texture;
        }
    }
    /// <summary>
    /// Shifts every entry one slot towards the end, dropping the oldest, and puts the new value at
    /// index 0. For example, [a, b, c] followed by x gives [x, a, b].
    /// </summary>
    public virtual void AddToMinusFramesList(short minusFrames)
    {
        int i;
        for (i = (lastSentMinusFramesList.Length - 2); i >= 0; i--)
        {
            lastSentMinusFramesList[i + 1] = lastSentMinusFramesList[i];
        }
        lastSentMinusFramesList[0] = minusFrames;
    }
    /// <summary>
    /// Looks at the whole history for a consistent sign. Returns true only when every entry is
    /// positive, or every entry is negative, and at least one of them is larger than 5 in size.
    /// When the entries all share a sign and stay within 1..5 or -5..-1, minusFrames moves one step
    /// towards zero and the method returns false. A zero or a mix of signs returns false and leaves
    /// minusFrames unchanged.
    /// </summary>
    public virtual bool CheckMinusFramesReset()
    {
        short minValue;
        short maxValue;
        short minValueLarger;
        short maxValueLarger;
        bool allBigger;
        bool allSmaller;
        int i;
        minValue = 0;
        maxValue =  - 29999;
        minValueLarger = 29999;
        maxValueLarger = 0;
        allBigger = true;
        allSmaller = true;
        for (i = 0; i < lastSentMinusFramesList.Length; i++)
        {
            // A zero entry counts as both non-positive and non-negative, so it clears allBigger
            // and allSmaller together.
            if (lastSentMinusFramesList[i] <= 0)
            {
                allBigger = false;
                if (lastSentMinusFramesList[i] < minValue)
                {
                    minValue = lastSentMinusFramesList[i];
                }
                if (lastSentMinusFramesList[i] > maxValue)
                {
                    maxValue = lastSentMinusFramesList[i];
                }
            }
            if (lastSentMinusFramesList[i] >= 0)
            {
                allSmaller = false;
                if (lastSentMinusFramesList[i] < minValueLarger)
                {
                    minValueLarger = lastSentMinusFramesList[i];
                }
                if (lastSentMinusFramesList[i] > maxValueLarger)
                {
                    maxValueLarger = lastSentMinusFramesList[i];
                }
            }
        }
        // For example, twenty entries of 3 make minusFrames 4 become 3 and return false. If one of
        // them is 8 instead, the method returns true.
        if ((allBigger && (minValueLarger >= 1)) || (allSmaller && (maxValue <=  - 1)))
        {
            if ((allBigger && (maxValueLarger <= 5)) || (allSmaller && (minValue >=  - 5)))
            {
                if (minusFrames > 0)
                {
                    minusFrames--;
                }
                else if (minusFrames < 0)
                {
                    minusFrames++;
                }
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return false;
        }
    }
}
