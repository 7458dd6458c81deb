/*
 * Builds the HTTP CGI requests that push camera settings to a device. Parsers scan a text settings
 * block for known keys, cut each value out of its line and collect name=value pairs. Each group
 * found then becomes one request entry, spread across parallel lists or arrays of HTTP method, CGI
 * path, parameter string and, in one method, a reboot flag. The CreateCGIParm overloads turn a
 * single value into a parameter string: GetCGIParamName looks up a format template in
 * m_UploadCgiParmNameTable, and the template is filled with the converted device value.
 * CreateLogInformation queues the HTTP pages and FTP folders and files to collect as logs, and
 * MergeStringList appends one CGIText list to another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Diagnostics;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
  public partial class CamCtrl : DeviceCtrl
  {
    #region メソッド

    #region 操作

    /// <summary>
    /// 設定データを mergeFlg に必要な数のパケットに変換する。
    /// </summary>
    /// <param name="strSetData">設定データ</param>
    /// <param name="iCGIhttpMethodList">HTTPメソッド（デバイス固有）</param>
    /// <param name="strCGINameList">CGI名リスト</param>
    /// <param name="strCGIParmList">パラメータリスト</param>
    /// <param name="brebootList">リブートリスト</param>
    /// <param name="mergeFlg">転送するパラメータセットの統合フラグ</param>
    /// <returns>作成されたパケットの数を返す。</returns>
    protected virtual int Setdata3ParamMergeFlgToUpload(
      string strSetData,
      List<int> iCGIhttpMethodList,
      List<string> strCGINameList,
      List<string> strCGIParmList,
      List<bool> brebootList,
      long mergeFlg)
    {
      #region Deviceと転送パラメータ
      // PacketCnt counts only the request entries added by this call. The caller's lists are
      // appended to, not cleared, so any entries already in them stay ahead of the new ones.
      int PacketCnt = 0;
      int indexOfSetData;
      string cgiName;

      int idxTmp = 0;

      int startIdx, endIdx;
      string value;

      // Scratch list of name=value pairs shared by both multicast groups. It is cleared after each
      // packet is built, so the second group starts empty.
      List<string> tmpCGIParmList = new List<string>();
      // The title section runs only when the DEVICE_H flag in UploadCam is false.
      if (!UploadCam[(int)eCamClasses.DEVICE_H])
      {
        //タイトル
        cgiName = "CAMTITLE";
        int searchStartIdx = strSetData.IndexOf(cgiName, 0);
        if (searchStartIdx >= 0)
        {
          // Value extraction rule used throughout: the value starts two characters past the end of
          // the key and stops two characters before the next newline. Example: a key of length 8
          // found at 10 gives start 20, and a newline at 30 gives length 30-2-20 = 8, covering
          // positions 20 to 27. A newline must follow the value, or the length goes negative and
          // Substring throws.
          startIdx = searchStartIdx + cgiName.Length + 2;
          endIdx = strSetData.IndexOf("\n", startIdx) - 2 - startIdx;
          value = strSetData.Substring(startIdx, endIdx);

          // Assigned rather than incremented because this is the first possible packet, so the
          // count can only be zero here.
          PacketCnt = 1;
          // Each packet adds exactly one entry to each of the four lists, which keeps them
          // index-aligned for the caller.
          iCGIhttpMethodList.Add((int)eHttpMethod.GET);
          strCGINameList.Add($"/cgi-bin/set_basic");
          strCGIParmList.Add($"cam_title={value}");
          brebootList.Add(false);
        }
      }
      // The multicast sections run only when the MMD_H264 flag in UploadCam is false.
      if (!UploadCam[(int)eCamClasses.MMD_H264])
      {
        //マルチキャストアドレス１
        for (indexOfSetData = 0; indexOfSetData < SET_H264_MULTI_ADDR_ST1_TBL.Length; indexOfSetData++)
        {
          // Finds the first occurrence of the key that is directly followed by a comma. An
          // occurrence followed by anything else is passed over by searching again one position
          // further. When no occurrence is left, idxTmp becomes -1.
          for (idxTmp = 0; idxTmp <= strSetData.Length; idxTmp++)
          {
            idxTmp = strSetData.IndexOf(SET_H264_MULTI_ADDR_ST1_TBL[indexOfSetData], idxTmp);
            if (idxTmp < 0)
            {
              break;
            }
            if (strSetData.Substring(SET_H264_MULTI_ADDR_ST1_TBL[indexOfSetData].Length + idxTmp, 1) == ",")
            {
              break;
            }
          }

          // Only a comma-followed match from the search above reaches here with a non-negative
          // index.
          if (idxTmp >= 0)
          {
            startIdx = idxTmp + (SET_H264_MULTI_ADDR_ST1_TBL[indexOfSetData].Length + 2);
            endIdx = strSetData.IndexOf("\n", startIdx) - 2 - startIdx;
            value = strSetData.Substring(startIdx, endIdx);

            // Both multicast groups take the parameter name from CGI_MULTI_ADDR_TBL. The same
            // table index therefore yields the same parameter name in set_h264 and set_h264_2.
            tmpCGIParmList.Add($"{CGI_MULTI_ADDR_TBL[indexOfSetData]}={value}");
          }
        }
        // All addresses found for the first stream go out together in one set_h264 request.
        // Nothing is added when none was found.
        if (tmpCGIParmList.Count > 0)
        {
          PacketCnt++;
          iCGIhttpMethodList.Add((int)eHttpMethod.GET);
          strCGINameList.Add($"/cgi-bin/set_h264");
          strCGIParmList.Add(CombainCGIParms(tmpCGIParmList));
          tmpCGIParmList.Clear();
          brebootList.Add(false);
        }

        //マルチキャストアドレス２
        for (indexOfSetData = 0; indexOfSetData < SET_H264_MULTI_ADDR_ST2_TBL.Length; indexOfSetData++)
        {
          // Unlike the first group, this takes the first occurrence of the key with no check on
          // the character that follows it.
          int searchStartIdx = strSetData.IndexOf(SET_H264_MULTI_ADDR_ST2_TBL[indexOfSetData], 0);
          if (searchStartIdx >= 0)
          {
            startIdx = searchStartIdx + SET_H264_MULTI_ADDR_ST2_TBL[indexOfSetData].Length + 2;
            endIdx = strSetData.IndexOf("\n", startIdx) - 2 - startIdx;
            value = strSetData.Substring(startIdx, endIdx);

            tmpCGIParmList.Add($"{CGI_MULTI_ADDR_TBL[indexOfSetData]}={value}");
          }
        }
        if (tmpCGIParmList.Count > 0)
        {
          PacketCnt++;
          iCGIhttpMethodList.Add((int)eHttpMethod.GET);
          strCGINameList.Add($"/cgi-bin/set_h264_2");
          strCGIParmList.Add(CombainCGIParms(tmpCGIParmList));
          tmpCGIParmList.Clear();
          brebootList.Add(false);
        }
      }

      // Returns 0 when both sections are skipped or none of their keys is present.
      return PacketCnt;
      #endregion
    }

    /// <summary>
    /// CGIパラメータを提供する。IPv4使用。
    /// </summary>
    /// <param name="kind">CGIパラメータ種別</param>
    /// <param name="ipAddr"/>
    /// <param name="strCGIParm">CGIパラメータ</param>
    /// <returns>評価結果コード（エラー種別）を返す。正常完了：0。</returns>
    protected int CreateCGIParm(eCamParamKinds kind, System.Net.IPAddress ipAddr, ref string strCGIParm)
    {
      string cgiParamID = null;

      // パラメータなしを送信すると、カメラ側の送信処理が滞ってしまうため抜ける
      if (null == ipAddr)
      {
        return (int)eErrID.CONVERRVALUE;
      }

      cgiParamID = string.Empty;
      // The template is looked up with value 0, so a Hashtable entry can only supply its key-0
      // template here. A lookup error code is returned unchanged and strCGIParm is left as passed.
      int ret = GetCGIParamName(kind, 0, ref cgiParamID);
      if (0 != ret)
      {
        return ret;
      }
      // The address bytes go through ConvertIp, and the resulting string is used both whole and
      // split on dots below.
      string dstStr = ConvertIp.ToString(ipAddr.GetAddressBytes());

      // A template without the indexed {0:d} placeholder receives the whole address string as its
      // only argument.
      if (0 > cgiParamID.IndexOf("{0:d}"))
      {
        strCGIParm = string.Format(null, cgiParamID, dstStr);
      }
      else
      {
        char[] cSeparator = { '.' };
        string[] strArrayOfIp4Address = dstStr.Split(cSeparator);

        int idx = 0;
        int size = strArrayOfIp4Address.Length;
        // With a single part (no dot in the string), neither the first Format nor the loop runs.
        // strCGIParm then keeps the value the caller passed in, while OK is still returned.
        if (1 < size)
        {
          strCGIParm = string.Format(null, cgiParamID, 1, strArrayOfIp4Address[0]);
        }
        for (idx = 1; idx < size; idx++)
        {
          int y = idx + 1;
          strCGIParm = strCGIParm + "&" + string.Format(null, cgiParamID, y, strArrayOfIp4Address[idx]);
        }
      }

      return (int)eErrID.OK;
    }

    /// <summary>
    /// CGIパラメータを提供する。整数値パラメータ。
    /// </summary>
    /// <param name="kind">CGIパラメータ種別</param>
    /// <param name="strPropCamVal">整数値プロパティ値文字列</param>
    /// <param name="strCGIParm">CGIパラメータ</param>
    /// <returns>評価結果コード（エラー種別）を返す。正常完了：0。</returns>
    protected int CreateCGIParm(eCamParamKinds kind, string strPropCamVal, ref string strCGIParm)
    {
      string cgiParamID = null;


      cgiParamID = string.Empty;
      // Looks up the template with value 0, so only a plain string entry or the key-0 template of
      // a Hashtable entry can match.
      int ret = GetCGIParamName(kind, 0, ref cgiParamID);
      if (0 != ret)
      {
        return ret;
      }

      // The property string is converted per kind to its device form, which then fills placeholder
      // {0}.
      string strDeviceVal = ConvertDevicePropertyToDeviceValue((int)kind, strPropCamVal);
      strCGIParm = string.Format(null, cgiParamID, strDeviceVal);

      return (int)eErrID.OK;
    }

    /// <summary>
    /// CGIパラメータを提供する。整数値パラメータ。
    /// </summary>
    /// <param name="kind">CGIパラメータ種別</param>
    /// <param name="nPropCamVal">整数値プロパティ値</param>
    /// <param name="strCGIParm">CGIパラメータ</param>
    /// <returns>評価結果コード（エラー種別）を返す。正常完了：0。</returns>
    protected int CreateCGIParm(eCamParamKinds kind, int nPropCamVal, ref string strCGIParm)
    {
      // Numeric values are routed as eValNumeric, so they never take the IP-address conversion.
      return CreateCGIParm(kind, eValueKinds.eValNumeric, nPropCamVal, ref strCGIParm);
    }

    /// <summary>
    /// CGIパラメータを提供する。インデックス付整数値パラメータ。
    /// </summary>
    /// <param name="kind">CGIパラメータ種別</param>
    /// <param name="vKind">値種別</param>
    /// <param name="index">プロパティ値</param>
    /// <param name="nPropCamVal">整数値プロパティ値</param>
    /// <param name="strCGIParm">CGIパラメータ</param>
    /// <returns>評価結果コード（エラー種別）を返す。正常完了：0。</returns>
    protected int CreateCGIParm(eCamParamKinds kind, eValueKinds vKind, int index, int nPropCamVal, ref string strCGIParm)
    {
      string cgiParamID = null;

      cgiParamID = string.Empty;
      // Here the property value itself is the lookup key. For a Hashtable entry, each value can
      // therefore select its own template.
      int ret = GetCGIParamName(kind, nPropCamVal, ref cgiParamID);
      if (0 != ret)
      {
        return ret;
      }
      string deviceVal = String.Empty;

      // eValIPv4 renders the integer as an address string through ConvertIp. Every other value
      // kind goes through the per-kind device conversion.
      if (eValueKinds.eValIPv4 == vKind)
      {
        deviceVal = ConvertIp.ToString(nPropCamVal);
      }
      else
      {
        deviceVal = ConvertDevicePropertyToDeviceValue((int)kind, nPropCamVal);
      }


      // index fills placeholder {0} and the converted value fills {1}. For example, a template
      // p{0}={1} with index 2 and a converted value of 5 gives p2=5.
      strCGIParm = string.Format(null, cgiParamID, index, deviceVal);

      return (int)eErrID.OK;
    }

    /// <summary>
    /// CGIパラメータを提供する。
    /// </summary>
    /// <param name="kind">CGIパラメータ種別</param>
    /// <param name="vKind">値種別</param>
    /// <param name="nPropCamVal">整数値プロパティ値</param>
    /// <param name="strCGIParm">CGIパラメータ</param>
    /// <returns>評価結果コード（エラー種別）を返す。正常完了：0。</returns>
    protected int CreateCGIParm(eCamParamKinds kind, eValueKinds vKind, int nPropCamVal, ref string strCGIParm)
    {
      string cgiParamID = null;

      cgiParamID = string.Empty;
      // As in the indexed overload, the value chooses the template when the table entry is a
      // Hashtable.
      int ret = GetCGIParamName(kind, nPropCamVal, ref cgiParamID);
      if (0 != ret)
      {
        return ret;
      }

      string deviceVal = String.Empty;

      if (eValueKinds.eValIPv4 == vKind)
      {
        deviceVal = ConvertIp.ToString(nPropCamVal);
      }
      else
      {
        deviceVal = ConvertDevicePropertyToDeviceValue((int)kind, nPropCamVal);
      }


      // Only placeholder {0} is filled here, with the converted value, unlike the indexed overload
      // where {0} is the index.
      strCGIParm = string.Format(null, cgiParamID, deviceVal);

      return (int)eErrID.OK;
    }

    /// <summary>
    /// CGIパラメータ名を提供する。
    /// </summary>
    /// <param name="kind">CGIパラメータ種別</param>
    /// <param name="strParmName">CGIパラメータ名</param>
    ///<returns>評価結果コード（エラー種別）を返す。正常完了：0。</returns>
    protected int GetCGIParamName(eCamParamKinds kind, ref string strParmName)
    {
      // Equivalent to the three-argument form with value 0, which matters only when the table
      // entry is a Hashtable.
      return GetCGIParamName(kind, 0, ref strParmName);
    }

    /// <summary>
    /// CGIパラメータ名を提供する。
    /// </summary>
    /// <param name="kind">CGIパラメータ種別</param>
    /// <param name="nPropCameraVal">整数値プロパティ値</param>
    /// <param name="strParmName">CGIパラメータ名</param>
    ///<returns>評価結果コード（エラー種別）を返す。正常完了：0。</returns>
    protected int GetCGIParamName(eCamParamKinds kind, int nPropCameraVal, ref string strParmName)
    {
      // 設定に存在しない値を渡されたら抜ける
      if (!m_UploadCgiParmNameTable.ContainsKey(kind))
      {
        // A kind missing from the table yields NOPERMIT and leaves strParmName unchanged.
        return (int)eErrID.NOPERMIT;
      }

      // Hashtableだったらnumの値で逆引き
      if (typeof(Hashtable) == m_UploadCgiParmNameTable[kind].GetType())
      {
        // The exact-type test splits entries into two shapes: a plain template string, or a
        // Hashtable mapping integer property values to template strings.
        Hashtable parmNameTable = (Hashtable)m_UploadCgiParmNameTable[kind];

        if (!parmNameTable.ContainsKey(nPropCameraVal))
        {
          // A value with no template for this kind is rejected with the same NOPERMIT code, again
          // leaving strParmName unchanged.
          return (int)eErrID.NOPERMIT;
        }

        strParmName = (string)(parmNameTable[nPropCameraVal]);
      }
      else
      {
        // Any entry that is not exactly a Hashtable is cast to string and returned as the template
        // regardless of the value.
        strParmName = (string)(m_UploadCgiParmNameTable[kind]);
      }

      return (int)eErrID.OK;
    }

    /// <summary>
    /// CGIパラメータ文字列を統合したリストに変換する。
    /// </summary>
    /// <param name="strDestLst">結果</param>
    /// <param name="strLst">処理用リスト</param>
    protected void MergeStringList(List<CGIText> strDestLst, List<CGIText> strLst)
    {
      // A null destination or source makes the call a no-op.
      if ((null == strDestLst) || (null == strLst))
      {
        return;
      }

      int idx = 0;
      // The count is read once before the loop, and items are appended in source order with
      // duplicates kept. Passing the same list as both arguments therefore doubles it once rather
      // than looping without end.
      int nLen = strLst.Count;

      // リスト展開
      if (0 < nLen)
      {
        for (idx = 0; idx < nLen; idx++)
        {
          strDestLst.Add(strLst[idx]);
        }
      }

      return;
    }

    /// <summary>
    /// ログ情報を作成する。
    /// </summary>
    protected override void CreateLogInformation()
    {
      // Base entries are added first, and the entries below are appended after them in the order
      // written.
      base.CreateLogInformation();

      // システムログ情報取得（システムログ情報は、ページ切換式）
      // １ページ目取得
      m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                        "/cgi-bin/get_syslog?list=top",                      // CGI名＋パラメータ
                                        StdProtocolCommon.ResponseTypes.HtmlToUtf8Normalized,                      // HTTPレスポンスの種別
                                        "setup_syslog_page1.html",          // レスポンスの保存先ファイル名
                                        RetValErr.eErrClasses.ERR_HTTPXML));

      // ２ページ目以降取得
      m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Range1,
                                        "/cgi-bin/get_syslog?list=next&page={0}",
                                        StdProtocolCommon.ResponseTypes.HtmlToUtf8Normalized,
                                        "setup_syslog_page{0}.html",
                                        1,
                                        40,
                                        CheckCGIResultSystemLog,
                                        RetValErr.eErrClasses.ERR_HTTPXML));

      // カメラから排他制御を解除するために、１ページ目のログを取得
      m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                        "/cgi-bin/get_syslog?list=top",                      // CGI名＋パラメータ
                                        StdProtocolCommon.ResponseTypes.HtmlToUtf8Normalized,                      // HTTPレスポンスの種別
                                        "setup_syslog_page1.html",          // レスポンスの保存先ファイル名
                                        RetValErr.eErrClasses.ERR_HTTPXML));

      // This page=1 request is stored as setup_syslog_page.html, separate from the two list=top
      // fetches, which both write setup_syslog_page1.html.
      m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                        "/cgi-bin/get_syslog?page=1",                      // CGI名＋パラメータ
                                        StdProtocolCommon.ResponseTypes.HtmlToUtf8Normalized,                      // HTTPレスポンスの種別
                                        "setup_syslog_page.html",          // レスポンスの保存先ファイル名
                                        RetValErr.eErrClasses.ERR_HTTPXML));
      // １ページ目ログ状態確認
      m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                        "/live/titlebar_main.html",                  // CGI名＋パラメータ
                                        StdProtocolCommon.ResponseTypes.HtmlToUtf8Normalized,                      // HTTPレスポンスの種別
                                        "titlebar_main.html",               // レスポンスの保存先ファイル名
                                        RetValErr.eErrClasses.ERR_HTTPXML));

      // サーバログ情報取得（FTPによる取得）
      // 保存フォルダのログファイル取得
      m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder, "B:", "log", "B_Drive"));
      // Each FTP folder entry pairs a drive with a subfolder and a drive label: "log" on B: and
      // A:, and the root "." on C:.
      m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder, "A:", "log", "A_Drive"));
      // The C: root is collected as a folder here, and its .fatal.log is also requested as a
      // single file by the next entry.
      m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder, "C:", ".", "C_Drive"));

      // fatalログ情報取得
      m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.File, "C:", ".", ".fatal.log", "C_Drive"));
    }

    /// <summary>
    /// 設定データをバージョンSW396Vのカメラ関連パケットへ変換する。
    /// </summary>
    /// <remarks>
    /// 構成パラメータ：同じカテゴリ内のパラメータが複数ある場合に使用。
    /// 付加情報設定：カテゴリがあっていれば1パラメータであっても使用。
    /// この関数は付加情報設定なので、その場合のフォーマットを使用している。
    /// </remarks>
    /// <param name="strSetData">設定データ</param>
    /// <param name="iCGIhttpMethod">HTTPメソッド（デバイス固有）</param>
    /// <param name="strCGIName">CGIコマンド名</param>
    /// <param name="strCGIParm">パラメータ</param>
    /// <returns>処理結果コードを返す。正常完了：0。</returns>
    protected int Setdata1ParamToUploadSW396v18(
      string strSetData,
      ref int[] iCGIhttpMethod,
      ref string[] strCGIName,
      ref string[] strCGIParm)
    {
      // ret first counts the parameter groups that produced requests, which decides whether the
      // ref arrays are replaced. It is then overwritten by the result code.
      int ret = 0;

      #region 付加情報設定1パラメータ設定
      // 所要時間の計測開始
      DateTime dtStart = DateTime.Now;

      // An exception thrown before the copy-back step leaves the caller's three arrays exactly as
      // they were passed in.
      try
      {
        #region 処理前準備

        int n = 0;
        int indexOfSetData = 0;
        int startPos = 0;
        int termLength = 0;
        string strValue = null;
        List<string> tmpCGIParmList = new List<string>();
        List<string> tmpCGINameList = new List<string>();
        List<string> tmpStrCameraParamValueList = new List<string>();
        List<int> tmpHttpMethodList = new List<int>();

        #endregion

        // 現在の設定の値をコピーする。
        for (int i = 0; i < iCGIhttpMethod.Length; i++)
        {
          // The three incoming arrays are read as index-aligned, and the two string arrays must be
          // at least as long as iCGIhttpMethod. Existing entries are kept ahead of any new ones.
          tmpHttpMethodList.Add(iCGIhttpMethod[i]);
          tmpCGINameList.Add(strCGIName[i]);
          tmpStrCameraParamValueList.Add(strCGIParm[i]);
        }

        #region 主な処理

        #region フォーカス距離上下限値計算
        //カメラは "focus_distance_min=[正の値]&focus_distance_max=[正の値]" か
        //"focus_distance_max=inf" のいずれかをパラメータに指定して送信
        //カメラから返信されるHTTPレスポンスボディが、
        // " data="focus_distance_min":40,"focus_distance_max":inf ... "  の場合
        //設定データのパラメータ名は"FOCUS.DISTANCE.MIN=[正の値]&FOCUS.DISTANCE.MAX=[正の値]" 
        //かに"FOCUS.DISTANCE.MAX=inf"でパラメータ名がカメラとは異なるので、個別に処理する。
        for (indexOfSetData = 0; indexOfSetData < SET_FOCUSDISTANCE_TBL.Length; indexOfSetData++)
        {
          n = 0;
          startPos = 0;
          termLength = 0;
          // Each focus-distance key found in the settings is renamed through
          // SET_PARAM_FOCUSDISTANCE_TBL at the same index. Its value is cut with the
          // two-characters-each-side rule.
          n = strSetData.IndexOf(SET_FOCUSDISTANCE_TBL[indexOfSetData], 0);
          if (n >= 0)
          {
            startPos = n + SET_FOCUSDISTANCE_TBL[indexOfSetData].Length + 2;
            termLength = strSetData.IndexOf("\n", startPos) - 2 - startPos;
            strValue = strSetData.Substring(startPos, termLength);
            tmpCGIParmList.Add(string.Format("{0}={1}", SET_PARAM_FOCUSDISTANCE_TBL[indexOfSetData], strValue));
          }
        }
        // All focus values found go out together in one set_camfunc request.
        if (tmpCGIParmList.Count > 0)
        {
          ret++;
          tmpHttpMethodList.Add((int)eHttpMethod.GET);
          tmpCGINameList.Add(string.Format("/cgi-bin/set_camfunc"));
          tmpStrCameraParamValueList.Add(CombainCGIParms(tmpCGIParmList));
          tmpCGIParmList.Clear();
        }
        #endregion

        #region フォグ機能関連
        //SC384カメラ機能パラメータ
        for (indexOfSetData = 0; indexOfSetData < SET_FOG_TBL.Length; indexOfSetData++)
        {
          n = 0;
          startPos = 0;
          termLength = 0;

          //FOG,には固有IDがあるので回避
          if (SET_FOG_TBL[indexOfSetData] == "FOG,")
          {
            // Occurrences of FOG, are scanned until one sits directly after a newline, that is, at
            // the start of a line. The first such occurrence is taken and the scan stops.
            while (true)
            {
              if (n > strSetData.Length)
              {
                break;
              }
              n = strSetData.IndexOf(SET_FOG_TBL[indexOfSetData], n);
              if (n < 0)
              {
                break;
              }
              string strWk = strSetData.Substring(n - 1, 1);
              if (strWk == "\n")
              {
                // The key already ends in a comma, so only one more character is skipped before
                // the value, not two.
                startPos = n + SET_FOG_TBL[indexOfSetData].Length + 1;
                termLength = strSetData.IndexOf("\n", startPos) - 2 - startPos;
                strValue = strSetData.Substring(startPos, termLength);
                tmpCGIParmList.Add(string.Format("{0}={1}", SET_FOG_PARAM_TBL[indexOfSetData], strValue));
                break;
              }
              // Resumes the search one character past a rejected occurrence.
              n++;
            }
            // FOG, is fully handled by the loop above and never reaches the generic lookup below,
            // whether or not a line-start match was found.
            continue;
          }

          n = strSetData.IndexOf(SET_FOG_TBL[indexOfSetData], 0);

          if (n >= 0)
          {
            startPos = n + SET_FOG_TBL[indexOfSetData].Length + 2;
            //改行がない場合は最後の'がその代わり
            termLength = strSetData.IndexOf("\n", startPos) - 2 - startPos;
            // When no newline follows, the computed length is negative. The value then runs up to
            // the next double quote instead, with nothing trimmed.
            if (termLength < 0)
            {
              termLength = strSetData.IndexOf("\"", startPos) - startPos;
            }
            strValue = strSetData.Substring(startPos, termLength);
            tmpCGIParmList.Add(string.Format("{0}={1}", SET_FOG_PARAM_TBL[indexOfSetData], strValue));
          }
        }
        // The fog group counts as one in ret but adds three entries. The first is a get_camdetail
        // request with picture=detail, followed by two identical image_adjust requests carrying
        // the same combined parameters.
        if (tmpCGIParmList.Count > 0)
        {
          ret++;
          tmpHttpMethodList.Add((int)eHttpMethod.GET);
          tmpCGINameList.Add(string.Format("/cgi-bin/get_camdetail"));
          tmpStrCameraParamValueList.Add(string.Format("picture=detail"));
          tmpHttpMethodList.Add((int)eHttpMethod.GET);
          tmpCGINameList.Add(string.Format("/cgi-bin/image_adjust"));
          tmpStrCameraParamValueList.Add(CombainCGIParms(tmpCGIParmList));
          tmpHttpMethodList.Add((int)eHttpMethod.GET);
          tmpCGINameList.Add(string.Format("/cgi-bin/image_adjust"));
          tmpStrCameraParamValueList.Add(CombainCGIParms(tmpCGIParmList));
          tmpCGIParmList.Clear();
        }
        #endregion

        // 現在の設定をコピー
        if (ret > 0)
        {
          // The lists hold the original entries followed by the new ones. They replace the
          // caller's arrays only when at least one group was added; otherwise the original arrays
          // are kept.
          iCGIhttpMethod = tmpHttpMethodList.ToArray();
          strCGIName = tmpCGINameList.ToArray();
          strCGIParm = tmpStrCameraParamValueList.ToArray();
        }

        // The group count is discarded here, so every run that completes without an exception
        // returns this same code.
        ret = MakeDllRetCode((int)eErrID.OK, (int)eErrDef.SYNTAX_ERROR);
        #endregion
      }
      #region 例外処理
      catch (AdminConsoleException ex)
      {
        WriteAppLog(ex);
        // An AdminConsoleException keeps its own error code, runs finally, and then reaches the
        // return at the end.
        ret = ex.ErrorCode;
      }
      catch (Exception ex)
      {
        WriteAppLog(ex);
        // Any other exception returns the general processing error code. The finally block still
        // runs first and logs with this code.
        ret = MakeDllRetCode((int)eErrID.SETERRPROCESS, (int)eErrDef.FUNCTION);
        return ret;
      }
      #endregion
      #region 後処理
      finally
      {
        // The timing line covers the whole conversion and is labelled OK or NG according to
        // IsSuccess on the final ret.
        string rslt = IsSuccess(ret) ? "OK" : "NG";
        TimeSpan span = DateTime.Now - dtStart;

        Debug.WriteLine($"【所要時間】付加情報設定1パラメータ設定: {span.TotalSeconds}秒 結果:{rslt}");
      }
      #endregion
      #endregion
      return ret;
    }

    /// <summary>
    /// 設定データを備品303V17cカメラ機能関連パケットへ変換する。
    /// </summary>
    /// <remarks>
    /// 構成パラメータ：同じカテゴリ内のパラメータが複数ある場合に使用。
    /// 付加情報設定：カテゴリがあっていれば1パラメータであっても使用。
    /// この関数は付加情報設定なので、その場合のフォーマットを使用している。
    /// </remarks>
    /// <param name="strSetData">設定データ</param>
    /// <param name="iCGIhttpMethod">HTTPメソッド（デバイス固有）</param>
    /// <param name="strCGIName">CGIコマンド名</param>
    /// <param name="strCGIParm">パラメータ</param>
    /// <returns>処理結果コードを返す。正常完了：0。</returns>
    protected int Setdata1ParamToUploadSP305v18(
      string strSetData,
      ref int[] iCGIhttpMethod,
      ref string[] strCGIName,
      ref string[] strCGIParm)
    {
      // Only the fog group is processed here, so ret is at most 1 before the result code replaces
      // it.
      int ret = 0;

      #region 付加情報設定1パラメータ設定
      // 所要時間の計測開始
      DateTime dtStart = DateTime.Now;

      try
      {
        #region 処理前準備

        int indexOfSetData = 0;
        int n = 0;
        int startPos = 0;
        int termLength = 0;
        string strValue = null;
        List<string> tmpCGIParmList = new List<string>();
        List<string> tmpCGINameList = new List<string>();
        List<string> tmpStrCameraParamValueList = new List<string>();
        List<int> tmpHttpMethodList = new List<int>();

        #endregion

        // 現在の設定の値をコピーする。
        for (int i = 0; i < iCGIhttpMethod.Length; i++)
        {
          // Copies the caller's entries first, so the new fog requests are appended after them.
          tmpHttpMethodList.Add(iCGIhttpMethod[i]);
          tmpCGINameList.Add(strCGIName[i]);
          tmpStrCameraParamValueList.Add(strCGIParm[i]);
        }
        #region 主な処理

        #region フォグ機能関連
        //SC384カメラ機能パラメータ
        for (indexOfSetData = 0; indexOfSetData < SET_FOG_TBL.Length; indexOfSetData++)
        {
          n = 0;
          startPos = 0;
          termLength = 0;

          //FOG,には固有IDがあるので回避
          if (SET_FOG_TBL[indexOfSetData] == "FOG,")
          {
            // Takes the first FOG, occurrence that begins a line. The value starts one character
            // after the key, because the key already includes its comma.
            while (true)
            {
              if (n > strSetData.Length)
              {
                break;
              }
              n = strSetData.IndexOf(SET_FOG_TBL[indexOfSetData], n);
              if (n < 0)
              {
                break;
              }
              string strWk = strSetData.Substring(n - 1, 1);
              if (strWk == "\n")
              {
                startPos = n + SET_FOG_TBL[indexOfSetData].Length + 1;
                termLength = strSetData.IndexOf("\n", startPos) - 2 - startPos;
                strValue = strSetData.Substring(startPos, termLength);
                tmpCGIParmList.Add(string.Format("{0}={1}", SET_FOG_PARAM_TBL[indexOfSetData], strValue));
                break;
              }
              n++;
            }
            continue;
          }

          n = strSetData.IndexOf(SET_FOG_TBL[indexOfSetData], 0);

          if (n >= 0)
          {
            startPos = n + SET_FOG_TBL[indexOfSetData].Length + 2;
            //改行がない場合は最後の'がその代わり
            termLength = strSetData.IndexOf("\n", startPos) - 2 - startPos;
            if (termLength < 0)
            {
              // Without a following newline, the value instead ends at the next double quote.
              termLength = strSetData.IndexOf("\"", startPos) - startPos;
            }
            strValue = strSetData.Substring(startPos, termLength);
            tmpCGIParmList.Add(string.Format("{0}={1}", SET_FOG_PARAM_TBL[indexOfSetData], strValue));
          }
        }
        // One group here produces three request entries: get_camdetail, then image_adjust twice
        // with identical parameters.
        if (tmpCGIParmList.Count > 0)
        {
          ret++;
          tmpHttpMethodList.Add((int)eHttpMethod.GET);
          tmpCGINameList.Add(string.Format("/cgi-bin/get_camdetail"));
          tmpStrCameraParamValueList.Add(string.Format("picture=detail"));
          tmpHttpMethodList.Add((int)eHttpMethod.GET);
          tmpCGINameList.Add(string.Format("/cgi-bin/image_adjust"));
          tmpStrCameraParamValueList.Add(CombainCGIParms(tmpCGIParmList));
          tmpHttpMethodList.Add((int)eHttpMethod.GET);
          tmpCGINameList.Add(string.Format("/cgi-bin/image_adjust"));
          tmpStrCameraParamValueList.Add(CombainCGIParms(tmpCGIParmList));
          tmpCGIParmList.Clear();
        }
        #endregion

        // 現在の設定をコピー
        if (ret > 0)
        {
          // The arrays are replaced only when the fog group was found; otherwise the caller keeps
          // its original arrays.
          iCGIhttpMethod = tmpHttpMethodList.ToArray();
          strCGIName = tmpCGINameList.ToArray();
          strCGIParm = tmpStrCameraParamValueList.ToArray();
        }

        // A completed run returns this code whether or not anything was added.
        ret = MakeDllRetCode((int)eErrID.OK, (int)eErrDef.SYNTAX_ERROR);
        #endregion
      }
      #region 例外処理
      catch (AdminConsoleException ex)
      {
        WriteAppLog(ex);
        ret = ex.ErrorCode;
      }
      catch (Exception ex)
      {
        WriteAppLog(ex);
        ret = MakeDllRetCode((int)eErrID.SETERRPROCESS, (int)eErrDef.FUNCTION);
        // The finally block runs before this return and records the failure with the code just
        // set.
        return ret;
      }
      #endregion
      #region 後処理
      finally
      {
        string rslt = IsSuccess(ret) ? "OK" : "NG";
        TimeSpan span = DateTime.Now - dtStart;

        Debug.WriteLine($"【所要時間】付加情報設定1パラメータ設定: {span.TotalSeconds}秒 結果:{rslt}");
      }
      #endregion
      #endregion
      return ret;
    }

    /// <summary>
    /// 設定データを備品SC384v17xカメラ機能関連パケットへ変換する。
    /// </summary>
    /// <remarks>
    /// 構成パラメータ：同じカテゴリ内のパラメータが複数ある場合に使用。
    /// 付加情報設定：カテゴリがあっていれば1パラメータであっても使用。
    /// この関数は付加情報設定なので、その場合のフォーマットを使用している。
    /// </remarks>
    /// <param name="strSetData">設定データ</param>
    /// <param name="iCGIhttpMethod">HTTPメソッド（デバイス固有）</param>
    /// <param name="strCGIName">CGIコマンド名</param>
    /// <param name="strCGIParm">パラメータ</param>
    /// <returns>処理結果コードを返す。正常完了：0。</returns>
    protected int Setdata1ParamToUploadSC384v18(
      string strSetData,
      ref int[] iCGIhttpMethod,
      ref string[] strCGIName,
      ref string[] strCGIParm)
    {
      // Only the focus-distance group is handled here, so one set_camfunc entry is the sole
      // possible addition.
      int ret = 0;
      #region 付加情報設定1パラメータ設定
      // 所要時間の計測開始
      DateTime dtStart = DateTime.Now;

      try
      {
        #region 処理前準備

        int indexOfSetData = 0;
        int n = 0;
        int startPos = 0;
        int termLength = 0;
        string strValue = null;
        List<string> tmpCGIParmList = new List<string>();
        List<string> tmpCGINameList = new List<string>();
        List<string> tmpStrCameraParamValueList = new List<string>();
        List<int> tmpHttpMethodList = new List<int>();

        #endregion

        // 現在の設定の値をコピーする。
        for (int i = 0; i < iCGIhttpMethod.Length; i++)
        {
          tmpHttpMethodList.Add(iCGIhttpMethod[i]);
          tmpCGINameList.Add(strCGIName[i]);
          tmpStrCameraParamValueList.Add(strCGIParm[i]);
        }

        #region 主な処理
        #region フォーカス距離上下限値計算
        //カメラは "focus_distance_min=[正の値]&focus_distance_max=[正の値]" か
        //"focus_distance_max=inf" のいずれかをパラメータに指定して送信
        //カメラから返信されるHTTPレスポンスボディが、
        // " data="focus_distance_min":40,"focus_distance_max":inf ... "  の場合
        //設定データのパラメータ名は"FOCUS.DISTANCE.MIN=[正の値]&FOCUS.DISTANCE.MAX=[正の値]" 
        //かに"FOCUS.DISTANCE.MAX=inf"でパラメータ名がカメラとは異なるので、個別に処理する。
        for (indexOfSetData = 0; indexOfSetData < SET_FOCUSDISTANCE_TBL.Length; indexOfSetData++)
        {
          n = 0;
          startPos = 0;
          termLength = 0;
          // Each focus key is searched from the start of the settings, and only its first
          // occurrence is used.
          n = strSetData.IndexOf(SET_FOCUSDISTANCE_TBL[indexOfSetData], 0);
          if (n >= 0)
          {
            startPos = n + SET_FOCUSDISTANCE_TBL[indexOfSetData].Length + 2;
            termLength = strSetData.IndexOf("\n", startPos) - 2 - startPos;
            strValue = strSetData.Substring(startPos, termLength);
            tmpCGIParmList.Add(string.Format("{0}={1}", SET_PARAM_FOCUSDISTANCE_TBL[indexOfSetData], strValue));
          }
        }
        // The found focus values are combined into a single set_camfunc parameter string.
        if (tmpCGIParmList.Count > 0)
        {
          ret++;
          tmpHttpMethodList.Add((int)eHttpMethod.GET);
          tmpCGINameList.Add(string.Format("/cgi-bin/set_camfunc"));
          tmpStrCameraParamValueList.Add(CombainCGIParms(tmpCGIParmList));
          tmpCGIParmList.Clear();
        }
        #endregion

        // 現在の設定をコピー
        if (ret > 0)
        {
          // Replacement happens only when the focus group was added, keeping the caller's arrays
          // otherwise.
          iCGIhttpMethod = tmpHttpMethodList.ToArray();
          strCGIName = tmpCGINameList.ToArray();
          strCGIParm = tmpStrCameraParamValueList.ToArray();
        }

        // The returned code does not reflect whether any request was added.
        ret = MakeDllRetCode((int)eErrID.OK, (int)eErrDef.SYNTAX_ERROR);
        #endregion
      }
      #region 例外処理
      catch (AdminConsoleException ex)
      {
        WriteAppLog(ex);
        // The exception's own error code becomes the result, and the caller's arrays are left
        // untouched.
        ret = ex.ErrorCode;
      }
      catch (Exception ex)
      {
        WriteAppLog(ex);
        ret = MakeDllRetCode((int)eErrID.SETERRPROCESS, (int)eErrDef.FUNCTION);
        // Returns the general processing error after finally has logged the elapsed time.
        return ret;
      }
      #endregion
      #region 後処理
      finally
      {
        // Labels the timing output OK or NG from IsSuccess on the result code.
        string rslt = IsSuccess(ret) ? "OK" : "NG";
        TimeSpan span = DateTime.Now - dtStart;

        Debug.WriteLine($"【所要時間】付加情報設定1パラメータ設定: {span.TotalSeconds}秒 結果:{rslt}");
      }
      #endregion
      #endregion
      return ret;
    }
    #endregion

    #endregion
  }
}
