/*
 * Shows a small window that is filled by one tree view; callers add each enterprise name as a
 * top-level node with AddTreeNode, and the window title comes from a resource string.
 */
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 列出设备所属企业名称的窗口。
    /// </summary>
    public class EnterpriseAdmins : Form
    {
        private TreeView treeView;

        public EnterpriseAdmins()
        {
            this.treeView = new TreeView();
            this.treeView.Dock = DockStyle.Fill;
            // Only top-level nodes are ever added here, so hiding root lines makes the tree read
            // as a plain list.
            this.treeView.ShowRootLines = false;
            this.Controls.Add(this.treeView);
            this.ClientSize = new Size(260, 300);
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
            this.MinimizeBox = false;
            this.Text = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Enterprise.Name");
        }

        public void AddTreeNode(string name)
        {
            this.treeView.Nodes.Add(name);
        }
    }
}
