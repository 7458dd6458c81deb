using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using DeviceStandIn;
using Lorvolin.Bus.AdminConsole.AcCamCtrl;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Xunit;

namespace Lorvolin.Bus.AdminConsole.Tests
{
    public class CamCtrlFirmwareTests : CameraTestBase
    {
        /// <summary>Reaches the protected version check, as the firmware update's caller does.</summary>
        private class FirmwareCamCtrl : CamCtrl
        {
            public int CheckVersion(IPAddress ip, int port, string current, ref string after)
            {
                string driver = null;
                return CheckChangedFirmwareVersion(ip, port, "admin", "12345", current, "", false, ref driver, ref after);
            }
        }

        private readonly FirmwareCamCtrl m_control = new FirmwareCamCtrl();

        private string Write(string name, string text)
        {
            string path = Path.Combine(m_folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void FirmwareUpdateIsSeenAsANewVersionAfterTheRestart()
        {
            string firmware = Write("camera.bin", "FIRMWARE\nFirmVersion=1.70\n");

            int ret = m_control.UpdateFirmware(m_camera.Address, m_camera.Port, "admin", "12345", "1.62", firmware, "", "", false, true);

            Assert.Equal(200, ret);
            while (m_camera.Device.IsRestarting)
            {
                Thread.Sleep(200);
            }
            string after = null;
            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), m_control.CheckVersion(m_camera.Address, m_camera.Port, "1.62", ref after));
            Assert.Equal("1.70", after);
            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5009), m_control.CheckVersion(m_camera.Address, m_camera.Port, "1.70", ref after));
        }

        [Fact]
        public void AFirmwareFileTheCameraRejectsGivesItsStatus()
        {
            string notFirmware = Write("camera.img", "no version here\n");

            int ret = m_control.UpdateFirmware(m_camera.Address, m_camera.Port, "admin", "12345", "1.62", notFirmware, "", "", false, true);

            Assert.Equal(DeviceCtrl.MakeDllRetCode(7018, 400), ret);
            Assert.Equal("1.62", m_camera.Device.FirmVersion);
        }

        [Fact]
        public void AddOnIsInstalledThenUpdatedUnderItsInstallId()
        {
            string package = Write("addon.ext", "package v1");

            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), m_control.InstallKmsApplicationS2(m_camera.Address, m_camera.Port, "admin", "12345", package, false));
            Assert.Equal("package v1", Encoding.ASCII.GetString(m_camera.Device.AddOns["1"]));

            File.WriteAllText(package, "package v2");
            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), m_control.UpdateKmsApplicationS2(m_camera.Address, m_camera.Port, "admin", "12345", package, false, "1"));
            Assert.Equal("package v2", Encoding.ASCII.GetString(m_camera.Device.AddOns["1"]));

            Assert.Equal(DeviceCtrl.MakeDllRetCode(28009, 404), m_control.UpdateKmsApplicationS2(m_camera.Address, m_camera.Port, "admin", "12345", package, false, "7"));
        }
    }

    /// <summary>Restart wait: sleeps 60 s, then pings and asks the camera, as the code does.</summary>
    public class CamCtrlRestartTests
    {
        [Fact]
        public void RestartWaitEndsWhenTheCameraAnswersAgain()
        {
            using (StandIn<CameraStandIn> camera = new StandIn<CameraStandIn>())
            {
                Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), new CamCtrl().KmsCameraRestart(camera.Address, camera.Port, "admin", "12345", false));
                Assert.Contains("GET /cgi-bin/getinfo?FILE=1", camera.Device.Requests);
            }
        }
    }
}
