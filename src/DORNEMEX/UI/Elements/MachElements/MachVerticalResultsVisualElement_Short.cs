/*
 * Renders a shorter, two-label results row. SetData stores an IMachMenuButtonDisplayable item and
 * styles the row. Update then copies the title and subheading every frame and restyles from
 * GetBool, which it caches in m_is_player. Styling reads only that cached flag, not the item, so
 * until the first Update with data it reflects the previous item's flag, which starts as false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachVerticalResultsVisualElement_Short : AMachVisual, IMachListable<IMachMenuButtonDisplayable>,
    IMachVListControlDisplayable, IMGIAnimatable
    {
        [SerializeField]
        private TextMeshProUGUI m_label_main;

        [SerializeField]
        private TextMeshProUGUI m_label_req;

        [SerializeField]
        private Image m_bg;

        /// <summary>
        /// Cached copy of m_data.GetBool(), written only in set_visuals_from_data. It chooses
        /// between the regular and Selected text styles and background sprites.
        /// </summary>
        private Boolean m_is_player;

        private IMachMenuButtonDisplayable m_data;
        private Boolean m_is_selected;

        /// <summary>
        /// Needs no data, because it reads only m_is_player. In both branches the background tint
        /// is verticalListResultsSelectedBgColor; only the sprite and the text styling follow the
        /// flag.
        /// </summary>
        private void set_state_to_regular()
        {
            if(!this.m_is_player)
            {
                this.m_label_main.font = MachStyleSupplier.verticalListResultsFont;
                this.m_label_main.color = MachStyleSupplier.verticalListResultsTextColor;
                this.m_label_main.fontSize = MachStyleSupplier.verticalListResultsTextSize;

                this.m_label_req.font = MachStyleSupplier.verticalListResultsFont;
                this.m_label_req.color = MachStyleSupplier.verticalListResultsReqTextColor;
                this.m_label_req.fontSize = MachStyleSupplier.verticalListResultsTextSize;

                this.m_bg.sprite = MachStyleSupplier.verticalListResultsBg;
                this.m_bg.color = MachStyleSupplier.verticalListResultsSelectedBgColor;
            }
            else
            {
                this.m_label_main.font = MachStyleSupplier.verticalListResultsFont;
                this.m_label_main.color = MachStyleSupplier.verticalListResultsSelectedTextColor;
                this.m_label_main.fontSize = MachStyleSupplier.verticalListResultsSelectedTextSize;

                this.m_label_req.font = MachStyleSupplier.verticalListResultsFont;
                this.m_label_req.color = MachStyleSupplier.verticalListResultsSelectedReqTextColor;
                this.m_label_req.fontSize = MachStyleSupplier.verticalListResultsSelectedTextSize;

                this.m_bg.sprite = MachStyleSupplier.verticalListResultsSelectedBg;
                this.m_bg.color = MachStyleSupplier.verticalListResultsSelectedBgColor;
            }

            // Because this clears the flag, set_state_to_selected must call this method before
            // setting the flag back to true.
            this.m_is_selected = false;
        }

        private void set_state_to_selected()
        {
            this.set_state_to_regular();
            this.m_is_selected = true;
        }

        /// <summary>
        /// Disabled has no look of its own and matches regular.
        /// </summary>
        private void set_state_to_disabled()
        {
            this.set_state_to_regular();
        }

        /// <summary>
        /// With data, this refreshes the cached flag and restyles every frame. As the regular
        /// styling clears m_is_selected, each frame with data leaves the flag false, so a later
        /// SetData styles the row as regular.
        /// </summary>
        private void set_visuals_from_data(Boolean is_data_valid)
        {
            if(is_data_valid)
            {
                this.m_label_main.text = this.m_data.GetTitle();
                this.m_label_req.text = this.m_data.GetSubHeading();

                this.m_is_player = this.m_data.GetBool();

                this.set_state_to_regular();
            }
            else
            {
                // Without data only the two texts are cleared; the background and fonts keep their
                // last state.
                this.m_label_main.text = string.Empty;
                this.m_label_req.text = string.Empty;
            }
        }

        /// <summary>
        /// Reads only m_is_player, so it works before any data is set and uses the flag's default
        /// of false.
        /// </summary>
        void OnAwake()
        {
            this.set_state_to_regular();
        }

        void Update()
        {
            this.set_visuals_from_data(this.m_data != null);
        }

        /// <summary>
        /// Has the same body as the explicit interface SetData below, so callers holding the
        /// concrete type get identical behavior.
        /// </summary>
        public void SetData(IMachMenuButtonDisplayable data)
        {
            this.m_data = data;

            if(this.m_data.IsEnabled())
            {
                if(this.m_is_selected)
                {
                    this.set_state_to_selected();
                }
                else
                {
                    this.set_state_to_regular();
                }
            }
            else
            {
                this.set_state_to_disabled();
            }

            this.gameObject.SetActive(this.m_data.IsVisible());
        }

        /// <summary>
        /// data must not be null, since IsEnabled and IsVisible are read from it at once.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            this.m_data = data;

            if(this.m_data.IsEnabled())
            {
                if(this.m_is_selected)
                {
                    this.set_state_to_selected();
                }
                else
                {
                    this.set_state_to_regular();
                }
            }
            else
            {
                this.set_state_to_disabled();
            }

            // A hidden item deactivates the row, and the per-frame Update stops with it.
            this.gameObject.SetActive(this.m_data.IsVisible());
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            this.set_state_to_selected();
        }

        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
            yield break;
        }

        /// <summary>
        /// Chooses disabled or regular from the item's enabled flag; both clear the selection flag.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
        {
            if(this.m_data.IsEnabled())
            {
                this.set_state_to_regular();
            }
            else
            {
                this.set_state_to_disabled();
            }
        }

        /// <summary>
        /// These queries forward to the stored item and need SetData to have run first.
        /// </summary>
        Boolean IMachListable<IMachMenuButtonDisplayable>.IsEnabled()
        {
            return this.m_data.IsEnabled();
        }

        Boolean IMachListable<IMachMenuButtonDisplayable>.IsSelectable()
        {
            return this.m_data.IsSelectable();
        }

        Boolean IMachListable<IMachMenuButtonDisplayable>.IsVisible()
        {
            return this.m_data.IsVisible();
        }

        IEnumerator IMachVListControlDisplayable.Increment(Boolean value)
        {
            yield break;
        }

        IEnumerator IMachVListControlDisplayable.Decrement(Boolean value)
        {
            yield break;
        }

        void IMachVListControlDisplayable.InitVisuals(Boolean value1, Boolean value2, DORNEMEXAnimationSystem anim_system)
        {

        }

        void IMachVListControlDisplayable.SetArrowStatus(Boolean value1, Boolean value2)
        {
        }

        /// <summary>
        /// Styles from the argument only; both branches give the same look.
        /// </summary>
        void IMachVListControlDisplayable.SetEnabled(Boolean enable)
        {
            if(enable)
            {
                this.set_state_to_regular();
            }
            else
            {
                this.set_state_to_disabled();
            }
        }

        void IMachVListControlDisplayable.SetTitle(String title)
        {
        }

        GameObject IMachVListControlDisplayable.GetAttachPoint()
        {
            return null;
        }
    }
}
