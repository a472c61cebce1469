/*
 * Hosts the multi-screen video with a stack of add-in controls over it. WorkArea builds each entry
 * under WorkAreaControlsPath in the add-in tree and keeps the items that are both a Control and an
 * IWorkAreaControl. It docks them to fill and shows only the active one. Activating one control
 * deactivates the others through ActiveChanged, so at most one covers the video, and ShowVideo
 * deactivates them all. Explorer selections and actions are broadcast to every loaded control,
 * active or not.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;

namespace SixteenVideo
{
    /// <summary>
    /// 工作区控件: 激活时盖住多画面视频显示, 不激活时隐藏
    /// </summary>
    public interface IWorkAreaControl
    {
        bool IsActive { get; set; }

        string TitleName { get; }

        event EventHandler ActiveChanged;

        /// <summary>
        /// 浏览器中选中了一项
        /// </summary>
        void OnExplorerSelected(object sender, IDNameEventArgs e);

        /// <summary>
        /// 浏览器中对一项执行了动作(双击)
        /// </summary>
        void OnExplorerDoAction(object sender, IDNameEventArgs e);
    }

    /// <summary>
    /// 工作区控件的基类
    /// </summary>
    public abstract class AbstractWorkAreaControl : UserControl, IWorkAreaControl
    {
        private bool m_IsActive;

        public event EventHandler ActiveChanged;

        public bool IsActive
        {
            get { return m_IsActive; }
            set
            {
                // Returning on an unchanged value means ActiveChanged fires only on a real change.
                // WorkArea relies on this when it sets many controls to false: the controls that
                // were already inactive raise nothing.
                if (m_IsActive == value) return;
                m_IsActive = value;
                if (ActiveChanged != null) ActiveChanged(this, EventArgs.Empty);
            }
        }

        public virtual string TitleName
        {
            // Defaults to the control's Name; subclasses may override it.
            get { return Name; }
        }

        public abstract void OnExplorerSelected(object sender, IDNameEventArgs e);

        public abstract void OnExplorerDoAction(object sender, IDNameEventArgs e);
    }

    /// <summary>
    /// 视频视图的工作区: 多画面视频, 以及插件树 WorkAreaControlsPath 下的工作区控件(同一时间最多一个激活)
    /// </summary>
    public class WorkArea : UserControl
    {
        public const string WorkAreaControlsPath = "/Zxvnms/Workbench/SixteenVideos/WorkArea";

        private readonly ViewGroup m_ViewGroup;
        /// <summary>
        /// Filled once in the constructor, in add-in tree order, and not changed afterwards.
        /// </summary>
        private readonly List<IWorkAreaControl> m_WorkAreaControls = new List<IWorkAreaControl>();

        public WorkArea(ViewGroup ViewGroup)
        {
            m_ViewGroup = ViewGroup;
            m_ViewGroup.Dock = DockStyle.Fill;
            // The video is added first. The add-in controls docked Fill cover the same area, and
            // their visibility together with BringToFront decides which one is seen.
            Controls.Add(m_ViewGroup);
            foreach (Codon codon in AddInTree.GetTreeNode(WorkAreaControlsPath).Codons)
            {
                // If building an entry throws, or anything else fails for that entry, the error is
                // logged and the loop goes on with the next entry.
                try
                {
                    object item = codon.BuildItem(this, null);
                    IWorkAreaControl workAreaControl = item as IWorkAreaControl;
                    Control control = item as Control;
                    // Items that lack either type are dropped without a log entry.
                    if (workAreaControl != null && control != null)
                    {
                        control.Dock = DockStyle.Fill;
                        // A control starts visible only if it reports itself active when built.
                        control.Visible = workAreaControl.IsActive;
                        Controls.Add(control);
                        workAreaControl.ActiveChanged += new EventHandler(workAreaControl_ActiveChanged);
                        m_WorkAreaControls.Add(workAreaControl);
                    }
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                }
            }
        }

        /// <summary>
        /// 工作区控件
        /// </summary>
        public IList<IWorkAreaControl> WorkAreaControls
        {
            // A read-only wrapper: callers can see the controls but cannot add or remove them.
            get { return m_WorkAreaControls.AsReadOnly(); }
        }

        public ViewGroup ViewGroup
        {
            get { return m_ViewGroup; }
        }

        /// <summary>
        /// 让所有工作区控件失去激活, 显示多画面视频
        /// </summary>
        public void ShowVideo()
        {
            // Each control that was active raises ActiveChanged and is hidden by the handler,
            // which leaves the ViewGroup showing.
            foreach (IWorkAreaControl w in m_WorkAreaControls)
            {
                w.IsActive = false;
            }
        }

        void workAreaControl_ActiveChanged(object sender, EventArgs e)
        {
            IWorkAreaControl changed = sender as IWorkAreaControl;
            Control control = sender as Control;
            if (changed == null || control == null) return;
            // Example: A is active and B is set active. The handler sets A to false, which
            // re-enters this handler and hides A. B is skipped in the loop as the changed control,
            // then shown and brought in front of the video.
            if (changed.IsActive)
            {
                foreach (IWorkAreaControl w in m_WorkAreaControls)
                {
                    if (w != changed) w.IsActive = false;
                }
                control.Visible = true;
                control.BringToFront();
            }
            else
            {
                control.Visible = false;
            }
        }

        internal void OnExplorerSelected(object sender, IDNameEventArgs e)
        {
            foreach (IWorkAreaControl w in m_WorkAreaControls)
            {
                // A control that throws is logged and does not stop the others from getting the
                // selection.
                try
                {
                    w.OnExplorerSelected(sender, e);
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                }
            }
        }

        internal void OnExplorerDoAction(object sender, IDNameEventArgs e)
        {
            foreach (IWorkAreaControl w in m_WorkAreaControls)
            {
                // As with selections, each control's failure is logged on its own so the broadcast
                // reaches every control.
                try
                {
                    w.OnExplorerDoAction(sender, e);
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                }
            }
        }
    }
}
