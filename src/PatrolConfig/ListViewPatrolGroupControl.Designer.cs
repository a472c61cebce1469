namespace PatrolConfig
{
    partial class ListViewPatrolGroupControl
    {
        private System.ComponentModel.IContainer components = null;

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnNo = new System.Windows.Forms.ColumnHeader();
            this.columnPatrolGroupName = new System.Windows.Forms.ColumnHeader();
            this.columnPatrolInterval = new System.Windows.Forms.ColumnHeader();
            this.columnViewPlayNO = new System.Windows.Forms.ColumnHeader();
            this.columnCameraCount = new System.Windows.Forms.ColumnHeader();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnNo,
            this.columnPatrolGroupName,
            this.columnPatrolInterval,
            this.columnViewPlayNO,
            this.columnCameraCount});
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.GridLines = true;
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(716, 427);
            this.listView1.TabIndex = 4;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseDoubleClick);
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            // 
            // columnNo
            // 
            this.columnNo.Text = "编号";
            // 
            // columnPatrolGroupName
            // 
            this.columnPatrolGroupName.Text = "巡检队列名称";
            this.columnPatrolGroupName.Width = 120;
            // 
            // columnPatrolInterval
            // 
            this.columnPatrolInterval.Text = "巡检间隔时间";
            this.columnPatrolInterval.Width = 123;
            // 
            // columnViewPlayNO
            // 
            this.columnViewPlayNO.Text = "巡检视频窗口";
            this.columnViewPlayNO.Width = 95;
            // 
            // columnCameraCount
            // 
            this.columnCameraCount.Text = "摄像头个数";
            this.columnCameraCount.Width = 94;
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // ListViewPatrolGroupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView1);
            this.Name = "ListViewPatrolGroupControl";
            this.Size = new System.Drawing.Size(716, 427);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnNo;
        private System.Windows.Forms.ColumnHeader columnPatrolGroupName;
        private System.Windows.Forms.ColumnHeader columnPatrolInterval;
        private System.Windows.Forms.ColumnHeader columnViewPlayNO;
        private System.Windows.Forms.ColumnHeader columnCameraCount;
        private System.Windows.Forms.ImageList imageList1;
    }
}
