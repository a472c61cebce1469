/*
 * Shows sub-items as a list inside a SharpDevelop workbench view and keeps that list in step with
 * ModuleManager events. The constructor records the newest instance as the static Instance and
 * subscribes to logout, item create/delete/update/creating and language-change events. It also
 * builds the context menu and toolbars from the add-in tree and seeds Filter from stored
 * properties. Setting Items, or adding or removing a type in Filter, redraws the list control, and
 * most changes end in UpdateToolbar so toolbar states follow the selection and Owner. Dispose
 * removes the same handlers and clears Instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.Utility.Base;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 从设备视图中的不同类型的子项以列表的形式进行显示
    /// </summary>
    public class SubItemViewContent : ICSharpCode.SharpDevelop.Gui.AbstractViewContent
    {

        #region 单例

        private static SubItemViewContent m_Instance = null;
        protected internal SubItemViewContent()
        {
            // Each construction overwrites the static field, so Instance refers to the most
            // recently built view until Dispose sets it back to null.
            m_Instance = this;
            TitleName = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.SubItemView");


            ModuleManager.Instance.Logouted += new EventHandler<EventArgs>(Module_Logouted);
            ModuleManager.Instance.ItemCreated += new EventHandler<ItemEventArgs>(Instance_ItemCreated);
            ModuleManager.Instance.ItemDeleted += new EventHandler<ItemEventArgs>(Instance_ItemDeleted);
            ModuleManager.Instance.ItemUpdated += new EventHandler<ItemEventArgs>(Instance_ItemUpdated);
            ModuleManager.Instance.ItemCreating += new EventHandler<ItemCreatingEventArgs>(Instance_ItemCreating);

            ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged);
            CreateContextMenuStrip();
            CreateToolBars();
            foreach (ToolStrip tsp in ToolBars)
            {
                // The toolbars are hosted as child controls of the list control itself.
                lv.Controls.Add(tsp);
            }

            // 初始化子项显示
            foreach (Type tp in Office.SubItemTypes)
            {
                // A type is shown unless the stored Boolean under Prefix plus the type's name is
                // false; a missing setting counts as true, so every sub-item type starts visible.
                if (PropertyService.Get<Boolean>(Prefix + tp.ToString(), true))
                {
                    Filter.Add(tp);
                }
            }

            lv.listView.SelectedIndexChanged += new EventHandler(listView_SelectedIndexChanged);
            // These handlers are attached after the seeding loop, so filling Filter above does not
            // trigger a redraw.
            Filter.Added += new EventHandler<TypeSetEventArgs>(delegate { RedrawContent(); });
            Filter.Removed += new EventHandler<TypeSetEventArgs>(delegate { RedrawContent(); });
        }

        #endregion

        internal void Instance_ItemCreating(object sender, ItemCreatingEventArgs e)
        {
            // Any result other than OK, such as closing the editor, marks the pending creation as
            // cancelled.
            if (DialogResult.OK != DefaultItemEditor.Show(e.Item))
            {
                e.Cancel = true;
            }

        }

        private void Instance_ItemUpdated(object sender, ItemEventArgs e)
        {

            // Rows are matched by reference on Tag, and only the name column is rewritten; the ID,
            // type and description columns keep their earlier values.
            foreach (ListViewItem lvi in lv.listView.Items)
            {
                if (lvi.Tag == e.Item)
                {
                    lvi.Text = e.Item.Name;
                }

            }
            UpdateToolbar();

        }

        private void Instance_ItemDeleted(object sender, ItemEventArgs e)
        {
            foreach (ListViewItem lvi in lv.listView.Items)
            {
                if (lvi.Tag == e.Item)
                {
                    lv.listView.Items.Remove(lvi);
                }
            }
            UpdateToolbar();
        }

        private void Instance_ItemCreated(object sender, ItemEventArgs e)
        {
            // The new row is appended without checking Filter or Owner. Its columns are name, ID,
            // type display name and description, and Tag holds the item so the update and delete
            // handlers can find the row.
            ListViewItem li = lv.listView.Items.Add(e.Item.Name);
            li.Text = e.Item.Name;
            li.ImageIndex = ImageListHelper.GetImageIndex16X16(e.Item.GetType());
            li.SubItems.Add(e.Item.ID);
            li.SubItems.Add(Utility.Base.DefaultUIInfo.UIInfo.GetUIInfo(e.Item.GetType()).TypeName);
            li.SubItems.Add(e.Item.Description);
            li.Tag = e.Item;
            UpdateToolbar();
       }

        /// <summary>
        /// 选择不同的子项显示不同的工具栏
        /// </summary>
        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateToolbar();
        }

        public ToolStrip[] ToolBars;

        /// <summary>
        /// 当选择不同的子项时更新工具栏配置
        /// </summary>
        public void UpdateToolbar() 
        {
            if (ToolBars != null)
            {
                foreach (ToolStrip item in ToolBars)
                {
                    // Each toolbar is re-evaluated against the current selection and Owner, then
                    // repainted.
                    ToolbarService.UpdateToolbar(item);
                    item.Refresh();                  
                }
            }
        }

        /// <summary>
        /// 通过操作manifest.addin文件来动态加载菜单
        /// </summary>
        private void CreateContextMenuStrip()
        {
            const string MENUPATH = "/Zxvnms/Workbench/DisplayBinding/SubItemViewContent/ContextMenu";

            // On a language change this runs again to rebuild the menu with new text. If the path
            // is absent or yields no items, the previous menu stays in place.
            if (AddInTree.ExistsTreeNode(MENUPATH))
            {
                ContextMenuStrip contextMenuStrip1 = MenuService.CreateContextMenu(lv.listView, MENUPATH);
                if (contextMenuStrip1 != null && contextMenuStrip1.Items.Count > 0)
                {
                    lv.listView.ContextMenuStrip = contextMenuStrip1;
                }

            }
        }

        /// <summary>
        /// 创建工具栏
        /// </summary>
        private void CreateToolBars()
        {
            // Toolbars are created only once, so later calls keep the existing array that is
            // already hosted in the list control.
            if (ToolBars == null)
            {
                ToolBars = ToolbarService.CreateToolbars(this, "/Zxvnms/Workbench/DisplayBinding/SubItemViewContent/ToolBar");
            }
        }
         
        private void ResourceService_LanguageChanged(object sender, EventArgs e)
        {
            TitleName = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.SubItemView");
            CreateContextMenuStrip();
        }

        void Module_Logouted(object sender, EventArgs e)
        {
            // Logout writes the field directly, bypassing the Items setter, so the list is emptied
            // without the toolbar update that RedrawContent would do.
            m_Items = new List<SubItem>();
            lv.Refresh(m_Items, Filter);
        }

        #region 属性及方法

        TypeSet m_Filter = new TypeSet();
        /// <summary>
        /// 子项过滤器（界面设置，存储）
        /// </summary>
        public TypeSet Filter
        {
            get { return m_Filter; }
        }

        IList<SubItem> m_Items;
        /// <summary>
        /// 需要显示的子项集
        /// </summary>
        public IList<SubItem> Items
        {
            get {
                return m_Items;
            }
            set
            {
                m_Items = value;
                RedrawContent();
            }
        }

        SubItem m_Owner;
        /// <summary>
        /// 当前子项视图对应的容器 
        /// </summary>
        public SubItem Owner
        {
            get { return m_Owner; }
            set
            {
                // The toolbar refresh happens only when a different owner reference is assigned.
                if (m_Owner != value)
                {
                    m_Owner = value;
                    UpdateToolbar();
                }
            }
        }

        #endregion
        /// <summary>
        /// Key stem for the stored per-type visibility settings read in the constructor.
        /// </summary>
        internal static string Prefix = "ViewContent";
        SubItemViewControl lv = new SubItemViewControl();
        
        /// <summary>
        /// 获取在对话框中显示的控件
        /// </summary>
        public override Control Control
        {
            get
            {
                return lv;
            }
        }

        public static SubItemViewContent Instance
        {
            get { return m_Instance; }
        }

        public override void RedrawContent()
        {
            // While Items is still null, for example before the first assignment, the list is left
            // untouched, but the toolbar is still refreshed.
            if (Items != null && Filter != null)
            {
                lv.Refresh(Items, Filter);
            }
            UpdateToolbar();
        }

        public override void Dispose()
        {
            ModuleManager.Instance.Logouted -= new EventHandler<EventArgs>(Module_Logouted);
            ModuleManager.Instance.ItemCreated -= new EventHandler<ItemEventArgs>(Instance_ItemCreated);
            ModuleManager.Instance.ItemDeleted -= new EventHandler<ItemEventArgs>(Instance_ItemDeleted);
            ModuleManager.Instance.ItemUpdated -= new EventHandler<ItemEventArgs>(Instance_ItemUpdated);
            ModuleManager.Instance.ItemCreating -= new EventHandler<ItemCreatingEventArgs>(Instance_ItemCreating);
            ResourceService.LanguageChanged -= new EventHandler(ResourceService_LanguageChanged);
            // Disposing the list control also disposes the toolbars added to its Controls
            // collection.
            lv.Dispose();
            m_Instance = null;
        }
    }
}
