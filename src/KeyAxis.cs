/*
 * Two input axes, with Horizontal at zero and Vertical at one.
 */
using UnityEngine;

public enum KeyAxis {
	Horizontal = 0,
	Vertical = 1
}
