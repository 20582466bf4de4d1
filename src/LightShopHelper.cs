/*
 * Keeps the attached Light on only while no GameManager exists, rechecked every frame.
 */
using UnityEngine;
using System;
using UnityScript.Lang;

[Serializable]
public class LightShopHelper : MonoBehaviour
{
	/** @type {Light} **/
	private Light l;
	
	public LightShopHelper() {
	}
	
	public virtual void Awake ()
	{
		l = GetComponent<Light>();
	}
	
	public virtual void Update ()
	{
		if (l)
		{
			if (GameManager.instance)
			{
				l.enabled = false;
			}
			else
			{
				l.enabled = true;
			}
		}
	}
}
