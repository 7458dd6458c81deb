/*
 * Checks CamCtrl.DownloadLog, which saves the camera's syslog pages into an Http folder and the
 * files of its drive folders into an Ftp folder, both under a folder named from the camera name,
 * address and version. The constructor fills the system log with 250 entries and lays out drive
 * folders A, B and C under m_folder/camera, which FtpSide serves on a free port. Files lists what
 * was saved as sorted relative paths with forward slashes, so the expected arrays depend neither
 * on the directory separator nor on enumeration order.
 */
using System.IO;
using System.Linq;
using DeviceStandIn;
using Lorvolin.Bus.AdminConsole.AcCamCtrl;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Xunit;

namespace Lorvolin.Bus.AdminConsole.Tests
{
    public class CamCtrlLogTests : CameraTestBase
    {
        private readonly CamCtrl m_control = new CamCtrl();

        public CamCtrlLogTests()
        {
            // With 250 entries the test expects entry101 through entry200 on page 2 and entry250
            // on page 3.
            m_camera.Device.SystemLog.AddRange(Enumerable.Range(1, 250).Select(n => "entry" + n));
            Directory.CreateDirectory(Path.Combine(m_folder, "camera", "B", "log"));
            Directory.CreateDirectory(Path.Combine(m_folder, "camera", "A", "log"));
            Directory.CreateDirectory(Path.Combine(m_folder, "camera", "C", "crash"));
            File.WriteAllText(Path.Combine(m_folder, "camera", "B", "log", "b1.log"), "b one");
            File.WriteAllText(Path.Combine(m_folder, "camera", "A", "log", "a1.log"), "a one");
            File.WriteAllText(Path.Combine(m_folder, "camera", "C", "c1.log"), "c one");
            File.WriteAllText(Path.Combine(m_folder, "camera", "C", ".fatal.log"), "fatal");
        }

        private string[] Files(string folder)
        {
            // Cutting folder.Length + 1 characters drops the folder prefix and its separator, e.g.
            // <folder>\Http\a.html becomes Http/a.html.
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(f => f.Substring(folder.Length + 1).Replace('\\', '/')).OrderBy(f => f).ToArray();
        }

        [Fact]
        public void LogDownloadSavesTheSyslogPagesAndTheFtpFolders()
        {
            int ftpPort = StandIn<CameraStandIn>.FreePort();
            DeviceCtrl.StGetInfo getInfo = null;
            int ret;
            // The using block keeps the FTP side running until DownloadLog has returned, then
            // disposes it.
            using (new FtpSide(m_camera.Device, Path.Combine(m_folder, "camera"), ftpPort))
            {
                ret = m_control.DownloadLog(m_camera.Address, m_camera.Port, ftpPort, 23, "admin", "12345", Path.Combine(m_folder, "saved"), "", ref getInfo, false);
            }

            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), ret);
            string saved = Path.Combine(m_folder, "saved", "SW458_127.0.0.1_v1.62");
            // C: holds a folder (crash), which is not fetched.
            Assert.Equal(new[] { "Ftp/A_Drive/a1.log", "Ftp/B_Drive/b1.log", "Ftp/C_Drive/.fatal.log", "Ftp/C_Drive/c1.log",
                                 "Http/setup_syslog_page.html", "Http/setup_syslog_page1.html", "Http/setup_syslog_page2.html", "Http/setup_syslog_page3.html", "Http/titlebar_main.html" },
                         Files(saved));
            string page2 = File.ReadAllText(Path.Combine(saved, "Http", "setup_syslog_page2.html"));
            Assert.Contains("\"entry101\"", page2);
            Assert.Contains("\"entry200\"", page2);
            Assert.Contains("\"entry250\"", File.ReadAllText(Path.Combine(saved, "Http", "setup_syslog_page3.html")));
            Assert.Equal("fatal", File.ReadAllText(Path.Combine(saved, "Ftp", "C_Drive", ".fatal.log")));
        }

        [Fact]
        public void ACameraWhoseFtpSideIsDownGivesTheErrorAndKeepsTheHttpPages()
        {
            DeviceCtrl.StGetInfo getInfo = null;

            // No FTP side is started, so nothing listens on the fresh free port; only the error
            // class is checked, and the HTTP pages are still expected on disk.
            int ret = m_control.DownloadLog(m_camera.Address, m_camera.Port, StandIn<CameraStandIn>.FreePort(), 23, "admin", "12345", Path.Combine(m_folder, "saved"), "", ref getInfo, false);

            Assert.Equal(5021, DeviceCtrl.GetDllErrClass(ret));
            Assert.Equal(new[] { "Http/setup_syslog_page.html", "Http/setup_syslog_page1.html", "Http/setup_syslog_page2.html", "Http/setup_syslog_page3.html", "Http/titlebar_main.html" },
                         Files(Path.Combine(m_folder, "saved", "SW458_127.0.0.1_v1.62")));
        }
    }
}
