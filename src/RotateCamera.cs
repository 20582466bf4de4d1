/*
 * Each frame, orbits this object around aroundPoint about world up by speed times
 * StaticVariables.delta.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class RotateCamera : MonoBehaviour
{
    public float speed;
    public Vector3 aroundPoint;
    public virtual void Update()
    {
        transform.RotateAround(aroundPoint, Vector3.up, speed * StaticVariables.delta);
    }

    public virtual void Main()
    {
    }
}
