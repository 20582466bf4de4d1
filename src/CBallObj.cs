using System;
using UnityEngine;

/// <summary>
/// One ball of the match (GameManager keeps ballObjectsMax of them) with its cached components.
/// </summary>
[System.Serializable]
public class CBallObj
{
	public GameObject ballObject;

	public Transform ballObjectTransform;

	public Rigidbody ballObjectRigidbody;

	public Ball ballObjectBallComponent;
}
