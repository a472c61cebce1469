/*
 * Wraps the alarm filter editor panel as a settings page. InitControl creates the panel once and
 * loads it. Control hands the panel's control to the host, and SetInformation passes the OK
 * message through to the panel. InitControl must come before Control or SetInformation, because
 * the panel field is assigned nowhere else.
 */
using System;
using System.Text;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;

namespace Setting
{
    class AlarmFilterConfigEditorPanelSetting : ISetting
    {
        private AlarmFilterConfigEditorPanel f_AlarmFilterConfigControl;
        #region ISetting 成员

        public Control Control
        {
            get
            {
                // Dock is set again on every read, so the control fills whatever container the
                // host puts it in.
                f_AlarmFilterConfigControl.Control.Dock = System.Windows.Forms.DockStyle.Fill;
                return f_AlarmFilterConfigControl.Control;
            }
        }
        private bool m_Inited = false;
        /// <summary>
        /// Returns true after the first call; the Inited property reports the same flag.
        /// </summary>
        public bool InitControl()
        {
            if (!m_Inited)
            {
                f_AlarmFilterConfigControl = new AlarmFilterConfigEditorPanel();
                // Activated loads the filter into the panel once, at construction; repeated
                // InitControl calls neither rebuild the panel nor resend it.
                f_AlarmFilterConfigControl.ReceiveDialogMessage(DialogMessage.Activated);
                m_Inited = true;
            }
            return m_Inited;
        }

        public string Title
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.Filter"); }
        }

        public bool SetInformation()
        {
            // The panel's own answer to OK is returned unchanged, so a false from the panel
            // reaches the caller as false.
            return f_AlarmFilterConfigControl.ReceiveDialogMessage(DialogMessage.OK);
        }

        public bool Inited
        {
            get { return m_Inited; }
        }

        #endregion

        #region ICommand Members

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
