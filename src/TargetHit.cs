// DON'T RENAME THIS CLASS!!!
using UnityEngine;

public class TargetHit : MonoBehaviour {

	/// <summary>
	/// Set by a counted tutorial hit. Update consumes it to advance the phase once the hit timer
	/// passes 0.5, then clears it.
	/// </summary>
	private bool changePhase;

	void Start() {
		changePhase = false;
	}

	void Update() {
		
		if(GlobalManager.instance.isTutorial) {
			
			// Moves Kick to LowKick, LowKick to CurveKick and CurveKick to VerticalKick. Any other
			// phase stays unchanged, but the flag is still cleared.
			if(changePhase && GameManager.instance.tutorialHitTimer > 0.5f) {
				if(GameManager.instance.tutorialPhase == TutorialPhase.Kick) GameManager.instance.tutorialPhase = TutorialPhase.LowKick;
				else if(GameManager.instance.tutorialPhase == TutorialPhase.LowKick) GameManager.instance.tutorialPhase = TutorialPhase.CurveKick;
				else if(GameManager.instance.tutorialPhase == TutorialPhase.CurveKick) GameManager.instance.tutorialPhase = TutorialPhase.VerticalKick;

				changePhase = false;
			}
			
			// No ball resets happen while a phase change is pending or a replay plays.
			if(!ReplayManager.instance.isPlaying && !changePhase) {
				
				// resetting ball position
				for (int i=0; i<StaticVariables.ballObjectsMax; i++) {
					// Loops over all ballObjectsMax slots, not just currentBallsCount, and skips
					// empty slots.
					if(GameManager.instance.ballObjects[i].ballObject && GameManager.instance.ballObjects[i].ballObjectRigidbody && GlobalManager.instance.isTutorial) {

						float ballV = GameManager.instance.ballObjects[i].ballObjectRigidbody.velocity.magnitude;
						float ballR = GameManager.instance.ballObjects[i].ballObjectRigidbody.angularVelocity.magnitude;
						
						// A ball is returned only once it lies past the target (z above 10.5),
						// sits low (y below 0.5) and has nearly stopped, with speed at most 3 and
						// spin at most 3.5.
						if (GameManager.instance.ballObjects[i].ballObjectTransform.position.z > 10.5f && ballV <= 3 && ballR <= 3.5f && GameManager.instance.ballObjects[i].ballObjectTransform.position.y < 0.5f) {
							
		                    float fM = 1;
		                    if (i % 2 == 1) fM = -1;
		                    // Places the balls on alternating sides by integer division of i+1 by
		                    // 2. For i = 0, 1, 2, 3 the x values are 0, -2, 2, -4.
		                    GameManager.instance.ballObjects[i].ballObject.transform.position = new Vector3((i+1) / 2 * fM *2.0f, 0.3f, StaticVariables.tutorialBallZOffset);
		                    GameManager.instance.ballObjects[i].ballObject.transform.rotation = Quaternion.identity;
		                    // Velocity and spin are zeroed so the ball rests where it was placed.
		                    GameManager.instance.ballObjects[i].ballObjectRigidbody.velocity = Vector3.zero;
		                    GameManager.instance.ballObjects[i].ballObjectRigidbody.angularVelocity = Vector3.zero;
						}
					}
				}
			}
		}
	}

	void OnCollisionEnter(Collision collision) {
		
		if(GameManager.instance) {
			
			if(!ReplayManager.instance || !ReplayManager.instance.isPlaying) {
				
				// ball colliders
				for (int i=0; i<GameManager.instance.currentBallsCount; i++) {
					if(collision.collider.gameObject == GameManager.instance.ballObjects[i].ballObject) {
						
						float volume = 0;
					
						// This uses a lower 0.05 threshold than the trigger sounds. A speed of 3
						// gives 0.3 - 0.05 = 0.25.
						volume = GameManager.instance.ballObjects[i].ballObjectRigidbody.velocity.magnitude / 10;
						
						if (volume >= 0.05f)
							volume -= 0.05f;
						else
							volume = 0;
				
						if (volume > 1)
							volume = 1;
						
						if (volume > 0) {
							StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.soundWoodFenceHit, collision.collider.gameObject.transform.position, volume));
							if (Network.isServer) NetworkManager.instance.networkView2.RPC("U", RPCMode.Others, 7, collision.collider.gameObject.transform.position, (float)volume);
			        	}
						
						if(GlobalManager.instance.isTutorial) {
								// Hits while the timer is 2 or below are not counted. A counted
								// hit zeroes the timer, so Update waits for it to pass 0.5 again
								// before changing phase.
								if(GameManager.instance.tutorialHitTimer > 2) {
									changePhase = true;
									GameManager.instance.tutorialHitTimer = 0;

									StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.soundWhistle, Vector3.zero, 0.5f));
								}
						}

						// Stops at the first matching ball, so one collision yields at most one
						// sound and one counted hit.
						break;
		            }
				}
			}
		}
	}
}
