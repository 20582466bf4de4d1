/*
 * A serializable snapshot of one ball's physics and touch data, stamped with msec and a done flag.
 * It holds data only and has no behaviour.
 */
using System;
using UnityEngine;

[Serializable]
public class CBallStateHelper
{
    public Vector3 position;

    public Quaternion rotation;

    public Vector3 velocity;

    public Vector3 angularVelocity;

    public Vector3 curveVelocity;

    public int lastTouchIndex;

    public int prevLastTouchIndex;

    public float prevLastTouchTime;

    public bool localKickThisFrame;

    public int ballCollisionPlayerIndex;

    public ulong msec;

    public bool done;
}
