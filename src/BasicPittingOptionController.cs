/*
 * Int option that steps through a list of display strings, with m_current_value used as the index
 * into m_options. Left moves the index up and Right moves it down. Each step happens only while
 * animator layer 0 is in its Idle state. Update shows or hides the arrow objects to match the
 * current position in the list.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Overlay;
using DORNEMEX.AudioSystem;
using DORNEMEX.Types;


public class BasicPittingOptionController : AIntPittingOptionController {
    [SerializeField] private int        m_default_selection = 0;
    [SerializeField] private string[]   m_options;


    public override void        SetDefaultValue() {
        // An out-of-range default leaves the text and value untouched; for example, 3 with three
        // options returns early.
        if (m_default_selection >= m_options.Length || m_default_selection < 0) { return; }

        m_option_field.text = m_options[m_default_selection];
        m_option_title.text = m_title;
        m_current_value     = m_default_selection;
    }

    public void         SetOptions(string[] options) {
        m_options = options;
    }


    /// <summary>
    /// At the last index the left arrow hides, because Left increments and cannot go further; at
    /// index 0 the right arrow hides. With a single option both conditions hold and the first
    /// branch runs, so the right arrow stays shown.
    /// </summary>
    private void    Update() {
        if (m_current_value == m_options.Length-1) {
            if (m_leftArrow.activeSelf) {
                m_leftArrow.SetActive(false);
            }
            if (!m_rightArrow.activeSelf) {
                m_rightArrow.SetActive(true);
            }  
        }
        else if (m_current_value == 0) {
            if (m_rightArrow.activeSelf) {
                m_rightArrow.SetActive(false);
            }
            if (!m_leftArrow.activeSelf) {
                m_leftArrow.SetActive(true);
            } 
        }
        else {
            if (!m_leftArrow.activeSelf) {
                m_leftArrow.SetActive(true);
            }
            if (!m_rightArrow.activeSelf) {
                m_rightArrow.SetActive(true);
            } 
        }
    }

    public override void        Left() {
        // Bonk plays only when the index is already at the last option; otherwise whether the step
        // happens depends on the animator.
        if (m_current_value < m_options.Length - 1) {
            // A press made while the slide animation is not Idle changes nothing and plays no
            // sound.
            if (m_animator.GetCurrentAnimatorStateInfo(0).IsName("Idle")) {
                m_animator.SetTrigger("left");
                m_current_value++;
                m_option_field.text = m_options[m_current_value];
                OverlayHelper.PlaySound(UISound.Select);
            }
        } else {
            OverlayHelper.PlaySound(UISound.Bonk);
        }
    }

    public override void        Right() {
        // Mirror of Left: the index goes down toward 0, and at 0 only the Bonk sound plays.
        if (m_current_value > 0) {
            if (m_animator.GetCurrentAnimatorStateInfo(0).IsName("Idle")) {
                m_animator.SetTrigger("right");
                m_current_value--;
                m_option_field.text = m_options[m_current_value];
                OverlayHelper.PlaySound(UISound.Select);
            }
        } else {
            OverlayHelper.PlaySound(UISound.Bonk);
        }
    }
}
