/*
 * Reads a camera's setup data over HTTP and writes it to local files, and also polls for reboot
 * completion and checks firmware versions. The two download routines check the save folder and
 * address, then fetch the setdata CGI. When the network info shows FTP closed, they open the
 * camera's FTP server around the FTP info step and close it afterwards. They then collect mask,
 * motion bitmap and simple motion data and pass them to a version 1 or version 2 file builder.
 * Each HTTP helper builds its own ProtocolHttp from the member port and admin credentials, so
 * those members must be set first. Results travel as MakeDllRetCode codes, and
 * AdminConsoleException carries a code from a throw to the catch that returns it.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
    public partial class CamCtrl : DeviceCtrl
    {
        #region 再起動完了状態ポーリング処理

        /// <summary>
        /// Waits a fixed 10 seconds before the first poll, then asks GetInfo for camera info using
        /// the stored address and admin credentials. The 60000, 2 and 15000 arguments are passed to
        /// GetInfo unchanged.
        /// </summary>
        protected override int WaitForReboot()
        {
            // 再起動完了ポーリング処理
            int retCode;
            IPAddress ipAdr;
            DeviceCtrl.StGetInfo getInfo = null;
            Thread.Sleep(10000);
            //カメラの始動完了をポーリングで待つ

            ipAdr = m_IPAddress;
            // When m_IPAddress is null no polling happens at all and success is returned.
            if (null != ipAdr)
            {
                retCode = GetInfo(SystemAdmin.eSaDeviceKinds.CAMERA, ipAdr, m_nHttpPortNo, m_strAdminUserName, m_strAdminPassword, 60000, 2, 15000, ModelName, ref getInfo);

                if (!IsSuccess(retCode))
                {
                    // A failed poll is wrapped as 5027, with GetInfo's own code kept as the
                    // detail.
                    return MakeDllRetCode(5027, retCode);
                }
            }
            return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
        }
        #endregion

        #region 通信中の状態変化時のタイムアウト発生確認

        /// <summary>
        /// Virtual, so a derived controller can return other timeouts; the base version only picks
        /// one of the two HTTP timeout properties by the eCommTyps value.
        /// </summary>
        protected virtual Int32 GetTimeoutUploadCgi(eCommTyps commType)
        {
            if (eCommTyps.Recv == commType)
            {
                return HttpSendTimeout;
            }
            else
            {
                return HttpRecvTimeout;
            }
        }

        #endregion

        #region ファームウェアバージョン変更確認

        /// <summary>
        /// Reads device info again and compares its firmware version with strCurFirmVer. On a
        /// failed read neither ref output is touched, and 7005 is returned with GetDllErrDetail of
        /// GetInfo's code as the detail.
        /// </summary>
        protected int CheckChangedFirmwareVersion(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, string strCurFirmVer, string modelName, bool bHttps, ref string strDrvFirmVer
                                                , ref string strAfterVersion)
        {
            int nRetcode;
            DeviceCtrl.StGetInfo stInfo = null;
            string strDrvVer;
            string strVer;

            nRetcode = GetInfo(DeviceType, iPAddr, nHttpPortNo, strUserName, strPassword, modelName, ref stInfo, bHttps);
            if (IsSuccess(nRetcode))
            {
                strDrvVer = stInfo.drvVer;
                if (!(string.IsNullOrEmpty(strDrvVer)))
                {
                    // strDrvFirmVer is overwritten only when drvVer is non-empty, so the caller's
                    // previous value survives an empty field; strAfterVersion below is always set
                    // on a successful read.
                    strDrvFirmVer = strDrvVer;
                }
                strVer = stInfo.ver;
                strAfterVersion = strVer;
                //ファームウェアバージョン
                if (IsSameVersion(strCurFirmVer, strVer))
                {
                    // An unchanged version yields the distinct pair 5000/5009 instead of success,
                    // so the caller can tell the version did not change.
                    return MakeDllRetCode(5000, 5009);
                }
                return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
            }
            return MakeDllRetCode(7005, GetDllErrDetail(nRetcode));
        }

        #endregion

        #region PTZモデル用

        /// <summary>
        /// セットアップファイルダウンロード(PTZモデル用）
        /// </summary>
        protected int DownloadSetupFile_FtpPort(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, bool bKeepOpenFtpPort, int intSetVer, bool bHttps)
        {
            // Steps run in a fixed order and stop at the first failing code, which is returned
            // unchanged: setdata, FTP permission, optional FTP open, FTP info file, FTP close, SD
            // card step, mask data, motion bitmap data, simple motion data, then the output file,
            // the CGI copy and the temp file removal.
            int ret;
            int dllRet;
            string diffFilePath;
            string diffFile;
            byte[] bSetdata = null;
            CamNetworkInfo camNwInfo = null;
            string settingCgiText;
            byte[] bData1;
            byte[] bData2;
            byte[] bData3;
            // Filled by GetCamEvr; each stays null unless that call assigns it, and all four are
            // passed on as they are to the file builder.
            byte[] bData4 = null;

            bData3 = null;
            bData2 = null;
            bData1 = null;

            try
            {
                // Every check in this block throws with 5006/5001, and the AdminConsoleException
                // catch returns that code, so a missing path, a missing folder and a bad address
                // all look the same to the caller.
                if (string.IsNullOrEmpty(strWinSavePath))
                {
                    throw new AdminConsoleException(MakeDllRetCode(5006, 5001));
                }

                if (!Directory.Exists(strWinSavePath))
                {
                    throw new AdminConsoleException(MakeDllRetCode(5006, 5001));
                }

                //IPアドレスのサニティチェック
                if (null == ipAddr)
                {
                    throw new AdminConsoleException(MakeDllRetCode(5006, 5001));
                }
                // IPv4 addresses must get 0 from CheckParam.IpValid, and any other result rejects
                // them; IPv6 passes with no further check, and any other address family is
                // rejected.
                if (System.Net.Sockets.AddressFamily.InterNetwork == ipAddr.AddressFamily)
                {
                    //IPv4
                    if (0 != CheckParam.IpValid((int)ipAddr.Address, 0, 0, 1))
                    {
                        throw new AdminConsoleException(MakeDllRetCode(5006, 5001));
                    }
                }
                else
                {
                    if (System.Net.Sockets.AddressFamily.InterNetworkV6 != ipAddr.AddressFamily)
                    {
                        throw new AdminConsoleException(MakeDllRetCode(5006, 5001));
                    }
                    //IPv6
                }

                //IPアドレスはクラス変数へも保存
                m_IPAddress = ipAddr;

                //詳細情報設定取得
                ret = GetSetdata(ipAddr, ref bSetdata, bHttps);
                if (!IsSuccess(ret))
                {
                    dllRet = ret;
                    return dllRet;
                }

                //FTP接続状態チェック
                ret = CheckedFTPpermission(ipAddr, ref camNwInfo, bHttps);
                if (!IsSuccess(ret))
                {
                    dllRet = ret;
                    return dllRet;
                }

                //FTP閉塞されていて共有フォルダにアクセスできなければ
                if (!camNwInfo.CanAccessFtp)
                {
                    //FTPサーバーポート開放
                    ret = SetFTPserver(ipAddr, (int)eCgiValueFtpserver.eOpen, bHttps);
                    if (!IsSuccess(ret))
                    {
                        dllRet = ret;
                        return dllRet;
                    }
                }

                //FTP情報ファイル作成
                ret = GetFTPInfo(ipAddr, strWinSavePath, strWinSaveFileName, camNwInfo, bHttps);
                // CanAccessFtp false means the port was opened just above, so both the failure
                // path here and the normal path below close it again; every exit after a
                // successful open goes through a close.
                if (!IsSuccess(ret))
                {
                    dllRet = ret;
                    // 開放したFTPポートを閉塞してから返す
                    if (!camNwInfo.CanAccessFtp)
                    {
                        // The close result is ignored here, so the caller receives GetFTPInfo's
                        // own error code.
                        SetFTPserver(ipAddr, (int)eCgiValueFtpserver.eClose, bHttps);
                    }
                    return dllRet;
                }

                //FTP接続を閉塞していたら
                if (!camNwInfo.CanAccessFtp)
                {
                    //FTPポート閉塞
                    ret = SetFTPserver(ipAddr, (int)eCgiValueFtpserver.eClose, bHttps);
                    // A failed close is returned as an error and the download stops, even though
                    // the FTP info step has already succeeded.
                    if (!IsSuccess(ret))
                    {
                        dllRet = ret;
                        return dllRet;
                    }
                }

                //映像設定及び解像度設定(MOD-Bのみ)
                ret = SDCardChangeCamera(ipAddr, strWinSavePath, strWinSaveFileName, bHttps);
                if (!IsSuccess(ret))
                {
                    dllRet = ret;
                    return dllRet;
                }


                //拡張マスク設定取得
                ret = GetSetdata_Mask(ipAddr, ref bSetdata, bHttps);
                // GetSetdata_Mask and GetSetdata_iVMDBitmap take the same bSetdata by ref. The
                // file builder and the CGI text below therefore use whatever these calls leave in
                // it.
                if (!IsSuccess(ret))
                {
                    dllRet = ret;
                    return dllRet;
                }

                //動体領域ビットマップ設定取得
                ret = GetSetdata_iVMDBitmap(ipAddr, ref bSetdata, bHttps);
                if (!IsSuccess(ret))
                {
                    dllRet = ret;
                    return dllRet;
                }

                //簡易動体検知設定取得
                ret = GetCamEvr(ipAddr, ref bData4, ref bData3, ref bData2, ref bData1, bHttps);
                // GetCamEvr's outputs are given from bData4 down to bData1, and the builder
                // receives them in that same order.
                if (!IsSuccess(ret))
                {
                    dllRet = ret;
                    return dllRet;
                }

                //差分ファイル作成
                if (2 != intSetVer)
                {
                    //Ver1
                    ret = CreatePCSFile(strWinSavePath, strWinSaveFileName, ref bSetdata, ref bData4, ref bData3, ref bData2, ref bData1);
                }
                else
                {
                    //Ver2
                    ret = CreatePCSFileVer2(strWinSavePath, strWinSaveFileName, ref bSetdata, ref bData4, ref bData3, ref bData2, ref bData1);
                }
                // ret comes from whichever builder ran. Only intSetVer 2 selects
                // CreatePCSFileVer2, and every other value, including 0 and negatives, uses the
                // version 1 builder.
                if (!IsSuccess(ret))
                {
                    dllRet = ret;
                    return dllRet;
                }


                // The copy of the setting CGI text goes to a ViewingData subfolder of the save
                // path, for example C:\Setup gives C:\Setup\ViewingData; the folder is created on
                // first use.
                diffFilePath = Path.Combine(strWinSavePath, "ViewingData");
                if (!Directory.Exists(diffFilePath))
                {
                    //ディレクトリ作成
                    Directory.CreateDirectory(diffFilePath);
                }
                // If bSetdata is null here, Encoding.GetString throws ArgumentNullException and
                // the general catch returns 5006/5002.
                settingCgiText = Encoding.UTF8.GetString(bSetdata);

                //Settingcgiを差分検査用フォルダにも登録する
                //※保管取得の際に警告判定を行うために必要
                DiffControl diffCtrl = new DiffControl();
                diffCtrl.SaveCGIFile(settingCgiText, diffFilePath, strWinSaveFileName);

                //一時ファイル削除
                diffFile = null;
                // The temporary file is the save file name plus .dat in the save folder, for
                // example cam01 gives <save path>\cam01.dat. It is removed only after the CGI copy
                // has been saved.
                diffFile = string.Format("{0}.dat", strWinSaveFileName);
                diffFile = Path.Combine(strWinSavePath, diffFile);
                FileCtrl.RemoveFile(diffFile);

                dllRet = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                return dllRet;
            }
            //検知された復帰情報はそのまま返す
            catch (AdminConsoleException errX)
            {
                // Throws from the checks above land here, and the code each carries is returned
                // after logging.
                SharedInstance.AppLog.Write(errX.ToString());
                dllRet = errX.ErrorCode;
                return dllRet;
            }
            catch (Exception errG)
            {
                SharedInstance.AppLog.Write(errG.ToString());
                // Any other exception, such as an I/O error while creating the folder or saving
                // the CGI copy, is logged and returned as 5006/5002.
                dllRet = MakeDllRetCode(5006, 5002);
                return dllRet;
            }
        }

        /// <summary>
        /// セットアップファイルダウンロード(PTZモデル用）
        /// </summary>
        protected int DownloadSetupFile_FtpPort(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, bool bKeepOpenFtpPort, bool bHttps)
        {
            // Passes 1 as the format version, so this overload always builds the version 1 file.
            return DownloadSetupFile_FtpPort(ipAddr, strWinSavePath, strWinSaveFileName, bKeepOpenFtpPort, 1, bHttps);
        }

        /// <summary>
        /// セットアップファイルダウンロード(簡易動体検知情報複数取得可能版)
        /// </summary>
        protected int DownloadSetupFile_Multi(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, bool bKeepOpenFtpPort, int intSetVer, bool bHttps)
        {
            // Same order as DownloadSetupFile_FtpPort, except that there is no motion bitmap step
            // and GetCamEvr is called repeatedly. The buffers from each call are collected into
            // lists for the _Multi builders.
            int ret;
            int dllRet;
            string diffFilePath;
            string diffFile;
            byte[] bSetdata = null;
            CamNetworkInfo camNwInfo = null;
            string settingCgiText;
            byte[] bData1;
            byte[] bData2;
            byte[] bData3;
            byte[] bData4 = null;
            ArrayList arrbData;
            ArrayList arrbData1;
            ArrayList arrbData2;
            ArrayList arrbData3;

            arrbData3 = null;
            arrbData2 = null;
            arrbData1 = null;
            arrbData = null;
            bData1 = null;
            bData2 = null;
            bData3 = null;

            try
            {
                // Created inside the try so that a failure is reported through the general catch;
                // a list stays empty if no GetCamEvr call returns its output.
                arrbData3 = new ArrayList();
                arrbData2 = new ArrayList();
                arrbData1 = new ArrayList();
                arrbData = new ArrayList();

                if (string.IsNullOrEmpty(strWinSavePath))
                {
                    throw new AdminConsoleException(MakeDllRetCode(5006, 5001));
                }

                if (!Directory.Exists(strWinSavePath))
                {
                    throw new AdminConsoleException(MakeDllRetCode(5006, 5001));
                }

                //IPアドレスのサニティチェック
                if (null == ipAddr)
                {
                    throw new AdminConsoleException(MakeDllRetCode(5006, 5001));
                }
                if (System.Net.Sockets.AddressFamily.InterNetwork == ipAddr.AddressFamily)
                {
                    //IPv4
                    if (0 != CheckParam.IpValid((int)ipAddr.Address, 0, 0, 1))
                    {
                        throw new AdminConsoleException(MakeDllRetCode(5006, 5001));
                    }
                }
                else
                {
                    if (System.Net.Sockets.AddressFamily.InterNetworkV6 != ipAddr.AddressFamily)
                    {
                        throw new AdminConsoleException(MakeDllRetCode(5006, 5001));
                    }
                    //IPv6
                }

                //IPアドレスはクラス変数へも保存
                m_IPAddress = ipAddr;

                // 詳細情報設定取得
                ret = GetSetdata(ipAddr, ref bSetdata, bHttps);
                if (!IsSuccess(ret))
                {
                    dllRet = ret;
                    return dllRet;
                }

                // FTP接続状態チェック
                ret = CheckedFTPpermission(ipAddr, ref camNwInfo, bHttps);
                if (!IsSuccess(ret))
                {
                    dllRet = ret;
                    return dllRet;
                }

                // FTP閉塞されていて共有フォルダにアクセスできなければ
                if (!camNwInfo.CanAccessFtp)
                {
                    // FTPサーバーポート開放
                    ret = SetFTPserver(ipAddr, (int)eCgiValueFtpserver.eOpen, bHttps);
                    if (!IsSuccess(ret))
                    {
                        dllRet = ret;
                        return dllRet;
                    }
                }

                // FTP情報ファイル作成
                ret = GetFTPInfo(ipAddr, strWinSavePath, strWinSaveFileName, camNwInfo, bHttps);
                if (!IsSuccess(ret))
                {
                    dllRet = ret;
                    // 開放したFTPポートを閉塞してから返す
                    if (!camNwInfo.CanAccessFtp)
                    {
                        SetFTPserver(ipAddr, (int)eCgiValueFtpserver.eClose, bHttps);
                    }
                    return dllRet;
                }

                // FTP接続を閉塞していたら
                if (!camNwInfo.CanAccessFtp)
                {
                    // FTPポート閉塞
                    ret = SetFTPserver(ipAddr, (int)eCgiValueFtpserver.eClose, bHttps);
                    if (!IsSuccess(ret))
                    {
                        dllRet = ret;
                        return dllRet;
                    }
                }

                // 映像設定及び解像度設定(MOD-Bのみ)
                ret = SDCardChangeCamera(ipAddr, strWinSavePath, strWinSaveFileName, bHttps);
                if (!IsSuccess(ret))
                {
                    dllRet = ret;
                    return dllRet;
                }

                // 拡張マスク設定取得
                ret = GetSetdata_Mask(ipAddr, ref bSetdata, bHttps);
                if (!IsSuccess(ret))
                {
                    dllRet = ret;
                    return dllRet;
                }

                // 簡易動体検知情報複数取得
                for (int i = 0; i < System.UInt16.MaxValue; i++)
                {
                    // Before each call m_GetCamEvrProcCnt is set to the pass index (0, 1, 2, ...)
                    // and m_GetCamEvrProcFlg is cleared. The loop bound caps the calls at 65535.
                    m_GetCamEvrProcCnt = i;
                    m_GetCamEvrProcFlg = false;
                    ret = GetCamEvr(ipAddr, ref bData4, ref bData3, ref bData2, ref bData1, bHttps);
                    if (!IsSuccess(ret))
                    {
                        // On failure both members are reset to 0 and false before returning; the
                        // success path leaves them at the values of the last pass.
                        m_GetCamEvrProcCnt = 0;
                        m_GetCamEvrProcFlg = false;
                        dllRet = ret;
                        return dllRet;
                    }

                    // Each output is added only when non-null, and the list names are shifted by
                    // one: bData4 goes to arrbData3, bData3 to arrbData2, bData2 to arrbData1 and
                    // bData1 to arrbData. Lists can differ in length when a pass fills only some
                    // outputs.
                    if (null != bData4)
                    {
                        arrbData3.Add(bData4);
                    }
                    if (null != bData3)
                    {
                        arrbData2.Add(bData3);
                    }
                    if (null != bData2)
                    {
                        arrbData1.Add(bData2);
                    }
                    if (null != bData1)
                    {
                        arrbData.Add(bData1);
                    }

                    // Clearing is needed because ref arguments keep their old value when GetCamEvr
                    // does not assign them. Without it the previous pass's array would be added to
                    // its list again.
                    bData4 = null;
                    bData3 = null;
                    bData2 = null;
                    bData1 = null;

                    // The flag was cleared just before the call, so only a call that sets it to
                    // true keeps the loop going. For example, three passes run when the first two
                    // calls set it and the third does not, and the third pass's data is still
                    // stored.
                    if (false == m_GetCamEvrProcFlg)
                    {
                        break;
                    }
                }

                //差分ファイル作成
                if (2 != intSetVer)
                {
                    //Ver1
                    ret = CreatePCSFile_Multi(strWinSavePath, strWinSaveFileName, ref bSetdata, ref arrbData3, ref arrbData2, ref arrbData1, ref arrbData);
                }
                else
                {
                    //Ver2
                    ret = CreatePCSFile_MultiVer2(strWinSavePath, strWinSaveFileName, ref bSetdata, ref arrbData3, ref arrbData2, ref arrbData1, ref arrbData);
                }
                // As in the single version, only intSetVer 2 picks the version 2 _Multi builder.
                if (!IsSuccess(ret))
                {
                    dllRet = ret;
                    return dllRet;
                }

                diffFilePath = Path.Combine(strWinSavePath, "ViewingData");
                if (!Directory.Exists(diffFilePath))
                {
                    //ディレクトリ作成
                    Directory.CreateDirectory(diffFilePath);
                }
                // The CGI copy and the temp file removal below work exactly as in
                // DownloadSetupFile_FtpPort.
                settingCgiText = Encoding.UTF8.GetString(bSetdata);

                //Settingcgiを差分検査用フォルダにも登録する
                //※保管取得の際に警告判定を行うために必要
                DiffControl diffCtrl = new DiffControl();
                diffCtrl.SaveCGIFile(settingCgiText, diffFilePath, strWinSaveFileName);

                // 一時ファイル削除
                diffFile = null;
                diffFile = string.Format("{0}.dat", strWinSaveFileName);
                diffFile = Path.Combine(strWinSavePath, diffFile);
                FileCtrl.RemoveFile(diffFile);

                dllRet = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                return dllRet;
            }
            //検知された復帰情報はそのまま返す
            catch (AdminConsoleException errX)
            {
                SharedInstance.AppLog.Write(errX.ToString());
                dllRet = errX.ErrorCode;
                return dllRet;
            }
            catch (Exception errG)
            {
                SharedInstance.AppLog.Write(errG.ToString());
                dllRet = MakeDllRetCode(5006, 5002);
                return dllRet;
            }
        }

        /// <summary>
        /// セットアップファイルダウンロード(簡易動体検知情報複数取得可能版)
        /// </summary>
        protected int DownloadSetupFile_Multi(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, bool bKeepOpenFtpPort, bool bHttps)
        {
            // Passes 1 as the format version, so the version 1 _Multi builder is used.
            return DownloadSetupFile_Multi(ipAddr, strWinSavePath, strWinSaveFileName, bKeepOpenFtpPort, 1, bHttps);
        }

        #endregion

        #region ネットワーク共通クラス

        protected int CheckedFTPpermission(IPAddress ipAddr, ref CamNetworkInfo camNwInfo, bool bHttps)
        {
            // Downloads the camera's network information into a new CamNetworkInfo and hands it
            // back through camNwInfo.
            int iRet = 0;
            string opeStatus;
            CamNetworkInfo camBufNwInfo;
            ProtocolHttp ctrl;
            DateTime dtStart = System.DateTime.Now;
            TimeSpan timeSpanTime;
            try
            {
                //FTP許可チェック
                WebResult wRes = null;

                //カメラ情報を取得する
                // Credentials and HTTP port come from the members, not from parameters, so they
                // must be set before this call.
                ctrl = new ProtocolHttp(ipAddr, m_nHttpPortNo, m_strAdminUserName, m_strAdminPassword);
                // For HTTPS the host address is set from the raw address bytes via ConvertIp; the
                // same pattern appears in each HTTP helper here.
                if (bHttps)
                {
                    //https
                    ctrl.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());
                }
                camBufNwInfo = new CamNetworkInfo();
                // Assigned before the download, so the caller gets a non-null object even when the
                // download fails, possibly only partly filled.
                camNwInfo = camBufNwInfo;
                iRet = camBufNwInfo.DownloadNetworkInfo(ctrl, bHttps);
                if (!IsSuccess(iRet))
                {
                    // The throw hands iRet to the catch below; from there execution passes the
                    // finally block and reaches the last return.
                    throw new AdminConsoleException(iRet);
                }
                iRet = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                return iRet;
            }
            //検知された復帰情報はそのまま返す
            catch (AdminConsoleException errX)
            {
                WriteAppLog(errX);
                iRet = errX.ErrorCode;
            }
            catch (Exception errG)
            {
                WriteAppLog(errG);
                iRet = MakeDllRetCode(5006, 5002);
                return iRet;
            }
            finally
            {
                // The finally block runs on every exit, including the returns inside try and the
                // general catch, and iRet has been set before it runs on each path. It writes the
                // elapsed seconds and OK or NG to the debug output.
                if (IsSuccess(iRet))
                {
                    opeStatus = "OK";
                }
                else
                {
                    opeStatus = "NG";
                }
                timeSpanTime = System.DateTime.Now - dtStart;
                Debug.WriteLine("【所要時間】FTP許可チェック: " + timeSpanTime.TotalSeconds.ToString() + "秒 " +
                "IPv4Address:" + ConvertIp.ToString(ipAddr.GetAddressBytes()) + " " +
                "結果:" + opeStatus);
            }
            // Reached only after the AdminConsoleException catch, and returns the code that
            // exception carried.
            return iRet;
        }

        protected int CheckedFTPpermission(IPAddress ipAddr, ref CamNetworkInfo camNwInfo)
        {
            // Overload that always uses plain HTTP.
            return CheckedFTPpermission(ipAddr, ref camNwInfo, false);
        }

        protected int SetFTPserver(IPAddress ipAddr, int setftpserver, bool bHttps)
        {
            // Posts ftpserver=<n> to /cgi-bin/set_server, where n is the integer of the
            // eCgiValueFtpserver member the caller passes; this file passes eOpen or eClose.
            int nRetcode = 0;
            string opeStatus;
            ProtocolHttp ctrl;
            int httpState;
            string httpTex;
            DateTime dtStart = System.DateTime.Now;
            TimeSpan timeSpanTime;
            httpTex = null;
            try
            {
                ctrl = new ProtocolHttp(ipAddr, m_nHttpPortNo, m_strAdminUserName, m_strAdminPassword);
                if (bHttps)
                {
                    //https
                    ctrl.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());
                }

                //FTP有効化設定
                httpState = -1;
                // httpState starts at -1 and httpTex empty, so the error log shows these values
                // when the request leaves them unset.
                httpTex = string.Empty;
                nRetcode = ctrl.HttpPost("/cgi-bin/set_server", string.Empty, string.Format("ftpserver={0}", setftpserver), ref httpState, ref httpTex, bHttps);
                // The check uses the protocol object's own IsSuccess on its return code. A failure
                // logs the URI, CGI, parameters, HTTP status, response text and last OS error,
                // then returns 7002 with that code as the detail.
                if (!ctrl.IsSuccess(nRetcode))
                {
                    SharedInstance.AppLog.Write(string.Format(CultureInfo.CurrentCulture, "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                        new object[] { ctrl.UriText, "/cgi-bin/set_server", string.Format("ftpserver={0}", setftpserver), httpState, httpTex, ctrl.LastOsError }));
                    return MakeDllRetCode(7002, nRetcode);
                }
                nRetcode = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                return nRetcode;
            }
            catch (AdminConsoleException errX)
            {
                //検知された復帰情報はそのまま返す
                WriteAppLog(errX);
                // Falls through the finally block to the return at the end of the method.
                nRetcode = errX.ErrorCode;
            }
            catch (Exception errG)
            {
                WriteAppLog(errG);
                nRetcode = MakeDllRetCode(5006, 5002);
                return nRetcode;
            }
            finally
            {
                // Same timing and OK/NG debug output as CheckedFTPpermission, written on every
                // exit.
                if (IsSuccess(nRetcode))
                {
                    opeStatus = "OK";
                }
                else
                {
                    opeStatus = "NG";
                }
                timeSpanTime = System.DateTime.Now - dtStart;
                Debug.WriteLine("【所要時間】FTPサーバー設定: " + timeSpanTime.TotalSeconds.ToString() + "秒 " +
                 "IPv4Address:" + ConvertIp.ToString(ipAddr.GetAddressBytes()) + " " +
                 "結果:" + opeStatus);
            }
            return nRetcode;
        }

        /// <summary>
        /// This base version does no I/O and always returns 5006/5008. Both download routines
        /// therefore get that code at the FTP info step unless a derived controller overrides it.
        /// </summary>
        protected virtual int GetFTPInfo(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, CamNetworkInfo camNwInfo, bool bHttps)
        {
            // モーター駆動なしのカメラは使用しないため情報を取得しない。
            return MakeDllRetCode(5006, 5008);
        }

        protected int GetSetdata(IPAddress ipAddr, ref byte[] resData, bool bHttps)
        {
            // Fetches /cgi-bin/setdata as raw bytes. resData is assigned only on success, so the
            // caller's buffer is left unchanged on any failure.
            int nRetcode = 0;
            WebResult webResult;
            string opeStatus;
            ProtocolHttp ctrl;
            DateTime dtStart = System.DateTime.Now;
            TimeSpan timeSpanTime;
            try
            {
                webResult = null;
                ctrl = new ProtocolHttp(ipAddr, m_nHttpPortNo, m_strAdminUserName, m_strAdminPassword);
                if (bHttps)
                {
                    //https
                    ctrl.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());
                }
                webResult = ctrl.HttpGet("/cgi-bin/setdata", StdProtocolCommon.ResponseTypes.Byte, bHttps);
                if (!ctrl.IsSuccess(webResult.StatusCode))
                {
                    // A non-success HTTP status becomes 7016, with the status code as the detail.
                    throw new AdminConsoleException(MakeDllRetCode(7016, webResult.StatusCode));
                }
                resData = webResult.ResponseByteArray;
                nRetcode = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                return nRetcode;
            }
            //検知された復帰情報はそのまま返す
            catch (AdminConsoleException errX)
            {
                WriteAppLog(errX);
                nRetcode = errX.ErrorCode;
            }
            catch (Exception errG)
            {
                WriteAppLog(errG);
                // Any other exception becomes 7016/5002, unlike the 5006/5002 the other helpers in
                // this file return.
                nRetcode = MakeDllRetCode(7016, 5002);
                return nRetcode;
            }
            finally
            {
                // nRetcode is set on every path before this block runs, so the OK/NG status in the
                // debug output matches the returned code.
                if (IsSuccess(nRetcode))
                {
                    opeStatus = "OK";
                }
                else
                {
                    opeStatus = "NG";
                }
                timeSpanTime = System.DateTime.Now - dtStart;
                Debug.WriteLine("【所要時間】付加情報データ取得: " + timeSpanTime.TotalSeconds.ToString() + "秒 " +
                    "IPv4Address:" + ConvertIp.ToString(ipAddr.GetAddressBytes()) + " " +
                    "結果:" + opeStatus);
            }
            return nRetcode;
        }
        #endregion
    }
}
