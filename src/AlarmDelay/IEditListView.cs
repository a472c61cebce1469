/*
 * Defines the event data for one row of the configuration list, and the interface through which
 * that list notifies a subclass about double-clicks, edits and removals.
 */
using System;
using System.Windows.Forms;
using TORTAVIA.NetView.SPLibrary.Data;

namespace TORTAVIA.NetView.UI.Controls
{
    /// <summary>
    /// 配置列表中一个项目的事件参数。
    /// </summary>
    public class ListViewEventArgs : EventArgs
    {
        private ListViewItem m_Item;

        public ListViewEventArgs(ListViewItem item)
        {
            m_Item = item;
        }

        public ListViewItem Item
        {
            get { return m_Item; }
        }

        /// <summary>
        /// 项目对应的配置项。
        /// </summary>
        public ConfigurationItem ConfigurationItem
        {
            // Null when the row's Tag is not a ConfigurationItem.
            get { return m_Item.Tag as ConfigurationItem; }
        }
    }
}

namespace TORTAVIA.NetView.UI.Controls.Behaviors.Interfaces
{
    using TORTAVIA.NetView.UI.Controls;

    /// <summary>
    /// 可编辑的配置列表：列表在项目被编辑、删除或双击后通知实现者。
    /// </summary>
    public interface IEditListView
    {
        /// <summary>
        /// Called after a confirmed edit is stored; MouseDoubleClick comes before the input box,
        /// RemoveItem after the row is removed.
        /// </summary>
        void EditItem(object sender, ListViewEventArgs e);

        void RemoveItem(object sender, ListViewEventArgs e);

        void MouseDoubleClick(object sender, ListViewEventArgs e);
    }
}
