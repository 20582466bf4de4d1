/*
 * Time of day values. OldReplay sits at 200, well apart from Night and Day.
 */
using UnityEngine;

public enum DayTime {
	Night = 0,
	Day = 1,
	OldReplay = 200,
}
