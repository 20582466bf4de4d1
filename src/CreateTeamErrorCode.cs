/*
 * Team creation errors use distinct bit values, so several can be combined bitwise.
 */
using UnityEngine;

[System.Serializable]
public enum CreateTeamErrorCode {
	None = 0,
	TagsDontMatch = 1,
	TagWrong = 2,
	TagColorsWrong = 4,
	NameWrong = 8,
	OtherError = 16
}
