// Stand-in for the Unity engine: colliders, each reduced to its world bounds (a sphere stays a sphere).
using System;

namespace UnityEngine
{
	// A collider's world shape for one step: an axis-aligned box, or a sphere (then min/max are its box).
	internal struct PhysShape
	{
		public Vector3 min, max;
		public bool sphere;
		public Vector3 center;
		public float radius;
	}

	public class Collider : Component
	{
		bool m_Enabled = true;
		public bool isTrigger;
		public PhysicMaterial material;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public PhysicMaterial sharedMaterial { get { return material; } set { material = value; } }

		// The Rigidbody on this object or the nearest parent.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}

		public Bounds bounds
		{
			get
			{
				PhysShape s = GetShape();
				return new Bounds((s.min + s.max) * 0.5f, s.max - s.min);
			}
		}

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			PhysShape s = GetShape();
			return Vector3.Min(Vector3.Max(position, s.min), s.max);
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			PhysShape s = GetShape();
			Vector3 dir = ray.direction.normalized;
			if (!PhysicsWorld.Sweep(ray.origin, dir, Vector3.zero, 0f, s, out float dist, out Vector3 point, out Vector3 normal) || dist > maxDistance)
				return false;
			hitInfo = new RaycastHit { m_Collider = this, point = point, normal = normal, distance = dist };
			return true;
		}

		internal virtual PhysShape GetShape()
		{
			return BoxShape(Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f));
		}

		// World box around a box of the given local center and half size, turned and scaled with the transform.
		internal PhysShape BoxShape(Vector3 localCenter, Vector3 localHalf)
		{
			Transform t = transform;
			Vector3 s = t.lossyScale;
			Vector3 h = new Vector3(Math.Abs(localHalf.x * s.x), Math.Abs(localHalf.y * s.y), Math.Abs(localHalf.z * s.z));
			Quaternion q = t.rotation;
			Vector3 ax = q * Vector3.right, ay = q * Vector3.up, az = q * Vector3.forward;
			Vector3 e = new Vector3(
				Math.Abs(ax.x) * h.x + Math.Abs(ay.x) * h.y + Math.Abs(az.x) * h.z,
				Math.Abs(ax.y) * h.x + Math.Abs(ay.y) * h.y + Math.Abs(az.y) * h.z,
				Math.Abs(ax.z) * h.x + Math.Abs(ay.z) * h.y + Math.Abs(az.z) * h.z);
			Vector3 c = t.TransformPoint(localCenter);
			return new PhysShape { min = c - e, max = c + e, center = c, radius = 0f };
		}

		protected internal override void EngineAttached() { base.EngineAttached(); PhysicsWorld.Add(this); }
		protected internal override void EngineDetached() { base.EngineDetached(); PhysicsWorld.Remove(this); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override PhysShape GetShape() { return BoxShape(center, size * 0.5f); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override PhysShape GetShape()
		{
			Vector3 s = transform.lossyScale;
			float r = Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			Vector3 c = transform.TransformPoint(center);
			Vector3 e = new Vector3(r, r, r);
			return new PhysShape { min = c - e, max = c + e, sphere = true, center = c, radius = r };
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		internal override PhysShape GetShape()
		{
			Vector3 half = new Vector3(radius, radius, radius);
			half[direction] = Math.Max(height * 0.5f, radius);
			return BoxShape(center, half);
		}
	}

	// A mesh collider is the box of its mesh's bounds (a unit box without a mesh or with an empty one).
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		internal override PhysShape GetShape()
		{
			Bounds b = sharedMesh != null ? sharedMesh.bounds : default(Bounds);
			if (b.extents == Vector3.zero) return base.GetShape();
			return BoxShape(b.center, b.extents);
		}
	}
}
