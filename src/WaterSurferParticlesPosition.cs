/*
 * Every LateUpdate sets this object's y to the water object's y plus positionYOffset, keeping x
 * and z unchanged.
 */
using UnityEngine;

public class WaterSurferParticlesPosition : MonoBehaviour {

	public GameObject waterObject;
	public float positionYOffset;
	
	[System.NonSerialized] public Vector3 position;

	void LateUpdate () {
		
		float newY = waterObject.transform.position.y + positionYOffset;
		Vector3 newPosition = transform.position;
		newPosition.y = newY;
		transform.position = newPosition;
		
	}
	
	
}
