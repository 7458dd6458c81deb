/*
 * Drives a recorder through HTTP GET requests to its CGI pages: login, logout and firmware version
 * queries, plus a firmware file type check and the string encryption used at login. Login first
 * fetches a page holding a key and encrypts the user name and password against that key. It then
 * sends them to the login CGI and cuts a UID out of the reply. That UID is what Logout later sends
 * to logout.cgi. Overloads that take an InfoIpAddr or an int address convert it to an IPAddress
 * and delegate to the IPAddress forms. Each call builds its own ProtocolHttp and returns a code
 * combined by MakeDllRetCode; the firmware queries defer parsing to virtual methods that fail
 * here.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    /// <summary> 記録装置通信制御クラス </summary>
    public class SARecControl : DeviceCtrl, IDisposable
    {
        /// <summary> ND4V フ?イルタイフ?判定用 </summary>
        static byte[] FILETYPE_ND4V = { 0x4E, 0x44, 0x34, 0x56 }; // 固定 'N','D','4','V'

        /// <summary>対象装置機器タイプ</summary>
        public override SystemAdmin.eSaDeviceKinds DeviceType { get {return SystemAdmin.eSaDeviceKinds.Recorder;} }

        /// <summary>現在のファームウェアバージョン取得CGI</summary>
        public virtual string CGIGetCurrentDetailFirmwareVersion
        {
            // Both GetCurrentFirmwareSystemVersion request overloads fetch this path, and because
            // it is virtual, a derived recorder class can point them elsewhere.
            get { return "/cgi-bin/update.cgi?STATE=CHECK"; }
        }

        /// <summary>サーバ受付ポートを指定してログインを実行します</summary>
        /// <param name="InfoIpAddr">IPアドレス情報</param>
        /// <param name="strUserName">送信するユーザー名</param>
        /// <param name="strPassword">送信するパスワード</param>
        /// <param name="strUID">UID(入力が空のとき、取得したUIDで入力値は書き換えられます)</param>
        /// <returns>実行結果</returns>
        public int Login(InfoIpAddr InfoIpAddr, string strUserName, 
                          string strPassword, ref string strUID)
        {
            // Both strUID and InfoIpAddr must be non-null; otherwise the method returns
            // MakeDllRetCode(7008, 5001) without touching the network.
            if ((null != strUID) && (null != InfoIpAddr))
            {
                // 受け取ってるIPv4アドレスはオブジェクト内部のオクテットGrp変数で作成します。
                IPAddress ipAddr = new IPAddress( Network.IntIPv4AddrToByteArry(InfoIpAddr.IpAddr) );
                // This overload always uses plain HTTP.
                return Login(ipAddr, InfoIpAddr.HttpPortNo, strUserName, strPassword, ref strUID, false);
            }
            else
            {
                return MakeDllRetCode(7008, 5001);
            }
        }

        /// <summary>サーバ受付ポートを指定してログインを実行します</summary>
        /// <param name="iPAddr">記録装置のIPアドレス</param>
        /// <param name="nHttpPortNo">記録装置のポート番号</param>
        /// <param name="strUserName">送信するユーザー名</param>
        /// <param name="strPassword">送信するパスワード</param>
        /// <param name="strUID">UID(入力が空のとき、取得したUIDが格納されます)</param>
        /// <param name="bHttps">Http(false)</param>
        /// <returns>実行結果</returns>
        public int Login(IPAddress iPAddr, int nHttpPortNo,
                          string strUserName, string strPassword, ref string strUID, bool bHttps)
        {
            int nRet;

            // Each login builds its own ProtocolHttp, so no connection or session state is kept
            // between calls.
            ProtocolHttp HttpCtrl = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
            if (bHttps)
            {
                // For HTTPS the host is given to ProtocolHttp as the address bytes converted to a
                // string.
                HttpCtrl.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
            }
            HttpCtrl.TimeoutSend = HttpSendTimeout;// 固定値
            HttpCtrl.TimeoutRecv = HttpRecvTimeout;// 固定値

            // URLのリソース文字列と並び順を変えないで下さい
            string Resource;
            int nHttpStateResult;
            string strResult;
            // The TEMP value sent with each request is (current millisecond + a random 0..9999 +
            // managed thread id) mod 10000. For example, millisecond 500, random 9800 and thread 3
            // give 10303, and 10303 - (10303/10000)*10000 = 303, sent as "303". Consecutive
            // request URLs therefore usually differ.
            Random random = new Random();
            DateTime NowTime = DateTime.Now;
            int nRandome = random.Next(10000)+Thread.CurrentThread.ManagedThreadId;
            int ms = NowTime.Millisecond + nRandome;
            int nUnixMs = ms - (ms/10000)*10000;
            string strUnixTime = nUnixMs.ToString();
#region 20130702 ログインセキュリティ対応（キー取得・暗号化処理）
            // Both outputs are reset before the GET, so stale values from an earlier request
            // cannot be parsed.
            nHttpStateResult = -1;
            strResult = null;
            // キーの取得
            Resource = string.Format("/cgi-bin/start.cgi?UID=-1&TEMP={0:s}",
                                strUnixTime);
            // The first request calls start.cgi with UID=-1, and its reply page carries the strKey
            // value.
            nRet = HttpCtrl.HttpGet(Resource, ref nHttpStateResult, ref strResult);
            if (!HttpCtrl.IsSuccess(nRet))
            {
                // A failure to reach start.cgi is reported with group 6000, unlike the later login
                // steps, which use 6001.
                return MakeDllRetCode(6000, nRet);
            }

            // HTML解析
            int nRetCode;
            string key;
            string strTmp;
            string encryptedUserName;
            string encryptedPassword;

            // strKeyの値取得
            nRetCode = strResult.IndexOf("strKey = \"");
            // When the marker is absent, the whole encrypted-login step is skipped and the UID is
            // read straight from the start.cgi reply below.
            if (0 <= nRetCode)
            {
                strTmp = strResult.Substring(nRetCode);
                nRetCode = strTmp.IndexOf("\"");
                strTmp = strTmp.Substring(nRetCode + 1);
                nRetCode = strTmp.IndexOf("\"");
                key = strTmp.Substring(0, nRetCode);

                // 暗号化できるのは32文字まで
                if (32 < strUserName.Length || 32 < strPassword.Length)
                {
                    return MakeDllRetCode(6001, 5001);
                }

                //ユーザと一致するパスワードを暗号化
                encryptedUserName = LoginEncryption(key, strUserName);
                // Both values are encrypted with the same key, and each comes back as 64 hex
                // characters.
                encryptedPassword = LoginEncryption(key, strPassword);

                // A new TEMP value is made for the second request in the same way as for the
                // first.
                NowTime = DateTime.Now;
                random = new Random();
                nRandome = random.Next(10000)+Thread.CurrentThread.ManagedThreadId;
                ms = NowTime.Millisecond + nRandome;
                nUnixMs = ms - (ms/10000)*10000;
                strUnixTime = nUnixMs.ToString();

                // リクエスト文字列を作る
                Resource = string.Format(
                    "/cgi-bin/ulogin.cgi?USER={0:s}&PASS={1:s}&KEY={2:s}&TEMP={3:s}",
                    encryptedUserName, encryptedPassword, key, strUnixTime);

                // log-in
                nRet = HttpCtrl.HttpGet(Resource, ref nHttpStateResult, ref strResult);
                if (!HttpCtrl.IsSuccess(nRet))
                {
                    // log-in失敗(URL不正)
                    SharedInstance.AppLog.Write(String.Format("Err: Uri={0:s}{1:s} HttpState={2:d}",
                                                              HttpCtrl.UriText, "/cgi-bin/ulogin.cgi", nRet));
                    return MakeDllRetCode(6001, nRet);
                }

                //ユーザー名・パスワードが間違っていた場合は失敗
                string strCheckError = strResult.ToUpper();
                if (0 <= strCheckError.IndexOf("LOGIN ERROR"))
                {
                    return MakeDllRetCode(6001, 401);
                }
            }
#endregion

#region 20130702 ログインセキュリティ対応（強度UP）
            string uid;
            string checkKey;
            int nStart;
            int nEnd;

            checkKey = "UID=";
            // The UID is the text between "UID=" and the next "&HTML". For
            // "...UID=12345&HTML=...", the start is nStart+4 and the length is nEnd - nStart - 4,
            // giving "12345". If either marker is missing, the result is 6001/5004.
            nStart = strResult.IndexOf(checkKey);
            if (0 > nStart)
            {
                return MakeDllRetCode(6001, 5004);
            }
            // The search for "&HTML" starts after "UID=", so an "&HTML" that comes earlier in the
            // reply is ignored.
            nEnd = strResult.IndexOf("&HTML", (checkKey.Length + nStart));
            if (0 > nEnd)
            {
                return MakeDllRetCode(6001, 5004);
            }
            uid = strResult.Substring((checkKey.Length + nStart), (nEnd - nStart - checkKey.Length));

            // strUID is overwritten on success whatever it held before; on every failure path it
            // is left unchanged.
            strUID = uid;
#endregion

            return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
        }

        /// <summary>サーバ受付ポートを指定してログインを実行します</summary>
        /// <param name="iPAddr">記録装置のIPアドレス</param>
        /// <param name="nHttpPortNo">記録装置のポート番号</param>
        /// <param name="strUserName">送信するユーザー名</param>
        /// <param name="strPassword">送信するパスワード</param>
        /// <param name="strUID">UID(入力が空のとき、取得したUIDが格納されます)</param>
        /// <returns>実行結果</returns>
        public int Login(IPAddress iPAddr, int nHttpPortNo,
                          string strUserName, string strPassword, ref string strUID)
        {
            // This overload uses plain HTTP only.
            return Login(iPAddr, nHttpPortNo, strUserName, strPassword, ref strUID, false);
        }

        /// <summary>サーバ受付ポートを指定してログインを実行します</summary>
        /// <param name="nIPv4Addr">記録装置のIPアドレス</param>
        /// <param name="nHttpPortNo">記録装置のポート番号</param>
        /// <param name="strUserName">送信するユーザー名</param>
        /// <param name="strPassword">送信するパスワード</param>
        /// <param name="strUID">UID(入力が空のとき、取得したUIDが格納されます)</param>
        /// <returns>実行結果</returns>
        public int Login(int nIPv4Addr, int nHttpPortNo,
                          string strUserName, string strPassword, ref string strUID)
        {
            // 受け取ってるIPv4アドレスはオブジェクト内部のオクテットGrp変数で作成します。
            IPAddress ipAddr = new IPAddress( Network.IntIPv4AddrToByteArry(nIPv4Addr) );
            // The int address is unpacked into bytes before delegating over plain HTTP.
            return Login(ipAddr, nHttpPortNo, strUserName, strPassword, ref strUID, false);
        }


        /// <summary>サーバ受付ポートを指定してログインを実行します</summary>
        /// <param name="iPAddr">記録装置のIPアドレス</param>
        /// <param name="nHttpPortNo">記録装置のポート番号</param>
        /// <param name="strUserName">送信するユーザー名</param>
        /// <param name="strPassword">送信するパスワード</param>
        /// <param name="strUID">UID(入力が空のとき、取得したUIDが格納されます)</param>
        /// <param name="bHttps">Http(false)</param>
        /// <returns>実行結果</returns>
        public int DLogin(IPAddress iPAddr, int nHttpPortNo,
                          string strUserName, string strPassword, ref string strUID, bool bHttps)
        {
            // DLogin sends one request to dlogin.cgi with UID=-1 and does no key exchange or
            // encryption. The user name and password reach the device only through the
            // ProtocolHttp constructor.
            ProtocolHttp HttpCtrl = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
            if (bHttps)
            {
                HttpCtrl.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
            }
            HttpCtrl.TimeoutSend = HttpSendTimeout;// 固定値
            HttpCtrl.TimeoutRecv = HttpRecvTimeout;// 固定値

            // URLのリソース文字列と並び順を変えないで下さい
            string Resource;
            int nHttpStateResult;
            string strResult;
            Random random = new Random();
            DateTime NowTime = DateTime.Now;
            int nRandome = random.Next(10000)+Thread.CurrentThread.ManagedThreadId;
            int ms = NowTime.Millisecond + nRandome;
            int nUnixMs = ms - (ms/10000)*10000;
            string strUnixTime = nUnixMs.ToString();

            Resource = string.Format("/cgi-bin/dlogin.cgi?UID=-1&TEMP={0:s}",
                                    strUnixTime);
            nHttpStateResult = -1;
            strResult = null;

            // This request carries no user name or password in the query string.
            int nRet = HttpCtrl.HttpGet(Resource, ref nHttpStateResult, ref strResult);
            if (!HttpCtrl.IsSuccess(nRet))
            {
                // log-in失敗(URL不正)
                SharedInstance.AppLog.Write(String.Format("Err: Uri={0:s}{1:s} HttpState={2:d}",
                                                          HttpCtrl.UriText, Resource, nRet));
                return MakeDllRetCode(6001, nRet);
            }

            //ユーザー名・パスワードが間違っていた場合は失敗
            string strCheckError = strResult.ToUpper();
            // The same case-insensitive "LOGIN ERROR" check as in Login turns a delivered reply
            // into a 6001/401 failure.
            if (0 <= strCheckError.IndexOf("LOGIN ERROR"))
            {
                return MakeDllRetCode(6001, 401);
            }

#region 20130702 ログインセキュリティ対応（強度UP）
            string uid;
            string checkKey;
            int nStart;
            int nEnd;

            // The UID is cut out exactly as in Login, with the same 6001/5004 result when "UID="
            // or "&HTML" is missing.
            checkKey = "UID=";
            nStart = strResult.IndexOf(checkKey);
            if (0 > nStart)
            {
                return MakeDllRetCode(6001, 5004);
            }
            nEnd = strResult.IndexOf("&HTML", (checkKey.Length + nStart));
            if (0 > nEnd)
            {
                return MakeDllRetCode(6001, 5004);
            }
            uid = strResult.Substring((checkKey.Length + nStart), (nEnd - nStart - checkKey.Length));

            // As in Login, strUID is replaced only when every step succeeds.
            strUID = uid;
#endregion

            return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
        }


        /// <summary>ログアウトを実行する</summary>
        /// <param name="InfoIpAddr">IPアドレス情報</param>
        /// <param name="strUID">ユーザーID</param>
        /// <returns>実行結果</returns>
        public int Logout(InfoIpAddr InfoIpAddr, string strUID)
        {
            // Only InfoIpAddr is checked here; a null strUID is rejected by the overload called
            // below.
            if (null == InfoIpAddr)
            {
                return MakeDllRetCode(6002, 5001);
            }
            else
            {
                // 受け取ってるIPv4アドレスはオブジェクト内部のオクテットGrp変数で作成します。
                IPAddress ipAddr = new IPAddress( Network.IntIPv4AddrToByteArry(InfoIpAddr.IpAddr) );
                return Logout(ipAddr, InfoIpAddr.HttpPortNo, strUID, false);
            }
        }

        /// <summary>ログアウトを実行する</summary>
        /// <param name="iPAddr">記録装置のIPアドレス</param>
        /// <param name="nHttpPortNo">記録装置のポート番号</param>
        /// <param name="strUID">ユーザーID</param>
        /// <param name="bHttps">Http(false)</param>
        /// <returns>実行結果</returns>
        public int Logout(IPAddress iPAddr, int nHttpPortNo, string strUID, bool bHttps)
        {
            // A null UID returns 7009/5001 before any request is made.
            if (null == strUID)
            {
                return MakeDllRetCode(7009, 5001);
            }

            // No credentials are given to ProtocolHttp; the UID in the query is the only thing
            // identifying the session.
            ProtocolHttp HttpCtrl = new ProtocolHttp(iPAddr, nHttpPortNo);
            if (bHttps)
            {
                HttpCtrl.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
            }
            HttpCtrl.TimeoutSend = HttpSendTimeout;// 固定値
            HttpCtrl.TimeoutRecv = HttpRecvTimeout;// 固定値

            string Resource = string.Format("/cgi-bin/logout.cgi?UID={0:s}",
                                    strUID);
            int nHttpStateResult = -1;
            // The reply body is ignored: success depends only on IsSuccess for the GET, with no
            // "LOGIN ERROR" check.
            string Dummy = null;

            int nRet = HttpCtrl.HttpGet(Resource, ref nHttpStateResult, ref Dummy);
            if (!HttpCtrl.IsSuccess(nRet))
            {
                // log-out失敗(URL不正)
                SharedInstance.AppLog.Write(String.Format("Err: Uri={0:s}{1:s} HttpState={2:d}",
                                                          HttpCtrl.UriText, Resource, nHttpStateResult));
                return MakeDllRetCode(6002, nRet);
            }

            return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
        }

        /// <summary>ログアウトを実行する</summary>
        /// <param name="iPAddr">記録装置のIPアドレス</param>
        /// <param name="nHttpPortNo">記録装置のポート番号</param>
        /// <param name="strUID">ユーザーID</param>
        /// <returns>実行結果</returns>
        public int Logout(IPAddress iPAddr, int nHttpPortNo, string strUID)
        {
            // This overload uses plain HTTP only.
            return Logout(iPAddr, nHttpPortNo, strUID, false);
        }

        /// <summary>ログアウトを実行する</summary>
        /// <param name="nIPv4Addr">記録装置のIPアドレス</param>
        /// <param name="nHttpPortNo">記録装置のポート番号</param>
        /// <param name="strUID">ユーザーID</param>
        /// <param name="bHttps">Http(false)時、Https(true)時にtrue</param>
        /// <returns>実行結果</returns>
        public int Logout(int nIPv4Addr, int nHttpPortNo, string strUID, bool bHttps)
        {
            // 受け取ってるIPv4アドレスはオブジェクト内部のオクテットGrp変数で作成します。
            IPAddress ipAddr = new IPAddress( Network.IntIPv4AddrToByteArry(nIPv4Addr) );
            // The int address is unpacked into bytes, and bHttps is passed through unchanged.
            return Logout(ipAddr, nHttpPortNo, strUID, bHttps);
        }

        /// <summary>ログアウトを実行する</summary>
        /// <param name="nIPv4Addr">記録装置のIPアドレス</param>
        /// <param name="nHttpPortNo">記録装置のポート番号</param>
        /// <param name="strUID">ユーザーID</param>
        /// <returns>実行結果</returns>
        public int Logout(int nIPv4Addr, int nHttpPortNo, string strUID)
        {
            // 受け取ってるIPv4アドレスはオブジェクト内部のオクテットGrp変数で作成します。
            IPAddress ipAddr = new IPAddress( Network.IntIPv4AddrToByteArry(nIPv4Addr) );
            // The int address is unpacked into bytes before delegating over plain HTTP.
            return Logout(ipAddr, nHttpPortNo, strUID, false);
        }


        /// <summary>記録装置のCGIレスポンスからファームウェアバージョンを取得</summary>
        /// <param name="httpCgiResponse">CGIレスポンス内容</param>
        /// <param name="firmwareVersion">解析済みファームウェアバージョン文字列</param>
        /// <param name="hardVersion">解析済みハードウェアバージョン文字列</param>
        /// <returns>解析結果(true:解析ＯＫ,false:解析失敗)</returns>
        protected virtual bool GetCurrentFirmwareSystemVersion(string httpCgiResponse, ref string firmwareVersion, ref string hardVersion)
        {
            // The base parser always fails, so the four-argument request overload returns 5014
            // even after a successful GET unless a derived class overrides this.
            return false;
        }

        /// <summary>記録装置のCGIレスポンスからファームウェアバージョンを取得</summary>
        /// <param name="httpCgiResponse">CGIレスポンス内容</param>
        /// <param name="firmwareVersion">解析済みファームウェアバージョン文字列</param>
        /// <returns>解析結果(true:解析ＯＫ,false:解析失敗)</returns>
        protected virtual bool GetCurrentFirmwareSystemVersion(string httpCgiResponse, ref string firmwareVersion)
        {
            // This also always fails here, so the single-version request overload returns 5014
            // after a successful GET unless it is overridden.
            return false;
        }

        /// <summary>記録装置の現在のファームウェアバージョンを取得する</summary>
        /// <param name="modelName">モデル名称(HD系：Model名称、ND系："")</param>
        /// <param name="ipAddr">記録装置のIPアドレス</param>
        /// <param name="nHttpPortNo">記録装置のポート番号</param>
        /// <param name="strUser">ログインユーザー</param>
        /// <param name="strPass">ログインパスワード</param>
        /// <param name="firmwareVersion">取得したファームウェアバージョン</param>
        /// <param name="hardVersion">取得したハードウェアバージョン</param>
        /// <param name="bHttps">Http(false)時、Https(true)時にtrue</param>
        /// <returns>実行結果</returns>
        public virtual int GetCurrentFirmwareSystemVersion(IPAddress ipAddr, int nHttpPortNo,
                                                           string strUser, string strPass,
                                                           string modelName,
                                                           ref string firmwareVersion,
                                                           ref string hardVersion, bool bHttps)
        {
            // The object comes from DeviceCtrl.CreateHttpCtrl, and no send or receive timeout is
            // set here; retries are set instead.
            ProtocolHttp HttpCtrl = DeviceCtrl.CreateHttpCtrl(ipAddr, nHttpPortNo, strUser, strPass);
            if (bHttps)
            {
                HttpCtrl.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());
            }

            // Two retries, spaced by the 1000 interval that ProtocolHttp applies, are allowed
            // before the GET is reported as failed.
            HttpCtrl.RetryCnt = 2;//リトライ回数
            HttpCtrl.RetryInterval = 1000;//リトライインターバル

            int nHttpState = 0;
            string response = null;
            int nRet = HttpCtrl.HttpGet(CGIGetCurrentDetailFirmwareVersion, ref nHttpState, ref response);
            if (!HttpCtrl.IsSuccess(nRet))
            {
                // "getinfo" is logged as the CGI name whatever CGIGetCurrentDetailFirmwareVersion
                // returns.
                SharedInstance.AppLog.Write(String.Format("CGI Err: Uri:{0:s} cgi:{1:s} httpState:{2:d} httpRes:{3:s} .NetErrText{4:s}",
                                               HttpCtrl.UriText, "getinfo",
                                               nHttpState, response,
                                               HttpCtrl.LastOsError));
                return MakeDllRetCode(DLL_ERR_GETINFO, nRet);
            }

            // A parse failure returns the bare value 5014, not a code built by MakeDllRetCode like
            // the other results.
            if (false == GetCurrentFirmwareSystemVersion(response, ref firmwareVersion, ref hardVersion))
            {
                return 5014;
            }

            return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
        }

        /// <summary>記録装置の現在のファームウェアバージョンを取得する</summary>
        /// <param name="modelName">モデル名称(HD系：Model名称、ND系："")</param>
        /// <param name="ipAddr">記録装置のIPアドレス</param>
        /// <param name="nHttpPortNo">記録装置のポート番号</param>
        /// <param name="strUser">ログインユーザー</param>
        /// <param name="strPass">ログインパスワード</param>
        /// <param name="firmwareVersion">取得したファームウェアバージョン</param>
        /// <param name="bHttps">Http(false)時、Https(true)時にtrue</param>
        /// <returns>実行結果</returns>
        public virtual int GetCurrentFirmwareSystemVersion(IPAddress ipAddr, int nHttpPortNo,
                                                           string strUser, string strPass,
                                                           string modelName, ref string firmwareVersion,
                                                           bool bHttps)
        {
            // This single-version overload repeats the flow above: the same retries, the same
            // error logging and the same 5014 on a parse failure.
            ProtocolHttp HttpCtrl = DeviceCtrl.CreateHttpCtrl(ipAddr, nHttpPortNo, strUser, strPass);
            if (bHttps)
            {
                HttpCtrl.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());
            }

            HttpCtrl.RetryCnt = 2;//リトライ回数
            HttpCtrl.RetryInterval = 1000;//リトライインターバル

            int nHttpState = 0;
            string response = null;
            int nRet = HttpCtrl.HttpGet(CGIGetCurrentDetailFirmwareVersion, ref nHttpState, ref response);
            if (!HttpCtrl.IsSuccess(nRet))
            {
                SharedInstance.AppLog.Write(String.Format("CGI Err: Uri:{0:s} cgi:{1:s} httpState:{2:d} httpRes:{3:s} .NetErrText{4:s}",
                                               HttpCtrl.UriText, "getinfo",
                                               nHttpState, response,
                                               HttpCtrl.LastOsError));
                return MakeDllRetCode(DLL_ERR_GETINFO, nRet);
            }

            // The reply is handed to the two-argument parser, which a derived class must override
            // for this call to succeed.
            if (false == GetCurrentFirmwareSystemVersion(response, ref firmwareVersion))
            {
                return 5014;
            }

            return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
        }

        /// <summary>機器名称取得サポート機種納品かチェックする</summary>
        /// <param name="modelNo">機種名</param>
        /// <returns>判定結果（サポート：true、未サポート：false）</returns>
        protected bool IsModelRecorderHD300Series(SystemAdmin.ModelRecorder modelNo)
        {
            // 機種別処理
            bool bRetCode = false;
            // True only for the six HD3xx models listed; every other value, including the ND
            // models, gives false.
            switch(modelNo)
            {
                case SystemAdmin.ModelRecorder.HD300_04: // HD300-04
                case SystemAdmin.ModelRecorder.HD310_08: // HD310-08
                case SystemAdmin.ModelRecorder.HD310_16: // HD310-16
                case SystemAdmin.ModelRecorder.HD310_24: // HD310-24
                case SystemAdmin.ModelRecorder.HD310_32: // HD310-32
                case SystemAdmin.ModelRecorder.HD310_64: // HD310-64
                {
                    bRetCode = true;
                    break;
                }
            }// 機種別処理

            return bRetCode;
        }

        /// <summary>NDサポート機器モデル判定</summary>
        /// <returns>判定結果</returns>
        protected bool IsModelRecorderND300Series(SystemAdmin.ModelRecorder modelNo)
        {
            bool bRetCode = false;
            // True only for ND400_08 and ND410_08.
            switch (modelNo) 
            {
                case SystemAdmin.ModelRecorder.ND400_08: // ND400-08
                case SystemAdmin.ModelRecorder.ND410_08: // ND410-08
                {
                    bRetCode = true;
                    break;
                }
            }
            return bRetCode;
        }

        /// <summary> ファームファイルのフ?イルタイプを取得する/// </summary>
        /// <param name="filePath">読み込み対象フ?イル</param>
        /// <param name="fileType">0:SAファーム、1:ND4Vファーム</param>
        /// <returns>実行結果</returns>
        private bool GetFirmwareFileType(string filePath, ref int fileType)
        {

            byte[] bFileData = null;
            // fileType is set to 0 first, so it reads 0 on every false return.
            fileType = 0;

            // A null or empty path returns false without opening anything.
            if (string.IsNullOrEmpty(filePath))
            {
                return false;
            }

            try
            {
                // ファイル読込
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    // The whole file is read into memory, although only the first
                    // FILETYPE_ND4V.Length bytes are compared.
                    bFileData = new byte[fs.Length];
                    fs.Read(bFileData, 0, bFileData.Length);
                }

                // ND4Vファームか判定
                fileType = ByteArrayCompare(bFileData, FILETYPE_ND4V, FILETYPE_ND4V.Length) ? 1 : 0;
            }
            catch(Exception)
            {
                // Any exception while opening or reading, such as a missing file or denied access,
                // returns false with fileType still 0.
                return false;
            }

            return true;
        }


        /// <summary>バイト配列の一致判定</summary>
        /// <param name="data1">byte配列１</param>
        /// <param name="data2">byte配列２</param>
        /// <param name="length">比較データ長</param>
        /// <returns>判定結果</returns>
        private bool ByteArrayCompare(byte[] data1, byte[] data2, int length)
        {
            // Null arrays or a negative length give false.
            if (null == data1 || null == data2 || length < 0)
            {
                return false;
            }

            // If either array is shorter than the compared length, the result is false rather than
            // an index error.
            if (data1.Length < length || data2.Length < length)
            {
                return false;
            }

            // A length of 0 compares nothing and returns true.
            bool bResult = true;
            if (0 < length)
            {
                // The loop stops at the first differing byte.
                for (int nIndex = 0; nIndex < length; ++nIndex)
                {
                    if (data1[nIndex] != data2[nIndex])
                    {
                        bResult = false;
                        break;
                    }
                }
            }

            return bResult;
        }

        /// <summary>ログイン用子キー暗号化処理</summary>
        /// <param name="sKey">vault key</param>
        /// <param name="sString">暗号化する文字列</param>
        /// <returns>暗号化した文字列</returns>
        protected string LoginEncryption(string sKey, string sString)
        {
            // Null arguments throw instead of returning an error code; Login passes in a parsed
            // key and the caller's strings after its 32-character check.
            if (null == sKey)
            {
                throw new ArgumentNullException("sKey");
            }
            if (null == sString)
            {
                throw new ArgumentNullException("sString");
            }

            // for save
            const int PASSWD_MAX = 32;
            byte[] bKey;

            // for encrypt
            byte[] bChr = new byte[PASSWD_MAX];
            byte[] bBuf = new byte[PASSWD_MAX];
            byte bTmp;
            byte bKeyChr;

            // 結果出力用
            StringBuilder strResult = new StringBuilder();

            //文字列の変換
            bKey = Encoding.ASCII.GetBytes(sString);

            //バイナリ化されたコードをバイト型配列へコピー
            Array.Copy(bKey, bBuf, bKey.Length);

            //初期化
            bKey.Initialize();

            // ***暗号化アルゴリズム***
            for (int nI = 0; nI < PASSWD_MAX; nI++)
            {
                bTmp = bBuf[nI];

                // The first byte has no earlier output to chain with, so it enters the key loop
                // unchanged.
                if (0 != nI)
                {
                    bTmp = (byte)(bChr[nI - 1] ^ bTmp);
                }

                // With an empty key this loop does not run, and the output is just the chained XOR
                // of the padded buffer.
                for (int nCount = 0; nCount < sKey.Length; nCount++)
                {
                    // vault-leyを一文字ずつ処理
                    bKey = Encoding.ASCII.GetBytes(sKey.Substring(nCount, 1));
                    bKeyChr = bKey[0];

                    bTmp = (byte)((bKeyChr ^ bTmp) - bKeyChr);
                }

                // 結果配列に要素を記録
                bChr[nI] = bTmp;

                // Each byte adds two lowercase hex digits, so the result is always 64 characters.
                strResult.Append(string.Format(
                    "{0:x2}", bChr[nI]));
            }

            return strResult.ToString();
        }

        /// <summary>
        /// 二次処理構造Dispose，Finalize実装
        /// </summary>
        /// <param name="bSwitch">true:Dispose()から呼び出された、false:ファイナライザから呼び出された</param>
        ///<seealso cref="Dispose()"/>
        protected virtual void Dispose(bool bSwitch)
        {
        }

        /// <summary>二次処理構造Disposeを実装</summary>
        public void Dispose()
        {
            // The cleanup runs through the virtual Dispose(true), then finalization is suppressed,
            // so overriding Dispose(bool) is the one place cleanup needs to live.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
