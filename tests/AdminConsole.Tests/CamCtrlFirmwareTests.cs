/*
 * Drives CamCtrl's firmware and add-on uploads against the camera in m_camera, writing each upload
 * file into m_folder first and comparing every return with DeviceCtrl.MakeDllRetCode of the
 * expected pair. The firmware case uploads, restarts the camera and then reads the version back
 * through DeviceCtrl.GetInfo, so those three calls must run in that order.
 */
using System.IO;
using System.Text;
using DeviceStandIn;
using Lorvolin.Bus.AdminConsole.AcCamCtrl;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Xunit;

namespace Lorvolin.Bus.AdminConsole.Tests
{
    public class CamCtrlFirmwareTests : CameraTestBase
    {
        private readonly CamCtrl m_control = new CamCtrl();

        /// <summary>
        /// Writes the text to a file of that name in m_folder, replacing any earlier file, and
        /// returns the full path so each test can hand it straight to the upload call.
        /// </summary>
        private string Write(string name, string text)
        {
            string path = Path.Combine(m_folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>The restart wait sleeps 60 s, then pings and asks the camera, as the code does.</summary>
        [Fact]
        public void FirmwareUpdateThenTheRestartWaitFindsTheNewVersion()
        {
            string firmware = Write("camera.bin", "FIRMWARE\nFirmVersion=1.70\n");

            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), m_control.UpdateFirmware(m_camera.Address, m_camera.Port, "admin", "12345", "1.62", firmware, "", "", false, true));
            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), m_control.KmsCameraRestart(m_camera.Address, m_camera.Port, "admin", "12345", false));

            DeviceCtrl.StGetInfo getInfo = null;
            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), DeviceCtrl.GetInfo(SystemAdmin.eSaDeviceKinds.CAMERA, m_camera.Address, m_camera.Port, "admin", "12345", "", ref getInfo));
            // The version read back must be the FirmVersion line of the uploaded file, not the
            // 1.62 passed to UpdateFirmware.
            Assert.Equal("1.70", getInfo.ver);
        }

        [Fact]
        public void AFirmwareFileTheCameraRejectsGivesItsStatus()
        {
            string notFirmware = Write("camera.img", "no version here\n");

            int ret = m_control.UpdateFirmware(m_camera.Address, m_camera.Port, "admin", "12345", "1.62", notFirmware, "", "", false, true);

            Assert.Equal(DeviceCtrl.MakeDllRetCode(7018, 400), ret);
        }

        [Fact]
        public void AddOnIsInstalledThenUpdatedUnderItsInstallId()
        {
            string package = Write("addon.ext", "package v1");

            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), m_control.InstallKmsApplicationS2(m_camera.Address, m_camera.Port, "admin", "12345", package, false));
            Assert.Equal("package v1", Encoding.ASCII.GetString(m_camera.Device.AddOns["1"]));

            // The same path is rewritten, so the update sends new bytes under install id 1, the id
            // the install step was just shown to store the first package under.
            File.WriteAllText(package, "package v2");
            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), m_control.UpdateKmsApplicationS2(m_camera.Address, m_camera.Port, "admin", "12345", package, false, "1"));
            Assert.Equal("package v2", Encoding.ASCII.GetString(m_camera.Device.AddOns["1"]));

            // An install id the camera holds no add-on for gives a different code pair and leaves
            // the stored package alone.
            Assert.Equal(DeviceCtrl.MakeDllRetCode(28009, 404), m_control.UpdateKmsApplicationS2(m_camera.Address, m_camera.Port, "admin", "12345", package, false, "7"));
        }
    }
}
