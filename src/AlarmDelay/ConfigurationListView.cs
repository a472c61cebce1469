/*
 * Shows the items of one configuration section as rows of a details list, with the item's title in
 * the first column and its value in the second, each row tagged with its ConfigurationItem.
 * LoadItems reads a section through ConfigurationService and remembers its name. SaveItems writes
 * the tagged items back to that same section, so a successful LoadItems must come first.
 * Double-clicking edits a value through an input box, and the Delete key removes the selected
 * rows; a subclass that implements IEditListView is told about these actions.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.SPLibrary.Configuration;
using TORTAVIA.NetView.SPLibrary.Data;
using TORTAVIA.NetView.UI.Controls.Behaviors.Interfaces;

namespace TORTAVIA.NetView.UI.Controls.ListView
{
    /// <summary>
    /// 显示ConfigurationService中一节配置项的列表，每个字段一列。
    /// 双击项目编辑它的值，Delete键删除选中的项目；SaveItems把列表写回同一节。
    /// 派生类实现IEditListView时，在编辑、删除和双击后得到通知。
    /// </summary>
    public class ListView : System.Windows.Forms.ListView
    {
        /// <summary>
        /// Name of the last section loaded successfully; it stays null until then, which makes
        /// SaveItems return false.
        /// </summary>
        private string m_Section;

        public ListView()
        {
            this.View = View.Details;
            this.FullRowSelect = true;
            this.HideSelection = false;
            // One column per Key in enum order, so func_title is column 0 and func_value is column
            // 1; SetAlarmDelayItmes and the double-click edit use (int)key as the column or
            // subitem index and rely on this order.
            foreach (Key key in Enum.GetValues(typeof(Key)))
            {
                this.Columns.Add(key.ToString(), key == Key.func_title ? "名称" : "值", 200);
            }
        }

        /// <summary>
        /// 载入一节的所有配置项；读取失败时返回false。
        /// </summary>
        public bool LoadItems(string section)
        {
            try
            {
                IList<ConfigurationItem> items = ConfigurationService.LoadItems(section);
                // Assigned only after the read succeeds, so a failed load keeps the previous
                // section as the save target.
                m_Section = section;
                this.BeginUpdate();
                this.Items.Clear();
                foreach (ConfigurationItem configurationItem in items)
                {
                    ListViewItem item = new ListViewItem(configurationItem[Key.func_title]);
                    item.SubItems.Add(configurationItem[Key.func_value]);
                    item.Tag = configurationItem;
                    this.Items.Add(item);
                }
                this.EndUpdate();
                return true;
            }
            catch (Exception e)
            {
                LoggingService.Error(e);
                return false;
            }
        }

        /// <summary>
        /// 把列表中的配置项写回载入时的那一节；没有载入过或写入失败时返回false。
        /// </summary>
        public bool SaveItems()
        {
            if (m_Section == null)
            {
                return false;
            }
            try
            {
                List<ConfigurationItem> items = new List<ConfigurationItem>();
                foreach (ListViewItem item in this.Items)
                {
                    // Tags are the same ConfigurationItem objects that double-click edits in
                    // place, so the saved values include those edits; deleted rows are simply
                    // absent.
                    items.Add((ConfigurationItem)item.Tag);
                }
                ConfigurationService.SaveItems(m_Section, items);
                return true;
            }
            catch (Exception e)
            {
                LoggingService.Error(e);
                return false;
            }
        }

        /// <summary>
        /// 设置某个字段所在列的标题。
        /// </summary>
        public void SetAlarmDelayItmes(string text, Key key)
        {
            this.Columns[(int)key].Text = text;
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            ListViewItem item = this.GetItemAt(e.X, e.Y);
            if (item == null)
            {
                return;
            }
            // Only a subclass that implements the interface is notified; a plain ListView skips
            // every callback.
            IEditListView editListView = this as IEditListView;
            if (editListView != null)
            {
                editListView.MouseDoubleClick(this, new ListViewEventArgs(item));
            }
            ConfigurationItem configurationItem = (ConfigurationItem)item.Tag;
            string value = MessageService.ShowInputBox(item.Text, configurationItem[Key.func_title], configurationItem[Key.func_value]);
            // A null result from the input box leaves the item unchanged and raises no EditItem.
            if (value != null)
            {
                configurationItem[Key.func_value] = value;
                // Subitem 0 is the item text, so (int)Key.func_value, which is 1, addresses the
                // value column.
                item.SubItems[(int)Key.func_value].Text = value;
                if (editListView != null)
                {
                    editListView.EditItem(this, new ListViewEventArgs(item));
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode != Keys.Delete)
            {
                return;
            }
            IEditListView editListView = this as IEditListView;
            // The selected rows are copied first, because removing an item changes SelectedItems
            // while it is being enumerated.
            List<ListViewItem> selected = new List<ListViewItem>();
            foreach (ListViewItem item in this.SelectedItems)
            {
                selected.Add(item);
            }
            foreach (ListViewItem item in selected)
            {
                this.Items.Remove(item);
                if (editListView != null)
                {
                    editListView.RemoveItem(this, new ListViewEventArgs(item));
                }
            }
        }
    }
}
