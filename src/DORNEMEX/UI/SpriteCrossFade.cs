/*
 * Swaps a new sprite in over the previous one with the inherited cross-fade, returning true only
 * when the sprite differs and a fade was started.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI
{
    public class SpriteCrossFade : CanvasGroupCrossFade
    {
        [SerializeField] private Image m_image_old;
        [SerializeField] private Image m_image_new;


        public bool SetNewImage(Sprite new_image, bool animate)
        {
            if (m_image_new.sprite != new_image )
            {
                m_image_old.sprite = m_image_new.sprite;
                m_image_new.sprite = new_image;

                SetCanvasGroup(animate);
                return true;
            }
            return false;

        }
    }

}
