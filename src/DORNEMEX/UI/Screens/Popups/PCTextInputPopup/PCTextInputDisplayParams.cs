/*
 * Carries the popup's title, message and character limit from the handler's mach_init to the
 * screen's SetDisplay action as one value.
 */
namespace DORNEMEX.UI.Screens.Popups.PCTextInputPopup
{
  public struct PCTextInputDisplayParams
  {
    public readonly string titleText;
    public readonly string messageText;
    public readonly int maxLength;

    public PCTextInputDisplayParams(string title_text, string message_text, int max_length)
    {
      this.titleText = title_text;
      this.messageText = message_text;
      this.maxLength = max_length;
    }
  }
}
