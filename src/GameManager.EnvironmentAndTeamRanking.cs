/*
 * Applies match presentation and a few rule checks for GameManager: handball restart placement,
 * team shirt upgrades on goal nets, grass and crowd, ground, weather and sky setup, pooled ball
 * and player ground marks, goal vibration and team ranking eligibility. SetShirtNet and
 * SetShirtGrass both ask TeamHasUpgrade whether a logged-in player of a real-tag team owns the
 * upgrade, and drop the texture if not. SetEnvironment clears the mark pool before recolouring it,
 * while ServiceGroundMarks feeds positions to AddMarkFromPool, which reuses marks round-robin.
 * Most visual methods return early on a dedicated server. The nested generator adds a fully
 * equipped admin player and re-applies its items after a delay.
 */
using UnityEngine;
using System.Collections;

public partial class GameManager : MonoBehaviour
{
    /// <summary>
    /// Runs only when not a network client, and only during live normal play. It switches the
    /// stadium to OutWaiting for the given side and stores a clamped restart spot for the ball.
    /// </summary>
    public virtual void SetHandballFoul(Vector3 position, bool ballForRed)
    {
        if (instance && !Network.isClient)
        {
            // A handball during a replay, after a goal, after the game or outside the Play status
            // is ignored, so no second restart can overwrite one already in progress.
            if (!ReplayManager.instance.isPlaying && instance.realStadiumState == RealStadiumState.NormalPlay && !instance.isAfterGame && !instance.isAfterGoal && instance.gameStatus == GameStatus.Play)
            {
                instance.ChangeRealStadiumState(RealStadiumState.OutWaiting, ballForRed);
                instance.realStadiumStateBallPosition = position;
                // Clamps z to the range -21.2..21.2 and keeps the sign. For example, z = -25 gives
                // sign -1, then -1 * 21.2 = -21.2, while z = 10 is left unchanged. z = 0 cannot
                // reach this branch, so the >= 0 test only separates positive values.
                if (Mathf.Abs(instance.realStadiumStateBallPosition.z) > 21.2f)
                {
                    if (instance.realStadiumStateBallPosition.z >= 0)
                    {
                        instance.realStadiumStateBallPosition.z = 1f;
                    }
                    else
                    {
                        instance.realStadiumStateBallPosition.z = -1f;
                    }
                    instance.realStadiumStateBallPosition.z = (instance.realStadiumStateBallPosition.z * 21.2f);
                }
                // The restart height depends on the ball chosen by name in StaticVariables.balls
                // at currentBallIndex. The named ball is placed at 0.8 and every other ball at
                // 0.3.
                if (StaticVariables.balls[instance.currentBallIndex] == "Crazy Ball")
                {
                    instance.realStadiumStateBallPosition.y = 0.8f;
                }
                else
                {
                    instance.realStadiumStateBallPosition.y = 0.3f;
                }
                // Resets the state timer so the waiting period is counted from this foul.
                instance.realStatetimer = 0f;
            }
        }
    }
    
    
    /// <summary>
    /// Returns true only if both team name infos exist, the chosen team's tag is real, and at least
    /// one existing, logged-in player on that team owns the upgrade. Only the grass and net shirt
    /// IDs are recognised, so any other ID returns false. If either name info is null, the result
    /// is false for both teams.
    /// </summary>
    public virtual bool TeamHasUpgrade(int upgradeID, bool isRed)
    {
        if (redNameInfo != null && blueNameInfo != null)
        {
            TeamNameInfo teamNameInfo;
            if (isRed)
            {
                teamNameInfo = redNameInfo;
            }
            else
            {
                teamNameInfo = blueNameInfo;
            }
            if (teamNameInfo != null && teamNameInfo.isRealTag)
            {
                // The scan returns on the first matching player, so one owner is enough to give
                // the whole team the upgrade.
                for (int playerIndex = 0; playerIndex < players.Length; playerIndex++)
                {
                    if (players[playerIndex].exist && players[playerIndex].basPlayer.loginStatus == LoginStatus.Logged)
                    {
                        Team team2;
                        Team team = players[playerIndex].team;
                        if (isRed)
                        {
                            team2 = Team.Red;
                        }
                        else
                        {
                            team2 = Team.Blue;
                        }
                        if (team == team2)
                        {
                            if (upgradeID == ShopManager.shirtGrassID && players[playerIndex].basPlayer.shirtGrass)
                            {
                                return true;
                            }
                            else if (upgradeID == ShopManager.shirtNetID && players[playerIndex].basPlayer.shirtNet)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }
    
    
    /// <summary>
    /// Does nothing on a dedicated server. A texture passed for a team without the net upgrade is
    /// replaced by null, so the call then clears the shirt texture on that goal's nets.
    /// </summary>
    public virtual void SetShirtNet(Texture texture, bool isRed)
    {
        if (GlobalManager.instance.isDedicated)
        {
            return;
        }
        if (!TeamHasUpgrade(ShopManager.shirtNetID, isRed))
        {
            texture = null;
        }
        // goal stays null when that side's goal object is missing, and then no renderer is
        // touched.
        Goal goal = null;
        if (isRed && goalRed)
        {
            goal = goalRedGoal;
        }
        else if (!isRed && goalBlue)
        {
            goal = goalBlueGoal;
        }
        if (goal)
        {
            for (int index = 0; index < goal.goalNetObjects.Length; index++)
            {
                // Only the first four net objects get the texture. Any further entries in
                // goalNetObjects keep whatever they had.
                if (index < 4)
                {
                    // Renderer.material gives this renderer its own material instance, so each net
                    // is changed separately rather than through a shared asset.
                    goal.goalNetObjects[index].GetComponent<Renderer>().material.SetTexture("_ShirtTex", texture);
                }
            }
        }
    }
    
    
    /// <summary>
    /// Crowd and seat materials always get the team textures, falling back to the hero top-down
    /// materials' textures when a texture is null. Grass and lines show a shirt only for teams that
    /// own the grass upgrade. With updateOnlyPositions true, the crowd is skipped and only the
    /// shirt positions on the grass and lines are rewritten; their textures are kept.
    /// </summary>
    public virtual void SetShirtGrass(Texture redTexture, Texture blueTexture, bool updateOnlyPositions)
    {
        if (GlobalManager.instance.isDedicated)
        {
            return;
        }
        if (!updateOnlyPositions && instance && AudienceManager.instance)
        {
            for (int index = 0; index < AudienceManager.instance.quadMaterials.Length; index++)
            {
                AudienceManager.instance.quadMaterials[index].SetTexture("_ShirtRedTexture", redTexture ? redTexture : instance.heroTopDownRedMaterial.mainTexture);
                AudienceManager.instance.quadMaterials[index].SetTexture("_ShirtBlueTexture", blueTexture ? blueTexture : instance.heroTopDownBlueMaterial.mainTexture);
            }
            instance.seatFrontMaterial.SetTexture("_ShirtRedTexture", redTexture ? redTexture : instance.heroTopDownRedMaterial.mainTexture);
            instance.seatFrontMaterial.SetTexture("_ShirtBlueTexture", blueTexture ? blueTexture : instance.heroTopDownBlueMaterial.mainTexture);
        }

        // This upgrade check comes after the crowd update, so crowd shirts appear whether or not
        // the team owns the upgrade.
        if (!TeamHasUpgrade(ShopManager.shirtGrassID, true))
        {
            redTexture = null;
        }
        if (!TeamHasUpgrade(ShopManager.shirtGrassID, false))
        {
            blueTexture = null;
        }
        // Without a lines renderer, both grass textures are dropped, so the grass material also
        // gets no shirts.
        if (!linesRenderer)
        {
            redTexture = null;
            blueTexture = null;
        }
        Vector3 redPosition;
        Vector3 bluePosition;
        // A shown shirt is centred on x = 0, halfway between the pitch centre and that team's
        // goal. For example, a goal at z = 40 puts the shirt at z = 20. A missing shirt is moved
        // to (-100, -100, -100), far outside the pitch.
        if (redTexture)
        {
            redPosition = new Vector3(0f, 0f, goalRed.transform.position.z * 0.5f);
        }
        else
        {
            redPosition = new Vector3(-100f, -100f, -100f);
        }
        if (blueTexture)
        {
            bluePosition = new Vector3(0f, 0f, goalBlue.transform.position.z * 0.5f);
        }
        else
        {
            bluePosition = new Vector3(-100f, -100f, -100f);
        }
        // sharedMaterial changes the material asset itself, so every renderer using it sees the
        // new values.
        GrassManager.instance.firstRenderer.sharedMaterial.SetVector("_ShirtRedPosition", redPosition);
        GrassManager.instance.firstRenderer.sharedMaterial.SetVector("_ShirtBluePosition", bluePosition);
        if (!updateOnlyPositions)
        {
            GrassManager.instance.firstRenderer.sharedMaterial.SetTexture("_ShirtRedTexture", redTexture);
            GrassManager.instance.firstRenderer.sharedMaterial.SetTexture("_ShirtBlueTexture", blueTexture);
        }
        if (linesRenderer)
        {
            linesRenderer.sharedMaterial.SetVector("_ShirtRedPosition", redPosition);
            linesRenderer.sharedMaterial.SetVector("_ShirtBluePosition", bluePosition);
            if (!updateOnlyPositions)
            {
                linesRenderer.sharedMaterial.SetTexture("_ShirtRedTexture", redTexture);
                linesRenderer.sharedMaterial.SetTexture("_ShirtBlueTexture", blueTexture);
            }
        }
    }
    
    
    /// <summary>
    /// Client-only setup of lines, 3D grass, ground objects, weather objects, skybox, stadium lamps
    /// and mark colour for the given ground type, weather and day time.
    /// </summary>
    public virtual void SetEnvironment(int groundType, int weather, int dayTime)
    {
        if (!GlobalManager.instance.isDedicated)
        {
            // The pool is cleared first so marks left from the previous ground do not stay visible
            // under the new colour.
            ClearMarkPool();
            if (linesRenderer)
            {
                linesRenderer.enabled = true;
                if (groundType == 2 || groundType == 3 || groundType == 4 || groundType == 5)
                {
                    // 0.25 is the value for ground types 4 and 5. Types 2 and 3 overwrite it just
                    // below with 0.5 and 1.
                    linesRenderer.sharedMaterial.SetFloat("_OnlyBlueChannel", 0.25f);
                    if (groundType == 2)
                    {
                        linesTintColor = StaticVariables.HexColorToColor("#FFFFFFFF");
                        linesRenderer.sharedMaterial.SetFloat("_OnlyBlueChannel", 0.5f);
                    }
                    else if (groundType == 3)
                    {
                        linesTintColor = StaticVariables.HexColorToColor("#FFFFFFFF");
                        linesRenderer.sharedMaterial.SetFloat("_OnlyBlueChannel", 1f);
                    }
                    else
                    {
                        // Types 4 and 5 use white lines with partial alpha, while 2 and 3 use
                        // fully opaque white.
                        linesTintColor = StaticVariables.HexColorToColor("#FFFFFF7D");
                    }
                }
                else
                {
                    if (groundType == 1)
                    {
                        linesRenderer.sharedMaterial.SetFloat("_OnlyBlueChannel", 0.35f);
                    }
                    else
                    {
                        linesRenderer.sharedMaterial.SetFloat("_OnlyBlueChannel", 0f);
                    }
                    linesTintColor = StaticVariables.HexColorToColor("#8080807B");
                    // Only ground types other than 2 to 5 set the 3D grass tint, to the same grey
                    // as the lines. Only types 0, 6 and 7 pick a grass texture, from slots 0, 1
                    // and 2.
                    grass3DTintColor = linesTintColor;
                    if (groundType == 0)
                    {
                        grass3DTexture = grass3DTextures[0];
                    }
                    else if (groundType == 6)
                    {
                        grass3DTexture = grass3DTextures[1];
                    }
                    else if (groundType == 7)
                    {
                        grass3DTexture = grass3DTextures[2];
                    }
                }
                // The two urban stadiums override whatever the ground type chose for the lines,
                // giving opaque white at full blue channel.
                if (StaticVariables.stadiums[currentStadiumIndex] == "Classic Urban" || StaticVariables.stadiums[currentStadiumIndex] == "Basket Urban")
                {
                    linesRenderer.sharedMaterial.SetFloat("_OnlyBlueChannel", 1f);
                    linesTintColor = StaticVariables.HexColorToColor("#FFFFFFFF");
                }
                // The tint is applied last so that the stadium override above is what reaches the
                // material.
                linesRenderer.sharedMaterial.SetColor("_TintColor", linesTintColor);
            }
            // 3D grass shows only on ground types 0, 6 and 7. Level 1 enables the first two grass
            // parents and level 2 enables all four. A level above 2 matches neither branch, so the
            // parents keep their current state.
            if (GlobalManager.instance.grass3DLevel > 0 && (groundType == 0 || groundType == 6 || groundType == 7))
            {
                if (GlobalManager.instance.grass3DLevel == 1)
                {
                    GrassManager.instance.grassParents[0].SetActive(true);
                    GrassManager.instance.grassParents[1].SetActive(true);
                    GrassManager.instance.grassParents[2].SetActive(false);
                    GrassManager.instance.grassParents[3].SetActive(false);
                }
                else if (GlobalManager.instance.grass3DLevel == 2)
                {
                    GrassManager.instance.grassParents[0].SetActive(true);
                    GrassManager.instance.grassParents[1].SetActive(true);
                    GrassManager.instance.grassParents[2].SetActive(true);
                    GrassManager.instance.grassParents[3].SetActive(true);
                }
            }
            else
            {
                GrassManager.instance.grassParents[0].SetActive(false);
                GrassManager.instance.grassParents[1].SetActive(false);
                GrassManager.instance.grassParents[2].SetActive(false);
                GrassManager.instance.grassParents[3].SetActive(false);
            }
            // Exactly one ground object is active: the one whose index equals groundType. A
            // groundType outside the array disables them all. The weather loop below follows the
            // same rule.
            for (int index = 0; index < groundTypeObjects.Length; index++)
            {
                if (index == groundType)
                {
                    groundTypeObjects[index].SetActive(true);
                }
                else
                {
                    groundTypeObjects[index].SetActive(false);
                }
            }
            for (int index = 0; index < weatherObjects.Length; index++)
            {
                if (index == weather)
                {
                    weatherObjects[index].SetActive(true);
                }
                else
                {
                    weatherObjects[index].SetActive(false);
                }
            }
            // An out-of-range dayTime leaves both the skybox and the lamps unchanged. Day time 0
            // turns the stadium lamps on and any other value turns them off.
            if (dayTime >= 0 && dayTime < skyboxMaterials.Length)
            {
                RenderSettings.skybox = skyboxMaterials[dayTime];
                if (dayTime == 0)
                {
                    footballStadiumLamps.SetActive(true);
                }
                else
                {
                    footballStadiumLamps.SetActive(false);
                }
                // At day time 0, a logged-in admin whose converted nick colours equal a fixed
                // string gets nightLoveSkyBox instead of the regular night skybox.
                if (dayTime == 0 && instance && BASManager.instance && BASManager.instance.basPlayer != null && BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged && BASManager.instance.basPlayer.rank == Rank.Admin && StaticVariables.ColorsToHTML(BASManager.instance.basPlayer.nickColors.ToLower(), true) == "lunabee")
                {
                    RenderSettings.skybox = instance.nightLoveSkyBox;
                }
            }
            Color color;
            if (groundType == 2)
            {
                color = StaticVariables.HexColorToColor("#FFFFFF96");
            }
            else if (groundType == 3)
            {
                color = StaticVariables.HexColorToColor("#AD9B755A");
            }
            else
            {
                // Every ground type except 2 and 3 gets fully transparent marks.
                // ServiceGroundMarks also places marks only on those two types.
                color = StaticVariables.HexColorToColor("#FFFFFF00");
            }
            // Each mark's shared material colour is set, so marks that share one material all get
            // the same colour.
            for (int index = 0; index < groundMarksPool.Length; index++)
            {
                groundMarksPool[index].GetComponent<Renderer>().sharedMaterial.color = color;
            }
            for (int index = 0; index < groundMarksPoolHero.Length; index++)
            {
                groundMarksPoolHero[index].GetComponent<Renderer>().sharedMaterial.color = color;
            }
        }
    }
    
    
    /// <summary>
    /// For ground types 2 and 3 on a client, leaves a trail for each ball near the ground and for
    /// each existing player below a height threshold.
    /// </summary>
    public virtual void ServiceGroundMarks()
    {
        if (!GlobalManager.instance.isDedicated && (GlobalManager.instance.groundType == 2 || GlobalManager.instance.groundType == 3))
        {
            for (int ballIndex = 0; ballIndex < instance.currentBallsCount; ballIndex++)
            {
                Vector3 ballPosition = ballObjects[ballIndex].ballObjectRigidbody.position;
                // A ball counts as touching the ground below y = 0.31. The last position is stored
                // only when a mark is actually placed, so small moves add up until they pass the
                // spacing distance.
                if (ballPosition.y < 0.31f && AddMarkFromPool(ballPosition, groundMarksLastPositionsForBall[ballIndex], true))
                {
                    groundMarksLastPositionsForBall[ballIndex] = ballPosition;
                }
            }
            for (int playerIndex = 0; playerIndex < players.Length; playerIndex++)
            {
                if (players[playerIndex].exist && players[playerIndex].cacheTransform)
                {
                    Vector3 playerPosition = players[playerIndex].cacheTransform.position;
                    // Players at or above y = -0.13 are skipped and leave no mark.
                    if (playerPosition.y >= -0.13f)
                    {
                        continue;
                    }
                    if (AddMarkFromPool(playerPosition, groundMarksLastPositionsForHero[playerIndex], false))
                    {
                        groundMarksLastPositionsForHero[playerIndex] = playerPosition;
                    }
                }
            }
        }
    }
    
    
    /// <summary>
    /// Places the next pooled mark when the horizontal distance from the last mark is large enough:
    /// more than 0.2 for balls and more than 0.4 for players. It returns whether a mark was placed
    /// so the caller can update its stored position.
    /// </summary>
    public virtual bool AddMarkFromPool(Vector3 position, Vector3 lastPosition, bool setForBall)
    {
        if (!GlobalManager.instance.isDedicated)
        {
            // Both points are flattened to the same height, so only horizontal movement counts
            // toward the spacing, and the mark sits just above the ground at y = 0.01.
            position.y = 0.01f;
            lastPosition.y = position.y;
            if (setForBall)
            {
                if (Vector3.Distance(position, lastPosition) > 0.2f)
                {
                    // The index is incremented before use, so after ClearMarkPool sets it to -1
                    // the first mark goes to slot 0. With a pool of 50, the mark after slot 49
                    // wraps to slot 0 and reuses the oldest mark.
                    groundMarksPoolIndex++;
                    groundMarksPoolIndex %= groundMarksPool.Length;
                    groundMarksPoolTransform[groundMarksPoolIndex].position = position;
                    return true;
                }
            }
            else if (Vector3.Distance(position, lastPosition) > 0.4f)
            {
                groundMarksPoolIndexHero++;
                groundMarksPoolIndexHero %= groundMarksPoolHero.Length;
                groundMarksPoolTransformHero[groundMarksPoolIndexHero].position = position;
                return true;
            }
        }
        return false;
    }
    
    
    /// <summary>
    /// Resets both pool indexes to -1 and moves every mark to y = -9999, keeping its x and z, so no
    /// old mark stays visible on the pitch.
    /// </summary>
    public virtual void ClearMarkPool()
    {
        if (!GlobalManager.instance.isDedicated)
        {
            groundMarksPoolIndex = -1;
            groundMarksPoolIndexHero = -1;
            for (int poolIndex = 0; poolIndex < groundMarksPool.Length; poolIndex++)
            {
                float yValue = -9999f;
                Vector3 markPosition = groundMarksPoolTransform[poolIndex].position;
                markPosition.y = yValue;
                groundMarksPoolTransform[poolIndex].position = markPosition;
            }
            for (int poolIndex = 0; poolIndex < groundMarksPoolHero.Length; poolIndex++)
            {
                float yValue = -9999f;
                Vector3 markPosition = groundMarksPoolTransformHero[poolIndex].position;
                markPosition.y = yValue;
                groundMarksPoolTransformHero[poolIndex].position = markPosition;
            }
        }
    }
    
    
    /// <summary>
    /// Coroutine: after 0.3 seconds it clears stadiumJustChanged. It has an effect only when
    /// started with StartCoroutine.
    /// </summary>
    public virtual IEnumerator Helper2()
    {
        yield return new WaitForSeconds(0.3f);
        stadiumJustChanged = false;
    }
    
    
    /// <summary>
    /// Draws the boost frame with x as its horizontal centre and y as its bottom edge, then draws
    /// the fill bar over it. Both the fill width and the source rect width are scaled by progress,
    /// so the bar texture is cropped from the left rather than squeezed. For example, a 100-pixel
    /// texture at scaleX 2 with progress 0.5 draws a 200-wide frame from x - 100 and a 100-wide bar
    /// showing the texture's left half.
    /// </summary>
    public virtual void DrawSprintBar(int x, int y, float scaleX, float scaleY, float progress)
    {
        Graphics.DrawTexture(new Rect(x - (boostFrameTexture.width * scaleX * 0.5f), y - (boostFrameTexture.height * scaleY), boostFrameTexture.width * scaleX, boostFrameTexture.height * scaleY), boostFrameTexture);
        Graphics.DrawTexture(new Rect(x - (boostBarFullTexture.width * scaleX * 0.5f), y - (boostBarFullTexture.height * scaleY), boostBarFullTexture.width * scaleX * progress, boostBarFullTexture.height * scaleY), boostBarFullTexture, new Rect(0, 0, progress, 1), 0, 0, 0, 0);
    }
    
    
    /// <summary>
    /// Starts a goal-frame vibration for the red or blue goal, then forwards it to other peers and
    /// to the replay recording.
    /// </summary>
    public virtual void SetVibrationStrength(float strength, bool isGoalMetalRed)
    {
        // While a replay is rewinding, the call is ignored.
        if (ReplayManager.instance.isPlaying && ReplayManager.instance.isWinding)
        {
            return;
        }
        if (instance && (!ReplayManager.instance || !ReplayManager.instance.isPlaying))
        {
            // A predicting client whose local player is on a team is ignored when prediction runs
            // a one-frame simulation or has already run this frame. Spectators and non-predicting
            // clients still apply the vibration.
            if (Network.isClient && instance.localPlayerIndex >= 0 && instance.players[instance.localPlayerIndex].team != Team.Spec && PredictionManager.instance.usePrediction && (PredictionManager.instance.oneFrameSimulation || PredictionManager.instance.doneThisFrame))
            {
                return;
            }
        }
        // Zero or negative strength does nothing and is neither sent nor recorded.
        if (strength > 0)
        {
            float localStrength = strength;
            // The duration grows with strength. For example, strength 2 with a time factor of 0.5
            // gives 1 second.
            float actualVibTime = localStrength * StaticVariables.goalVibrationTimeFactor;
            if (isGoalMetalRed)
            {
                // A weaker hit never cuts short a stronger one still running: strength and time
                // are replaced only when the new strength is larger.
                if (localStrength > instance.goalRedVibrationStrength)
                {
                    instance.goalRedVibrationTime = actualVibTime;
                    instance.goalRedVibrationStrength = localStrength;
                }
            }
            else if (localStrength > instance.goalBlueVibrationStrength)
            {
                instance.goalBlueVibrationTime = actualVibTime;
                instance.goalBlueVibrationStrength = localStrength;
            }
            // The server forwards the original arguments to the other peers with the AR RPC.
            if (Network.isServer)
            {
                NetworkManager.instance.networkView2.RPC("AR", RPCMode.Others, strength, isGoalMetalRed);
            }
            if (ReplayManager.instance.isRecording)
            {
                // While recording, the call is stored as replay function 33 with both arguments,
                // so playback can apply it again.
                CReplayFunc replayFunc = new CReplayFunc(33);
                replayFunc.@params.Add(strength);
                replayFunc.@params.Add(isGoalMetalRed);
                ReplayManager.instance.AddReplayFunc(replayFunc);
            }
        }
    }
    
    
    /// <summary>
    /// Returns true if any entry in teamRankingParams passes every enabled check; a disabled check
    /// always passes. The team check needs both teams full at teamMax, both tags real and different
    /// team names. The stadium check compares the stadium index, and the other check compares time
    /// limit, score limit and overtime. An empty array returns false.
    /// </summary>
    public virtual bool CheckTeamRankingParams(bool checkTeams, bool checkStadium, bool checkOthers)
    {
        for (int index = 0; index < teamRankingParams.Length; index++)
        {
            if (!checkTeams || teamRankingParams[index].teamPlayersCount == teamMax && redPlayersCount == teamMax && bluePlayersCount == teamMax && redNameInfo.isRealTag && blueNameInfo.isRealTag && redNameInfo.name != blueNameInfo.name)
            {
                if (!checkStadium || teamRankingParams[index].stadiumIndex == currentStadiumIndex)
                {
                    if (!checkOthers || teamRankingParams[index].timeLimit == timeLimit && teamRankingParams[index].scoreLimit == scoreLimit && teamRankingParams[index].useOvertime == useOvertime)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    
    
    public virtual void SetTeamRanking(bool start)
    {
        // Only stores the flag. Nothing here checks CheckTeamRankingParams first.
        isTeamRanking = start;
    }
    
    
    /// <summary>
    /// Generator that holds the arguments for adding a fake player. Each GetEnumerator call creates
    /// a fresh enumerator, so enumerating it twice adds two players.
    /// </summary>
    [System.Serializable]
    internal sealed class AddFakePlayerGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
    {
        internal Team team;
        
        internal string nick;
        
        internal FieldPosition fieldPosition;
        
        internal int shirtNumber;
        
        internal int shotEffectID;
        
        internal int celebrationID;
        
        internal GameManager self;
        
        public AddFakePlayerGenerator(Team team, string nick, FieldPosition fieldPosition, int shirtNumber, int shotEffectID, int celebrationID, GameManager self_)
        {
            this.team = team;
            this.nick = nick;
            this.fieldPosition = fieldPosition;
            this.shirtNumber = shirtNumber;
            this.shotEffectID = shotEffectID;
            this.celebrationID = celebrationID;
            this.self = self_;
        }
        
        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new AddFakePlayerEnumerator(team, nick, fieldPosition, shirtNumber, shotEffectID, celebrationID, self);
        }
        
        [System.Serializable]
        internal sealed class AddFakePlayerEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
        {
            internal NetworkPlayer networkPlayer;
            
            internal int playerIndex;
            
            internal int itemIndex;
            
            internal Team team;
            
            internal string nick;
            
            internal FieldPosition fieldPosition;
            
            internal int shirtNumber;
            
            internal int shotEffectID;
            
            internal int celebrationID;
            
            internal GameManager self;
            
            public AddFakePlayerEnumerator(Team team, string nick, FieldPosition fieldPosition, int shirtNumber, int shotEffectID, int celebrationID, GameManager self_)
            {
                this.team = team;
                this.nick = nick;
                this.fieldPosition = fieldPosition;
                this.shirtNumber = shirtNumber;
                this.shotEffectID = shotEffectID;
                this.celebrationID = celebrationID;
                this.self = self_;
            }
            
            /// <summary>
            /// State machine. On the first call it adds the player, marks all items owned, applies
            /// the chosen items and yields a 6-second wait. When resumed in state 2 it applies the
            /// items again and finishes. State 1 means it is already done and returns false.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        self.ChangeCurrentItemsIDAt(playerIndex, shotEffectID, celebrationID, -1, shirtNumber, -1, false);
                        YieldDefault(1);
                        return false;
                }
                // A default NetworkPlayer is passed, so the added player is not tied to any
                // connection.
                this.networkPlayer = default(NetworkPlayer);
                // The player is added as a logged-in, online admin with the local country code, an
                // empty second name string and the given team, nick and field position.
                this.playerIndex = self.AddPlayerToList(team, nick, string.Empty, StaticVariables.countryCode, Rank.Admin, LoginStatus.Logged, false, -1, -1, -1, 0, -1, -1, fieldPosition, BASPlayerStatus.Online, false, false, networkPlayer);
                self.players[playerIndex].basPlayer.loginStatus = LoginStatus.Logged;
                // Every item flag is set to true, so the player owns everything, including both
                // shirt upgrades checked by TeamHasUpgrade.
                for (this.itemIndex = 0; this.itemIndex < self.players[playerIndex].basPlayer.items.Length; this.itemIndex++)
                {
                    self.players[playerIndex].basPlayer.items[itemIndex] = true;
                }
                self.ChangeCurrentItemsIDAt(playerIndex, shotEffectID, celebrationID, -1, shirtNumber, -1, false);
                return Yield(2, new WaitForSeconds(6f));
            }
        }
    }
}
