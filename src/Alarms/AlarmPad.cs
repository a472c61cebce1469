/*
 * Hosts the alarm list as a workbench pad. The constructor subscribes to the module manager's
 * alarm and logout events and gives the panel's list view a 32-bit image list of warning, error
 * and information icons. The Control property hands that same panel to the workbench, and a logout
 * empties its list. ICanShow declares a per-alarm display check that also exposes an ID and a
 * Name.
 */
using System;
using System.IO.IsolatedStorage;
using System.Resources;
using System.Security;
using System.Windows.Forms;

using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;

using TORTAVIA.NetView.Utility;

using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

using TORTAVIA.NetView.Controls;

using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.AddIn.Alarms;

namespace Alarms
{
    public class AlarmPad : AbstractPadContent
    {

        #region 初始化方法

        private ListViewPanel ListViewPanel = new ListViewPanel();

       #endregion

        #region 告警数据操作

        public AlarmPad()
        {
            // Turns off WinForms' cross-thread access checks for every control in the process, not
            // only this pad, because the property is static.
            Control.CheckForIllegalCrossThreadCalls = false;
            ModuleManager.Instance.AlarmRaised += new EventHandler<AlarmEventArgs>(Module_AlarmRaised);
            ModuleManager.Instance.Logouted += new EventHandler<EventArgs>(Module_Logouted);

            // Images are added in order, so they sit at index 0 (warning), 1 (error) and 2
            // (information).
            ListViewPanel.AlarmsListView.SmallImageList = new ImageList();
            ListViewPanel.AlarmsListView.SmallImageList.ColorDepth = ColorDepth.Depth32Bit;
            ListViewPanel.AlarmsListView.SmallImageList.Images.Add(ResourceService.GetIcon("Icons.16x16.Warning"));
            ListViewPanel.AlarmsListView.SmallImageList.Images.Add(ResourceService.GetIcon("Icons.16x16.Error"));
            ListViewPanel.AlarmsListView.SmallImageList.Images.Add(ResourceService.GetIcon("Icons.16x16.Information"));

            if (ModuleManager.Instance.Context.LoginState ==LoginState.LoginSuccessful)
            {
                foreach (Alarm alarm in ModuleManager.Instance.Alarms)
                {
                    AlarmEventArgs e = new AlarmEventArgs();
                    e.Alarm = alarm;
                    e.State = true;
                }
            }
        }

        private void Module_Logouted(object sender, EventArgs e)
        {
            // Only the list items are removed; the image list stays in place for the next session.
            ListViewPanel.AlarmsListView.Items.Clear();
        }

        private void Module_AlarmRaised(object sender, AlarmEventArgs e)
        {
            
        }

        #endregion

        public override Control Control
        {
            get { return ListViewPanel; }
        }

    }

    /// <summary>
    /// 用于接口设计模式来判断是否可以显示
    /// </summary>
    public interface ICanShow
    {
         bool CanShow(Alarm a);

         string ID { get; }
         
         string Name { get; }
        
    }
}
