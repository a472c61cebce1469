/*
 * Shows the name of the camera playing in the selected wall unit and offers its preset positions
 * in a drop-down, rebuilt by PreSetPositionMenuBuilder each time it opens. Setting SelectedCamera
 * updates the label and enables the button only when there is a camera. The button text follows
 * language changes.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;

namespace VideoWallPlay
{
    /// <summary>
    /// 云镜控制导航页：显示电视墙选中单元正在播放的摄像机，并可调用它的预置位
    /// </summary>
    class VideoWallControlNavigationControl : UserControl
    {
        private CameraDevice m_SelectedCamera;
        private Label lbCamera = new Label();
        private ToolStrip toolStrip = new ToolStrip();
        private ToolStripDropDownButton btnPreset = new ToolStripDropDownButton();

        public VideoWallControlNavigationControl()
        {
            lbCamera.Dock = DockStyle.Top;
            lbCamera.Height = 24;
            lbCamera.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            toolStrip.Dock = DockStyle.Top;
            toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            // A placeholder item gives the button a drop-down before its first opening; each
            // opening replaces it.
            btnPreset.DropDownItems.Add(new ToolStripSeparator());
            btnPreset.DropDownOpening += new EventHandler(btnPreset_DropDownOpening);
            toolStrip.Items.Add(btnPreset);
            this.Controls.Add(toolStrip);
            // Added after the toolbar, so it is docked first and sits above it.
            this.Controls.Add(lbCamera);
            InitLanguage();
            ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged);
        }

        /// <summary>
        /// 选中的摄像机，没有时为空
        /// </summary>
        public CameraDevice SelectedCamera
        {
            get { return m_SelectedCamera; }
            set
            {
                m_SelectedCamera = value;
                // A null camera clears the label and disables the presets button.
                lbCamera.Text = m_SelectedCamera == null ? string.Empty : m_SelectedCamera.Name;
                btnPreset.Enabled = m_SelectedCamera != null;
            }
        }

        private void InitLanguage()
        {
            btnPreset.Text = ResourceService.GetString("TVWall.CloudMirrorControl");
        }

        private void ResourceService_LanguageChanged(object sender, EventArgs e)
        {
            InitLanguage();
        }

        /// <summary>
        /// 每次打开时按选中的摄像机重建预置位菜单
        /// </summary>
        private void btnPreset_DropDownOpening(object sender, EventArgs e)
        {
            btnPreset.DropDownItems.Clear();
            // This control is passed as the owner, and a null result leaves the menu empty.
            ToolStripItem[] items = new PreSetPositionMenuBuilder().BuildSubmenu(null, this);
            if (items != null)
            {
                btnPreset.DropDownItems.AddRange(items);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Unhooked whatever the disposing flag is, since the static language event would
            // otherwise keep the control alive.
            ResourceService.LanguageChanged -= new EventHandler(ResourceService_LanguageChanged);
            base.Dispose(disposing);
        }
    }
}
