/*
 * Holds the single application-wide mouse mode and raises StateChanged whenever it changes. This
 * lets the mouse-mode menu items keep their check marks mutually exclusive without referencing
 * each other.
 */
using System;
using ICSharpCode.Core;
using System.Windows.Forms;


namespace TORTAVIA.NetView.UI
{
    static class MouseStateBridge
    {
        /// <summary>
        /// 状态已经改变
        /// </summary>
        public static event EventHandler StateChanged;

        /// <summary>
        /// 改变触发函数
        /// </summary>
        /// <param name="sender">触发者</param>
        /// <param name="e">参数</param>
        public static void OnStateChanged(object sender, EventArgs e)
        {
            // Checks for subscribers first, because invoking a null delegate throws.
            if (StateChanged != null)
            {
                StateChanged(sender, e);
            }
        }

        //设置当前鼠标状态
        //设置全局变量，在视图中
        private static MouseFunction m_MouseState = MouseFunction.Normal;


        /// <summary>
        /// 当前鼠标状态
        /// </summary>
        public static MouseFunction MouseState
        {
            get { return MouseStateBridge.m_MouseState; }
            set
            {
                // Assigning the current value again raises nothing, which stops handlers that set
                // the same mode from looping.
                if (MouseStateBridge.m_MouseState != value)
                {
                    MouseStateBridge.m_MouseState = value;
                    // The sender is always null for this event.
                    OnStateChanged(null, EventArgs.Empty);
                }
            }
        }
    }
}
