/*
 * On Awake, sets the attached Image to the button prompt sprite found at the index given by the
 * configured controller button's enum value.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Input;

public class MUI_ButtonImage : MonoBehaviour {
    [SerializeField] private CONTROLLER_BUTTONS m_button;

    void Awake() {
        Image image = GetComponent<Image>();
        Sprite[] sprites = DORNEMEXButtonPromptImageLibrary.GetButtonPromptImages();
        image.sprite = sprites[(int)m_button];
    }
}
