/*
 * Serializable pair of an int index and an equal flag.
 */
using System;

[Serializable]
public class CFinishedIndexInfo
{
    public int index;

    public bool equal;
}
