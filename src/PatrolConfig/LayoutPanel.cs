/*
 * Hosts sixteen clickable view tiles numbered 1 to 16, arranges them with a swappable layout
 * engine, and re-raises each tile's state change as its own SelectedChanged event. Setting
 * CurrentLayout forces an immediate relayout, and until one is set the LayoutEngine getter fills
 * it lazily from a shared registry. SelectedItems rebuilds its list on each read from the visible
 * tiles whose State is true.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.UI;
using System.Windows.Forms.Layout;

namespace PatrolConfig
{
    class LayoutPanel : Panel
    {
        private LayoutEngine m_CurrentLayout = null;
        public event EventHandler SelectedChanged;

        private List<IViewPanel> m_SelectedItems = new List<IViewPanel>();

        public LayoutPanel()
        {
            // Layout is suspended while the tiles are added, so it runs once at ResumeLayout
            // rather than once per Add.
            this.SuspendLayout();
            for (int i = 0; i < 16; i++)
            {
                // 初始化界面视频框
                IViewPanel vp = new ViewPanel();
                // Tiles are numbered from 1, so i = 0 gives tile 1 and i = 15 gives tile 16.
                vp.NO = i + 1;
                this.Controls.Add(vp as Control);
                (vp as Control).Visible = true;
                // This subscription is what lets a click on any tile reach SelectedChanged
                // listeners.
                vp.StateChanged += new EventHandler(vp_StateChanged);
            }
            this.ResumeLayout();
        }

        private void OnSelectedChanged(EventArgs e)
        {
            EventHandler eh = SelectedChanged;
            if (eh != null)
                eh(this, e);
        }

        private void vp_StateChanged(object sender, EventArgs e)
        {
            OnSelectedChanged(EventArgs.Empty);
        }

        #region 监视窗口布局管理
        public LayoutEngine CurrentLayout
        {
            get { return m_CurrentLayout; }
            set
            {
                m_CurrentLayout = value;
                // PerformLayout makes the panel read LayoutEngine again, so the new engine is
                // applied at once.
                this.PerformLayout(this, "");
            }
        }

        public override LayoutEngine LayoutEngine
        {
            get
            {
                // 缺省采取1*1布局
                if (null == m_CurrentLayout)
                    m_CurrentLayout = LayoutOneRegister.Instance.GetLayout();
                return m_CurrentLayout;
            }
        }
        #endregion

        #region 监视窗口属性
        public IList<IViewPanel> SelectedItems
        {
            get 
            {
                // The same list is cleared and refilled on every read, so a read-only wrapper
                // returned earlier also shows the new contents.
                m_SelectedItems.Clear();
                IViewPanel vp;
                foreach (Control ctrl in this.Controls)
                {
                    // Hidden tiles are skipped even when their State is true.
                    if (ctrl is IViewPanel && ctrl.Visible)
                    {
                        vp = ctrl as IViewPanel;
                        if (vp.State)
                            m_SelectedItems.Add(vp);
                    }
                }
                return m_SelectedItems.AsReadOnly(); 
            }
        }
        #endregion
    }
}
