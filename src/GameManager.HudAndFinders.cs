public partial class GameManager : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Draws the camera controls with GUILayout, so it only works during an OnGUI pass. With auto
    /// camera on, only one wide toggle is drawn. With it off, the method draws a compact
    /// auto-camera toggle and a follow-player toggle. It then adds either a previous/current/next
    /// player selector (when following) or a button that cycles the free camera mode. isReplay only
    /// narrows widths and shortens labels.
    /// </summary>
    public virtual void CameraBar(bool isReplay)
    {
        if (isAutoCamera)
        {
            // In this branch isAutoCamera is true, so the label always reads "Auto Camera: ON". A
            // click turns it off, and the next GUI pass draws the else branch instead.
            if (UnityEngine.GUILayout.Button(Boo.Lang.Runtime.RuntimeServices.op_Addition("Auto Camera: ", !isAutoCamera ? "OFF" : "ON"), new UnityEngine.GUILayoutOption[] { UnityEngine.GUILayout.Width(180f), UnityEngine.GUILayout.Height(45f) }))
            {
                isAutoCamera = !isAutoCamera;
            }
        }
        else
        {
            // Here isAutoCamera is false, so this 60-pixel button reads "AC:OFF". Clicking it
            // switches back to the single wide button on the next pass.
            if (UnityEngine.GUILayout.Button(Boo.Lang.Runtime.RuntimeServices.op_Addition("AC:", !isAutoCamera ? "OFF" : "ON"), new UnityEngine.GUILayoutOption[] { UnityEngine.GUILayout.Width(60f), UnityEngine.GUILayout.Height(45f) }))
            {
                isAutoCamera = !isAutoCamera;
            }
            // Outside replays the button is 180 wide with the full label and an "(M)" hint. In
            // replays it is 80 wide, reading "FP:OFF" or "FP:ON(M)". Either way a click toggles
            // followPlayer on the shared instance.
            if (!isReplay ? UnityEngine.GUILayout.Button(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Follow Player: ", !instance.followPlayer ? "OFF" : "ON"),
            " (M)"), new UnityEngine.GUILayoutOption[] { UnityEngine.GUILayout.Width(180f), UnityEngine.GUILayout.Height(45f) }) : UnityEngine.GUILayout.Button(Boo.Lang.Runtime.RuntimeServices.op_Addition("FP:",
            !instance.followPlayer ? "OFF" : "ON(M)"), new UnityEngine.GUILayoutOption[] { UnityEngine.GUILayout.Width(80f), UnityEngine.GUILayout.Height(45f) }))
            {
                instance.followPlayer = !instance.followPlayer;
                if (instance.followPlayer)
                {
                    // FollowNext and FollowPrev run before the closest-player lookup. If that
                    // lookup finds someone, followNumber is overwritten. If it returns -1,
                    // whatever this pair left stays.
                    instance.FollowNext();
                    instance.FollowPrev();
                    // With no team filter this can return -1, for example when no Red or Blue
                    // player exists or no ball object is present. That is why the result is
                    // checked before use.
                    int closestNumber = FindPlayerClosestToBall();
                    if (closestNumber >= 0)
                    {
                        instance.followNumber = closestNumber;
                        // Records where the ball was when the followed player changed. The Unity
                        // object check skips this when the first ball object is missing or
                        // destroyed.
                        if (ballObjects[0].ballObject) lastCameraChangeBallPosition = ballObjects[0].ballObject.transform.position;
                    }
                    // Clears the morph state so the switch to following starts from zero rather
                    // than continuing an earlier camera blend.
                    morphFactor = 0;
                    morphFlags = 0;
                }
                else instance.SetAutoLook(instance.isAutoLook);
            }
            // When following, a three-part selector is drawn: left arrow, the followed player's
            // name, right arrow. The spacer is 10 pixels in replays and 15 otherwise.
            if (instance.followPlayer)
            {
                if (isReplay) UnityEngine.GUILayout.Space(10f);
                else UnityEngine.GUILayout.Space(15f);
                // The left arrow steps to the previous player and resets the shared instance's
                // morph factor and flags, just as the right arrow does below.
                if (UnityEngine.GUILayout.Button(GlobalManager.instance.arrowLeft, new UnityEngine.GUILayoutOption[] { UnityEngine.GUILayout.Width(30f), UnityEngine.GUILayout.Height(45f) }))
                {
                    instance.FollowPrev();
                    instance.morphFactor = 0;
                    instance.morphFlags = 0;
                }
                // proLevel only affects how ColorsToHTML formats the displayed name. It stays
                // false when no player is followed or the nick lookup fails.
                bool proLevel = false;
                // Looks the followed player up again by nick. FindPlayerByNick returns the first
                // Red, Blue or Spec player whose colour-converted, lowercased nick matches, so l
                // can differ from followNumber when two players share a nick.
                int l = instance.followNumber < 0 ? -1 : instance.FindPlayerByNick(players[instance.followNumber].nick);
                if (l >= 0 && instance.players[l].basPlayer.proLevel > 0) proLevel = true;
                // The centre button's click result is ignored, so it acts as a name label. It
                // shows "---" when followNumber is negative and is 120 wide in replays or 200
                // otherwise.
                if (isReplay) UnityEngine.GUILayout.Button(instance.followNumber < 0 ? "---" : StaticVariables.ColorsToHTML(players[instance.followNumber].nick, false, false,
                proLevel), new UnityEngine.GUILayoutOption[] { UnityEngine.GUILayout.Width(120f), UnityEngine.GUILayout.Height(45f) });
                else UnityEngine.GUILayout.Button(instance.followNumber < 0 ? "---" : StaticVariables.ColorsToHTML(players[instance.followNumber].nick, false, false,
                proLevel), new UnityEngine.GUILayoutOption[] { UnityEngine.GUILayout.Width(200f), UnityEngine.GUILayout.Height(45f) });
                // The right arrow advances to the next player and also clears the morph state on
                // the instance.
                if (UnityEngine.GUILayout.Button(GlobalManager.instance.arrowRight, new UnityEngine.GUILayoutOption[] { UnityEngine.GUILayout.Width(30f), UnityEngine.GUILayout.Height(45f) }))
                {
                    instance.FollowNext();
                    instance.morphFactor = 0;
                    instance.morphFlags = 0;
                }
            }
            else
            {
                // When not following, the mode button shows the current isAutoLook value as a name
                // with its keyboard hint. Any value outside 0 to 6 leaves s empty, so the label is
                // just "Camera: ".
                UnityEngine.GUILayout.Space(5f);
                string s = string.Empty;
                if (isAutoLook == 0) s = "Flying (T)";
                else if (isAutoLook == 1) s = "Auto Look (Y)";
                else if (isAutoLook == 2) s = "A. Look&Move (U)";
                else if (isAutoLook == 3) s = "TV (I)";
                else if (isAutoLook == 4) s = "Top Down (O)";
                else if (isAutoLook == 5) s = "Action (J)";
                else if (isAutoLook == 6) s = "Closest (N)";
                // A click advances to the next mode. SetAutoLook wraps 7 back to 0, so repeated
                // clicks cycle through modes 0 to 6.
                if (UnityEngine.GUILayout.Button(Boo.Lang.Runtime.RuntimeServices.op_Addition("Camera: ", s), new UnityEngine.GUILayoutOption[] { UnityEngine.GUILayout.Width(195f), UnityEngine.GUILayout.Height(45f) })) SetAutoLook(isAutoLook + 1);
            }
        }
    }

    /// <summary>
    /// Shortcut that switches mode without a morph. By the end of the two-argument overload,
    /// morphFactor is 1 and morphFlags is 0.
    /// </summary>
    public virtual void SetAutoLook(int newAutoLook)
    {
        SetAutoLook(newAutoLook, false);
    }

    /// <summary>
    /// Only values above 6 wrap to 0. Negative values are stored as given, and CameraBar would then
    /// show an empty mode name.
    /// </summary>
    public virtual void SetAutoLook(int newAutoLook, bool isMorph)
    {
        if (newAutoLook > 6) newAutoLook = 0;
        if ((newAutoLook == 2 && isAutoLook == 1) || (newAutoLook == 1 && isAutoLook == 2))
        {
            morphFactor = 1f;
            morphFlags = 3;
        }
        else
        {
            morphFactor = 0;
            morphFlags = 0;
        }
        // Whatever the branch above set, both morph fields are zeroed here. Only the isMorph check
        // below decides the final values.
        morphFactor = 0;
        morphFlags = 0;
        // Final state: isMorph false gives morphFactor 1 and morphFlags 0, while isMorph true
        // leaves both at 0. The mode itself is stored last.
        if (!isMorph)
        {
            morphFactor = 1f;
            morphFlags = 0;
        }
        isAutoLook = newAutoLook;
    }

    /// <summary>
    /// Closest player to the first ball among Red and Blue players, with no field position
    /// excluded.
    /// </summary>
    public virtual int FindPlayerClosestToBall()
    {
        return FindPlayerClosestToBall(Team.None, FieldPosition.NULL);
    }

    /// <summary>
    /// Same search limited to one team, with no field position excluded.
    /// </summary>
    public virtual int FindPlayerClosestToBall(Team team)
    {
        return FindPlayerClosestToBall(team, FieldPosition.NULL);
    }

    /// <summary>
    /// Linear scan that keeps the smallest 3D distance between the first ball and each player.
    /// Because the comparison is strict, ties keep the lower index. It returns -1 when no player
    /// qualifies or the ball object is missing. Players farther than 999999 units are never chosen.
    /// </summary>
    public virtual int FindPlayerClosestToBall(Team team, FieldPosition excludeFieldPosition)
    {
        int number = -1;
        float distance = 999999f;
        for (int i = 0; i < UnityScript.Lang.Extensions.get_length((System.Array)(players)); i++)
        {
            // Skips empty slots and slots whose game object is missing or destroyed.
            if (players[i].exist && players[i].@object)
            {
                // FieldPosition.NULL disables the exclusion. Any other value drops players holding
                // that field position.
                if (excludeFieldPosition == FieldPosition.NULL || players[i].basPlayer.fieldPosition != excludeFieldPosition)
                {
                    // Team.None selects Red and Blue players. Through the second test, it also
                    // selects players whose own team is Team.None. Any other team must match
                    // exactly.
                    if ((team == Team.None && (players[i].team == Team.Red || players[i].team == Team.Blue)) || players[i].team == team)
                    {
                        // The ball check sits inside the loop. Without a first ball object, no
                        // distance is ever taken and the result stays -1.
                        if (ballObjects[0].ballObject)
                        {
                            // Uses the cached transforms of the ball and the player, measuring
                            // full 3D distance including height.
                            float dist = UnityEngine.Vector3.Distance(ballObjects[0].ballObjectTransform.position, players[i].cacheTransform.position);
                            if (dist < distance)
                            {
                                distance = dist;
                                number = i;
                            }
                        }
                    }
                }
            }
        }
        return number;
    }

    /// <summary>
    /// Returns the index of the first existing Red, Blue or Spec player whose nick matches. Both
    /// sides pass through ColorsToHTML with true and then ToLower, so case does not matter. An
    /// empty nick returns -1 at once.
    /// </summary>
    public virtual int FindPlayerByNick(string nick)
    {
        if (nick == string.Empty) return -1;
        for (int i = 0; i < UnityScript.Lang.Extensions.get_length((System.Array)(players)); i++)
        {
            if (players[i].exist)
            {
                if (players[i].team == Team.Red || players[i].team == Team.Blue || players[i].team == Team.Spec)
                {
                    if (StaticVariables.ColorsToHTML(players[i].nick, true).ToLower() == StaticVariables.ColorsToHTML(nick, true).ToLower()) return i;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Matches only logged-in players. The player's nick is converted with ColorsToHTML, lowercased
    /// and split on single spaces. Two parts compare the second part, one part compares the whole.
    /// Three or more parts, including those made by repeated spaces, compare the full lowercased
    /// string.
    /// </summary>
    public virtual int FindPlayerByLogin(string login)
    {
        if (login == string.Empty) return -1;
        for (int i = 0; i < UnityScript.Lang.Extensions.get_length((System.Array)(players)); i++)
        {
            if (players[i].exist)
            {
                if (players[i].basPlayer.loginStatus == LoginStatus.Logged)
                {
                    string pNick = StaticVariables.ColorsToHTML(players[i].nick, true);
                    pNick = pNick.ToLower();
                    string[] nicks = pNick.Split(" ".ToCharArray());
                    if (UnityScript.Lang.Extensions.get_length((System.Array)(nicks)) == 2) pNick = nicks[1];
                    else if (UnityScript.Lang.Extensions.get_length((System.Array)(nicks)) == 1) pNick = nicks[0];
                    // The login argument is not lowercased here, so callers must pass it in lower
                    // case for a match. For example, the nick "Ab Cd" becomes "cd" and matches
                    // only the login "cd".
                    if (pNick == login) return i;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// True when the ball, on the far half from the last closest team, is near the opposing goal.
    /// Red needs z above 0 and is tested against goalBlue. Blue needs z below 0 and is tested
    /// against goalRed. A Team.None value never matches.
    /// </summary>
    public virtual bool CheckMissedShot(UnityEngine.Vector3 ballPosition)
    {
        if ((lastClosestTeam == Team.Red && ballPosition.z > 0) || (lastClosestTeam == Team.Blue && ballPosition.z < 0))
        {
            // The base horizontal radius is 6 units, raised to 8 for the listed stadium names. For
            // example, a ball 7 units from the goal in the XZ plane counts only on those stadiums.
            // A negative stadium index keeps 6.
            float distanceTresh = 6f;
            if (currentStadiumIndex >= 0) if (StaticVariables.stadiums[currentStadiumIndex] == "Real Soccer" || StaticVariables.stadiums[currentStadiumIndex] == "Big Easy" || 
                StaticVariables.stadiums[currentStadiumIndex] == "Huge Easy" || StaticVariables.stadiums[currentStadiumIndex] == "Darts" || 
                StaticVariables.stadiums[currentStadiumIndex] == "Darts Ping Pong" || StaticVariables.stadiums[currentStadiumIndex] == "Darts 3 Balls") distanceTresh += 2f;
            UnityEngine.GameObject goal = (lastClosestTeam == Team.Red ? goalBlue : goalRed);
            // Distance is measured in the XZ plane only. Height is checked separately: the ball
            // must be within 3 units of the goal's y position.
            if (UnityEngine.Vector2.Distance(new UnityEngine.Vector2(ballPosition.x, ballPosition.z), new UnityEngine.Vector2(goal.transform.position.x, goal.transform.position.z)) < distanceTresh)
            {
                if (UnityEngine.Mathf.Abs(ballPosition.y - goal.transform.position.y) < 3f) return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Packs the ball editor settings into fixed-width uppercase hex, two characters per field. The
    /// 19 fields give 38 characters, laid out in the order StringToEditBall reads them. Each value
    /// must stay within 0 to 255 to remain two characters wide.
    /// </summary>
    public virtual string BallEditorToString()
    {
        string str = string.Empty;
        str += ballEditorType.ToString("X2");
        str += ballEditorTextureIndex1.ToString("X2");
        str += ballEditorTextureIndex2.ToString("X2");
        // Colour channels in 0 to 1 are scaled to 0 to 255. A channel of 1 writes "FF" and 0
        // writes "00". Alpha is not stored.
        str += (UnityScript.Lang.UnityBuiltins.parseInt(ballEditorColor1.r * 255)).ToString("X2");
        str += (UnityScript.Lang.UnityBuiltins.parseInt(ballEditorColor1.g * 255)).ToString("X2");
        str += (UnityScript.Lang.UnityBuiltins.parseInt(ballEditorColor1.b * 255)).ToString("X2");
        str += (UnityScript.Lang.UnityBuiltins.parseInt(ballEditorColor2.r * 255)).ToString("X2");
        str += (UnityScript.Lang.UnityBuiltins.parseInt(ballEditorColor2.g * 255)).ToString("X2");
        str += (UnityScript.Lang.UnityBuiltins.parseInt(ballEditorColor2.b * 255)).ToString("X2");
        // Contrast is normalised over the min-to-max contrast range before scaling. The minimum
        // writes 0 and the maximum writes 255 ("FF").
        str += (UnityScript.Lang.UnityBuiltins.parseInt((ballEditorContrast1 - ballEditorMinContrast) / (ballEditorMaxContrast - ballEditorMinContrast) * 255)).ToString("X2");
        // Scales are written as plain integers, not scaled by 255, so only their integer part
        // survives a round trip.
        str += (UnityScript.Lang.UnityBuiltins.parseInt(ballEditorScale1X)).ToString("X2");
        str += (UnityScript.Lang.UnityBuiltins.parseInt(ballEditorScale1Y)).ToString("X2");
        // Offsets in 0 to 1 are scaled to 0 to 255, the same way as colour channels.
        str += (UnityScript.Lang.UnityBuiltins.parseInt(ballEditorOffset1X * 255)).ToString("X2");
        str += (UnityScript.Lang.UnityBuiltins.parseInt(ballEditorOffset1Y * 255)).ToString("X2");
        str += (UnityScript.Lang.UnityBuiltins.parseInt((ballEditorContrast2 - ballEditorMinContrast) / (ballEditorMaxContrast - ballEditorMinContrast) * 255)).ToString("X2");
        str += (UnityScript.Lang.UnityBuiltins.parseInt(ballEditorScale2X)).ToString("X2");
        str += (UnityScript.Lang.UnityBuiltins.parseInt(ballEditorScale2Y)).ToString("X2");
        str += (UnityScript.Lang.UnityBuiltins.parseInt(ballEditorOffset2X * 255)).ToString("X2");
        str += (UnityScript.Lang.UnityBuiltins.parseInt(ballEditorOffset2Y * 255)).ToString("X2");
        return str;
    }

    /// <summary>
    /// Clamps every temporary editor value into its valid range. Mesh and texture indices are
    /// clamped to 0 through array length minus 1, so an empty array pushes the index to -1. Colours
    /// and offsets are clamped to 0 to 1, and contrast and scale to their configured min and max.
    /// </summary>
    public virtual void EditBallMinMaxCheckOnTmp()
    {
        ballEditorTypeTmp = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(ballEditorTypeTmp, 0), UnityScript.Lang.Extensions.get_length((System.Array)(instance.ballEditorMeshes)) - 1);
        ballEditorTextureIndex1Tmp = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(ballEditorTextureIndex1Tmp, 0), UnityScript.Lang.Extensions.get_length((System.Array)(instance.ballEditorTextures)) - 1);
        ballEditorTextureIndex2Tmp = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(ballEditorTextureIndex2Tmp, 0), UnityScript.Lang.Extensions.get_length((System.Array)(instance.ballEditorTextures)) - 1);
        ballEditorColor1Tmp.r = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(ballEditorColor1Tmp.r, (float)0), 1f);
        ballEditorColor1Tmp.g = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(ballEditorColor1Tmp.g, (float)0), 1f);
        ballEditorColor1Tmp.b = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(ballEditorColor1Tmp.b, (float)0), 1f);
        ballEditorColor2Tmp.r = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(ballEditorColor2Tmp.r, (float)0), 1f);
        ballEditorColor2Tmp.g = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(ballEditorColor2Tmp.g, (float)0), 1f);
        ballEditorColor2Tmp.b = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(ballEditorColor2Tmp.b, (float)0), 1f);
        ballEditorContrast1Tmp = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(ballEditorContrast1Tmp, ballEditorMinContrast), ballEditorMaxContrast);
        ballEditorScale1XTmp = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(ballEditorScale1XTmp, ballEditorMinScale), ballEditorMaxScale);
        ballEditorScale1YTmp = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(ballEditorScale1YTmp, ballEditorMinScale), ballEditorMaxScale);
        ballEditorOffset1XTmp = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(ballEditorOffset1XTmp, (float)0), 1f);
        ballEditorOffset1YTmp = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(ballEditorOffset1YTmp, (float)0), 1f);
        ballEditorContrast2Tmp = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(ballEditorContrast2Tmp, ballEditorMinContrast), ballEditorMaxContrast);
        ballEditorScale2XTmp = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(ballEditorScale2XTmp, ballEditorMinScale), ballEditorMaxScale);
        ballEditorScale2YTmp = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(ballEditorScale2YTmp, ballEditorMinScale), ballEditorMaxScale);
        ballEditorOffset2XTmp = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(ballEditorOffset2XTmp, (float)0), 1f);
        ballEditorOffset2YTmp = UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(ballEditorOffset2YTmp, (float)0), 1f);
    }

    /// <summary>
    /// Commits the temporary values to the live editor fields. Colours are copied per r, g and b
    /// channel, so the live colours keep their own alpha.
    /// </summary>
    public virtual void EditBallTmpToNormal()
    {
        ballEditorType = ballEditorTypeTmp;
        ballEditorTextureIndex1 = ballEditorTextureIndex1Tmp;
        ballEditorTextureIndex2 = ballEditorTextureIndex2Tmp;
        ballEditorColor1.r = ballEditorColor1Tmp.r;
        ballEditorColor1.g = ballEditorColor1Tmp.g;
        ballEditorColor1.b = ballEditorColor1Tmp.b;
        ballEditorColor2.r = ballEditorColor2Tmp.r;
        ballEditorColor2.g = ballEditorColor2Tmp.g;
        ballEditorColor2.b = ballEditorColor2Tmp.b;
        ballEditorContrast1 = ballEditorContrast1Tmp;
        ballEditorScale1X = ballEditorScale1XTmp;
        ballEditorScale1Y = ballEditorScale1YTmp;
        ballEditorOffset1X = ballEditorOffset1XTmp;
        ballEditorOffset1Y = ballEditorOffset1YTmp;
        ballEditorContrast2 = ballEditorContrast2Tmp;
        ballEditorScale2X = ballEditorScale2XTmp;
        ballEditorScale2Y = ballEditorScale2YTmp;
        ballEditorOffset2X = ballEditorOffset2XTmp;
        ballEditorOffset2Y = ballEditorOffset2YTmp;
    }

    /// <summary>
    /// Accepts only the old or the current string length. Any other length returns false and leaves
    /// both temporary and live fields untouched. Each field is read as high digit times 16 plus low
    /// digit, the inverse of BallEditorToString. For example, digits 7 and 15 give 127.
    /// </summary>
    public virtual bool StringToEditBall(string str)
    {
        if (UnityScript.Lang.Extensions.get_length(str) == ballStringLengthOld || UnityScript.Lang.Extensions.get_length(str) == ballStringLength)
        {
            ballEditorTypeTmp = HexToNumber(str[0]) * 16 + HexToNumber(str[1]);
            ballEditorTextureIndex1Tmp = HexToNumber(str[2]) * 16 + HexToNumber(str[3]);
            ballEditorTextureIndex2Tmp = HexToNumber(str[4]) * 16 + HexToNumber(str[5]);
            // Colour bytes are divided by 255 to return to the 0 to 1 range.
            ballEditorColor1Tmp.r = (HexToNumber(str[6]) * 16 + HexToNumber(str[7])) / 255f;
            ballEditorColor1Tmp.g = (HexToNumber(str[8]) * 16 + HexToNumber(str[9])) / 255f;
            ballEditorColor1Tmp.b = (HexToNumber(str[10]) * 16 + HexToNumber(str[11])) / 255f;
            ballEditorColor2Tmp.r = (HexToNumber(str[12]) * 16 + HexToNumber(str[13])) / 255f;
            ballEditorColor2Tmp.g = (HexToNumber(str[14]) * 16 + HexToNumber(str[15])) / 255f;
            ballEditorColor2Tmp.b = (HexToNumber(str[16]) * 16 + HexToNumber(str[17])) / 255f;
            // The full-length format carries characters 18 to 37. The old format stops after the
            // colours at character 17, so the later fields get defaults.
            if (UnityScript.Lang.Extensions.get_length(str) == ballStringLength)
            {
                // Maps a byte from 0 to 255 back onto the contrast range. 0 gives the minimum
                // contrast and 255 gives the maximum.
                ballEditorContrast1Tmp = ballEditorMinContrast + (HexToNumber(str[18]) * 16 + HexToNumber(str[19])) / 255f * (ballEditorMaxContrast - ballEditorMinContrast);
                ballEditorScale1XTmp = HexToNumber(str[20]) * 16 + HexToNumber(str[21]);
                ballEditorScale1YTmp = HexToNumber(str[22]) * 16 + HexToNumber(str[23]);
                ballEditorOffset1XTmp = (HexToNumber(str[24]) * 16 + HexToNumber(str[25])) / 255f;
                ballEditorOffset1YTmp = (HexToNumber(str[26]) * 16 + HexToNumber(str[27])) / 255f;
                ballEditorContrast2Tmp = ballEditorMinContrast + (HexToNumber(str[28]) * 16 + HexToNumber(str[29])) / 255f * (ballEditorMaxContrast - ballEditorMinContrast);
                ballEditorScale2XTmp = HexToNumber(str[30]) * 16 + HexToNumber(str[31]);
                ballEditorScale2YTmp = HexToNumber(str[32]) * 16 + HexToNumber(str[33]);
                ballEditorOffset2XTmp = (HexToNumber(str[34]) * 16 + HexToNumber(str[35])) / 255f;
                ballEditorOffset2YTmp = (HexToNumber(str[36]) * 16 + HexToNumber(str[37])) / 255f;
            }
            else
            {
                // Defaults for the old format: contrast 0.5, scales 1 and offsets 0. The clamp
                // below still forces them into the configured ranges.
                ballEditorContrast1Tmp = 0.5f;
                ballEditorScale1XTmp = 1;
                ballEditorScale1YTmp = 1;
                ballEditorOffset1XTmp = 0f;
                ballEditorOffset1YTmp = 0f;
                ballEditorContrast2Tmp = 0.5f;
                ballEditorScale2XTmp = 1;
                ballEditorScale2YTmp = 1;
                ballEditorOffset2XTmp = 0f;
                ballEditorOffset2YTmp = 0f;
            }
            // Clamping runs before the copy, so the live fields only ever receive in-range values,
            // even from a malformed string.
            EditBallMinMaxCheckOnTmp();
            EditBallTmpToNormal();
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Broadcast form: sets the owner locally and, on the server, sends it to all other peers.
    /// </summary>
    public virtual void ChangeOneGoalBallOwner(Team team)
    {
        ChangeOneGoalBallOwner(team, false, default(UnityEngine.NetworkPlayer));
    }

    /// <summary>
    /// Does nothing unless one-goal mode is on. Without a target player, it sets the owner,
    /// recolours both column sets, records a replay entry and, on a server, sends RPC "AO" to all
    /// others. With a target player, local state is left alone and only that player receives the
    /// RPC, on a server.
    /// </summary>
    public virtual void ChangeOneGoalBallOwner(Team team, bool useNetworkPlayer, UnityEngine.NetworkPlayer networkPlayer)
    {
        if (instance.isOneGoal)
        {
            if (!useNetworkPlayer)
            {
                instance.oneGoalBallOwner = team;
                instance.ChangeColumnsColor(true);
                instance.ChangeColumnsColor(false);
                if (ReplayManager.instance.isRecording)
                {
                    CReplayFunc rf = new CReplayFunc(29);
                    // The team is stored as a byte in replay function 29, so the team enum's value
                    // must fit in 0 to 255.
                    rf.@params.Add((object)(System.Convert.ToByte((object)team)));
                    ReplayManager.instance.AddReplayFunc(rf);
                }
            }
            // Only the server sends "AO". On clients the call just changes local state, or does
            // nothing when a target player is given.
            if (UnityEngine.Network.isServer) if (!useNetworkPlayer) NetworkManager.instance.networkView2.RPC("AO", UnityEngine.RPCMode.Others, UnityScript.Lang.UnityBuiltins.parseInt
            ((int)team)); else  NetworkManager.instance.networkView2.RPC("AO", networkPlayer, UnityScript.Lang.UnityBuiltins.parseInt((int)team));
        }
    }

    /// <summary>
    /// Returns false and posts a chat warning when the recent send times show too many messages
    /// within 5 seconds of unscaled time. Otherwise it records the current time and returns true.
    /// </summary>
    public virtual bool CheckSpamProtection()
    {
        bool ok = true;
        int spamBlockCount = 0;
        float spamProtectionTime = 5f;
        // Slot 0, the most recent recorded send, is not counted. Only slots 1 and above are
        // checked, so the array needs at least 5 slots for the limit of 4 to ever be reached.
        for (int i = UnityScript.Lang.Extensions.get_length((System.Array)(spamProtectionTimers)) - 1; i >= 1; i--)
        {
            if (UnityEngine.Time.unscaledTime - spamProtectionTimers[i] < spamProtectionTime) spamBlockCount++;
        }
        // A blocked attempt records no timestamp, so waiting lets the older entries age out of the
        // 5-second window.
        if (spamBlockCount >= 4)
        {
            ok = false;
            menuGameComponent.AddToChat("^0You are chatting too fast, wait a few seconds!", string.Empty, false, false, false);
        }
        else
        {
            // Shifts the history one slot toward the end, dropping the oldest entry, then stamps
            // slot 0 with the current unscaled time.
            for (int i = UnityScript.Lang.Extensions.get_length((System.Array)(spamProtectionTimers)) - 1; i >= 1; i--) spamProtectionTimers[i] = spamProtectionTimers[i - 1];
            spamProtectionTimers[0] = UnityEngine.Time.unscaledTime;
        }
        return ok;
    }

    /// <summary>
    /// Counts existing, logged-in players with a non-empty nick. Team.None counts all teams.
    /// </summary>
    public virtual int CountLoggedPlayers(Team team)
    {
        int count = 0;
        for (int i = 0; i < UnityScript.Lang.Extensions.get_length((System.Array)(players)); i++)
        {
            if (players[i].exist && players[i].nick != string.Empty && players[i].basPlayer.loginStatus == LoginStatus.Logged)
            {
                if (players[i].team == team || team == Team.None) count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Counts existing players on the given team, or on every team for Team.None.
    /// </summary>
    public virtual int CountPlayers(Team team)
    {
        int count = 0;
        for (int i = 0; i < UnityScript.Lang.Extensions.get_length((System.Array)(players)); i++)
        {
            // Slot 0 is left out of the count on a dedicated server, or on a client in a room
            // flagged as dedicated.
            if (i == 0 && (((UnityEngine.Network.isServer && GlobalManager.instance.isDedicated) || (UnityEngine.Network.isClient && StaticVariables.roomIsDedicated)))) continue;
            if (players[i].exist)
            {
                if (players[i].team == team || team == Team.None) count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Pushes a non-empty chat line into the input history. Entries shift toward the end and the
    /// last one drops off. The new line goes into slot 1 and slot 0 is cleared, so slot 0 is
    /// reserved. The browse position resets to 0. The array needs at least 2 slots.
    /// </summary>
    public virtual void AddChatArchiveInput(string str)
    {
        if (str != string.Empty)
        {
            for (int i = UnityScript.Lang.Extensions.get_length((System.Array)(chatArchiveInput)) - 1; i >= 1; i--) chatArchiveInput[i] = chatArchiveInput[i - 1];
            chatArchiveInput[1] = str;
            chatArchiveInput[0] = string.Empty;
            chatArchiveInputCurrent = 0;
        }
    }

    /// <summary>
    /// Draws the score HUD in one of three layouts chosen by hudNumber, anchored at 15,15. Nothing
    /// is drawn while a ReplayAGManager replay is playing.
    /// </summary>
    public virtual void DrawHud(int hudNumber)
    {
        if (ReplayAGManager.instance.isPlaying) return;
        float shownTime = time;
        // Basketball in regulation time with a time limit shows a countdown. Otherwise the elapsed
        // time is shown.
        if (isBasketball && !isOvertime && timeLimit > 0) shownTime = timeLimit * 60f - time;
        // Splits the time into minutes, seconds and hundredths. For example, 125.25 seconds gives
        // 2, 5 and 25.
        int minutes = (int)(shownTime / 60);
        int seconds = UnityScript.Lang.UnityBuiltins.parseInt(shownTime - minutes * 60);
        int miliseconds = UnityScript.Lang.UnityBuiltins.parseInt((shownTime - minutes * 60 - seconds) * 100);
        string timerStr = StaticVariables.GetTimerString(minutes, seconds, miliseconds);
        UnityEngine.Vector2 hudPos = new UnityEngine.Vector2(15f, 15f);
        // Remaining time is taken from the elapsed time, even when a countdown is shown, and is
        // floored at 0.
        float showColonTime = timeLimit * 60 - time;
        if (showColonTime < 0) showColonTime = 0f;
        // In the last 30 seconds of a timed match outside overtime, the timer colour fades from
        // (1, 1, 0.5) at 30 seconds through (1, 0.5, 0.25) at 15 seconds to pure red at 0.
        // Otherwise it uses hudStyle1's text colour.
        if (timeLimit > 0 && !((showColonTime) > 30f) && !isOvertime) tmpStyle.normal.textColor = new UnityEngine.Color(1f, showColonTime / 30f, showColonTime / 60f, 1f);
        else tmpStyle.normal.textColor = hudStyle1.normal.textColor;
        // The background texture is drawn first, so the labels drawn after it appear on top. Its
        // height is doubled. hudNumber must index a valid texture, and values other than 0, 1 and
        // 2 draw only this background.
        UnityEngine.GUI.Label(new UnityEngine.Rect(hudPos.x, hudPos.y, (float)hudScoreTextures[hudNumber].width, hudScoreTextures[hudNumber].height * 2f),
                              new UnityEngine.GUIContent(hudScoreTextures[hudNumber]));
        // Layout 0 puts the score between the two team names, with the timer below the red name.
        if (hudNumber == 0)
        {
            UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(hudPos.x + 153, hudPos.y + 13, 57f, 24f));
            UnityEngine.GUILayout.Label(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(scoreRed, " - "), scoreBlue), hudStyle1, new UnityEngine.GUILayoutOption[] { UnityEngine.GUILayout.ExpandHeight(true) });
            UnityEngine.GUILayout.EndArea();
            UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(hudPos.x + 79, hudPos.y + 13, 65f, 24f));
            UnityEngine.GUILayout.Label(redNameInfo.name, hudStyle2, new UnityEngine.GUILayoutOption[] { UnityEngine.GUILayout.ExpandHeight(true) });
            UnityEngine.GUILayout.EndArea();
            UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(hudPos.x + 220, hudPos.y + 13, 65f, 24f));
            UnityEngine.GUILayout.Label(blueNameInfo.name, hudStyle2, new UnityEngine.GUILayoutOption[] { UnityEngine.GUILayout.ExpandHeight(true) });
            UnityEngine.GUILayout.EndArea();
            UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(hudPos.x + 76, hudPos.y + 47, 69f, 24f));
            UnityEngine.GUILayout.Label(timerStr, tmpStyle, new UnityEngine.GUILayoutOption[] { UnityEngine.GUILayout.ExpandHeight(true) });
            UnityEngine.GUILayout.EndArea();
        }
        else if (hudNumber == 1)
        {
            // Layout 1 shifts the score and names 48 pixels right, adds team textures beside the
            // names, and moves the timer to the left edge on the same row.
            UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(hudPos.x + 153 + 48, hudPos.y + 10, 57f, 24f));
            UnityEngine.GUILayout.Label(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(scoreRed, " - "), scoreBlue), hudStyle3, new UnityEngine.GUILayoutOption[] { UnityEngine.GUILayout.ExpandHeight(true) });
            UnityEngine.GUILayout.EndArea();
            UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(hudPos.x + 79 + 48 - 5, hudPos.y + 10, 65f, 24f));
            UnityEngine.GUILayout.Label(redNameInfo.name, hudStyle4, new UnityEngine.GUILayoutOption[] { UnityEngine.GUILayout.ExpandHeight(true) });
            UnityEngine.GUILayout.EndArea();
            UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(hudPos.x + 220 + 48 + 5, hudPos.y + 10, 65f, 24f));
            UnityEngine.GUILayout.Label(blueNameInfo.name, hudStyle4, new UnityEngine.GUILayoutOption[] { UnityEngine.GUILayout.ExpandHeight(true) });
            UnityEngine.GUILayout.EndArea();
            UnityEngine.GUI.Label(new UnityEngine.Rect(hudPos.x + 95 - 5, hudPos.y + 7, 24f, 48f), new UnityEngine.GUIContent(StatsManager.instance.redTexture));
            UnityEngine.GUI.Label(new UnityEngine.Rect(hudPos.x + 340 + 5, hudPos.y + 7, 24f, 48f), new UnityEngine.GUIContent(StatsManager.instance.blueTexture));
            UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(hudPos.x + 7, hudPos.y + 10, 69f, 24f));
            UnityEngine.GUILayout.Label(timerStr, tmpStyle, new UnityEngine.GUILayoutOption[] { UnityEngine.GUILayout.ExpandHeight(true) });
            UnityEngine.GUILayout.EndArea();
        }
        else if (hudNumber == 2)
        {
            UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(hudPos.x + 153 + 48, hudPos.y + 10, 57f, 24f));
            UnityEngine.GUILayout.Label(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(scoreRed, " - "), scoreBlue), hudStyle3, new UnityEngine.GUILayoutOption[] { UnityEngine.GUILayout.ExpandHeight(true) });
            UnityEngine.GUILayout.EndArea();
            UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(hudPos.x + 79 + 48 - 5, hudPos.y + 10, 65f, 24f));
            // Layout 2 matches layout 1, except the team names use tmpStyle. They therefore take
            // the same end-of-time warning colour as the timer.
            UnityEngine.GUILayout.Label(redNameInfo.name, tmpStyle, new UnityEngine.GUILayoutOption[] { UnityEngine.GUILayout.ExpandHeight(true) });
            UnityEngine.GUILayout.EndArea();
            UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(hudPos.x + 220 + 48 + 5, hudPos.y + 10, 65f, 24f));
            UnityEngine.GUILayout.Label(blueNameInfo.name, tmpStyle, new UnityEngine.GUILayoutOption[] { UnityEngine.GUILayout.ExpandHeight(true) });
            UnityEngine.GUILayout.EndArea();
            UnityEngine.GUI.Label(new UnityEngine.Rect(hudPos.x + 95 - 5, hudPos.y + 7, 24f, 48f), new UnityEngine.GUIContent(StatsManager.instance.redTexture));
            UnityEngine.GUI.Label(new UnityEngine.Rect(hudPos.x + 340 + 5, hudPos.y + 7, 24f, 48f), new UnityEngine.GUIContent(StatsManager.instance.blueTexture));
            UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(hudPos.x + 7, hudPos.y + 10, 69f, 24f));
            UnityEngine.GUILayout.Label(timerStr, tmpStyle, new UnityEngine.GUILayoutOption[] { UnityEngine.GUILayout.ExpandHeight(true) });
            UnityEngine.GUILayout.EndArea();
        }
    }
}
