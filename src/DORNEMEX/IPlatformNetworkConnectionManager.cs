/*
 * Lets game code install a parameterless callback for network disconnects and remove it again.
 */
namespace DORNEMEX
{
    public delegate void PlatformNetworkConnectionDisconnectHandler();

    public interface IPlatformNetworkConnectionManager
    {
        void InstallDisconnectHandler(PlatformNetworkConnectionDisconnectHandler handler);
        void UninstallDisconnectHandler();
    }
}
