/*
 * Plays named Animator states as on and off transitions for the overlay system, with optional
 * waiting and sound. Awake wraps the configured state names in animator helpers. StartTransition
 * activates the object before an on animation and deactivates it only after the off animation has
 * finished, so the off animation stays visible.
 */
using System.Collections;
using DORNEMEX;
using UnityEngine;

public class MachVisualComponent : VisualComponent
{
	public override IEnumerator StartTransition(Overlay.Vis v, Overlay.TransitionType tt)
	{
		bool is_transitioning_on = v == Overlay.Vis.On;
		if (is_transitioning_on)
		{
			base.gameObject.SetActive(true);
		}
		bool is_instant = tt == Overlay.TransitionType.Instant;
		DORNEMEXAnimator animator = (!is_transitioning_on) ? this.m_transition_off : this.m_transition_on;
		// A blank state name leaves that direction's animator null, so the transition only toggles
		// the object's active state.
		if (animator != null)
		{
			if (is_instant)
			{
				yield return this.m_anim_system.PlayTransitionInstantly(animator);
			}
			else
			{
				// With m_dont_overlap set, the on animation is held back frame by frame until no
				// visual under the global visual manager is still transitioning off.
				if (is_transitioning_on && this.m_dont_overlap)
				{
					Overlay.IVisualManager vm = Overlay.Framework.Global().GetVisualManager();
					while (vm.IsAnythingTransitioningOff())
					{
						yield return null;
					}
				}
				if (this.m_play_sound && is_transitioning_on)
				{
					Overlay.OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.InRaceUI);
				}
				yield return this.m_anim_system.PlayTransition(animator, is_instant);
			}
		}
		if (!is_transitioning_on)
		{
			base.gameObject.SetActive(false);
		}
		yield break;
	}

	private void Awake()
	{
		Animator animator = base.GetComponent<Animator>();
		// Each name is compared against the empty string only; a non-empty name becomes an
		// animator bound to this object's Animator component.
		bool has_on_state = string.Empty != this.m_transition_on_state_name;
		bool has_off_state = string.Empty != this.m_transition_off_state_name;
		this.m_transition_on = ((!has_on_state) ? null : new DORNEMEXAnimator(animator, this.m_transition_on_state_name, false));
		this.m_transition_off = ((!has_off_state) ? null : new DORNEMEXAnimator(animator, this.m_transition_off_state_name, false));
	}

	[SerializeField]
	private string m_transition_on_state_name;

	[SerializeField]
	private string m_transition_off_state_name;

	[SerializeField]
	private bool m_dont_overlap;

	[SerializeField]
	private bool m_play_sound;

	private DORNEMEXAnimator m_transition_on;

	private DORNEMEXAnimator m_transition_off;

	protected DORNEMEXAnimationSystem m_anim_system = new DORNEMEXAnimationSystem();
}
