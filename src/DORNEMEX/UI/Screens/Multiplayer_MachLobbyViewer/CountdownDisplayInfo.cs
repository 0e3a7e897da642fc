/*
 * Pairs countdown text with the TextMesh Pro font asset it is drawn in.
 */
using TMPro;

namespace DORNEMEX.UI.Screens.Multiplayer_MachLobbyViewer
{
    public struct CountdownDisplayInfo
    {
        public string countdownText;
        public TMP_FontAsset countdownFont;

        public CountdownDisplayInfo(string text, TMP_FontAsset font)
        {
            countdownText = text;
            countdownFont = font;
        }

    }
}
