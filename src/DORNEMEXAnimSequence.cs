/*
 * Plays a list of animation blocks one after another, with optional looping and a skip that
 * finishes the remaining blocks at once. For each block the sequence calls Init, then either
 * yields its Animate or, once skipping, calls SkipToEnd instead. The blocks here cover a one-shot
 * action, an action fed a progress value over time, a wrapped animator, a UI sound and a plain
 * wait. The action and sound blocks record whether Animate ran, so their SkipToEnd fires the
 * effect only when it has not happened yet.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

internal class DORNEMEXAnimSequence : IAnimatable
{
    public List<IAnimatableSequenceBlock> sequence;
    /// <summary>
    /// Index of the running block; reaching sequence.Count ends the current pass.
    /// </summary>
    public int m_cur_stage;
    public bool m_loop;
    public bool m_is_done;
    /// <summary>
    /// Set by SkipToEnd and read between blocks; once set, later blocks are skipped rather than
    /// played and looping stops.
    /// </summary>
    public bool m_skip_to_end;

    //////////////////////////////////////////////////////////////////////////////
    // CONSTRUCTORS 

    public DORNEMEXAnimSequence(List<IAnimatableSequenceBlock> anim_seq, bool loop = false)
    {
        sequence = anim_seq;
        m_cur_stage = 0;
        m_loop = loop;
    }

    //////////////////////////////////////////////////////////////////////////////
    // PRIVATE FUNCTIONS 

    IAnimatableSequenceBlock get_current_obj()
    {
        // Returns null past the last block, which ends the inner loop in Animate.
        if (m_cur_stage < sequence.Count)
        {
            return sequence[m_cur_stage];
        }
        return null;
    }


    //////////////////////////////////////////////////////////////////////////////
    // PUBLIC FUNCTIONS 

    public IEnumerator Animate()
    {
        // All state is reset here, so calling Animate again after a skip replays from the first
        // block.
        m_skip_to_end = false;
        m_is_done = false;
        m_cur_stage = 0;
        do
        {
            while (get_current_obj() != null)
            {
                // Init runs even when skipping, so a block's flags are reset before SkipToEnd
                // reads them; an action block then runs its action exactly once.
                get_current_obj().Init();

                if (m_skip_to_end)
                {
                    get_current_obj().SkipToEnd();
                }
                else
                {
                    yield return get_current_obj().Animate();
                }
                m_cur_stage++;
            }
            // A skip ends a looping sequence after the current pass instead of starting over.
            if (m_loop && !m_skip_to_end)
            {
                m_cur_stage = 0;
            }

        } while (m_loop && !m_skip_to_end);
        m_is_done = true;
    }

    public bool IsDone()
    {
        return m_is_done;
    }

    public void SkipToEnd()
    {
        m_skip_to_end = true;
        // Only the running block is skipped here; later blocks are skipped by Animate when it next
        // resumes.
        if (get_current_obj() != null)
        {
            get_current_obj().SkipToEnd();
        }
    }

}

internal class DORNEMEXAnimSequenceAction : IAnimatableSequenceBlock
{
    private event Action m_action;
    bool has_animated;

    public DORNEMEXAnimSequenceAction(Action action)
    {
        m_action = action;
    }

    public void Init()
    {
        has_animated = false;
    }

    public IEnumerator Animate()
    {
        has_animated = true;
        m_action();
        yield break;
    }

    public void SkipToEnd()
    {
        // Runs the action only if Animate has not already done so since the last Init.
        if (!has_animated)
        {
            m_action();
        }
    }
}

internal class DORNEMEXAnimSequenceActionOverTime : IAnimatableSequenceBlock
{
    private event Action<float> m_action;
    DORNEMEXAnimator m_anim;

    bool launch_as_a_coroutine;
    float function_time;
    bool m_skip_to_end;

    public DORNEMEXAnimSequenceActionOverTime(float seconds_to_call_function, Action<float> action)
    {
        this.function_time = seconds_to_call_function;
        this.m_action = action;
    }

    float get_time_passed(float start_time)
    {
        return Time.time - start_time;
    }

    IEnumerator wait_for_seconds()
    {
        float start_time = Time.time;

        do
        {
            if (m_skip_to_end)
            {
                break;
            }
            // Progress is elapsed time over duration: with a duration of 2 and 0.5 seconds gone
            // the action gets 0.25; the first call gets 0 because Time.time does not change within
            // a frame.
            m_action(get_time_passed(start_time) / function_time);

            yield return null;
        } while (get_time_passed(start_time) < function_time);
        // The final call with 1 always happens, whether the loop ended by time or by a skip.
        m_action(1.0f);

    }

    public void Init()
    {
        m_skip_to_end = false;
    }

    public IEnumerator Animate()
    {
        // The wait runs as its own coroutine and this block yields on it.
        yield return DORNEMEX.Utility.Coroutines.DORNEMEXCoroutine.StartCoroutine(wait_for_seconds());
    }

    public void SkipToEnd()
    {
        m_action(1.0f);
        m_skip_to_end = true;
    }
}

internal class DORNEMEXAnimSequenceAnimator : IAnimatableSequenceBlock
{

    DORNEMEXAnimator m_anim;
    bool launch_as_a_coroutine;

    public DORNEMEXAnimSequenceAnimator(DORNEMEXAnimator anim, bool blocks_until_done = true)
    {
        this.m_anim = anim;
        // When true the sequence waits for the animator; when false the animator is started and
        // the sequence moves on the same frame.
        this.launch_as_a_coroutine = blocks_until_done;
    }

    public void Init()
    {
    }

    public IEnumerator Animate()
    {
        if (launch_as_a_coroutine)
        {
            yield return DORNEMEX.Utility.Coroutines.DORNEMEXCoroutine.StartCoroutine(m_anim.Animate());
        }
        else
        {
            DORNEMEX.Utility.Coroutines.DORNEMEXCoroutine.StartCoroutine(m_anim.Animate());
        }

        yield break;
    }

    public void SkipToEnd()
    {
        m_anim.SkipToEnd();
    }
}

public class DORNEMEXAnimSequenceSound : IAnimatableSequenceBlock
{
    /// <summary>
    /// When true, a sound skipped before it played stays silent.
    /// </summary>
    bool m_mute_on_skip;
    DORNEMEX.AudioSystem.UISound m_sound;
    bool has_animated;

    public DORNEMEXAnimSequenceSound(DORNEMEX.AudioSystem.UISound sound, bool mute_on_skip)
    {
        this.m_sound = sound;
        this.m_mute_on_skip = mute_on_skip;
    }

    private void play_sound()
    {
        DORNEMEX.AudioSystem.DORNEMEXAudio.PlayUISound(m_sound);
    }

    void IAnimatableSequenceBlock.Init()
    {
        has_animated = false;
    }

    IEnumerator IAnimatableSequenceBlock.Animate()
    {   // play a UI sound here 
        has_animated = true;
        play_sound();
        yield break;
    }

    void IAnimatableSequenceBlock.SkipToEnd()
    {
        // Plays only if skipped before Animate ran and muting on skip is off.
        if (!has_animated && !m_mute_on_skip)
        {
            play_sound();
        }
    }
}


internal class DORNEMEXAnimSequenceWait : IAnimatableSequenceBlock
{
    DORNEMEXAnimator m_anim;
    bool launch_as_a_coroutine;
    float wait_time;
    bool m_skip_to_end;

    public DORNEMEXAnimSequenceWait(float seconds_to_wait)
    {
        this.wait_time = seconds_to_wait;
    }

    float get_time_passed(float start_time)
    {
        return Time.time - start_time;
    }

    IEnumerator wait_for_seconds()
    {
        float start_time = Time.time;

        do
        {
            // A skip ends the wait at the next frame check instead of when the time runs out.
            if (m_skip_to_end)
            {
                break;
            }
            yield return null;
        } while (get_time_passed(start_time) < wait_time);

    }

    public void Init()
    {
        m_skip_to_end = false;
    }

    public IEnumerator Animate()
    {
        yield return DORNEMEX.Utility.Coroutines.DORNEMEXCoroutine.StartCoroutine(wait_for_seconds());
    }

    public void SkipToEnd()
    {
        m_skip_to_end = true;
    }
}
