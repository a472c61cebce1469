/*
 * Provides a shared error wrapper for menu commands and uses it for a command that shows a
 * device's relations in the topology view. The command reads the first selected ListView item and,
 * if its Tag is a Device, gets or opens the topology view and passes the device to it.
 */
using System;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.Module.Entity;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 提供了一个对Run的统一异常处理过程
    /// </summary>
    public abstract class CatchedExceptionCommand : AbstractMenuCommand
    {

        protected abstract void InternalRun();

        /// <summary>
        /// Any exception from InternalRun is logged and shown in a message box, so it never leaves
        /// Run.
        /// </summary>
        public override void Run()
        {
            try
            {
                this.InternalRun();
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
                MessageService.ShowError(ex.Message);
            }
        }
    }

    public class ShowDeviceRelationOnResourceManagerCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            ListView lv = this.Owner as ListView;
            if (lv != null && lv.SelectedItems.Count > 0 && lv.SelectedItems[0].Tag is Device)
            {
                TopographicViewContent content = TopoGraphicCommand.GetTopoViewContentInstance();
                Device d = lv.SelectedItems[0].Tag as Device;
                content.ShowDeviceRelation(d);
            }
        }
    }
}
