/*
 * Something whose focus a VSSelectDriver.FocusType value sets.
 */
namespace DORNEMEX
{
    public interface IVSSelectableDriver
    {
        void SetFocus(VSSelectDriver.FocusType s);
    }
}
