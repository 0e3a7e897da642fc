// Stand-in for the Unity engine: the asset types that rendering and UI share. They keep what is
// set on them and draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; }
		public float mipMapBias { get; set; }
		public static void SetGlobalAnisotropicFilteringLimits(int forcedMin, int globalMax) { }
	}

	public class Texture2D : Texture
	{
		Color[] m_pixels;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			this.width = width; this.height = height; format = textureFormat;
			m_pixels = new Color[Math.Max(0, width * height)];
		}
		public TextureFormat format { get; private set; }
		/// <summary>
		/// Each read builds a new 4x4 texture, as does blackTexture. Unity returns one shared
		/// built-in texture.
		/// </summary>
		public static Texture2D whiteTexture { get { Texture2D t = new Texture2D(4, 4); t.SetPixels(Enumerable.Repeat(Color.white, 16).ToArray()); return t; } }
		public static Texture2D blackTexture { get { Texture2D t = new Texture2D(4, 4); t.SetPixels(Enumerable.Repeat(Color.black, 16).ToArray()); return t; } }
		/// <summary>
		/// Out-of-range coordinates are always clamped, whatever wrapMode says. For example, x = -1
		/// on a 4-wide texture reads column 0. Unity clamps or repeats by the wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) { return m_pixels.Length == 0 ? Color.clear : m_pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) m_pixels[y * width + x] = color; }
		public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }
		public void SetPixels(Color[] colors) { Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length)); }
		public Color32[] GetPixels32() { return Array.ConvertAll(m_pixels, c => (Color32)c); }
		public void SetPixels32(Color32[] colors) { SetPixels(Array.ConvertAll(colors, c => (Color)c)); }
		public void Apply() { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
		public bool Resize(int w, int h) { width = w; height = h; m_pixels = new Color[w * h]; return true; }
		/// <summary>Copies from RenderTexture.active. Nothing is rendered here, so a render target holds black.</summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
		}
		/// <summary>
		/// The format and pixels stay as they are. Unity converts the texture to a compressed
		/// format.
		/// </summary>
		public void Compress(bool highQuality) { }
		int BytesPerPixel { get { return format == TextureFormat.RGB24 ? 3 : format == TextureFormat.Alpha8 ? 1 : 4; } }
		/// <summary>The pixels as raw bytes, rows from the bottom (RGB24, Alpha8, ARGB32; other formats as RGBA32).</summary>
		public byte[] GetRawTextureData()
		{
			int bpp = BytesPerPixel; byte[] b = new byte[m_pixels.Length * bpp];
			for (int i = 0; i < m_pixels.Length; i++)
			{
				Color32 c = m_pixels[i];
				if (bpp == 1) b[i] = c.a;
				else if (bpp == 3) { b[i * 3] = c.r; b[i * 3 + 1] = c.g; b[i * 3 + 2] = c.b; }
				else if (format == TextureFormat.ARGB32) { b[i * 4] = c.a; b[i * 4 + 1] = c.r; b[i * 4 + 2] = c.g; b[i * 4 + 3] = c.b; }
				else { b[i * 4] = c.r; b[i * 4 + 1] = c.g; b[i * 4 + 2] = c.b; b[i * 4 + 3] = c.a; }
			}
			return b;
		}
		public void LoadRawTextureData(byte[] data)
		{
			int bpp = BytesPerPixel;
			if (data.Length < m_pixels.Length * bpp) throw new UnityException("LoadRawTextureData: not enough data provided (will result in overread).");
			for (int i = 0; i < m_pixels.Length; i++)
			{
				if (bpp == 1) m_pixels[i] = new Color32(255, 255, 255, data[i]);
				else if (bpp == 3) m_pixels[i] = new Color32(data[i * 3], data[i * 3 + 1], data[i * 3 + 2], 255);
				else if (format == TextureFormat.ARGB32) m_pixels[i] = new Color32(data[i * 4 + 1], data[i * 4 + 2], data[i * 4 + 3], data[i * 4]);
				else m_pixels[i] = new Color32(data[i * 4], data[i * 4 + 1], data[i * 4 + 2], data[i * 4 + 3]);
			}
		}
		/// <summary>Decodes a PNG (8-bit grey, RGB, RGBA or palette, not interlaced) into this texture, resizing it.</summary>
		public bool LoadImage(byte[] data) { return LoadImage(data, false); }
		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			int w, h; Color32[] px = PngDecoder.Decode(data, out w, out h);
			if (px == null) return false;
			width = w; height = h; format = TextureFormat.RGBA32;
			m_pixels = Array.ConvertAll(px, c => (Color)c);
			return true;
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
		/// <summary>
		/// Any name gives a new shader, so a misspelt name never shows up as null. Unity returns
		/// null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static int PropertyToID(string name) { if (!s_ids.TryGetValue(name, out int id)) s_ids[name] = id = s_ids.Count + 1; return id; }
		public static void SetGlobalFloat(string name, float value) { }
		public static void SetGlobalFloat(int nameID, float value) { }
		public static void SetGlobalVector(string name, Vector4 value) { }
		public static void SetGlobalVector(int nameID, Vector4 value) { }
		public static void SetGlobalColor(string name, Color value) { }
		public static void SetGlobalTexture(string name, Texture value) { }
		public static void SetGlobalTexture(int nameID, Texture value) { }
		public static void EnableKeyword(string keyword) { }
		public static void SetGlobalBuffer(string name, ComputeBuffer value) { }
		public static void DisableKeyword(string keyword) { }
		/// <summary>
		/// Always true here. Unity reports false for a shader the platform cannot run.
		/// </summary>
		public bool isSupported { get { return true; } }
	}

	/// <summary>Keeps the properties set on it, by name or id, and reads them back.</summary>
	public class Material : Object
	{
		readonly Dictionary<int, object> m_props = new Dictionary<int, object>();
		readonly HashSet<string> m_keywords = new HashSet<string>();
		public Material(Shader shader) { this.shader = shader; name = ""; }
		// A material asset whose data is missing art: blank.
		Material() : this((Shader)null) { }
		/// <summary>
		/// Only the shader, name, properties and keywords are copied. The render queue, main
		/// texture offset and scale, and per-name texture offsets and scales start over. Unity
		/// copies all of them.
		/// </summary>
		public Material(Material source) { shader = source.shader; name = source.name; foreach (var kv in source.m_props) m_props[kv.Key] = kv.Value; m_keywords.UnionWith(source.m_keywords); }
		public Shader shader { get; set; }
		public int renderQueue { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		/// <summary>
		/// This offset and the scale below are kept apart from SetTextureOffset and
		/// SetTextureScale. In Unity they are the same values as the _MainTex offset and scale.
		/// </summary>
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public string[] shaderKeywords { get { return System.Linq.Enumerable.ToArray(m_keywords); } set { m_keywords.Clear(); m_keywords.UnionWith(value); } }

		T Get<T>(int id, T fallback) { return m_props.TryGetValue(id, out object v) && v is T t ? t : fallback; }
		/// <summary>
		/// True only once a value has been set under that name or id. Unity answers by whether the
		/// shader declares the property.
		/// </summary>
		public bool HasProperty(string name) { return m_props.ContainsKey(Shader.PropertyToID(name)); }
		public bool HasProperty(int nameID) { return m_props.ContainsKey(nameID); }
		public void SetFloat(string name, float value) { m_props[Shader.PropertyToID(name)] = value; }
		public void SetFloat(int nameID, float value) { m_props[nameID] = value; }
		public float GetFloat(string name) { return Get(Shader.PropertyToID(name), 0f); }
		public float GetFloat(int nameID) { return Get(nameID, 0f); }
		public void SetInt(string name, int value) { SetFloat(name, value); }
		public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
		public int GetInt(string name) { return (int)GetFloat(name); }
		public void SetColor(string name, Color value) { m_props[Shader.PropertyToID(name)] = value; }
		public void SetColor(int nameID, Color value) { m_props[nameID] = value; }
		public Color GetColor(string name) { return Get(Shader.PropertyToID(name), Color.white); }
		public Color GetColor(int nameID) { return Get(nameID, Color.white); }
		public void SetVector(string name, Vector4 value) { m_props[Shader.PropertyToID(name)] = value; }
		public void SetVector(int nameID, Vector4 value) { m_props[nameID] = value; }
		public Vector4 GetVector(string name) { return Get(Shader.PropertyToID(name), Vector4.zero); }
		public Vector4 GetVector(int nameID) { return Get(nameID, Vector4.zero); }
		public void SetTexture(string name, Texture value) { m_props[Shader.PropertyToID(name)] = value; }
		public void SetTexture(int nameID, Texture value) { m_props[nameID] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(Shader.PropertyToID(name), null); }
		public Texture GetTexture(int nameID) { return Get<Texture>(nameID, null); }
		public void SetMatrix(string name, Matrix4x4 value) { m_props[Shader.PropertyToID(name)] = value; }
		public void SetMatrix(int nameID, Matrix4x4 value) { m_props[nameID] = value; }
		public void SetFloatArray(string name, float[] values) { m_props[Shader.PropertyToID(name)] = values; }
		public void SetFloatArray(int nameID, float[] values) { m_props[nameID] = values; }
		public void SetVectorArray(string name, Vector4[] values) { m_props[Shader.PropertyToID(name)] = values; }
		public void SetVectorArray(int nameID, Vector4[] values) { m_props[nameID] = values; }
		readonly Dictionary<int, Vector2> m_offsets = new Dictionary<int, Vector2>(), m_scales = new Dictionary<int, Vector2>();
		public void SetTextureOffset(string name, Vector2 value) { m_offsets[Shader.PropertyToID(name)] = value; }
		public void SetTextureScale(string name, Vector2 value) { m_scales[Shader.PropertyToID(name)] = value; }
		public Vector2 GetTextureOffset(int nameID) { return m_offsets.TryGetValue(nameID, out Vector2 v) ? v : Vector2.zero; }
		public Vector2 GetTextureScale(int nameID) { return m_scales.TryGetValue(nameID, out Vector2 v) ? v : Vector2.one; }
		public void EnableKeyword(string keyword) { m_keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { m_keywords.Remove(keyword); }
		public bool IsKeywordEnabled(string keyword) { return m_keywords.Contains(keyword); }
		public void CopyPropertiesFromMaterial(Material mat) { foreach (var kv in mat.m_props) m_props[kv.Key] = kv.Value; }
	}

	[Serializable]
	public struct Rect : IEquatable<Rect>
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
		public static Rect zero { get { return new Rect(0, 0, 0, 0); } }
		public Vector2 position { get { return new Vector2(x, y); } set { x = value.x; y = value.y; } }
		public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }
		public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } set { x = value.x - width / 2f; y = value.y - height / 2f; } }
		public Vector2 min { get { return new Vector2(xMin, yMin); } }
		public Vector2 max { get { return new Vector2(xMax, yMax); } }
		public float xMin { get { return x; } set { width += x - value; x = value; } }
		public float yMin { get { return y; } set { height += y - value; y = value; } }
		public float xMax { get { return x + width; } set { width = value - x; } }
		public float yMax { get { return y + height; } set { height = value - y; } }
		public bool Contains(Vector2 p) { return p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax; }
		public bool Contains(Vector3 p) { return Contains((Vector2)p); }
		public bool Overlaps(Rect o) { return o.xMax > xMin && o.xMin < xMax && o.yMax > yMin && o.yMin < yMax; }
		public static bool operator ==(Rect a, Rect b) { return a.Equals(b); }
		public static bool operator !=(Rect a, Rect b) { return !a.Equals(b); }
		public bool Equals(Rect o) { return x == o.x && y == o.y && width == o.width && height == o.height; }
		public override bool Equals(object o) { return o is Rect r && Equals(r); }
		public override int GetHashCode() { return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1); }
		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Vector4 border { get; private set; }
		/// <summary>
		/// The bounds are always centred on zero and ignore the pivot. Unity's sprite bounds shift
		/// with the pivot.
		/// </summary>
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); } }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
		}
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
		{
			Sprite s = Create(texture, rect, pivot, pixelsPerUnit);
			s.border = border;
			return s;
		}
	}
	public enum SpriteMeshType { FullRect = 0, Tight = 1 }

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	[Serializable]
	public struct Bounds : IEquatable<Bounds>
	{
		Vector3 m_center, m_extents;
		public Bounds(Vector3 center, Vector3 size) { m_center = center; m_extents = size * 0.5f; }
		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public Vector3 size { get { return m_extents * 2f; } set { m_extents = value * 0.5f; } }
		public Vector3 extents { get { return m_extents; } set { m_extents = value; } }
		public Vector3 min { get { return m_center - m_extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return m_center + m_extents; } set { SetMinMax(min, value); } }
		public void SetMinMax(Vector3 min, Vector3 max) { m_extents = (max - min) * 0.5f; m_center = min + m_extents; }
		public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
		public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
		public void Expand(float amount) { m_extents += new Vector3(amount, amount, amount) * 0.5f; }
		public bool Contains(Vector3 p) { Vector3 a = min, b = max; return p.x >= a.x && p.y >= a.y && p.z >= a.z && p.x <= b.x && p.y <= b.y && p.z <= b.z; }
		public bool Intersects(Bounds o) { return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z; }
		public Vector3 ClosestPoint(Vector3 p) { return Vector3.Max(min, Vector3.Min(max, p)); }
		public float SqrDistance(Vector3 p) { return (ClosestPoint(p) - p).sqrMagnitude; }
		public static bool operator ==(Bounds a, Bounds b) { return a.center == b.center && a.extents == b.extents; }
		public static bool operator !=(Bounds a, Bounds b) { return !(a == b); }
		public bool Equals(Bounds o) { return m_center.Equals(o.m_center) && m_extents.Equals(o.m_extents); }
		public override bool Equals(object o) { return o is Bounds b && Equals(b); }
		public override int GetHashCode() { return m_center.GetHashCode() ^ (m_extents.GetHashCode() << 2); }
	}
}
