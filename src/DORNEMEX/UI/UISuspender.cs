/*
 * Holds one global paused flag on the singleton instance, read and written through static
 * accessors; nothing here reacts to it.
 */
namespace DORNEMEX.UI
{
    public class UISuspender : DORNEMEX.Types.Singleton<UISuspender>
    {
        private bool m_is_paused;

        public static bool IsPaused()
        {
            return Instance.m_is_paused;
        }

        public static void SetPaused( bool on )
        {
            Instance.m_is_paused = on;
        }
    }
}
