/*
 * On a dedicated server, destroys every child object of this one when it awakes.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DedicatedHelperRemoveChilds : MonoBehaviour
{
	public virtual void Awake()
	{
		if (GlobalManager.instance.isDedicated) 
		{
			for (int i = 0; i < this.transform.childCount; i++) 
			{
				UnityEngine.Object.Destroy(this.transform.GetChild(i).gameObject);
			}
		}
	}
}
