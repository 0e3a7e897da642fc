// Stand-in for the Unity engine (IMGUIModule, and Gizmos from CoreModule): immediate-mode GUI and
// debug gizmos. Controls draw nothing and report no click; state set on them reads back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Ignore = 11, Used = 12 }

	public sealed class Event
	{
		/// <summary>The event being handled; the Player or a test sets it (null outside OnGUI).</summary>
		public static Event current { get; set; }
		public EventType type { get; set; } = EventType.Layout;
		public KeyCode keyCode { get; set; }
		public char character { get; set; }
		public bool shift { get; set; }
		public bool control { get; set; }
		public bool alt { get; set; }
		/// <summary>
		/// The controlID is ignored and the raw event type comes back, whereas Unity filters the
		/// type for the given control.
		/// </summary>
		public EventType GetTypeForControl(int controlID) { return type; }
		public void Use() { type = EventType.Used; }
	}

	public class GUIContent
	{
		public static GUIContent none { get; } = new GUIContent("");
		public GUIContent() : this("") { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; text = ""; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
		public string text { get; set; }
		public Texture image { get; set; }
		public string tooltip { get; set; } = "";
	}

	public sealed class GUIStyle
	{
		public static GUIStyle none { get; } = new GUIStyle();
		public GUIStyle() { }
		/// <summary>
		/// The copy takes only the font size, word wrap, text colour and background. Unity's copy
		/// constructor copies every setting of the style, so other fields of the source are lost
		/// here.
		/// </summary>
		public GUIStyle(GUIStyle other) { fontSize = other.fontSize; wordWrap = other.wordWrap; normal.textColor = other.normal.textColor; normal.background = other.normal.background; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public int fontSize { get; set; }
		public bool wordWrap { get; set; }
		public Font font { get; set; }
		/// <summary>No font is drawn: text is measured at half its font size per character (12 by default).</summary>
		public Vector2 CalcSize(GUIContent content) { float fs = fontSize > 0 ? fontSize : 12f; return new Vector2((content.text ?? "").Length * fs * 0.5f, fs * 1.25f); }
	}
	public sealed class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
		public Texture2D background { get; set; }
	}

	public sealed class GUISkin : ScriptableObject
	{
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
		public GUIStyle box { get; set; } = new GUIStyle();
		public GUIStyle toggle { get; set; } = new GUIStyle();
		public Font font { get; set; }
	}

	public class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static bool changed { get; set; }
		public static bool enabled { get; set; } = true;
		public static int depth { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		/// <summary>
		/// Outside OnGUI this hands out a new skin made of default-constructed styles (font size 0,
		/// which CalcSize measures as 12). Unity's built-in skin comes with styled entries.
		/// </summary>
		public static GUISkin skin { get { return s_skin ?? (s_skin = ScriptableObject.CreateInstance<GUISkin>()); } set { s_skin = value; } }
		static GUISkin s_skin;
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Label(Rect position, GUIContent content) { }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { }
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
		public static bool Toggle(Rect position, bool value, string text) { return value; }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return value; }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
	}

	public sealed class GUILayoutOption
	{
		internal readonly string m_kind; internal readonly float m_value;
		internal GUILayoutOption(string kind, float value) { m_kind = kind; m_value = value; }
	}

	public class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(string style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
	}

	public class GUIUtility
	{
		/// <summary>Turns GUI.matrix by the angle around the pivot (real maths, as Unity does).</summary>
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Matrix4x4 m = Matrix4x4.TRS(pivotPoint, Quaternion.Euler(0f, 0f, angle), Vector3.one) * Matrix4x4.TRS(-pivotPoint, Quaternion.identity, Vector3.one);
			GUI.matrix = m * GUI.matrix;
		}
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation) { }
		public static void DrawMesh(Mesh mesh, Vector3 position) { }
		public static void DrawMesh(Mesh mesh) { }
	}
}
