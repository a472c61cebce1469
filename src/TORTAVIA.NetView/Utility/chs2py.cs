/*
 * Maps the first character of a text to an uppercase initial. It encodes the character as GB2312
 * and finds which range of s_Areas its two-byte code falls in; the letter at the same index in
 * s_Letters is the result. The encoding is looked up once and cached.
 */
using System;
using System.Text;

namespace TORTAVIA.NetView.Utility
{
    /// <summary>
    /// 汉字转拼音首字母。
    /// </summary>
    public static class chs2py
    {
        /// <summary>
        /// GB2312 一级汉字（按拼音排序）中每个声母首字母的起始区位码，依次为 A B C D E F G H J K L M N O P Q R S T W X Y Z，最后一项为结束。
        /// </summary>
        private static readonly int[] s_Areas = new int[] {
            45217, 45253, 45761, 46318, 46826, 47010, 47297, 47614, 48119, 49062, 49324, 49896,
            50371, 50614, 50622, 50906, 51387, 51446, 52218, 52698, 52980, 53689, 54481, 55290 };
        private static readonly string s_Letters = "ABCDEFGHJKLMNOPQRSTWXYZ";
        private static Encoding s_Gb2312;

        private static Encoding Gb2312
        {
            get
            {
                if (s_Gb2312 == null)
                {
                    s_Gb2312 = Encoding.GetEncoding("gb2312");
                }
                return s_Gb2312;
            }
        }

        /// <summary>
        /// 文字第一个字的拼音首字母（大写）；不是汉字时返回该字符本身，空串返回空串。
        /// </summary>
        public static string GetFirstChineseSpell(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            char c = text[0];
            if (c < 0x80)
            {
                return c.ToString();
            }
            try
            {
                byte[] bytes = Gb2312.GetBytes(c.ToString());
                if (bytes.Length == 2)
                {
                    // For example, a code of 45300 is at least s_Areas[1] and below s_Areas[2], so
                    // i is 1 and the result is "B". s_Areas has one more entry than s_Letters, so
                    // s_Areas[i + 1] stays in range. A code below the first entry, or at or after
                    // the last, matches nothing and returns the character itself.
                    int code = bytes[0] * 256 + bytes[1];
                    for (int i = 0; i < s_Letters.Length; i++)
                    {
                        if (code >= s_Areas[i] && code < s_Areas[i + 1])
                        {
                            return s_Letters[i].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ICSharpCode.Core.LoggingService.Debug("chs2py: " + ex.Message);
            }
            return c.ToString();
        }
    }
}
