/*
 * Slows the main ball while it touches this collider by dividing its linear and angular velocity
 * on each contact step. This happens only when not running as a network client and outside replay
 * playback.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class SandSlow : MonoBehaviour
{
    public virtual void OnCollisionEnter(Collision collisionInfo)
    {
        // A missing ReplayManager counts as no replay; the colliding object must be ballObjects[0]
        // and must carry a Rigidbody.
        if (!Network.isClient && (!ReplayManager.instance || !ReplayManager.instance.isPlaying) && (collisionInfo.gameObject != null && (Object) collisionInfo.gameObject == (Object) GameManager.instance.ballObjects[0].ballObject && GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>()))
        {
            // If normalFixedDeltaTime were 0.02, the divisor is 1.248, so velocity drops to about
            // 80 percent per step.
            GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>().velocity = GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>().velocity / (62.4f * PredictionManager.instance.normalFixedDeltaTime);
            GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>().angularVelocity = GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>().angularVelocity / (62.4f * PredictionManager.instance.normalFixedDeltaTime);
        }
    }

    public virtual void OnCollisionStay(Collision collisionInfo)
    {
        // Repeating the enter logic on each physics step compounds the slowdown for as long as
        // contact lasts.
        OnCollisionEnter(collisionInfo);
    }

    public virtual void Main()
    {
    }
}
