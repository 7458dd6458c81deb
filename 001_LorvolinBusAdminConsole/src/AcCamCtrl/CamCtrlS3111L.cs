using System;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
    /// <summary>
    /// The S3111L model uses the SUD638 upload flow but shorter fixed waits.
    /// </summary>
    public class CamCtrlS3111L : CamCtrlSUD638
    {
		public override int ModelNo
		{
			get
			{
				return (int)KnModelNo.ModelS3111L;
			}
		}

        public CamCtrlS3111L()
        {
        }

        // Firmware update
        protected override int WaitForEndofUpdateFirmware( System.Net.IPAddress iPAddress, int httpPortNo, string userName, string password, Boolean bHttps )
        {
            // Waits 8 minutes (480000 ms) before the SUD638 wait, which adds its own 17 minutes,
            // so the total is about 25 minutes.
            System.Threading.Thread.Sleep( 480000 );
            return base.WaitForEndofUpdateFirmware( iPAddress, httpPortNo, userName, password, bHttps );
        }//protected override int WaitForEndofUpdateFirmware( System.Net.IPAddress iPAddress, int httpPortNo, string userName, string password )


        // Reboot is waiting for
        protected override int WaitForReboot()
        {
            // Waits a fixed 2 minutes in place of SUD638's 17 minutes. Success is always returned
            // without checking the camera.
            System.Threading.Thread.Sleep( 120000 );
            return DeviceCtrl.MakeDllRetCode( (int)SubControl.DllReturnCode.Success,
                                              (int)SubControl.DllReturnCode.Success );
        }//protected override int WaitForReboot()

    }//public class CamCtrlS3111L : CamCtrlSUD638
}//namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
