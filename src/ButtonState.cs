/*
 * Button states use the distinct bits 1, 2 and 4, and zero has no name.
 */
using UnityEngine;


public enum ButtonState {
	Up = 1,
	Down = 2,
	Pressed = 4
}
