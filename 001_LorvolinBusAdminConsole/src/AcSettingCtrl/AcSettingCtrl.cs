/*
 * Sends a table of CGI requests to one device in order as HTTP GETs over the given connection,
 * records the table positions of the requests that fail, and returns one combined result code. The
 * failed positions stay readable through GetSendErrorCGI until the next ExecCGIs call replaces
 * them.
 */
using System.Collections.Generic;
using Lorvolin.Bus.AdminConsole.AcCamCtrl;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcSettingCtrl
{
    /// <summary>
    /// 設定CGIの送信
    /// </summary>
    public class AcSettingCtrl
    {
        /// <summary>送信に失敗したCGIがある</summary>
        public const int SETTING_ERR_SEND = 25004;

        /// <summary>最後の送信で失敗したCGI(表の位置)</summary>
        private List<int> m_SendErrorList = new List<int>();

        /// <summary>
        /// 表のCGIを順に "名前?パラメータ" のGETで送る
        /// </summary>
        /// <param name="httpMethodsType">CGIの送信方法(eHttpMethod.GETのみ)</param>
        /// <param name="protocolHttp">送信に使う通信</param>
        /// <param name="cgiSendTable">送るCGI</param>
        /// <param name="bHttps">HTTPSで送るとき真</param>
        /// <returns>処理結果コード(失敗があれば詳細25004)</returns>
        public int ExecCGIs(int httpMethodsType, ProtocolHttp protocolHttp, List<CGIText> cgiSendTable, bool bHttps)
        {
            // A fresh list is made on each call, so failures from an earlier send never show up in
            // this send's results.
            m_SendErrorList = new List<int>();
            for (int nIndex = 0; nIndex < cgiSendTable.Count; nIndex++)
            {
                CGIText cgi = cgiSendTable[nIndex];
                int nHttpState = 0;
                string strResult = null;
                // The path is the CGI name plus "?" and the parameters, or the name alone when the
                // parameters are null or empty. For example, the name "cgi-bin/a" with the
                // parameters "x=1" gives "cgi-bin/a?x=1". A failure does not stop the loop, so
                // every entry is tried.
                int nRet = protocolHttp.HttpGet(cgi.CGIName + (string.IsNullOrEmpty(cgi.CGIParm) ? string.Empty : "?" + cgi.CGIParm), ref nHttpState, ref strResult, bHttps);
                if (false == protocolHttp.IsSuccess(nRet))
                {
                    m_SendErrorList.Add(nIndex);
                }
            }
            // One failed entry is enough for the failure code, even when all the others succeeded.
            // An empty table gives success and an empty error list.
            if (0 < m_SendErrorList.Count)
            {
                return DeviceCtrl.MakeDllRetCode(25001, SETTING_ERR_SEND);
            }
            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
        }

        /// <summary>
        /// 最後の送信で失敗したCGI(表の位置)
        /// </summary>
        public void GetSendErrorCGI(ref List<int> sendErrorList)
        {
            // The caller gets a copy, so changing the returned list does not change the stored
            // failures.
            sendErrorList = new List<int>(m_SendErrorList);
        }
    }
}
