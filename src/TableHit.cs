// DON'T RENAME THIS CLASS!!!
using UnityEngine;

public class TableHit : MonoBehaviour {

	/// <summary>
	/// Reacts only to the trigger of ball 0; other balls passing through make no sound here.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		
		if(GameManager.instance) {
			
			// Skipped while a replay plays. It runs normally when no ReplayManager exists.
			if(!ReplayManager.instance || !ReplayManager.instance.isPlaying) {
				
				// ball collider
				if(other.gameObject == (GameManager.instance.ballObjects[0].ballObject.GetComponent("Ball") as Ball).ballTrigger) {
					
					float volume = 0;
					
					// Volume is speed divided by ten, minus 0.2, capped at 1. A speed of 7 gives
					// 0.5, while a speed of 2 or less gives 0 and no sound.
					volume = GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>().velocity.magnitude / 10;
					
					if (volume >= 0.2f)
						volume -= 0.2f;
					else
						volume = 0;
					
					if (volume > 1)
						volume = 1;
					
					if (volume > 0) {
						StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.soundWoodFloorHit, other.gameObject.transform.position, volume));
						// On the server, the same sound is relayed to other peers by RPC with id 8
						// and the computed volume.
						if (Network.isServer) NetworkManager.instance.networkView2.RPC("U", RPCMode.Others, 8, other.gameObject.transform.position, (float)volume);
			        }
				}
			}
		}
	}
}
