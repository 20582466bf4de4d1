/*
 * LateUpdate runs after the parent has moved, then places this object at world x and z zero, at
 * the parent's world height plus positionYOffset.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectPosition : MonoBehaviour
{
    public float positionYOffset;
    public bool hackY;
    [NonSerialized] public Vector3 position;
    public ObjectPosition()
    {
    }

    public virtual void LateUpdate()
    {
        position.y = transform.parent.TransformPoint(Vector3.zero).y;
        // With hackY the height snaps to 0 when the parent is at or above -1000, and to -10000
        // otherwise.
        if (hackY)
            if (position.y >= -1000)
                position.y = 0;
            else
                position.y = -10000;
        position = new Vector3(0, position.y + positionYOffset, 0);
        transform.position = position;
        var parentDirectionY = transform.parent.TransformDirection(Vector3.zero).y;
        var rotation = transform.rotation;
        rotation.y = parentDirectionY;
        transform.rotation = rotation;
    }

    public virtual void Main()
    {
    }
}
