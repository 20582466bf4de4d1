/*
 * When a rigidbody enters this trigger, records its velocity and direction on the linked ClothNet,
 * then clamps each selected velocity component to ±maxVelocity.
 */
using UnityEngine;

[System.Serializable]
public class NetVelocityLimiter : MonoBehaviour
{
	/// <summary>
	/// An axis is clamped only when its component here is greater than zero. Zero or negative
	/// components leave that axis free.
	/// </summary>
	public Vector3 normalAxis;
	public float maxVelocity;
	public ClothNet clothNet;
	
	public NetVelocityLimiter()
	{
	}
	
	public virtual void OnTriggerEnter (Collider other)
	{
		if (other.attachedRigidbody)
		{
			// These are recorded before clamping, so the net receives the incoming velocity.
			clothNet.collisionVelocity = other.attachedRigidbody.velocity;
			clothNet.collisionNormal = other.attachedRigidbody.velocity.normalized;
			
			// Velocity is a struct property, so each clamp edits a copy and writes it back. For
			// example, with maxVelocity 5 and normalAxis (0,0,1), a velocity of (3,2,-8) becomes
			// (3,2,-5).
			if (normalAxis.x > 0)
			{
				if (other.attachedRigidbody.velocity.x > maxVelocity)
				{
					var a = maxVelocity;
					var b = other.attachedRigidbody.velocity;
					b.x = a;
					other.attachedRigidbody.velocity = b;
				}
				else if (other.attachedRigidbody.velocity.x < -maxVelocity)
				{
					var e = -maxVelocity;
					var f = other.attachedRigidbody.velocity;
					f.x = e;
					other.attachedRigidbody.velocity = f;
				}
			}
			if (normalAxis.y > 0)
			{
				if (other.attachedRigidbody.velocity.y > maxVelocity)
				{
					var g = maxVelocity;
					var h = other.attachedRigidbody.velocity;
					h.y = g;
					other.attachedRigidbody.velocity = h;
				}
				else if (other.attachedRigidbody.velocity.y < -maxVelocity)
				{
					var i = -maxVelocity;
					var l = other.attachedRigidbody.velocity;
					l.y = i;
					other.attachedRigidbody.velocity = l;
				}
			}
			if (normalAxis.z > 0)
			{
				if (other.attachedRigidbody.velocity.z > maxVelocity)
				{
					var r = maxVelocity;
					var v = other.attachedRigidbody.velocity;
					v.z = r;
					other.attachedRigidbody.velocity = v;
				}
				else if (other.attachedRigidbody.velocity.z < -maxVelocity)
				{
					var w = -maxVelocity;
					var x = other.attachedRigidbody.velocity;
					x.z = w;
					other.attachedRigidbody.velocity = x;
				}
			}
		}
	}
}
