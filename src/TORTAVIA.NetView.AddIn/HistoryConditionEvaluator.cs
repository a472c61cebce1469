/*
 * Base for condition evaluators that need the navigation history of the tree pad hosting the
 * calling TreeView. Subclasses supply IsValid and can use GetTreeViewNodeHistory to find that
 * history.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.AddIn.Pads;

using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.AddIn.Pads.ItemTypeBrower;
using TORTAVIA.NetView.AddIn.Pads.DeviceBrowser;
using TORTAVIA.NetView.Utility;

namespace TORTAVIA.NetView.AddIn
{
    #region **导航类型的条件计算器
    
    public abstract class HistoryConditionEvaluator : IConditionEvaluator
    {
        /// <summary>
        /// 根据调用者获得Pad中的TreeViewNodeHistory对象
        /// </summary>
        /// <param name="caller"></param>
        /// <returns></returns>
        protected TreeViewNodeHistory GetTreeViewNodeHistory(object caller)
        {
            TreeView tv = caller as TreeView;
            // First case: the TreeView sits two levels inside an AbstractTreeViewControl, and that
            // control's NodeHistory is returned.
            if (tv != null && tv.Parent!=null && tv.Parent.Parent!=null && tv.Parent.Parent is AbstractTreeViewControl)
            {
                AbstractTreeViewControl pad = tv.Parent.Parent as AbstractTreeViewControl;
                if (pad != null)
                {
                    return pad.NodeHistory;
                }
            }
            // Second case: the parent control's Tag holds the owning AbstractTreeViewPad. When
            // neither case matches, or the caller is not a TreeView, null is returned.
            if (tv != null && tv.Parent != null && tv.Parent.Tag is AbstractTreeViewPad)
            {
                return (tv.Parent.Tag as AbstractTreeViewPad).NodeHistory;
            }
            return null;
        }

        public  abstract bool IsValid(object caller, Condition condition);
    }
    #endregion
}
