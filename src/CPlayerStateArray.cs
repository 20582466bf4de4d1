/*
 * Preallocates PredictionManager.instance.maxStates player states and constructs each one, so
 * PredictionManager.instance must already exist when this runs.
 */
using System;

[Serializable]
public class CPlayerStateArray
{
    public CPlayerState[] playerStates;

    public CPlayerStateArray()
    {
        playerStates = new CPlayerState[PredictionManager.instance.maxStates];
        for (var i = 0; i < playerStates.Length; i++)
        {
            playerStates[i] = new CPlayerState();
        }
    }
}
