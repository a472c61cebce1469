/*
 * A single shared progress window for a long operation, showing a title, the results of its steps
 * and one button. The caller sets Title, adds StepInfo entries as steps finish, and then either
 * sets Completed so the user closes the window or calls AutoClose. Closing before completion
 * raises Cancelled. Every close clears the step list, the completed flag and the button caption,
 * so the next use starts fresh. Updates from worker threads are passed to the UI thread once the
 * window handle exists.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 一个步骤的执行情况：状态、步骤名称和说明
    /// </summary>
    public class StepInfo
    {
        /// <summary>
        /// Set only by the constructor, so a StepInfo cannot change after it is added to the list.
        /// </summary>
        private StepState m_State;
        private string m_Name;
        private string m_Description;

        public StepInfo(StepState state, string name, string description)
        {
            m_State = state;
            m_Name = name;
            m_Description = description;
        }

        public StepState State
        {
            get { return m_State; }
        }

        public string Name
        {
            get { return m_Name; }
        }

        public string Description
        {
            get { return m_Description; }
        }
    }

    /// <summary>
    /// 等待窗口：显示一个较长操作的标题和各步骤的执行情况。操作完成(Completed)前按钮为"取消"，
    /// 按下或关闭窗口时发出Cancelled；完成后按钮为"关闭"。窗口只有一个，关闭时清空步骤列表。
    /// </summary>
    public class WaitingForm : Form
    {
        private static WaitingForm s_Instance;

        public static WaitingForm Instance
        {
            get
            {
                // A disposed form cannot be shown again, so a new one replaces it.
                if (s_Instance == null || s_Instance.IsDisposed)
                {
                    s_Instance = new WaitingForm();
                }
                return s_Instance;
            }
        }

        private Label m_TitleLabel = new Label();
        private ListView m_StepList = new ListView();
        private Button m_Button = new Button();
        private bool m_Completed;

        public event EventHandler<EventArgs> Cancelled;

        private WaitingForm()
        {
            this.Size = new Size(420, 300);
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            m_TitleLabel.Dock = DockStyle.Top;
            m_TitleLabel.Height = 30;
            m_TitleLabel.TextAlign = ContentAlignment.MiddleLeft;
            m_StepList.Dock = DockStyle.Fill;
            m_StepList.View = View.Details;
            m_StepList.FullRowSelect = true;
            // Two headerless columns: step name, then description.
            m_StepList.Columns.Add("", 160);
            m_StepList.Columns.Add("", 220);
            m_StepList.HeaderStyle = ColumnHeaderStyle.None;
            // The list stays hidden until the first step is added or ShowDetails is set.
            m_StepList.Visible = false;
            Panel bottom = new Panel();
            bottom.Dock = DockStyle.Bottom;
            bottom.Height = 36;
            m_Button.Text = "取消";
            m_Button.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            // The position is computed from the panel's width at construction; the right-bottom
            // anchor then keeps that distance from the corner as the panel resizes.
            m_Button.Location = new Point(bottom.Width - m_Button.Width - 10, 6);
            // The button always closes the form; OnFormClosing decides from m_Completed whether
            // the close counts as a cancel.
            m_Button.Click += delegate { this.Close(); };
            bottom.Controls.Add(m_Button);
            // Add order gives the docking layout: the title is added last, so it docks first at
            // the top, then the bottom panel docks, and the list fills the rest.
            this.Controls.Add(m_StepList);
            this.Controls.Add(bottom);
            this.Controls.Add(m_TitleLabel);
        }

        public string Title
        {
            get { return m_TitleLabel.Text; }
            set { RunOnUIThread(delegate { m_TitleLabel.Text = value; }); }
        }

        /// <summary>
        /// 是否显示步骤列表
        /// </summary>
        public bool ShowDetails
        {
            get { return m_StepList.Visible; }
            // Unlike Title and Completed, this setter runs directly on the calling thread, so it
            // must be called on the UI thread once the handle exists.
            set { m_StepList.Visible = value; }
        }

        /// <summary>
        /// 操作已完成：按钮变为"关闭"，关闭窗口不再发出Cancelled
        /// </summary>
        public bool Completed
        {
            get { return m_Completed; }
            set
            {
                // The flag changes at once on the calling thread; only the caption change goes
                // through RunOnUIThread.
                m_Completed = value;
                RunOnUIThread(delegate { m_Button.Text = value ? "关闭" : "取消"; });
            }
        }

        public void AddStepInfo(StepInfo info)
        {
            RunOnUIThread(delegate
            {
                ListViewItem item = new ListViewItem(info.Name);
                item.SubItems.Add(info.Description);
                // Error steps are shown in red and warnings in dark orange; other states keep the
                // default colour.
                if (info.State == StepState.Error)
                {
                    item.ForeColor = Color.Red;
                }
                else if (info.State == StepState.Warning)
                {
                    item.ForeColor = Color.DarkOrange;
                }
                m_StepList.Items.Add(item);
                item.EnsureVisible();
                m_StepList.Visible = true;
            });
        }

        /// <summary>
        /// 操作完成后自动关闭
        /// </summary>
        public void AutoClose()
        {
            RunOnUIThread(delegate
            {
                // The flag is set before Close, so OnFormClosing treats the operation as finished
                // and does not raise Cancelled.
                m_Completed = true;
                this.Close();
            });
        }

        private void RunOnUIThread(MethodInvoker method)
        {
            // Before the handle exists there is no UI thread to invoke on, so the delegate runs on
            // the caller's thread; Invoke blocks until the UI thread has run it.
            if (this.IsHandleCreated && this.InvokeRequired)
            {
                base.Invoke(method);
            }
            else
            {
                method();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closes from the button, the title bar or code all pass through here, so any close
            // before completion raises Cancelled.
            if (!m_Completed && Cancelled != null)
            {
                Cancelled(this, EventArgs.Empty);
            }
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The reset runs after every close, because a form shown modally is not disposed by
            // Close and Instance then returns the same object.
            m_StepList.Items.Clear();
            m_Completed = false;
            m_Button.Text = "取消";
            base.OnFormClosed(e);
        }
    }
}
