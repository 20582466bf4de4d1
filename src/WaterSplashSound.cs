/*
 * Plays a water splash on entering or leaving the trigger. The volume comes from the speed of a
 * ball whose trigger matches, or from the speed of the hero linked to a layer-12 object. Enter
 * forwards to the exit handler, so both share one path. The server also relays the sound to other
 * peers.
 */
using UnityEngine;

public class WaterSplashSound : MonoBehaviour {

	void OnTriggerEnter(Collider other) {

		OnTriggerExit(other);

	}
	
	void OnTriggerExit(Collider other) {
		
		if(GameManager.instance) {
			
			if(!ReplayManager.instance || !ReplayManager.instance.isPlaying) {
				
				// ball colliders
				for (int i=0; i<GameManager.instance.currentBallsCount; i++) {
					
					// Volume is reset on each loop pass, so it always reflects the current check.
					float volume = 0;
					
					if(other.gameObject == (GameManager.instance.ballObjects[i].ballObject.GetComponent("Ball") as Ball).ballTrigger) {
						
						// A speed of 5 gives 0.5 - 0.2 = 0.3, and a speed of 1.5 gives 0.
						volume = GameManager.instance.ballObjects[i].ballObject.GetComponent<Rigidbody>().velocity.magnitude / 10;
						
						if (volume >= 0.2f)
							volume -= 0.2f;
						else
							volume = 0;
				
						if (volume > 1)
							volume = 1;
						
					}
					else if(other.gameObject.layer == 12) {
						// A layer-12 object matches on the first loop pass. The volume uses the
						// speed of the hero's own rigidbody, not the collider's.
						GameObject hero = (other.gameObject.GetComponent("HeroSimpleCollider") as HeroSimpleCollider).heroObject;
						volume = hero.GetComponent<Rigidbody>().velocity.magnitude / 10;
						
						if (volume >= 0.2f)
							volume -= 0.2f;
						else
							volume = 0;
				
						if (volume > 1)
							volume = 1;
						
					}
					
					
					if (volume > 0) {
						StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.soundWaterSplash, other.gameObject.transform.position, volume));
						if (Network.isServer) NetworkManager.instance.networkView2.RPC("U", RPCMode.Others, 5, other.gameObject.transform.position, (float)volume);
						
						// The loop breaks only after a sound plays, so a silent match lets later
						// passes check again.
						break;
					}
				}
				
			
				
			}
		}
		
		
	}
	
}
