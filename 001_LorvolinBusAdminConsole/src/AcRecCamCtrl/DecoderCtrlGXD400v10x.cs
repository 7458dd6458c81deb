/*
 * Adapts the shared decoder control to one decoder family's firmware update. It builds the
 * multipart fields sent with the update request, judges the device's reply by a fixed success
 * phrase, and afterwards polls the device's information until it answers, then compares firmware
 * versions. The request is prepared by CreateVersionUpInformationForSystem, its reply is judged by
 * IsSuccessVersionUpSystemSoftware, and the version change is confirmed by
 * CheckChangedFirmwareVersion. Results are packed codes made by DeviceCtrl.MakeDllRetCode and
 * tested with DeviceCtrl.IsSuccess. Setup data files for this family are handled by a
 * DataFileGxd400V10x object.
 */
namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Collections.Generic;
    using System.Threading;

    using Lorvolin.Bus.AdminConsole.AcCommon;
    using Lorvolin.Bus.AdminConsole.AcProtocol;
    using Lorvolin.Bus.AdminConsole.AcFileIO;


    public class DecoderCtrlGXD400v10x : DecoderControl
    {
        /// <summary>
        /// Error type of firmware update response.
        /// </summary>
        private const int VERSION_UP_ERR_TYPE = 7005;

        /// <summary>
        /// Error detail returned while the device is restarting.
        /// </summary>
        private const int ERR_DEVICE_RESTARTING = 2018;

        /// <summary>
        /// Retry count of information acquisition after update.
        /// </summary>
        private const int GET_INFO_RETRY_COUNT = 2;

        /// <summary>
        /// Returns the NON_MODEL value of the device model enum, so no specific model number is
        /// tied to this class.
        /// </summary>
        public override int ModelNo { get { return (int)DeviceCtrl.E_DEVICE_MODEL.NON_MODEL; } }

        /// <summary>
        /// Constructor of family object of management for DECODER_GXD400v10x.
        /// </summary>
        /// <returns></returns>
        public DecoderCtrlGXD400v10x()
        {
        }

        /// <summary>
        /// Demand information acquisition.
        /// </summary>
        /// <param name="strUserName">A user name</param>
        /// <param name="strPassword">A password</param>
        /// <param name="strFirmDataFile">Update file path</param>
        /// <param name="verUpCgiName">VersionUp CGI name</param>
        /// <param name="httpContents">The value for Http requests</param>
        /// <returns>Result code</returns>
        protected override int CreateVersionUpInformationForSystem(string strUserName, string strPassword, string strFirmDataFile, ref string verUpCgiName, ref List<HttpContent> httpContents)
        {
            // The base call runs first, and any failure it reports is returned unchanged. It may
            // set verUpCgiName, and this override keeps whatever value the base produced.
            int retc = base.CreateVersionUpInformationForSystem(strUserName, strPassword, strFirmDataFile, ref verUpCgiName, ref httpContents);
            if (false == DeviceCtrl.IsSuccess(retc))
            {
                return retc;
            }
            // Whatever list the base built is discarded and replaced by five parts in this order:
            // AUTH, USER, PASS, FILE and HTML=INIT. The credentials go as text fields with
            // encryption type NONE.
            httpContents = new List<HttpContent>();
            string strAuth = "AUTH";
            httpContents.Add(new HttpContent(ProtocolHttp.ContentType.Text, strAuth, strAuth, ProtocolHttp.EncryptType.NONE));
            httpContents.Add(new HttpContent(ProtocolHttp.ContentType.Text, "USER", strUserName, ProtocolHttp.EncryptType.NONE));
            httpContents.Add(new HttpContent(ProtocolHttp.ContentType.Text, "PASS", strPassword, ProtocolHttp.EncryptType.NONE));
            httpContents.Add(new HttpContent(ProtocolHttp.ContentType.File, "FILE", Path.GetFileName(strFirmDataFile), ProtocolHttp.EncryptType.NONE));
            httpContents.Add(new HttpContent(ProtocolHttp.ContentType.Text, "HTML", "INIT", ProtocolHttp.EncryptType.NONE));
            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
        }

        /// <summary>
        /// Is update of system software successful?
        /// </summary>
        /// <param name="strHttpRes">The response code of Http</param>
        /// <returns>True : success ; false ; failure</returns>
        protected override bool IsSuccessVersionUpSystemSoftware(string strHttpRes)
        {
            // A null response counts as a failed update rather than throwing.
            if (null == strHttpRes)
            {
                return false;
            }

            bool bRet;
            // Success depends only on the phrase "Write success." appearing anywhere in the body,
            // matched case-sensitively. The HTTP status plays no part in this test.
            if (0 <= strHttpRes.IndexOf("Write success."))
            {
                bRet = true;
            }
            else
            {
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// Polls the device information after an update and checks that the firmware version moved
        /// off strCurFirmVer, returning the new version through afterVersion. At most
        /// GET_INFO_RETRY_COUNT (2) attempts are made, one second apart, and a retry happens only
        /// while the failure detail equals ERR_DEVICE_RESTARTING. Any other failure returns at once
        /// as a setup error that carries its detail.
        /// </summary>
        protected override int CheckChangedFirmwareVersion(System.Net.IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, String strCurFirmVer, string modelName, ref String afterVersion)
        {
            int nCounter = 0;
            int retc;
            DeviceCtrl.StGetInfo getinfo = null;
            do
            {
                getinfo = null;
                retc = DeviceCtrl.GetInfo(this.DeviceType,
                                          iPAddr,
                                          nHttpPortNo,
                                          strUserName,
                                          strPassword, modelName,
                                          ref getinfo);
                if (DeviceCtrl.IsSuccess(retc))
                {
                    break;
                }
                else
                {
                    //GXD300V30xでは再起動完了前は2018エラー
                    if (DeviceCtrl.GetDllErrDetail(retc) != ERR_DEVICE_RESTARTING)
                    {
                        return DeviceCtrl.MakeDllRetCode(DeviceCtrl.SET_SETUP_ERR_TYPE, DeviceCtrl.GetDllErrDetail(retc));
                    }
                    // Trace: the first attempt returns 2018, the loop sleeps and nCounter becomes
                    // 1. If the second attempt also returns 2018, nCounter becomes 2 and the loop
                    // ends. If the second attempt succeeds instead, the break leaves nCounter at
                    // 1, which is below the limit.
                    Thread.Sleep(1000);
                    nCounter++;
                   
                }
            }
            while (nCounter < GET_INFO_RETRY_COUNT);

            // This is reached only when every attempt reported the device still restarting. That
            // outcome is reported as an update response error under VERSION_UP_ERR_TYPE, not as a
            // setup error.
            if (nCounter >= GET_INFO_RETRY_COUNT)
            {
                //リトライ回数を超えた場合は、処理失敗とする
                return DeviceCtrl.MakeDllRetCode(VERSION_UP_ERR_TYPE, DeviceCtrl.AC_ERR_FIRMUPD_RESPONSE);
            }


            // An unchanged version means the update did not take effect, so the method fails with
            // a setup process error and leaves afterVersion untouched.
            if (this.IsSameVersion(strCurFirmVer, getinfo.ver))
            {
                //Without sequences version change.
                return DeviceCtrl.MakeDllRetCode(DeviceCtrl.SET_SETUP_ERR_TYPE, DeviceCtrl.AC_ERR_SETSETUP_PROCESS);
            }

            // afterVersion is written only on this success path.
            afterVersion = getinfo.ver;
            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
        }

        protected override DataFileCtrl CreateDataFileControl()
        {
            //データファイル操作オブジェクト生成
            return new DataFileGxd400V10x();
        }
    }
}
