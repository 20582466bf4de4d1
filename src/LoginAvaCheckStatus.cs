/*
 * Check states: Null and Checking, then an OK, NOTOK or ERROR result.
 */
using UnityEngine;


public enum LoginAvaCheckStatus {
	
	Null = 0,
	Checking = 1,
	Checked_OK = 2,
	Checked_NOTOK = 3,
    Checked_ERROR = 4,
}
