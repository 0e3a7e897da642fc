/*
 * An option row whose value steps through a fixed list of allowed values taken from an IGarageItem
 * asset. Awake picks the list, using a league-specific override if one matches. SetValue stores a
 * pending default and whether the row can be selected. SetDefaultValue makes that default current,
 * finding its list index and showing its display text. Left and Right step the index while the
 * animator is idle, and Update shows or hides the arrows at the two ends of the list.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Overlay;
using TMPro;
using System.Linq;

public class ListGarageOptionController : AFloatGarageOptionController
{
    /// <summary>
    /// Replaces the default list while the current league matches this entry's league.
    /// </summary>
    [System.Serializable]
    public class OverrideGarageList 
    {
        public DORNEMEX.LeagueType league;
        public ScriptableObject list_to_import;
    }

    [HideInInspector]
    public float defaultValue;

    [SerializeField] private ScriptableObject list_to_import;
    [SerializeField] private IGarageItem m_list_object;
    [SerializeField] private List<OverrideGarageList> m_override_garage_list = new List<OverrideGarageList>();
    /// <summary>
    /// Index into m_list_object of the value on screen. It is -1 until SetDefaultValue runs.
    /// </summary>
    private int m_idx = -1;

    private void Awake()
    {
        // The base list is cast first, then every override is checked in order, so the last entry
        // that matches the league with a non-null list wins. An asset that does not implement
        // IGarageItem makes the cast throw InvalidCastException.
        m_list_object = (IGarageItem)list_to_import;

        for(int i = 0; i < m_override_garage_list.Count; i++)
        {
            if(m_override_garage_list[i] != null)
            {
                if(m_override_garage_list[i].league == DORNEMEXOptionsHub.GetGlobal().GetLeague() && m_override_garage_list[i].list_to_import != null)
                {
                    m_list_object = (IGarageItem)m_override_garage_list[i].list_to_import;
                }
            }
        }
    }

    /// <summary>
    /// Only records the value and whether the row can be selected; nothing on screen changes until
    /// SetDefaultValue.
    /// </summary>
    public void SetValue(float value, bool is_selectable)
    {
        defaultValue = value;
        selectable = is_selectable;
    }

    public override float GetValue()
    {
        return m_current_value;
    }

    public override void SetDefaultValue()
    {
        m_current_value = defaultValue;
        // The stored value is mapped to its list index, and the text comes from that index rather
        // than from the raw number.
        m_idx = m_list_object.FindIdxFromTrueValue(m_current_value);

        m_option_field.text = m_list_object.GetDisplayValue(m_idx);

        m_option_title.text = m_title;
    }

    /// <summary>
    /// Runs every frame, so the arrows keep up with m_idx, and SetActive is only called when an
    /// arrow's state has to change. With five entries, index 0 hides the left arrow, index 4 hides
    /// the right one, and index 2 shows both.
    /// </summary>
    private void Update()
    {
        if (m_idx == 0)
        {
            if (m_leftArrow.activeSelf)
            {
                m_leftArrow.SetActive(false);
            }

            if (!m_rightArrow.activeSelf)
            {
                m_rightArrow.SetActive(true);
            }
        }
        else if (m_idx == m_list_object.Count() - 1)
        {
            if (m_rightArrow.activeSelf)
            {
                m_rightArrow.SetActive(false);
            }

            if (!m_leftArrow.activeSelf)
            {
                m_leftArrow.SetActive(true);
            }
        }
        else
        {
            if (!m_leftArrow.activeSelf)
            {
                m_leftArrow.SetActive(true);
            }

            if (!m_rightArrow.activeSelf)
            {
                m_rightArrow.SetActive(true);
            }
        }
    }

    public override void Left()
    {
        // Steps only while layer 0 of the animator is in its Idle state, so a press during the
        // slide animation is refused with Bonk, the same as a press at the first entry.
        if (m_idx > 0 && m_animator.GetCurrentAnimatorStateInfo(0).IsName("Idle")) 
        {
            OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Select);
            m_animator.SetTrigger("left");
            m_idx--;

            m_option_field.text = m_list_object.GetDisplayValue(m_idx);
            // The current value always comes from the list itself, so after a step it is exactly
            // one of the list's true values.
            m_current_value = m_list_object.GetTrueValue(m_idx);
        }
        else
        {
            OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Bonk);
        }
    }

    public override void Right()
    {
        // The upper bound is Count() - 1, and a press that is refused plays Bonk the same way Left
        // does.
        if (m_idx < m_list_object.Count() - 1 && m_animator.GetCurrentAnimatorStateInfo(0).IsName("Idle")) 
        {
            OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Select);
            m_animator.SetTrigger("right");
            m_idx++;

            m_option_field.text = m_list_object.GetDisplayValue(m_idx);
            m_current_value = m_list_object.GetTrueValue(m_idx);
        }
        else
        {
            OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Bonk);
        }
    }
}
