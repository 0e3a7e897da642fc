/*
 * Tracks two kinds of animation: transitions, which callers yield on and which the skip button can
 * finish early, and decorations, which run in the background until done, stopped or replaced. A
 * transition is listed in m_transitions only while play_transition runs it, so skipping reaches
 * only transitions in flight. Each decoration has a run counter: replaying it bumps the counter,
 * which makes the older runner stop stepping it. AnimationUpdate has to be called regularly to
 * drop finished decorations from the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DORNEMEXAnimationSystem
{

    public class TransitionClass
    {
        public IAnimatable m_animation;
        public bool m_skippable;
        /// <summary>
        /// Absolute time: a transition started at 10 with a 1.5 second delay becomes skippable only
        /// once Time.time passes 11.5, and the strict comparison means even a zero delay needs time
        /// to move past the start.
        /// </summary>
        public float m_time_we_can_skip;
        float m_time_started;

        public TransitionClass(IAnimatable anim, bool skippable, float seconds_before_skip)
        {
            m_animation = anim;
            m_skippable = skippable;
            m_time_started = Time.time;
            m_time_we_can_skip = m_time_started + seconds_before_skip;
        }
    }

    List<IAnimatable> m_decorations = new List<IAnimatable>();
    /// <summary>
    /// Entries are never removed, so an animation's counter keeps rising across plays.
    /// </summary>
    Dictionary<IAnimatable, int> m_decoration_runs = new Dictionary<IAnimatable, int>();
    List<TransitionClass> m_transitions = new List<TransitionClass>();


    #region PrivateFunctions

    IEnumerator play_transition(IAnimatable anim, bool allows_skipping, float seconds_before_skip)
    {
        TransitionClass new_anim = new TransitionClass(anim, allows_skipping, seconds_before_skip);
        m_transitions.Add(new_anim);
        yield return anim.Animate();
        // If KillAllAnimations already removed this entry, Remove finds nothing and the list is
        // unchanged.
        m_transitions.Remove(new_anim);
    }

    int get_transition_idx(IAnimatable anim)
    {
        // Searched from the end, so the newest entry for a repeated animation is found first.
        for (int a = m_transitions.Count - 1; a >= 0; a--)
        {
            if (m_transitions[a].m_animation == anim)
            {
                return a;
            }
        }
        return -1;
    }

    void remove_transition_idx(int idx)
    {
        m_transitions.RemoveAt(idx);
    }


    void play_decoration(IAnimatable anim)
    {
        if (m_decorations.Contains(anim)) // this means we're already playing this decoration
        {
            // A decoration already playing is skipped to its end and removed before being started
            // again.
            StopDecoration(anim);
        }

        m_decorations.Add(anim);
        int run;
        // TryGetValue leaves run at 0 when the animation is new, so the first play gets run 1, the
        // next run 2.
        m_decoration_runs.TryGetValue(anim, out run);
        m_decoration_runs[anim] = ++run;
        DORNEMEX.Utility.Coroutines.DORNEMEXCoroutine.StartCoroutine(run_decoration(anim, run));
    }

    IEnumerator run_decoration(IAnimatable anim, int run)
    {
        IEnumerator routine = anim.Animate();
        // The counter is checked before each step: if play 1 is still running when play 2 starts,
        // play 1 stops at its next step without finishing its enumerator.
        while (m_decoration_runs[anim] == run && routine.MoveNext())
        {
            yield return routine.Current;
        }
    }

    bool is_decoration_playing(IAnimatable anim)
    {
        return m_decorations.Contains(anim);
    }

    int get_decoration_idx(IAnimatable anim)
    {
        for (int a = m_decorations.Count - 1; a >= 0; a--)
        {
            if (m_decorations[a] == anim)
            {
                return a;
            }
        }
        return -1;
    }

    void remove_decoration_idx(int idx)
    {
        m_decorations.RemoveAt(idx);
    }


    bool press_skip_button()
    {
        bool we_pressed_a_skip_button = false;

        for (int a = m_transitions.Count - 1; a >= 0; a--)
        {
            // Every eligible transition is skipped, not just the newest; the result reports
            // whether any was.
            if (m_transitions[a].m_skippable &&
                Time.time > m_transitions[a].m_time_we_can_skip)
            {
                m_transitions[a].m_animation.SkipToEnd();
                we_pressed_a_skip_button = true;
            }
        }

        return we_pressed_a_skip_button;
    }

    #endregion

    #region PublicFunctions

    public IEnumerator PlayTransition(IAnimatable anim, bool allows_skipping = false)
    {
        yield return play_transition(anim, allows_skipping, 0);
    }

    public IEnumerator PlayTransitionWithSkipDelay(IAnimatable anim, float seconds_before_skip)
    {
        yield return play_transition(anim, true, seconds_before_skip);
    }

    public IEnumerator PlayTransitionInstantly(IAnimatable anim)
    {
        // play_transition registers the transition before its first yield, so one frame later the
        // skip reaches it, along with any other eligible transition.
        DORNEMEX.Utility.Coroutines.DORNEMEXCoroutine.StartCoroutine(play_transition(anim, true, 0));
        yield return null;
        yield return press_skip_button();
    }

    public void PlayDecoration(IAnimatable anim)
    {
        play_decoration(anim);
    }

    public bool IsDecorationPlaying(IAnimatable anim)
    {
        return is_decoration_playing(anim);
    }

    public void StopDecoration(IAnimatable anim)
    {
        int idx = get_decoration_idx(anim);
        if (idx >= 0)
        {
            // SkipToEnd before removal leaves the animation in its final state.
            anim.SkipToEnd();
            remove_decoration_idx(idx);
        }

    }

    public void StopAllDecorations()
    {
        // Backwards because StopDecoration removes entries from the list.
        for (int a = m_decorations.Count - 1; a >= 0; a--)
        {
            StopDecoration(m_decorations[a]);
        }

    }

    public void KillAllAnimations()
    {
        StopAllDecorations();


        for (int a = m_transitions.Count - 1; a >= 0; a--)
        {
            IAnimatable anim = m_transitions[a].m_animation;
            int idx = get_transition_idx(anim);
            if (idx >= 0)
            {
                anim.SkipToEnd();
                remove_transition_idx(idx);
            }
        }
    }


    public void AnimationUpdate()
    {
        // Backwards so removing an entry does not shift the ones still to visit.
        for (int a = m_decorations.Count - 1; a >= 0; a--)
        {
            if (m_decorations[a].IsDone())
            {
                remove_decoration_idx(a);
            }
        }

    }

    public bool PressSkipButton()
    {
        return press_skip_button();
    }

    public bool PressSkipButtonAndPlayTransition(IAnimatable anim, bool is_skippable)
    {
        // The skip happens before the new transition is added, so this call never skips the
        // animation it starts.
        bool did_cancel_an_animation = press_skip_button(); ;
        // The transition is listed while it plays and removed when it finishes.
        DORNEMEX.Utility.Coroutines.DORNEMEXCoroutine.StartCoroutine(play_transition(anim, is_skippable, 0));
        return did_cancel_an_animation;
    }

    #endregion

}
