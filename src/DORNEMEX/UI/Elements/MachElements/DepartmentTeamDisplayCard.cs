/*
 * Fills a card showing one team department's skill. Three switches map the department to a short
 * label, a color and an icon. UpdateDisplay writes those to the card, greying the text, tag and
 * icon with one inactive color when the department is not active. It also shows the maxed tag once
 * the skill reaches the cap.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Elements.MachElements
{
	public class DepartmentTeamDisplayCard : MonoBehaviour
	{
		[SerializeField]
		TextMeshProUGUI m_skill;
        [SerializeField]
        TextMeshProUGUI m_department_label;
		[SerializeField]
		Image m_maxed_tag;
        [SerializeField]
        Image m_department_icon;

		public DepartmentTeamDisplayCard()
		{
			// nothing!
		}

		/// <summary>
		/// Any value not listed yields an empty label.
		/// </summary>
		string get_department_name(TeamDepartmentDisplayType department)
		{
			switch (department)
			{
				case TeamDepartmentDisplayType.TDT_ENGINE:
					return "ENGINE";
				case TeamDepartmentDisplayType.TDT_AERODYNAMICS:
					return "AERO";
				case TeamDepartmentDisplayType.TDT_SUSPENSION:
					return "SUSP";
				case TeamDepartmentDisplayType.TDT_PIT_SPEED:
					return "PIT SPEED";
				case TeamDepartmentDisplayType.TDT_PIT_ACCURACY:
					return "PIT ACCURACY";
				default:
					return string.Empty;
			}
		}

        /// <summary>
        /// The two pit departments share one color. Any other unlisted value returns a Color with
        /// all channels zero, which is fully transparent.
        /// </summary>
        Color get_department_color(TeamDepartmentDisplayType department)
		{
			switch (department)
			{
				case TeamDepartmentDisplayType.TDT_ENGINE:
					return MachStyleSupplier.chassisEngineColor;
				case TeamDepartmentDisplayType.TDT_AERODYNAMICS:
					return MachStyleSupplier.chassisAeroColor;
				case TeamDepartmentDisplayType.TDT_SUSPENSION:
					return MachStyleSupplier.chassisSuspensionColor;
				case TeamDepartmentDisplayType.TDT_PIT_SPEED:
				case TeamDepartmentDisplayType.TDT_PIT_ACCURACY:
					return MachStyleSupplier.pitCrewDepartmentColor;
				default:
					return new Color();
			}
		}

        /// <summary>
        /// The pit departments share one sprite, as they share a color. Unlisted values return
        /// null.
        /// </summary>
        Sprite get_department_icon(TeamDepartmentDisplayType department)
        {
            switch (department)
            {
                case TeamDepartmentDisplayType.TDT_ENGINE:
                    return MachStyleSupplier.chassisEngineSprite;
                case TeamDepartmentDisplayType.TDT_AERODYNAMICS:
                    return MachStyleSupplier.chassisAeroSprite;
                case TeamDepartmentDisplayType.TDT_SUSPENSION:
                    return MachStyleSupplier.chassisSuspensionSprite;
                case TeamDepartmentDisplayType.TDT_PIT_SPEED:
                case TeamDepartmentDisplayType.TDT_PIT_ACCURACY:
                    return MachStyleSupplier.pitCrewDepartmentSprite;
                default:
                    return null;
            }
        }

		/// <summary>
		/// The icon sprite is set whether or not the department is active; only the colors change.
		/// The tag color is shared by the maxed tag and the icon. The tag shows when skill is at or
		/// above the cap: skill 10 with max 10 shows it, skill 9 hides it.
		/// </summary>
		public void UpdateDisplay(TeamDepartmentDisplayType dept_type, int department_skill, int skill_max, bool active)
		{
            m_skill.text = department_skill.ToString();
            m_skill.color = active ? MachStyleSupplier.verticalStatTitleColor : MachStyleSupplier.inactiveDepartmentColor;

            m_department_label.text = get_department_name(dept_type);
            m_department_label.color = active ? MachStyleSupplier.verticalStatSubtitleColor : MachStyleSupplier.inactiveDepartmentColor;

            Color tag_color = active ? get_department_color(dept_type) : MachStyleSupplier.inactiveDepartmentColor;
            m_maxed_tag.color = tag_color;
            m_department_icon.color = tag_color;
            m_department_icon.sprite = get_department_icon(dept_type);
            m_maxed_tag.gameObject.SetActive(department_skill >= skill_max);
        }
	}
}
