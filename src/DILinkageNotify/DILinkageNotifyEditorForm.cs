/*
 * Edits the camera list of a switch-input linkage. It uses a tree list of devices with three
 * toggle columns: popup window, capture and record. Each call to Init rebuilds the tree through
 * TreeListViewOperation: it fills the device tree, adds sub-item cells, marks the cameras from the
 * linkage's CameraOperations and expands every node. Left clicks in columns 1 to 3 toggle that
 * cell. OK gathers the rows into TreeListViewOperation's shared static cameraOperationList and
 * serialises it back into CameraLinkage, while Cancel writes nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AlarmLinkage;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;

namespace DILinkageNotify
{
    /// <summary>
    /// 开关量联动的编辑窗口：设备树中列出所有摄像头，单击某一列切换该摄像头的弹出窗口、抓拍、录像。
    /// 右键菜单（插件树路径ContextMenuPath，Owner是设备树）提供全选、清除、复制、粘贴和应用到编码器、局站、所有设备。
    /// </summary>
    public class DILinkageNotifyEditorForm : LinkageNotifyEditorForm<DILinkageNotify>
    {
        /// <summary>
        /// The context menu is built only when the add-in tree contains this path; otherwise the
        /// view has no context menu.
        /// </summary>
        public const string ContextMenuPath = "/Zxvnms/AlarmLinkage/DILinkageNotify/ContextMenu";

        private TreeListView m_TreeListView = new TreeListView();
        private Button m_Ok = new Button();
        private Button m_Cancel = new Button();

        public DILinkageNotifyEditorForm()
        {
            this.Text = DILinkageNotifyString.DILinkageConfig;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(520, 440);

            m_TreeListView.Location = new Point(5, 5);
            m_TreeListView.Size = new Size(510, 395);
            m_TreeListView.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            m_TreeListView.FullRowSelect = true;
            m_TreeListView.HideSelection = false;
            // The column order is fixed: 0 is the tree, 1 popup, 2 capture and 3 record. The click
            // handler depends on these indexes.
            m_TreeListView.Columns.Add(DILinkageNotifyString.DeviceTree, 260);
            m_TreeListView.Columns.Add(DILinkageNotifyString.PopupWindow, 80, HorizontalAlignment.Center);
            m_TreeListView.Columns.Add(DILinkageNotifyString.Capture, 80, HorizontalAlignment.Center);
            m_TreeListView.Columns.Add(DILinkageNotifyString.Record, 80, HorizontalAlignment.Center);
            m_TreeListView.MouseClick += new MouseEventHandler(TreeListView_MouseClick);
            if (AddInTree.ExistsTreeNode(ContextMenuPath))
            {
                // The tree list view is passed as the menu's owner, so the menu commands act on
                // it.
                m_TreeListView.ContextMenuStrip = MenuService.CreateContextMenu(m_TreeListView, ContextMenuPath);
            }

            m_Ok.Text = DILinkageNotifyString.Ok;
            m_Ok.Location = new Point(350, 408);
            m_Ok.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            m_Ok.Click += new EventHandler(Ok_Click);
            m_Cancel.Text = DILinkageNotifyString.Cancel;
            m_Cancel.Location = new Point(435, 408);
            m_Cancel.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            m_Cancel.DialogResult = DialogResult.Cancel;
            this.Controls.AddRange(new Control[] { m_TreeListView, m_Ok, m_Cancel });
            this.AcceptButton = m_Ok;
            this.CancelButton = m_Cancel;
        }

        /// <summary>
        /// 单击弹出窗口、抓拍或录像列时切换该行的联动。
        /// </summary>
        private void TreeListView_MouseClick(object sender, MouseEventArgs e)
        {
            TreeListViewItem item = m_TreeListView.GetItemAt(e.X, e.Y) as TreeListViewItem;
            // Only left clicks on a row are handled here; right clicks go to the context menu.
            if (item == null || e.Button != MouseButtons.Left)
            {
                return;
            }
            // Finds the clicked column by adding up column widths from the left. For example, with
            // widths 260, 80, 80 and 80, x=300 is past 260 but below 340, so it hits column 1
            // (popup). A click beyond the total width ends the loop and does nothing.
            int right = 0;
            for (int column = 0; column < m_TreeListView.Columns.Count; column++)
            {
                right += m_TreeListView.Columns[column].Width;
                if (e.X < right)
                {
                    // A click in column 0 only selects the row.
                    if (column >= 1 && column <= 3)
                    {
                        TreeListViewOperation.ChangeLinkageBehavior(item, column);
                    }
                    return;
                }
            }
        }

        #region ILinkageNotifyEditor 成员

        public override void Init(ILinkageNotify bi)
        {
            m_Notify = bi as DILinkageNotify;
            // The tree is cleared first so that a repeated Init does not add the rows twice.
            m_TreeListView.Items.Clear();
            TreeListViewOperation.FillDeviceTree(m_TreeListView);
            // Sub-item cells must exist before DisplayLinkage can mark them.
            TreeListViewOperation.AddListViewSubItems(m_TreeListView.Items);
            if (m_Notify != null)
            {
                // When m_Notify is null, the tree is shown with nothing marked.
                TreeListViewOperation.DisplayLinkage(m_TreeListView.Items, m_Notify.CameraOperations);
            }
            foreach (TreeListViewItem item in m_TreeListView.Items)
            {
                item.ExpandAll();
            }
        }

        #endregion

        /// <summary>
        /// 读出设备树中勾选了弹出窗口的摄像头，保存到联动对象中。
        /// </summary>
        private void Ok_Click(object sender, EventArgs e)
        {
            if (m_Notify != null)
            {
                // The list is static and shared, so it is cleared first; otherwise entries from an
                // earlier save would be written again.
                TreeListViewOperation.cameraOperationList.Clear();
                TreeListViewOperation.ReadLinkage(m_TreeListView.Items);
                m_Notify.CameraLinkage = XMLOperation.ConvertLinkageToString(TreeListViewOperation.cameraOperationList);
            }
            // The result is OK even when m_Notify is null and nothing was saved.
            this.DialogResult = DialogResult.OK;
        }
    }
}
