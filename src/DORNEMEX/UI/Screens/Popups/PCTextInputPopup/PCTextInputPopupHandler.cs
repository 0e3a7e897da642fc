/*
 * Drives the PC text input popup from outside the screen: it passes the display settings in
 * mach_init, then polls the keyboard and the menu input state once per frame until the user
 * accepts or cancels. Accept reads the typed text from the screen's GetText request; cancel,
 * including a CancelKeyboard call, returns an empty, canceled result. While the loop runs, the
 * first virtual PC controller's keyboard is muted where the platform has one.
 */
using DORNEMEX.Input;
using DORNEMEX.Platform.PC;
using DORNEMEX.UI.MachUI;
using System.Collections;

namespace DORNEMEX.UI.Screens.Popups.PCTextInputPopup
{
  /// <summary>
  /// Result of the popup: the typed text and whether it was canceled, with canceled results always
  /// carrying an empty string.
  /// </summary>
  public class PCTextInputReturn : HandlerReturn
  {
    public readonly string text;
    public readonly bool canceled;

    public PCTextInputReturn(string _text, bool _canceled, HandlerAction action_on_exit)
      : base(action_on_exit)
    {
      this.text = _text;
      this.canceled = _canceled;
    }
  }
  public class PCTextInputPopupHandler : AMachScreenHandler<PCTextInputReturn>
  {
    public PCTextInputReturn retval;
    private string m_title;
    private string m_message;
    private int m_max_length;
    private bool m_cancel_requested;
    private bool m_close_darkener;

    public PCTextInputPopupHandler(HandlerAction action_to_enter, string title, string message, int max_length)
      : base(typeof (PCTextInputPopup).ToString(), action_to_enter)
    {
      // Makes the transition off block, through m_should_block_on_transtion_off, unless changed
      // before the popup closes.
      this.m_close_darkener = true;
      this.m_title = title;
      this.m_message = message;
      this.m_max_length = max_length;
    }

    protected override void mach_init()
    {
      PCTextInputDisplayParams displayParams = new PCTextInputDisplayParams(this.m_title, this.m_message, this.m_max_length);
      // Sends the title, message and limit together so the screen creates its string builder and
      // sizes its message box before any typing.
      this.m_screen.DoImmediateAction<PCTextInputDisplayParams>("SetDisplay", displayParams);
    }

    protected override IEnumerator mach_update()
    {
      IPCPlatformFeatures platformFeatures = PlatformProxy.platformFeatures as IPCPlatformFeatures;
      PCControllerManager controllerManager = null;
      IVirtualPCController virtualController = null;
      if (platformFeatures != null)
      {
        controllerManager = platformFeatures.GetPCControllerManager();
        if (controllerManager != null)
        {
          virtualController = controllerManager.GetVirtualController(0);
        }
      }
      // Mutes the virtual controller's keyboard for the popup's lifetime; it is unmuted only after
      // the loop ends with an accept or cancel.
      if (virtualController != null)
        virtualController.SetKeyboardMuted(true);
      DORNEMEXKeyCode[] acceptKeys = new DORNEMEXKeyCode[2]
      {
        DORNEMEXKeyCode.ENTER,
        DORNEMEXKeyCode.NUMPAD_ENTER
      };
      DORNEMEXKeyCode[] cancelKeys = new DORNEMEXKeyCode[1]
      {
        DORNEMEXKeyCode.ESC
      };
      bool should_exit = false;
      bool accept_armed = false;
      while (!should_exit)
      {
        IMGIKeyboard kb = InputSys.Global().GetKeyboard();
        if (kb != null)
        {
          bool retval1 = false;
          bool retval2 = false;
          bool accept_held = false;
          for (int index = 0; index < acceptKeys.Length; ++index)
          {
            if (kb.GetKeyDown(acceptKeys[index]))
            {
              accept_held = true;
              break;
            }
          }
          // An accept key already held when the popup opens must be released before it counts.
          retval1 = accept_held && accept_armed;
          if (!accept_held)
            accept_armed = true;
          for (int index = 0; index < cancelKeys.Length; ++index)
          {
            if (kb.GetKeyDown(cancelKeys[index]))
            {
              retval2 = true;
              break;
            }
          }
          // Accept is checked first, so if accept and cancel arrive in the same frame the text is
          // returned rather than discarded.
          if (retval1 || this.m_input_state.ACCEPT_BTN)
          {
            string text = this.m_screen.GetValue<string>("GetText");
            this.retval = new PCTextInputReturn(text, false, HandlerAction.HA_ACCEPT_NO_ANIM);
            should_exit = true;
            this.SetReturnValue(this.retval);
          }
          else if (retval2 || this.m_input_state.CANCEL_BTN || this.m_cancel_requested)
          {
            // Clears the pending input state before leaving on cancel.
            this.ClearInput();
            this.retval = new PCTextInputReturn(string.Empty, true, HandlerAction.HA_BACK);
            should_exit = true;
            this.SetReturnValue(this.retval);
          }
        }
        // Waits one frame between checks; when no keyboard is present the loop keeps waiting
        // without acting on menu input either.
        yield return (object) null;
      }
      if (virtualController != null)
        virtualController.SetKeyboardMuted(false);
    }

    protected override IEnumerator mach_transition_off()
    {
      this.m_should_block_on_transtion_off = this.m_close_darkener;
      yield return base.mach_transition_off();
    }

    public override PCTextInputReturn GetExitValue()
    {
      // An external exit is reported as canceled with an empty text.
      return new PCTextInputReturn(string.Empty, true, HandlerAction.HA_EXIT);
    }

    public void CancelKeyboard()
    {
      // Takes effect on the next frame the loop runs with a keyboard present.
      this.m_cancel_requested = true;
    }
  }
}
