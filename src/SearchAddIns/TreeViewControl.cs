/*
 * Builds a checkable tree of offices and their devices from the module's root office, and reports
 * which devices are checked. Init rebuilds the whole tree through recursive FillOffice calls and
 * expands only the top node. GetSelectDevices walks every level for checked device nodes.
 * BelongType and IsSameType rebuild that list on every read, so each read costs a full tree walk.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility;

namespace SearchAddIns
{
    /// <summary>
    /// 查询用的设备树：局站下列出设备，可勾选；勾选局站时由使用者勾选其下各节点。
    /// 工具栏（前进、后退、向上）在 ToolBarsPath。
    /// </summary>
    public class TreeViewControl : AbstractTreeViewControl
    {
        public TreeViewControl()
        {
            treeView.CheckBoxes = true;
        }

        protected override string ToolBarsPath
        {
            get { return "/Zxvnms/Workbench/SearchAddIns/DeviceTree/ToolBars"; }
        }

        /// <summary>
        /// 设备树
        /// </summary>
        public TreeView TreeView
        {
            get { return treeView; }
        }

        protected override void Init()
        {
            base.Init();
            treeView.CheckBoxes = true;
            treeView.ImageList = ImageListHelper.ImageList16X16;
            treeView.BeginUpdate();
            // Clearing first means a repeated Init rebuilds the tree rather than adding a second
            // copy.
            treeView.Nodes.Clear();
            FillOffice(treeView.Nodes, ModuleManager.Instance.RootOffice);
            // A null root office leaves the tree empty, so Nodes[0] is only touched when something
            // was added.
            if (treeView.Nodes.Count > 0)
            {
                treeView.Nodes[0].Expand();
            }
            treeView.EndUpdate();
        }

        private void FillOffice(TreeNodeCollection nodes, Office office)
        {
            if (office == null)
            {
                return;
            }
            TreeNode officeNode = CreateNode(office);
            nodes.Add(officeNode);
            // Items that are neither an Office nor a Device get no node.
            foreach (SubItem item in office.Items)
            {
                if (item is Office)
                {
                    // Skips an office that lists itself among its items, which would otherwise
                    // recurse without end.
                    if (item != office)
                    {
                        FillOffice(officeNode.Nodes, item as Office);
                    }
                }
                else if (item is Device)
                {
                    officeNode.Nodes.Add(CreateNode(item));
                }
            }
        }

        private TreeNode CreateNode(SubItem item)
        {
            TreeNode node = new TreeNode(item.Name);
            node.Tag = item;
            // The icon follows the item's runtime type. The selected icon is set to the same
            // index, so selecting a node does not change its picture.
            node.ImageIndex = ImageListHelper.GetImageIndex16X16(item.GetType());
            node.SelectedImageIndex = node.ImageIndex;
            return node;
        }

        private void CollectChecked(TreeNodeCollection nodes, List<Device> devices)
        {
            foreach (TreeNode node in nodes)
            {
                // Only device nodes count, and recursion continues below every node whatever its
                // check state. A checked device under an unchecked office is still collected.
                if (node.Checked && node.Tag is Device)
                {
                    devices.Add(node.Tag as Device);
                }
                CollectChecked(node.Nodes, devices);
            }
        }

        /// <summary>
        /// 勾选的设备
        /// </summary>
        public List<Device> GetSelectDevices()
        {
            List<Device> devices = new List<Device>();
            CollectChecked(treeView.Nodes, devices);
            return devices;
        }

        /// <summary>
        /// 勾选的设备都属于同一类型（至少勾选一个）
        /// </summary>
        public bool IsSameType
        {
            get { return BelongType != null; }
        }

        /// <summary>
        /// 勾选设备共同的类型，没有勾选或类型不同时为 null
        /// </summary>
        public Type BelongType
        {
            get
            {
                // For checked devices of types A and A the result is A; for A then B it is null;
                // with nothing checked it stays null.
                Type type = null;
                foreach (Device device in GetSelectDevices())
                {
                    if (type == null)
                    {
                        type = device.GetType();
                    }
                    else if (type != device.GetType())
                    {
                        return null;
                    }
                }
                return type;
            }
        }

        /// <summary>
        /// 勾选并选中对应 item 的节点
        /// </summary>
        public void SetTreeNodeByTag(SubItem item)
        {
            TreeNode node = TreeViewHelper.GetNodeByTag(treeView, item);
            // An item with no node in the tree changes nothing.
            if (node != null)
            {
                node.Checked = true;
                treeView.SelectedNode = node;
                node.EnsureVisible();
            }
        }
    }
}
