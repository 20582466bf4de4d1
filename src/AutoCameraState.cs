/*
 * Numbered states of an automatic camera, starting with Start at zero.
 */
using UnityEngine;


public enum AutoCameraState {
	Start = 0,
	AfterFirstTouch = 1,
	Follow = 2,
	Other = 3
}
