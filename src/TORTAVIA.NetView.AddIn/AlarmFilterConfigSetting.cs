/*
 * Exposes the alarm-filter editor panel as a setting page. InitControl creates the panel once and
 * sends it Activated. Control styles the panel's control to fill its host. SetInformation forwards
 * OK, so the panel saves and the alarms are filtered again. InitControl must run before Control or
 * SetInformation, because both dereference the panel field, which stays null until then.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using TORTAVIA.NetView.Controls;
using ICSharpCode.Core;
namespace TORTAVIA.NetView.AddIn
{
    public class AlarmFilterConfigSetting : ISetting,ICommand
    {
        AlarmFilterConfigEditorPanel f_AlarmFilterConfigEditorPanel;
        #region ISetting Members

        public Control Control
        {
            get
            {
                // Every read restyles the same control. Dock set to Fill lets the host's layout
                // decide the final bounds, so the location set here is only a starting value.
                f_AlarmFilterConfigEditorPanel.Control.Location = new Point(5, 10);
                f_AlarmFilterConfigEditorPanel.Control.BackColor = Color.White;
                f_AlarmFilterConfigEditorPanel.Control.Dock = DockStyle.Fill;
                return f_AlarmFilterConfigEditorPanel.Control;
            }
        }
        bool  m_Inited=false;

        /// <summary>
        /// Repeated calls keep the first panel and return true without creating another one.
        /// </summary>
        public bool InitControl()
        {
            if (!m_Inited)
            {
                f_AlarmFilterConfigEditorPanel = new AlarmFilterConfigEditorPanel();
                f_AlarmFilterConfigEditorPanel.ReceiveDialogMessage(ICSharpCode.SharpDevelop.DialogMessage.Activated);
                m_Inited = true;
            }
            return m_Inited;
        }

        public string Title
        {
            // The title is looked up by resource key on each read, so it follows the current
            // resource strings.
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.Filter"); }
        }

        public bool SetInformation()
        {
            // The result is whatever the panel returns for OK, which is always true.
            return f_AlarmFilterConfigEditorPanel.ReceiveDialogMessage(ICSharpCode.SharpDevelop.DialogMessage.OK);
        }

        public bool Inited
        {
            get { return m_Inited; }
        }

        #endregion

        #region ICommand 成员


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

        private System.EventHandler ownerChanged;
        public event System.EventHandler OwnerChanged
        {
            add { ownerChanged += value; }
            remove { ownerChanged -= value; }
        }

        #endregion
    }

}
