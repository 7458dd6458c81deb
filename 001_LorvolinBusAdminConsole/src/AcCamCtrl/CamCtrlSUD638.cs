/*
 * Drives an S2-type SUD638 camera over HTTP. Reboot and firmware-end waits add long fixed sleeps
 * before handing off to the parent class. A setup-data upload first reads the camera's current
 * setdata.dat, and may query or set /cgi-bin/reg_user, to decide the auth flags. It then posts the
 * new file to /cgi-bin/data_upload, waits for the camera to come back (a timed wait or GetInfo
 * polling), and re-sends the earlier settings text through UploadSetdata3. Results travel as codes
 * built by DeviceCtrl.MakeDllRetCode; AdminConsoleException carries such a code and the catch
 * blocks turn it back into a return value. Each HTTP step puts a fresh ProtocolHttp into the
 * shared m_ProtocolHttp field, so all calls on one instance share that field.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading;
using System.Diagnostics;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;

using System.Net;


namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
    /// <summary>
    /// Derives from CamCtrlSFV631L and replaces only the waits, the S2 setdata upload and the S2
    /// file download; CamCtrlS3111L derives from this class in turn.
    /// </summary>
    public class CamCtrlSUD638 : CamCtrlSFV631L
    {
        /// <summary>
        /// Reports the SUD638 model number; CamCtrlS3111L overrides it again, so a caller reading
        /// ModelNo sees the most derived model.
        /// </summary>
        public override int ModelNo
        {
            get
            {
                return (int)KnModelNo.ModelSUD638;
            }
        }

        public CamCtrlSUD638()
        {
        }

        /// <summary>
        /// Used after a setdata upload when ping checking is on (see UpdateSetdataS2): a fixed 90 s
        /// sleep, then the parent's end-of-firmware wait.
        /// </summary>
        protected int WaitForEndofUpdateSetdata(IPAddress iPAddress, int httpPortNo, string userName, string password, bool bHttps)
        {
            Thread.Sleep(90000);
            // A base call is not virtual, so this reaches CamCtrlSFV631L's wait directly. It skips
            // the 17-minute sleep in this class's WaitForEndofUpdateFirmware and any sleep a
            // subclass adds to that override.
            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password, bHttps);
        }

        protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password, bool bHttps )
        {
            // 1020000 ms is 17 minutes of fixed delay before the parent's wait starts.
            // CamCtrlS3111L sleeps 480 s and then calls this override, so for that model the fixed
            // delay comes to 1500 s in total.
            Thread.Sleep(1020000);
            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password, bHttps);
        }

        protected override int WaitForReboot()
        {
            //カメラのファームウェアの実行速度が遅い為、とりあえず固定値で17分待っておく。
            Thread.Sleep(1020000);
            // Success is returned whatever state the camera is in, since nothing is checked after
            // the sleep.
            return DeviceCtrl.MakeDllRetCode((int)StdCamCtrl.DllReturnCode.Success,
                                              (int)StdCamCtrl.DllReturnCode.Success);
        }


        /// <summary>
        /// S2以降のカメラへのセットデータ更新
        /// </summary>
        /// <param name="iPAddr"></param>
        /// <param name="nHttpPortNo"></param>
        /// <param name="strUserName"></param>
        /// <param name="strPassword"></param>
        /// <param name="strExtentionFile"></param>
        /// <param name="modelName"></param>
        /// <param name="bHttps"></param>
        /// <returns></returns>
        protected override int UploadPropertyS2(IPAddress iPAddr, int nHttpPortNo, string strUserName,
            string strPassword, string strExtentionFile, string modelName, bool bHttps)
        {
            // Holds the result on every path: the catch blocks overwrite it with their own code,
            // and it is returned after the finally block.
            int dllRetCode;

            // Stored in instance fields before any network call, so inherited members that read
            // them see this call's credentials and port.
            m_strAdminUserName = strUserName;
            m_strAdminPassword = strPassword;
            m_nHttpPortNo = nHttpPortNo;

            System.String strExtension = System.IO.Path.GetExtension(strExtentionFile);
            // The comparison ignores case, so "SETDATA.DAT" passes while ".txt" or a name with no
            // extension fails. This throw sits outside the try below, so the AdminConsoleException
            // reaches the caller instead of being turned into a return code.
            if (0 != System.String.Compare(strExtension, ".dat", true, System.Globalization.CultureInfo.CurrentCulture))
            {
                dllRetCode = DeviceCtrl.MakeDllRetCode((int)StdCamCtrl.FunctionId.FidUpdateSetdata,
                                                        (int)StdCamCtrl.DllReturnCode.Err_ZXX_ZXXX_XXXXX_100034);
                throw new AdminConsoleException(dllRetCode);
            }

            // Used only in the log text of the catch blocks.
            string strIP = ConvertIp.ToString(iPAddr.GetAddressBytes());

            // This flag also drives the finally block: while it stays true, no user=0 registration
            // is posted.
            bool bUAUTH = true;                 //UAUTHの初期値が0以外のとき true
            // Set only after UpdateSetdataS2 succeeds; the finally block uses it to decide whether
            // the user=1 registration must still be undone.
            bool bUploaded = false;

            try
            {
                // Save setdata.dat
                byte[] response = null;
                // Reads the camera's current setdata.dat. A failure returns here before any
                // reg_user call, with bUAUTH still true, so the finally block posts nothing.
                dllRetCode = GetSetdata(iPAddr, ref response, bHttps);
                if (!DeviceCtrl.IsSuccess(dllRetCode))
                {
                    return dllRetCode;
                }

                #region 取得したファイルの中をチェック

                // The same bytes are decoded again below and re-sent through UploadSetdata3 after
                // the new upload.
                string responseText = System.Text.Encoding.UTF8.GetString(response);

                string sAuth = String.Empty;
                string sAuthMethod = String.Empty;
                string sKeyword = AUTH_TYPE;
                bool bUAUTHMTD = true;              //UAUTHMTDの初期値が0以外のとき true
                // Counts how many of the two setdata keys left the auth state undecided; each
                // decided key lowers it by one.
                int iCountnoAuth = 2;

                // A UAUTH of "0" or "1" decides the first key. Any other value, an empty one
                // included, leaves the count at 2 and bUAUTH true.
                sAuth = GetKeywordString2(sKeyword, responseText);
                if (sAuth == "0")
                {
                    bUAUTH = false;
                    iCountnoAuth = 1;
                }
                else if (sAuth == "1")
                {
                    iCountnoAuth = 1;
                }

                sKeyword = AUTH_METHOD;
                sAuthMethod = GetKeywordString2(sKeyword, responseText);
                // Trace: UAUTH=1 with UAUTHMTD=2 gives 2→1→0. UAUTH absent with UAUTHMTD=1 gives
                // 2→1. Only an undecided UAUTH together with an empty UAUTHMTD keeps 2 and leads
                // to the reg_user query below.
                if (sAuthMethod == "2")
                {
                    bUAUTHMTD = false;
                    iCountnoAuth--;
                }
                else if ( sAuthMethod == String.Empty )
                {
                    // An empty method clears bUAUTHMTD without counting the key as decided, which
                    // is why the count can stay at 2.
                    bUAUTHMTD = false;
                }
                else
                {
                    iCountnoAuth--;
                }
                #endregion


                // Reached only when setdata.dat settled neither key, so the camera's reg_user CGI
                // is asked for the current values.
                if (iCountnoAuth == 2)
                {
                    #region Auth取得で上の場合(0 1AND2)

                    // No field of that name is declared in this class, so this.m_ProtocolHttp and
                    // base.m_ProtocolHttp are the same field, and objHttp1 is the instance just
                    // created.
                    this.m_ProtocolHttp = new ProtocolHttp ( iPAddr, nHttpPortNo, strUserName, strPassword );
                    ProtocolHttp objHttp1 = base.m_ProtocolHttp;
                    if (bHttps == true)
                    {
                        objHttp1.HostAddressHttps = ConvertIp.ToString( iPAddr.GetAddressBytes() );
                    }

                    int     iStatus = -1;
                    string sRes = string.Empty;
                    string targetUrl = null;
                    string postMessage = null;

                    // プロトコルによりポスティングするテキストデータを作成
                    postMessage = string.Empty;

                    targetUrl = "/cgi-bin/reg_user";

                    // An empty body only reads the registration state; the REGUSER keywords are
                    // then looked up in the response text.
                    dllRetCode = base.m_ProtocolHttp.HttpPost(targetUrl, "application/x-www-form-urlencoded", postMessage, ref iStatus, ref sRes, bHttps);
                    if ( !m_ProtocolHttp.IsSuccess( dllRetCode ) )
                    {
                        // Only a return code of 404 is taken as a camera without this CGI, which
                        // clears both flags. Any other failure returns at once with bUAUTH still
                        // true, so no user=0 post follows.
                        if ( 404 == dllRetCode )
                        {
                            // CGI非対応のカメラ
                            bUAUTH = false;
                            bUAUTHMTD = false;
                        }
                        else
                        {
                            // CGI対応のカメラだが利用者権限がない
                            return dllRetCode;
                        }
                    }
                    else
                    {
                        // On success both flags start true and are cleared only by what the
                        // response says.
                        bUAUTH = true;
                        bUAUTHMTD = true;

                        string sUAUTH = String.Empty;
                        string sUAUTHMTD = String.Empty;
                        string sREGUSER_KEYWORD = REGUSER_AUTH_TYPE;
                        sUAUTH = GetKeywordString(sREGUSER_KEYWORD, sRes);
                        // Spaces are stripped before comparing, so a value written as " 1" still
                        // counts as "1".
                        sUAUTH = sUAUTH.Replace( " " , "" );
                        if( sUAUTH != "1" )
                        {
                            bUAUTH = false;
                        }


                        sREGUSER_KEYWORD = REGUSER_AUTH_METHOD;
                        sUAUTHMTD = GetKeywordString(sREGUSER_KEYWORD, sRes);
                        sUAUTHMTD = sUAUTHMTD.Replace( " " , "" );
                        // A method of "2", or none at all, means the upload below is built without
                        // auth content.
                        if ( sUAUTHMTD == "2" || sUAUTHMTD == string.Empty )
                        {
                            bUAUTHMTD = false;
                        }
                    }

                    #endregion
                }

                // UAUTH/UAUTHMTDの初期値が、1/2以外かつ reg_user.cgi で0登録済みの場合 あるいは
                // 上#region でダウンロードした setdata.datに UAUTH= 、UAUTHMTD= が無いもしくは0 の場合
                if ( !bUAUTH )
                {
                    // Registers with user=1 whenever bUAUTH ended false: from setdata.dat, from
                    // the reg_user response, or from the 404 case. If the upload then fails to
                    // complete, the finally block posts user=0.
                    this.m_ProtocolHttp = new ProtocolHttp ( iPAddr, nHttpPortNo, strUserName, strPassword );
                    ProtocolHttp objHttp1 = base.m_ProtocolHttp;
                    if (bHttps == true)
                    {
                        objHttp1.HostAddressHttps = ConvertIp.ToString( iPAddr.GetAddressBytes() );
                    }

                    int     iStatus = -1;
                    string sRes = string.Empty;
                    string targetUrl = null;
                    string postMessage = null;

                    // プロトコルによりポスティングするテキストデータを作成
                    postMessage = "user=1";

                    targetUrl = "/cgi-bin/reg_user";

                    dllRetCode = base.m_ProtocolHttp.HttpPost(targetUrl, "application/x-www-form-urlencoded", postMessage, ref iStatus, ref sRes, bHttps);

                    // S2タイプは 全ての初期設定がリブート後に有効になるため、
                    // 再起動があるかもしれないこの時点でセットデータの更新が全て終わったものと見なす。
                    dllRetCode = DeviceCtrl.MakeDllRetCode((int)StdCamCtrl.DllReturnCode.Success,
                                                            (int)StdCamCtrl.DllReturnCode.Success);

                    DeviceCtrl.StGetInfo stGetInfo = null;
                    DeviceCtrl.GetInfo(iPAddr, nHttpPortNo, strUserName, strPassword, modelName, ref stGetInfo, bHttps);
                }

                // bUAUTHMTD becomes the bAuth argument, which chooses whether the multipart upload
                // carries auth content.
                dllRetCode = UpdateSetdataS2(iPAddr, nHttpPortNo, strUserName, strPassword, strExtentionFile, modelName, bHttps, bUAUTHMTD);

                if (!DeviceCtrl.IsSuccess(dllRetCode))
                {
                    return dllRetCode;
                }

                // Once set, later failures no longer trigger the user=0 post in finally.
                bUploaded = true;

                CamNetworkInfo objCamNetworkInfo = null;
                string sSetDataText = string.Empty;
                long lLoad = 1;

                sSetDataText = Encoding.UTF8.GetString(response);

                // Sends the settings text downloaded at the start, after the new file has gone up
                // and the camera has come back. A failure here is returned even though bUploaded
                // is already true.
                dllRetCode = base.UploadSetdata3( iPAddr, sSetDataText, objCamNetworkInfo, lLoad, bHttps );

                if (!DeviceCtrl.IsSuccess(dllRetCode))
                {
                    return dllRetCode;
                }
            }
            catch (AdminConsoleException adEx)
            {
                // Exceptions become return codes here: an AdminConsoleException keeps its own
                // code, and anything else maps to the general update-setdata error.
                dllRetCode = adEx.ErrorCode;
                string strErr = String.Format("IP:{0} UpdateSetdataPics:{1}", strIP, adEx.ToString());
                System.Diagnostics.Debug.WriteLine(strErr);
                SharedInstance.AppLog.Write(adEx.ToString());
            }
            catch (Exception ex)
            {
                dllRetCode = DeviceCtrl.MakeDllRetCode((int)StdCamCtrl.FunctionId.FidUpdateSetdata,
                                                        (int)StdCamCtrl.DllReturnCode.Err_ZZZ_ZZZ_ZZZZZ_100002);
                string strErr = String.Format("IP:{0} UpdateSetdataPicsError:{1}", strIP, ex.ToString());
                System.Diagnostics.Debug.WriteLine(strErr);
                SharedInstance.AppLog.Write(ex.ToString());
            }
            finally
            {
                // カメラ起動時に接続ID=2になる問題を回避するため、自分の電源ONまたはセットデータ更新後、あるいはカメラ再起動後に
                // reg_user.cgi で利用者権限ありの場合は 0登録解除、認証なしの場合は 0登録してしておく
                if ( !bUAUTH && !bUploaded )
                {
                    /* Auth認証なしで利用者権限を登録したままにしておくと、セットデータアップロードが通った時点で自身がセットアップツールの
                    //権限を得たままになってしまう。そのあと、利用者権限 = 0 でセットデータアップロードすると自分自身のクライアント側でコネクションリセットエラーになる */
                    this.m_ProtocolHttp = new ProtocolHttp ( iPAddr, nHttpPortNo, strUserName, strPassword );
                    ProtocolHttp objHttp1 = base.m_ProtocolHttp;
                    if (bHttps == true)
                    {
                        objHttp1.HostAddressHttps = ConvertIp.ToString( iPAddr.GetAddressBytes() );
                    }

                    int     iStatus = -1;
                    string sRes = string.Empty;
                    string targetUrl = null;
                    string postMessage = null;

                    // プロトコルによりポスティングするテキストデータを作成
                    postMessage = "user=0";
                    // This POST's return code is not assigned anywhere, so the cleanup never
                    // changes the value the method returns.
                    targetUrl = "/cgi-bin/reg_user";

                    // カメラ起動時に接続ID=2になる問題を回避するため、セットデータ更新後、あるいはカメラ再起動後に reg_user.cgi で0を登録しておく
                    base.m_ProtocolHttp.HttpPost(targetUrl, "application/x-www-form-urlencoded", postMessage, ref iStatus, ref sRes, bHttps);
                }
            }
            return dllRetCode;
        }


        /// <summary>
        /// Polls the camera after a setdata upload when ping checking is off. maxWaitTime and
        /// pollingTime are in milliseconds; UpdateSetdataS2 passes 1200000 and 60000, so the camera
        /// is queried about once a minute for up to about 20 minutes.
        /// </summary>
        protected int WaitForRebootSetdataNotPing (
            IPAddress ipAddr, int httpPort, string userName, string password,
            int maxWaitTime, int pollingTime, bool bHttps )
        {
            // These 3.5 minutes pass before the first query and do not count toward maxWaitTime,
            // because t1 is taken afterwards.
            Thread.Sleep( 210000 );

            int     nRet;
            DateTime t1 = DateTime.Now;

            ProtocolIcmp icmp = new ProtocolIcmp();
            DeviceCtrl.StGetInfo stInfo = null;
            string sModelName = string.Empty;
            // An empty model name is passed on every query.
            nRet = DeviceCtrl.GetInfo (
            this.DeviceType,
            ipAddr,
            httpPort,
            userName,
            password,
            sModelName,
            ref stInfo,
            bHttps );
            // If the first query succeeds, success is returned without entering the loop.
            if ( DeviceCtrl.IsSuccess( nRet ) )
            {
                nRet = DeviceCtrl.MakeDllRetCode( (int)StdCamCtrl.DllReturnCode.Success, (int)StdCamCtrl.DllReturnCode.Success );
                return nRet;
            }
            while( !DeviceCtrl.IsSuccess( nRet ) )
            {
                // The error detail is integer-divided by 100, so a detail of 401 gives 4 and 503
                // gives 5. Details in those two hundreds are treated as an answer from the camera
                // and end the wait with success.
                int     iErrorCode = DeviceCtrl.GetDllErrDetail( nRet ) / 100;
                if( iErrorCode == 4
                    ||
                    iErrorCode == 5
                )
                {
                    nRet = DeviceCtrl.MakeDllRetCode((int)StdCamCtrl.DllReturnCode.Success, (int)StdCamCtrl.DllReturnCode.Success);
                    return nRet;    // 正常応答の場合
                }

                TimeSpan ts = DateTime.Now - t1;
                // Elapsed time is cut to whole seconds before scaling. With 1200000, 1200.7 s
                // gives 1200000, which is not past the limit; the timeout fires only from 1201 s
                // and returns the sub power-on error code.
                if( maxWaitTime < (int)ts.TotalSeconds * 1000 )
                {
                    nRet = DeviceCtrl.MakeDllRetCode((int)SubControl.FunctionId.FidSubPowerOn,
                                                    (int)SubControl.DllReturnCode.Err_SPO_ZZZ_ZZZZZ_100017);
                    return nRet;
                }

                // The timeout check comes before this sleep, so the last query can start up to one
                // pollingTime after maxWaitTime has passed.
                Thread.Sleep( pollingTime );

                nRet = DeviceCtrl.GetInfo (
                this.DeviceType,
                ipAddr,
                httpPort,
                userName,
                password,
                sModelName,
                ref stInfo,
                bHttps );
            }
            // Reached only when a query inside the loop succeeded.
            nRet = DeviceCtrl.MakeDllRetCode( (int)StdCamCtrl.DllReturnCode.Success, (int)StdCamCtrl.DllReturnCode.Success );
            return nRet;
        }

#region DownloadFile_S2
        /// <summary>
        /// Downloads one kind of file from the camera into strWinSavePath, named strWinSaveFileName
        /// plus an extension chosen by nType. Failures are logged and returned as save-camera-log
        /// codes rather than thrown.
        /// </summary>
        protected override int DownloadFile_S2(IPAddress ipAddr, int nHttpPortNo, string strUserName, string strPassword,
                                string strWinSavePath, string strWinSaveFileName, int nType, bool bHttps)
        {

            string strSendToMessage = null;
            
            ProtocolHttp objHttp = new ProtocolHttp(ipAddr, nHttpPortNo, strUserName, strPassword);
            WebResult objWebResult = null;
            strSendToMessage = String.Empty;

            if (bHttps == true)
            {
                objHttp.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());
            }
            
            try
            {

                // An empty path, a missing folder and a null address all produce the same code, so
                // a caller cannot tell them apart from the result.
                if ( true == String.IsNullOrEmpty( strWinSavePath ) )
                {
                    throw new AdminConsoleException( DeviceCtrl.MakeDllRetCode( ( int )StdCamCtrl.FunctionId.FidSaveCamLog, 
                                                                                ( int )StdCamCtrl.DllReturnCode.Err_SCL_ZZZ_FFFFF_100001 ) );
                }

                if( false == Directory.Exists( strWinSavePath ) )
                {
                    throw new AdminConsoleException( DeviceCtrl.MakeDllRetCode( ( int )StdCamCtrl.FunctionId.FidSaveCamLog, 
                                                                                ( int )StdCamCtrl.DllReturnCode.Err_SCL_ZZZ_FFFFF_100001 ) );
                }

                if ( null == ipAddr )
                {
                    throw new AdminConsoleException( DeviceCtrl.MakeDllRetCode( ( int )StdCamCtrl.FunctionId.FidSaveCamLog, 
                                                                                ( int )StdCamCtrl.DllReturnCode.Err_SCL_ZZZ_FFFFF_100001 ) );
                }

                // Stored in the instance field before the download starts.
                m_IPAddress = ipAddr;

			    FileCtrl fileCtrl = new FileCtrl();
	
   			    // Timeouts are seven times the shared defaults, with three retries 3000 ms apart,
   			    // for the whole-file responses below.
   			    objHttp.TimeoutSend = DeviceCtrl.HttpSendTimeout * 7;
			    objHttp.TimeoutRecv = DeviceCtrl.HttpRecvTimeout * 7;
			    objHttp.RetryCnt = 3;
			    objHttp.RetryInterval = 3000;


                int nStatus = -1;
                string sDetail = String.Empty;
                string sFilePath = string.Empty;

                // SetupData saves as .dat, SysLog as .tgz and SceneFile as .txt; for example,
                // "cam1" with SetupData writes cam1.dat in the folder. Any other nType leaves
                // objWebResult null, so the status check below throws and the general catch
                // returns Err_SCL_ZZZ_ZZZZZ_100002.
                if ( nType == (int)StdUnit.ESaveCamLogType.SetupData )
                {
                    /*** setdata.dat***/
                    objWebResult =
                        objHttp.HttpGet( "/cgi-bin/data_download?kind=setupdata", StdProtocolCommon.ResponseTypes.FileData, bHttps );

                    sFilePath = Path.Combine( strWinSavePath, String.Format( "{0}.dat", strWinSaveFileName ) );
                    
                }
                else if (nType ==  (int)StdUnit.ESaveCamLogType.SysLog )
                {
                    /*** systemlog ***/					
				   objWebResult =
                        objHttp.HttpGet( "/cgi-bin/data_download?kind=systemlog", StdProtocolCommon.ResponseTypes.FileData, bHttps );

                    sFilePath = Path.Combine( strWinSavePath, String.Format( "{0}.tgz", strWinSaveFileName ) );
                }
                else if (nType == (int)StdUnit.ESaveCamLogType.SceneFile )
                {
                    /*** scenefile ***/
                    objWebResult =
                        objHttp.HttpGet( "/cgi-bin/data_download?kind=scenefile", StdProtocolCommon.ResponseTypes.FileData, bHttps );

                    sFilePath = Path.Combine( strWinSavePath, String.Format( "{0}.txt", strWinSaveFileName ) );
                }

                // A failing status code becomes the detail part of the returned code.
                if( false == objHttp.IsSuccess( objWebResult.StatusCode ) )
                {
                    throw new AdminConsoleException( DeviceCtrl.MakeDllRetCode( (int)StdCamCtrl.FunctionId.FidSaveCamLog, objWebResult.StatusCode ) );
                }

                // A null body writes no file but still ends in success.
                if ( objWebResult.ResponseByteArray != null )
                {
                    // FileCtrl's error detail is rewrapped under the save-camera-log function id.
                    int iRet = fileCtrl.Save( objWebResult.ResponseByteArray, sFilePath );
                    if ( false == FileCtrl.IsSuccess( iRet ) )
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)StdCamCtrl.FunctionId.FidSaveCamLog, FileCtrl.GetDllErrDetail(iRet)));
                    }
                }
            }
            catch (AdminConsoleException exAdministratorConsole)
            {
                SharedInstance.AppLog.Write( exAdministratorConsole.ToString());
                return exAdministratorConsole.ErrorCode;
            }
            catch (Exception ex)
            {
                SharedInstance.AppLog.Write( ex.ToString());
                return DeviceCtrl.MakeDllRetCode( (int)StdCamCtrl.FunctionId.FidSaveCamLog, (int)StdCamCtrl.DllReturnCode.Err_SCL_ZZZ_ZZZZZ_100002);
            }

            return DeviceCtrl.MakeDllRetCode( (int)StdCamCtrl.DllReturnCode.Success, (int)StdCamCtrl.DllReturnCode.Success);
        }

#endregion


        /// <summary>
        /// 認証有りのセットアップデータを送信する処理。
        /// </summary>
        /// <param name="iPAddr">送信先IPアドレス</param>
        /// <param name="nHttpPortNo">送信先ポート番号</param>
        /// <param name="strUserName">ユーザ名</param>
        /// <param name="strPassword">パスワード</param>
        /// <param name="strExtentionFile">送信ファイルフルパス</param>
        /// <param name="modelName">対象機器のモデル名</param>
        /// <param name="bHttps">送信プロトコル if(true) https else http </param>
        /// <param name="bAuth">認証追加したコンテンツにするか</param>
        /// <returns></returns>
        private int UpdateSetdataS2(IPAddress iPAddr, int nHttpPortNo, string strUserName,
            string strPassword, string strExtentionFile, string modelName, bool bHttps, bool bAuth)
        {
            // Success comes only after both the upload and the reboot wait succeed. The wait's
            // failure code is returned unchanged, and exceptions become codes in the catch blocks.
            int dllRetCode;

            // 送信データの作成
            List<HttpContent> lstHttpContent = null;

            // Create Send Contents

            string strIP = ConvertIp.ToString(iPAddr.GetAddressBytes());

            try
            {
                DateTime startTime = DateTime.Now;      // SetUpData

                // Replaces whatever ProtocolHttp the reg_user steps in UploadPropertyS2 left in
                // the shared field.
                this.m_ProtocolHttp = new ProtocolHttp ( iPAddr, nHttpPortNo, strUserName, strPassword );

                if ( bHttps == true )
                {
                    this.m_ProtocolHttp.HostAddressHttps = ConvertIp.ToString( iPAddr.GetAddressBytes() );
                }

                // The send timeout is derived from the file being uploaded, and the receive
                // timeout is set to the same value.
                int sendTimeout = CalculateVersionUpSendTimeout(strExtentionFile);
                this.m_ProtocolHttp.TimeoutSend = sendTimeout;
                this.m_ProtocolHttp.TimeoutRecv = m_ProtocolHttp.TimeoutSend;

                lstHttpContent = new List<HttpContent>();

                // Send Upload Datum
                Debug.WriteLine(String.Format( "IP:{0} Now Sending... new setdata data! Send timeout:{1}", strIP, sendTimeout ));

                // The multipart body has three parts: the file under the field name setdata_pics,
                // datascorp set to 0, and kind set to setupdata. HttpPostUploadS2 also gets the
                // file path and bAuth.
                lstHttpContent.Add( new HttpContent ( ProtocolHttp.ContentType.File, "setdata_pics", Path.GetFileName( strExtentionFile ), ProtocolHttp.EncryptType.eHttpEncryptNone ) );
                lstHttpContent.Add( new HttpContent ( ProtocolHttp.ContentType.Text, "datascorp", 0, ProtocolHttp.EncryptType.eHttpEncryptNone ) );
                lstHttpContent.Add( new HttpContent ( ProtocolHttp.ContentType.Text, "kind", "setupdata", ProtocolHttp.EncryptType.eHttpEncryptNone ) );


                string targetUrl = null;
                targetUrl = "/cgi-bin/data_upload";

                int lSendTotal = -1;
                string sTemp = string.Empty;

                dllRetCode = base.m_ProtocolHttp.HttpPostUploadS2( targetUrl,
                                                                 lstHttpContent.AsReadOnly(),
                                                                 strExtentionFile,
                                                                 ref lSendTotal, 
                                                                 ref sTemp, 
                                                                 bAuth );


                if ( !m_ProtocolHttp.IsSuccess( dllRetCode ) )
                {
                    SharedInstance.AppLog.Write( String.Format( "CGI Err: Uri:{0:s} cgi:{1:s} httpState:{2:d} httpRes:{3:s} .NetErrText{4:s}", this.m_ProtocolHttp.UriText, "upload", lSendTotal, sTemp, this.m_ProtocolHttp.LastOsError ) );
                    // lSendTotal is logged as the HTTP state and used as the detail of the thrown
                    // code.
                    throw new AdminConsoleException( DeviceCtrl.MakeDllRetCode( (int)StdCamCtrl.FunctionId.FidUpdateSetdata, lSendTotal ) );
                }
               TimeSpan spanTime = DateTime.Now - startTime;
               DateTime wktemp = DateTime.Now;
                
               Debug.WriteLine(String.Format( "{0} IP:{1} ファイル送信所要時間:{2}   Now waiting for reboot...", wktemp.ToString(), strIP, spanTime.ToString() ));

               DateTime rebootTime = DateTime.Now;
               // Resetting startTime makes the second span measure only the reboot wait, not the
               // file transfer.
               startTime = rebootTime;

               // DeviceCtrl.ChkBoxPing chooses the wait. True means the 90 s sleep plus the
               // parent's wait; false means GetInfo polling for up to 1200000 ms, every 60000 ms.
               if ( DeviceCtrl.ChkBoxPing == true)
               {
                  dllRetCode = WaitForEndofUpdateSetdata(iPAddr, nHttpPortNo, strUserName, strPassword, bHttps);
                  if (!DeviceCtrl.IsSuccess(dllRetCode))
                  {
                     return dllRetCode;
                  }
               }
               else
               {
                  dllRetCode = WaitForRebootSetdataNotPing(iPAddr, nHttpPortNo, strUserName, strPassword, 1200000, 60000, bHttps);
                  if ( !DeviceCtrl.IsSuccess( dllRetCode ) )
                  {
                     return dllRetCode;
                  }
              }



               spanTime = DateTime.Now - startTime;
               DateTime end = DateTime.Now;
               
               SharedInstance.AppLog.Write(String.Format( "{0} IP:{1} 設定アップロードに伴う、カメラの自発的再起動待ち所要時間:{2}", end.ToString(), strIP, spanTime.ToString() ));

                dllRetCode = DeviceCtrl.MakeDllRetCode((int)StdCamCtrl.DllReturnCode.Success,
                                                        (int)StdCamCtrl.DllReturnCode.Success);
            }
            catch (AdminConsoleException adEx)
            {
                dllRetCode = adEx.ErrorCode;
                string strErr = String.Format("IP:{0} UpdateSetdataPics:{1}", strIP, adEx.ToString());
                System.Diagnostics.Debug.WriteLine(strErr);
                SharedInstance.AppLog.Write(adEx.ToString());
            }
            catch (Exception e)
            {
                dllRetCode = DeviceCtrl.MakeDllRetCode((int)StdCamCtrl.FunctionId.FidUpdateSetdata,
                                                        (int)StdCamCtrl.DllReturnCode.Err_ZZZ_ZZZ_ZZZZZ_100002);
                string strErr = String.Format("IP:{0} UpdateSetdataPicsError:{1}", strIP, e.ToString());
                System.Diagnostics.Debug.WriteLine(strErr);
                SharedInstance.AppLog.Write(e.ToString());
            }
            finally
            {
            }

            return dllRetCode;
        }


        private static string AUTH_TYPE = "UAUTH";                                  // setdata.dat に認証ON認証OFFを取得
        private static string AUTH_METHOD = "UAUTHMTD";                             // setdata.dat に認証方法を取得
        /// <summary>
        /// Both REGUSER keys are looked up with GetKeywordString in the reg_user response, and
        /// their values have spaces removed before comparison.
        /// </summary>
        private static string REGUSER_AUTH_TYPE = "var iUser";                      // reg_user.cgi に管理者権限あり認証ON認証OFFを取得
        private static string REGUSER_AUTH_METHOD = "var giAuth";                   // reg_user.cgi に認証方法を取得
    }
}
