/*
 * Dialog panel that shows a SpeechNotifyConfig control and ties dialog messages to the shared
 * sound mapping: Activated reloads the mapping from disk through AlarmSoundService.Load, and OK
 * writes it back through AlarmSoundService.Save.
 */
using System;

namespace SpeechLinkageNotify
{
    internal class SpeechNotifyEditorPanel : ICSharpCode.SharpDevelop.IDialogPanel
    {
        /// <summary>
        /// Created once in the constructor and returned by Control, so the same control instance is
        /// shown each time the panel is displayed.
        /// </summary>
        private SpeechNotifyConfig m_Config = null;

        /// <summary>
        /// 对话框面板构造器
        /// </summary>
        public SpeechNotifyEditorPanel()
        {
            m_Config = new SpeechNotifyConfig();
        }

        #region 不需要实现的方法

        public object CustomizationObject
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        public System.Windows.Forms.Control Control
        {
            get
            {
                return m_Config;
            }
        }

        public bool EnableFinish
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Messages other than OK and Activated are ignored, and every message gets true as the
        /// answer.
        /// </summary>
        public bool ReceiveDialogMessage(ICSharpCode.SharpDevelop.DialogMessage message)
        {
            switch (message)
            {
                case ICSharpCode.SharpDevelop.DialogMessage.OK:
                    {
                        AlarmSoundService.Save();
                        break;
                    }
                case ICSharpCode.SharpDevelop.DialogMessage.Activated:
                    {
                        AlarmSoundService.Load();
                        return true;
                    }
                default:
                    {
                        break;
                    }
            }
           
            return true;
        }

        public event EventHandler EnableFinishChanged;

        #endregion
    }
}
