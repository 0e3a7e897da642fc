/*
 * At Start, fills in a trial upsell screen's button prompt and message with the platform
 * marketplace's name. With no marketplace, both keep their existing text. Each unassigned UI
 * reference is skipped on its own.
 */
using DORNEMEX.GameState;
using DORNEMEX.UI.Elements;
using UnityEngine;

namespace DORNEMEX.UI
{
	public class TrialPlatformTweaker : MonoBehaviour
	{
		[SerializeField]
		private MUI_ButtonPrompt m_accept_button;

		[SerializeField]
		private TMPro.TextMeshProUGUI m_upsell_txt;

		private void Start()
		{
			IPlatformMarketplace marketplace = PlatformProxy.platformUserFeatures.GetMarketplace();
			if (marketplace == null)
			{
				return;
			}
			if (m_accept_button != null)
			{
				string buttonPromptText = $"Go to {marketplace.GetMarketplaceName()}";
				m_accept_button.SetButtonPromptText(buttonPromptText);
			}
			if (m_upsell_txt != null)
			{
				string text = $"You have no more races available.\nTo continue playing, please purchase the full version of NASCAR Heat 4 in the {marketplace.GetMarketplaceName()}.";
				m_upsell_txt.text = text;
			}
		}
	}
}
