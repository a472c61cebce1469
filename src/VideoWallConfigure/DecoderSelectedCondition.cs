/*
 * Reports whether a decoder device is selected. The caller may be a multi-select tree or an
 * Explorer that hosts the wall/decoder control. For the tree, the selected node's Tag must be a
 * DecoderDevice. For the Explorer, the selected view content must be a WallDecoderExploereControl
 * whose decoder tree has focus and has a DecoderDevice node selected. Any other caller gives
 * false.
 */
using System.Text;
using ICSharpCode.Core;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility.NetControl;

namespace VideoWallConfigure
{
    class DecoderSelectedCondition : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            if (caller is MultiSelectTreeview)
            {
                MultiSelectTreeview tvDev = caller as MultiSelectTreeview;
                if (tvDev.SelectedNode != null && tvDev.SelectedNode.Tag is DecoderDevice)
                {
                    return true;
                }
            }
            else if (caller is SixteenVideo.Explorer)
            {
                SixteenVideo.Explorer ex = caller as SixteenVideo.Explorer;
                if (ex.SelectedViewContent != null)
                {
                    WallDecoderExploereControl con = ex.SelectedViewContent.Control as WallDecoderExploereControl;
                    // Requiring decoder focus keeps a leftover decoder selection from passing
                    // while the wall tree is the active one.
                    if (con != null && con.tvDecoder.SelectedNode != null &&con.FocusTree == FocusTree.Decoder && con.tvDecoder.SelectedNode.Tag is DecoderDevice)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
