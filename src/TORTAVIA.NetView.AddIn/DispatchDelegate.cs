/*
 * Options panel that edits a forwarding proxy's on/off switch, IP and port. On Activated it loads
 * the three values from the user's property store into the controls. On OK it writes them back to
 * that store, pushes them to DataService.Proxy, and logs what the proxy reports. The checkbox
 * gates editing: its CheckedChanged handler enables the address group box, which starts disabled.
 * Port text is checked as an integer when the box loses focus.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop;
using TORTAVIA.NetView.Module;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.Core;
using TORTAVIA.NetView.Proxy;

namespace TORTAVIA.NetView.AddIn
{
	/// <summary>
	/// 转发代理设置面板
	/// </summary>
    public class DispatchDelegate : AbstractOptionPanel
    {
        private System.Windows.Forms.GroupBox gbDispatchIP;
        internal System.Windows.Forms.TextBox tbPort;
        internal System.Windows.Forms.TextBox tbIP;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.ComponentModel.IContainer components;
        private CheckBox cbISShow;

        /// <summary>
		/// Constructor
		/// </summary>
		public DispatchDelegate()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();

		}
        /// <summary>
        /// Only flags the box: e.Cancel is never set, so focus may still leave and the text is not
        /// altered.
        /// </summary>
        private void tbPort_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Parsing is the whole test: "8000" or "-1" pass, while "", "80a" or "99999999999"
                // throw a format or overflow exception and land in the catch.
                Convert.ToInt32(tbPort.Text);
                // Passing null clears any error icon left by an earlier failed check.
                errorProvider.SetError(tbPort, null);
            }
            catch
            {
                errorProvider.SetError(tbPort, "端口号不能为无效的整数");
                return;
            }
        }
        /// <summary>
        /// 消息处理
        /// </summary>
        public override bool ReceiveDialogMessage(DialogMessage message)
        {
            switch (message)
            {
                case DialogMessage.OK:
                    // The port is stored as the raw text, not the parsed number, under the same
                    // keys that Activated reads back.
                    ModuleManager.Instance.Context.User.PropertyService.Set("DispatchDelegate_ISShow", cbISShow.Checked);
                    ModuleManager.Instance.Context.User.PropertyService.Set("DispatchDelegate_IP", tbIP.Text);
                    ModuleManager.Instance.Context.User.PropertyService.Set("DispatchDelegate_Port", tbPort.Text);
                    // The proxy takes each value by slot index as a string, so the checkbox
                    // becomes "1" or "0".
                    DataService.Proxy.SetDispatchDelegate(1, cbISShow.Checked ? "1" : "0");
                    DataService.Proxy.SetDispatchDelegate(2, tbIP.Text);
                    DataService.Proxy.SetDispatchDelegate(3, tbPort.Text);
                    // Reads each slot back, so the log shows what the proxy holds after the
                    // update.
                    LoggingService.Debug(DataService.Proxy.GetDispatchDelegate(1));
                    LoggingService.Debug(DataService.Proxy.GetDispatchDelegate(2));
                    LoggingService.Debug(DataService.Proxy.GetDispatchDelegate(3));
                    break;
                case DialogMessage.Activated:
                    cbISShow.Checked = ModuleManager.Instance.Context.User.PropertyService.Get<bool>("DispatchDelegate_ISShow", false);
                    tbIP.Text = ModuleManager.Instance.Context.User.PropertyService.Get<string>("DispatchDelegate_IP", "127.0.0.1");
                    tbPort.Text = ModuleManager.Instance.Context.User.PropertyService.Get<string>("DispatchDelegate_Port", "8000");
                    break;
                default:
                    break;
            }
            // True for every message, so this panel never stops the dialog from closing.
            return true;
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gbDispatchIP = new System.Windows.Forms.GroupBox();
            this.tbPort = new System.Windows.Forms.TextBox();
            this.tbIP = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cbISShow = new System.Windows.Forms.CheckBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.gbDispatchIP.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // gbDispatchIP
            // 
            this.gbDispatchIP.Controls.Add(this.tbPort);
            this.gbDispatchIP.Controls.Add(this.tbIP);
            this.gbDispatchIP.Controls.Add(this.label1);
            this.gbDispatchIP.Controls.Add(this.label2);
            this.gbDispatchIP.Enabled = false;
            this.gbDispatchIP.Location = new System.Drawing.Point(8, 59);
            this.gbDispatchIP.Name = "gbDispatchIP";
            this.gbDispatchIP.Size = new System.Drawing.Size(310, 94);
            this.gbDispatchIP.TabIndex = 7;
            this.gbDispatchIP.TabStop = false;
            this.gbDispatchIP.Text = "转发代理地址";
            // 
            // tbPort
            // 
            this.tbPort.Location = new System.Drawing.Point(110, 57);
            this.tbPort.Name = "tbPort";
            this.tbPort.Size = new System.Drawing.Size(165, 21);
            this.tbPort.TabIndex = 1;
            this.tbPort.Validating += new System.ComponentModel.CancelEventHandler(this.tbPort_Validating);
            // 
            // tbIP
            // 
            this.tbIP.Location = new System.Drawing.Point(110, 30);
            this.tbIP.Name = "tbIP";
            this.tbIP.Size = new System.Drawing.Size(165, 21);
            this.tbIP.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(33, 37);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(23, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "IP:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(29, 60);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(47, 12);
            this.label2.TabIndex = 3;
            this.label2.Text = "端口号:";
            // 
            // cbISShow
            // 
            this.cbISShow.AutoSize = true;
            this.cbISShow.Location = new System.Drawing.Point(8, 27);
            this.cbISShow.Name = "cbISShow";
            this.cbISShow.Size = new System.Drawing.Size(120, 16);
            this.cbISShow.TabIndex = 8;
            this.cbISShow.Text = "是否开启转发代理";
            this.cbISShow.UseVisualStyleBackColor = true;
            this.cbISShow.CheckedChanged += new System.EventHandler(this.cbISShow_CheckedChanged);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // DispatchDelegate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbISShow);
            this.Controls.Add(this.gbDispatchIP);
            this.Name = "DispatchDelegate";
            this.Size = new System.Drawing.Size(327, 275);
            this.gbDispatchIP.ResumeLayout(false);
            this.gbDispatchIP.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private void cbISShow_CheckedChanged(object sender, EventArgs e)
        {
            // Disabling the group box also disables both text boxes inside it, so the address can
            // be edited only while forwarding is switched on.
            this.gbDispatchIP.Enabled = this.cbISShow.Checked;
        }
    }
}
