// Stand-in device base: the account, HTTP Basic/Digest checks, the request log and restarts.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace DeviceStandIn
{
    /// <summary>
    /// A device played by the stand-in.
    /// </summary>
    public abstract class StandInDevice
    {
        private readonly object m_lock = new object();
        private readonly List<string> m_requests = new List<string>();
        private DateTime m_restartUntil = DateTime.MinValue;

        /// <summary>Account that HTTP authentication is checked against.</summary>
        public string UserName = "admin";
        public string Password = "12345";

        /// <summary>The challenge sent with 401: "Digest" or "Basic".</summary>
        public string AuthScheme = "Digest";

        /// <summary>Scheme of the last request that carried the account.</summary>
        public string LastAuthScheme;

        /// <summary>How long a restart keeps the device from answering (its server refuses connections).</summary>
        public TimeSpan RestartTime = TimeSpan.FromSeconds(3);

        /// <summary>"METHOD path?query" of every request answered other than with 401, in order.</summary>
        public List<string> Requests
        {
            get
            {
                lock (m_lock)
                {
                    return new List<string>(m_requests);
                }
            }
        }

        public bool IsRestarting
        {
            get { return DateTime.Now < m_restartUntil; }
        }

        /// <summary>Starts a restart: the device answers nothing for RestartTime, once its reply is sent.</summary>
        public void Restart()
        {
            m_restartUntil = DateTime.Now + RestartTime;
        }

        public StandInReply Handle(StandInRequest request)
        {
            if (IsRestarting)
            {
                return null;
            }
            lock (m_lock)
            {
                StandInReply reply = Answer(request);
                if (401 != reply.Status)
                {
                    m_requests.Add(request.Method + " " + request.Path + (0 < request.Query.Length ? "?" + request.Query : string.Empty));
                }
                return reply;
            }
        }

        protected abstract StandInReply Answer(StandInRequest request);

        /// <summary>
        /// True when the request carries this device's account as Basic or Digest credentials.
        /// </summary>
        protected bool IsAuthorized(StandInRequest request)
        {
            string auth = request.Headers["Authorization"];
            if (null == auth)
            {
                return false;
            }
            if (auth.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                string pair = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6).Trim()));
                return Accepted("Basic", pair == UserName + ":" + Password);
            }
            if (auth.StartsWith("Digest ", StringComparison.OrdinalIgnoreCase))
            {
                Dictionary<string, string> items = ParseDigest(auth.Substring(7));
                string get(string key) { string v; return items.TryGetValue(key, out v) ? v : string.Empty; }
                if (get("username") != UserName)
                {
                    return false;
                }
                string ha1 = Md5(UserName + ":" + get("realm") + ":" + Password);
                string ha2 = Md5(request.Method + ":" + get("uri"));
                string expected = 0 < get("qop").Length
                    ? Md5(ha1 + ":" + get("nonce") + ":" + get("nc") + ":" + get("cnonce") + ":" + get("qop") + ":" + ha2)
                    : Md5(ha1 + ":" + get("nonce") + ":" + ha2);
                return Accepted("Digest", string.Equals(expected, get("response"), StringComparison.OrdinalIgnoreCase));
            }
            return false;
        }

        private bool Accepted(string scheme, bool accepted)
        {
            if (accepted)
            {
                LastAuthScheme = scheme;
            }
            return accepted;
        }

        /// <summary>
        /// 401 with the challenge of AuthScheme.
        /// </summary>
        protected StandInReply Unauthorized()
        {
            StandInReply reply = StandInReply.Text(401, "401 Unauthorized");
            reply.Headers["WWW-Authenticate"] = "Basic" == AuthScheme
                ? "Basic realm=\"standin\""
                : "Digest realm=\"standin\", nonce=\"" + Guid.NewGuid().ToString("N") + "\", qop=\"auth\", algorithm=MD5";
            return reply;
        }

        private static Dictionary<string, string> ParseDigest(string text)
        {
            Dictionary<string, string> items = new Dictionary<string, string>();
            int nPos = 0;
            while (nPos < text.Length)
            {
                int nEq = text.IndexOf('=', nPos);
                if (0 > nEq)
                {
                    break;
                }
                string key = text.Substring(nPos, nEq - nPos).Trim(' ', ',');
                string value;
                if (nEq + 1 < text.Length && '"' == text[nEq + 1])
                {
                    int nClose = text.IndexOf('"', nEq + 2);
                    value = text.Substring(nEq + 2, nClose - nEq - 2);
                    nPos = nClose + 1;
                }
                else
                {
                    int nComma = text.IndexOf(',', nEq);
                    if (0 > nComma)
                    {
                        nComma = text.Length;
                    }
                    value = text.Substring(nEq + 1, nComma - nEq - 1).Trim();
                    nPos = nComma + 1;
                }
                items[key] = value;
            }
            return items;
        }

        private static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", string.Empty).ToLowerInvariant();
            }
        }
    }
}
