/*
 * Settings page that wraps a ConfigControl. InitControl creates the control once, docked to fill
 * its parent, and marks the page as initialised. SetInformation hands the save to the control's
 * SaveValue, so InitControl must run first or cc is null.
 */
using System;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;

namespace LocalDeviceManagement
{
    public class LocalPUTypeCollectionConfig : ISetting, ICommand
    {
        private ConfigControl cc;

        public Control Control
        {
            get { return cc; }
        }

        private bool m_Inited;

        /// <summary>
        /// Repeated calls return true without creating a new control, so the same ConfigControl
        /// instance is kept.
        /// </summary>
        public bool InitControl()
        {
            if (!m_Inited)
            {
                cc = new ConfigControl();
                cc.Dock = DockStyle.Fill;
                m_Inited = true;
            }
            return m_Inited;
        }

        public string Title
        {
            get { return "本地编码器接入限制"; }
        }

        public bool SetInformation()
        {
            return cc.SaveValue();
        }


        public bool Inited
        {
            get { return m_Inited; }
        }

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
    }
}
