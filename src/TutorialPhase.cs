/*
 * Numbers the tutorial phases 0 to 8, with ASDW first and Finished last.
 */
using UnityEngine;

[System.Serializable]
public enum TutorialPhase
{
    ASDW,
    Jump,
    Sprint,
    Kick,
    LowKick,
    CurveKick,
    VerticalKick,
    SwitchKick,
    Finished
}
