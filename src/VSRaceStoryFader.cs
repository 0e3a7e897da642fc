/*
 * When the current focus matches the configured highlight focus, moves this box to the last
 * sibling so it draws on top, then plays its select animation.
 */
using UnityEngine;
using DORNEMEX;

[RequireComponent(typeof(Animator))]
public class VSRaceStoryFader : VSSelectDriver
{
    [SerializeField]
    private FocusType m_highlight_focus;

    protected override void refresh()
    {
        Animator anim = this.transform.GetComponent<Animator>();
        if (this.m_highlight_focus == this.get_focus_enum())
        {
            this.transform.SetAsLastSibling();
            anim.Play("StoryBox_Select");
        }
    }
}
