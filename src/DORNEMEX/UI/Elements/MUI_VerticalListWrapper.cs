/*
 * A selectable row in a vertical menu list. It forwards selection to the child IVerticalListToggle
 * components, such as sliders, and plays the Highlighted or Normal animator state. OnSelect
 * records this row's selection ID in UIScreenHistory, and child sliders compare against it before
 * reacting to joystick input. Update compares is_selected with was_selected, so the animation
 * plays once per change rather than every frame.
 */
using DORNEMEX.Types;
using DORNEMEX.AudioSystem;
using DORNEMEX.UI.Elements;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX;

namespace DORNEMEX.UI.Elements
{
    [ExecuteInEditMode]
    public class MUI_VerticalListWrapper : AButtonElement, IListElement
    {
    	private bool is_selected = false;
    	private bool was_selected = false;
        private Animator m_anim;

    	private IVerticalListToggle[] verticalMenuElements;

        [SerializeField]
        private string option_name;
        [SerializeField]
        private string override_value;

        [HideInInspector]
        public TextMeshProUGUI highlight_text;

        [HideInInspector]
        public TextMeshProUGUI unhighlight_text;

        private UnityEngine.UI.Image m_image_raycast_object;

        [SerializeField]
        private bool m_is_selectable = true;

        protected override void Element_Awake()
    	{
            // The element's value is the override when one is given, otherwise the displayed
            // option name.
            if (!string.IsNullOrEmpty(override_value)) {
                SetElementValueExplicitly(override_value);
            }
            else {
                SetElementValueExplicitly(option_name);
            }
            // Collected once here, so toggles added later, or on children inactive at Awake, are
            // not notified.
            verticalMenuElements = this.gameObject.GetComponentsInChildren<IVerticalListToggle>();
            m_anim = GetComponent<Animator>();

            // SetSelectable below needs this Image on the same object; it is the raycast target
            // that lets pointer input reach the row.
            m_image_raycast_object = GetComponent<UnityEngine.UI.Image>();

            SetSelectable(m_is_selectable);
        }

        protected override void Element_Start()
        {
            UpdateText();
        }

        private void UpdateText()
        {
            if (highlight_text != null)
            {
                highlight_text.text = this.option_name;
            }

            if (unhighlight_text != null)
            {
                unhighlight_text.text = this.option_name;
            }
        }

        public void SetOptionName(string name)
        {
            this.option_name = name;

            UpdateText();
        }

        protected override void OnValidate()
        {
            base.OnValidate();

            UpdateText();
        }

        void Update()
        {
    		if (was_selected != is_selected)
    		{
                if (m_anim != null)
                {
                    // Both state names must exist in the row's Animator controller.
                    m_anim.Play(is_selected == true ? "Highlighted" : "Normal");
                }
    			
    			was_selected = is_selected;
    		}
        }

    	public void OnSelect()
    	{
            foreach (var toggle in verticalMenuElements)
    		{
    			toggle.OnSelect();
    		}
    		
    		is_selected = true;

            BaseSingleton<UIScreenHistory>.Instance.SelectionStorageSetSelected(GetSelectionID());
        }

    	public void OnDeselect()
    	{
    		foreach (var toggle in verticalMenuElements)
    		{
    			toggle.OnDeselect();
    		}
    		
    		is_selected = false;
    	}

        public bool IsSelected()
        {
            return this.is_selected;
        }

        /// <summary>
        /// Unselectable rows stop receiving pointer raycasts; IsSelectable reports the flag to the
        /// list.
        /// </summary>
        public void SetSelectable(bool is_selectable)
        {
            m_is_selectable = is_selectable;

            m_image_raycast_object.raycastTarget = m_is_selectable;

            // If the element is set to unselectable but it is selected, the solution is to
            // deselect the element.  This can happen because GameObjects are pooled after
            // the active UI screen is established via the UI assembler and the solution is
            // to have a unselectable element deselected.
            if (!is_selectable && is_selected)
            {
                // was_selected stays true here, so Update plays Normal once more on the next frame
                // before it catches up.
                is_selected = false;
                if (m_anim != null)
                {
                    m_anim.Play("Normal");
                }
                foreach (var toggle in verticalMenuElements)
                {
                    toggle.OnDeselect();
                }
            }
        }

        bool IListElement.IsSelectable()
        {
            return m_is_selectable;
        }
    }
}
