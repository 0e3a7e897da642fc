/*
 * A horizontal slider whose float value runs from minAmt to maxAmt in steps of changeAmt. Left and
 * right input comes from LeftArrow and RightArrow or from a parent UIW_MenuJoystick. Joystick
 * input is forwarded only when the enclosing MUI_VerticalListWrapper is the selection stored in
 * UIScreenHistory. UpdateData runs every frame: it clamps selectedAmt, moves both handle images
 * along travelPath and pushes the value through SetElementValue. OnSelect and OnDeselect swap
 * between the highlighted and unhighlighted image pairs.
 */
using DORNEMEX;
using DORNEMEX.AudioSystem;
using DORNEMEX.Input;
using DORNEMEX.Types;
using DORNEMEX.UI.Attach;
using DORNEMEX.UI.Elements;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements
{
    public class MUI_Slider : AFloatElement, IVerticalListToggle
    {
        public RectTransform travelPath;

        public Image handleImage, barImage;
        public Image handleUnhighlightImage, barUnhighlightImage;

        [HideInInspector]
        public float selectedAmt;

        public float minAmt;
        public float maxAmt = 100.0f;
        public float changeAmt = 10.0f;

        private UIW_MenuJoystick m_menu_joystick;

        protected override void Element_Awake()
        {
            // We have to deselect this element because something is always calling OnSelect() on it before it gets properly instantiated.
            OnDeselect();
        }

        // Because the slider is registered outside the entire screen loop, we do not get registration callbacks as we normally would. Use this instead.
        public override void DoPostScreenRegister()
        {
            // Searches upward through the parents, so the slider must sit under a UIW_MenuJoystick
            // to react to stick input; OnDestroy removes these handlers.
            m_menu_joystick = GetComponentInParent<UIW_MenuJoystick>();

            if (m_menu_joystick != null)
            {
                m_menu_joystick.e_onJoystickLeft += JoystickLeft;
                m_menu_joystick.e_onJoystickRight += JoystickRight;
            }
        }

        protected override void Element_Start()
        {
            SetElementValue(selectedAmt);

            UpdateData();
        }

        void OnDestroy()
        {
            if (m_menu_joystick != null)
            {
                m_menu_joystick.e_onJoystickLeft -= JoystickLeft;
                m_menu_joystick.e_onJoystickRight -= JoystickRight;
            }
        }

        private void JoystickLeft()
        {
            if (BaseSingleton<UIScreenHistory>.Instance.SelectionStorageGetSelected() != null)
            {
                // Expects the wrapper exactly two levels up, on the parent's parent; in any other
                // hierarchy the stick input does nothing.
                MUI_VerticalListWrapper otherWrapper = transform.parent.gameObject.transform.parent.gameObject.GetComponent<MUI_VerticalListWrapper>();

                if (otherWrapper != null)
                {
                    // Matching selection IDs mean this slider's row is the selected row, so only
                    // that row's slider moves.
                    if (otherWrapper.GetSelectionID() == BaseSingleton<UIScreenHistory>.Instance.SelectionStorageGetSelected())
                    {
                        this.LeftArrow();
                    }
                }
            }
        }

        private void JoystickRight()
        {
            if (BaseSingleton<UIScreenHistory>.Instance.SelectionStorageGetSelected() != null)
            {
                MUI_VerticalListWrapper otherWrapper = transform.parent.gameObject.transform.parent.gameObject.GetComponent<MUI_VerticalListWrapper>();

                if (otherWrapper != null)
                {
                    if (otherWrapper.GetSelectionID() == BaseSingleton<UIScreenHistory>.Instance.SelectionStorageGetSelected())
                    {
                        RightArrow();
                    }
                }
            }
        }

        void Update()
        {
            // Because this runs every frame, changes to selectedAmt from SetID, the arrows or the
            // inspector show on the next frame without an explicit refresh.
            UpdateData();
        }

        public void OnSelect()
        {
            handleImage.gameObject.SetActive(true);
            barImage.gameObject.SetActive(true);

            handleUnhighlightImage.gameObject.SetActive(false);
            barUnhighlightImage.gameObject.SetActive(false);
        }

        public void OnDeselect()
        {
            handleImage.gameObject.SetActive(false);
            barImage.gameObject.SetActive(false);

            handleUnhighlightImage.gameObject.SetActive(true);
            barUnhighlightImage.gameObject.SetActive(true);
        }

        public void SetOnSelect(Action<float> on_select_handler)
        {
            e_onSelected += on_select_handler;
        }

        /// <summary>
        /// The int is stored as a float; values out of range are clamped by UpdateData.
        /// </summary>
        public void SetID(int amt)
        {
            this.selectedAmt = amt;

            UpdateData();
        }

        public void UpdateData()
        {
            if (selectedAmt <= minAmt)
            {
                selectedAmt = minAmt;
            }
            if (selectedAmt >= maxAmt)
            {
                selectedAmt = maxAmt;
            }

            // Normalised position: with minAmt 0, maxAmt 100, selectedAmt 30 and a travelPath
            // width of 400, amt is 0.3 and the handle goes to x = 120.
            float amt = (selectedAmt - minAmt) / (maxAmt - minAmt);

            float handlePosition = travelPath.sizeDelta.x * amt;

            // Both handle images move together, so switching the highlight state does not make the
            // handle jump.
            if (handlePosition != handleImage.rectTransform.anchoredPosition.x)
            {
                handleImage.rectTransform.anchoredPosition = new Vector2(handlePosition, handleImage.rectTransform.anchoredPosition.y);
                handleUnhighlightImage.rectTransform.anchoredPosition = new Vector2(handlePosition, handleUnhighlightImage.rectTransform.anchoredPosition.y);
            }

            SetElementValue(selectedAmt);
        }

        public void RightArrow()
        {
            // With changeAmt 10 and maxAmt 100, a value of 95 goes to 105, is clamped to 100 and
            // plays Bonk, while 80 goes to 90 and plays Select. Landing exactly on the limit also
            // counts as a bonk.
            selectedAmt += changeAmt;

            if (selectedAmt >= maxAmt)
            {
                selectedAmt = maxAmt;
                DORNEMEXAudio.PlayUISound(UISound.Bonk);
            }
            else
            {
                DORNEMEXAudio.PlayUISound(UISound.Select);
            }

            SetElementValue(selectedAmt);

            // The handle is not moved here; the next Update repositions it from selectedAmt.
            OnInteractionEvent();
        }

        public void LeftArrow()
        {
            selectedAmt -= changeAmt;

            if (selectedAmt <= minAmt)
            {
                selectedAmt = minAmt;
                DORNEMEXAudio.PlayUISound(UISound.Bonk);
            }
            else
            {
                DORNEMEXAudio.PlayUISound(UISound.Select);
            }

            SetElementValue(selectedAmt);

            OnInteractionEvent();
        }
    }
}
