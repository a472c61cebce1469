/*
 * Shows a patrol queue's cameras as a details grid with columns for row number, camera name,
 * preset number, preset name, parent encoder and full path, plus any toolbars defined in the
 * add-in tree. The constructor builds the designer controls first, then the image list, toolbars
 * and column captions, and subscribes to language changes so the captions are re-read; Dispose
 * unsubscribes. InitList rebuilds every row from a list of PatrolCamera and stores each camera in
 * its row's Tag. Selection changes are copied back onto that camera's IsSelected flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.Core;
using TORTAVIA.NetView.Utility;

namespace VideoWallPatrol
{
    /// <summary>
    /// 列表控件
    /// </summary>
    public class ListViewControl : UserControl
    {
        /// <summary>
        /// 类构造方法
        /// </summary>
        public ListViewControl()
        {
            InitializeComponent();
            ImageList il = ImageListHelper.ImageList16X16;
            listView1.SmallImageList = il;
            Image cameraImage = ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.CameraDeviceOpen");
            // The open-camera image is added under the key CameraOpen, which InitList uses for
            // rows whose camera is playing.
            listView1.SmallImageList.Images.Add("CameraOpen", cameraImage);
            CreateToolBar();
            // Must run after InitializeComponent, because InitLanguage writes to the column
            // headers created there.
            InitLanguage();
            // Unsubscribed in Dispose, because the service keeps a reference to this control while
            // the handler is attached.
            ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged);
        }

        #region 字段
        /// <summary>
        /// Toolbars built from the add-in tree; this stays null when the tree node is missing,
        /// which UpdateTool checks.
        /// </summary>
        private ToolStrip[] tools;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnNo;
        private System.Windows.Forms.ColumnHeader columnCameraName;
        private System.Windows.Forms.ColumnHeader columnPreset;
        private System.Windows.Forms.ColumnHeader columnPresetName;
        private System.Windows.Forms.ColumnHeader columnParentOffice;
        private System.Windows.Forms.ColumnHeader columnPath;
        #endregion

        #region 方法
        /// <summary>
        /// 创建工具栏
        /// </summary>
        private void CreateToolBar()
        {
            string treeNode = "/Zxvnms/Workbench/VideoWallPatrol/View/ToolBars";
            // Without this node no toolbars are created and tools stays null.
            if (AddInTree.ExistsTreeNode(treeNode))
            {
                tools = ToolbarService.CreateToolbars(this, treeNode);
                if (tools != null)
                {
                    foreach (ToolStrip t in tools)
                    {
                        // Each toolbar becomes a child control next to listView1.
                        Controls.Add(t);
                    }
                }
            }
        }

        /// <summary>
        /// 处理语言资源改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResourceService_LanguageChanged(object sender, EventArgs e)
        {
            InitLanguage();
        }

        /// <summary>
        /// 刷新工具栏
        /// </summary>
        public void UpdateTool()
        {
            // InitList calls this after every rebuild, so the toolbar states follow the new list
            // contents.
            if (tools != null)
            {
                foreach (ToolStrip tool in tools)
                {
                    ToolbarService.UpdateToolbar(tool);
                }
            }
        }

        /// <summary>
        /// 初始化语言资源
        /// </summary>
        private void InitLanguage()
        {
            // Column captions come from resource keys and replace the Chinese defaults set in
            // InitializeComponent; this reruns on every language change.
            columnNo.Text = ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.Dependency.Patrol.NO");
            columnCameraName.Text = ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.Dependency.Patrol.CameraName");
            columnPreset.Text = ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.Dependency.Patrol.PreSetPositionNO");
            columnPresetName.Text = ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.Dependency.Patrol.PreSetPositionName");
            columnParentOffice.Text = ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.Dependency.Patrol.ParentOffice");
            columnPath.Text = ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.Dependency.Patrol.Path");
        }

        /// <summary>
        /// 初始化该控件
        /// </summary>
        /// <param name="cameraArr"></param>
        public void InitList(List<PatrolCamera> cameraArr)
        {
            // Rows are always cleared first; a null list leaves the grid empty but still refreshes
            // the toolbars.
            listView1.Items.Clear();
            if (cameraArr != null)
            {
                foreach (PatrolCamera cameraNelSite in cameraArr)
                {
                    // The item's own Text is the number column; it is filled only after the row is
                    // added, because Index is known only then.
                    ListViewItem item = new ListViewItem();
                    item.SubItems.Add(cameraNelSite.Camera.Name);
                    item.Tag = cameraNelSite;
                    // The preset columns stay empty strings when the camera has no preset
                    // position, so every row still has six columns.
                    string presetID = "";
                    string presetName = "";
                    if (cameraNelSite.PreSetPosition != null)
                    {
                        presetID = cameraNelSite.PreSetPosition.ID;
                        presetName = cameraNelSite.PreSetPosition.Name;
                    }
                    item.SubItems.Add(presetID);
                    item.SubItems.Add(presetName);
                    // The camera must be both an EncoderChildrenDevice and a SubItem, or these
                    // casts throw; the parent column shows the name of its encoder.
                    item.SubItems.Add(((EncoderChildrenDevice)cameraNelSite.Camera).EncoderDevice.Name);
                    item.SubItems.Add(((SubItem)cameraNelSite.Camera).GetFullPath());
                    item.Tag = cameraNelSite;
                    // Playing cameras get the CameraOpen image by key; all others use the generic
                    // camera-device image index.
                    if (cameraNelSite.IsPlaying)
                    {
                        item.ImageKey = "CameraOpen";
                    }
                    else
                    {
                        item.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(CameraDevice));
                    }
                    listView1.Items.Add(item);
                    // Index is zero-based, so the first row shows 0 and the second shows 1.
                    item.Text = Convert.ToString(item.Index);
                }
            }
            UpdateTool();
        }

        private void listView1_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // The row's Tag holds the PatrolCamera, so selecting or deselecting a row sets that
            // camera's IsSelected flag directly.
            PatrolCamera cameraNelSite = e.Item.Tag as PatrolCamera;
            if (cameraNelSite != null)
            {
                cameraNelSite.IsSelected = e.IsSelected;
            }
        }

       

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // This runs even when disposing is false, so the language subscription is always
            // dropped.
            ResourceService.LanguageChanged -= new EventHandler(ResourceService_LanguageChanged);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnNo = new System.Windows.Forms.ColumnHeader();
            this.columnCameraName = new System.Windows.Forms.ColumnHeader();
            this.columnPreset = new System.Windows.Forms.ColumnHeader();
            this.columnPresetName = new System.Windows.Forms.ColumnHeader();
            this.columnParentOffice = new System.Windows.Forms.ColumnHeader();
            this.columnPath = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            //
            // listView1
            //
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnNo,
            this.columnCameraName,
            this.columnPreset,
            this.columnPresetName,
            this.columnParentOffice,
            this.columnPath});
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.GridLines = true;
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(716, 427);
            this.listView1.TabIndex = 2;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listView1_ItemSelectionChanged);
            //
            // columnNo
            //
            this.columnNo.Text = "编号";
            //
            // columnCameraName
            //
            this.columnCameraName.Text = "摄像头名称";
            this.columnCameraName.Width = 120;
            //
            // columnPreset
            //
            this.columnPreset.Text = "预置位编号";
            this.columnPreset.Width = 132;
            //
            // columnPresetName
            //
            this.columnPresetName.Text = "预置位名称";
            this.columnPresetName.Width = 166;
            //
            // columnParentOffice
            //
            this.columnParentOffice.Text = "所属局站";
            this.columnParentOffice.Width = 114;
            //
            // columnPath
            //
            this.columnPath.Text = "路径";
            this.columnPath.Width = 108;
            //
            // ListViewControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView1);
            this.Name = "ListViewControl";
            this.Size = new System.Drawing.Size(716, 427);
            this.ResumeLayout(false);

        }

        #endregion
        #endregion
    }
}
