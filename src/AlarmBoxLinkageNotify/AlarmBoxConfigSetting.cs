/*
 * Puts the alarm box configuration page into the system settings by wrapping an
 * AlarmBoxLinkageNotifyEditorPanel. InitControl must run first: it creates the panel once and
 * sends it Activated, so the form is filled from the saved settings. Control then positions and
 * returns that form. SetInformation forwards OK, and the panel saves the settings and
 * reinitialises the box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;

namespace AlarmBoxLinkageNotify
{
    /// <summary>
    /// 系统设置中的“声光告警箱配置”页面。
    /// </summary>
    public class AlarmBoxConfigSetting : ISetting, ICommand
    {
        private AlarmBoxLinkageNotifyEditorPanel f_AlarmBoxLinkageNotifyEditorPanel;
        #region 实现ISetting
        public Control Control
        {
            get
            {
                // The panel is only created in InitControl, so reading Control before that fails
                // on a null field. The location and colour are reapplied on every read.
                f_AlarmBoxLinkageNotifyEditorPanel.Control.Location = new Point(5, 10);
                f_AlarmBoxLinkageNotifyEditorPanel.Control.BackColor = Color.White;
                return f_AlarmBoxLinkageNotifyEditorPanel.Control;
            }
        }

        private bool m_Inited;

        public bool InitControl()
        {
            // Guarded so that repeated calls keep the first panel and do not reload the settings
            // into it again.
            if (!m_Inited)
            {
                f_AlarmBoxLinkageNotifyEditorPanel = new AlarmBoxLinkageNotifyEditorPanel();
                f_AlarmBoxLinkageNotifyEditorPanel.ReceiveDialogMessage(DialogMessage.Activated);
                m_Inited = true;
            }
            return m_Inited; 
        }


        public string Title
        {
            get
            {
                // Uses the same resource key as
                // AlarmBoxLinkageNotifyString.AlarmBoxLinkageNotifyName.
                return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.AlarmBoxLinkageConfig");
            }
        }

        public bool SetInformation()
        {
            return f_AlarmBoxLinkageNotifyEditorPanel.ReceiveDialogMessage(DialogMessage.OK);
        }

        public bool Inited
        {
            get
            {
                return m_Inited;
            }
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
