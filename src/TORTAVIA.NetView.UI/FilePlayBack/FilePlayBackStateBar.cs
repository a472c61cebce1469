/*
 * A playback control strip with five flat buttons placed left to right, a 0–100 track bar filling
 * the middle and a speed label docked on the right. Clicks on the buttons, and mouse presses and
 * releases on the track bar, are only forwarded as the public events, so the owner decides what
 * each one does. The owner reports state back through Playing, Paused and ProgressValue, and
 * Playing and Paused re-enable the buttons at once. A new DataRate shows only after the next
 * ShowSpeedUI call. Init, which the constructor also runs, resets the strip to its stopped look.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI.FilePlayBack
{
    /// <summary>
    /// 文件回放窗口的状态栏: 停止、播放、暂停、慢放、快放按钮, 进度条, 倍速和码率
    /// </summary>
    public class FilePlayBackStateBar : UserControl
    {
        private readonly Button m_StopButton = new Button();
        private readonly Button m_PlayButton = new Button();
        private readonly Button m_PauseButton = new Button();
        private readonly Button m_SlowerButton = new Button();
        private readonly Button m_FasterButton = new Button();
        private readonly TrackBar m_Progress = new TrackBar();
        private readonly Label m_SpeedLabel = new Label();
        private double m_DataRate;
        private bool m_Playing;
        private bool m_Paused;

        public event EventHandler Stop;
        public event EventHandler Play;
        public event EventHandler Pause;
        public event EventHandler Slower;
        public event EventHandler Faster;
        /// <summary>
        /// 开始拖动进度条
        /// </summary>
        public event EventHandler Gliding;
        /// <summary>
        /// 结束拖动进度条
        /// </summary>
        public event EventHandler Glided;

        public FilePlayBackStateBar()
        {
            SuspendLayout();
            Height = 26;
            int x = 0;
            // Buttons land at x = 0, 26, 52, 78 and 104, so x ends at 130 and the track bar starts
            // at 132.
            foreach (Button b in new Button[] { m_StopButton, m_PlayButton, m_PauseButton, m_SlowerButton, m_FasterButton })
            {
                b.FlatStyle = FlatStyle.Flat;
                b.ForeColor = Color.White;
                b.Size = new Size(26, 24);
                b.Location = new Point(x, 1);
                b.TabStop = false;
                x += 26;
                Controls.Add(b);
            }
            m_StopButton.Text = "■";
            m_PlayButton.Text = "▶";
            m_PauseButton.Text = "II";
            m_SlowerButton.Text = "<<";
            m_FasterButton.Text = ">>";
            m_StopButton.Click += delegate { Raise(Stop); };
            m_PlayButton.Click += delegate { Raise(Play); };
            m_PauseButton.Click += delegate { Raise(Pause); };
            m_SlowerButton.Click += delegate { Raise(Slower); };
            m_FasterButton.Click += delegate { Raise(Faster); };

            m_SpeedLabel.ForeColor = Color.White;
            m_SpeedLabel.TextAlign = ContentAlignment.MiddleRight;
            m_SpeedLabel.Dock = DockStyle.Right;
            m_SpeedLabel.Width = 110;

            m_Progress.Minimum = 0;
            m_Progress.Maximum = 100;
            m_Progress.TickStyle = TickStyle.None;
            m_Progress.AutoSize = false;
            m_Progress.Height = 24;
            m_Progress.Location = new Point(x + 2, 1);
            m_Progress.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            m_Progress.TabStop = false;
            // Fires on every press on the bar, a plain click as well as the start of a drag;
            // Glided then follows on release.
            m_Progress.MouseDown += delegate { Raise(Gliding); };
            m_Progress.MouseUp += delegate { Raise(Glided); };
            Controls.Add(m_Progress);
            Controls.Add(m_SpeedLabel);
            ResumeLayout(false);
            Init();
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null) handler(this, EventArgs.Empty);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Gives the bar whatever width is left between the buttons and the label, never less
            // than 10. For example, Width 400 gives 400 - 132 - 110 - 2 = 156.
            m_Progress.Width = Math.Max(10, Width - m_Progress.Left - m_SpeedLabel.Width - 2);
        }

        /// <summary>
        /// 进度, 0 到 100
        /// </summary>
        public int ProgressValue
        {
            get { return m_Progress.Value; }
            // Clamps to the bar's range, because TrackBar.Value throws on out-of-range values: 150
            // becomes 100 and -5 becomes 0.
            set { m_Progress.Value = Math.Max(m_Progress.Minimum, Math.Min(m_Progress.Maximum, value)); }
        }

        public double DataRate
        {
            get { return m_DataRate; }
            // Only stores the rate; the label keeps its old text until ShowSpeedUI runs.
            set { m_DataRate = value; }
        }

        public bool Playing
        {
            get { return m_Playing; }
            set
            {
                m_Playing = value;
                UpdateButtons();
            }
        }

        public bool Paused
        {
            get { return m_Paused; }
            set
            {
                m_Paused = value;
                UpdateButtons();
            }
        }

        private void UpdateButtons()
        {
            // Stopped enables only Play. Playing enables Pause, Slower and Faster. Paused enables
            // only Play again.
            m_PlayButton.Enabled = !m_Playing || m_Paused;
            m_PauseButton.Enabled = m_Playing && !m_Paused;
            m_SlowerButton.Enabled = m_FasterButton.Enabled = m_Playing && !m_Paused;
        }

        /// <summary>
        /// 显示播放倍速和码率
        /// </summary>
        public void ShowSpeedUI(double Speed)
        {
            // Speeds of at least 1 print with up to two decimals, so 1.5 gives "1.5" and 2 gives
            // "2". Slower speeds print as a reciprocal fraction, so 0.25 gives "1/4".
            string speed = Speed >= 1 ? Speed.ToString("0.##", CultureInfo.InvariantCulture) : "1/" + Math.Round(1 / Speed).ToString(CultureInfo.InvariantCulture);
            // The rate is appended only when it is positive, formatted with the current culture
            // and followed by the resource unit text.
            m_SpeedLabel.Text = "x" + speed + (m_DataRate > 0 ? "  " + m_DataRate + Resource.DataRateMeasurement : "");
        }

        /// <summary>
        /// 回到停止时的样子
        /// </summary>
        public void Init()
        {
            m_Progress.Value = 0;
            m_DataRate = 0;
            // The fields are written directly so that UpdateButtons runs only once, below.
            m_Playing = false;
            m_Paused = false;
            UpdateButtons();
            ShowSpeedUI(1.0);
        }
    }
}
