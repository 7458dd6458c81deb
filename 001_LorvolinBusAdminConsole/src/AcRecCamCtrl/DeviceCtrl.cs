/*
 * Controls a networked device over HTTP and FTP and packs each outcome into a 32-bit result code:
 * the upper 16 bits hold an error class, the lower 16 bits a detail, and 5000/5000 means success.
 * The constructor creates the CGI name table and the log list, then calls three virtual hooks so a
 * subclass can fill them. The upload, download, snapshot and reboot virtuals return the
 * unsupported code 5005/5008 here; DownloadLog is the exception. GetInfo queries the device's
 * getinfo CGI for model and version, and DownloadLog uses those to name a save folder before
 * walking m_LogInfoList, sending HTTP entries to DownloadHttpLog and FTP entries to
 * DownloadFtpLog. Those helpers throw AdminConsoleException carrying a result code, which
 * DownloadLog catches, logs and returns, while a static semaphore array shared by all instances
 * serialises work across devices through Lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcFileIO;

namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
    /// <summary>
    /// 機器制御の基底クラス(カメラ、デコーダ、記録装置に共通)
    /// </summary>
    /// <remarks>
    /// 処理結果コードは MakeDllRetCode(エラー分類, 詳細) で作る。成功は (5000, 5000)。
    /// 機器ごとの処理は派生クラスが上書きする。基底の処理は「未対応」を返す。
    /// </remarks>
    public class DeviceCtrl
    {
        #region 定義

        /// <summary>
        /// getinfoで取得した機器情報
        /// </summary>
        public class StGetInfo
        {
            /// <summary>モデル名</summary>
            public string name;
            /// <summary>ファームウェアバージョン</summary>
            public string ver;
            /// <summary>ドライババージョン</summary>
            public string drvVer;
        }

        /// <summary>
        /// ログ取得のURIスキーム
        /// </summary>
        public enum UriSchemes
        {
            /// <summary>HTTP</summary>
            Http = 0,
            /// <summary>FTP</summary>
            Ftp,
            /// <summary>Telnet</summary>
            Telnet,
        }

        /// <summary>
        /// 処理結果のエラー分類
        /// </summary>
        public enum eRetClass
        {
            /// <summary>成功</summary>
            Common = 5000,
            /// <summary>設定のアップロード</summary>
            Upload = 8001,
            /// <summary>設定のダウンロード</summary>
            DownloadProperty = 8000,
            /// <summary>ファームウェア更新</summary>
            FirmwareUpdate = 7005,
        }

        /// <summary>
        /// 処理結果の詳細
        /// </summary>
        public enum eRetDetail
        {
            /// <summary>成功</summary>
            Success = 5000,
            /// <summary>アップロードするファイルが無い</summary>
            UploadFileNotFound = 3019,
            /// <summary>予期せぬエラー</summary>
            Unknown = 5002,
        }

        /// <summary>
        /// 機器のモデル番号
        /// </summary>
        public enum E_DEVICE_MODEL
        {
            /// <summary>モデル番号なし</summary>
            NON_MODEL = -1,
        }

        /// <summary>
        /// 排他の種類
        /// </summary>
        public enum LockKids
        {
            /// <summary>並行実行しない処理(アップロード)</summary>
            ExecutiveParallel = 0,
        }

        /// <summary>
        /// 管理者ユーザー認証の状態
        /// </summary>
        public enum eUserAuthState
        {
            /// <summary>認証に失敗した</summary>
            Auth_fails = 0,
            /// <summary>認証に成功した</summary>
            Auth_succeeds = 1,
            /// <summary>管理者が未登録</summary>
            NotRegState = 3,
        }

        /// <summary>
        /// 処理状態の変化を通知するコールバック
        /// </summary>
        /// <param name="devInf">状態が変わった機器</param>
        public delegate void DelegateCallbackChangedExecuteState(TargetDeviceInfo devInf);

        /// <summary>成功</summary>
        public const int DLL_RET_SUCCESS = 5000;
        /// <summary>設定処理のエラー分類</summary>
        public const int SET_SETUP_ERR_TYPE = 7006;
        /// <summary>ファームウェア更新の応答エラー</summary>
        public const int AC_ERR_FIRMUPD_RESPONSE = 5013;
        /// <summary>設定処理エラー</summary>
        public const int AC_ERR_SETSETUP_PROCESS = 5030;
        /// <summary>未対応の処理のエラー分類</summary>
        protected const int DLL_ERR_UNSUPPORT_CLASS = 5005;
        /// <summary>未対応</summary>
        protected const int DLL_ERR_UNSUPPORT = 5008;
        /// <summary>getinfoのエラー分類</summary>
        protected const int DLL_ERR_GETINFO = 5013;
        /// <summary>FTPのログ取得のエラー分類</summary>
        protected const int DLL_ERR_FTP_LOG = 5021;
        /// <summary>機器が応答しない(再起動中)</summary>
        protected const int DLL_ERR_DEVICE_RESTARTING = 2018;

        /// <summary>カメラCGIのエラー分類</summary>
        public const int DLL_ERR_CAM = 7007;
        /// <summary>カメラCGI: 応答が無い</summary>
        public const int DLL_MINERR_CAM_TIMEOUT_CGI = 5049;
        /// <summary>カメラCGI: アクセス禁止</summary>
        public const int DLL_MINERR_CAM_HTTP_FORBIDDEN = 403;
        /// <summary>カメラCGI: 応答の異常</summary>
        public const int DLL_MINERR_CAM_ANALYZE_INVALID = 5048;
        /// <summary>カメラCGI: 内部エラー</summary>
        public const int DLL_MINERR_CAM_INTERNAL = 5002;

        /// <summary>バージョン情報ページのタイムアウト(ms)</summary>
        public static int TimeoutSetup_verup = 30000;
        /// <summary>ファームウェア更新で設定を初期化する</summary>
        public static bool InitialVersionUP = false;

        /// <summary>排他の種類ごとのロック</summary>
        private static readonly System.Threading.SemaphoreSlim[] s_Locks = { new System.Threading.SemaphoreSlim(1, 1) };

        /// <summary>HTTP送信タイムアウト(ms)</summary>
        public static int HttpSendTimeout = 10000;
        /// <summary>HTTP受信タイムアウト(ms)</summary>
        public static int HttpRecvTimeout = 30000;

        #endregion

        #region フィールド

        /// <summary>機種ごとのCGI名(キーは各クラスのCGI種別)</summary>
        protected Dictionary<int, string> m_CgiNameTable;
        /// <summary>ログ取得情報</summary>
        protected List<DeviceLogInfo> m_LogInfoList;
        /// <summary>処理状態の変化を通知するコールバック</summary>
        public DelegateCallbackChangedExecuteState CallbackChangedExecuteState;
        /// <summary>対象機器のIPアドレス</summary>
        protected IPAddress m_IPAddress;
        /// <summary>HTTPポート番号</summary>
        protected int m_nHttpPortNo;
        /// <summary>FTPポート番号</summary>
        protected int m_nFtpPortNo;
        /// <summary>管理者ユーザー名</summary>
        protected string m_strAdminUserName;
        /// <summary>管理者パスワード</summary>
        protected string m_strAdminPassword;
        /// <summary>直前の処理で使ったHTTP通信</summary>
        protected ProtocolHttp m_protocolHttp;
        /// <summary>直前の通信の暗号化状態(1: HTTPS)</summary>
        protected int m_nEncryptState;
        /// <summary>機器の証明書の有効期限</summary>
        protected DateTime m_CertExpiratDate;
        /// <summary>ExecutiveParallel のロックを持っている</summary>
        protected bool m_LockExecutiveParallel;
        /// <summary>設定データ取得のタイムアウト(ms)</summary>
        protected int TimeoutGetSetdata = 60000;
        /// <summary>送信済みの設定の分類(AcCamCtrl.eCamClasses)</summary>
        protected bool[] UploadCam = new bool[(int)AcCamCtrl.eCamClasses.Max];

        /// <summary>機種名</summary>
        private string m_strModelName;
        /// <summary>ナンバー認識結果の取得件数</summary>
        private int m_nLprResultNum;

        #endregion

        #region プロパティ

        /// <summary>
        /// 機種名
        /// </summary>
        public string ModelName
        {
            get { return m_strModelName; }
            set { m_strModelName = value; }
        }

        /// <summary>
        /// ナンバー認識結果の取得件数
        /// </summary>
        public int LprResultNum
        {
            get { return m_nLprResultNum; }
            set { m_nLprResultNum = value; }
        }

        /// <summary>
        /// 機器の種類
        /// </summary>
        public virtual SystemAdmin.eSaDeviceKinds DeviceType
        {
            // Subclasses can override this; the instance GetInfo and DownloadLog pass it on as the
            // device kind, but the static GetInfo chain does not use the kind when building the
            // request.
            get { return SystemAdmin.eSaDeviceKinds.Undetermined; }
        }

        /// <summary>
        /// 機器のモデル番号
        /// </summary>
        public virtual int ModelNo
        {
            // Returns -1 (NON_MODEL) here, so code comparing model numbers sees no model unless a
            // subclass overrides it.
            get { return (int)E_DEVICE_MODEL.NON_MODEL; }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ(CGI名とログ取得情報を派生クラスの定義で作る)
        /// </summary>
        public DeviceCtrl()
        {
            // Both collections must exist before the hooks below run, so that overrides of the
            // hooks have something to add to.
            m_CgiNameTable = new Dictionary<int, string>();
            m_LogInfoList = new List<DeviceLogInfo>();
            // These are virtual calls made from the base constructor, so an override runs before
            // the subclass's own constructor body; it can rely only on state the subclass sets in
            // field initialisers.
            CreateCgiNameTable();
            CreateCgiParameterNameTable();
            CreateLogInformation();
        }

        #endregion

        #region 処理結果コード

        /// <summary>
        /// 処理結果コードを作る
        /// </summary>
        /// <param name="error">エラー分類(成功は5000)</param>
        /// <param name="errDetail">詳細(成功は5000、通信エラーはHTTPステータスなど)</param>
        /// <returns>上位16ビットが分類、下位16ビットが詳細</returns>
        public static int MakeDllRetCode(int error, int errDetail)
        {
            // Each part is masked to 16 bits, so a detail of 70000 would wrap to 4464. Example:
            // MakeDllRetCode(5021, 550) = (5021 << 16) | 550 = 329056256 + 550 = 329056806.
            return ((error & 0xFFFF) << 16) | (errDetail & 0xFFFF);
        }

        /// <summary>
        /// 処理結果コードが成功(5000/5000、または200/0)か
        /// </summary>
        public static bool IsSuccess(int nRetCode)
        {
            // Exactly two codes count as success: 5000/5000, which is 327685000, and 200/0, which
            // is 200 × 65536 = 13107200. Any other pairing, such as 5000/200, is a failure.
            return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS) == nRetCode || MakeDllRetCode(200, 0) == nRetCode;
        }

        /// <summary>
        /// 処理結果コードから詳細を取り出す
        /// </summary>
        public static int GetDllErrDetail(int nRetCode)
        {
            // Only the low 16 bits are kept, so for 329056806 this returns 550.
            return nRetCode & 0xFFFF;
        }

        /// <summary>
        /// 処理結果コードからエラー分類を取り出す
        /// </summary>
        public static int GetDllErrClass(int nRetCode)
        {
            // Delegates to ProtocolCommon.GetDllErrClass rather than shifting the code locally.
            return ProtocolCommon.GetDllErrClass(nRetCode);
        }

        #endregion

        #region 機器情報

        /// <summary>
        /// HTTP通信制御を作る(タイムアウトは既定値)
        /// </summary>
        public static ProtocolHttp CreateHttpCtrl(IPAddress ipAddr, int nHttpPortNo, string strUserName, string strPassword)
        {
            // Each call builds a new controller and copies in the static HttpSendTimeout and
            // HttpRecvTimeout as read at call time, so changing those statics affects only
            // controllers created afterwards.
            ProtocolHttp httpCtrl = new ProtocolHttp(ipAddr, nHttpPortNo, strUserName, strPassword);
            httpCtrl.TimeoutSend = HttpSendTimeout;
            httpCtrl.TimeoutRecv = HttpRecvTimeout;
            return httpCtrl;
        }

        /// <summary>
        /// 機器にモデル名とバージョンを問い合わせる(/cgi-bin/getinfo?FILE=1)
        /// </summary>
        /// <param name="deviceKind">機器の種類</param>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="nHttpPortNo">ポート番号</param>
        /// <param name="strUserName">ユーザー名</param>
        /// <param name="strPassword">パスワード</param>
        /// <param name="modelName">モデル名(未使用)</param>
        /// <param name="getInfo">取得した機器情報</param>
        /// <returns>処理結果コード(失敗時の詳細はHTTPステータス、応答が無ければ2018)</returns>
        public static int GetInfo(SystemAdmin.eSaDeviceKinds deviceKind, IPAddress ipAddr, int nHttpPortNo, string strUserName, string strPassword, string modelName, ref StGetInfo getInfo)
        {
            // Same query over plain HTTP.
            return GetInfo(deviceKind, ipAddr, nHttpPortNo, strUserName, strPassword, modelName, ref getInfo, false);
        }

        /// <summary>
        /// 機器にモデル名とバージョンを問い合わせる(/cgi-bin/getinfo?FILE=1)
        /// </summary>
        /// <param name="bHttps">HTTPSで通信するとき真</param>
        public static int GetInfo(SystemAdmin.eSaDeviceKinds deviceKind, IPAddress ipAddr, int nHttpPortNo, string strUserName, string strPassword, string modelName, ref StGetInfo getInfo, bool bHttps)
        {
            // deviceKind and modelName are not passed on; only the address, port, credentials and
            // the HTTPS flag shape the request.
            return GetInfo(CreateHttpCtrl(ipAddr, nHttpPortNo, strUserName, strPassword), bHttps, ref getInfo);
        }

        /// <summary>
        /// 機器にモデル名とバージョンを問い合わせる
        /// </summary>
        private static int GetInfo(ProtocolHttp httpCtrl, bool bHttps, ref StGetInfo getInfo)
        {
            // The path and its FILE=1 query are fixed; the body is read afterwards through
            // ResponseString.
            WebResult webRes = httpCtrl.HttpGet("/cgi-bin/getinfo?FILE=1", ProtocolHttp.ResponseTypes.HtmlToUtf8Normalized, bHttps);
            if (false == httpCtrl.IsSuccess(webRes.StatusCode))
            {
                // A status of 100 or more is a real HTTP code and becomes the detail, e.g. 401
                // gives 5013/401. Lower values are WebExceptionStatus numbers, such as 14 for a
                // timeout, and are reported as 2018 (device not responding).
                return MakeDllRetCode(DLL_ERR_GETINFO, (100 <= webRes.StatusCode) ? webRes.StatusCode : DLL_ERR_DEVICE_RESTARTING);
            }
            // A new object is filled first, so the caller's getInfo is replaced only when parsing
            // succeeds and stays untouched on any failure.
            StGetInfo info = new StGetInfo();
            info.name = SaCamStdafx2.get_Item_ss2(webRes.ResponseString, "ModelName=");
            info.ver = SaCamStdafx2.get_Item_ss2(webRes.ResponseString, "FirmVersion=");
            info.drvVer = SaCamStdafx2.get_Item_ss2(webRes.ResponseString, "DriverVersion=");
            // Model name and firmware version are required, while a missing driver version is
            // accepted and stays null.
            if (null == info.name || null == info.ver)
            {
                // Detail 5014 is returned when the device did reply but the reply lacked the model
                // name or the firmware version.
                return MakeDllRetCode(DLL_ERR_GETINFO, 5014);
            }
            getInfo = info;
            return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
        }

        /// <summary>
        /// この機器にモデル名とバージョンを問い合わせる
        /// </summary>
        public int GetInfo(IPAddress ipAddr, int nHttpPortNo, string strUserName, string strPassword, string modelName, ref StGetInfo getInfo)
        {
            // Uses this instance's DeviceType and plain HTTP.
            return GetInfo(DeviceType, ipAddr, nHttpPortNo, strUserName, strPassword, modelName, ref getInfo, false);
        }

        /// <summary>
        /// 機器にモデル名とバージョンを問い合わせる(タイムアウトとリトライを指定)
        /// </summary>
        /// <param name="nTimeout">タイムアウト(ms)</param>
        /// <param name="nRetryCnt">リトライ回数</param>
        /// <param name="nRetryInterval">リトライ間隔(ms)</param>
        public int GetInfo(SystemAdmin.eSaDeviceKinds deviceKind, IPAddress ipAddr, int nHttpPortNo, string strUserName, string strPassword, int nTimeout, int nRetryCnt, int nRetryInterval, string modelName, ref StGetInfo getInfo)
        {
            // Unlike CreateHttpCtrl, this passes the caller's nTimeout to the constructor instead
            // of applying HttpSendTimeout and HttpRecvTimeout, and sets retries explicitly;
            // deviceKind and modelName are not used.
            ProtocolHttp httpCtrl = new ProtocolHttp(ipAddr, nHttpPortNo, strUserName, strPassword, nTimeout);
            httpCtrl.RetryCnt = nRetryCnt;
            httpCtrl.RetryInterval = nRetryInterval;
            return GetInfo(httpCtrl, false, ref getInfo);
        }

        /// <summary>
        /// 同じ種類のファームウェアを使う機種か
        /// </summary>
        public static bool IsFriendFirmwareType(SystemAdmin.eSaDeviceKinds deviceKind, int nModelNo1, int nModelNo2)
        {
            // Compares the model numbers only; deviceKind does not affect the result.
            return nModelNo1 == nModelNo2;
        }

        /// <summary>
        /// バージョンが同じか(前後の空白と大文字小文字は区別しない)
        /// </summary>
        public bool IsSameVersion(string strVersion1, string strVersion2)
        {
            // A null on either side is never a match, even when both are null.
            if (null == strVersion1 || null == strVersion2)
            {
                return false;
            }
            // Example: " V1.20 " and "v1.20" match after trimming under an ordinal
            // case-insensitive comparison, but "1.2" and "1.20" do not.
            return string.Equals(strVersion1.Trim(), strVersion2.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// ファームウェア送信のタイムアウトをファイルの大きさから計算する(10KB/sで送れる時間+60秒)
        /// </summary>
        /// <param name="strFilePath">送信するファイル</param>
        /// <returns>タイムアウト(ms)</returns>
        public int CalculateVersionUpSendTimeout(string strFilePath)
        {
            // FileInfo.Length throws FileNotFoundException for a missing file, so the caller must
            // pass an existing path.
            long lLength = new FileInfo(strFilePath).Length;
            // Example: a 10 MB file of 10485760 bytes gives 60000 + 10485760 × 1000 / 10240 =
            // 60000 + 1024000 = 1084000 ms. The long arithmetic and Math.Min cap very large files
            // at int.MaxValue instead of overflowing the cast.
            return (int)Math.Min(int.MaxValue, 60000L + lLength * 1000L / 10240L);
        }

        /// <summary>
        /// 応答テキストのキーの後ろから行末までの値
        /// </summary>
        /// <returns>値(キーが無ければnull)</returns>
        public string GetKeywordString(string key, string text)
        {
            // The argument order is reversed relative to the helper, which takes the text first
            // and the key second.
            return SaCamStdafx2.get_Item_ss2(text, key);
        }

        /// <summary>
        /// 管理者登録CGI(reg_admin)の応答の "result=" の値
        /// </summary>
        /// <returns>0: 受け付けた、3: 未登録、解釈できないときは-1</returns>
        public int AnalyzeUserAuth(string strResponse)
        {
            int nResult;
            string strValue = SaCamStdafx2.get_Item_ss2(strResponse, "result=");
            // Returns -1 when the key is absent or when its trimmed value is not an integer;
            // "result= 3" yields 3 and "result=ok" yields -1.
            return (null != strValue && int.TryParse(strValue.Trim(), out nResult)) ? nResult : -1;
        }

        /// <summary>
        /// 設定値を機器に送る値にする
        /// </summary>
        protected virtual string ConvertDevicePropertyToDeviceValue(int nKind, string strValue)
        {
            // The base passes the string through unchanged and ignores nKind.
            return strValue;
        }

        /// <summary>
        /// 設定値を機器に送る値にする
        /// </summary>
        protected virtual string ConvertDevicePropertyToDeviceValue(int nKind, int nValue)
        {
            // The base ignores nKind and writes the number in decimal.
            return nValue.ToString();
        }

        /// <summary>
        /// CGIパラメータを "&amp;" でつなぐ
        /// </summary>
        public static string CombainCGIParms(List<string> cgiParms)
        {
            // No escaping is done: {"a=1", "b=2"} gives "a=1&b=2", and an empty list gives an
            // empty string.
            return string.Join("&", cgiParms);
        }

        /// <summary>
        /// 2つの時刻(例 2024-01-02T03:04:05.678Z)の差(秒)
        /// </summary>
        /// <returns>end - start の秒数(どちらかを解釈できなければ0)</returns>
        public static double GetTimeSpan(string start, string end)
        {
            DateTime dtStart;
            DateTime dtEnd;
            // Both strings are parsed with the invariant culture, and RoundtripKind keeps a
            // trailing Z as UTC, so the two instants are compared in the same kind.
            if (false == DateTime.TryParse(start, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out dtStart)
                || false == DateTime.TryParse(end, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out dtEnd))
            {
                // A parse failure on either side returns 0, the same value that two equal times
                // give.
                return 0;
            }
            // Dividing ticks by TicksPerSecond (10,000,000) keeps fractional seconds;
            // 03:04:05.678Z to 03:04:07.178Z gives 1.5, and an end before the start gives a
            // negative value.
            return (dtEnd - dtStart).Ticks / (double)TimeSpan.TicksPerSecond;
        }

        /// <summary>
        /// 機器をまたいだ排他を取る(bLock: 真)、放す(偽)
        /// </summary>
        protected void Lock(LockKids kind, bool bLock)
        {
            // Wait blocks the calling thread until the single-slot semaphore for this kind is
            // free, so at most one holder exists across all instances.
            if (bLock)
            {
                s_Locks[(int)kind].Wait();
                // The flag records that this instance took a lock, so a release request from an
                // instance that never locked does nothing.
                m_LockExecutiveParallel = true;
            }
            else if (m_LockExecutiveParallel)
            {
                // The flag is cleared before Release so a repeated release request becomes a no-op
                // instead of raising the semaphore past its maximum of one, which would throw
                // SemaphoreFullException.
                m_LockExecutiveParallel = false;
                s_Locks[(int)kind].Release();
            }
        }

        #endregion

        #region 機器ごとに上書きする処理

        /// <summary>
        /// 設定をアップロードする
        /// </summary>
        public virtual int UploadProperty(IPAddress iPAddr, int httpPortNo, int ftpPortNo, string userName, string password, string uploadFileName, string modelName, ref StGetInfo getInfo)
        {
            // The unsupported operations here all return 5005/5008, so GetDllErrDetail gives 5008
            // and callers can tell missing support apart from a device error.
            return MakeDllRetCode(DLL_ERR_UNSUPPORT_CLASS, DLL_ERR_UNSUPPORT);
        }

        /// <summary>
        /// 設定をアップロードする(HTTPS指定)
        /// </summary>
        public virtual int UploadProperty(IPAddress ipAddr, int httpPortNo, int ftpPortNo, string userName, string password, string uploadFileName, string modelName, ref StGetInfo getInfo, bool bHttps)
        {
            return MakeDllRetCode(DLL_ERR_UNSUPPORT_CLASS, DLL_ERR_UNSUPPORT);
        }

        /// <summary>
        /// 言語ファイルをアップロードする
        /// </summary>
        public virtual int UploadPropertyLanguage(IPAddress ipAddr, int httpPortNo, int ftpPortNo, string userName, string password, string uploadFileName, string modelName, ref StGetInfo getInfo, bool bHttps)
        {
            return MakeDllRetCode(DLL_ERR_UNSUPPORT_CLASS, DLL_ERR_UNSUPPORT);
        }

        /// <summary>
        /// 設定をダウンロードする(HTTPS指定)
        /// </summary>
        public virtual int DownloadProperty(IPAddress iPAddr, int httpPortNo, int ftpPortNo, string userName, string password, string rootSavePath, string modelName, ref string fileName, ref StGetInfo getInfo, bool bHttps, int httpsPortNo)
        {
            return MakeDllRetCode(DLL_ERR_UNSUPPORT_CLASS, DLL_ERR_UNSUPPORT);
        }

        /// <summary>
        /// シーン設定をダウンロードする
        /// </summary>
        public virtual int DownloadSceneProperty(IPAddress iPAddr, int httpPortNo, int ftpPortNo, string userName, string password, string rootSavePath, string modelName, ref string fileName, ref StGetInfo getInfo, bool bHttps, int httpsPortNo)
        {
            return MakeDllRetCode(DLL_ERR_UNSUPPORT_CLASS, DLL_ERR_UNSUPPORT);
        }

        /// <summary>
        /// カメラ画像を取得して保存する
        /// </summary>
        public virtual int GetSnapshotCameraImage(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, string rootSavePath, ref StGetInfo getInfo, bool bHttps)
        {
            return MakeDllRetCode(DLL_ERR_UNSUPPORT_CLASS, DLL_ERR_UNSUPPORT);
        }

        /// <summary>
        /// 設定をダウンロードする
        /// </summary>
        public virtual int DownloadProperty(IPAddress iPAddr, int httpPortNo, int ftpPortNo, string userName, string password, string rootSavePath, string modelName, ref string fileName, ref StGetInfo getInfo)
        {
            return MakeDllRetCode(DLL_ERR_UNSUPPORT_CLASS, DLL_ERR_UNSUPPORT);
        }

        /// <summary>
        /// ログ取得情報(m_LogInfoList)のログをダウンロードする
        /// </summary>
        /// <remarks>
        /// 保存先は savePath\CreateSaveLogFolderName(機種名, IPアドレス, バージョン)\LogSaveRootFolder(スキーム)。
        /// FTPのログは ftp://アドレス:ポート/ドライブ名(":"なし)/フォルダ を機器のアカウントで取得し、
        /// LogInfoFtp.SaveFolderName のフォルダに保存する。
        /// </remarks>
        /// <returns>処理結果コード(HTTPは各ログのエラー分類/HTTPステータス、FTPは5021/FTP応答コード)</returns>
        public virtual int DownloadLog(IPAddress iPAddr, int httpPortNo, int ftpPortNo, int telnetPortNo, string userName, string password, string savePath, string modelName, ref StGetInfo getInfo, bool bHttps)
        {
            int nRetCode;
            // The device is queried only when the caller passed null; a supplied getInfo is used
            // as is, and its name and version name the folder.
            if (null == getInfo)
            {
                nRetCode = GetInfo(DeviceType, iPAddr, httpPortNo, userName, password, modelName, ref getInfo, bHttps);
                // A failed query returns its code before any folder path is built.
                if (false == IsSuccess(nRetCode))
                {
                    return nRetCode;
                }
            }
            // The folder name reads getInfo.name and getInfo.ver; a successful GetInfo always sets
            // both.
            string strLogRootPath = Path.Combine(savePath, CreateSaveLogFolderName(getInfo.name, iPAddr, getInfo.ver));
            try
            {
                // Entries are processed in list order, and the first AdminConsoleException ends
                // the loop, so later logs are not fetched while files already saved stay on disk.
                foreach (DeviceLogInfo logInfo in m_LogInfoList)
                {
                    // Each scheme gets its own subfolder named by the enum text, such as Http or
                    // Ftp.
                    string strSaveFolder = Path.Combine(strLogRootPath, LogSaveRootFolder(logInfo.UriScheme));
                    // Telnet entries match neither branch and are skipped; telnetPortNo is not
                    // used.
                    if (UriSchemes.Http == logInfo.UriScheme)
                    {
                        // An Http entry must be a LogInfoHttp instance, otherwise the cast throws
                        // InvalidCastException, which the catch below does not handle.
                        DownloadHttpLog(iPAddr, httpPortNo, userName, password, (LogInfoHttp)logInfo, strSaveFolder, bHttps);
                    }
                    else if (UriSchemes.Ftp == logInfo.UriScheme)
                    {
                        LogInfoFtp ftpLogInfo = (LogInfoFtp)logInfo;
                        // A null SaveFolderName saves the FTP files directly in the Ftp subfolder.
                        string strFolderName = (null != ftpLogInfo.SaveFolderName) ? ftpLogInfo.SaveFolderName : string.Empty;
                        DownloadFtpLog(iPAddr, ftpPortNo, userName, password, ftpLogInfo, Path.Combine(strSaveFolder, strFolderName));
                    }
                }
                // Success is reported only when every entry finished without throwing.
                nRetCode = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
            }
            catch (AdminConsoleException ex)
            {
                // The exception is written to the application log and its carried result code
                // becomes the return value; exceptions of other types propagate to the caller.
                WriteAppLog(ex);
                nRetCode = ex.ErrorCode;
            }
            return nRetCode;
        }

        /// <summary>
        /// HTTPのログ1件(固定、またはページ範囲)を取得して保存する
        /// </summary>
        private void DownloadHttpLog(IPAddress iPAddr, int httpPortNo, string userName, string password, LogInfoHttp logInfo, string strSaveFolder, bool bHttps)
        {
            ProtocolHttp httpCtrl = CreateHttpCtrl(iPAddr, httpPortNo, userName, password);
            FileCtrl fileCtrl = new FileCtrl();
            // For Range1, pages run from RangeFrom to RangeTo - 1, so 0 and 3 give pages 0, 1 and
            // 2; any other CGI type runs once with page 0.
            bool bRange = LogInfoHttp.CGITypes.Range1 == logInfo.CGIType;
            int nLast = bRange ? logInfo.RangeTo - 1 : 0;
            for (int nPage = bRange ? logInfo.RangeFrom : 0; nPage <= nLast; nPage++)
            {
                // CGIText is a format string whose {0} receives the page number, and SaveFileName
                // below is formatted the same way so each page gets its own file.
                WebResult webRes = httpCtrl.HttpGet(string.Format(logInfo.CGIText, nPage), logInfo.CGIResponseType, bHttps);
                // A per-log CheckCGIResult decides between Ok, Error, EmptyContents and EndRange;
                // without one, the status alone picks Ok or Error.
                LogInfoHttp.CGIResults result = (null != logInfo.CheckCGIResult) ? logInfo.CheckCGIResult(httpCtrl, webRes)
                    : (httpCtrl.IsSuccess(webRes.StatusCode) ? LogInfoHttp.CGIResults.Ok : LogInfoHttp.CGIResults.Error);
                if (LogInfoHttp.CGIResults.Error == result)
                {
                    // The detail is the raw StatusCode, so a network failure shows up as its
                    // WebExceptionStatus number here (e.g. 14), unlike GetInfo, which maps those
                    // values to 2018.
                    throw new AdminConsoleException(MakeDllRetCode((int)logInfo.ErrorClass, webRes.StatusCode));
                }
                string strSavePath = Path.Combine(strSaveFolder, string.Format(logInfo.SaveFileName, nPage));
                // The byte body is preferred; otherwise the text body is saved, and null text is
                // saved as an empty string.
                int nRet = (null != webRes.ResponseByteArray) ? fileCtrl.Save(webRes.ResponseByteArray, strSavePath)
                                                              : fileCtrl.Save((null != webRes.ResponseString) ? webRes.ResponseString : string.Empty, strSavePath);
                if (false == FileCtrl.IsSuccess(nRet))
                {
                    // A save failure keeps the log's error class but takes its detail from
                    // FileCtrl.
                    throw new AdminConsoleException(MakeDllRetCode((int)logInfo.ErrorClass, FileCtrl.GetDllErrDetail(nRet)));
                }
                // The page that signals empty contents or the end of the range is still saved
                // before the loop stops.
                if (LogInfoHttp.CGIResults.EmptyContents == result || LogInfoHttp.CGIResults.EndRange == result)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// FTPのログ(フォルダ内のファイル、または1ファイル)を取得して保存する
        /// </summary>
        private void DownloadFtpLog(IPAddress iPAddr, int ftpPortNo, string userName, string password, LogInfoFtp logInfo, string strSaveFolder)
        {
            string strFolderUri = string.Format("ftp://{0}:{1}/{2}/{3}", ConvertIp.ToString(iPAddr.GetAddressBytes()), ftpPortNo,
                                                logInfo.DriveName.TrimEnd(':'), ("." == logInfo.FolderName) ? string.Empty : logInfo.FolderName + "/");
            List<string> fileNames = new List<string>();
            if (LogInfoFtp.UnitTypes.File == logInfo.UnitType)
            {
                // A leading "./" is removed so the name can be appended to the folder URI and also
                // used as the local file name.
                fileNames.Add(logInfo.FileName.StartsWith("./") ? logInfo.FileName.Substring(2) : logInfo.FileName);
            }
            else
            {
                // 詳細一覧で "d" から始まる行はフォルダなので取得しない
                List<string> folderLines = new List<string>();
                // Two listings are needed: the detailed one shows which entries are folders, and
                // the plain one gives the bare names to download.
                foreach (string strLine in ReadFtpLines(strFolderUri, WebRequestMethods.Ftp.ListDirectoryDetails, userName, password))
                {
                    if (strLine.StartsWith("d"))
                    {
                        folderLines.Add(strLine);
                    }
                }
                foreach (string strLine in ReadFtpLines(strFolderUri, WebRequestMethods.Ftp.ListDirectory, userName, password))
                {
                    // GetFileName strips any path the server puts in front of names in the plain
                    // listing.
                    string strFileName = Path.GetFileName(strLine);
                    bool bFolder = false;
                    foreach (string strFolderLine in folderLines)
                    {
                        // A name counts as a folder when some detailed "d" line ends with a space
                        // plus that name; for a line ending " logs", the entry logs is skipped.
                        if (strFolderLine.EndsWith(" " + strFileName))
                        {
                            bFolder = true;
                            break;
                        }
                    }
                    if (false == bFolder)
                    {
                        fileNames.Add(strFileName);
                    }
                }
            }
            // The folder is created even when nothing is to be downloaded; CreateDirectory does
            // nothing if it already exists.
            Directory.CreateDirectory(strSaveFolder);
            foreach (string strFileName in fileNames)
            {
                // Each file is fetched in full by FtpResponse and then copied to a local file of
                // the same name, and File.Create overwrites an existing one.
                using (Stream stream = FtpResponse(strFolderUri + strFileName, WebRequestMethods.Ftp.DownloadFile, userName, password))
                using (FileStream file = File.Create(Path.Combine(strSaveFolder, strFileName)))
                {
                    stream.CopyTo(file);
                }
            }
        }

        /// <summary>
        /// FTP要求の応答本文の空でない行
        /// </summary>
        private static List<string> ReadFtpLines(string strUri, string strMethod, string userName, string password)
        {
            List<string> lines = new List<string>();
            // Empty lines are dropped, so a blank listing yields an empty list rather than one
            // empty name.
            using (StreamReader reader = new StreamReader(FtpResponse(strUri, strMethod, userName, password)))
            {
                string strLine;
                while (null != (strLine = reader.ReadLine()))
                {
                    if (0 < strLine.Length)
                    {
                        lines.Add(strLine);
                    }
                }
            }
            return lines;
        }

        /// <summary>
        /// FTP要求の応答本文(失敗は5021/FTP応答コードの例外)
        /// </summary>
        private static Stream FtpResponse(string strUri, string strMethod, string userName, string password)
        {
            try
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(strUri);
                request.Method = strMethod;
                request.Credentials = new NetworkCredential(userName, password);
                // Passive mode has the client open the data connection, and KeepAlive false closes
                // the control connection after each request.
                request.UsePassive = true;
                request.KeepAlive = false;
                // The FTP timeout reuses the static HTTP receive timeout, which is 30000 ms unless
                // changed.
                request.Timeout = HttpRecvTimeout;
                // The whole body is buffered in memory so the FTP response can be closed here; the
                // caller receives a stream it must dispose.
                MemoryStream ms = new MemoryStream();
                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    stream.CopyTo(ms);
                }
                // Rewinding is required because CopyTo left the position at the end of the buffer.
                ms.Position = 0;
                return ms;
            }
            catch (WebException ex)
            {
                // When the server replied, its FTP status code becomes the detail, e.g. 5021/550.
                // Otherwise the WebExceptionStatus value is used, e.g. 5021/2 for a connect
                // failure.
                FtpWebResponse response = ex.Response as FtpWebResponse;
                throw new AdminConsoleException(MakeDllRetCode(DLL_ERR_FTP_LOG, (null != response) ? (int)response.StatusCode : (int)ex.Status));
            }
        }

        /// <summary>
        /// 機器を再起動する
        /// </summary>
        public virtual int Reboot(IPAddress iPAddr, int httpPortNo, string userName, string password)
        {
            return MakeDllRetCode(DLL_ERR_UNSUPPORT_CLASS, DLL_ERR_UNSUPPORT);
        }

        /// <summary>
        /// 再起動の完了を待つ(基底は待たない)
        /// </summary>
        protected virtual int WaitForReboot()
        {
            // The base reports success (5000/5000) immediately without waiting.
            return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
        }

        /// <summary>
        /// 設定データファイル操作を作る
        /// </summary>
        protected virtual DataFileCtrl CreateDataFileControl()
        {
            return new DataFileCtrl();
        }

        /// <summary>
        /// ログ取得情報を作る(基底は登録しない)
        /// </summary>
        protected virtual void CreateLogInformation()
        {
        }

        /// <summary>
        /// CGI名を作る(基底は登録しない)
        /// </summary>
        protected virtual void CreateCgiNameTable()
        {
        }

        /// <summary>
        /// CGIパラメータ名を作る(基底は登録しない)
        /// </summary>
        protected virtual void CreateCgiParameterNameTable()
        {
        }

        #endregion

        #region ログ

        /// <summary>
        /// ログを保存するフォルダ名("モデル名_IPアドレス_vバージョン"、ファイル名に使えない文字は"_")
        /// </summary>
        public string CreateSaveLogFolderName(string name, IPAddress ipAddr, string ver)
        {
            // A null name or version formats as an empty part, so the result can look like
            // "_address_v".
            string strName = string.Format("{0}_{1}_v{2}", name, ConvertIp.ToString(ipAddr.GetAddressBytes()), ver);
            // Every character that Path reports as invalid in a file name is replaced; a version
            // such as 1.2/3 becomes 1.2_3.
            foreach (char cInvalid in Path.GetInvalidFileNameChars())
            {
                strName = strName.Replace(cInvalid, '_');
            }
            return strName;
        }

        /// <summary>
        /// 取得方法ごとのログ保存フォルダ名
        /// </summary>
        public string LogSaveRootFolder(UriSchemes uriScheme)
        {
            // The folder is named after the enum member, such as Http, Ftp or Telnet.
            return uriScheme.ToString();
        }

        /// <summary>
        /// 例外をアプリケーションログに書く
        /// </summary>
        protected void WriteAppLog(Exception ex)
        {
            // Writes the full exception text, including the stack trace, through the shared
            // application log.
            SharedInstance.AppLog.Write(ex.ToString());
        }

        #endregion
    }
}
