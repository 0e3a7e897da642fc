/*
 * A row that shows two images from its data, a series graphic and an optional make graphic, plus a
 * button prompt while selected. SetData runs set_sprites, and Update runs it again every frame, so
 * the images follow the data without rebinding. Stepping and the visual hooks do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachVerticalList_SeriesMake : AMachVListSwitchable
    {
        // Inspector Fields
        [SerializeField]
        private Image							series_graphic;
        [SerializeField]
        private Image							make_graphic;
        [SerializeField]
        private GameObject						A_ButtonPrompt;

        protected bool							m_is_selected;

        public override IEnumerator Increment(bool is_at_edge)
        {
            yield break;
        }
        public override IEnumerator Decrement(bool is_at_edge)
        {
            yield break;
        }

        public override void InitVisuals(bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system)
        {
        }
        public override void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge)
        { }

        public override void SetEnabled(bool enable)
        { }
        public override void SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            gameObject.SetActive(m_data.IsVisible());

            // Set preset image
            set_sprites();
        }

        public override void OnSelected()
        {
            if (A_ButtonPrompt != null)
            {
                A_ButtonPrompt.SetActive(true);
            }
        }

        public override void OnDeselected()
        {
            if (A_ButtonPrompt != null)
            {
                A_ButtonPrompt.SetActive(false);
            }
        }

        /// <summary>
        /// With data bound, the series image is always shown, even if GetImage returns null. The
        /// make image is shown only when GetImage2 returns a sprite. With no data, both images are
        /// cleared and hidden.
        /// </summary>
        private void set_sprites()
        {
            if (m_data != null)
            {
                series_graphic.gameObject.SetActive(true);
                series_graphic.sprite = m_data.GetImage();

                if(m_data.GetImage2() != null)
                {
                    make_graphic.sprite = m_data.GetImage2();
                    make_graphic.gameObject.SetActive(true);
                }
                else
                {
                    // The sprite is cleared as well as hidden, so the image keeps no reference to
                    // an earlier data's sprite.
                    make_graphic.sprite = null;
                    make_graphic.gameObject.SetActive(false);
                }
            }
            else
            {
                series_graphic.sprite = null;
                make_graphic.sprite = null;

                series_graphic.gameObject.SetActive(false);
                make_graphic.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Polls instead of reacting to events, so any image change the data reports appears on the
        /// next frame.
        /// </summary>
        private void Update()
        {
            set_sprites();
        }
    }
}
