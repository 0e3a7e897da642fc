using System;

namespace WebAPI.InternalResponse
{
    /// <summary>
    /// The body the service sends with a refusal.
    /// </summary>
    public class ErrorResponse
    {
        public String error;
    }

    public class UserSessionCreateResponse
    {
        public String dornemex_token;
        public String session_id;
    }
}
