/*
 * Moves the camera sideways along its local x axis in a sine wave each LateUpdate, leaving local y
 * and z as they are. It completes speed cycles per second with an amplitude of maxDistance.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

[global::System.Serializable]
public class CameraStereoTest : MonoBehaviour
{
    private bool leftEye;
    private float distance;
    private bool firstTime;
    private Vector3 baseLocalPosition;
    private float helper;
    public float speed;
    public float maxDistance;
    public virtual void LateUpdate()
    {
        if (firstTime)
        {
            baseLocalPosition = transform.localPosition;
        }
        firstTime = false;
        // Only the fractional part of helper goes into the sine, mapped onto 0 to 2π, so one unit
        // of helper is one full swing. For example, helper 1.25 gives sin(π/2) = 1, so x is set to
        // maxDistance, 0.01 by default.
        helper += speed * Time.deltaTime;
        float distance = (Mathf.Sin(((helper - ((int)(helper))) * 3.14159274f) * 2)) * maxDistance;
        Vector3 pos = transform.localPosition;
        pos.x = distance;
        transform.localPosition = pos;
    }
    public virtual void Main()
    {
    }
    public CameraStereoTest() : 
        base()
    {
        firstTime = true;
        speed = 3;
        maxDistance = 0.01f;
    }
}
