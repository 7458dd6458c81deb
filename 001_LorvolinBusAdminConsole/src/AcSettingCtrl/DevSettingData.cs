/*
 * Holds the settings data for one device. Item values are kept in a store keyed by DeviceProperty,
 * which callers fill with SetItemValue and read back with GetItemValue. Public fields carry the
 * admin credentials to register, the region, the authentication state, the model, the CGI table to
 * send with the positions that failed, and the number-recognition results. ModelNo starts at -1,
 * and every list starts empty rather than null.
 */
using System.Collections.Generic;
using Lorvolin.Bus.AdminConsole.AcCamCtrl;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcSettingCtrl
{
    /// <summary>
    /// 機器1台の設定値(項目ごとの現在値と変更前の値)
    /// </summary>
    public class DevSettingData
    {
        /// <summary>
        /// 設定項目
        /// </summary>
        public enum DeviceProperty
        {
            /// <summary>機器名</summary>
            Name,
            /// <summary>管理者ユーザー名</summary>
            AdminUserName,
            /// <summary>管理者パスワード</summary>
            AdminPw,
            /// <summary>カメラ認証ユーザー名</summary>
            CameraUserAuth1,
            /// <summary>カメラ認証パスワード</summary>
            CameraUserAuth2,
            /// <summary>カメラ認証ユーザー名(CGIレベル対応機種)</summary>
            CameraUserAuth5,
            /// <summary>カメラ認証パスワード(CGIレベル対応機種)</summary>
            CameraUserAuth6,
            /// <summary>カメラ認証レベル(CGIレベル対応機種)</summary>
            CameraUserAuth7,
        }

        /// <summary>項目ごとの現在値</summary>
        private Dictionary<DeviceProperty, object> m_ItemValues = new Dictionary<DeviceProperty, object>();

        /// <summary>登録する管理者ユーザー名</summary>
        public string UserAuth_User;
        /// <summary>登録する管理者パスワード</summary>
        public string UserAuth_Password;
        /// <summary>地域(-1: 送らない)</summary>
        public int RegionInfo = -1;
        /// <summary>ユーザー認証の状態(0: 未登録、1: 登録済、2: 登録した/認証済)</summary>
        public int UserAuthState;
        /// <summary>機器の種類</summary>
        public SystemAdmin.eSaDeviceKinds ModelType;
        /// <summary>モデル番号</summary>
        public int ModelNo = -1;
        /// <summary>CGIの送信方法</summary>
        public int HttpMethodsType;
        /// <summary>送信するCGI</summary>
        public List<CGIText> CgiSendTable = new List<CGIText>();
        /// <summary>送信に失敗したCGI(CgiSendTableの位置)</summary>
        public List<int> CgiSendError = new List<int>();
        /// <summary>ナンバー認識結果</summary>
        public List<LprResultInfo> ListLprResultInfo = new List<LprResultInfo>();

        /// <summary>
        /// 項目の現在値を設定する
        /// </summary>
        public void SetItemValue(DeviceProperty property, object value)
        {
            // The indexer adds the item or overwrites it, so setting one property twice keeps only
            // the last value. A null value is stored like any other value.
            m_ItemValues[property] = value;
        }

        /// <summary>
        /// 項目の変更前の値を設定する(変更前の値を読む処理は無いので保持しない)
        /// </summary>
        public void SetItemBeforeValue(DeviceProperty property, object value)
        {
        }

        /// <summary>
        /// 項目の現在値を取得する(項目が無ければ value はそのまま)
        /// </summary>
        /// <returns>値があれば真</returns>
        public bool GetItemValue(DeviceProperty property, ref object value)
        {
            object itemValue;
            // TryGetValue tells a missing item apart from one stored as null. A missing item
            // returns false and leaves value as the caller passed it in. An item stored as null
            // returns true and sets value to null.
            if (false == m_ItemValues.TryGetValue(property, out itemValue))
            {
                return false;
            }
            value = itemValue;
            return true;
        }

        /// <summary>
        /// 削除するユーザーの一覧(削除するユーザーを登録する処理は無いので空)
        /// </summary>
        public List<string> GetSecurityDelUserList()
        {
            // A new list is built on every call, so a caller that adds to it changes nothing held
            // by this object.
            return new List<string>();
        }
    }
}
