/*
 * Identifies the kinds of replay function calls, numbered implicitly from StartNewGame = 0.
 * Because each member's number follows its position, inserting a member anywhere but the end
 * changes the number of every later member. Any number already stored would then name a different
 * call.
 */
using UnityEngine;

[System.Serializable]
public enum ReplayFuncID
    {
        StartNewGame = 0,
        AddPlayerToList,
        RemovePlayerFromList,
        ChangePlayerTeam,
        ChangePlayerNick,
        SyncScores,
        SyncTime,
        AddToChat,
        PlaySound,
        SetServerName,
        SetScorerName,
        ChangeTeamShirts,
        ChangeFloorHot,
        SetPause,
        StatsStartNewGame,
        StatsEndGame,
        AddStatPlayer,
        AddStatGoalTime,
        SyncStatPlayer,
        SyncOverallStats,
        SetEndDateInReplay,
        StatPlayerEnd,
        SetIsPlaying,
        ChangeRealStadiumState,
        SetZone,
        ChangeCurrentItemsIDAt,
        ActivateEffect,
        AddReplayMarker,
        ChangeEditBallInfo,
        ChangeOneGoalBallOwner,
        SetPlayersPings,
        ChangeIsReady,
        StartEmotion,
        ShakeGoal
    }
