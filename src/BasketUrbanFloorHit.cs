/*
 * Plays a hit sound when a ball's trigger enters this floor trigger, with a loudness that follows
 * the ball's speed. The server also relays the sound to the other peers through the "U" RPC.
 * Nothing happens during replay playback or without a GameManager. Each of the first
 * currentBallsCount balls is compared with the entering collider.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

[global::System.Serializable]
public class BasketUrbanFloorHit : MonoBehaviour
{
    public virtual void OnTriggerEnter(Collider other)
    {
        if (GameManager.instance)
        {
            if (!ReplayManager.instance || !ReplayManager.instance.isPlaying)
            {
                int i;
                for (i = 0; i < GameManager.instance.currentBallsCount; i++)
                {
                    if (other.gameObject == (GameManager.instance.ballObjects[i].ballObject.GetComponent("Ball") as Ball).ballTrigger)
                    {
                        float f;
                        f = default(float);
                        // The volume is the speed divided by 10, with 0.2 taken off and the result
                        // clamped to 0..1. For example, a speed of 7 gives 0.5, a speed of 1 gives
                        // 0, and a speed of 15 gives 1. Slow touches therefore make no sound.
                        f = ((GameManager.instance.ballObjects[i].ballObject.GetComponent<Rigidbody>().velocity).magnitude / 10);
                        if (f >= 0.2f)
                        {
                            f -= 0.2f;
                        }
                        else
                        {
                            f = 0;
                        }
                        if (f > 1)
                        {
                            f = 1;
                        }
                        if (f > 0)
                        {
                            StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.soundBasketballHit, other.gameObject.transform.position, f));
                            // Only the server sends the RPC. Clients play the sound locally, and
                            // other peers receive the same position and volume through "U".
                            if (Network.isServer)
                            {
                                NetworkManager.instance.networkView2.RPC("U", RPCMode.Others, new object[]{ 12, other.gameObject.transform.position, f});
                            }
                        }
                    }
                }
            }
        }
    }
    public virtual void Main()
    {
    }
    public BasketUrbanFloorHit() : 
        base()
    {
    }
}
