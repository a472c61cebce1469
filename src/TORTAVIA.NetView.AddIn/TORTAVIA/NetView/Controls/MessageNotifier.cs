/*
 * Borderless, topmost popup that appears at the bottom-right of the primary screen's working area
 * without taking focus. Popup places it above every notifier still in the shared s_Shown list and
 * adds it there. OnFormClosed stops the timer and removes it again. The timer ticks every
 * DisplayTime ms and closes the popup, unless the cursor is over it or its options menu is open.
 * In that case it tries again on the next tick.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TORTAVIA.NetView.Controls
{
    /// <summary>
    /// 桌面右下角弹出的消息提示窗：图标、标题和内容，可带选项菜单按钮。
    /// 多个提示依次向上排列；鼠标不在窗上时，显示 DisplayTime 毫秒后自动关闭，也可点关闭按钮关闭。
    /// </summary>
    public class MessageNotifier : Form
    {
        /// <summary>
        /// Shared by all notifiers and used to stack them upward. A popup stays in the list from
        /// Popup until it closes, and access is done under a lock.
        /// </summary>
        private static readonly List<MessageNotifier> s_Shown = new List<MessageNotifier>();

        private PictureBox pbImage;
        private Label lbTitle;
        private Label lbContent;
        private Button btnClose;
        private Button btnOptions;
        private Timer timer;
        private ContextMenuStrip m_OptionsMenu;
        /// <summary>
        /// Kept apart from BackColor so OnPaint can derive the border colour from it.
        /// </summary>
        private Color m_BodyColor = Color.LightSteelBlue;

        public MessageNotifier()
        {
            this.pbImage = new PictureBox();
            this.lbTitle = new Label();
            this.lbContent = new Label();
            this.btnClose = new Button();
            this.btnOptions = new Button();
            this.timer = new Timer();

            this.pbImage.Location = new Point(8, 28);
            this.pbImage.Size = new Size(32, 32);
            this.pbImage.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbImage.BackColor = Color.Transparent;
            this.lbTitle.Location = new Point(8, 4);
            this.lbTitle.Size = new Size(230, 18);
            this.lbTitle.Font = new Font(Control.DefaultFont, FontStyle.Bold);
            this.lbTitle.BackColor = Color.Transparent;
            this.lbContent.Location = new Point(48, 28);
            this.lbContent.Size = new Size(222, 80);
            this.lbContent.BackColor = Color.Transparent;
            this.btnClose.Text = "×";
            this.btnClose.FlatStyle = FlatStyle.Flat;
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.Location = new Point(254, 2);
            this.btnClose.Size = new Size(20, 20);
            // Closing runs OnFormClosed, which removes the popup from the stack.
            this.btnClose.Click += delegate { this.Close(); };
            this.btnOptions.Text = "▼";
            this.btnOptions.FlatStyle = FlatStyle.Flat;
            this.btnOptions.FlatAppearance.BorderSize = 0;
            this.btnOptions.Location = new Point(232, 2);
            this.btnOptions.Size = new Size(20, 20);
            // Hidden by default. OptionsButton turns it on, and it only does something when
            // OptionsMenu is set.
            this.btnOptions.Visible = false;
            this.btnOptions.Click += new EventHandler(btnOptions_Click);
            this.timer.Tick += new EventHandler(timer_Tick);
            // Stored as the timer's Interval, so the same value is both the first delay and the
            // delay between later close attempts.
            this.DisplayTime = 8000;

            this.Controls.AddRange(new Control[] { this.btnClose, this.btnOptions, this.lbTitle, this.pbImage, this.lbContent });
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.StartPosition = FormStartPosition.Manual;
            this.ClientSize = new Size(280, 116);
            this.BackColor = this.m_BodyColor;
            // The colour setters write straight to the labels, so they need the labels to exist
            // first.
            this.TitleColor = Color.Black;
            this.ContentColor = Color.Black;
        }

        /// <summary>
        /// Shows the popup without taking focus from the window the user is working in.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        public Image Image
        {
            get { return this.pbImage.Image; }
            set { this.pbImage.Image = value; }
        }

        public string TitleText
        {
            get { return this.lbTitle.Text; }
            set { this.lbTitle.Text = value; }
        }

        public string ContentText
        {
            get { return this.lbContent.Text; }
            set { this.lbContent.Text = value; }
        }

        /// <summary>
        /// The setter updates both the field used for the border and the real BackColor, so they
        /// cannot drift apart.
        /// </summary>
        public Color BodyColor
        {
            get { return this.m_BodyColor; }
            set
            {
                this.m_BodyColor = value;
                this.BackColor = value;
            }
        }

        public Color TitleColor
        {
            get { return this.lbTitle.ForeColor; }
            set { this.lbTitle.ForeColor = value; }
        }

        public Color ContentColor
        {
            get { return this.lbContent.ForeColor; }
            set { this.lbContent.ForeColor = value; }
        }

        /// <summary>
        /// 选项按钮弹出的菜单。
        /// </summary>
        public ContextMenuStrip OptionsMenu
        {
            get { return this.m_OptionsMenu; }
            set { this.m_OptionsMenu = value; }
        }

        /// <summary>
        /// 是否显示选项按钮（有选项菜单时才有用）。
        /// </summary>
        public bool OptionsButton
        {
            get { return this.btnOptions.Visible; }
            set { this.btnOptions.Visible = value; }
        }

        /// <summary>
        /// 自动关闭前显示的毫秒数。
        /// </summary>
        public int DisplayTime
        {
            get { return this.timer.Interval; }
            // Clamped to at least 1, because the timer does not accept an interval below 1. For
            // example, 0 or -5 both become 1 ms.
            set { this.timer.Interval = Math.Max(1, value); }
        }

        /// <summary>
        /// 在屏幕右下角（已有提示之上）显示本提示。
        /// </summary>
        public void Popup()
        {
            // The working area excludes the taskbar, so popups sit just above it.
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            int bottom = area.Bottom;
            lock (s_Shown)
            {
                foreach (MessageNotifier n in s_Shown)
                {
                    // bottom ends up at the highest Top of the open popups. Example: working area
                    // bottom 1040 and one popup at Top 920 gives bottom 920, so with Height 116
                    // this one goes to Y = 920 - 116 - 4 = 800.
                    bottom = Math.Min(bottom, n.Top);
                }
                // When there is no room above the top popup, placement starts again at the bottom
                // of the working area, on top of the older popups.
                if (bottom - this.Height < area.Top)
                {
                    bottom = area.Bottom;
                }
                // Registered before it is shown. Any popup placed later stacks above this one even
                // while it is still appearing.
                s_Shown.Add(this);
            }
            // A 4-pixel gap from the right edge and from the computed bottom.
            this.Location = new Point(area.Right - this.Width - 4, bottom - this.Height - 4);
            this.Show();
            // The timer starts only after showing, so the first close attempt comes DisplayTime ms
            // after the popup appears.
            this.timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // 鼠标停在提示上时不关闭。
            if (this.Bounds.Contains(Cursor.Position) || (this.m_OptionsMenu != null && this.m_OptionsMenu.Visible))
            {
                return;
            }
            // 模态对话框(如选项菜单打开的)显示时 Close 不起作用：计时器不停，下次再关闭
            this.Close();
        }

        private void btnOptions_Click(object sender, EventArgs e)
        {
            if (this.m_OptionsMenu != null)
            {
                // Opens the menu just below the options button.
                this.m_OptionsMenu.Show(this.btnOptions, new Point(0, this.btnOptions.Height));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen p = new Pen(ControlPaint.Dark(this.m_BodyColor)))
            {
                // Width - 1 and Height - 1 because DrawRectangle covers one more pixel than the
                // given size. This keeps the right and bottom lines inside the client area.
                e.Graphics.DrawRectangle(p, 0, 0, this.ClientSize.Width - 1, this.ClientSize.Height - 1);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Stopped first so no further tick arrives after the popup is gone.
            this.timer.Stop();
            lock (s_Shown)
            {
                // Removal frees the popup's place, so later popups are positioned without it.
                s_Shown.Remove(this);
            }
            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer is not in a components container, so it is disposed here explicitly.
                this.timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
