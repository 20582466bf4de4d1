/*
 * Reacts when a ball leaves this metal object's trigger, except during replay playback. The ball's
 * speed drives controller vibration for the goal-frame metals and the volume of a metal-hit sound,
 * which the server also sends to the other clients through RPC "U".
 */
using System;
using UnityEngine;

[Serializable]
public class MetalHit : MonoBehaviour
{
    public MetalHit()
    {
    }

    public virtual void OnTriggerExit(Collider other)
    {
        if ((bool)GameManager.instance && (!ReplayManager.instance || !ReplayManager.instance.isPlaying))
        {
            // Finds which ball left by comparing the exiting object with each active ball's
            // trigger object.
            for (int i = 0; i < GameManager.instance.currentBallsCount; i++)
            {
                if (other.gameObject == (GameManager.instance.ballObjects[i].ballObject.GetComponent("Ball") as Ball).ballTrigger)
                {
                    float magnitude = GameManager.instance.ballObjects[i].ballObject.GetComponent<Rigidbody>().velocity.magnitude;
                    magnitude /= 10f;
                    // Speed is divided by 10; vibration is that value minus 0.35, clamped to 0..2,
                    // and volume is the value minus 0.2, clamped to 0..1. For example, 15 units/s
                    // gives 1.5, vibration 1.15 and volume 1, while 3 units/s gives vibration 0
                    // and volume 0.1.
                    float vibrationStrength = Mathf.Min(Mathf.Max(0, magnitude - 0.35f), 2f);
                    if (gameObject == GameManager.instance.goalMetalRed || gameObject == GameManager.instance.goalMetalBlue)
                    {
                        // The second argument is true for the red goal metal and false for the
                        // blue one.
                        GameManager.instance.SetVibrationStrength(vibrationStrength, gameObject == GameManager.instance.goalMetalRed);
                    }
                    magnitude = (!(magnitude >= 0.2f)) ? 0 : (magnitude - 0.2f);
                    magnitude = ((!(magnitude <= 1f)) ? 1f : magnitude);
                    if (magnitude > 0)
                    {
                        StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.soundMetalHit, other.gameObject.transform.position, magnitude));
                        if (Network.isServer)
                        {
                            NetworkManager.instance.networkView2.RPC("U", RPCMode.Others, 0, other.gameObject.transform.position, magnitude);
                        }
                    }
                    // Only the first matching ball is handled.
                    break;
                }
            }
        }
    }

    public virtual void Main()
    {
    }
}
