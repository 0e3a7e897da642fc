/*
 * Holds a set of tutorial pages and switches between them with animated transitions. The
 * SetDisplay action first plays the off transition on the page currently shown, then the on
 * transition on the requested page, and records it as current; an index of -1 means no page.
 * GetDisplayCount reports how many pages exist.
 */
using DORNEMEX.AudioSystem;
using DORNEMEX.UI.MachUI;
using System;
using System.Collections;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Popups.TutorialScreens
{
  public class BaseTutorialScreen : AMachScreen
  {
    [SerializeField]
    private GameObject[] m_displays;
    private const bool IS_NOT_LOOPING = false;
    private const bool CAN_SKIP = true;
    private const bool CANT_SKIP = false;
    private int current_index;

    protected override void mach_init()
    {
      base.mach_init();
      // -1 marks that no page is shown yet, so the first SetDisplay skips the off transition.
      this.current_index = -1;
      this.m_msg_handler_registry.RegisterAction<int>("SetDisplay", new MessageHandlerRegistry.CrtAction<int>(this.set_display));
      this.m_msg_handler_registry.RegisterRequest<int>("GetDisplayCount", new Func<int>(this.get_page_count));
    }

    private int get_page_count()
    {
      return this.m_displays.Length;
    }

    private IEnumerator set_display(int screen_index)
    {
      if (this.current_index != -1)
      {
        Animator animator = this.m_displays[this.current_index].GetComponent<Animator>();
        DORNEMEXAnimator dornemexAnimator = new DORNEMEXAnimator(animator, "VisualTransitionOff", false);
        yield return this.m_anim_system.PlayTransition(dornemexAnimator, false);
      }
      // Passing -1 only hides the current page, which the handler uses when the tutorial ends.
      if (screen_index != -1)
      {
        Animator animator = this.m_displays[screen_index].GetComponent<Animator>();
        DORNEMEXAnimator dornemexAnimator = new DORNEMEXAnimator(animator, "VisualTransitionOn", false);
        yield return this.m_anim_system.PlayTransition(dornemexAnimator, true);
      }
      this.current_index = screen_index;
    }
  }
}
