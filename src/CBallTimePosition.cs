/*
 * Holds one serializable sample pairing a double timestamp with a position.
 */
using UnityEngine;
[System.Serializable]
public class CBallTimePosition
{
public double timestamp;
public Vector3 position;
}
