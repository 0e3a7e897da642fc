/*
 * Shows a controller button icon beside a text label. On start, and whenever UpdateData runs, the
 * button enum becomes a sprite index for the child image and the stored text is written into the
 * TextMeshPro field.
 */
using DORNEMEX;
using DORNEMEX.Input;
using DORNEMEX.UI.Elements;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements
{
    [ExecuteInEditMode]
    public class MUI_ButtonPrompt : AButtonElement, IButtonPromptElement
    {
        public CONTROLLER_BUTTONS buttonPromptButton;

        [HideInInspector]
        public MUI_ButtonPromptImage myButtonImage;

        [HideInInspector]
        public TextMeshProUGUI myTextField;

        [HideInInspector]
        public Image myImage;

        [HideInInspector]
        public LayoutElement myLayoutElement;

        public string buttonPromptText = "New Prompt";

        protected override void Element_Start()
        {
            UpdateData();
        }

        public void SetButtonPromptText(string newText)
        {
            this.buttonPromptText = newText;

            // UpdateData passes the stored text back in, so this also re-syncs the field after the
            // text was changed in the inspector.
            if (myTextField.text != this.buttonPromptText)
            {
                myTextField.text = this.buttonPromptText;
            }
        }
        
        public void UpdateData()
        {
            // The enum's numeric value is used as the index into the platform sprite array, so the
            // enum order must match the sprite order.
            myButtonImage.SetImageNum((int)buttonPromptButton);

            SetButtonPromptText(this.buttonPromptText);
        }

        public void ShowImageAndText(bool show)
        {
            myButtonImage.gameObject.SetActive(show);
            myTextField.gameObject.SetActive(show);
        }

        /// <summary>
        /// True when either the icon or the label was switched off, for example by
        /// ShowImageAndText; only the objects' own active flags are checked.
        /// </summary>
        public bool HasHiddenTextOrImage()
        {
            if (!myButtonImage.gameObject.activeSelf)
            {
                return true;
            }
            else if (!myTextField.gameObject.activeSelf)
            {
                return true;
            }

            return false;
        }
    }
}
