/*
 * Declares enums for a player's team, the progress of a tag check and the restart states of play.
 * An unset Team defaults to Red, not None, because None is 5.
 */
using UnityEngine;

[System.Serializable]
public enum Team
{
	Red = 0,
	Blue = 1,
	Spec = 2,
	ReplaySpec = 3,
	ReplayAGSpec = 4,
	None = 5
}

[System.Serializable]
public enum TagAvaCheckStatus
{
	Null = 0, 
	Checking = 1, 
	Checked_OK = 2, 
	Checked_NOTOK = 3, 
	Checked_ERROR = 4
}

[System.Serializable]
public enum RealStadiumState
    {
        NormalPlay,
        GoalKickWaiting,
        GoalKick,
        OutWaiting,
        Out,
        CornerWaiting,
        Corner
    }
