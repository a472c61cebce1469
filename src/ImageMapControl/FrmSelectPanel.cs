/*
 * Borderless, topmost form with no taskbar entry and manual placement, drawn at 30 percent opacity
 * in a fixed color, and shown without taking focus.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ImageMapControl
{
    /// <summary>
    /// 鼠标框选图标时显示的半透明选择区域（屏幕坐标）
    /// </summary>
    public class FrmSelectPanel : Form
    {
        public FrmSelectPanel()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.TopMost = true;
            this.BackColor = Color.FromArgb(44, 143, 198);
            this.Opacity = 0.3;
        }

        /// <summary>
        /// 显示时不抢占地图控件的焦点
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }
    }
}
