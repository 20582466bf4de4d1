/*
 * Game actions numbered contiguously from 0 to 17, so each one can index an array of 18 slots.
 */
using UnityEngine;

public enum Keys {
	MoveLeft = 0,
	MoveRight = 1,
	MoveForward = 2,
	MoveBack = 3,
	Jump = 4,
	Kick = 5,
	VerticalKick = 6,
	CurveLeft = 7,
	CurveRight = 8,
	Sprint = 9,
	KickCancel = 10,
	Pause = 11,
	ShowNames = 12,
	HideEffects = 13,
	Chat = 14,
	TeamChat = 15,
	ShowMenu = 16,
	Emotion = 17
	}
