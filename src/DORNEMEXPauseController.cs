/*
 * Tracks whether physics is paused and tells registered listeners when that changes. Pause,
 * Unpause and TogglePaused only send requests to physics. m_is_paused and the listeners change
 * only when UpdatePauseStatus polls the physics state, so it must be called after a request for
 * the change to be seen. The constructor makes the newest instance the global one.
 */
using System.Collections.Generic;


public class DORNEMEXPauseController
{
    private static DORNEMEXPauseController g_global = null;

    List<IPauseListener> m_status_listeners;
    bool m_is_paused;

    public DORNEMEXPauseController()
    {
        m_status_listeners = new List<IPauseListener>(256);
        m_is_paused = false;
        g_global = this;
    }

    void request_pause(bool b)
    {
        if(b) {
            PhysDLL.PhysicsPause();
        } else {
            PhysDLL.PhysicsUnpause();
        }
    }

    void actually_set_pause(bool b)
    {
        // Listeners hear only real transitions, not every poll.
        if(b == m_is_paused) return;

        m_is_paused = b;

        for(int i = 0;i < m_status_listeners.Count;++i) {
            m_status_listeners[i].NotifyPauseStatus(b);
        }

        m_is_paused = b;
    }

    public void Destroy()
    {
        g_global = null;
    }

    public static DORNEMEXPauseController GetGlobal()
    {
        DORNEMEXDebug.Assert((g_global != null));
        return g_global;
    }

    public static DORNEMEXPauseController TryGlobal()
    { return g_global; }

    public bool IsPaused() { return m_is_paused; }

    public void Pause() { request_pause(true); }

    public void Unpause() { request_pause(false); }

    public void TogglePaused()
    {
        // Toggles from the last polled state, so two toggles before UpdatePauseStatus both send
        // the same request.
        request_pause(m_is_paused == false);
    }

    public void Register(IPauseListener p)
    { m_status_listeners.Add(p); }

    /// <summary>
    /// List.Remove removes one occurrence, so a listener registered twice stays registered after
    /// one Unregister.
    /// </summary>
    public void Unregister(IPauseListener p)
    { m_status_listeners.Remove(p); }

    public void UpdatePauseStatus()
    {
        actually_set_pause(PhysDLL._PhysicsIsPaused());
    }
};
