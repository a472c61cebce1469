/*
 * Shows the device tree in a pad, filled by TreeViewHelper.FillOldStyleDeviceTree at three points:
 * at construction if the user is already logged in, on the login event, and on each
 * RouteDeviceRefrsh event raised by ModuleManager. The static Instance holds the most recently
 * constructed pad. Selecting a node does nothing, and GetSubItems gives no items, so the helper
 * alone decides the tree's contents.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.Core;
using TORTAVIA.NetView.Utility.Base;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.Module.Entity;
using System.Windows.Forms;

namespace TORTAVIA.NetView.AddIn
{
    public class DeviceExplorerPad : AbstractTreeViewPad
    {
        private static DeviceExplorerPad instance;
        public static DeviceExplorerPad Instance
        {
            get { return instance; }
        }

        public DeviceExplorerPad()
        {
            instance = this;

            // If the user is not logged in yet, the tree stays empty here and Module_Logined fills
            // it later.
            if (ModuleManager.Instance.Context.LoginState == LoginState.已登录)
            {
                TreeViewHelper.FillOldStyleDeviceTree(this.TreeView);
            }
            // 刷新 (OfficeRefreshCommand) reloads the route's devices: the tree is built again from
            // them, so devices created or deleted since the login show as they are now.
            ModuleManager.Instance.RouteDeviceRefrsh += Module_RouteDeviceRefrsh;
        }

        private void Module_RouteDeviceRefrsh(object sender, RouteEventArgs e)
        {
            // The selected node's Tag is kept rather than the node itself, so the same item can be
            // found again in the rebuilt tree.
            object selected = this.TreeView.SelectedNode != null ? this.TreeView.SelectedNode.Tag : null;
            TreeViewHelper.FillOldStyleDeviceTree(this.TreeView);
            if (selected != null)
            {
                this.TreeView.SelectedNode = TreeViewHelper.GetNodeByTag(this.TreeView, selected);
            }
        }
        protected override void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
        }
        public override void Module_Logined(object sender, EventArgs e)
        {
            TreeViewHelper.FillOldStyleDeviceTree(this.TreeView);
        }
        /// <summary>
        /// This returns an empty list for any si, so no sub-items come from this path.
        /// </summary>
        protected override IList<SubItem> GetSubItems(SubItem si)
        {
            IList<SubItem> list = new List<SubItem>();

            return list;
        }
        protected override string ContextMenuPath
        {
            get
            {
                return @"/Zxvnms/Workbench/Pads/DeviceExplorerPad/ContextMenu";
            }
        }

        protected override string ToolBarPath
        {
            get
            {
                return @"/Zxvnms/Workbench/Pads/DeviceExplorerPad/ToolBar";
            }
        }
    }
}
