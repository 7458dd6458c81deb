/*
 * Uploads settings to one camera model over its CGI interface, extending CamCtrlSUD638 with fixed
 * firmware-update and reboot waits and an AI-VMD restore path. AISetProperty fills three
 * Kind/InstallID/Version slots and the VMD fields, and UploadPropertyS2 later matches the Kind
 * parsed from an adamAppPref_ file name against those slots, so AISetProperty must run first for
 * such files. UploadPropertyS2 reads the camera's current setdata and decides from its
 * authentication keys, and possibly from the /cgi-bin/reg_user reply, whether to switch user
 * registration on for the upload. It then hands the file either to UpdateAIVMDSetdata or to the
 * base UpdateSetdataS2. UpdateAIVMDSetdata posts a multipart restore request, stores the reply for
 * GetAISetResult, and polls until the camera answers again or about a minute passes. Each request
 * step creates a new ProtocolHttp and stores it in the shared acProt field before using it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Net;
using System.IO;
using System.Diagnostics;
using Ionic.Zip;
using System.Security.Cryptography;

using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
    /// <summary>
    /// CGIインタフェース処理用内部DLL クラス
    /// </summary>
    public class CamCtrlX1551L : CamCtrlSUD638
    {
        public override int ModelNo { get { return 288; } }

        // AI管理用の製品別管理情報
        private string m_AI_Ext_InstallID1;         //製品別管理情報(install-ID)
        /// <summary>
        /// Slots 1 to 3 are parallel: UploadPropertyS2 compares the parsed Kind with Kind1, Kind2
        /// and Kind3 in that order and takes the InstallID with the same number. The first match
        /// wins. A slot left null never matches, because the parsed Kind is never null.
        /// </summary>
        private string m_AI_Ext_InstallID2;
        private string m_AI_Ext_InstallID3;
        private string m_AI_Ext_Version1;           //製品別管理情報(install-Version)
        private string m_AI_Ext_Version2;
        private string m_AI_Ext_Version3;
        private string m_AI_Ext_Kind1;              //製品別管理情報(install-Kind) 
        private string m_AI_Ext_Kind2;
        private string m_AI_Ext_Kind3;
        /// <summary>
        /// Filled by AISetProperty, then replaced with the raw HTTP reply text when an AI-VMD
        /// restore upload succeeds in UpdateAIVMDSetdata.
        /// </summary>
        private string m_AI_VMD_UL_Result;          //VMDクライアントアップロード結果
        private string m_AI_VMD_Fw_Version;         //VMDクライアント導入済みバージョン(VMD)
        private string m_AI_VMD_ModelName;          //VMDクライアント導入済みモデル名(VMD)


        /// <summary>
        /// AI管理用の製品管理情報 (install-ID 設定:カメラ情報のなかのapplicationTypeが一致するもの)
        /// </summary>        
        public string AI_Ext_InstallID1
        {
            get { return m_AI_Ext_InstallID1; }
            set { m_AI_Ext_InstallID1 = value; }
        }

        /// <summary>
        /// AI管理用の製品管理情報 (install-ID 設定:カメラ情報のなかのapplicationTypeが一致するもの)
        /// </summary>        
        public string AI_Ext_InstallID2
        {
            get { return m_AI_Ext_InstallID2; }
            set { m_AI_Ext_InstallID2 = value; }
        }

        /// <summary>
        /// AI管理用の製品管理情報 (install-ID 設定:カメラ情報のなかのapplicationTypeが一致するもの)
        /// </summary>        
        public string AI_Ext_InstallID3
        {
            get { return m_AI_Ext_InstallID3; }
            set { m_AI_Ext_InstallID3 = value; }
        }

        /// <summary>
        /// AI管理用の製品情報 (install-Version 設定:ファイル名のパースから導出)
        /// </summary>        
        public string AI_Ext_Version1
        {
            get { return m_AI_Ext_Version1; }
            set { m_AI_Ext_Version1 = value; }
        }

        /// <summary>
        /// AI管理用の製品情報 (install-Version 設定:ファイル名のパースから導出)
        /// </summary>        
        public string AI_Ext_Version2
        {
            get { return m_AI_Ext_Version2; }
            set { m_AI_Ext_Version2 = value; }
        }

        /// <summary>
        /// AI管理用の製品情報 (install-Version 設定:ファイル名のパースから導出)
        /// </summary>        
        public string AI_Ext_Version3
        {
            get { return m_AI_Ext_Version3; }
            set { m_AI_Ext_Version3 = value; }
        }

        /// <summary>
        /// AI管理用の製品管理情報 (install-Kind 設定:ファイル名のパースから導出)
        /// </summary>        
        public string AI_Ext_Kind1
        {
            get { return m_AI_Ext_Kind1; }
            set { m_AI_Ext_Kind1 = value; }
        }

        /// <summary>
        /// AI管理用の製品管理情報 (install-Kind 設定:ファイル名のパースから導出)
        /// </summary>        
        public string AI_Ext_Kind2
        {
            get { return m_AI_Ext_Kind2; }
            set { m_AI_Ext_Kind2 = value; }
        }

        /// <summary>
        /// AI管理用の製品管理情報 (install-Kind 設定:ファイル名のパースから導出)
        /// </summary>        
        public string AI_Ext_Kind3
        {
            get { return m_AI_Ext_Kind3; }
            set { m_AI_Ext_Kind3 = value; }
        }

        /// <summary>
        /// AI管理用の製品管理情報 (VMDクライアントアップロード結果 deviceSpecific-VMDClientUploadResult)
        /// </summary>        
        public string AI_VMD_UL_Result
        {
            get { return m_AI_VMD_UL_Result; }
            set { m_AI_VMD_UL_Result = value; }
        }

        /// <summary>
        /// VMDクライアント導入済みバージョン(VMD)
        /// </summary>        
        public string AI_VMD_Fw_Version
        {
            get { return m_AI_VMD_Fw_Version; }
            set { m_AI_VMD_Fw_Version = value; }
        }

        /// <summary>
        /// VMDクライアント導入済みモデル名(VMD)
        /// </summary>        
        public string AI_VMD_ModelName
        {
            get { return m_AI_VMD_ModelName; }
            set { m_AI_VMD_ModelName = value; }
        }

        /// <summary>
        /// コンストラクタ 
        /// </summary>
        public CamCtrlX1551L()
            : base()
        {
        }



        #region AI VMD関連のカメラの独自プロパティ


        /// <summary>
        /// AI管理用に独自に取得したカメラプロパティを格納する
        /// </summary>
        /// <param name="aiPropData">AI管理用プロパティ</param>
        public override void AISetProperty(AIPropertyData aiPropData)
        {
            // 製品別管理情報(ID:必須)
            m_AI_Ext_InstallID1 = aiPropData.AI_Ext_InstallID1;
            // Values are copied as given, including null. A null Kind simply never matches a file
            // name later.
            m_AI_Ext_InstallID2 = aiPropData.AI_Ext_InstallID2;
            m_AI_Ext_InstallID3 = aiPropData.AI_Ext_InstallID3;

            // 製品別管理情報(Version:必須)
            m_AI_Ext_Version1 = aiPropData.AI_Ext_Version1;
            m_AI_Ext_Version2 = aiPropData.AI_Ext_Version2;
            m_AI_Ext_Version3 = aiPropData.AI_Ext_Version3;

            // 製品別管理情報(Kind: 必須)
            m_AI_Ext_Kind1 = aiPropData.AI_Ext_Kind1;
            m_AI_Ext_Kind2 = aiPropData.AI_Ext_Kind2;
            m_AI_Ext_Kind3 = aiPropData.AI_Ext_Kind3;

            // AIVMD固有プロパティ
            m_AI_VMD_Fw_Version = aiPropData.AI_VMD_Fw_Version;
            m_AI_VMD_ModelName = aiPropData.AI_VMD_ModelName;
            // This is the same field that UpdateAIVMDSetdata overwrites after a successful upload,
            // so GetAISetResult returns whichever of the two writes happened last.
            m_AI_VMD_UL_Result = aiPropData.AI_VMD_UL_Result;

        }

        /// <summary>
        /// AIアップロードした時の結果を取得
        /// </summary>
        /// <returns>Result文字列</returns>
        public override string GetAISetResult()
        {
            // Returns null until AISetProperty or a successful AI-VMD upload has set the field.
            return m_AI_VMD_UL_Result;
        }

        #endregion //AI VMD関連のカメラの独自プロパティ


        /// <summary>
        /// ソフトウェア更新の終了を待つ  X1551Lの専用処理
        /// 5分待ってから基底クラスの待ち処理を行う
        /// </summary>
        /// <param name="iPAddress">IPアドレス</param>
        /// <param name="httpPortNo">http Port</param>
        /// <param name="userName">ユーザ名</param>
        /// <param name="password">パスワード</param>        
        /// <param name="bHttps">Https経由の通信か？</param>
        /// <returns>基底クラスの待ち処理の結果</returns>
        protected override int WaitForEndofUpdateFirmware(
                                                    IPAddress iPAddress,
                                                    int httpPortNo,
                                                    string userName,
                                                    string password,
                                                    bool bHttps)
        {
            // Blocks the calling thread for a fixed 300000 ms before the base class starts its own
            // wait, so every firmware update on this model takes at least five minutes.
            Thread.Sleep(5 * 60 * 1000); //X1551L特殊処理
            return base.WaitForEndofUpdateFirmware(
                                                    iPAddress,
                                                    httpPortNo,
                                                    userName,
                                                    password,
                                                    bHttps);
        }

        /// <summary>
        /// カメラの再起動を待つ処理 X1551L専用
        /// 120秒待つ
        /// </summary>
        /// <returns>戻り値</returns>
        protected override int WaitForReboot()
        {
            // No polling takes place: after the fixed 120000 ms sleep the method always reports
            // success, whatever state the camera is in.
            Thread.Sleep(2 * 60 * 1000); //X1551L特殊処理
            //正常終了の戻り値
            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
        }

        /// <summary>
        /// AUTH_TYPE and AUTH_METHOD are looked up with GetKeywordString2 in the setdata text. The
        /// two REGUSER_ keys are looked up with GetKeywordString in the /cgi-bin/reg_user reply,
        /// and spaces are stripped from the values found.
        /// </summary>
        private static string AUTH_TYPE = "UAUTH";
        private static string AUTH_METHOD = "UAUTHMTD";
        private static string REGUSER_AUTH_TYPE = "var iUser";
        private static string REGUSER_AUTH_METHOD = "var giAuth";

        /// <summary>
        /// setdata2更新処理（Set:初期導入用 AI-VMD用) X1551LのAIVMD初期導入用の設定アップロード
        /// </summary>
        /// <param name="iPAddr">IPアドレス</param>
        /// <param name="nHttpPortNo">Httpポート番号</param>
        /// <param name="strUserName">ユーザ名</param>
        /// <param name="strPassword">パスワード</param>
        /// <param name="strExtentionFile">拡張子付きファイルパス</param>
        /// <param name="modelName">モデル名</param>
        /// <param name="bHttps">Http 接続状態</param>
        /// <returns>DLL_RESULT_CODE</returns>
        protected override int UploadPropertyS2(
                            IPAddress iPAddr,
                            int nHttpPortNo,
                            string strUserName,
                            string strPassword,
                            string strExtentionFile,
                            string modelName,
                            bool bHttps)
        {
            // ret carries the result code back to the caller. The catch blocks overwrite it, and
            // the finally block does not change it.
            int ret; //戻り値

            String subStr; // "adamAppPref_" 以降の文字列

            // The credentials and port are recorded on the instance before any request is made.
            m_strAdminUserName = strUserName;
            m_strAdminPassword = strPassword;
            m_nHttpPortNo = nHttpPortNo;

            bool bDoReguser;
            bool bDoReguserWA;
            int executeCount;
            bool bUploaded;
            byte[] result = null;
            string httpResult = null;
            string srcType = null;
            string authType = null;
            string authMethod = null;
            string hostAddress;

            // Flags start in the "registration on, workaround on" state. executeCount starts at 2
            // and is lowered by the authentication checks below; only a final value of exactly 2
            // triggers the extra reg_user query.
            bDoReguser = true;
            bDoReguserWA = true;
            executeCount = 2;
            bUploaded = false;

            // 拡張子チェック
            String ext = Path.GetExtension(strExtentionFile);
            // .dat 以外は異常
            if (0 != String.Compare(ext, ".dat", true, System.Globalization.CultureInfo.CurrentCulture))
            {
                // A file without a .dat extension, compared case-insensitively, is rejected before
                // any network traffic. This throw happens outside the try block, so it reaches the
                // caller as an exception rather than as a return code.
                ret = DeviceCtrl.MakeDllRetCode(7021, 5034);
                throw new AdminConsoleException(ret);
            }


            bool bAI_Mode;
            String AI_installID = String.Empty;

            bAI_Mode = false;
            // The marker is searched for in the whole path, not only in the file name. Any path
            // containing it switches to AI-VMD mode.
            if (-1 != strExtentionFile.IndexOf("adamAppPref_"))
            {
                //Extract AI file parameter from File name
                //adamAppPref_<AI applicationType>_<APPver>_YYYYMMDD.dat
                subStr = strExtentionFile.Substring(strExtentionFile.IndexOf("adamAppPref_") + 12);
                subStr = subStr.Substring(0, subStr.IndexOf("_"));
                // A Kind of exactly eight characters that contains no uppercase X is replaced by
                // the fixed Kind "XAE200" before matching. Any other Kind is matched as parsed.
                if ((-1 == subStr.IndexOf("X")) && 8 == subStr.Length)
                {
                    subStr = "XAE200";
                }

                // Kind が一致したら対応するVMD InstallIDを取り出す。
                if (m_AI_Ext_Kind1 == subStr)
                {
                    AI_installID = m_AI_Ext_InstallID1;
                }
                else if (m_AI_Ext_Kind2 == subStr)
                {
                    AI_installID = m_AI_Ext_InstallID2;
                }
                else if (m_AI_Ext_Kind3 == subStr)
                {
                    AI_installID = m_AI_Ext_InstallID3;
                }

                // A match whose InstallID is null or empty is treated the same as no match at all,
                // so AI-VMD mode needs both a matching Kind and a non-empty InstallID.
                if (!String.IsNullOrEmpty(AI_installID))
                {
                    bAI_Mode = true;
                }
                else
                {
                    // 一致するKindが無い
                    ret = DeviceCtrl.MakeDllRetCode(7021, 5034);
                    // Like the extension check, this throws before the try block, so the finally
                    // block's registration restore does not run. That is consistent, because no
                    // setting has been changed at this point.
                    throw new AdminConsoleException(ret);
                }

            } // if ("adamAppPref_")　の確認  

            // Used only in the debug and log messages.
            hostAddress = ConvertIp.ToString(iPAddr.GetAddressBytes());

            try
            {
                result = null;
                // 登録済みユーザ情報取得
                ret = GetSetdata(iPAddr, ref result, bHttps);
                if (false == DeviceCtrl.IsSuccess(ret))
                {
                    // This return happens inside try, but bDoReguser is still true, so the finally
                    // block sends nothing.
                    return ret;
                }

                httpResult = Encoding.UTF8.GetString(result);
                // 認証有効確認
                authType = string.Empty;
                authMethod = string.Empty;
                srcType = AUTH_TYPE;
                authType = GetKeywordString2(srcType, httpResult);
                // executeCount trace: UAUTH "0" or "1" sets it to 1, and any other value leaves it
                // at 2. UAUTHMTD "2" or any non-empty value subtracts 1, while an empty value
                // leaves it unchanged. So the count stays at 2 only when UAUTH is neither "0" nor
                // "1" and UAUTHMTD is empty. For example, UAUTH "1" with UAUTHMTD "2" ends at 0.
                if (authType == "0")
                {    // 0:認証無効
                    // Authentication is off, so registration will be switched on temporarily
                    // further below.
                    bDoReguser = false;
                    executeCount = 1;
                }
                else if (authType == "1")
                {    // 1:認証有効
                    executeCount = 1;
                }

                // 認証方式確認
                srcType = AUTH_METHOD;
                authMethod = GetKeywordString2(srcType, httpResult);

                if (authMethod == "2") // 2:Digest認証
                {
                    // With Digest authentication the workaround flag is cleared, and that flag is
                    // later passed to the upload calls as their authentication argument.
                    bDoReguserWA = false;
                    executeCount -= 1;
                }
                // 認証方式が取得出来なかった。
                else if (authMethod == string.Empty)
                {
                    // An empty method value clears the workaround flag without lowering the count.
                    // This is the only way the count can remain at 2.
                    bDoReguserWA = false;
                }
                else
                {
                    executeCount -= 1;
                }

                // ユーザ登録情報の確認
                if (executeCount == 2)
                {
                    // The new ProtocolHttp replaces whatever acProt held before. When HTTPS is
                    // used, the host address is set explicitly.
                    ProtocolHttp ph7 = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                    acProt = ph7;
                    if (bHttps == true) ph7.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());

                    int httpState = -1;
                    string httpRes = string.Empty;
                    string param = string.Empty;

                    // ユーザ登録情報の取得要求実行
                    ph7 = (ProtocolHttp)acProt;
                    // The POST has an empty body, and its reply is parsed below for the
                    // registration and authentication variables.
                    ret = ph7.HttpPost("/cgi-bin/reg_user", "application/x-www-form-urlencoded", param, ref httpState, ref httpRes, bHttps);

                    ProtocolCommon ph8 = (ProtocolCommon)acProt;
                    if (ph8.IsSuccess(ret) == false)
                    {
                        // The raw return code is compared with 404. In that case the camera has no
                        // reg_user support, so both flags are cleared and the temporary
                        // registration switch below will run. Any other failure returns at once,
                        // and since bDoReguser is still true here the finally block restores
                        // nothing.
                        if (ret == 404)
                        {
                            // 未対応の場合、ユーザ登録をしない。代わりに認証設定を変更する。
                            bDoReguser = false;
                            bDoReguserWA = false;
                        }
                        else
                        {
                            return ret;
                        }
                    }
                    else
                    {
                        // Both flags are first reset to true, then each is cleared again only if
                        // the reply says so.
                        bDoReguser = true;
                        bDoReguserWA = true;

                        // UAUTH認証有効か?
                        authType = string.Empty;
                        authMethod = string.Empty;
                        srcType = REGUSER_AUTH_TYPE;
                        authType = GetKeywordString(srcType, httpRes);
                        authType = authType.Replace(" ", "");
                        // After spaces are removed, any value other than "1", including an empty
                        // one, means user authentication is off, so registration will be switched
                        // on temporarily.
                        if (authType != "1")
                        {
                            bDoReguser = false;
                        }

                        // UAUTHの認証方式がDigest認証か？
                        srcType = REGUSER_AUTH_METHOD;
                        authMethod = GetKeywordString(srcType, httpRes);
                        authMethod = authMethod.Replace(" ", "");
                        // A Digest method ("2") or a missing value clears the workaround flag,
                        // just as the setdata check above does.
                        if ((authMethod == "2") || (authMethod == string.Empty))
                        {
                            // Digest認証か何かのエラー
                            bDoReguserWA = false;
                        }
                    }
                }

                // ユーザ登録済みの場合は実施しない。
                if (bDoReguser == false)
                {
                    // This runs whenever registration is off, whether that came from UAUTH "0",
                    // from a 404 reply, or from the reg_user variables. It posts user=1 so that
                    // the upload can proceed with registration on.
                    ProtocolHttp ph7 = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                    acProt = ph7;
                    if (bHttps == true) ph7.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                    
                    // カメラのユーザ登録設定を一時的に変更する。
                    int httpState = -1;
                    string httpRes = string.Empty;
                    string param = "user=1";
                    ph7 = (ProtocolHttp)acProt;
                    ret = ph7.HttpPost("/cgi-bin/reg_user", "application/x-www-form-urlencoded", param, ref httpState, ref httpRes, bHttps);

                    // カメラ情報を再取得する
                    ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
                    DeviceCtrl.StGetInfo camInfo = null;
                    DeviceCtrl.GetInfo(iPAddr, nHttpPortNo, strUserName, strPassword, modelName, ref camInfo, bHttps);
                }

                if (bAI_Mode == true)
                {
                    // bDoReguserWA is passed as the upload's bAuth argument. AI_installID is the
                    // non-empty value chosen from the Kind match above.
                    ret = UpdateAIVMDSetdata(iPAddr, nHttpPortNo, strUserName, strPassword, strExtentionFile, modelName, AI_installID, bHttps, bDoReguserWA);

                    if (false == DeviceCtrl.IsSuccess(ret))
                    {
                        return ret;
                    }

                }
                else
                {
                    // 設定アップロード
                    // setdata更新
                    ret = base.UpdateSetdataS2(iPAddr, nHttpPortNo, strUserName, strPassword, strExtentionFile, modelName, bHttps, bDoReguserWA);
                    if (false == DeviceCtrl.IsSuccess(ret))
                    {
                        return ret;
                    }

                }

                // Once this is set, the finally block no longer posts user=0, so registration
                // stays on after a successful upload.
                bUploaded = true;

                // AIモード以外は取得済みの設定を書き戻す。
                if (bAI_Mode == false)
                {
                    // In non-AI mode the setdata text read before the upload is sent back
                    // unchanged, with a null network info object and a count of 1. AI-VMD uploads
                    // skip this step.
                    CamNetworkInfo camStInfo = null;
                    string strSetdata = string.Empty;
                    long n = 1;

                    // result is always non-null here, because reaching this line requires the
                    // successful GetSetdata call above.
                    strSetdata = System.Text.Encoding.UTF8.GetString(result);
                    ret = base.UploadSetdata3(iPAddr, strSetdata, camStInfo, n, bHttps);
                    if (false == DeviceCtrl.IsSuccess(ret))
                    {
                        return ret;
                    }
                }
            }//try
            catch (AdminConsoleException ace)
            {
                // An AdminConsoleException carries its own packed code, and that code becomes the
                // return value.
                ret = ace.ErrorCode;
                Debug.WriteLine(String.Format("IP:{0} UpdateAISetdataPics:{1}", hostAddress, ace.ToString()));
                SharedInstance.AppLog.Write(ace.ToString());
            }
            catch (Exception e)
            {
                // Any other exception is reduced to the fixed code 7021/5002, and its details go
                // only to the debug output and the application log.
                ret = DeviceCtrl.MakeDllRetCode(7021, 5002);
                Debug.WriteLine(String.Format("IP:{0} UpdateAISetdataPicsError:{1}", hostAddress, e.ToString()));
                SharedInstance.AppLog.Write(e.ToString());
            }
            finally
            {
                // The user=0 POST's own result does not replace the failure code.
                if ((false == bDoReguser) && (false == bUploaded))
                {
                    ProtocolHttp ph4 = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                    acProt = ph4;
                    if (bHttps == true) ph4.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());

                    // カメラのユーザ登録設定を元に戻す。
                    int httpState = -1;
                    string httpRes = string.Empty;
                    string param = "user=0";
                    ph4 = (ProtocolHttp)acProt;
                    ph4.HttpPost("/cgi-bin/reg_user", "application/x-www-form-urlencoded", param, ref httpState, ref httpRes, bHttps);
                }
            }//finally
            return ret;
        }



        #region  AI Related Method

        /// <summary>
        /// setdata2更新処理（Set:初期導入用 AIVMD用)のためのアップロード処理 (restoreApplicationPreference 用の HTTPMethod = "POST" GET版ではない。)
        /// </summary>
        /// <param name="iPAddr">IPアドレス</param>
        /// <param name="nHttpPortNo">HTTPポート番号</param>
        /// <param name="strUserName">ユーザ名</param>
        /// <param name="strPassword">パスワード</param>
        /// <param name="strExtentionFile">拡張子付アップロードファイルパス</param>
        /// <param name="modelName">モデル名</param>
        /// <param name="installId">VMD install-ID</param>
        /// <param name="bHttps">Https経由の通信か？</param>
        /// <param name="bAuth">認証状態</param>
        /// <returns>結果コード</returns>
        private int UpdateAIVMDSetdata(
                            IPAddress iPAddr,
                            int nHttpPortNo,
                            string strUserName,
                            string strPassword,
                            string strExtentionFile,
                            string modelName,
                            string installId,
                            bool bHttps,
                            bool bAuth)
        {
            // The AI-VMD upload path never throws to its caller. Every failure is either returned
            // as a code or caught and converted into one.
            int ret; //戻り値
            object[] parray;
            string hostAddress;
            List<HttpContent> addData;
            string httpResult = null;
            DateTime time_b;
            DateTime time_c;
            DateTime time_d;
            string param = null;
            addData = null;

            hostAddress = ConvertIp.ToString(iPAddr.GetAddressBytes());

            try
            {
                // 処理時間計測
                time_c = DateTime.Now;

                // time_b marks the start of the file transfer. It is reset after the transfer so
                // the reboot wait can be timed separately.
                time_b = time_c;

                string sendfilename;

                ProtocolHttp ph1 = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                acProt = ph1;

                if (bHttps == true) ph1.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                int httpState = -1;
                httpResult = string.Empty;

                // ファイル送信部分のタイムアウト処理を動的に変更する。
                int sendTimeout = CalculateVersionUpSendTimeout(strExtentionFile);
                ph1 = (ProtocolHttp)acProt;
                ph1.TimeoutSend = sendTimeout;
                ProtocolHttp ph2 = (ProtocolHttp)acProt;
                ph2.TimeoutRecv = ph1.TimeoutSend; // 送信時間と受信時間を同じにする。

                addData = new List<HttpContent>();

                sendfilename = Path.GetFileName(strExtentionFile);
                Debug.WriteLine(String.Format("IP:{0} Now Sending... new AI-VMD setdata data! Send timeout:{1}", hostAddress, sendTimeout));

                // The multipart body has three parts: the file under the field name
                // preferenceInfo, which is sent without encryption, followed by installId and
                // methodName, which are sent with the custom encryption type.
                addData.Add(new HttpContent(
                                    ProtocolHttp.ContentType.File, "preferenceInfo", sendfilename,
                                    ProtocolHttp.EncryptType.None));

                addData.Add(new HttpContent(
                                    ProtocolHttp.ContentType.Text, "installId", installId,
                                    ProtocolHttp.EncryptType.Custom));

                addData.Add(new HttpContent(
                                    ProtocolHttp.ContentType.Text, "methodName", "restoreApplicationPreference",
                                    ProtocolHttp.EncryptType.Custom));

                string filepath = installId;
                // The query string repeats the same installId, method name and file name that the
                // multipart parts carry. filepath is simply the installId value.
                param = String.Format(null, "/cgi-bin/adam_restoreAppPref.cgi?methodName=restoreApplicationPreference&installId={0:s}&preferenceInfo={1:s}", filepath, sendfilename);

                // POST送信
                ph2 = (ProtocolHttp)acProt;
                // bAuth is the workaround flag that UploadPropertyS2 passes in, and
                // strExtentionFile is the local path of the file to be sent.
                ret = ph2.HttpPostUploadS2(param
                                        , new ReadOnlyCollection<HttpContent>(addData)
                                        , strExtentionFile
                                        , ref httpState
                                        , ref httpResult
                                        , bAuth);

                // 送信結果を判定
                ProtocolCommon ph3 = (ProtocolCommon)acProt;
                // On failure the URI, HTTP state, reply text and last OS error are logged. The
                // exception thrown here packs the HTTP state as the detail of code 7021 and is
                // caught at the end of this method.
                if (ph3.IsSuccess(ret) == false)
                {
                    parray = new object[]
                            {
                                acProt.UriText,
                                "upload",
                                httpState,
                                httpResult,
                                ((ProtocolHttp)acProt).LastOsError
                            };

                    SharedInstance.AppLog.Write(String.Format(null, "CGI Err: Uri:{0:s} cgi:{1:s} httpState:{2:d} httpRes:{3:s} .NetErrText{4:s}", parray));

                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(7021, httpState));
                    // 終了
                }

                // The reply text is stored only after a successful send, and GetAISetResult later
                // returns it.
                m_AI_VMD_UL_Result = httpResult;

                TimeSpan ts2 = DateTime.Now - time_b;
                time_d = DateTime.Now;

Debug.WriteLine(time_d.ToString() + string.Format(" IP:{0}", hostAddress) + " ファイル送信所要時間:" + ts2.ToString() + "   Now waiting for reboot...");
                
                time_c = DateTime.Now;
                time_b = time_c;

                // DeviceCtrl.ChkBoxPing chooses the wait strategy: an ICMP ping before each info
                // query, or info queries alone. Both give up after about 60 seconds and return
                // code 5017/2018.
                if (DeviceCtrl.ChkBoxPing == true)
                {
                    ret = WaitForEndofUpdateAIVMDSetdata(iPAddr, nHttpPortNo, strUserName, strPassword, bHttps);
                    if (false == DeviceCtrl.IsSuccess(ret))
                    {
                        return ret;
                    }

                }
                else
                {
                    ret = WaitForRebootAIVMDSetdataNotPing(iPAddr, nHttpPortNo, strUserName, strPassword, bHttps);
                    if (false == DeviceCtrl.IsSuccess(ret))
                    {
                        return ret;
                    }

                }
        
            TimeSpan ts = DateTime.Now - time_b;
            time_d = DateTime.Now;

                SharedInstance.AppLog.Write(time_d.ToString() + string.Format(" IP:{0}", hostAddress) + " 設定アップロードに伴う、カメラの自発的再起動待ち所要時間:" + ts.ToString());

                // Success is returned only after the camera has answered again within the wait.
                ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
            }
            catch (AdminConsoleException ace)
            {
                ret = ace.ErrorCode;
                Debug.WriteLine(String.Format("IP:{0} UpdateSetdataPics:{1}", hostAddress, ace.ToString()));
                SharedInstance.AppLog.Write(ace.ToString());
            }
            catch (Exception e)
            {
                // Unexpected exceptions become code 7021/5002, the same code UploadPropertyS2 uses
                // for that case.
                ret = DeviceCtrl.MakeDllRetCode(7021, 5002);
                Debug.WriteLine(String.Format("IP:{0} UpdateSetdataPicsError:{1}", hostAddress, e.ToString()));
                SharedInstance.AppLog.Write(e.ToString());
            }

            return ret;
        }

        /// <summary>
        /// ソフトウェア更新の終了を待つ AI不要部分を省略,及び認証強化対応
        /// </summary>
        /// <param name="iPAddress">IPアドレス</param>
        /// <param name="httpPortNo">http Port</param>
        /// <param name="userName">ユーザ名</param>
        /// <param name="password">パスワード</param>
        /// <param name="bHttps">Https経由の通信か？</param>
        /// <returns>正常終了、またはタイムアウトの結果コード</returns>
        private int WaitForEndofUpdateAIVMDSetdata(
                                                    IPAddress iPAddress,
                                                    int httpPortNo,
                                                    string userName,
                                                    string password,
                                                    bool bHttps)
        {
            // The wait counts as finished when camera information can be read, or when the error
            // detail falls in the 400 or 500 range but is not 403. A 403 keeps the loop polling.
            int ret;

            DateTime time_b;
            DateTime time_c;
            TimeSpan ts;

            ProtocolIcmp ph = null;
            DeviceCtrl.StGetInfo camInfo = null;

            // 1秒待ってから確認を開始する。
            Thread.Sleep(1000);

            time_b = DateTime.Now;

            ph = new ProtocolIcmp();
            camInfo = null;
            do
            {
                // GetInfo is tried only after a successful ping. A failed ping goes straight to
                // the timeout check and a 5 second sleep.
                ret = ph.Ping(iPAddress);
                if (ph.IsSuccess(ret) == true)
                {
                    string name = string.Empty;
                    ret = DeviceCtrl.GetInfo(DeviceType, iPAddress, httpPortNo, userName, password, name, ref camInfo, bHttps);
                    if (DeviceCtrl.IsSuccess(ret) == true)
                    {
                        break;
                    }
                    else if (403 != DeviceCtrl.GetDllErrDetail(ret))
                    {
                        // Integer division groups the detail by its hundreds. For example, 404
                        // gives 4 and 500 gives 5, and either one ends the loop as success, while
                        // 12 gives 0 and polling continues.
                        int subCheck = DeviceCtrl.GetDllErrDetail(ret) / 100;
                        if ((4 == subCheck) || (5 == subCheck))
                        {
                            break;
                        }
                    }
                }
                time_c = DateTime.Now;
                ts = (time_c - time_b);

                // TotalSeconds is truncated to an int before multiplying, so 60.9 s gives 60000,
                // which does not exceed the limit. The timeout only fires once 61 whole seconds
                // have passed since the first poll.
                if (60000 < (int)ts.TotalSeconds * 1000)
                {
                    return DeviceCtrl.MakeDllRetCode(5017, 2018);
                }
                
                // Polls are spaced 5 seconds apart, so the 60 second limit allows roughly a dozen
                // attempts.
                System.Threading.Thread.Sleep(5000);
            } while (true);

            ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
            return ret;
        }

        /// <summary>
        /// AI VMD Client write CAM restore用に以下変更 (PingTestオフ、認証強化対応)
        /// ソフトウェア更新の終了を待つ
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="httpPort">Http Port</param>
        /// <param name="userName">ユーザ名</param>
        /// <param name="password">パスワード</param>
        /// <param name="bHttps">Https経由の通信か？</param>
        /// <returns>正常終了、またはタイムアウトの結果コード</returns>
        private int WaitForRebootAIVMDSetdataNotPing(IPAddress ipAddr
                                                , int httpPort
                                                , string userName
                                                , string password
                                                , bool bHttps)
        {

            // This has the same exit rules as the ping-based wait with two differences: there is
            // no ICMP check, and a 403 detail also ends the wait, because the hundreds check
            // treats 403 as 4.
            int ret;

            DateTime time_b;
            DateTime time_c;
            TimeSpan ts;

            // 1秒待ってから確認を開始する。
            Thread.Sleep(1000);

            time_b = DateTime.Now;

            DeviceCtrl.StGetInfo camInfo = null;
            
            camInfo = null;
            string ssid = string.Empty;
            // The first query runs immediately after the 1 second delay. If it succeeds, the loop
            // is skipped entirely.
            ret = DeviceCtrl.GetInfo(DeviceType, ipAddr, httpPort, userName, password, ssid, ref camInfo, bHttps);

            if (true != DeviceCtrl.IsSuccess(ret))
            {
                do
                {
                    int subCheck = DeviceCtrl.GetDllErrDetail(ret) / 100;
                    // Details 400 to 599 end the wait as success. Other failures keep polling
                    // until a query succeeds or the truncated elapsed time passes 60 seconds.
                    if ((4 == subCheck) || (5 == subCheck))
                    {
                        break;
                    }
                    time_c = DateTime.Now;
                    ts = (time_c - time_b);
                    if (60000 < (int)ts.TotalSeconds * 1000)
                    {
                        return DeviceCtrl.MakeDllRetCode(5017, 2018);
                    }
                               
                    Thread.Sleep(5000);
                    ssid = string.Empty;
                    // ssid is reset to empty before each query and passed in the position that the
                    // ping-based loop fills with an empty name.
                    ret = DeviceCtrl.GetInfo(DeviceType, ipAddr, httpPort, userName, password, ssid, ref camInfo, bHttps);

                } while (true != DeviceCtrl.IsSuccess(ret));
            }
            // Every exit from the wait other than the timeout, including one caused by a 4xx or
            // 5xx detail, is reported as plain success.
            ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);

            return ret;

        }

        #endregion AI Related Method
    }
}
