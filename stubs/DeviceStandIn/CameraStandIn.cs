// Stand-in camera: model and version, serial number and version pages, snapshot and easy IP setup.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace DeviceStandIn
{
    /// <summary>
    /// Plays a network camera. Key/value pages carry "key" + value + CRLF.
    /// </summary>
    public class CameraStandIn : StandInDevice
    {
        public string SerialNumber = "CAM0098765";
        public string ModelName = "SW458";
        public string FirmVersion = "1.62";
        public string NetworkVersion = "2.05";
        public int SnapshotWidth = 64;
        public int SnapshotHeight = 48;

        /// <summary>Set by "time=unlimited" to easyipset.</summary>
        public string EasyIpTime;

        protected override StandInReply Answer(StandInRequest request)
        {
            if (false == IsAuthorized(request))
            {
                return Unauthorized();
            }
            switch (request.Method + " " + request.Path)
            {
                case "GET /cgi-bin/getinfo":
                    return StandInReply.Text(200, "ModelName=" + ModelName + "\r\nFirmVersion=" + FirmVersion + "\r\n");
                case "GET /admin/setup_verup.html":
                    return StandInReply.Text(200, "<script>\r\nsSiri = " + SerialNumber + "\r\n</script>");
                case "GET /admin/conf_ver_disp.html":
                    return StandInReply.Text(200, "<p>MODEL:" + ModelName + "<br>NW:" + NetworkVersion + "<br>FW:" + FirmVersion + "</p>");
                case "GET /cgi-bin/camera":
                    return StandInReply.Bytes(200, "image/jpeg", Snapshot());
                case "POST /cgi-bin/easyipset":
                    NameValueList form = NameValueList.Parse(request.BodyText);
                    if (null == form["time"])
                    {
                        return StandInReply.Text(400, "400 Bad Request");
                    }
                    EasyIpTime = form["time"];
                    return StandInReply.Text(200, "OK");
                default:
                    return StandInReply.Text(404, "404 Not Found");
            }
        }

        /// <summary>A JPEG of the configured size: blue with a white upper-left quarter.</summary>
        private byte[] Snapshot()
        {
            using (Bitmap bitmap = new Bitmap(SnapshotWidth, SnapshotHeight))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (MemoryStream ms = new MemoryStream())
            {
                graphics.Clear(Color.SteelBlue);
                graphics.FillRectangle(Brushes.White, 0, 0, SnapshotWidth / 2, SnapshotHeight / 2);
                bitmap.Save(ms, ImageFormat.Jpeg);
                return ms.ToArray();
            }
        }
    }
}
