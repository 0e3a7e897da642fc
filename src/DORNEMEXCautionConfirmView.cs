/*
 * Thin view over a caution/confirm dialog's serialized pieces. Setters write the title and message
 * text, the back button is toggled only when its own active flag differs, and GetRoot exposes the
 * root object to callers.
 */
using UnityEngine;
using TMPro;

public class DORNEMEXCautionConfirmView : MonoBehaviour
{
    [SerializeField]
    GameObject m_root;
    [SerializeField]
    TextMeshProUGUI m_title_text;
    [SerializeField]
    TextMeshProUGUI m_msg_text;
    [SerializeField]
    GameObject m_back_button;

    public void SetTitle(string title_str )
    {
        m_title_text.text = title_str;
    }
    public void SetMsg(string msg_str)
    {
        m_msg_text.text = msg_str;
    }
    public void DisableBackButton()
    {
        // activeSelf is the object's own flag, not whether it is active in the hierarchy.
        if (m_back_button.activeSelf)
        {
            m_back_button.SetActive(false);
        }
    }
    public void EnableBackButton()
    {
        if (!m_back_button.activeSelf)
        {
            m_back_button.SetActive(true);
        }
    }
    public GameObject GetRoot()
    {
        return m_root;
    }
}
