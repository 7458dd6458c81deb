// Stand-in helper: splits a multipart/form-data body into its named parts.
using System;
using System.Collections.Generic;
using System.Text;

namespace DeviceStandIn
{
    /// <summary>
    /// One part of a multipart/form-data body.
    /// </summary>
    public class MultipartPart
    {
        public string Name;
        public byte[] Data;

        public string Text
        {
            get { return Encoding.UTF8.GetString(Data); }
        }
    }

    public static class Multipart
    {
        /// <summary>
        /// The parts in their order; empty when the request is not multipart.
        /// </summary>
        public static List<MultipartPart> Parse(StandInRequest request)
        {
            List<MultipartPart> parts = new List<MultipartPart>();
            string contentType = request.Headers["Content-Type"] ?? string.Empty;
            int nBoundary = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (0 > nBoundary)
            {
                return parts;
            }
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + contentType.Substring(nBoundary + 9).Trim('"'));
            byte[] body = request.Body;
            int nPos = IndexOf(body, delimiter, 0);
            while (0 <= nPos)
            {
                int nStart = nPos + delimiter.Length;
                if (nStart + 2 <= body.Length && '-' == body[nStart] && '-' == body[nStart + 1])
                {
                    break;
                }
                int nNext = IndexOf(body, delimiter, nStart);
                if (0 > nNext)
                {
                    break;
                }
                int nHeaderEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), nStart);
                string header = Encoding.UTF8.GetString(body, nStart, nHeaderEnd - nStart);
                int nDataStart = nHeaderEnd + 4;
                int nDataEnd = nNext - 2;   // the CRLF before the next delimiter
                MultipartPart part = new MultipartPart();
                part.Name = HeaderValue(header, "name=\"");
                part.Data = new byte[Math.Max(0, nDataEnd - nDataStart)];
                Array.Copy(body, nDataStart, part.Data, 0, part.Data.Length);
                parts.Add(part);
                nPos = nNext;
            }
            return parts;
        }

        public static MultipartPart Find(List<MultipartPart> parts, string name)
        {
            return parts.Find(part => part.Name == name);
        }

        private static string HeaderValue(string header, string key)
        {
            int nPos = header.IndexOf("; " + key, StringComparison.Ordinal);
            if (0 > nPos)
            {
                return null;
            }
            nPos += key.Length + 2;
            return header.Substring(nPos, header.IndexOf('"', nPos) - nPos);
        }

        public static int IndexOf(byte[] data, byte[] pattern, int start)
        {
            for (int i = start; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                {
                    j++;
                }
                if (j == pattern.Length)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
