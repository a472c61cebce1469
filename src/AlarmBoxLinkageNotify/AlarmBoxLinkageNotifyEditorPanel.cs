/*
 * Adapts the AlarmBoxLinkageNotifyConfig control to the dialog panel interface. Activated reloads
 * the saved settings into the control. OK saves them and reinitialises the box through
 * SaveAlarmBoxParamsAndInit(false). Other messages are ignored, and every message returns true.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;

namespace AlarmBoxLinkageNotify
{
    /// <summary>
    /// 告警联动配置界面
    /// </summary>
    public class AlarmBoxLinkageNotifyEditorPanel : IDialogPanel
    {
        private AlarmBoxLinkageNotifyConfig m_Config;

        /// <summary>
        /// 构造方法
        /// </summary>
        public AlarmBoxLinkageNotifyEditorPanel()
        {
            // The control is created with the panel, so Control returns the same instance for the
            // panel's whole lifetime.
            m_Config = new AlarmBoxLinkageNotifyConfig();
        }

        #region IDialogPanel成员
        public object CustomizationObject
        {
            get { return null; }
            set { }
        }

        public Control Control
        {
            get { return this.m_Config; }
        }

        public event EventHandler EnableFinishChanged;

        public bool EnableFinish
        {
            get { return true; }
        }

        public bool ReceiveDialogMessage(DialogMessage message)
        {
            switch (message)
            {
                case DialogMessage.OK:
                    m_Config.SaveAlarmBoxParamsAndInit(false);
                    break;
                case DialogMessage.Activated:
                    m_Config.InitAlarmBoxParams();
                    break;
            }

            return true;
        }
        #endregion
    }
}
