/*
 * Plays an asphalt hit sound, scaled by ball speed, when a ball's trigger enters this collider,
 * except during replay playback.
 */
using System;
using UnityEngine;

[Serializable]
public class AsphaltFloorHit : MonoBehaviour
{
	public void OnTriggerEnter(Collider other)
	{
		if (!ReplayManager.instance || !ReplayManager.instance.isPlaying)
		{
			for (int i = 0; i < GameManager.instance.currentBallsCount; i++)
			{
				if (other.gameObject == (GameManager.instance.ballObjects[i].ballObject.GetComponent("Ball") as Ball).ballTrigger)
				{
					// Volume is speed divided by 10, minus 0.2, floored at 0 and capped at 1. A
					// ball at 5 gives 0.3, a ball at 15 gives 1, and a ball below 2 plays nothing.
					float volume = GameManager.instance.ballObjects[i].ballObject.GetComponent<Rigidbody>().velocity.magnitude / 10f;
					if (volume >= 0.2f)
					{
						volume -= 0.2f;
					}
					else
					{
						volume = 0;
					}
					if (volume > 1f)
					{
						volume = 1f;
					}
					if (volume > 0)
					{
						StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.asphaltHit, other.gameObject.transform.position, volume));
						if (Network.isServer)
						{
							// The server also sends the sound to the other peers.
							NetworkManager.instance.networkView2.RPC("U", RPCMode.Others, new object[] { 11, other.gameObject.transform.position, volume });
						}
					}
					break;
				}
			}
		}
	}
}
