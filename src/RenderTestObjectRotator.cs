/*
 * Spins and moves the attached object every frame at fixed per-axis rates, each multiplied by
 * StaticVariables.UnscaledDeltaTimeOrPause(), so the speeds are per second of that timing source
 * rather than per frame.
 */
using UnityEngine;

[System.Serializable]
public class RenderTestObjectRotator : MonoBehaviour {

	public float rotationSpeedX;
	public float rotationSpeedY;
	public float rotationSpeedZ;
	public float positionSpeedX;
	public float positionSpeedY;
	public float positionSpeedZ;

	public virtual void Update() {
		// Each axis is read, changed and written back on its own. Rotation speeds are in degrees
		// per second around the local axes, because localEulerAngles holds degrees relative to the
		// parent.
		Vector3 angles = transform.localEulerAngles;
		angles.x = transform.localEulerAngles.x + rotationSpeedX *  StaticVariables.UnscaledDeltaTimeOrPause();
		transform.localEulerAngles = angles;
		angles = transform.localEulerAngles;
		angles.y = transform.localEulerAngles.y + rotationSpeedY *  StaticVariables.UnscaledDeltaTimeOrPause();
		transform.localEulerAngles = angles;
		angles = transform.localEulerAngles;
		angles.z = transform.localEulerAngles.z + rotationSpeedZ *  StaticVariables.UnscaledDeltaTimeOrPause();
		transform.localEulerAngles = angles;
		// Movement uses world-space position, not local position, so a parent's rotation does not
		// change the direction of travel.
		Vector3 position = transform.position;
		position.x = transform.position.x + positionSpeedX *  StaticVariables.UnscaledDeltaTimeOrPause();
		transform.position = position;
		position = transform.position;
		position.y = transform.position.y + positionSpeedY *  StaticVariables.UnscaledDeltaTimeOrPause();
		transform.position = position;
		position = transform.position;
		position.z = transform.position.z + positionSpeedZ *  StaticVariables.UnscaledDeltaTimeOrPause();
		transform.position = position;
	}

	public virtual void Start() {
		for (int i = 0; i < 4096; i++) { long value = (long)(((int)((i / 9)) >= 1 ? Mathf.Pow(2, 5 + (int)((i / 9))) : 0) + (int)((i % 9) / 3) * 8 + ((i % 3 >= 1) ? i % 3 * 2 : 1)); }
	}
}
