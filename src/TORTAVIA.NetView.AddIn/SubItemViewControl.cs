/*
 * User control showing a sortable four-column list of SubItems: name, ID, type name and
 * description. Refresh rebuilds the rows, keeping only items whose runtime type is in the given
 * TypeSet. Double-clicking a row opens DefaultItemEditor for the object stored in that row's Tag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.UI.ListViewSort;
using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.Utility.Base.DefaultUIInfo;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 子项列表控件：列出网点的下级对象（名称、ID、类型、描述），只显示过滤器中的类型；双击打开对象的编辑窗口。
    /// </summary>
    public class SubItemViewControl : UserControl
    {
        /// <summary>
        /// Public, so owners can reach the list directly, for example to read the selection.
        /// </summary>
        public ListView listView;

        public SubItemViewControl()
        {
            this.listView = new ListView();
            this.listView.Dock = DockStyle.Fill;
            this.listView.View = View.Details;
            this.listView.FullRowSelect = true;
            this.listView.GridLines = true;
            // Keeps the selected row highlighted when focus leaves. With single selection, a
            // double-click always acts on exactly one row.
            this.listView.HideSelection = false;
            this.listView.MultiSelect = false;
            this.listView.Columns.Add(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Name"), 160);
            this.listView.Columns.Add(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.ID"), 120);
            this.listView.Columns.Add(ResourceService.GetString("ResourceEditor.ResourceEdit.TypeColumn"), 120);
            this.listView.Columns.Add(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Enterprise.Remark"), 200);
            this.listView.SmallImageList = ImageListHelper.ImageList16X16;
            this.listView.DoubleClick += new EventHandler(listView_DoubleClick);
            // The sort manager gets one sorter type per column, in column order. If a column is
            // added or removed above, this array must change with it.
            new ListViewSortManager(this.listView, new Type[] { typeof(ListViewTextSort), typeof(ListViewTextSort), typeof(ListViewTextSort), typeof(ListViewTextSort) });
            this.Controls.Add(this.listView);
        }

        /// <summary>
        /// 用 items 中类型在 filter 中的对象重新填充列表。
        /// </summary>
        public void Refresh(IList<SubItem> items, TypeSet filter)
        {
            this.listView.BeginUpdate();
            try
            {
                this.listView.Items.Clear();
                foreach (SubItem si in items)
                {
                    // Null entries are skipped. The filter is checked against the item's runtime
                    // type from GetType, not its declared type.
                    if (si == null || !filter.Contains(si.GetType()))
                    {
                        continue;
                    }
                    ListViewItem lvi = this.listView.Items.Add(si.Name);
                    // The icon and the type-name column are both looked up by the item's runtime
                    // type.
                    lvi.ImageIndex = ImageListHelper.GetImageIndex16X16(si.GetType());
                    lvi.SubItems.Add(si.ID);
                    lvi.SubItems.Add(UIInfo.GetUIInfo(si.GetType()).TypeName);
                    lvi.SubItems.Add(si.Description);
                    // The SubItem is kept on the row so the double-click handler can open it.
                    lvi.Tag = si;
                }
            }
            finally
            {
                this.listView.EndUpdate();
            }
        }

        private void listView_DoubleClick(object sender, EventArgs e)
        {
            if (this.listView.SelectedItems.Count > 0)
            {
                // The Tag is cast with as, so a Tag that is not a BaseItem reaches the editor as
                // null.
                DefaultItemEditor.Show(this.listView.SelectedItems[0].Tag as BaseItem);
            }
        }
    }
}
