/*
 * Lets a square screen cell show which decoder and output channel it is bound to, as labels over a
 * stretched background image on an inner panel framed by the control's own back colour.
 * RefreshUISimply reads the label texts from the bound SingleScreen. Each text setter rebuilds one
 * tooltip covering the panel and every label. Mouse-down and drag events on the panel or any label
 * are raised again as events of the whole control. Select swaps the frame colour between the
 * normal and active colours.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI.Base.DefaultEditor
{
    public partial class ScreenUnit : System.Windows.Forms.UserControl
    {
        private Color m_BackColor = Color.White;
        private Color m_ActiveBackColor = Color.Aqua;

        private SingleScreen m_SingleScreen = null;


        /// <summary>
        /// The starting background image is loaded from the ResourceService key when the instance
        /// is built, and the constructor then puts it on the panel.
        /// </summary>
        private Image m_Image = ResourceService.GetBitmap("ScreenWall.Vacant");
        /// <summary>
        /// Pixel gap between the control's edge and the inner panel, applied by Player_Layout; the
        /// visible frame is this band of the control's BackColor.
        /// </summary>
        private int m_FrameWidth = 2;
        private ToolTip m_ToolTip = null;
        private string m_TipString = string.Empty;
        /// <summary>
        /// Holds the panel and its six labels, filled in the constructor.
        /// </summary>
        private List<Control> TopControls;

        /// <summary>
        /// 带带Tooltip的字符串文本，最好只包含文字，不要包含特殊字符，
        /// 以免显示Tooltip时产生意外效果
        /// </summary>
        public string ToolTip
        {
            get
            {
                return m_TipString;
            }
            // Clears every tooltip on the shared ToolTip, then sets the same text on the panel and
            // each control inside it, so hovering anywhere shows one string.
            set
            {
                m_TipString = value;
                m_ToolTip.RemoveAll();
                m_ToolTip.SetToolTip(this.Player, m_TipString);
                foreach (Control c in this.Player.Controls)
                {
                    this.m_ToolTip.SetToolTip(c, m_TipString);
                }
            }
        }

        /// <summary>
        /// 播放面板背景色
        /// </summary>
        [System.ComponentModel.Description("播放面板背景色")]
        public Color BackPanelColor
        {
            get
            {
                return this.m_BackColor;
            }
            // Only stored here; the frame shows the new colour after the next Select(false), or
            // the constructor's first assignment.
            set
            {
                this.m_BackColor = value;
            }
        }

        /// <summary>
        /// 播放面板选中时的背景色
        /// </summary>
        [System.ComponentModel.Description("播放面板选中时的背景色")]
        public Color ActiveBackColor
        {
            get
            {
                return this.m_ActiveBackColor;
            }
            set
            {
                this.m_ActiveBackColor = value;
            }
        }

        public Image Image
        {
            get 
            {
                return this.m_Image; 
            }
            set
            {
                // Assigning the image that is already set does nothing, so the panel is not
                // repainted needlessly.
                if (this.m_Image != value)
                {
                    this.m_Image = value;
                    this.Player.BackgroundImage = this.m_Image;
                    this.Player.BackgroundImageLayout = ImageLayout.Stretch;
                }
            }
        }

        public int FrameWidth
        {
            get
            {
                return m_FrameWidth;
            }
            // Changing the width does not start a layout itself; the panel moves on the control's
            // next Layout event.
            set
            {
                m_FrameWidth = value;
            }
        }

        public ScreenUnit()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();

            this.BackColor = this.m_BackColor;
            this.Player.BackgroundImage = this.m_Image;
            this.Player.BackgroundImageLayout = ImageLayout.Stretch;
            // The labels are cleared directly, not through DecoderName and the other setters,
            // because those reach UpdateToolTip and m_ToolTip, which is only created below.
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

        /// <summary>
        /// Player's parent is this control. For the designer size of 200x201 with FrameWidth 2, the
        /// panel goes to (2,2) and is sized 196x197.
        /// </summary>
        private void Player_Layout(object sender, LayoutEventArgs e)
        {
            this.Player.Location = new Point(this.m_FrameWidth, this.m_FrameWidth);
            this.Player.Height = this.Player.Parent.Height - this.m_FrameWidth * 2;
            this.Player.Width = this.Player.Parent.Width - this.m_FrameWidth * 2;
        }

        /// <summary>
        /// 存储被选中与否的状态
        /// </summary>
        private bool m_Selected = false;

        /// <summary>
        /// 设置或返回此屏幕对应的屏幕对象
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public SingleScreen Screen
        {
            get
            {
                return this.m_SingleScreen;
            }
            // Only stores the screen; the labels change when RefreshUISimply runs.
            set
            {
                if (this.m_SingleScreen != value)
                {
                    this.m_SingleScreen = value;
                }
            }
        }

        /// <summary>
        /// 返回此屏幕的选中状态，只读
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool Selected
        {
            get
            {
                return this.m_Selected;
            }
        }

        /// <summary>
        /// 选择或取消选择此屏幕
        /// </summary>
        /// <param name="select">true表示选择，false表示取消选择</param>
        public void Select(bool select)
        {
            // Selected has no setter, so this is the only place that changes the selection state
            // and frame colour together.
            this.BackColor = (select) ? this.m_ActiveBackColor : this.m_BackColor;
            this.m_Selected = select;
        }

        /// <summary>
        /// 刷新用户界面，在此方法中，更新界面需要的解码器名等着显示的信息
        /// </summary>
        public virtual void RefreshUISimply()
        {
            //refresh decoder name
            if ((this.m_SingleScreen != null) && (this.m_SingleScreen.OutputChannel != null))
            {
                this.DecoderName = this.Screen.OutputChannel.DecoderDevice.Name;
                this.OutputChannel = this.Screen.OutputChannel.ID;
            }
            else
            {
                this.DecoderName = string.Empty;
                this.OutputChannel = string.Empty;
            }
        }

        private void TimerRefreshUISimply_Tick(object sender, EventArgs e)
        {
            RefreshUISimply();
        }

        #region 文本信息显示
        /// <summary>
        /// Raises the control's own MouseDown for clicks on the panel or a label. The event args
        /// are passed on unchanged, so e.Location is relative to the child that was clicked.
        /// </summary>
        private void Player_MouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }



        public string DecoderName
        {
            get
            {
                return this.lbDecoderName.Text;
            }
            set
            {
                this.lbDecoderName.Text = value;
                this.UpdateToolTip();
            }
        }

        public string OutputChannel
        {
            get
            {
                return this.lbOutput.Text;
            }
            set
            {
                this.lbOutput.Text = value;
                UpdateToolTip();
            }
        }

        public string VideoName
        {
            get
            {
                return this.lbVideoName.Text;
            }
            set
            {
                this.lbVideoName.Text = value;
                this.UpdateToolTip();
            }
        }

        public string PlayingState
        {
            get
            {
                return this.lbPlayingState.Text;
            }
            // The colour is reset to white before the text changes, so a caller wanting another
            // colour must set PlayingStateColor after this.
            set
            {
                this.PlayingStateColor = Color.White;
                this.lbPlayingState.Text = value;
                this.UpdateToolTip();
            }
        }

        /// <summary>
        /// 更新Tooltip
        /// </summary>
        private void UpdateToolTip()
        {
            // Each non-empty value adds a line. A DecoderName of "D1" and an OutputChannel of "3"
            // give two lines joined by "\n". With DecoderName empty, the string begins with "\n"
            // because the newline comes before the other parts.
            string str = string.Empty;
            if (this.DecoderName.Length > 0)
            {
                str += "解码器：" + this.DecoderName;
            }
            if (this.OutputChannel.Length > 0)
            {
                str += "\n" + "输出通道：" + this.OutputChannel;
            }
            if (this.VideoName.Length > 0)
            {
                str += "\n" + this.VideoName;
            }
            if (this.PlayingState.Length > 0)
            {
                str += "\n" + this.PlayingState;
            }
            this.ToolTip = str;
        }

        public Color PlayingStateColor
        {
            set
            {
                this.lbPlayingState.ForeColor = value;
            }
        }

        #endregion

        #region Drag&Drop
        /// <summary>
        /// Raises DragDrop and DragEnter on the control itself, so handlers subscribed to
        /// ScreenUnit get drops made over any child.
        /// </summary>
        private void Player_DragDrop(object sender, DragEventArgs e)
        {
            this.OnDragDrop(e);
        }

        private void Player_DragEnter(object sender, DragEventArgs e)
        {
            this.OnDragEnter(e);
        }

        public override bool AllowDrop
        {
            get
            {
                return base.AllowDrop;
            }
            // Drops land on the topmost child under the cursor, so the panel and all six labels
            // need the same setting for the forwarding handlers to receive them.
            set
            {
                base.AllowDrop = value;
                this.Player.AllowDrop = value;
                this.lbDecoderName.AllowDrop = value;
                this.lbOutput.AllowDrop = value;
                this.lbVideoName.AllowDrop = value;
                this.lbPlayingState.AllowDrop = value;

                this.label1.AllowDrop = value;
                this.label3.AllowDrop = value;
            }
        }

        #endregion
    }
}
