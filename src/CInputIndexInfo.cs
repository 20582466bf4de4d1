/*
 * Same shape as CFinishedIndexInfo: an int index plus an equal flag.
 */
using System;

[Serializable]
public class CInputIndexInfo
{
    public int index;

    public bool equal;
}
