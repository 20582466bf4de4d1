/*
 * Each frame, hides this goal's net and swaps the team's goal metal to a transparent material
 * while the camera sits behind that goal and the viewed player stands in its mouth, and restores
 * both otherwise. The viewed player is the local player when playing live, or the followed player
 * when spectating or watching a replay. goalRed picks which goal's bounds and metal object are
 * checked. The metal is then retinted every frame.
 */
using UnityEngine;

public class HockeyGoalNet : MonoBehaviour {
	/// <summary>
	/// Set per instance to choose the red goal's checks; false selects the blue goal's.
	/// </summary>
	public bool goalRed;

	void Update () {
		if (GameManager.instance && GameManager.instance.localPlayer != null) {
			// Stays at the origin when spectating or replaying without a valid followed player.
			Vector3 playerPos = new Vector3();

			// Takes the local player's position when playing live; otherwise the followed
			// player's, if followPlayer is set and followNumber is non-negative.
			if (GameManager.instance.localPlayer.team != Team.Spec && !ReplayManager.instance.isPlaying) playerPos = GameManager.instance.localPlayer.@object.transform.position; else
			if (GameManager.instance.localPlayer.team == Team.Spec || ReplayManager.instance.isPlaying) playerPos = (GameManager.instance.followPlayer && GameManager.instance.followNumber >= 0) ? GameManager.instance.players[GameManager.instance.followNumber].@object.transform.position : playerPos;

			if (goalRed) {
				// True exactly when playerPos was filled from a real player; otherwise the net and
				// metal are always shown.
				if ((GameManager.instance.localPlayer.team != Team.Spec && !ReplayManager.instance.isPlaying) || ((GameManager.instance.localPlayer.team == Team.Spec || ReplayManager.instance.isPlaying) && (GameManager.instance.followPlayer && GameManager.instance.followNumber >= 0))) {
				// Example: red goal at z = -30, camera at z = -33, player at (1, 0.5, -31): -31 >
				// -32.2, 0.5 < 1.4 and |1| < 2, so the net is hidden.
				if (Camera.main.transform.position.z < GameManager.instance.goalRed.transform.position.z && (playerPos.z > GameManager.instance.goalRed.transform.position.z - 2.2f && playerPos.y < 1.4f && Mathf.Abs(playerPos.x) < 2)) {
					// Disable goal's net
					GetComponent<Renderer>().enabled = false;
					// Disable goal's metal glass
					if (GameManager.instance.goalMetalRed) {
						GameManager.instance.goalMetalRed.GetComponent<Renderer>().materials[0].CopyPropertiesFromMaterial(GameManager.instance.goalMetalTransparentMaterial);
						// Copying properties leaves the shader unchanged, so the transparent
						// material's shader is assigned separately.
						GameManager.instance.goalMetalRed.GetComponent<Renderer>().materials[0].shader = GameManager.instance.goalMetalTransparentMaterial.shader;
					}
					} else {
					// Enabnle goal's net
					GetComponent<Renderer>().enabled = true;
					// Enable goal's metal glass
					if (GameManager.instance.goalMetalRed) {
						GameManager.instance.goalMetalRed.GetComponent<Renderer>().materials[0].CopyPropertiesFromMaterial(GameManager.instance.goalMetalMaterial);
						GameManager.instance.goalMetalRed.GetComponent<Renderer>().materials[0].shader = GameManager.instance.goalMetalMaterial.shader;
					}
				}
			} else {
				// Enabnle goal's net
				GetComponent<Renderer>().enabled = true;
				// Enable goal's metal glass
				if (GameManager.instance.goalMetalRed) {
					GameManager.instance.goalMetalRed.GetComponent<Renderer>().materials[0].CopyPropertiesFromMaterial(GameManager.instance.goalMetalMaterial);
					GameManager.instance.goalMetalRed.GetComponent<Renderer>().materials[0].shader = GameManager.instance.goalMetalMaterial.shader;
				}
			}

			// Set goal's metal glass color
			if (GameManager.instance.goalMetalRed) {
				// Runs after the swap above, so this tint replaces whatever colours the copied
				// material carried.
				GameManager.instance.goalMetalRed.GetComponent<Renderer>().materials[0].SetColor("_Color", new Color(0.8f,0.1f,0.1f,1.0f));
				GameManager.instance.goalMetalRed.GetComponent<Renderer>().materials[0].SetColor("_SpecColor", new Color(0.8f,0.1f,0.1f,1.0f));
			}
		} else {
				if ((GameManager.instance.localPlayer.team != Team.Spec && !ReplayManager.instance.isPlaying) || ((GameManager.instance.localPlayer.team == Team.Spec || ReplayManager.instance.isPlaying) && (GameManager.instance.followPlayer && GameManager.instance.followNumber >= 0))) {
					// Mirrors the red check with the z comparisons reversed: the camera must be at
					// larger z than the goal and the player below goal z + 2.2.
					if (Camera.main && Camera.main.transform.position.z > GameManager.instance.goalBlue.transform.position.z && (playerPos.z < GameManager.instance.goalBlue.transform.position.z + 2.2f && playerPos.y < 1.4f && Mathf.Abs(playerPos.x) < 2)) {
						// Disable goal's net
						GetComponent<Renderer>().enabled = false;
						// Disable goal's metal glass
						if (GameManager.instance.goalMetalBlue) {
							GameManager.instance.goalMetalBlue.GetComponent<Renderer>().materials[0].CopyPropertiesFromMaterial(GameManager.instance.goalMetalTransparentMaterial);
							GameManager.instance.goalMetalBlue.GetComponent<Renderer>().materials[0].shader = GameManager.instance.goalMetalTransparentMaterial.shader;
						}
						} else {
						// Enable goal's net
						GetComponent<Renderer>().enabled = true;
						// Enable goal's metal glass
						if (GameManager.instance.goalMetalBlue) {
							GameManager.instance.goalMetalBlue.GetComponent<Renderer>().materials[0].CopyPropertiesFromMaterial(GameManager.instance.goalMetalMaterial);
							GameManager.instance.goalMetalBlue.GetComponent<Renderer>().materials[0].shader = GameManager.instance.goalMetalMaterial.shader;
						}
					}
				} else {
					// Enabnle goal's net
					GetComponent<Renderer>().enabled = true;
					// Enable goal's metal glass
					if (GameManager.instance.goalMetalBlue) {
						GameManager.instance.goalMetalBlue.GetComponent<Renderer>().materials[0].CopyPropertiesFromMaterial(GameManager.instance.goalMetalMaterial);
						GameManager.instance.goalMetalBlue.GetComponent<Renderer>().materials[0].shader = GameManager.instance.goalMetalMaterial.shader;
					}
				}

			// Set goal's metal glass color
			if (GameManager.instance.goalMetalBlue) {
				// Same tint reapplied after the blue goal's material swap.
				GameManager.instance.goalMetalBlue.GetComponent<Renderer>().materials[0].SetColor("_Color", new Color(0.8f,0.1f,0.1f,1.0f));
				GameManager.instance.goalMetalBlue.GetComponent<Renderer>().materials[0].SetColor("_SpecColor", new Color(0.8f,0.1f,0.1f,1.0f));
			}
		}
		}
	}
}
