/*
 * Covers scene file upload, the readers that parse settings kept from it, and CA certificate
 * upload. GetLanguageInfo, GetRegistAlarmInfo and GetImageAdjustInfo take no address, so they read
 * what the control object kept from UpdateSceneFileS2, which is why they follow it on the same
 * instance. Certificate files come from the data folder beside the test binaries.
 */
using System.IO;
using DeviceStandIn;
using Lorvolin.Bus.AdminConsole.AcCamCtrl;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Xunit;

namespace Lorvolin.Bus.AdminConsole.Tests
{
    public class CamCtrlSettingsTests : CameraTestBase
    {
        private readonly CamCtrl m_control = new CamCtrl();
        /// <summary>
        /// Resolved from the application base directory, so valid.pem and expired.pem must be
        /// copied next to the test assembly.
        /// </summary>
        private static readonly string Data = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "data");

        [Fact]
        public void SceneUploadThenTheReadersReturnTheUploadedSettings()
        {
            string scene = Path.Combine(m_folder, "scene.dat");
            // The file starts with a SCENE line, then one param.cgi request line per setting; the
            // three image_adjust.html lines feed the channel readers below.
            File.WriteAllText(scene, "SCENE=night\r\n"
                                     + "cgi-bin/param.cgi?active=set&page=logout.html&lang=en\r\n"
                                     + "cgi-bin/param.cgi?active=set&page=register_addr.html&alarm_out_m=5\r\n"
                                     + "cgi-bin/param.cgi?active=set&page=image_adjust.html&agc=1\r\n"
                                     + "cgi-bin/param.cgi?active=set&page=image_adjust.html&agc=3\r\n"
                                     + "cgi-bin/param.cgi?active=set&page=image_adjust.html&agc=5\r\n");

            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), m_control.UpdateSceneFileS2(m_camera.Address, m_camera.Port, "admin", "12345", scene, "", false, true));

            string language = null;
            string imageMode = null;
            Assert.True(m_control.GetLanguageInfo(ref language, ref imageMode, false));
            Assert.Equal("en", language);
            Assert.Equal("on", imageMode);
            string alarm = null;
            Assert.True(m_control.GetRegistAlarmInfo(ref alarm, false));
            Assert.Equal("5", alarm);
            string[,] channels = null;
            m_control.GetImageAdjustInfo(ref channels, false);
            // The three image_adjust lines fill channels 0 to 2 in file order; channel 3, with no
            // line of its own, reports agc=2.
            Assert.Equal(new[] { "agc=1", "agc=3", "agc=5", "agc=2" }, new[] { channels[0, 0], channels[1, 0], channels[2, 0], channels[3, 0] });
            string[] single = null;
            // The one-dimensional overload gives agc=1 at index 0, the value of the first
            // image_adjust line.
            m_control.GetImageAdjustInfo(ref single, false);
            Assert.Equal("agc=1", single[0]);
        }

        [Fact]
        public void ASceneFileTheCameraRejectsIsABinaryError()
        {
            string scene = Path.Combine(m_folder, "empty.dat");
            // An empty file gets past the upload call and is refused by the camera.
            File.WriteAllBytes(scene, new byte[0]);

            int ret = m_control.UpdateSceneFileS2(m_camera.Address, m_camera.Port, "admin", "12345", scene, "", false, true);

            Assert.Equal(DeviceCtrl.MakeDllRetCode((int)DllReturnCodes.DevUpdateSceneFile, (int)uShortHttpState.BINARY_ERROR), ret);
        }

        [Fact]
        public void CertificateUploadReportsValidExpiredAndRefusesOtherFiles()
        {
            DeviceCtrl.StGetInfo getInfo = null;
            // The certificate upload uses the account that a settings import stores on the object.
            Assert.Equal(DeviceCtrl.MakeDllRetCode(5005, 3019), m_control.UploadProperty(m_camera.Address, m_camera.Port, 0, "admin", "12345", Path.Combine(m_folder, "none.pcs"), "", ref getInfo, false));

            int ca = (int)DllReturnCodes.DevIeee802_1xCAInstall;
            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), m_control.UploadIEEE802_1xCA(m_camera.Address, Path.Combine(Data, "valid.pem"), false));
            Assert.Equal(File.ReadAllBytes(Path.Combine(Data, "valid.pem")), m_camera.Device.CaCertificate);
            Assert.Equal(DeviceCtrl.MakeDllRetCode(ca, (int)uShortHttpState.CA_EXPIRED), m_control.UploadIEEE802_1xCA(m_camera.Address, Path.Combine(Data, "expired.pem"), false));

            string text = Path.Combine(m_folder, "ca.txt");
            File.WriteAllText(text, "not a certificate");
            // Text that is not a certificate and a path with no file give different HTTP states
            // under the same CA install class.
            Assert.Equal(DeviceCtrl.MakeDllRetCode(ca, (int)uShortHttpState.CA_NOT_CORRSPONDING), m_control.UploadIEEE802_1xCA(m_camera.Address, text, false));
            Assert.Equal(DeviceCtrl.MakeDllRetCode(ca, (int)uShortHttpState.CA_NOT_FOUND), m_control.UploadIEEE802_1xCA(m_camera.Address, Path.Combine(m_folder, "none.der"), false));
        }
    }
}
