/*
 * Tree-view menu support for offices. It provides a condition requiring a normal login and a
 * selected node, and a command opening the item editor for the selected node. A refresh command
 * reloads device data for the local route and redraws the office explorer.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.Core;


using System.Windows.Forms;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.UI;
using TORTAVIA.NetView.Utility;


namespace TORTAVIA.NetView.AddIn
{
    public class OfficePropertyConditionEvaluator : IConditionEvaluator
    {

        #region IConditionEvaluator 成员

        public bool IsValid(object caller, Condition condition)
        {
            TreeView treeView = caller as TreeView;
            if (ModuleManager.Instance.Context.LoginState == LoginState.Normal
                && treeView != null
                && treeView.SelectedNode != null)
            {
                return true;
            }

            return false;
        }

        #endregion
    }

    public class OfficePropertyCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            if (this.Owner is TreeView)
            {
                TreeView treeView = this.Owner as TreeView;
                if (treeView != null && treeView.SelectedNode != null)
                {
                    // A tag that is not a BaseItem passes null to the editor.
                    BaseItem baseItem = treeView.SelectedNode.Tag as BaseItem;
                    DefaultItemEditor.Show(baseItem); 
                }
            }
        }
    }

    public class OfficeRefreshCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            if (this.Owner is TreeView)
            {
                TreeView treeView = this.Owner as TreeView;
                if (treeView != null && treeView.SelectedNode != null)
                {
                    // Nine loaders run in list order, each reloading one kind of data through
                    // RefreshDeviceInOffice(null); every loader except the screen wall one takes
                    // the local route.
                    IList<AbstractLoginLoader> loaders = new List<AbstractLoginLoader>(); 
                    loaders.Add(new OfficeLoginLoader(ModuleManager.Instance.LocalRoute));

                    loaders.Add(new PlatformDeviceLoginLoader(ModuleManager.Instance.LocalRoute));
                    loaders.Add(new EncoderDeviceLoginLoader(ModuleManager.Instance.LocalRoute));
                    loaders.Add(new CameraDevicesLoginLoader(ModuleManager.Instance.LocalRoute));
                    loaders.Add(new DIDevicesLoginLoader(ModuleManager.Instance.LocalRoute));
                    loaders.Add(new DODevicesLoginLoader(ModuleManager.Instance.LocalRoute));
                    loaders.Add(new DecoderDeviceLoginLoader(ModuleManager.Instance.LocalRoute));
                    loaders.Add(new ScreenWallLoginLoader());
                    loaders.Add(new DeviceDeleteLoginLoader(ModuleManager.Instance.LocalRoute));

                    for (int i = 0; i < loaders.Count; ++i)
                    {
                        // Pending window messages are processed before each loader so the UI keeps
                        // responding during the loop.
                        Application.DoEvents();
                        try
                        {
                            loaders[i].RefreshDeviceInOffice(null);
                        }
                        catch (Exception ex)
                        {
                            // A failing loader is logged with its Description, and the loop
                            // continues with the next one.
                            ICSharpCode.Core.LoggingService.Fatal(loaders[i].Description + "出错.", ex);
                        }
                    }

                    // The user's LoginTime is reset from RefreshTime once all loaders have run.
                    ModuleManager.Instance.Context.User.LoginTime = ModuleManager.Instance.Context.User.RefreshTime();
                    // Subscribers (the alarm list filter) reload what hangs on the route's devices.
                    ModuleManager.Instance.OnRouteDeviceRefrsh(new RouteEventArgs(ModuleManager.Instance.LocalRoute));

                    // The tree is redrawn only when it sits two levels inside an OfficeExplorer,
                    // rooted at the selected node's Office tag; a non-Office tag passes null.
                    if (treeView.Parent != null && treeView.Parent.Parent is OfficeExplorer)
                    {
                        (treeView.Parent.Parent as OfficeExplorer).RefreshTreeView(treeView.SelectedNode.Tag as Office);
                    } 
                }
            }
        }
    }
}
