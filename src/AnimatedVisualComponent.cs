/*
 * Shows or hides its game object for the overlay system and drives the Animator "IsOpen" bool when
 * an Animator is present. Instant requests jump straight to the "Open" or "Closed" state. Animated
 * requests keep the object active until the animator's layer-0 transition finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimatedVisualComponent : VisualComponent
{
	[SerializeField]
	private AnimationClip m_open;

	[SerializeField]
	private AnimationClip m_closed;

	private Animator m_anim;

	private int m_open_id;

	public override IEnumerator StartTransition(Overlay.Vis v, Overlay.TransitionType tt)
	{
		bool should_open = v == Overlay.Vis.On;
		bool is_instantaneous = tt == Overlay.TransitionType.Instant;
		if (this.m_anim != null)
		{
			this.m_anim.SetBool(this.m_open_id, should_open);
		}
		if (is_instantaneous)
		{
			if (this.m_anim != null)
			{
				this.m_anim.Play((!should_open) ? "Closed" : "Open");
			}
			base.gameObject.SetActive(should_open);
		}
		else
		{
			if (should_open)
			{
				base.gameObject.SetActive(true);
			}
			if (this.m_anim != null)
			{
				// Waits one frame so the animator has applied the new IsOpen value before
				// IsInTransition is checked; checking at once could see no transition yet and
				// close the object too early.
				yield return null;
				while (this.m_anim.IsInTransition(0))
				{
					yield return this;
				}
			}
			if (!should_open)
			{
				base.gameObject.SetActive(false);
			}
		}
		yield break;
	}

	private void Start()
	{
		// Until Start runs, m_anim is null, so a transition requested earlier skips every animator
		// step and only toggles the object's active state.
		this.m_anim = base.GetComponent<Animator>();
		this.m_open_id = Animator.StringToHash("IsOpen");
	}
}
