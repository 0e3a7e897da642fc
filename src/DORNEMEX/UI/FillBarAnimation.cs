/*
 * Eases a FillBar from the fill it currently reports to a new target fraction over VIEW_CHANGE
 * (0.1) seconds. SetFillBar records the start and target and resets the timer, and Update steps
 * the timer each frame, applying SmoothStep between the two until the timer reaches its end.
 */
using UnityEngine;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI
{
    public class FillBarAnimation : MonoBehaviour
    {
        [SerializeField] private FillBar m_fillbar;

        float m_view_image_t = 0.0f;
        const float VIEW_CHANGE = 0.1f;
        float m_current_fill_amt = 0.0f;
        float m_future_fill_amt = 0.0f;

        public void SetFillBar( float count, float total, bool animate )
        {
            // A total of zero gives an infinite or NaN fraction, since float division does not
            // throw.
            float future_fill = count / total;

            // A repeated target leaves a running animation alone instead of restarting it.
            if( future_fill != m_future_fill_amt )
            {
                m_current_fill_amt = m_fillbar.GetFillBarPercent();
                m_future_fill_amt = future_fill;

                if( animate )
                {
                    m_view_image_t = 0.0f;
                }
                else
                {
                    m_view_image_t = VIEW_CHANGE;
                }

                // With animate false the ratio is already 1, so the bar jumps straight to the
                // target here.
                m_fillbar.SetFillBar(Mathf.SmoothStep(m_current_fill_amt, m_future_fill_amt, m_view_image_t / VIEW_CHANGE), 1.0f);
            }
        }

        void Update()
        {
            if (m_view_image_t < VIEW_CHANGE)
            {
                m_view_image_t += Time.deltaTime;
                if (m_view_image_t > VIEW_CHANGE)
                {
                    m_view_image_t = VIEW_CHANGE;
                }

                // Example: from 0.2 to 0.6, at t = 0.05 the ratio is 0.5 and SmoothStep gives 0.4,
                // passed as a fraction over a total of 1.
                m_fillbar.SetFillBar(Mathf.SmoothStep(m_current_fill_amt, m_future_fill_amt, m_view_image_t / VIEW_CHANGE), 1.0f);
            }
        }
    }
}
