/*
 * Sets the attached camera's viewport rectangle from cameraRect when the object wakes, before the
 * camera first renders.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

[global::System.Serializable]
public class CameraShirtsPreview : MonoBehaviour
{
    public Rect cameraRect;
    public virtual void Awake()
    {
        // Camera.rect uses normalized viewport coordinates, so cameraRect values are fractions of
        // the screen from 0 to 1.
        GetComponent<Camera>().rect = cameraRect;
    }
    public virtual void Main()
    {
    }
    public CameraShirtsPreview() : 
        base()
    {
    }
}
