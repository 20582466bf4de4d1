using System;
using UnityEngine;

/// <summary>
/// A hero model of the pool GameManager hands out to the players; isUsed while a player has it.
/// </summary>
[System.Serializable]
public class CModelObject
{
	public GameObject heroModelObject;

	public bool isUsed;
}
