/*
 * On Start, hands the Inspector-set pause flag to UISuspender once.
 */
using UnityEngine;

namespace DORNEMEX.UI
{
    public class UISuspendController : MonoBehaviour
    {
        [SerializeField] private bool m_setPaused;

        void Start()
        {
            UISuspender.SetPaused(m_setPaused);
        }
    }
}
