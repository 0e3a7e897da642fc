/*
 * Slides a sub-screen on and off by playing named states on one animator through the animation
 * system. Init must run first: it stores the system and builds the four slide sequences and the
 * two fixed-position animators that the other methods play.
 */
namespace DORNEMEX.UI.Screens {
  using System.Collections.Generic;
  using UnityEngine;

  public class SubScreenSlider : MonoBehaviour {
    [SerializeField]
    private Animator m_anim;
    private DORNEMEXAnimationSystem m_anim_sys;

    private DORNEMEXAnimSequence scroll_off_left;
    private DORNEMEXAnimSequence scroll_off_right;
    private DORNEMEXAnimSequence scroll_on_left;
    private DORNEMEXAnimSequence scroll_on_right;

    private DORNEMEXAnimator on_screen;
    private DORNEMEXAnimator off_screen;

    private DORNEMEXAnimSequence make_transition_off_seq(string name_of_anim) {
      return new DORNEMEXAnimSequence(new List<IAnimatableSequenceBlock> {
        new DORNEMEXAnimSequenceAnimator(new DORNEMEXAnimator(m_anim, name_of_anim), true),
      });
    }

    private DORNEMEXAnimSequence make_transition_on_seq(string name_of_anim) {
      // On-sequences first snap the screen off-screen and then play the slide, so a slide-on
      // starts from outside the view whatever the screen's position was.
      return new DORNEMEXAnimSequence(new List<IAnimatableSequenceBlock> {
        new DORNEMEXAnimSequenceAction(MoveOffScreen),
        new DORNEMEXAnimSequenceAnimator(new DORNEMEXAnimator(m_anim, name_of_anim), true),
      });
    }

    public void Init(DORNEMEXAnimationSystem anim_sys) {
      this.m_anim_sys = anim_sys;

      this.scroll_off_left = make_transition_off_seq("SubScreenSlider_OffLeft");
      this.scroll_off_right = make_transition_off_seq("SubScreenSlider_OffRight");

      this.scroll_on_left = make_transition_on_seq("SubScreenSlider_OnLeft");
      this.scroll_on_right = make_transition_on_seq("SubScreenSlider_OnRight");

      this.on_screen = new DORNEMEXAnimator(m_anim, "SubScreenSlider_OnScreen");
      this.off_screen = new DORNEMEXAnimator(m_anim, "SubScreenSlider_OffScreen");
    }

    /// <summary>
    /// Moves directly to the off-screen state; this is also the first step of each on-sequence.
    /// </summary>
    public void MoveOffScreen() {
      m_anim_sys.PlayDecoration(off_screen);
    }

    public void MoveOnScreen() {
      m_anim_sys.PlayDecoration(on_screen);
    }

    /// <summary>
    /// A true right picks the right-hand animation, otherwise the left; the call returns nothing to
    /// wait on.
    /// </summary>
    public void AnimOff(bool right) {
      m_anim_sys.PlayDecoration((right ? scroll_off_right : scroll_off_left));
    }

    public void AnimOn(bool right) {
      m_anim_sys.PlayDecoration((right ? scroll_on_right : scroll_on_left));
    }
  }
}
