/*
 * Serializable record of one player's input sample, stamped with msec, including kick powers and a
 * ballPosition for each ball slot.
 */
using System;
using UnityEngine;

[Serializable]
public class CInputState
{
    public int inputHorizontal;

    public int inputVertical;

    public float rotationY;

    public ButtonState inputJump;

    public bool inputBoost;

    public float kickPower;

    public float kickCurvePower;

    public bool oldShift;

    public bool kickWasHere;

    public Vector3[] ballPosition;

    public bool usePlayerPosition;

    public Vector3 playerPosition;

    public ulong msec;

    public CInputState()
    {
        // Sized by ballObjectsMax so ballPosition can be indexed by ball slot from construction.
        ballPosition = new Vector3[StaticVariables.ballObjectsMax];
    }
}
