/*
 * Serializable record pairing an integer index, set to -1 by default, with a float time.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Boo.Lang;
using UnityScript;
using UnityScript.Lang;

[Serializable]
public class CGoalTime
{
	public int index = -1;
	public float time = 0.0f;

	public CGoalTime()
	{
		this.index = -1;		
	}
}
