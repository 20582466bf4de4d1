/*
 * Holds references to the curve and vertical obstacle objects. Its Update does nothing.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {
	
	public GameObject curveObstacle;
	public GameObject verticalObstacle;

	void Update () {
	}
}
