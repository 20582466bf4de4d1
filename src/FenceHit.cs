/*
 * Plays a fence-hit sound when a ball's trigger object leaves this trigger, taking the volume from
 * the ball's speed. Nothing plays while a replay is running.
 */
using System;
using UnityEngine;

[System.Serializable]
public class FenceHit : MonoBehaviour
{
	public virtual void OnTriggerExit(Collider other)
	{
		if ((GameManager.instance) 
			&& ((!ReplayManager.instance) || (!ReplayManager.instance.isPlaying)))
		{
			for(int player = 0; player < GameManager.instance.currentBallsCount; player++)
			{
				if(other.gameObject == (GameManager.instance.ballObjects[player].ballObject.GetComponent("Ball") as Ball).ballTrigger)
				{
					float sound;
					sound = default(float);
					// Volume is speed / 10 minus 0.2, clamped to 0..1. A speed of 5 gives 0.3, a
					// speed of 1 gives silence, and a speed of 15 gives 1.
					sound = GameManager.instance.ballObjects[player].ballObject.GetComponent<Rigidbody>().velocity.magnitude / 10;
					if(!(sound >= 0.2f))
						sound = 0;
					else
						sound -= 0.2f;

					if(!(sound <= 1f))
						sound = 1;
					if(sound > 0)
					{
						StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.soundFenceHit, other.gameObject.transform.position, sound));
						// The server also sends the position and volume to the other peers through
						// RPC "U" with code 2.
						if(Network.isServer)
							NetworkManager.instance.networkView2.RPC("U", RPCMode.Others, 2, other.gameObject.transform.position, sound);
					}
				}
			}
		}
	}
}
