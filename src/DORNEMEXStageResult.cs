using TMPro;
using UnityEngine;

/// <summary>
/// Shows the focus car's place and the current stage for one viewport.
/// </summary>
public class DORNEMEXStageResult : MonoBehaviour, IVisualRequiringViewport
{
    /// <summary>
    ///  The text for the finish pos
    /// </summary>
	[SerializeField]
    private TextMeshProUGUI m_finish_pos = null;

    /// <summary>
    /// the text for the title
    /// </summary>
	[SerializeField]
    private TextMeshProUGUI m_title_text = null;

    /// <summary>
    /// the viewport idx of this ss result
    /// </summary>
    private int m_viewport_idx = 0;

    /// <summary>
    /// Sets the viewport idx
    /// </summary>
    /// <param name="idx">nested viewport idx</param>
    void IVisualRequiringViewport.SetViewportIndex(int idx)
            => m_viewport_idx = idx;

	/// <summary>
	/// Refreshed on every enable; the viewport index must be assigned before activation.
	/// </summary>
	private void OnEnable()
	{
        var car = DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx);
        var place = DORNEMEXPhysXProvider.GetGlobal().GetCarPlace(car);
        m_finish_pos.text = VSUtil.FormatOrdinal(place);
        var data = new PhysType.StageStatus();
        PhysDLL.StageGetStatus(data);
        // The stage index is zero-based, so cur_stage 0 is shown as "STAGE 1".
        m_title_text.text = string.Format("STAGE {0}", data.cur_stage + 1);
    }
}
