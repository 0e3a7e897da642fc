using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace WebAPI
{
    /// <summary>
    /// One plain HTTP request, started at construction and polled with IsDone. A body makes it a
    /// POST of JSON, no body a GET; the token goes in the "dornemex-token" header. Failed means
    /// no HTTP answer (or a gateway/unavailable status); any other status is an answer.
    /// </summary>
    internal class UnityWWW : IMGIWWW
    {
        private static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private Task<HttpResponseMessage> m_request;
        private Task<string> m_body;
        private string m_error;

        public UnityWWW(string uri, string post_data, string dornemex_token)
        {
            try
            {
                var msg = new HttpRequestMessage(post_data != null ? HttpMethod.Post : HttpMethod.Get, uri);
                if (post_data != null)
                {
                    msg.Content = new StringContent(post_data, System.Text.Encoding.UTF8, "application/json");
                }
                if (dornemex_token != null)
                {
                    msg.Headers.TryAddWithoutValidation("dornemex-token", dornemex_token);
                }
                m_request = s_client.SendAsync(msg);
            }
            catch (Exception e)
            {
                m_error = e.Message;
            }
        }

        private bool has_response()
        {
            return m_request != null && m_request.IsCompletedSuccessfully;
        }

        public bool IsDone()
        {
            if (m_error != null || m_request == null)
            {
                return true;
            }
            if (!m_request.IsCompleted)
            {
                return false;
            }
            if (!m_request.IsCompletedSuccessfully)
            {
                m_error = m_request.Exception != null ? m_request.Exception.GetBaseException().Message : "request cancelled";
                return true;
            }
            if (m_body == null)
            {
                m_body = m_request.Result.Content.ReadAsStringAsync();
            }
            return m_body.IsCompleted;
        }

        public string GetData()
        {
            return (m_body != null && m_body.IsCompletedSuccessfully) ? m_body.Result : null;
        }

        private static bool is_unavailable(int code)
        {
            return code == 502 || code == 503 || code == 504;
        }

        public bool Failed()
        {
            return m_error != null || !has_response() || is_unavailable(ActualStatusCode());
        }

        /// <summary>
        /// Connection failures and an unavailable service are worth another try; a request that
        /// could not even be built is not.
        /// </summary>
        public bool TryAgainShortly()
        {
            return m_request != null && Failed();
        }

        public string DescribeError()
        {
            if (m_error != null)
            {
                return m_error;
            }
            return has_response() ? string.Format("HTTP {0}", ActualStatusCode()) : "no response";
        }

        public int ActualStatusCode()
        {
            return has_response() ? (int)m_request.Result.StatusCode : 0;
        }
    }

    /// <summary>
    /// The consoles' transport through the native crypto library. Its native stand-in has no
    /// cipher of its own, so the exchange is the same HTTP exchange as UnityWWW.
    /// </summary>
    internal class CryptoWWW : IMGIWWW
    {
        private UnityWWW m_www;

        public CryptoWWW(string uri, string post_data, string dornemex_token)
        {
            m_www = new UnityWWW(uri, post_data, dornemex_token);
        }

        public bool IsDone() { return m_www.IsDone(); }
        public string GetData() { return m_www.GetData(); }
        public bool Failed() { return m_www.Failed(); }
        public bool TryAgainShortly() { return m_www.TryAgainShortly(); }
        public string DescribeError() { return m_www.DescribeError(); }
        public int ActualStatusCode() { return m_www.ActualStatusCode(); }
    }
}
