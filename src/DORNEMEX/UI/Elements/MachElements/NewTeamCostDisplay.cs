/*
 * Shows a series logo beside a cash-formatted new-team cost, or the text "Already Owned" in place
 * of the cost when already_owns is true.
 */
using DORNEMEX.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
  public class NewTeamCostDisplay : MonoBehaviour
  {
    [SerializeField]
    private Image m_series_logo = null;
    [SerializeField]
    private TextMeshProUGUI m_cost = null;

    public void SetDisplay(Sprite series_logo, int cost, bool already_owns)
    {
      m_series_logo.sprite = series_logo;
      m_cost.text = already_owns ? "Already Owned" : cost.MakeCashString();
    }
  }
}
