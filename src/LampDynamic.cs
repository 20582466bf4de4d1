/*
 * Turns this object to face the main camera each frame and scales it from its original scale by
 * how squarely the camera looks at it; nothing happens on a dedicated server.
 */
using UnityEngine;
using System;
using UnityScript.Lang;

[Serializable]
public class LampDynamic : MonoBehaviour
{
	
	public LampDynamic() {
	}
	
	public virtual void Awake ()
	{
		this.cacheTransform = this.transform;
		this.baseLocalScale = this.cacheTransform.localScale;
	}
	
	public virtual void Update ()
	{
		if ((!GlobalManager.instance.isDedicated))
		{
			/** @type {Camera} **/
			var camera = Camera.main;
			if (camera)
			{
				/** @type {Transform} **/
				var cameraTransform = camera.transform;
				float angleFactor;
				/** @type {float} **/
				float scaleFactor;
				this.cacheTransform.LookAt(cameraTransform.position, Vector3.up);
				// a is -1 when the camera looks straight at the lamp: 1 - 0.1 = 0.9, times 2.5
				// gives 2.25; the scale drops to 0 once a to the fourth is 0.1 or less (about
				// 0.56), or when a is positive.
				angleFactor = Vector3.Dot(cameraTransform.forward, (cameraTransform.position - this.cacheTransform.position).normalized);
				scaleFactor = (2.5f * Mathf.Max(0, (-1.0f * angleFactor * Mathf.Abs(angleFactor * angleFactor * angleFactor) - 0.1f)));
				this.cacheTransform.localScale = (this.baseLocalScale * scaleFactor);
			}
		}
	}
	/** @type {Transform} **/
	private Transform cacheTransform;
	/** @type {Vector3} **/
	private Vector3 baseLocalScale;
}
