// Stand-in for Unity UI: RectTransform, Canvas, CanvasGroup and CanvasRenderer (namespace
// UnityEngine). Rectangles follow Unity's anchor rules; nothing is laid out or drawn.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		Vector2 m_anchor_min = new Vector2(0.5f, 0.5f), m_anchor_max = new Vector2(0.5f, 0.5f), m_pivot = new Vector2(0.5f, 0.5f);

		// As in Unity, changing the anchors or the pivot keeps anchoredPosition.
		public Vector2 anchorMin { get { return m_anchor_min; } set { Vector2 a = anchoredPosition; m_anchor_min = value; anchoredPosition = a; } }
		public Vector2 anchorMax { get { return m_anchor_max; } set { Vector2 a = anchoredPosition; m_anchor_max = value; anchoredPosition = a; } }
		public Vector2 pivot { get { return m_pivot; } set { Vector2 a = anchoredPosition; m_pivot = value; anchoredPosition = a; } }
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		/// <summary>The pivot's position relative to the anchor reference point in the parent's rectangle.</summary>
		public Vector2 anchoredPosition
		{
			get { return localPosition - (Vector3)AnchorReference(); }
			set { Vector2 r = AnchorReference(); localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z); }
		}
		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set { Vector2 d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
		}
		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set { Vector2 d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
		}

		Vector2 AnchorReference()
		{
			RectTransform p = parent as RectTransform;
			if (p == null) return Vector2.zero;
			Rect pr = p.rect;
			return pr.position + Vector2.Scale(pr.size, anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot));
		}

		/// <summary>The rectangle in local space, from the anchors, the parent's size and sizeDelta.</summary>
		public Rect rect
		{
			get
			{
				RectTransform p = parent as RectTransform;
				Vector2 size = sizeDelta + (p != null ? Vector2.Scale(anchorMax - anchorMin, p.rect.size) : Vector2.zero);
				return new Rect(-Vector2.Scale(size, pivot), size);
			}
		}

		/// <summary>Corners in world space: bottom left, top left, top right, bottom right.</summary>
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
			fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
			fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
			fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
		}
	}

	public sealed class Canvas : Behaviour
	{
		public int sortingOrder { get; set; }
		public static void ForceUpdateCanvases() { }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
	}

	public sealed class CanvasRenderer : Component { }
}
