/*
 * Binds one lobby entry from an IMachMenuButtonDisplayable into a row of text, tag, badge and flag
 * widgets. It switches the row's fonts, colors, background and highlight between a regular look, a
 * selected look and a hidden-elements look. SetData copies the data into the widgets and then
 * reapplies either the selected or the regular look based on m_is_selected, so a row that is
 * rebound while selected keeps its highlight. OnSelected and OnDeselected only swap the look, and
 * OnDeselected reads m_data, so SetData must run first. The enabled, selectable and visible
 * queries forward to the bound data.
 */
using System.Collections;
using DORNEMEX.GameState;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
	public class MultiplayerLobbyListRow : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable
	{
		[SerializeField] private GameObject m_elements_root;
		[SerializeField] private TextMeshProUGUI m_advanced_tag;
		[SerializeField] private TextMeshProUGUI m_custom_tag;
		[SerializeField] private TextMeshProUGUI m_damage_tag;
		[SerializeField] private CanvasGroup m_locked_canvas_group;
		[SerializeField] private Image m_league_logo;
		[SerializeField] private TextMeshProUGUI m_lobby_type;
		[SerializeField] private TextMeshProUGUI m_competition_title;
		[SerializeField] private GameObject m_regular_lobby_display;
		[SerializeField] private GameObject[] m_competition_lobby_displays;
		[SerializeField] private Image m_competition_badge;
		[SerializeField] private GameObject m_competition_locked_badge;
		[SerializeField] private Image m_chat_image;
		[SerializeField] private TextMeshProUGUI m_status;
		[SerializeField] private TextMeshProUGUI m_category;
		[SerializeField] private TextMeshProUGUI m_current_track;
		[SerializeField] private TextMeshProUGUI m_length_wear;
		[SerializeField] private GameObject m_stage_image;
		[SerializeField] private GameObject m_flags_black_only;
		[SerializeField] private GameObject m_flags_all_relaxed;
		[SerializeField] private GameObject m_flags_all_strict;
		[SerializeField] private TextMeshProUGUI m_player_count;
		[SerializeField] private GameObject m_ai_image;
		[SerializeField] private TextMeshProUGUI m_host;
		[SerializeField] private Image m_background;
		[SerializeField] private Image m_highlight;

		private bool m_host_is_verified = false;
		/// <summary>
		/// Set by set_state_to_selected and cleared only by set_state_to_deselected; SetData reads
		/// it to choose which look to reapply.
		/// </summary>
		private bool m_is_selected = false;
		private IMachMenuButtonDisplayable m_data;

		/// <summary>
		/// Applies the unselected look: normal fonts and colors, background shown and highlight
		/// hidden. It leaves m_is_selected unchanged; set_state_to_deselected clears the flag after
		/// calling it.
		/// </summary>
		private void set_state_to_regular()
		{
			m_elements_root.SetActive(value: true);
			TMP_FontAsset font_asset = MachStyleSupplier.multiplayerLobbyButtonFontNormal;
			m_lobby_type.font = font_asset;
			m_status.font = font_asset;
			m_category.font = font_asset;
			m_current_track.font = font_asset;
			m_length_wear.font = font_asset;
			m_player_count.font = font_asset;
			m_host.font = font_asset;
			// The competition title uses the italic font in both the regular and the selected
			// look, and only its color differs between them.
			TMP_FontAsset italic_font_asset = MachStyleSupplier.multiplayerLobbyButtonFontItalic;
			m_competition_title.font = italic_font_asset;
			Color color = MachStyleSupplier.multiplayerLobbyButtonTextColorNormal;
			m_lobby_type.color = color;
			m_chat_image.color = color;
			m_status.color = color;
			m_category.color = color;
			m_competition_title.color = color;
			m_current_track.color = color;
			m_length_wear.color = color;
			m_player_count.color = color;
			m_host.color = color;
			Color tag_color = MachStyleSupplier.multiplayerLobbyButtonTagFontColorNormal;
			m_advanced_tag.color = tag_color;
			m_custom_tag.color = tag_color;
			m_damage_tag.color = tag_color;
			m_background.gameObject.SetActive(value: true);
			m_highlight.gameObject.SetActive(value: false);
		}

		/// <summary>
		/// Hides only the elements root. The row's own GameObject is shown or hidden separately, at
		/// the end of SetData.
		/// </summary>
		private void set_state_to_disabled()
		{
			m_elements_root.SetActive(value: false);
		}

		/// <summary>
		/// Mirrors set_state_to_regular with the selected fonts and colors, hides the background
		/// and shows the highlight. It also sets m_is_selected, so a later SetData keeps this look.
		/// </summary>
		private void set_state_to_selected()
		{
			m_elements_root.SetActive(value: true);
			TMP_FontAsset font_asset = MachStyleSupplier.multiplayerLobbyButtonFontSelected;
			m_lobby_type.font = font_asset;
			m_status.font = font_asset;
			m_category.font = font_asset;
			m_current_track.font = font_asset;
			m_length_wear.font = font_asset;
			m_player_count.font = font_asset;
			m_host.font = font_asset;
			TMP_FontAsset italic_font_asset = MachStyleSupplier.multiplayerLobbyButtonFontItalic;
			m_competition_title.font = italic_font_asset;
			Color color = MachStyleSupplier.multiplayerLobbyButtonTextColorSelected;
			m_lobby_type.color = color;
			m_chat_image.color = color;
			m_status.color = color;
			m_category.color = color;
			m_competition_title.color = color;
			m_current_track.color = color;
			m_length_wear.color = color;
			m_player_count.color = color;
			m_host.color = color;
			Color tag_color = MachStyleSupplier.multiplayerLobbyButtonTagFontColorSelected;
			m_advanced_tag.color = tag_color;
			m_custom_tag.color = tag_color;
			m_damage_tag.color = tag_color;
			m_background.gameObject.SetActive(value: false);
			m_highlight.gameObject.SetActive(value: true);
			m_is_selected = true;
		}

		/// <summary>
		/// Picks the hidden-elements look or the regular look from the data's enabled flag, then
		/// clears the selection flag in either case.
		/// </summary>
		private void set_state_to_deselected()
		{
			if(!m_data.IsEnabled())
			{
				set_state_to_disabled();
			}
			else
			{
				set_state_to_regular();
			}

			m_is_selected = false;
		}

		/// <summary>
		/// m_data is replaced before anything else, because the deselect path and the forwarding
		/// queries all read it later.
		/// </summary>
		void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
		{
			m_data = data;

			//always update the competition title when binding
			m_competition_title.text = "WORLD\nCHALLENGE";

			// For disabled data no widget is refreshed, so the widgets keep values from any
			// earlier binding until enabled data is bound.
			if(!m_data.IsEnabled())
			{
				set_state_to_disabled();
			}
			else
			{
				m_advanced_tag.gameObject.SetActive(m_data.GetBool4());
				// Requires GetBool4 as well, so the custom tag never shows while the advanced tag
				// is hidden.
				m_custom_tag.gameObject.SetActive(m_data.GetBool4() && m_data.GetBool5());
				m_damage_tag.gameObject.SetActive(m_data.GetBool11());

				// GetBool8 dims the locked canvas group to half alpha; otherwise the group is
				// fully opaque.
				m_locked_canvas_group.alpha = m_data.GetBool8() ? 0.5f : 1;

				//set display lobby set
				m_regular_lobby_display.SetActive(m_data.GetBool9());
				// Each competition display takes the opposite of the regular display's state, so
				// the competition displays show only while the regular display is hidden.
				foreach(GameObject display in m_competition_lobby_displays)
					display.SetActive(!m_data.GetBool9());

				//leage logo data
				m_league_logo.sprite = m_data.GetImage();

				//competition stuff
				m_competition_badge.gameObject.SetActive(m_data.GetImage2() != null);
				// The sprite is assigned even when it is null; in that case the line above has
				// already hidden the badge.
				m_competition_badge.sprite = m_data.GetImage2();
				m_competition_locked_badge.SetActive(m_data.GetBool10());

				//lobby metadata
				m_lobby_type.text = m_data.GetTitle();
				m_chat_image.gameObject.SetActive(m_data.GetBool2());
				m_status.text = m_data.GetSubHeading();
				m_category.text = m_data.GetLabel();
				m_current_track.text = m_data.GetLabel2();
				// The count from GetInt2 is shown one higher. For example, a label "A" with
				// GetInt2 of 2 gives "A (3x)".
				m_length_wear.text = m_data.GetLabel3() + " (" + (m_data.GetInt2() + 1).ToString() + "x)";
				// For example, GetInt3 of 5 and GetInt4 of 12 give "5 / 12".
				m_player_count.text = m_data.GetInt3().ToString() + " / " + m_data.GetInt4();
				m_ai_image.SetActive(m_data.GetBool3());
				m_host_is_verified = m_data.GetBool();
				m_host.SetText(m_data.GetLabel4(), m_host_is_verified);

				//setup flag displays
				TrackSettingsConfig.FlagSettingsType flag_type = (TrackSettingsConfig.FlagSettingsType)m_data.GetInt5();

				// Each flag object shows only when the cast value equals its own type, so a value
				// that matches none of the three hides all of them.
				bool bls = TrackSettingsConfig.FlagSettingsType.BLACK_FLAGS == flag_type;
				bool alr = TrackSettingsConfig.FlagSettingsType.ALL_FLAGS == flag_type;
				bool alst = TrackSettingsConfig.FlagSettingsType.ALL_FLAGS_STRICT_YELLOWS == flag_type;

				m_flags_black_only.SetActive(bls);
				m_flags_all_relaxed.SetActive(alr);
				m_flags_all_strict.SetActive(alst);

				//setup stage image
				m_stage_image.SetActive(m_data.GetBool7());

				// The selection look is applied last, so fonts and colors match the current
				// selection after every rebind.
				if (m_is_selected)
				{
					set_state_to_selected();
				}
				else
				{
					set_state_to_regular();
				}
			}

			// Runs for both enabled and disabled data, so whether the row is visible does not
			// depend on whether it is enabled.
			gameObject.SetActive(m_data.IsVisible());
		}

		void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
		{
			set_state_to_selected();
		}

		/// <summary>
		/// Finishes at once; this row has no interaction animation.
		/// </summary>
		IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
		{
			yield break;
		}

		void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
		{
			set_state_to_deselected();
		}

		/// <summary>
		/// These queries dereference m_data, so calling them before SetData throws a
		/// NullReferenceException.
		/// </summary>
		bool IMachListable<IMachMenuButtonDisplayable>.IsEnabled()
		{
			return m_data.IsEnabled();
		}

		bool IMachListable<IMachMenuButtonDisplayable>.IsSelectable()
		{
			return m_data.IsSelectable();
		}

		bool IMachListable<IMachMenuButtonDisplayable>.IsVisible()
		{
			return m_data.IsVisible();
		}
	}
}
