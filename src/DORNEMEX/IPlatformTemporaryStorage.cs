/*
 * Maps a name to a subdirectory path in platform temporary storage.
 */
namespace DORNEMEX
{
    public interface IPlatformTemporaryStorage
    {
        string GetSubdir(string name);
    }
}
