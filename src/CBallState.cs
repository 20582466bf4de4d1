/*
 * Holds one CBallStateHelper per ball slot. The array is sized by StaticVariables.ballObjectsMax
 * and every slot is constructed, so none starts null.
 */
using System;

[Serializable]
public class CBallState
{
    public CBallStateHelper[] ballStateHelper;

    public CBallState()
    {
        ballStateHelper = new CBallStateHelper[StaticVariables.ballObjectsMax];
        for (var i = 0; i < ballStateHelper.Length; i++)
        {
            ballStateHelper[i] = new CBallStateHelper();
        }
    }
}
