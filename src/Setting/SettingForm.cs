/*
 * Builds a settings dialog whose tree lists the pages from SettingModule under two group nodes,
 * with each leaf's Tag holding its ISetting. Selecting a leaf initializes that page once and hosts
 * its Control in the right-hand panel. OK walks every leaf and saves only pages that were
 * initialized. It stops at the first page that fails to save and reselects that node, so the
 * dialog stays open on it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;

namespace Setting
{
    /// <summary>
    /// 设置对话框：左边列出 SettingModule 收集的常规和高级设置页，选中一页时初始化该页
    /// （只在第一次）并显示它的控件；确定时保存所有已初始化的页，有一页保存失败时切到该页，
    /// 对话框不关闭。
    /// </summary>
    class SettingForm : Form
    {
        private SettingModule m_SettingModule;
        private TreeView tvPages = new TreeView();
        private Label lblTitle = new Label();
        private Panel pnlPage = new Panel();
        private Button btnOK = new Button();
        private Button btnCancel = new Button();

        public SettingForm()
        {
            InitializeComponent();
            m_SettingModule = new SettingModule();
            AddPages("常规设置", m_SettingModule.ListNormarl);
            AddPages("高级设置", m_SettingModule.ListAdvance);
            tvPages.ExpandAll();
            // Selecting the first leaf raises AfterSelect, which shows that page when the dialog
            // opens. If both lists are empty, nothing is selected and the panel stays blank.
            foreach (TreeNode root in tvPages.Nodes)
            {
                if (root.Nodes.Count > 0)
                {
                    tvPages.SelectedNode = root.Nodes[0];
                    break;
                }
            }
        }

        private void InitializeComponent()
        {
            this.Text = "系统设置";
            this.ClientSize = new Size(700, 480);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;

            tvPages.Location = new Point(8, 8);
            tvPages.Size = new Size(180, 426);
            tvPages.HideSelection = false;
            tvPages.FullRowSelect = true;
            tvPages.AfterSelect += new TreeViewEventHandler(tvPages_AfterSelect);

            lblTitle.Location = new Point(196, 8);
            lblTitle.Size = new Size(496, 24);
            lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            lblTitle.Font = new Font(this.Font, FontStyle.Bold);
            lblTitle.BorderStyle = BorderStyle.Fixed3D;

            pnlPage.Location = new Point(196, 36);
            pnlPage.Size = new Size(496, 398);
            pnlPage.BackColor = Color.White;
            pnlPage.BorderStyle = BorderStyle.FixedSingle;
            pnlPage.AutoScroll = true;

            btnOK.Text = "确定";
            btnOK.Location = new Point(536, 444);
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel.Text = "取消";
            btnCancel.Location = new Point(617, 444);
            btnCancel.DialogResult = DialogResult.Cancel;

            this.Controls.AddRange(new Control[] { tvPages, lblTitle, pnlPage, btnOK, btnCancel });
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
        }

        private void AddPages(string text, IList<ISetting> pages)
        {
            // An empty list adds no group node, so the tree never shows a group without pages.
            if (pages.Count == 0)
            {
                return;
            }
            TreeNode root = tvPages.Nodes.Add(text);
            foreach (ISetting page in pages)
            {
                TreeNode node = root.Nodes.Add(page.Title);
                node.Tag = page;
            }
        }

        /// <summary>
        /// 显示一页，第一次显示时先初始化它（载入当前的设置值）
        /// </summary>
        private void ShowPage(ISetting page)
        {
            lblTitle.Text = page.Title;
            // The panel is cleared before initialization, so a page whose InitControl throws
            // leaves only its title and an empty panel.
            pnlPage.Controls.Clear();
            try
            {
                // Inited prevents a second InitControl, so going back to a page keeps the values
                // already edited on it.
                if (!page.Inited)
                {
                    page.InitControl();
                }
                pnlPage.Controls.Add(page.Control);
            }
            catch (Exception ex)
            {
                LoggingService.Error("设置页[" + page.Title + "]加载失败", ex);
                MessageService.ShowError(ex.Message);
            }
        }

        void tvPages_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ISetting page = e.Node.Tag as ISetting;
            if (page != null)
            {
                ShowPage(page);
            }
            else
            {
                // Group nodes have no Tag, so selecting one shows the group text and an empty
                // panel.
                lblTitle.Text = e.Node.Text;
                pnlPage.Controls.Clear();
            }
        }

        void btnOK_Click(object sender, EventArgs e)
        {
            foreach (TreeNode root in tvPages.Nodes)
            {
                foreach (TreeNode node in root.Nodes)
                {
                    ISetting page = node.Tag as ISetting;
                    // Pages that were never opened are skipped, so their settings are not written
                    // back.
                    if (page == null || !page.Inited)
                    {
                        continue;
                    }
                    bool saved;
                    try
                    {
                        // An exception is handled exactly like a false return: it is logged,
                        // shown, and stops the save.
                        saved = page.SetInformation();
                    }
                    catch (Exception ex)
                    {
                        LoggingService.Error("设置页[" + page.Title + "]保存失败", ex);
                        MessageService.ShowError(ex.Message);
                        saved = false;
                    }
                    if (!saved)
                    {
                        // Reselecting the failed node shows that page through AfterSelect. Pages
                        // before it in the tree have already been saved, and pages after it are
                        // not attempted.
                        tvPages.SelectedNode = node;
                        return;
                    }
                }
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
