using System;
using UnityEngine;

/// <summary>
/// The name a team shows on the HUD; isRealTag when it is the players' shared team tag (not the
/// plain "Red"/"Blue").
/// </summary>
[System.Serializable]
public class TeamNameInfo
{
	public string name = string.Empty;

	public bool isRealTag;
}
