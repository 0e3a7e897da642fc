/*
 * Opens the input test popup for a given player and waits until the menu cancel button is pressed.
 * The player index reaches the screen in mach_init, before the base setup runs. The update loop
 * yields once per frame while waiting; on cancel it records an HA_BACK result with accept set to
 * false and ends, so no path ever returns accept as true.
 */
using DORNEMEX.UI.MachUI;
using System.Collections;

namespace DORNEMEX.UI.Screens.Popups.TestInput_Popup
{
  public class TestInput_PopupReturn : HandlerReturn
  {
    public bool accept;

    public TestInput_PopupReturn(HandlerAction action_to_exit)
      : base(action_to_exit)
    {
    }
  }
  public class TestInput_PopupHandler : AMachScreenHandler<TestInput_PopupReturn>
  {
    private TestInput_PopupHandler.UpdateState m_update_state;
    private int m_player_idx;

    public TestInput_PopupHandler(HandlerAction action_to_enter, int player_idx)
      : base(typeof (TestInput_Popup).ToString(), action_to_enter)
    {
      this.m_update_state = TestInput_PopupHandler.UpdateState.UPDATE;
      this.m_player_idx = player_idx;
    }

    protected override void mach_init()
    {
      // The screen builds its input ramps from this index, so it must arrive before the screen
      // starts updating.
      this.m_screen.DoImmediateAction<int>("SetPlayerIdx", this.m_player_idx);
      base.mach_init();
    }

    protected override IEnumerator mach_transition_on()
    {
      yield return base.mach_transition_on();
    }

    protected override IEnumerator mach_update()
    {
      // Runs until the state becomes EXIT; the constructor always starts it in UPDATE.
      while (this.m_update_state != TestInput_PopupHandler.UpdateState.EXIT)
      {
        switch (this.m_update_state)
        {
          case TestInput_PopupHandler.UpdateState.UPDATE:
            if (this.m_input_state.CANCEL_BTN)
            {
              TestInput_PopupReturn retval = new TestInput_PopupReturn(HandlerAction.HA_BACK);
              retval.accept = false;
              this.m_update_state = TestInput_PopupHandler.UpdateState.EXIT;
              this.SetReturnValue(retval);
              // After cancel the loop condition fails at once, so the coroutine ends without
              // waiting another frame.
              continue;
            }
            else
            {
              yield return (object) null;
              continue;
            }
          default:
            continue;
        }
      }
    }

    protected override IEnumerator mach_transition_off()
    {
      yield return base.mach_transition_off();
    }

    public override TestInput_PopupReturn GetExitValue()
    {
      // An external exit returns HA_EXIT with accept left at its default of false.
      return new TestInput_PopupReturn(HandlerAction.HA_EXIT);
    }

    private enum UpdateState
    {
      UPDATE,
      EXIT,
    }
  }
}
