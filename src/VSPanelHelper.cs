/*
 * Plays an open or close animation, with a sound, when the visual system turns the panel on or
 * off. The object is activated before opening and deactivated once closing finishes.
 */
using System.Collections;

using Overlay;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using DORNEMEX.AudioSystem;

public class VSPanelHelper : VisualComponent
{
	[SerializeField] string m_open_anim;
	[SerializeField] string m_close_anim;

	public override IEnumerator StartTransition(Vis v, TransitionType tt)
	{
		bool should_open = v == Vis.On;
		bool is_instantaneous = tt == TransitionType.Instant;

		if (!gameObject.activeSelf && !should_open) {
			yield break;
		}

		Animator a = GetComponent<Animator>();
		
		if (should_open) {
			gameObject.SetActive(true);
		}
		
		// Instant transitions play the same clip at 100x speed rather than skipping it.
		a.speed = is_instantaneous ? 100f : 1f;
		
		a.Play(should_open ? m_open_anim : m_close_anim);
		if (should_open) {
			OverlayHelper.PlaySound (UISound.InRaceUI);
		} else {
			OverlayHelper.PlaySound (UISound.Unpresent);
		}
		
		// Waits frame by frame until layer 0 reaches the state named "Empty", so every open and
		// close clip must lead there or the coroutine never ends.
		while (true) {
			yield return null;
			if (a.GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash("Empty")) {
				break;
			}
		}
		
		if (!should_open) {
			gameObject.SetActive(false);
		}
	}
}
