/*
 * Replaces the event system's input processing with one step per call. It sends a move event
 * carrying fresh AxisEventData to this module's own GameObject, and any IMoveHandler on that
 * object receives it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;
using System;
using System.Runtime.CompilerServices;

[global::System.Serializable]
public class CBaseInputModule : BaseInputModule
{
    public GameObject targetObject;
    public override void Process()
    {
        // The target is reset to this module's GameObject on every call, so a value set in the
        // inspector is overwritten before use.
        targetObject = gameObject;
        if (!targetObject)
        {
            return;
        }
        ExecuteEvents.Execute<IMoveHandler>(targetObject, new AxisEventData(eventSystem), ExecuteEvents.moveHandler);
    }
    public CBaseInputModule() : 
        base()
    {
    }
}
