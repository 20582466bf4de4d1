/*
 * Team creation states: Null, Creating, then OK or a specific failure.
 */
using UnityEngine;


public enum CreateTeamFinishStatus {
	
	Null = 0,
    Creating = 1,
    OK = 2,
    TagInUse = 3,
    TooManyTeams = 4,
	Error = 5,
}
