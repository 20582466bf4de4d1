using System;
using UnityEngine;

[System.Serializable]
public class TeamNameInfo
{
}
