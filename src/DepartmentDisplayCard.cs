/*
 * Shows one department's maximum value and, when selected, colors it by department. SetDepartment
 * sets the type and label and resets to the deselected look. Select and Deselect switch the look
 * only when the state actually changes. SetDepartmentMax updates the number and plays an appear or
 * disappear animation only when the maxed state flips. Init must supply the animation system
 * before any such flip.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DepartmentDisplayCard : MonoBehaviour
{
	[SerializeField]
	TextMeshProUGUI m_department_max_text;
	[SerializeField]
	TextMeshProUGUI m_department_label;
    [SerializeField]
    Image m_maxed_display;
    [SerializeField]
    private Animator m_max_display_anim;

    DORNEMEX.GameState.TeamDepartmentType m_type;

    DORNEMEXAnimationSystem m_anim_system;

    private const string ANIM_MAXDISPLAY_TRANSITION_ON = "Appear";
    private const string ANIM_MAXDISPLAY_TRANSITION_OFF = "Disappear";

	bool m_is_selected = false;
    /// <summary>
    /// Tracks whether the appear animation was last played, so repeated calls with the same maxed
    /// state do not replay it.
    /// </summary>
    bool max_display_on = false;

	public DepartmentDisplayCard()
	{
		// nothing!
	}

    public void Init(DORNEMEXAnimationSystem anim_system)
    {
        m_anim_system = anim_system;
    }

	Color get_department_color(DORNEMEX.GameState.TeamDepartmentType type)
	{
		switch (type)
		{
			case DORNEMEX.GameState.TeamDepartmentType.TDT_ENGINE:
				return MachStyleSupplier.chassisEngineColor;
			case DORNEMEX.GameState.TeamDepartmentType.TDT_AERODYNAMICS:
				return MachStyleSupplier.chassisAeroColor;
			case DORNEMEX.GameState.TeamDepartmentType.TDT_SUSPENSION:
				return MachStyleSupplier.chassisSuspensionColor;
			default:
				return new Color();
		}
	}

	string get_department_label(DORNEMEX.GameState.TeamDepartmentType type)
	{
		switch (type)
		{
			case DORNEMEX.GameState.TeamDepartmentType.TDT_ENGINE:
				return "ENGINE";
			case DORNEMEX.GameState.TeamDepartmentType.TDT_AERODYNAMICS:
				return "AERO";
			case DORNEMEX.GameState.TeamDepartmentType.TDT_SUSPENSION:
				return "SUSP";
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// Reads m_type, so SetDepartment should come first; before that the type is the enum's default
	/// value. The max number is enlarged to 1.2 on x and y.
	/// </summary>
	void select_helper()
	{
		m_department_max_text.color = get_department_color(m_type);
		m_department_label.color = MachStyleSupplier.teamDepartmentLabelSelectedColor;
        m_maxed_display.color = get_department_color(m_type);
        m_department_max_text.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);
		m_is_selected = true;
	}

	void deselect_helper()
	{
		m_department_max_text.color = MachStyleSupplier.teamDepartmentLabelDeselectedColor;
		m_department_label.color = MachStyleSupplier.teamDepartmentLabelDeselectedColor;
        m_maxed_display.color = MachStyleSupplier.teamDepartmentLabelDeselectedColor;
        m_department_max_text.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		m_is_selected = false;
	}

	/// <summary>
	/// The deselect reset also clears m_is_selected, so a later Select applies the new department's
	/// color.
	/// </summary>
	public void SetDepartment(DORNEMEX.GameState.TeamDepartmentType type)
	{
		m_type = type;
		m_department_label.text = get_department_label(type);
		deselect_helper ();
	}

	/// <summary>
	/// Only flips play animations: calls with true, true, false play "Appear" once, then
	/// "Disappear" once. The flag starts false, so a first call with false plays nothing.
	/// m_anim_system must already be set by Init when a flip happens.
	/// </summary>
	public void SetDepartmentMax(int max, bool is_maxed)
	{
		m_department_max_text.text = max.ToString();

        if (is_maxed && !max_display_on)
        {
            // play animation to turn on check easy
            DORNEMEXAnimator anim = new DORNEMEXAnimator(m_max_display_anim, ANIM_MAXDISPLAY_TRANSITION_ON, false);
            m_anim_system.PlayDecoration(anim);
            max_display_on = true;
        }

        if (!is_maxed && max_display_on)
        {
            // play animation to turn off check easy
            DORNEMEXAnimator anim = new DORNEMEXAnimator(m_max_display_anim, ANIM_MAXDISPLAY_TRANSITION_OFF, false);
            m_anim_system.PlayDecoration(anim);
            max_display_on = false;
        }
    }

	/// <summary>
	/// Does nothing if already selected.
	/// </summary>
	public void Select()
	{
		if (!m_is_selected)
		{
			select_helper ();
		}
	}

	/// <summary>
	/// Does nothing if not selected.
	/// </summary>
	public void Deselect()
	{
		if (m_is_selected)
		{
			deselect_helper ();
		}
	}
}
