// Stand-in for the Unity engine (CoreModule): cameras, lights, probes and scene render settings.
// They keep what is set on them; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Keeps camera, light, probe and scene settings as plain properties; a camera's view and
	/// projection matrices are worked out from its fields and transform unless one has been set,
	/// and its point conversions go from world to camera to clip space and back through those two
	/// matrices.
	/// </summary>
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	[Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3, Rectangle = 3, Disc = 4 }
	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	public sealed class Camera : Behaviour
	{
		public delegate void CameraCallback(Camera cam);
		public enum MonoOrStereoscopicEye { Left = 0, Right = 1, Mono = 2 }
		public static CameraCallback onPreCull, onPreRender, onPostRender;

		public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }
		public static Camera current { get; private set; }
		public static Camera[] allCameras { get { return GameObject.AllLive().SelectMany(g => g.GetComponents<Camera>()).Where(c => c.isActiveAndEnabled).ToArray(); } }

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public float aspect { get { return m_aspect ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); } set { m_aspect = value; } }
		float? m_aspect;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); } }
		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : (int)pixelRect.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : (int)pixelRect.height; } }
		// Serialized as the engine does, so scene data can give a camera its target.
		[SerializeField] RenderTexture m_TargetTexture;
		public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }
		public DepthTextureMode depthTextureMode { get; set; }
		public bool allowHDR { get; set; }
		public bool allowMSAA { get; set; }

		public Matrix4x4 worldToCameraMatrix
		{
			get { return m_worldToCamera ?? Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * transform.worldToLocalMatrix; }
			set { m_worldToCamera = value; }
		}
		Matrix4x4? m_worldToCamera;
		public Matrix4x4 projectionMatrix
		{
			get { return m_projection ?? (orthographic ? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane) : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane)); }
			set { m_projection = value; }
		}
		Matrix4x4? m_projection;
		public Matrix4x4 nonJitteredProjectionMatrix { get { return m_nonjittered ?? projectionMatrix; } set { m_nonjittered = value; } }
		Matrix4x4? m_nonjittered;
		/// <summary>Last frame's view-projection; nothing renders frames here, so it is the current one.</summary>
		public Matrix4x4 previousViewProjectionMatrix { get { return GL.GetGPUProjectionMatrix(nonJitteredProjectionMatrix, true) * worldToCameraMatrix; } }
		/// <summary>The four corners (camera space) of the viewport's frustum slice at distance z: bottom-left, top-left, top-right, bottom-right.</summary>
		public void CalculateFrustumCorners(Rect viewport, float z, MonoOrStereoscopicEye eye, Vector3[] outCorners)
		{
			float hh = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), hw = hh * aspect;
			float x0 = (viewport.xMin * 2f - 1f) * hw, x1 = (viewport.xMax * 2f - 1f) * hw, y0 = (viewport.yMin * 2f - 1f) * hh, y1 = (viewport.yMax * 2f - 1f) * hh;
			outCorners[0] = new Vector3(x0, y0, z); outCorners[1] = new Vector3(x0, y1, z); outCorners[2] = new Vector3(x1, y1, z); outCorners[3] = new Vector3(x1, y0, z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = worldToCameraMatrix.MultiplyPoint(position);
			Vector4 clip = projectionMatrix * new Vector4(v.x, v.y, v.z, 1f);
			if (clip.w == 0f) return new Vector3(0.5f, 0.5f, -v.z);
			return new Vector3((clip.x / clip.w + 1f) * 0.5f, (clip.y / clip.w + 1f) * 0.5f, -v.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 vp = WorldToViewportPoint(position);
			Rect r = pixelRect;
			return new Vector3(r.x + vp.x * r.width, r.y + vp.y * r.height, vp.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Matrix4x4 inv = (projectionMatrix * worldToCameraMatrix).inverse;
			float ndcz = projectionMatrix.MultiplyPoint(new Vector3(0f, 0f, -position.z)).z;
			return inv.MultiplyPoint(new Vector3(position.x * 2f - 1f, position.y * 2f - 1f, ndcz));
		}
		public Vector3 ScreenToWorldPoint(Vector3 position) { Rect r = pixelRect; return ViewportToWorldPoint(new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z)); }
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 origin = orthographic ? near : transform.position;
			return new Ray(origin, near - origin == Vector3.zero ? transform.forward : near - origin);
		}
		/// <summary>
		/// Unlike Unity, which draws the camera's view here, this stub only makes the camera
		/// current while it raises onPreCull, onPreRender and onPostRender in turn, then puts back
		/// the previous current camera.
		/// </summary>
		public void Render() { Camera prev = current; current = this; onPreCull?.Invoke(this); onPreRender?.Invoke(this); onPostRender?.Invoke(this); current = prev; }
		public void CopyFrom(Camera other)
		{
			fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane; depth = other.depth;
			orthographic = other.orthographic; orthographicSize = other.orthographicSize; cullingMask = other.cullingMask; clearFlags = other.clearFlags;
			backgroundColor = other.backgroundColor; rect = other.rect; targetTexture = other.targetTexture; depthTextureMode = other.depthTextureMode;
			transform.position = other.transform.position; transform.rotation = other.transform.rotation;
		}

		internal override void ResetForClone() { m_buffers = new Dictionary<Rendering.CameraEvent, List<Rendering.CommandBuffer>>(); }
		Dictionary<Rendering.CameraEvent, List<Rendering.CommandBuffer>> m_buffers = new Dictionary<Rendering.CameraEvent, List<Rendering.CommandBuffer>>();
		public void AddCommandBuffer(Rendering.CameraEvent evt, Rendering.CommandBuffer buffer) { if (!m_buffers.TryGetValue(evt, out var l)) m_buffers[evt] = l = new List<Rendering.CommandBuffer>(); l.Add(buffer); }
		public void RemoveCommandBuffer(Rendering.CameraEvent evt, Rendering.CommandBuffer buffer) { if (m_buffers.TryGetValue(evt, out var l)) l.Remove(buffer); }
	}

	public sealed class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public LightShadows shadows { get; set; }
		public int cullingMask { get; set; } = -1;
		public LightRenderMode renderMode { get; set; }
	}
	public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }

	public sealed class LightProbes : Object
	{
		public Vector3[] positions { get; set; } = new Vector3[0];
		public int count { get { return positions.Length; } }
		/// <summary>
		/// Unlike Unity, which blends the baked probes around the position, this stub ignores
		/// position and renderer and always gives RenderSettings.ambientProbe.
		/// </summary>
		public static void GetInterpolatedProbe(Vector3 position, Renderer renderer, out Rendering.SphericalHarmonicsL2 probe) { probe = RenderSettings.ambientProbe; }
	}

	public sealed class ReflectionProbe : Behaviour
	{
		public Vector3 size { get; set; } = new Vector3(10f, 10f, 10f);
		public Vector3 center { get; set; }
		public float intensity { get; set; } = 1f;
		public int resolution { get; set; } = 128;
		public Rendering.ReflectionProbeMode mode { get; set; }
		public Bounds bounds { get { return new Bounds(transform.position + center, size); } }
		public int RenderProbe() { return RenderProbe(null); }
		/// <summary>
		/// Unlike Unity, nothing is rendered and targetTexture is ignored; the call only hands out
		/// the next id from a counter shared by all probes, so IsFinishedRendering is true at once
		/// for any id given so far.
		/// </summary>
		public int RenderProbe(RenderTexture targetTexture) { return ++s_render_id; }
		public bool IsFinishedRendering(int renderId) { return renderId <= s_render_id; }
		static int s_render_id;
	}

	public sealed class RenderSettings : Object
	{
		public static bool fog { get; set; }
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static Color fogColor { get; set; } = Color.gray;
		public static float fogDensity { get; set; } = 0.01f;
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
		public static Rendering.AmbientMode ambientMode { get; set; }
		public static Color ambientLight { get { return ambientSkyColor; } set { ambientSkyColor = value; } }
		public static Color ambientSkyColor { get; set; } = new Color(0.212f, 0.227f, 0.259f);
		public static Color ambientEquatorColor { get; set; } = new Color(0.114f, 0.125f, 0.133f);
		public static Color ambientGroundColor { get; set; } = new Color(0.047f, 0.043f, 0.035f);
		/// <summary>The ambient light as harmonics; the stand-in bakes none, so it is zero unless set.</summary>
		public static Rendering.SphericalHarmonicsL2 ambientProbe { get; set; }
		public static Material skybox { get; set; }
		public static Light sun { get; set; }
	}

	[Serializable]
	public struct LayerMask
	{
		static readonly string[] s_names = BuildNames();
		static string[] BuildNames() { string[] n = new string[32]; n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Water"; n[5] = "UI"; return n; }
		int m_Mask;
		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
		public static int NameToLayer(string layerName) { return Array.IndexOf(s_names, layerName); }
		/// <summary>Stand-in hook: names a layer as the project's settings would.</summary>
		public static void SetLayerName(int layer, string name) { s_names[layer] = name; }
	}
}
