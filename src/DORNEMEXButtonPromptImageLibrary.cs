/*
 * Scene singleton holding two inspector-set sprite arrays for button prompts, returning the PS4
 * set on that platform and the other set on every other platform.
 */
using static DORNEMEX.PlatformType;
using DORNEMEX.Types;
using UnityEngine;

public class DORNEMEXButtonPromptImageLibrary : MonoSingleton<DORNEMEXButtonPromptImageLibrary>
{
    [SerializeField]
    Sprite[] m_xbone_image_lib;

    [SerializeField]
    Sprite[] m_ps4_image_lib;


    public DORNEMEXButtonPromptImageLibrary()
    {

    }

    void check_button_arrays()
    {
  
    }

    public static Sprite[] GetButtonPromptImages()
    {
        if (Application.isPlaying)
        {
            if (DORNEMEX.PlatformProxy.platformFeatures.GetPlatformType().platform == Platform.PS4)
            {
                return Instance.m_ps4_image_lib;
            }
            return Instance.m_xbone_image_lib;
        }
        // Outside play mode, such as in editor code, there is no instance to read, so null is
        // returned.
        return null;
    }
  

    // Use this for initialization
    void Start()
    {
        check_button_arrays();
    }
}
