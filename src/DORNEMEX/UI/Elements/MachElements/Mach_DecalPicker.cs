/*
 * Shows one decal choice from menu data and falls back to a serialized no_decal sprite when the
 * data has no image. SetData then re-applies the remembered selection flag and shows or hides the
 * object by the data's visibility. The selection callbacks only set that flag, and interaction
 * finishes immediately. The enabled, selectable and visible queries forward to the last data given
 * to SetData.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class Mach_DecalPicker : AMachVisual,
        IMachListable<IMachMenuButtonDisplayable>,
        IMGIAnimatable
    {
        private IMachMenuButtonDisplayable m_data;
        /// <summary>
        /// Kept across SetData calls, so a reused picker keeps its selection.
        /// </summary>
        private bool m_is_selected;


        [SerializeField] private Image decal_swatch;
        [SerializeField] private Sprite no_decal;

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

            decal_swatch.sprite = m_data.GetImage();

            // The fallback runs before the enabled check, so disabled entries with no image also
            // show no_decal.
            if(decal_swatch.sprite == null)
            {
                decal_swatch.sprite = no_decal;
            }
            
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

            // Applied for enabled and disabled data alike.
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
            // Ends at once, so picking a decal plays no interaction animation.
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
