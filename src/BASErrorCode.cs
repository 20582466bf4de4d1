/*
 * Error codes in which None, OK, Ok, NoError and Null all share the value zero.
 */
using UnityEngine;

[System.Serializable]
public enum BASErrorCode {
	None = 0, OK = None, Ok = None, NoError = None, Null = None, // no error
	WWWFail = 1
}
