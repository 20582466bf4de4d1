/*
 * Spins its object about its local axes each frame at per-axis speeds. The time step it uses can
 * freeze or speed up with replay playback.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class Rotator : MonoBehaviour
{
    public float rotationSpeedX;
    public float rotationSpeedY;
    public float rotationSpeedZ;
    public bool rotateOnPause;
    private Transform cacheTransform;
    public virtual void Awake()
    {
        // Cached once so Update does not read the transform property every frame.
        cacheTransform = transform;
    }

    public virtual void Update()
    {
        var unscaledDeltaTimeOrPause = StaticVariables.UnscaledDeltaTimeOrPause();
        if (rotateOnPause)
        {
            // With rotateOnPause the object uses StaticVariables.delta and ignores replay pause
            // and replay speed.
            unscaledDeltaTimeOrPause = StaticVariables.delta;
        }
        if (!rotateOnPause && ReplayManager.instance.isPlaying)
        {
            if (ReplayManager.instance.isPaused || GameManager.instance.isPaused)
            {
                // During replay playback, a pause from either manager stops rotation; otherwise a
                // playingSpeed of 2 doubles the step.
                unscaledDeltaTimeOrPause = 0;
            }
            else
            {
                unscaledDeltaTimeOrPause *= ReplayManager.instance.playingSpeed;
            }
        }
        cacheTransform.Rotate(new Vector3(rotationSpeedX * unscaledDeltaTimeOrPause, rotationSpeedY * unscaledDeltaTimeOrPause, rotationSpeedZ * unscaledDeltaTimeOrPause));
    }

    public virtual void Main()
    {
    }
}
