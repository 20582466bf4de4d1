/*
 * Match phases None, Warmup, Play and Countdown, numbered zero to three.
 */
using UnityEngine;


public enum GameStatus {
	
    None = 0,
    Warmup = 1,
    Play = 2,
    Countdown = 3
}
