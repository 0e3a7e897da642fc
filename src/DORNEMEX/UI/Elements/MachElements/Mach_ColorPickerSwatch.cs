/*
 * Shows one colour choice from menu data as a plain swatch, a rainbow swatch or a hair-tone
 * swatch, chosen by the data's two flags. SetData also re-applies the remembered selection and
 * sets the object's visibility from the data. OnSelected and OnDeselected only update that flag,
 * and interaction ends at once. The state queries forward to the last data passed to SetData.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class Mach_ColorPickerSwatch : AMachVisual,
        IMachListable<IMachMenuButtonDisplayable>,
        IMGIAnimatable
    {
        private IMachMenuButtonDisplayable m_data;
        /// <summary>
        /// Kept across SetData calls, so a reused swatch keeps its selection.
        /// </summary>
        private bool m_is_selected;


        [SerializeField] private Image color_swatch;
        [SerializeField] private GameObject rainbow_swatch;
        [SerializeField] private GameObject hairtone_swatch;

        private void set_state_to_disabled()
        {


        }

        private void set_state_to_selected()
        {

            m_is_selected = true;
        }

        private void set_state_to_deselected()
        {


            m_is_selected = false;
        }

        #region IMachListable
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;

            // The colour is assigned even when the plain swatch ends up hidden.
            color_swatch.color = m_data.GetColor();
            // The plain swatch shows only when both flags are false. GetBool shows the rainbow
            // swatch and GetBool2 the hair-tone one; if both are true, both special swatches are
            // active together.
            color_swatch.gameObject.SetActive(!m_data.GetBool() && !m_data.GetBool2());
            rainbow_swatch.SetActive(m_data.GetBool());
            hairtone_swatch.SetActive(m_data.GetBool2());
            if (m_data.IsEnabled())
            {

                if (m_is_selected)
                {
                    set_state_to_selected();
                }
                else
                {
                    set_state_to_deselected();
                }
            }
            else
            {
                set_state_to_disabled();
            }

            // Applied whether or not the entry is enabled.
            gameObject.SetActive(m_data.IsVisible());
        }

        public void InitVisuals(DORNEMEXAnimationSystem anim_sys)
        {
        }
        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected();
        }

        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
            yield break;
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
        {
            set_state_to_deselected();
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
