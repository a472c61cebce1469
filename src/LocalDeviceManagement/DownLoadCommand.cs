/*
 * Saves the devices held by ModuleManager into the local database and shows progress in the shared
 * WaitingForm. InternalRun sets up the form and subscribes to the form's Cancelled event and to
 * LocalClientApplication's OnDownloadChange. It then calls SaveDeviceToLocalDB synchronously. Each
 * progress text becomes a step line in the form. A Cancelled event asks LocalClientApplication to
 * stop and removes both handlers.
 */
using System;
using System.Text;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using ICSharpCode.Core;
using System.Windows.Forms;

namespace LocalDeviceManagement
{
    public class DownLoadCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            WaitingForm.Instance.Text = ICSharpCode.Core.ResourceService.GetString("LocalDeviceManagement.SaveCenterDevices");
            WaitingForm.Instance.Title = ICSharpCode.Core.ResourceService.GetString("LocalDeviceManagement.SaveCenterDevicesToDatabase");
            WaitingForm.Instance.ShowDetails = true;
            WaitingForm.Instance.Cancelled += new EventHandler<EventArgs>(Instance_Cancelled);
            if (!WaitingForm.Instance.Visible)
            {
                WaitingForm.Instance.Show((this.Owner as Control).TopLevelControl as Form);
            }
            WaitingForm.Instance.AddStepInfo(new StepInfo(StepState.Complete, ICSharpCode.Core.ResourceService.GetString("LocalDeviceManagement.Saving"), ICSharpCode.Core.ResourceService.GetString("LocalDeviceManagement.Running")));
            // DoEvents lets the form paint before the synchronous save blocks the UI thread. The
            // progress handler pumps messages the same way, so the form stays responsive and
            // Cancelled can be raised during the save.
            Application.DoEvents();
            LocalClientApplication.Instance.OnDownloadChange += new DownloadChangePrototype(Instance_OnDownloadChange);
            ModuleManager.Instance.SaveDeviceToLocalDB();

            // The handlers are removed here only while the form still exists. Removing with a new
            // delegate works because delegates compare equal by target and method.
            if (WaitingForm.Instance.Created && !WaitingForm.Instance.IsDisposed)
            {
                //保存完成
                WaitingForm.Instance.Cancelled -= new EventHandler<EventArgs>(Instance_Cancelled);
                LocalClientApplication.Instance.OnDownloadChange -= new DownloadChangePrototype(Instance_OnDownloadChange);
                WaitingForm.Instance.Close();
            }
        }

        void Instance_OnDownloadChange(string text)
        {
            WaitingForm.Instance.AddStepInfo(new StepInfo(StepState.Complete, ICSharpCode.Core.ResourceService.GetString("LocalDeviceManagement.Saved"), text));
            Application.DoEvents();
        }

        void Instance_Cancelled(object sender, EventArgs e)
        {
            LocalClientApplication.Instance.StopDownload();
            WaitingForm.Instance.Cancelled -= new EventHandler<EventArgs>(Instance_Cancelled);
            LocalClientApplication.Instance.OnDownloadChange -= new DownloadChangePrototype(Instance_OnDownloadChange);
        }
    }
}
