// Stand-in for the Unity engine (CoreModule): render targets, GPU buffers and the immediate drawing calls.
// Targets keep their size and format; drawing shows nothing.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
	/// <summary>
	/// Render textures keep a descriptor whose width and height always follow the texture's own,
	/// and GetTemporary reuses a live pooled texture of the same size, format and depth before it
	/// makes a new one; compute buffers keep copies of the arrays set into them, and the drawing
	/// calls do nothing.
	/// </summary>
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGB2101010 = 8, DefaultHDR = 9, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16, RG16 = 25 }
	public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }
	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

	public struct RenderTextureDescriptor
	{
		public RenderTextureDescriptor(int width, int height) : this(width, height, RenderTextureFormat.Default, 0) { }
		public RenderTextureDescriptor(int width, int height, RenderTextureFormat colorFormat, int depthBufferBits) : this()
		{
			this.width = width; this.height = height; this.colorFormat = colorFormat; this.depthBufferBits = depthBufferBits;
			msaaSamples = 1; volumeDepth = 1; dimension = TextureDimension.Tex2D; sRGB = true;
		}
		public int width { get; set; }
		public int height { get; set; }
		public int msaaSamples { get; set; }
		public int volumeDepth { get; set; }
		public RenderTextureFormat colorFormat { get; set; }
		public int depthBufferBits { get; set; }
		public TextureDimension dimension { get; set; }
		public bool sRGB { get; set; }
		public bool useMipMap { get; set; }
		public bool autoGenerateMips { get; set; }
		public bool enableRandomWrite { get; set; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(new RenderTextureDescriptor(width, height, format, depth)) { }
		/// <summary>
		/// readWrite is ignored here, so the texture keeps sRGB true even for Linear, whereas Unity
		/// gives a Linear texture sRGB false.
		/// </summary>
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth, format) { }
		public RenderTexture(RenderTextureDescriptor desc) { descriptor = desc; }
		public RenderTexture(RenderTexture textureToCopy) : this(textureToCopy.descriptor) { }
		// A render texture asset whose data is missing art: blank, like the 4x4 blank textures.
		RenderTexture() : this(4, 4, 0) { }

		RenderTextureDescriptor m_desc;
		public RenderTextureDescriptor descriptor { get { m_desc.width = width; m_desc.height = height; return m_desc; } set { m_desc = value; width = value.width; height = value.height; } }
		public RenderTextureFormat format { get { return m_desc.colorFormat; } set { m_desc.colorFormat = value; } }
		public int depth { get { return m_desc.depthBufferBits; } set { m_desc.depthBufferBits = value; } }
		public int antiAliasing { get { return m_desc.msaaSamples; } set { m_desc.msaaSamples = value; } }
		public bool useMipMap { get { return m_desc.useMipMap; } set { m_desc.useMipMap = value; } }
		public bool autoGenerateMips { get { return m_desc.autoGenerateMips; } set { m_desc.autoGenerateMips = value; } }
		public bool enableRandomWrite { get { return m_desc.enableRandomWrite; } set { m_desc.enableRandomWrite = value; } }
		public TextureDimension dimension { get { return m_desc.dimension; } set { m_desc.dimension = value; } }
		public bool sRGB { get { return m_desc.sRGB; } }

		bool m_created;
		public bool Create() { m_created = true; return true; }
		public bool IsCreated() { return m_created; }
		public void Release() { m_created = false; }

		public static RenderTexture active { get; set; }
		static readonly List<RenderTexture> s_pool = new List<RenderTexture>();
		/// <summary>
		/// readWrite is ignored as in the constructor, so a Linear request still yields sRGB true,
		/// unlike Unity.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default, int antiAliasing = 1)
		{
			RenderTextureDescriptor d = new RenderTextureDescriptor(width, height, format, depthBuffer) { msaaSamples = antiAliasing };
			return GetTemporary(d);
		}
		public static RenderTexture GetTemporary(RenderTextureDescriptor desc)
		{
			RenderTexture rt = s_pool.Find(t => IsAlive(t) && t.width == desc.width && t.height == desc.height && t.format == desc.colorFormat && t.depth == desc.depthBufferBits);
			if (rt != null) { s_pool.Remove(rt); return rt; }
			rt = new RenderTexture(desc) { name = "TempBuffer" };
			rt.Create();
			return rt;
		}
		public static void ReleaseTemporary(RenderTexture temp) { if (temp != null && !s_pool.Contains(temp)) s_pool.Add(temp); }
	}

	/// <summary>A buffer of structs the shaders read; it keeps the data set into it.</summary>
	public sealed class ComputeBuffer : IDisposable
	{
		Array m_data;
		public ComputeBuffer(int count, int stride) : this(count, stride, ComputeBufferType.Default) { }
		/// <summary>
		/// The buffer type is ignored, so Append, Counter and other types act as Default buffers in
		/// this stub, unlike Unity.
		/// </summary>
		public ComputeBuffer(int count, int stride, ComputeBufferType type) { this.count = count; this.stride = stride; IsValidBuffer = true; }
		public int count { get; private set; }
		public int stride { get; private set; }
		bool IsValidBuffer;
		public bool IsValid() { return IsValidBuffer; }
		public void SetData(Array data) { m_data = (Array)data.Clone(); }
		public void SetData<T>(List<T> data) where T : struct { m_data = data.ToArray(); }
		public void SetData(Array data, int managedBufferStartIndex, int computeBufferStartIndex, int count)
		{
			if (m_data == null) m_data = Array.CreateInstance(data.GetType().GetElementType(), this.count);
			Array.Copy(data, managedBufferStartIndex, m_data, computeBufferStartIndex, count);
		}
		public void GetData(Array data) { if (m_data != null) Array.Copy(m_data, data, Math.Min(m_data.Length, data.Length)); }
		public void Release() { IsValidBuffer = false; m_data = null; }
		public void Dispose() { Release(); }
	}
	public enum ComputeBufferType { Default = 0, Raw = 1, Append = 2, Counter = 4, Constant = 8, Structured = 16, IndirectArguments = 256 }

	/// <summary>Draw calls; nothing is shown. Copies between textures that keep pixels do copy them.</summary>
	public sealed class Graphics
	{
		/// <summary>
		/// All three Blit overloads have empty bodies: unlike Unity, nothing is copied into dest or
		/// drawn through the material, so dest keeps its contents.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
		public static void Blit(Texture source, Material mat, int pass = -1) { }
		public static void CopyTexture(Texture src, Texture dst)
		{
			if (src is Texture2D s && dst is Texture2D d && s.width == d.width && s.height == d.height) d.SetPixels(s.GetPixels());
		}
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex = 0, MaterialPropertyBlock properties = null, ShadowCastingMode castShadows = ShadowCastingMode.On, bool receiveShadows = true, Transform probeAnchor = null, bool useLightProbes = true) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
		public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, Matrix4x4[] matrices, int count, MaterialPropertyBlock properties, ShadowCastingMode castShadows, bool receiveShadows, int layer, Camera camera = null) { }
		public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, Matrix4x4[] matrices, int count, MaterialPropertyBlock properties) { }
		public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, Matrix4x4[] matrices, int count) { }
		public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }
	}

	/// <summary>Low-level drawing; nothing is shown. Matrix maths is real.</summary>
	public sealed class GL
	{
		public static bool invertCulling { get; set; }
		/// <summary>Turns a projection matrix into the form the graphics API takes (here: OpenGL-like, unchanged).</summary>
		public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) { return proj; }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f) { }
		public static void Viewport(Rect pixelRect) { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex(Vector3 v) { }
		public static void IssuePluginEvent(IntPtr callback, int eventID) { }
		public static void Flush() { }
	}
}
