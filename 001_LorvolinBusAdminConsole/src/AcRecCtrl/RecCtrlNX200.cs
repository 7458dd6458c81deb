/*
 * Extends the NX400 recorder control for the NX200 by replacing property download and log-list
 * setup. DownloadProperty stores the credentials and ports in inherited fields and builds a module
 * file name and a group (.grp) file name from the device name, IP and version. It downloads both
 * files in one DownloadSetupFile_Https call, then converts the module file into a "ViewingData"
 * output under the save folder. The converter's message becomes the result code.
 * CreateLogInformation lets the base fill m_LogInfoList first, then appends a Telnet command
 * script and the FTP folders and files to collect.
 */
using System;
using System.Net;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
	/// <summary>
	/// RecCtrlNX200
	/// </summary>
	public class RecCtrlNX200 : RecCtrlNX400
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public RecCtrlNX200()
		{
		}

		/// <summary>
		/// デバイスのプロパティを取得する
		/// </summary>
		/// <param name="iPAddr">デバイスの IP アドレス</param>
		/// <param name="httpPortNo">HTTP ポート番号</param>
		/// <param name="ftpPortNo">FTP ポート番号</param>
		/// <param name="userName">ユーザ名</param>
		/// <param name="password">パスワード</param>
		/// <param name="rootSavePath">ユーザーフォルダ</param>
		/// <param name="modelName">カメラ機種名</param>
		/// <param name="fileName">ファイル名 (out)</param>
		/// <param name="getInfo">DeviceInfo 情報取得結果<br/>
		/// true : Firmware ファイルを識別可能な情報の取得に成功した<br/>
		/// false : Firmware ファイルを識別可能な情報の取得に失敗した</param>
		/// <param name="bHttps">true: https使用, false: https 未使用</param>
		/// <param name="httpsPortNo">HTTPS ポート番号</param>
		/// <returns>処理結果コード</returns>
		public override int DownloadProperty(IPAddress iPAddr, int httpPortNo, int ftpPortNo, string userName, string password, string rootSavePath,
			string modelName,ref string fileName, ref DeviceCtrl.StGetInfo getInfo, bool bHttps, int httpsPortNo)
		{
			const bool UX_ON = true;

			int ret;
			string baseFileNameFormat = null;
			string moduleFileName = null;
			AcForms.BinaryConvert binaryConvert = null;
			string moduleFileNameUX = null;

			string[] _downLoadFileList = null;
			binaryConvert = null;

			try
			{
				// --
				// 初期化
				// --
				m_strAdminUserName = userName;
				// The credentials and FTP/HTTP ports are kept in inherited fields, while bHttps
				// and the HTTPS port are only passed to the download call below.
				m_strAdminPassword = password;

				m_nFtpPortNo = ftpPortNo;
				m_nHttpPortNo = httpPortNo;

				// --
				// モジュールファイルのダウンロード
				// --

				// モジュールファイル名の作成
				baseFileNameFormat = string.Empty;
				// The extension depends only on the fail-over state: zero gives ".nsb" and any
				// other value gives ".bin".
				if (DeviceCtrl.DeviceCtrlFailOverState == 0)
				{
					baseFileNameFormat = "{0:s}_{1:s}_v{2:s}.nsb";
				}
				else
				{
					baseFileNameFormat = "{0:s}_{1:s}_v{2:s}.bin";
				}
				// For example, with name "NX" and version "2.0" in state zero, the name is "NX_<IP
				// text>_v2.0.nsb".
				moduleFileName = string.Format(baseFileNameFormat, getInfo.name, AcCommon.ConvertIp.ToString(iPAddr.GetAddressBytes()), getInfo.ver);
				//UX対応
				var getInfoUx = getInfo;
				// When the UX flag is set, "UX" is appended to the name part only, so the example
				// becomes "NXUX_<IP text>_v2.0.nsb" with the same IP text and version.
				if (getInfoUx.isUxFlg == UX_ON)
				{
					// UX対応機種 ファイル名変更
					moduleFileName = string.Format(baseFileNameFormat, getInfo.name + "UX", AcCommon.ConvertIp.ToString(iPAddr.GetAddressBytes()), getInfoUx.ver);
				}

				// グループファイルのファイル名の作成
				moduleFileNameUX = string.Format("{0:s}_{1:s}_v{2:s}.grp", getInfo.name, AcCommon.ConvertIp.ToString(iPAddr.GetAddressBytes()), getInfo.ver);
				var getInfoM = getInfo;
				// The group file name follows the same UX rule but always ends in ".grp", whatever
				// the fail-over state.
				if (getInfoM.isUxFlg == UX_ON)
				{
					// UX対応機種 ファイル名変更
					moduleFileNameUX = string.Format("{0:s}_{1:s}_v{2:s}.grp", getInfo.name + "UX", AcCommon.ConvertIp.ToString(iPAddr.GetAddressBytes()), getInfoM.ver);
				}

				// Both files are downloaded together. Only the module file, the first entry, is
				// converted afterwards.
				_downLoadFileList = new string[] { moduleFileName, moduleFileNameUX };

				// モジュールファイル、グループファイルのダウンロード
				ret = this.DownloadSetupFile_Https(iPAddr, rootSavePath, _downLoadFileList,
						bHttps, getInfo.cgiLogDownload, httpsPortNo);

				// A failed download throws, so the catch below returns that exact code and the
				// conversion is skipped.
				if (false == DeviceCtrl.IsSuccess(ret))
				{
					throw new AcCommon.AdminConsoleException(ret);
				}


				// --
				// モジュールファイルの解析
				// --

				binaryConvert = new AcForms.BinaryConvert();

				// モジュールファイルのフルパス名
				var originalModuleFileName = System.IO.Path.Combine(rootSavePath, moduleFileName);

				// 出力ファイルのフルパス名（出力パス + "ViewingData"）
				var outputResult = System.IO.Path.Combine(rootSavePath, "ViewingData");

				// エラー発生時の動作
				const int binaryConvertMode = 7;

				// バイナリー解析のリトライ回数
				const int retry = -1;

				// バイナリー解析の実行
				binaryConvert.BinaryConvertText(originalModuleFileName, outputResult, binaryConvertMode, retry);

				// The download result is overwritten here, so on success the returned code
				// reflects only the conversion outcome.
				ret = DeviceCtrl.BinaryConvertResultChange(binaryConvert.ResultMessage);
			}
			catch (AcCommon.AdminConsoleException ex)
			{
				System.Diagnostics.Debug.WriteLine(ex.ToString());

				ret = ex.ErrorCode;
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex.ToString());

				// Any unexpected exception is reported as a generic abnormal-end code of the
				// property-acquisition kind rather than rethrown.
				ret = DeviceCtrl.MakeDllRetCode((int)DllErrorCode.KindOfProcessing.PropertyAcquisition, (int)DllErrorCode.AdminConsoleProgram.AbnormallyCode);
			}

			return ret;
		}

		/// <summary>
		/// ログ情報リストの生成。
		/// </summary>
		protected override void CreateLogInformation()
		{
			// The base entries are added first, and the NX200 entries below are appended after
			// them.
			base.CreateLogInformation();

			// --
			// 共通定義
			// --
			string protocolPath = string.Empty;

			// --
			// Telnet関連
			// --

			// *** Command.txt ***
			TelnetUnixCommandInformation[] unixCommandInformationArray = new TelnetUnixCommandInformation[]
			{
				new TelnetUnixCommandInformation("killall cv\r\n", 5000),
				new TelnetUnixCommandInformation("dmesg\r\n", 5000),
				new TelnetUnixCommandInformation("ps -al\r\n", 5000),
				new TelnetUnixCommandInformation("cv dump\r\n", 35000),
				new TelnetUnixCommandInformation("exit\r\n", 5000)
			};
			// The command array is saved under the name "Command.txt". The "cv dump" entry carries
			// 35000 where every other command carries 5000.
			m_LogInfoList.Add(new LogInfoTelnet(AcProtocol.ProtocolTelnet.OptionCharset.OnlyRfc, unixCommandInformationArray, "Command.txt"));

			// --
			// Ftp関連
			// --

			// *** Folders ***
			protocolPath = string.Empty;
			// Each folder entry pairs a remote path with a local folder name. protocolPath stays
			// empty for all FTP entries.
			m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder, protocolPath, "/mnt/patch/", "mntPatch"));
			m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder, protocolPath, "/mnt/setup/", "mntSetup"));
			m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder, protocolPath, "/var/log/", "varLog"));
			m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder, protocolPath, "/var/pflog", "varPflog"));
			m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder, protocolPath, "/mnt/sram", "mntSram"));
			m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder, protocolPath, "/tmp/decdata", "tmpDecdata"));

			// *** Files ***
			m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.File, protocolPath, "/tmp", "cv_dump_autoformaterr_onboot.log", "tmp"));
			// File entries give the remote directory, the file name and the local folder, so both
			// files collected from "/tmp" share the local folder "tmp".
			m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.File, protocolPath, "/tmp", "thttpd.deadlog", "tmp"));
		}
	}
}
