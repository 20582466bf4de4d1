/*
 * Off-client and outside replays, moves any collider on layer 8 that enters this trigger to
 * target's position.
 */
using System;
using UnityEngine;

[Serializable]
public class PenaltiesPortalBall : MonoBehaviour
{
    public GameObject target;

    public PenaltiesPortalBall()
    {
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (!Network.isClient && !ReplayManager.instance.isPlaying)
            if (other.gameObject.layer == 8)
            {
                other.gameObject.transform.position = target.transform.position;
                // Only a non-kinematic rigidbody has its rotation and velocities cleared, so it
                // arrives at rest. Kinematic or body-less objects keep their rotation.
                if (other.gameObject.GetComponent<Rigidbody>() && !other.gameObject.GetComponent<Rigidbody>().isKinematic)
                {
                    other.gameObject.transform.rotation = Quaternion.identity;
                    other.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
                    other.gameObject.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
                }
            }
    }

    public virtual void Main()
    {
    }
}
