// Stand-in for the Unity engine (CoreModule): namespace UnityEngine.Rendering. A command buffer takes
// commands; nothing executes them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	public enum CameraEvent { BeforeDepthTexture = 0, AfterDepthTexture, BeforeDepthNormalsTexture, AfterDepthNormalsTexture, BeforeGBuffer, AfterGBuffer, BeforeLighting, AfterLighting, BeforeFinalPass, AfterFinalPass, BeforeForwardOpaque, AfterForwardOpaque, BeforeImageEffectsOpaque, AfterImageEffectsOpaque, BeforeSkybox, AfterSkybox, BeforeForwardAlpha, AfterForwardAlpha, BeforeImageEffects, AfterImageEffects, AfterEverything, BeforeReflections, AfterReflections, BeforeHaloAndLensFlares, AfterHaloAndLensFlares }
	public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
	public enum BuiltinRenderTextureType { PropertyName = -4, BufferPtr = -3, RenderTexture = -2, BindableTexture = -1, None = 0, CurrentActive = 1, CameraTarget = 2, Depth = 3, DepthNormals = 4, ResolvedDepth = 5, PrepassNormalsSpec = 7, PrepassLight = 8, PrepassLightSpec = 9, GBuffer0 = 10, GBuffer1 = 11, GBuffer2 = 12, GBuffer3 = 13, Reflections = 14, MotionVectors = 15 }
	public enum TextureDimension { Unknown = -1, None = 0, Any = 1, Tex2D = 2, Tex3D = 3, Cube = 4, Tex2DArray = 5, CubeArray = 6 }
	public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10 }
	public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
	public enum ReflectionProbeMode { Baked = 0, Realtime = 1, Custom = 2 }
	public enum GraphicsDeviceType { Direct3D11 = 2, Null = 4, OpenGLCore = 17, Direct3D12 = 18, Vulkan = 21, Metal = 16 }

	public struct RenderTargetIdentifier
	{
		readonly BuiltinRenderTextureType m_type;
		readonly int m_nameID;
		readonly Texture m_texture;
		public RenderTargetIdentifier(BuiltinRenderTextureType type) { m_type = type; m_nameID = -1; m_texture = null; }
		public RenderTargetIdentifier(int nameID) { m_type = BuiltinRenderTextureType.PropertyName; m_nameID = nameID; m_texture = null; }
		public RenderTargetIdentifier(Texture tex) { m_type = BuiltinRenderTextureType.RenderTexture; m_nameID = -1; m_texture = tex; }
		public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) { return new RenderTargetIdentifier(type); }
		public static implicit operator RenderTargetIdentifier(int nameID) { return new RenderTargetIdentifier(nameID); }
		public static implicit operator RenderTargetIdentifier(Texture tex) { return new RenderTargetIdentifier(tex); }
		public override string ToString() { return m_texture != null ? m_texture.name : m_type == BuiltinRenderTextureType.PropertyName ? "NameID " + m_nameID : m_type.ToString(); }
	}

	/// <summary>Takes the commands given to it; nothing executes them.</summary>
	public class CommandBuffer : IDisposable
	{
		public string name { get; set; } = "";
		/// <summary>
		/// Clear and Release have nothing to drop, as no command is stored; every recording method
		/// below likewise only returns.
		/// </summary>
		public void Clear() { }
		public void Release() { }
		public void Dispose() { Release(); }
		public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest) { }
		public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat) { }
		public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat, int pass) { }
		public void Blit(Texture source, RenderTargetIdentifier dest) { }
		public void Blit(Texture source, RenderTargetIdentifier dest, Material mat) { }
		public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer = 0, FilterMode filter = FilterMode.Point, RenderTextureFormat format = RenderTextureFormat.Default) { }
		public void ReleaseTemporaryRT(int nameID) { }
		public void SetRenderTarget(RenderTargetIdentifier rt) { }
		public void SetRenderTarget(RenderTargetIdentifier color, RenderTargetIdentifier depth) { }
		public void SetRenderTarget(RenderTargetIdentifier[] colors, RenderTargetIdentifier depth) { }
		public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f) { }
		public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material) { }
		public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int submeshIndex) { }
		public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int submeshIndex, int shaderPass) { }
		public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int submeshIndex, int shaderPass, MaterialPropertyBlock properties) { }
		public void DrawRenderer(Renderer renderer, Material material) { }
		public void DrawRenderer(Renderer renderer, Material material, int submeshIndex) { }
		public void DrawRenderer(Renderer renderer, Material material, int submeshIndex, int shaderPass) { }
		public void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, int shaderPass, Matrix4x4[] matrices, int count, MaterialPropertyBlock properties) { }
		public void SetGlobalTexture(string name, RenderTargetIdentifier value) { }
		public void SetGlobalTexture(int nameID, RenderTargetIdentifier value) { }
		public void SetGlobalFloat(string name, float value) { }
		public void SetGlobalFloat(int nameID, float value) { }
		public void SetGlobalVector(string name, Vector4 value) { }
		public void SetGlobalVector(int nameID, Vector4 value) { }
		public void SetGlobalMatrix(string name, Matrix4x4 value) { }
		public void SetGlobalMatrix(int nameID, Matrix4x4 value) { }
		public void SetViewProjectionMatrices(Matrix4x4 view, Matrix4x4 proj) { }
		public void SetViewport(Rect pixelRect) { }
		public void EnableShaderKeyword(string keyword) { }
		public void DisableShaderKeyword(string keyword) { }
		public void IssuePluginEvent(IntPtr callback, int eventID) { }
		public void IssuePluginEventAndData(IntPtr callback, int eventID, IntPtr data) { }
		public void GenerateMips(RenderTargetIdentifier rt) { }
	}

	/// <summary>Order-2 spherical harmonics for R, G and B (9 coefficients each).</summary>
	public struct SphericalHarmonicsL2 : IEquatable<SphericalHarmonicsL2>
	{
		float[] m_c;
		float[] C { get { return m_c ?? (m_c = new float[27]); } }
		/// <summary>
		/// Only the flat index rgb * 9 + coefficient is checked, so [0, 10] reads and writes
		/// green's coefficient 1 without error, where Unity throws for a coefficient above 8 or a
		/// channel above 2.
		/// </summary>
		public float this[int rgb, int coefficient] { get { return C[rgb * 9 + coefficient]; } set { if (m_c == null) m_c = new float[27]; else m_c = (float[])m_c.Clone(); m_c[rgb * 9 + coefficient] = value; } }
		public void Clear() { m_c = new float[27]; }
		public static SphericalHarmonicsL2 operator *(SphericalHarmonicsL2 lhs, float rhs) { SphericalHarmonicsL2 r = new SphericalHarmonicsL2(); for (int i = 0; i < 27; i++) r.C[i] = lhs.C[i] * rhs; return r; }
		public static SphericalHarmonicsL2 operator +(SphericalHarmonicsL2 lhs, SphericalHarmonicsL2 rhs) { SphericalHarmonicsL2 r = new SphericalHarmonicsL2(); for (int i = 0; i < 27; i++) r.C[i] = lhs.C[i] + rhs.C[i]; return r; }
		public bool Equals(SphericalHarmonicsL2 o) { for (int i = 0; i < 27; i++) if (C[i] != o.C[i]) return false; return true; }
		public override bool Equals(object o) { return o is SphericalHarmonicsL2 s && Equals(s); }
		public override int GetHashCode() { int h = 17; foreach (float f in C) h = h * 29 + f.GetHashCode(); return h; }
		public static bool operator ==(SphericalHarmonicsL2 a, SphericalHarmonicsL2 b) { return a.Equals(b); }
		public static bool operator !=(SphericalHarmonicsL2 a, SphericalHarmonicsL2 b) { return !a.Equals(b); }
	}
}
