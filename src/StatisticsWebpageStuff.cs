/*
 * Declares enums for an IP's likely kind, a result tab and a player's account status, each
 * defaulting to its first member.
 */
using UnityEngine;

[System.Serializable]
public enum ResultIpType
{
	Unknown,
	ProbablyNonStatic,
	ProbablyStatic
}

[System.Serializable]
public enum ResultTabType
{
    None,
    Player,
    Team,
    PlayerList,
    BanList
}

[System.Serializable]
public enum ResultPlayerStatus
{
	Active,
	Banned,
	Confirmation,
	Muted
}
