/*
 * A list card for an incentive contract or, when the data's bool is false, for a hot seat. SetData
 * chooses which of the two displays is active and fills the race-count and goal progress displays
 * from the data's labels and integers. It applies the disabled animation when the data is not
 * enabled. Anim_UpdateGoals, Anim_AllGoalsComplete and anim_payout then animate progress on an
 * already bound card. Selection and the state queries dereference m_data, so SetData must run
 * first.
 */
using DORNEMEX.AudioSystem;
using DORNEMEX.GameState;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
	public class IncentiveContractButton : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable
	{
		[SerializeField]
		private TextMeshProUGUI m_top_title;
		[SerializeField]
		private TextMeshProUGUI m_payout_text;

		[SerializeField]
		private OrderedImageDisplay m_race_count;
		[SerializeField]
		private GameObject m_within_text_display;
		[SerializeField]
        private OrderedImageDisplay m_goal_tasks;
		[SerializeField]
        private GameObject m_incentive_display;
        [SerializeField]
        private GameObject m_hot_seat_display;
        [SerializeField]
        private TextMeshProUGUI m_hot_seat_text;
		[SerializeField]
		private GameObject m_goal_text;
		[SerializeField]
		private Image m_blur;
		[SerializeField]
		private bool m_has_blur;
		[SerializeField]
		private bool m_display_only;
		[SerializeField]
		private Animator m_button_animator;

		private bool m_is_selected;
		private bool m_is_normal = true;
		private IMachMenuButtonDisplayable m_data;

		/// <summary>
		/// Both state names are hashed once per instance so that Play takes an int rather than a
		/// name.
		/// </summary>
		private int disabled_anim = Animator.StringToHash("Button_Disabled");
		private int payout_anim = Animator.StringToHash("PayoutTransitionOn");

		private void set_state_to_regular()
		{

		}
		private void set_state_to_disabled()
		{
			m_button_animator.Play(disabled_anim);
		}
		private void set_state_to_selected()
		{
			m_is_selected = true;
		}
		private void set_state_to_deselected()
		{
			if (!m_data.IsEnabled()) {
				set_state_to_disabled();
			} else {
				set_state_to_regular();
			}
			m_is_selected = false;
		}

		void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
		{
			m_data = data;
			m_payout_text.text = m_data.GetSubHeading();
			// A null fifth label falls back to the default heading. The hot-seat branch below
			// replaces the heading with "HOT SEAT".
			m_top_title.text = m_data.GetLabel5() == null ? "INCENTIVE CONTRACT" : m_data.GetLabel5();

			m_is_normal = m_data.GetBool();
			m_incentive_display.SetActive(m_is_normal);
			m_hot_seat_display.SetActive(!m_is_normal);
			// The goal text starts hidden and is shown only in the case handled below.
			m_goal_text.SetActive(false);

			m_blur.enabled = m_has_blur;

			if(m_is_normal)
			{
				bool goals_complete = false;
				bool races_complete = false;
				if (m_data.GetLabel() != null) {
					m_race_count.SetData(m_data.GetLabel(), m_data.GetInt(), m_data.GetInt2(), m_display_only);
					// races_complete is true when the first integer is no greater than the second.
					// For example, 3 and 5 give true.
					races_complete = m_data.GetInt() <= m_data.GetInt2();

				} else {
					m_race_count.gameObject.SetActive(false);
					m_within_text_display.SetActive(false);
				}
				if (m_data.GetLabel2() != null) {
					int goal_count = m_data.GetInt3();
					int needed_goal_count = m_data.GetInt4();
					m_goal_tasks.gameObject.SetActive(true);
					// check_for_plural adds "s" only for counts above 1. A label "Top 5" with a
					// count of 2 reads "2 Top 5s", while counts of 0 or 1 get no suffix.
					m_goal_tasks.SetData(goal_count.ToString() + " " + m_data.GetLabel2() + check_for_plural(goal_count), goal_count, needed_goal_count, m_display_only);
					goals_complete = goal_count <= needed_goal_count;
				} else {
					m_goal_tasks.gameObject.SetActive(false);
				}

				// When goals are complete but races are not, the incentive display gives way to
				// the goal text. Without a second label, goals_complete stays false and this never
				// happens.
				if (goals_complete && !races_complete) {

					m_incentive_display.SetActive(false);
					m_goal_text.SetActive(true);
				}
			}
			else
			{
				m_hot_seat_text.text = m_data.GetLabel();
				m_race_count.gameObject.SetActive(false);
				m_top_title.text = "HOT SEAT";
			}


			// The disabled animation or selection state is applied before visibility is set at the
			// end.
			if (!m_data.IsEnabled()) {
				set_state_to_disabled();
			} else {
				if (m_is_selected) {
					set_state_to_selected();
				} else {
					set_state_to_regular();
				}
			}

			gameObject.SetActive(m_data.IsVisible());
		}

		private static string check_for_plural(int i)
		{
			return i > 1 ? "s" : string.Empty;
		}

		void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
		{
			set_state_to_selected();
		}

        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
		{
			yield break;
		}

		void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
		{
			set_state_to_deselected();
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

		/// <summary>
		/// goal_id and new_goal_count are read in parallel by index. Only entries whose id equals 1
		/// animate the goal display, one after another with each awaited. The race count animates
		/// last.
		/// </summary>
		public IEnumerator Anim_UpdateGoals(int new_race_count, int[] goal_id, int[] new_goal_count){
			for (int i = 0; i < goal_id.Length; i++) {
				if(goal_id[i] == 1){
					yield return m_goal_tasks.Anim_UpdateImage(new_goal_count[i]);
				}
			}
			yield return m_race_count.Anim_UpdateImage(new_race_count);
		}

		public IEnumerator Anim_AllGoalsComplete(){
			const bool IS_NOT_LOOPING = false;
			const bool ALLOWS_SKIPPING = true;
			// A fresh animation system is created here for this one transition. The sound starts
			// before the animation, and the transition allows skipping.
			DORNEMEXAnimator all_goals_animator = new DORNEMEXAnimator(m_button_animator, "AllGoalsComplete", IS_NOT_LOOPING);
			DORNEMEXAnimationSystem m_anim_system = new DORNEMEXAnimationSystem();
			DORNEMEXAudio.PlayUISound(UISound.GoalPassed);
			yield return m_anim_system.PlayTransition(all_goals_animator, ALLOWS_SKIPPING);
		}

		public void anim_payout(){
			m_button_animator.Play(payout_anim);
		}
	}
}
