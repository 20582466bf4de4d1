/*
 * Session login states, including Guest, Logged, Checking and TryAgain.
 */
using UnityEngine;


public enum LoginStatus {
	
	Null = 0,
    Guest = 1,
    Logged = 2,
    Checking = 3,
    TryAgain = 4,
}
