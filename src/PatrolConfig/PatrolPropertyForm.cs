/*
 * A dialog that creates or edits a patrol group. On the left is a tree of offices, cameras and
 * presets. In the middle is an ordered list of patrol nodes. On the right are a layout combo box
 * and a panel whose view windows pick where the group plays. Setting Patrol loads a group into the
 * controls. OK checks the name and the interval, then rebuilds the group's nodes, play windows and
 * layout from the controls, so the caller reads Patrol after the dialog returns OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.UI;

namespace PatrolConfig
{
    /// <summary>
    /// 轮巡组属性：名称、间隔（秒）、巡视节点（摄像机和预置位）、布局和播放窗口。
    /// Patrol 为 null 时新建轮巡组，确定后 Patrol 为新建的组；否则编辑 Patrol，确定时写回。
    /// </summary>
    public class PatrolPropertyForm : Form
    {
        private PatrolGroup m_Patrol;

        private Label lblName = new Label();
        private TextBox txtName = new TextBox();
        private Label lblInterval = new Label();
        private NumericUpDown numInterval = new NumericUpDown();
        private Label lblCameras = new Label();
        private TreeView tvCameras = new TreeView();
        private Button btnAdd = new Button();
        private Button btnRemove = new Button();
        private Button btnUp = new Button();
        private Button btnDown = new Button();
        private Label lblNodes = new Label();
        private ListView lvNodes = new ListView();
        private Label lblLayout = new Label();
        private ComboBox cbLayout = new ComboBox();
        private LayoutPanel layoutPanel = new LayoutPanel();
        private Button btnOK = new Button();
        private Button btnCancel = new Button();

        public PatrolPropertyForm()
        {
            InitializeComponent();
            // Builds the whole tree of offices from the root and expands it.
            FillCameras(tvCameras.Nodes, ModuleManager.Instance.RootOffice);
            tvCameras.ExpandAll();
            foreach (LayoutEngine layout in LayoutServices.NormalLayouts)
            {
                cbLayout.Items.Add(new LayoutItem(layout));
            }
            if (cbLayout.Items.Count > 0)
            {
                // The last layout is the default. The selection handler is already wired in
                // InitializeComponent, so setting the index here also gives the panel a layout
                // before any group is shown.
                cbLayout.SelectedIndex = cbLayout.Items.Count - 1;
            }
        }

        /// <summary>
        /// 编辑的轮巡组；设置时把组的内容（必要时先从配置文件读出巡视节点）填入界面
        /// </summary>
        public PatrolGroup Patrol
        {
            get { return m_Patrol; }
            set
            {
                m_Patrol = value;
                if (m_Patrol != null)
                {
                    // A group in the UnKnow state first has its patrol nodes read from the
                    // configuration file, so ShowPatrol sees them.
                    if (m_Patrol.State == State.UnKnow)
                    {
                        new DataManager().ReadPatrolGroup(m_Patrol);
                    }
                    ShowPatrol();
                }
            }
        }

        #region 界面
        /// <summary>
        /// Builds the controls and wires them. Double-clicking a tree node and pressing "&gt;" both
        /// call AddSelectedCamera, and "↑" and "↓" move the single selected row by one.
        /// </summary>
        private void InitializeComponent()
        {
            this.Text = ResourceService.GetString("TORTAVIA.NetView.Caption.VideoPatrol");
            this.ClientSize = new Size(760, 470);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;

            lblName.Text = "名称:";
            lblName.AutoSize = true;
            lblName.Location = new Point(8, 12);
            txtName.Location = new Point(60, 8);
            txtName.Width = 200;
            lblInterval.Text = "间隔(秒):";
            lblInterval.AutoSize = true;
            lblInterval.Location = new Point(280, 12);
            numInterval.Location = new Point(350, 8);
            numInterval.Minimum = 0;
            numInterval.Maximum = 86400;
            numInterval.Value = 15;

            lblCameras.Text = "摄像机:";
            lblCameras.AutoSize = true;
            lblCameras.Location = new Point(8, 40);
            tvCameras.Location = new Point(8, 58);
            tvCameras.Size = new Size(220, 360);
            tvCameras.HideSelection = false;
            tvCameras.NodeMouseDoubleClick += delegate { AddSelectedCamera(); };

            btnAdd.Text = ">";
            btnAdd.Size = new Size(40, 24);
            btnAdd.Location = new Point(234, 150);
            btnAdd.Click += delegate { AddSelectedCamera(); };
            btnRemove.Text = "<";
            btnRemove.Size = new Size(40, 24);
            btnRemove.Location = new Point(234, 180);
            btnRemove.Click += delegate { RemoveSelectedNodes(); };
            btnUp.Text = "↑";
            btnUp.Size = new Size(40, 24);
            btnUp.Location = new Point(234, 230);
            btnUp.Click += delegate { MoveSelectedNode(-1); };
            btnDown.Text = "↓";
            btnDown.Size = new Size(40, 24);
            btnDown.Location = new Point(234, 260);
            btnDown.Click += delegate { MoveSelectedNode(1); };

            lblNodes.Text = "巡视节点:";
            lblNodes.AutoSize = true;
            lblNodes.Location = new Point(280, 40);
            lvNodes.Location = new Point(280, 58);
            lvNodes.Size = new Size(220, 360);
            lvNodes.View = View.Details;
            lvNodes.FullRowSelect = true;
            lvNodes.HideSelection = false;
            lvNodes.Columns.Add("摄像机", 120);
            lvNodes.Columns.Add("预置位", 90);

            lblLayout.Text = "布局和播放窗口:";
            lblLayout.AutoSize = true;
            lblLayout.Location = new Point(510, 12);
            cbLayout.DropDownStyle = ComboBoxStyle.DropDownList;
            cbLayout.Location = new Point(510, 32);
            cbLayout.Width = 240;
            cbLayout.SelectedIndexChanged += new EventHandler(cbLayout_SelectedIndexChanged);
            layoutPanel.Location = new Point(510, 58);
            layoutPanel.Size = new Size(240, 240);
            layoutPanel.BorderStyle = BorderStyle.FixedSingle;

            btnOK.Text = "确定";
            btnOK.Location = new Point(594, 432);
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel.Text = "取消";
            btnCancel.Location = new Point(675, 432);
            btnCancel.DialogResult = DialogResult.Cancel;

            this.Controls.AddRange(new Control[] { lblName, txtName, lblInterval, numInterval, lblCameras, tvCameras,
                btnAdd, btnRemove, btnUp, btnDown, lblNodes, lvNodes, lblLayout, cbLayout, layoutPanel, btnOK, btnCancel });
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
        }

        /// <summary>
        /// 局站下列出摄像机，摄像机下列出它的预置位
        /// </summary>
        private void FillCameras(TreeNodeCollection nodes, Office office)
        {
            // A null office ends the recursion.
            if (office == null)
            {
                return;
            }
            TreeNode officeNode = nodes.Add(office.Name);
            officeNode.Tag = office;
            foreach (SubItem item in office.Items)
            {
                if (item is Office)
                {
                    // Skips an office that lists itself, so the recursion cannot loop on it.
                    if (item != office)
                    {
                        FillCameras(officeNode.Nodes, item as Office);
                    }
                }
                else if (item is CameraDevice)
                {
                    CameraDevice camera = item as CameraDevice;
                    TreeNode cameraNode = officeNode.Nodes.Add(camera.Name);
                    cameraNode.Tag = camera;
                    // Presets become children of their camera, so AddSelectedCamera can find the
                    // camera through Parent.
                    foreach (PreSetPosition position in camera.PreSetPositions)
                    {
                        TreeNode positionNode = cameraNode.Nodes.Add(position.Name);
                        positionNode.Tag = position;
                    }
                }
            }
        }

        private void ShowPatrol()
        {
            txtName.Text = m_Patrol.Name;
            // The stored interval is clamped into the box's range. For example, 100000 becomes
            // 86400 and a negative value becomes 0.
            numInterval.Value = Math.Max(numInterval.Minimum, Math.Min(numInterval.Maximum, m_Patrol.PatrolInterval));
            lvNodes.Items.Clear();
            foreach (BasicPatrolNode node in m_Patrol.Items)
            {
                // Nodes marked Delete are not shown. Because OK rebuilds the group from the list,
                // they are then dropped.
                if (node.State != State.Delete)
                {
                    AddNode(node.Camera, node.PreSetPosition);
                }
            }
            // The match is by ID because the combo box holds its own LayoutItem wrappers. With no
            // match, the current choice stays.
            ILayout current = m_Patrol.CurrentLayout as ILayout;
            if (current != null)
            {
                foreach (LayoutItem item in cbLayout.Items)
                {
                    if (item.ID == current.ID)
                    {
                        cbLayout.SelectedItem = item;
                        break;
                    }
                }
            }
            // The layout is chosen first, so the panel states below are applied after any change
            // of layout.
            foreach (Control c in layoutPanel.Controls)
            {
                IViewPanel vp = c as IViewPanel;
                if (vp != null)
                {
                    // ViewPlayItems holds zero-based indexes, while panel NO counts from 1. Panel
                    // 3 is checked when index 2 is stored.
                    vp.State = m_Patrol.ViewPlayItems.Contains(vp.NO - 1);
                }
            }
        }

        private void AddNode(CameraDevice camera, PreSetPosition position)
        {
            ListViewItem item = new ListViewItem(camera.Name);
            item.SubItems.Add(position == null ? "" : position.Name);
            // Each row carries a new BasicPatrolNode, and OK adds these to the group in list
            // order.
            item.Tag = new BasicPatrolNode(camera, position);
            lvNodes.Items.Add(item);
        }
        #endregion

        #region 操作
        private void AddSelectedCamera()
        {
            TreeNode node = tvCameras.SelectedNode;
            if (node == null)
            {
                return;
            }
            // Office nodes are ignored. A preset is added only under its parent camera. The same
            // camera or preset can be added more than once.
            if (node.Tag is CameraDevice)
            {
                AddNode(node.Tag as CameraDevice, null);
            }
            else if (node.Tag is PreSetPosition && node.Parent != null && node.Parent.Tag is CameraDevice)
            {
                AddNode(node.Parent.Tag as CameraDevice, node.Tag as PreSetPosition);
            }
        }

        private void RemoveSelectedNodes()
        {
            // Goes backward because removing an item drops it from SelectedItems, which would
            // shift the indexes still to be visited.
            for (int i = lvNodes.SelectedItems.Count - 1; i >= 0; i--)
            {
                lvNodes.SelectedItems[i].Remove();
            }
        }

        private void MoveSelectedNode(int step)
        {
            if (lvNodes.SelectedItems.Count != 1)
            {
                return;
            }
            ListViewItem item = lvNodes.SelectedItems[0];
            // With 3 rows and the last one selected, step 1 gives index 3, which is not less than
            // 3, so nothing moves.
            int index = item.Index + step;
            if (index < 0 || index >= lvNodes.Items.Count)
            {
                return;
            }
            lvNodes.Items.Remove(item);
            lvNodes.Items.Insert(index, item);
            // Selects the item again, so repeated clicks keep moving the same row.
            item.Selected = true;
        }

        void cbLayout_SelectedIndexChanged(object sender, EventArgs e)
        {
            LayoutItem item = cbLayout.SelectedItem as LayoutItem;
            if (item != null)
            {
                // 注册器的布局实例由视频窗口共用，面板用同类型的新实例
                try
                {
                    // Passing true lets a non-public parameterless constructor be used. A
                    // MissingMethodException means there is no parameterless constructor, and the
                    // shared instance is used instead.
                    layoutPanel.CurrentLayout = (LayoutEngine)Activator.CreateInstance(item.Layout.GetType(), true);
                }
                catch (MissingMethodException)
                {
                    layoutPanel.CurrentLayout = item.Layout;
                }
            }
        }

        void btnOK_Click(object sender, EventArgs e)
        {
            string name = txtName.Text.Trim();
            if (name.Length == 0)
            {
                // An empty name keeps the dialog open.
                MessageService.ShowMessage(ResourceStrings.NotNull);
                return;
            }
            // The interval is parsed and validated before any node is touched, so a rejected
            // interval leaves the group as it was. The cast drops any fraction: "15.9" becomes 15.
            try
            {
                // 间隔按框中的文字取：Mono 的 NumericUpDown 在校验后会漏记下一次改动，Value 仍是旧值
                int interval = (int)decimal.Parse(numInterval.Text);
                // A new group is created with the parsed interval. The assignment below then
                // applies it to an existing group as well.
                if (m_Patrol == null)
                {
                    m_Patrol = new PatrolGroup(name, interval);
                }
                m_Patrol.PatrolInterval = interval;
            }
            catch (Exception ex)
            {
                // 轮巡组拒绝不大于 0 的间隔（NotBlowZero）
                MessageService.ShowMessage(ex.Message);
                return;
            }
            // The group's nodes are cleared and rebuilt from the list, with steps numbered from 1.
            // Three rows get StepNO 1, 2 and 3.
            m_Patrol.Clear();
            int step = 1;
            foreach (ListViewItem item in lvNodes.Items)
            {
                BasicPatrolNode node = item.Tag as BasicPatrolNode;
                node.StepNO = step++;
                m_Patrol.Add(node);
            }
            // 改名使组的状态为 Update，保存时整组重写；在巡视节点之后改名，列表随之显示新的节点数
            m_Patrol.Name = name;
            // Play windows are rebuilt from the selected panels, so panel 1 is stored as index 0.
            m_Patrol.ClearViewPlayItems();
            foreach (IViewPanel vp in layoutPanel.SelectedItems)
            {
                m_Patrol.AddViewPlayItemIndex(vp.NO - 1);
            }
            LayoutItem layout = cbLayout.SelectedItem as LayoutItem;
            // With no layout selected, null is stored.
            m_Patrol.CurrentLayout = layout == null ? null : layout.Layout;
            this.DialogResult = DialogResult.OK;
            // For a new group, Patrol now returns the group that was created.
            this.Close();
        }
        #endregion

        /// <summary>
        /// 布局下拉框的一项
        /// </summary>
        private class LayoutItem
        {
            public readonly LayoutEngine Layout;

            public LayoutItem(LayoutEngine layout)
            {
                Layout = layout;
            }

            public string ID
            {
                // Layouts that are not ILayout get an empty ID, and ToString supplies the text
                // shown in the combo box.
                get { return Layout is ILayout ? (Layout as ILayout).ID : ""; }
            }

            public override string ToString()
            {
                return Layout is ILayout ? (Layout as ILayout).Name : Layout.ToString();
            }
        }
    }
}
