/*
 * Holds a reference to an AudioListener; its Update does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioListenerDisabler : MonoBehaviour
{
	public virtual void Update()
	{
	}

	public AudioListener audioListener;
}
