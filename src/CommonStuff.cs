/*
 * Declares enums for votes, save states, stadium and object kinds, replay kinds, mouse axes and
 * script kinds. Every enum here has its first member at 0, which is its default. Members without
 * explicit values count up in declaration order, so inserting one into Vote, VoteType or
 * StadiumType shifts every later value.
 */
using UnityEngine;

[System.Serializable]
public enum Vote
{
    None,
    Yes,
    No
}

[System.Serializable]
public enum VoteType
{
    None,
    Kick,
    Stop,
    Stadium,
    Mode,
    TeamRanking
}

[System.Serializable]
public enum SaveState
{
    Current = 0,
    TmpState = 1,
    Displayed = 2,
    Finished = 3,
    OneFrame = 4
}

[System.Serializable]
public enum StadiumType
{
    Unknown,
    Small,
    Classic,
    Big,
    Huge,
    RealBig,
    Basketball,
    Hockey,
    Volleyball,
    Racing,
    ClassicHall,
    BattleRoyale,
    OldSchool,
    Good
}

[System.Serializable]
public enum ObjectType
{
    Normal = 0,
    GoalRed = 1,
    GoalBlue = 2,
    BasketRed = 3,
    BasketBlue = 4,
    TerrainObject = 5
}

[System.Serializable]
public enum ReplayType
{
    Normal = 0,
    AfterGoal = 1
}

[System.Serializable]
public enum MouseAxis
{
    X = 0,
    Y = 1
}

[System.Serializable]
public enum ScriptType
{
    FPSDisplayer = 0,
    RaceMiniMap = 1
}
