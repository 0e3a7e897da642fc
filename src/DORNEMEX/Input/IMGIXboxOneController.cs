/*
 * Exposes a controller's 64-bit id and 32-bit user id.
 */
namespace DORNEMEX.Input
{
    public interface IMGIXboxOneController
    {
        ulong   GetControllerId();
        uint    GetUserId();
    }
}
