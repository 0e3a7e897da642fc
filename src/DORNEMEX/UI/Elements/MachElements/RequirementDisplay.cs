/*
 * Shows one requirement line whose icon and text color switch between the completion and failure
 * styles.
 */
using DORNEMEX.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
  public class RequirementDisplay : MonoBehaviour
  {
    [SerializeField]
    private Image m_completion_icon = null;
    [SerializeField]
    private TextMeshProUGUI m_description = null;

    public void SetAchieved(bool achieved)
    {
      m_completion_icon.sprite = achieved ? MachStyleSupplier.completionIcon : MachStyleSupplier.failureIcon;
      m_completion_icon.color = achieved ? MachStyleSupplier.completionColor : MachStyleSupplier.failureColor;
      // An achieved row uses the list's selected text color for its text, while an unmet row tints
      // both icon and text with the failure color.
      m_description.color = achieved ? MachStyleSupplier.verticalListWrapperSelectedTextColor : MachStyleSupplier.failureColor;
    }

    public void SetDescriptionText(string description)
    {
      m_description.text = description;
    }
  }
}
