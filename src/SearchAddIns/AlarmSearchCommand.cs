/*
 * Menu commands that open search views. The alarm command reuses an open plain alarm view and
 * skips the separate view kept for outside calls; it creates a new view only when none is open.
 * The recording command takes the camera selected in the device tree, when it runs on one, and
 * passes it to the outside-call entry point.
 */
using System;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using SearchAddIns.AlarmSearch;

namespace SearchAddIns
{
    /// <summary>
    /// 打开告警查询视图；已打开时切换到它
    /// </summary>
    class AlarmSearchCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            foreach (IViewContent item in WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                if (item is AlarmViewContent && !(item is AlarmSearchViewContent))
                {
                    item.WorkbenchWindow.SelectWindow();
                    return;
                }
            }
            WorkbenchSingleton.Workbench.ShowView(new AlarmViewContent());
        }
    }

    /// <summary>
    /// 打开录像查询视图；在设备树上运行时查询选中的摄像机
    /// </summary>
    class FileSearchCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            System.Collections.Generic.List<TORTAVIA.NetView.Module.Entity.CameraDevice> cameras = new System.Collections.Generic.List<TORTAVIA.NetView.Module.Entity.CameraDevice>();
            System.Windows.Forms.TreeView tree = Owner as System.Windows.Forms.TreeView;
            if (tree != null && tree.SelectedNode != null && tree.SelectedNode.Tag is TORTAVIA.NetView.Module.Entity.CameraDevice)
            {
                cameras.Add(tree.SelectedNode.Tag as TORTAVIA.NetView.Module.Entity.CameraDevice);
            }
            // The second argument is true exactly when a camera was taken from the tree; otherwise
            // an empty list goes with false.
            SearchAddinOutInterfer.QueryFileOuter(cameras, cameras.Count > 0);
        }
    }
}
