/*
 * Keeps this object's LayoutElement minimum width equal to the width of its first child, checked
 * every frame.
 */
using UnityEngine;
using UnityEngine.UI;


public class ParentRectSizer : MonoBehaviour
{
    private float m_child_width;
    private Transform m_child_transform;
    private LayoutElement m_layout_element;
    private float m_old_width = 115;

    private void Start()
    {
        // Needs a child at index 0 and a LayoutElement on this object.
        m_child_transform = transform.GetChild(0).transform;
        m_layout_element = GetComponent<LayoutElement>();
    }
    private void Update()
    {
        m_child_width = m_child_transform.GetComponent<RectTransform>().sizeDelta.x;
        if (m_old_width != m_child_width)
        {
            m_layout_element.minWidth = m_child_width;
        }
    }
}
