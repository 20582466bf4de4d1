/*
 * Each physics step runs GameManager's collision service unless a replay is playing, then stores
 * isAutoLook as prevIsAutoLook.
 */
using UnityEngine;
using System;
using UnityScript.Lang;

[Serializable]
public class LastScript : MonoBehaviour
{
	
	public LastScript() {
	}
	
	public virtual void FixedUpdate ()
	{
		if ((!ReplayManager.instance.isPlaying))
		{
			GameManager.instance.CollisionService();
		}
		if (GameManager.instance)
		{
			GameManager.instance.prevIsAutoLook = GameManager.instance.isAutoLook;
		}
	}
}
