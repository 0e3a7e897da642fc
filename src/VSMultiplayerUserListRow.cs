/*
 * Displays one player's name, car number sprite and a chat icon that follows the shared activity
 * array at the row's multiplayer index.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

using DORNEMEX;

/////////////////////////////////////////////////////////////////////
// VSMultiplayerUserListRow
//
public class VSMultiplayerUserListRow : MonoBehaviour
{
	[SerializeField] TextMeshProUGUI m_text;
	[SerializeField] GameObject m_active_chat_icon;
	[SerializeField] Image m_car_number_sprite;
	bool m_was_chatting;
	byte m_mpidx;

	public void Init(byte mpidx, string name, Sprite s)
	{
		m_mpidx = mpidx;
		m_text.text = name;
		m_car_number_sprite.sprite = s;
		// Starting as chatting shows the icon until the first UpdateActivity, which hides it if
		// the player is silent.
		m_was_chatting = true;
		m_active_chat_icon.SetActive (m_was_chatting);
	}

	public void UpdateActivity(CryptoDLL.ChatActivity a)
	{
		bool is_chatting = a.activity [m_mpidx] != 0;
		// The icon is only touched when the chatting state changes.
		if (is_chatting == m_was_chatting)   { return; }
		m_active_chat_icon.SetActive (is_chatting);
		m_was_chatting = is_chatting;
	}
}
