// Stand-in camera: model and version, serial number and version pages, snapshot, easy IP setup,
// admin registration, firmware update, add-on packages, scene file, settings pages, CA certificate,
// log pages, setup data, network page and FTP switch. Its FTP side is FtpSide.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace DeviceStandIn
{
    /// <summary>
    /// Plays a network camera. Key/value pages carry "key" + value + CRLF.
    /// </summary>
    public partial class CameraStandIn : StandInDevice
    {
        public string SerialNumber = "CAM0098765";
        public string ModelName = "SW458";
        public string FirmVersion = "1.62";
        public string NetworkVersion = "2.05";
        public int SnapshotWidth = 64;
        public int SnapshotHeight = 48;

        /// <summary>Set by "time=unlimited" to easyipset.</summary>
        public string EasyIpTime;

        /// <summary>An admin is registered (the account); until then nothing asks for credentials.</summary>
        public bool AdminRegistered = true;
        /// <summary>Region sent with the admin registration.</summary>
        public string Region;
        /// <summary>While booting every request answers 503.</summary>
        public bool Booting;
        /// <summary>Admin registration is refused with 403.</summary>
        public bool RefuseAdmin;

        /// <summary>Setting values by the key its pages write before them ("key" + value + CRLF).</summary>
        public Dictionary<string, string> Settings = new Dictionary<string, string>
        {
            { "cgi-bin/param.cgi?active=set&page=logout.html&lang=", "ja" },
            { "cgi-bin/param.cgi?active=set&page=picture_move.html&motion_sw=", "on" },
            { "cgi-bin/param.cgi?active=set&page=register_addr.html&alarm_out_m=", "2" },
        };
        /// <summary>Image adjustment line of channels 1 to 4 (after "...image_adjust.html&amp;").</summary>
        public string[] ImageAdjust = { "agc=8", "agc=6", "agc=4", "agc=2" };
        /// <summary>The CA certificate taken, as sent.</summary>
        public byte[] CaCertificate;

        /// <summary>The camera's setup data (lines KEY,"VALUE").</summary>
        public string Setdata = "NAME,\"camera-1\"\r\nFTPS,\"0\"\r\n";
        /// <summary>FTP server function: 0 closed, 1 open (set by set_server).</summary>
        public int FtpServer;
        /// <summary>Every ftpserver value set, in order.</summary>
        public List<int> FtpServerChanges = new List<int>();

        /// <summary>System log entries; the syslog pages show them 100 to a page.</summary>
        public List<string> SystemLog = new List<string>();

        /// <summary>Add-on packages by install ID.</summary>
        public Dictionary<string, byte[]> AddOns = new Dictionary<string, byte[]>();

        protected override StandInReply Answer(StandInRequest request)
        {
            if (Booting)
            {
                return StandInReply.Text(503, "503 Service Unavailable");
            }
            if (AdminRegistered && false == IsAuthorized(request))
            {
                return Unauthorized();
            }
            switch (request.Method + " " + request.Path)
            {
                case "POST /cgi-bin/reg_admin":
                    return RegisterAdmin(NameValueList.Parse(request.BodyText));
                case "POST /Set":
                    return SetAdmin(NameValueList.Parse(request.BodyText));
                case "GET /cgi-bin/getinfo":
                    return StandInReply.Text(200, "ModelName=" + ModelName + "\r\nFirmVersion=" + FirmVersion + "\r\n");
                case "GET /admin/setup_verup.html":
                    return StandInReply.Text(200, "<script>\r\nsSiri = " + SerialNumber + "\r\n</script>");
                case "GET /admin/conf_ver_disp.html":
                    return StandInReply.Text(200, "<p>MODEL:" + ModelName + "<br>NW:" + NetworkVersion + "<br>FW:" + FirmVersion + "</p>");
                case "GET /cgi-bin/get_syslog":
                    // list=top is the first hundred; page=n, with or without list=next, the n-th.
                    int page = "top" == request.QueryItems["list"] ? 0 : int.Parse(request.QueryItems["page"] ?? "1") - 1;
                    return StandInReply.Text(200, "<script>\r\nvar sSysLog = " + string.Join(",", SystemLog.Skip(page * 100).Take(100).Select(e => "\"" + e + "\"")) + "\r\n</script>");
                case "GET /cgi-bin/setdata":
                    return StandInReply.Bytes(200, "application/octet-stream", Encoding.UTF8.GetBytes(Setdata));
                case "GET /admin/setup_network.html":
                    return StandInReply.Text(200, "<script>\r\nvar iFtpServer = " + FtpServer + ";\r\nvar giSpeed = 100;\r\n</script>");
                case "POST /cgi-bin/set_server":
                    int ftpServer;
                    if (false == int.TryParse(NameValueList.Parse(request.BodyText)["ftpserver"], out ftpServer))
                    {
                        return StandInReply.Text(400, "400 Bad Request");
                    }
                    FtpServer = ftpServer;
                    FtpServerChanges.Add(ftpServer);
                    return StandInReply.Text(200, "OK\r\n");
                case "GET /live/titlebar_main.html":
                    return StandInReply.Text(200, "<html><head><title>" + ModelName + "</title></head></html>");
                case "GET /cgi-bin/adam.cgi":
                    return AddOnRequest(request);
                case "GET /cgi-bin/get_capability":
                    return StandInReply.Text(200, "video_server.image.h264.resolution=" + Resolution + "\r\n");
                case "GET /cgi-bin/camera":
                    return StandInReply.Bytes(200, "image/jpeg", Picture(SnapshotWidth, SnapshotHeight));
                case "POST /cgi-bin/upload":
                    return UpdateFirmware(Multipart.Parse(request));
                case "POST /cgi-bin/adam_install.cgi":
                    List<MultipartPart> install = Multipart.Parse(request);
                    MultipartPart package = Multipart.Find(install, "applicationPackage");
                    MultipartPart method = Multipart.Find(install, "methodName");
                    if (null == package || null == method || "installApplication" != method.Text)
                    {
                        return StandInReply.Text(400, "400 Bad Request");
                    }
                    string installId = (AddOns.Count + 1).ToString();
                    AddOns[installId] = package.Data;
                    return StandInReply.Text(200, "installID=" + installId + "\r\n");
                case "POST /cgi-bin/addon_update":
                    List<MultipartPart> update = Multipart.Parse(request);
                    MultipartPart newPackage = Multipart.Find(update, "applicationPackage");
                    MultipartPart id = Multipart.Find(update, "InstallID");
                    if (null == newPackage || null == id)
                    {
                        return StandInReply.Text(400, "400 Bad Request");
                    }
                    if (false == AddOns.ContainsKey(id.Text))
                    {
                        return StandInReply.Text(404, "404 Not Found");
                    }
                    AddOns[id.Text] = newPackage.Data;
                    return StandInReply.Text(200, "OK\r\n");
                case "POST /cgi-bin/data_upload":
                    List<MultipartPart> scene = Multipart.Parse(request);
                    MultipartPart sceneFile = Multipart.Find(scene, "setdata_pics");
                    MultipartPart kind = Multipart.Find(scene, "kind");
                    if (null == sceneFile || null == kind || "scenefile" != kind.Text)
                    {
                        return StandInReply.Text(400, "400 Bad Request");
                    }
                    if (0 == sceneFile.Data.Length)
                    {
                        return StandInReply.Text(200, "<script>\r\nvar giVerupState = 3;\r\n</script>");
                    }
                    ApplyScene(sceneFile.Text);
                    return StandInReply.Text(200, "OK\r\n");
                case "GET /cgi-bin/set_basic":
                case "GET /admin/setup_notice.html":
                    return StandInReply.Text(200, SettingsPage());
                case "GET /cgi-bin/get_camdetail":
                    int channel;
                    if (false == int.TryParse(request.QueryItems["ch"], out channel) || channel < 1 || channel > ImageAdjust.Length)
                    {
                        return StandInReply.Text(404, "404 Not Found");
                    }
                    return StandInReply.Text(200, ImageAdjustKey + ImageAdjust[channel - 1] + "\r\n");
                case "GET /admin/setup_camera_detail.html":
                    return StandInReply.Text(200, ImageAdjustKey + ImageAdjust[0] + "\r\n");
                case "POST /cgi-bin/portauth_install_casigned":
                    MultipartPart ca = Multipart.Find(Multipart.Parse(request), "cafileName");
                    if (null == ca)
                    {
                        return StandInReply.Text(400, "400 Bad Request");
                    }
                    CaCertificate = ca.Data;
                    return StandInReply.Text(200, "OK\r\n");
                case "GET /cgi-bin/get_portauth":
                    return StandInReply.Text(200, "cgi-bin/param.cgi?active=set&page=network_access_restrictions&ieee_802_1x_server_certificate_auth=" + CertificateState() + "\r\n");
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

        private const string ImageAdjustKey = "cgi-bin/param.cgi?active=set&page=image_adjust.html&";

        private string SettingsPage()
        {
            StringBuilder page = new StringBuilder();
            foreach (KeyValuePair<string, string> setting in Settings)
            {
                page.Append(setting.Key).Append(setting.Value).Append("\r\n");
            }
            return page.ToString();
        }

        /// <summary>
        /// Takes the scene file's lines that its pages serve ("key" + value): a setting's key sets
        /// that setting, the n-th image adjustment line channel n's.
        /// </summary>
        private void ApplyScene(string scene)
        {
            int channel = 0;
            foreach (string line in scene.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (line.StartsWith(ImageAdjustKey) && channel < ImageAdjust.Length)
                {
                    ImageAdjust[channel++] = line.Substring(ImageAdjustKey.Length);
                    continue;
                }
                foreach (string key in Settings.Keys.ToList())
                {
                    if (line.StartsWith(key))
                    {
                        Settings[key] = line.Substring(key.Length);
                    }
                }
            }
        }

        /// <summary>"Invalid" without a readable certificate, "Expried" past its end, else "Valid".</summary>
        private string CertificateState()
        {
            try
            {
                string text = Encoding.ASCII.GetString(CaCertificate ?? new byte[0]);
                byte[] der = text.Contains("-----BEGIN CERTIFICATE-----")
                    ? Convert.FromBase64String(text.Split(new[] { "-----" }, StringSplitOptions.None)[2])
                    : CaCertificate;
                X509Certificate2 certificate = new X509Certificate2(der);
                return certificate.NotAfter < DateTime.Now ? "Expried" : "Valid";
            }
            catch (Exception)
            {
                return "Invalid";
            }
        }

        /// <summary>
        /// Takes a firmware file (part "pics") that carries a "FirmVersion=" line, then restarts
        /// with that version; any other file answers 400.
        /// </summary>
        private StandInReply UpdateFirmware(List<MultipartPart> parts)
        {
            MultipartPart pics = Multipart.Find(parts, "pics");
            string version = null == pics ? null : ReadVersion(pics.Text);
            if (null == version || null == Multipart.Find(parts, "initial"))
            {
                return StandInReply.Text(400, "400 Bad Request");
            }
            FirmVersion = version;
            Restart();
            return StandInReply.Text(200, "Success.<br>Please TOP screen reload.");
        }

        private static string ReadVersion(string text)
        {
            foreach (string line in text.Split('\n'))
            {
                if (line.StartsWith("FirmVersion="))
                {
                    return line.Substring("FirmVersion=".Length).Trim();
                }
            }
            return null;
        }

        /// <summary>
        /// reg_admin: an empty body asks whether an admin is registered (404: no, 200 "result=1": yes);
        /// name/password (Base64, then URL-encoded) register one ("result=0"), or "result=2" if one is.
        /// </summary>
        private StandInReply RegisterAdmin(NameValueList form)
        {
            if (RefuseAdmin)
            {
                return StandInReply.Text(403, "403 Forbidden");
            }
            if (null == form["name"])
            {
                return AdminRegistered ? StandInReply.Text(200, "result=1\r\n") : StandInReply.Text(404, "404 Not Found");
            }
            if (AdminRegistered)
            {
                return StandInReply.Text(200, "result=2\r\n");
            }
            string name = Encoding.UTF8.GetString(Convert.FromBase64String(Uri.UnescapeDataString(form["name"])));
            string password = Encoding.UTF8.GetString(Convert.FromBase64String(Uri.UnescapeDataString(form["password"] ?? string.Empty)));
            if (0 == name.Length || form["password"] != form["repassword"])
            {
                return StandInReply.Text(200, "result=4\r\n");
            }
            UserName = name;
            Password = password;
            Region = form["region"];
            AdminRegistered = true;
            return StandInReply.Text(200, "result=0\r\n");
        }

        /// <summary>
        /// Set with Func=Admin: ID/Pass (URL-encoded) register the first admin; once one exists they answer 401.
        /// Without ID it answers whether the credentials are the admin's (checked before).
        /// </summary>
        private StandInReply SetAdmin(NameValueList form)
        {
            if ("Admin" != form["Func"])
            {
                return StandInReply.Text(400, "400 Bad Request");
            }
            if (null == form["ID"])
            {
                return StandInReply.Text(200, "Admin=" + (AdminRegistered ? "1" : "0") + "\r\n");
            }
            if (AdminRegistered)
            {
                return StandInReply.Text(401, "401 Unauthorized");
            }
            UserName = Uri.UnescapeDataString(form["ID"].Replace('+', ' '));
            Password = Uri.UnescapeDataString((form["Pass"] ?? string.Empty).Replace('+', ' '));
            AdminRegistered = true;
            return StandInReply.Text(200, "OK\r\n");
        }
    }
}
