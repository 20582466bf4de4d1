/*
 * Calls Play on the attached Animation component's default clip every frame.
 */
using System;
using UnityEngine;
[Serializable]
public class AnimationSpin : MonoBehaviour {
	public virtual void Update() {
		GetComponent<Animation>().Play();
	}
	public virtual void Main() {
	}
}
