/*
 * Plays a metal-hit sound scaled by the ball's speed when any active ball's trigger enters, and on
 * the server also sends the sound to the other peers.
 */
using UnityEngine;

[System.Serializable]
public class BasketHit : MonoBehaviour
{
	public BasketHit()
	{
	}
	
	public virtual void OnTriggerEnter (Collider other)
	{
		if ((ReplayManager.instance == null) || !ReplayManager.instance.isPlaying)
		{
			for (var i = 0; i < GameManager.instance.currentBallsCount; i ++)
			{
				if (other.gameObject == (GameManager.instance.ballObjects[i].ballObject.GetComponent("Ball") as Ball).ballTrigger)
				{
					// Volume is speed/10 minus 0.1, set to 0 when speed/10 is below 0.1, and
					// capped at 1. For example, speed 5 gives 0.4, speed 0.8 gives 0 and speed 15
					// gives 1. Silent hits play and send nothing.
					var vol = 0.0f;
					vol = GameManager.instance.ballObjects[i].ballObject.GetComponent<Rigidbody>().velocity.magnitude / 10.0f;
					if (vol < 0.1f) vol = 0;
						else vol -= 0.1f;
					if (vol > 1) vol = 1;
					if (vol > 0)
					{
						StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.soundMetalHit, other.gameObject.transform.position, vol));
						if (Network.isServer)
							NetworkManager.instance.networkView2.RPC("U", RPCMode.Others, 0, other.gameObject.transform.position, vol);
					}
				}
			}
		}
	}
}
