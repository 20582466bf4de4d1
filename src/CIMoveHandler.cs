/*
 * Lets this GameObject receive IMoveHandler move events, for example those that CBaseInputModule
 * sends. OnMove takes no action.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Runtime.CompilerServices;

[global::System.Serializable]
public class CIMoveHandler : MonoBehaviour, IMoveHandler
{
    public virtual void OnMove(AxisEventData eventData)
    {
    }
    public CIMoveHandler() : 
        base()
    {
    }
}
