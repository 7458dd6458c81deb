/*
 * Tests SARecControl against an in-process recorder StandIn. Login, logout and direct login are
 * checked through packed return codes and the recorder's session list. The firmware check is
 * checked through the code it returns and the requests sent. Every test gets a fresh recorder,
 * which Dispose stops.
 */
using System.Linq;
using DeviceStandIn;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcRecCtrl;
using Xunit;

namespace Lorvolin.Bus.AdminConsole.Tests
{
    public class SARecControlTests : System.IDisposable
    {
        private readonly StandIn<RecorderStandIn> m_recorder = new StandIn<RecorderStandIn>();
        private readonly SARecControl m_control = new SARecControl();

        public void Dispose()
        {
            m_recorder.Dispose();
        }

        [Fact]
        public void LoginThenLogoutEndsTheSession()
        {
            string uid = string.Empty;
            int ret = m_control.Login(m_recorder.Address, m_recorder.Port, "admin", "12345", ref uid);

            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), ret);
            // Login registers exactly one session, under the uid it hands back.
            Assert.Equal(new[] { uid }, m_recorder.Device.Sessions);

            ret = m_control.Logout(m_recorder.Address, m_recorder.Port, uid);

            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), ret);
            Assert.Empty(m_recorder.Device.Sessions);
            // Logging out the same uid again is refused with 6002/403, because the session is
            // gone.
            Assert.Equal(DeviceCtrl.MakeDllRetCode(6002, 403), m_control.Logout(m_recorder.Address, m_recorder.Port, uid));
        }

        [Fact]
        public void LoginWithWrongPasswordIsRefused()
        {
            string uid = string.Empty;

            int ret = m_control.Login(m_recorder.Address, m_recorder.Port, "admin", "wrong", ref uid);

            // A wrong password gives class 6001 with detail 401, the same class as the too-long
            // password below.
            Assert.Equal(DeviceCtrl.MakeDllRetCode(6001, 401), ret);
            // The login scrambles at most 32 characters.
            Assert.Equal(DeviceCtrl.MakeDllRetCode(6001, 5001), m_control.Login(m_recorder.Address, m_recorder.Port, "admin", new string('x', 33), ref uid));
        }

        [Fact]
        public void DirectLoginNeedsTheAccount()
        {
            string uid = string.Empty;

            // The last argument is false in both calls. A good account adds a session as Login
            // does, and a wrong password gives the same 6001/401.
            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), m_control.DLogin(m_recorder.Address, m_recorder.Port, "admin", "12345", ref uid, false));
            Assert.Equal(new[] { uid }, m_recorder.Device.Sessions);
            Assert.Equal(DeviceCtrl.MakeDllRetCode(6001, 401), m_control.DLogin(m_recorder.Address, m_recorder.Port, "admin", "wrong", ref uid, false));
        }

        [Fact]
        public void FirmwareCheckReachesTheRecorderAndTheGenericParserAnswers5014()
        {
            string firmware = null;

            int ret = m_control.GetCurrentFirmwareSystemVersion(m_recorder.Address, m_recorder.Port, "admin", "12345", "", ref firmware, false);

            // The request is sent, but the result is the bare number 5014 rather than a
            // MakeDllRetCode value.
            Assert.Equal(5014, ret);
            Assert.Contains("GET /cgi-bin/update.cgi?STATE=CHECK", m_recorder.Device.Requests);
        }

        [Fact]
        public void FirmwareCheckOnARecorderThatDoesNotAnswerGives5013()
        {
            string firmware = null;
            // FreePort has just released this port, so nothing listens there and the connection
            // fails.
            int port = StandIn<RecorderStandIn>.FreePort();

            int ret = m_control.GetCurrentFirmwareSystemVersion(m_recorder.Address, port, "admin", "12345", "", ref firmware, false);

            // Only the class half of the packed code is checked, which leaves the detail free.
            Assert.Equal(5013, DeviceCtrl.GetDllErrClass(ret));
        }
    }
}
