/*
 * Lets the player step a percentage option between minValue and maxValue in 5-point steps and
 * shows it as a whole percentage. Left and Right change the value only while the animator is idle,
 * and Update hides the arrow at whichever bound has been reached.
 */
using Overlay;
using UnityEngine;

public class TapePittingOptionsController : AFloatPittingOptionController
{
    /// <summary>
    /// minValue defaults to 0, so with the field defaults the range is 0 to 1.
    /// </summary>
    public float minValue;
    public float defaultValue = 0.5f;
    public float maxValue = 1;

    public override void SetDefaultValue()
    {
        // The default 0.5 shows as "50%"; this line uses no number format, while the arrow
        // handlers use "n0".
        this.m_option_field.text = (defaultValue * 100).ToString() + "%";
        this.m_option_title.text = this.m_title;
        this.m_current_value = defaultValue;
    }

    private void Update()
    {
        // Approximately absorbs the float drift from repeated 0.05 steps. Only the arrow at the
        // reached bound is hidden; the opposite arrow keeps whatever state it had.
        if (Mathf.Approximately(this.m_current_value, this.minValue))
        {
            if (this.m_leftArrow.activeSelf)
            { this.m_leftArrow.SetActive(false); }
        }
        else if (Mathf.Approximately(this.m_current_value, this.maxValue))
        {
            if (this.m_rightArrow.activeSelf)
            { this.m_rightArrow.SetActive(false); }
        }
        else
        {
            if (!this.m_leftArrow.activeSelf)
            { this.m_leftArrow.SetActive(true); }

            if (!this.m_rightArrow.activeSelf)
            { this.m_rightArrow.SetActive(true); }
        }
    }

    public override void Left()
    {
        if (this.m_current_value > this.minValue)
        {
            // Presses made while animator layer 0 is in any state other than Idle are ignored and
            // play no sound.
            if (this.m_animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                this.m_animator.SetTrigger("left");
                // Each press lowers the value by 0.05 and clamps it at minValue. From 0.5 the
                // field reads "45%", and "n0" rounds away drift such as 44.99998.
                this.m_current_value -= 5 / 100f;
                if (this.m_current_value < this.minValue)
                {
                    this.m_current_value = this.minValue;
                }
                this.m_option_field.text = (this.m_current_value * 100).ToString("n0") + "%";
                OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Select);
            }
        }
        else
        {
            // At or below the bound the press only plays the Bonk sound.
            OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Bonk);
        }
    }

    public override void Right()
    {
        if (this.m_current_value < this.maxValue)
        {
            if (this.m_animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                this.m_animator.SetTrigger("right");
                // Same as Left in the other direction: up 0.05, clamped at maxValue.
                this.m_current_value += 5 / 100f;
                if (this.m_current_value > this.maxValue)
                {
                    this.m_current_value = this.maxValue;
                }
                this.m_option_field.text = (this.m_current_value * 100).ToString("n0") + "%";
                OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Select);
            }
        }
        else
        {
            OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Bonk);
        }
    }
}
