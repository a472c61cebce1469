/*
 * Enables add-in items according to which tree of the explorer's wall and decoder view has focus.
 * It takes the explorer's selected view content, casts its control, and compares that control's
 * FocusTree with the condition's FocusTree attribute.
 */
using ICSharpCode.Core;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;

namespace VideoWallConfigure
{
    class WallDecoderTreeCondition : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            if (caller is SixteenVideo.Explorer)
            {
                SixteenVideo.Explorer ex = caller as SixteenVideo.Explorer;
                if (ex.SelectedViewContent != null)
                {
                    // If another control is selected, the cast gives null and the check below
                    // returns false.
                    WallDecoderExploereControl con = ex.SelectedViewContent.Control as WallDecoderExploereControl;
                    // Compares the enum member name, so the condition's FocusTree attribute must
                    // spell it exactly, including case.
                    if (con != null && con.FocusTree.ToString() == condition["FocusTree"])
                    {
                        return true;
                    }
                }
            }
            // Any other caller, such as a bare tree view, also returns false.
            return false;
        }
    }
}
