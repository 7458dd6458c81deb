/*
 * Imports a settings package into a network camera and uploads a language file to it. The class
 * also holds static state shared by every instance and tables of param.cgi query prefixes.
 * UploadProperty takes a .pcs file, or a folder holding one, and checks its header. It splits out
 * system config bytes, setup text and camera env entries, and sends them through a fixed chain of
 * HTTP and FTP helpers, switching FTP on first if the camera has it off. It finally re-sends the
 * setup captured from the camera before the import. UploadPropertyLanguage checks a .dat file
 * against the model and firmware version, and sends it over FTP only for as long as the upload
 * needs. Both methods turn every failure into an integer return code instead of letting exceptions
 * escape.
 */
using System;
using System.IO;
using System.Text;

using System.Diagnostics;

using System.Net;
using System.Net.Sockets;

using System.Security.Cryptography;


using System.Windows.Forms;

//2013/05/21 FTP送信できない場合の原因特定のログ出力設定 ADD START
using System.Globalization;
//2013/05/21 FTP送信できない場合の原因特定のログ出力設定 ADD START

using System.Threading;  //2013/06/14 FTP通信再接続 ADD
using System.Collections.Generic;//2013/06/18 ファイル内のキーワード数取得 ADD

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;

using System.Runtime.InteropServices.ComTypes;



namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
    public partial class CamCtrl : DeviceCtrl 
    {
        #region public/internal定義

        /// <summary>
        /// Static, so one flag is shared by every CamCtrl instance and every thread in the process.
        /// </summary>
        public static bool m_IsAbort = false;
        /// <summary>
        /// Static list shared by all instances; it lives as long as the process, so entries stay
        /// until something clears them.
        /// </summary>
        public static List<byte[]> m_ResultArrayByteList = new List<byte[]>();
        public static List<string> m_ResultArrayNameList = new List<string>();
        /// <summary>
        /// Instance-level, unlike the static result lists above; it stays null until it is
        /// assigned.
        /// </summary>
        public List<LprResultInfo> m_listResultInfo;

        public byte[] m_SettingAreaJpeg; //2013/05/10 No176 KS解析時使用 ADD

        /// <summary>
        /// Public thread handle; it is null until it is assigned, so check it before joining or
        /// aborting.
        /// </summary>
        public Thread lprResultArrayAnalysisThread;  //2013/06/17 ADD

        public static bool m_LprIsCancel = false;

        #endregion

        #region 静的メンバ変数定義

        /// <summary>
        /// Static index shared by all instances; it starts at 0.
        /// </summary>
        public static int m_ResultArrayByteListIndex = 0;
        /// <summary>
        /// Kept as strings, not DateTime, so any parsing or formatting is up to the reader.
        /// </summary>
        public static String startTime;
        public static String endTime;
        /// <summary>
        /// Typed as ValueType, so a number stored here is boxed and must be cast back to its real
        /// type when read.
        /// </summary>
        public static ValueType m_CameraMode;
        public static ValueType m_MissCount;
        
        //自動適用調整メンバ変数
        public static string m_CurArea1Status;
        /// <summary>
        /// Static strings for two areas, each with a status and left and right recognition-area
        /// points; all start null.
        /// </summary>
        public static string m_CurArea1RecogareaLpoint;
        public static string m_CurArea1RecogareaRpoint;
        public static string m_CurArea2Status;
        public static string m_CurArea2RecogareaLpoint;
        public static string m_CurArea2RecogareaRpoint;


        #endregion

        #region 静的メンバ(基本機能) 暗号化モード
        /// <summary>
        /// Each table holds one query prefix ending in "=", so the caller appends the value
        /// directly; the station-1 and station-2 tables differ only in the page name.
        /// </summary>
        protected static string[] SET_H264_MULTI_ADDR_ST1_TBL = new string[] {
            "cgi-bin/param.cgi?active=set&page=port_setting_multicast&cast_addr_multi=",
        };
        protected static string[] SET_H264_MULTI_ADDR_ST2_TBL = new string[] {
            "cgi-bin/param.cgi?active=set&page=port_setting_multicast_sub&cast_addr_multi=",
        };
        #endregion

        #region 静的メンバ(基本機能) 配信/蓄積 基本機能

        // 配信/蓄積 動画/JPEG
        protected static string[] CGI_MULTI_ADDR_TBL = new string[] {"cgi-bin/param.cgi?active=set&page=picture_a.html&cast_addr_multi=" };

        /// <summary>
        /// The *_TBL entries end at a switch parameter and the *_PARAM_TBL entries end at a level
        /// parameter on the same page; the 316L pair targets a different page with the same
        /// parameter names.
        /// </summary>
        protected static string[] SET_FOG_TBL = new string[] { "cgi-bin/param.cgi?active=set&page=image_settingjpg_2.html&st_fog_sw=" };//S2E                           
        protected static string[] SET_FOG_PARAM_TBL = new string[] { "cgi-bin/param.cgi?active=set&page=image_settingjpg_2.html&st_fog=" };//S2E
        protected static string[] SET_FOG_316L_TBL = new string[] { "cgi-bin/param.cgi?active=set&page=image_d3_2.html&st_fog_sw=" };//2013/12/03 316L機能追加対応 ADD
        protected static string[] SET_FOG_PARAM_316L_TBL = new string[] { "cgi-bin/param.cgi?active=set&page=image_d3_2.html&st_fog=" };//2013/12/03 316L機能追加対応 ADD

        /// <summary>
        /// Same pattern for focus: one prefix for the narrow switch and one for the position value,
        /// both on image_d3.html.
        /// </summary>
        protected static string[] SET_FOCUSDISTANCE_TBL = new string[] { "cgi-bin/param.cgi?active=set&page=image_d3.html&focus_narrow=" };//2014/01/16 ADD
        protected static string[] SET_PARAM_FOCUSDISTANCE_TBL = new string[] { "cgi-bin/param.cgi?active=set&page=image_d3.html&focus_pos=" };//2014/01/16 ADD


        /// <summary>
        /// HLC switch and HLC level prefixes, both on the wdr_mode_setting page.
        /// </summary>
        protected static string[] SET_HLC_TBL = new string[] { "cgi-bin/param.cgi?active=set&page=wdr_mode_setting&st_hlc=" };//2014/12/04 自動HLC機能対応 ADD
        protected static string[] SET_HLC_PARAM_TBL = new string[] { "cgi-bin/param.cgi?active=set&page=wdr_mode_setting&st_hlc_level=" };//2014/12/04 自動HLC機能対応 ADD

        /// <summary>
        /// Prefix up to "page=", so a page name and its own key=value pairs must be appended.
        /// </summary>
        private static string m_strCgiParmFormStr = "cgi-bin/param.cgi?active=set&page=";//param.cgiのクエリー書式文字列
        //2017/12/20 【PCF】Picture settings(配信モード)の「JPEG画像の設定」枠に「指定値でキャプチャ」ボタン追加 MOD START↓
        //2018/09/12 【PCF】Image adjust(蓄積モード)の「画像調整(その他)」枠に「インバート方式」を追加する MOD START↓
        private static string m_strCgiStdForm = "cgi-bin/param.cgi?active=set&page=picture_a.html&spot_capture_dmy=0&invert_sw=0&invert_type=0&";//標準param.cgiのクエリー書式文字列
        //2018/09/12 【PCF】Image adjust(蓄積モード)の「画像調整(その他)」枠に「インバート方式」を追加する MOD END↑
        //2017/12/20 【PCF】Picture settings(配信モード)の「JPEG画像の設定」枠に「指定値でキャプチャ」ボタン追加 MOD END↑
        private static string m_strCgiAddParmForm = "cgi-bin/param.cgi?";//拡張param.cgiのクエリー書式文字列

        /// <summary>
        /// Each setting comes as a pair of prefixes for different pages, or for lang versus
        /// lang_format; which one is sent depends on the caller.
        /// </summary>
        private static string SETBASIC_LANGUAGE = "cgi-bin/param.cgi?active=set&page=logout.html&lang=";
        private static string SETBASIC_LANGUAGE_2 = "cgi-bin/param.cgi?active=set&page=logout.html&lang_format=";

        private static string SETBASIC_LANGUAGE_S2 = "cgi-bin/param.cgi?active=set&page=use_login_setting.html&lang=";
        private static string SETBASIC_LANGUAGE_S2_2 = "cgi-bin/param.cgi?active=set&page=use_login_setting_lpr.html&lang_format=";

        private static string SETBASIC_IMG_MODE = "cgi-bin/param.cgi?active=set&page=picture_move.html&motion_sw=";
        private static string SETBASIC_IMG_MODE_2 = "cgi-bin/param.cgi?active=set&page=picture_2layer.html&jpegtomotion_sw=";

        private static string REGADDR_ALARM = "cgi-bin/param.cgi?active=set&page=register_addr.html&alarm_out_m=";
        private static string REGADDR_ALARM_2 = "cgi-bin/param.cgi?active=set&page=register_addr_lpr.html&alarm_out_m=";

        /// <summary>
        /// Ends with "&amp;" rather than "=", so the caller supplies full key=value text;
        /// IMAGEADJUST_DNR below is the same string.
        /// </summary>
        private static string IMAGEADJUST_GAIN = "cgi-bin/param.cgi?active=set&page=image_adjust.html&";//2012/10/30 自動AGCゲイン上限 ADD OEM
        //2014/10/14 KK-8662 DNR(Digital Noise Reduction)対応(MVID-2200対応) ADD
        private static string IMAGEADJUST_DNR = "cgi-bin/param.cgi?active=set&page=image_adjust.html&";
        // 2016/06/13 #70 network改修（セキュリティ設定欄） ADD START↓
        // 認証方式設定変更用
        private static string AUTH_TYPE = "cgi-bin/param.cgi?active=set&page=network_access_restrictions&auth_type=";
        /// <summary>
        /// The auth_type and auth_method prefixes exist for both network_access_restrictions and
        /// register_user, so the general and user-registration pages are set through separate
        /// queries.
        /// </summary>
        private static string AUTH_METHOD = "cgi-bin/param.cgi?active=set&page=network_access_restrictions&auth_method=";
        // ゲスト認証方式設定変更用
        private static string REGUSER_AUTH_TYPE = "cgi-bin/param.cgi?active=set&page=register_user&auth_type=";
        private static string REGUSER_AUTH_METHOD = "cgi-bin/param.cgi?active=set&page=register_user&auth_method=";
        /// <summary>
        /// Ends in "=", so the caller appends the flag for server-certificate checking under IEEE
        /// 802.1X.
        /// </summary>
        private static string IEEE802_1x_CA_SIGNED = "cgi-bin/param.cgi?active=set&page=network_access_restrictions&ieee_802_1x_server_certificate_auth=";
        // 2016/06/13 #70 network改修（セキュリティ設定欄） ADD END↑


        #endregion

        #region メンバ変数

        bool m_IsExecOpenFtpPort = false;

        #endregion

        #region グローバル定義

        /// <summary>共通cgi用 parseクエリー定義</summary>
        protected static Dictionary<int, CGIEncoderCommon> m_EncoderCommonCGIs = new Dictionary<int, CGIEncoderCommon>();
	    /// <summary>cam param.cgi用 注１｜反応が怪しいので、DeviceCamera.csからうつした</summary>
        protected Dictionary<eCamParamKinds, Object> m_UploadCgiParmNameTable = new Dictionary<eCamParamKinds, Object>();
        /// <summary>cam param.cgi用　OnOFF用</summary>
        protected Dictionary<int, Object> m_PropCam2DevValOnOffTbl = new Dictionary<int, Object>();

        /// <summary>
        /// Counter and flag that the constructor resets to 0 and false.
        /// </summary>
        protected int m_GetCamEvrProcCnt = 0;
        protected bool m_GetCamEvrProcFlg = false;

        /// <summary>
        /// Plain fields behind SetupFolerName and NewSetupFileName; m_CurSetupFileName has no
        /// property here.
        /// </summary>
        protected string m_CurSetupFileName;
        protected string m_SetupFolerName;
        protected string m_NewSetupFileName;

        /// <summary>
        /// Static, so a single BootpCamera reference is shared across all CamCtrl instances.
        /// </summary>
        private static BootpCamera s_bootpCamera;

        #endregion

        #region プロパティ

        /// <summary>機種番号(デバイスの種類により異なる)</summary>
        public override int ModelNo
        {
            // Returns -1 at this level; a derived class must override ModelNo to report a real
            // model number.
            get { return -1; }
        }

        /// <summary>標準cgiのクエリー書式文字列</summary>
        public static string CgiStdForm { get { return m_strCgiStdForm; } }
        /// <summary>拡張cgiのクエリー書式文字列</summary>
        public static string CgiAddParmForm { get { return m_strCgiAddParmForm; } }

        /// <summary>ログファイル存在チェック用</summary>
        protected virtual bool IsExistFtpLog { get { return true; } }
        
        /// <summary>
        /// Plain pass-through to m_SetupFolerName, with no validation.
        /// </summary>
        protected string SetupFolerName
        {
            get { return m_SetupFolerName; }
            set { m_SetupFolerName = value; }
        }
        /// <summary>
        /// Plain pass-through to m_NewSetupFileName.
        /// </summary>
        protected string NewSetupFileName
        {
            get { return m_NewSetupFileName; }
            set { m_NewSetupFileName = value; }
        }

        #endregion

        #region コンストラクタ・デストラクタ

        /// <summary>コンストラクタ</summary>
        public CamCtrl()
        {
            // Explicitly starts every new instance with the counter at 0 and the flag cleared.
            m_GetCamEvrProcCnt = 0;
            m_GetCamEvrProcFlg =false;
        }

        #endregion

        #region 静的メソッド

        /// <summary>モデル番号が同一かどうかのチェック</summary>
        /// <param name="nModelNo1">モデル番号</param>
        /// <param name="nModelNo2">モデル番号</param>
        /// <returns>判定結果</returns>
        public static bool IsFriendFirmwareType(int nModelNo1, int nModelNo2)
        {
            // Fixes the device kind to CAMERA and lets DeviceCtrl compare the two model numbers.
            return DeviceCtrl.IsFriendFirmwareType(SystemAdmin.eSaDeviceKinds.CAMERA, nModelNo1, nModelNo2);
        }


        /// <summary>カメラのモデル番号がＢＢシリーズかどうかをチェックする</summary>
        /// <param name="modelNo">カメラのモデル番号</param>
        /// <returns>判定結果(true:ＢＢＲ/ＢＢＣ/AW，false:ＢＢ以外)</returns>
        public static bool IsModelCameraBB(SystemAdmin.ModelCamera modelNo)
        {
            // Delegates to DeviceInfoBasic; true means one of the BB family models listed in the
            // summary.
            return DeviceInfoBasic.IsModelCameraBB(modelNo);
        }

        #endregion

        #region メソッド

        /// <summary>プロパティアップロード処理</summary>
        /// <param name="ipAddr">カメラの現プロパティを取得するデバイスのIPアドレス</param>
        /// <param name="httpPortNo">HTTPポート番号</param>
        /// <param name="ftpPortNo">FTPポート番号</param>
        /// <param name="userName">ユーザ名</param>
        /// <param name="password">パスワード</param>
        /// <param name="uploadFileName">設定ファイル名</param>
        /// <param name="modelName">機種名</param>
        /// <param name="getInfo">バージョン情報取得状態</param>
        /// <param name="bHttps">HTTPSフラグ</param>
        /// <returns>取得結果</returns>
        public override int UploadProperty(IPAddress ipAddr, int httpPortNo, int ftpPortNo, string userName, string password, string uploadFileName, string modelName, ref StGetInfo getInfo, bool bHttps)
    	{
            // Holds the code returned on every path; each catch block overwrites it, so the method
            // never throws to its caller.
            int nRetCode;

            string strSetdata = null;

            int nCamEvrCount = 0;
            string[] aryCamEvrNames = null;
            string[] aryCamEvrValues = null;
            string[] aryCamEvr = null;

            string[] aryDirFiles = null;
            string[] aryUploadFiles = null;  //2013/05/14 FTP同時送信対応 ADD

            string ext;
            byte[] buffer = null;
            // Receives the system config section of the .pcs file; it is later sent with
            // UploadFTPInfo.
            byte[] bytesSystemCfg = null;

            strSetdata = string.Empty;

            List<string> strErrorfileList = new List<string>();  //2013/05/14 FTP同時送信対応 ADD

            CamNetworkInfo camNetworkInfo = null;  //2013/11/14 FTPS対応 ADD

            // Set only when a folder scan finds a .pcs file; it stays false when a .pcs path is
            // given directly, because that branch is skipped.
            bool bPcsFileFlg = false;

	        try
	        {
	            // パラメータチェック
                if (null == ipAddr)
                {
                    throw new ArgumentNullException("ipAddr");
                }
                // Credentials and ports are kept on the instance rather than passed to each
                // helper, so they are set before the first network call.
                m_strAdminUserName = userName;
                m_strAdminPassword = password;
                m_nFtpPortNo = ftpPortNo;
                m_nHttpPortNo = httpPortNo;

                //拡張子
                ext = Path.GetExtension(uploadFileName);

                // Any extension other than .pcs means the path is treated as a folder.
                // Directory.GetFiles throws if it is not one, and that lands in the generic catch.
                if (string.Compare(ext, ".pcs", true, CultureInfo.CurrentCulture) != 0)
                {
                    //インポートファイルの拡張子がpcs以外の場合（ディレクトリ指定の場合）
                    aryDirFiles = Directory.GetFiles(uploadFileName, "*", SearchOption.AllDirectories);
                    // Scans every file under the folder, recursively. Each .pcs file found
                    // overwrites uploadFileName, so with several the last one enumerated is
                    // imported.
                    for (int nIndex = 0; nIndex < aryDirFiles.Length; nIndex++)
                    {
                        ext = Path.GetExtension(aryDirFiles[nIndex]);
                        if (string.Compare(ext, ".pcs", true, CultureInfo.CurrentCulture) == 0)
                        {
                            bPcsFileFlg = true; 
                            uploadFileName = aryDirFiles[nIndex];
                        }
                        else if (string.Compare(ext, ".conf", true, CultureInfo.CurrentCulture) == 0)
                        {
                            // .conf files are collected to be sent with the system config over
                            // FTP.
                            strErrorfileList.Add(aryDirFiles[nIndex]);
                        }
                    }

                    //インポートファイル(*.pcs)が無い場合にエラー
                    if (!bPcsFileFlg)
                    {
                        nRetCode = MakeDllRetCode(5005, 5034);
                        throw new AdminConsoleException(nRetCode);
                    }
                    else
                    {
                        // aryUploadFiles stays null when no .conf file was found, and always when
                        // a .pcs file was given directly.
                        if (strErrorfileList.Count != 0)
                        {
                            aryUploadFiles = strErrorfileList.ToArray();
                        }
                    }

                }
		
		        // A path that does not exist, whether given or found, ends in the 5005/3019 code
		        // from the else branch below.
		        if( System.IO.File.Exists( uploadFileName ) == true )
		        {
                    buffer = System.IO.File.ReadAllBytes(uploadFileName);
			
					if( null == buffer )
					{
                        nRetCode = MakeDllRetCode(5005, 5034);
						throw new AdminConsoleException( nRetCode );
					}
					

		            string strCode;

                    // Decodes the first two bytes as the signature; a file shorter than two bytes
                    // makes GetString throw, which ends in the generic catch.
                    strCode = System.Text.Encoding.UTF8.GetString(buffer, 0, 2);
					if( true == string.IsNullOrEmpty( strCode ) )
					{
                        nRetCode = MakeDllRetCode(7022, 5034);
						throw new AdminConsoleException( nRetCode );
					}
					
					// The file must begin with the ASCII letters "CS"; anything else is rejected
					// with the same 7022/5034 code as an empty signature.
					if( "CS"  != strCode )
					{
                        nRetCode = MakeDllRetCode(7022, 5034);
						throw new AdminConsoleException( nRetCode );
					}
					
				    int nSecurityid = 0;
				    int nDevicecode = 0;
				    
                    // The byte is turned into decimal text and parsed back, so nSecurityid ends up
                    // as the raw byte value, 0 to 255.
                    string buffSecurityId = (buffer[2]).ToString();
				    if (int.TryParse(buffSecurityId, out nSecurityid) == false) 
				    {
					    nRetCode = MakeDllRetCode(7022, 5034);
						throw new AdminConsoleException( nRetCode );
				    }

					// Byte 3 is read the same way; an IndexOutOfRangeException on a three-byte
					// file falls through to the generic catch.
					string buffFormat = (buffer[3]).ToString();
                    if (int.TryParse(buffFormat, out nDevicecode) == false)
				    {
					    nRetCode = MakeDllRetCode(7022, 5034);
						throw new AdminConsoleException( nRetCode );
				    }

                    // Combines the two bytes as high and low parts: bytes 0 and 2 give 0*16+2 = 2,
                    // which is accepted. Bytes 1 and 0 give 16, which is rejected, so only
                    // versions 1 to 3 pass.
                    int nFormatver = nSecurityid * 16 + nDevicecode;
                    if (nFormatver >= 1 && nFormatver <= 3)
                    {
                        // The three extractors run in this order on the same buffer, each told the
                        // format version; any failure stops the import before the camera is
                        // contacted.
                        nRetCode = GetSystemcfgFromPCSFile(ref buffer, ref bytesSystemCfg, nFormatver);
                        if (!IsSuccess(nRetCode))
                        {
                            throw new AdminConsoleException(nRetCode);
                        }
                        nRetCode = GetSetdataFromPCSFile(ref buffer, ref strSetdata, nFormatver);
                        if (!IsSuccess(nRetCode))
                        {
                            throw new AdminConsoleException(nRetCode);
                        }
                        nRetCode = GetCamEvrFromPCSFile(ref buffer, ref nCamEvrCount, ref aryCamEvrNames, ref aryCamEvrValues, ref aryCamEvr, nFormatver);
                        if (!IsSuccess(nRetCode))
                        {
                            throw new AdminConsoleException(nRetCode);
                        }

					    // カメラの現在のセットアップデータを取得する
					    int nRetCodeWk = 0;
                        // buffer is reused to receive the camera's current setup data; that
                        // snapshot is decoded and re-sent at the very end.
                        buffer = null;
                        // A failure here returns its code directly rather than throwing; the
                        // result is the same code either way.
                        nRetCodeWk = GetSetdata(ipAddr, ref buffer, bHttps);
                        if (!IsSuccess(nRetCodeWk))
					    {
                            return nRetCodeWk;
					    }
					
					    // Fills camNetworkInfo, which decides below whether FTP must be switched
					    // on and is later passed to the FTP uploads.
					    nRetCode = CheckedFTPpermission(ipAddr, ref camNetworkInfo, bHttps);  //2013/11/14 FTPS対応 ADD
					    if( false == IsSuccess( nRetCode ) )
					    {
						    throw new AdminConsoleException( nRetCode );
					    }

                        if (!camNetworkInfo.CanAccessFtp)  //2013/11/14 FTPS対応 ADD
                        {
                            // FTP is enabled only if the camera reports it as not accessible.
                            // Nothing here turns it back off directly; the FTPS entry below may
                            // set it again.
                            nRetCode = SetFTPserver(ipAddr, 1, bHttps);	//FTP有効化
					        if( false == IsSuccess( nRetCode ) )
					        {
						        throw new AdminConsoleException( nRetCode );
					        }
                        }

                        // The order matters: UploadCamEvr2, then the setup text, then
                        // UploadCamEvr. The env arrays go by ref, so the second env call sees
                        // whatever the first left in them.
                        nRetCode = UploadCamEvr2(ipAddr, ref nCamEvrCount, ref aryCamEvrNames, ref aryCamEvrValues, ref aryCamEvr, bHttps);  //2013/05/14 FTP同時送信対応 MOD
	                    if( false == IsSuccess( nRetCode ) )
	                    {
		                    throw new AdminConsoleException( nRetCode );
	                    }

					    nRetCode = UploadSetdata1(ipAddr, strSetdata, bHttps);
					    if( false == IsSuccess( nRetCode ) )
					    {
						    throw new AdminConsoleException( nRetCode );
					    }

                        nRetCode = UploadCamEvr(ipAddr, ref nCamEvrCount, ref aryCamEvrNames, ref aryCamEvrValues, ref aryCamEvr, bHttps); //2013/05/14 FTP同時送信対応 ADD
	                    if( false == IsSuccess( nRetCode ) )
	                    {
		                    throw new AdminConsoleException( nRetCode );
	                    }

                        // SetFTPInfo runs just before UploadFTPInfo, which sends the system config
                        // bytes together with any collected .conf files.
                        SetFTPInfo();
                        nRetCode = UploadFTPInfo(ipAddr, bytesSystemCfg, aryUploadFiles, camNetworkInfo, bHttps);  //2013/05/14 FTP同時送信対応 ADD
                        if( false == IsSuccess( nRetCode ) )
					    {
						    throw new AdminConsoleException( nRetCode );
					    }

                        //FTPサーバ設定
                        int buffSearchCnt = 0;
			            // Looks up the FTPS entry in the imported setup text and, if it is found,
			            // applies its value as the FTP server setting.
			            buffSearchCnt = strSetdata.IndexOf("FTPS,", 0);
                        if (buffSearchCnt >= 0)
                        {
                            // The value starts 6 characters after the match and ends 2 characters
                            // before the next newline. For FTPS,"1" ending in CRLF this extracts
                            // exactly 1. If no newline follows, the negative length makes
                            // Substring throw into the generic catch.
                            int ftpsStart = buffSearchCnt + 6;
                            int ftpsLen = strSetdata.IndexOf("\n", ftpsStart) - 2 - ftpsStart;
                            string strFTPSEngThrough = strSetdata.Substring(ftpsStart, ftpsLen);
                            int nFTPSEngThrough = Convert.ToInt32(-1);
                            // Non-numeric text is skipped silently, leaving FTP as set above; a
                            // number is passed straight to SetFTPserver.
                            if (int.TryParse(strFTPSEngThrough, out nFTPSEngThrough) == true)
                            {
                                nRetCode = SetFTPserver(ipAddr, nFTPSEngThrough, bHttps);
                                if( false == IsSuccess( nRetCode ) )
					            {
						            throw new AdminConsoleException( nRetCode );
					            }
                            }
                        }

                        string strCurSetdata = string.Empty;
                        // The snapshot read from the camera before any upload is decoded as UTF-8
                        // and sent last with UploadSetdata3, after all imported data has been
                        // applied.
                        strCurSetdata = Encoding.UTF8.GetString(buffer);
                        //２．アップロードCGIを実行する
                        ////※現在情報を退避したファイルをアップロードする
                        nRetCode = UploadSetdata3(ipAddr, strCurSetdata, camNetworkInfo, 1, bHttps);  //ADD
                        if (false == IsSuccess(nRetCode))
                        {
                            throw new AdminConsoleException(nRetCode);
                        }

                        //戻り値：成功
				        nRetCode = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                    }
                    else
                    {
                        nRetCode = MakeDllRetCode(7022, 5034);
				        throw new AdminConsoleException( nRetCode );
                    }
		        }
		        else
		        {
                    //↓【LPRアラーム機能】LOG保存エラー誤検知#62 KA.089対応 2015/09/28 MOD親元戻し
                    nRetCode = MakeDllRetCode(5005, 3019);
			        throw new AdminConsoleException( nRetCode );
		        }

	        }
	        catch (AdminConsoleException ex)
	        {
                Debug.WriteLine(ex.ToString());
                nRetCode = ex.ErrorCode;
	        }
	        catch (Exception ex)
	        {
                Debug.WriteLine(ex.ToString());
                nRetCode = MakeDllRetCode(5005, 5002);
	        }

            return nRetCode;
        }

        /// <summary>Language設定アップロード処理</summary>
        /// <param name="ipAddr">カメラの現プロパティを取得するデバイスのIPアドレス</param>
        /// <param name="httpPortNo">HTTPポート番号</param>
        /// <param name="ftpPortNo">FTPポート番号</param>
        /// <param name="userName">ユーザ名</param>
        /// <param name="password">パスワード</param>
        /// <param name="uploadFileName">設定ファイル名</param>
        /// <param name="modelName">機種名</param>
        /// <param name="getInfo">バージョン情報取得状態</param>
        /// <param name="bHttps">HTTPSフラグ</param>
        /// <returns>取得結果</returns>
        public override int UploadPropertyLanguage(IPAddress ipAddr, int httpPortNo, int ftpPortNo, string userName, string password, string uploadFileName, string modelName, ref StGetInfo getInfo, bool bHttps)
        {
            int nRetCode;

            // Declared outside the try block so the finally block can close the reader on every
            // path.
            StreamReader sr = null;

            CamNetworkInfo camNetworkInfo = null;  //2013/11/14 FTPS対応 ADD

            string strLine;
            try
            {
                // パラメータチェック
                if (null == ipAddr)
                {
                    throw new ArgumentNullException("ipAddr");
                }
                m_strAdminUserName = userName;
                m_strAdminPassword = password;
                m_nFtpPortNo = ftpPortNo;
                m_nHttpPortNo = httpPortNo;

                // The version is a string, and it is compared as text below.
                string ver = getInfo.ver;

                //拡張子
                string ext = Path.GetExtension(uploadFileName);

                // Only .dat files are accepted; the extension is checked before the file's
                // existence.
                if (string.Compare(ext, ".dat", true, CultureInfo.CurrentCulture) != 0)
                {
                    nRetCode = MakeDllRetCode(5005, 5034);
                    throw new AdminConsoleException(nRetCode);
                }

                if (System.IO.File.Exists(uploadFileName) == true)
                {
                    sr = new StreamReader(uploadFileName, System.Text.Encoding.UTF8);

                    if (null == sr)
                    {
                        nRetCode = MakeDllRetCode(5005, 5034);
                        throw new AdminConsoleException(nRetCode);
                    }

                    int deviceKind = -1;
                    // The model name maps to a camera model number, and IsModelUniphierS then
                    // sorts that number into the NETWORK_600 or NETWORK_600_LPR group that the
                    // checks below use.
                    deviceKind = DeviceInfoBasic.ChangeModelNo(SystemAdmin.eSaDeviceKinds.CAMERA, getInfo.name);
                    int deviceKindS2 = 0;
                    deviceKindS2 = DeviceInfoBasic.IsModelUniphierS((SystemAdmin.ModelCamera)deviceKind);

                    // ユニファイ機以外は対応外
                    if(ver.CompareTo("1.61") < 0 && deviceKindS2 == (int)ModelCameraUniphierS.NETWORK_600)
                    {
                        nRetCode = MakeDllRetCode(5005, 5006);
                        throw new AdminConsoleException(nRetCode);
                    }
                    if (ver.CompareTo("1.30") < 0 && deviceKindS2 == (int)ModelCameraUniphierS.NETWORK_600_LPR)
                    {
                        nRetCode = MakeDllRetCode(5005, 5006);
                        throw new AdminConsoleException(nRetCode);
                    }

                    //ファイルを読み込む
                    int languageKind = 0;

                    // Reads line by line until the first line that has a format keyword and either
                    // marker. "0x31" is tested first, so a line holding both markers selects 1.
                    // Keyword lines with neither marker are skipped.
                    while (sr.Peek() >= 0)
                    {
                        strLine = sr.ReadLine();
                        if (strLine.Contains("lang_format") || strLine.Contains("layout_format"))
                        {
                            if (strLine.Contains("0x31"))
                            {
                                languageKind = 1;
                                break;
                            }
                            else if (strLine.Contains("0x32"))
                            {
                                languageKind = 2;
                                break;
                            }
                        }
                    }
                    // The language kind must match the model group: 1 only with NETWORK_600, 2
                    // only with NETWORK_600_LPR. A mismatch, or a file with no marker (kind 0),
                    // falls to the 5005/5001 branch.
                    if (languageKind == 1 && deviceKindS2 == (int)ModelCameraUniphierS.NETWORK_600)
                    {
                        nRetCode = CheckedFTPpermission(ipAddr, ref camNetworkInfo, bHttps);  //2013/11/14 FTPS対応 ADD
                        if (false == IsSuccess(nRetCode))
                        {
                            throw new AdminConsoleException(nRetCode);
                        }

                        // FTP is switched on only when the camera has it off, and the switch back
                        // below runs under the same condition, so the camera's prior FTP state is
                        // restored.
                        if (!camNetworkInfo.CanAccessFtp)  //2013/11/14 FTPS対応 ADD
                        {
                            nRetCode = SetFTPserver(ipAddr, 1, bHttps);	//FTP有効化
                            if (false == IsSuccess(nRetCode))
                            {
                                throw new AdminConsoleException(nRetCode);
                            }
                        }

                        // If this upload fails, the exception skips the disable step below, so FTP
                        // stays enabled when it was switched on here.
                        nRetCode = UploadFTPInfoLanguage(ipAddr, uploadFileName, camNetworkInfo, bHttps);
                        if (false == IsSuccess(nRetCode))
                        {
                            throw new AdminConsoleException(nRetCode);
                        }

                        if (!camNetworkInfo.CanAccessFtp)  //2013/11/14 FTPS対応 ADD
                        {
                            nRetCode = SetFTPserver(ipAddr, 0, bHttps);	//FTP無効化
                            if (false == IsSuccess(nRetCode))
                            {
                                throw new AdminConsoleException(nRetCode);
                            }
                        }

                        //戻り値：成功
                        nRetCode = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                    }
                    else if (languageKind == 2 && deviceKindS2 == (int)ModelCameraUniphierS.NETWORK_600_LPR)
                    {
                        // Same steps as the NETWORK_600 branch: check access, enable FTP if
                        // needed, upload the file, then restore FTP.
                        nRetCode = CheckedFTPpermission(ipAddr, ref camNetworkInfo, bHttps);  //2013/11/14 FTPS対応 ADD
                        if (false == IsSuccess(nRetCode))
                        {
                            throw new AdminConsoleException(nRetCode);
                        }

                        if (!camNetworkInfo.CanAccessFtp)  //2013/11/14 FTPS対応 ADD
                        {
                            nRetCode = SetFTPserver(ipAddr, 1, bHttps);	//FTP有効化
                            if (false == IsSuccess(nRetCode))
                            {
                                throw new AdminConsoleException(nRetCode);
                            }
                        }

                        nRetCode = UploadFTPInfoLanguage(ipAddr, uploadFileName, camNetworkInfo, bHttps);
                        if (false == IsSuccess(nRetCode))
                        {
                            throw new AdminConsoleException(nRetCode);
                        }

                        if (!camNetworkInfo.CanAccessFtp)  //2013/11/14 FTPS対応 ADD
                        {
                            nRetCode = SetFTPserver(ipAddr, 0, bHttps);	//FTP無効化
                            if (false == IsSuccess(nRetCode))
                            {
                                throw new AdminConsoleException(nRetCode);
                            }
                        }

                        //戻り値：成功
                        nRetCode = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                    }
                    else
                    {
                        // Covers both an unmatched language marker and a model that is neither of
                        // the two supported groups.
                        nRetCode = MakeDllRetCode(5005, 5001);
                        throw new AdminConsoleException(nRetCode);
                    }
                }
                else
                {
                    // A missing .dat file returns the same 5005/3019 code that UploadProperty uses
                    // for a missing .pcs file.
                    nRetCode = MakeDllRetCode(5005, 3019);
                    throw new AdminConsoleException(nRetCode);
                }
            }
            catch (AdminConsoleException ex)
            {
                Debug.WriteLine(ex.ToString());
                nRetCode = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
                nRetCode = MakeDllRetCode(5005, 5002);
            }
            finally
            {
                // Runs after either catch block as well, so the file handle is released even when
                // validation or an upload fails.
                if (null != sr)
                {
                    sr.Close();
                }
            }

            // Always an encoded result code: success, a code raised inside the method, or
            // 5005/5002 for an unexpected exception.
            return nRetCode;
        }

        #endregion
    }

}
