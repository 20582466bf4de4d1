// DON'T RENAME THIS CLASS!!!
using UnityEngine;

public class WoodFloorHit : MonoBehaviour {

	/// <summary>
	/// Unlike TableHit, this checks the trigger of every current ball, not only ball 0.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		
		if(GameManager.instance) {
			
			if(!ReplayManager.instance || !ReplayManager.instance.isPlaying) {
				
				// ball colliders
				for (int i=0; i<GameManager.instance.currentBallsCount; i++) {
					if(other.gameObject == (GameManager.instance.ballObjects[i].ballObject.GetComponent("Ball") as Ball).ballTrigger) {
						
						float volume = 0;
					
						// A speed of 4 gives 0.4 - 0.2 = 0.2. A speed of 2 or less is silent.
						volume = GameManager.instance.ballObjects[i].ballObject.GetComponent<Rigidbody>().velocity.magnitude / 10;
						
						if (volume >= 0.2f)
							volume -= 0.2f;
						else
							volume = 0;
				
						if (volume > 1)
							volume = 1;
						
						if (volume > 0) {
							StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.soundWoodFloorHit, other.gameObject.transform.position, volume));
							// Uses the same RPC id 8 that TableHit uses for its floor sound relay.
							if (Network.isServer) NetworkManager.instance.networkView2.RPC("U", RPCMode.Others, 8, other.gameObject.transform.position, (float)volume);
						}
						// Stops at the first matching ball, so one trigger entry plays at most one
						// sound.
						break;
		            }
				}
				
			}
		}
	}
	
}
