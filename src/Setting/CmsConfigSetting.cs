/*
 * Exposes the CMS configuration editor panel as a settings page. InitControl creates the panel
 * once and sends it the Activated message. Control positions the panel's control and paints it
 * white on each read, and SetInformation forwards the OK message and returns the panel's result.
 * If Control or SetInformation is called before InitControl, the field is still unassigned.
 */
using System;
using System.Text;
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;

namespace Setting
{
    class CmsConfigSetting : ISetting
    {
        CmsConfigEditorPanel f_CmsConfigEditorPanel;

        #region ISetting 成员

        public Control Control
        {
            get
            {
                // Unlike the alarm filter page, this control is placed at a fixed 5, 10 pixel
                // offset instead of being docked to fill the host.
                f_CmsConfigEditorPanel.Control.Location = new System.Drawing.Point(5, 10);
                f_CmsConfigEditorPanel.Control.BackColor = System.Drawing.Color.White;

                return f_CmsConfigEditorPanel.Control;
            }
        }
        private bool m_Inited = false;
        public bool InitControl()
        {
            if (!m_Inited)
            {
                f_CmsConfigEditorPanel = new CmsConfigEditorPanel();
                // Loads the stored values into the panel; this happens only once, as later
                // InitControl calls do nothing.
                f_CmsConfigEditorPanel.ReceiveDialogMessage(DialogMessage.Activated);
                m_Inited = true;
            }
            return m_Inited;
        }

        public string Title
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Login"); }
        }

        public bool SetInformation()
        {
            // The panel's reply to OK becomes the page's result, with nothing added or changed.
            return f_CmsConfigEditorPanel.ReceiveDialogMessage(DialogMessage.OK);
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
