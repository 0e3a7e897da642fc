/*
 * Hides every child of the object during a highlights replay and shows them otherwise. The child
 * list is captured once in Awake, OnEnable applies the current mode at once, and Update reapplies
 * it only when the mode flips. Children activated or deactivated elsewhere keep that state until
 * the next flip.
 */
using System.Collections.Generic;
using Overlay;
using DORNEMEX.Types;
using UnityEngine;

public class VSHideChildrenDuringReplayHighlights : MonoBehaviour
{
    private List<GameObject> m_children;
    private bool m_is_highlight_mode;

    private static DORNEMEXReplayHighlightsController GetController()
    {
        return DORNEMEXGameMaster.GetGlobal().GetReplayHighlightsController();
    }

    private void set_hidden_based_on_state()
    {
        for (int i = 0, icount = m_children.Count; i < icount; i++)
        {
            m_children[i].SetActive(!m_is_highlight_mode);
        }
    }

    private void Awake()
    {
        m_children = new List<GameObject>(16);

        Transform trans = transform;
        for (int i = 0, icount = trans.childCount; i < icount; i++)
        {
           m_children.Add(trans.GetChild(i).gameObject);
        }
    }

    private void OnEnable()
    {
        m_is_highlight_mode = GetController().ReplayIsHighlight();
        set_hidden_based_on_state();
    }

    private void Update()
    {
        bool new_highlight_mode = GetController().ReplayIsHighlight();
        bool dispatch = false;

        if (new_highlight_mode != m_is_highlight_mode)
        {
            dispatch = true;
        }

        m_is_highlight_mode = new_highlight_mode;

        if (dispatch)
        {
            set_hidden_based_on_state();
        }
    }

}
