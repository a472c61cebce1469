/*
 * Shows every patrol group as a child of one root node and keeps the tree in step with the
 * PatrolManager passed to the constructor. Groups are listed from PatrolGroups and then updated
 * through the manager's events: nodes are added, removed and rebuilt, and renamed when a group's
 * PropertyChanged fires. Node icons switch between idle and running as patrols start and stop.
 * Toolbars and the context menu come from add-in tree paths, and their state is refreshed on
 * selection, on patrol events and by a 100 ms timer. Public methods wrap manager calls in dialogs
 * and error messages.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.UI;
using TORTAVIA.NetView.Utility;
using System.Xml.Serialization;
namespace PatrolConfig
{
    public class TreeViewControl : AbstractTreeViewControl, ITreeExplorer, IDisposable
    {
        /// <summary>
        /// Unhooks the static LanguageChanged event before base disposal so the resource service
        /// stops holding this control. Removing a freshly built delegate works because delegates to
        /// the same method on the same target compare equal.
        /// </summary>
        public void Dispose()
        {
            ICSharpCode.Core.ResourceService.LanguageChanged -= new EventHandler(ResourceService_LanguageChanged);
            base.Dispose();
        }
        /// <summary>
        /// Set once in the constructor, which also subscribes to its patrol and load events.
        /// </summary>
        public PatrolManager PatrolManagerHelper;
        private ContextMenuStrip m_ContextMenuStrip;
        /// <summary>
        /// Filled once by CreateToolBars in the constructor; RefreshToolbar walks this array on
        /// every refresh.
        /// </summary>
        private ToolStrip[] Toolbars;
        /// <summary>
        /// contextmenu
        /// </summary>
        string contextMenupath = "/Zxvnms/Workbench/SixteenVideos/Extention/PatrolConfig/TreeExplorer/ContextMenu";
        /// <summary>
        /// Add-in tree paths from which MenuService and ToolbarService build the context menu and
        /// toolbars.
        /// </summary>
        string ToolbarPath = "/Zxvnms/Workbench/SixteenVideos/Extention/PatrolConfig/TreeExplorer/ToolBars";
        public TreeViewControl(PatrolManager PatrolManager)
        {
            InitializeComponent();
            PatrolManagerHelper = PatrolManager;
            // Hides every ToolStrip present at this point, including any from the base control.
            // The toolbars built later by CreateToolBars are added after this loop, so they stay
            // visible.
            foreach (Control ctrl in base.Controls)
                if (ctrl is ToolStrip)
                    ctrl.Visible = false;
            this.statusStrip1.Visible = false;
            treeView.Nodes.Add(new TreeNode(ResourceStrings.PatrolRoot));
            treeView.DoubleClick += new EventHandler(treeView_DoubleClick);

            //加载数据配置
            this.treeView.Nodes.Clear();
            // The root is always Nodes[0] and carries no Tag. All later code treats the direct
            // children of Nodes[0] as the group nodes.
            treeView.Nodes.Add(new TreeNode(ResourceStrings.PatrolRoot));
            // Group nodes get ImageIndex 1 here before the ImageList exists. That works because
            // the index is only an integer that resolves once the list is assigned below.
            RefreshTreeView();
            ImageList imageList_a = new ImageList();
            imageList_a.Images.Clear();
            // The order of these images sets the indexes used throughout: 0 for the root, 1 for an
            // idle group and 2 for a group whose patrol is running.
            imageList_a.Images.Add(ResourceService.GetBitmap("TORTAVIA.NetView.Patrol.PatrolRoot"));
            imageList_a.Images.Add(ResourceService.GetBitmap("TORTAVIA.NetView.Patrol.Patrol"));
            imageList_a.Images.Add(ResourceService.GetBitmap("TORTAVIA.NetView.Patrol.PatrolPlay"));
            treeView.ImageList = imageList_a;
            treeView.Nodes[0].ImageIndex = 0;
            treeView.Scrollable = true;
            this.treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
            PatrolManagerHelper.StartedPatrol += new System.EventHandler(PatrolManagerHelper_StartedPatrol);
            PatrolManagerHelper.StoppedPatrol += new System.EventHandler(PatrolManagerHelper_StoppedPatrol);
            PatrolManagerHelper.Loaded += new System.EventHandler(PatrolManagerHelper_Loaded);
            PatrolManagerHelper.AddedPatrolGroup += new System.EventHandler<EditPatrolGroupArgs>(PatrolManagerHelper_AddedPatrolGroup);
            PatrolManagerHelper.RemovedPatrolGroup += new System.EventHandler<EditPatrolGroupArgs>(PatrolManagerHelper_RemovedPatrolGroup);
            ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged);

            // The menu is created with this control as owner and attached to the tree.
            // InitLanguage reattaches it after a language change.
            m_ContextMenuStrip = MenuService.CreateContextMenu(this, contextMenupath);
            treeView.ContextMenuStrip = m_ContextMenuStrip;
            this.Toolbars = CreateToolBars(ToolbarPath);
            // Every 100 ms the toolbar state is recomputed, even when no event handled here has
            // fired.
            t = new Timer();
            t.Interval = 100;
            t.Tick += new EventHandler(t_Tick);
            t.Enabled = true;
        }

        Timer t;

        private void t_Tick(object sender, EventArgs e)
        {
            RefreshToolbar();
        }

        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                // The root node has no Tag, so selecting it raises AfterSelect with a null group.
                // Exceptions thrown by subscribers are logged, and the toolbar is refreshed in any
                // case.
                PatrolGroup PatrolGroup = e.Node.Tag as PatrolGroup;
                this.OnAfterSelect(new SelectPatrolGroupEventArgs(PatrolGroup));
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
            }
            finally
            {
                RefreshToolbar();
            }
        }
        void PatrolManagerHelper_RemovedPatrolGroup(object sender, EditPatrolGroupArgs e)
        {
            // Finds the node whose Tag equals the removed group and stops at the first match.
            foreach (TreeNode node in treeView.GetAllNodes())
            {
                if (node.Tag is PatrolGroup && (node.Tag as PatrolGroup) == e.PatrolGroup)
                {
                    node.Remove();
                    break;
                }
            }

        }
        void PatrolManagerHelper_AddedPatrolGroup(object sender, EditPatrolGroupArgs e)
        {
            // The new node is subscribed for renames and placed under the root with the idle icon.
            // It becomes selected only when the tree has focus, so groups added in the background
            // do not move the user's selection.
            TreeNode node = new TreeNode(e.PatrolGroup.Name);
            e.PatrolGroup.PropertyChanged += new EventHandler(item_PropertyChanged);
            node.SelectedImageIndex = 1;
            node.ImageIndex = 1;
            node.Tag = e.PatrolGroup;
            this.treeView.Nodes[0].Nodes.Add(node);
            if (this.treeView.ContainsFocus)
            {
                this.treeView.SelectedNode = node;
                RefreshToolbar();
            }
        }

        /// <summary>
        /// 加载完成后摄刷新列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PatrolManagerHelper_Loaded(object sender, EventArgs e)
        {
            // Rebuilds the tree after the manager reloads. The root is recreated first because
            // RefreshTreeView only appends under Nodes[0].
            this.treeView.Nodes.Clear();
            treeView.Nodes.Add(new TreeNode(ResourceStrings.PatrolRoot));
            RefreshTreeView();
        }
        void PatrolManagerHelper_StoppedPatrol(object sender, System.EventArgs e)
        {
            // The sender is the IntervalPatrol that stopped, and the manager maps it back to its
            // group. Every matching node gets the idle icon 1; the started handler below sets the
            // running icon 2 instead.
            IntervalPatrol patrol = sender as IntervalPatrol;
            PatrolGroup PatrolGroup = PatrolManagerHelper.GetPatrolGroupByPatrol(patrol);
            foreach (TreeNode node in treeView.GetAllNodes())
            {
                if (node.Tag is PatrolGroup && (node.Tag as PatrolGroup) == (PatrolGroup))
                {
                    node.ImageIndex = 1;
                    node.SelectedImageIndex = 1;
                }
            }
            RefreshToolbar();

        }
        void PatrolManagerHelper_StartedPatrol(object sender, System.EventArgs e)
        {
            IntervalPatrol patrol = sender as IntervalPatrol;
            PatrolGroup PatrolGroup = PatrolManagerHelper.GetPatrolGroupByPatrol(patrol);
            foreach (TreeNode node in treeView.GetAllNodes())
            {
                if (node.Tag is PatrolGroup && (node.Tag as PatrolGroup) == (PatrolGroup))
                {
                    node.ImageIndex = 2;
                    node.SelectedImageIndex = 2;
                }
            }
            RefreshToolbar();
        }
        void ResourceService_LanguageChanged(object sender, EventArgs e)
        {
            InitLanguage();
        }

        /// <summary>
        /// Only the root's text comes from resources. Group node texts are group names and stay
        /// unchanged.
        /// </summary>
        void InitLanguage()
        {
            this.treeView.Nodes[0].Text = ResourceStrings.PatrolRoot;
            treeView.ContextMenuStrip = m_ContextMenuStrip;
        }
        void treeView_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking the root or empty space does nothing; only group nodes open the
            // property form.
            if (this.treeView.SelectedNode != null && this.treeView.SelectedNode.Tag is PatrolGroup)
                ShowPatrolPropertyForm(SelectedPatrolGroup);
        }

        /// <summary>
        /// 启动巡视任务
        /// </summary>
        /// <param name="PatrolGroup"></param>
        public void StartPatrol(PatrolGroup PatrolGroup)
        {
            // Only PatrolException is shown to the user; any other exception propagates to the
            // caller. StopPatrol below catches every exception instead.
            try
            {
                PatrolManagerHelper.StartPatrol(PatrolGroup);
            }
            catch (PatrolException ex)
            {
                MessageService.ShowError(ex.Message);
            }
        }

        public void StopPatrol(PatrolGroup PatrolGroup)
        {
            try
            {
                PatrolManagerHelper.Stoppatrol(PatrolGroup);
            }
            catch (Exception ex)
            {
                MessageService.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Returns null for a null group or for a group that has no entry in the manager's
        /// Patrolors map.
        /// </summary>
        public TORTAVIA.NetView.UI.IntervalPatrol GetPatrolByPatrolGroup(PatrolGroup PatrolGroup)
        {
            if (PatrolGroup != null)
                if (this.PatrolManagerHelper.Patrolors.ContainsKey(PatrolGroup))
                    return PatrolManagerHelper.Patrolors[PatrolGroup];

            return null;
        }

        public void ShowPatrolPropertyForm(PatrolGroup PatrolGroup)
        {
            // The form receives the group. On OK the manager saves all patrols; on cancel nothing
            // is saved.
            if (PatrolGroup != null)
            {
                PatrolPropertyForm form = new PatrolPropertyForm();
                form.Patrol = PatrolGroup;
                if (form.ShowDialog() == DialogResult.OK)
                {
                    PatrolManagerHelper.SaveAllPatrol();
                }
            }
        }

        public void RemoveSelectedPatrol(PatrolGroup PatrolGroup)
        {
            if (PatrolGroup != null)
            {
                // After the user confirms, only the manager is asked to remove the group. The tree
                // node goes away in PatrolManagerHelper_RemovedPatrolGroup when the manager raises
                // RemovedPatrolGroup.
                if (MessageBox.Show(ResourceStrings.RemoveSelectedNode, ResourceStrings.Info, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    PatrolManagerHelper.RemovePatrolGroup(PatrolGroup);
            }
        }

        public PatrolGroup ShowAddPatrolForm()
        {
            PatrolPropertyForm form = new PatrolPropertyForm();
            form.Text = ResourceStrings.AddPatrol;
            // A null Patrol puts the form in add mode. After OK, form.Patrol is read back as the
            // new group, handed to the manager and returned; on cancel the method returns null.
            form.Patrol = null;
            if (form.ShowDialog() == DialogResult.OK)
            {
                PatrolManagerHelper.AddPatrolGroup(form.Patrol);
                return form.Patrol;
            }
            return null;
        }
        internal void UpdatetoolBar()
        {
            base.UpdateToolbar();
        }
        protected override void Init()
        {
            base.Init();
        }
        private ToolStrip[] CreateToolBars(string path)
        {
            // The strips are created with this control as owner and added to Controls. A null
            // result is passed through as is.
            ToolStrip[] toolStrips = ToolbarService.CreateToolbars(this, path);
            if (toolStrips != null)
            {
                foreach (ToolStrip ts in toolStrips)
                {
                    this.Controls.Add(ts);
                }
            }
            return toolStrips;

        }
        private void RefreshToolbar()
        {
            foreach (ToolStrip t in Toolbars)
            {
                ToolbarService.UpdateToolbar(t);
            }
        }

        void RefreshTreeView()
        {
            // The handler is removed before it is added again, so repeated rebuilds on the same
            // group objects leave only one subscription each. Nodes are appended without clearing,
            // which is why callers clear the tree first.
            foreach (PatrolGroup PatrolGroup in this.PatrolManagerHelper.PatrolGroups)
            {
                PatrolGroup.PropertyChanged -= new EventHandler(item_PropertyChanged);
                TreeNode node = new TreeNode(PatrolGroup.Name);
                node.Tag = PatrolGroup;
                node.ImageIndex = 1;
                node.SelectedImageIndex = 1;
                this.treeView.Nodes[0].Nodes.Add(node);
                PatrolGroup.PropertyChanged += new EventHandler(item_PropertyChanged);
            }
            this.treeView.ExpandAll();
            // Selecting the root raises AfterSelect with a null group, so listeners start with no
            // group selected.
            this.treeView.SelectedNode = this.treeView.Nodes[0];
        }

        /// <summary>
        /// The sender is the changed group. Only the first node tagged with it is renamed to its
        /// current Name.
        /// </summary>
        void item_PropertyChanged(object sender, EventArgs e)
        {
            foreach (TreeNode node in treeView.GetAllNodes())
            {
                if (node.Tag is PatrolGroup)
                {
                    PatrolGroup item = node.Tag as PatrolGroup;
                    if (item == (sender as PatrolGroup))
                    {
                        node.Text = (sender as PatrolGroup).Name;
                        break;
                    }
                }

            }
        }
        /// <summary>
        /// Raised on every tree selection, carrying the selected group or null when the root is
        /// chosen.
        /// </summary>
        public event EventHandler<SelectPatrolGroupEventArgs> AfterSelect;

        protected void OnAfterSelect(SelectPatrolGroupEventArgs e)
        {
            // Copying the handler to a local first means a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            EventHandler<SelectPatrolGroupEventArgs> afterSelect = this.AfterSelect;
            if (afterSelect != null)
            {
                afterSelect(this, e);
            }
        }

        public PatrolGroup SelectedPatrolGroup
        {
            get
            {
                // Returns null when nothing is selected or the root is selected.
                if (treeView.SelectedNode != null && treeView.SelectedNode.Tag is PatrolGroup)
                    return treeView.SelectedNode.Tag as PatrolGroup;
                else
                    return null;
            }

            set
            {
                // A null value, or a group not present in the tree, leaves the selection
                // unchanged. A match selects its node, which fires treeView_AfterSelect.
                if (value != null)
                {
                    if (value != null)
                    {
                        foreach (TreeNode node in treeView.GetAllNodes())
                        {
                            if (node.Tag is PatrolGroup)
                            {
                                PatrolGroup PatrolGroup = node.Tag as PatrolGroup;
                                if (PatrolGroup == value)
                                {
                                    treeView.SelectedNode = node;
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }
        #region 巡视列表上一个/下一个
        /// <summary>
        /// Moves to the previous sibling group and returns true. It returns false when the root is
        /// selected or the first group is already selected.
        /// </summary>
        public bool DoPreview()
        {
            TreeNode curTreeNode = treeView.SelectedNode;
            if (curTreeNode.Tag is PatrolGroup && curTreeNode.PrevNode != null)
            {
                treeView.SelectedNode = curTreeNode.PrevNode;

                return true;
            }
            return false;
        }
        /// <summary>
        /// Mirror of DoPreview: moves to the next sibling group and returns false at the last group
        /// or on the root.
        /// </summary>
        public bool DoNext()
        {
            TreeNode curTreeNode = treeView.SelectedNode;
            if (curTreeNode.Tag is PatrolGroup && curTreeNode.NextNode != null)
            {
                treeView.SelectedNode = curTreeNode.NextNode;

                return true;
            }
            return false;
        }
        #endregion
        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toollabelCount;
        private System.Windows.Forms.ToolStripStatusLabel toollabelCountValue;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // The language handler is removed only on explicit disposal. The timer is stopped and
            // unhooked on both paths so no Tick reaches a disposed control.
            if (disposing)
            {
                ICSharpCode.Core.ResourceService.LanguageChanged -= new EventHandler(ResourceService_LanguageChanged);
            }
            if (t != null)
            {
                t.Tick -= new EventHandler(t_Tick);
                t.Enabled = false;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toollabelCount = new System.Windows.Forms.ToolStripStatusLabel();
            this.toollabelCountValue = new System.Windows.Forms.ToolStripStatusLabel();
            this.Controls.Add(this.statusStrip1);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toollabelCount,
            this.toollabelCountValue});
            this.SuspendLayout();
            // 
            // treeView
            //  
            this.treeView.LineColor = System.Drawing.Color.Black;
            this.treeView.Size = new System.Drawing.Size(249, 415);
            // 
            // toollabelCount
            // 
            this.toollabelCount.Name = "toollabelCount";
            this.toollabelCount.Size = new System.Drawing.Size(35, 17);
            this.toollabelCount.Text = "数量:";
            // 
            // toollabelCountValue
            // 
            this.toollabelCountValue.Name = "toollabelCountValue";
            this.toollabelCountValue.Size = new System.Drawing.Size(0, 17);
            // 
            // TreeViewControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "TreeViewControl";
            this.Size = new System.Drawing.Size(249, 415);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
