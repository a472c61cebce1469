/*
 * Edits the SMS gateway settings in a MessageGateWayConfig control and stores them in the user's
 * property service. On the Activated dialog message the control is filled from the stored values.
 * Missing strings default to empty and a missing port defaults to 80. On OK the control's current
 * values are written back under the same five keys. Those keys are also the ones
 * MessageSendByGateWay reads. CustomizationObject ignores its setter and returns null, and
 * EnableFinish is always true.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop;
using TORTAVIA.NetView.Module;


namespace MessageLinkageNotify
{
/// <summary>
/// Message Gate way setting panel 
/// </summary>
    internal class MessageGateWayEditorPanel : IDialogPanel
    {
        /// <summary>
        /// The one editor instance that Control hands out. Activated and OK both work on this same
        /// object, so OK saves whatever Activated loaded plus any edits the user made.
        /// </summary>
        MessageGateWayConfig mgwc = new MessageGateWayConfig();

        /// <summary>
        /// Message Gate way setting panel
        /// </summary>
        public MessageGateWayEditorPanel()
        {
            
        }

        #region IDialogPanel 成员

        /// <summary>
        /// customizationobject
        /// </summary>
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
        /// message gate way setting editor
        /// </summary>
        public Control Control
        {
            get { return mgwc; }
        }

        /// <summary>
        /// in the edit contorl
        /// </summary>
        public bool EnableFinish
        {
            get { return true; }
        }


        /// <summary>
        /// Handles only OK and Activated. Every message, handled or not, returns true.
        /// </summary>
        public bool ReceiveDialogMessage(DialogMessage message)
        {
            switch (message)
            {
                //点击确认按钮，保存设置
                case DialogMessage.OK:
                    {
                        // Renaming any key here breaks the link with the Activated branch and with
                        // MessageSendByGateWay's constructor and Refresh, which read the same
                        // names.
                        ModuleManager.Instance.Context.User.PropertyService.Set<string>("GateWayURL", mgwc.GateWayURL);
                        ModuleManager.Instance.Context.User.PropertyService.Set<int>("GateWayPort",mgwc.Port);

                        ModuleManager.Instance.Context.User.PropertyService.Set<string>("CompanyID", mgwc.CompanyID);
                        ModuleManager.Instance.Context.User.PropertyService.Set<string>("CompanyPassword",mgwc.CompanyPWD);
                        ModuleManager.Instance.Context.User.PropertyService.Set<string>("CorporatorID",mgwc.CorporatorID);

                        break;
                    }
                //面板激活时，加载已保存的设置
                case DialogMessage.Activated:
                    {
                        mgwc.GateWayURL = ModuleManager.Instance.Context.User.PropertyService.Get<string>("GateWayURL", "");
                        // Until a port has been saved, the control shows 80.
                        mgwc.Port = ModuleManager.Instance.Context.User.PropertyService.Get<int>("GateWayPort", 80);
                        mgwc.CompanyID = ModuleManager.Instance.Context.User.PropertyService.Get<string>("CompanyID", "");
                        mgwc.CompanyPWD=ModuleManager.Instance.Context.User.PropertyService.Get<string>("CompanyPassword", "");
                        mgwc.CorporatorID = ModuleManager.Instance.Context.User.PropertyService.Get<string>("CorporatorID", "");
                        break;

                    }
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Changed Finish Event
        /// </summary>
        public event EventHandler EnableFinishChanged;

        #endregion
    }


}
