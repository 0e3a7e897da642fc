/*
 * Wraps one Unity Animator state as an IAnimatable. Animate plays the state on the base layer from
 * its start, then polls once per frame until its normalized time reaches 1, or forever when
 * looping, or until SkipToEnd jumps the state to its end. Completion is not checked until one
 * frame after Play.
 */
using UnityEngine;
using System.Collections;

public class DORNEMEXAnimator : IAnimatable
{

    const int BASE_LAYER = 0;

    Animator m_animator;
    int m_anim_hash;
    bool m_loop;
    bool m_skip_to_end_called;
    bool m_has_started;

    // construct
    public DORNEMEXAnimator(Animator animator, string state_name, bool loop = false)
    {
        m_animator = animator;
        m_anim_hash = Animator.StringToHash(state_name);
        m_loop = loop;
        m_skip_to_end_called = false;

    }

    static bool animator_is_done(Animator our_animator, bool has_started, int anim_hash)
    {

        if (our_animator == null)
        {
            // A destroyed or missing animator counts as done.
            return true;
        }
        // While the object is inactive in the hierarchy, the animation never counts as done.
        if (our_animator.gameObject.activeInHierarchy && has_started)
        {

            if (our_animator.GetCurrentAnimatorStateInfo(BASE_LAYER).normalizedTime >= 1.0f)
            {
                return true;
            }
        }
        return false;
    }

    // playing the animation
    public IEnumerator Animate()
    {
        m_skip_to_end_called = false;
        m_animator.Play(m_anim_hash, BASE_LAYER, 0f);
        bool are_we_done = false;
        do
        {
            yield return null;
            m_has_started = true;
            if (m_skip_to_end_called)
            {
                break;
            }
            are_we_done = animator_is_done(m_animator, m_has_started, m_anim_hash);
        } while (m_loop || !are_we_done);

    }

    // done animating?
    public bool IsDone()
    {
        // A looping animation never reports done.
        return !m_loop && animator_is_done(m_animator, m_has_started, m_anim_hash);
    }

    // skip to the end
    public void SkipToEnd()
    {
        m_skip_to_end_called = true;
        m_has_started = true;
        // The jump happens only on an active, enabled animator; Update(0) applies it at once
        // instead of on the next frame.
        if (m_animator.isActiveAndEnabled)
        {
            m_animator.Play(m_anim_hash, BASE_LAYER, 1f);
            m_animator.Update(0f);
        }
    }
}
