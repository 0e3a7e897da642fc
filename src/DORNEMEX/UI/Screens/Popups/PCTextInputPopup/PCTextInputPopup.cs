/*
 * Runs the PC text entry popup: after SetDisplay gives it a title, message and character limit,
 * each frame it turns key presses into characters, edits a string builder and shows the text with
 * a blinking cursor in an input field. New presses take effect at once; a key held afterwards
 * repeats after an initial delay and then at a shorter interval. The handler reads the finished
 * string through the GetText request. Until SetDisplay runs, the builder is null and Update does
 * nothing.
 */
using DORNEMEX.Input;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.MachUI;
using System;
using System.Text;
using TMPro;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Popups.PCTextInputPopup
{
  public class PCTextInputPopup : AMachScreen
  {
    /// <summary>
    /// The last key that produced a character and the real time at which it may next repeat; NONE
    /// means nothing is repeating.
    /// </summary>
    private DORNEMEXKeyCode m_rpt_key = DORNEMEXKeyCode.NONE;
    private float m_rpt_time = -999f;
    /// <summary>
    /// Cached display strings: index 0 is the text alone and index 1 is the text with the cursor
    /// appended, rebuilt only when the text changes.
    /// </summary>
    private string[] m_text = new string[2];
    [SerializeField]
    private TextMeshProUGUI m_title_text;
    [SerializeField]
    private TextMeshProUGUI m_desc_text;
    [SerializeField]
    private TMP_InputField m_input_field;
    [SerializeField]
    private RectTransform m_message_rect;
    private StringBuilder m_sb;
    private int m_max_length;
    private const char NO_CHAR = '\0';
    private const char CURSOR = '|';
    private const float CURSOR_CYCLE_TIME = 1f;
    private const float INITIAL_RPT_DELAY = 0.3f;
    private const float RPT_DELAY = 0.1f;
    private const float SPACE_AROUND_MESSAGE = 26f;

    private void set_display(PCTextInputDisplayParams displayParam)
    {
      this.m_sb = new StringBuilder(displayParam.maxLength);
      this.m_max_length = displayParam.maxLength;
      this.m_title_text.text = displayParam.titleText;
      this.m_desc_text.text = displayParam.messageText;
      // The message box only grows: if the text fits in the current height it is left as is,
      // otherwise it becomes the text's preferred height plus the margin.
      if (this.m_desc_text.preferredHeight < this.m_message_rect.sizeDelta.y)
        return;
      Vector2 sizeDelta = this.m_message_rect.sizeDelta;
      sizeDelta.y = this.m_desc_text.preferredHeight + SPACE_AROUND_MESSAGE;
      this.m_message_rect.sizeDelta = sizeDelta;
    }

    private string get_text()
    {
      if (this.m_sb != null)
        return this.m_sb.ToString();
      return string.Empty;
    }

    protected override void mach_init()
    {
      base.mach_init();
      this.m_text[0] = string.Empty;
      // Starts with an empty text and a bare cursor so the field blinks before any key is typed.
      this.m_text[1] = string.Format("{0}", (object) '|');
      this.m_msg_handler_registry.RegisterImmediateAction<PCTextInputDisplayParams>("SetDisplay", new Action<PCTextInputDisplayParams>(this.set_display));
      this.m_msg_handler_registry.RegisterRequest<string>("GetText", new Func<string>(this.get_text));
    }

    /// <summary>
    /// Deletes the last character, returning false when the text is already empty so the cached
    /// strings are not rebuilt.
    /// </summary>
    private bool try_remove_char()
    {
      if (this.m_sb.Length <= 0)
        return false;
      this.m_sb.Remove(this.m_sb.Length - 1, 1);
      this.m_sb.EnsureCapacity(this.m_max_length);
      return true;
    }

    private bool try_append_char(char c)
    {
      // Refuses the character once the limit is reached, so the text never exceeds maxLength.
      if (this.m_sb.Length >= this.m_max_length)
        return false;
      this.m_sb.Append(c);
      this.m_sb.EnsureCapacity(this.m_max_length);
      return true;
    }

    private bool try_update_text(char c)
    {
      // A zero character means no key typed anything this frame, and 8 is backspace.
      if ((int) c == 0)
        return false;
      if ((int) c == 8)
        return this.try_remove_char();
      return this.try_append_char(c);
    }

    private void Update()
    {
      if (this.m_sb == null)
        return;
      IMGIKeyboard keyboard = InputSys.Global().GetKeyboard();
      if (keyboard != null)
      {
        // Every key code is checked in enum order and the first hit that maps to a character wins,
        // so only one character is typed per frame.
        DORNEMEXKeyCode[] values = (DORNEMEXKeyCode[]) Enum.GetValues(typeof (DORNEMEXKeyCode));
        // Shift counts while held down, unlike the character keys, which count only on the frame
        // they are hit.
        bool shifted = keyboard.GetKeyDown(DORNEMEXKeyCode.LEFT_SHIFT) || keyboard.GetKeyDown(DORNEMEXKeyCode.RIGHT_SHIFT);
        DORNEMEXKeyCode dornemexKeyCode = DORNEMEXKeyCode.NONE;
        char c = char.MinValue;
        for (int index = 0; index < values.Length; ++index)
        {
          DORNEMEXKeyCode k = values[index];
          if (keyboard.GetKeyHit(k))
          {
            Nullable<char> charForKeyCode = PCTextInputKeyboardHelper.GetCharForKeyCode(k, shifted);
            if (charForKeyCode.HasValue)
            {
              c = charForKeyCode.Value;
              dornemexKeyCode = k;
              break;
            }
          }
        }
        // A fresh press restarts repeating for that key with the longer first delay of 0.3
        // seconds.
        if (dornemexKeyCode != DORNEMEXKeyCode.NONE)
        {
          this.m_rpt_key = dornemexKeyCode;
          this.m_rpt_time = Time.realtimeSinceStartup + INITIAL_RPT_DELAY;
        }
        else if (this.m_rpt_key != DORNEMEXKeyCode.NONE && keyboard.GetKeyDown(this.m_rpt_key))
        {
          float realtimeSinceStartup = Time.realtimeSinceStartup;
          if (realtimeSinceStartup >= this.m_rpt_time)
          {
            Nullable<char> charForKeyCode = PCTextInputKeyboardHelper.GetCharForKeyCode(this.m_rpt_key, shifted);
            // The repeat re-reads the shift state, so releasing shift while holding a letter
            // switches it to lowercase on the next repeat.
            c = charForKeyCode.HasValue ? charForKeyCode.Value : char.MinValue;
            this.m_rpt_time = realtimeSinceStartup + RPT_DELAY;
          }
        }
        else
          this.m_rpt_key = DORNEMEXKeyCode.NONE;
        if (this.try_update_text(c))
        {
          this.m_text[0] = this.m_sb.ToString();
          this.m_text[1] = string.Format("{0}{1}", (object) this.m_sb.ToString(), (object) '|');
        }
      }
      this.m_input_field.text = this.m_text[0];
      // The cursor shows during the first half of each second and is hidden once the text is at
      // its limit.
      if (this.m_text[0].Length >= this.m_max_length || (double) Time.realtimeSinceStartup % 1.0 >= 0.5)
        return;
      this.m_input_field.text = this.m_text[1];
    }
  }
}
