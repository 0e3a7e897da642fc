/*
 * Calls e_AnimationOver once when AnimationOver runs, then drops all subscribers so later calls do
 * nothing.
 */
using System;
using UnityEngine;

public class PitAnimFinishedNotifier : MonoBehaviour
{
    public Action e_AnimationOver;

    public void AnimationOver()
    {
        if (e_AnimationOver != null)
        {
            e_AnimationOver();
            e_AnimationOver = null;
        }
    }
}
