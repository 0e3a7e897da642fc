// Stand-in for the Unity engine (CoreModule): renderers, meshes and per-renderer properties.
// They keep what is set on them; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool m_enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		MaterialPropertyBlock m_block;
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		/// <summary>
		/// Always false in this stub, since nothing is drawn; in Unity it is true while some camera
		/// sees the renderer.
		/// </summary>
		public bool isVisible { get { return false; } }
		public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; } }
		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])(value ?? new Material[0]).Clone(); } }
		/// <summary>As in Unity, reading material(s) gives this renderer its own copies.</summary>
		public Material material
		{
			get { MakeOwn(); return sharedMaterial; }
			set { sharedMaterial = value; }
		}
		public Material[] materials { get { MakeOwn(); return sharedMaterials; } set { sharedMaterials = value; } }
		bool m_own;
		internal override void ResetForClone() { m_Materials = (Material[])m_Materials.Clone(); m_own = false; }
		void MakeOwn()
		{
			if (m_own) return;
			m_own = true;
			for (int i = 0; i < m_Materials.Length; i++) if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
		}
		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
		public bool receiveShadows { get; set; } = true;
		public int sortingOrder { get; set; }
		public MotionVectorGenerationMode motionVectorGenerationMode { get; set; }
		public virtual Bounds bounds
		{
			get
			{
				MeshFilter mf = GetComponent<MeshFilter>();
				Bounds local = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds();
				return TransformBounds(transform.localToWorldMatrix, local);
			}
		}
		internal static Bounds TransformBounds(Matrix4x4 m, Bounds b)
		{
			Bounds r = new Bounds(m.MultiplyPoint3x4(b.center), Vector3.zero);
			Vector3 e = b.extents;
			for (int i = 0; i < 8; i++)
				r.Encapsulate(m.MultiplyPoint3x4(b.center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
			return r;
		}
		public void SetPropertyBlock(MaterialPropertyBlock properties) { m_block = properties == null ? null : new MaterialPropertyBlock(properties); }
		public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.Clear(); if (m_block != null) dest.CopyFrom(m_block); }
	}
	public enum MotionVectorGenerationMode { Camera = 0, Object = 1, ForceNoMotion = 2 }

	public class MeshRenderer : Renderer
	{
		public Mesh additionalVertexStreams { get; set; }
	}

	public class SkinnedMeshRenderer : Renderer
	{
		float[] m_weights = new float[0];
		internal override void ResetForClone() { base.ResetForClone(); m_weights = (float[])m_weights.Clone(); }
		// Serialized as the engine keeps it, so scene and prefab data can give the mesh.
		[SerializeField] Mesh m_Mesh;
		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
		public Transform[] bones { get; set; } = new Transform[0];
		public SkinQuality quality { get; set; }
		public void SetBlendShapeWeight(int index, float value) { if (index >= m_weights.Length) Array.Resize(ref m_weights, index + 1); m_weights[index] = value; }
	}
	public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public Vector2 size { get; set; }
	}

	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_positions = new Vector3[0];
		internal override void ResetForClone() { base.ResetForClone(); m_positions = (Vector3[])m_positions.Clone(); }
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public bool loop { get; set; }
		public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
		public void SetPositions(Vector3[] positions) { m_positions = (Vector3[])positions.Clone(); }
	}

	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;
		bool m_own;
		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_own = false; } }
		/// <summary>As in Unity, reading mesh gives this filter its own copy.</summary>
		public Mesh mesh
		{
			get { if (!m_own && m_Mesh != null) { Mesh m = new Mesh(); m.CopyFrom(m_Mesh); m.name = m_Mesh.name + " Instance"; m_Mesh = m; m_own = true; } return m_Mesh; }
			set { m_Mesh = value; m_own = true; }
		}
	}

	public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }
	public enum IndexFormat { UInt16 = 0, UInt32 = 1 }

	public sealed class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		readonly List<int[]> m_submeshes = new List<int[]> { new int[0] };
		public Mesh() { name = ""; }
		/// <summary>Names of the mesh's blend shapes (an imported mesh lists them; a new mesh has none).</summary>
		public string[] blendShapeNames { get; set; } = new string[0];
		public int blendShapeCount { get { return blendShapeNames.Length; } }
		public string GetBlendShapeName(int shapeIndex) { return blendShapeNames[shapeIndex]; }
		public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector4[] tangents { get; set; } = new Vector4[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
		public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
		public IndexFormat indexFormat { get; set; }
		public Bounds bounds { get; set; }
		public int subMeshCount { get { return m_submeshes.Count; } set { while (m_submeshes.Count < value) m_submeshes.Add(new int[0]); if (value < m_submeshes.Count) m_submeshes.RemoveRange(value, m_submeshes.Count - value); } }
		public int[] triangles { get { return m_submeshes.SelectMany(t => t).ToArray(); } set { subMeshCount = 1; m_submeshes[0] = (int[])value.Clone(); RecalculateBounds(); } }
		public int[] GetTriangles(int submesh) { return (int[])m_submeshes[submesh].Clone(); }
		public void SetTriangles(int[] tris, int submesh) { subMeshCount = Math.Max(subMeshCount, submesh + 1); m_submeshes[submesh] = (int[])tris.Clone(); }
		public void SetTriangles(List<int> tris, int submesh) { SetTriangles(tris.ToArray(), submesh); }
		/// <summary>
		/// The topology is ignored and the indices are stored as the submesh's plain index list, so
		/// RecalculateNormals reads them as triangles; Unity keeps the topology of each submesh.
		/// </summary>
		public void SetIndices(int[] indices, MeshTopology topology, int submesh) { SetTriangles(indices, submesh); }
		public void Clear() { Clear(true); }
		/// <summary>
		/// keepVertexLayout is ignored, because this stub has no vertex layout to keep.
		/// </summary>
		public void Clear(bool keepVertexLayout) { m_vertices = new Vector3[0]; normals = new Vector3[0]; tangents = new Vector4[0]; uv = uv2 = new Vector2[0]; colors = new Color[0]; colors32 = new Color32[0]; m_submeshes.Clear(); m_submeshes.Add(new int[0]); bounds = new Bounds(); }
		public void RecalculateBounds()
		{
			if (m_vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(m_vertices[0], Vector3.zero);
			foreach (Vector3 v in m_vertices) b.Encapsulate(v);
			bounds = b;
		}
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_vertices.Length];
			foreach (int[] tris in m_submeshes)
				for (int i = 0; i + 2 < tris.Length; i += 3)
				{
					Vector3 f = Vector3.Cross(m_vertices[tris[i + 1]] - m_vertices[tris[i]], m_vertices[tris[i + 2]] - m_vertices[tris[i]]);
					n[tris[i]] += f; n[tris[i + 1]] += f; n[tris[i + 2]] += f;
				}
			normals = n.Select(v => v.normalized).ToArray();
		}
		/// <summary>
		/// These do nothing here; in Unity UploadMeshData(true) makes the mesh data unreadable from
		/// script, but here it stays readable.
		/// </summary>
		public void MarkDynamic() { }
		public void UploadMeshData(bool markNoLongerReadable) { }
		public void Optimize() { }
		internal void CopyFrom(Mesh o)
		{
			m_vertices = (Vector3[])o.m_vertices.Clone(); normals = o.normals; tangents = o.tangents; uv = o.uv; uv2 = o.uv2; colors = o.colors; colors32 = o.colors32;
			bindposes = o.bindposes; boneWeights = o.boneWeights; bounds = o.bounds; indexFormat = o.indexFormat;
			m_submeshes.Clear(); m_submeshes.AddRange(o.m_submeshes.Select(t => (int[])t.Clone()));
		}
		public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
		/// <summary>
		/// Only positions and indices are combined, and Clear empties normals, UVs, tangents and
		/// colors, so the result has none; Unity combines those vertex attributes too.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			var verts = new List<Vector3>(); var subs = new List<List<int>>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null) continue;
				int baseIndex = verts.Count;
				verts.AddRange(useMatrices ? ci.mesh.m_vertices.Select(v => ci.transform.MultiplyPoint3x4(v)) : ci.mesh.m_vertices);
				int[] tris = ci.mesh.GetTriangles(ci.subMeshIndex).Select(t => t + baseIndex).ToArray();
				if (mergeSubMeshes) { if (subs.Count == 0) subs.Add(new List<int>()); subs[0].AddRange(tris); }
				else subs.Add(tris.ToList());
			}
			Clear();
			m_vertices = verts.ToArray();
			subMeshCount = Math.Max(1, subs.Count);
			for (int i = 0; i < subs.Count; i++) m_submeshes[i] = subs[i].ToArray();
			RecalculateBounds();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public struct BoneWeight
	{
	}

	public class LODGroup : Component
	{
		LOD[] m_lods = new LOD[0];
		internal override void ResetForClone() { m_lods = (LOD[])m_lods.Clone(); }
		public bool enabled { get; set; } = true;
		public float size { get; set; } = 1f;
		/// <summary>
		/// Does nothing, so size keeps its value; in Unity this recomputes the group's bounds and
		/// size from its renderers.
		/// </summary>
		public void RecalculateBounds() { }
	}

	public struct LOD
	{
		public float screenRelativeTransitionHeight;
		public Renderer[] renderers;
		public LOD(float screenRelativeTransitionHeight, Renderer[] renderers) { this.screenRelativeTransitionHeight = screenRelativeTransitionHeight; this.renderers = renderers; }
	}

	/// <summary>Keeps the properties set on it, by name or id, and reads them back.</summary>
	public sealed class MaterialPropertyBlock
	{
		readonly Dictionary<int, object> m_props = new Dictionary<int, object>();
		public MaterialPropertyBlock() { }
		internal MaterialPropertyBlock(MaterialPropertyBlock o) { CopyFrom(o); }
		internal void CopyFrom(MaterialPropertyBlock o) { foreach (var kv in o.m_props) m_props[kv.Key] = kv.Value; }
		public void Clear() { m_props.Clear(); }
		T Get<T>(int id, T fallback) { return m_props.TryGetValue(id, out object v) && v is T t ? t : fallback; }
		public void SetFloat(string name, float value) { m_props[Shader.PropertyToID(name)] = value; }
		public void SetFloat(int nameID, float value) { m_props[nameID] = value; }
		public float GetFloat(string name) { return Get(Shader.PropertyToID(name), 0f); }
		public float GetFloat(int nameID) { return Get(nameID, 0f); }
		public void SetInt(string name, int value) { SetFloat(name, value); }
		public void SetColor(string name, Color value) { m_props[Shader.PropertyToID(name)] = value; }
		public void SetColor(int nameID, Color value) { m_props[nameID] = value; }
		public Color GetColor(string name) { return Get(Shader.PropertyToID(name), Color.clear); }
		public Color GetColor(int nameID) { return Get(nameID, Color.clear); }
		public void SetVector(string name, Vector4 value) { m_props[Shader.PropertyToID(name)] = value; }
		public void SetVector(int nameID, Vector4 value) { m_props[nameID] = value; }
		public Vector4 GetVector(string name) { return Get(Shader.PropertyToID(name), Vector4.zero); }
		public Vector4 GetVector(int nameID) { return Get(nameID, Vector4.zero); }
		public void SetTexture(string name, Texture value) { m_props[Shader.PropertyToID(name)] = value; }
		public void SetTexture(int nameID, Texture value) { m_props[nameID] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(Shader.PropertyToID(name), null); }
		public void SetMatrix(string name, Matrix4x4 value) { m_props[Shader.PropertyToID(name)] = value; }
		public void SetMatrix(int nameID, Matrix4x4 value) { m_props[nameID] = value; }
		public void SetFloatArray(string name, float[] values) { m_props[Shader.PropertyToID(name)] = values; }
		public void SetFloatArray(int nameID, float[] values) { m_props[nameID] = values; }
		public void SetVectorArray(string name, Vector4[] values) { m_props[Shader.PropertyToID(name)] = values; }
		public void SetVectorArray(int nameID, Vector4[] values) { m_props[nameID] = values; }
		public void SetBuffer(string name, ComputeBuffer value) { m_props[Shader.PropertyToID(name)] = value; }
		public void SetBuffer(int nameID, ComputeBuffer value) { m_props[nameID] = value; }
	}
}
