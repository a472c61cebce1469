namespace DeviceView
{
    partial class UCDeviceView
    {
        private System.Windows.Forms.Panel panel1;
        internal System.Windows.Forms.RichTextBox rtbDescribe;
        private System.Windows.Forms.Label lblAl;
        private System.Windows.Forms.Label lblAlarm;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Label lblNa;
        internal System.Windows.Forms.RichTextBox rtbLocality;
        private System.Windows.Forms.Label lblLocation;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.PictureBox pbDevice;

        private void InitializeComponent()
        {
            this.pbDevice = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.rtbDescribe = new System.Windows.Forms.RichTextBox();
            this.lblAlarm = new System.Windows.Forms.Label();
            this.lblLocation = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.rtbLocality = new System.Windows.Forms.RichTextBox();
            this.lblAl = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblNa = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pbDevice)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbDevice
            // 
            this.pbDevice.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbDevice.Location = new System.Drawing.Point(0, 0);
            this.pbDevice.Name = "pbDevice";
            this.pbDevice.Size = new System.Drawing.Size(360, 261);
            this.pbDevice.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbDevice.TabIndex = 0;
            this.pbDevice.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.rtbDescribe);
            this.panel1.Controls.Add(this.lblAlarm);
            this.panel1.Controls.Add(this.lblLocation);
            this.panel1.Controls.Add(this.lblName);
            this.panel1.Controls.Add(this.rtbLocality);
            this.panel1.Controls.Add(this.lblAl);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.lblNa);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 262);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(360, 98);
            this.panel1.TabIndex = 1;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panel2.Location = new System.Drawing.Point(196, 20);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1, 70);
            this.panel2.TabIndex = 4;
            // 
            // rtbDescribe
            // 
            this.rtbDescribe.BackColor = System.Drawing.Color.FromArgb(211, 230, 247);
            this.rtbDescribe.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtbDescribe.Location = new System.Drawing.Point(203, 20);
            this.rtbDescribe.Name = "rtbDescribe";
            this.rtbDescribe.ReadOnly = true;
            this.rtbDescribe.Size = new System.Drawing.Size(154, 75);
            this.rtbDescribe.TabIndex = 1;
            this.rtbDescribe.Text = "";
            // 
            // lblAlarm
            // 
            this.lblAlarm.AutoSize = true;
            this.lblAlarm.Location = new System.Drawing.Point(104, 23);
            this.lblAlarm.Name = "lblAlarm";
            this.lblAlarm.Size = new System.Drawing.Size(17, 12);
            this.lblAlarm.TabIndex = 1;
            this.lblAlarm.Text = "30";
            // 
            // lblLocation
            // 
            this.lblLocation.AutoSize = true;
            this.lblLocation.Location = new System.Drawing.Point(104, 43);
            this.lblLocation.Name = "lblLocation";
            this.lblLocation.Size = new System.Drawing.Size(35, 12);
            this.lblLocation.TabIndex = 1;
            this.lblLocation.Text = "30,90";
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(104, 5);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(29, 12);
            this.lblName.TabIndex = 1;
            this.lblName.Text = "设备";
            // 
            // rtbLocality
            // 
            this.rtbLocality.BackColor = System.Drawing.Color.FromArgb(211, 230, 247);
            this.rtbLocality.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtbLocality.Location = new System.Drawing.Point(106, 63);
            this.rtbLocality.Name = "rtbLocality";
            this.rtbLocality.ReadOnly = true;
            this.rtbLocality.Size = new System.Drawing.Size(58, 34);
            this.rtbLocality.TabIndex = 0;
            this.rtbLocality.Text = "";
            // 
            // lblAl
            // 
            this.lblAl.AutoSize = true;
            this.lblAl.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblAl.Location = new System.Drawing.Point(6, 23);
            this.lblAl.Name = "lblAl";
            this.lblAl.Size = new System.Drawing.Size(70, 12);
            this.lblAl.TabIndex = 2;
            this.lblAl.Text = "告警数目：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new System.Drawing.Point(6, 63);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(70, 12);
            this.label2.TabIndex = 0;
            this.label2.Text = "位置信息：";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(6, 43);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "坐标信息：";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label3.Location = new System.Drawing.Point(194, 5);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(70, 12);
            this.label3.TabIndex = 0;
            this.label3.Text = "设备描述：";
            // 
            // lblNa
            // 
            this.lblNa.AutoSize = true;
            this.lblNa.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblNa.Location = new System.Drawing.Point(6, 5);
            this.lblNa.Name = "lblNa";
            this.lblNa.Size = new System.Drawing.Size(70, 12);
            this.lblNa.TabIndex = 0;
            this.lblNa.Text = "设备名称：";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(0, 261);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(360, 1);
            this.panel3.TabIndex = 5;
            // 
            // UCDeviceView
            // 
            this.BackColor = System.Drawing.Color.FromArgb(211, 230, 247);
            this.Controls.Add(this.pbDevice);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel1);
            this.Name = "UCDeviceView";
            this.Size = new System.Drawing.Size(360, 360);
            ((System.ComponentModel.ISupportInitialize)(this.pbDevice)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
