/*
 * Stores Time.time each frame. It sets fixedDeltaTime to a huge value in FixedUpdate and back to
 * 0.016666 in Update.
 */
using UnityEngine;

public class TestsPrediction : MonoBehaviour {

	private float timeTime;

	void Start () {
		timeTime = Time.time;
	}

	void FixedUpdate() {
		Time.fixedDeltaTime = 99999;
	}
	
	void Update () {
		timeTime = Time.time;
		Time.fixedDeltaTime = 0.016666f;
	}

	public float GetTimeTime() {
		return timeTime;
	}
}
