/*
 * Builds the system log search view, the dialog that chooses which logs the server records, and
 * the menu command that opens the view. The view puts the selected type node, the time range and
 * the user name into LogConditions. It sends that protocol through DataService.Proxy and fills the
 * list from the named reply table, mapping type codes back to tree node text. The dialog loads
 * LogRegisterCollection into a checkbox tree, copies the checks back only on OK, then saves.
 * AddLabel and InitPicker are shared with the statistics report view for the same toolbar layout.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Proxy;

namespace SearchAddIns.LogSearch
{
    /// <summary>
    /// 系统日志查询：左边是日志类型树（EnumTypeDatasource.InitTree，110061），上面是时间段和用户名，
    /// 查询用 LogConditions（55019 SYSTEM_LOG_QUERY，应答表 SYSTEM_LOG_QUERY_RES）；
    /// “记录设置”修改服务器记录哪些日志（LogRegisterCollection，100221/100223）。
    /// </summary>
    [LogoutClosed]
    public class LogSearchViewContent : AbstractViewContent
    {
        public const string ResultTable = "SYSTEM_LOG_QUERY_RES";
        /// <summary>
        /// The same format drives both the pickers' display and the time strings sent to the
        /// server.
        /// </summary>
        private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        private SplitContainer m_Split = new SplitContainer();
        private TreeView tvType = new TreeView();
        private DateTimePicker dtBegin = new DateTimePicker();
        private DateTimePicker dtEnd = new DateTimePicker();
        private TextBox txtUser = new TextBox();
        private Button btnSearch = new Button();
        private Button btnRegister = new Button();
        private ListView lvLog = new ListView();

        public LogSearchViewContent()
        {
            TitleName = "日志查询";
            m_Split.Dock = DockStyle.Fill;
            m_Split.SplitterDistance = 200;
            tvType.Dock = DockStyle.Fill;
            tvType.HideSelection = false;
            m_Split.Panel1.Controls.Add(tvType);

            Panel top = new Panel();
            top.Dock = DockStyle.Top;
            top.Height = 34;
            AddLabel(top, "开始时间:", 4);
            InitPicker(top, dtBegin, 64);
            // The default range runs from midnight seven days ago to the last second of today,
            // 23:59:59, because Today is midnight and adding one day minus one second lands there.
            dtBegin.Value = DateTime.Today.AddDays(-7);
            AddLabel(top, "结束时间:", 222);
            InitPicker(top, dtEnd, 282);
            dtEnd.Value = DateTime.Today.AddDays(1).AddSeconds(-1);
            AddLabel(top, "用户:", 440);
            txtUser.Location = new Point(476, 6);
            txtUser.Width = 90;
            top.Controls.Add(txtUser);
            btnSearch.Text = "查询";
            btnSearch.Location = new Point(574, 5);
            btnSearch.Click += delegate { Search(); };
            top.Controls.Add(btnSearch);
            btnRegister.Text = "记录设置";
            btnRegister.Location = new Point(655, 5);
            btnRegister.Click += delegate { new LogRegisterForm().ShowDialog(); };
            top.Controls.Add(btnRegister);

            lvLog.Dock = DockStyle.Fill;
            lvLog.View = View.Details;
            lvLog.FullRowSelect = true;
            lvLog.GridLines = true;
            lvLog.Columns.Add("时间", 130);
            lvLog.Columns.Add("用户", 90);
            lvLog.Columns.Add("类型", 120);
            lvLog.Columns.Add("内容", 260);
            lvLog.Columns.Add("客户端", 100);
            m_Split.Panel2.Controls.Add(lvLog);
            // The Fill list is added before the Top panel so the panel claims its strip first and
            // the list takes only the rest. In the opposite order the list would run under the
            // panel.
            m_Split.Panel2.Controls.Add(top);

            // The tree is filled before a node is selected. With an empty tree nothing is
            // selected, and Search then sends group type "0".
            EnumTypeDatasource.InitTree(tvType);
            if (tvType.Nodes.Count > 0)
            {
                tvType.SelectedNode = tvType.Nodes[0];
            }
        }

        public override Control Control
        {
            get { return m_Split; }
        }

        /// <summary>
        /// Labels are placed at y 10, pickers at y 6 and buttons at y 5 in a 34-pixel panel;
        /// callers choose only the x offset.
        /// </summary>
        internal static void AddLabel(Panel panel, string text, int x)
        {
            Label label = new Label();
            label.Text = text;
            label.AutoSize = true;
            label.Location = new Point(x, 10);
            panel.Controls.Add(label);
        }

        internal static void InitPicker(Panel panel, DateTimePicker picker, int x)
        {
            picker.Format = DateTimePickerFormat.Custom;
            picker.CustomFormat = TimeFormat;
            picker.Location = new Point(x, 6);
            picker.Width = 150;
            panel.Controls.Add(picker);
        }

        /// <summary>
        /// 按选中的日志类型（根节点为全部类型）、时间段和用户名查询
        /// </summary>
        public void Search()
        {
            // Equal times pass. Only a start strictly after the end is rejected, before anything
            // is sent.
            if (dtBegin.Value > dtEnd.Value)
            {
                MessageService.ShowMessage("开始时间不能晚于结束时间");
                return;
            }
            // No selection, or a node without a Tag, sends "0"; otherwise the node's Tag text is
            // the group code. The subtype is always sent as "0".
            string groupType = tvType.SelectedNode == null || tvType.SelectedNode.Tag == null ? "0" : tvType.SelectedNode.Tag.ToString();
            LogConditions conditions = new LogConditions();
            conditions.Add("begin_time", dtBegin.Value.ToString(TimeFormat));
            conditions.Add("end_time", dtEnd.Value.ToString(TimeFormat));
            conditions.Add("group_type", groupType);
            conditions.Add("sub_type", "0");
            conditions.Add("user_name", txtUser.Text.Trim());
            // Old rows are cleared before the request, so a failed or empty query leaves the list
            // empty.
            lvLog.Items.Clear();
            DataSet set;
            try
            {
                // Failures are logged and shown, and the search ends there.
                set = DataService.Proxy.ProcessToDataSet(conditions.Protocol);
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
                MessageService.ShowError(ex.Message);
                return;
            }
            // A reply without the named table leaves the list empty and shows no message.
            DataTable table = set == null ? null : set.Tables[ResultTable];
            if (table == null)
            {
                return;
            }
            lvLog.BeginUpdate();
            foreach (DataRow row in table.Rows)
            {
                ListViewItem item = new ListViewItem(row["log_time"].ToString());
                item.SubItems.Add(row["user_name"].ToString());
                item.SubItems.Add(TypeName(row["group_type"].ToString()));
                item.SubItems.Add(row["content"].ToString());
                item.SubItems.Add(row["client_ip"].ToString());
                lvLog.Items.Add(item);
            }
            lvLog.EndUpdate();
        }

        private string TypeName(string groupType)
        {
            // Only the second tree level is searched, so a code that matches only a root node's
            // Tag isn't translated. An unmatched code is shown as the raw code string.
            foreach (TreeNode root in tvType.Nodes)
            {
                foreach (TreeNode node in root.Nodes)
                {
                    if (node.Tag != null && node.Tag.ToString() == groupType)
                    {
                        return node.Text;
                    }
                }
            }
            return groupType;
        }
    }

    /// <summary>
    /// 服务器记录哪些日志：勾选的子类型被记录，确定后保存到服务器
    /// </summary>
    internal class LogRegisterForm : Form
    {
        /// <summary>
        /// Loaded once in the constructor. Tree nodes point at its groups and subtypes through
        /// their Tags, so ok_Click writes straight into it.
        /// </summary>
        private LogRegisterCollection m_Registers;
        private TreeView tvRegister = new TreeView();

        public LogRegisterForm()
        {
            this.Text = "日志记录设置";
            this.ClientSize = new Size(320, 420);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            tvRegister.CheckBoxes = true;
            tvRegister.Location = new Point(8, 8);
            tvRegister.Size = new Size(304, 366);
            tvRegister.AfterCheck += new TreeViewEventHandler(tvRegister_AfterCheck);
            Button ok = new Button();
            ok.Text = "确定";
            ok.Location = new Point(156, 384);
            ok.Click += new EventHandler(ok_Click);
            Button cancel = new Button();
            cancel.Text = "取消";
            cancel.Location = new Point(237, 384);
            // Cancel only closes the dialog. Checks are copied into m_Registers only in ok_Click,
            // so after Cancel nothing changes and nothing is saved.
            cancel.DialogResult = DialogResult.Cancel;
            this.Controls.AddRange(new Control[] { tvRegister, ok, cancel });
            this.AcceptButton = ok;
            this.CancelButton = cancel;

            m_Registers = new LogRegisterCollection();
            // Each group becomes a top-level node and each subtype a checked or unchecked child,
            // matching the two levels that ok_Click walks.
            foreach (LogRegisterGroup group in m_Registers)
            {
                TreeNode groupNode = tvRegister.Nodes.Add(group.Name);
                groupNode.Tag = group;
                foreach (LogRegister register in group.LogRegisterList)
                {
                    TreeNode node = groupNode.Nodes.Add(register.Name);
                    node.Tag = register;
                    node.Checked = register.IsCheck;
                }
            }
            tvRegister.ExpandAll();
        }

        void tvRegister_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // 勾选类型时同时勾选它的全部子类型
            if (e.Action != TreeViewAction.Unknown && e.Node.Tag is LogRegisterGroup)
            {
                foreach (TreeNode node in e.Node.Nodes)
                {
                    node.Checked = e.Node.Checked;
                }
            }
        }

        void ok_Click(object sender, EventArgs e)
        {
            // Only child nodes are copied; the group nodes' own checks are not stored.
            foreach (TreeNode groupNode in tvRegister.Nodes)
            {
                foreach (TreeNode node in groupNode.Nodes)
                {
                    (node.Tag as LogRegister).IsCheck = node.Checked;
                }
            }
            // Save runs before the dialog closes, so an exception from Save leaves the click
            // before DialogResult is set.
            m_Registers.Save();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }

    /// <summary>
    /// 打开日志查询视图；已打开时切换到它
    /// </summary>
    class LogSearchCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            // An open log view is brought to the front instead of a second one being opened.
            foreach (IViewContent item in WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                if (item is LogSearchViewContent)
                {
                    item.WorkbenchWindow.SelectWindow();
                    return;
                }
            }
            WorkbenchSingleton.Workbench.ShowView(new LogSearchViewContent());
        }
    }
}
