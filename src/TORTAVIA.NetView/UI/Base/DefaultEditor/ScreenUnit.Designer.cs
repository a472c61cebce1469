using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI.Base.DefaultEditor
{
    /// <summary>
    /// 电视墙上的一个单元格，可以显示一路视频
    /// </summary>
    public partial class ScreenUnit
    {
        private void InitializeComponent()
        {
			this.Player = new Panel();
            this.lbPlayingState = new Label();
            this.lbVideoName = new Label();
            this.lbOutput = new Label();
            this.lbDecoderName = new Label();
            this.label3 = new Label();
            this.label1 = new Label();
            this.Player.SuspendLayout();
            this.SuspendLayout();
            // 
            // Player
            // 
            this.Player.BackColor = Color.White;
            this.Player.BackgroundImageLayout = ImageLayout.Stretch;
            this.Player.Controls.Add(this.lbPlayingState);
            this.Player.Controls.Add(this.lbVideoName);
            this.Player.Controls.Add(this.lbOutput);
            this.Player.Controls.Add(this.lbDecoderName);
            this.Player.Controls.Add(this.label3);
            this.Player.Controls.Add(this.label1);
            this.Player.Location = new Point(3, 3);
            this.Player.Name = "Player";
            this.Player.Size = new Size(194, 195);
            this.Player.TabIndex = 0;
            this.Player.MouseDown += new MouseEventHandler(this.Player_MouseDown);
            this.Player.DragDrop += new DragEventHandler(Player_DragDrop);
            this.Player.DragEnter += new DragEventHandler(Player_DragEnter);
            // 
            // lbPlayingState
            // 
            this.lbPlayingState.AutoSize = true;
            this.lbPlayingState.BackColor = Color.Transparent;
            this.lbPlayingState.ForeColor = Color.White;
            this.lbPlayingState.Location = new Point(9, 78);
            this.lbPlayingState.Name = "lbPlayingState";
            this.lbPlayingState.Size = new Size(47, 12);
            this.lbPlayingState.TabIndex = 9;
            this.lbPlayingState.Text = "label10";
            this.lbPlayingState.MouseDown += new MouseEventHandler(this.Player_MouseDown);
            this.lbPlayingState.DragDrop += new DragEventHandler(Player_DragDrop);
            this.lbPlayingState.DragEnter += new DragEventHandler(Player_DragEnter);
            // 
            // lbVideoName
            // 
            this.lbVideoName.AutoSize = true;
            this.lbVideoName.BackColor = Color.Transparent;
            this.lbVideoName.ForeColor = Color.White;
            this.lbVideoName.Location = new Point(9, 55);
            this.lbVideoName.Name = "lbVideoName";
            this.lbVideoName.Size = new Size(41, 12);
            this.lbVideoName.TabIndex = 8;
            this.lbVideoName.Text = "label9";
            this.lbVideoName.MouseDown += new MouseEventHandler(this.Player_MouseDown);
            this.lbVideoName.DragDrop += new DragEventHandler(Player_DragDrop);
            this.lbVideoName.DragEnter += new DragEventHandler(Player_DragEnter);                        
            // 
            // lbOutput
            // 
            this.lbOutput.AutoSize = true;
            this.lbOutput.BackColor = Color.Transparent;
            this.lbOutput.ForeColor = Color.White;
            this.lbOutput.Location = new Point(90, 31);
            this.lbOutput.Name = "lbOutput";
            this.lbOutput.Size = new Size(41, 12);
            this.lbOutput.TabIndex = 7;
            this.lbOutput.Text = "label8";
            this.lbOutput.MouseDown += new MouseEventHandler(this.Player_MouseDown);
            this.lbOutput.DragDrop += new DragEventHandler(Player_DragDrop);
            this.lbOutput.DragEnter += new DragEventHandler(Player_DragEnter);                        
            // 
            // lbDecoderName
            // 
            this.lbDecoderName.AutoSize = true;
            this.lbDecoderName.BackColor = Color.Transparent;
            this.lbDecoderName.ForeColor = Color.White;
            this.lbDecoderName.Location = new Point(80, 8);
            this.lbDecoderName.Name = "lbDecoderName";
            this.lbDecoderName.Size = new Size(41, 12);
            this.lbDecoderName.TabIndex = 5;
            this.lbDecoderName.Text = "label6";
            this.lbDecoderName.MouseDown += new MouseEventHandler(this.Player_MouseDown);
            this.lbDecoderName.DragDrop += new DragEventHandler(Player_DragDrop);
            this.lbDecoderName.DragEnter += new DragEventHandler(Player_DragEnter);            
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = Color.Transparent;
            this.label3.ForeColor = Color.White;
            this.label3.Location = new Point(9, 32);
            this.label3.Name = "label3";
            this.label3.Size = new Size(65, 12);
            this.label3.TabIndex = 2;
            this.label3.Text = ResourceService.GetString("TORTAVIA.NetView.AddIns.ScreenUnit.OutputChannel");
            this.label3.MouseDown += new MouseEventHandler(this.Player_MouseDown);
            this.label3.DragDrop += new DragEventHandler(Player_DragDrop);
            this.label3.DragEnter += new DragEventHandler(Player_DragEnter);                        
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.Transparent;
            this.label1.ForeColor = Color.White;
            this.label1.Location = new Point(9, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(53, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = ResourceService.GetString("TORTAVIA.NetView.AddIns.ScreenUnit.Decoder");
            this.label1.MouseDown += new MouseEventHandler(this.Player_MouseDown);
            this.label1.DragDrop += new DragEventHandler(Player_DragDrop);
            this.label1.DragEnter += new DragEventHandler(Player_DragEnter);                        
            // 
            // ScreenUnit
            // 
            this.BackColor = SystemColors.ActiveCaption;
            this.Controls.Add(this.Player);
            this.Name = "ScreenUnit";
            this.Size = new Size(200, 201);
            this.Layout += new LayoutEventHandler(Player_Layout);
            this.Player.ResumeLayout(false);
            this.Player.PerformLayout();
            this.ResumeLayout(false);

        }

        private Panel Player;
    }
}
