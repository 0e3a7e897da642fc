/*
 * Fills a news article tile from menu data: every image slot gets the article's sprite, plus title
 * and author text, or a placeholder layout when the entry is disabled. Highlighting is handed to
 * an OverlapingButtonAnimationSystem that is initialised in Start, and its own selected flag is
 * the only selection state the tile keeps. SetData reads that flag back so a reused tile keeps its
 * highlight. Interaction waits on the animation system's interaction coroutine, and the enabled,
 * selectable and visible queries forward to the last data given to SetData.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class Mach_ArticleBox : AMachVisual,
        IMachListable<IMachMenuButtonDisplayable>,
        IMGIAnimatable
    {
        /// <summary>
        /// Every entry gets the same sprite in SetData, so the array may hold any number of images,
        /// including none.
        /// </summary>
        [SerializeField] private Image[] m_news_image;
        [SerializeField] private TextMeshProUGUI m_news_title;
        [SerializeField] private TextMeshProUGUI m_news_author;
        [SerializeField] private Image m_background_image;
        [SerializeField] private GameObject m_has_data_object;
        [SerializeField] private GameObject m_doesnt_have_data_object;
        [SerializeField] private OverlapingButtonAnimationSystem m_overlaping_button_anim_sys;
        /// <summary>
        /// All three states set alpha to 1, so a disabled tile is never faded.
        /// </summary>
        [SerializeField] private CanvasGroup m_main_canvas_group;

        private IMachMenuButtonDisplayable m_data;
        void set_state_to_regular(bool instant)
        {
            m_overlaping_button_anim_sys.SetSelected(false, instant);
            m_main_canvas_group.alpha = 1.0f;
        }

        void set_state_to_selected(bool instant)
        {
            m_overlaping_button_anim_sys.SetSelected(true, instant);
            m_main_canvas_group.alpha = 1.0f;
        }

        /// <summary>
        /// Looks the same as the regular state: it deselects the animation system and keeps full
        /// opacity.
        /// </summary>
        void set_state_to_disabled(bool instant)
        {
            set_state_to_regular(instant);
            m_main_canvas_group.alpha = 1.0f;
        }

        void Start()
        {
            m_overlaping_button_anim_sys.Init();
        }

        #region IMachListable
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            if (m_data.IsEnabled())
            {
                m_has_data_object.SetActive(true);
                m_doesnt_have_data_object.SetActive(false);
                for (int i = 0; i < m_news_image.Length; i++)
                {
                    m_news_image[i].sprite = m_data.GetImage();
                }
                m_news_title.text = m_data.GetTitle();
                m_news_author.text = m_data.GetLabel();
                

                // The animation system's selected flag survives SetData. A highlighted tile
                // animates back into the selected state, while an unselected one snaps to regular
                // because instant is true.
                if (m_overlaping_button_anim_sys.GetSelected())
                {
                    set_state_to_selected(false);
                }
                else
                {
                    
                    set_state_to_regular(true);
                }
            }
            else
            {
                // Disabled data switches to the no-data object, puts the MachStyleSupplier
                // background sprite in every image slot and blanks the title. The author text
                // keeps its earlier value.
                m_has_data_object.SetActive(false);
                m_doesnt_have_data_object.SetActive(true);
                for (int i = 0; i < m_news_image.Length; i++)
                {
                    m_news_image[i].sprite = MachStyleSupplier.verticalNewsMenuButtonBg;
                }
                m_news_title.text = string.Empty;
                set_state_to_disabled(true);
            }

            // Applied after either branch, so visibility is independent of whether the entry is
            // enabled.
            gameObject.SetActive(m_data.IsVisible());
        }

        public void InitVisuals(DORNEMEXAnimationSystem anim_sys)
        {
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected(false);
        }

        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
            // The caller waits here until the animation system's interaction sequence finishes.
            yield return m_overlaping_button_anim_sys.OnInteracted();
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
        {
            // Deselection animates rather than snapping. Disabled entries take the disabled state,
            // which looks the same as regular.
            if (m_data.IsEnabled())
            {
                set_state_to_regular(false);
            }
            else
            {
                set_state_to_disabled(false);
            }
        }

        bool IMachListable<IMachMenuButtonDisplayable>.IsEnabled()
        {
            return m_data.IsEnabled();
        }

        bool IMachListable<IMachMenuButtonDisplayable>.IsSelectable()
        {
            return m_data.IsSelectable();
        }

        bool IMachListable<IMachMenuButtonDisplayable>.IsVisible()
        {
            return m_data.IsVisible();
        }
        #endregion
    }
}
