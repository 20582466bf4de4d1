/*
 * Plays a ground-hit sound when a current ball's trigger collider enters this trigger, unless a
 * replay is playing, and on the server repeats it to the other peers through RPC "U" with code 18.
 * Unlike the net-hit sound, the volume comes from the ball's current Rigidbody velocity.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;

[Serializable]
public class GroundHit : MonoBehaviour
{
    public virtual void OnTriggerEnter (Collider other)
    {
        if (GameManager.instance)
            if (!ReplayManager.instance || !ReplayManager.instance.isPlaying)
                for (int i2 = 0; i2 < GameManager.instance.currentBallsCount; i2++)
                    if (other.gameObject == (GameManager.instance.ballObjects[i2].ballObject.GetComponent("Ball") as Ball).ballTrigger)
                    {
                        float soundPow;
                        // Volume is speed/10 minus 0.2, clamped to 0..1: speed 4 gives about 0.2,
                        // while speed 2 or less gives 0 and no sound.
                        soundPow = GameManager.instance.ballObjects[i2].ballObject.GetComponent<Rigidbody>().velocity.magnitude / 10;
                        soundPow = (soundPow >= 0.2f)
                                            ? soundPow - 0.2f
                                            : 0;
                        soundPow = (soundPow <= 1) ? soundPow : 1;
                        if (soundPow > 0)
                        {
                            StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.soundGroundHit, other.gameObject.transform.position, soundPow));
                            if (Network.isServer)
                                NetworkManager.instance.networkView2.RPC("U", RPCMode.Others, 18, other.gameObject.transform.position, soundPow);
                        }
                        // Only the first matching ball is handled.
                        break;
                    }
    }
} // class GroundHit
