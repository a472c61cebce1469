/*
 * Loads the devices of the local database route and shows them as a route node in the owner tree,
 * with progress in the shared WaitingForm. If a LocalDBRoute node is already present, UnShow first
 * removes all local devices from ModuleManager and removes that node, so running the command again
 * reloads the route instead of adding a second node. Loading runs synchronously through
 * LoadAllDBDevice, which reports percentages through LoadPercent. The tree is then filled from
 * ModuleManager.DBRoute, and LocalProxyService is initialised with the device list. When the tree
 * is disposed, the proxy's device list is cleared.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TORTAVIA.NetView.AddIn;
using System.Windows.Forms;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility.Base;

namespace LocalDeviceManagement
{
    public class ShowLocalCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            TreeView tree = this.Owner as TreeView;
            // Only the top-level nodes are searched, since the route node is added at the root
            // below; the loop stops at the first LocalDBRoute found.
            foreach (TreeNode routeNode in tree.Nodes)
            {
                if (routeNode.Tag is LocalDBRoute)
                {
                    UnShow();
                    break;
                }
            }
            
            WaitingForm.Instance.Text = ICSharpCode.Core.ResourceService.GetString("LocalDeviceManagement.ShowLocal");
            WaitingForm.Instance.Title = ICSharpCode.Core.ResourceService.GetString("LocalDeviceManagement.ShowLocalRouteDevice");
            WaitingForm.Instance.ShowDetails = true;
            WaitingForm.Instance.Cancelled += new EventHandler<EventArgs>(Instance_Cancelled);
            if (!WaitingForm.Instance.Visible)
            {
                WaitingForm.Instance.Show((this.Owner as Control).TopLevelControl as Form);
            }

            WaitingForm.Instance.AddStepInfo(new StepInfo(StepState.Complete, ICSharpCode.Core.ResourceService.GetString("LocalDeviceManagement.LoadingDevices"), ICSharpCode.Core.ResourceService.GetString("LocalDeviceManagement.Running")));
            Application.DoEvents();
            ModuleManager.Instance.LoadPercent += new EventHandler<LoadEventArgs>(Instance_LoadPercent);
            // The load runs on the UI thread. The LoadPercent handler adds one step line for each
            // reported value, so a report of 40 shows as 40%.
            ModuleManager.Instance.LoadAllDBDevice();
            

            // DBRoute is read after LoadAllDBDevice has returned, so the tree is built from the
            // route as it stands after the load.
            LocalDBRoute route = ModuleManager.Instance.DBRoute;
            
            WaitingForm.Instance.AddStepInfo(new StepInfo(StepState.Complete, ICSharpCode.Core.ResourceService.GetString("LocalDeviceManagement.LoadLocalDevices"), ICSharpCode.Core.ResourceService.GetString("LocalDeviceManagement.Complete")));
            WaitingForm.Instance.AddStepInfo(new StepInfo(StepState.Complete, ICSharpCode.Core.ResourceService.GetString("LocalDeviceManagement.BuildingTreeview"), ICSharpCode.Core.ResourceService.GetString("LocalDeviceManagement.Running")));
            Application.DoEvents();
            TreeNode routeNod = tree.Nodes.Add(route.RouteName);
            routeNod.Tag = route;
            routeNod.ImageIndex = ImageListHelper.GetRouteImageIndex16X16();
            routeNod.SelectedImageIndex = routeNod.ImageIndex;
            // TreeViewHelper fills the child nodes below the new route node from the route's
            // contents.
            TreeViewHelper.FillSubRouteCameraNode(routeNod, route);
            WaitingForm.Instance.AddStepInfo(new StepInfo(StepState.Complete, ICSharpCode.Core.ResourceService.GetString("LocalDeviceManagement.BuildTreeview"), ICSharpCode.Core.ResourceService.GetString("LocalDeviceManagement.Complete")));
            WaitingForm.Instance.AddStepInfo(new StepInfo(StepState.Complete, ICSharpCode.Core.ResourceService.GetString("LocalDeviceManagement.WritingToMemory"), ICSharpCode.Core.ResourceService.GetString("LocalDeviceManagement.Running")));
            Application.DoEvents();

            LocalProxyService.InitService();
            LocalProxyService.InitDeviceList(false);

            WaitingForm.Instance.AutoClose();
            Application.DoEvents();

            // Hooking Disposed ties LocalProxyService.ClearDevice to the tree's lifetime. The
            // LoadPercent handler is detached because loading has finished.
            tree.Disposed += new EventHandler(ShowLocalCommand_Disposed);
            ModuleManager.Instance.LoadPercent -= new EventHandler<LoadEventArgs>(Instance_LoadPercent);
        }

        private void UnShow()
        {
            // Local devices are removed from ModuleManager before the node is searched for, so the
            // model is cleared even though only the first LocalDBRoute node is removed.
            ModuleManager.Instance.RemoveAllLocalDevice();
            TreeView tree = this.Owner as TreeView;
            foreach (TreeNode routeNode in tree.Nodes)
            {
                if (routeNode.Tag is LocalDBRoute)
                {
                    routeNode.Remove();
                    break;
                }
            }
        }

        void Instance_LoadPercent(object sender, LoadEventArgs e)
        {
            WaitingForm.Instance.AddStepInfo(new StepInfo(StepState.Complete, ICSharpCode.Core.ResourceService.GetString("LocalDeviceManagement.LoadingPercent"), e.Percent.ToString() + "%"));
        }

        void Instance_Cancelled(object sender, EventArgs e)
        {
            // Cancelling detaches both handlers, so later percentages are no longer written to the
            // form.
            WaitingForm.Instance.Cancelled -= new EventHandler<EventArgs>(Instance_Cancelled);
            ModuleManager.Instance.LoadPercent -= new EventHandler<LoadEventArgs>(Instance_LoadPercent);
        }

        private void ShowLocalCommand_Disposed(object sender, EventArgs e)
        {
            LocalProxyService.ClearDevice();
        }
    }
}
