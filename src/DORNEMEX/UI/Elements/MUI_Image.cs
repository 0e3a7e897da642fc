using DORNEMEX.Types;
using DORNEMEX.UI.Elements;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements
{
    /// <summary>
    /// An image element whose own RectTransform is resized to the sprite's native size.
    /// </summary>
    public class MUI_Image : AValuelessElement
    {
        public Sprite SourceImage;

        [SerializeField]
        [HideInInspector]
        private Image m_image;
    	
        /// <summary>
        /// Editor hook: finds the child Image if none is cached, applies SourceImage and resizes.
        /// </summary>
        protected override void OnValidate()
        {
            base.OnValidate();

            if (m_image == null)
            {
                m_image = GetComponentInChildren<Image>();
    		}

            if (m_image != null)
            {
                if (m_image.sprite != SourceImage)
                {
                    m_image.sprite = SourceImage;
                }
            }

            scale_image();
        }

        /// <summary>
        /// Sets the Image to the sprite's pixel size, then copies that size to this object's rect.
        /// A null sprite leaves both sizes unchanged.
        /// </summary>
        private void scale_image()
        {
            if (m_image != null)
            {
                if (m_image.sprite != null)
                {
                    m_image.SetNativeSize();

                    GetComponent<RectTransform>().sizeDelta = m_image.rectTransform.sizeDelta;
                }
            }
        }

        /// <summary>
        /// The image is enabled before the sprite is assigned, so an earlier TurnOffImage does not
        /// keep it hidden.
        /// </summary>
        public void SetImage(Sprite image)
        {
            if (m_image == null)
            {
                m_image = GetComponentInChildren<Image>();
            }

            TurnOnImage();

            m_image.sprite = image;

            scale_image();
        }

        public void SetImageAndColor(Sprite image, Color baseColor)
        {
            if (m_image == null)
            {
                m_image = GetComponentInChildren<Image>();
            }

            TurnOnImage();

            m_image.sprite = image;

            m_image.color = baseColor;

            scale_image();
        }
    	
    	/// <summary>
    	/// m_image must already be cached by OnValidate, SetImage or SetImageAndColor.
    	/// </summary>
    	public void TurnOffImage()
    	{
    		m_image.enabled = false;
    	}
    	
    	public void TurnOnImage()
    	{
    		m_image.enabled = true;
    	}
    }
}
