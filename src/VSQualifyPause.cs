using Overlay;
using UnityEngine;
using TMPro;
using DORNEMEX;

public class VSQualifyPause : MonoBehaviour, IVisualRequiringViewport
{
    private TextMeshProUGUI m_finish_qualify;
    private int              m_viewport_idx;   // The index of player for this viewport

    // The focus car's fastest lap time
    private float            m_qualify_lap_time;
    
    void IVisualRequiringViewport.SetViewportIndex( int viewport_idx )
    {
        m_viewport_idx = viewport_idx;
    }

    // Update the buttons if the qualify lap time has changed
    private void update_menu()
    {
        DORNEMEXGameMaster game_mast = DORNEMEXGameMaster.GetGlobal();

        PhysType.LCarStats cnst = game_mast.GetFocusCarStats( m_viewport_idx );
        // Zero or less means no timed lap yet, so the option becomes a forfeit.
        m_qualify_lap_time = cnst.fastest_lap;
        
        m_finish_qualify.text = (m_qualify_lap_time>0) ? string.Format("Qualify With {0}",VSUtil.FormatLapTime(m_qualify_lap_time)) : "Forfeit Qualify";
    }

    void Awake()
    {
        m_finish_qualify       = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "Option2Text");
        
    }

    void Enable()
    {
        update_menu();
    }
    
    /// <summary>
    /// Rebuilt every frame so the button text tracks a new fastest lap.
    /// </summary>
    void Update()
    {
        update_menu();
    }
}
