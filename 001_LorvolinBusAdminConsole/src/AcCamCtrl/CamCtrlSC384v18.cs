/*
 * Extends the SC384 parameter collection for setdata upload 1. The inherited entries are gathered
 * first, and the SC384v18 entries are then appended to the same ref arrays, so both sets go out in
 * one upload. A failure in either step ends the method with that step's code. Any other exception
 * becomes code (5005, 5002). The elapsed time, with OK or NG, is written to debug output.
 */
using System;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;

namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
     public class CamCtrlSC384v18 : CamCtrlSC384
    {
        #region Setdata
        /// <summary>
        /// SC384v18 用のパラメータを追加するためオーバーライド
        /// </summary>
        /// <param name="strSetData"></param>
        /// <param name="iCGIhttpMethod"></param>
        /// <param name="strCGIName"></param>
        /// <param name="strCGIParm"></param>
        /// <returns></returns>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            int result = 0;

            string resultText = "NG";
            DateTime start = DateTime.Now;

            try
            {
                // Base entries must come first; if they fail, the SC384v18 step is skipped and the
                // base failure code is returned.
                result = base.Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
                if (!DeviceCtrl.IsSuccess(result))
                {
                    throw new AdminConsoleException(result);
                }
                result = Setdata1ParamToUploadSC384v18(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
                if (!DeviceCtrl.IsSuccess(result))
                {
                    throw new AdminConsoleException(result);
                }
            }
            catch (AdminConsoleException ex)
            {
                WriteAppLog(ex);
                result = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                result = DeviceCtrl.MakeDllRetCode(5005, 5002);
            }
            finally
            {
                // resultText stays NG unless the final code passes IsSuccess, including when a
                // catch block replaced the code.
                if (DeviceCtrl.IsSuccess(result))
                {
                    resultText = "OK";
                }

                TimeSpan ts = DateTime.Now - start;
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", ts.TotalSeconds, resultText));
            }

            return result;
        }
        #endregion
    }
}
