/*
 * Shows one entry of a season schedule list: title, place and track text, an image, and a playoff
 * marker, all read from an IMachMenuButtonDisplayable. Content is re-read from the data every
 * frame by Update, so the display follows the data without further SetData calls. The list drives
 * selection through the IMachListable callbacks, which record selection in m_is_selected. Visual
 * state plays an animator clip when one is assigned, and otherwise toggles the darkener object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using System.Collections.Generic;

namespace DORNEMEX.UI.Elements.MachElements {
	public class MachSeasonScheduleListDisplayElement : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable {
		[SerializeField] private Image m_title_box = null;
		[SerializeField] private Image m_purse_box = null;
		[SerializeField] private Image m_image_bg = null;
		[SerializeField] private Image m_image = null;
		[SerializeField] private TextMeshProUGUI m_title_text = null;
		[SerializeField] private TextMeshProUGUI m_place_text = null;
		[SerializeField] private TextMeshProUGUI m_track_text = null;
		[SerializeField] private GameObject m_darkener = null;
		[SerializeField] private GameObject m_playoff_display = null;
		/// <summary>
		/// Mirrors the data's GetBool result and decides whether the playoff display is shown.
		/// </summary>
		private bool m_is_chase = false;

		private int darkened_anim = Animator.StringToHash("Button_Darkened");
		private int highlighted_anim = Animator.StringToHash("Button_Highlighted");
		private int normal_anim = Animator.StringToHash("Button_Normal");

		[SerializeField] private Animator m_button_animator = null;

		bool m_is_selected = false;
		private IMachMenuButtonDisplayable m_data;

		/// <summary>
		/// Regular and disabled states look the same: both play the darkened clip or, without an
		/// animator, switch the darkener on.
		/// </summary>
		private void set_state_to_regular() {
			if(m_button_animator != null) {
				m_button_animator.Play(darkened_anim);
			} else {
				set_to_darkened();
			}
		}

		private void set_state_to_disabled() {
			if(m_button_animator != null) {
				m_button_animator.Play(darkened_anim);
			} else {
				set_to_darkened();
			}
		}

		private void set_state_to_selected() {
			if(m_button_animator != null) {
				m_button_animator.Play(highlighted_anim);
			} else {
				set_to_highlight();
			}
			m_is_selected = true;
		}

		/// <summary>
		/// Reads m_data, so data must be set first; disabled data gets the disabled state and
		/// enabled data the regular one.
		/// </summary>
		private void set_state_to_deselected() {
			if(!m_data.IsEnabled()) {
				set_state_to_disabled();
			} else {
				set_state_to_regular();
			}
			m_is_selected = false;
		}

		private void set_to_darkened() {
			m_darkener.SetActive(true);
		}

		private void set_to_highlight() {
			m_darkener.SetActive(false);
		}

		private void set_to_normal() {
			m_darkener.SetActive(false);
		}

		/// <summary>This is a convenience method to get away from the "last value from data is used" problem. This way we don't have to worry about some piece of data retaining it's original hold at the cost of one extra function call.</summary>
		private void update_helper(string title, string sub_heading, string label, Sprite image, bool bool_check) {
			m_title_text.text = title;
			m_place_text.text = sub_heading;
			m_track_text.text = label;
			m_image.sprite = image;
			m_is_chase = bool_check;
			m_playoff_display.SetActive(m_is_chase);
		}

		/// <summary>
		/// With no data, all texts are cleared, the sprite is removed and the playoff display is
		/// hidden.
		/// </summary>
		private void do_update() {
			if(m_data != null) {
				update_helper(m_data.GetTitle(), m_data.GetSubHeading(), m_data.GetLabel(), m_data.GetImage(), m_data.GetBool());
			} else {
				update_helper(string.Empty, string.Empty, string.Empty, null, false);
			}
		}

		private void Update() {
			do_update();
		}

		/// <summary>
		/// Changes content only; unlike the list version of SetData, it leaves the visual state and
		/// active flag untouched.
		/// </summary>
		public void SetData(IMachMenuButtonDisplayable data) {
			m_data = data;
			do_update();
		}

		/// <summary>
		/// Plays the normal clip or hides the darkener, without changing m_is_selected.
		/// </summary>
		public void ShowNonDarkenedState() {
			if(m_button_animator != null) {
				m_button_animator.Play(normal_anim);
			} else {
				set_to_normal();
			}
		}


		#region IMachListable implementation

		/// <summary>
		/// Re-applies the remembered selection: enabled and selected plays highlighted, enabled
		/// alone plays darkened, disabled plays darkened. Data must not be null here.
		/// </summary>
		void IMachListable<IMachMenuButtonDisplayable>.SetData (IMachMenuButtonDisplayable data)
		{
			m_data = data;
			if (m_data.IsEnabled())
			{
				if (m_is_selected)
				{
					set_state_to_selected ();
				}
				else
				{
					set_state_to_regular ();
				}
			}
			else
			{
				set_state_to_disabled();
			}
			// Hides or shows this whole object from the data's visibility flag.
			gameObject.SetActive (m_data.IsVisible ());
			do_update();
		}
		void IMachListable<IMachMenuButtonDisplayable>.OnSelected ()
		{
			set_state_to_selected();
		}
		/// <summary>
		/// Interaction has no effect and the coroutine ends at once.
		/// </summary>
		System.Collections.IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted () {
			yield break;
		}
		void IMachListable<IMachMenuButtonDisplayable>.OnDeselected () {
			set_state_to_deselected();
		}
		bool IMachListable<IMachMenuButtonDisplayable>.IsEnabled () {
			return m_data.IsEnabled ();
		}
		bool IMachListable<IMachMenuButtonDisplayable>.IsSelectable () {
			return m_data.IsSelectable ();
		}
		bool IMachListable<IMachMenuButtonDisplayable>.IsVisible () {
			return m_data.IsVisible ();
		}
		#endregion
	}
}
