/*
 * Defines the toolbar commands for the item-type explorer pad. NavigationMode fills its drop-down
 * button with the child items registered under its add-in tree path. The office and type commands
 * switch the pad's ViewType and relabel that button. FilterCommand builds a checkable menu of the
 * Office sub-item types. Each check mark is stored through PropertyService and mirrored in the
 * pad's Filter set, and any change to that set refills the tree. The filter menu is built on login
 * and cleared on logout.
 */
using System.Collections.Generic;
using ICSharpCode.Core;
using TORTAVIA.NetView.Utility.Base;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;
using System;
using System.Windows.Forms;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Utility;
using UIInfo = TORTAVIA.NetView.Utility.Base.DefaultUIInfo.UIInfo;

namespace TORTAVIA.NetView.AddIn.Pads.ItemTypeBrower
{
    public class NavigationMode : AbstractMenuCommand
    {
        internal ToolBarDropDownButton dropDownButton;

        public override void Run()
        {
            MessageService.ShowMessage("");
        }
        protected override void OnOwnerChanged(EventArgs e)
        {
            base.OnOwnerChanged(e);
            // The owner must be a ToolBarDropDownButton, or this cast throws InvalidCastException.
            dropDownButton = (ToolBarDropDownButton)this.Owner;

            // This instance is passed as the caller, and the child navigation commands cast their
            // Owner to NavigationMode to reach dropDownButton.
            System.Windows.Forms.ToolStripItem[] items = (System.Windows.Forms.ToolStripItem[])AddInTree.GetTreeNode("/Zxvnms/Workbench/Pads/ItemTypeExplorerPad/ToolBar/Standard/NavigationMode").BuildChildItems(this).ToArray(typeof(ToolStripItem));
            foreach (ToolStripItem tsi in items)
            {
                // Items implementing IStatusUpdate refresh their enabled and checked state before
                // they appear in the drop-down.
                if (tsi is IStatusUpdate)
                {
                    ((IStatusUpdate)tsi).UpdateStatus();
                }
            }
            dropDownButton.DropDownItems.AddRange(items);
        }
    }
	
	public class OfficeNavigationCommand : AbstractMenuCommand
	{
		/// <summary>
		/// This fails with NullReferenceException unless the command's Owner is a NavigationMode
		/// whose OnOwnerChanged has already run.
		/// </summary>
		public override void Run()
		{
            (this.Owner as NavigationMode).dropDownButton.Text = "局站导航";
            ItemTypeExplorerPad.Instance.ViewType = ViewType.Office;
		}
	}
	
	public class TypeNavigationCommand : AbstractMenuCommand
	{
		public override void Run()
		{
            (this.Owner as NavigationMode).dropDownButton.Text = "类型导航";
            ItemTypeExplorerPad.Instance.ViewType = ViewType.Type;
		}
	}

    public class FilterCommand : AbstractMenuCommand
    {
        internal ToolBarDropDownButton dropDownButton;

        /// <summary>
        /// Every FilterCommand instance subscribes to login and logout, so the menu is rebuilt or
        /// cleared with the session.
        /// </summary>
        public FilterCommand()
        {
            ModuleManager.Instance.Logined += Instance_Logined;
            ModuleManager.Instance.Logouted += Instance_Logouted;
        }

        private void Instance_Logouted(object sender, EventArgs e)
        {
            dropDownButton.DropDownItems.Clear();
        }

        private void Instance_Logined(object sender, EventArgs e)
        {
            BuildDropMenu();
        }

        public override void Run()
        {
            MessageService.ShowMessage("Test");
        }
        protected override void OnOwnerChanged(EventArgs e)
        {
            // 初始化顺序 ItemTypeExplorerPad->PadContent->FilterCommand:AbstractMenuCommand
            // 当ItemTypeExplorerPad构造时，AbstractMenuCommand尚未创建
            // AbstractMenuCommand首先在ItemTypeExplorerPad的ContextMenu及ToolBar内容中创建
            // 然后通过ItemTypeExplorerPad.InitializeTreeNode()通过ItemTypeExplorerPad.ToolBar.PadContent.InitializeTreeNode创建
            // 如果要在AbstractMenuCommand及其子类构造时执行方法，要在OnOwnerChanged中进行。
            // ItemTypeExplorerPad->PadContent->FilterCommand:AbstractMenuCommand
            // 多次初始化

            if (ItemTypeExplorerPad.Instance == null)
            {
                // Before the pad exists or before login, nothing is built, and the Logined handler
                // builds the menu later; base.OnOwnerChanged is skipped too in these cases.
                return;
            }
            if (ModuleManager.Instance.Context.LoginState != LoginState.已登录)
            {
                return;
            }
            base.OnOwnerChanged(e);
            BuildDropMenu();
        }

        private void BuildDropMenu()
        {
            // dropDownButton is set only here, so the logout handler clears the items of the
            // button that the last build used.
            dropDownButton = (ToolBarDropDownButton)this.Owner;
            foreach (Type t in Office.SubItemTypes)
            {
                // Office itself is left out, so only its sub-item types can be filtered.
                if (t != typeof(Office))
                {
                    ToolStripMenuItem tsi = new ToolStripMenuItem();
                    UIInfo ui = ui = UIInfo.GetUIInfo(t);
                    tsi.Text = ui.TypeName;
                    tsi.Tag = t;
                    // The key is the pad's ToString() followed by the type name, the same string
                    // built explicitly in tsi_Click. The default true means a type with no stored
                    // value starts checked and filtered in.
                    tsi.Checked = PropertyService.Get(ItemTypeExplorerPad.Instance + t.ToString(), true);

                    // Filter is brought in line with the stored check state, so the tree matches
                    // the menu after login.
                    if (tsi.Checked)
                    {
                        ItemTypeExplorerPad.Instance.Filter.Add(t);
                    }
                    else
                    {
                        ItemTypeExplorerPad.Instance.Filter.Remove(t);
                    }

                    tsi.Click += tsi_Click;
                    dropDownButton.DropDownItems.Add(tsi);
                }
            }
            // From here on, every add to or removal from Filter refills the tree.
            ItemTypeExplorerPad.Instance.Filter.Added += delegate { FillTree();};
            ItemTypeExplorerPad.Instance.Filter.Removed += delegate { FillTree();};
        }

        void FillTree()
        {
            // The fill method follows the pad's current ViewType, office layout or type layout,
            // and uses the same Filter.
            if (ItemTypeExplorerPad.Instance.ViewType == ViewType.Office)
            {
                TreeViewHelper.FillOfficeTree(ItemTypeExplorerPad.Instance.TreeView, ItemTypeExplorerPad.Instance.Filter);
            }
            else
            {
                TreeViewHelper.FillItemTypeTree(ItemTypeExplorerPad.Instance.TreeView, ItemTypeExplorerPad.Instance.Filter);
            }
        }
        
        void tsi_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem tsi = sender as ToolStripMenuItem;
            Type t = tsi.Tag as Type;

            // This toggles membership, and the Added or Removed handlers hooked in BuildDropMenu
            // refill the tree.
            if (ItemTypeExplorerPad.Instance.Filter.Contains(t))
            {
                ItemTypeExplorerPad.Instance.Filter.Remove(t);
            }
            else
            {
                ItemTypeExplorerPad.Instance.Filter.Add(t);
            }

            // The check mark is read back from Filter and not simply inverted, then saved under
            // the key that BuildDropMenu reads.
            tsi.Checked = ItemTypeExplorerPad.Instance.Filter.Contains(t);
            PropertyService.Set<bool>(ItemTypeExplorerPad.Instance.ToString() + t.ToString(), tsi.Checked);
        }
    }
}
