/*
 * A panel that shows a league's series image and ten career counts. Only enabled data fills the
 * fields. Disabled data leaves the previous values and changes only visibility. Selection and
 * interaction do nothing, and the queries read the bound data, so SetData must run first.
 */
using DORNEMEX.Utility;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
	public class LeagueStatsPanel : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable
	{
		[SerializeField]
		private Image m_series_image;
		[SerializeField]
		private TextMeshProUGUI m_races_text;
		[SerializeField]
		private TextMeshProUGUI m_seasons_text;
		[SerializeField]
		private TextMeshProUGUI m_laps_total_text;
		[SerializeField]
		private TextMeshProUGUI m_laps_led_text;
		[SerializeField]
		private TextMeshProUGUI m_poles_text;
		[SerializeField]
		private TextMeshProUGUI m_top_20s_text;
		[SerializeField]
		private TextMeshProUGUI m_top_10s_text;
		[SerializeField]
		private TextMeshProUGUI m_top_5s_text;
		[SerializeField]
		private TextMeshProUGUI m_wins_text;
		[SerializeField]
		private TextMeshProUGUI m_championships_text;
		[SerializeField]
		private GameObject m_content;

		private IMachMenuButtonDisplayable m_data;

		void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
		{
			m_data = data;
			if(m_data.IsEnabled()){
			m_series_image.sprite = m_data.GetImage();
			// The integers map in order to races, seasons, total laps, laps led, poles, top 20s,
			// top 10s, top 5s, wins and championships. Each one is formatted by MakeCountString.
			m_races_text.text = StringUtil.MakeCountString(m_data.GetInt());
			m_seasons_text.text = StringUtil.MakeCountString(m_data.GetInt2());
			m_laps_total_text.text = StringUtil.MakeCountString(m_data.GetInt3());
			m_laps_led_text.text = StringUtil.MakeCountString(m_data.GetInt4());
			m_poles_text.text = StringUtil.MakeCountString(m_data.GetInt5());
			m_top_20s_text.text = StringUtil.MakeCountString(m_data.GetInt6());
			m_top_10s_text.text = StringUtil.MakeCountString(m_data.GetInt7());
			m_top_5s_text.text = StringUtil.MakeCountString(m_data.GetInt8());
			m_wins_text.text = StringUtil.MakeCountString(m_data.GetInt9());
			m_championships_text.text = StringUtil.MakeCountString(m_data.GetInt10());
				// When the bool is false, the image becomes grayscale and the content fades to 0.3
				// alpha. When it is true, the default material and full opacity are restored.
				// m_content must carry a CanvasGroup, or the next line throws.
				m_series_image.material = m_data.GetBool() ? null : MachStyleSupplier.grayscaleUIMaterial;
				m_content.GetComponent<CanvasGroup>().alpha = m_data.GetBool() ? 1 : 0.3f;

			}

            gameObject.SetActive(m_data.IsVisible());
		}

		/// <summary>
		/// The panel has no selected or deselected look, so both handlers are empty.
		/// </summary>
		void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
		{

		}

        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
		{
			yield break;
		}

		void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
		{
		}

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
