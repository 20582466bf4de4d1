using System;

/// <summary>
/// A float kept by reference in a UnityScript Array (e.g. a ban's remaining time).
/// </summary>
[System.Serializable]
public class CFloat
{
	public float value;

	public CFloat(float value)
	{
		this.value = value;
	}
}
