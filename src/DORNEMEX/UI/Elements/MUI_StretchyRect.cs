/*
 * Adds no behaviour of its own beyond AValuelessElement.
 */
using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.Elements
{
    public class MUI_StretchyRect : AValuelessElement
    {
    }
}
