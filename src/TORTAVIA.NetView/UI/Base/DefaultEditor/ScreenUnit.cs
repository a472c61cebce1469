/*
 * Fills one cell of the video wall with a picture and four text labels, all drawn on the inner
 * Player panel. The DecoderName, OutputChannel, VideoName and PlayStateDescription setters write
 * their label and then rebuild a single tooltip from all four texts, which is attached to the
 * panel and every label. RefreshUISimply reads the bound SingleScreen and either shows its decoder
 * and channel or resets the cell to the vacant picture. Mouse-down and drag events from the panel
 * and labels are re-raised on the control itself. The Layout handler keeps the panel inset by
 * FrameWidth, so the control's own back colour shows as a frame that Select switches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.UI.Base.DefaultEditor
{
    /// <summary>
    /// 电视墙上的一个单元格，可以显示一路视频
    /// </summary>
    public partial class ScreenUnit:UserControl
    {
        protected Label label3;
        protected Label label1;
        protected Label lbPlayingState;
        protected Label lbVideoName;
        protected Label lbOutput;
        protected Label lbDecoderName;
        private SingleScreen m_SingleScreen;
        private ToolTip m_ToolTip;
             

        /// <summary>
        /// 鼠标提示信息
        /// </summary>
        public string ToolTip
        {
            // RemoveAll drops every association m_ToolTip holds. The same text is then attached to
            // the panel and to each child label, so hovering anywhere in the cell shows it.
            set
            {
                m_TipString = value;
                m_ToolTip.RemoveAll();
                m_ToolTip.SetToolTip( Player, m_TipString );
                foreach(Control c in Player.Controls)
                {
                    this.m_ToolTip.SetToolTip(c, this.m_TipString);
                }
            }

            get
            {
                return m_TipString;
            }
        }

        /// <summary>
        /// 背景色
        /// </summary>
        public Color BackPanelColor
        {
            // The value is only stored. It reaches BackColor in the constructor or when Select
            // runs, so a change shows only after the next Select call.
            set
            {
                m_BackColor = value;
            }

            get
            {
                return m_BackColor;
            }
        }

        /// <summary>
        /// 选中是颜色
        /// </summary>
        public Color ActiveBackColor
        {
            // Like BackPanelColor, this is read only by Select.
            set
            {
                m_ActiveBackColor = value;
            }

            get
            {
                return m_ActiveBackColor;
            }
        }

        /// <summary>
        /// 显示的图片
        /// </summary>
        public Image Image
        {
            set
            {
                // Assigning the same image reference does nothing. A different image becomes the
                // panel's stretched background.
                if(m_Image != value)
                {
                    m_Image = value;
                    Player.BackgroundImage = m_Image;
                    Player.BackgroundImageLayout = ImageLayout.Stretch;
                }
            }

            get
            {
                return m_Image;
            }
        }

        /// <summary>
        /// 外框的宽度
        /// </summary>
        public int FrameWidth
        {
            // Player_Layout reads this value, so a new width takes effect on the next layout pass.
            set
            {
                m_FrameWidth = value;
            }

            get
            {
                return m_FrameWidth;
            }
        }

        /// <summary>
        /// 绑定的屏对象,一个屏包含多个单元格，单元格是屏里的组成部分
        /// </summary>
        public SingleScreen Screen
        {
            set
            {
                if(m_SingleScreen != value)
                {
                    m_SingleScreen = value;
                }
            }

            get
            {
                return m_SingleScreen;
            }
        }

        private Color m_BackColor = Color.White;
        private Color m_ActiveBackColor = Color.Aqua;
        private Image m_Image = ResourceService.GetBitmap("ScreenWall.Vacant");
        private int m_FrameWidth = 2;   // 外框的宽度
        private string m_TipString = string.Empty;
        /// <summary>
        /// 获取解码器名字
        /// </summary>
        public string DecoderName
        {
            get
            {
                return lbDecoderName.Text;
            }

            set
            {
                lbDecoderName.Text = value;
                UpdateToolTip();
            }
        }

        /// <summary>
        /// 获取输出通道
        /// </summary>
        public string OutputChannel
        {
            get
            {
                return lbOutput.Text;
            }

            set
            {
                lbOutput.Text = value;
                UpdateToolTip();
            }
        }

        /// <summary>
        /// 获取视频名
        /// </summary>
        public string VideoName
        {
            get
            {
                return lbVideoName.Text;
            }

            set
            {
                lbVideoName.Text = value;
                UpdateToolTip();
            }
        }

        /// <summary>
        /// 获取视频流描述
        /// </summary>
        public string PlayStateDescription
        {
            get
            {
                return lbPlayingState.Text;
            }

            set
            {
                // The colour is reset to white before the text changes, so a custom colour set
                // through PlayingStateColor must be applied after this property.
                PlayingStateColor = Color.White;
                lbPlayingState.Text = value;
                UpdateToolTip();
            }
        }

        /// <summary>
        /// Builds the tip from the four label texts and skips empty ones. Every part after the
        /// decoder part begins with a newline. For example, decoder "D1" and channel "3" give the
        /// decoder caption plus " D1", a newline, then the channel caption plus " 3".
        /// </summary>
        private void UpdateToolTip()
        {
            var strTip = string.Empty;
            if(DecoderName.Length > 0)
            {
                strTip += ResourceService.GetString("TORTAVIA.NetView.AddIns.ScreenUnit.Decoder") + " " + DecoderName;
            }
            if(OutputChannel.Length > 0)
            {
                strTip += "\n" + ResourceService.GetString("TORTAVIA.NetView.AddIns.ScreenUnit.OutputChannel") + " " + OutputChannel;
            }
            if(VideoName.Length > 0)
            {
                strTip += "\n" + VideoName;
            }
            if(PlayStateDescription.Length > 0)
            {
                strTip += "\n" + PlayStateDescription;
            }
            ToolTip = strTip;
        }

        /// <summary>
        /// 播放状态颜色
        /// </summary>
        public Color PlayingStateColor
        {
            set
            {
                lbPlayingState.ForeColor = value;
            }
        }


        // 选中状态
        private bool m_Selected;

        /// <summary>
        /// 选择
        /// </summary>
        public void Select(bool select)
        {
            // Only the control's own BackColor changes. The panel covers everything except a
            // FrameWidth border, so the selection shows as a coloured frame.
            this.BackColor = select? m_ActiveBackColor : m_BackColor;
            m_Selected = select;
        }

        /// <summary>
        /// 选择状态
        /// </summary>
        public bool Selected
        {
            get
            {
                return m_Selected;
            }
        }
        /// <summary>
        /// 更新UI，简单的更新
        /// </summary>
        public virtual void RefreshUISimply()
        {
            // A binding is shown only when both the screen and its output channel are set. The
            // device name is read through OutputChannel.DecoderDevice, which this branch expects
            // to be non-null.
            if(m_SingleScreen != null && m_SingleScreen.OutputChannel != null)
            {
                label1.Visible = true;
                label3.Visible = true;
                DecoderName = Screen.OutputChannel.DecoderDevice.Name;
                OutputChannel = Screen.OutputChannel.ID;
            }
            else
            {
                // When unbound, the captions are hidden and the texts cleared, with each setter
                // rebuilding the tooltip. The vacant picture is restored and the screen's
                // AlarmRect is zeroed.
                label1.Visible = false; 
                label3.Visible = false;
                DecoderName = string.Empty;
                OutputChannel = string.Empty;
                Image = ResourceService.GetBitmap("ScreenWall.Vacant");
                if(Screen != null)
                {
                    Screen.AlarmRect = 0;
                }
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ScreenUnit()
        {
            InitializeComponent();
            BackColor = m_BackColor;
            Player.BackgroundImage = m_Image;
            Player.BackgroundImageLayout = ImageLayout.Stretch;

            // The texts are set directly rather than through the properties, so UpdateToolTip does
            // not run before m_ToolTip is created below.
            this.lbDecoderName.Text = "";
            this.lbOutput.Text = "";
            this.lbVideoName.Text = "";
            this.lbPlayingState.Text = "";

            this.TopControls = new List<Control>();
            this.TopControls.Add(this.Player);
            this.TopControls.Add(this.label1);
            this.TopControls.Add(this.label3);
            this.TopControls.Add(this.lbDecoderName);
            this.TopControls.Add(this.lbOutput);
            this.TopControls.Add(this.lbPlayingState);
            this.TopControls.Add(this.lbVideoName);

            this.m_ToolTip = new ToolTip();

        }

        List<Control> TopControls;


        private void TimerRefreshUISimply_Tick(object sender, EventArgs e)
        {
            RefreshUISimply();
        }

        #region 实比UI控件事件的委托
        private void Player_Layout(object sender, LayoutEventArgs e)
        {
            // With the default size of 200×201 and a width of 2, the panel sits at (2,2) and is
            // sized 196×197.
            this.Player.Location = new Point(m_FrameWidth, m_FrameWidth);
            Player.Height = Player.Parent.Height - m_FrameWidth * 2;
            Player.Width = Player.Parent.Width - m_FrameWidth * 2;
        }

        private void Player_MouseDown(object sender, MouseEventArgs e)
        {            
            // Clicks on the panel or on any label raise this control's MouseDown. The args are
            // passed on unchanged, so their coordinates are relative to the child that was
            // clicked.
            base.OnMouseDown(e);
        }

        private void Player_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Drops on any child are re-raised here, so handlers attached to the ScreenUnit see
            // drops on every part of it.
            OnDragDrop(e);
        }

        private void Player_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            OnDragEnter(e);
        }

        /// <summary>
        /// /拖动插入标识
        /// </summary>
        public override bool AllowDrop
        {
            set
            {
                // The flag is copied to the panel and each label, because a child raises drag
                // events only when it allows drops itself. The getter returns only the base value.
                base.AllowDrop = value;
                Player.AllowDrop = value;
                lbDecoderName.AllowDrop = value;
                lbOutput.AllowDrop = value;
                lbVideoName.AllowDrop = value;
                lbPlayingState.AllowDrop = value;
                label1.AllowDrop = value;
                label3.AllowDrop = value;
            }

            get
            {
                return base.AllowDrop;
            }
        }
        #endregion
    }
}
