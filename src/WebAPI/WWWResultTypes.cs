namespace WebAPI
{
    /// <summary>
    /// A request that came back with a 2xx status; Data is the parsed response object.
    /// </summary>
    public class SuccessWWWResult : IWWWResult
    {
        private int m_code;
        private object m_data;

        public SuccessWWWResult(int code, object data)
        {
            m_code = code;
            m_data = data;
        }

        public int StatusCode() { return m_code; }
        public IWWWError Error() { return null; }
        public object Data() { return m_data; }
    }

    /// <summary>
    /// A request the service refused with a non-2xx status. A 403 asks the user to log in again,
    /// a 5xx means the service itself failed; other refusals leave multiplayer allowed.
    /// </summary>
    public class FailureWWWResult : IWWWResult, IWWWError
    {
        private int m_code;
        private WebAPI.InternalResponse.ErrorResponse m_response;

        public FailureWWWResult(int code, WebAPI.InternalResponse.ErrorResponse response)
        {
            m_code = code;
            m_response = response;
        }

        public int StatusCode() { return m_code; }
        public IWWWError Error() { return this; }
        public object Data() { return m_response; }

        public string Description()
        {
            if (m_response != null && !string.IsNullOrEmpty(m_response.error))
            {
                return m_response.error;
            }
            return string.Format("Server refused the request ({0}).", m_code);
        }

        public string DebugDescription()
        {
            return string.Format("HTTP {0}: {1}", m_code, Description());
        }

        public EErrorTermination Termination()
        {
            return m_code >= 500 ? EErrorTermination.System : EErrorTermination.User;
        }

        public EIsMultiplayerAllowed IsMultiplayerAllowed()
        {
            if (m_code == (int)HttpStatus.Forbidden)
            {
                return EIsMultiplayerAllowed.LoginAgain;
            }
            return m_code >= 500 ? EIsMultiplayerAllowed.No : EIsMultiplayerAllowed.Yes;
        }
    }

    /// <summary>
    /// An error made on this side (platform sign-in and the like), with its scope given by the
    /// caller.
    /// </summary>
    public class GenericErrorResult : IWWWResult, IWWWError
    {
        private int m_code;
        private string m_msg;
        private EErrorTermination m_termination;
        private EIsMultiplayerAllowed m_mp_allowed;

        public GenericErrorResult(int code, string msg, EErrorTermination termination, EIsMultiplayerAllowed mp_allowed)
        {
            m_code = code;
            m_msg = msg;
            m_termination = termination;
            m_mp_allowed = mp_allowed;
        }

        public int StatusCode() { return m_code; }
        public IWWWError Error() { return this; }
        public object Data() { return null; }
        public string Description() { return m_msg; }
        public string DebugDescription() { return string.Format("{0} ({1})", m_msg, m_code); }
        public EErrorTermination Termination() { return m_termination; }
        public EIsMultiplayerAllowed IsMultiplayerAllowed() { return m_mp_allowed; }
    }

    /// <summary>
    /// No usable answer reached us (no connection, no status, a bad reply). It has no status code.
    /// </summary>
    public class TransportError : GenericErrorResult
    {
        public TransportError(string msg)
            : base(0, msg, EErrorTermination.System, default(EIsMultiplayerAllowed))
        {
        }

        public TransportError(string msg, EIsMultiplayerAllowed mp_allowed)
            : base(0, msg, EErrorTermination.System, mp_allowed)
        {
        }
    }
}
