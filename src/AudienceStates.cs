/*
 * Audience poses, plus the transitions between seated and standing poses.
 */
using UnityEngine;


public enum AudienceStates {
	Null = 0,
	SeatNormal = 1,
	SeatSilence = 2,
	StandNormal = 3,
	StandEuphoria = 4,
	SeatToStand = 5,
	StandToSeat = 6
}
