/*
 * Fills one contract slot with a team name and icon: an empty or null name shows the empty sprite
 * and "--", a named team gets the filled sprite, or the special sprite and special-offer colors
 * when isSpecial is set.
 */
using DORNEMEX.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
  public class ContractDisplay : MonoBehaviour
  {
    [SerializeField]
    private Image m_contract_icon = null;
    [SerializeField]
    private TextMeshProUGUI m_description = null;
    [SerializeField]
    private Sprite m_filled_sprite = null;
    [SerializeField]
    private Sprite m_empty_sprite = null;
    [SerializeField]
    private Sprite m_special_sprite = null;

    public void SetTeam(string teamName, bool isSpecial = false)
    {
      // Both colors are reset to the career accent first, so a slot reused after showing a special
      // offer drops the special tint.
      m_description.color = MachStyleSupplier.modeAccentCareer;
      m_contract_icon.color = MachStyleSupplier.modeAccentCareer;
      if (string.IsNullOrEmpty(teamName))
      {
        m_contract_icon.sprite = m_empty_sprite;
        m_description.text = "--";
      }
      else
      {
        m_description.text = teamName;
        m_contract_icon.sprite = isSpecial ? m_special_sprite : m_filled_sprite;
        if (isSpecial)
        {
          m_description.color = MachStyleSupplier.careerSpecialOfferColor;
          m_contract_icon.color = MachStyleSupplier.careerSpecialOfferIconColor;
        }
      }

    }
  }
}
