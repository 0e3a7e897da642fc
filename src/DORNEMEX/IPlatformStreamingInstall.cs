/*
 * Reports whether a streaming install has finished.
 */
namespace DORNEMEX
{
    public interface IPlatformStreamingInstall
    {
        bool IsInstallComplete();
    }
}
