/*
 * Bot difficulty levels, ordered from Beginner at 0 to Pro at 3.
 */
using UnityEngine;

public enum BotLevel {
	Beginner = 0,
	Normal = 1,
	Hard = 2,
	Pro = 3
}
