/*
 * Slows, clamps and pushes back rigidbodies moving through this net's trigger. OnTriggerEnter
 * records the body's entry velocity and its direction in collisionVelocity and collisionNormal.
 * Both the enter and stay callbacks then run TriggerService, which reads those recorded values to
 * scale the body's velocity by drag, cap it and push it back along the axes selected by
 * normalAxis. SetMesh copies the Cloth's vertices into a mesh and gives that mesh to the
 * MeshCollider. Start and FixedUpdate have empty bodies.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ClothNet : MonoBehaviour
{
	public Cloth clothObject;
	public SkinnedMeshRenderer skinnedRenderer;
	/// <summary>
	/// Only each component's sign matters. A positive component turns on clamping and bounce for
	/// that axis, and a zero y lets upward motion be dragged.
	/// </summary>
	public Vector3 normalAxis;
	/// <summary>
	/// Factor that x and z velocity are multiplied by on every trigger call, so values below 1 slow
	/// the body.
	/// </summary>
	public float drag;
	public float angularDrag;
	/// <summary>
	/// Speed added against the entry direction when a component's magnitude is at most
	/// bounceTreshold.
	/// </summary>
	public float bounceForce;
	public float bounceTreshold;
	/// <summary>
	/// Limit applied to both signs of each enabled axis.
	/// </summary>
	public float maxVelocity;
	
	private Mesh mesh;
	[NonSerialized]
	public Vector3 collisionNormal;
	[NonSerialized]
	public Vector3 collisionVelocity;

	
	public virtual void Start()
	{
	}
	
	public virtual void FixedUpdate()
	{
	}
	
	public virtual void SetMesh()
	{
		// Clearing the collider's mesh before assigning it again makes the MeshCollider rebuild
		// from the new vertices.
		GetComponent<MeshCollider>().sharedMesh = null;
		mesh.vertices = clothObject.vertices;
		GetComponent<MeshCollider>().sharedMesh = mesh;
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		// Taken once per entry and not refreshed by OnTriggerStay. collisionNormal is the unit
		// entry direction, not a surface normal.
		this.collisionVelocity = other.attachedRigidbody.velocity;
		this.collisionNormal = other.attachedRigidbody.velocity.normalized;
		TriggerService(other);
	}
	
	public virtual void OnTriggerStay(Collider other)
	{
		TriggerService(other);
	}
	
	public virtual void TriggerService(Collider other)
	{
		bool dontLimitYVelocity;
		// Colliders without a rigidbody are ignored.
		if (other.attachedRigidbody)
		{
			Vector3 velocity = other.attachedRigidbody.velocity;
			// Each write-back keeps the rigidbody in step with the local copy that later branches
			// keep editing.
			velocity.x = (velocity.x * drag);
			other.attachedRigidbody.velocity = velocity;
			velocity.z = (velocity.z * drag);
			other.attachedRigidbody.velocity = velocity;
			// y is dragged here only on nets whose normalAxis.y is zero, and only while the body
			// rises.
			if(normalAxis.y == 0)
			{
				if(velocity.y > 0)
				{
					velocity.y = (velocity.y * drag);
					other.attachedRigidbody.velocity = velocity;
				}
			}
			Vector3 angularVelocity = other.attachedRigidbody.angularVelocity;
			angularVelocity.x = angularVelocity.x * angularDrag;
			angularVelocity.y = angularVelocity.y * angularDrag;
			angularVelocity.z = angularVelocity.z * angularDrag;
			other.attachedRigidbody.angularVelocity = angularVelocity;
			if(normalAxis.x > 0)
			{
				if((velocity.x > maxVelocity))
				{
					velocity.x = maxVelocity;
				}
				else if((velocity.x < -maxVelocity))
				{
					velocity.x = -maxVelocity;
				}
				// Example with maxVelocity 10, bounceTreshold 1 and bounceForce 2: an x of 12 is
				// clamped to 10 and left alone. An x of 0.5 on a body that entered moving toward
				// positive x becomes -1.5, pushing it back. With no entry motion on this axis, the
				// push opposes the current sign, and an exact zero stays zero.
				if(!((Mathf.Abs(velocity.x) > bounceTreshold)))
				{
					if(collisionNormal.x > 0)
					{
						velocity.x = velocity.x - bounceForce;
					}
					else if(collisionNormal.x < 0)
					{
						velocity.x = velocity.x + bounceForce;
					}
					else if(velocity.x > 0)
					{
						velocity.x = velocity.x - bounceForce;
					}
					else if(velocity.x < 0)
					{
						velocity.x = velocity.x + bounceForce;
					}
				}
				other.attachedRigidbody.velocity = velocity;
			}
			if(normalAxis.y > 0)
			{
				// Skipped while a body that entered moving up is now falling.
				if(!((collisionVelocity.y > 0) && (velocity.y < 0)))
				{
					if((velocity.y > maxVelocity))
					{
						velocity.y = maxVelocity;
					}
					else if((velocity.y < -maxVelocity))
					{
						velocity.y = -maxVelocity;
					}
					velocity.y = (velocity.y * drag);
					other.attachedRigidbody.velocity = velocity;
					dontLimitYVelocity = false;
					// For a slow downward drift between -0.9 and 0, on bodies that did not enter
					// moving up, this adds an upward acceleration of 9.81, which matches standard
					// gravity.
					if(((collisionNormal.y <= 0) && (velocity.y > -0.9f)) && (velocity.y < 0))
					{
						other.attachedRigidbody.AddForce(new Vector3(0, 9.81f, 0), ForceMode.Acceleration);
					}
					// The y bounce applies only to bodies that entered falling faster than 2 units
					// per second.
					if(collisionVelocity.y < -2)
					{
						dontLimitYVelocity = true;
					}
					if(dontLimitYVelocity)
					{
						if(!((Mathf.Abs(velocity.y) > bounceTreshold)))
						{
							if(collisionNormal.y > 0)
							{
								velocity.y = velocity.y - bounceForce;
							}
							else if(collisionNormal.y < 0)
							{
								velocity.y = velocity.y + bounceForce;
							}
							else if(velocity.y > 0)
							{
								velocity.y = velocity.y - bounceForce;
							}
							else if(velocity.y < 0)
							{
								velocity.y = velocity.y + bounceForce;
							}
							other.attachedRigidbody.velocity = velocity;
						}
					}
				}
			}
			// z follows the same clamp and bounce rules as x.
			if(normalAxis.z > 0)
			{
				if((velocity.z > maxVelocity))
				{
					velocity.z = maxVelocity;
				}
				else if((velocity.z < -maxVelocity))
				{
					velocity.z = -maxVelocity;
				}
				if(!((Mathf.Abs(velocity.z) > bounceTreshold)))
				{
					if(collisionNormal.z > 0)
					{
						velocity.z = velocity.z - bounceForce;
					}
					else if(collisionNormal.z < 0)
					{
						velocity.z = velocity.z + bounceForce;
					}
					else if(velocity.z > 0)
					{
						velocity.z = velocity.z - bounceForce;
					}
					else if(velocity.z < 0)
					{
						velocity.z = velocity.z + bounceForce;
					}
				}
				other.attachedRigidbody.velocity = velocity;
			}
		}
	}
}
