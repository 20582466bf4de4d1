/*
 * Destroys its own game object on Z, X or C, the same keys ShowAllEffect uses to spawn effects.
 */
using System;
using UnityEngine;
[Serializable]
public class DestroyEffect : MonoBehaviour {
	public virtual void Update() {
		if (Input.GetKeyDown(KeyCode.X) || Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.C)) UnityEngine.Object.Destroy(gameObject);
	}
	public virtual void Main() {
	}
}
