// Stand-in for the Unity engine: renderers (materials, flags and bounds kept; nothing is drawn).
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		int instancedBy; // id of the renderer whose own copies the materials are (a clone must make its own)

		public bool enabled = true;
		public bool castShadows = true;
		public bool receiveShadows = true;
		public int lightmapIndex = -1;
		public Vector4 lightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);
		public int sortingOrder;

		// Drawn when enabled on an active object (no camera culling here).
		public bool isVisible => enabled && gameObject != null && gameObject.activeInHierarchy;

		// The arrays are copied in and out, as the engine does.
		public Material[] sharedMaterials
		{
			get => (Material[])shared.Clone();
			set
			{
				shared = value == null ? new Material[0] : (Material[])value.Clone();
				instancedBy = 0;
			}
		}

		public Material sharedMaterial
		{
			get => shared.Length > 0 ? shared[0] : null;
			set
			{
				if (shared.Length == 0)
					shared = new Material[1];
				else
					shared = (Material[])shared.Clone();
				shared[0] = value;
				instancedBy = 0;
			}
		}

		// The first read gives this renderer its own copies of the shared materials.
		public Material[] materials
		{
			get
			{
				Instance();
				return (Material[])shared.Clone();
			}
			set => sharedMaterials = value;
		}

		public Material material
		{
			get
			{
				if (shared.Length == 0)
					shared = new[] { new Material() };
				Instance();
				return shared[0];
			}
			set => sharedMaterial = value;
		}

		void Instance()
		{
			if (instancedBy == GetInstanceID())
				return;
			var own = new Material[shared.Length];
			for (int i = 0; i < own.Length; i++)
				if (shared[i] != null)
					own[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
			shared = own;
			instancedBy = GetInstanceID();
		}

		// A unit box (or the mesh's bounds) placed and scaled by the transform.
		public Bounds bounds
		{
			get
			{
				var t = transform;
				var mf = GetComponent<MeshFilter>();
				Mesh m = mf != null ? mf.sharedMesh : (this as SkinnedMeshRenderer)?.sharedMesh;
				if (m != null && m.vertexCount > 0)
				{
					var b = m.bounds;
					return new Bounds(t.TransformPoint(b.center), Vector3.Scale(b.size, Abs(t.lossyScale)));
				}
				return new Bounds(t.position, Abs(t.lossyScale));
			}
		}

		static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;

		// The current pose is the shared mesh as it is (nothing is skinned here).
		public void BakeMesh(Mesh mesh)
		{
			if (mesh == null)
				return;
			mesh.Clear();
			if (sharedMesh != null)
				mesh.CombineMeshes(new[] { new CombineInstance { mesh = sharedMesh } }, true, false);
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
	}
}
