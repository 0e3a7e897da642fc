// Stand-in for Unity UI (UnityEngine.UI): the drawn elements Graphic, MaskableGraphic, Image, RawImage
// and Text. They keep what is set on them; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour
	{
		static Material s_default_material;
		Material m_material;

		public virtual Color color { get; set; } = Color.white;
		/// <summary>Null sets it back to the default UI material.</summary>
		public virtual Material material { get { return m_material != null ? m_material : (s_default_material ??= new Material(Shader.Find("UI/Default"))); } set { m_material = value; } }
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform { get { return transform as RectTransform; } }

		public virtual void SetLayoutDirty() { }
		public virtual void SetMaterialDirty() { }
		public virtual void SetNativeSize() { }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		/// <summary>Sizes the rectangle to the sprite's pixels, as Unity does.</summary>
		public override void SetNativeSize()
		{
			if (sprite == null) return;
			RectTransform rt = rectTransform;
			rt.anchorMax = rt.anchorMin;
			rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height) * (100f / sprite.pixelsPerUnit);
		}
	}

	public class RawImage : MaskableGraphic { }

	public class Text : MaskableGraphic
	{
		string m_text = "";
		public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
	}
}
