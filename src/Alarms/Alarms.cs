/*
 * Supplies the menu commands and condition evaluators behind the alarm and device context menus.
 * Each command reads its Owner, usually the ListView or TreeView the menu was opened on, and works
 * on the Tag of the selected items, which holds an Alarm or a Device. The evaluators inspect the
 * same Tag to decide whether a menu entry applies. Commands that show alarms first search the
 * workbench's open views for an AlarmsViewContent and open a new one only if none exists, then ask
 * it to show a device's alarms.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Galnolio.AlarmView;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.AddIn.Alarms;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.SharpDevelop.Gui;
using System.Drawing.Printing;
using System.Drawing;

namespace Alarms
{
    ///// <summary>
    ///// 强制确认菜单
    ///// </summary>
    class DoAffirmCommand : AbstractMenuCommand
    {
        /// <summary>
        /// Affirms every selected alarm that is not yet affirmed; already affirmed ones are
        /// skipped, so running twice does no extra work. The first exception ends the loop, leaving
        /// later items unaffirmed, and its message is shown with MessageService.ShowError.
        /// </summary>
        public override void Run()
        {
            try
            {
                if (Owner is ListView)
                {
                    ListView listView = Owner as ListView;

                    if (listView != null && listView.SelectedItems.Count > 0)
                    {
                        foreach (ListViewItem item in listView.SelectedItems)
                        {
                            Alarm alarm = item.Tag as Alarm;
                            if (!alarm.State.Affirmed)
                            {
                                alarm.DoAffirm();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageService.ShowError(e.Message);
            }
        }
    }

    ///// <summary>
    ///// 告警级别配置 条件
    ///// </summary>
    class AlarmLevelConfigConditionEvaluator : IConditionEvaluator
    {
        /// <summary>
        /// True only when a list item is selected and the first selected item's Tag is a
        /// PlatformDevice, EncoderDevice, CameraDevice or DIDevice; any other caller, an empty
        /// selection or another tag gives false.
        /// </summary>
        public bool IsValid(Object caller, Condition condition)
        {
            if ((caller is ListView) && (caller as ListView).SelectedItems.Count > 0)
            {
                SubItem subItem = (caller as ListView).SelectedItems[0].Tag as SubItem;
                if (subItem is PlatformDevice || subItem is EncoderDevice || subItem is CameraDevice || subItem is DIDevice)
                {
                    return true;
                }
            }

            return false;
        }
    }

    ///// <summary>
    ///// 告警级别配置菜单
    ///// </summary>
    class AlarmLevelConfigCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            try
            {
                if (Owner is ListView)
                {
                    ListView listView = Owner as ListView;

                    // Only the first selected item is configured, even when several are selected;
                    // ShowDialog blocks until the form closes.
                    if (listView != null && listView.SelectedItems.Count > 0
                        && listView.SelectedItems[0].Tag is Device)
                    {
                        AlarmLevelConfigForm form = new AlarmLevelConfigForm();
                        form.SetDevice(listView.SelectedItems[0].Tag as Device);
                        form.ShowDialog();
                    }
                }
            }
            catch (Exception e)
            {
                MessageService.ShowError(e.Message);
            }
        }
    }
     
    ///// <summary>
    ///// 设备定位：定位到设备视图
    ///// </summary>
    class GoToDeviceCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            if (Owner is ListView)
            {
                ListView listView = Owner as ListView;
                if (listView.SelectedItems.Count > 0 && listView.SelectedItems[0].Tag is Alarm)
                {
                    Device device = (listView.SelectedItems[0].Tag as Alarm).Device;
                    // The first open EntitiesManagerViewContent is brought to the front and moved
                    // to the device, which ends the command; a new view is created only when the
                    // loop finds none.
                    foreach (IViewContent openFile in WorkbenchSingleton.Workbench.ViewContentCollection)
                    {
                        if (openFile is EntitiesManagerViewContent)
                        {
                            openFile.WorkbenchWindow.SelectWindow();
                            (openFile as EntitiesManagerViewContent).GotoSubItem(device);
                            return;
                        }
                    }

                    EntitiesManagerViewContent view = new EntitiesManagerViewContent();
                    // The new view is positioned on the device before ShowView adds it to the
                    // workbench.
                    view.GotoSubItem(device);
                    WorkbenchSingleton.Workbench.ShowView(view);
                }
            }
        }
    }


    ///// <summary>
    ///// IsDeviceConditionEvaluator 条件
    ///// </summary>
    class IsDeviceConditionEvaluator : IConditionEvaluator
    {
        /// <summary>
        /// True when the first selected list item's Tag is any Device; this is the only check, so
        /// devices without alarms also qualify.
        /// </summary>
        public bool IsValid(Object caller, Condition condition)
        {
            if ((caller is ListView) && (caller as ListView).SelectedItems.Count > 0)
            {
                Device device = (caller as ListView).SelectedItems[0].Tag as Device;
                if (device != null)
                {
                    return true;
                }
            }

            return false;
        }
    }

    ///// <summary>
    ///// 是否有告警
    ///// </summary>
    class HasAlarmConditionEvaluator : IConditionEvaluator
    {
        /// <summary>
        /// A ListView caller yields true when the first selected item's Tag is a Device with at
        /// least one alarm. For a TreeView the selected node's Tag is used directly; if no node is
        /// selected or the tag is not a Device, the resulting exception is swallowed by the empty
        /// catch and false is returned, as it is for any other caller.
        /// </summary>
        public bool IsValid(Object caller, Condition condition)
        {
            try
            {
                if ((caller is ListView) && (caller as ListView).SelectedItems.Count > 0)
                {
                    Device device = (caller as ListView).SelectedItems[0].Tag as Device;
                    if (device != null)
                    {
                        if (device.Alarms.Count > 0)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (caller is TreeView)
                {
                    Device dev = (caller as TreeView).SelectedNode.Tag as Device;

                    return dev.Alarms.Count > 0;
                }
            }
            catch
            { }

            return false;
        }
    }

    ///// <summary>
    ///// 查看设备告警菜单
    ///// </summary>
    class ViewAlarmsCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            if (Owner is ListView)
            {
                ListView listView = Owner as ListView;

                if (listView != null)
                {
                    AlarmsViewContent alarmsViewContent = null;
                        // The loop does not stop at a match: every open AlarmsViewContent is
                        // selected in turn, and the last one found is the one that receives the
                        // device.
                        foreach (IViewContent openFile in WorkbenchSingleton.Workbench.ViewContentCollection) {
                            if (openFile is AlarmsViewContent) {
                                openFile.WorkbenchWindow.SelectWindow();
                                alarmsViewContent = openFile as AlarmsViewContent;
                            }
                        }
                        if (alarmsViewContent == null) {
                            alarmsViewContent = new AlarmsViewContent();
                            WorkbenchSingleton.Workbench.ShowView(alarmsViewContent);
                        }
                        // When the first item's Tag is not a Device, the view is still focused or
                        // opened but ShowAlarms is not called.
                        if (listView.SelectedItems[0].Tag is Device)
                        {
                            alarmsViewContent.ShowAlarms(listView.SelectedItems[0].Tag as Device);
                        }
                    
                }
            }else{
                // Any Owner that is not a ListView is tried as a TreeView; the same find-or-open
                // steps then use the selected node's Tag.
                TreeView tree = Owner as TreeView;
                if (tree != null)
                {
                    AlarmsViewContent alarmsViewContent = null;
                        foreach (IViewContent openFile in WorkbenchSingleton.Workbench.ViewContentCollection) {
                            if (openFile is AlarmsViewContent) {
                                openFile.WorkbenchWindow.SelectWindow();
                                alarmsViewContent = openFile as AlarmsViewContent;
                            }
                        }
                        if (alarmsViewContent == null) {
                            alarmsViewContent = new AlarmsViewContent();
                            WorkbenchSingleton.Workbench.ShowView(alarmsViewContent);
                        }
                        if (tree.SelectedNode.Tag is Device)
                        {
                            alarmsViewContent.ShowAlarms(tree.SelectedNode.Tag as Device);
                        }
                    
                }
            }
        }
    }

    class ViewAlarmFromPopWinCommand : CatchedExceptionCommand
    {
        /// <summary>
        /// Runs with an Alarm as Owner rather than a control. The alarm view is found or opened and
        /// shows the alarm's device, then AlarmInfoForm opens modally for that single alarm, so the
        /// command returns only after the form closes.
        /// </summary>
        protected override void InternalRun()
        {
            Alarm alarm = Owner as Alarm;
            if (alarm != null)
            {
                AlarmsViewContent alarmsViewContent = null;
                foreach (IViewContent openFile in WorkbenchSingleton.Workbench.ViewContentCollection)
                {
                    if (openFile is AlarmsViewContent)
                    {
                        openFile.WorkbenchWindow.SelectWindow();
                        alarmsViewContent = openFile as AlarmsViewContent;
                    }
                }
                if (alarmsViewContent == null)
                {
                    alarmsViewContent = new AlarmsViewContent();
                    WorkbenchSingleton.Workbench.ShowView(alarmsViewContent);
                }

                alarmsViewContent.ShowAlarms(alarm.Device);

                AlarmInfoForm alarmInfoForm = new AlarmInfoForm();
                alarmInfoForm.Alarm = alarm;
                alarmInfoForm.ShowDialog();
            }
        }
    }

    ///// <summary>
    ///// 告警打印菜单
    ///// </summary>
    class AlarmPrintCommand : CatchedExceptionCommand
    {
        /// <summary>
        /// Renders the list view at its current size into one bitmap and draws it at the page
        /// origin; HasMorePages is left false, so the job prints a single page.
        /// </summary>
        private void PrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {

            ListView listView = Owner as ListView;
            Bitmap bitmap = new Bitmap(listView.Width,listView.Height);
            listView.DrawToBitmap(bitmap, new Rectangle(new Point(0, 0), listView.Size));

            e.Graphics.DrawImage(bitmap, new Point(0, 0));
            
        }
        /// <summary>
        /// Print starts the job at once with the default printer settings, and the PrintPage
        /// handler above supplies the only page.
        /// </summary>
        protected override void InternalRun()
        {
            PrintDocument printDocument = new PrintDocument();
            printDocument.PrintPage += new PrintPageEventHandler(PrintDocument_PrintPage);
            printDocument.Print();
        }
    }

    class AllAlarmsShowCommand : CatchedExceptionCommand
    {
        /// <summary>
        /// Calls SetAllAlarmLevel on every open AlarmsViewContent; when none is open nothing
        /// happens.
        /// </summary>
        protected override void InternalRun()
        {

            foreach (IViewContent openFile in WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                if (openFile is AlarmsViewContent)
                {
                    AlarmsViewContent view = openFile as AlarmsViewContent;

                    view.SetAllAlarmLevel();
                }
            }
        }
    }
}
