/*
 * Switches an engine smoke particle system on and off. The system is also handed to a particle
 * system manager with a count of 256, which is told the same playing state. NotifyUpdate acts only
 * when the requested state differs from the current one.
 */
using UnityEngine;

public class DORNEMEXEngineSmokeController : MonoBehaviour
{
    public ParticleSystem m_partsys;

    private DORNEMEXParticleSystemManager m_mgr;

    private bool m_is_smoking = false;

    public DORNEMEXEngineSmokeController()
    {
    }

    private void update_smoking(bool is_smoking)
    {
        m_mgr.SetIsPlaying(is_smoking);

        if (is_smoking)
        {
            m_partsys.Play();
        }
        else
        {
            m_partsys.Stop();
        }

        m_is_smoking = is_smoking;
    }

	private void Start()
    {
        m_mgr = new DORNEMEXParticleSystemManager(m_partsys, 256);
        // Starts out stopped, so smoke appears only after NotifyUpdate(true).
        update_smoking(false);
    }

    public void NotifyUpdate(bool smoke)
    {
        // Calls that repeat the current state are ignored, so Play and Stop are not sent again
        // each time.
        if (m_is_smoking != smoke)
        {
            update_smoking(smoke);
        }
    }
}
