/*
 * Tests CamCtrl's first-admin registration and the checks that tell whether a camera is booting,
 * has no admin yet or has one. The constructor clears AdminRegistered, so each test starts on a
 * camera with no admin. A DevSettingData carries the account to register in UserAuth_User and
 * UserAuth_Password and receives the outcome in UserAuthState, so the resolve and configuration
 * calls share one object and run in order. Item reads a stored property back through
 * GetItemValue's ref parameter.
 */
using DeviceStandIn;
using Lorvolin.Bus.AdminConsole.AcCamCtrl;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;
using Xunit;

namespace Lorvolin.Bus.AdminConsole.Tests
{
    public class CamCtrlUserAuthTests : CameraTestBase
    {
        private readonly CamCtrl m_control = new CamCtrl();

        public CamCtrlUserAuthTests()
        {
            m_camera.Device.AdminRegistered = false;
        }

        private static object Item(DevSettingData camera, DevSettingData.DeviceProperty property)
        {
            object value = null;
            camera.GetItemValue(property, ref value);
            return value;
        }

        [Fact]
        public void RegisteringTheFirstAdminStoresItThenResolvesAsRegistered()
        {
            DevSettingData camera = new DevSettingData();
            // The user name and password contain +, > and, in the BB test, & and %, so the tests
            // show they reach the camera unchanged whatever encoding the code applies.
            camera.UserAuth_User = "operator+1";
            camera.UserAuth_Password = "pw>>>";
            camera.RegionInfo = 2;
            camera.ModelType = SystemAdmin.eSaDeviceKinds.CAMERA;
            camera.ModelNo = (int)SystemAdmin.ModelCamera.SW458;
            // UserAuthState starts at -1 so that the value after resolving can only come from the
            // call.
            camera.UserAuthState = -1;

            Assert.Equal(DeviceCtrl.MakeDllRetCode(200, 0), m_control.ResolveUserAuthConfiguration(m_camera.Address, m_camera.Port, "", "", camera, false));
            // With no admin on the camera, resolving leaves state 0, which UserAuthConfiguration
            // then moves to 2.
            Assert.Equal(0, camera.UserAuthState);

            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), m_control.UserAuthConfiguration(m_camera.Address, m_camera.Port, "", "", camera, false));
            Assert.Equal(2, camera.UserAuthState);
            Assert.Equal("operator+1", m_camera.Device.UserName);
            Assert.Equal("pw>>>", m_camera.Device.Password);
            // RegionInfo 2 reaches the camera as the region string "2".
            Assert.Equal("2", m_camera.Device.Region);
            Assert.Equal("operator+1", Item(camera, DevSettingData.DeviceProperty.CameraUserAuth1));
            Assert.Equal("pw>>>", Item(camera, DevSettingData.DeviceProperty.CameraUserAuth2));
            // The registered account is also written into the object's CameraUserAuth1,
            // CameraUserAuth2 and CameraUserAuth7 properties.
            Assert.Equal(1, Item(camera, DevSettingData.DeviceProperty.CameraUserAuth7));

            Assert.Equal(DeviceCtrl.MakeDllRetCode(200, 0), m_control.ResolveUserAuthConfiguration(m_camera.Address, m_camera.Port, "operator+1", "pw>>>", camera, false));
            Assert.Equal(1, camera.UserAuthState);
            // With an admin now on the camera, a second registration is refused with 5048 under
            // class 7007.
            Assert.Equal(DeviceCtrl.MakeDllRetCode(7007, 5048), m_control.UserAuthConfiguration(m_camera.Address, m_camera.Port, "operator+1", "pw>>>", camera, false));
        }

        [Fact]
        public void TheBBFormRegistersTheAdminAndResolvesWhetherCredentialsWork()
        {
            DevSettingData camera = new DevSettingData();
            camera.UserAuth_User = "bbadmin";
            camera.UserAuth_Password = "bb&pass=1%";

            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), m_control.UserAuthConfiguration_BB(m_camera.Address, m_camera.Port, "", "", camera, false));
            Assert.Equal(2, camera.UserAuthState);
            Assert.Equal("bbadmin", Item(camera, DevSettingData.DeviceProperty.CameraUserAuth1));
            Assert.Equal("bb&pass=1%", m_camera.Device.Password);

            Assert.Equal(DeviceCtrl.MakeDllRetCode(200, 0), m_control.ResolveUserAuthConfiguration_BB(m_camera.Address, m_camera.Port, "bbadmin", "bb&pass=1%", camera, false));
            // The BB resolve returns the same code for right and wrong passwords; only
            // UserAuthState tells them apart.
            Assert.Equal((int)DeviceCtrl.eUserAuthState.Auth_succeeds, camera.UserAuthState);
            Assert.Equal(DeviceCtrl.MakeDllRetCode(200, 0), m_control.ResolveUserAuthConfiguration_BB(m_camera.Address, m_camera.Port, "bbadmin", "wrong", camera, false));
            Assert.Equal((int)DeviceCtrl.eUserAuthState.Auth_fails, camera.UserAuthState);

            // Once an admin exists the camera answers 401, which the code takes as done.
            camera.UserAuthState = 0;
            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), m_control.UserAuthConfiguration_BB(m_camera.Address, m_camera.Port, "bbadmin", "bb&pass=1%", camera, false));
            Assert.Equal(2, camera.UserAuthState);
        }

        [Fact]
        public unsafe void OutSegResolvesBootingUnregisteredAndRegistered()
        {
            // state is passed by pointer, which is why the test is unsafe, and it is read after
            // each call.
            int state = -1;
            m_camera.Device.Booting = true;
            // With the same credentials each time, Booting and AdminRegistered alone select the
            // state that comes back.
            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), m_control.ResolveUserAuthConfigOutSeg(m_camera.Address, m_camera.Port, "admin", "12345", &state, false));
            Assert.Equal((int)eDeviceState.BootingState, state);

            m_camera.Device.Booting = false;
            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), m_control.ResolveUserAuthConfigOutSeg(m_camera.Address, m_camera.Port, "admin", "12345", &state, false));
            Assert.Equal((int)eDeviceState.NotRegState, state);

            m_camera.Device.AdminRegistered = true;
            Assert.Equal(DeviceCtrl.MakeDllRetCode(5000, 5000), m_control.ResolveUserAuthConfigOutSeg(m_camera.Address, m_camera.Port, "admin", "12345", &state, false));
            Assert.Equal((int)eDeviceState.InitialState, state);
        }

        [Fact]
        public void ARefusedRegistrationGives403()
        {
            DevSettingData camera = new DevSettingData();
            camera.UserAuth_User = "operator";
            camera.UserAuth_Password = "secret";
            // RefuseAdmin makes the camera answer 403, which both calls return under class 7007.
            m_camera.Device.RefuseAdmin = true;

            Assert.Equal(DeviceCtrl.MakeDllRetCode(7007, 403), m_control.UserAuthConfiguration(m_camera.Address, m_camera.Port, "", "", camera, false));
            Assert.Equal(DeviceCtrl.MakeDllRetCode(7007, 403), m_control.ResolveUserAuthConfiguration(m_camera.Address, m_camera.Port, "", "", camera, false));
        }
    }
}
