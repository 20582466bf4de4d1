// Stand-in for the Unity engine: the physics step (integration, contacts, messages) and the Physics queries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public static float bounceThreshold = 2f;
		public static bool queriesHitTriggers = true;

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(origin, direction, out RaycastHit hit, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Nearest(RaycastAll(origin, direction, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
		}

		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			PhysicsWorld.Cast(origin, direction.normalized, Vector3.zero, 0f, maxDistance, layerMask, queryTriggerInteraction, null, hits);
			return hits.ToArray();
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Linecast(start, end, out RaycastHit hit, layerMask, queryTriggerInteraction);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask, queryTriggerInteraction);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			// Sweep reports a collider that the sphere already overlaps as a hit at distance 0,
			// and Cast drops such hits only for pure rays, so this returns it. Unity's SphereCast
			// does not detect colliders the sphere overlaps at the start.
			PhysicsWorld.Cast(origin, direction.normalized, Vector3.zero, radius, maxDistance, layerMask, queryTriggerInteraction, null, hits);
			return Nearest(hits.ToArray(), out hitInfo);
		}

		// Casts a turned box; fills results and returns how many hits were stored.
		public static int BoxCastNonAlloc(Vector3 center, Vector3 halfExtents, Vector3 direction, RaycastHit[] results, Quaternion orientation, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			Vector3 ax = orientation * Vector3.right, ay = orientation * Vector3.up, az = orientation * Vector3.forward;
			// The turned box is replaced by the axis-aligned box that encloses it, so the cast is
			// wider than in Unity, which sweeps the box with its orientation. For example, a unit
			// cube turned 45° about y sweeps a half width of about 0.71 on x and z instead of 0.5.
			Vector3 h = new Vector3(
				Math.Abs(ax.x * halfExtents.x) + Math.Abs(ay.x * halfExtents.y) + Math.Abs(az.x * halfExtents.z),
				Math.Abs(ax.y * halfExtents.x) + Math.Abs(ay.y * halfExtents.y) + Math.Abs(az.y * halfExtents.z),
				Math.Abs(ax.z * halfExtents.x) + Math.Abs(ay.z * halfExtents.y) + Math.Abs(az.z * halfExtents.z));
			List<RaycastHit> hits = new List<RaycastHit>();
			PhysicsWorld.Cast(center, direction.normalized, h, 0f, maxDistance, layerMask, queryTriggerInteraction, null, hits);
			int n = Math.Min(hits.Count, results.Length);
			for (int i = 0; i < n; i++) results[i] = hits[i];
			return n;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			PhysShape probe = new PhysShape { min = position - Vector3.one * radius, max = position + Vector3.one * radius, sphere = true, center = position, radius = radius };
			List<Collider> found = new List<Collider>();
			foreach (Collider c in PhysicsWorld.colliders.ToArray())
			{
				if (!PhysicsWorld.Queryable(c, layerMask, queryTriggerInteraction)) continue;
				// Each collider is tested by its PhysShape, a world box or sphere built from its
				// bounds. So rotated boxes, capsules and meshes count by their enclosing boxes,
				// not by their exact shape as in Unity.
				if (PhysicsWorld.Overlap(probe, c.GetShape(), out Vector3 n, out float depth, out Vector3 p)) found.Add(c);
			}
			return found.ToArray();
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return OverlapSphere(position, radius, layerMask, queryTriggerInteraction).Length > 0;
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			PhysicsWorld.PairKey key = new PhysicsWorld.PairKey(collider1, collider2);
			if (ignore) PhysicsWorld.ignoredPairs.Add(key); else PhysicsWorld.ignoredPairs.Remove(key);
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore) { PhysicsWorld.layerMasks[layer1] &= ~(1 << layer2); PhysicsWorld.layerMasks[layer2] &= ~(1 << layer1); }
			else { PhysicsWorld.layerMasks[layer1] |= 1 << layer2; PhysicsWorld.layerMasks[layer2] |= 1 << layer1; }
		}

		static bool Nearest(RaycastHit[] hits, out RaycastHit hitInfo)
		{
			hitInfo = default(RaycastHit);
			if (hits.Length == 0) return false;
			hitInfo = hits[0];
			foreach (RaycastHit h in hits) if (h.distance < hitInfo.distance) hitInfo = h;
			return true;
		}
	}

	// The registry of colliders and bodies, and the fixed step that moves them.
	internal static class PhysicsWorld
	{
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		internal static readonly HashSet<PairKey> ignoredPairs = new HashSet<PairKey>();
		internal static readonly int[] layerMasks = NewLayerMasks();
		static Dictionary<PairKey, Contact> contacts = new Dictionary<PairKey, Contact>();
		static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

		internal struct PairKey : IEquatable<PairKey>
		{
			public readonly Collider a, b;
			public PairKey(Collider x, Collider y)
			{
				bool swap = x.GetInstanceID() > y.GetInstanceID();
				a = swap ? y : x; b = swap ? x : y;
			}
			public bool Equals(PairKey o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b); }
			public override bool Equals(object o) { return o is PairKey k && Equals(k); }
			public override int GetHashCode() { return a.GetInstanceID() * 31 + b.GetInstanceID(); }
		}

		// What one collider is during a step.
		struct Entry
		{
			public Collider collider;
			public Rigidbody body;
			public PhysShape shape;
			public int layer;
		}

		static int[] NewLayerMasks()
		{
			int[] masks = new int[32];
			for (int i = 0; i < 32; i++) masks[i] = -1;
			return masks;
		}

		[ModuleInitializer]
		internal static void Register()
		{
			EngineLoop.FixedStepHook += () => Step(Time.deltaTime);
		}

		internal static void Add(Collider c) { if (!colliders.Contains(c)) colliders.Add(c); }
		internal static void Remove(Collider c)
		{
			colliders.Remove(c);
			if (ignoredPairs.Count > 0) ignoredPairs.RemoveWhere(k => ReferenceEquals(k.a, c) || ReferenceEquals(k.b, c));
		}
		internal static void Add(Rigidbody b) { if (!bodies.Contains(b)) bodies.Add(b); }
		internal static void Remove(Rigidbody b) { bodies.Remove(b); }

		static bool Live(Component c) { return c != null && c.gameObject.activeInHierarchy; }

		internal static bool Queryable(Collider c, int layerMask, QueryTriggerInteraction q)
		{
			if (!Live(c) || !c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) return false;
			if (c.isTrigger && (q == QueryTriggerInteraction.Ignore || (q == QueryTriggerInteraction.UseGlobal && !Physics.queriesHitTriggers))) return false;
			return true;
		}

		internal static void Step(float dt)
		{
			if (dt <= 0f || float.IsInfinity(dt) || float.IsNaN(dt)) return;
			foreach (Rigidbody b in bodies.ToArray()) if (Live(b)) Integrate(b, dt);
			Collide();
		}

		// One touching pair of a step, with the message each side gets.
		class Contact
		{
			public bool trigger;
			public Collider a, o;
			public Collision ca, co;
		}

		static void Integrate(Rigidbody b, float dt)
		{
			Vector3 dv = b.m_DeltaV + b.m_Accel * dt, dw = b.m_DeltaW + b.m_AngAccel * dt;
			b.m_DeltaV = b.m_Accel = b.m_DeltaW = b.m_AngAccel = Vector3.zero;
			if (b.isKinematic || b.m_Sleeping) return;
			Vector3 v = b.m_Velocity + dv, w = b.m_AngularVelocity + dw;
			if (b.useGravity) v += Physics.gravity * dt;
			v *= Math.Max(0f, 1f - b.drag * dt);
			w *= Math.Max(0f, 1f - b.angularDrag * dt);
			RigidbodyConstraints k = b.constraints;
			if ((k & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
			if ((k & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
			if ((k & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
			if ((k & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
			if ((k & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
			if ((k & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
			float wm = w.magnitude;
			if (wm > b.maxAngularVelocity && wm > 0f) { w *= b.maxAngularVelocity / wm; wm = b.maxAngularVelocity; }
			b.m_Velocity = v;
			b.m_AngularVelocity = w;
			Transform t = b.transform;
			if (v.x != 0f || v.y != 0f || v.z != 0f) t.position = t.position + v * dt;
			if (wm > 1e-7f) t.rotation = Quaternion.AngleAxis(wm * dt * Mathf.Rad2Deg, w / wm) * t.rotation;
		}

		// Finds the overlapping pairs, separates and bounces the bodies, then sends the messages.
		static void Collide()
		{
			List<Entry> list = new List<Entry>(colliders.Count);
			List<int> moving = new List<int>();
			foreach (Collider c in colliders.ToArray())
			{
				if (!Live(c) || !c.enabled) continue;
				Rigidbody body = c.attachedRigidbody;
				if (body != null) moving.Add(list.Count);
				list.Add(new Entry { collider = c, body = body, shape = c.GetShape(), layer = c.gameObject.layer });
			}
			Entry[] all = list.ToArray();
			Dictionary<PairKey, Contact> now = new Dictionary<PairKey, Contact>();
			foreach (int i in moving)
			{
				for (int j = 0; j < all.Length; j++)
				{
					if (i == j) continue;
					Entry a = all[i], o = all[j];
					if (o.body != null && ReferenceEquals(a.body, o.body)) continue;
					if (!Overlap(a.shape, o.shape, out Vector3 n, out float depth, out Vector3 point)) continue;
					if ((layerMasks[a.layer] & (1 << o.layer)) == 0) continue;
					PairKey key = new PairKey(a.collider, o.collider);
					if (now.ContainsKey(key) || ignoredPairs.Contains(key)) continue;
					bool trigger = a.collider.isTrigger || o.collider.isTrigger;
					if (trigger) { now[key] = new Contact { trigger = true }; continue; }
					if (a.body.isKinematic && (o.body == null || o.body.isKinematic)) continue;
					now[key] = Respond(a, o, n, depth, point);
					// the pushed bodies' colliders have moved
					foreach (int k in moving)
						if (ReferenceEquals(all[k].body, a.body) || ReferenceEquals(all[k].body, o.body))
							all[k].shape = all[k].collider.GetShape();
				}
			}
			Dictionary<PairKey, Contact> before = contacts;
			contacts = now;
			foreach (KeyValuePair<PairKey, Contact> p in now)
			{
				string when = before.ContainsKey(p.Key) ? "Stay" : "Enter";
				if (p.Value.trigger) Trigger(p.Key, when);
				else
				{
					Send(p.Value.a, "OnCollision" + when, p.Value.ca);
					Send(p.Value.o, "OnCollision" + when, p.Value.co);
				}
			}
			foreach (KeyValuePair<PairKey, Contact> p in before)
			{
				if (now.ContainsKey(p.Key) || !Live(p.Key.a) || !Live(p.Key.b) || !p.Key.a.enabled || !p.Key.b.enabled) continue;
				if (p.Value.trigger) Trigger(p.Key, "Exit");
				else
				{
					Send(p.Key.a, "OnCollisionExit", new Collision { m_Collider = p.Key.b });
					Send(p.Key.b, "OnCollisionExit", new Collision { m_Collider = p.Key.a });
				}
			}
		}

		static void Trigger(PairKey key, string when)
		{
			Send(key.a, "OnTrigger" + when, key.b);
			Send(key.b, "OnTrigger" + when, key.a);
		}

		// Pushes the dynamic side(s) apart along n (from o towards a) and reflects the closing speed.
		static Contact Respond(Entry a, Entry o, Vector3 n, float depth, Vector3 point)
		{
			Rigidbody ba = a.body, bo = o.body;
			float ia = ba != null ? ba.InverseMass : 0f, io = bo != null ? bo.InverseMass : 0f;
			Vector3 va = ba != null ? ba.m_Velocity : Vector3.zero, vo = bo != null ? bo.m_Velocity : Vector3.zero;
			Vector3 impulse = Vector3.zero;
			if (ia + io > 0f)
			{
				if (ia > 0f) ba.transform.position = ba.transform.position + n * (depth * ia / (ia + io));
				if (io > 0f) bo.transform.position = bo.transform.position - n * (depth * io / (ia + io));
				Vector3 rel = va - vo;
				float vn = Vector3.Dot(rel, n);
				if (vn < 0f)
				{
					PhysicMaterial ma = a.collider.material, mo = o.collider.material;
					float e = PhysicMaterial.Combine(ma != null ? ma.bounciness : 0f, ma != null ? ma.bounceCombine : 0, mo != null ? mo.bounciness : 0f, mo != null ? mo.bounceCombine : 0);
					if (-vn < Physics.bounceThreshold) e = 0f;
					// Only dynamicFriction is read, and staticFriction plays no part here, while
					// Unity's solver also uses static friction.
					float mu = PhysicMaterial.Combine(ma != null ? ma.dynamicFriction : 0.6f, ma != null ? ma.frictionCombine : 0, mo != null ? mo.dynamicFriction : 0.6f, mo != null ? mo.frictionCombine : 0);
					float j = -(1f + e) * vn / (ia + io);
					Vector3 jn = n * j;
					// friction on the contact point's sliding speed; a sphere also turns (a solid ball rolls)
					Vector3 wa = ba != null ? ba.m_AngularVelocity : Vector3.zero, wo = bo != null ? bo.m_AngularVelocity : Vector3.zero;
					bool rollA = ia > 0f && a.shape.sphere && a.shape.radius > 1e-4f, rollO = io > 0f && o.shape.sphere && o.shape.radius > 1e-4f;
					Vector3 ra = rollA ? -n * a.shape.radius : Vector3.zero, ro = rollO ? n * o.shape.radius : Vector3.zero;
					Vector3 slide = rel + Vector3.Cross(wa, ra) - Vector3.Cross(wo, ro);
					slide -= n * Vector3.Dot(slide, n);
					float vt = slide.magnitude;
					Vector3 jt = Vector3.zero;
					if (vt > 1e-6f)
						jt = -slide / vt * Math.Min(vt / (ia + io + (rollA ? 2.5f * ia : 0f) + (rollO ? 2.5f * io : 0f)), mu * j);
					impulse = jn + jt;
					if (ia > 0f)
					{
						ba.velocity = va + impulse * ia;
						if (rollA) ba.angularVelocity = wa + Vector3.Cross(ra, jt) * (2.5f * ia / (a.shape.radius * a.shape.radius));
					}
					if (io > 0f)
					{
						bo.velocity = vo - impulse * io;
						if (rollO) bo.angularVelocity = wo - Vector3.Cross(ro, jt) * (2.5f * io / (o.shape.radius * o.shape.radius));
					}
				}
			}
			Collision ca = new Collision { m_Collider = o.collider, m_RelativeVelocity = vo - va, m_Impulse = impulse };
			// Each Collision carries one contact point, while Unity may report several for one
			// pair.
			ca.m_Contacts = new[] { new ContactPoint { m_Point = point, m_Normal = n, m_This = a.collider, m_Other = o.collider } };
			Collision co = new Collision { m_Collider = a.collider, m_RelativeVelocity = va - vo, m_Impulse = impulse };
			co.m_Contacts = new[] { new ContactPoint { m_Point = point, m_Normal = -n, m_This = o.collider, m_Other = a.collider } };
			return new Contact { a = a.collider, o = o.collider, ca = ca, co = co };
		}

		// Overlap of two shapes; n points from b towards a, depth is how far a must move along n to part them.
		internal static bool Overlap(PhysShape a, PhysShape b, out Vector3 n, out float depth, out Vector3 point)
		{
			n = Vector3.up; depth = 0f; point = Vector3.zero;
			if (a.max.x < b.min.x || b.max.x < a.min.x || a.max.y < b.min.y || b.max.y < a.min.y || a.max.z < b.min.z || b.max.z < a.min.z)
				return false;
			if (a.sphere && b.sphere)
			{
				Vector3 d = a.center - b.center;
				float dist = d.magnitude;
				if (dist >= a.radius + b.radius) return false;
				n = dist > 1e-6f ? d / dist : Vector3.up;
				depth = a.radius + b.radius - dist;
				point = b.center + n * b.radius;
				return true;
			}
			if (a.sphere || b.sphere)
			{
				PhysShape s = a.sphere ? a : b, box = a.sphere ? b : a;
				Vector3 p = Vector3.Min(Vector3.Max(s.center, box.min), box.max);
				Vector3 d = s.center - p;
				float dist = d.magnitude;
				if (dist >= s.radius) return false;
				if (dist > 1e-6f)
				{
					n = d / dist;
					depth = s.radius - dist;
					point = p;
					if (!a.sphere) n = -n;
					return true;
				}
			}
			// box against box (or a sphere whose center is inside the box): the axis of least overlap
			depth = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float up = b.max[i] - a.min[i], down = a.max[i] - b.min[i];
				float d = Math.Min(up, down);
				if (d < depth)
				{
					depth = d;
					n = Vector3.zero;
					n[i] = up < down ? 1f : -1f;
				}
			}
			point = (Vector3.Max(a.min, b.min) + Vector3.Min(a.max, b.max)) * 0.5f;
			return true;
		}

		// Casts a ray (half and radius zero), a box (half extents) or a sphere along dir and adds every hit.
		internal static void Cast(Vector3 origin, Vector3 dir, Vector3 half, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q, Rigidbody skip, List<RaycastHit> hits)
		{
			if (dir.sqrMagnitude < 1e-12f) return;
			foreach (Collider c in colliders.ToArray())
			{
				if (!Queryable(c, layerMask, q)) continue;
				if (skip != null && ReferenceEquals(c.attachedRigidbody, skip)) continue;
				bool pure = half == Vector3.zero && radius == 0f;
				if (!Sweep(origin, dir, half, radius, c.GetShape(), out float dist, out Vector3 point, out Vector3 normal)) continue;
				if (dist > maxDistance || (pure && dist <= 0f && Inside(origin, c.GetShape()))) continue;
				hits.Add(new RaycastHit { m_Collider = c, point = point, normal = normal, distance = dist });
			}
		}

		static bool Inside(Vector3 p, PhysShape s)
		{
			if (s.sphere) return (p - s.center).magnitude < s.radius;
			return p.x > s.min.x && p.x < s.max.x && p.y > s.min.y && p.y < s.max.y && p.z > s.min.z && p.z < s.max.z;
		}

		// First contact of a moving point/box/sphere with a shape; a cast that starts inside hits at distance 0.
		internal static bool Sweep(Vector3 o, Vector3 d, Vector3 half, float radius, PhysShape s, out float dist, out Vector3 point, out Vector3 normal)
		{
			dist = 0f; point = o; normal = -d;
			if (s.sphere && half == Vector3.zero)
			{
				float r = s.radius + radius;
				Vector3 oc = o - s.center;
				float b = Vector3.Dot(oc, d), cc = Vector3.Dot(oc, oc) - r * r;
				if (cc <= 0f) return true;
				float disc = b * b - cc;
				if (b > 0f || disc < 0f) return false;
				dist = -b - (float)Math.Sqrt(disc);
				normal = (o + d * dist - s.center).normalized;
				point = s.center + normal * s.radius;
				return true;
			}
			Vector3 e = half + new Vector3(radius, radius, radius);
			Vector3 min = s.min - e, max = s.max + e;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > near) { near = t1; axis = i; }
				if (t2 < far) far = t2;
				if (near > far || far < 0f) return false;
			}
			if (near <= 0f) return true;
			dist = near;
			normal = Vector3.zero;
			normal[axis] = d[axis] > 0f ? -1f : 1f;
			Vector3 c = o + d * dist;
			point = s.sphere ? s.center + (c - s.center).normalized * s.radius : Vector3.Min(Vector3.Max(c, s.min), s.max);
			return true;
		}

		// Sends a physics message to the components of the collider's object and of its body's object.
		static void Send(Collider c, string message, object arg)
		{
			if (c == null) return;
			GameObject go = c.gameObject;
			SendTo(go, message, arg);
			Rigidbody body = c.attachedRigidbody;
			if (body != null && !ReferenceEquals(body.gameObject, go)) SendTo(body.gameObject, message, arg);
		}

		static void SendTo(GameObject go, string message, object arg)
		{
			if (go == null) return;
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			{
				if (mb == null) continue;
				MethodInfo m = FindMessage(mb.GetType(), message);
				if (m == null) continue;
				try
				{
					object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
					if (r is IEnumerator routine) mb.StartCoroutine(routine);
				}
				catch (TargetInvocationException ex)
				{
					Debug.LogException(ex.InnerException ?? ex);
				}
			}
		}

		static MethodInfo FindMessage(Type type, string message)
		{
			if (messageCache.TryGetValue((type, message), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != message) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 || (ps.Length == 1 && (ps[0].ParameterType == typeof(Collider) || ps[0].ParameterType == typeof(Collision)))) { found = m; break; }
				}
			}
			messageCache[(type, message)] = found;
			return found;
		}
	}
}
