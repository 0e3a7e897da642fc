/*
 * Steps a percentage option between 0.45 and 0.55 by a tenth of a percentage point and shows it
 * with one decimal. It uses the same idle-gated arrows as the other pitting controllers, but its
 * bound checks also count a value approximately at a bound as having reached it.
 */
using Overlay;
using UnityEngine;
using UnityEngine.UI;

public class WedgePittingOptionsController : AFloatPittingOptionController
{

    public float defaultValue = 0.5f;
    public float minValue = 0.45f;
    public float maxValue = .55f;

    public override void SetDefaultValue()
    {
        // "g3" keeps up to three significant digits, so the default 0.5 shows as "50%".
        this.m_option_field.text = (defaultValue * 100).ToString("g3") + "%";
        this.m_option_title.text = this.m_title;


        //this just helps us track where we are starting from currently
        this.m_current_value = defaultValue;

    }


    private void Update()
    {
        // Approximately absorbs the drift from adding 0.001 repeatedly, which takes up to 50 steps
        // from the default to either bound.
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
        // Both tests are needed: after many 0.001 steps the value can end a hair above 0.45, which
        // the strict comparison alone would treat as room for another step.
        if (m_current_value > minValue && !Mathf.Approximately(this.m_current_value, minValue))
        {
            if (this.m_animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                this.m_animator.SetTrigger("left");
                // 0.1f / 100 is 0.001, a tenth of a point, so 0.5 becomes 0.499 and shows as
                // "49.9%"; the clamp stops the value from passing minValue.
                this.m_current_value -= 0.1f / 100;
                if (this.m_current_value < this.minValue)
                {
                    this.m_current_value = this.minValue;
                }
                this.m_option_field.text = (this.m_current_value * 100).ToString("n1") + "%";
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
        if (this.m_current_value < this.maxValue && !Mathf.Approximately(this.m_current_value, this.maxValue))
        {
            if (this.m_animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                this.m_animator.SetTrigger("right");
                // Same as Left in the other direction: up 0.001, clamped at maxValue, so the top
                // value shows as "55.0%".
                this.m_current_value += 0.1f / 100;
                if (this.m_current_value > this.maxValue)
                {
                    this.m_current_value = this.maxValue;
                }
                this.m_option_field.text = (this.m_current_value * 100).ToString("n1") + "%";
                OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Select);
            }
        }
        else
        {
            OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Bonk);
        }
    }
}
