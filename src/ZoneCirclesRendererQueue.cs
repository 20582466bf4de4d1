/*
 * Gives each instance's material its own render queue by taking and then incrementing a shared
 * static counter, so Start order decides the draw order.
 */
using UnityEngine;

public class ZoneCirclesRendererQueue : MonoBehaviour {

	// 1000000 = background for NGUI
	static public int queue = 1000002;
	
	void Start () {
		GetComponent<Renderer>().material.renderQueue = queue++;
	}
}
