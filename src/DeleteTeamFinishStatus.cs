/*
 * Team deletion states: Null, Deleting, then OK or Error.
 */
using UnityEngine;


public enum DeleteTeamFinishStatus {
	
	Null = 0,
    Deleting = 1,
    OK = 2,
	Error = 3,
}
