/*
 * Holds only a flag, set in the editor, that marks whether the object sits on the tribunes.
 */
using System;
using UnityEngine;

[Serializable]
public class AdsSwitcher : MonoBehaviour
{
	public bool isOnTribunes;
}
