/*
 * Camera controller for model number 202 that reuses CamCtrlVP104W and replaces how setup data is
 * downloaded from and uploaded to the camera over HTTP or HTTPS CGI requests. A download first
 * saves the raw setup data as a .pcs file, then reads the camera's setdata and saves it as CGI
 * text in a ViewingData subfolder. An upload reads the current setdata to learn the
 * user-authentication state, may probe /cgi-bin/reg_user, and may turn authentication on. It then
 * posts the .pcs file, waits for the camera to restart, and posts back the setdata read before the
 * upload. UploadPropertyS2 stores the admin name, password and port in instance fields that
 * DownloadSetupFile later reads, and protHttps is replaced with a new ProtocolHttp before each
 * request sequence.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcForms;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
	public class CamCtrlSP104Wv42 : CamCtrlVP104W
	{
		public override int ModelNo
		{
			get
			{
				return 202;
			}
		}

		public CamCtrlSP104Wv42()
		{
		}

		/// <summary>
		/// Runs two steps in order and returns the first failing code, so the ViewingData copy is
		/// written only after the .pcs file is saved and setdata has been read. Credentials and
		/// port come from the instance fields, not from parameters.
		/// </summary>
		public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, bool bHttps)
		{
			string viewingDataPath;
			string strSetdata;
			byte[] setdataBytes = null;
			string userName;
			string password;
			int httpPortNo = this.m_nHttpPortNo;
			userName = this.m_strAdminUserName;
			password = this.m_strAdminPassword;
			// Type 0 is the only kind DownloadFile_S2 acts on; it saves the file as
			// strWinSaveFileName plus ".pcs".
			int ret = this.DownloadFile_S2(ipAddr, httpPortNo, userName, password, strWinSavePath, strWinSaveFileName, 0, bHttps);
			if (!DeviceCtrl.IsSuccess(ret))
			{
				return ret;
			}
			ret = this.GetSetdata(ipAddr, ref setdataBytes, bHttps);
			if (!DeviceCtrl.IsSuccess(ret))
			{
				return ret;
			}
			viewingDataPath = Path.Combine(strWinSavePath, "ViewingData");
			if (!Directory.Exists(viewingDataPath))
			{
				Directory.CreateDirectory(viewingDataPath);
			}
			// Relies on a successful GetSetdata having filled setdataBytes; the bytes are decoded
			// as UTF-8 before DiffControl writes them.
			strSetdata = Encoding.UTF8.GetString(setdataBytes);
			(new DiffControl()).SaveCGIFile(strSetdata, viewingDataPath, strWinSaveFileName);
			return ret;
		}

		/// <summary>
		/// Scene files are not offered for this model: the method returns a fixed error code
		/// without contacting the camera.
		/// </summary>
		public override int DownloadSceneFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, bool bHttps)
		{
			return DeviceCtrl.MakeDllRetCode(5006, 3015);
		}

		protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password, bool bHttps)
		{
			// Adds a fixed 60 second wait before the base class begins its own end-of-update
			// check.
			Thread.Sleep(60000);
			return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password, bHttps);
		}

		protected override int WaitForReboot()
		{
			// Only sleeps for 60 seconds and then reports success, without checking that the
			// camera is reachable.
			Thread.Sleep(60000);
			return DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
		}

		/// <summary>
		/// The extension check runs before the try block, so a non-.pcs file raises
		/// AdminConsoleException to the caller instead of returning a code. Later failures are
		/// turned into return codes.
		/// </summary>
		protected override int UploadPropertyS2(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, string strExtentionFile, string modelName, bool bHttps)
		{
			int ret;
			string keyword;
			string regUserKeyword;
			byte[] setdataBytes = null;
			string authType = null;
			string emptyParam = null;
			string regUserAuthType = null;
			string regUserAuthMethod = null;
			string authMethod = null;
			bool bAuthMethod = true;
			bool bAuthType = true;
			// Both flags start true and authCount starts at 2; each setdata reading below can
			// lower the count, and only a count still at 2 triggers the reg_user probe.
			int authCount = 2;
			bool bUploaded = false;
			CamNetworkInfo camNetworkInfo;
			string userOnParam;
			string strSetdata = null;
			string strUploadSetdata = null;
			DeviceCtrl.StGetInfo stGetInfo = null;
			string regUserResponse = null;
			string userOnResponse = null;
			string userOffResponse = null;

			this.m_strAdminUserName = strUserName;
			this.m_strAdminPassword = strPassword;
			this.m_nHttpPortNo = nHttpPortNo;
			string extension = Path.GetExtension(strExtentionFile);
			if (string.Compare(extension, ".pcs", true, CultureInfo.CurrentCulture) != 0)
			{
				ret = DeviceCtrl.MakeDllRetCode(5005, 5034);
				throw new AdminConsoleException(ret);
			}
			string strIp = ConvertIp.ToString(iPAddr.GetAddressBytes());
			try
			{
				setdataBytes = null;
				ret = this.GetSetdata(iPAddr, ref setdataBytes, bHttps);
				if (!DeviceCtrl.IsSuccess(ret))
				{
					return ret;
				}
				strSetdata = Encoding.UTF8.GetString(setdataBytes);
				authType = string.Empty;
				authMethod = string.Empty;
				keyword = CamCtrlSP104Wv42.AUTH_TYPE;
				// UAUTH "0" clears bAuthType and sets the count to 1, "1" sets the count to 1, and
				// any other value, including empty, leaves 2.
				authType = this.GetKeywordString2(keyword, strSetdata);
				if (authType == "0")
				{
					bAuthType = false;
					authCount = 1;
				}
				else
				{
					authCount = (authType == "1" ? 1 : authCount);
				}
				keyword = CamCtrlSP104Wv42.AUTH_METHOD;
				// UAUTHMTD "2" clears bAuthMethod and lowers the count, empty clears bAuthMethod
				// and leaves the count, and any other value lowers the count. For example, with
				// both keywords absent the count stays 2 and the camera is asked directly.
				authMethod = this.GetKeywordString2(keyword, strSetdata);
				if (authMethod == "2")
				{
					bAuthMethod = false;
					authCount--;
				}
				else if (authMethod == string.Empty)
				{
					bAuthMethod = false;
				}
				else
				{
					authCount--;
				}
				if (authCount == 2)
				{
					this.protHttps = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
					if (bHttps)
					{
						this.protHttps.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
					}
					int regUserStatus = -1;
					regUserResponse = string.Empty;
					emptyParam = string.Empty;
					// A POST with an empty body only queries reg_user. A 404 result clears both
					// flags, so authentication is then switched on below, and any other failure
					// ends the method.
					ret = this.protHttps.HttpPost("/cgi-bin/reg_user", "application/x-www-form-urlencoded", emptyParam, ref regUserStatus, ref regUserResponse, bHttps);
					if (!this.protHttps.IsSuccess(ret))
					{
						if (404 == ret)
						{
							bAuthType = false;
							bAuthMethod = false;
						}
						else
						{
							return ret;
						}
					}
					else
					{
						bAuthType = true;
						bAuthMethod = true;
						regUserAuthType = string.Empty;
						regUserAuthMethod = string.Empty;
						regUserKeyword = CamCtrlSP104Wv42.REGUSER_AUTH_TYPE;
						// Spaces are stripped from the values read from the reg_user response. An
						// iUser value of exactly "1" keeps bAuthType true, and a giAuth value of
						// "2" or empty clears bAuthMethod.
						regUserAuthType = this.GetKeywordString(regUserKeyword, regUserResponse);
						regUserAuthType = regUserAuthType.Replace(" ", "");
						bAuthType = (!(regUserAuthType != "1") ? true : false);
						regUserKeyword = CamCtrlSP104Wv42.REGUSER_AUTH_METHOD;
						regUserAuthMethod = this.GetKeywordString(regUserKeyword, regUserResponse);
						regUserAuthMethod = regUserAuthMethod.Replace(" ", "");
						if (regUserAuthMethod == "2" || regUserAuthMethod == string.Empty)
						{
							bAuthMethod = false;
						}
					}
				}
				if (!bAuthType)
				{
					this.protHttps = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
					if (bHttps)
					{
						this.protHttps.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
					}
					int userOnStatus = -1;
					userOnResponse = string.Empty;
					// With authentication off, posting user=1 switches it on for the upload; the
					// finally block posts user=0 if the upload does not complete.
					userOnParam = "user=1";
					ret = this.protHttps.HttpPost("/cgi-bin/reg_user", "application/x-www-form-urlencoded", userOnParam, ref userOnStatus, ref userOnResponse, bHttps);
					// ret is overwritten with success, so the outcome of the user=1 POST, and of
					// the GetInfo call after it, does not stop the upload.
					ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
					stGetInfo = null;
					DeviceCtrl.GetInfo(iPAddr, nHttpPortNo, strUserName, strPassword, modelName, ref stGetInfo, bHttps);
				}
				// bAuthMethod is passed through as the bAuth argument to the multipart upload
				// request.
				ret = this.UpdateSetdataS2(iPAddr, nHttpPortNo, strUserName, strPassword, strExtentionFile, modelName, bHttps, bAuthMethod);
				if (!DeviceCtrl.IsSuccess(ret))
				{
					return ret;
				}
				// From here on the finally block leaves authentication on, even if the setdata
				// re-upload below fails.
				bUploaded = true;
				camNetworkInfo = null;
				strUploadSetdata = string.Empty;
				// Sends back the setdata captured before the .pcs upload, using merge flag 1 and
				// no network information.
				strUploadSetdata = Encoding.UTF8.GetString(setdataBytes);
				ret = this.UploadSetdata3(iPAddr, strUploadSetdata, camNetworkInfo, 1L, bHttps);
				if (!DeviceCtrl.IsSuccess(ret))
				{
					return ret;
				}
			}
			catch (AdminConsoleException ex)
			{
				// Both catch blocks keep a return code and log the exception instead of
				// rethrowing, so callers only see the code.
				ret = ex.ErrorCode;
				Debug.WriteLine(string.Format("IP:{0} UpdateSetdataPics:{1}", strIp, ex.ToString()));
				SharedInstance.AppLog.Write(ex.ToString());
			}
			catch (Exception ex)
			{
				ret = DeviceCtrl.MakeDllRetCode(7021, 5002);
				Debug.WriteLine(string.Format("IP:{0} UpdateSetdataPicsError:{1}", strIp, ex.ToString()));
				SharedInstance.AppLog.Write(ex.ToString());
			}
			finally
			{
				// Turns user authentication back off only when this method turned it on and the
				// upload did not finish. The failure code is kept.
				if (!bAuthType && !bUploaded)
				{
					this.protHttps = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
					if (bHttps)
					{
						this.protHttps.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
					}
					int userOffStatus = -1;
					userOffResponse = string.Empty;
					string userOffParam = "user=0";
					this.protHttps.HttpPost("/cgi-bin/reg_user", "application/x-www-form-urlencoded", userOffParam, ref userOffStatus, ref userOffResponse, bHttps);
				}
			}
			return ret;
		}

		protected override int Setdata3ParamMergeFlgToUpload(string strSetData, List<int> iCGIhttpMethodList, List<string> strCGINameList, List<string> strCGIParmList, List<bool> brebootList, long mergeFlg)
		{
			// Passes every argument to the base implementation unchanged.
			return base.Setdata3ParamMergeFlgToUpload(strSetData, iCGIhttpMethodList, strCGINameList, strCGIParmList, brebootList, mergeFlg);
		}

		/// <summary>
		/// Validation failures and HTTP or file errors are thrown as AdminConsoleException and
		/// turned into return codes inside this method; unexpected exceptions become the 5006/5002
		/// code.
		/// </summary>
		private int DownloadFile_S2(IPAddress ipAddr, int nHttpPortNo, string strUserName, string strPassword, string strWinSavePath, string strWinSaveFileName, int nType, bool bHttps)
		{
			int ret;
			WebResult webResult = null;
			string strSaveFile = string.Empty;
			FileCtrl fileCtrl = null;

			ProtocolHttp protocolHttp = new ProtocolHttp(ipAddr, nHttpPortNo, strUserName, strPassword);
			if (bHttps)
			{
				protocolHttp.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());
			}
			try
			{
				if (string.IsNullOrEmpty(strWinSavePath))
				{
					throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, 5001));
				}
				if (!Directory.Exists(strWinSavePath))
				{
					throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, 5001));
				}
				if (null == ipAddr)
				{
					throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, 5001));
				}
				this.m_IPAddress = ipAddr;
				fileCtrl = new FileCtrl();
				protocolHttp.TimeoutSend = DeviceCtrl.HttpSendTimeout;
				protocolHttp.TimeoutRecv = DeviceCtrl.HttpRecvTimeout;
				// The download is tried up to 3 times, with 3000 between attempts.
				protocolHttp.RetryCnt = 3;
				protocolHttp.RetryInterval = 3000;
				// Any other nType leaves webResult null, so the status check throws and the
				// general catch returns the 5006/5002 code.
				if (nType == 0)
				{
					webResult = protocolHttp.HttpGet("/cgi-bin/data_download?kind=setupdata", ProtocolHttp.ResponseTypes.BYTEARRAY, bHttps);
					strSaveFile = string.Format("{0}.pcs", strWinSaveFileName);
					strSaveFile = Path.Combine(strWinSavePath, strSaveFile);
				}
				if (!protocolHttp.IsSuccess(webResult.StatusCode))
				{
					throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, webResult.StatusCode));
				}
				// When the response carries no byte array, nothing is written but the method still
				// reports success.
				if (null != webResult.ResponseByteArray)
				{
					ret = fileCtrl.Save(webResult.ResponseByteArray, strSaveFile);
					if (!FileCtrl.IsSuccess(ret))
					{
						throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, FileCtrl.GetDllErrDetail(ret)));
					}
				}
				ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
			}
			catch (AdminConsoleException ex)
			{
				SharedInstance.AppLog.Write(ex.ToString());
				ret = ex.ErrorCode;
			}
			catch (Exception ex)
			{
				SharedInstance.AppLog.Write(ex.ToString());
				ret = DeviceCtrl.MakeDllRetCode(5006, 5002);
			}
			return ret;
		}

		/// <summary>
		/// Posts the .pcs file as a multipart form, then waits for the camera to restart by
		/// whichever method the ping setting selects. Every failure is returned as a code.
		/// </summary>
		private int UpdateSetdataS2(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, string strExtentionFile, string modelName, bool bHttps, bool bAuth)
		{
			int ret;
			List<HttpContent> httpContents = null;
			string strIp = ConvertIp.ToString(iPAddr.GetAddressBytes());
			try
			{
				DateTime sendStartTime = DateTime.Now;
				string httpResponse = null;
				this.protHttps = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
				if (bHttps)
				{
					this.protHttps.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
				}
				int httpStatus = -1;
				httpResponse = string.Empty;
				// The send timeout is derived from the file by CalculateVersionUpSendTimeout, and
				// the receive timeout is set to the same value.
				int sendTimeout = this.CalculateVersionUpSendTimeout(strExtentionFile);
				this.protHttps.TimeoutSend = sendTimeout;
				this.protHttps.TimeoutRecv = this.protHttps.TimeoutSend;
				httpContents = new List<HttpContent>();
				Debug.WriteLine(string.Format("IP:{0} Now Sending... new setdata data! Send timeout:{1}", strIp, sendTimeout));
				// One binary part carries the file under the field name setdata_pics with the
				// file's own name; the other three parts are fixed string fields sent with the
				// file.
				httpContents.Add(new HttpContent(ProtocolHttp.ContentType.BINARY, "setdata_pics", Path.GetFileName(strExtentionFile), ProtocolHttp.EncryptType.ENCRYPT_NONE));
				httpContents.Add(new HttpContent(ProtocolHttp.ContentType.STRING, "datascorp", 0, ProtocolHttp.EncryptType.ENCRYPT_NONE));
				httpContents.Add(new HttpContent(ProtocolHttp.ContentType.STRING, "kind", "setupdata", ProtocolHttp.EncryptType.ENCRYPT_NONE));
				httpContents.Add(new HttpContent(ProtocolHttp.ContentType.STRING, "Randomnum", "9999999999999999", ProtocolHttp.EncryptType.ENCRYPT_NONE));
				ret = this.protHttps.HttpPostUploadS2("/cgi-bin/data_upload", new ReadOnlyCollection<HttpContent>(httpContents), strExtentionFile, ref httpStatus, ref httpResponse, bAuth);
				if (!this.protHttps.IsSuccess(ret))
				{
					object[] logArgs = new object[5];
					logArgs[0] = this.protHttps.UriText;
					logArgs[1] = "upload";
					logArgs[2] = httpStatus;
					logArgs[3] = httpResponse;
					logArgs[4] = this.protHttps.LastOsError;
					// Logs the URI, HTTP status, response text and last OS error, then fails with
					// 7021 and the HTTP status as the detail code.
					SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} httpState:{2:d} httpRes:{3:s} .NetErrText{4:s}", logArgs));
					throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(7021, httpStatus));
				}
				TimeSpan sendElapsed = DateTime.Now - sendStartTime;
				DateTime sendEndTime = DateTime.Now;
				Debug.WriteLine(string.Format("{0} IP:{1} ファイル送信所要時間:{2}   Now waiting for reboot...", sendEndTime.ToString(), strIp, sendElapsed.ToString()));
				DateTime rebootStartTime = DateTime.Now;
				if (!DeviceCtrl.ChkBoxPing)
				{
					// Without ping checking, the restart wait uses the values 1200000 and 60000;
					// with it, the overridden WaitForEndofUpdateFirmware first sleeps 60 seconds.
					ret = this.WaitForRebootNotPing(iPAddr, nHttpPortNo, strUserName, strPassword, 1200000, 60000, bHttps);
					if (!DeviceCtrl.IsSuccess(ret))
					{
						return ret;
					}
				}
				else
				{
					ret = this.WaitForEndofUpdateFirmware(iPAddr, nHttpPortNo, strUserName, strPassword, bHttps);
					if (!DeviceCtrl.IsSuccess(ret))
					{
						return ret;
					}
				}
				TimeSpan rebootElapsed = DateTime.Now - rebootStartTime;
				DateTime rebootEndTime = DateTime.Now;
				SharedInstance.AppLog.Write(string.Format("{0} IP:{1} 設定アップロードに伴う、カメラの自発的再起動待ち所要時間:{2}", rebootEndTime.ToString(), strIp, rebootElapsed.ToString()));
				ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
			}
			catch (AdminConsoleException ex)
			{
				ret = ex.ErrorCode;
				Debug.WriteLine(string.Format("IP:{0} UpdateSetdataPics:{1}", strIp, ex.ToString()));
				SharedInstance.AppLog.Write(ex.ToString());
			}
			catch (Exception ex)
			{
				ret = DeviceCtrl.MakeDllRetCode(7021, 5002);
				Debug.WriteLine(string.Format("IP:{0} UpdateSetdataPicsError:{1}", strIp, ex.ToString()));
				SharedInstance.AppLog.Write(ex.ToString());
			}
			return ret;
		}

		/// <summary>
		/// UAUTH and UAUTHMTD are keywords looked up in the setdata text with GetKeywordString2.
		/// </summary>
		private static string AUTH_TYPE = "UAUTH";

		private static string AUTH_METHOD = "UAUTHMTD";

		/// <summary>
		/// These prefixes are looked up in the reg_user response with GetKeywordString, and their
		/// values have spaces removed before comparison.
		/// </summary>
		private static string REGUSER_AUTH_TYPE = "var iUser";

		private static string REGUSER_AUTH_METHOD = "var giAuth";
	}
}
