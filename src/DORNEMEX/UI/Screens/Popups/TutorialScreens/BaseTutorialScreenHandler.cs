/*
 * Presents a tutorial popup whose pages come from the screen named by the given suffix, and steps
 * through them one accept press at a time. It reads the page count after setup, shows page 0 once
 * the popup has transitioned on, and on each accept either shows the next page with sounds or,
 * after the last page, hides it and returns an HA_ACCEPT_NO_ANIM result.
 */
using DORNEMEX.AudioSystem;
using DORNEMEX.UI.MachUI;
using System.Collections;

namespace DORNEMEX.UI.Screens.Popups.TutorialScreens
{
  public class BaseTutorialReturn : HandlerReturn
  {
    public bool accept;

    public BaseTutorialReturn(HandlerAction action_to_exit)
      : base(action_to_exit)
    {
    }
  }
  public class BaseTutorialScreenHandler : AMachScreenHandler<BaseTutorialReturn>
  {
    /// <summary>
    /// Index of the page being shown, starting at 0.
    /// </summary>
    private int m_screen_count;
    private int MAX_SCREEN_COUNT;
    /// <summary>
    /// Suffixes passed as screen_name to pick which tutorial screen to load.
    /// </summary>
    public const string CAR_PURCHASE = "CarPurchase";
    public const string EMPLOYEE_MANAGEMENT = "EmployeeManagement";
    public const string EMPLOYEES = "Employees";
    public const string EMPLOYEE_TRAINING = "EmployeeTraining";
    public const string FACILITY = "Facility";
    public const string INCENTIVES = "Incentives";
    public const string WORKPLAN = "Workplan";
    public const string WORKPLAN_2 = "Workplan2";
    public const string WORKPLAN_3 = "Workplan3";
    public const string FUTURE_PLANS = "FuturePlans";
    public const string AWARD_MOMENTUM = "Momentum";
    public const string MESSAGES = "Messages";
    public const string REPUTATION = "Reputation";

    /// <summary>
    /// The screen name selects the prefab, e.g. "Facility" gives
    /// "DORNEMEX.UI.Screens.Popups.TutorialScreens.BaseTutorialScreen_Facility".
    /// </summary>
    public BaseTutorialScreenHandler(string screen_name, HandlerAction action_to_enter = HandlerAction.HA_PRESENT)
      : base(typeof (BaseTutorialScreen).ToString() + "_" + screen_name, action_to_enter)
    {
    }

    protected override void mach_init()
    {
      base.mach_init();
      // Read after the base setup so the screen exists to answer the request.
      this.MAX_SCREEN_COUNT = this.m_screen.GetValue<int>("GetDisplayCount");
    }

    protected override IEnumerator mach_transition_on()
    {
      yield return base.mach_transition_on();
      yield return this.m_screen.DoAction<int>("SetDisplay", this.m_screen_count);
    }

    protected override IEnumerator mach_update()
    {
      bool should_exit = false;
      while (!should_exit)
      {
        if (this.m_input_state.ACCEPT_BTN)
        {
          ++this.m_screen_count;
          // Example with 3 pages: accepts move to pages 1 and 2, and the third accept makes the
          // index 3, which fails this test and ends the tutorial.
          if (this.m_screen_count < this.MAX_SCREEN_COUNT)
          {
            this.play_sound(HandlerAction.HA_ACCEPT);
            DORNEMEXAudio.PlayUISound(UISound.PopupUnpresent);
            // The unpresent sound plays before the page swap and the present sound after it
            // finishes, so they bracket the transition.
            yield return this.m_screen.DoAction<int>("SetDisplay", this.m_screen_count);
            DORNEMEXAudio.PlayUISound(UISound.PopupPresent);
          }
          else
          {
            // Hides the last page before returning, then exits after the frame wait below.
            yield return this.m_screen.DoAction<int>("SetDisplay", -1);
            this.SetReturnValue(new BaseTutorialReturn(HandlerAction.HA_ACCEPT_NO_ANIM));
            should_exit = true;
          }
        }
        yield return (object) null;
      }
    }

    public override BaseTutorialReturn GetExitValue()
    {
      // An external exit reports HA_EXIT with accept left false.
      return new BaseTutorialReturn(HandlerAction.HA_EXIT);
    }
  }
}
