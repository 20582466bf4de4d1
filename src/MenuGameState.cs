/*
 * Menu states, with Main at zero and Disconnected at one.
 */
using UnityEngine;

public enum MenuGameState {
	Main = 0,
	Disconnected = 1
}
