/*
 * Gives callers access to the PC controller manager.
 */
namespace DORNEMEX.Platform.PC
{
	public interface IPCPlatformFeatures
	{
		PCControllerManager GetPCControllerManager();
	}
}
