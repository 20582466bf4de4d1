/*
 * Groups three shirt colors for the low, middle and high levels.
 */
using System;
using UnityEngine;

[Serializable]
public class CShirtColorSet
{
    public Color lowColor;

    public Color middleColor;

    public Color highColor;
}
