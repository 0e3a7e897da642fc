/*
 * Cross-fades two CanvasGroups, an outgoing one and an incoming one, over VIEW_CHANGE (0.1)
 * seconds of frame time. SetCanvasGroup resets the alphas and the timer, then Update advances the
 * timer each frame and sets both alphas by the chosen style until the timer reaches VIEW_CHANGE.
 * Because the timer field starts at 0, Update also animates from the first frame before any call.
 * Subclasses move their content between the old and new layers and then call SetCanvasGroup.
 */
using UnityEngine;

namespace DORNEMEX.UI
{
    public class CanvasGroupCrossFade : MonoBehaviour
    {
        [SerializeField] private CanvasGroup m_canvas_group_old;
        [SerializeField] private CanvasGroup m_canvas_group_new;
        [SerializeField] StyleOfTransition m_style_of_transition;

        float m_view_image_t = 0.0f;
        const float VIEW_CHANGE = 0.1f;

        enum StyleOfTransition
        {
            SIMULTANEOUS_CROSSFADE,
            FADEOUT_THEN_FADEIN,
            FADE_IN_NEW,
        }

        public void SetCanvasGroup(bool animate)
        {
            if (animate)
            {
                m_view_image_t = 0.0f;
                m_canvas_group_old.alpha = 1.0f;
                m_canvas_group_new.alpha = 0.0f;
            }
            else
            {
                // Putting the timer at its end makes Update skip the fade, so the swap shows at
                // once.
                m_view_image_t = VIEW_CHANGE;
                m_canvas_group_old.alpha = 0.0f;
                m_canvas_group_new.alpha = 1.0f;
            }

        }

        void Update()
        {
            if (m_view_image_t < VIEW_CHANGE)
            {
                m_view_image_t += Time.deltaTime;
                // Clamping lands the last frame exactly on alpha 1 and stops later updates; for
                // example 0.096 + 0.016 = 0.112 becomes 0.1.
                if (m_view_image_t > VIEW_CHANGE)
                {
                    m_view_image_t = VIEW_CHANGE;
                }

                if (m_style_of_transition == StyleOfTransition.SIMULTANEOUS_CROSSFADE)
                {
                    m_canvas_group_new.alpha = m_view_image_t / VIEW_CHANGE;
                    m_canvas_group_old.alpha = 1.0f - m_canvas_group_new.alpha;
                }
                else if (m_style_of_transition == StyleOfTransition.FADEOUT_THEN_FADEIN)
                {
                    // Half of VIEW_CHANGE: the old group fades out from 0 to 0.05 s, then the new
                    // one fades in from 0.05 to 0.1 s, reaching 1 at the end.
                    float breakpoint = 0.05f;

                    if (m_view_image_t < breakpoint)
                    {
                        m_canvas_group_old.alpha = 1.0f - m_view_image_t / breakpoint;
                        m_canvas_group_new.alpha = 0.0f;
                    }
                    else
                    {
                        m_canvas_group_old.alpha = 0.0f;
                        m_canvas_group_new.alpha = (m_view_image_t - breakpoint) / breakpoint;
                    }
                }
                else if (m_style_of_transition == StyleOfTransition.FADE_IN_NEW)
                {
                    m_canvas_group_new.alpha = m_view_image_t / VIEW_CHANGE;
                    // The old group stays fully visible while the new one fades in over it.
                    m_canvas_group_old.alpha = 1.0f;
                }
            }
        }
    }
}
