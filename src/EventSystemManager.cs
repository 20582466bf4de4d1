/*
 * Registers as an IMoveHandler for UI navigation events. All three handlers have empty bodies.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[System.Serializable]
public class EventSystemManager : MonoBehaviour, IMoveHandler
{
	public virtual void OnMove(AxisEventData eventData)
	{
	}

	public virtual void OnGUI()
	{
	}
	
	public virtual void Update()
	{
	}
}
