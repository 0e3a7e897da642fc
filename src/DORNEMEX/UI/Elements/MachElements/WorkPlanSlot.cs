/*
 * Turns a work plan slot's text field on or off through ShowText.
 */
namespace DORNEMEX.UI.Elements.MachElements {
  using UI = UnityEngine.UI;
  using UnityEngine;
  using UnityEngine.UI;

  public class WorkPlanSlot : MonoBehaviour
  {
    [SerializeField]
    private GameObject m_text_field;

    public void ShowText(bool show) {
        m_text_field.SetActive(show);
    }
  }
}
