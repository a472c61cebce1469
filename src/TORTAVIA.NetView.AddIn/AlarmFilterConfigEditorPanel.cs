/*
 * Wraps an AlarmFilterConfigControl as a dialog panel. Its Control property returns the control
 * created with the panel. When the panel receives OK, it saves the control's settings and then
 * raises the changed event on the module-wide alarm filter so that alarms are filtered again.
 */
using System;
using System.Windows.Forms;

using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;

using TORTAVIA.NetView.Controls;
using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.AddIn
{
    public class AlarmFilterConfigEditorPanel : IDialogPanel  {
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

        /// <summary>
        /// Created once per panel. Control hands out this same instance, so the cast in
        /// ReceiveDialogMessage always succeeds.
        /// </summary>
        private AlarmFilterConfigControl cs = new AlarmFilterConfigControl();
       
        public Control Control
        {
            get
            {
                return cs;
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
        /// Returns true for every message. Only OK does any work; Activated and all other values
        /// fall through with no effect.
        /// </summary>
        public bool ReceiveDialogMessage(DialogMessage message)
        {
            switch (message)
            {
                case DialogMessage.OK:                
                    ((AlarmFilterConfigControl)Control).SaveConfig();
                    //通知报警过滤重新过滤一次
                    ((IAlarmsFilter)ModuleManager.Instance.Alarms.Filter).RaiseFilterChangedEvent();
                    break;
                case DialogMessage.Activated:
                    break;
            }

            return true;
        }
        private System.EventHandler enableFinishChanged;
        public event System.EventHandler EnableFinishChanged
        {
            add { enableFinishChanged += value; }            
            remove { enableFinishChanged -= value; }
        }

    }

}
