using System.Collections;

namespace DORNEMEX.NG
{
    /// <summary>
    /// An object that represents an internet operation that needs to be completed
    /// through multiple frames. Here to make it easier to work with NetBridge.
    /// </summary>
    public interface INetBridgeOp<T> : IEnumerator
    {
        /// <summary>
        /// Read this only after enumeration has completed.
        /// </summary>
        T GetResult();
    }
}
