/*
 * Two crowd sound levels, with Normal at zero and Excited at one.
 */
using UnityEngine;

public enum CrowdSoundStatus {
	Normal = 0,
	Excited = 1
}
