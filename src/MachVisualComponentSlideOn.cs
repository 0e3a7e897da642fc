/*
 * Uses the same on/off transition flow as the named-state component, but with the states fixed to
 * "slide_on" and "slide_off", so both animators always exist. StartTransition activates the object
 * before sliding on and waits for other visuals to finish going off when m_dont_overlap is set. It
 * plays the Present sound on the way on if enabled, and deactivates the object only after the off
 * animation completes.
 */
using System.Collections;
using DORNEMEX;
using UnityEngine;

public class MachVisualComponentSlideOn : VisualComponent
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
		if (animator != null)
		{
			if (is_instant)
			{
				yield return this.m_anim_system.PlayTransitionInstantly(animator);
			}
			else
			{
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
					Overlay.OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Present);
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
		// Both flags are always true, so both animators are built from the fixed state names.
		bool has_on_state = true;
		bool has_off_state = true;
		this.m_transition_on = ((!has_on_state) ? null : new DORNEMEXAnimator(animator, "slide_on", false));
		this.m_transition_off = ((!has_off_state) ? null : new DORNEMEXAnimator(animator, "slide_off", false));
	}

	private const string m_transition_on_state_name = "slide_on";

	private const string m_transition_off_state_name = "slide_off";

	private DORNEMEXAnimator m_transition_on;

	private DORNEMEXAnimator m_transition_off;

	protected DORNEMEXAnimationSystem m_anim_system = new DORNEMEXAnimationSystem();

	[SerializeField]
	private bool m_dont_overlap;

	[SerializeField]
	private bool m_play_sound;
}
