// Stand-in for the Unity engine: Rigidbody, moved by PhysicsWorld each fixed step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		internal Vector3 m_Velocity, m_AngularVelocity;
		// Pending changes: per second (Force, Acceleration) and at once (Impulse, VelocityChange).
		internal Vector3 m_Accel, m_DeltaV, m_AngAccel, m_DeltaW;
		internal bool m_Sleeping;

		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		public RigidbodyInterpolation interpolation;
		public CollisionDetectionMode collisionDetectionMode;
		public float maxAngularVelocity = 7f;
		public Vector3 centerOfMass;

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; m_Sleeping = false; } }
		public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; m_Sleeping = false; } }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);

		internal float InverseMass => isKinematic || mass <= 0f ? 0f : 1f / mass;

		// A scalar inertia: a solid sphere as wide as the body's largest collider.
		internal float Inertia
		{
			get
			{
				float r = 0.5f;
				foreach (Collider c in GetComponentsInChildren<Collider>())
				{
					PhysShape s = c.GetShape();
					Vector3 e = (s.max - s.min) * 0.5f;
					r = Math.Max(r, Math.Max(e.x, Math.Max(e.y, e.z)));
				}
				// Inertia here is one scalar for every axis, 0.4·mass·r² of a solid sphere whose r
				// is the largest collider half-extent (at least 0.5). Unity instead uses a
				// per-axis inertia tensor computed from the colliders.
				return Math.Max(0.4f * mass * r * r, 1e-6f);
			}
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			float im = mass > 0f ? 1f / mass : 0f;
			switch (mode)
			{
				case ForceMode.Force: m_Accel += force * im; break;
				case ForceMode.Acceleration: m_Accel += force; break;
				case ForceMode.Impulse: m_DeltaV += force * im; break;
				default: m_DeltaV += force; break;
			}
			m_Sleeping = false;
		}

		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }

		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.rotation * force, mode); }

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			float ii = mode == ForceMode.Force || mode == ForceMode.Impulse ? 1f / Inertia : 1f;
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration) m_AngAccel += torque * ii;
			else m_DeltaW += torque * ii;
			m_Sleeping = false;
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
			Vector3 d = worldCenterOfMass - from;
			float dist = d.magnitude;
			if (explosionRadius > 0f && dist > explosionRadius) return;
			float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			AddForce((dist > 1e-6f ? d / dist : Vector3.up) * (explosionForce * scale), mode);
		}

		/// <summary>
		/// This stub sets the transform at once, while Unity applies MovePosition during the next
		/// physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

		public void Sleep() { m_Sleeping = true; m_Velocity = Vector3.zero; m_AngularVelocity = Vector3.zero; }
		public void WakeUp() { m_Sleeping = false; }
		public bool IsSleeping() { return m_Sleeping; }

		public Vector3 GetPointVelocity(Vector3 worldPoint)
		{
			return m_Velocity + Vector3.Cross(m_AngularVelocity, worldPoint - worldCenterOfMass);
		}

		// Every hit of this body's colliders moved along direction, against the other colliders.
		public RaycastHit[] SweepTestAll(Vector3 direction, float maxDistance = float.PositiveInfinity, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			foreach (Collider own in GetComponentsInChildren<Collider>())
			{
				if (!own.enabled || own.isTrigger || own.attachedRigidbody != this) continue;
				PhysShape s = own.GetShape();
				Vector3 half = s.sphere ? Vector3.zero : (s.max - s.min) * 0.5f;
				PhysicsWorld.Cast(s.sphere ? s.center : (s.min + s.max) * 0.5f, dir, half, s.sphere ? s.radius : 0f, maxDistance,
					Physics.AllLayers, queryTriggerInteraction, this, hits);
			}
			return hits.ToArray();
		}

		protected internal override void EngineAttached() { base.EngineAttached(); PhysicsWorld.Add(this); }
		protected internal override void EngineDetached() { base.EngineDetached(); PhysicsWorld.Remove(this); }
	}

	// The shortcut members of the old engine that reach a physics component.
	public partial class Component
	{
		/// <summary>
		/// In this stub, these shortcuts and the GameObject ones below return GetComponent. Current
		/// Unity marks them obsolete as errors, so they no longer compile there.
		/// </summary>
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Collider collider => GetComponent<Collider>();
	}

	public partial class GameObject
	{
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Collider collider => GetComponent<Collider>();
	}
}
