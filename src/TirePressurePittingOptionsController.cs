/*
 * Steps a tire pressure option between fixed bounds of 10 and 60 in 0.25 increments and shows it
 * with two decimals. Input handling and arrow hiding follow the same idle-gated pattern as the
 * other pitting option controllers.
 */
using Overlay;
using UnityEngine;
using UnityEngine.UI;

public class TirePressurePittingOptionsController : AFloatPittingOptionController
{
    /// <summary>
    /// The bounds are constants here, not inspector fields like defaultValue.
    /// </summary>
    private const float minValue = 10;
    private const float maxValue = 60;
    public float defaultValue = 30;

    public override void SetDefaultValue()
    {
        // The default of 30 shows as "30.00".
        this.m_option_field.text = this.defaultValue.ToString("n2");
        this.m_option_title.text = this.m_title;
        this.m_current_value = this.defaultValue;
    }

    private void Update()
    {
        // 0.25 is exact in binary, so steps starting from 30 land exactly on 10 and 60, and these
        // checks match at the bounds.
        if (Mathf.Approximately(this.m_current_value, minValue))
        {
            if (this.m_leftArrow.activeSelf)
            { this.m_leftArrow.SetActive(false); }
        }
        else if (Mathf.Approximately(this.m_current_value, maxValue))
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
        if (this.m_current_value > minValue)
        {
            if (this.m_animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                this.m_animator.SetTrigger("left");
                // There is no clamp after the step; the value stays within 10 to 60 as long as it
                // starts on the 0.25 grid. For example, 10.25 becomes 10, after which Left
                // refuses.
                this.m_current_value -= 0.25f;
                this.m_option_field.text = this.m_current_value.ToString("n2");
                OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Select);
            }
        }
        else
        {
            OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Bonk);
        }
    }

    public override void Right()
    {
        if (this.m_current_value < maxValue)
        {
            if (this.m_animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                this.m_animator.SetTrigger("right");
                // Same as Left in the other direction: up 0.25, so 59.75 becomes 60.00.
                this.m_current_value += 0.25f;
                this.m_option_field.text = this.m_current_value.ToString("n2");
                OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Select);
            }
        }
        else
        {
            OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Bonk);
        }
    }
}
