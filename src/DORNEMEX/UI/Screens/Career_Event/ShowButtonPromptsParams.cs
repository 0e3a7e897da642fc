/*
 * Holds one flag each for whether to show the cancel prompt and the two alternate button prompts.
 */
namespace DORNEMEX.UI.Screens.Career_Event
{
    public class ShowButtonPromptsParams
    {
        public ShowButtonPromptsParams(bool cancel, bool alt1, bool alt2)
        {
            showCancel = cancel;
            showAlt1 = alt1;
            showAlt2 = alt2;
        }

        public bool showCancel;
        public bool showAlt1;
        public bool showAlt2;
    }
}
