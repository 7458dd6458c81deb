namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
    /// <summary>
    /// カメラ処理の結果コードの分類
    /// </summary>
    public enum DllReturnCodes
    {
        /// <summary>シリアル番号取得</summary>
        DevGetSerialNo = 5015,
        /// <summary>成功</summary>
        Success = 5000,
        /// <summary>予期せぬエラー(詳細)</summary>
        DevUnknown = 5002,
        /// <summary>シーンファイル更新</summary>
        DevUpdateSceneFile = 7019,
        /// <summary>IEEE802.1X CA証明書インストール</summary>
        DevIeee802_1xCAInstall = 7020,
        /// <summary>EEPROM書き込み</summary>
        DevUploadCamEvr = 7021,
    }

    /// <summary>
    /// カメラ処理の結果コードの詳細
    /// </summary>
    public enum uShortHttpState
    {
        /// <summary>機器が見つからない</summary>
        HOST_NOT_FOUND = 9,
        /// <summary>成功</summary>
        CODE_OK = 5000,
        /// <summary>未対応</summary>
        UNSUPPORT = 5008,
        /// <summary>送ったファイルを機器が受け付けない</summary>
        BINARY_ERROR = 5031,
        /// <summary>証明書の形式(拡張子)が対応外</summary>
        CA_NOT_CORRSPONDING = 5040,
        /// <summary>証明書ファイルが無い</summary>
        CA_NOT_FOUND = 5041,
        /// <summary>証明書が署名されていない</summary>
        CA_NOT_SIGNED = 5042,
        /// <summary>証明書の期限切れ</summary>
        CA_EXPIRED = 5043,
    }

    /// <summary>
    /// 処理結果コード(成功)
    /// </summary>
    public enum DLLRET_CODE
    {
        /// <summary>成功</summary>
        C_DLLRET_STATUS_OK = 5000,
    }

    /// <summary>
    /// ナンバー認識結果取得の結果コードの分類
    /// </summary>
    public enum eDllErrTop
    {
        /// <summary>ナンバー認識結果取得</summary>
        GetLprResult = 7030,
    }

    /// <summary>
    /// ナンバー認識結果取得の結果コードの詳細
    /// </summary>
    public enum eDllErrDetail
    {
        /// <summary>成功</summary>
        GetLprResult__E_SUCCESS = 5000,
        /// <summary>予期せぬエラー</summary>
        CamErr__E_AC_DEFFAIL = 5002,
        /// <summary>応答の異常</summary>
        CamRcvWebErr__E_WEB_UNKOWN_ERROR = 5048,
        /// <summary>カメラが応答しない</summary>
        CamErr__E_SEARCH_CAM_FAILED = 5049,
    }

    /// <summary>
    /// カメラ設定の送信状態の分類
    /// </summary>
    public enum eCamClasses
    {
        /// <summary>機器情報</summary>
        DEVICE_H = 0,
        /// <summary>H.264</summary>
        MMD_H264,
        /// <summary>分類の数</summary>
        Max,
    }

    /// <summary>
    /// FTPサーバ機能の設定値
    /// </summary>
    public enum eCgiValueFtpserver
    {
        /// <summary>閉じる</summary>
        eClose = 0,
        /// <summary>開く</summary>
        eOpen = 1,
    }

    /// <summary>
    /// CGIパラメータ作成の結果
    /// </summary>
    public enum eErrID
    {
        /// <summary>成功</summary>
        OK = 0,
        /// <summary>許可されていない</summary>
        NOPERMIT,
        /// <summary>値を変換できない</summary>
        CONVERRVALUE,
        /// <summary>設定処理の失敗</summary>
        SETERRPROCESS,
    }

    /// <summary>
    /// 設定処理のエラー詳細
    /// </summary>
    public enum eErrDef
    {
        /// <summary>書式の誤り</summary>
        SYNTAX_ERROR = 1,
        /// <summary>処理の失敗</summary>
        FUNCTION,
    }

    /// <summary>
    /// CGIの送信方法
    /// </summary>
    public enum eHttpMethod
    {
        /// <summary>GET</summary>
        GET = 0,
    }

    /// <summary>
    /// CGIパラメータの値の種類
    /// </summary>
    public enum eValueKinds
    {
        /// <summary>数値</summary>
        eValNumeric = 0,
        /// <summary>IPv4アドレス</summary>
        eValIPv4,
    }

    /// <summary>
    /// ナンバー認識スレッドの引数(object[])の位置
    /// </summary>
    public enum ThreadParameter
    {
        /// <summary>TargetDeviceInfo</summary>
        eTargetDeviceInfo = 0,
        /// <summary>DevSettingData</summary>
        eDevData,
        /// <summary>DeviceCtrl.DelegateCallbackChangedExecuteState</summary>
        eCallbackSetExcuteState,
        /// <summary>CancellationTokenSource</summary>
        eCancellationTokenSourceFromWindow,
        /// <summary>結果を保存するフォルダ</summary>
        eLprResultDirectoryPath,
        /// <summary>Dictionary&lt;string, string&gt; 設定情報</summary>
        eLprSetInfo,
    }

    /// <summary>
    /// 管理者登録の状態
    /// </summary>
    public enum eDeviceState
    {
        /// <summary>不明</summary>
        UnknownState = 0,
        /// <summary>未登録</summary>
        NotRegState,
        /// <summary>起動中</summary>
        BootingState,
        /// <summary>登録済</summary>
        InitialState,
    }

    /// <summary>
    /// 認識エリア
    /// </summary>
    public enum AreaKubun
    {
        /// <summary>上</summary>
        Upper = 1,
        /// <summary>下</summary>
        Lower = 2,
    }

    /// <summary>
    /// ナンバー認識のカメラモード
    /// </summary>
    public enum CameraLprModeBit
    {
        /// <summary>画面付き(4K、200ms)</summary>
        ScreenWithPicture = 1,
    }

    /// <summary>
    /// BOOTPでアドレスを設定するカメラ
    /// </summary>
    public class BootpCamera
    {
    }
}
