/*
 * Interfaces for web results: IWWWResult carries a status code, an error and untyped data.
 */
using UnityEngine;

namespace WebAPI
{
    public interface IWWWError
    {
        int StatusCode();
        string Description();
        string DebugDescription();
        EErrorTermination Termination();
        EIsMultiplayerAllowed IsMultiplayerAllowed();
    }

    public interface IWWWResult
    {
        int StatusCode();
        IWWWError Error();
        /// <summary>
        /// Returns object, so callers must cast it to the expected type.
        /// </summary>
        object Data();
    }

    /// <summary>
    /// Internal request handle polled with IsDone.
    /// </summary>
    internal interface IMGIWWW
    {
        bool IsDone();
        string GetData();
        bool Failed();
        bool TryAgainShortly();


        // Not public API
        string DescribeError();
        int ActualStatusCode();
    };
}
