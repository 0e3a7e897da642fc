/*
 * Only when running as the game project, sets this Image's sprite on wake to the prompt library
 * entry at the configured button's enum value, so the enum order must match the array order.
 */
using DORNEMEX.Input;
using DORNEMEX.Globals;
using UnityEngine;
using UnityEngine.UI;

public class VSButtonPromptImage : MonoBehaviour
{
    // ####################### VARIIBALES ######################
    [SerializeField]
    private CONTROLLER_BUTTONS m_button;

    // ####################### MonoBehaviour ######################
    void Awake()
    {
        if (AppManager.AppRunModeIsGameProject())
        {
            Image img = GetComponent<Image>();
            Sprite[] sprites = DORNEMEXButtonPromptImageLibrary.GetButtonPromptImages();
            img.sprite = sprites[(int)m_button];
        }
    }
}
