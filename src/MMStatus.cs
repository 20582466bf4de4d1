/*
 * MMStatus steps from Started through Search and connecting, ending in success or failure.
 */
using UnityEngine;


public enum MMStatus
{
	NULL = 0,
	Started = 1,
	Search = 2,
	StartConnecting = 3,
	Connecting = 4,
	ConnectionOK = 5,
	ConnectionFailed = 6
}
