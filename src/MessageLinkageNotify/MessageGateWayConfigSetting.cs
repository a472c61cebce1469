/*
 * Adapts MessageGateWayEditorPanel to the settings page contract. InitControl creates the panel
 * once and sends it Activated. Control positions and returns the panel's control, and
 * SetInformation forwards OK and returns the panel's answer. InitControl must run before Control
 * or SetInformation, since both use the panel it creates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;

namespace MessageLinkageNotify
{
    /// <summary>
    /// 系统设置中的“短信网关配置”页面。
    /// </summary>
    public class MessageGateWayConfigSetting : ISetting, ICommand
    {
        /// <summary>
        /// Null until InitControl runs.
        /// </summary>
        private MessageGateWayEditorPanel f_MessageGateWayEditorPanel;
        private bool m_Inited;

        #region 实现ISetting
        public Control Control
        {
            get
            {
                // Location and background color are set on every read, so they are reapplied each
                // time the page asks for the control.
                f_MessageGateWayEditorPanel.Control.Location = new Point(5, 10);
                f_MessageGateWayEditorPanel.Control.BackColor = Color.White;
                return f_MessageGateWayEditorPanel.Control;
            }
        }

        public bool InitControl()
        {
            // Repeat calls return true without creating a new panel or sending Activated again.
            if (!m_Inited)
            {
                f_MessageGateWayEditorPanel = new MessageGateWayEditorPanel();
                f_MessageGateWayEditorPanel.ReceiveDialogMessage(DialogMessage.Activated);
                m_Inited = true;
            }
            return m_Inited;
        }

        public string Title
        {
            get { return MessageLinkageNotifyString.GateWayConfig; }
        }

        public bool SetInformation()
        {
            // Returns whatever the panel reports for the OK message.
            return f_MessageGateWayEditorPanel.ReceiveDialogMessage(DialogMessage.OK);
        }

        public bool Inited
        {
            get { return m_Inited; }
        }
        #endregion

        #region 实现ICommand
        public object Owner
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public void Run()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public event EventHandler OwnerChanged;
        #endregion
    }
}
