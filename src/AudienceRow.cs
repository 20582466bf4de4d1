/*
 * Prepares each child quad in order, resetting AudienceQuad.counter before the first one.
 */
using System;
using UnityEngine;

[Serializable]
public class AudienceRow : MonoBehaviour
{
	public virtual void Start()
	{
		bool first = true;
		foreach (Transform child in transform.transform)
		{
			if (first)
			{
				AudienceQuad.counter = 0;
			}
			
			child.GetComponent<AudienceQuad>().PrepareQuad();
			
			first = false;
		}
	}
}
