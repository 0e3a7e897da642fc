using System;
using UnityEngine.UI;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.Types;

/// <summary>
/// Persistent singleton overlay that shows one blocking platform prompt at a time (controller,
/// user, save mismatch or its confirmation), plus a separate black screen layer. m_cur_prompt
/// records the visible prompt, and NONE means hidden. The static Enable, Disable and IsActive calls
/// all go through it. Enable does nothing when the same prompt is already showing. Otherwise it
/// fires onMessageDisplayEvent, cancels any open platform message dialog and, once a user has
/// begun, the on-screen keyboard, then hides every prompt object and shows only the requested one
/// on the message canvas. Disable hides everything and resets the state to NONE. The black screen
/// is toggled separately and does not affect m_cur_prompt. Start shows the Xbox button art, hides
/// the PS4 art, and begins hidden.
/// </summary>
public class PlatformCriticalMessage : MonoPersistentSingleton<PlatformCriticalMessage> {
    [SerializeField]
    private Canvas m_message_canvas;
    [SerializeField]
    private Image m_controller_text;
    [SerializeField]
    private Image m_user_text;
    [SerializeField]
    private Canvas m_black_screen_canvas;
    [SerializeField]
    private Image m_black_screen;
    [SerializeField]
    private Image m_xbox_controller_button;
    [SerializeField]
    private Image m_ps4_controller_button;
    [SerializeField]
    private GameObject m_save_mismatch_obj;
    [SerializeField]
    private GameObject m_save_mismatch_confirm_obj;
    /// <summary>
    /// Raised only when the displayed prompt changes, before the dialog and keyboard are cancelled
    /// and the objects switched.
    /// </summary>
    public event Action onMessageDisplayEvent;
    private void fire_event(Action _e) {
        if (_e != null) {
            _e();
        }
    }

    private UserControllerPromptType m_cur_prompt;
	
    void disable_objs() {
        m_message_canvas.gameObject.SetActive(false);
        m_controller_text.gameObject.SetActive(false);
        m_user_text.gameObject.SetActive(false);
        m_save_mismatch_obj.SetActive(false);
        m_save_mismatch_confirm_obj.SetActive(false);
    }
		
    void enable_msg(UserControllerPromptType type) {
			
        // Returning early on the same type avoids firing the event again and cancelling dialogs
        // for a prompt that is already up.
        if(m_cur_prompt != type) {
            m_cur_prompt = type;
            fire_event(onMessageDisplayEvent);

            // clear any existing dialog
            DORNEMEX.PlatformProxy.platformFeatures.GetMessageDialog().CancelMessage();

            // disable keyboard if its showing, so it doesnt block driver change prompt etc.
            if(DORNEMEX.PlatformProxy.hasUserBegun)
            {
                // Checked against hasUserBegun first, so the keyboard is only cancelled once a
                // user has begun.
                DORNEMEX.PlatformProxy.platformUserFeatures.GetKeyboard().CancelKeyboard();
            }
			
            // Hides all prompt objects first, so exactly one prompt object is visible afterwards.
            disable_objs();
			
            m_message_canvas.gameObject.SetActive(true);
			
            switch(type) {
                case UserControllerPromptType.CONTROLLER:
                    m_controller_text.gameObject.SetActive(true);
                break;
                case UserControllerPromptType.USER:
                    m_user_text.gameObject.SetActive(true);
                break;
                case UserControllerPromptType.SAVE_VERSION_MISMATCH:
                    m_save_mismatch_obj.SetActive(true);
                break;
                case UserControllerPromptType.SAVE_VERSION_MISMATCH_CONFIRM:
                    m_save_mismatch_confirm_obj.SetActive(true);
                break;
            // Any other type still leaves the message canvas visible with no prompt object shown.
            default:
                break;
            }
        }
    }
		
    void disable_msg() {
        disable_objs();
        m_message_canvas.gameObject.SetActive(false);
        // Resetting to NONE makes IsActive false and lets a later Enable with any type show again.
        m_cur_prompt = UserControllerPromptType.NONE;
    }

    void Start() {
        // show/hide these here for ease
        m_xbox_controller_button.gameObject.SetActive(true);
        m_ps4_controller_button.gameObject.SetActive(false);
        
        Disable();
        m_black_screen.gameObject.SetActive(false);
    }
		
    static public void Enable(UserControllerPromptType type) {
        Instance.enable_msg(type);
    }
		
    static public void Disable() {
        Instance.disable_msg();
    }
    /// <summary>
    /// Turns on both the canvas and the image, since either one alone would not display the black
    /// screen.
    /// </summary>
    static public void EnableBlackScreen() {
        Instance.m_black_screen_canvas.gameObject.SetActive(true);
        Instance.m_black_screen.gameObject.SetActive(true);
    }
    static public void DisableBlackScreen() {
        Instance.m_black_screen_canvas.gameObject.SetActive(false);
        Instance.m_black_screen.gameObject.SetActive(false);
    }
    /// <summary>
    /// True whenever a prompt other than NONE was last enabled and not yet disabled.
    /// </summary>
    static public bool IsActive() {
        return !(Instance.m_cur_prompt == UserControllerPromptType.NONE);
    }
}
