/*
 * Tree pad that shows offices and their child items. It fills the tree at construction if the user
 * is already logged in, and again on every login through Module_Logined. When an Office is
 * created, a node is added under its parent office's node. The latest constructed pad is published
 * through the static Instance. GetSubItems lets the base pad list only an office's Items.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ICSharpCode.SharpDevelop.Gui;

using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.UI;
using TORTAVIA.NetView.Utility;

namespace TORTAVIA.NetView.AddIn
{
    public class OfficeExplorerPad : AbstractTreeViewPad
    {
        /// <summary>
        /// Overwritten by each constructor call, so Instance refers to the most recently created
        /// pad, or null before any exists.
        /// </summary>
        private static OfficeExplorerPad instance;
        public static OfficeExplorerPad Instance
        {
            get { return instance; }
        }

        public OfficeExplorerPad()
        {
            instance = this;
            // If the user is not logged in yet, the tree stays empty until the Module_Logined
            // override fills it.
            if (ModuleManager.Instance.Context.LoginState == LoginState.Logined)
                TreeViewHelper.FillOfficeTree(this.TreeView, null);
            ModuleManager.Instance.ItemCreated += new EventHandler<ItemEventArgs>(Instance_ItemCreated);
        }

        /// <summary>
        /// Only Office items are handled; items of any other type are ignored.
        /// </summary>
        void Instance_ItemCreated(object sender, ItemEventArgs e)
        {
            if (e.Item is Office)
            {
                // The parent office's node must already be in the tree. If it is not found,
                // tnParent is null and the Add call fails.
                TreeNode tnParent = TreeViewHelper.GetNodeByTag(TreeView, (e.Item as Office).ParentOffice);
                TreeNode tNode = tnParent.Nodes.Add(e.Item.Name);
                tNode.Tag = e.Item;
                tNode.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(Office));
                // Sets the selected image to the same icon so the node looks the same when
                // selected.
                tNode.SelectedImageIndex = tNode.ImageIndex;
                tnParent.Expand();
            }
        }

        public override void Module_Logined(object sender, EventArgs e)
        {
            TreeViewHelper.FillOfficeTree(this.TreeView, null);
        }

        /// <summary>
        /// Copies an office's Items into a new list. Any item that is not an Office, or a null,
        /// gives an empty list.
        /// </summary>
        protected override IList<Module.Entity.SubItem> GetSubItems(SubItem si)
        {
            IList<SubItem> list = new List<SubItem>();
            if (si is Office)
            {
                foreach (SubItem siChild in (si as Office).Items)
                {
                    list.Add(siChild);
                }
            }
            return list;
        }

        /// <summary>
        /// Add-in tree paths where the pad's context menu and toolbar entries are defined.
        /// </summary>
        protected override string ContextMenuPath
        {
            get { return "/Zxvnms/Workbench/Pads/OfficeExplorerPad/ContextMenu"; }
        }

        protected override string ToolBarPath
        {
            get { return "/Zxvnms/Workbench/Pads/OfficeExplorerPad/ToolBar"; }
        }
    }
}
