/*
 * Marks a loading period between StartLoad and EndLoad, with settable text.
 */
namespace DORNEMEX.Globals
{

    public interface ILoadingIndicator
    {
        void StartLoad();

        void EndLoad();

        void SetLoadingText(string text);
    }

}
