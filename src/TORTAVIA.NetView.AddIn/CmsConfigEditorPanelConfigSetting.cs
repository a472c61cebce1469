/*
 * Wraps CmsConfigEditorPanel as a login settings page. InitControl builds the panel once and loads
 * its stored values. Control hands out the panel's control with a fixed position and white
 * background. SetInformation saves the edits by sending OK. InitControl has to run before Control
 * or SetInformation, since both use the panel it creates.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using TORTAVIA.NetView.AddIn.Dialogs;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.AddIn.Properties;
using TORTAVIA.NetView.UI;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 登录设置自定义面板
    /// </summary>
    public class CmsConfigEditorPanelConfigSetting : ISetting, ICommand
    {
        private CmsConfigEditorPanel f_CmsConfigEditorPanel;
        /// <summary>
        /// Set once the panel exists. It stops the panel from being rebuilt, which would reload
        /// stored values over unsaved edits.
        /// </summary>
        private bool m_Inited;

        #region ISetting 成员

        public Control Control
        {
            get
            {
                // Location and colour are applied again on each access, placing the control at 5,
                // 10 within its host.
                f_CmsConfigEditorPanel.Control.Location = new System.Drawing.Point(5, 10);
                f_CmsConfigEditorPanel.Control.BackColor = Color.White;
                return f_CmsConfigEditorPanel.Control;
            }
        }

        public bool InitControl()
        {
            if (!m_Inited)
            {
                f_CmsConfigEditorPanel = new CmsConfigEditorPanel();
                // Activated loads the stored settings into the new control before it is first
                // shown.
                f_CmsConfigEditorPanel.ReceiveDialogMessage(DialogMessage.Activated);
                m_Inited = true;
            }
            return m_Inited;
        }
        /// <summary>
        /// 分类选择序列中的名称
        /// </summary>
        public string Title
        {
            get 
            {
                return ResourceService.GetString("TORTAVIA.Option.Dialog.LoginSetting");
            }
        }

        public bool SetInformation()
        {
            // The panel returns true for every message, so this returns true once the settings are
            // written.
            if (!f_CmsConfigEditorPanel.ReceiveDialogMessage(DialogMessage.OK))
                return false;
            return true;   // 总是能关闭了对话框
        }

        #endregion


        #region IInited 成员

        public bool Inited
        {
            get 
            {
                return m_Inited;
            }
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

        public event EventHandler OwnerChanged;

        #endregion
    }
}
