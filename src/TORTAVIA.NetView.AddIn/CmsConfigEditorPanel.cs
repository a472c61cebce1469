/*
 * Connects the login settings control to the property service. When the panel is activated it
 * fills the control's fields from stored properties. On OK it writes them back and also pushes the
 * watch interval to the encoder state watcher. Activated has to come before OK, or the saved
 * values are the control's defaults rather than loaded ones.
 */
using System;
using ICSharpCode.SharpDevelop;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.AddIn.Dialogs;

using System.Windows.Forms;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// CmsConfigEditorPanel 的摘要说明。
    /// </summary>
    public class CmsConfigEditorPanel : IDialogPanel
    {
        /// <summary>
        /// Created with the panel and returned by Control, so every dialog message reads and writes
        /// this same control instance.
        /// </summary>
        private CmsConfigControl ccc = new CmsConfigControl();
        
		#region Implementation of IDialogPanel
		public object CustomizationObject 
		{
			get 
			{
				return null;
			}
			set
			{}
		}

		public Control Control 
		{
			get 
			{
				return ccc;
			}
		}
		
		public bool EnableFinish
		{
			get 
            {
                return true;
			}
		}
		
		public bool ReceiveDialogMessage(DialogMessage message)
		{
			switch (message) 
			{
				case DialogMessage.OK:
                    PropertyService.Set("IP", ccc.tbIP.Text);
                    PropertyService.Set("Port", Convert.ToInt32(ccc.nudPort.Value));
                    PropertyService.Set("RememberPassWord", ccc.cbRememberPassWord.Checked);
                    PropertyService.Set("AutoLogin", ccc.cbAutoLogin.Checked);
                    PropertyService.Set("EncoderDevice.WatchTimer.Interval", Convert.ToDouble(ccc.nudInterval.Value));
                    // Besides storing the interval, this applies it to the running watcher at
                    // once, so it does not wait for the property to be read again.
                    EncoderDeviceStateWatcher.Interval = Convert.ToDouble(ccc.nudInterval.Value);
					break;
                case DialogMessage.Activated:
                    ccc.tbIP.Text = PropertyService.Get("IP", "127.0.0.1");
                    ccc.nudPort.Value = Convert.ToDecimal(PropertyService.Get("Port", 8000));
                    ccc.cbRememberPassWord.Checked = PropertyService.Get("RememberPassWord", false);
                    // Auto login is only loaded when remember password is on. Otherwise the box is
                    // unchecked and disabled, so the next OK stores false for it.
                    if (ccc.cbRememberPassWord.Checked)
                    {
                        ccc.cbAutoLogin.Checked = PropertyService.Get("AutoLogin", false);
                    }
                    else
                    {
                        ccc.cbAutoLogin.Enabled = false;
                        ccc.cbAutoLogin.Checked = false;
                    }
                    ccc.nudInterval.Value = Convert.ToDecimal(PropertyService.Get("EncoderDevice.WatchTimer.Interval", 5000.0));
                    break;
			}
			// Every message, whether handled or not, reports success.
			return true;
		}
		#region Compiled Code
        public event EventHandler EnableFinishChanged;
        #endregion
		#endregion

    }
}
