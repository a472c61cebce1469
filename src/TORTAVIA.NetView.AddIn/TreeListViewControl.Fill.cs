/*
 * Fills the tree list in three passes by tree depth, so every parent row already exists when its
 * children are added. Progress is reported on the status bar during the passes. GetTreeLevel
 * decides an item's depth from its concrete type.
 */
namespace TORTAVIA.NetView.AddIn
{
    using ICSharpCode.Core;
    using ICSharpCode.SharpDevelop;
    using TORTAVIA.NetView.Module.Collection;
    using TORTAVIA.NetView.Module.Entity;

    public partial class TreeListViewControl
    {
        /// <summary>
        /// 树形显示：先放顶层对象，再把下级对象放到其上级的行下（位置规则见 AddTreeListViewItem），
        /// 所以每一层都在它的上级之后加入。
        /// </summary>
        private void InternalFillTreeListView(IDNameCollection<SubItem> sis)
        {
            string message = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Refreshing");
            StatusBarService.ProgressMonitor.BeginTask(message, sis.Count, false);
            int count = 0;
            // Each pass scans the whole collection and adds only items of that depth; GetTreeLevel
            // only returns 0, 1 or 2, so three passes cover every item.
            for (int level = 0; level < 3; level++)
            {
                foreach (SubItem item in sis)
                {
                    if (GetTreeLevel(item) == level)
                    {
                        this.AddTreeListViewItem(item);
                        // Post-increment reports the count before this item, so the last item
                        // reports Count - 1 just before Done is called.
                        StatusBarService.ProgressMonitor.WorkDone = count++;
                    }
                }
            }
            StatusBarService.ProgressMonitor.Done();
        }

        /// <summary>
        /// 0 为顶层；1 为挂在顶层对象下的对象（编码器的子设备、有上级设备的 AI 设备、企业管理员、
        /// 报警主机、物理中心服务器）；2 为挂在报警主机下的报警器。
        /// </summary>
        private static int GetTreeLevel(SubItem si)
        {
            if (si is Annunciator)
            {
                return 2;
            }
            // An AIDevice with no ParentDevice falls through to level 0 and becomes a top-level
            // row.
            if (si is EncoderChildrenDevice || si is EnterpriseAdmin || si is AnnunciatorHost || si is PhysicalCenterServer
                || (si is AIDevice && (si as AIDevice).ParentDevice != null))
            {
                return 1;
            }
            return 0;
        }
    }
}
