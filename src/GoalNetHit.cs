/*
 * Plays a net-hit sound when one of the current balls' trigger colliders enters this trigger,
 * unless a replay is playing. Volume is scaled from the ball's prevVelocity, and on the server the
 * same sound is forwarded to the other peers through RPC "U" with code 17.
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
public class GoalNetHit : MonoBehaviour
{
    public virtual void OnTriggerEnter (Collider other)
    {
        if (GameManager.instance)
            if (!ReplayManager.instance || !ReplayManager.instance.isPlaying)
                for (int i2 = 0; i2 < GameManager.instance.currentBallsCount; i2++)
                    if (other.gameObject == (GameManager.instance.ballObjects[i2].ballObject.GetComponent("Ball") as Ball).ballTrigger)
                    {
                        float soundPow;
                        // Volume is speed/10 minus 0.2, clamped to 0..1: speed 7 gives 0.5, speed
                        // 1 gives 0 and no sound, and speed 15 is capped at 1.
                        soundPow = GameManager.instance.ballObjects[i2].ballObject.GetComponent<Ball>().prevVelocity.magnitude / 10;
                        soundPow = (soundPow >= 0.2f)
                                            ? soundPow - 0.2f
                                            : 0;
                        soundPow = (soundPow <= 1) ? soundPow : 1;
                        if (soundPow > 0)
                        {
                            StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.soundGoalNetHit, other.gameObject.transform.position, soundPow));
                            if (Network.isServer)
                                NetworkManager.instance.networkView2.RPC("U", RPCMode.Others, 17, other.gameObject.transform.position, soundPow);
                        }
                        // Only the first matching ball is handled.
                        break;
                    }
    }
} // class GoalNetHit
