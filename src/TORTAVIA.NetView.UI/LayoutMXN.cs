/*
 * Grid layout with the given rows and columns. Rows 3 and columns 4 give the ID LayoutMXN_3x4,
 * which is the form LayoutMXNService.GetLayout(string) parses.
 */
using System.Windows.Forms;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI
{
    public class LayoutMxN : InternalRegularLayout
    {
        internal LayoutMxN(byte rowCount, byte colCount)
            : base(rowCount,colCount)
        {
            LayoutID = string.Format("{0}{1}x{2}", LayoutMXNService.LayoutPreFix,rowCount,colCount);
            LayoutName = string.Format("{0}x{1}画面", rowCount, colCount);
        }


    }
}
