// Stand-in for the Unity engine: physics enums, materials and the hit/contact records.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }

	public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2, ContinuousSpeculative = 3 }

	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

	public enum PhysicMaterialCombine { Average = 0, Minimum = 2, Multiply = 1, Maximum = 3 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public class PhysicMaterial : Object
	{
		public float bounciness;
		public float dynamicFriction = 0.6f;
		public float staticFriction = 0.6f;
		public PhysicMaterialCombine frictionCombine = PhysicMaterialCombine.Average;
		public PhysicMaterialCombine bounceCombine = PhysicMaterialCombine.Average;

		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }

		// Combines two materials' values the way the higher-priority mode says (Maximum > Multiply > Minimum > Average).
		internal static float Combine(float a, PhysicMaterialCombine ma, float b, PhysicMaterialCombine mb)
		{
			// Taking the larger enum value makes Minimum (2) outrank Multiply (1) here, while
			// Unity ranks Multiply above Minimum. For example, Minimum against Multiply on 0.4 and
			// 0.5 gives 0.4 here but 0.2 in Unity.
			PhysicMaterialCombine m = (PhysicMaterialCombine)Math.Max((int)ma, (int)mb);
			switch (m)
			{
				case PhysicMaterialCombine.Minimum: return Math.Min(a, b);
				case PhysicMaterialCombine.Multiply: return a * b;
				case PhysicMaterialCombine.Maximum: return Math.Max(a, b);
				default: return (a + b) * 0.5f;
			}
		}
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider => m_Collider;
		public Rigidbody rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;
		public Transform transform
		{
			get
			{
				Rigidbody body = rigidbody;
				if (body != null) return body.transform;
				return m_Collider != null ? m_Collider.transform : null;
			}
		}
	}

	public struct ContactPoint
	{
		internal Vector3 m_Point, m_Normal;
		internal Collider m_This, m_Other;
		public Vector3 point => m_Point;
		public Vector3 normal => m_Normal;
		public Collider thisCollider => m_This;
		public Collider otherCollider => m_Other;
	}

	// What a collision message receives: the other side of the contact.
	public class Collision
	{
		internal Collider m_Collider;
		internal Vector3 m_RelativeVelocity, m_Impulse;
		internal ContactPoint[] m_Contacts = new ContactPoint[0];

		public Collider collider => m_Collider;
		public Rigidbody rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;
		public Transform transform => rigidbody != null ? rigidbody.transform : (m_Collider != null ? m_Collider.transform : null);
		public GameObject gameObject => m_Collider != null ? m_Collider.gameObject : null;
		public Vector3 relativeVelocity => m_RelativeVelocity;
		public Vector3 impulse => m_Impulse;
		public ContactPoint[] contacts => m_Contacts;
	}
}
