// Stand-in decoder: serial number and model, its settings file, settings upload, restart and logs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DeviceStandIn
{
    /// <summary>
    /// Plays a decoder. Its settings file is "GXD4", a type byte (1), then sections of
    /// [number][4-byte big-endian length][data].
    /// </summary>
    public class DecoderStandIn : StandInDevice
    {
        public string SerialNumber = "GXD0012345";
        public string ModelName = "GXD400";
        public string FirmVersion = "1.02";

        /// <summary>Settings sections by number.</summary>
        public SortedDictionary<int, byte[]> Settings = new SortedDictionary<int, byte[]>
        {
            { 0, Encoding.ASCII.GetBytes("IP=192.0.2.10") },
            { 1, Encoding.ASCII.GetBytes("NTP=off") },
            { 2, Encoding.ASCII.GetBytes("DATE=YMD") },
        };

        /// <summary>System log lines; the syslog page shows them.</summary>
        public List<string> SystemLog = new List<string> { "boot", "link up" };
        /// <summary>Network log events; the nwlog pages show them 100 to a page, a page past them answers 404.</summary>
        public List<string> NetworkLog = new List<string>();
        /// <summary>Log files by number (1..); a gap answers 500, past the last 404.</summary>
        public SortedDictionary<int, KeyValuePair<string, byte[]>> LogFiles = new SortedDictionary<int, KeyValuePair<string, byte[]>>();

        public const int NetworkLogPageSize = 100;

        protected override StandInReply Answer(StandInRequest request)
        {
            if (false == IsAuthorized(request))
            {
                return Unauthorized();
            }
            switch (request.Method + " " + request.Path)
            {
                case "GET /cgi-bin/getinfo":
                    if ("1" == request.QueryItems["FILE"])
                    {
                        return StandInReply.Text(200, "SerialNumber=" + SerialNumber + "\r\nModelName=" + ModelName + "\r\nFirmVersion=" + FirmVersion + "\r\n");
                    }
                    if ("3" == request.QueryItems["FILE"])
                    {
                        return StandInReply.Bytes(200, "application/octet-stream", BuildSettings(Settings));
                    }
                    return StandInReply.Text(404, string.Empty);
                case "POST /cgi-bin/getinfo":
                    return Upload(Multipart.Parse(request));
                case "GET /cgi-bin/sysCtl":
                    if ("restart" != request.QueryItems["CMD"])
                    {
                        return StandInReply.Text(400, string.Empty);
                    }
                    Restart();
                    return StandInReply.Text(200, "Restart");
                case "GET /cgi-bin/syslog":
                    return StandInReply.Text(200, "<html><body><pre>\r\n" + string.Join("\r\n", SystemLog) + "\r\n</pre></body></html>");
                case "GET /cgi-bin/nwlog":
                    int page = int.Parse(request.QueryItems["mt_page"] ?? "1");
                    if (1 < page && (page - 1) * NetworkLogPageSize >= NetworkLog.Count)
                    {
                        return StandInReply.Text(404, string.Empty);
                    }
                    IEnumerable<string> events = NetworkLog.Skip((page - 1) * NetworkLogPageSize).Take(NetworkLogPageSize).Select(e => "\"" + e + "\"");
                    return StandInReply.Text(200, "<script>\r\nvar LogEvent = " + string.Join(",", events) + "\r\n</script>");
                case "GET /cgi-bin/getlogfile":
                    int number = int.Parse(request.QueryItems["FILE"] ?? "0");
                    KeyValuePair<string, byte[]> file;
                    if (LogFiles.TryGetValue(number, out file))
                    {
                        StandInReply reply = StandInReply.Bytes(200, "application/octet-stream", file.Value);
                        reply.Headers["Content-Disposition"] = "attachment; filename=\"" + file.Key + "\"";
                        return reply;
                    }
                    return StandInReply.Text(0 < LogFiles.Count && number < LogFiles.Keys.Max() ? 500 : 404, string.Empty);
                default:
                    return StandInReply.Text(404, string.Empty);
            }
        }

        /// <summary>
        /// Takes a posted settings file (parts USER, PASS, FILE), applies it and restarts.
        /// </summary>
        private StandInReply Upload(List<MultipartPart> parts)
        {
            MultipartPart user = Multipart.Find(parts, "USER");
            MultipartPart pass = Multipart.Find(parts, "PASS");
            MultipartPart file = Multipart.Find(parts, "FILE");
            if (null == user || null == pass || user.Text != UserName || pass.Text != Password)
            {
                return StandInReply.Text(200, "Authorization error.");
            }
            SortedDictionary<int, byte[]> settings = null == file ? null : ParseSettings(file.Data);
            if (null == settings)
            {
                return StandInReply.Text(200, "Upload Failed.");
            }
            Settings = settings;
            Restart();
            return StandInReply.Text(200, "Upload Success.");
        }

        public static byte[] BuildSettings(SortedDictionary<int, byte[]> sections)
        {
            MemoryStream ms = new MemoryStream();
            ms.Write(Encoding.ASCII.GetBytes("GXD4"), 0, 4);
            ms.WriteByte(1);
            foreach (KeyValuePair<int, byte[]> section in sections)
            {
                int n = section.Value.Length;
                ms.Write(new byte[] { (byte)section.Key, (byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n }, 0, 5);
                ms.Write(section.Value, 0, n);
            }
            return ms.ToArray();
        }

        /// <summary>The sections of a settings file, or null when it is not one.</summary>
        public static SortedDictionary<int, byte[]> ParseSettings(byte[] data)
        {
            if (data.Length < 5 || "GXD4" != Encoding.ASCII.GetString(data, 0, 4) || 1 != data[4])
            {
                return null;
            }
            SortedDictionary<int, byte[]> sections = new SortedDictionary<int, byte[]>();
            int pos = 5;
            while (pos < data.Length)
            {
                if (pos + 5 > data.Length)
                {
                    return null;
                }
                int length = (data[pos + 1] << 24) | (data[pos + 2] << 16) | (data[pos + 3] << 8) | data[pos + 4];
                if (length < 0 || pos + 5 + length > data.Length || sections.ContainsKey(data[pos]))
                {
                    return null;
                }
                sections.Add(data[pos], data.Skip(pos + 5).Take(length).ToArray());
                pos += 5 + length;
            }
            return sections;
        }
    }
}
