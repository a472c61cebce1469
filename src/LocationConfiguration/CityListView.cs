/*
 * Lists the cities of the province held in Tag and edits them in place through the ListView's
 * label editing. CreateCity appends an untagged placeholder item and starts editing it. When the
 * edit ends, OnAfterLabelEdit either creates the city through the province or renames and saves an
 * existing one. The static isEditing flag is shared by every instance and by the static helpers:
 * it is set when an edit starts and cleared when it ends. The helpers take any ListView, so they
 * read the province from that view's Tag rather than through the Province property.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;

namespace LocationConfiguration
{
    /// <summary>
    /// 城市列表：显示 Tag 中省份的城市，新建和重命名都在列表中直接编辑名称
    /// </summary>
    public class CityListView : ListView
    {
        /// <summary>
        /// 是否正在编辑城市名称（编辑时列表命令不可用）
        /// </summary>
        public static bool isEditing = false;

        public CityListView()
        {
            this.View = View.Details;
            this.FullRowSelect = true;
            this.HideSelection = false;
            this.LabelEdit = true;
            this.Columns.Add(LocationConfigurationString.Name, 200);
        }

        /// <summary>
        /// 列表显示的省份
        /// </summary>
        public Province Province
        {
            get { return this.Tag as Province; }
            set
            {
                // Setting the province reloads the items at once; assigning null leaves the list
                // empty.
                this.Tag = value;
                InitCities(this);
            }
        }

        protected override void OnBeforeLabelEdit(LabelEditEventArgs e)
        {
            base.OnBeforeLabelEdit(e);
            // A handler of the base event may cancel the edit, so the flag follows the final
            // CancelEdit value.
            isEditing = !e.CancelEdit;
        }

        /// <summary>
        /// 编辑结束：没有 Tag 的项是新建的城市，保存后放入 Tag；有城市的项重命名后保存
        /// </summary>
        protected override void OnAfterLabelEdit(LabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);
            isEditing = false;
            ListViewItem item = this.Items[e.Item];
            // A null Label falls back to the item's current text.
            string name = e.Label == null ? item.Text : e.Label.Trim();
            try
            {
                if (item.Tag is City)
                {
                    City city = item.Tag as City;
                    // An empty or unchanged name cancels the edit, so the item keeps its old text
                    // and nothing is saved.
                    if (name.Length > 0 && name != city.Name)
                    {
                        city.Name = name;
                        city.Save();
                    }
                    else
                    {
                        e.CancelEdit = true;
                    }
                }
                else if (this.Province != null)
                {
                    // Storing the returned city in Tag marks the item as saved, so later edits of
                    // it take the rename branch.
                    item.Tag = this.Province.CreateCity(name);
                    item.Text = name;
                }
            }
            catch (Exception ex)
            {
                MessageService.ShowError(ex.Message);
                e.CancelEdit = true;
                // 新建失败的城市从列表中去掉
                if (!(item.Tag is City))
                {
                    // Removal is posted with BeginInvoke because this handler still runs inside
                    // the item's label edit; the item is removed after the handler returns.
                    MethodInvoker remove = delegate { item.Remove(); };
                    BeginInvoke(remove);
                }
            }
        }

        /// <summary>
        /// 在列表中添加一个新城市并开始编辑名称
        /// </summary>
        public static void CreateCity(ListView lv)
        {
            // Does nothing unless the list's Tag holds a province, so no placeholder appears
            // before a province is chosen.
            if (!(lv.Tag is Province))
            {
                return;
            }
            lv.LabelEdit = true;
            lv.SelectedItems.Clear();
            ListViewItem item = lv.Items.Add(LocationConfigurationString.NewCity);
            item.Selected = true;
            item.Focused = true;
            // Set here as well, before BeginEdit, because the override that sets the flag runs
            // only when lv is a CityListView.
            isEditing = true;
            item.BeginEdit();
        }

        /// <summary>
        /// 开始编辑城市名称
        /// </summary>
        public static void RenameCity(ListViewItem item)
        {
            // Only items already bound to a City can be renamed.
            if (item.Tag is City)
            {
                isEditing = true;
                item.BeginEdit();
            }
        }

        /// <summary>
        /// 删除选中的城市
        /// </summary>
        public static void DeleteCity(ListView.SelectedListViewItemCollection items)
        {
            // The selection is copied to an array first, so the loop does not walk the live
            // selected-items collection.
            ListViewItem[] selected = new ListViewItem[items.Count];
            items.CopyTo(selected, 0);
            foreach (ListViewItem item in selected)
            {
                City city = item.Tag as City;
                if (city != null)
                {
                    try
                    {
                        // Only the stored city is deleted; this method does not remove the list
                        // item. A failure for one city is shown, and the loop continues with the
                        // next.
                        city.Delete();
                    }
                    catch (Exception ex)
                    {
                        MessageService.ShowError(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// 重新加载列表 Tag 中省份的城市
        /// </summary>
        public static void InitCities(ListView lv)
        {
            // BeginUpdate and EndUpdate batch the redraw. If reading Citys fails partway, the
            // cities added so far stay listed and the error is shown.
            lv.BeginUpdate();
            lv.Items.Clear();
            Province province = lv.Tag as Province;
            if (province != null)
            {
                try
                {
                    foreach (City city in province.Citys)
                    {
                        ListViewItem item = lv.Items.Add(city.Name);
                        item.Tag = city;
                    }
                }
                catch (Exception ex)
                {
                    MessageService.ShowError(ex.Message);
                }
            }
            lv.EndUpdate();
        }
    }
}
