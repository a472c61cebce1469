/*
 * Draws network topology diagrams on a flow-chart canvas for a chosen office or device. It has an
 * office hierarchy view, a platform-server view, and per-device views that link encoders, cameras,
 * decoders and servers to the center server with labelled relation connections. In the device view
 * a tree on the left lists an office's encoders and their cameras; selecting a tree node rebuilds
 * the canvas and draws that device's relations and the offices above it. Node positions the user
 * drags to are written to an XML file in the user's config directory, keyed by node ID plus the
 * selected item's ID, and read back whenever a node is placed. The Ping command turns the selected
 * node's connections into routes, sends one ping request per route through the data service, and
 * restyles each connection from the reply rows.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using Garnebex.IBuilder.UI.FlowChart;
using Garnebex.IBuilder.UI.FlowChart.Delegates;
using Garnebex.IBuilder.UI.FlowChart.Nodes;
using Garnebex.UI.GraphLib.Basic;
using Garnebex.UI.GraphLib.Connections;
using Garnebex.UI.GraphLib.Delegates;
using Garnebex.UI.GraphLib.Interface;
using Garnebex.UI.GraphLib.Shapes;
using Garnebex.UI.Ruler;
using TORTAVIA.NetView.Controls;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.Utility.Base;

namespace TORTAVIA.NetView.AddIn
{
    using System;
    using System.Data;
    using System.Drawing.Drawing2D;
    using System.IO;
    using System.Xml;
    using System.Collections.Generic;

    /// <summary>
    /// Owns the left tree, the summary header and the canvas, and swaps the canvas for a new
    /// control in RebuildFlowChart. VirtualLocationNode_MouseDown casts Parent to
    /// TopoGraphicControl, so that handler expects to be hosted inside one.
    /// </summary>
    public class TopographicView : UserControl
    {
        /// <summary>
        /// Signature of OfficeChanged, which flowChart_DoubleClick raises with the double-clicked
        /// office, and only while the office-only view is shown.
        /// </summary>
        public delegate void SubOfficeChanged(object o, OfficeEventArgs e);

        /// <summary>
        /// Built once at construction from the logged-in user's config directory, so the module
        /// manager's user context must already exist when the control is created.
        /// SaveImageNodeLocation and GetLocationByImageNodeId both use this file; it holds one
        /// Location element per saved node position.
        /// </summary>
        private string TOPO_NODE_LOCATION_XML_PATH = ModuleManager.Instance.Context.User.PropertyService.ConfigDirectory + "\\ImageNodeLocation.xml";
        /// <summary>
        /// Toolbar refresh timer. It ticks every 500 ms once the constructor enables it, and
        /// Dispose(bool) switches it off.
        /// </summary>
        private Timer t = new Timer();

        /// <summary>
        /// Every office layout routine resizes office nodes to 128 x 46, while device nodes are
        /// created at a literal 64 x 64.
        /// </summary>
        private const int OFFICE_SIZE_WIDTH = 128;
        private const int OFFICE_SIZE_HEIGHT = 46;
        private const int DRIVER_SIZE_WIDTH = 64;
        private const int DRIVER_SIZE_HEIGHT = 64;

        /// <summary>
        /// Add-in tree path whose toolbars are created in the constructor and refreshed by t_Tick.
        /// </summary>
        private readonly string ToolBarPath = "/Zxvnms/Workbench/TopoGraphic/TopographicView/ToolBars";
        /// <summary>
        /// Add-in tree path for the canvas context menu; CreateContextMenuStrip does nothing when
        /// this path is absent.
        /// </summary>
        private string ContextPath = "/Zxvnms/Workbench/TopoGraphic/TopographicView/ContextPath";
        private System.ComponentModel.IContainer components;

        private Garnebex.IBuilder.UI.FlowChart.FlowChart flowChart;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem pingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem PropertyToolStripMenuItem;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.Label lbName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lbEncoder;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lbPlatform;
        private System.Windows.Forms.Panel plOffice;
        private System.Windows.Forms.Panel plPlatform;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lbPlatformShow;
        private System.Windows.Forms.ToolStripMenuItem tsmiAlarm;
        private System.Windows.Forms.Label lbViewName;

        /// <summary>
        /// Scope key for saved node positions. Entries in the XML file must match this item's ID as
        /// well as the node's ID, so the same device can have a different position under each
        /// selected office or device. While it is null, positions are neither loaded nor saved.
        /// </summary>
        private SubItem SubItemCurrentNode;
        /// <summary>
        /// Read by flowChart_DoubleClick, which raises OfficeChanged only in the office-only view.
        /// </summary>
        private ShowType m_CurrentShowType;
        private ImageList il;
        /// <summary>
        /// Office whose statistics fill the header. Instance_DeviceDisConnected recomputes them
        /// from it, and inOffice_Select sets it to null when a non-office node is selected.
        /// </summary>
        private Office currentSelectOffice;
        private ToolStrip[] ToolBars;
        /// <summary>
        /// Device whose relations the canvas shows, exposed through the Device property.
        /// ShowOfficeRelation clears it, and the office-wide ShowDeviceRelation sets it to the
        /// center server.
        /// </summary>
        private Device m_Device;
        private Office office;
        /// <summary>
        /// Zero-based position of the next store server node. CreateDeviceNode places a store at X
        /// = index * 250 + 50 plus jitter, so stores line up left to right, 250 px apart.
        /// </summary>
        private int indexOfStoreServer;
        /// <summary>
        /// Number of store servers in the current device view. CreateDeviceNode uses it to drop the
        /// virtual center node lower when stores are present, and
        /// DrawEncoderDeviceRelationForCamera skips the store step when it is zero or less.
        /// </summary>
        private int countOfStoreServer;
        /// <summary>
        /// Right-edge markers read by AdjustCenterNodePosition, which divides them by 3; they are
        /// reset to 30 before an office-wide view is drawn.
        /// </summary>
        private int m_EncoderRightEdge;
        private int m_InputRightEdge;
        private int m_StoreRightEdge;

        public event SubOfficeChanged OfficeChanged;
        /// <summary>
        /// Display names for relation connections, keyed by the simple type name of the relation
        /// that CreateConnection resolves. InitText rebuilds it so names follow the current
        /// language.
        /// </summary>
        private IDictionary<string, RelationInfo> RelationInfoMap = new Dictionary<string, RelationInfo>();
        /// <summary>
        /// Source of the jitter that GetRandomFix adds to default node positions.
        /// </summary>
        private Random r = new Random();
        /// <summary>
        /// Routes built for the most recent ping. Each CreateRoutesFor method clears it before
        /// adding.
        /// </summary>
        private IList<PingRoute> routes = new List<PingRoute>();

        #region Designer
        /// <summary>
        /// Unhooks this control from module manager and resource service events. Those publishers
        /// outlive the control and would otherwise keep it reachable and keep calling into it after
        /// disposal. The block runs only when disposing and components exists, which
        /// InitializeComponent always creates.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                if (t != null)
                    t.Enabled = false;
                ModuleManager.Instance.DeviceDisConnected -= new EventHandler<ConnectionStateEventArgs>(Instance_DeviceDisConnected);
                ModuleManager.Instance.Logined -= new EventHandler<EventArgs>(Instance_Logined);
                ResourceService.LanguageChanged -= new EventHandler(ResourceService_LanguageChanged);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. splitContainer2 puts treeView1 on the left and splitContainer1 on the
        /// right. splitContainer1 holds the summary header on top and the canvas below; in the
        /// header, the office and platform panels share one location and are toggled by visibility.
        /// RebuildFlowChart repeats the canvas settings and event wiring, so changes here must be
        /// made there too.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TopographicView));
            this.flowChart = new Garnebex.IBuilder.UI.FlowChart.FlowChart();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.pingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAlarm = new System.Windows.Forms.ToolStripMenuItem();
            this.PropertyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.plPlatform = new System.Windows.Forms.Panel();
            this.lbPlatformShow = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.plOffice = new System.Windows.Forms.Panel();
            this.lbEncoder = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lbPlatform = new System.Windows.Forms.Label();
            this.lbViewName = new System.Windows.Forms.Label();
            this.lbName = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.contextMenuStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.plPlatform.SuspendLayout();
            this.plOffice.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowChart
            // 
            this.flowChart.BackColor = System.Drawing.Color.White;
            this.flowChart.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("flowChart.BackgroundImage")));
            this.flowChart.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.flowChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowChart.ForeColor = System.Drawing.Color.Black;
            this.flowChart.Location = new System.Drawing.Point(0, 0);
            this.flowChart.Name = "flowChart";
            this.flowChart.RulerColor = System.Drawing.Color.FromArgb(244, 244, 244);
            this.flowChart.Size = new System.Drawing.Size(629, 414);
            this.flowChart.TabIndex = 2;
            this.flowChart.Text = "flowChartEx1";
            this.flowChart.DoubleClick += new System.EventHandler(this.flowChart_DoubleClick);
            this.flowChart.NodeDeleting += new Garnebex.IBuilder.UI.FlowChart.Delegates.NodeCancelEventHandler(this.flowChart_NodeDeleting);
            this.flowChart.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.flowChart_MouseDoubleClick);
            this.flowChart.SecectChange += new Garnebex.UI.GraphLib.Delegates.SecectChangeEventHandler(this.flowChart_SecectChange);
            this.flowChart.ConnectionDeleted += new Garnebex.UI.GraphLib.Delegates.ConnectionEventHandler(this.flowChart_ConnectionDeleted);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pingToolStripMenuItem,
            this.tsmiAlarm,
            this.PropertyToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(102, 70);
            this.contextMenuStrip1.Opened += new System.EventHandler(this.contextMenuStrip1_Opened);
            // 
            // pingToolStripMenuItem
            // 
            this.pingToolStripMenuItem.Name = "pingToolStripMenuItem";
            this.pingToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
            this.pingToolStripMenuItem.Text = "Ping";
            this.pingToolStripMenuItem.Click += new System.EventHandler(this.pingToolStripMenuItem_Click);
            // 
            // tsmiAlarm
            // 
            this.tsmiAlarm.Name = "tsmiAlarm";
            this.tsmiAlarm.Size = new System.Drawing.Size(101, 22);
            this.tsmiAlarm.Text = "告警";
            this.tsmiAlarm.Click += new System.EventHandler(this.tsmiAlarm_Click);
            // 
            // PropertyToolStripMenuItem
            // 
            this.PropertyToolStripMenuItem.Name = "PropertyToolStripMenuItem";
            this.PropertyToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
            this.PropertyToolStripMenuItem.Text = "属性";
            this.PropertyToolStripMenuItem.Click += new System.EventHandler(this.PropertyToolStripMenuItem_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.SteelBlue;
            this.panel1.Controls.Add(this.splitContainer2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(764, 479);
            this.panel1.TabIndex = 3;
            // 
            // splitContainer2
            // 
            this.splitContainer2.BackColor = System.Drawing.Color.FromArgb(191, 235, 254);
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.IsSplitterFixed = true;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Panel1.Controls.Add(this.treeView1);
            this.splitContainer2.Panel1MinSize = 0;
            this.splitContainer2.Panel2.BackColor = System.Drawing.Color.Transparent;
            this.splitContainer2.Panel2.Controls.Add(this.splitContainer1);
            this.splitContainer2.Panel2MinSize = 0;
            this.splitContainer2.Size = new System.Drawing.Size(764, 479);
            this.splitContainer2.SplitterDistance = 134;
            this.splitContainer2.SplitterWidth = 1;
            this.splitContainer2.TabIndex = 1;
            // 
            // treeView1
            // 
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(134, 479);
            this.treeView1.TabIndex = 0;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.plPlatform);
            this.splitContainer1.Panel1.Controls.Add(this.plOffice);
            this.splitContainer1.Panel1.Controls.Add(this.lbViewName);
            this.splitContainer1.Panel1.Controls.Add(this.lbName);
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            this.splitContainer1.Panel1MinSize = 0;
            this.splitContainer1.Panel2.Controls.Add(this.flowChart);
            this.splitContainer1.Panel2MinSize = 0;
            this.splitContainer1.Size = new System.Drawing.Size(629, 479);
            this.splitContainer1.SplitterDistance = 64;
            this.splitContainer1.SplitterWidth = 1;
            this.splitContainer1.TabIndex = 3;
            // 
            // plPlatform
            // 
            this.plPlatform.Controls.Add(this.lbPlatformShow);
            this.plPlatform.Controls.Add(this.label3);
            this.plPlatform.Location = new System.Drawing.Point(12, 25);
            this.plPlatform.Name = "plPlatform";
            this.plPlatform.Size = new System.Drawing.Size(611, 20);
            this.plPlatform.TabIndex = 7;
            // 
            // lbPlatformShow
            // 
            this.lbPlatformShow.AutoSize = true;
            this.lbPlatformShow.Location = new System.Drawing.Point(119, 4);
            this.lbPlatformShow.Name = "lbPlatformShow";
            this.lbPlatformShow.Size = new System.Drawing.Size(59, 12);
            this.lbPlatformShow.TabIndex = 0;
            this.lbPlatformShow.Text = "平台设备:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label3.Location = new System.Drawing.Point(5, 4);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(64, 12);
            this.label3.TabIndex = 0;
            this.label3.Text = "平台设备:";
            // 
            // plOffice
            // 
            this.plOffice.Controls.Add(this.lbEncoder);
            this.plOffice.Controls.Add(this.label4);
            this.plOffice.Controls.Add(this.label2);
            this.plOffice.Controls.Add(this.lbPlatform);
            this.plOffice.Location = new System.Drawing.Point(12, 25);
            this.plOffice.Name = "plOffice";
            this.plOffice.Size = new System.Drawing.Size(780, 20);
            this.plOffice.TabIndex = 6;
            // 
            // lbEncoder
            // 
            this.lbEncoder.AutoSize = true;
            this.lbEncoder.Location = new System.Drawing.Point(119, 4);
            this.lbEncoder.Name = "lbEncoder";
            this.lbEncoder.Size = new System.Drawing.Size(59, 12);
            this.lbEncoder.TabIndex = 5;
            this.lbEncoder.Text = "lbEncoder";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label4.Location = new System.Drawing.Point(440, 4);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(64, 12);
            this.label4.TabIndex = 4;
            this.label4.Text = "平台设备:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new System.Drawing.Point(5, 4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(64, 12);
            this.label2.TabIndex = 4;
            this.label2.Text = "前端设备:";
            // 
            // lbPlatform
            // 
            this.lbPlatform.AutoSize = true;
            this.lbPlatform.Location = new System.Drawing.Point(556, 4);
            this.lbPlatform.Name = "lbPlatform";
            this.lbPlatform.Size = new System.Drawing.Size(41, 12);
            this.lbPlatform.TabIndex = 5;
            this.lbPlatform.Text = "label3";
            // 
            // lbViewName
            // 
            this.lbViewName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbViewName.AutoSize = true;
            this.lbViewName.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbViewName.Location = new System.Drawing.Point(500, 8);
            this.lbViewName.Name = "lbViewName";
            this.lbViewName.Size = new System.Drawing.Size(47, 12);
            this.lbViewName.TabIndex = 3;
            this.lbViewName.Text = "label2";
            // 
            // lbName
            // 
            this.lbName.AutoSize = true;
            this.lbName.Location = new System.Drawing.Point(131, 9);
            this.lbName.Name = "lbName";
            this.lbName.Size = new System.Drawing.Size(41, 12);
            this.lbName.TabIndex = 3;
            this.lbName.Text = "label2";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(17, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(38, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "摘要:";
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "bmp";
            this.saveFileDialog1.Filter = "位图文件|*.bmp";
            this.saveFileDialog1.Title = "保存为......";
            // 
            // TopographicView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ButtonShadow;
            this.Controls.Add(this.panel1);
            this.Name = "TopographicView";
            this.Size = new System.Drawing.Size(764, 479);
            this.contextMenuStrip1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.plPlatform.ResumeLayout(false);
            this.plPlatform.PerformLayout();
            this.plOffice.ResumeLayout(false);
            this.plOffice.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// InitializeComponent must run first, because InitText and InitIcons write to
        /// designer-created labels and menu items.
        /// </summary>
        public TopographicView()
        {
            this.InitializeComponent();
            ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged);
            this.InitText();
            this.InitIcons();
            this.flowChart.Rulers = Rulers.None;
            ModuleManager.Instance.Logined += new EventHandler<EventArgs>(Instance_Logined);
            this.ToolBars = CreateToolBars(this.ToolBarPath);
            this.CreateContextMenuStrip(this.ContextPath);
            // The refresh timer starts here and runs for the lifetime of the control.
            this.t.Interval = 500;
            this.t.Tick += new EventHandler(t_Tick);
            t.Enabled = true;
            // Image list indices are fixed, and FillEncoderDevice and UpdateIcon depend on them: 0
            // encoder, 1 camera, 2 encoder with the disconnect overlay bottom-right, 3 camera with
            // the alarm overlay. Added images must keep this order.
            il = new ImageList();
            Image imageBroken = ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.DeviceDisconnect");
            il.Images.Add(ImageListHelper.GetImage16X16(typeof(EncoderDevice)));
            il.Images.Add(ImageListHelper.GetImage16X16(typeof(CameraDevice)));
            il.Images.Add(ImageService2.BuildImage(il.Images[0], imageBroken, ContentAlignment.BottomRight));
            Image imageAlarm = ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.Device.Alarm");
            il.Images.Add(ImageService2.BuildImage(il.Images[1], imageAlarm, ContentAlignment.BottomRight));
            this.treeView1.ImageList = il;
            // Keeps the selected tree node highlighted while focus is on the canvas.
            this.treeView1.HideSelection = false;
            this.treeView1.AfterSelect += new TreeViewEventHandler(treeView1_AfterSelect);
            ModuleManager.Instance.DeviceDisConnected += new EventHandler<ConnectionStateEventArgs>(Instance_DeviceDisConnected);
        }

        /// <summary>
        /// Only the header statistics of the last selected office are refreshed; nodes already on
        /// the canvas are not redrawn.
        /// </summary>
        private void Instance_DeviceDisConnected(object sender, ConnectionStateEventArgs args)
        {
            if (this.currentSelectOffice != null)
                this.InsertOffice(currentSelectOffice);
        }

        /// <summary>
        /// Tree selection in the device view: the canvas is recreated, the selected item becomes
        /// the key for saved positions, and the tagged encoder or child device is drawn.
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Each selection starts from a new canvas control, so nothing from the previous device
            // remains on it.
            this.RebuildFlowChart();
            // SubItemCurrentNode must be set before ShowDeviceRelation runs, because every node
            // placed there asks GetLocationByImageNodeId for a position saved under this item's
            // ID.
            if (e.Node.Tag is SubItem)
                this.SubItemCurrentNode = e.Node.Tag as SubItem;
            else
                this.SubItemCurrentNode = null;

            // A top-level tree node carries an EncoderDevice, and a child node carries a
            // sub-device of that encoder.
            EncoderDevice encoderDevice = e.Node.Tag as EncoderDevice;
            if (encoderDevice != null)
            {
                this.ShowDeviceRelation(encoderDevice);
            }
            EncoderChildrenDevice encoderChildrenDevice = e.Node.Tag as EncoderChildrenDevice;
            if (encoderChildrenDevice != null)
            {
                this.ShowDeviceRelation(encoderChildrenDevice);
            }
            // After drawing, the zoom is set back to 80 and the library fits the canvas to the
            // shapes.
            this.AdjustScrollBar();
            this.AdjustEdge();
            
        }
        /// <summary>
        /// 获取当前选中的结点.
        /// </summary>
        /// <returns></returns>
        public ISelection GetSection()
        {
            // Returns the canvas's live selection object, not a snapshot.
            return this.flowChart.Selection;
        }
        /// <summary>
        /// 获取当前选中设备.
        /// </summary>
        /// <returns>当前选中设备.</returns>
        public Device GetSectionDevice()
        {
            // Callers must make sure at least one shape is selected, since index 0 of an empty
            // list throws. A selected shape whose Data is not a Device yields null.
            Device d = this.flowChart.Selection.Shapes[0].Data as Device;
            return d;
        }
        #region Text & Image Initialize
        private void ResourceService_LanguageChanged(object sender, EventArgs e)
        {
            this.InitText();
        }

        /// <summary>
        /// Matches any language code containing "en" after lower-casing, such as "en-US"; every
        /// other code counts as non-English.
        /// </summary>
        private bool IsInEnglishMode()
        {
            return ResourceService.Language.ToLower().Contains("en");
        }

        /// <summary>
        /// The relation map is rebuilt here, so only connections created after a language change
        /// get the new relation names. Labels already on the canvas keep their text.
        /// </summary>
        private void InitText()
        {
            this.InitRelationInfoMap();
           
            this.label1.Text = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Topographic.Summary");
            this.label2.Text = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Topographic.FrontDevice");
            this.label4.Text = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Topographic.PlatformDevice");
            this.label3.Text = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Topographic.PlatformDevice");
            // In English mode the property item gets a fixed caption instead of the resource
            // string.
            if (this.IsInEnglishMode())
            {
                this.PropertyToolStripMenuItem.Text = "Properties";
            }
            else
            {
                this.PropertyToolStripMenuItem.Text = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.TopoGraphic.Property");
            }
        }
        private void InitIcons()
        {
            this.pingToolStripMenuItem.Image = ResourceService.GetBitmap("Icons.16x16.NETWORK");
            this.PropertyToolStripMenuItem.Image = ResourceService.GetBitmap("Icons.16x16.PropertiesIcon");
        }
        #endregion

        /// <summary>
        /// Hides Component.Dispose rather than overriding it, so this version runs only when called
        /// through a TopographicView reference. It tears down the canvas and drops the language
        /// subscription before base.Dispose calls Dispose(true).
        /// </summary>
        public new void Dispose()
        {
            this.Instance_Logouted(this, null);
            ResourceService.LanguageChanged -= new EventHandler(ResourceService_LanguageChanged);
            base.Dispose();
        }

        /// <summary>
        /// Exceptions are logged per toolbar, so one failing toolbar neither stops the others from
        /// updating nor escapes into the timer loop.
        /// </summary>
        private void t_Tick(object sender, EventArgs e)
        {
            if (this.ToolBars == null)
                return;
            foreach (ToolStrip t in this.ToolBars)
            {
                try
                {
                    if (t != null)
                        ToolbarService.UpdateToolbar(t);
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                }
            }
        }
        /// <summary>
        /// Toolbars built from the add-in tree are added directly to this control's Controls. The
        /// array, possibly null, is returned so t_Tick can refresh it.
        /// </summary>
        private ToolStrip[] CreateToolBars(string path)
        {
            ToolStrip[] topoToolbars = ToolbarService.CreateToolbars(this, path);

            if (topoToolbars != null)
            {
                foreach (ToolStrip t in topoToolbars)
                {
                    this.Controls.Add(t);
                }
            }
            return topoToolbars;
        }

        /// <summary>
        /// The add-in menu replaces the canvas menu only if the path exists and yields at least one
        /// item; otherwise the canvas keeps the menu it already has. RebuildFlowChart carries that
        /// menu over to each new canvas.
        /// </summary>
        private void CreateContextMenuStrip(string contextMenupath)
        {
            if (!AddInTree.ExistsTreeNode(contextMenupath)) return ;
            ContextMenuStrip contextMenuStrip = MenuService.CreateContextMenu(this, contextMenupath);

            if (contextMenuStrip != null && contextMenuStrip.Items.Count > 0)
            {
                this.flowChart.ContextMenuStrip = contextMenuStrip;
            }
        }

        private void Instance_Logouted(object sender, EventArgs e)
        {
            this.CloseFlowChart();
        }

        /// <summary>
        /// Empty body; the constructor subscribes it and Dispose(bool) unsubscribes it.
        /// </summary>
        private void Instance_Logined(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Keys must equal Type.Name of the relation types that CreateConnection resolves. For
        /// example, MyDispatchRelation reports the DispachRelation type, so its key is
        /// "DispachRelation"; a name with no key here makes CreateConnection throw
        /// KeyNotFoundException. Clearing first lets this run again on each language change without
        /// duplicate-key errors.
        /// </summary>
        private void InitRelationInfoMap()
        {
            this.RelationInfoMap.Clear();
            RelationInfo info = new RelationInfo();
            info.Color = System.Drawing.Color.Blue;
            info.Name = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.DeviceRelation.Master");
            this.RelationInfoMap.Add("MasterRelation", info);
            info = new RelationInfo();
            info.Color = System.Drawing.Color.Red;
            info.Name = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.DeviceRelation.Dispatch");
            this.RelationInfoMap.Add("DispachRelation", info);
            info = new RelationInfo();
            info.Color = System.Drawing.Color.Fuchsia;
            info.Name = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.DeviceRelation.Input");
            this.RelationInfoMap.Add("InputRelation", info);
            info = new RelationInfo();
            info.Color = System.Drawing.Color.Green;
            info.Name = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.DeviceRelation.Store");
            this.RelationInfoMap.Add("StoreRelation", info);
            info = new RelationInfo();
            info.Color = System.Drawing.Color.Chocolate;
            info.Name = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.DeviceRelation.Virtual");
            this.RelationInfoMap.Add("VirtualRelation", info);
        }

        public Device Device
        {
            get { return this.m_Device; }
        }

        private IDeviceRelation GetDeviceRelation(Device parent, Device child)
        {
            return null;
        }

        /// <summary>
        /// 显示其下所有的监控中心
        /// </summary>
        /// <param name="o"></param>
        private void ShowOffice(Office o)
        {
            // Places the office and its direct child offices. The root defaults to (270, 40) and
            // children fill rows of six, 140 px apart and 100 px per row: child i = 7 goes to X =
            // 20 + (7 % 6) * 140 = 160 and Y = 40 + (7 / 6 + 1) * 100 = 240. A saved position
            // replaces the default when its X is nonzero.
            ImageNode fnRootOffice = this.GetNodeForOffice(o, true);
            int left = 30;
            fnRootOffice.Size = new Size(OFFICE_SIZE_WIDTH, OFFICE_SIZE_HEIGHT);
            fnRootOffice.ShowHint = true;
            fnRootOffice.Hint = this.GetOfficeToolTipText(o);
            Point p = this.GetLocationByImageNodeId(o.ID);
            if (p.X == 0)
                fnRootOffice.Location = new Point(left + 240, 40);
            else
                fnRootOffice.Location = p;
            fnRootOffice.Select += new EventHandler(inOffice_Select);
            fnRootOffice.MouseUp += new MouseEventHandler(inOffice_MouseUp);
            // Data links the node back to its office; inOffice_Select and the position saver read
            // it.
            fnRootOffice.Data = o;
            int i = 0;
            foreach (SubItem s in o.Items.GetItems<Office>())
            {
                if (s is Office)
                {
                    ImageNode fn = this.GetNodeForOffice(s as Office, false);
                    left = 20 + (i % 6) * 140;
                    p = this.GetLocationByImageNodeId(s.ID);
                    if (p.X == 0)
                        fn.Location = new Point(left, 40 + (i / 6 + 1) * 100);
                    else
                        fn.Location = p;
                    fn.Size = new Size(OFFICE_SIZE_WIDTH, OFFICE_SIZE_HEIGHT);

                    fn.Select += new EventHandler(inOffice_Select);
                    fn.Data = s;
                    fn.ShowHint = true;
                    fn.Hint = this.GetOfficeToolTipText((Office)s);
                    fn.MouseUp += new MouseEventHandler(inOffice_MouseUp);
                    // Office connections run from the child office node to the root node.
                    this.CreateOfficeConnection(fn, fnRootOffice);
                    i++;
                }
            }
        }
        /// <summary>
        /// 显示采集设备子设备和其相关设备的关系
        /// </summary>
        /// <param name="sub"></param>
        public void ShowDeviceRelation(EncoderChildrenDevice sub)
        {
            // Draws a child device of an encoder: the child node, then its encoder through a
            // master relation. DI and DO devices then get only the input path; other child devices
            // get the camera layout with input, dispatch, stores and the offices containing these
            // devices.
            this.m_Device = sub;
            this.flowChart.Zoom = 80;
            this.ClearFlowChart();
            ImageNode fnChildren = this.CreateDeviceNode(sub);
            // Offices above the drawn devices, and the devices themselves.
            // DrawEncoderDeviceRelationForCamera keeps appending to both, and allSubItem[0] (the
            // encoder here) decides which root office the hierarchy is drawn from.
            ArrayList allParentOffice = new ArrayList();
            ArrayList allSubItem = new ArrayList();
            this.GetAllParentOffice(allParentOffice, sub.EncoderDevice);
            allSubItem.Add(sub.EncoderDevice);
            fnChildren.MouseUp += new MouseEventHandler(inOffice_MouseUp);
            Point p = this.GetLocationByImageNodeId(sub.ID);
            if (p.X != 0 || p.Y != 0)
                fnChildren.Location = p;
            // The encoder is the parent and the child device the child. CreateConnection draws
            // this edge solid because it runs from an EncoderChildrenDevice to an EncoderDevice;
            // every other device edge starts dotted.
            MyMasterRelation mr = new MyMasterRelation(sub.EncoderDevice, sub);
            ImageNode parentNode = this.InitConnectionOnView(fnChildren, sub.EncoderDevice, mr);

            parentNode.MouseUp += new MouseEventHandler(inOffice_MouseUp);
            p = this.GetLocationByImageNodeId(sub.EncoderDevice.ID);
            if (p.X != 0 || p.Y != 0)
                parentNode.Location = p;
            // Reset so the first store server node is placed at index 0.
            this.indexOfStoreServer = 0;
                
            if (sub is DIDevice || sub is DODevice)
            {
                this.countOfStoreServer = 0;
                this.DrawEncoderDeviceRelationForDIDO(parentNode);
            }
            else
            {
                // Store servers come from the child device's own parent relations of type
                // StoreRelation, collected in order. Unused slots stay null, and
                // DrawEncoderDeviceRelationForCamera stops at the first null.
                StoreServer[] stores = new StoreServer[10]; 
                int count = 0;
                foreach (IDeviceRelation r in ((Device)sub).Parents)
                {
                    if (r is StoreRelation)
                    {
                        stores[count++] = r.ParentDevice as StoreServer;
                    }
                }
                // Set before drawing because CreateDeviceNode reads it to place the virtual center
                // node.
                this.countOfStoreServer = count;
                this.DrawEncoderDeviceRelationForCamera(parentNode, stores,allParentOffice,allSubItem);
            }
            
        }
        /// <summary>
        /// 显示编码器和其相关设备的关系
        /// </summary>
        /// <param name="encoder"></param>
        public void ShowDeviceRelation(EncoderDevice encoder)
        {
            // Passing null for the stores, with a store count of zero, makes
            // DrawEncoderDeviceRelationForCamera stop after the dispatch server.
            this.m_Device = encoder;
            this.flowChart.Zoom = 80;
            this.ClearFlowChart();
            ArrayList allParentOffice = new ArrayList();
            ArrayList allSubItem = new ArrayList(); 
            this.GetAllParentOffice(allParentOffice, encoder);
            allSubItem.Add(encoder);
            this.countOfStoreServer = 0;
            ImageNode encoderNode = this.CreateDeviceNode(encoder);
            encoderNode.MouseUp += new MouseEventHandler(inOffice_MouseUp);
            Point p = this.GetLocationByImageNodeId(encoder.ID);
            if (p.X != 0 || p.Y != 0)
                encoderNode.Location = p;
            this.DrawEncoderDeviceRelationForCamera(encoderNode, null,allParentOffice,allSubItem);
        }

        public void FillSingleEncoderChildDevice(EncoderChildrenDevice sub)
        {
            // Same drawing as ShowDeviceRelation for a child device, but it does not set m_Device
            // or the zoom and does not clear the canvas. Several children can therefore be added
            // to one diagram, with the node helpers reusing the encoder, servers and center
            // already present.
            ImageNode fnChildren = this.CreateDeviceNode(sub);
            fnChildren.MouseUp += new MouseEventHandler(inOffice_MouseUp);
            Point p = this.GetLocationByImageNodeId(sub.ID);
            if (p.X != 0 || p.Y != 0)
                fnChildren.Location = p;
            MyMasterRelation mr = new MyMasterRelation(sub.EncoderDevice,sub);
            ImageNode parentNode = this.InitConnectionOnView(fnChildren, sub.EncoderDevice, mr );
            parentNode.MouseUp += new MouseEventHandler(inOffice_MouseUp);
            p = this.GetLocationByImageNodeId(sub.EncoderDevice.ID);
            if (p.X != 0 || p.Y != 0)
                parentNode.Location = p;
            this.indexOfStoreServer = 0;
            if (sub is DIDevice || sub is DODevice)
            {
                this.countOfStoreServer = 0;
                this.DrawEncoderDeviceRelationForDIDO(parentNode);
            }
            else
            {
                StoreServer[] stores = new StoreServer[10];
                int count = 0;
                foreach (IDeviceRelation r in ((Device)sub).Parents)
                {
                    if (r is StoreRelation)
                    {
                        stores[count++] = r.ParentDevice as StoreServer;
                    }
                }
                this.countOfStoreServer = count;
                ArrayList allParentOffice = new ArrayList();
                ArrayList allSubItem = new ArrayList();
                this.GetAllParentOffice(allParentOffice, sub.EncoderDevice);
                allSubItem.Add(sub.EncoderDevice);
                this.DrawEncoderDeviceRelationForCamera(parentNode, stores, allParentOffice, allSubItem);
            }
        }

        public void ShowDeviceRelation(DecoderDevice decoder)
        {
            // Draws the decoder, its TVS server through an input relation, and then the center
            // through a master relation from the TVS server. Each step chains from the node
            // returned by the previous one.
            this.m_Device = decoder;
            this.flowChart.Zoom = 80;
            this.ClearFlowChart();
            this.countOfStoreServer = 0;
            ImageNode encoderNode = this.CreateDeviceNode(decoder);
            encoderNode.MouseUp += new MouseEventHandler(inOffice_MouseUp);
            Point p = this.GetLocationByImageNodeId(decoder.ID);
            if (p.X != 0 || p.Y != 0)
                encoderNode.Location = p;
            TVSServer tvs = decoder.TVSServer;
            CenterServer c = ModuleManager.Instance.CenterServer;
            ImageNode tvsNode = InitConnectionOnView(encoderNode, tvs, new MyInputRelation(tvs, decoder));
            tvsNode.MouseUp += new MouseEventHandler(inOffice_MouseUp);
            p = this.GetLocationByImageNodeId(tvs.ID);
            if (p.X != 0 || p.Y != 0)
                tvsNode.Location = p;
            ImageNode centerNode = InitConnectionOnView(tvsNode, c, new MyMasterRelation(c, tvs));
            centerNode.MouseUp += new MouseEventHandler(inOffice_MouseUp);
            p = this.GetLocationByImageNodeId(c.ID);
            if (p.X != 0 || p.Y != 0)
                centerNode.Location = p;
        }

        public void ShowDeviceRelation(PlatformDevice server)
        {
            // Selecting the center server itself returns before anything is cleared, leaving the
            // previous diagram on screen.
            if (server.ID.Equals(ModuleManager.Instance.CenterServer.ID))
                return;
            this.m_Device = server;
            this.flowChart.Zoom = 80;
            this.ClearFlowChart();
            // A single store server makes CreateDeviceNode use the lower default position for the
            // virtual center node.
            if (server is StoreServer)
            {
                this.countOfStoreServer = 1;
            }
            else
            {
                this.countOfStoreServer = 0;
            }
            ImageNode encoderNode = this.CreateDeviceNode(server);
            encoderNode.MouseUp += new MouseEventHandler(inOffice_MouseUp);
            Point p = this.GetLocationByImageNodeId(server.ID);
            if (p.X != 0 || p.Y != 0)
                encoderNode.Location = p;
            CenterServer c = ModuleManager.Instance.CenterServer;
            // A physical center server is linked to the center by a virtual relation and the
            // method stops there; every other platform device gets a master relation to the
            // center.
            if (server is PhysicalCenterServer)
            {
                IDeviceRelation mrVritual = new MyVirtualRelation(c, server);
                ImageNode centerVirtualNode = InitConnectionOnView(encoderNode, c, mrVritual);
                centerVirtualNode.MouseUp += new MouseEventHandler(inOffice_MouseUp);
                p = this.GetLocationByImageNodeId(c.ID);
                if (p.X != 0 || p.Y != 0)
                    centerVirtualNode.Location = p;
                return;
            }
            IDeviceRelation mrMaster = new MyMasterRelation(c, server);
            ImageNode centerNode = InitConnectionOnView(encoderNode, c, mrMaster);
            centerNode.MouseUp += new MouseEventHandler(inOffice_MouseUp);
            p = this.GetLocationByImageNodeId(c.ID);
            if (p.X != 0 || p.Y != 0)
                centerNode.Location = p;
        }

        internal Office CurrentOffice
        {
            get { return this.office; }
            set { this.office = value; }
        }

        /// <summary>
        /// Replaces the canvas control instead of clearing it. The old one is taken out of its
        /// parent, emptied and disposed, and a new one is configured like the designer's and added
        /// to the lower panel. The context menu is saved first and reassigned, and every canvas
        /// event handler is reattached because the old handlers were on the disposed instance.
        /// </summary>
        private void RebuildFlowChart()
        {
            ContextMenuStrip cm = this.flowChart.ContextMenuStrip;//保存就拓扑图的右键菜单
            SuspendLayout();
           
            this.flowChart.Parent.Controls.Remove(this.flowChart);
            this.ClearFlowChart();
            this.flowChart.Dispose();
            
            this.flowChart = new FlowChart();
            this.splitContainer1.Panel2.Controls.Add(this.flowChart);
            this.flowChart.Rulers = Rulers.None;  //去掉图上的刻度
            this.flowChart.BackColor = Color.White;
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TopographicView));
            this.flowChart.BackgroundImage = ((Image)(resources.GetObject("flowChart.BackgroundImage")));
            this.flowChart.BackgroundImageLayout = ImageLayout.Stretch;
            this.flowChart.Dock = DockStyle.Fill;
            this.flowChart.ForeColor = Color.Black;
            this.flowChart.Location = new Point(0, 0);
            this.flowChart.Name = "flowChart";
            this.flowChart.RulerColor = Color.FromArgb(244, 244, 244);
            // DockStyle.Fill overrides this size once the control is laid out.
            this.flowChart.Size = new Size(629, 427);
            this.flowChart.TabIndex = 2;
            this.flowChart.Text = "flowChartEx1";
            this.flowChart.DoubleClick += new EventHandler(this.flowChart_DoubleClick);
            this.flowChart.NodeDeleting += new Garnebex.IBuilder.UI.FlowChart.Delegates.NodeCancelEventHandler(flowChart_NodeDeleting);
            this.flowChart.MouseDoubleClick += new MouseEventHandler(flowChart_MouseDoubleClick);
            this.flowChart.SecectChange += new SecectChangeEventHandler(flowChart_SecectChange);
            this.flowChart.ConnectionDeleted += new Garnebex.UI.GraphLib.Delegates.ConnectionEventHandler(flowChart_ConnectionDeleted);
            this.flowChart.ContextMenuStrip = cm;
            ResumeLayout();
        }

        /// <summary>
        /// Entry point for the three view kinds. Each call first makes the office both the key for
        /// saved positions and currentSelectOffice; an unknown kind returns after that.
        /// </summary>
        public void ShowOfficeRelation(Office o, ShowType type)
        {
            m_Device = null;
            this.SubItemCurrentNode = o;
            this.currentSelectOffice = o;
            switch (type)
            {
                case ShowType.OfficeOnly:
                    {
                        m_CurrentShowType = ShowType.OfficeOnly;
                        this.RebuildFlowChart();
                        this.lbViewName.Text = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Topographic.OfficeView");
                        // SplitterDistance 0 collapses the tree panel; the device view reopens it
                        // to 150.
                        this.splitContainer2.SplitterDistance = 0;
                        this.splitContainer1.SplitterDistance = 64;
                        this.office = o;
                        this.flowChart.Zoom = 80;
                        this.ClearFlowChart();
                        // Office view grid: the root defaults to (270, 40), and child offices fill
                        // rows of six, 150 px apart and 200 px per row. For child i = 8, X = 30 +
                        // (8 % 6) * 150 = 330 and Y = 40 + (8 / 6 + 1) * 200 = 440. A saved
                        // position replaces the default unless it is (0, 0).
                        int left = 30;
                        this.InsertOffice(o);
                        ImageNode fnRootOffice = this.GetNodeForOffice(o, true);
                        fnRootOffice.Size = new Size(OFFICE_SIZE_WIDTH, OFFICE_SIZE_HEIGHT);
                        fnRootOffice.ShowHint = true;
                        fnRootOffice.Hint = this.GetOfficeToolTipText(o);
                        Point p = this.GetLocationByImageNodeId(o.ID);
                        if (p.X == 0 && p.Y == 0)
                            fnRootOffice.Location = new Point(left + 240, 40);
                        else
                            fnRootOffice.Location = p;

                        fnRootOffice.Select += new EventHandler(inOffice_Select);
                        fnRootOffice.Data = o;
                        // A right-click on an office node selects only that node, so context-menu
                        // actions act on one office.
                        fnRootOffice.MouseDown += new MouseEventHandler(this.OfficeNode_MouseDown);
                        fnRootOffice.MouseUp += new MouseEventHandler(inOffice_MouseUp);
                        int i = 0;
                        foreach (SubItem s in o.Items.GetItems<Office>())
                        {
                            if (s is Office)
                            {
                                ImageNode fn = this.GetNodeForOffice(s as Office, false);
                                left = 30 + (i % 6) * 150;
                                p = this.GetLocationByImageNodeId(s.ID);
                                if (p.X == 0 && p.Y == 0)
                                    fn.Location = new Point(left, 40 + (i / 6 + 1) * 200);
                                else
                                    fn.Location = p;
                                fn.Size = new Size(OFFICE_SIZE_WIDTH, OFFICE_SIZE_HEIGHT);
                                fn.Select += new EventHandler(inOffice_Select);
                                fn.Data = (Office)s;
                                fn.ShowHint = true;
                                fn.Hint = this.GetOfficeToolTipText((Office)s);
                                fn.MouseDown += new MouseEventHandler(this.OfficeNode_MouseDown);
                                fn.MouseUp += new MouseEventHandler(inOffice_MouseUp);
                                this.CreateOfficeConnection(fn, fnRootOffice);
                                i++;
                            }
                        }
                        break;
                    }
                case ShowType.PlatformOnly:
                    {
                        m_CurrentShowType = ShowType.PlatformOnly;
                        this.RebuildFlowChart();
                        this.lbViewName.Text = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Topographic.ServerView");
                        this.splitContainer2.SplitterDistance = 0;
                        // The platform view draws the center and the office's platform servers;
                        // see ShowDeviceRelation(Office, ShowType).
                        this.ShowDeviceRelation(o, type);
                        this.splitContainer1.SplitterDistance = 64;
                        break;
                    }
                case ShowType.OtherDevice:
                    {
                        m_CurrentShowType = ShowType.OtherDevice;
                        // The device view only fills the tree and the header. The canvas stays
                        // empty until a tree node is selected, which rebuilds it in
                        // treeView1_AfterSelect.
                        this.InsertOffice(o);
                        this.ClearFlowChart();
                        this.lbViewName.Text = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Topographic.DeviceView");
                        this.splitContainer2.SplitterDistance = 150;
                        this.splitContainer1.SplitterDistance = 64;
                        this.FillEncoderDevice(o);
                        break;
                    }
                default: return;
            }
        }

        /// <summary>
        /// Saves the positions of every selected shape, not just the one under the mouse, because
        /// dragging a multi-selection moves all of them. Only shapes whose Data is a SubItem are
        /// stored, and coordinates are truncated, e.g. (120.7, 40.2) becomes (120, 40). Each stored
        /// shape causes one full rewrite of the XML file.
        /// </summary>
        private void inOffice_MouseUp(object sender, MouseEventArgs e)
        {
            if (sender is ImageNode)
            {
                ImageNode node = (ImageNode)sender;
                if (this.flowChart.Selection.Shapes.Count > 0)
                {
                    foreach (Shape shape in this.flowChart.Selection.Shapes)
                    {
                        if (shape.Data is SubItem)
                        {
                            SubItem subItem = (SubItem)shape.Data;
                            this.SaveImageNodeLocation(subItem.ID, Point.Truncate(shape.Location));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Upserts into the position file. It loads the file or creates an empty ImageNodeLocation
        /// document, drops entries with the same node ID and current tree item ID, appends one
        /// Location element with X and Y children, and saves. Any exception is swallowed, so if the
        /// file cannot be written the position is simply not kept.
        /// </summary>
        private void SaveImageNodeLocation(string imageNodeId, Point location)
        {
            if (this.SubItemCurrentNode == null)
                return;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities referenced by
                // the file.
                xmlDoc.XmlResolver = null;
                XmlDeclaration xDec;
                XmlElement xEle;
                if (File.Exists(TOPO_NODE_LOCATION_XML_PATH))
                {
                    xmlDoc.Load(TOPO_NODE_LOCATION_XML_PATH);
                }
                else
                {
                    xDec = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                    xmlDoc.AppendChild(xDec);
                    xEle = xmlDoc.CreateElement("ImageNodeLocation");
                    xmlDoc.AppendChild(xEle);
                }
                XmlNode root = xmlDoc.SelectSingleNode("ImageNodeLocation");
                XmlNodeList list = xmlDoc.SelectSingleNode("ImageNodeLocation").ChildNodes;
                XmlElement xe;
                foreach (XmlNode xn in list)
                {
                    xe = (XmlElement)xn;
                    if (imageNodeId == xe.GetAttribute("ImageNodeId") &&
                         this.SubItemCurrentNode.ID == xe.GetAttribute("CurrentTreeNodeId"))
                    {
                        root.RemoveChild(xe);
                    }
                }
                //写入
                XmlElement xeChild;
                xeChild = xmlDoc.CreateElement("Location");
                xeChild.SetAttribute("CurrentTreeNodeId", this.SubItemCurrentNode.ID);
                xeChild.SetAttribute("ImageNodeId", imageNodeId);
                XmlElement xeX = xmlDoc.CreateElement("X");
                xeX.InnerText = location.X.ToString();
                xeChild.AppendChild(xeX);
                xeX = xmlDoc.CreateElement("Y");
                xeX.InnerText = location.Y.ToString();
                xeChild.AppendChild(xeX);

                root.AppendChild(xeChild);
                xmlDoc.Save(TOPO_NODE_LOCATION_XML_PATH);
            }
            catch { }
        }
        /// <summary>
        /// Returns (0, 0) when there is no current tree item, no file, no matching entry, or any
        /// read or parse error. Callers treat (0, 0) as "nothing saved" and use their default
        /// layout. If several entries match, the last one read wins; a missing X or Y child leaves
        /// that coordinate at 0.
        /// </summary>
        private Point GetLocationByImageNodeId(string nodeId)
        {
            Point p = new Point();
            if (this.SubItemCurrentNode == null)
                return p;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (File.Exists(TOPO_NODE_LOCATION_XML_PATH))
                {
                    xmlDoc.Load(TOPO_NODE_LOCATION_XML_PATH);
                }
                else
                {
                    return p;//不存在则返回空点
                }
                XmlNode root = xmlDoc.SelectSingleNode("ImageNodeLocation");
                XmlNodeList list = xmlDoc.SelectSingleNode("ImageNodeLocation").ChildNodes;
                XmlElement xe = null;
                XmlElement xeChild = null;
                foreach (XmlNode xn in list)
                {
                    xe = (XmlElement)xn;
                    if (nodeId == xe.GetAttribute("ImageNodeId") &&
                         this.SubItemCurrentNode.ID == xe.GetAttribute("CurrentTreeNodeId"))
                    {
                        foreach (XmlNode xc in xe.ChildNodes)
                        {
                            xeChild = (XmlElement)xc;
                            if (xeChild.Name == "X")
                                p.X = int.Parse(xeChild.InnerText);
                            if (xeChild.Name == "Y")
                                p.Y = int.Parse(xeChild.InnerText);
                        }
                    }
                }
            }
            catch { }
            return p;
        }
        /// <summary>
        /// 结点单击右键将消除其他结点的选中状态，保证在进行属性操作时只有一个结点被选中.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OfficeNode_MouseDown(object sender, MouseEventArgs e)
        {
            // The selection is cleared before this node is selected, so right-click actions see
            // exactly one selected node.
            if (e.Button == MouseButtons.Right)
            {
                this.ClearSelection();
                (sender as ImageNode).Selected = true;
            }
        }

        /// <summary>
        /// Selecting an office node updates the header statistics and remembers the office for
        /// later refreshes; selecting any other node clears it.
        /// </summary>
        private void inOffice_Select(object sender, EventArgs e)
        {
            if (sender is ImageNode && (sender as ImageNode).Data is Office)
            {
                this.InsertOffice((sender as ImageNode).Data as Office);
                this.currentSelectOffice = (sender as ImageNode).Data as Office;
            }
            else
            {
                this.currentSelectOffice = null;
            }
        }

        /// <summary>
        /// Builds a two-line hint: platform devices with their availability, then front devices
        /// with theirs. Availability is 100 minus the integer percentage of disconnect alarms: 7
        /// counted servers with 2 disconnect alarms give 100 - 200 / 7 = 100 - 28 = 72.
        /// VirtualCenterServer and VirtualF5InputServer devices are left out of the server count,
        /// but their alarms still count. The front-device total adds cameras to encoders, while its
        /// ratio divides by encoders only. An empty set shows 100. As a side effect it switches the
        /// header to the office panel.
        /// </summary>
        private string GetOfficeToolTipText(Office o)
        {
            plOffice.Visible = true;
            plPlatform.Visible = false;
            int countOfOffline = 0;
            IDNameCollection<EncoderDevice> encoderCatalast = ModuleManagerHelper.GetItems<EncoderDevice>(o);
            IDNameCollection<CameraDevice> cameraCatalast = ModuleManagerHelper.GetItems<CameraDevice>(o);
            foreach (EncoderDevice encoder in encoderCatalast)
            {
                foreach (Alarm alarm in encoder.Alarms)
                {
                    if (alarm.Fault == Alarm.DisConnect)
                    {
                        countOfOffline++;
                    }
                }
            }
            int countOfOfflineServer = 0;
            int countOfServer = 0;
            IDNameCollection<PlatformDevice> platformCatalast = ModuleManagerHelper.GetItems<PlatformDevice>(o);
            foreach (PlatformDevice pd in platformCatalast)
            {
                foreach (Alarm alarm in pd.Alarms)
                {
                    if (alarm.Fault == Alarm.DisConnect)
                    {
                        countOfOfflineServer++;
                    }
                }
                if (!(pd is VirtualCenterServer) && !(pd is VirtualF5InputServer))
                {
                    countOfServer++;
                }
            }
            return String.Format(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Topographic.PlatformDevice") + "{0}，" + ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Topographic.AvailabilityRatio") + "{1}%",
                     countOfServer.ToString(),countOfServer==0?"100":(100 - ((countOfOfflineServer * 100) / countOfServer)).ToString())+
                    "\n"+String.Format(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Topographic.FrontDevice") + "{0}，" + ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Topographic.AvailabilityRatio") + "{1}%",
                    (cameraCatalast.Count + encoderCatalast.Count).ToString(), encoderCatalast.Count == 0 ? "100" : (100 - ((countOfOffline * 100) / encoderCatalast.Count)).ToString());

        }

        /// <summary>
        /// Fills the office header with the office name, encoder and camera counts with the encoder
        /// offline percentage, and the platform server count with its offline percentage.
        /// Percentages are integer divisions of disconnect alarms by device count: 3 of 8 encoders
        /// gives 300 / 8 = 37. An empty set shows 0.
        /// </summary>
        private void InsertOffice(Office o)
        {
            plOffice.Visible = true;
            plPlatform.Visible = false;
            this.lbName.Text = o.Name;
            int countOfOffline = 0;
            IDNameCollection<EncoderDevice> encoderCatalast = ModuleManagerHelper.GetItems<EncoderDevice>(o);
            IDNameCollection<CameraDevice> cameraCatalast = ModuleManagerHelper.GetItems<CameraDevice>(o);
            foreach (EncoderDevice encoder in encoderCatalast)
            {
                foreach (Alarm alarm in encoder.Alarms)
                {
                    if (alarm.Fault == Alarm.DisConnect)
                    {
                        countOfOffline++;
                    }
                }
            }
            int countOfOfflineServer = 0;
            int countOfServer = 0;
            IDNameCollection<PlatformDevice> platformCatalast = ModuleManagerHelper.GetItems<PlatformDevice>(o);
            foreach (PlatformDevice pd in platformCatalast)
            {
                foreach (Alarm alarm in pd.Alarms)
                {
                    if (alarm.Fault == Alarm.DisConnect)
                    {
                        countOfOfflineServer++;
                    }
                }
                if (!(pd is VirtualCenterServer) && !(pd is VirtualF5InputServer))
                {
                    countOfServer++;
                }
            }

            this.lbEncoder.Text = String.Format(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.EncoderDevice.Name") + " {0}," + ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Topographic.OfflineRatio") + "{1} % ;"+ ResourceService.GetString("TORTAVIA.NetView.Zxvnms.CameraDevice.Name") + " {2};", encoderCatalast.Count.ToString(),
                                                encoderCatalast.Count == 0 ? "0" : (countOfOffline * 100 / encoderCatalast.Count).ToString(),cameraCatalast.Count.ToString());
            this.lbPlatform.Text = String.Format(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Topographic.PlatformServer") + " {0}," + ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Topographic.OfflineRatio") + " {1} %", countOfServer.ToString(), countOfServer == 0 ? "0" : ((countOfOfflineServer * 100) / countOfServer).ToString());
            
        }

        /// <summary>
        /// Platform variant of the header. It counts the office's items through o.Items rather than
        /// ModuleManagerHelper.GetItems, and it recognises a disconnect alarm by the fault's type
        /// rather than by comparing with Alarm.DisConnect.
        /// </summary>
        private void InsertPlatform(Office o)
        {
            plOffice.Visible = false;
            plPlatform.Visible = true;
            this.lbName.Text = o.Name;
            int countOfOfflineServer = 0;
            int countOfServer = 0;
            ICollection<PlatformDevice> platformCatalast = o.Items.GetItems<PlatformDevice>();

            foreach (PlatformDevice pd in platformCatalast)
            {
                foreach (Alarm alarm in pd.Alarms)
                {
                    if (alarm.Fault is DisConnectFaultType)
                    {
                        countOfOfflineServer++;
                    }
                }
                if (!(pd is VirtualCenterServer) && !(pd is VirtualF5InputServer))
                {
                    countOfServer++;
                }
            }

            this.lbPlatformShow.Text = String.Format(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Topographic.PlatformServer") + "{0} ," + ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Topographic.OfflineRatio") + " {1} %", countOfServer.ToString(), countOfServer == 0 ? "0" : ((countOfOfflineServer * 100) / countOfServer).ToString());
    
        }

        /// <summary>
        /// Rebuilds the tree in two levels, each encoder of the office with its cameras beneath.
        /// Each node's Tag holds the device for treeView1_AfterSelect.
        /// </summary>
        private void FillEncoderDevice(Office o)
        {
            this.flowChart.Zoom = 80;
            this.ClearFlowChart();
            // The tree is cleared first, so switching offices replaces the list rather than
            // appending to it.
            this.treeView1.Nodes.Clear();
            foreach (EncoderDevice d in o.Items.GetItems<EncoderDevice>())
            {
                TreeNode tn = this.treeView1.Nodes.Add(d.Name);
                tn.ImageIndex = 0;
                tn.Tag = d;
                // UpdateIcon runs before SelectedImageIndex is copied, so the selected icon
                // matches the normal one.
                UpdateIcon(tn);
                tn.SelectedImageIndex = tn.ImageIndex;
                // Only CameraDevice sub-devices are listed under an encoder.
                foreach (CameraDevice subdevice in d.GetSubDevices<CameraDevice>())
                {
                    TreeNode snode = tn.Nodes.Add(subdevice.Name);
                    snode.ImageIndex = 1;
                    snode.Tag = subdevice;
                    UpdateIcon(snode);
                    snode.SelectedImageIndex = snode.ImageIndex;
                }

            }
        }

        /// <summary>
        /// A device that reports a connection state switches to index 2 when disconnected. A camera
        /// that does not report one switches to index 3 when it has any alarm. A camera that does
        /// report a connection state never gets the alarm icon, and otherwise the index set by the
        /// caller stays.
        /// </summary>
        private void UpdateIcon(TreeNode tn)
        {
            Device device = tn.Tag as Device;
            IConnectionState deviceConnected = device as IConnectionState;

            if (deviceConnected != null)
            {
                if ((deviceConnected.ConnectionState == TORTAVIA.NetView.Module.Entity.ConnectionState.DisConnected))
                {
                    tn.ImageIndex = 2;
                    tn.SelectedImageIndex = 2;
                }
            }
            else if (device is CameraDevice)//摄像机
            {
                if (device.Alarms.Count > 0)//显示是否有告警
                {
                    tn.ImageIndex = 3;
                    tn.SelectedImageIndex = 3;
                }
            }
        }
        /// <summary>
        /// Platform view: the center node defaults to (400, 20), with one node per platform device
        /// of the office other than VirtualF5InputServer and VirtualCenterServer. Devices fill rows
        /// of six, 150 px apart and 130 px per row: device i = 6 lands at X = 30 and Y = 40 + (6 /
        /// 6 + 1) * 130 = 300.
        /// </summary>
        public void ShowDeviceRelation(Office o, ShowType type)
        {
            this.flowChart.Zoom = 80;
            this.ClearFlowChart();
            int left = 30;
            this.InsertPlatform(o);
            CenterServer c = ModuleManager.Instance.CenterServer;

            ImageNode centerNode = this.GetNodeByData(c);
            centerNode.MouseUp += new MouseEventHandler(inOffice_MouseUp);
            Point p = this.GetLocationByImageNodeId(c.ID);
            if (p.X == 0 && p.Y == 0)
                centerNode.Location = new Point(400, 20);
            else
                centerNode.Location = p;
            int i = 0;
            foreach (PlatformDevice d in o.Items.GetItems<PlatformDevice>())
            {
                if (!(d is VirtualF5InputServer) && !(d is VirtualCenterServer))
                {
                    ImageNode fn = this.GetNodeByData(d);
                    // Each device is joined from the center by a master relation; an existing
                    // connection in the same direction is reused.
                    this.CreateConnectionForOffice(centerNode, fn, new MyMasterRelation(c, d));
                    left = 30 + (i % 6) * 150;
                    fn.MouseUp += new MouseEventHandler(inOffice_MouseUp);
                    p = this.GetLocationByImageNodeId(d.ID);
                    if (p.X == 0 && p.Y == 0)
                        fn.Location = new Point(left, 40 + (i / 6 + 1) * 130);
                    else
                        fn.Location = p;
                    i++;
                }
            }
        }


        private void ShowVirtualLocation(Office o, ImageNode root, int i)
        {
            // Adds an office node that acts as a link: a hand cursor over it, and a mouse-down
            // that asks the parent TopoGraphicControl to show that office. It uses the same grid
            // as the platform view. Unlike the other node helpers, it always creates a new node
            // without looking for an existing one.
            ImageNode fn = new ImageNode();
            fn.Size = new Size(64, 64);
            fn.Image = ResourceService.GetBitmap("VBNet.Project.ServiceProject");
            fn.Text = o.Name;
            fn.Data = o;
            fn.Font = new Font("宋体", 9, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            fn.ShowHint = true;
            fn.Hint = this.GetOfficeToolTipText(o);
            this.flowChart.AddNode(fn);
            fn.MouseDown += new MouseEventHandler(VirtualLocationNode_MouseDown);
            fn.MouseEnter += new EventHandler(fnImage_MouseEnter);
            fn.MouseLeave += new EventHandler(fnImage_MouseLeave);
            
            fn.MouseUp += new MouseEventHandler(inOffice_MouseUp);
            int left = 30 + (i % 6) * 150;
            Point p = this.GetLocationByImageNodeId(o.ID);
            if (p.X == 0 && p.Y == 0)
                fn.Location = new Point(left, 40 + (i / 6 + 1) * 130);
            else
                fn.Location = p;
            
            // Joined to root as an office connection, so the edge carries no relation and no
            // label.
            this.CreateOfficeConnection(fn, root);

        }

        void fnImage_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
        }

        void fnImage_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void VirtualLocationNode_MouseDown( object sender, MouseEventArgs e )
        {
            // Requires this control's Parent to be a TopoGraphicControl; with any other parent, tc
            // is null.
            if( sender is ImageNode && ( sender as ImageNode ).Data is Office )
            {
                Office of = ( sender as ImageNode ).Data as Office;
                TopoGraphicControl tc = this.Parent as TopoGraphicControl;
                tc.ShowOfficeRelation( of );  

            }
        }

        /// <summary>
        /// Office-wide device view. Each encoder in the office is linked to its input and dispatch
        /// servers, and those servers to the center. Then the office's own input, dispatch and
        /// store servers are linked to the center, and finally the center node is moved. Edge
        /// direction differs by server kind: center to input server, but dispatch and store servers
        /// to center.
        /// </summary>
        public void ShowDeviceRelation(Office o)
        {
            // The center server is recorded as the shown device for this office-wide view.
            this.m_Device = ModuleManager.Instance.CenterServer;
            this.office = o;
            this.flowChart.Zoom = 80;
            this.ClearFlowChart();
            this.m_EncoderRightEdge = 30;
            this.m_InputRightEdge = 30;
            this.m_StoreRightEdge = 30;
            ICollection<EncoderDevice> all = ModuleManagerHelper.GetItems<EncoderDevice>(o);
            foreach (EncoderDevice d in all)
            {
                // Encoders sharing a server reuse its node and any existing connection, since both
                // helpers look up what is already on the canvas.
                this.ProcessEncoderTopoForOffice(d);
            }
            CenterServer center = ModuleManager.Instance.CenterServer;
            ImageNode centerNode = this.GetNodeByData(center);
            ICollection<InputServer> inputs = o.Items.GetItems<InputServer>();
            foreach (InputServer input in inputs)
            {
                ImageNode inputNode = this.GetNodeByData(input);
                this.CreateConnectionForOffice(centerNode, inputNode, new MyMasterRelation(center, input));
            }
            ICollection<DispatchServer> disptchs = o.Items.GetItems<DispatchServer>();
            foreach (DispatchServer d in disptchs)
            {
                ImageNode disNode = this.GetNodeByData(d);
                this.CreateConnectionForOffice(disNode, centerNode, new MyMasterRelation(center, d));
            }
            ICollection<StoreServer> stores = o.Items.GetItems<StoreServer>();
            foreach (StoreServer s in stores)
            {
                ImageNode storeNode = this.GetNodeByData(s);
                this.CreateConnectionForOffice(storeNode, centerNode, new MyMasterRelation(center, s));
            }
            // Runs last, after GetNodeByData has put the center node on the canvas, which this
            // step requires.
            this.AdjustCenterNodePosition();
        }
        //画某广播图设备的关系
        private void DrawEncoderDeviceRelationForCamera(ImageNode encoderNode, StoreServer[] stores, ArrayList allParentOffice, ArrayList allSubItem)
        {
            // Layout for an encoder, or for the encoder of a child device: the center, then the
            // input server linked to the center, then the dispatch server, then the store servers,
            // and last the office hierarchy above all these devices. The method returns early when
            // there is no dispatch server or no stores are expected, but it still draws the
            // hierarchy first.
            if (encoderNode == null)
                return;
            EncoderDevice encoder = encoderNode.Data as EncoderDevice;
            CenterServer center = ModuleManager.Instance.CenterServer;
            // Every drawn device is recorded in allSubItem and its ancestors in allParentOffice.
            // The final hierarchy therefore includes the offices of the center and of each server,
            // not only the encoder's.
            this.GetAllParentOffice(allParentOffice, center);
            allSubItem.Add(center);
            ImageNode centerNode = this.CreateDeviceNode(center);
            centerNode.MouseUp += new MouseEventHandler(inOffice_MouseUp);
            Point p = this.GetLocationByImageNodeId(center.ID);
            if (p.X != 0 && p.Y != 0)
                centerNode.Location = p;
            InputServer input = encoder.InputServer;

            IDeviceRelation inputMr = new MyInputRelation(input, encoder);
            if (input != null)
            {
                this.GetAllParentOffice(allParentOffice, input);
                allSubItem.Add(input);
                ImageNode inputNode = this.InitConnectionOnView(encoderNode, input, inputMr);
                inputNode.MouseUp += new MouseEventHandler(inOffice_MouseUp);
                p = this.GetLocationByImageNodeId(input.ID);
                if (p.X != 0 && p.Y != 0)
                    inputNode.Location = p;
                this.CreateConnection(inputNode, centerNode, new MyMasterRelation(center, input));
            }

            // Without a dispatch server, store servers are not drawn either.
            DispatchServer disServer = encoder.DispatchServer;
            if (disServer == null)
            {
                this.CreateConnectionSubItemAndParentOffice( allParentOffice, allSubItem );
                return;
            }
            MyDispatchRelation disMr = new MyDispatchRelation(disServer,encoder);
            this.GetAllParentOffice(allParentOffice, disServer);
            allSubItem.Add(disServer);
            ImageNode disNode = this.InitConnectionOnView(encoderNode, disServer, disMr);
            disNode.MouseUp += new MouseEventHandler(inOffice_MouseUp);
            p = this.GetLocationByImageNodeId(disServer.ID);
            if (p.X != 0 && p.Y != 0)
                disNode.Location = p;
            this.CreateConnection(disNode, centerNode, new MyMasterRelation(center, disServer));

            // countOfStoreServer was set by the caller; zero or less skips the store step even
            // when stores were passed.
            if (this.countOfStoreServer <= 0)
            {
                this.CreateConnectionSubItemAndParentOffice(allParentOffice, allSubItem);
                return;
            }

            this.indexOfStoreServer = 0;
            if (stores != null)
            {
                // Each store is linked to the center by a master relation. indexOfStoreServer is
                // incremented after each one, so the next store node lands 250 px further right:
                // the second store defaults to X = 1 * 250 + 50 = 300.
                foreach (StoreServer store in stores)
                {
                    // Slots after the collected stores are null, and the first null ends the loop.
                    if (store == null)
                        break;
                    MyStoreRelation storeMr = new MyStoreRelation(store,disServer);
                    this.GetAllParentOffice(allParentOffice, store);
                    allSubItem.Add(store);
                    ImageNode storeNode = this.CreateDeviceNode(store);
                    storeNode.MouseUp += new MouseEventHandler(inOffice_MouseUp);
                    p = this.GetLocationByImageNodeId(store.ID);
                    if (p.X != 0 && p.Y != 0)
                        storeNode.Location = p;
                    this.CreateConnection(storeNode, centerNode, new MyMasterRelation(center, store));
                    this.indexOfStoreServer++;
                }
            }
            
            this.CreateConnectionSubItemAndParentOffice(allParentOffice, allSubItem);
            GC.Collect(0);
        }

        private void CreateConnectionSubItemAndParentOffice(ArrayList allParentOffice, ArrayList allSubItem)
        {
            // Draws the offices recorded in allParentOffice from the root of the first recorded
            // device, then links each recorded device to its parent office node. allSubItem must
            // hold at least one item.
            this.ShowAllSubOffice(this.GetRootOffice((SubItem)allSubItem[0]), allParentOffice);
            ImageNode subItemImage = null;
            ImageNode parentImage = null;
            foreach (SubItem subItem in allSubItem)
            {
                subItemImage = this.GetNodeByData(subItem);
                parentImage = this.GetNodeByData(subItem.ParentOffice);
                this.CreateOfficeConnection(subItemImage, parentImage);
            }
        }

        private void ShowAllSubOffice(Office rootOffice,ArrayList allSubOffice)
        {
            // Recursive walk from rootOffice. It descends only into offices still in allSubOffice,
            // i.e. ancestors of the drawn devices, and removes each office from the list as soon
            // as it is drawn, so no office is drawn twice.
            if (allSubOffice.Count < 1)
                return;
            ImageNode fn2 = null;
            ImageNode fn1 ;
            Point p;
            p = new Point();
            int left = 40; //新的UI规范中左边距离改为40
            int ySpace = 40;//每一级离上一级的垂直距离
            int storeys = this.GetOfficeLevel(rootOffice,1); //得到父设备是第几层

            if (rootOffice == this.GetRootOffice(rootOffice)) 
            {
                fn1 = this.GetNodeForOffice(rootOffice, true);
                // The default root position is X = 40 * childCount / 2 and Y = 40 * level, and a
                // root is level 1: a root with 5 child offices goes to (100, 40).
                int xSpace = rootOffice.Items.GetItems<Office>().Count; //每一层子设备的个数
                fn1.Size = new Size(OFFICE_SIZE_WIDTH, OFFICE_SIZE_HEIGHT);
                fn1.ShowHint = true;
                fn1.Hint = this.GetOfficeToolTipText(rootOffice);
                p = this.GetLocationByImageNodeId(rootOffice.ID);
                if (p.X == 0 && p.Y == 0)
                    fn1.Location = new Point(left * xSpace/2, ySpace*storeys); //配置表为空时初始化画面
                else
                    fn1.Location = p;

                fn1.Select += new EventHandler(inOffice_Select);
                fn1.MouseUp += new MouseEventHandler(inOffice_MouseUp);
                fn1.Data = rootOffice;
                allSubOffice.Remove(rootOffice);
            }
            else
            {
                // In recursive calls the caller already drew this office, so its existing node is
                // looked up.
                fn1 = this.GetNodeByData(rootOffice);
            }
            int i = 0;
            int xOrder = rootOffice.Items.GetItems<Office>().Count;
            Office o;
            foreach (SubItem s in rootOffice.Items.GetItems<Office>())
            {
                if (s is Office)
                {
                    o = (Office)s;
                    // Offices not in the list are skipped together with their whole subtree.
                    if (allSubOffice.Contains(o))
                    {
                        storeys = this.GetOfficeLevel(o, 1);  //得到设备是第几层
                        fn2 = this.GetNodeForOffice(o, false);
                        // i counts drawn children and stays below xOrder inside the loop, so i /
                        // xOrder is 0 and the default X is 60. Y is 100 * level, e.g. 300 for a
                        // level-3 office.
                        left = 20 + (i / xOrder + 1) * 40   ; //得到距左边的距离
                        ySpace = 100;//得到每一级之间的垂直距离
                        fn2.Size = new Size(OFFICE_SIZE_WIDTH, OFFICE_SIZE_HEIGHT);
                        p = this.GetLocationByImageNodeId(s.ID);
                        if (p.X == 0 && p.Y == 0)
                            fn2.Location = new Point(left, ySpace * storeys);
                        else
                            fn2.Location = p;
                        fn2.Select += new EventHandler(inOffice_Select);
                        fn2.Data = o;
                        fn2.ShowHint = true;
                        fn2.Hint = this.GetOfficeToolTipText(o);
                        fn2.MouseUp += new MouseEventHandler(inOffice_MouseUp);
                        this.CreateOfficeConnection(fn2, fn1);
                        allSubOffice.Remove(o);
                        // Recursion follows right after the child is removed from the list, so
                        // deeper offices are drawn before the next sibling.
                        this.ShowAllSubOffice(o, allSubOffice); 
                        i++;
                    }
                }
            }
        }

        private int GetOfficeLevel(Office office,int level)
        {
            // Counts up the parent chain from the given level; called with 1, a top office returns
            // 1 and its grandchild returns 3.
            if (office.ParentOffice == null)
                return level;
            level++;
            return this.GetOfficeLevel(office.ParentOffice, level);
        }

        private Office GetRootOffice(SubItem subItem)
        {
            // Follows ParentOffice to the top. The topmost item must be an Office, otherwise the
            // cast throws InvalidCastException.
            if (subItem.ParentOffice == null)
                return (Office)subItem;
            return this.GetRootOffice(subItem.ParentOffice);
        }

        private void GetAllParentOffice(ArrayList allParentOffice, SubItem subItem)
        {
            // Adds every ancestor office of subItem, nearest first, skipping ones already in the
            // list; subItem itself is never added.
            if (subItem.ParentOffice == null)
                return;
            if (!allParentOffice.Contains(subItem.ParentOffice))
                allParentOffice.Add(subItem.ParentOffice);
            this.GetAllParentOffice(allParentOffice,subItem.ParentOffice);

        }

        /// <summary>
        /// Draws encoder→input server (input relation) and input server→center (master relation).
        /// An encoder without an input server gets no relation.
        /// </summary>
        private void DrawEncoderDeviceRelationForDIDO(ImageNode encoderNode )
        {
            if (encoderNode == null)
                return;
            EncoderDevice encoder = encoderNode.Data as EncoderDevice;
            InputServer input = encoder.InputServer;
            if (input == null)
                return;
            CenterServer center = ModuleManager.Instance.CenterServer;

            IDeviceRelation inputMr = new MyInputRelation(input, encoder);
            ImageNode inputNode = this.InitConnectionOnView(encoderNode, input, inputMr);
            inputNode.MouseUp += new MouseEventHandler(inOffice_MouseUp);
            Point p = this.GetLocationByImageNodeId(input.ID);
            if (p.X != 0 && p.Y != 0)
                inputNode.Location = p;
            IDeviceRelation centerMr = new MyMasterRelation(center, input);
            // The center node comes back from InitConnectionOnView with its MouseUp handler and
            // any saved position already applied.
            ImageNode centerNode = this.InitConnectionOnView(inputNode, center, centerMr);

        }

        private ImageNode InitConnectionOnView(ImageNode n, Device device, IDeviceRelation r)
        {
            // Shared step for chaining relations. It reuses or creates the node for device,
            // applies its saved position, connects n to it, and returns the device node so the
            // caller can continue the chain. The connection always runs from n to the device node,
            // so the caller's argument order sets its direction.
            ImageNode fnDevice = this.CreateDeviceNode(device);
            fnDevice.MouseUp += new MouseEventHandler(inOffice_MouseUp);
            Point p = this.GetLocationByImageNodeId(device.ID);
            if (p.X != 0 && p.Y != 0)
                fnDevice.Location = p;

            this.CreateConnection(n, fnDevice, r);

            return fnDevice;
        }
        private Garnebex.UI.GraphLib.Connections.Connection CreateConnection(Shape from, Shape to, IDeviceRelation dr)
        {
            LoggingService.Debug("设备关系类型：" + dr.GetType().Name);
            // Uses connector 1 of the source and connector 0 of the target, the opposite pair from
            // CreateOfficeConnection.
            Garnebex.UI.GraphLib.Connections.Connection c = this.flowChart.AddConnection(from.Connectors[1], to.Connectors[0]);
            c.ShowLabel = true;
            c.LineColor = Color.FromArgb(110, 191, 206);

            string key = "";
            // Relations created by this class report a domain relation type through IMyRelation,
            // so MyInputRelation is labelled under "InputRelation". Any other relation is looked
            // up by its own type name.
            if (dr is IMyRelation)
            {
                key = ((dr as IMyRelation).GetMyType()).Name;
            }
            else
            {
                key = dr.GetType().Name;
            }
            RelationInfo info = this.RelationInfoMap[key];
            c.Text = info.Name;
            c.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10);
            // Only child-device-to-encoder edges are drawn solid. Every other relation starts
            // dotted, and PingSection.DrawConnection switches an edge to solid when a ping reports
            // it connected.
            if (from.Data is EncoderChildrenDevice && to.Data is EncoderDevice)
                c.LineStyle = DashStyle.Solid;
            else
                c.LineStyle = DashStyle.Dot;
            c.LineWeight = 2;
            // Data keeps the relation, so ping routing can find the parent and child devices of
            // the edge.
            c.Data = dr;
            c.Select += new EventHandler(c_Select);
            return c;
        }
        /// <summary>
        /// Connections are deselected as soon as they are selected, so connections do not remain in
        /// the selection.
        /// </summary>
        private void c_Select(object sender, EventArgs e)
        {
            if (sender is Connection)
            {
                (sender as Connection).Selected = false;
            }
        }
        private ImageNode CreateDeviceNode(Device d)
        {
            // Returns the existing node for d if there is one. Otherwise it creates a 64 x 64 node
            // with the device image, a hint of name, ID and full path, and a default position by
            // device type plus jitter; an encoder or decoder lands near (415, 350). Callers apply
            // any saved position afterwards.
            foreach (Garnebex.IBuilder.UI.FlowChart.Nodes.Node fn in this.flowChart.Shapes)
            {
                if (fn.Data == d)
                {
                    return fn as ImageNode;
                }
            }
            ImageNode fnDevice = new ImageNode();
            fnDevice.Image = this.GetImageForDevice(d);
            fnDevice.Size = new Size(64, 64);
            fnDevice.Data = d;
            if (d is VirtualCenterServer)
            {
                if (this.IsInEnglishMode())
                {
                    fnDevice.Text = d.Name;
                }
                else
                {
                    fnDevice.Text = d.Name;
                }
            }
            else
            {
                fnDevice.Text = d.Name;
            }
            fnDevice.Font = new System.Drawing.Font("宋体", 9, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            fnDevice.ShowHint = true;
            fnDevice.Hint = "名称:" + d.Name + "\nID:" + d.ID + "\n" + ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Office.Name") + ":" +  d.GetFullPath();
            if (d is EncoderChildrenDevice)
            {
                fnDevice.Location = new System.Drawing.Point(515 + this.GetRandomFix(), 220 + this.GetRandomFix());
            }
            else if ((d is EncoderDevice) || (d is DecoderDevice))
            {
                fnDevice.Location = new System.Drawing.Point(415 + this.GetRandomFix(), 350 + this.GetRandomFix());
            }
            else if (d is InputServer)
            {
                fnDevice.Location = new System.Drawing.Point(235 + this.GetRandomFix(), 450 + this.GetRandomFix());
            }
            else if ((d is DispatchServer) || (d is TVSServer))
            {
                fnDevice.Location = new System.Drawing.Point(515 + this.GetRandomFix(), 430 + this.GetRandomFix());
            }
            else if (d is StoreServer)
            {
                fnDevice.Location = new System.Drawing.Point(indexOfStoreServer * 250 + 50 + this.GetRandomFix(), 550 + this.GetRandomFix());
            }
            else if (d is VirtualCenterServer)
            {
                // With stores present, the virtual center moves from about Y 580 to a fixed Y 620
                // with no vertical jitter, below the store row at about 550.
                if (this.countOfStoreServer == 0) //与下边的位置相同
                    fnDevice.Location = new System.Drawing.Point(350 + this.GetRandomFix(), 580 + this.GetRandomFix());
                else //在已有存储节点的情况下，该节点的位置向下low-down一点
                    fnDevice.Location = new System.Drawing.Point(350 + this.GetRandomFix(), 620 ); // 固定点
            }
            else
            {
                fnDevice.Location = new System.Drawing.Point(375 + this.GetRandomFix(), 410 + this.GetRandomFix());
            }
            // Each new device node resets the zoom to 75; treeView1_AfterSelect sets it back to 80
            // after drawing.
            this.flowChart.Zoom = 75;
            this.flowChart.AddNode(fnDevice);
            fnDevice.MouseDown += new MouseEventHandler(fn_MouseDown);
            return fnDevice;
        }
        private void fn_MouseDown(object sender, MouseEventArgs e)
        {
            // A left double-click pings the device behind the node, which must be a pingable
            // Device other than the center server; otherwise it warns. A right-click selects only
            // this node. The ping handler reads the canvas selection rather than sender, so it
            // acts on whatever is selected at that moment.
            if (e.Button == MouseButtons.Left && e.Clicks == 2)
            {
                LoggingService.Debug("用户双击拓扑图结点");
                ImageNode fn = sender as ImageNode;
                if (fn.Data is Device && fn.Data is IPingable && !(fn.Data is CenterServer))
                {
                    this.pingToolStripMenuItem_Click(sender, e);
                }
                else
                {
                    if (this.IsInEnglishMode())
                        MessageService.ShowWarning("The selected node is not for a pingable device.");
                    else
                        MessageService.ShowWarning("选中的结点不表示可Ping的设备类型.");
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                this.ClearSelection();
                (sender as ImageNode).Selected = true;
            }
        }

        private int GetRandomFix()
        {
            // Random.Next(30) returns 0 to 29, so the offset ranges from -15 to 14. This keeps
            // nodes of the same type from landing on exactly the same point.
            return this.r.Next(30) - 15;
        }

        private void CloseFlowChart()
        {
            // Deletes and disposes every connection, then every shape, with the control hidden so
            // it does not repaint while the collections shrink. Finally it disposes the canvas
            // itself; only RebuildFlowChart creates a new one.
            this.Visible = false;
            this.flowChart.ConnectionDeleted -= new Garnebex.UI.GraphLib.Delegates.ConnectionEventHandler(flowChart_ConnectionDeleted);
            this.flowChart.NodeDeleting -= new Garnebex.IBuilder.UI.FlowChart.Delegates.NodeCancelEventHandler(flowChart_NodeDeleting);
            while (this.flowChart.Connections.Count > 0)
            {
                Garnebex.UI.GraphLib.Connections.Connection c = this.flowChart.Connections[0];
                c.Delete();
                c.Dispose();
            }
            while (this.flowChart.Shapes.Count > 0)
            {
                Garnebex.IBuilder.UI.FlowChart.Nodes.Node n = this.flowChart.Shapes[0];
                n.Delete();
                n.Dispose();
            }
            this.Visible = true;
            this.flowChart.Dispose();
        }

        private void ClearFlowChart()
        {
            // Removes every shape but keeps the canvas. NodeDeleting is detached during the loop
            // because flowChart_NodeDeleting cancels deletion of the center-server node, which
            // would leave that node in Shapes. It is reattached afterwards.
            this.flowChart.NodeDeleting -= new Garnebex.IBuilder.UI.FlowChart.Delegates.NodeCancelEventHandler(flowChart_NodeDeleting);
            while (this.flowChart.Shapes.Count > 0)
            {
                Garnebex.UI.GraphLib.Basic.Target n = this.flowChart.Shapes[0];
                n.Delete();
            }
            this.flowChart.NodeDeleting += new Garnebex.IBuilder.UI.FlowChart.Delegates.NodeCancelEventHandler(flowChart_NodeDeleting);
            this.flowChart.Refresh();
        }

        private void flowChart_NodeDeleting(object sender, NodeCancelEventArgs e)
        {
            LoggingService.Debug("试图删除一个结点.");
            // Keeps the center-server node on the canvas when the user deletes nodes, with a
            // warning in the current language.
            if (e.Node.Data is CenterServer)
            {
                e.Cancel = true;
                if (this.IsInEnglishMode())
                    MessageService.ShowWarning("Node for Center Server cannot be deleted.");
                else
                    MessageService.ShowWarning("禁止删除中心服务器结点.");
                return;
            }
            else
                e.Cancel = false;
        }

        private void flowChart_ConnectionDeleted(object sender, ConnectionEventArgs e)
        {
        }

        private void flowChart_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            LoggingService.Debug("Mouse double click on flowchart.");
        }

        private void flowChart_DoubleClick(object sender, EventArgs e)
        {
            // Uses the first selected shape, and raises OfficeChanged only for an office node in
            // the office-only view.
            if (!this.flowChart.Selection.Empty && (this.flowChart.Selection.Shapes[0].Data is Office) && this.m_CurrentShowType==ShowType.OfficeOnly)
            {
                Office s = this.flowChart.Selection.Shapes[0].Data as Office;
                if (this.OfficeChanged != null)
                    this.OfficeChanged(this, new OfficeEventArgs(s));
            }
        }
        private void ClearSelection()
        {
            // Takes element 0 on every pass, relying on deselection removing the shape from
            // Selection.Shapes. The count is read once before the loop.
            int count = this.flowChart.Selection.Shapes.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    Shape n = this.flowChart.Selection.Shapes[0];
                    n.Selected = false;
                }
            }
        }

        #region Ping对象

       

        private Connection GetConnectionToCenter(PlatformDevice d)
        {
            // Finds the master-relation connection whose child is d and whose parent is a
            // VirtualCenterServer. Returns null when there is none, including when d is null.
            foreach (Connection c in this.flowChart.Connections)
            {
                IDeviceRelation r = c.Data as IDeviceRelation;
                if (r is MyMasterRelation && r.ChildDevice.Equals(d) && r.ParentDevice is VirtualCenterServer)
                {
                    return c;
                }
            }
            return null;
        }

        private Connection GetConnectionToCenter(Connection c)
        {
            PlatformDevice pd = c.To.Data as PlatformDevice;
            if (pd != null)
            {
                return this.GetConnectionToCenter(pd);
            }
            return null;
        }

        private void CreateRoutesForPU(ImageNode fn)
        {
            // Builds one route per relation connection leaving the encoder node: first the parent
            // server's connection to the virtual center, then the encoder's own connection.
            // Connections whose Data is not a relation, such as office connections, are skipped.
            // Section order matters because Ping assigns reply rows to sections by position.
            LoggingService.Info("正创建路由表......");
            LoggingService.Debug("Connections数量：" + this.flowChart.Connections.Count);
            this.routes.Clear();
            foreach (Connection aconn in this.GetConnectionsFromNode(fn))
            {
                IDeviceRelation dr = aconn.Data as IDeviceRelation;
                if (dr != null)
                {
                    PingRoute newer = new PingRoute();
                    Connection connTocen = this.GetConnectionToCenter(dr.ParentDevice as PlatformDevice);
                    newer.AddConnection(connTocen);
                    newer.AddConnection(aconn);
                    LoggingService.Debug("创建了一条路由的类型："+newer.GetRouteType());
                    LoggingService.Debug("路由是："+newer.RouteString());
                    this.routes.Add(newer);
                }
            }
            LoggingService.Info("路由数量：" + this.routes.Count);
        }

        private void CreateRoutesForServer(PlatformDevice pd)
        {
            // A platform server's route has a single section, its master connection to the virtual
            // center.
            LoggingService.Info("正创建路由表......");
            LoggingService.Debug("Connections数量：" + this.flowChart.Connections.Count);
            this.routes.Clear();
            
            Connection connTocen = this.GetConnectionToCenter(pd );
            PingRoute newer = new PingRoute();
            
            newer.AddConnection(connTocen);
           
            LoggingService.Debug("平台服务器创建了一条路由的类型： MyMasterRelation, " + newer.RouteString());
            this.routes.Add(newer);
        }
        private void PingAllRoutes()
        {
            // Routes are pinged one after another on the calling thread, and each waits for its
            // data set before the next is sent.
            LoggingService.Info("正Ping所有路由......");
            foreach (PingRoute pr in this.routes)
            {
                if (pr != null)
                {
                    pr.PingAndDraw();
                }
            }
        }

        private IList<Connection> GetAllLiveConnections()
        {
            // Collects the connections that the last ping marked OK, across all routes.
            IList<Connection> ret = new List<Connection>();

            foreach (PingRoute r in this.routes)
            {
                IList<Connection> live = r.GetLiveConnections();
                foreach (Connection c in live)
                {
                    ret.Add(c);
                }
            }
            return ret;
        }

        #endregion

        private void ProcessEncoderTopoForOffice(EncoderDevice ed)
        {
            // ed.Refresh is called before its input and dispatch servers are read. Connections run
            // encoder to input, encoder to dispatch, input to center and dispatch to center;
            // CreateConnectionForOffice skips any that already exist in the same direction.
            ImageNode encoderNode = this.GetNodeByData(ed);
            ed.Refresh();
            ImageNode inputNode = ed.InputServer == null ? null : this.GetNodeByData(ed.InputServer);
            if (inputNode != null)
                this.CreateConnectionForOffice(encoderNode, inputNode, new MyInputRelation(ed.InputServer,ed));
            ImageNode dispatchNode = ed.DispatchServer == null ? null : this.GetNodeByData(ed.DispatchServer);
            if (dispatchNode != null)
                this.CreateConnectionForOffice(encoderNode, dispatchNode, new MyDispatchRelation(ed.DispatchServer,ed));
            CenterServer center = ModuleManager.Instance.CenterServer;
            ImageNode centerNode = this.GetNodeByData(center);
            if (inputNode != null)
                this.CreateConnectionForOffice(inputNode, centerNode, new MyMasterRelation(center, ed.InputServer));
            if (dispatchNode != null)
                this.CreateConnectionForOffice(dispatchNode, centerNode, new MyMasterRelation(center, ed.DispatchServer));
        }
        //如果已经有了这个节点了直接返回 
        private ImageNode GetNodeForOffice(Office d, bool isRoot)
        {
            // Returns the existing node for the office or creates one with an alarm-level image,
            // leaving size, position, hint and handlers to callers. Also resets m_InputRightEdge
            // to 30 on every call.
            m_InputRightEdge = 30;//重置位置
            foreach (Garnebex.IBuilder.UI.FlowChart.Nodes.Node fn in this.flowChart.Shapes)
            {
                if (fn.Data == d)
                {
                    return fn as ImageNode;
                }
            }
            ImageNode fnDevice = new ImageNode();
            fnDevice.Image = this.GetImageForOffice(d, isRoot);
            fnDevice.Data = d;
            fnDevice.Text = d.Name;
            fnDevice.Font = new System.Drawing.Font("宋体", 9, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.flowChart.AddNode(fnDevice);
            return fnDevice;
            
        }

        private Image GetImageForOffice(Office o,bool isRoot)
        {
            // Root and sub offices use separate image sets. -1 (no alarms) gives the plain office
            // image, and any level not matched falls back to the low-alarm image.
            int level = this.GetTopAlarmLevelForOffice(o);
            if (isRoot)
                switch (level)
                {
                    case -1: return ResourceService.GetBitmap("TORTAVIA.NetView.Topo.Office");
                    case (int)AlarmLevel.High: return ResourceService.GetBitmap("TORTAVIA.NetView.Topo.UpperOffice.AlarmHigh");
                    case (int)AlarmLevel.Middle: return ResourceService.GetBitmap("TORTAVIA.NetView.Topo.UpperOffice.AlarmMiddle");
                    case (int)AlarmLevel.Low: return ResourceService.GetBitmap("TORTAVIA.NetView.Topo.UpperOffice.AlarmLow");
                    default: return ResourceService.GetBitmap("TORTAVIA.NetView.Topo.UpperOffice.AlarmLow");
                }
            else
                switch (level)
                {
                    case -1: return ResourceService.GetBitmap("TORTAVIA.NetView.Topo.OfficeSub");
                    case (int) AlarmLevel.High: return ResourceService.GetBitmap("TORTAVIA.NetView.Topo.LowerOffice.AlarmHigh");
                    case (int) AlarmLevel.Middle: return ResourceService.GetBitmap("TORTAVIA.NetView.Topo.LowerOffice.AlarmMiddle");
                    case (int) AlarmLevel.Low: return ResourceService.GetBitmap("TORTAVIA.NetView.Topo.LowerOffice.AlarmLow");
                    default: return ResourceService.GetBitmap("TORTAVIA.NetView.Topo.LowerOffice.AlarmLow");
                }
        }

        private int GetTopAlarmLevelForOffice(Office o)
        {
            // Scans all alarms known to the module manager but counts only those whose device's
            // ParentOffice is this office, so alarms in sub-offices do not change its icon.
            // Returns the highest level present (High over Middle over Low), or -1 when there are
            // none.
            int countOfLevelHigh = 0;
            int countOfLevelMid = 0;
            int countOfLevelLow = 0;
            foreach (Alarm s in ModuleManager.Instance.Alarms)
            {
                if (s.Device.ParentOffice == o)
                {
                    switch (s.Level)
                    {
                        case AlarmLevel.High: countOfLevelHigh++; break;
                        case AlarmLevel.Middle: countOfLevelMid++; break;
                        case AlarmLevel.Low: countOfLevelLow++; break;
                    }
                }
            }
            if (countOfLevelHigh > 0)
                return (int)AlarmLevel.High;
            else if (countOfLevelMid > 0)
                return (int)AlarmLevel.Middle;
            else if (countOfLevelLow > 0)
                return (int)AlarmLevel.Low;
            return -1;
            
        }

        private Image GetImageForDevice(Device d)
        {
            // Cameras and platform devices have their own images; every other device, decoders
            // included, uses the encoder image.
            if (d is CameraDevice)
            {
                return ResourceService.GetBitmap("TORTAVIA.NetView.Topo.Camara");
            }
            else if (d is PlatformDevice)
            {
                return ResourceService.GetBitmap("TORTAVIA.NetView.Topo.Platform");
            }
            else
            {
                return ResourceService.GetBitmap("TORTAVIA.NetView.Topo.Encoder");
            }
        }

        private ImageNode GetNodeByData(SubItem d)
        {
            // Like CreateDeviceNode, but it sets no default position and accepts any SubItem. For
            // an office, d as Device is null, which falls through to the encoder image.
            foreach (Garnebex.IBuilder.UI.FlowChart.Nodes.Node fn in this.flowChart.Shapes)
            {
                if (fn.Data == d)
                {
                    return fn as ImageNode;
                }
            }
            ImageNode fnDevice = new ImageNode();
            fnDevice.Size = new Size(64, 64);//修改在右键刷新时图标会变成原来大小的BuG
            fnDevice.Image = this.GetImageForDevice(d as Device);
            fnDevice.Text = d.Name;
            fnDevice.Data = d;
            fnDevice.Font = new System.Drawing.Font("宋体", 9, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            fnDevice.ShowHint = true;
            fnDevice.Hint = "名称:" + d.Name + "\nID:" + d.ID + "\n" + ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Office.Name") + ":" +  d.GetFullPath();
            this.flowChart.AddNode(fnDevice);
            fnDevice.MouseDown += new MouseEventHandler(fn_MouseDown);
            return fnDevice;

        }

        private Garnebex.UI.GraphLib.Connections.Connection CreateConnectionForOffice(Garnebex.IBuilder.UI.FlowChart.Nodes.Node fn1, Garnebex.IBuilder.UI.FlowChart.Nodes.Node fn2, IDeviceRelation r)
        {
            // Reuses a connection only if it runs from fn1 to fn2; the reverse direction counts as
            // a different connection and a new one is created.
            foreach (Connection c in this.flowChart.Connections)
            {
                if (c.From.Owner.Equals(fn1) && c.To.Owner.Equals(fn2))
                {
                    return c;
                }
            }
            return this.CreateConnection(fn1, fn2, r);
        }

        private IList<Connection> GetConnectionsFromNode( Garnebex.IBuilder.UI.FlowChart.Nodes.Node from )
        {
            IList<Connection> ret = new List<Connection>();
            foreach (Connection c in this.flowChart.Connections)
            {
                if (c.From.Owner.Equals(from))
                {
                    ret.Add(c);
                }
            }
            return ret;
        }
        private Garnebex.UI.GraphLib.Connections.Connection CreateOfficeConnection(Garnebex.IBuilder.UI.FlowChart.Nodes.Node from, Garnebex.IBuilder.UI.FlowChart.Nodes.Node to)
        {
            // Office link from connector 0 of from to connector 1 of to, solid and without label
            // text. The from-to direction is checked before a duplicate would be created.
            foreach (Connection c in this.flowChart.Connections)
            {
                if (c.From.Owner.Equals(from) && c.To.Owner.Equals(to))
                {
                    return c;
                }
            }
            Garnebex.UI.GraphLib.Connections.Connection conn = this.flowChart.AddConnection(from.Connectors[0], to.Connectors[1]);
            conn.ShowLabel = true;
            conn.LineStyle = DashStyle.Solid;
            conn.LineColor = Color.FromArgb(110, 191, 206);
            // Data is an empty string rather than a relation, so ping routing ignores these edges.
            conn.Data = "";
            conn.Select += new EventHandler(c_Select);
            return conn;
        }

        private bool HasStoreNode()
        {
            // The foreach casts every shape on the canvas to ImageNode.
            foreach (ImageNode n in this.flowChart.Shapes)
            {
                if (n.Data is StoreServer)
                    return true;
            }
            return false;
        }

        private void AdjustCenterNodePosition()
        {
            // Moves the center node horizontally to a third of the store or input right edge, and
            // without stores also lifts it 200 px. A result below 30 becomes 150: with the edges
            // at their reset value of 30, 30 / 3 = 10, so X is 150. A center node must already be
            // on the canvas.
            ImageNode n = null;
            foreach (ImageNode image in this.flowChart.Shapes)
            {
                if (image.Data is CenterServer)
                {
                    n = image;
                    break;
                }
            }
            Point p = n.Location;
            if (this.HasStoreNode())
            {
                p.X = this.m_StoreRightEdge / 3;
            }
            else
            {
                p.X = this.m_InputRightEdge / 3;
                p.Y -= 200;
            }
            if (p.X < 30)
                p.X = 150;
            n.Location = p;
        }

        internal void AdjustScrollBar()
        {
            // Only resets the zoom to 80 percent.
            this.flowChart.Zoom = 80;
        }

        internal void AdjustEdge()
        {
            // Skipped on an empty canvas.
            if (flowChart.Shapes.Count > 0)
                this.flowChart.Graph.AdjustControl1();
        }

        internal void SaveToBitmap(string filename)
        {
            this.flowChart.SaveImage(filename);
        }

        internal int Zoom
        {
            get
            {
                LoggingService.Debug("FlowChart Zoom Get:" + this.flowChart.Zoom);
                return this.flowChart.Zoom;
            }
            set
            {
                // Values outside 50 to 200, or equal to the current zoom, are ignored without
                // error.
                if (this.flowChart.Zoom != value && value >= 50 && value <= 200)
                {
                    this.flowChart.Zoom = value;
                    LoggingService.Debug("FlowChart Zoom Set:" + this.flowChart.Zoom);
                }
            }
        }
        public void pingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Requires exactly one selected node that is pingable and not the center server.
            // Encoders are pinged over every relation leaving them, and non-virtual platform
            // servers over their link to the virtual center. Other pingable devices pass this
            // check but send nothing.
            if (this.flowChart.Selection.Shapes.Count == 1
                && this.flowChart.Selection.Shapes[0].Data is IPingable
                && !(this.flowChart.Selection.Shapes[0].Data is CenterServer))
            {
                this.Cursor = Cursors.WaitCursor;
                Device d = this.flowChart.Selection.Shapes[0].Data as Device;
                if (d != null)
                {
                    LoggingService.Debug("正在Ping该设备：" + d.Name);
                    if (d is EncoderDevice)
                    {
                        this.CreateRoutesForPU(this.flowChart.Selection.Shapes[0] as ImageNode);
                        this.PingAllRoutes();
                    }
                    else if (d is PlatformDevice && !(d is VirtualCenterServer))
                    {
                        this.CreateRoutesForServer(d as PlatformDevice);
                        this.PingAllRoutes();
                    }
                }
            }
            else
            {
                if (this.IsInEnglishMode())
                    MessageService.ShowWarning("The selected node is not for a pingable device.");
                else
                    MessageService.ShowWarning("选中的结点不表示可Ping的设备类型.");
            }
            // The cursor is reset on every path, including after the warning.
            this.Cursor = Cursors.Default;
        }

        private void contextMenuStrip1_Opened(object sender, EventArgs e)
        {
            LoggingService.Debug("Flow chart contextmenustrip opened here.");
            // Ping is enabled only for pingable devices other than the center server. The Property
            // item's final state follows the SubItem check at the end, which overrides the earlier
            // enable.
            if (this.flowChart.Selection.Shapes.Count < 1
                || !(this.flowChart.Selection.Shapes[0].Data is Device))
            {
                this.pingToolStripMenuItem.Enabled = false;
                PropertyToolStripMenuItem.Enabled = false;
                return;
            }
            PropertyToolStripMenuItem.Enabled = true;
            Device device = this.flowChart.Selection.Shapes[0].Data as Device;
            if (device is IPingable && !(device is CenterServer))
                this.pingToolStripMenuItem.Enabled = true;
            else
                this.pingToolStripMenuItem.Enabled = false;
            if (this.flowChart.Selection.Shapes.Count > 0 && this.flowChart.Selection.Shapes[0].Data is SubItem)
            {
                tsmiAlarm.Enabled = true;
                PropertyToolStripMenuItem.Enabled = true;
            }
            else
            {
                tsmiAlarm.Enabled = false;
                PropertyToolStripMenuItem.Enabled = false;
            }
        }

        
        public void PropertyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the item editor for the first selected shape when its Data is a SubItem.
            if ((this.flowChart.Selection.Shapes.Count >= 1) && (this.flowChart.Selection.Shapes[0].Data is SubItem))
            {
                SubItem item = this.flowChart.Selection.Shapes[0].Data as SubItem;
                DefaultItemEditor.Show(item);
            }
        }

        private void flowChart_SecectChange(object sender, SelectChangeEventArgs e)
        {
            // Only disables the items when the selection becomes empty; contextMenuStrip1_Opened
            // enables them again.
            if (this.flowChart.Selection.Shapes.Count <= 0)
            {
                this.pingToolStripMenuItem.Enabled = false;
                PropertyToolStripMenuItem.Enabled = false;
                tsmiAlarm.Enabled = false;
            }
        }
        /// <summary>
        /// 二级菜单上的告警查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void tsmiAlarm_Click(object sender, EventArgs e)
        {
            // Reads the first selected shape; the context menu enables this item only when that
            // shape's Data is a SubItem.
            SubItem subItem = flowChart.Selection.Shapes[0].Data as SubItem;
            
            if (subItem != null)
            {
                ShowDetail showdetail = new ShowDetail();
                showdetail.UpDateAlarm(subItem);
                showdetail.Show(this);
            }
            
        }

        #region Relation
        /// <summary>
        /// Holds a fixed parent and child. The property setters ignore assignments and Remove does
        /// nothing, so a relation keeps the devices it was constructed with.
        /// </summary>
        internal class MyAbstractRelation : IDeviceRelation
        {
            public MyAbstractRelation(Device parent, Device child)
            {
                this.parentDevice = parent;
                this.childDevice = child;
            }
            private Device parentDevice;
            private Device childDevice;
            public Device ParentDevice
            {
                get
                {
                    return this.parentDevice;
                }
                set
                {
                    
                }
            }
            public Device ChildDevice
            {
                get 
                {
                    return this.childDevice;
                }
                set
                {
                    
                }
            }

            public void Remove()
            {
            }
        }
        //父子关系
        internal class MyMasterRelation : MyAbstractRelation, IMyRelation
        {
            /// <summary>
            /// Each wrapper differs only in GetMyType, which names the domain relation type whose
            /// Name keys RelationInfoMap; this one is labelled as MasterRelation.
            /// </summary>
            public MyMasterRelation(Device p, Device c):base(p,c)
            {
            }
            # region IMyRelation 成员

            public Type GetMyType()
            {
                return typeof(MasterRelation);
            }

            #endregion
        }
        //存储关系
        internal class MyStoreRelation : MyAbstractRelation , IMyRelation
        {
            /// <summary>
            /// Labelled as StoreRelation.
            /// </summary>
            public MyStoreRelation(Device p, Device c )
                : base(p, c)
            {
       
            }
            #region IMyRelation 成员

            public Type GetMyType()
            {
                return typeof(StoreRelation);
            }

            #endregion
        }
        //输入关系
        internal class MyInputRelation : MyAbstractRelation, IMyRelation
        {
            /// <summary>
            /// Labelled as InputRelation; the parent is the server the child sends input to.
            /// </summary>
            public MyInputRelation(Device p, Device c )
                : base(p, c)
            {
            }
            #region IMyRelation 成员

            public Type GetMyType()
            {
                return typeof(InputRelation);
            }

            #endregion
        }
        //调度关系
        internal class MyDispatchRelation : MyAbstractRelation , IMyRelation
        {
            /// <summary>
            /// Labelled as DispachRelation, the key spelling used in InitRelationInfoMap.
            /// </summary>
            public MyDispatchRelation(Device p, Device c )
                : base(p, c)
            {
            }
            #region IMyRelation 成员

            public Type GetMyType()
            {
                return typeof(DispachRelation);
            }

            #endregion
        }
        //虚拟关系
        internal class MyVirtualRelation : MyAbstractRelation , IMyRelation
        {
            /// <summary>
            /// Labelled as VirtualRelation; used only between the center and a physical center
            /// server.
            /// </summary>
            public MyVirtualRelation(Device p, Device c )
                : base(p, c)
            {
            }
            #region IMyRelation 成员

            public Type GetMyType()
            {
                return typeof(VirtualRelation);
            }

            #endregion
        }
        /// <summary>
        /// Lets CreateConnection label the wrappers by the relation type they stand for instead of
        /// by their own class name.
        /// </summary>
        private interface IMyRelation
        {
            Type GetMyType();
        }
        #endregion
        #region Ping相关
        /// <summary>
        /// 一段链接的状态
        /// </summary>
        private class PingSection
        {
            /// <summary>
            /// One connection of a route, plus the state and time from the last ping; the state
            /// starts as Unconnected.
            /// </summary>
            private Connection connection;
            public Connection Connection
            {
                get
                {
                    return this.connection;
                }
            }

            private SectionState state = SectionState.Unconnected;
            private string time = "";
            public PingSection( Connection c )
            {
                this.connection = c;
            }

            public SectionState State
            {
                get { return this.state; }
                set
                {
                    this.state = value;
                }
            }

            public string Time
            {
                get { return this.time; }
                set { this.time = value; }
            }

            public IDeviceRelation GetRelationInstance()
            {
                IDeviceRelation ret = this.connection.Data as IDeviceRelation;
                return ret;
            }

            public Device GetTopDevice()
            {
                // Requires the connection's Data to be an IDeviceRelation; the relation's parent
                // is the top device and its child the bottom device.
                Device ret = (this.connection.Data as IDeviceRelation).ParentDevice;
                return ret;
            }

            public Device GetBottomDevice()
            {
                Device ret = (this.Connection.Data as IDeviceRelation).ChildDevice;
                return ret;
            }

            public void DrawConnection()
            {
                // Removes any earlier "(...)" status suffix before appending a new one. With no
                // "(", IndexOf returns -1 and Remove throws, which is caught, so the first drawing
                // keeps the label unchanged. "Input(Connected)" becomes "Input" and then
                // "Input(Connected)" again.
                try
                {
                    this.connection.Text = this.connection.Text.Remove(this.connection.Text.IndexOf('('));
                }
                catch (Exception)
                {
                }
                switch (this.state)
                {
                    case SectionState.OK:
                        this.connection.LineStyle = DashStyle.Solid;
                        // Checks Contains("en") on the raw language string, without the
                        // lower-casing that IsInEnglishMode applies.
                        if(ResourceService.Language.Contains("en"))
                            this.connection.Text += "(Connected)";
                        else
                            this.connection.Text += "(已连接)";
                        break;
                    default:
                        this.connection.LineStyle = DashStyle.Dot;
                        // Every non-OK state is drawn dotted, but only values up to NoResponse (3)
                        // add the unconnected suffix; an error code above 3 changes only the line
                        // style.
                        if (this.state <= SectionState.NoResponse)
                        {
                            if(ResourceService.Language.Contains("en"))
                                this.connection.Text += "(Unconnected)";
                            else
                                this.connection.Text += "(未连接)";
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// One ping reply row: the errorcode, later cast to SectionState, and the time text.
        /// </summary>
        internal struct ResultStruct
        {
            internal int Result;
            internal string Time;
            internal ResultStruct(int result, string time)
            {
                this.Result = result;
                this.Time = time;
            }
        }
        /// <summary>
        /// A chain of connections from the virtual center downward, pinged as one request.
        /// </summary>
        private class PingRoute
        {

            public void AddConnection(Connection c)
            {
                this.sections.Add(new PingSection(c));
            }

            public Type GetRouteType()
            {
                // Returns the wrapper type of the first non-master section, e.g. MyInputRelation
                // for an encoder route over an input server, or MyMasterRelation when every
                // section is a master relation.
                foreach (PingSection section in sections)
                {
                    IDeviceRelation ir = section.GetRelationInstance();
                    if (!(ir is MyMasterRelation))
                    {
                        return ir.GetType();
                    }
                }
                return typeof(MyMasterRelation);
            }

            private IList<Device> GetDevices()
            {
                // Lists the center first, then each section's parent and child in section order,
                // skipping duplicates and virtual centers. A route [input to virtual center,
                // encoder to input] gives [center, input server, encoder].
                IList<Device> ret = new List<Device>();
                ret.Add(ModuleManager.Instance.CenterServer);
                foreach (PingSection section in this.sections)
                {
                    Device top = section.GetTopDevice();
                    if (!ret.Contains(top) && !(top is VirtualCenterServer))
                        ret.Add(top);
                    top = section.GetBottomDevice();
                    if (!ret.Contains(top) && !(top is VirtualCenterServer))
                        ret.Add(top);
                }
                return ret;
            }

            private void Draw()
            {
                foreach (PingSection section in this.sections)
                {
                    section.DrawConnection();
                }
            }

            public void PingAndDraw()
            {
                this.Ping();
                this.Draw();
            }

            private void Ping()
            {
                // For the routes built here, removing the center leaves one device per section in
                // the same order, and reply row i is assigned to section i. For [input server,
                // encoder], row 0 sets the input-to-center section and row 1 the encoder-to-input
                // one. A failed send is logged and leaves section states unchanged.
                IList<Device> lstDevices = this.GetDevices();//取出要Ping的对象.
                // The center server is always at index 0 from GetDevices and is not pinged.
                lstDevices.RemoveAt(0);//去除中心服务器
                IList<ResultStruct> protocals = null;//结果集
                try
                {
                    protocals = this.SendProtocal(lstDevices);
                    if (protocals == null || protocals.Count <= 0)
                        return;
                }
                catch (Exception ex)
                {
                    LoggingService.Error("一条路由的Ping失败："+this.GetRouteType()+"\r\n" + ex.Message);
                    return;
                }
                LoggingService.Debug("路由类型："+GetRouteType());
                LoggingService.Debug("设备数目（不含中心）："+lstDevices.Count);
                LoggingService.Debug("Ping返回协议条数："+protocals.Count);
                LoggingService.Debug(this.GetResultStringForDebug(protocals)); 
                int count = protocals.Count;
                for (int i = 0; i < count; i++)
                {
                    PingSection section = this.sections[i];
                    section.State =  (SectionState)protocals[i].Result;
                    section.Time = protocals[i].Time;
                }
            }

            private IList<ResultStruct> SendProtocal(IList<Device> devices)
            {
                // Sends through the data proxy chosen by the first device's route path, so the
                // list must not be empty. It reads errorcode and time from each row of the
                // returned "Ping" table in order. A null data set gives null, and send errors are
                // rethrown with the original message appended.
                string pingStr = this.MakePingString(devices); //从设备列表中 获取发送协议的内容字符串
                DataSet ds = null;
                try
                {
                    ds = DataService.GetProxy(devices[0].IncludedRoute.RoutePath).ProcessToDataSet(pingStr);//返回从指定的路径返回的所有的协议消息
                    if( ds == null )
                        return null;
                }
                catch (Exception ex)
                {
                    throw new Exception("发送Ping协议失败，错误信息是：\r\n" + ex.Message);
                }
                IList<ResultStruct> ret = new List<ResultStruct>();
                DataRowCollection rows = ds.Tables["Ping"].Rows;
                foreach (DataRow r in rows)
                {
                    int result = Convert.ToInt32(r["errorcode"]);
                    string time = r["time"].ToString();
                    ret.Add(new ResultStruct(result, time));
                }
                return ret;
            }

            public string GetResultStringForDebug(IList<ResultStruct> result)
            {
                // Labels are indexed by result code and follow the same order as SectionState.
                string[] resstr = { "ping成功", "设备不在线", "发送失败", "发送成功后未收到回应" };
                string str = "Ping结果如下（含中心）：";
                foreach (ResultStruct rs in result)
                {
                    str += resstr[rs.Result] + ",";
                }
                return str;
            }

            private string MakePingString(IList<Device> devices)
            {
                // Builds an IE_SYSTEM_PING node holding node_number (the device count, center
                // excluded) and one child per device named node1, node2 and so on. Each child
                // carries the device ID and device_type 1 for platform devices or 2 otherwise; two
                // devices give node_number 2 with node1 and node2.
                ProtocolBuilder builder = new ProtocolBuilder(55971);
                ProtocolNode ieSystemPing = builder.CreateNode("IE_SYSTEM_PING"); 
                int deviceCount = devices.Count;//不含中心 
                ProtocolNode nodeNumber = ieSystemPing.CreateNode("node_number");
                nodeNumber.Value = deviceCount.ToString();
                for (int i = 1; i <= deviceCount; i++)
                {
                    Device device = devices[i-1];
                    ProtocolNode node = ieSystemPing.CreateNode("node" + i.ToString());
                    node.AddAttribute("device_id ", device.ID);
                    if (device is PlatformDevice)
                        node.AddAttribute("device_type", 1);
                    else
                        node.AddAttribute("device_type", 2);
                }
                // The Replace removes any space directly before a ">" in the generated XML.
                return builder.GetXML().Replace(" >", ">");
            }

            public IList<Connection> GetLiveConnections()
            {
                // Connections of the sections whose last state was OK.
                IList<Connection> ret = new List<Connection>();
                foreach (PingSection section in this.sections)
                {
                    if (section.State == SectionState.OK)
                        ret.Add(section.Connection);
                }
                return ret;
            }

            public string RouteString()
            {
                // Starts with a fixed label and appends every device from GetDevices, which itself
                // begins with the center server, each joined by "-->".
                string s = "(虚拟)中心服务器";
                IList<Device> ds = this.GetDevices();
                foreach (Device d in ds)
                {
                    s += "-->"+d.Name;
                }
                return s;
            }

            /// <summary>
            /// Sections in the order they were added; Ping and DrawConnection rely on that order.
            /// </summary>
            private IList<PingSection> sections = new List<PingSection>(); 
        }
        /// <summary>
        /// Values equal the errorcode numbers in the ping reply, which Ping casts directly to this
        /// enum.
        /// </summary>
        private enum SectionState
        {
            OK = 0,
            Unconnected = 1,
            SendFailed = 2,
            NoResponse = 3
        }
        #endregion
    }
}
