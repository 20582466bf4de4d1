/*
 * Invite states: Null, Inviting, OK, or the reason the invite failed.
 */
using UnityEngine;


public enum InvitePlayerFinishStatus {
	
	Null = 0,
	Inviting = 1,
	OK = 2,
	LoginNotExists = 3,
	LoginNotActive = 4,
	LoginBanned = 5,
	AlreadyInTeam = 6,
	AlreadyInvited = 7,
	Error = 8,
}
