/*
 * Holds a snapshot of the game at one timestamp: position, rotation and linear, angular and curve
 * velocity for each ball slot, one record per player slot, and last-touch tracking. The
 * constructor sizes every ball array to StaticVariables.ballObjectsMax and fills the player array
 * with new CHeroPlayer objects, so no player entry is null once construction ends.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class CState
{
    public double timestamp;
    public Vector3[] ballPosition;
    public Quaternion[] ballRotation;
    public Vector3[] ballVelocity;
    public Vector3[] ballAngularVelocity;
    public Vector3[] ballCurveVelocity;
    public int lastTouchIndex;
    public int prevLastTouchIndex;
    public float prevLastTouchTime;
    public CHeroPlayer[] players;

    public CState()
    {
        players = new CHeroPlayer[StaticVariables.maxPlayersMax];
        for (int i = 0; i < Extensions.get_length(players); i++)
        {
            players[i] = new CHeroPlayer();
        }
        ballPosition = new Vector3[StaticVariables.ballObjectsMax];
        ballRotation = new Quaternion[StaticVariables.ballObjectsMax];
        ballVelocity = new Vector3[StaticVariables.ballObjectsMax];
        ballAngularVelocity = new Vector3[StaticVariables.ballObjectsMax];
        ballCurveVelocity = new Vector3[StaticVariables.ballObjectsMax];
    }
}
