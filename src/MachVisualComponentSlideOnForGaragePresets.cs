/*
 * Slides its content on or off depending on which garage setup the watched player has selected.
 * Update polls the garage setup manager every frame. When the selected index enters or leaves
 * setup_idxs_that_select, it plays the slide as a decoration and records the new state in
 * m_is_active. StartTransition only handles the overlay being shown or hidden: showing activates
 * the object and OnEnable then re-checks the selection, while hiding slides off first if the
 * content is showing.
 */
using System.Collections;
using DORNEMEX;
using UnityEngine;

public class MachVisualComponentSlideOnForGaragePresets : VisualComponent
{
	/// <summary>
	/// Chooses whose selected setup is checked; player_idx stays 0 until this is called.
	/// </summary>
	public void SetSelectedPlayer(int idx)
	{
		this.player_idx = idx;
	}

	public override IEnumerator StartTransition(Overlay.Vis v, Overlay.TransitionType tt)
	{
		bool is_transitioning_on = v == Overlay.Vis.On;
		if (is_transitioning_on)
		{
			base.gameObject.SetActive(true);
		}
		bool is_instant = tt == Overlay.TransitionType.Instant;
		// Opening plays no animation here; the slide-on comes from update_state once OnEnable runs
		// on the now-active object.
		if (v == Overlay.Vis.Off && this.m_is_active && this.m_transition_off != null)
		{
			yield return this.m_anim_system.PlayTransition(this.m_transition_off, is_instant);
		}
		if (!is_transitioning_on)
		{
			base.gameObject.SetActive(false);
		}
		yield break;
	}

	private bool should_enable()
	{
		GarageSetupManager garageSetupManager = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();
		int selectedSetupIdx = garageSetupManager.GetSelectedSetupIdx(this.player_idx);
		// Scans the configured indices in order, so an empty array means the content never shows;
		// with {2, 5}, a selected setup of 5 returns true.
		for (int i = 0; i < this.setup_idxs_that_select.Length; i++)
		{
			if (this.setup_idxs_that_select[i] == selectedSetupIdx)
			{
				return true;
			}
		}
		return false;
	}

	private void transition_anim(bool anim_on)
	{
		DORNEMEXAnimator animator = (!anim_on) ? this.m_transition_off : this.m_transition_on;
		if (animator != null)
		{
			this.m_anim_system.PlayDecoration(animator);
		}
		this.m_is_active = anim_on;
	}

	private void update_state()
	{
		bool enable = this.should_enable();
		// Animations fire only when the wanted state differs from the current one, so calling this
		// every frame doesn't restart the slide.
		if (enable && !this.m_is_active)
		{
			this.transition_anim(true);
		}
		else if (!enable && this.m_is_active)
		{
			this.transition_anim(false);
		}
	}

	private void Awake()
	{
		Animator animator = base.GetComponent<Animator>();
		bool has_on_state = true;
		bool has_off_state = true;
		this.m_transition_on = ((!has_on_state) ? null : new DORNEMEXAnimator(animator, "slide_on", false));
		this.m_transition_off = ((!has_off_state) ? null : new DORNEMEXAnimator(animator, "slide_off", false));
	}

	private void OnEnable()
	{
		// Resetting to hidden whenever the object is enabled makes update_state replay the
		// slide-on if the current selection matches.
		this.m_is_active = false;
		this.update_state();
	}

	private void Update()
	{
		this.update_state();
	}

	private int player_idx;

	private bool m_is_active;

	[SerializeField]
	private int[] setup_idxs_that_select;

	private const string m_transition_on_state_name = "slide_on";

	private const string m_transition_off_state_name = "slide_off";

	private DORNEMEXAnimator m_transition_on;

	private DORNEMEXAnimator m_transition_off;

	protected DORNEMEXAnimationSystem m_anim_system = new DORNEMEXAnimationSystem();
}
