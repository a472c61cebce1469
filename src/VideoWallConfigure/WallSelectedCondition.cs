/*
 * Reports whether a video wall is selected, in the same way as the decoder check. A plain TreeView
 * caller needs a selected node tagged ScreenWall. An Explorer caller needs its
 * WallDecoderExploereControl to have focus on the wall tree with a ScreenWall node selected. Other
 * callers give false.
 */
using ICSharpCode.Core;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;

namespace VideoWallConfigure
{
    class WallSelectedCondition : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            if (caller is TreeView)
            {
                TreeView tvWall = caller as TreeView;
                if (tvWall.SelectedNode != null && tvWall.SelectedNode.Tag is ScreenWall)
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
                    // The focus test stops a wall node that stays selected from passing while the
                    // decoder tree is in use.
                    if (con != null && con.FocusTree == FocusTree.Wall && con.tvWall.SelectedNode != null && con.tvWall.SelectedNode.Tag is ScreenWall)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
