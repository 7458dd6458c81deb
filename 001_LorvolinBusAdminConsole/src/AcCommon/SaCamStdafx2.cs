/*
 * Pulls the value that follows a key in a device's text response, ending at the line break or at
 * the end of the search range.
 */
namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// 機器の応答テキストから項目値を取り出す
    /// </summary>
    public static class SaCamStdafx2
    {
        /// <summary>
        /// 最初のキーの後ろから行末までの文字列を返す
        /// </summary>
        /// <param name="text">応答テキスト</param>
        /// <param name="key">キー(空白も含めて一致させる)</param>
        /// <returns>値(キーが無ければnull)</returns>
        public static string get_Item_ss2(string text, string key)
        {
            if (null == text)
            {
                return null;
            }
            return get_Item_ss2(text, key, 0, text.Length);
        }

        /// <summary>
        /// 範囲[start, end)の中で最初のキーの後ろから行末までの文字列を返す
        /// </summary>
        /// <param name="text">応答テキスト</param>
        /// <param name="key">キー</param>
        /// <param name="start">検索開始位置</param>
        /// <param name="end">検索終了位置(この位置を含まない)</param>
        /// <returns>値(キーが無ければnull)</returns>
        public static string get_Item_ss2(string text, string key, int start, int end)
        {
            // Null text, an empty key, or a range that is empty or lies outside the text yields
            // null instead of throwing.
            if (null == text || string.IsNullOrEmpty(key) || start < 0 || end > text.Length || start >= end)
            {
                return null;
            }
            int nPos = text.IndexOf(key, start, end - start, System.StringComparison.Ordinal);
            if (0 > nPos)
            {
                return null;
            }
            nPos += key.Length;
            // The line-break search runs over the whole text, so a break beyond end is replaced by
            // end, which truncates the value to the range. For example, with text "Model:
            // SF332\r\nVer: 1" and key "Model: ", the result is SF332. A key at the very end
            // returns an empty string, not null.
            int nEnd = text.IndexOfAny(new char[] { '\r', '\n' }, nPos);
            if (0 > nEnd || nEnd > end)
            {
                nEnd = end;
            }
            return text.Substring(nPos, nEnd - nPos);
        }
    }
}
