/*
 * Wraps the classical device tree control as explorer view content. It re-raises the control's
 * select and action events with itself as sender, selects tree nodes by item, and refills the tree
 * when run. Dispose unhooks the forwarding handlers before disposing the control.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Utility;

namespace SixteenVideo
{
    /// <summary>
    /// 视频视图浏览器中的经典风格设备树
    /// </summary>
    public class ClassicalStyleExplorerContent : IExplorerViewContent
    {
        private readonly ClassicalStyleExplorerControl m_Control = new ClassicalStyleExplorerControl();
        private object m_Owner;

        public ClassicalStyleExplorerContent()
        {
            // The handlers added here are removed in Dispose through equal delegates for the same
            // methods.
            m_Control.ItemSelected += new EventHandler<IDNameEventArgs>(m_Control_ItemSelected);
            m_Control.ItemDoAction += new EventHandler<IDNameEventArgs>(m_Control_ItemDoAction);
        }

        void m_Control_ItemSelected(object sender, IDNameEventArgs e)
        {
            if (ItemSelected != null) ItemSelected(this, e);
        }

        void m_Control_ItemDoAction(object sender, IDNameEventArgs e)
        {
            if (ItemDoAction != null) ItemDoAction(this, e);
        }

        #region IExplorerViewContent 成员
        public Control Control
        {
            get { return m_Control; }
        }

        public string TitleName
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.DeviceRelation.Classical"); }
        }

        public void SelectItem(IIDName item)
        {
            if (item == null) return;
            // The node is found by its Tag; if the item is not in the tree, the selection stays as
            // it is.
            TreeNode node = TreeViewHelper.GetNodeByTag(m_Control.treeView1, item);
            if (node != null)
            {
                m_Control.treeView1.SelectedNode = node;
            }
        }

        public event EventHandler<IDNameEventArgs> ItemSelected;

        public event EventHandler<IDNameEventArgs> ItemDoAction;

        public IIDName TagConvertToItem(object tag)
        {
            // Tags that are not IIDName, including null, give null.
            return tag as IIDName;
        }
        #endregion

        #region ICommand 成员
        public object Owner
        {
            get { return m_Owner; }
            set
            {
                m_Owner = value;
                // Raised on every set, even when the value does not change.
                if (OwnerChanged != null) OwnerChanged(this, EventArgs.Empty);
            }
        }

        public void Run()
        {
            // Rebuilds the whole tree from the root office, dropping the current selection and the
            // expanded state.
            m_Control.FillTree();
        }

        public event EventHandler OwnerChanged;
        #endregion

        public void Dispose()
        {
            m_Control.ItemSelected -= new EventHandler<IDNameEventArgs>(m_Control_ItemSelected);
            m_Control.ItemDoAction -= new EventHandler<IDNameEventArgs>(m_Control_ItemDoAction);
            m_Control.Dispose();
        }
    }
}
