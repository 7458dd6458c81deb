/*
 * Downloads a recording camera's property file and converts it into viewing data, overriding the
 * inherited DownloadProperty of RecCtrlNX300. The method stores the connection credentials and
 * ports on the instance and builds a local file name from the device info. It then calls the
 * inherited DownloadSetupFile_Https and runs BinaryConvert on the saved file. Every failure path
 * ends in an integer result code rather than an exception.
 */
using System;
using System.IO;
using System.Diagnostics;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcForms;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using System.Net;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
	/// <summary>
	/// 記録系カメラ制御クラス（NX100）
	/// </summary>
    public class RecCtrlNX100 : RecCtrlNX300
    {
        #region public modules.

        /// <summary>
        /// 記録系カメラのプロパティ情報、同時閲覧情報を取得する。
        /// </summary>
        /// <param name="iPAddr">デバイスのIPアドレス</param>
        /// <param name="httpPortNo">HTTPのポート番号</param>
        /// <param name="ftpPortNo">FTPのポート番号</param>
        /// <param name="userName">認証ユーザ名</param>
        /// <param name="password">認証パスワード</param>
        /// <param name="rootSavePath">保存先ルートパス</param>
        /// <param name="modelName">機種名</param>
        /// <param name="fileName">取得ファイル名</param>
        /// <param name="getInfo">プロパティ情報＆同時接続閲覧情報</param>
        public override int DownloadProperty(IPAddress iPAddr, int httpPortNo, int ftpPortNo, string userName, string password, string rootSavePath, string modelName, ref string fileName, ref DeviceCtrl.StGetInfo getInfo, bool bHttps, int httpsPortNo)
        {
            bool NxUxFlg = true;
            int nResult;
            string SettingFilePath = null;
            string SettingFilePath_v2 = null;
            string settingFileName = null;
            BinaryConvert bc = null;
            DeviceCtrl.StGetInfo nowGetInfo;

            try
            {
                // These are stored on the instance before any download starts, so they keep the
                // new values even when the call later fails.
                m_strAdminUserName = userName;
                m_strAdminPassword = password;
                m_nFtpPortNo = ftpPortNo;
                m_nHttpPortNo = httpPortNo;

                // プロパティ取得
		SettingFilePath = string.Empty;
                if ( DeviceCtrl.DeviceCtrlFailOverState == 0 )
                {
                    SettingFilePath = "{0:s}_{1:s}_v{2:s}.nsb";
                }
                else
                {
                    SettingFilePath = "{0:s}_{1:s}_v{2:s}.bin";
                }
                // ファイル名生成 "名前_アドレス_Verの数字.拡張子"
                settingFileName = string.Format(SettingFilePath
                                , getInfo.name, ConvertIp.ToString(iPAddr.GetAddressBytes()), getInfo.ver);
                nowGetInfo = getInfo;
                // When the UX flag is set, the name is rebuilt with "UX" appended to the device
                // name, so CAM becomes CAMUX and the file name changes to match.
                if (nowGetInfo.isUxFlg == NxUxFlg)
                {
                    settingFileName = string.Format(SettingFilePath
                                    , getInfo.name + "UX", ConvertIp.ToString(iPAddr.GetAddressBytes()), nowGetInfo.ver);
                }

                nResult = DownloadSetupFile_Https(iPAddr, rootSavePath, settingFileName
                                    , bHttps, getInfo.cgiLogDownload, httpsPortNo);
                // A failed download is thrown here so that the AdminConsoleException handler below
                // returns its code unchanged.
                if (!DeviceCtrl.IsSuccess(nResult))
                    throw new AdminConsoleException(nResult);

                // バイナリへ変換
                bc = new BinaryConvert();
		SettingFilePath = Path.Combine(rootSavePath, settingFileName);
		// The conversion output always goes to a fixed "ViewingData" path under rootSavePath,
		// whatever the downloaded file was called.
		SettingFilePath_v2 = Path.Combine(rootSavePath, "ViewingData");
		int nFinLine = 0x00000009;		// 最終行番号（定型）
                bc.BinaryConvertText(SettingFilePath, SettingFilePath_v2, nFinLine, -1);

                // 変換結果メッセージ取得
                nResult = DeviceCtrl.BinaryConvertResultChange(bc.ResultMessage);
            }
            catch (AdminConsoleException ex)
            {
                Debug.WriteLine(ex.ToString());
                // This handler keeps the original error code, including the download failure
                // raised above.
                nResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
                // Any other exception, such as a failure inside BinaryConvert, is reduced to one
                // fixed result code.
                nResult = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }

            return nResult;
        }
        #endregion
    }
}
