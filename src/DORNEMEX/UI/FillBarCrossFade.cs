/*
 * Cross-fades two FillBars: the old bar takes the new bar's previous count and total, the new bar
 * takes the incoming values, and the inherited fade plays.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI;
using DORNEMEX.UI.Elements.MachElements;


namespace DORNEMEX.UI
{
    public class FillBarCrossFade : CanvasGroupCrossFade
    {
        [SerializeField] private FillBar m_fillbar_old;
        [SerializeField] private FillBar m_fillbar_new;


        public void SetFillBar( float count, float total, bool animate)
        {
            // Unchanged values return early, so no fade restarts.
            if ( m_fillbar_new.GetFillBarCount() != count || m_fillbar_new.GetFillBarTotal() != total )
            {
                m_fillbar_old.SetFillBar( m_fillbar_new.GetFillBarCount(), m_fillbar_new.GetFillBarTotal());
                m_fillbar_new.SetFillBar( count, total );

                SetCanvasGroup( animate );
            }
        }
    }
}
