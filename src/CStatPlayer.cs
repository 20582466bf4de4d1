/*
 * Holds one player's statistics for a match: counts, possession and distance totals, login state
 * and identity, and the times of the latest ball events. statLimitTime is static and not
 * serialized, so every instance shares one value.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

[global::System.Serializable]
public class CStatPlayer
{
    [global::System.NonSerialized]
    public static float statLimitTime = 3;
    public bool isPlaying;
    public ushort goals;
    public ushort assists;
    public ushort kicks;
    public ushort accurateKicks;
    public ushort ballSteals;
    public ushort ballLosses;
    public float possessionTime;
    public float distance;
    public float time;
    public ushort ballReceptions;
    public LoginStatus loginStatus;
    public bool rankRageQuit;
    public string loginSha1;
    public string nick;
    public string countryCode;
    public Team team;
    public bool semiKickDone;
    public Vector2 prevPosition;
    public bool prevPositionDone;
    public int playerIndex;
    public Texture flagTexture;
    public int possessionTimePercentage;
    public int accurateKicksPercentage;
    public float bestPoints;
    public float ballLossTimeGoal;
    public float ballLossTime;
    public float ballStealTime;
    public float ballReceptionTime;
    public float ballKickTime;
    public CStatPlayer() : 
        base()
    {
        isPlaying = true;
        loginStatus = LoginStatus.Guest;
        loginSha1 = string.Empty;
        nick = string.Empty;
        countryCode = string.Empty;
        team = Team.None;
        playerIndex =  - 1;
        // The ball-event times start at -1 rather than 0.
        ballLossTimeGoal =  - 1f;
        ballLossTime =  - 1f;
        ballStealTime =  - 1f;
        ballReceptionTime =  - 1f;
        ballKickTime =  - 1f;
        playerIndex =  - 1;
        semiKickDone = true;
        prevPositionDone = false;
    }
}
