/*
 * Spins the object at a constant rate per axis, 90 on X by default.
 */
using System;
using UnityEngine;
[Serializable]
public class CartoonCreatures_rotateThis : MonoBehaviour {
	public float rotationSpeedX;
	public float rotationSpeedY;
	public float rotationSpeedZ;
	public CartoonCreatures_rotateThis() {
		rotationSpeedX = 90;
	}
	public virtual void Start() {
	}
	public virtual void Update() {
		// Scaling by deltaTime makes the speeds degrees per second, independent of frame rate.
		transform.Rotate(new Vector3(rotationSpeedX, rotationSpeedY, rotationSpeedZ) * Time.deltaTime);
	}
	public virtual void Main() {
	}
}
