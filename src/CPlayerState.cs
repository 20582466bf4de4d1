/*
 * Serializable snapshot of one player's movement, jump, kick-hold, boost and switch-kick timers,
 * stamped with msec and a done flag; it only holds data.
 */
using System;
using UnityEngine;

[Serializable]
public class CPlayerState
{
    public Vector3 position;

    public Vector3 velocity;

    public float speedHorizontal;

    public float speedVertical;

    public bool canJump;

    public bool canIncreaseJump;

    public float jumpStartY;

    public bool isKickPowerHold;

    public float kickPowerHoldTimer;

    public float kickPowerHoldPower;

    public float kickPowerHoldCurvePower;

    public float boostTimer;

    public float switchKickTimer;

    public ulong msec;

    public bool done;
}
