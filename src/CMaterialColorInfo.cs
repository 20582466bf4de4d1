/*
 * Pairs one color with a set of materials as serializable data.
 */
using System;
using UnityEngine;

[Serializable]
public class CMaterialColorInfo
{
	public Color color;

	public Material[] materials;
}
