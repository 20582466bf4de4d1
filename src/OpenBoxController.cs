/*
 * Declares the result of a box-opening request and the stages of opening a box, each with Null as
 * its zero default.
 */
using UnityEngine;

[System.Serializable]
public enum OpenBoxFinishStatus
    {
        Null = 0,
        Opening = 1,
        OK = 2,
        Error = 3
    }

[System.Serializable]
public enum OpenBoxStage
    {
        Null = 0,
        ReadyToOpen,
        Downloading,
        Opening,
        Win,
        Failed
    }
