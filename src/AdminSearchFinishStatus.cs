/*
 * Lists the states of an admin search, from Null and Searching through to its possible results.
 */
using UnityEngine;


public enum AdminSearchFinishStatus {
	
	Null = 0,
    Searching = 1,
    SearchingFinished = 2,
	OK = 3,
    LoginNotExists = 4,
	WrongTicket = 5,
    ConnectionProblem = 6,
	Error = 7,
}
