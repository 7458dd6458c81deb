/*
 * Tests CamCtrl's settings import, language upload and settings export against the camera. Package
 * builds a version 2 settings file in m_folder from a two-letter header, a 0,2 version pair and
 * three big-endian offset and length pairs pointing at network, setdata and EEPROM sections laid
 * out back to back. Language writes a small INI-style file whose lang_format line sets which
 * family of device accepts it. Requests and FtpServerChanges on the device record what the code
 * asked for, so the tests check both the return code and the order of camera calls.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DeviceStandIn;
using Lorvolin.Bus.AdminConsole.AcCamCtrl;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Xunit;

namespace Lorvolin.Bus.AdminConsole.Tests
{
    public class CamCtrlPropertyTests : CameraTestBase
    {
        private readonly CamCtrl m_control = new CamCtrl();

        public CamCtrlPropertyTests()
        {
            Directory.CreateDirectory(Path.Combine(m_folder, "camera"));
        }

        /// <summary>
        /// Splits the value into four bytes, most significant first, e.g. 28 gives 0, 0, 0, 28.
        /// </summary>
        private static byte[] BigEndian(int value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        /// <summary>A version 2 package: network section, setdata text and one EEPROM entry.</summary>
        private string Package(string header)
        {
            byte[] network = Encoding.ASCII.GetBytes("SYSCFG01");
            byte[] setdata = Encoding.UTF8.GetBytes("NAME,\"imported\"\r\nFTPS,\"1\"\r\n");
            byte[] eeprom = { 0, 1, 0x00, 0x10, 1, (byte)'A', (byte)'B' };
            List<byte> file = new List<byte>(Encoding.ASCII.GetBytes(header));
            file.AddRange(new byte[] { 0, 2 });
            // Two header bytes, two version bytes and three pairs of 4-byte fields make 28, so the
            // first section starts at offset 28 and each next one at the previous offset plus its
            // length.
            file.AddRange(BigEndian(28).Concat(BigEndian(network.Length)));
            file.AddRange(BigEndian(28 + network.Length).Concat(BigEndian(setdata.Length)));
            file.AddRange(BigEndian(28 + network.Length + setdata.Length).Concat(BigEndian(eeprom.Length)));
            file.AddRange(network.Concat(setdata).Concat(eeprom));
            string path = Path.Combine(m_folder, "settings.pcs");
            File.WriteAllBytes(path, file.ToArray());
            return path;
        }

        private string Language(string name, string formatLine)
        {
            string path = Path.Combine(m_folder, name);
            File.WriteAllText(path, "[language]\r\n" + formatLine + "\r\nlogout=Logout\r\n");
            return path;
        }

        [Fact]
        public void PackageImportReadsTheCameraOpensFtpAndStopsAtTheGenericModel()
        {
            DeviceCtrl.StGetInfo getInfo = null;

            int ret = m_control.UploadProperty(m_camera.Address, m_camera.Port, 21, "admin", "12345", Package("CS"), "", ref getInfo, false);

            Assert.Equal(DeviceCtrl.MakeDllRetCode(5005, (int)uShortHttpState.UNSUPPORT), ret);
            // Only these three requests reach the camera before the import stops.
            Assert.Equal(new[] { "GET /cgi-bin/setdata", "GET /admin/setup_network.html", "POST /cgi-bin/set_server" }, m_camera.Device.Requests);
            // The FTP server records a single change to 1, with no change back to 0 as the
            // language upload below makes.
            Assert.Equal(new[] { 1 }, m_camera.Device.FtpServerChanges);
        }

        [Fact]
        public void APackageWithAWrongHeaderIsRefused()
        {
            DeviceCtrl.StGetInfo getInfo = null;

            int ret = m_control.UploadProperty(m_camera.Address, m_camera.Port, 21, "admin", "12345", Package("XS"), "", ref getInfo, false);

            Assert.Equal(DeviceCtrl.MakeDllRetCode(7022, 5034), ret);
            // The header is checked before any request, so the camera sees nothing.
            Assert.Empty(m_camera.Device.Requests);
        }

        [Fact]
        public void LanguageFileIsSentOverFtpAndAFileForTheOtherFamilyIsRefused()
        {
            int ftpPort = StandIn<CameraStandIn>.FreePort();
            // getInfo is passed in already filled rather than read from the camera.
            DeviceCtrl.StGetInfo getInfo = new DeviceCtrl.StGetInfo { name = "SW458", ver = "1.62" };
            string language = Language("lang_ja.dat", "lang_format=0x31");
            int ret;
            using (new FtpSide(m_camera.Device, Path.Combine(m_folder, "camera"), ftpPort))
            {
                ret = m_control.UploadPropertyLanguage(m_camera.Address, m_camera.Port, ftpPort, "admin", "12345", language, "", ref getInfo, false);
            }

            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), ret);
            // The file arrives byte for byte in the FTP root folder under its own name.
            Assert.Equal(File.ReadAllBytes(language), File.ReadAllBytes(Path.Combine(m_folder, "camera", "lang_ja.dat")));
            Assert.Equal(new[] { 1, 0 }, m_camera.Device.FtpServerChanges);

            string lprLanguage = Language("lang_lpr.dat", "lang_format=0x32");
            // The FTP side is already disposed here, so this call only checks how the file with
            // lang_format=0x32 is refused.
            Assert.Equal(DeviceCtrl.MakeDllRetCode(5005, 5001), m_control.UploadPropertyLanguage(m_camera.Address, m_camera.Port, ftpPort, "admin", "12345", lprLanguage, "", ref getInfo, false));
        }

        [Fact]
        public void SettingsExportIsNotSupportedByTheGenericModel()
        {
            string fileName = string.Empty;
            DeviceCtrl.StGetInfo getInfo = new DeviceCtrl.StGetInfo { name = "SW458", ver = "1.62" };

            int ret = m_control.DownloadProperty(m_camera.Address, m_camera.Port, 21, "admin", "12345", m_folder, "", ref fileName, ref getInfo, false, 443);

            // Export is refused without a single request to the camera.
            Assert.Equal(DeviceCtrl.MakeDllRetCode(5006, 5008), ret);
            Assert.Empty(m_camera.Device.Requests);
        }
    }
}
