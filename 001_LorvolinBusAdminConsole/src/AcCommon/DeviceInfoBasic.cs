/*
 * Maps camera model names to ModelCamera numbers, finds a model name inside free text, and sorts
 * models into the language-file families. It also supplies small checks used when addressing
 * cameras. Lookups answer only for the CAMERA kind, and other kinds get Unknown or false.
 * SendCameraCgiLevelCheck is true only for models that IsModelUniphierS places in a family.
 * IpValid reads a 32-bit address whose lowest byte is the first octet.
 */
using System;
using System.Text;

namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// 言語ファイルを扱う機種群
    /// </summary>
    public enum ModelCameraUniphierS
    {
        /// <summary>対象外</summary>
        NONE = 0,
        /// <summary>NETWORK_600系(SF/SW系)</summary>
        NETWORK_600 = 1,
        /// <summary>NETWORK_600 LPR系(型名末尾L、ナンバー認識)</summary>
        NETWORK_600_LPR = 2,
    }

    /// <summary>
    /// 機種名とモデル番号の対応
    /// </summary>
    public static class DeviceInfoBasic
    {
        /// <summary>
        /// 機種名からモデル番号を得る(大文字小文字は区別しない)
        /// </summary>
        /// <param name="deviceKind">機器の種類</param>
        /// <param name="modelName">機種名</param>
        /// <returns>モデル番号(不明は-1)</returns>
        public static int ChangeModelNo(SystemAdmin.eSaDeviceKinds deviceKind, string modelName)
        {
            SystemAdmin.ModelCamera model;
            // Enum.TryParse ignores case and also accepts numeric text, so IsDefined is what
            // rejects a number outside the enum such as "99". The text "5" yields SFV631L's value
            // 5, and "-1" parses to Unknown, which still returns -1. For example, " sf332 " is
            // trimmed and gives 0.
            if (SystemAdmin.eSaDeviceKinds.CAMERA != deviceKind || string.IsNullOrEmpty(modelName)
                || false == Enum.TryParse(modelName.Trim(), true, out model) || false == Enum.IsDefined(typeof(SystemAdmin.ModelCamera), model)
                || SystemAdmin.ModelCamera.Unknown == model)
            {
                return (int)SystemAdmin.ModelCamera.Unknown;
            }
            return (int)model;
        }

        /// <summary>
        /// 文字列(ファイル名など)に含まれる機種名を探す(最も長く一致したもの)
        /// </summary>
        /// <param name="deviceKind">機器の種類</param>
        /// <param name="text">探す文字列</param>
        /// <param name="modelNo">見つけたモデル番号</param>
        /// <param name="modelName">見つけた機種名</param>
        /// <returns>見つけたとき真</returns>
        public static bool ChangeModelNoName(SystemAdmin.eSaDeviceKinds deviceKind, string text, ref int modelNo, ref string modelName)
        {
            if (SystemAdmin.eSaDeviceKinds.CAMERA != deviceKind || string.IsNullOrEmpty(text))
            {
                return false;
            }
            string found = null;
            foreach (SystemAdmin.ModelCamera model in Enum.GetValues(typeof(SystemAdmin.ModelCamera)))
            {
                string name = model.ToString();
                // Matching is a case-insensitive substring search, and only a strictly longer name
                // replaces an earlier hit, so among equal lengths the first in enum order wins.
                // For text such as SF332_SFV631L, the seven-character SFV631L beats SF332. modelNo
                // changes together with found, so the two always agree.
                if (SystemAdmin.ModelCamera.Unknown != model && 0 <= text.IndexOf(name, StringComparison.OrdinalIgnoreCase)
                    && (null == found || found.Length < name.Length))
                {
                    found = name;
                    modelNo = (int)model;
                }
            }
            // When nothing matches, both ref outputs are left as the caller passed them.
            if (null == found)
            {
                return false;
            }
            modelName = found;
            return true;
        }

        /// <summary>
        /// 言語ファイルを扱う機種群を得る
        /// </summary>
        /// <returns>ModelCameraUniphierS の値</returns>
        public static int IsModelUniphierS(SystemAdmin.ModelCamera modelNo)
        {
            // Unknown and any model outside both lists, such as SUD638 or SW175, return NONE (0).
            switch (modelNo)
            {
                case SystemAdmin.ModelCamera.SF332:
                case SystemAdmin.ModelCamera.SF336:
                case SystemAdmin.ModelCamera.SF342:
                case SystemAdmin.ModelCamera.SF346:
                case SystemAdmin.ModelCamera.SW458:
                    return (int)ModelCameraUniphierS.NETWORK_600;
                case SystemAdmin.ModelCamera.SFV631L:
                case SystemAdmin.ModelCamera.SFV781L:
                case SystemAdmin.ModelCamera.X1551L:
                case SystemAdmin.ModelCamera.S3111L:
                    return (int)ModelCameraUniphierS.NETWORK_600_LPR;
                default:
                    return (int)ModelCameraUniphierS.NONE;
            }
        }

        /// <summary>
        /// BBシリーズ(BBR/BBC/AW)のカメラか(機種表にBBシリーズは無い)
        /// </summary>
        public static bool IsModelCameraBB(SystemAdmin.ModelCamera modelNo)
        {
            return false;
        }

        /// <summary>
        /// 数字以外の文字を取り除く
        /// </summary>
        public static string RemoveCharExceptForNumeric(string text)
        {
            if (null == text)
            {
                return string.Empty;
            }
            StringBuilder digits = new StringBuilder();
            foreach (char c in text)
            {
                // Only ASCII 0 to 9 are kept, so full-width digits are dropped too; for example,
                // v1.20 gives 120.
                if ('0' <= c && c <= '9')
                {
                    digits.Append(c);
                }
            }
            return digits.ToString();
        }
    }

    /// <summary>
    /// 機種ごとの機能
    /// </summary>
    public static class DeviceModel
    {
        /// <summary>
        /// CGIのユーザーレベル(CameraUserAuth5～7)を送る機種か(言語ファイルを扱う機種群)
        /// </summary>
        public static bool SendCameraCgiLevelCheck(SystemAdmin.eSaDeviceKinds deviceKind, int modelNo)
        {
            return SystemAdmin.eSaDeviceKinds.CAMERA == deviceKind
                && (int)ModelCameraUniphierS.NONE != DeviceInfoBasic.IsModelUniphierS((SystemAdmin.ModelCamera)modelNo);
        }
    }

    /// <summary>
    /// 設定値の確認
    /// </summary>
    public static class CheckParam
    {
        /// <summary>
        /// IPv4アドレスとして設定できるか(IPAddress.Address の並び: 第1オクテットが最下位バイト)
        /// </summary>
        /// <param name="nIpAddr">IPv4アドレス</param>
        /// <param name="nSubnetMask">サブネットマスク(呼び出し元はマスクを渡さない)</param>
        /// <param name="nGateway">ゲートウェイ(呼び出し元はゲートウェイを渡さない)</param>
        /// <param name="nCheckKind">1: アドレスのみ確認する</param>
        /// <returns>0: 正しい、1: アドレス不正</returns>
        public static int IpValid(int nIpAddr, int nSubnetMask, int nGateway, int nCheckKind)
        {
            int nFirst = nIpAddr & 0xFF;
            int nLast = (nIpAddr >> 24) & 0xFF;
            if (0 == nFirst || 224 <= nFirst || 255 == nLast || 0 == nLast)
            {
                return 1;
            }
            return 0;
        }
    }
}
