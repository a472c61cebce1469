/*
 * Event data for a screen-mode change that carries the ScreenMode given to the constructor,
 * exposed read-only through the ScreenMode property.
 */
using System;

namespace TORTAVIA.NetView.UI
{
    public class ScreenModeChangedEventArgs : EventArgs
    {
        private ScreenMode m_ScreenMode;
        public ScreenModeChangedEventArgs(ScreenMode ScreenMode)
        {
            m_ScreenMode = ScreenMode;
        }
        /// <summary>
        /// 全屏状态
        /// </summary>
        public ScreenMode ScreenMode
        {
            get { return m_ScreenMode; }
        }
    }
}
