/*
 * Fixed-size buffer of input states sized by
 * PredictionManager.instance.serverPlayerInputMaxStates, with every slot constructed up front.
 * validStates and minusIndexCounter both start at zero.
 */
using System;

[Serializable]
public class CServerPlayerInputStateArray
{
    public CInputState[] inputStates;

    public int validStates;

    public int minusIndexCounter;

    public CServerPlayerInputStateArray()
    {
        inputStates = new CInputState[PredictionManager.instance.serverPlayerInputMaxStates];
        for (var i = 0; i < inputStates.Length; i++)
        {
            inputStates[i] = new CInputState();
        }

        validStates = 0;
        minusIndexCounter = 0;
    }
}
