/*
 * Shows a skill bonus for one team department, optionally with its maximum and an image that
 * appears once the skill reaches it. SetDepartment sets the label text and resets to the
 * deselected look. SetSkillAndMax writes the text and toggles the max image. Select and Deselect
 * switch colors and scale, and act only when the state actually changes.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DORNEMEX.GameState;

public class SkillDisplayCard : MonoBehaviour {

    [SerializeField] TextMeshProUGUI m_skill_text;
    [SerializeField] TextMeshProUGUI m_department_label;
    [SerializeField] Image m_max_label;

    /// <summary>
    /// When false, the text is only "+skill" and the max image stays hidden.
    /// </summary>
    [SerializeField] bool m_use_skill_max_label;

    enum Style {
        Light,
        Dark
    }

    [SerializeField] Style m_style;

    TeamDepartmentType m_type;
    bool m_is_selected;

    int m_skill_max;

    #region Colors
    Color get_department_color(TeamDepartmentType type) {
        switch (type) {
            case TeamDepartmentType.TDT_ENGINE:
                return MachStyleSupplier.chassisEngineColor;
            case TeamDepartmentType.TDT_AERODYNAMICS:
                return MachStyleSupplier.chassisAeroColor;
            case TeamDepartmentType.TDT_SUSPENSION:
                return MachStyleSupplier.chassisSuspensionColor;
        }

        // An unknown department gets a default Color, which is fully transparent black.
        return new Color();
    }

    string get_department_label(TeamDepartmentType type) {
        switch (type) {
            case TeamDepartmentType.TDT_ENGINE:
                return "ENGINE";
            case TeamDepartmentType.TDT_AERODYNAMICS:
                return "AERO";
            case TeamDepartmentType.TDT_SUSPENSION:
                return "SUSP";
        }

        return string.Empty;
    }
    #endregion Colors

    #region Select/Deselect
    void select_helper() {
        m_skill_text.color = get_department_color(m_type);
        // The Dark style uses the selected label color, and Light uses the alternate one.
        m_department_label.color = 
            (m_style == Style.Dark) ? 
                MachStyleSupplier.teamEmployeeLabelSelectedColor : MachStyleSupplier.teamEmployeeLabelAltSelectedColor;

        m_max_label.color = get_department_color(m_type);

        // The selected skill text is drawn 20% larger in x and y; deselect_helper restores it to
        // 1.
        m_skill_text.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1f);

        m_is_selected = true;
    }

    void deselect_helper() {
        m_skill_text.color = MachStyleSupplier.teamEmployeeLabelDeselectedColor;
        m_department_label.color = MachStyleSupplier.teamEmployeeLabelDeselectedColor;

        m_max_label.color = MachStyleSupplier.teamDepartmentLabelDeselectedColor;

        m_skill_text.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);

        m_is_selected = false;
    }
    #endregion Select / Deselect

    void update_max_label(int skill) {
        // Shown when the skill is at or above the max, for example skill 10 with max 10.
        if (m_use_skill_max_label && m_skill_max <= skill) {
            m_max_label.gameObject.SetActive(true);
        } else {
            m_max_label.gameObject.SetActive(false);
        }
    }

    #region Public Methods
    public void SetDepartment(TeamDepartmentType type) {
        m_type = type;
        m_department_label.text = get_department_label(m_type);
        deselect_helper();
    }

    public void SetSkillAndMax(int skill, int max) {
        string colorHexVal = ColorUtility.ToHtmlStringRGB(MachStyleSupplier.teamEmployeeLabelDeselectedColor);
        // With skill 5 and max 10 this reads "+5" followed by " / 10" at size 24 in the deselected
        // color.
        m_skill_text.text = m_use_skill_max_label ? 
            string.Format("+{0}{1}<color=#{2}> / {3}</color>{4}", skill, "<size=24>", colorHexVal, max, "</size>") : 
            "+" + skill;

        m_skill_max = max;

        update_max_label(skill);
    }

    public void Select() {
        if (!m_is_selected) {
            select_helper();
        }
    }

    public void Deselect() {
        if (m_is_selected)
            deselect_helper();
    }

    #endregion Public Methods
}
