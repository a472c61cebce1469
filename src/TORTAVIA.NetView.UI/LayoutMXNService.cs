/*
 * Creates LayoutMxN grids, either from row and column counts or by parsing an ID back into them.
 * The string form returns null for anything it cannot parse.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI
{
    public class LayoutMXNService
    {
        /// <summary>
        /// LayoutID的前缀。
        /// </summary>
        public const string LayoutPreFix = "LayoutMXN_";

        /// <summary>
        /// 获取MxN形式的布局窗格。
        /// </summary>
        /// <param name="rowCount"></param>
        /// <param name="colCount"></param>
        /// <returns></returns>
        public static InternalRegularLayout GetLayout(byte rowCount, byte colCount)
        {
            return new LayoutMxN(rowCount, colCount);
        }

        /// <summary>
        /// 获取MxN形式的布局窗格。
        /// </summary>
        /// <param name="id">布局窗格ID</param>
        /// <returns></returns>
        public static InternalRegularLayout GetLayout(string id)
        {
            // Only IDs that begin with the prefix are parsed; any other id reaches the final
            // return null.
            if (id.IndexOf(LayoutPreFix) == 0)
            {
                //如果以MXN为前缀
                try
                {
                    string MxN = id.Substring(LayoutPreFix.Length);

                    // "LayoutMXN_2x3" leaves "2x3", which splits into "2" and "3" and yields a 2x3
                    // layout. "LayoutMXN_2x3x4" splits into three parts and falls through to null.
                    string[] MxNGroup = MxN.Split('x');

                    if (MxNGroup.Length == 2)
                    {
                        // Convert.ToByte throws for text that is not a number or for values over
                        // 255; the catch logs the error and returns null.
                        byte Row = Convert.ToByte(MxNGroup[0]);
                        byte Col = Convert.ToByte(MxNGroup[1]);

                        return new LayoutMxN(Row, Col);
                    }

                }
                catch (Exception ex)
                {
                    LoggingService.Error(string.Format("{0}解析VGA布局字符串失败！\r\n{1}", id, ex));
                    return null;
                }
            }

            return null;
        }
    }
}
