/*
 * Steps a title connection in FixedUpdate and Update, each returning an IWWWError, and exposes its
 * synchronizer.
 */
using WebAPI;

public interface ITitleConnection
{
    IWWWError FixedUpdate();
    IWWWError Update();
    ISynchronizer Synchronizer();

    void Dispose();
}
