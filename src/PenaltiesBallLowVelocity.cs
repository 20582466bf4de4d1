/*
 * Off-client and outside replays, puts the first ball back on the fixed spot (0, 0.3, 25.37) once
 * it has come to rest anywhere else.
 */
using System;
using UnityEngine;

[Serializable]
public class PenaltiesBallLowVelocity : MonoBehaviour
{
    public PenaltiesBallLowVelocity()
    {
    }

    public virtual void FixedUpdate()
    {
        if (!Network.isClient && !ReplayManager.instance.isPlaying && GameManager.instance.ballObjects[0].ballObject &&
            GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>())
        {
            var speed = GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>().velocity.magnitude;
            var angularSpeed = GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>().angularVelocity
                .magnitude;
            // The ball counts as at the spot within 0.5 units, so resting close to it never
            // triggers a reset.
            var atSpot = Vector3.Distance(new Vector3(0, 0.3f, 25.37f), GameManager.instance.ballObjects[0].ballObject.transform.position) <= 0.5f;
            var isMoving = speed > 0.5f;
            var isSpinning = angularSpeed > 0.8f;
            // A reset needs all three conditions: off the spot, speed at most 0.5 and angular
            // speed at most 0.8. For example, a ball rolling at 0.3 with spin 1.0 away from the
            // spot is left alone until its spin falls to 0.8.
            if (!atSpot)
                if (!isMoving)
                    if (!isSpinning)
                    {
                        GameManager.instance.ballObjects[0].ballObject.transform.position = new Vector3(0, 0.3f, 25.37f);
                        GameManager.instance.ballObjects[0].ballObject.transform.rotation = Quaternion.identity;
                        GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
                        GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
                    }
        }
    }

    public virtual void Main()
    {
    }
}
