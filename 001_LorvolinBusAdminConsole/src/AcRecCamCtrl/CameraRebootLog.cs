/*
 * Defines plain data holders for camera product details, boot history and reboot reports, with no
 * logic beyond constructors that set starting values. CameraBootInfo holds a list of
 * CameraBootHistory entries. Each entry can point to a CameraProductInfo, a ReportContentList and
 * several RebootKind triples. CameraProductInfo groups identity and version values as CameraItem
 * objects, together with CameraConfigTabData, CamCpuInfo, AvscFileInfo and a list of
 * CameraRebootRawLog entries. Some classes pre-fill every field with empty strings or new objects.
 * CameraConfigTabData, CameraBootHistory and CameraBootInfo leave their fields at language
 * defaults, so code reading them must allow for null.
 */
using System.Collections.Generic;

using Lorvolin.Bus.AdminConsole.AcFileIO;


namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
    /// <summary>
    /// Wraps one value with a difference flag and a second text. CameraProductInfo uses it for the
    /// values it keeps as objects rather than plain strings: product name, the four versions,
    /// serial number, production date and active time.
    /// </summary>
    public class CameraItem
    {
        private string item;
        public string Item
        {
            get
            {
                return item;
            }
            set
            {
                this.item = value;
            }
        }

        /// <summary>
        /// Starts false. Nothing in this class sets it, so it becomes true only when a caller
        /// assigns it.
        /// </summary>
        private bool isDiff;
        public bool IsDiff
        {
            get
            {
                return this.isDiff;
            }
            set
            {
                this.isDiff = value;
            }
        }

        /// <summary>
        /// Kept apart from Item so a caller can store a second text beside the main value. It
        /// starts empty, not null.
        /// </summary>
        private string insideData;
        public string InsideData
        {
            get
            {
                return this.insideData;
            }
            set
            {
                this.insideData = value;
            }
        }

        /// <summary>
        /// The chained assignment gives both strings the same empty value, so a new item never
        /// returns null from Item or InsideData.
        /// </summary>
        public CameraItem()
        {
            this.item = this.insideData = string.Empty;
            this.isDiff = false;
        }
    }

    /// <summary>
    /// Groups a CPU load text with the time and source file of the log it came from, plus the log
    /// lines themselves.
    /// </summary>
    public class CamCpuInfo
    {
        private string cpuLoadData;
        public string CpuLoadData
        {
            get
            {
                return this.cpuLoadData;
            }
            set
            {
                this.cpuLoadData = value;
            }
        }
        /// <summary>
        /// ログ取得時間
        /// </summary>
        private string logGetTime;
        /// <summary>
        /// LogGetTime and FileName record where CpuLoadData and LogInfo came from. Both start empty
        /// and nothing here fills them.
        /// </summary>
        public string LogGetTime
        {
            get
            {
                return this.logGetTime;
            }
            set
            {
                this.logGetTime = value;
            }
        }
        /// <summary>
        /// ログ出力元ファイル名
        /// </summary>
        private string fileName;
        public string FileName
        {
            get
            {
                return this.fileName;
            }
            set
            {
                this.fileName = value;
            }
        }
        /// <summary>
        /// ログ情報リスト
        /// </summary>
        private List<string> logInfo;
        /// <summary>
        /// The getter returns the list itself, so changes made through it affect this instance. The
        /// setter accepts any list, including null, and replaces the one the constructor created.
        /// Code that adds to LogInfo after such an assignment must allow for null.
        /// </summary>
        public List<string> LogInfo
        {
            get
            {
                return this.logInfo;
            }
            set
            {
                this.logInfo = value;
            }
        }

        /// <summary>
        /// Every string starts empty and the list starts empty but present, so a new instance can
        /// be enumerated without a null check.
        /// </summary>
        public CamCpuInfo()
        {
            this.cpuLoadData = string.Empty;
            this.logGetTime = string.Empty;
            this.fileName = string.Empty;
            this.logInfo = new List<string>();
        }
    }

    /// <summary>
    /// Holds a final time string and a CPU overload flag. They start as empty and false.
    /// </summary>
    public class AvscFileInfo
    {
        private string finalTime;
        public string FinalTime {
            get
            {
                return this.finalTime;
            }
            set
            {
                this.finalTime = value;
            }
        }

        private bool isCpuOverload;
        public bool IsCpuOverload {
            get
            {
                return this.isCpuOverload;
            }
            set
            {
                this.isCpuOverload = value;
            }
        }

        /// <summary>
        /// "" and string.Empty are the same value, so FinalTime starts empty like the strings in
        /// the other classes.
        /// </summary>
        public AvscFileInfo() {
            this.finalTime = "";
            this.isCpuOverload = false;
        }
    }

    /// <summary>
    /// Groups a flag string, three string lists and a master item state string.
    /// </summary>
    public class CameraConfigTabData
    {
        /// <summary>
        /// Stored as a string rather than a bool or int, so callers compare it as text. It starts
        /// null.
        /// </summary>
        private string configFileFlg;
        public string ConfigFileFlg
        {
            get
            {
                return this.configFileFlg;
            }
            set
            {
                this.configFileFlg = value;
            }
        }

        /// <summary>
        /// Starts null because the constructor is empty. Unlike CamCpuInfo.LogInfo, a list must be
        /// assigned here before items can be added.
        /// </summary>
        private List<string> categoryList;
        public List<string> CategoryList
        {
            get
            {
                return this.categoryList;
            }
            set
            {
                this.categoryList = value;
            }
        }

        private List<string> subCategoryList;
        public List<string> SubCategoryList
        {
            get
            {
                return this.subCategoryList;
            }
            set
            {
                this.subCategoryList = value;
            }
        }

        private List<string> mainItem;
        public List<string> MainItem
        {
            get
            {
                return this.mainItem;
            }
            set
            {
                this.mainItem = value;
            }
        }

        /// <summary>
        /// マスタ項目の状態を格納するres文字列
        /// </summary>
        private string masterItemStates;
        public string MasterItemStates
        {
            get
            {
                return this.masterItemStates;
            }
            set
            {
                this.masterItemStates = value;
            }
        }

        /// <summary>
        /// configタブ追加項目ファイルのチェック結果フラグ
        /// -1:未チェック
        /// 0: ファイルなし 1: ファイルあり
        /// </summary>
        private int configAddedFileFlg;
        /// <summary>
        /// A new instance holds 0, the int default. The -1 state described above has to be assigned
        /// explicitly by whoever creates the object.
        /// </summary>
        public int ConfigAddedFileFlg
        {
            get
            {
                return this.configAddedFileFlg;
            }
            set
            {
                this.configAddedFileFlg = value;
            }
        }

        /// <summary>
        /// Assigns nothing. The three lists and two strings stay null and ConfigAddedFileFlg stays
        /// 0 until a caller sets them.
        /// </summary>
        public CameraConfigTabData()
        {}
    }

    /// <summary>
    /// Holds one text in two language forms plus a DefaultUse string. Nothing here chooses between
    /// them, so the caller decides which one to show.
    /// </summary>
    public class MultiLanguageInfo
    {
        
        private string defaultUse;
        public string DefaultUse
        {
            get
            {
                return this.defaultUse;
            }
            set
            {
                this.defaultUse = value;
            }
        }

        private string japanese;
        public string Japanese
        {
            get
            {
                return this.japanese;
            }
            set
            {
                this.japanese = value;
            }
        }

        private string english;
        public string English
        {
            get
            {
                return this.english;
            }
            set
            {
                this.english = value;
            }
        }

        /// <summary>
        /// All three start empty, so a missing translation reads as "" rather than null.
        /// </summary>
        public MultiLanguageInfo()
        {
            this.defaultUse = this.japanese = this.english = string.Empty;
        }
    }

    /// <summary>
    /// Aggregates the data held for one camera: selection flags, identity and version values,
    /// status strings, raw logs, and the nested config, CPU and AvscFileInfo records.
    /// </summary>
    public class CameraProductInfo
    {
        /// <summary>
        /// カメラ毎のチェックボタンを管理する
        /// </summary>
        private bool isItemSelect;
        /// <summary>
        /// Starts false. It is independent of the IsDiff flags on this camera's CameraItem values.
        /// </summary>
        public bool IsItemSelect
        {
            get
            {
                return this.isItemSelect;
            }
            set
            {
                this.isItemSelect = value;
            }
        }

        /// <summary>
        /// アイテムに配列番号を格納
        /// 復旧ボタンを押下された時に機能するフラグ
        /// カメラ毎のチェックボタンを管理する
        /// </summary>
        private bool isConfigTabItemSelect;
        /// <summary>
        /// A separate field from IsItemSelect, so the two selections can hold different values.
        /// Both start false.
        /// </summary>
        public bool IsConfigTabItemSelect {
            get
            {
                return this.isConfigTabItemSelect;
            }
            set
            {
                this.isConfigTabItemSelect = value;
            }
        }

        /// <summary>
        /// cfgタブのマスタ項目を管理
        /// </summary>
        private string configTabAddItemStates;
        /// <summary>
        /// Starts empty, unlike CameraConfigTabData.MasterItemStates, which starts null.
        /// </summary>
        public string ConfigTabAddItemStates
        {
            get
            {
                return this.configTabAddItemStates;
            }
            set
            {
                this.configTabAddItemStates = value;
            }
        }

        /// <summary>
        /// カメラ毎に画面リスト生成ために要確認ログを蓄積する
        /// </summary>
        private List<CameraRebootRawLog> rawDataList;
        /// <summary>
        /// Starts as an empty list. Each entry is a CameraRebootRawLog pairing a log text with its
        /// file name.
        /// </summary>
        public List<CameraRebootRawLog> RawDataList
        {
            get
            {
                return this.rawDataList;
            }
            set
            {
                this.rawDataList = value;
            }
        }

        /// <summary>
        /// ErrorIdent, LinkIdent, WarningIdent, Warning, BoothistIdent and Deal are free-form
        /// strings that nothing here parses. All of them start empty.
        /// </summary>
        private string errorIdent;
        public string ErrorIdent
        {
            get
            {
                return this.errorIdent;
            }
            set
            {
                this.errorIdent = value;
            }
        }

        private string linkIdent;
        public string LinkIdent
        {
            get
            {
                return this.linkIdent;
            }
            set
            {
                this.linkIdent = value;
            }
        }

        private string warningIdent;
        public string WarningIdent
        {
            get
            {
                return this.warningIdent;
            }
            set
            {
                this.warningIdent = value;
            }
        }

        private string warning;
        public string Warning
        {
            get
            {
                return this.warning;
            }
            set
            {
                this.warning = value;
            }
        }

        private string boothistIdent;
        public string BoothistIdent
        {
            get
            {
                return this.boothistIdent;
            }
            set
            {
                this.boothistIdent = value;
            }
        }

        private string deal;
        public string Deal
        {
            get
            {
                return this.deal;
            }
            set
            {
                this.deal = value;
            }
        }

        /// <summary>
        /// カメラの型番を格納する
        /// </summary>
        private CameraItem productName;
        /// <summary>
        /// A CameraItem rather than a string, so the value can carry an IsDiff flag and extra text.
        /// OriginalProductName keeps the unmodified text separately.
        /// </summary>
        public CameraItem ProductName
        {
            get
            {
                return this.productName;
            }
            set
            {
                this.productName = value;
            }
        }

        /// <summary>
        /// 抽出した文字のままのファイル名を格
        /// </summary>
        private string originalProductName;
        public string OriginalProductName
        {
            get
            {
                return this.originalProductName;
            }
            set
            {
                this.originalProductName = value;
            }
        }

        /// <summary>
        /// IPアドレスを格納する
        /// </summary>
        private string ipAddress;
        public string IpAddress
        {
            get
            {
                return this.ipAddress;
            }
            set
            {
                this.ipAddress = value;
            }
        }

        /// <summary>
        /// IPアドレスコピー用ソートキー
        /// </summary>
        private string ipAddressSort;
        public string IpAddressSort
        {
            get
            {
                return this.ipAddressSort;
            }
            set
            {
                this.ipAddressSort = value;
            }
        }

        /// <summary>
        /// アプリケーションの版数を格納する
        /// </summary>
        private CameraItem camVersion;
        /// <summary>
        /// Each of the four version values is a CameraItem, paired with a *Previous string further
        /// down. The CameraItem holds the value and flag, and the string holds the display text.
        /// </summary>
        public CameraItem CamVersion
        {
            get
            {
                return this.camVersion;
            }
            set
            {
                this.camVersion = value;
            }
        }

        /// <summary>
        /// 第一ローダーの版数を格納する
        /// </summary>
        private CameraItem camVersion1stLoder;
        public CameraItem CamVersion1stLoder
        {
            get
            {
                return this.camVersion1stLoder;
            }
            set
            {
                this.camVersion1stLoder = value;
            }
        }
        /// <summary>
        /// uboot版数を格納する
        /// </summary>
        private CameraItem camVersionUboot;
        public CameraItem CamVersionUboot
        {
            get
            {
                return this.camVersionUboot;
            }
            set
            {
                this.camVersionUboot = value;
            }
        }
        /// <summary>
        /// SAFE版数を格納する
        /// </summary>
        private CameraItem camVersionSafe;
        public CameraItem CamVersionSafe
        {
            get
            {
                return this.camVersionSafe;
            }
            set
            {
                this.camVersionSafe = value;
            }
        }
        /// <summary>
        /// 画面表示用のアプリケーションの版数に関する情報を格納する
        /// </summary>
        private string camVersionPrevious;
        /// <summary>
        /// The *Previous fields are plain strings rather than CameraItem, so they carry no IsDiff
        /// flag. All four start empty.
        /// </summary>
        public string CamVersionPrevious
        {
            get
            {
                return this.camVersionPrevious;
            }
            set
            {
                this.camVersionPrevious = value;
            }
        }
        /// <summary>
        /// 画面表示用の第一ローダーの版数に関する情報を格納する
        /// </summary>
        private string camVersion1stLoderPrevious;
        public string CamVersion1stLoderPrevious
        {
            get
            {
                return this.camVersion1stLoderPrevious;
            }
            set
            {
                this.camVersion1stLoderPrevious = value;
            }
        }
        /// <summary>
        /// 画面表示用のUbootの版数に関する情報を格納する
        /// </summary>
        private string camVersionUbootPrevious;
        public string CamVersionUbootPrevious
        {
            get
            {
                return this.camVersionUbootPrevious;
            }
            set
            {
                this.camVersionUbootPrevious = value;
            }
        }
        /// <summary>
        /// 画面表示用のSafeの版数に関する情報を格納する
        /// </summary>
        private string camVersionSafePrevious;
        public string CamVersionSafePrevious
        {
            get
            {
                return this.camVersionSafePrevious;
            }
            set
            {
                this.camVersionSafePrevious = value;
            }
        }

        /// <summary>
        /// シリアル番号を格納する
        /// </summary>
        private CameraItem serialNumber;
        /// <summary>
        /// SerialNumber, ProductDate and CamActiveTime are also CameraItem objects, each created
        /// fresh for every instance.
        /// </summary>
        public CameraItem SerialNumber
        {
            get
            {
                return this.serialNumber;
            }
            set
            {
                this.serialNumber = value;
            }
        }

        /// <summary>
        /// 製造年月を格納する
        /// </summary>
        private CameraItem productDate;
        public CameraItem ProductDate
        {
            get
            {
                return this.productDate;
            }
            set
            {
                this.productDate = value;
            }
        }

        /// <summary>
        /// 起動履歴番号
        /// </summary>
        private string bootCount;
        /// <summary>
        /// Kept as a string even though it holds a number, so any arithmetic needs parsing first.
        /// </summary>
        public string BootCount
        {
            get
            {
                return this.bootCount;
            }
            set
            {
                this.bootCount = value;
            }
        }

        /// <summary>
        /// 通電時間
        /// </summary>
        private CameraItem camActiveTime;
        public CameraItem CamActiveTime
        {
            get
            {
                return this.camActiveTime;
            }
            set
            {
                this.camActiveTime = value;
            }
        }

        /// <summary>
        /// MAC アドレス
        /// </summary>
        private string macAddress;
        /// <summary>
        /// Stored as a plain string with no format check here.
        /// </summary>
        public string MacAddress
        {
            get
            {
                return this.macAddress;
            }
            set
            {
                this.macAddress = value;
            }
        }

        /// <summary>
        /// 有効がbootの数
        /// </summary>
        private int withBootNum;
        /// <summary>
        /// An int, unlike BootCount, and it starts at 0.
        /// </summary>
        public int WithBootNum
        {
            get
            {
                return this.withBootNum;
            }
            set
            {
                this.withBootNum = value;
            }
        }

        /// <summary>
        /// No format is enforced. It starts empty.
        /// </summary>
        private string timeStamp;
        public string TimeStamp {
            get
            {
                return this.timeStamp;
            }
            set
            {
                this.timeStamp = value;
            }
        }
        /// <summary>
        /// CameraConfigTabData
        /// </summary>
        private CameraConfigTabData camConfData;
        public CameraConfigTabData CamConfData
        {
            get
            {
                return this.camConfData;
            }
            set
            {
                this.camConfData = value;
            }
        }

        /// <summary>
        /// CamCpuInfo
        /// </summary>
        private CamCpuInfo camCpu;
        public CamCpuInfo CamCpu
        {
            get
            {
                return this.camCpu;
            }
            set
            {
                this.camCpu = value;
            }
        }

        /// <summary>
        /// The constructor never creates this object, so AvscInfo is null on a new instance while
        /// CamConfData and CamCpu already exist.
        /// </summary>
        private AvscFileInfo avscInfo;
        public AvscFileInfo AvscInfo {
            get
            {
                return this.avscInfo;
            }
            set
            {
                this.avscInfo = value;
            }
        }

        /// <summary>
        /// Gives every string field an empty value and each nested CameraItem, list and record
        /// except AvscInfo its own new instance. No two cameras share these objects.
        /// </summary>
        public CameraProductInfo()
        {
            this.isItemSelect = false;
            this.isConfigTabItemSelect = false;
            this.configTabAddItemStates = string.Empty;
            this.rawDataList = new List<CameraRebootRawLog>();
            this.errorIdent = string.Empty;
            this.linkIdent = string.Empty;
            this.warningIdent = string.Empty;
            this.warning = string.Empty;
            this.boothistIdent = string.Empty;
            this.deal = string.Empty;
            this.productName = new CameraItem();
            this.originalProductName = string.Empty;
            this.ipAddress = string.Empty;
            this.ipAddressSort = string.Empty;
            this.camVersion = new CameraItem();
            this.camVersion1stLoder = new CameraItem();
            this.camVersionUboot = new CameraItem();
            this.camVersionSafe = new CameraItem();
            this.camVersionPrevious = string.Empty;
            this.camVersion1stLoderPrevious = string.Empty;
            this.camVersionUbootPrevious = string.Empty;
            this.camVersionSafePrevious = string.Empty;
            this.serialNumber = new CameraItem();
            this.productDate = new CameraItem();
            this.bootCount = string.Empty;
            this.camActiveTime = new CameraItem();
            this.macAddress = string.Empty;
            this.withBootNum = 0;
            this.timeStamp = string.Empty;
            // The new CameraConfigTabData has null lists of its own, so creating a
            // CameraProductInfo does not make CamConfData.CategoryList usable.
            this.camConfData = new CameraConfigTabData();
            this.camCpu = new CamCpuInfo();
        }
    }

    /// <summary>
    /// 要因情報を表現する
    /// </summary>
    public class RebootKind
    {
        /// <summary>
        /// メイン基板再起動要因
        /// </summary>
        private string main;
        public string Main
        {
            get
            {
                return this.main;
            }
            set
            {
                this.main = value;
            }
        }

        /// <summary>
        /// セルフ基板再起動要因
        /// </summary>
        private string self;
        public string Self
        {
            get
            {
                return this.self;
            }
            set
            {
                this.self = value;
            }
        }

        /// <summary>
        /// ネットワークカード再起動要因
        /// </summary>
        private string cgi;
        public string Cgi
        {
            get
            {
                return this.cgi;
            }
            set
            {
                this.cgi = value;
            }
        }

        /// <summary>
        /// Main, Self and Cgi all start empty, so a new RebootKind reads as three strings and never
        /// as null.
        /// </summary>
        public RebootKind()
        {
            this.main = this.self = this.cgi = string.Empty;
        }
    }

    /// <summary>
    /// Holds one power-off report in local and UTC forms, three RebootKind keyword triples and four
    /// string-to-bool maps.
    /// </summary>
    public class ReportContentList
    {
        /// <summary>
        /// 電源OFF発生時間
        /// </summary>
        private string oldSystemOffTime;
        public string OldSystemOffTime
        {
            get
            {
                return this.oldSystemOffTime;
            }
            set
            {
                this.oldSystemOffTime = value;
            }
        }

        /// <summary>
        /// 電源OFF発生時間UTC
        /// </summary>
        private string oldSystemOffTimeUTC;
        /// <summary>
        /// The UTC counterpart of OldSystemOffTime. The two start empty and are set independently,
        /// and nothing here converts one into the other.
        /// </summary>
        public string OldSystemOffTimeUTC
        {
            get
            {
                return this.oldSystemOffTimeUTC;
            }
            set
            {
                this.oldSystemOffTimeUTC = value;
            }
        }

        /// <summary>
        /// 電源OFF発生時前後のログ情報
        /// </summary>
        private string oldSystemOffLogInfo;
        public string OldSystemOffLogInfo
        {
            get
            {
                return this.oldSystemOffLogInfo;
            }
            set
            {
                this.oldSystemOffLogInfo = value;
            }
        }

        /// <summary>
        /// 電源OFF発生時前後のログ情報UTC
        /// </summary>
        private string oldSystemOffLogInfoUTC;
        public string OldSystemOffLogInfoUTC
        {
            get
            {
                return this.oldSystemOffLogInfoUTC;
            }
            set
            {
                this.oldSystemOffLogInfoUTC = value;
            }
        }

        /// <summary>
        /// 電源OFF発生時の出力ファイル名
        /// </summary>
        private string oldSystemOffFileName;
        public string OldSystemOffFileName
        {
            get
            {
                return this.oldSystemOffFileName;
            }
            set
            {
                this.oldSystemOffFileName = value;
            }
        }

        /// <summary>
        /// 復旧年月日
        /// </summary>
        private RebootKind keyword1;
        /// <summary>
        /// Keyword1 to Keyword3 are separate RebootKind objects, each with its own Main, Self and
        /// Cgi strings.
        /// </summary>
        public RebootKind Keyword1
        {
            get
            {
                return this.keyword1;
            }
            set
            {
                this.keyword1 = value;
            }
        }

        /// <summary>
        /// 復旧日時
        /// </summary>
        private RebootKind keyword2;
        public RebootKind Keyword2
        {
            get
            {
                return this.keyword2;
            }
            set
            {
                this.keyword2 = value;
            }
        }

        /// <summary>
        /// 復旧時刻
        /// </summary>
        private RebootKind keyword3;
        public RebootKind Keyword3
        {
            get
            {
                return this.keyword3;
            }
            set
            {
                this.keyword3 = value;
            }
        }

        /// <summary>
        /// 要因を格納する
        /// </summary>
        private Dictionary<string, bool> logList;
        /// <summary>
        /// As a Dictionary, each key occurs once. Add with an existing key throws
        /// ArgumentException, while the indexer overwrites the bool. The plain, UTC and CGI maps
        /// are separate objects, so the same key can carry different flags in each.
        /// </summary>
        public Dictionary<string, bool> LogList
        {
            get
            {
                return this.logList;
            }
            set
            {
                this.logList = value;
            }
        }

        /// <summary>
        /// 要因を格納する(UTC)
        /// </summary>
        private Dictionary<string, bool> logListUTC;
        public Dictionary<string, bool> LogListUTC
        {
            get
            {
                return this.logListUTC;
            }
            set
            {
                this.logListUTC = value;
            }
        }

        /// <summary>
        /// cgiのlogList
        /// </summary>
        private Dictionary<string, bool> logListCGI;
        public Dictionary<string, bool> LogListCGI
        {
            get
            {
                return this.logListCGI;
            }
            set
            {
                this.logListCGI = value;
            }
        }

        /// <summary>
        /// The fourth map, covering UTC combined with CGI, next to the plain, UTC and CGI maps.
        /// </summary>
        private Dictionary<string, bool> logListUTCCGI;
        public Dictionary<string, bool> LogListUTCCGI
        {
            get
            {
                return this.logListUTCCGI;
            }
            set
            {
                this.logListUTCCGI = value;
            }
        }
        
        /// <summary>
        /// Gives each of the four maps and three triples its own instance, so changing one report's
        /// LogList does not affect another report.
        /// </summary>
        public ReportContentList()
        {
            this.oldSystemOffTime = this.oldSystemOffTimeUTC = string.Empty;
            this.oldSystemOffLogInfo = this.oldSystemOffLogInfoUTC = string.Empty;
            this.oldSystemOffFileName = string.Empty;
            this.keyword1 = new RebootKind();
            this.keyword1.Main = this.keyword1.Self = this.keyword1.Cgi = string.Empty;
            this.keyword2 = new RebootKind();
            this.keyword2.Main = this.keyword2.Self = this.keyword2.Cgi = string.Empty;
            this.keyword3 = new RebootKind();
            this.keyword3.Main = this.keyword3.Self = this.keyword3.Cgi = string.Empty;
            this.logList = new Dictionary<string, bool>();
            this.logListUTC = new Dictionary<string, bool>();
            this.logListCGI = new Dictionary<string, bool>();
            this.logListUTCCGI = new Dictionary<string, bool>();

        }
    }

    /// <summary>
    /// One boot history entry. It has no constructor, so every reference field starts null and
    /// BootIndex starts at 0. The caller must assign CamProductinfo, ReportContent and the
    /// MultiLanguageInfo and RebootKind fields before reading through them.
    /// </summary>
    public class CameraBootHistory
    {
        /// <summary>
        /// カメラごとの情報
        /// </summary>
        private CameraProductInfo camProductinfo;
        /// <summary>
        /// A reference, not a copy. Several entries can point to the same CameraProductInfo, and a
        /// change made through one is visible through all of them.
        /// </summary>
        public CameraProductInfo CamProductinfo
        {
            get
            {
                return this.camProductinfo;
            }
            set
            {
                this.camProductinfo = value;
            }
        }
        /// <summary>
        /// ファイルのパス
        /// </summary>
        private string filePath;
        public string FilePath
        {
            get
            {
                return this.filePath;
            }
            set
            {
                this.filePath = value;
            }
        }

        /// <summary>
        /// StartupDate and UtcDate, like OriginalData and OriginalDataUtc, keep local and UTC text
        /// side by side. Nothing here converts one into the other.
        /// </summary>
        private string startupDate;
        public string StartupDate
        {
            get
            {
                return this.startupDate;
            }
            set
            {
                this.startupDate = value;
            }
        }

        private string utcDate;
        public string UtcDate
        {
            get
            {
                return this.utcDate;
            }
            set
            {
                this.utcDate = value;
            }
        }

        /// <summary>
        /// ブートファクタ
        /// </summary>
        private string bootFactor;
        public string BootFactor
        {
            get
            {
                return this.bootFactor;
            }
            set
            {
                this.bootFactor = value;
            }
        }
        /// <summary>
        /// エラーレベル
        /// </summary>
        private string errorLevel;
        public string ErrorLevel
        {
            get
            {
                return this.errorLevel;
            }
            set
            {
                this.errorLevel = value;
            }
        }
        /// <summary>
        /// エラー種別(BUS監視エラー、BUS障害コード)
        /// </summary>
        private string errorKind;
        public string ErrorKind
        {
            get
            {
                return this.errorKind;
            }
            set
            {
                this.errorKind = value;
            }
        }

        /// <summary>
        /// エラー詳細(BUS監視エラー)
        /// </summary>
        private MultiLanguageInfo errorDetail;
        /// <summary>
        /// ErrorDetail, Remarks and InsideInfo are MultiLanguageInfo objects, so each text can be
        /// held in both language forms. All three are null until assigned.
        /// </summary>
        public MultiLanguageInfo ErrorDetail
        {
            get
            {
                return this.errorDetail;
            }
            set
            {
                this.errorDetail = value;
            }
        }

        /// <summary>
        /// 備考
        /// </summary>
        private MultiLanguageInfo remarks;
        public MultiLanguageInfo Remarks
        {
            get
            {
                return this.remarks;
            }
            set
            {
                this.remarks = value;
            }
        }

        /// <summary>
        /// 用途(IT課技術用文字列)
        /// </summary>
        private MultiLanguageInfo insideInfo;
        public MultiLanguageInfo InsideInfo
        {
            get
            {
                return this.insideInfo;
            }
            set
            {
                this.insideInfo = value;
            }
        }

        /// <summary>
        /// 再起動要因
        /// </summary>
        private RebootKind factor;
        /// <summary>
        /// Factor, FactorDetail, Opinion and Coping each use RebootKind, so each holds its own
        /// Main, Self and Cgi strings.
        /// </summary>
        public RebootKind Factor
        {
            get
            {
                return this.factor;
            }
            set
            {
                this.factor = value;
            }
        }
        /// <summary>
        /// 再起動要因(詳細)(復旧要因)
        /// </summary>
        private RebootKind factorDetail;
        public RebootKind FactorDetail
        {
            get
            {
                return this.factorDetail;
            }
            set
            {
                this.factorDetail = value;
            }
        }

        private RebootKind opinion;
        public RebootKind Opinion
        {
            get
            {
                return this.opinion;
            }
            set
            {
                this.opinion = value;
            }
        }

        private RebootKind coping;
        public RebootKind Coping
        {
            get
            {
                return this.coping;
            }
            set
            {
                this.coping = value;
            }
        }

        /// <summary>
        /// 一覧にて登録された配列番号
        /// </summary>
        private int bootIndex;
        /// <summary>
        /// An int index. 0 is both the default and a valid first position, so an unassigned entry
        /// looks the same as the first one.
        /// </summary>
        public int BootIndex
        {
            get
            {
                return this.bootIndex;
            }
            set
            {
                this.bootIndex = value;
            }
        }
        /// <summary>
        /// 一覧にて表示されるファイル名
        /// ブートリストより使用
        /// </summary>
        private string bootFileName;
        public string BootFileName
        {
            get
            {
                return this.bootFileName;
            }
            set
            {
                this.bootFileName = value;
            }
        }

        /// <summary>
        /// モーダルにて表示されるファイル名
        /// </summary>
        private RebootKind rebootFileName;
        /// <summary>
        /// Holds up to three names in the Main, Self and Cgi slots of RebootKind, while
        /// BootFileName holds a single string.
        /// </summary>
        public RebootKind RebootFileName
        {
            get
            {
                return this.rebootFileName;
            }
            set
            {
                this.rebootFileName = value;
            }
        }

        private string originalData;
        public string OriginalData
        {
            get
            {
                return this.originalData;
            }
            set
            {
                this.originalData = value;
            }
        }

        private string originalDataUtc;
        public string OriginalDataUtc
        {
            get
            {
                return this.originalDataUtc;
            }
            set
            {
                this.originalDataUtc = value;
            }
        }

        private ReportContentList reportContent;
        public ReportContentList ReportContent
        {
            get
            {
                return this.reportContent;
            }
            set
            {
                this.reportContent = value;
            }
        }

        /// <summary>
        /// 画面表示形式に書式を揃える
        /// </summary>
        private string isMark;
        /// <summary>
        /// Holds a string, not a bool, despite the Is prefix.
        /// </summary>
        public string IsMark
        {
            get
            {
                return isMark;
            }
            set
            {
                this.isMark = value;
            }
        }
    }

    /// <summary>
    /// Holds a camera's boot counters and history list. It has no constructor, so BootHistory is
    /// null and the three counters are null strings until assigned.
    /// </summary>
    public class CameraBootInfo
    {
        /// <summary>
        /// 起動履歴限度数
        /// </summary>
        private string bootHistoryLimit;
        /// <summary>
        /// The limit and both counters are strings, so compare or subtract them only after parsing.
        /// As text, "9" sorts after "10".
        /// </summary>
        public string BootHistoryLimit
        {
            get
            {
                return this.bootHistoryLimit;
            }
            set
            {
                this.bootHistoryLimit = value;
            }
        }



        /// <summary>
        /// 起動履歴番号
        /// </summary>
        private string bootCounter;
        public string BootCounter
        {
            get
            {
                return this.bootCounter;
            }
            set
            {
                this.bootCounter = value;
            }
        }


        /// <summary>
        /// 再起動回数
        /// </summary>
        private string bootErrorCounter;
        public string BootErrorCounter
        {
            get
            {
                return this.bootErrorCounter;
            }
            set
            {
                this.bootErrorCounter = value;
            }
        }

        /// <summary>
        /// 各再起動ロギング情報
        /// </summary>
        private List<CameraBootHistory> bootHistory;
        /// <summary>
        /// Null until assigned, so a list must be set before entries can be added.
        /// </summary>
        public List<CameraBootHistory> BootHistory
        {
            get
            {
                return this.bootHistory;
            }
            set
            {
                this.bootHistory = value;
            }
        }

        /// <summary>
        /// 有効がbootの数
        /// </summary>
        private int withBootNum;
        /// <summary>
        /// Same name and type as CameraProductInfo.WithBootNum, but a separate field. Nothing here
        /// keeps the two equal.
        /// </summary>
        public int WithBootNum
        {
            get
            {
                return this.withBootNum;
            }
            set
            {
                this.withBootNum = value;
            }
        }
    }
}
