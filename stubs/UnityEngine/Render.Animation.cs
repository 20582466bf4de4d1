// Stand-in for the Unity engine: animation, particles, cloth and terrain (values kept; nothing moves or is drawn).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public float length;

		public AnimationClip() { }
	}

	[Serializable]
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public bool enabled;
		public float speed = 1f;
		public float time;
		public float weight;
		public WrapMode wrapMode;

		public float length => clip != null ? clip.length : 0f;

		public float normalizedTime
		{
			get => length > 0f ? time / length : 0f;
			set => time = value * length;
		}
	}

	// Clips and states by name; Play and CrossFade only remember which state plays.
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		readonly List<AnimationState> states = new List<AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				var s = states.Find(x => x.name == name);
				// Unlike Unity, where asking for a state name the component doesn't hold gives
				// null, this stub adds a new state with an empty clip of that name and returns it.
				if (s == null && name != null)
					states.Add(s = new AnimationState { name = name, clip = new AnimationClip { name = name } });
				return s;
			}
		}

		public bool isPlaying => states.Exists(s => s.enabled);

		public int GetClipCount() => states.Count;

		public bool Play() => Play(clip != null ? clip.name : states.Count > 0 ? states[0].name : null);

		/// <summary>
		/// Unity returns false for a clip name it doesn't know; here the indexer makes the state,
		/// so any non-null name plays and gives true.
		/// </summary>
		public bool Play(string animation)
		{
			if (animation == null)
				return false;
			var s = this[animation];
			foreach (var other in states)
				if (other != s)
				{
					other.enabled = false;
					other.weight = 0f;
				}
			s.enabled = true;
			s.weight = 1f;
			s.time = 0f;
			return true;
		}

		// With no blending here the new state takes over at once.
		public void CrossFade(string animation, float fadeLength)
		{
			var s = this[animation];
			bool was = s.enabled;
			foreach (var other in states)
				if (other != s)
				{
					other.enabled = false;
					other.weight = 0f;
				}
			s.enabled = true;
			s.weight = 1f;
			if (!was)
				s.time = 0f;
		}

		public void Stop()
		{
			foreach (var s in states)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool isPaused { get; private set; }
		public bool isStopped => !isPlaying && !isPaused;
		public bool enableEmission = true;
		public float time;

		public void Play() => Play(true);
		/// <summary>
		/// The withChildren argument is ignored; Unity would also play the child particle systems,
		/// but here only this system's flags change.
		/// </summary>
		public void Play(bool withChildren)
		{
			isPlaying = true;
			isPaused = false;
		}

		public void Pause() => Pause(true);
		public void Pause(bool withChildren)
		{
			if (isPlaying)
			{
				isPlaying = false;
				isPaused = true;
			}
		}

		public void Stop() => Stop(true);
		public void Stop(bool withChildren)
		{
			isPlaying = false;
			isPaused = false;
			time = 0f;
		}

		public void Clear() => Clear(true);
		/// <summary>
		/// This does nothing here, whereas Unity removes every live particle.
		/// </summary>
		public void Clear(bool withChildren) { }

		// Moves the system's clock on (or from zero when restart) and leaves it paused.
		public void Simulate(float t, bool withChildren, bool restart)
		{
			time = Math.Max(0f, (restart ? 0f : time) + t);
			isPlaying = false;
			isPaused = true;
		}
	}

	// The legacy particle emitter.
	public class ParticleEmitter : Component
	{
		public bool enabled = true;
		public bool emit = true;
		public float minEmission = 50f;
		public float maxEmission = 50f;

		/// <summary>
		/// Both methods are empty here, unlike Unity's legacy emitter, which clears or advances its
		/// particles.
		/// </summary>
		public void ClearParticles() { }
		public void Simulate(float deltaTime) { }
	}

	public struct ClothSphereColliderPair
	{
		public SphereCollider first;
		public SphereCollider second;

		public ClothSphereColliderPair(SphereCollider a)
		{
			first = a;
			second = null;
		}

		public ClothSphereColliderPair(SphereCollider a, SphereCollider b)
		{
			first = a;
			second = b;
		}
	}

	public class Cloth : Component
	{
		public bool enabled = true;
		public ClothSphereColliderPair[] sphereColliders = new ClothSphereColliderPair[0];

		// The cloth does not move here: its vertices are those of the skinned mesh beside it.
		public Vector3[] vertices
		{
			get
			{
				var smr = GetComponent<SkinnedMeshRenderer>();
				return smr != null && smr.sharedMesh != null ? smr.sharedMesh.vertices : new Vector3[0];
			}
		}

		public void ClearTransformMotion() { }
	}

	public class Terrain : Behaviour
	{
		public int lightmapIndex = -1;
	}
}
