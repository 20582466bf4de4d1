/*
 * A serializable record pairing an audio clip with a start time, which defaults to 9999, and a
 * millisecond value.
 */
using System;
using UnityEngine;

[Serializable]
public class ClipStartTimes : object
{
	public ClipStartTimes()
	{
		this.time = 9999.0;
	}

	public AudioClip clip;

	public double time;

	public ulong predictionMsec;
}
