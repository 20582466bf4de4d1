/*
 * Login attempt states: Null, Logging, OK, or a specific failure reason.
 */
using UnityEngine;


public enum LoginFinishStatus {
	
	Null = 0,
    Logging = 1,
    OK = 2,
    LoginNotExists = 3,
    LoginNotActive = 4,
	LoginBanned = 5,
	WrongTicket = 6,
    ConnectionProblem = 7,
	Error = 8
}
