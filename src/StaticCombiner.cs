/*
 * Each time this object is enabled, waits one frame and then static-batches the meshes under this
 * object.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class StaticCombiner : MonoBehaviour
{
	public virtual void OnEnable()
	{
		StartCoroutine(Combine());
	}
	
	public virtual IEnumerator Combine()
	{
		yield return null;
		StaticBatchingUtility.Combine(this.gameObject);
		Debug.Log("==================== Combine");
	}
}
