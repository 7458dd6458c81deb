/*
 * Drives a decoder over HTTP for the console's device operations: reading the serial number,
 * downloading and uploading property files, rebooting, updating firmware and collecting logs. Each
 * operation builds its own ProtocolHttp from the caller's address, port and credentials, issues
 * CGI requests, and turns HTTP statuses, response text and file results into codes from
 * MakeDllRetCode. Inside the try blocks an AdminConsoleException carries an early code out to a
 * single catch that returns it. UploadProperty reuses DownloadProperty and Reboot, so an upload
 * first fetches the device's current properties, merges the given file with them and posts the
 * result. Log collection walks m_LogInfoList, filled by CreateLogInformation, and pages through
 * numbered CGIs until a checker reports the end, while firmware steps rely on virtual hooks that
 * subclasses override.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Collections.ObjectModel;
using System.Threading;
using System.Net;

// namespaceのソース実装上の制約により他クラスとの依存関係を記述
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcFileIO;

namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
    /// <summary>
    /// デコーダ機器制御クラス
    /// </summary>
    public class DecoderControl : DeviceCtrl
    {
        /// <summary>
        /// HTTPプロトコル処理制御クラス
        /// </summary>
        protected ProtocolHttp m_httpCtrl;

        /// <summary>
        /// 機器の種類を取得する
        /// </summary>
        public override SystemAdmin.eSaDeviceKinds DeviceType { get { return SystemAdmin.eSaDeviceKinds.Decoder; } }

        /// <summary>
        /// 機器のモデルNoを取得する
        /// </summary>
        // 機器のモデルNoは、デコーダー内にハードファイルが存在しないため返せない。
        public override int ModelNo { get { return -1; } }
        
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public DecoderControl()
        {
        }

        /// <summary>
        /// シリアル番号を取得する
        /// </summary>
        /// <param name="ipAddr">対象機器のIPアドレスを指定</param>
        /// <param name="httpPortNo">対象機器のポート番号を指定</param>
        /// <param name="userName">ユーザー名を指定</param>
        /// <param name="password">パスワードを指定</param>
        /// <param name="serialNo">シリアル番号が格納されるバッファを指定</param>
        /// <returns>メソッドの実行結果を返す</returns>
        public Int32 GetSerialNo(System.Net.IPAddress ipAddr, Int32 httpPortNo, String userName, String password, ref String serialNo)
        {
            // This request uses a fresh ProtocolHttp with its default timeouts; unlike the other
            // operations, no timeout is set here.
            ProtocolHttp httpCtrl = new ProtocolHttp(ipAddr, httpPortNo, userName, password);

            // 送信 "/cgi-bin/getinfo?FILE=1"
            WebResult webRes = httpCtrl.HttpGet("/cgi-bin/getinfo?FILE=1", ProtocolHttp.ResponseTypes.HtmlToUtf8Normalized);
            // "Success"が無ければ(404以外はそのステータスを返す)
            if (false == httpCtrl.IsSuccess(webRes.StatusCode))
            {
                // A 404 is reported as detail 3026 under class 5015; any other failing status is
                // passed through as the detail itself, so a failing 500 becomes class 5015 with
                // detail 500.
                return MakeDllRetCode(5015, 404 == webRes.StatusCode ? 3026 : webRes.StatusCode);
            }

            // ｼﾘｱﾙ番号抽出
            serialNo = SaCamStdafx2.get_Item_ss2(webRes.ResponseString, "SerialNumber=");

            // No check is made on the extracted value: serialNo holds whatever get_Item_ss2
            // returned for the SerialNumber= key, and the code is success either way.
            return MakeDllRetCode((int)eRetClass.Common, (int)eRetDetail.Success);
        }

        #region DeviceCtrlメソッドのオーバーライド

        /// <summary>
        /// プロパティのアップロード
        /// </summary>
        /// <param name="ipAddr">対象機器のIPアドレスを指定</param>
        /// <param name="httpPortNo">対象機器のポート番号を指定</param>
        /// <param name="ftpPortNo">未使用。このクラスでは常に0</param>
        /// <param name="userName">ユーザー名を指定</param>
        /// <param name="password">パスワードを指定</param>
        /// <param name="uploadFileName">アップロード対象のファイル名を指定</param>
        /// <param name="modelName">未使用。このクラスでは不要</param>
        /// <param name="getInfo">getinfoで取得した機器情報を設定したクラスのインスタンスを指定 , 設定しない場合は、未使用</param>
        /// <returns>エラーコード</returns>
        /// <remarks>
        /// CGI(URL)は"/cgi-bin/getinfo"を想定している.
        /// CGIの応答時間は、最長4分以内.
        /// </remarks>
        public override Int32 UploadProperty(System.Net.IPAddress iPAddr, Int32 httpPortNo, Int32 ftpPortNo, String userName, String password, String uploadFileName, String modelName, ref DeviceCtrl.StGetInfo getInfo)
        {
            Int32 nRetCode;

            // A null address throws instead of returning a code, before any file or network work
            // starts.
            if (null == iPAddr)
            {
                throw new ArgumentNullException("iPAddr");
            }

            // アップロードファイルの存在確認
            if (false == String.IsNullOrEmpty(uploadFileName) && false == File.Exists(uploadFileName))
            {
                // An empty or null file name skips this existence check and is left for
                // IsValidSetupFile to judge.
                return MakeDllRetCode((int)DeviceCtrl.eRetClass.Upload, (int)eRetDetail.UploadFileNotFound);
            }

            // アップロードファイルの形式確認
            nRetCode = new DataFileGxd400V10x().IsValidSetupFile(uploadFileName);
            // IsValidSetupFile returns a file-layer code, so FileCtrl.IsSuccess tests it and
            // GetDllErrDetail carries its detail over into the Upload class.
            if (false == FileCtrl.IsSuccess(nRetCode))
            {
                return MakeDllRetCode((int)DeviceCtrl.eRetClass.Upload, DeviceCtrl.GetDllErrDetail(nRetCode));
            }

            // ロード設定されていなければ、getinfoを実行して機器状態を取得する
            if (null == getInfo)
            {
                // getInfo is passed by ref, so the filled-in device information also reaches
                // DownloadProperty below and the caller.
                nRetCode = GetInfo(iPAddr, httpPortNo, userName, password, modelName, ref getInfo);
                if (false == DeviceCtrl.IsSuccess(nRetCode))
                {
                    return MakeDllRetCode((int)DeviceCtrl.eRetClass.Upload, DeviceCtrl.GetDllErrDetail(nRetCode));
                }
            }

            // 事前に機器よりプロパティをダウンロードしてプロパティファイルを更新し、更新後のファイルをセットアップ対象にする
            String strDownloadedFiles = string.Empty;
            // Every step from here on runs inside one try so that the finally block can remove the
            // intermediate file whichever step fails.
            try
            {
                // This ProtocolHttp is used only for the final post; DownloadProperty and Reboot
                // each build their own with the standard timeouts.
                ProtocolHttp httpCtrl = new ProtocolHttp(iPAddr, httpPortNo, userName, password);
                // 通信時間はアップロード用に十分に大きくした値を使用する.
                httpCtrl.TimeoutSend = 180000;
                // Receive uses the same enlarged value as send; the remarks allow the device CGI
                // up to four minutes to answer.
                httpCtrl.TimeoutRecv = httpCtrl.TimeoutSend;

                String strDownloadedFileName = String.Empty;
                // strDownloadedFileName starts empty, so DownloadProperty generates the name from
                // getInfo and the address and hands it back through the ref argument; the file
                // itself is written into SharedInstance.WorkPath.
                nRetCode = DownloadProperty(iPAddr, httpPortNo, ftpPortNo, userName, password, SharedInstance.WorkPath, modelName, ref strDownloadedFileName, ref getInfo);
                if (false == DeviceCtrl.IsSuccess(nRetCode))
                {
                    throw new AcCommon.AdminConsoleException(nRetCode);
                }

                // If CreateDataFileControl returns any type other than DataFileGxd400, this cast
                // throws InvalidCastException and the generic catch reports Upload with the
                // Unknown detail.
                DataFileGxd400 dataFileCtrl = (DataFileGxd400)CreateDataFileControl();
                // Setting this path also arms the finally block, which deletes the file once the
                // method ends.
                strDownloadedFiles = Path.Combine(SharedInstance.WorkPath, strDownloadedFileName);

                // The given setup file is merged with the freshly downloaded property file; the
                // request below posts strDownloadedFiles, not uploadFileName, so the downloaded
                // file is the one that reaches the device.
                nRetCode = dataFileCtrl.Merge(1, strDownloadedFiles, uploadFileName, 1828196614L);
                if (false == FileCtrl.IsSuccess(nRetCode))
                {
                    throw new AcCommon.AdminConsoleException(nRetCode);
                }

                // 機器の再起動
                nRetCode = Reboot(iPAddr, httpPortNo, userName, password);
                // Reboot sleeps in WaitForReboot before returning, so the post below is sent only
                // after that pause.
                if (false == DeviceCtrl.IsSuccess(nRetCode))
                {
                    throw new AcCommon.AdminConsoleException(nRetCode);
                }

                // HTTP送信データの作成
                List<HttpContent> httpContentsList = new List<HttpContent>();
                // The form carries the user name, the password and the merged file's bare name;
                // the file content comes from the full path passed separately to HttpPost.
                httpContentsList.Add(new HttpContent(ProtocolHttp.ContentType.Text, "USER", userName));
                httpContentsList.Add(new HttpContent(ProtocolHttp.ContentType.Text, "PASS", password));
                httpContentsList.Add(new HttpContent(ProtocolHttp.ContentType.File, "FILE", Path.GetFileName(strDownloadedFiles)));

                // アップロード
                WebResult webRes = httpCtrl.HttpPost("/cgi-bin/getinfo", new ReadOnlyCollection<HttpContent>(httpContentsList), strDownloadedFiles, ProtocolHttp.ResponseTypes.HtmlToUtf8Normalized);
                // A failing HTTP status goes out as class 8001 with the status as its detail; a
                // passing status still needs the Upload Success. text, matched without regard to
                // case.
                if (false == httpCtrl.IsSuccess(webRes.StatusCode))
                {
                    throw new AcCommon.AdminConsoleException(MakeDllRetCode(8001, webRes.StatusCode));
                }

                // レスポンスの内容を確認
                if (0 > webRes.ResponseString.IndexOf("Upload Success.", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Error : レスポンス内容によるエラー判定
                    throw new AcCommon.AdminConsoleException(DeviceCtrl.MakeDllRetCode(8001, 5029));
                }
                // A second WaitForReboot follows the accepted upload; together with the one inside
                // Reboot, a successful upload spends at least two 90-second sleeps.
                WaitForReboot();
                nRetCode = MakeDllRetCode((int)eRetClass.Common, (int)eRetDetail.Success);
            }
            catch (AcCommon.AdminConsoleException ex)
            {
                // 異常ケース : 上位で作成された例外をスロー
                nRetCode = ex.ErrorCode;
            }
            catch (System.Exception)
            {
                // 異常ケース : 予期せぬエラー
                nRetCode = MakeDllRetCode((int)eRetClass.Upload, (int)eRetDetail.Unknown);
            }
            finally
            {
                // 中間ファイルの削除
                if (false == string.IsNullOrEmpty(strDownloadedFiles))
                {
                    // Runs on success and failure alike; when DownloadProperty failed, the path
                    // was never set and nothing is removed.
                    FileCtrl.RemoveFile(strDownloadedFiles);
                }
            }
            // The result is whichever was set last: success, an AdminConsoleException's ErrorCode,
            // or the Upload class with the Unknown detail.
            return nRetCode;
        }

        /// <summary>
        /// プロパティのダウンロード
        /// </summary>
        /// <param name="iPAddr">対象機器のIPアドレスを指定</param>
        /// <param name="httpPortNo">対象機器のポート番号を指定</param>
        /// <param name="ftpPortNo">未使用。このクラスでは常に0</param>
        /// <param name="userName">ユーザー名を指定</param>
        /// <param name="password">パスワードを指定</param>
        /// <param name="rootSavePath">保存先のパスを指定</param>
        /// <param name="modelName">未使用。このクラスでは不要</param>
        /// <param name="fileName">保存するファイル名を指定 , 空のバッファが技術された場合は、自動で保存ファイル名を決定する</param>
        /// <param name="getInfo">getinfoで取得した機器情報を設定したクラスのインスタンスを指定 , 設定しない場合は、未使用</param>
        /// <returns>エラーコード</returns>
        /// <remarks>
        /// CGI(URL)は"/cgi-bin/getinfo?FILE=3"を想定している.
        /// CGIの応答時間は、最長4分以内.
        /// </remarks>
        public override Int32 DownloadProperty(System.Net.IPAddress iPAddr, Int32 httpPortNo, Int32 ftpPortNo, String userName, String password, String rootSavePath, String modelName, ref String fileName, ref DeviceCtrl.StGetInfo getInfo)
        {
            Boolean bAutoSaveFileName = true;

            if (null == iPAddr)
            {
                throw new ArgumentNullException("iPAddr");
            }

            // ロード設定されていなければ、getinfoを実行して機器状態を取得する
            Int32 nRetCode;
            // Only a null getInfo triggers GetInfo; a caller that already holds device information
            // saves that request.
            if (null == getInfo)
            {
                nRetCode = GetInfo(iPAddr, httpPortNo, userName, password, modelName, ref getInfo);
                if (false == DeviceCtrl.IsSuccess(nRetCode))
                {
                    return MakeDllRetCode((int)DeviceCtrl.eRetClass.DownloadProperty, DeviceCtrl.GetDllErrDetail(nRetCode));
                }
            }

            try
            {
                // The download uses the standard DeviceCtrl timeouts, while UploadProperty keeps
                // its own enlarged ones for the later post.
                ProtocolHttp httpCtrl = new ProtocolHttp(iPAddr, httpPortNo, userName, password);
                httpCtrl.TimeoutSend = DeviceCtrl.HttpSendTimeout;
                httpCtrl.TimeoutRecv = DeviceCtrl.HttpRecvTimeout;

                FileCtrl fileCtrl = new FileCtrl();

                // プロパティの取得
                WebResult webRes = httpCtrl.HttpGet("/cgi-bin/getinfo?FILE=3", ProtocolHttp.ResponseTypes.Byte);
                // Any failing status becomes class 8000 with the HTTP status as detail, thrown so
                // the single catch below returns it.
                if (false == httpCtrl.IsSuccess(webRes.StatusCode))
                {
                    throw new AcCommon.AdminConsoleException(DeviceCtrl.MakeDllRetCode(8000, webRes.StatusCode));
                }

                // 保存ファイル名の作成
                if (true == bAutoSaveFileName && true == String.IsNullOrEmpty(fileName))
                {
                    // A caller-supplied name is kept as is; otherwise it is built from getInfo's
                    // name, the address text and the version, so name D1 and version 2.10 give
                    // D1_<address text>_v2.10.bin, returned through the ref argument.
                    fileName = string.Format("{0}_{1}_v{2}.bin", getInfo.name, ConvertIp.ToString(iPAddr.GetAddressBytes()), getInfo.ver);
                }

                // バイト列の保存
                nRetCode = fileCtrl.Save(webRes.ResponseByteArray, Path.Combine(rootSavePath, fileName));
                if (false == FileCtrl.IsSuccess(nRetCode))
                {
                    throw new AcCommon.AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eRetClass.DownloadProperty, FileCtrl.GetDllErrDetail(nRetCode)));
                }

                // 正常ケース
                nRetCode = DeviceCtrl.MakeDllRetCode((int)eRetClass.Common, (int)eRetDetail.Success);
            }
            catch (AcCommon.AdminConsoleException ex)
            {
                // 異常ケース : 上位で作成された例外をスロー
                nRetCode = ex.ErrorCode;
            }
            catch (System.Exception)
            {
                // 異常ケース : 予期せぬエラー
                nRetCode = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eRetClass.DownloadProperty, (int)DeviceCtrl.eRetDetail.Unknown);
            }

            return nRetCode;
        }

        /// <summary>
        /// ファームウェア更新
        /// </summary>
        /// <param name="iPAddr">対象機器のIPアドレスを指定</param>
        /// <param name="nHttpPortNo">対象機器のポート番号を指定</param>
        /// <param name="strUserName">ユーザー名を指定</param>
        /// <param name="strPassword">パスワードを指定</param>
        /// <param name="strFirmDataFile">ファームウェアファイルのパスを含んだ名を指定</param>
        /// <param name="modelName">モデル名を格納したバッファを指定</param>
        /// <param name="beforeGetinf">ファーム更新対象機器のget情報（ファーム更新前）を格納したバッファを指定</param>
        /// <returns>エラーコード</returns>
        protected Int32 UpdateFirmware(System.Net.IPAddress iPAddr, Int32 nHttpPortNo, String strUserName, String strPassword,
            String strFirmDataFile, String modelName, StGetInfo beforeGetinf)
        {
            Int32 nRetCode;
            List<HttpContent> httpContentsList = null;
            String verUpCgiName = null;
            ProtocolHttp httpCtrl = null;
            String strHttpRes = String.Empty;

            int uploadTimeout = 0;
            try
            {
                // The timeout comes from CalculateVersionUpSendTimeout for this firmware file and
                // is used for both send and receive.
                uploadTimeout = CalculateVersionUpSendTimeout(strFirmDataFile);
                httpCtrl = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                httpCtrl.TimeoutSend = uploadTimeout;
                httpCtrl.TimeoutRecv = httpCtrl.TimeoutSend;

                verUpCgiName = String.Empty;
                //HTTP送信内容（各モデルで、アプリケーション更新する場合は、オーバーライド）
                httpContentsList = null;
                // A subclass overrides this hook to choose the CGI name and fill the form
                // contents; a failing code is re-tagged into the FirmwareUpdate class with its
                // detail kept.
                nRetCode = CreateVersionUpInformationForSystem(strUserName, strPassword, strFirmDataFile, ref verUpCgiName, ref httpContentsList);
                if (false == DeviceCtrl.IsSuccess(nRetCode))
                {
                    throw new AcCommon.AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)eRetClass.FirmwareUpdate, DeviceCtrl.GetDllErrDetail(nRetCode)));

                }

                //HTTPの送信（Firmwareファイルの送信）
                Int32 httpStatus = -1;
                strHttpRes = String.Empty;
                // This HttpPost overload returns a code instead of a WebResult and hands back the
                // status and body through its ref arguments; httpStatus starts at -1, so the log
                // shows -1 when no status was filled in.
                nRetCode = httpCtrl.HttpPost(verUpCgiName, new ReadOnlyCollection<HttpContent>(httpContentsList), strFirmDataFile, ref httpStatus, ref strHttpRes);
                // On failure the address, status and raw body go to the application log, and the
                // transport code itself becomes the FirmwareUpdate detail.
                if (false == httpCtrl.IsSuccess(nRetCode))
                {
                    //AppLog(エラー情報の出力 HttpStatus：xxx)
                    SharedInstance.AppLog.Write(string.Format("Error : Update Firmware. HTTP POST ip:{0:s} HttpState:{1:d}", ConvertIp.ToString(iPAddr.GetAddressBytes()), httpStatus));
                    SharedInstance.AppLog.Write(strHttpRes);
                    throw new AcCommon.AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eRetClass.FirmwareUpdate, nRetCode));
                }

                // HTML内   Ex." Success. <br>Please TOP screen reload." 判定
                if (false == this.IsSuccessVersionUpSystemSoftware(strHttpRes))
                {
                    // The transport succeeded but the body failed the model's check, so the body
                    // is logged for diagnosis before the detail is chosen.
                    SharedInstance.AppLog.Write(string.Format("Error : Update Firmware. ip:{0:s} Please check the sent http contents.", ConvertIp.ToString(iPAddr.GetAddressBytes())));
                    SharedInstance.AppLog.Write(strHttpRes);
                    // A match anywhere in the body, its start included, maps to detail 401;
                    // anything else maps to 5013.
                    if (0 <= strHttpRes.IndexOf("Authorization error", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new AcCommon.AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)eRetClass.FirmwareUpdate, 401));
                    }
                    else
                    {
                        throw new AcCommon.AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)eRetClass.FirmwareUpdate, 5013));
                    }
                }
                // 正常ケース
                nRetCode = DeviceCtrl.MakeDllRetCode((int)eRetClass.Common, (int)eRetDetail.Success);
            }
            catch (AcCommon.AdminConsoleException ex)
            {
                // 異常ケース : 上位で作成された例外をスロー
                nRetCode = ex.ErrorCode;
                // Both catch paths here write to the debug output and, through WriteAppLog, to the
                // application log, whereas the catches in UploadProperty, DownloadProperty and
                // DownloadLog only set the code.
                System.Diagnostics.Debug.WriteLine("Error update firmware! " + ex.ToString());
                this.WriteAppLog(ex);
            }
            catch (System.Exception ex2)
            {
                // 異常ケース : 予期せぬエラー
                nRetCode = DeviceCtrl.MakeDllRetCode((int)eRetClass.FirmwareUpdate, (int)eRetDetail.Unknown);
                System.Diagnostics.Debug.WriteLine("Error update firmware! " + ex2.ToString());
                this.WriteAppLog(ex2);
            }
            return nRetCode;
        }

        /// <summary>
        /// ファーム更新後のバージョンを確認する
        /// </summary>
        /// <param name="devInf">ファーム更新対象機器の情報</param>
        /// <returns>エラーコード</returns>
        protected Int32 ConfirmFirmware(TargetDeviceInfo devInf)
        {
            Int32 nRetCode = 0;
            String strCurVersion = devInf.Version;
            String strAfterVersion = null;
            Boolean bNotifyResult = true;

            try
            {
                // strAfterVersion starts as the current version, so an override that reports
                // success without setting it leaves devInf.Version unchanged.
                strAfterVersion = strCurVersion;
                // The base CheckChangedFirmwareVersion returns the FirmwareUpdate class with
                // detail 5008; 5008 is outside the retry set below, so without an override the
                // catch takes the non-retry path.
                nRetCode = CheckChangedFirmwareVersion(devInf.IpAddress, devInf.HttpPort, devInf.UserName, devInf.Password, strCurVersion, devInf.ModelName, ref strAfterVersion);
                if (false == DeviceCtrl.IsSuccess(nRetCode))
                {
                    throw new AcCommon.AdminConsoleException(nRetCode);
                }

                // 正常ケース : 更新後のバージョンを反映
                devInf.Version = strAfterVersion;
                nRetCode = DeviceCtrl.MakeDllRetCode((int)eRetClass.Common, 0);
            }
            catch (AcCommon.AdminConsoleException ex)
            {
                nRetCode = ex.ErrorCode;
                Int32 nDetail = DeviceCtrl.GetDllErrDetail(nRetCode);
                // Retry applies when the detail is 2031 or 2 in any class, or when the class is
                // 7005 and the detail is 403 or 11; class 7005 with detail 403 retries, while
                // class 8000 with detail 403 does not.
                Boolean bRetryLater = (2031 == nDetail || 2 == nDetail)
                    || (7005 == DeviceCtrl.GetDllErrClass(nRetCode) && (403 == nDetail || 11 == nDetail));

                if (true == bRetryLater)
                {
                    // 機器が再起動中のため、時間をおいて再確認する
                    System.Diagnostics.Debug.WriteLine("Error Confirm firmware by Getinfo!" + ex.ToString());
                    bNotifyResult = false;
                    // The next confirmation is set 30 seconds past the current time, and with
                    // bNotifyResult cleared the finally block leaves the device state open for
                    // that later check.
                    devInf.RebootConfirm = DateTime.Now + new TimeSpan(0, 0, 30);
                    devInf.Result2 = false;
                    // The value returned is the device's previously recorded Result, not the
                    // exception's code, so the caller sees the outcome stored before this attempt.
                    nRetCode = devInf.Result;
                }
                else
                {
                    System.Diagnostics.Debug.WriteLine("Error update firmware! " + ex.ToString());
                }
                // The exception reaches the application log on both the retry and the final path.
                this.WriteAppLog(ex);
            }
            catch (System.Exception ex)
            {
                // 異常ケース : 予期せぬエラー
                nRetCode = DeviceCtrl.MakeDllRetCode((int)eRetClass.FirmwareUpdate, 1);
                System.Diagnostics.Debug.WriteLine("Error update firmware! " + ex.ToString());
                this.WriteAppLog(ex);
            }
            finally
            {
                // The device record is closed out only when no retry was scheduled and
                // CallbackChangedExecuteState is set; it is then marked Completed, FirmUpdate
                // cleared, RebootOK set and Result given this attempt's code.
                if (null != CallbackChangedExecuteState && true == bNotifyResult)
                {
                    devInf.DeviceState = SystemAdmin.eProgressDeviceStates.Completed;
                    devInf.FirmUpdate = false;
                    devInf.RebootOK = true;
                    devInf.Result = nRetCode;
                }
            }
            return nRetCode;
        }

        /// <summary>
        /// ログのダウンロード
        /// </summary>
        /// <param name="iPAddr">対象機器のIPアドレスを指定</param>
        /// <param name="httpPortNo">対象機器のHTTPポート番号を指定</param>
        /// <param name="ftpPortNo">対象機器のFTPポート番号を指定</param>
        /// <param name="telnetPortNo">対象機器のTELNETポート番号を指定</param>
        /// <param name="userName">ユーザー名を指定</param>
        /// <param name="password">パスワードを指定</param>
        /// <param name="savePath">保存先のパスを指定</param>
        /// <param name="modelName">モデル名を指定</param>
        /// <param name="getInfo">getinfoで取得した機器情報を設定したクラスのインスタンスを指定</param>
        /// <param name="bHttps">HTTPSで通信する場合は真</param>
        /// <returns>エラーコード</returns>
        public override Int32 DownloadLog(System.Net.IPAddress iPAddr, Int32 httpPortNo, Int32 ftpPortNo, Int32 telnetPortNo, String userName, String password, String savePath, String modelName, ref DeviceCtrl.StGetInfo getInfo, Boolean bHttps)
        {
            Int32 nRetCode;

            try
            {
                DeviceCtrl.StGetInfo devGetInfo = getInfo;
                // The per-device folder under savePath is named from getInfo's name and version
                // plus the address, and is created when missing.
                String strLogRootPath = Path.Combine(savePath, CreateSaveLogFolderName(devGetInfo.name, iPAddr, devGetInfo.ver));
                if (false == Directory.Exists(strLogRootPath))
                {
                    Directory.CreateDirectory(strLogRootPath);
                }

                // Entries are handled in the order CreateLogInformation added them, and only those
                // whose UriScheme is Http; the first failure throws and stops the remaining
                // entries, while files already written are left in place.
                foreach (DeviceLogInfo logInfo in m_LogInfoList)
                {
                    // HTTPで取得するログのみ対象
                    if (DeviceCtrl.UriSchemes.Http != logInfo.UriScheme)
                    {
                        continue;
                    }

                    LogInfoHttp httpLogInfo = (LogInfoHttp)logInfo;
                    // All HTTP logs of a device share one subfolder whose name LogSaveRootFolder
                    // gives for the Http scheme.
                    String strSaveFolder = Path.Combine(strLogRootPath, LogSaveRootFolder(DeviceCtrl.UriSchemes.Http));
                    if (false == Directory.Exists(strSaveFolder))
                    {
                        Directory.CreateDirectory(strSaveFolder);
                    }

                    // A new ProtocolHttp is made for each entry, with three retries spaced by a
                    // RetryInterval of 3000.
                    ProtocolHttp httpCtrl = new ProtocolHttp(iPAddr, httpPortNo, userName, password);
                    httpCtrl.TimeoutSend = DeviceCtrl.HttpSendTimeout;
                    httpCtrl.TimeoutRecv = DeviceCtrl.HttpRecvTimeout;
                    httpCtrl.RetryCnt = 3;
                    httpCtrl.RetryInterval = 3000;

                    FileCtrl fileCtrl = new FileCtrl();

                    // Range1 entries request one CGI per page number substituted into CGIText;
                    // every other type makes a single request to CGIText as given.
                    if (LogInfoHttp.CGITypes.Range1 == httpLogInfo.CGIType)
                    {
                        // ページ単位で取得
                        Boolean bLastPage = false;
                        // RangeTo is exclusive: the nwlog entry with range 1 to 40 asks pages 1
                        // through 39 at most, and the log-file entry with 1 to 99 asks files 1
                        // through 98.
                        for (Int32 nPage = httpLogInfo.RangeFrom; nPage < httpLogInfo.RangeTo; nPage++)
                        {
                            Boolean bSuccess;
                            String strCgi = string.Format(httpLogInfo.CGIText, nPage);
                            WebResult webRes = httpCtrl.HttpGet(strCgi, httpLogInfo.CGIResponseType, bHttps);
                            // With a checker the result class decides: only Error fails,
                            // EmptyContents and EndRange still save this page but end the loop,
                            // and Ok or NoLog go on to the next page. Without a checker, the HTTP
                            // status alone decides.
                            if (null != httpLogInfo.CheckCGIResult)
                            {
                                LogInfoHttp.CGIResults cgiResult = httpLogInfo.CheckCGIResult(httpCtrl, webRes);
                                bSuccess = (LogInfoHttp.CGIResults.Error != cgiResult);
                                if (LogInfoHttp.CGIResults.EmptyContents == cgiResult || LogInfoHttp.CGIResults.EndRange == cgiResult)
                                {
                                    bLastPage = true;
                                }
                            }
                            else
                            {
                                bSuccess = httpCtrl.IsSuccess(webRes.StatusCode);
                            }

                            // The entry's own ErrorClass tags the failure, with the HTTP status as
                            // detail.
                            if (false == bSuccess)
                            {
                                throw new AcCommon.AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)httpLogInfo.ErrorClass, webRes.StatusCode));
                            }

                            // 保存ファイル名の決定
                            String strSaveFileName;
                            // An empty SaveFileName means the name is taken from the response
                            // headers; otherwise the page number fills the pattern, so
                            // nwlog{0}.html for page 3 becomes nwlog3.html.
                            if (true == String.IsNullOrEmpty(httpLogInfo.SaveFileName))
                            {
                                strSaveFileName = GetLogFileName(webRes.Headers);
                            }
                            else
                            {
                                strSaveFileName = string.Format(httpLogInfo.SaveFileName, nPage);
                            }

                            // Text is preferred over bytes: a non-empty ResponseString is saved,
                            // otherwise a non-null byte array; when both are empty nothing is
                            // written and the page still counts as done.
                            if (false == String.IsNullOrEmpty(webRes.ResponseString))
                            {
                                nRetCode = fileCtrl.Save(webRes.ResponseString, Path.Combine(strSaveFolder, strSaveFileName));
                                if (false == FileCtrl.IsSuccess(nRetCode))
                                {
                                    throw new AcCommon.AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)httpLogInfo.ErrorClass, FileCtrl.GetDllErrDetail(nRetCode)));
                                }
                            }
                            else if (null != webRes.ResponseByteArray)
                            {
                                nRetCode = fileCtrl.Save(webRes.ResponseByteArray, Path.Combine(strSaveFolder, strSaveFileName));
                                if (false == FileCtrl.IsSuccess(nRetCode))
                                {
                                    throw new AcCommon.AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)httpLogInfo.ErrorClass, FileCtrl.GetDllErrDetail(nRetCode)));
                                }
                            }

                            // The last-page break comes after saving, so the page that signalled
                            // the end is still stored when it had content.
                            if (true == bLastPage)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        // 固定CGIで取得
                        WebResult webRes = httpCtrl.HttpGet(httpLogInfo.CGIText, httpLogInfo.CGIResponseType, bHttps);
                        // Fixed entries use no checker; only the status is tested, and the fixed
                        // SaveFileName is the file name.
                        if (false == httpCtrl.IsSuccess(webRes.StatusCode))
                        {
                            throw new AcCommon.AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)httpLogInfo.ErrorClass, webRes.StatusCode));
                        }

                        if (false == String.IsNullOrEmpty(webRes.ResponseString))
                        {
                            nRetCode = fileCtrl.Save(webRes.ResponseString, Path.Combine(strSaveFolder, httpLogInfo.SaveFileName));
                            if (false == FileCtrl.IsSuccess(nRetCode))
                            {
                                throw new AcCommon.AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)httpLogInfo.ErrorClass, FileCtrl.GetDllErrDetail(nRetCode)));
                            }
                        }
                        else if (null != webRes.ResponseByteArray)
                        {
                            nRetCode = fileCtrl.Save(webRes.ResponseByteArray, Path.Combine(strSaveFolder, httpLogInfo.SaveFileName));
                            if (false == FileCtrl.IsSuccess(nRetCode))
                            {
                                throw new AcCommon.AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)httpLogInfo.ErrorClass, FileCtrl.GetDllErrDetail(nRetCode)));
                            }
                        }
                    }
                }

                // 正常ケース
                nRetCode = DeviceCtrl.MakeDllRetCode((int)eRetClass.Common, (int)eRetDetail.Success);
            }
            catch (AcCommon.AdminConsoleException ex)
            {
                // 異常ケース : 上位で作成された例外をスロー
                nRetCode = ex.ErrorCode;
            }
            catch (System.Exception)
            {
                // 異常ケース : 予期せぬエラー
                nRetCode = DeviceCtrl.MakeDllRetCode(5007, (int)eRetDetail.Unknown);
            }

            // Unexpected exceptions, for example from Directory.CreateDirectory, arrive here as
            // class 5007 with the Unknown detail; AdminConsoleException codes pass through
            // unchanged.
            return nRetCode;
        }

        /// <summary>
        /// 機器の再起動
        /// </summary>
        /// <param name="iPAddr">対象機器のIPアドレスを指定</param>
        /// <param name="httpPortNo">対象機器のポート番号を指定</param>
        /// <param name="userName">ユーザー名を指定</param>
        /// <param name="password">パスワードを指定</param>
        /// <returns>エラーコード</returns>
        public override Int32 Reboot(System.Net.IPAddress iPAddr, Int32 httpPortNo, String userName, String password)
        {
            // The restart request uses the standard DeviceCtrl timeouts.
            ProtocolHttp httpCtrl = new ProtocolHttp(iPAddr, httpPortNo, userName, password);
            httpCtrl.TimeoutSend = DeviceCtrl.HttpSendTimeout;
            httpCtrl.TimeoutRecv = DeviceCtrl.HttpRecvTimeout;

            WebResult webRes = httpCtrl.HttpGet("/cgi-bin/sysCtl?CMD=restart", ProtocolHttp.ResponseTypes.HtmlToUtf8Normalized);
            if (false == httpCtrl.IsSuccess(webRes.StatusCode))
            {
                // 4xx, 5xx の応答のみエラーとする
                Int32 nStatusGroup = webRes.StatusCode / 100;
                // The status is divided by 100 with integer division, so a failing 503 gives group
                // 5 and returns class 5017 with detail 503, while a status such as 302 that
                // IsSuccess rejects gives group 3 and the method goes on to wait.
                if (4 == nStatusGroup || 5 == nStatusGroup)
                {
                    return DeviceCtrl.MakeDllRetCode(5017, webRes.StatusCode);
                }
            }

            // Each path that does not return an error sleeps in WaitForReboot before reporting
            // success.
            WaitForReboot();
            return DeviceCtrl.MakeDllRetCode((int)eRetClass.Common, (int)eRetDetail.Success);
        }

        /// <summary>
        /// Cgi名称テーブルを生成する
        /// </summary>
        /// <remarks>
        /// 本メソッドは、オーバーライドして必ずスーパークラスで実装したメソッドを一度呼び出す
        /// </remarks>
        protected override void CreateCgiNameTable()
        {
            // The base entries are added first, as the remarks require; this class then adds five
            // CGI names keyed by eCGIKinds.
            base.CreateCgiNameTable();

            //対象とするCGI名を追加
            m_CgiNameTable.Add((int)eCGIKinds.NTP, "servntpsetup");							// 基本情報「日時設定」
            m_CgiNameTable.Add((int)eCGIKinds.DateTimeFormat, "daytimesetup");  // 基本情報「日時設定」
            m_CgiNameTable.Add((int)eCGIKinds.SwitchSummerTime, "summertimesetup");// 基本情報「日時設定」
            m_CgiNameTable.Add((int)eCGIKinds.RegistUser, "usersetup");             // システム管理者設定「カメラアクセス許可」
            m_CgiNameTable.Add((int)eCGIKinds.NetworkLineSpeed, "nwbasesetup");// 基本情報「ネットワーク情報」
        }


        /// <summary>
        /// 明示的に使用する共有のHTTPPostデータを作成
        /// </summary>
        /// <param name="strUserName">ユーザー名</param>
        /// <param name="strPassword">パスワード</param>
        /// <param name="strFirmDataFile">対象ファイル</param>
        /// <param name="verUpCgiName">CGI名のHttpで送信するデータ構成に統一できない場合に未使用</param>
        /// <param name="httpContents">HTTP送信条件をまとめた入力</param>
        /// <returns>エラーコード</returns>
        protected virtual Int32 CreateVersionUpInformationForSystem(String strUserName, String strPassword, String strFirmDataFile,
                                                                ref String verUpCgiName,
                                                                ref List<HttpContent> httpContents)
        {
            // The base hook only names update.cgi and does not touch httpContents or read the
            // other arguments; subclasses supply the form contents.
            verUpCgiName = "update.cgi";
            return MakeDllRetCode((int)eRetClass.Common, (int)eRetDetail.Success);
        }

        /// <summary>
        /// 特定のファーム以外で直接共通で利用するファーム更新HTTP結果判定
        /// </summary>
        /// <param name="strHttpRes">ファーム更新時のHTTP結果</param>
        /// <returns>ファーム更新成功条件</returns>
        /// 各モデルでHtml解析方法が異なるので実装必須
        protected virtual Boolean IsSuccessVersionUpSystemSoftware(String strHttpRes)
        {
            // The base answer is false, so a firmware response counts as failure until a subclass
            // supplies the model's HTML check.
            return (false);
        }

        /// <summary>
        /// ファームバージョンの更新前後を比較してファーム更新の成否を取得
        /// </summary>
        /// <param name="iPAddr">IPアドレス</param>
        /// <param name="nHttp">HTTPポート</param>
        /// <param name="strUserName">ユーザー名</param>
        /// <param name="strPassword">パスワード</param>
        /// <param name="strCurFirmVer">現在のFWバージョン</param>
        /// <param name="afterVersion">ファームバージョンが格納されたEditText（ファーム更新成功時の、変更後のバージョンに更新される）</param>
        /// <returns>エラーコード</returns>
        protected virtual Int32 CheckChangedFirmwareVersion(System.Net.IPAddress iPAddr, Int32 nHttpPortNo, String strUserName, String strPassword,
            String strCurFirmVer, String modelName, ref String afterVersion)
        {
            return MakeDllRetCode((int)eRetClass.FirmwareUpdate, 5008);
        }

        /// <summary>
        /// ファームタイプが異なるかチェック
        /// </summary>
        /// <param name="nModelNo1"></param>
        /// <param name="nModelNo2"></param>
        /// <returns>「真 : 同じ種類、偽 : 異なる種類」</returns>
        protected Boolean IsFriendFirmwareType(Int32 nModelNo1, Int32 nModelNo2)
        {
            // Delegates to the DeviceCtrl static overload with the device kind fixed to Decoder.
            return DeviceCtrl.IsFriendFirmwareType(SystemAdmin.eSaDeviceKinds.Decoder, nModelNo1, nModelNo2);
        }

        /// <summary>
        /// 各機器モデル別のログの種類を作成する
        /// </summary>
        protected override void CreateLogInformation()
        {
            base.CreateLogInformation();
            // Registration order, after the base entries, is the order in which DownloadLog
            // requests the logs; the system log is one fixed request saved as mainte_syslog.html.
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/syslog?HTML=mainte_syslog.html", ProtocolHttp.ResponseTypes.HtmlToUtf8Normalized, "mainte_syslog.html", RetValErr.eErrClasses.SystemLog));
            // Network log pages are numbered through mt_page from 1, at most 39 pages, judged by
            // CheckCGIResultNwLog and saved as nwlog<page>.html.
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Range1, "/cgi-bin/nwlog?HTML=mainte_nwlog.html&list=next&mt_page={0}", ProtocolHttp.ResponseTypes.HtmlToUtf8Normalized, "nwlog{0}.html", 1, 40, CheckCGIResultNwLog, RetValErr.eErrClasses.NetworkLog));
            // Log files are fetched as raw bytes by FILE number; the empty SaveFileName makes
            // DownloadLog take each name from the response headers.
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Range1, "/cgi-bin/getlogfile?FILE={0}", ProtocolHttp.ResponseTypes.Byte, string.Empty, 1, 99, CheckCGIResultGetLogFile, RetValErr.eErrClasses.GetLogFile));
            m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder, "B:", "log", "B_Drive"));
            m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder, "A:", "log", "A_Drive"));
            m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder, "C:", ".", "C_Drive"));
        }

        #region 再起動後処理待ち
        /// <summary>
        /// 再起動後の待ち
        /// </summary>
        /// <returns>エラーコード</returns>
        protected override Int32 WaitForReboot()
        {
            // Thread.Sleep blocks the calling thread for 90000 milliseconds, that is 90 seconds,
            // and the result is success in every case.
            Thread.Sleep(90000);
            return DeviceCtrl.MakeDllRetCode((int)eRetClass.Common, (int)eRetDetail.Success);
        }
        #endregion

        /// <summary>
        /// HTTPレスポンスヘッダから保存するログファイル名として適さない文字を排除する
        /// </summary>
        /// <param name="headers">修正を加えるHTTPレスポンスヘッダー</param>
        /// <returns>制御文字を排除したログファイル名</returns>
        private String GetLogFileName(WebHeaderCollection headers)
        {
            // A null collection yields an empty name, as does a response in which no header value
            // contains filename=.
            if (null == headers)
            {
                return string.Empty;
            }

            String strLogFileName = string.Empty;
            Int32 nIndex;

            // Only the first header value containing filename= is used; the loop breaks right
            // after handling it.
            Int32 nCount = headers.Count;
            for (nIndex = 0; nIndex < nCount; nIndex++)
            {
                Int32 nPos = headers[nIndex].IndexOf("filename=");
                if (0 > nPos)
                {
                    continue;
                }

                const String strTargetWord = "filename=";

                // "filename"文字以降を検索
                strLogFileName = headers[nIndex].Substring(strTargetWord.Length + nPos);
                // Everything after filename= is kept, then line breaks, both quote kinds and
                // semicolons are removed; for attachment; filename="abc.log" this leaves abc.log.
                strLogFileName = strLogFileName.Replace("\r", "");
                strLogFileName = strLogFileName.Replace("\n", "");
                strLogFileName = strLogFileName.Replace("\"", "");
                strLogFileName = strLogFileName.Replace("'", "");
                strLogFileName = strLogFileName.Replace(";", "");
                // Characters that Path.GetInvalidFileNameChars lists are then stripped, which
                // includes the directory separator '/' on every platform, so the name cannot point
                // into another folder.
                foreach (Char cInvalid in Path.GetInvalidFileNameChars())
                {
                    strLogFileName = strLogFileName.Replace(cInvalid.ToString(), "");
                }
                // A name made only of dots, such as . or .., or nothing left after cleaning, is
                // returned as empty.
                if (0 == strLogFileName.Trim('.').Length)
                {
                    strLogFileName = string.Empty;
                }

                break;
            }
        
            return strLogFileName;
        }
        #endregion

        /// <summary>
        /// ネットワークログのCGIの結果を確認して必要に応じて、ログ取得処理の中断を指示する
        /// </summary>
        /// <param name="http">HTTPプロトコル制御インスタンス</param>
        /// <param name="webRes">CGIで取得したレスポンス</param>
        /// <returns>CGIの種類によって定義した「CGI応答結果種別」を返す</returns>
        private LogInfoHttp.CGIResults CheckCGIResultNwLog(ProtocolHttp http, WebResult webRes)
        {
            // A successful page is judged by the comma-separated LogEvent array in its script: 100
            // or more items means the page was full and another is requested, 2 to 99 items marks
            // the last page, and no array or a single item counts as empty.
            if (true == http.IsSuccess(webRes.StatusCode))
            {
                // カメラからCGIレスポンスが来る事が正常
                Int32 nCore;
                String strLogEventArray = SaCamStdafx2.get_Item_ss2(webRes.ResponseString, "var LogEvent = ");
                if (true == String.IsNullOrEmpty(strLogEventArray))
                {
                    return LogInfoHttp.CGIResults.EmptyContents;
                }
                else
                {
                    // The count is commas plus one, so text with 99 commas gives 100 and asks for
                    // the next page, while 36 commas give 37 and end the range.
                    nCore = strLogEventArray.Split(',').Length;
                    if (1 >= nCore)
                    {
                        return LogInfoHttp.CGIResults.EmptyContents;
                    }
                    else
                    {
                        if (100 <= nCore)
                        {
                            return LogInfoHttp.CGIResults.Ok; // ページ内の件数が上限に到達（次ページを継続取得）
                        }
                        else
                        {
                            return LogInfoHttp.CGIResults.EndRange; //次ページは存在しない
                        }
                    }
                }
            }
            else
            {
                // A status of 500 is read as "no more data", and 404 as the page past the last
                // one, as the file-log checker below does.
                if (500 == webRes.StatusCode)
                {
                    return LogInfoHttp.CGIResults.EmptyContents;
                }
                else if (404 == webRes.StatusCode)
                {
                    return LogInfoHttp.CGIResults.EndRange; //次ページは存在しない  
                }
                else
                {
                    return LogInfoHttp.CGIResults.Error;//サーバ側でのエラー
                }
            }
        }

        /// <summary>
        /// ネットワークログ取得CGIの結果を確認して必要に応じて、ログ取得処理の中断を指示する
        /// </summary>
        /// <param name="http">HTTPプロトコル制御インスタンス</param>
        /// <param name="webRes">CGIで取得したレスポンス</param>
        /// <returns>CGIの種類によって定義した「CGI応答結果種別」を返す</returns>
        private LogInfoHttp.CGIResults CheckCGIResultGetLogFile(ProtocolHttp http, WebResult webRes)
        {
            // Log-file fetches differ from nwlog: a 500 returns NoLog, so DownloadLog saves any
            // body it got and moves on to the next file number, a 404 ends the range, and any
            // other failure aborts.
            if (true == http.IsSuccess(webRes.StatusCode))
            {
                return LogInfoHttp.CGIResults.Ok;
            }
            else
            {
                if (500 == webRes.StatusCode)
                {
                    return LogInfoHttp.CGIResults.NoLog; // 無視してログ取得を継続
                }
                else if (404 == webRes.StatusCode)
                {
                    return LogInfoHttp.CGIResults.EndRange; //次ページ不存在
                }
                else
                {
                    return LogInfoHttp.CGIResults.Error;
                }
            }
        }

        /// <summary>
        /// 基本情報
        /// </summary>
        private enum BasicNetworkInformation
        {
            /// <summary>
            /// Values follow declaration order from 0; NoOfItems, after HttpPort, equals the count
            /// of the ten members before it.
            /// </summary>
            Dhcp , //(0)
            NwIp4 , //(1)
            NwMask4 , //(2)
            NwGate4 , //(3)
            MtIp4 , //(4)
            MtMask4 , //(5)
            Dns , //(6)
            Primary , //(7)
            Secondary ,//(8)
            HttpPort,
            NoOfItems,
        }

        /// <summary>
        /// 各種パラメータの種類
        /// </summary>
        public enum ParamKinds
        {
            DateNTPAdjustMode, //(0)
            DateNTPServerAddress, //(1)
            DateNTPServerPollingTime, //(2)
            DateTimeZone, //(3)
            DateDisplayFormatTime, //(4)
            DateDisplayFormatDate, //(5)
            DateSummerTimeType, //(6)
            RegistUserLevel,  //(7)ユーザ権限レベル
            NetworkLineSpeed,  //(8)ネットワーク通信速度
        }

        /// <summary>
        /// 機種毎のHttp送信内容の切り替えで使用するCgi名のenum
        /// </summary>
        public enum eCGIKinds
        {
            /// <summary>
            /// These values key m_CgiNameTable in CreateCgiNameTable; Max follows the five kinds
            /// and equals their count, 5.
            /// </summary>
            NTP,           //(0)基本情報「日時設定」
            DateTimeFormat,           //(1)基本情報「日時設定」
            SwitchSummerTime,           //(2)基本情報「日時設定」
            RegistUser,    //(3)システム管理者設定「カメラアクセス許可」
            NetworkLineSpeed, //(4)基本情報「ネットワーク情報」
            Max
        }
    }
}
