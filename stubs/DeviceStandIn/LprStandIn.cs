// Stand-in camera's plate-recognition add-on (NumCatchApp): the plate results it holds, the
// setting-area picture, and the capability page that tells 4K mode.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;

namespace DeviceStandIn
{
    /// <summary>
    /// One plate result as the add-on reports it.
    /// </summary>
    public class LprPlate
    {
        public int Area = 1;
        public bool Detected = true;
        public string PlateCountId;
        public string Pref;
        public string Hira;
        public string Num3;
        public string Num4;
        public string Type = "1";
        public string Lpoint;
        public string Rpoint;
        public string LevelLo = "60";
        public string LevelHi = "180";
        public string Score = "95";
        public string RecogTime;
        /// <summary>The picture sent after the text part.</summary>
        public byte[] Jpeg;
    }

    public partial class CameraStandIn
    {
        /// <summary>Plate results, oldest first.</summary>
        public List<LprPlate> Plates = new List<LprPlate>();
        /// <summary>area_status of Area1 and Area2 ("1": in use).</summary>
        public string[] AreaStatus = { "1", "1" };
        /// <summary>Recognition box of Area1 and Area2: left-top and right-bottom.</summary>
        public string[,] RecogArea = { { "100,100", "1820,500" }, { "100,600", "1820,1000" } };
        /// <summary>Resolution on the capability page.</summary>
        public string Resolution = "1920x1080";

        private static readonly Encoding ShiftJis = Encoding.GetEncoding("shift_jis");

        /// <summary>
        /// adam.cgi sendDataToAdamApplication to NumCatchApp; s_appData is Base64 as sent ('+' kept).
        /// </summary>
        private StandInReply AddOnRequest(StandInRequest request)
        {
            if ("sendDataToAdamApplication" != request.QueryItems["methodName"] || "NumCatchApp" != request.QueryItems["appName"])
            {
                return StandInReply.Text(404, "404 Not Found");
            }
            string appData = Encoding.UTF8.GetString(Convert.FromBase64String(request.QueryItems["s_appData"] ?? string.Empty));
            if (appData.Contains("{appMethod:get_lpr_result}"))
            {
                int num = int.Parse(appData.Split(new[] { "{num:" }, StringSplitOptions.None)[1].Split('}')[0]);
                return StandInReply.Bytes(200, "multipart/mixed", LprResults(Plates.Skip(Math.Max(0, Plates.Count - num))));
            }
            if (appData.Contains("{appMethod:get_setting_area_jpeg}"))
            {
                return StandInReply.Bytes(200, "multipart/mixed", SettingArea());
            }
            return StandInReply.Text(400, "400 Bad Request");
        }

        /// <summary>
        /// The area settings, then per plate a text part and its JPEG part:
        /// "Content-Type:type" CRLF "Content-length:n" CRLF and n bytes.
        /// </summary>
        private byte[] LprResults(IEnumerable<LprPlate> plates)
        {
            MemoryStream ms = new MemoryStream();
            StringBuilder head = new StringBuilder();
            for (int area = 0; area < 2; area++)
            {
                head.AppendFormat("Area{0}.area_status={1}\r\nArea{0}.recogarea_lpoint={2}\r\nArea{0}.recogarea_rpoint={3}\r\n",
                                  area + 1, AreaStatus[area], RecogArea[area, 0], RecogArea[area, 1]);
            }
            Write(ms, head.ToString());
            foreach (LprPlate plate in plates)
            {
                StringBuilder text = new StringBuilder();
                text.AppendFormat("Area{0}.PlateCountID={1}\r\n", plate.Area, plate.PlateCountId);
                if (false == plate.Detected)
                {
                    text.Append("Not Detected\r\n");
                }
                else
                {
                    text.AppendFormat("pref={0}\r\nhira={1}\r\n3num={2}\r\n4num={3}\r\n", Hex(plate.Pref), Hex(plate.Hira), Hex(plate.Num3), Hex(plate.Num4));
                }
                text.AppendFormat("type={0}\r\nplate_lpoint={1}\r\nplate_rpoint={2}\r\nlevel_lo={3}\r\nlevel_hi={4}\r\nscore={5}\r\nRecogTime={6}\r\n",
                                  plate.Type, plate.Lpoint, plate.Rpoint, plate.LevelLo, plate.LevelHi, plate.Score, plate.RecogTime);
                Part(ms, "Content-Type:text/plain", Encoding.ASCII.GetBytes(text.ToString()));
                if (null != plate.Jpeg)
                {
                    Part(ms, "Content-Type:image/jpeg", plate.Jpeg);
                }
            }
            return ms.ToArray();
        }

        /// <summary>The setting-area reply: its area lines and the frame picture, in the parts the results use.</summary>
        private byte[] SettingArea()
        {
            MemoryStream ms = new MemoryStream();
            string text = string.Format("Area1.recogarea_lpoint={0}\r\nArea1.recogarea_rpoint={1}\r\n", RecogArea[0, 0], RecogArea[0, 1]);
            Part(ms, "Content-Type:text/plain", Encoding.ASCII.GetBytes(text));
            Part(ms, "Content-Type:image/jpeg", Picture(96, 54));
            return ms.ToArray();
        }

        private static void Part(MemoryStream ms, string contentType, byte[] body)
        {
            Write(ms, "--lprpart\r\n" + contentType + "\r\nContent-length:" + body.Length + "\r\n");
            ms.Write(body, 0, body.Length);
            Write(ms, "\r\n");
        }

        private static void Write(MemoryStream ms, string text)
        {
            byte[] data = Encoding.ASCII.GetBytes(text);
            ms.Write(data, 0, data.Length);
        }

        /// <summary>Shift_JIS bytes as "%xx" with a space between them.</summary>
        private static string Hex(string text)
        {
            return string.Join(" ", ShiftJis.GetBytes(text ?? string.Empty).Select(b => "%" + b.ToString("X2")));
        }

        /// <summary>A plain JPEG of the given size.</summary>
        public static byte[] Picture(int width, int height)
        {
            using (Bitmap bitmap = new Bitmap(width, height))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (MemoryStream ms = new MemoryStream())
            {
                graphics.Clear(Color.DarkGreen);
                bitmap.Save(ms, ImageFormat.Jpeg);
                return ms.ToArray();
            }
        }
    }
}
