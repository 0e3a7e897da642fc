/*
 * Shows its Root child only when the garage setup manager reports more than one setup to choose
 * from, checked once in Awake.
 */
using Overlay;
using UnityEngine;
using TMPro;
using DORNEMEX.Types;

public class VSGarageSetupDisplayButton : MonoBehaviour
{
    // Can the player choose between setups?
    private bool m_can_choose;

    private void Awake()
    {
        GarageSetupManager sm = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();
        m_can_choose = sm.AreMultipleSetupsAvailable();
        GameObject root = VSUtil.FindChildComponent<Transform>(gameObject, "Root").gameObject;
        root.SetActive(m_can_choose);
    }
}
