/*
 * When a ball's trigger leaves this collider, plays a wood fence sound scaled by the ball's speed
 * and, on the server, relays it to other peers. Nothing happens during replays.
 */
using UnityEngine;

public class WoodFenceHit : MonoBehaviour {

	void OnTriggerExit(Collider other) {
		
		if(GameManager.instance) {
			
			if(!ReplayManager.instance || !ReplayManager.instance.isPlaying) {
				
				// ball colliders
				for (int i=0; i<GameManager.instance.currentBallsCount; i++) {
					if(other.gameObject == (GameManager.instance.ballObjects[i].ballObject.GetComponent("Ball") as Ball).ballTrigger) {
						
						float volume = 0;
					
						// A speed of 9 gives 0.9 - 0.2 = 0.7. At a speed of 12 or more, the cap of
						// 1 applies.
						volume = GameManager.instance.ballObjects[i].ballObject.GetComponent<Rigidbody>().velocity.magnitude / 10;
						
						if (volume >= 0.2f)
							volume -= 0.2f;
						else
							volume = 0;
				
						if (volume > 1)
							volume = 1;
						
						if (volume > 0) {
							StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.soundWoodFenceHit, other.gameObject.transform.position, volume));
							if (Network.isServer) NetworkManager.instance.networkView2.RPC("U", RPCMode.Others, 7, other.gameObject.transform.position, (float)volume);
						}
						// Stops at the first matching ball, even if it was too slow to make a
						// sound.
						break;
		            }
				}
			}
		}
		
	}
}
