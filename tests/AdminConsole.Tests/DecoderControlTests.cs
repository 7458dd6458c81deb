/*
 * Tests DecoderCtrlGXD400v10x against an in-process decoder StandIn. Each test calls one control
 * method with the StandIn's address and port. It then checks the packed code from
 * DeviceCtrl.MakeDllRetCode, the files written and the HTTP request lines the decoder recorded.
 * DecoderControlTests creates a scratch folder per instance and deletes it on Dispose, along with
 * its decoder. The upload-merge and reboot tests, which sit through the control's reboot waits,
 * are in their own classes, and each starts its own decoder in a using block.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DeviceStandIn;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Xunit;

namespace Lorvolin.Bus.AdminConsole.Tests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own running decoder and
    /// its own empty folder, and Dispose removes both afterwards.
    /// </summary>
    public class DecoderControlTests : System.IDisposable
    {
        private readonly StandIn<DecoderStandIn> m_decoder = new StandIn<DecoderStandIn>();
        private readonly DecoderCtrlGXD400v10x m_control = new DecoderCtrlGXD400v10x();
        /// <summary>
        /// A GUID in the N format gives each instance its own folder name.
        /// </summary>
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "DecoderTests_" + System.Guid.NewGuid().ToString("N"));

        public DecoderControlTests()
        {
            Directory.CreateDirectory(m_folder);
        }

        public void Dispose()
        {
            m_decoder.Dispose();
            // The delete is recursive, since the log test leaves subfolders behind.
            Directory.Delete(m_folder, true);
        }

        [Fact]
        public void SerialNumberIsReadFromGetinfo()
        {
            // The serial starts null, so the assertion proves the call wrote it.
            string serial = null;

            int ret = m_control.GetSerialNo(m_decoder.Address, m_decoder.Port, "admin", "12345", ref serial);

            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), ret);
            Assert.Equal("GXD0012345", serial);
            // A refused request reports its status and leaves the serial number alone.
            Assert.Equal(DeviceCtrl.MakeDllRetCode(5015, 401), m_control.GetSerialNo(m_decoder.Address, m_decoder.Port, "admin", "wrong", ref serial));
            Assert.Equal("GXD0012345", serial);
        }

        [Fact]
        public void SettingsDownloadSavesTheDecodersFileUnderItsName()
        {
            string fileName = string.Empty;
            DeviceCtrl.StGetInfo getInfo = null;

            int ret = m_control.DownloadProperty(m_decoder.Address, m_decoder.Port, 0, "admin", "12345", m_folder, "", ref fileName, ref getInfo);

            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), ret);
            // The name combines model, decoder address and firmware version.
            Assert.Equal("GXD400_127.0.0.1_v1.02.bin", fileName);
            // The saved bytes must equal the image BuildSettings makes from the decoder's current
            // sections.
            Assert.Equal(DecoderStandIn.BuildSettings(m_decoder.Device.Settings), File.ReadAllBytes(Path.Combine(m_folder, fileName)));
        }

        [Fact]
        public void SettingsUploadRefusesAFileThatIsNotASettingsFileBeforeSendingAnything()
        {
            string userFile = Path.Combine(m_folder, "notes.bin");
            File.WriteAllText(userFile, "not a settings file");
            DeviceCtrl.StGetInfo getInfo = null;

            int ret = m_control.UploadProperty(m_decoder.Address, m_decoder.Port, 0, "admin", "12345", userFile, "", ref getInfo);

            Assert.Equal(DeviceCtrl.MakeDllRetCode(8001, 5034), ret);
            // An empty request list shows the file was refused locally, before any request reached
            // the decoder.
            Assert.Empty(m_decoder.Device.Requests);
        }

        [Fact]
        public void LogDownloadFollowsThePagesAndFilesUntilTheyEnd()
        {
            // 150 events span two log pages, so the first run should write nwlog1.html and
            // nwlog2.html.
            m_decoder.Device.NetworkLog.AddRange(Enumerable.Range(1, 150).Select(n => "event" + n));
            m_decoder.Device.LogFiles.Add(1, new KeyValuePair<string, byte[]>("a.log", Encoding.ASCII.GetBytes("first")));
            // Log files exist only at numbers 1 and 3. The asserts below expect the walk to get
            // past the gap at 2, request 4 and never ask for 5.
            m_decoder.Device.LogFiles.Add(3, new KeyValuePair<string, byte[]>("c.log", Encoding.ASCII.GetBytes("third")));
            DeviceCtrl.StGetInfo getInfo = null;
            // GetInfo fills getInfo first, and the same object is passed by ref to both
            // DownloadLog runs.
            m_control.GetInfo(m_decoder.Address, m_decoder.Port, "admin", "12345", "", ref getInfo);

            int ret = m_control.DownloadLog(m_decoder.Address, m_decoder.Port, 21, 23, "admin", "12345", m_folder, "", ref getInfo, false);

            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), ret);
            // Logs go into an Http subfolder under a folder named like the settings file: model,
            // address and version.
            string http = Path.Combine(m_folder, "GXD400_127.0.0.1_v1.02", "Http");
            Assert.Equal(new[] { "a.log", "c.log", "mainte_syslog.html", "nwlog1.html", "nwlog2.html" },
                         Directory.GetFiles(http).Select(Path.GetFileName).OrderBy(name => name).ToArray());
            Assert.Equal("third", File.ReadAllText(Path.Combine(http, "c.log")));
            Assert.Contains("event150", File.ReadAllText(Path.Combine(http, "nwlog2.html")));
            Assert.Contains("GET /cgi-bin/getlogfile?FILE=4", m_decoder.Device.Requests);
            Assert.DoesNotContain("GET /cgi-bin/getlogfile?FILE=5", m_decoder.Device.Requests);

            // With 200 events the second page is full; the third answers 404, which ends the list.
            m_decoder.Device.NetworkLog.AddRange(Enumerable.Range(151, 50).Select(n => "event" + n));
            // Same folder and getInfo as before, so the second run rewrites the page files and
            // nwlog2.html now holds event200.
            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), m_control.DownloadLog(m_decoder.Address, m_decoder.Port, 21, 23, "admin", "12345", m_folder, "", ref getInfo, false));
            Assert.Contains("GET /cgi-bin/nwlog?HTML=mainte_nwlog.html&list=next&mt_page=3", m_decoder.Device.Requests);
            Assert.Contains("event200", File.ReadAllText(Path.Combine(http, "nwlog2.html")));
        }
    }

    /// <summary>Settings upload: waits at least 180 s, as the code does around its reboots.</summary>
    public class DecoderSettingsUploadTests
    {
        /// <summary>
        /// As a separate xUnit class, this slow test forms its own collection, which by default may
        /// run alongside the other classes.
        /// </summary>
        [Fact]
        public void SettingsUploadMergesTheUsersSectionsRebootsAndPostsTheMergedFile()
        {
            using (StandIn<DecoderStandIn> decoder = new StandIn<DecoderStandIn>())
            {
                string userFile = Path.GetTempFileName();
                // The user file has sections 0 and 1 only, and the decoder already holds a section
                // 2.
                File.WriteAllBytes(userFile, DecoderStandIn.BuildSettings(new SortedDictionary<int, byte[]>
                {
                    { 0, Encoding.ASCII.GetBytes("IP=198.51.100.7") },
                    { 1, Encoding.ASCII.GetBytes("NTP=on") },
                }));
                DeviceCtrl.StGetInfo getInfo = null;

                int ret = new DecoderCtrlGXD400v10x().UploadProperty(decoder.Address, decoder.Port, 0, "admin", "12345", userFile, "", ref getInfo);

                Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), ret);
                // Section 0 keeps the decoder's own address line despite the user's value. Section
                // 1 takes the user's value, and section 2, absent from the user file, is kept.
                Assert.Equal("IP=192.0.2.10", Encoding.ASCII.GetString(decoder.Device.Settings[0]));
                Assert.Equal("NTP=on", Encoding.ASCII.GetString(decoder.Device.Settings[1]));
                Assert.Equal("DATE=YMD", Encoding.ASCII.GetString(decoder.Device.Settings[2]));
                List<string> requests = decoder.Device.Requests;
                // The range from 0 to one before the POST's index fails in two cases: when the
                // restart was never sent (IndexOf gives -1) and when it came after the POST.
                Assert.InRange(requests.IndexOf("GET /cgi-bin/sysCtl?CMD=restart"), 0, requests.IndexOf("POST /cgi-bin/getinfo") - 1);
                File.Delete(userFile);
            }
        }
    }

    /// <summary>Reboot: waits 90 s, as the code does.</summary>
    public class DecoderRebootTests
    {
        [Fact]
        public void RebootAsksTheDecoderToRestartAndARestartingDecoderGives2018()
        {
            using (StandIn<DecoderStandIn> decoder = new StandIn<DecoderStandIn>())
            {
                // 100 s outlasts the 90 s the control waits after asking for the restart, so the
                // decoder is still restarting when GetInfo runs.
                decoder.Device.RestartTime = System.TimeSpan.FromSeconds(100);
                DecoderCtrlGXD400v10x control = new DecoderCtrlGXD400v10x();

                Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), control.Reboot(decoder.Address, decoder.Port, "admin", "12345"));
                // Reboot sends exactly one request, the restart command, with nothing before it.
                Assert.Equal(new[] { "GET /cgi-bin/sysCtl?CMD=restart" }, decoder.Device.Requests);

                DeviceCtrl.StGetInfo getInfo = null;
                Assert.Equal(DeviceCtrl.MakeDllRetCode(5013, 2018), control.GetInfo(decoder.Address, decoder.Port, "admin", "12345", "", ref getInfo));
            }
        }
    }
}
