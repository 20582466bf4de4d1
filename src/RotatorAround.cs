/*
 * Orbits its object each frame around either a fixed point and axis or another transform's
 * position and right axis. It uses the same pause-aware and replay-aware time step as Rotator.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class RotatorAround : MonoBehaviour
{
    public Vector3 axis;
    public float speed;
    public Vector3 aroundPoint;
    public Transform rotateAroundObject;
    public bool rotateOnPause;
    private Transform cacheTransform;
    public virtual void Awake()
    {
        cacheTransform = transform;
    }

    public virtual void Update()
    {
        var unscaledDeltaTimeOrPause = StaticVariables.UnscaledDeltaTimeOrPause();
        if (rotateOnPause)
        {
            // rotateOnPause switches to StaticVariables.delta and skips the replay checks below.
            unscaledDeltaTimeOrPause = StaticVariables.delta;
        }
        if (!rotateOnPause && ReplayManager.instance.isPlaying)
        {
            if (ReplayManager.instance.isPaused || GameManager.instance.isPaused)
            {
                unscaledDeltaTimeOrPause = 0;
            }
            else
            {
                // Replay speed scales the step, so a playingSpeed of 0.5 halves the orbit rate.
                unscaledDeltaTimeOrPause *= ReplayManager.instance.playingSpeed;
            }
        }

        // An assigned rotateAroundObject overrides both aroundPoint and axis; its right vector is
        // read each frame, so the orbit follows its orientation.
        if (rotateAroundObject)
        {
            cacheTransform.RotateAround(rotateAroundObject.position, rotateAroundObject.transform.right, speed * unscaledDeltaTimeOrPause);
        }
        else
        {
            cacheTransform.RotateAround(aroundPoint, axis, speed * unscaledDeltaTimeOrPause);
        }
    }

    public virtual void Main()
    {
    }
}
