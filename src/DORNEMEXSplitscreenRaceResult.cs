using TMPro;
using UnityEngine;

/// <summary>
/// Presenter of race results for Split screen
/// </summary>
public class DORNEMEXSplitscreenRaceResult : MonoBehaviour, IVisualRequiringViewport
{
    /// <summary>
    /// the finish pos of the player
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI m_finish_pos = null;

    /// <summary>
    /// the viewport idx of this ss result
    /// </summary>
    private int m_viewport_idx = 0;

    /// <summary>
    /// sets the viewport idx
    /// </summary>
    /// <param name="idx">nested viewport idx</param>
    void IVisualRequiringViewport.SetViewportIndex(int idx)
            => m_viewport_idx = idx;

    /// <summary>
    /// Empty; no setup is needed before OnEnable.
    /// </summary>
    private void Awake() 
    {}
    
    /// <summary>
    /// Reads the place on every enable, so the viewport index must be set before the object is
    /// enabled.
    /// </summary>
    private void OnEnable()
    {
        // Uses the default focus car for the viewport, whereas DORNEMEXStageResult uses the
        // current focus car.
        var car = DORNEMEXGameMaster.GetGlobal().GetDefaultFocusCar(m_viewport_idx);
        var place = DORNEMEXPhysXProvider.GetGlobal().GetCarPlace(car);
        m_finish_pos.text = VSUtil.FormatOrdinal(place);
    }
}
