using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI.Base.DefaultEditor
{
    public partial class ScreenUnit : System.Windows.Forms.UserControl
    {

		private System.Windows.Forms.Panel Player;
        protected System.Windows.Forms.Label label3;
        protected System.Windows.Forms.Label label1;
        protected System.Windows.Forms.Label lbPlayingState;
        protected System.Windows.Forms.Label lbVideoName;
        protected System.Windows.Forms.Label lbOutput;
        protected System.Windows.Forms.Label lbDecoderName;


        private void InitializeComponent()
        {
            this.Player = new System.Windows.Forms.Panel();
            this.lbPlayingState = new System.Windows.Forms.Label();
            this.lbVideoName = new System.Windows.Forms.Label();
            this.lbOutput = new System.Windows.Forms.Label();
            this.lbDecoderName = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.Player.SuspendLayout();
            this.SuspendLayout();
            // 
            // Player
            // 
            this.Player.BackColor = System.Drawing.Color.White;
            this.Player.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Player.Controls.Add(this.lbPlayingState);
            this.Player.Controls.Add(this.lbVideoName);
            this.Player.Controls.Add(this.lbOutput);
            this.Player.Controls.Add(this.lbDecoderName);
            this.Player.Controls.Add(this.label3);
            this.Player.Controls.Add(this.label1);
            this.Player.Location = new System.Drawing.Point(3, 3);
            this.Player.Name = "Player";
            this.Player.Size = new System.Drawing.Size(194, 195);
            this.Player.TabIndex = 0;
            this.Player.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Player_MouseDown);
            this.Player.DragDrop += new System.Windows.Forms.DragEventHandler(this.Player_DragDrop);
            this.Player.DragEnter += new System.Windows.Forms.DragEventHandler(this.Player_DragEnter);
            // 
            // lbPlayingState
            // 
            this.lbPlayingState.AutoSize = true;
            this.lbPlayingState.BackColor = System.Drawing.Color.Transparent;
            this.lbPlayingState.ForeColor = System.Drawing.Color.White;
            this.lbPlayingState.Location = new System.Drawing.Point(9, 78);
            this.lbPlayingState.Name = "lbPlayingState";
            this.lbPlayingState.Size = new System.Drawing.Size(47, 12);
            this.lbPlayingState.TabIndex = 9;
            this.lbPlayingState.Text = "label10";
            this.lbPlayingState.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Player_MouseDown);
            this.lbPlayingState.DragDrop += new System.Windows.Forms.DragEventHandler(this.Player_DragDrop);
            this.lbPlayingState.DragEnter += new System.Windows.Forms.DragEventHandler(this.Player_DragEnter);
            // 
            // lbVideoName
            // 
            this.lbVideoName.AutoSize = true;
            this.lbVideoName.BackColor = System.Drawing.Color.Transparent;
            this.lbVideoName.ForeColor = System.Drawing.Color.White;
            this.lbVideoName.Location = new System.Drawing.Point(9, 55);
            this.lbVideoName.Name = "lbVideoName";
            this.lbVideoName.Size = new System.Drawing.Size(41, 12);
            this.lbVideoName.TabIndex = 8;
            this.lbVideoName.Text = "label9";
            this.lbVideoName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Player_MouseDown);
            this.lbVideoName.DragDrop += new System.Windows.Forms.DragEventHandler(this.Player_DragDrop);
            this.lbVideoName.DragEnter += new System.Windows.Forms.DragEventHandler(this.Player_DragEnter);
            // 
            // lbOutput
            // 
            this.lbOutput.AutoSize = true;
            this.lbOutput.BackColor = System.Drawing.Color.Transparent;
            this.lbOutput.ForeColor = System.Drawing.Color.White;
            this.lbOutput.Location = new System.Drawing.Point(80, 31);
            this.lbOutput.Name = "lbOutput";
            this.lbOutput.Size = new System.Drawing.Size(41, 12);
            this.lbOutput.TabIndex = 7;
            this.lbOutput.Text = "label8";
            this.lbOutput.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Player_MouseDown);
            this.lbOutput.DragDrop += new System.Windows.Forms.DragEventHandler(this.Player_DragDrop);
            this.lbOutput.DragEnter += new System.Windows.Forms.DragEventHandler(this.Player_DragEnter);
            // 
            // lbDecoderName
            // 
            this.lbDecoderName.AutoSize = true;
            this.lbDecoderName.BackColor = System.Drawing.Color.Transparent;
            this.lbDecoderName.ForeColor = System.Drawing.Color.White;
            this.lbDecoderName.Location = new System.Drawing.Point(80, 8);
            this.lbDecoderName.Name = "lbDecoderName";
            this.lbDecoderName.Size = new System.Drawing.Size(41, 12);
            this.lbDecoderName.TabIndex = 5;
            this.lbDecoderName.Text = "label6";
            this.lbDecoderName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Player_MouseDown);
            this.lbDecoderName.DragDrop += new System.Windows.Forms.DragEventHandler(this.Player_DragDrop);
            this.lbDecoderName.DragEnter += new System.Windows.Forms.DragEventHandler(this.Player_DragEnter);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(9, 32);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 2;
            this.label3.Text = "输出通道：";
            this.label3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Player_MouseDown);
            this.label3.DragDrop += new System.Windows.Forms.DragEventHandler(this.Player_DragDrop);
            this.label3.DragEnter += new System.Windows.Forms.DragEventHandler(this.Player_DragEnter);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(9, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "解码器：";
            this.label1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Player_MouseDown);
            this.label1.DragDrop += new System.Windows.Forms.DragEventHandler(this.Player_DragDrop);
            this.label1.DragEnter += new System.Windows.Forms.DragEventHandler(this.Player_DragEnter);
            // 
            // ScreenUnit
            // 
            this.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Controls.Add(this.Player);
            this.Name = "ScreenUnit";
            this.Size = new System.Drawing.Size(200, 201);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.Player_Layout);
            this.Player.ResumeLayout(false);
            this.Player.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
