/*
 * Each physics step keeps ball 0 moving. When its speed is at most 6 it gains 0.3 of velocity
 * along its direction, and a fully stopped ball first gets a random nudge unless this peer is a
 * client. It also deactivates the blocker whenever the blocker is active.
 */
using UnityEngine;

public class TurboBall : MonoBehaviour {

	private float ballSpeed;

	public TurboBall() {
		// The speed floor is set in the constructor and stays at 6 unless code changes it.
		ballSpeed = 6.0f;
	}

	void FixedUpdate() {
		
		// Non-server peers stop here once a disconnect message is set, while the server keeps
		// running.
		if(!Network.isServer && GameManager.instance.disconnectedMessage != string.Empty) return;
		
		
		// ball
		if(GameManager.instance.ballObjects[0].ballObject && GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>()) {
			// At a speed of 5, each step adds 0.3 along the motion, so the ball climbs in 0.3
			// increments until its speed exceeds 6.
			if (GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>().velocity.magnitude <= ballSpeed) {
					// A zero velocity normalizes to zero and would get no boost. A random velocity
					// is therefore set first, with x in -1 to 1 and z in -0.3 to 0.3. Clients skip
					// this step.
					if(GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>().velocity == Vector3.zero && !Network.isClient) GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>().velocity = new Vector3(Random.Range(-1.0f, 1), 0, Random.Range(-.3f, .3f));
			
					// so it can go up
					GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>().AddForceAtPosition(GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>().velocity.normalized * .30f, GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>().position, ForceMode.VelocityChange);
			}
				
			
			// turn off blocker, if it operates
			if (GameManager.instance.blocker && GameManager.instance.blocker.active)
				GameManager.instance.blocker.SetActiveRecursively(false);
			
		}
		
	}
}
