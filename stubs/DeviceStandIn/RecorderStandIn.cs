// Stand-in recorder: login key, scrambled login, direct login, logout and the firmware check.
using System;
using System.Collections.Generic;
using System.Text;

namespace DeviceStandIn
{
    /// <summary>
    /// Plays a recorder.
    /// </summary>
    public class RecorderStandIn : StandInDevice
    {
        private readonly Random m_random = new Random();
        private readonly HashSet<string> m_keys = new HashSet<string>();
        private readonly HashSet<string> m_sessions = new HashSet<string>();

        public string FirmwareVersion = "2.10";

        /// <summary>UIDs of the sessions now logged in.</summary>
        public List<string> Sessions
        {
            get
            {
                lock (m_sessions)
                {
                    return new List<string>(m_sessions);
                }
            }
        }

        protected override StandInReply Answer(StandInRequest request)
        {
            switch (request.Path)
            {
                case "/cgi-bin/start.cgi":
                    string key = m_random.Next(100000, 999999).ToString();
                    m_keys.Add(key);
                    return StandInReply.Text(200, "<script>\r\nvar strKey = \"" + key + "\";\r\n</script>");
                case "/cgi-bin/ulogin.cgi":
                    string issued = request.QueryItems["KEY"];
                    if (null == issued || false == m_keys.Remove(issued)
                        || Unscramble(issued, request.QueryItems["USER"]) != UserName
                        || Unscramble(issued, request.QueryItems["PASS"]) != Password)
                    {
                        return StandInReply.Text(200, "<html><body>LOGIN ERROR</body></html>");
                    }
                    return NewSession();
                case "/cgi-bin/dlogin.cgi":
                    return IsAuthorized(request) ? NewSession() : Unauthorized();
                case "/cgi-bin/logout.cgi":
                    lock (m_sessions)
                    {
                        return m_sessions.Remove(request.QueryItems["UID"] ?? string.Empty)
                            ? StandInReply.Text(200, "<html><body>LOGOUT</body></html>")
                            : StandInReply.Text(403, "403 Forbidden");
                    }
                case "/cgi-bin/update.cgi":
                    if (false == IsAuthorized(request))
                    {
                        return Unauthorized();
                    }
                    return StandInReply.Text(200, "STATE=CHECK\r\nSOFT_VERSION=" + FirmwareVersion + "\r\n");
                default:
                    return StandInReply.Text(404, "404 Not Found");
            }
        }

        private StandInReply NewSession()
        {
            string uid = m_random.Next(10000000, 99999999).ToString();
            lock (m_sessions)
            {
                m_sessions.Add(uid);
            }
            return StandInReply.Text(200, "<script>location.href=\"/cgi-bin/top.cgi?UID=" + uid + "&HTML=top.html\";</script>");
        }

        /// <summary>
        /// Undoes the recorder's login scrambling: 64 hex digits back to the zero-padded text.
        /// </summary>
        public static string Unscramble(string key, string hex)
        {
            if (null == hex || 64 != hex.Length)
            {
                return null;
            }
            byte[] scrambled = new byte[32];
            for (int i = 0; i < 32; i++)
            {
                scrambled[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            byte[] keyBytes = Encoding.ASCII.GetBytes(key);
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < 32; i++)
            {
                int t = scrambled[i];
                for (int k = keyBytes.Length - 1; k >= 0; k--)
                {
                    t = ((t + keyBytes[k]) & 0xFF) ^ keyBytes[k];
                }
                if (0 < i)
                {
                    t ^= scrambled[i - 1];
                }
                if (0 == t)
                {
                    break;
                }
                text.Append((char)t);
            }
            return text.ToString();
        }
    }
}
