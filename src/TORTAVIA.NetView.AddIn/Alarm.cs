/*
 * Workbench commands and event handlers for alarms, annunciations, login state and a few device
 * actions. StatusBarLoginStateCommand.Run subscribes to ModuleManager, main-form and language
 * events. Its handlers then keep the status bar user name current, pop a MessageNotifier for
 * alarm, annunciation and synchronization events, and check for a pre-logout veto before the main
 * form closes. Alarm events are routed by role: users passing IsInAdministratorConsole get
 * notifier popups, and all others are forwarded to a lazily built IAlarmPopupService held in one
 * field. The remaining commands act on their Owner, such as an Alarm or a TreeView, or on per-user
 * properties read through PropertyService.
 */
using System;
using System.Text;
using ICSharpCode.Core;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.UI;
using TORTAVIA.NetView.Controls;
using System.Drawing;
using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.Proxy;

namespace TORTAVIA.NetView.AddIn
{
	/// <summary>
	/// Brings up the entities manager on the device of the owning alarm; Owner must be an Alarm,
	/// since the cast result is dereferenced directly.
	/// </summary>
	public class GoToDeviceCommand : CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			Device device = (Owner as Alarm).Device;
			
			// The first open EntitiesManagerViewContent is reused: its window is activated and
			// navigated to the device, and no second view is created.
			foreach (IViewContent content in WorkbenchSingleton.Workbench.ViewContentCollection)
			{
				if (content is EntitiesManagerViewContent)
				{
					(content as IBaseViewContent).WorkbenchWindow.SelectWindow();
					(content as EntitiesManagerViewContent).GotoSubItem(device);
					return;
				}
			}

            // With none open, the new view is navigated before ShowView, so it opens already
            // positioned on the device.
            EntitiesManagerViewContent view = new EntitiesManagerViewContent();
            view.GotoSubItem(device);
            WorkbenchSingleton.Workbench.ShowView(view);
		}
	}

	/// <summary>
	/// Turns off alarm popups for the current user; Instance_AlarmRaised reads the same
	/// ShowPopWinAlarm property, which counts as true while unset.
	/// </summary>
	public class SetNoPopWinAlarmCommand : CatchedExceptionCommand 
	{
		protected override void InternalRun()
		{	
			ModuleManager.Instance.Context.User.PropertyService.Set<bool>("ShowPopWinAlarm", false);
		}
	}

	public class StatusBarLoginStateCommand : AbstractCommand
	{
        /// <summary>
        /// Cached popup service filled on demand by AlarmPopupSingleInstance; it stays null until a
        /// build succeeds.
        /// </summary>
        private IAlarmPopupService alarmPopupInstance = null;
		/// <summary>
		/// Clears the status bar user name, then wires every handler of this class. All
		/// subscriptions share one try block, so an exception in one skips those after it and is
		/// only logged.
		/// </summary>
		public override void Run() 
		{
			StatusBarService.SetUserName(null);
			try
			{
				ModuleManager.Instance.Logined += new EventHandler<EventArgs>(Instance_Logined);
				ModuleManager.Instance.Logouted += new EventHandler<EventArgs>(Instance_Logouted);
				WorkbenchSingleton.MainForm.FormClosing += new FormClosingEventHandler(MainForm_FormClosing);
				ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged);
				ModuleManager.Instance.AlarmSynchronized += new EventHandler<AlarmSynchronizationEventArgs>(Instance_AlarmSynchronized);
				ModuleManager.Instance.AlarmRaised += new EventHandler<AlarmEventArgs>(Instance_AlarmRaised);
				ModuleManager.Instance.AlarmAffirmed += new EventHandler<AlarmEventArgs>(Instance_AlarmAffirmed);
				ModuleManager.Instance.AnnunciateRaised += new EventHandler<AnnunciateEventArgs>(Instance_AnnunciateRaised);
				ModuleManager.Instance.AnnunciateAffirmed += new EventHandler<AnnunciateEventArgs>(Instance_AnnunciateAffirmed);
			}
			catch (Exception ex)
			{
				LoggingService.Error(ex); 
			}
			
		}

		/// <summary>
		/// Shows a green notice with the annunciating device name, its ChildType and its Checker,
		/// then focuses the main form if it lacks focus.
		/// </summary>
		private void Instance_AnnunciateAffirmed(object sender, AnnunciateEventArgs e)
		{
            MessageNotifier notifier = new MessageNotifier();
            notifier.Image = ResourceService.GetBitmap("Icons.32x32.Information"); 
			notifier.TitleText = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.MessageNotify.AnnunciateRecheck");
			notifier.ContentText = string.Format(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.MessageNotify.AnnunciateRecheckText"), e.Annunciate.AnnunciateDevice.Name, e.Annunciate.ChildType, e.Annunciate.Checker);
			notifier.BodyColor = Color.Green;

            notifier.Popup();

			if (!WorkbenchSingleton.MainForm.Focused)
			{
				WorkbenchSingleton.MainForm.Focus(); 
			}
		}

		private void Instance_AnnunciateRaised(object sender, AnnunciateEventArgs e)
		{
			// Only the Call state produces a popup; annunciations in any other state are ignored.
			if (e.AnnunciateState == AnnunciateState.Call)
			{
                MessageNotifier notifier = new MessageNotifier();
                notifier.Image = ResourceService.GetBitmap("Icons.32x32.Information");
				notifier.TitleText = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.MessageNotify.AnnunciateReport");
				notifier.ContentText = string.Format(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.MessageNotify.AnnunciateReportText"), e.Annunciate.AnnunciateDevice.Name, e.Annunciate.ChildType);
				notifier.BodyColor = Color.Green;
				notifier.Popup(); 

				if (!WorkbenchSingleton.MainForm.Focused)
				{
					WorkbenchSingleton.MainForm.Focus(); 
				}
			}
		}

        /// <summary>
        /// Role check that splits alarm handling between notifier popups (true) and the alarm popup
        /// service (false).
        /// </summary>
        private bool IsInAdministratorConsole()
        {
            return ModuleManager.Instance.Context.User.IsInRole("Administrator|Watch|Operator");
        }

        /// <summary>
        /// Returns the shared IAlarmPopupService, rebuilding it whenever the cached one is null or
        /// IsFine() returns false. The add-in tree node must exist, or null is returned after a
        /// fatal log entry. The built item is used only to fetch GetSingleInstance(). If it is not
        /// an IAlarmPopupService, the field keeps its previous value, and that value is returned.
        /// Each read of the property repeats this check.
        /// </summary>
        private IAlarmPopupService AlarmPopupSingleInstance
        {
            get
            {
                if (alarmPopupInstance == null || !alarmPopupInstance.IsFine())
                {
                    if (!ICSharpCode.Core.AddInTree.ExistsTreeNode("/Zxvnms/Alarm/AlarmPopupConfigForm"))
                    {
                        ICSharpCode.Core.LoggingService.Fatal("The project AlarmPopUpConfig.dll is missed, so alarm popup form cannot be loaded!");
                        return null;
                    }

                    IAlarmPopupService tempInstance = ICSharpCode.Core.AddInTree.BuildItem("/Zxvnms/Alarm/AlarmPopupConfigForm/AlarmPopupForm", null) as IAlarmPopupService;
                    if (tempInstance != null)
                    {
                        alarmPopupInstance = tempInstance.GetSingleInstance();
                        tempInstance = null;
                        ICSharpCode.Core.LoggingService.Debug("创建AlarmPopupSingleInstance实例成功，在ZTE.NetView.Addin项目command.cs文件中.");
                    }
                }
                return alarmPopupInstance;
            }
        }

		/// <summary>
		/// For users failing the role check, the affirmation goes to the popup service, if one can
		/// be built, and no notifier is shown.
		/// </summary>
		private void Instance_AlarmAffirmed(object sender, AlarmEventArgs e)
		{
            if (!IsInAdministratorConsole()) //监控屏
            {
                if (AlarmPopupSingleInstance != null)
                {
                    AlarmPopupSingleInstance.AffirmOneAlarm(e.Alarm);
                }
                return;
            }
            MessageNotifier notifier = new MessageNotifier();
            notifier.Image = ResourceService.GetBitmap("Icons.32x32.Information");
			notifier.TitleText = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.AlarmAffirmed");

			// The sub-alarm detail is appended after an arrow: fault "F" with detail "D" gives
			// "F->D", and an empty detail leaves "F".
			string faultName = e.Alarm.Fault.Name;  

			if (e.Alarm.GetSubAlarmDetailInfo() != "")
			{
				faultName += "->" + e.Alarm.GetSubAlarmDetailInfo();
			}

			// Format arguments are the device name, the fault text and the affirming user's name,
			// in that order.
			notifier.ContentText = string.Format(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.AlarmAffiremedText"), e.Alarm.Device.Name, faultName, e.Alarm.AffirmedUser.Name); 
			notifier.BodyColor = Color.Green;

			notifier.Popup();

			if (!WorkbenchSingleton.MainForm.Focused)
			{
				WorkbenchSingleton.MainForm.Focus(); 
			}
		}

		/// <summary>
		/// Handles both new and recovered alarms, told apart by e.State.
		/// </summary>
		private void Instance_AlarmRaised(object sender, AlarmEventArgs e)
		{
            if (!IsInAdministratorConsole())
            {
                // Without a buildable popup service, the event is dropped for this role.
                if (AlarmPopupSingleInstance != null)
                {
                    if (e.State)          //通知火警系统，有报警产生
                    {
                        AlarmPopupSingleInstance.RaiseNewAlarm(e.Alarm);
                    }
                    else   //通知火警系统，某些报警已经恢复
                    {
                        AlarmPopupSingleInstance.ReleaseOneAlarm(e.Alarm);  
                    }
                }
                return;
            }

            try
            {
                // On the notifier path, only raised alarms (e.State true) pop up, and only while
                // the user's ShowPopWinAlarm property is true; SetNoPopWinAlarmCommand sets it
                // false. Recoveries show nothing here.
                if (e.State && ModuleManager.Instance.Context.User.PropertyService.Get<bool>("ShowPopWinAlarm", true))
                {
                    MessageNotifier notifier = new MessageNotifier();
                    notifier.Image = ResourceService.GetBitmap("Icons.32x32.Error");
                    // The alarm is stored as Tag and passed as owner of the options menu, so
                    // commands under that menu path receive it as their Owner.
                    notifier.Tag = e.Alarm;
                    notifier.OptionsMenu = this.CreateContextMenuStrip(e.Alarm, "/Zxvnms/AlarmsMessagePopForm/ContextMenu");
                    // The options button appears only when the path yields a non-empty menu.
                    notifier.OptionsButton = notifier.OptionsMenu != null;
                    notifier.TitleText = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.Alarm");

                    string faultName = e.Alarm.Fault.Name;  //报警内容

                    if (e.Alarm.GetSubAlarmDetailInfo() != "")
                    {
                        faultName += "->" + e.Alarm.GetSubAlarmDetailInfo();//添加报警的附加信息
                    }

                    notifier.ContentText = string.Format(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.AlarmText"), e.Alarm.Device.Name, faultName);

                    notifier.Popup();

                    if (!WorkbenchSingleton.MainForm.Focused)
                    {
                        WorkbenchSingleton.MainForm.Focus();
                    }
                }
            }
            catch
            {
                // Any exception while building or showing the popup is logged and followed by a
                // forced collection, and that alarm gets no popup.
                ICSharpCode.Core.LoggingService.Error("GC.Collect()");
                GC.Collect();
            }
		}

        

        /// <summary>
        /// Returns a context menu for the add-in tree path, or null when the path is absent or
        /// produces no items, so callers need only test for null.
        /// </summary>
        private ContextMenuStrip CreateContextMenuStrip(object owner, string path)
        {
            if(AddInTree.ExistsTreeNode(path))
            {
                ContextMenuStrip menu = MenuService.CreateContextMenu(owner, path);
                if (menu != null && menu.Items.Count > 0)
                {
                    return menu;
                }
                return null;
            }
            return null;
        }

		/// <summary>
		/// Reports a device's alarm synchronization, formatting its clear count and occur count as
		/// strings, in that order.
		/// </summary>
		private void Instance_AlarmSynchronized(object sender, AlarmSynchronizationEventArgs e)
		{
            MessageNotifier notifier = new MessageNotifier();
            notifier.Image = ResourceService.GetBitmap("C#.File.FullFile");
			notifier.TitleText = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.Synchronization") + ".";
			notifier.ContentText = string.Format(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.SynchronizationText"), e.Device.Name, e.ClearCount.ToString(), e.OccurCount.ToString());  
			notifier.BodyColor = Color.BlueViolet;
			notifier.Popup(); 
			if (!WorkbenchSingleton.MainForm.Focused)
			{
				WorkbenchSingleton.MainForm.Focus(); 
			}
		}

		private void ResourceService_LanguageChanged(object sender, EventArgs e)
		{
			ShowLoginUserName();
		}

		/// <summary>
		/// Only a logged-in session is checked; otherwise the form closes freely. DoPreLogout may
		/// veto. If it has already shown its own prompt (BeenPopuped), the exit question is
		/// skipped. Closing is cancelled when the user declines or when Logout leaves the state at
		/// anything other than Logout.
		/// </summary>
		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (ModuleManager.Instance.Context.LoginState == LoginState.Normal)   //用户未登出
			{
				LogoutingEventArgs err = ModuleManager.Instance.DoPreLogout();  

				if (err.Cancel)
				{
					e.Cancel = true;  
					return;
				}
                 
				string message =  ResourceService.GetString("ICSharpCode.SharpDevelop.ExceptionBox.ExitSharpDevelop") + "?";
				
				if (err.BeenPopuped || MessageService.AskQuestion(message))
				{
					ModuleManager.Instance.Logout();  

					// Logout may not complete; the form then stays open instead of closing while
					// still logged in.
					if (ModuleManager.Instance.Context.LoginState != LoginState.Logout)
					{
						e.Cancel = true;  
					}
				}
				else
				{
					e.Cancel = true; 
				}
			}
		}

		private void Instance_Logouted(object sender, EventArgs e)
		{
			StatusBarService.SetUserName(null);
		}

		private void Instance_Logined(object sender, EventArgs e)
		{
			ShowLoginUserName();
		}

		/// <summary>
		/// Used by both the login and the language-change events, so the prefix is looked up again
		/// in the new language. The prefix comes from a resource key ending in the identity's
		/// AuthenticationType: resource text T and user name N show "T:N". Any exception is
		/// swallowed, leaving the status bar unchanged.
		/// </summary>
		private void ShowLoginUserName()
		{
			try
			{
				if (ModuleManager.Instance.Context.LoginState == LoginState.Normal)
				{
					string userPrefix = string.Empty;

					userPrefix = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Roles." + ModuleManager.Instance.Context.User.Identity.AuthenticationType);
					userPrefix += ":";

                    StatusBarService.SetUserName(userPrefix + ModuleManager.Instance.Context.User.Name);   
				}
				else
				{
                    StatusBarService.SetUserName(null);   
				}
			}
			catch{}
		}
	}

	/// <summary>
	/// Affirms the owning alarm; does nothing when Owner is not an Alarm.
	/// </summary>
	class PopupFormAlarmAffirmCommand : CatchedExceptionCommand
	{
		protected override void InternalRun()
		{	
			Alarm alarm = Owner as Alarm; 
			if (alarm != null)
			{
				alarm.DoAffirm();  
			}	
		}
	}

    /// <summary>
    /// After confirmation, shows TransparentForm modally over the main form; Run returns only once
    /// that form is closed.
    /// </summary>
    public class LockCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            if (MessageService.AskQuestion(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.AskBeforeLock")))
            {
                TransparentForm form = new TransparentForm();

                form.ShowDialog(WorkbenchSingleton.MainForm);
            }
        }
    }

    /// <summary>
    /// Restarts the encoder behind the selected tree node after confirmation; a different owner, no
    /// selection or a non-encoder tag does nothing.
    /// </summary>
    public class EncoderRestarCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        { 
            TreeView treeView = Owner as TreeView;
            if (treeView != null && 
                treeView.SelectedNode != null && 
                treeView.SelectedNode.Tag is EncoderDevice)
            {
                if (MessageService.AskQuestion(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.EncoderDevice.AreYouRestar")))
                {
                    (treeView.SelectedNode.Tag as EncoderDevice).Restart(); 
                }
            } 
        }
    }

    public class DispatchDelegateCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            bool flag = ModuleManager.Instance.Context.User.PropertyService.Get<bool>("DispatchDelegate_ISShow", false);
            string ip = ModuleManager.Instance.Context.User.PropertyService.Get<string>("DispatchDelegate_IP", "127.0.0.1");
            string port = ModuleManager.Instance.Context.User.PropertyService.Get<string>("DispatchDelegate_Port", "8000");
            DataService.Proxy.SetDispatchDelegate(1, flag ? "1" : "0");
            DataService.Proxy.SetDispatchDelegate(2, ip);
            DataService.Proxy.SetDispatchDelegate(3, port);
            ICSharpCode.Core.LoggingService.Debug(DataService.Proxy.GetDispatchDelegate(1));
            ICSharpCode.Core.LoggingService.Debug(DataService.Proxy.GetDispatchDelegate(2));
            ICSharpCode.Core.LoggingService.Debug(DataService.Proxy.GetDispatchDelegate(3));
        }
    }
}
