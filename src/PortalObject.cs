/*
 * Teleports whatever enters this trigger to target's position and plays the teleport sound at the
 * object and at this portal. On the server it also sends two U RPCs carrying those positions to
 * the other peers.
 */
using System;
using UnityEngine;

[Serializable]
public class PortalObject : MonoBehaviour
{
    public GameObject target;
    public bool velocityZero;
    public PortalObject()
    {
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        // During a replay only layer-10 objects pass this check; otherwise every entering object
        // does.
        if (!ReplayManager.instance.isPlaying || other.gameObject.layer == 10)
        {
            if (other.gameObject.layer == 12)
            {
                // For layer 12, the HeroSimpleCollider's heroObject is moved rather than the
                // collider's own object.
                var heroObject = (other.gameObject.GetComponent("HeroSimpleCollider") as HeroSimpleCollider).heroObject;
                heroObject.transform.position = target.transform.position;
            }
            else
            {
                other.gameObject.transform.position = target.transform.position;
            }

            // For other layers this position is read after the move, so the sound plays at the
            // target rather than where the object entered.
            StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.soundTeleport, other.gameObject.transform.position, 1f));
            StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.soundTeleport, gameObject.transform.position, 1f));
            if (Network.isServer)
            {
                NetworkManager.instance.networkView2.RPC("U", RPCMode.Others, 4, other.gameObject.transform.position, 1f);
                NetworkManager.instance.networkView2.RPC("U", RPCMode.Others, 4, gameObject.transform.position, 1f);
            }
        }
    }

    public virtual void Main()
    {
    }
}
