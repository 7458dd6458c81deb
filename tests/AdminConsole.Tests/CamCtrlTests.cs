/*
 * Checks CamCtrl's single-purpose calls: reading the serial number and configuration version with
 * each authentication scheme, saving a snapshot, and setting Easy IP. The camera's AuthScheme
 * picks the scheme it demands and LastAuthScheme shows which one the client used, so a Basic call
 * against a Digest camera can be told apart from a success.
 */
using System.Drawing;
using System.IO;
using DeviceStandIn;
using Lorvolin.Bus.AdminConsole.AcCamCtrl;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;
using Xunit;

namespace Lorvolin.Bus.AdminConsole.Tests
{
    public class CamCtrlTests : CameraTestBase
    {
        private readonly CamCtrl m_control = new CamCtrl();

        [Fact]
        public void SerialNumberIsReadWithEachAuthenticationScheme()
        {
            string serial = null;

            // GetSerialNo is run against the starting scheme without checking which scheme it
            // used.
            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), m_control.GetSerialNo(m_camera.Address, m_camera.Port, "admin", "12345", ref serial, false));
            Assert.Equal("CAM0098765", serial);

            serial = null;
            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), m_control.GetSerialNoDigest(m_camera.Address, m_camera.Port, "admin", "12345", ref serial, false));
            Assert.Equal("Digest", m_camera.Device.LastAuthScheme);
            Assert.Equal("CAM0098765", serial);
            // Basic credentials against the Digest scheme in use give 401 in the returned code
            // pair.
            Assert.Equal(DeviceCtrl.MakeDllRetCode(5015, 401), m_control.GetSerialNoBasic(m_camera.Address, m_camera.Port, "admin", "12345", ref serial, false));

            m_camera.Device.AuthScheme = "Basic";
            serial = null;
            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), m_control.GetSerialNoBasic(m_camera.Address, m_camera.Port, "admin", "12345", ref serial, false));
            Assert.Equal("Basic", m_camera.Device.LastAuthScheme);
            Assert.Equal("CAM0098765", serial);
        }

        [Fact]
        public void SerialNumberWithAWrongPasswordGivesTheStatus()
        {
            string serial = null;

            int ret = m_control.GetSerialNo(m_camera.Address, m_camera.Port, "admin", "wrong", ref serial, false);

            Assert.Equal(DeviceCtrl.MakeDllRetCode((int)DllReturnCodes.DevGetSerialNo, 401), ret);
        }

        [Fact]
        public void ConfigurationVersionIsTheNetworkVersion()
        {
            string version = null;

            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), m_control.GetConfVerDispDigest(m_camera.Address, m_camera.Port, "admin", "12345", ref version, false));
            Assert.Equal("2.05", version);

            m_camera.Device.AuthScheme = "Basic";
            version = null;
            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), m_control.GetConfVerDispBasic(m_camera.Address, m_camera.Port, "admin", "12345", ref version, false));
            Assert.Equal("2.05", version);
        }

        [Fact]
        public void SnapshotIsSavedAsNameAndAddress()
        {
            DeviceCtrl.StGetInfo getInfo = null;
            // The snapshot call takes getInfo filled by GetInfo first; the file is then named from
            // the camera name and address, e.g. <name>_127.0.0.1.jpg, and GetInfo's own return is
            // not checked.
            DeviceCtrl.GetInfo(SystemAdmin.eSaDeviceKinds.CAMERA, m_camera.Address, m_camera.Port, "admin", "12345", "", ref getInfo);

            int ret = m_control.GetSnapshotCameraImage(m_camera.Address, m_camera.Port, "admin", "12345", m_folder, ref getInfo, false);

            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), ret);
            using (Image image = Image.FromFile(Path.Combine(m_folder, "SW458_127.0.0.1.jpg")))
            {
                // The request line names resolution 640, but the test only requires the saved file
                // to be a readable 64x48 image.
                Assert.Equal(new Size(64, 48), image.Size);
            }
            Assert.Contains(m_camera.Device.Requests, request => request.StartsWith("GET /cgi-bin/camera?resolution=640&page="));
        }

        [Fact]
        public void EasyIpIsSetUnlimitedAndARefusalGives5045()
        {
            // An empty DevSettingData still sets EasyIpTime to unlimited on the camera.
            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), m_control.SetEasyIpDetail(m_camera.Address, m_camera.Port, "admin", "12345", new DevSettingData(), false));
            Assert.Equal("unlimited", m_camera.Device.EasyIpTime);

            // A wrong password gives the 7007 class with 5045, not the 401 that GetSerialNo
            // reports.
            Assert.Equal(DeviceCtrl.MakeDllRetCode(7007, 5045), m_control.SetEasyIpDetail(m_camera.Address, m_camera.Port, "admin", "wrong", new DevSettingData(), false));
        }
    }
}
