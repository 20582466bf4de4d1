// Stand-in for the Unity engine: meshes (vertex data kept, bounds and normals computed plainly; nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];
		int[] _triangles = new int[0];
		Vector3[] _normals = new Vector3[0];
		Vector2[] _uv = new Vector2[0];
		Color[] _colors = new Color[0];
		public Bounds bounds;

		public Mesh() { }

		// Arrays are copied in and out, as the engine does.
		public Vector3[] vertices { get => (Vector3[])_vertices.Clone(); set { _vertices = Copy(value); RecalculateBounds(); } }
		/// <summary>
		/// Unlike Unity, setting triangles here doesn't recompute bounds or check the indices
		/// against the vertex count.
		/// </summary>
		public int[] triangles { get => (int[])_triangles.Clone(); set => _triangles = Copy(value); }
		public Vector3[] normals { get => (Vector3[])_normals.Clone(); set => _normals = Copy(value); }
		public Vector2[] uv { get => (Vector2[])_uv.Clone(); set => _uv = Copy(value); }
		public Color[] colors { get => (Color[])_colors.Clone(); set => _colors = Copy(value); }
		public int vertexCount => _vertices.Length;

		static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();

		public void Clear()
		{
			_vertices = new Vector3[0];
			_triangles = new int[0];
			_normals = new Vector3[0];
			_uv = new Vector2[0];
			_colors = new Color[0];
			bounds = new Bounds();
		}

		public void MarkDynamic() { }

		public void RecalculateBounds()
		{
			if (_vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Vector3 min = _vertices[0], max = _vertices[0];
			foreach (var v in _vertices)
			{
				min = Vector3.Min(min, v);
				max = Vector3.Max(max, v);
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		// Appends every mesh, its vertices moved by its matrix when useMatrices; one submesh either way.
		public void CombineMeshes(CombineInstance[] combine) => CombineMeshes(combine, true, true);
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) => CombineMeshes(combine, mergeSubMeshes, true);

		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			var verts = new List<Vector3>();
			var norms = new List<Vector3>();
			var uvs = new List<Vector2>();
			var cols = new List<Color>();
			var tris = new List<int>();
			bool allNormals = true, allUv = true, allColors = true;
			foreach (var ci in combine ?? new CombineInstance[0])
			{
				var m = ci.mesh;
				if (m == null)
					continue;
				int start = verts.Count;
				foreach (var v in m._vertices)
					verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
				allNormals &= m._normals.Length == m._vertices.Length;
				allUv &= m._uv.Length == m._vertices.Length;
				allColors &= m._colors.Length == m._vertices.Length;
				foreach (var v in m._normals)
					norms.Add(useMatrices ? ci.transform.MultiplyVector(v).normalized : v);
				uvs.AddRange(m._uv);
				cols.AddRange(m._colors);
				foreach (var t in m._triangles)
					tris.Add(start + t);
			}
			Clear();
			_vertices = verts.ToArray();
			_triangles = tris.ToArray();
			if (allNormals)
				_normals = norms.ToArray();
			if (allUv)
				_uv = uvs.ToArray();
			if (allColors)
				_colors = cols.ToArray();
			RecalculateBounds();
		}
	}

	public class MeshFilter : Component
	{
		Mesh shared;
		int ownedBy; // id of the filter whose own copy the mesh is (a clone must make its own)

		public Mesh sharedMesh { get => shared; set { shared = value; ownedBy = 0; } }

		// The first read gives this filter its own copy of the shared mesh.
		public Mesh mesh
		{
			get
			{
				if (ownedBy != GetInstanceID() || shared == null)
				{
					var copy = new Mesh();
					if (shared != null)
					{
						copy.name = shared.name + " Instance";
						// The copy keeps the normals, uv or colors only where that array's length
						// equals the vertex count; Unity's copy keeps them as they are.
						copy.CombineMeshes(new[] { new CombineInstance { mesh = shared } }, true, false);
					}
					shared = copy;
					ownedBy = GetInstanceID();
				}
				return shared;
			}
			set
			{
				shared = value;
				ownedBy = GetInstanceID();
			}
		}
	}
}
