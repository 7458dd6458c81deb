using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lorvolin.Bus.AdminConsole;
using Lorvolin.Bus.AdminConsole.AcProtocol;

using System.IO;
using Lorvolin.Bus.AdminConsole.AcCommon;

namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
	/// <summary>
	/// The information which log skips(CGI information, file download information, etc.) store
	/// </summary>
	public class DeviceLogInfo
	{
		// ---------------------------------------------------------------------
		// Variable terms

		/// <summary>Uri scheme</summary>
		private DeviceCtrl.UriSchemes		m_uriScheme;
		private string						m_SaveFileName;

		// ---------------------------------------------------------------------
		// Properties

        /// <summary>
        /// Uri scheme(Http, Ftp, etc.)
        /// </summary>
		public DeviceCtrl.UriSchemes UriScheme
		{
			get{ return m_uriScheme; }
		}

        /// <summary>
        /// Save file name
        /// </summary>
		public string SaveFileName
		{
			get{ return m_SaveFileName; }
		}

		// ---------------------------------------------------------------------
		// Construction and destruction function

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uriScheme">Uri scheme</param>
        /// <param name="saveFileName">Save file name</param>
		public DeviceLogInfo( DeviceCtrl.UriSchemes uriScheme, string saveFileName )
		{
			// Each derived class fixes the scheme in its base call: Http, Ftp or Telnet. Consumers
			// can branch on UriScheme to cast to the right class.
			m_uriScheme		= uriScheme;
			// Some derived constructors pass string.Empty, which marks an entry whose result is
			// not saved under a file name of its own.
			m_SaveFileName	= saveFileName;
		}
	}
	
	/// <summary>
	/// The information which Http skips(CGI information, file download information, etc.) store
	/// </summary>
	/// 
	/// <remarks>
	/// Use it when log collection.
	/// </remarks>
	internal class LogInfoHttp : DeviceLogInfo
	{
		// ---------------------------------------------------------------------
		// Enumeration
		
        /// <summary>
        /// CGI type
        /// </summary>
		public enum CGITypes
		{
			/// <summary>Fixed</summary>
			Fixed	= 0,
			/// <summary>Periodic</summary>
			Range1	= 1,
		}

        /// <summary>
        /// CGI result
        /// </summary>
		public enum CGIResults
		{
			/// <summary>Acquisition success</summary>
			Ok = 0,	
			/// <summary>Text is empty</summary>
			EmptyContents = 1,
			/// <summary>End of log</summary>
			EndRange = 2,	
			/// <summary>No log</summary>
			NoLog = 3,
			/// <summary>Error</summary>
			Error = 4,
		}

		// ---------------------------------------------------------------------
        // Variable terms
        
		/// <summary>CGI type</summary>
		private CGITypes m_cgiType;
        /// <summary>CGI text</summary>
		private string m_cgiText;		
        /// <summary>CGI response type</summary>
		private StdProtocolCommon.ResponseTypes	m_cgiResponseType;	
        /// <summary>Surface log acquisition min</summary>
		private int						m_nRangeFrom;		
        /// <summary>Surface log acquisition max</summary>
        private int						m_nRangeTo;			
        /// <summary>Error class</summary>
		private RetValErr.eErrClasses	m_ErrorClass;	
    
		/// <summary>Check logic now doing log acquisition</summary>
        /// <param name="http">ProtocolHttp</param>
        /// <param name="webRes">WebResult</param>
		public delegate CGIResults DelegateCheckCgiResult(ProtocolHttp http, WebResult webRes);
		/// <summary>Check logic now doing log acquisition</summary>
		private DelegateCheckCgiResult m_checkResult;

		// ---------------------------------------------------------------------
		// Properties

        /// <summary>
        /// CGI type
        /// </summary>
		public CGITypes CGIType
		{
			get{ return m_cgiType; }
		}

        /// <summary>
        /// CGI text
        /// </summary>
		public string CGIText
		{
			get{ return m_cgiText; }
		}

        /// <summary>
        /// CGI response types
        /// </summary>
		public StdProtocolCommon.ResponseTypes CGIResponseType
		{
			get{ return m_cgiResponseType; }
		}
        
        /// <summary>
        /// Surface log acquisition min
        /// </summary>
		public int RangeFrom
		{
			get{ return m_nRangeFrom; }
		}

        /// <summary>
        /// Surface log acquisition max
        /// </summary>
		public int RangeTo
		{
			get{ return m_nRangeTo; }
		}

        /// <summary>
        /// Error class
        /// </summary>
		public RetValErr.eErrClasses ErrorClass
		{
			get{ return m_ErrorClass; }
		}

        /// <summary>
        /// Check logic now doing log acquisition
        /// </summary>
		public DelegateCheckCgiResult CheckCGIResult
		{
			get{ return m_checkResult; }
		}

		// ---------------------------------------------------------------------
		// Construction and destruction function

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cgiType">CGI type</param>
        /// <param name="cgiText">CGI text</param>
        /// <param name="cgiResponseType">CGI response type</param>
        /// <param name="saveFileName">Save file name</param>
        /// <param name="noFrom">Surface log acquisition min</param>
        /// <param name="noTo">Surface log acquisition max</param>
        /// <param name="errorClass">Error class</param>
		public LogInfoHttp( CGITypes cgiType, string cgiText, StdProtocolCommon.ResponseTypes cgiResponseType, string saveFileName,
							int noFrom, int noTo, RetValErr.eErrClasses errorClass ) : base(DeviceCtrl.UriSchemes.Http,saveFileName)
		{
			// No check delegate is stored here, so CheckCGIResult returns null and callers must
			// use their own default check of the response.
			m_cgiType	    = cgiType;
			m_cgiText	    = cgiText;
			m_cgiResponseType   = cgiResponseType;

			// The range bounds are stored as given; nothing here makes sure that noFrom is no
			// greater than noTo or that the type is Range1.
			m_nRangeFrom	    = noFrom;
			m_nRangeTo		    = noTo;

			m_ErrorClass	= errorClass;
		}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cgiType">CGI type</param>
        /// <param name="cgiText">CGI text</param>
        /// <param name="cgiResponseType">CGI response type</param>
        /// <param name="saveFileName">Save file name</param>
        /// <param name="noFrom">Surface log acquisition min</param>
        /// <param name="noTo">Surface log acquisition max</param>
        /// <param name="checkResult">Check logic now doing log acquisition</param>
        /// <param name="errorClass">Error class</param>
        public LogInfoHttp(CGITypes cgiType, string cgiText, StdProtocolCommon.ResponseTypes cgiResponseType, string saveFileName,
                            int noFrom, int noTo, DelegateCheckCgiResult checkResult, RetValErr.eErrClasses errorClass) : base(DeviceCtrl.UriSchemes.Http, saveFileName)
		{
			// The range bounds are only meaningful together with CGIType Range1; checkResult
			// decides when the range ends, for example by returning EndRange.
			m_cgiType	    = cgiType;
			m_cgiText	    = cgiText;
			m_cgiResponseType   = cgiResponseType;

			m_nRangeFrom	    = noFrom;
			m_nRangeTo		    = noTo;

			// The delegate receives the protocol object and the web result, and its CGIResults
			// value tells the caller whether to keep fetching.
			m_checkResult	= checkResult;

			m_ErrorClass	= errorClass;

		}
		
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cgiType">CGI type</param>
        /// <param name="cgiText">CGI text</param>
        /// <param name="cgiResponseType">CGI response type</param>
        /// <param name="checkResult">Check logic now doing log acquisition</param>
        /// <param name="errorClass">Error class</param>
        public LogInfoHttp(CGITypes cgiType, string cgiText, StdProtocolCommon.ResponseTypes cgiResponseType,
                            DelegateCheckCgiResult checkResult, RetValErr.eErrClasses errorClass) : base(DeviceCtrl.UriSchemes.Http, string.Empty)
		{
			// Uses the empty save file name, so the response is only passed to checkResult and not
			// written to a file; RangeFrom and RangeTo stay 0.
			m_cgiType	    = cgiType;
			m_cgiText	    = cgiText;
			m_cgiResponseType   = cgiResponseType;
			
			m_checkResult	= checkResult;

			m_ErrorClass	= errorClass;

		}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cgiType">CGI type</param>
        /// <param name="cgiText">CGI text</param>
        /// <param name="cgiResponseType">CGI response type</param>
        /// <param name="errorClass">Error class</param>
		public LogInfoHttp(CGITypes cgiType, string cgiText, StdProtocolCommon.ResponseTypes cgiResponseType,
                            RetValErr.eErrClasses errorClass) : base(DeviceCtrl.UriSchemes.Http, string.Empty)
		{
			// Neither a save file nor a check delegate is set: CheckCGIResult returns null,
			// RangeFrom and RangeTo are 0, and SaveFileName is empty.
			m_cgiType = cgiType;
			m_cgiText = cgiText;
			m_cgiResponseType = cgiResponseType;

			m_ErrorClass = errorClass;
		}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cgiType">CGI type</param>
        /// <param name="cgiText">CGI text</param>
        /// <param name="cgiResponseType">CGI response type</param>
        /// <param name="saveFileName">Save file name</param>
        /// <param name="errorClass">Error class</param>
        public LogInfoHttp(CGITypes cgiType, string cgiText, StdProtocolCommon.ResponseTypes cgiResponseType, string saveFileName,
                            RetValErr.eErrClasses errorClass)
			:base(DeviceCtrl.UriSchemes.Http, saveFileName)
		{
			// RangeFrom and RangeTo stay 0 and CheckCGIResult stays null, so this form suits
			// single requests of type Fixed whose response only needs saving.
			m_cgiType	    = cgiType;
			m_cgiText	    = cgiText;
			m_cgiResponseType   = cgiResponseType;

			m_ErrorClass	= errorClass;
		}
	}
	/// <summary>
	/// The information which Ftp skips(CGI information, file download information, etc.) store
	/// </summary>
	/// 
	/// <remarks>
	/// Use it when log collection.
	/// </remarks>
	internal class LogInfoFtp : DeviceLogInfo
	{
		// ---------------------------------------------------------------------
		// Enums

        /// <summary>
        /// Unit type
        /// </summary>
		public enum UnitTypes
		{
			/// <summary> File </summary>
			File = 0,
			/// <summary> Folder </summary>
			Folder = 1,
		}

		// ---------------------------------------------------------------------
		// Variable terms

        /// <summary>Name of the drive</summary>
		private string	m_DriveName;
        /// <summary>Type of the unit</summary>
		private UnitTypes m_unitType;		
        /// <summary>Name of the folder(FTP Folder)</summary>
		private string m_FolderName;

        /// <summary>Name of the file</summary>
        private string m_FileName;		

        /// <summary>Name of the folder(Windows won, saved)</summary>
		private string m_SaveFolderName;

		// ---------------------------------------------------------------------
		// Properties

        public UnitTypes UnitType
		{
			get{ return m_unitType; }
		}

        /// <summary>
        /// Name of the drive
        /// </summary>
		public string DriveName
		{
			get{ return m_DriveName; }
		}

        /// <summary>
        /// Name of the folder
        /// </summary>
		public string FolderName
		{
			get{ return m_FolderName; }
		}

        /// <summary>
        /// Name of the file
        /// </summary>
        public string FileName
        {
            get { return m_FileName; }
        }

        /// <summary>
        /// Name of the folder
        /// </summary>
		public string SaveFolderName
		{
			get{ return m_SaveFolderName; }
		}

		// ---------------------------------------------------------------------
		// Construction and destruction function

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="unitType">Type of the unit</param>
        /// <param name="ftpFolderName">Name of the folder</param>
        public LogInfoFtp(UnitTypes unitType, string ftpFolderName)
            : base(DeviceCtrl.UriSchemes.Ftp, string.Empty)
		{
			// Drive name and file name become empty strings, but the save folder name stays null
			// in this constructor only.
			m_unitType		= unitType;
			m_DriveName		= string.Empty;
			m_FolderName	= ftpFolderName;
            m_FileName      = string.Empty;
		}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="unitType">Type of the unit</param>
        /// <param name="ftpDriveName">Name of the drive</param>
        /// <param name="ftpFolderName">Name of the folder</param>
		public LogInfoFtp(UnitTypes unitType, string ftpDriveName, string ftpFolderName)
			: base(DeviceCtrl.UriSchemes.Ftp, string.Empty)
		{
			// The empty save folder name means no local folder was requested; the empty file name
			// means the whole folder or unit is fetched.
			m_unitType		= unitType;
			m_DriveName		= ftpDriveName;
			m_FolderName	= ftpFolderName;
            m_FileName      = string.Empty;
			m_SaveFolderName= string.Empty;
		}
		
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="unitType">Type of the unit</param>
        /// <param name="ftpDriveName">Name of the drive</param>
        /// <param name="ftpFolderName">Name of the folder</param>
        /// <param name="windowsSaveFileName">Folder of the file</param>
        public LogInfoFtp( UnitTypes unitType, string ftpDriveName, string ftpFolderName, string windowsSaveFileName )
			: base(DeviceCtrl.UriSchemes.Ftp, string.Empty)
		{
			// The local save folder is taken from windowsSaveFileName, while the base save file
			// name stays empty.
			m_unitType		= unitType;
			m_DriveName		= ftpDriveName;
			m_FolderName	= ftpFolderName;
            m_FileName      = string.Empty;
			m_SaveFolderName= windowsSaveFileName;
		}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="unitType">Type of the unit</param>
        /// <param name="ftpDriveName">Name of the drive</param>
        /// <param name="ftpFolderName">Name of the folder</param>
        /// <param name="ftpFileName">Name of the file</param>
        /// <param name="windowsSaveFileName">Folder of the file</param>
        public LogInfoFtp(UnitTypes unitType, string ftpDriveName, string ftpFolderName, string ftpFileName, string windowsSaveFileName)
            : base(DeviceCtrl.UriSchemes.Ftp, windowsSaveFileName)
        {
            // Only this constructor passes windowsSaveFileName to the base class as well, so
            // SaveFileName and SaveFolderName hold the same string.
            m_unitType      = unitType;
            m_DriveName     = ftpDriveName;
            m_FolderName    = ftpFolderName;
            // A non-empty file name picks a single remote file; the other constructors leave it
            // empty.
            m_FileName      = ftpFileName;
            m_SaveFolderName= windowsSaveFileName;
        }
	}

    /// <summary>
    /// Cgi information CGI information
    /// </summary>
    public class CGIText
    {
        /// <summary>CGI type</summary>
        protected int m_cgiType;
        /// <summary>Name of CGI</summary>
        protected string m_strCGIName;
        /// <summary>Contents of CGI</summary>
        protected string m_strCGIParm;
        /// <summary>CGIhttpMethod</summary>
        protected int m_cgihttpMethod;
        /// <summary>CGI retry count</summary>
        protected int m_cgiretrycnt;
        /// <summary>CGI retry interval </summary>
        protected int m_cgiretryinterval;

        /// <summary>
        /// CGI type
        /// </summary>
        public int CGIType { get { return m_cgiType; } set { m_cgiType = value; } }

        /// <summary>
        /// Name of CGI
        /// </summary>
        public string CGIName { get { return m_strCGIName; } set { m_strCGIName = value; } }

        /// <summary>
        /// Contents of CGI
        /// </summary>
        public string CGIParm { get { return m_strCGIParm; } set { m_strCGIParm = value; } }

        /// <summary>
        /// CGI Http method
        /// </summary>
        public int CGIhttpMethod { get { return m_cgihttpMethod; } set { m_cgihttpMethod = value; } }
        /// <summary>
        /// CGI retry count
        /// </summary>
        public int CGIRetryCnt { get { return m_cgiretrycnt; } set { m_cgiretrycnt = value; } }
        /// <summary>
        /// CGI retry interval
        /// </summary>
        public int CGIRetryInterval { get { return m_cgiretryinterval; } set { m_cgiretryinterval = value; } }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cgiType">CGI type</param>
        /// <param name="strCgiName">Name of CGI</param>
        /// <param name="strCgiParm">Contents of CGI</param>
        public CGIText(int cgiType, string strCgiName, string strCgiParm)
        {
            // The HTTP method, retry count and retry interval are not set here; they stay 0 until
            // their setters are called.
            this.m_cgiType = cgiType;
            this.m_strCGIName = strCgiName;
            this.m_strCGIParm = strCgiParm;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="strCgiName">Name of CGI</param>
        /// <param name="strCgiParm">Contents of CGI</param>
        public CGIText(string strCgiName, string strCgiParm)
        {
            // CGIType is left at 0 here, which is the same value as an explicit type 0.
            this.m_strCGIName = strCgiName;
            this.m_strCGIParm = strCgiParm;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CGIText()
        {
        }
    }
    /// <summary>
    /// The information which Telnet skips(CGI information, file download information, etc.) store
    /// </summary>
    /// 
    /// <remarks>
    /// Use it when log collection.
    /// </remarks>
    internal class TelnetUnixCommandInformation
    {
        /// <summary>Check logic now doing log acquisition</summary>
        /// <param name="commandResult">command result</param>
        public delegate int DelegateCheckResult(string commandResult);
        /// <summary>Check logic now doing log acquisition</summary>
        private DelegateCheckResult _checkResultFunc;
        private string _unixCommand;
        private int _ExecuteAfterWaitTime;

        /// <summary>
        /// String of UNIX command
        /// </summary>
        public string Command
        {
            get { return _unixCommand; }
        }

        /// <summary>
        /// Wait time for command execution of next UNIX(Unit sec)
        /// </summary>
        public int ExecuteAfterWaitTime
        {
            get { return _ExecuteAfterWaitTime; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uniCommand">String of UNIX command</param>
        /// <param name="executeAfterWaitTime">Wait time for command execution of next UNIX(Unit sec)</param>
        /// <param name="checkResult">Check logic now doing log acquisition</param>
        public TelnetUnixCommandInformation(string uniCommand, int executeAfterWaitTime, DelegateCheckResult checkResult)
        {
            this._unixCommand = uniCommand;
            this._ExecuteAfterWaitTime = executeAfterWaitTime;
            // The delegate is kept in a private field with no accessor, so only code inside this
            // class can reach it.
            this._checkResultFunc = checkResult;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uniCommand">String of UNIX command</param>
        /// <param name="executeAfterWaitTime">Wait time for command execution of next Unix(Unit sec)</param>
        public TelnetUnixCommandInformation(string uniCommand, int executeAfterWaitTime)
        {
            this._unixCommand = uniCommand;
            this._ExecuteAfterWaitTime = executeAfterWaitTime;
            // Null means the command output is not checked; consumers must test for null before
            // they invoke the delegate.
            this._checkResultFunc = null;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public TelnetUnixCommandInformation()
        {
            // The wait time stays 0, so no pause follows this command, and with no check delegate
            // no result is checked.
            this._unixCommand = string.Empty;
            this._checkResultFunc = null;
        }
    }
    /// <summary>
    /// The information which Telnet skips(CGI information, file download information, etc.) store
    /// </summary>
    /// 
    /// <remarks>
    /// Use it when log collection.
    /// </remarks>
    internal class LogInfoTelnet : DeviceLogInfo
    {
        /// <summary>
        /// Character type
        /// </summary>
        public enum OptionTypes
        {
            /// <summary>CharacterCode</summary>
            CharacterCode = 0,
            /// <summary>Terminal type</summary>
            TerminalType = 1,
        }

        /// <summary>
        /// Terminal type
        /// </summary>
        public enum TerminalTypes
        {
            /// <summary>VT100</summary>
            VT100 = 0,
        }

        /// <summary>
        /// Character type
        /// </summary>
        private ProtocolTelnet.OptionCharset _characterType;
        /// <summary>
        /// Information which does not skip unit Unix command
        /// </summary>
        private TelnetUnixCommandInformation[] _unixCommandInformationArry;
        /// <summary>
        /// Save folder name (default:Technical support letter)
        /// </summary>
        private string _saveFolderName;
        /// <summary>
        /// Save folder name (default:Technical support letter)
        /// </summary>
        public string SaveFolderName
        {
            get
            {
                return (_saveFolderName);
            }
        }

        /// <summary>
        /// Character type
        /// </summary>
        public ProtocolTelnet.OptionCharset Charset
        {
            get
            {
                return (_characterType);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ct">Character type</param>
        /// <param name="unixCommandInfos">Information which does not skip unit Unix command</param>
        /// <param name="folderName">Save folder name (default:Technical support letter)</param>
        /// <param name="fileName">Anything using title of folder</param>
        public LogInfoTelnet(ProtocolTelnet.OptionCharset ct, TelnetUnixCommandInformation[] unixCommandInfos, string folderName, string fileName)
            : base(DeviceCtrl.UriSchemes.Telnet, fileName)
        {
            // The charset is used for the whole session; every command in the array shares it.
            this._characterType = ct;
            // The array is stored by reference, not copied, so GetCommand returns the same array
            // and changes made through it affect this object.
            this._unixCommandInformationArry = unixCommandInfos;
            this._saveFolderName = folderName;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ct">Character type</param>
        /// <param name="unixCommandInfos">Information which does not skip unit Unix command</param>
        /// <param name="fileName">Anything using title of folder</param>
        public LogInfoTelnet(ProtocolTelnet.OptionCharset ct, TelnetUnixCommandInformation[] unixCommandInfos, string fileName)
            : base(DeviceCtrl.UriSchemes.Telnet, fileName)
        {
            this._characterType = ct;
            this._unixCommandInformationArry = unixCommandInfos;
            // An empty folder name is used here rather than null so SaveFolderName can be combined
            // into a path without a null check.
            this._saveFolderName = string.Empty;
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="ct">Character type</param>
        /// <param name="unixCommandInfos">Information which does not skip unit Unix command</param>
        public LogInfoTelnet(ProtocolTelnet.OptionCharset ct, TelnetUnixCommandInformation[] unixCommandInfos)
            : base(DeviceCtrl.UriSchemes.Telnet, string.Empty)
        {
            this._characterType = ct;
            // No save folder is assigned, so SaveFolderName returns null here, unlike the other
            // constructors, which give string.Empty.
            this._unixCommandInformationArry = unixCommandInfos;
        }

        /// <summary>
        /// String pending automatically Unix command
        /// </summary>
        /// <returns>Information which does not skip unit Unix command</returns>
        public TelnetUnixCommandInformation[] GetCommand()
        {
            // The stored array itself is returned; it may be null when a caller passed null, and
            // an empty array means there are no commands to run.
            return this._unixCommandInformationArry;
        }
    }

    /// <summary>
    /// Device information(Xml)
    /// </summary>
    /// 
    /// <remarks>
    /// Please inherit this class and use it with applications by each.
    /// </remarks>
    public class XmlDeviceInfomation
    {
        /// <summary>Device type</summary>
        private SystemAdmin.eSaDeviceKinds m_deviceType;
        /// <summary>Definition of Model NO</summary>
        private int m_modelNo;

        /// <summary>Device type</summary>
        public SystemAdmin.eSaDeviceKinds DeviceType
        {
            get { return (m_deviceType); }
        }

        /// <summary>
        /// Model NO
        /// </summary>
        public int ModelNo
        {
            get { return (m_modelNo); }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public XmlDeviceInfomation()
        {
            // A derived class that never assigns these fields reports an Undetermined device,
            // which callers can test for before using ModelNo.
            m_deviceType = SystemAdmin.eSaDeviceKinds.Undetermined;
            // -1 marks a model number that has not been set yet, together with the Undetermined
            // device type above.
            m_modelNo = -1;
        }
    }

    /// <summary>
    /// Device information (general camera) (Xml)
    /// </summary>
    public class XmlDeviceInfomationMNO : XmlDeviceInfomation
    {
        /// <summary>Model name</summary>
        private string m_modelName;
        /// <summary>Keyword to be distinguished</summary>
        private ReadOnlyCollection<string> m_distinctKeywors;
        /// <summary>File name of download log command</summary>
        private string m_FileNameDownloadLogCommand;
        /// <summary>File name of reboot command</summary>
        private string m_FileNameRebootCommand;
       		
        /// <summary>File name of maintenance information solute file acquisition command</summary>
		private string m_FileNameUploadPropertyCommand;

        /// <summary>Study of the program of the device having set IP (Time: ms) of MNO</summary>
        private int m_TimePingIntervalAfterReboot;
        /// <summary>Study of the program that device with IP has been set MNO (Time: ms) wait time after ping a response</summary>
        private int m_TimeWaitAfterRebootPingOK;

        /// <summary>
        /// Model name 
        /// </summary>
        public string ModelName
        {
            get { return (m_modelName); }
        }

        /// <summary>
        /// Keyword to be distinguished
        /// </summary>
        public ReadOnlyCollection<string> DistinctKeyword
        {
            get { return (m_distinctKeywors); }
        }

        /// <summary>
        /// File name of download log command
        /// </summary>
        public string FileNameDownloadLogCommand
        {
            get { return (m_FileNameDownloadLogCommand); }
        }

        /// <summary>
        /// File name of reboot command
        /// </summary>
        public string FileNameRebootCommand
        {
            get { return (m_FileNameRebootCommand); }
        }

        /// <summary>
        /// File name of maintenance information solute file acquisition command
        /// </summary>
        public string FileNameUploadPropertyCommand
        {
            get { return (m_FileNameUploadPropertyCommand); }
        }

        /// <summary>
        /// Study of the program of the device having set IP (Time: ms) of MNO
        /// </summary>
        public int TimePingIntervalAfterReboot
        {
            get { return (m_TimePingIntervalAfterReboot); }
        }

        /// <summary>
        /// Time wait after Ping response of program receipt of device
        /// </summary>
        public int TimeWaitAfterRebootPingOK
        {
            get { return (m_TimeWaitAfterRebootPingOK); }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="modelName">Name of the model</param>
        /// <param name="keywords">Keyword to be distinguished</param>
        /// <param name="fileNameLogCommand">File name of download log command</param>
        /// <param name="fileNameRebootCommand">File name of reboot command</param>
        /// <param name="fileNameUploadPropertyCommand">Maintenance information resolve file name of acquisition command</param>
        /// <param name="timePingIntervalAfterReboot">Device of IP setting MNO reboot program period (time:　ms)</param>
        /// <param name="timeWaitTimeAfterRebootPingOK">Device of IP setting MNO of program reboot evening epoch Ping wait time to receive response (Time: ms)</param>
        public XmlDeviceInfomationMNO(string modelName, List<string> keywords, string fileNameLogCommand,
                                    string fileNameRebootCommand, string fileNameUploadPropertyCommand, int timePingIntervalAfterReboot, int timeWaitTimeAfterRebootPingOK)
        {
            this.m_modelName = modelName;
            // The list is wrapped rather than copied, so later changes to the caller's keyword
            // list show through DistinctKeyword; a null list makes ReadOnlyCollection throw
            // ArgumentNullException here.
            this.m_distinctKeywors = new ReadOnlyCollection<string>(keywords);

            this.m_FileNameDownloadLogCommand = fileNameLogCommand;
            this.m_FileNameRebootCommand = fileNameRebootCommand;
            this.m_FileNameUploadPropertyCommand = fileNameUploadPropertyCommand;

            // Both timings are in milliseconds and are used as given; nothing here rejects zero or
            // negative values.
            this.m_TimePingIntervalAfterReboot = timePingIntervalAfterReboot;
            this.m_TimeWaitAfterRebootPingOK = timeWaitTimeAfterRebootPingOK;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="modelName">Name of the model</param>
        /// <param name="keywords">Keyword to be distinguished</param>
        /// <param name="fileNameLogCommand">File name of download log command</param>
        public XmlDeviceInfomationMNO(string modelName, List<string> keywords, string fileNameLogCommand)
        {
            this.m_modelName = modelName;
            // Same wrapping as the full constructor: the caller's list stays the backing store,
            // and a null list throws here.
            this.m_distinctKeywors = new ReadOnlyCollection<string>(keywords);

            // The reboot and upload-property file names stay null and both reboot timings stay 0,
            // so callers must treat these models as having no reboot or property commands.
            this.m_FileNameDownloadLogCommand = fileNameLogCommand;
        }
	}
}
