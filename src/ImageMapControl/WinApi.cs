/*
 * Emulates a native window drag for a control. SendMessage, given WM_NCLBUTTONDOWN and HT_CAPTION,
 * runs a loop that moves the control by each mouse delta until the left button is released, and
 * ReleaseCapture does nothing. The static moving flag blocks re-entry from messages pumped during
 * the loop.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace ImageMapControl
{
    /// <summary>
    /// 拖动图层用的窗口消息：在托管代码中实现 user32 的 ReleaseCapture/SendMessage 在这里的效果
    /// （Mono 下没有 user32）。WM_NCLBUTTONDOWN + HT_CAPTION 使控件跟随鼠标移动，直到左键松开。
    /// </summary>
    internal static class WinApi
    {
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;
        public const int WM_LBUTTONUP = 0x202;

        private static bool moving;

        public static bool ReleaseCapture()
        {
            return true;
        }

        public static int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
        {
            Control control = Control.FromHandle(hWnd);
            // 移动过程中控件收到的鼠标移动消息会再次调用这里，此时直接返回
            if (control == null || moving || msg != WM_NCLBUTTONDOWN || wParam != HT_CAPTION)
            {
                return 0;
            }
            moving = true;
            try
            {
                Point last = Control.MousePosition;
                // The loop ends when the left button is up or the control is disposed. DoEvents
                // keeps the UI responsive, and the 10 ms sleep limits how often the position is
                // polled.
                while (Control.MouseButtons == MouseButtons.Left && !control.IsDisposed)
                {
                    Point p = Control.MousePosition;
                    // Moves the control by the mouse delta since the last pass. For example, a
                    // cursor going from (100,50) to (103,48) shifts the control by (+3,-2).
                    control.Location = new Point(control.Left + p.X - last.X, control.Top + p.Y - last.Y);
                    last = p;
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
            }
            finally
            {
                // Cleared in finally, so an exception inside the loop can't block later drags.
                moving = false;
            }
            return 0;
        }
    }
}
