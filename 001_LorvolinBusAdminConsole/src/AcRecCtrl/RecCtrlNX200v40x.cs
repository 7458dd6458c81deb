/*
 * Uploads and downloads a recorder's settings files. Each operation either goes over HTTP(S) CGI
 * calls or hands off to the base class, which the comments call the FTP path. An upload goes over
 * CGI only when getInfo.cgiLogDownload is set and the file ends in .grp or .bin. It logs in, posts
 * the file to fileupload.cgi, asks for a setup reload if IsSetupBinFile says so, and logs out. The
 * download overloads all funnel into one method that, when bCGIDownload is set, logs in, fetches
 * up to three files by GET and saves them into a folder. That method changes m_nHttpPortNo during
 * the session and restores it in a finally block, so it does not leave a changed port behind.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Net.Sockets;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    /// <summary>
	/// <para>Class description:</para>
	/// <para>Description of the device to a derived class</para>
	/// </summary>
    public class RecCtrlNX200v40x : RecCtrlNX200v23x
    {
        /// <summary>
        /// Sets the setup file name for this model after the base constructor has run, so this
        /// value is the one left in m_CurSetupFileName.
        /// </summary>
        public RecCtrlNX200v40x()
            : base()
        {
            m_CurSetupFileName = "nx200set.bin";
        }

		// 設定ファイルアップロード
		public override int UploadProperty(System.Net.IPAddress iPAddr, int httpPortNo, int ftpPortNo,
			string userName, string password, string uploadFileName, string modelName, ref Lorvolin.Bus.AdminConsole.AcRecCamCtrl.DeviceCtrl.StGetInfo getInfo, bool bHttps /* = false */, int httpsPortNo /* = 23518 */)
		{
			int ret;
			// Only the CGI-capable case is handled here; every other combination goes to
			// base.UploadProperty with the arguments unchanged.
			if(getInfo.cgiLogDownload == true)
			{
				// The null check covers only the CGI branch, because iPAddr is dereferenced below
				// for logging, the HTTPS host and the reload call.
				if(null == iPAddr)
				{	//引数が指定されていない場合
					throw new ArgumentNullException("ipAddr");	//ArgumentNullException
				}

				// Path.GetExtension keeps the leading dot, so "site.grp" yields ".grp", which
				// ToUpper turns into ".GRP". A name with no extension gives an empty string and
				// falls through to the base upload.
				string extention = Path.GetExtension(uploadFileName);
				if(extention.ToUpper() == ".GRP" || extention.ToUpper() == ".BIN")
				{	//グルーピングファイルは、CGI対応
					WebResult httpStat;

					//アップロード先のIPアドレスを保持
					m_IPAddress = iPAddr;

					string contentName;
					// wPort starts as the HTTP port and becomes the HTTPS port only when
					// httpsPortNo is non-zero. Every later port choice picks between wPort and
					// httpPortNo by the final bHttps.
					int wPort = httpPortNo;
					List<HttpContent> content;
					string filePath = null;
					string UID = null;
					Lorvolin.Bus.AdminConsole.AcProtocol.ProtocolHttp httpCtrl;

					// A non-zero httpsPortNo forces HTTPS on, whatever the caller passed in
					// bHttps. With httpsPortNo 0 and bHttps true, the first login goes over HTTPS
					// to httpPortNo.
					if (httpsPortNo != 0)
					{
						bHttps = true;
						wPort = httpsPortNo;
					}

					//ログイン
					UID = null;
					// Tries the first login with the chosen scheme and port. On failure it retries
					// once over plain HTTP on httpPortNo, and only a second failure aborts with
					// the login's own return code.
					ret = DLogin(iPAddr, wPort, userName, password, ref UID, bHttps);
					if(!DeviceCtrl.IsSuccess(ret))
					{
						bHttps = false;
						ret = DLogin(iPAddr, httpPortNo, userName, password, ref UID, bHttps);
						if (!DeviceCtrl.IsSuccess(ret))
						{//ログインに失敗時は切断依頼
							throw new AdminConsoleException(ret);
						}
					}

					// bHttps now records which login actually succeeded, so the HTTP client is
					// built for that same scheme and port.
					if (bHttps == true)
					{
						httpCtrl = new ProtocolHttp(iPAddr, wPort, userName, password);
						httpCtrl.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
					}
					else
					{
						httpCtrl = new ProtocolHttp(iPAddr, httpPortNo, userName, password);
					}

					// Both timeouts are sized from the upload file by
					// CalculateVersionUpSendTimeout rather than taken from the fixed DeviceCtrl
					// timeouts that the download uses.
					int time = this.CalculateVersionUpSendTimeout(uploadFileName);
					httpCtrl.TimeoutSend = time;
					httpCtrl.TimeoutRecv = httpCtrl.TimeoutSend;

					// The content name and on-device file name depend on the extension: ".BIN"
					// maps to NX200SAVE_BIN / nx200save.bin, and anything else reaching here
					// (".GRP") maps to RECGROUP_BIN / recgroup.bin.
					if (extention.ToUpper() == ".BIN")
					{
						contentName = "NX200SAVE_BIN";
						filePath = "nx200save.bin";
					}
					else
					{
						contentName = "RECGROUP_BIN";
						filePath = "recgroup.bin";
					}

					content = new List<HttpContent>();
					// The request carries one content part, and uploadFileName is passed as the
					// local file whose bytes are sent.
					content.Add(new HttpContent(ProtocolHttp.ContentType.NotQuote, contentName, filePath, ProtocolHttp.EncryptType.None));

					//CGIコール
					httpStat = httpCtrl.HttpPostSetData("/cgi-bin/fileupload.cgi", new ReadOnlyCollection<HttpContent>(content), uploadFileName, ProtocolHttp.ResponseTypes.AlwaysOnlyBody);

					// A non-success HTTP status is logged with the file name, address and status,
					// the session logged out, then raised with the status carried in the error code.
					if (!httpCtrl.IsSuccess(httpStat.StatusCode))
					{
						// The error code passed to the thrown exception combines the fixed value
						// 6019 with the HTTP status code through MakeDllRetCode.
						SharedInstance.AppLog.Write(string.Format(null,
													"Error : Upload {0:s}. ip:{1:s} HttpState:{2:d}",
													Path.GetFileName(uploadFileName),
													AcCommon.ConvertIp.ToString(iPAddr.GetAddressBytes()), httpStat.StatusCode));
						this.Logout(iPAddr, bHttps ? wPort : httpPortNo, UID, bHttps);
						throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(6019, httpStat.StatusCode));

					}

					// The reload request runs only for files that IsSetupBinFile accepts.
					// Otherwise ret still holds the successful login result at this point.
					if (IsSetupBinFile(uploadFileName) == true)
					{
						// options[0] carries the session UID and options[1] is a bool copied from
						// DeviceCtrl.UploadCam[2], which also decides below how a logout failure
						// is reported.
						object[] options = new object[2];
						options[0] = UID;
						if (DeviceCtrl.UploadCam[2])
						{
							options[1] = true;
						}
						else
						{
							options[1] = false;
						}

						// ReloadSetupFile takes the address as an int from ConvertIp.ToInt, and
						// the port matches the scheme that logged in.
						int ipInt = AcCommon.ConvertIp.ToInt(iPAddr);
						if (!bHttps)
						{
							ret = this.ReloadSetupFile(ipInt, httpPortNo, userName, password, options, bHttps);
						}
						else
						{
							ret = this.ReloadSetupFile(ipInt, wPort, userName, password, options, bHttps);
						}
					}

					// Logout runs before the reload result is checked, so the session is closed
					// even when the reload failed.
					int ret2;
					if (!bHttps)
					{
						ret2 = this.Logout(iPAddr, httpPortNo, UID, bHttps);
					}
					else
					{
						ret2 = this.Logout(iPAddr, wPort, UID, bHttps);
					}
					// A reload failure is logged and returned before the logout result is looked
					// at.
					if (!DeviceCtrl.IsSuccess(ret))
					{
						SharedInstance.AppLog.Write(string.Format(null,
										"Err: Reload request for setup file. IP:{0:s} ret:={1:d}",
										AcCommon.ConvertIp.ToString(iPAddr.GetAddressBytes()), ret));
						return ret;
					}

					// When UploadCam[2] is set, a failed logout is ignored and success is
					// returned. When it is clear, the logout's error code is returned instead.
					if (DeviceCtrl.UploadCam[2] == true)
					{
						if (!DeviceCtrl.IsSuccess(ret2))
						{
							return DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
						}
					}
					else
					{
						if (!DeviceCtrl.IsSuccess(ret2))
						{
							return ret2;
						}
					}

					//全ての処理成功
					ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
				}
				else
				{
					//FTPアップロード
					ret = base.UploadProperty(iPAddr, httpPortNo,
						ftpPortNo, userName, password, uploadFileName, modelName, ref getInfo, bHttps, httpsPortNo);
				}
			}
			else
			{
				//FTPアップロード
				ret = base.UploadProperty(iPAddr,
										httpPortNo,
										ftpPortNo,
										userName,
										password,
										uploadFileName,
										modelName,
										ref getInfo,
										bHttps,
										httpsPortNo);
			}
			// ret is either the combined success code built above or whatever base.UploadProperty
			// returned.
			return ret;
		}

        /// <summary>
        /// <para>Method description:</para>
        /// <para>This method dose download of setup file</para>
        /// <para>However, This method operates the http(80port). Please mistake. (Not guarantee communications to camera with setup file of https.)</para>
        /// </summary>
        /// <param name="ipAddr">IP Address</param>
        /// <param name="strWinSavePath">For saved folder</param>
        /// <param name="winSaveFileName">For Array saved fiels</param>
		/// <param name="bHttps">true:HTTPS/false:HTTP(not use)</param>
        /// <returns>Results of processing(Type. int )</returns>
        public override int DownloadSetupFile_Https(System.Net.IPAddress ipAddr,
                                                    String strWinSavePath,
                                                    String[] winSaveFileName,
                                                    Boolean bHttps, Boolean bCGIDownload, int httpsPortNo)
        {
            // The UID produced by the download is not passed back to the caller, and
            // bKeepOpenFtpPort is always false on this path.
            string strSetupUid = null;

            return DownloadSetupFile(ipAddr,
                strWinSavePath,
                winSaveFileName,
                false,      //bKeepOpenFtpPort
                ref strSetupUid,
                bHttps,
				bCGIDownload, httpsPortNo);
        } // DownloadSetupFile_Https

        /// <summary>
        /// <para>Method description:</para>
        /// <para>Setup file download method</para>
		/// <para>However, This method operates the http(80port). Please mistake. (Not guarantee communications to camera with setup file of https.)</para>        
		/// </summary>
        /// <param name="ipAddr">Target IP Address</param>
        /// <param name="strWinSavePath">For destination saving folder</param>
        /// <param name="winSaveFileName">For destination saving file name</param>
        /// <returns>Results of processing(Type. int)</returns>
        protected int DownloadSetupFile(System.Net.IPAddress ipAddr,
                                        string strWinSavePath,
                                        String[] winSaveFileName,
                                        bool bKeepOpenFtpPort,
                                        bool bHttps, Boolean bCGIDownload, int httpsPortNo)
        {
            // Same as the public wrapper but lets the caller choose bKeepOpenFtpPort. The session
            // UID again stays local.
            string strSetupUid = null;

            return DownloadSetupFile(ipAddr,
                                    strWinSavePath,
                                    winSaveFileName,
                                    bKeepOpenFtpPort,
                                    ref strSetupUid,
                                    bHttps,
									bCGIDownload, httpsPortNo);
        }

		/// <summary>
        /// <para>Method description:</para>
        /// <para>Setup file download method</para>
		/// <para>However, This method operates the http(80port). Please mistake. (Not guarantee communications to camera with setup file of https.)</para>
		/// </summary>
        /// <param name="ipAddr">Target IP Address</param>
        /// <param name="strWinSavePath">For destination saving folder</param>
        /// <param name="winSaveFileName">For destination saving file name</param>
        /// <returns>Results of processing(Type. int)</returns>
        protected int DownloadSetupFile(System.Net.IPAddress ipAddr,
                                        string strWinSavePath,
                                        String[] winSaveFileName,
                                        bool bKeepOpenFtpPort ,
                                        ref string strUID,
                                        bool bHttps, Boolean bCGIDownload, int httpsPortNo)
        {
			// With bCGIDownload false, none of the checks below run, and the arguments go straight
			// to the base download.
			int ret = 0;
            if(bCGIDownload == false)
            {
				ret = base.DownloadSetupFile(ipAddr,
											strWinSavePath,
											winSaveFileName,
											bKeepOpenFtpPort,
											ref strUID,
											bHttps);
            }
            else
            {
                //CGI実行
                String cgiUrl;

                WebResult httpStat = null;

                ProtocolHttp httpCtrl = null;

                string strExtention = null;
                FileCtrl httpFile = null;

                string UID = null;

                UID = string.Empty;

				// wPort keeps the port that was in m_nHttpPortNo on entry. The HTTP fallback uses
				// it, and the finally block writes it back.
				int wPort = m_nHttpPortNo;
				try
				{

					//----- IP&PortNo決定 -----
					if (true == string.IsNullOrEmpty(strWinSavePath))
					{	//引数が指定されていない場合
						// An empty or missing save folder, a folder that does not exist and a null
						// address all give the same 5006/5001 code.
						throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, 5001));
					}
					else
					{
						//保存先のパスが有効かを確認
						if (false == Directory.Exists(strWinSavePath))
						{
							throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, 5001));
						}
					}

					if(null == ipAddr)
					{	//引数が指定されていない場合
						throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, 5001));
					}

					// An IPv4 address that IpValid rejects (a non-zero result) is refused here.
					// IPv6 addresses skip this check.
					if ((AddressFamily.InterNetwork == ipAddr.AddressFamily) && (0 != AcCommon.CheckParam.IpValid((int)ipAddr.Address, 0, 0, 1)))
					{
						throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, 5001));
					}

					if( ((AddressFamily.InterNetwork == ipAddr.AddressFamily) && (0 == AcCommon.CheckParam.IpValid((int)ipAddr.Address, 0, 0, 1))) ||
						(AddressFamily.InterNetworkV6 == ipAddr.AddressFamily))
					{	
						//正常
						//アップデートするカメラのIPを格納
						m_IPAddress = ipAddr;

						UID = null;

						if (httpsPortNo != 0)
						{
							bHttps = true;
							// m_nHttpPortNo is left at the port that logged in, and both logout
							// calls read it from there; the finally block puts wPort back.
							m_nHttpPortNo = httpsPortNo;
						}
						//ログイン
						ret = DLogin(ipAddr, m_nHttpPortNo, m_strAdminUserName, m_strAdminPassword, ref UID, bHttps);
						// The fallback logs in over plain HTTP on the entry port. A second login
						// failure is rethrown with the login's own code and becomes ret in the
						// catch block.
						if (!DeviceCtrl.IsSuccess(ret))
						{
							bHttps = false;

							m_nHttpPortNo = wPort;
							ret = DLogin(ipAddr, wPort, m_strAdminUserName, m_strAdminPassword, ref UID, bHttps);
							if (!DeviceCtrl.IsSuccess(ret))
							{	//ログインに失敗時は切断依頼
								throw new AdminConsoleException(ret);
							}
						}
						// The client comes from base.CreateHttpCtrl(). Only its HTTPS host name is
						// set here, from the dotted form of the address bytes.
						httpCtrl = base.CreateHttpCtrl();
						if (bHttps == true)
						{
							httpCtrl.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());
						}


						// These timeouts come from fixed DeviceCtrl values, unlike the upload,
						// which sizes them from the file.
						httpCtrl.TimeoutSend = DeviceCtrl.HttpSendTimeout;
						httpCtrl.TimeoutRecv = DeviceCtrl.HttpRecvTimeout;
						//----- IP決定 OK -----


						//faceset.bin
						httpFile = new FileCtrl();

						//設定ファイルダウンロードリクエスト送信
						#region // CGI (faceset.bin)
						cgiUrl = "/cgi-bin/facebinexport.cgi?UID=" + UID;
						// Of the three requests, only the face export passes the session UID in
						// its query string.
						httpStat = httpCtrl.HttpGet(cgiUrl, ProtocolHttp.ResponseTypes.AlwaysOnlyStatus);
						if (false == httpCtrl.IsSuccess(httpStat.StatusCode))
						{
							throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(6016, httpStat.StatusCode));
						}

						// The face file is named from winSaveFileName[0] with its extension
						// removed. For example, "cam01.dat" becomes "cam01".
						strExtention = Path.GetFileNameWithoutExtension(winSaveFileName[0]);
						// A body is saved only when it is non-null and the content type is exactly
						// "application/octet-stream". Otherwise nothing is written for this file,
						// no error is raised, and the method can still end in success.
						if ((null != httpStat.ResponseByteArray) && (httpStat.ContentType == "application/octet-stream"))
						{
							string extension = string.Empty;
							// DeviceCtrlFailOverState 0 selects the "_face.nsb" suffix and any
							// other value selects "_face.bin". The earlier example would be saved
							// as "cam01_face.nsb" or "cam01_face.bin".
							if (DeviceCtrl.DeviceCtrlFailOverState == 0)
							{
								extension = "_face.nsb";
							}
							else
							{
								extension = "_face.bin";
							}
							ret = httpFile.Save(httpStat.ResponseByteArray,
												Path.Combine(strWinSavePath,
															strExtention + extension));

							// A save failure is rethrown with 6016 and the FileCtrl error detail,
							// so any file saved earlier stays on disk.
							if (!FileCtrl.IsSuccess(ret))
							{
								throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(6016, FileCtrl.GetDllErrDetail(ret)));
							}
						}
						#endregion // CGI (faceset.bin)


						//setup.bin
						httpFile = new FileCtrl();

						//設定ファイルダウンロードリクエスト送信
						#region // CGI (setup.bin)
						cgiUrl = "/cgi-bin/setbindl.cgi";
						// Any non-success status aborts the whole download with 6016 and the
						// status code, and the remaining requests are not sent.
						httpStat = httpCtrl.HttpGet(cgiUrl, ProtocolHttp.ResponseTypes.AlwaysOnlyStatus);
						if( false == httpCtrl.IsSuccess(httpStat.StatusCode) )
						{
							throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(6016, httpStat.StatusCode));
						}

						// Path.GetFileName drops any folder part of winSaveFileName[0], so the
						// file always lands directly in strWinSavePath under its full name.
						strExtention = Path.GetFileName(winSaveFileName[0]);
						if ((null != httpStat.ResponseByteArray) && (httpStat.ContentType == "application/octet-stream"))
						{
							ret = httpFile.Save(httpStat.ResponseByteArray,
												Path.Combine(strWinSavePath,
															strExtention));

							if (!FileCtrl.IsSuccess(ret))
							{
								throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(6016, FileCtrl.GetDllErrDetail(ret)));
							}
						}
						#endregion // CGI (setup.bin)

						//recgroup.bin
						if (false == string.IsNullOrEmpty(winSaveFileName[1]))
						{
							httpFile = new FileCtrl();

							//設定ファイルダウンロードリクエスト送信
							#region // CGI (recgroup.bin)
							cgiUrl = "/cgi-bin/recgpdl.cgi";
							httpStat = httpCtrl.HttpGet(cgiUrl, ProtocolHttp.ResponseTypes.AlwaysOnlyStatus);
							if (false == httpCtrl.IsSuccess(httpStat.StatusCode))
							{
								throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(6016, httpStat.StatusCode));
							}

							strExtention = Path.GetFileName(winSaveFileName[1]);
							if ((null != httpStat.ResponseByteArray) && (httpStat.ContentType == "application/octet-stream"))
							{
								ret = httpFile.Save(httpStat.ResponseByteArray,
													System.IO.Path.Combine(strWinSavePath,
																			strExtention));
								if (!FileCtrl.IsSuccess(ret))
								{
									throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(6016, FileCtrl.GetDllErrDetail(ret)));
								}
							}
							#endregion // CGI (recgroup.bin)
						}

						// On the success path the logout happens here. The finally block then
						// skips its own logout because ret is about to be set to success.
						int _logoutPort = m_nHttpPortNo;
						//ログアウト
						Logout(this.IPv4Addr, _logoutPort, UID, bHttps);

						//最後に全て成功を設定
						ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);

					}
					else
					{	//異常(通常のIP以外)
						// Reached only for address families other than IPv4 and IPv6.
						throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, -996));
					}
				}
				catch (AdminConsoleException exc)
				{
					// An AdminConsoleException supplies ret directly through its ErrorCode. Any
					// other exception, such as a file or index error, is logged and mapped to
					// 5006/5002.
					SharedInstance.AppLog.Write(exc.ToString());
					ret = exc.ErrorCode;
				}
				catch (Exception exc)
				{	
					// 上記以外の例外
					SharedInstance.AppLog.Write(exc.ToString());
					ret = DeviceCtrl.MakeDllRetCode(5006, 5002);
				}
                finally
                {
					// Every failure after the checks logs out here, using whatever UID the login
					// left. When a check fails before login, UID is still an empty string.
					if (!DeviceCtrl.IsSuccess(ret))
					{	//上記異常終了時の場合にログアウト ※この場合、通常ログアウトはされない
						int _logoutPort = m_nHttpPortNo;
						//ログアウト
						Logout(this.IPv4Addr, _logoutPort, UID, bHttps);
					}
					// Restoring the entry port runs on every path, so a session moved to
					// httpsPortNo does not change the port later calls use.
					m_nHttpPortNo = wPort;
                }
			}

            return ret;
        } // DownloadSetupFile

        /// <summary>
        /// <para>Method description:</para>
        /// <para>Creates object CreateCGILogInformation</para>
        /// </summary>
        protected override void CreateCGILogInformation()
        {
            //Parent class.
            base.CreateLogInformation();

            // Each entry pairs a fixed CGI request with the local file name its response is stored
            // under and the error class used for that request. Several cv.cgi commands share
            // "Response.txt" as their file name.
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/cv.cgi?CMD=killallcv", ProtocolHttp.ResponseTypes.AlwaysOnlyStatus, "Response.txt", RetValErr.eErrClasses.RetErrResp));
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/cv.cgi?CMD=dmesg", ProtocolHttp.ResponseTypes.AlwaysOnlyStatus, "Response.txt", RetValErr.eErrClasses.RetErrResp));
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/cv.cgi?CMD=ps_al", ProtocolHttp.ResponseTypes.AlwaysOnlyStatus, "Response.txt", RetValErr.eErrClasses.RetErrResp));
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/cv.cgi?CMD=dump", ProtocolHttp.ResponseTypes.AlwaysOnlyStatus, "Response.txt", RetValErr.eErrClasses.RetErrResp));
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/filesdl.cgi?PATH=mntPatchEtc_files", ProtocolHttp.ResponseTypes.AlwaysOnlyStatus, "mntPatchEtc_files.bin", RetValErr.eErrClasses.RetErrResp));
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/filesdl.cgi?PATH=mntPatchEtc_filesMaincore", ProtocolHttp.ResponseTypes.AlwaysOnlyStatus, "mntPatchEtc_filesMaincore.bin", RetValErr.eErrClasses.RetErrResp));
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/filesdl.cgi?PATH=mntPatchEtc_filesShmto", ProtocolHttp.ResponseTypes.AlwaysOnlyStatus, "mntPatchEtc_filesShmto.bin", RetValErr.eErrClasses.RetErrResp));
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/filesdl.cgi?PATH=mntPatchEtc_filesShmtoLog", ProtocolHttp.ResponseTypes.AlwaysOnlyStatus, "mntPatchEtc_filesShmtoLog.bin", RetValErr.eErrClasses.RetErrResp));
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/filesdl.cgi?PATH=mntSetup", ProtocolHttp.ResponseTypes.AlwaysOnlyStatus, "mntSetup.bin", RetValErr.eErrClasses.RetErrResp));
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/filesdl.cgi?PATH=varLog", ProtocolHttp.ResponseTypes.AlwaysOnlyStatus, "varLog.bin", RetValErr.eErrClasses.RetErrResp));
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/filesdl.cgi?PATH=tmpDecdata", ProtocolHttp.ResponseTypes.AlwaysOnlyStatus, "tmpDecdata.bin", RetValErr.eErrClasses.RetErrResp));
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/filesdl.cgi?PATH=tmp", ProtocolHttp.ResponseTypes.AlwaysOnlyStatus, "tmp.bin", RetValErr.eErrClasses.RetErrResp));
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/filesdl.cgi?PATH=tmpResults", ProtocolHttp.ResponseTypes.AlwaysOnlyStatus, "tmpResults.bin", RetValErr.eErrClasses.RetErrResp));
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/facealarmlogdl.cgi", ProtocolHttp.ResponseTypes.AlwaysOnlyStatus, "facealarmlog.csv", RetValErr.eErrClasses.FaceAlarmLogCGI));

            // The statistics window runs from now to ten seconds later, both stamped as
            // yyMMddHHmmss. They are computed once, while the list is built, so the window and the
            // file name prefix reflect build time, not request time.
            DateTime now = DateTime.Now;
            String strLocal = now.ToString("yyMMddHHmmss");	//現在の時刻
            DateTime endTime = now.AddSeconds(10);
            String strEnd =  endTime.ToString("yyMMddHHmmss");
            // UID is left as a {0:s} placeholder in the URL rather than filled in here, while the
            // times are fixed into the string.
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                    "/cgi-bin/statistics_csvdl.cgi?UID={0:s}" +
                                                    "&BASECH=0" +
                                                    "&STARTTIME=" + strLocal +
                                                    "&ENDTIME=" + strEnd,
                                                    ProtocolHttp.ResponseTypes.AlwaysOnlyBody,
                                                    strLocal + "_statistics.csv",
                                                    RetValErr.eErrClasses.StatisticsErrCgi));

            // FILE=2 is sent exactly as written, and the response is stored as as_getinfo.html.
            this.m_LogInfoList.Add(new LogInfoHttp(	LogInfoHttp.CGITypes.Fixed,
                                                    "/cgi-bin/as_getinfo.cgi?FILE=2",
                                                    ProtocolHttp.ResponseTypes.AlwaysOnlyStatus,
                                                    "as_getinfo.html",
                                                    RetValErr.eErrClasses.AsGetInfo));
            // Stores the recordedtime.cgi response as recordedtime.html.
            this.m_LogInfoList.Add(new LogInfoHttp(	LogInfoHttp.CGITypes.Fixed,
                                                    "/cgi-bin/recordedtime.cgi",
                                                    ProtocolHttp.ResponseTypes.AlwaysOnlyStatus,
                                                    "recordedtime.html",
                                                    RetValErr.eErrClasses.RecordedTime));

            // TEMP is a six-character string from CreateRandString, made once while the list is
            // built. As with the statistics entry, UID stays a {0:s} placeholder.
            String temp;
            temp = Lorvolin.Bus.AdminConsole.AcProtocol.StdProtocolCommon.CreateRandString(6);
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                    "/cgi-bin/hdrctl.cgi?UID={0:s}" +
                                                    "&HTML=version.html&TEMP=" + temp,
                                                    ProtocolHttp.ResponseTypes.AlwaysOnlyStatus,
                                                    "version.html",
                                                    RetValErr.eErrClasses.HDRCGIInfo));
        }
    }
}
