/*
 * Overrides standalone UI input processing to handle only navigation. Each call sends a move event
 * to the selected object, and a submit event only when the move event was not used. This override
 * does no pointer processing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Runtime.CompilerServices;

[global::System.Serializable]
public class CStandaloneInputModule : StandaloneInputModule
{
    private bool AllowMoveEventProcessing(float time)
    {
        return true;
    }
    public override void Process()
    {
        if (!SendMoveEventToSelectedObject())
            SendSubmitEventToSelectedObject();
        return;
    }
    public CStandaloneInputModule() : 
        base()
    {
    }
}
