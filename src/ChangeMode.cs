/*
 * Selects which text is being changed: nick, tag, team name or TagInv.
 */
using UnityEngine;

public enum ChangeMode {
	Nick = 0,
	Tag = 1,
	TeamName = 2,
	TagInv = 3
}
