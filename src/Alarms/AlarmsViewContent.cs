/*
 * Hosts the alarm list panel as a workbench view and exposes its list view, report viewer and
 * level filter to other code through a static Instance. The constructor loads severity icons into
 * the small and large image lists plus two state icons, sets the localized title and follows
 * language changes. Dispose detaches that handler and disposes the panel. Per-device display and
 * the level filter are passed straight to the panel.
 */
using System;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.AddIn.Alarms;
using TORTAVIA.NetView.Controls;
using Microsoft.Reporting.WinForms;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using System.Drawing;
using TORTAVIA.NetView.UI.Controls;

namespace Alarms
{
    [LogoutClosed]
    public class AlarmsViewContent : AbstractViewContent
    {
        private ListViewPanel ListViewPanel = new ListViewPanel();
        private static AlarmsViewContent m_Instance;

        public AlarmsViewContent()
        {
            // This static switch turns off the Windows Forms cross-thread check for every control
            // in the process, not just this panel.
            Control.CheckForIllegalCrossThreadCalls = false;

            this.ListViewPanel.AlarmsListView.SmallImageList = new ImageList();
            this.ListViewPanel.AlarmsListView.SmallImageList.ColorDepth = ColorDepth.Depth32Bit;
            // Order sets the image indices: 0 warning, 1 error, 2 information, the same in the
            // large list.
            this.ListViewPanel.AlarmsListView.SmallImageList.Images.Add(ResourceService.GetIcon("Icons.16x16.Warning"));
            this.ListViewPanel.AlarmsListView.SmallImageList.Images.Add(ResourceService.GetIcon("Icons.16x16.Error"));
            this.ListViewPanel.AlarmsListView.SmallImageList.Images.Add(ResourceService.GetIcon("Icons.16x16.Information"));

            this.ListViewPanel.AlarmsListView.LargeImageList = new ImageList();
            this.ListViewPanel.AlarmsListView.LargeImageList.ImageSize = new System.Drawing.Size(32, 32);
            this.ListViewPanel.AlarmsListView.LargeImageList.Images.Add(ResourceService.GetIcon("Icons.32x32.Warning"));
            this.ListViewPanel.AlarmsListView.LargeImageList.Images.Add(ResourceService.GetIcon("Icons.32x32.Error"));
            this.ListViewPanel.AlarmsListView.LargeImageList.Images.Add(ResourceService.GetIcon("Icons.32x32.Information"));

            this.ListViewPanel.AlarmsListView.StateImageList = new ImageList();
            // State image indices: 0 is the OK icon, 1 the ghost-file icon.
            this.ListViewPanel.AlarmsListView.StateImageList.Images.Add(ResourceService.GetIcon("Icons.16x16.OK"));
            this.ListViewPanel.AlarmsListView.StateImageList.Images.Add(ResourceService.GetIcon("ProjectBrowser.GhostFile"));

            this.TitleName = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.AlarmView.View");
            ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged);
            // Each new view replaces Instance, so it always refers to the most recently
            // constructed one.
            m_Instance = this;
        }

        public static AlarmsViewContent Instance
        {
            get { return AlarmsViewContent.m_Instance; }
        }

        void ResourceService_LanguageChanged(object sender, EventArgs e)
        {
            this.TitleName = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.AlarmView.View");
        }

        public override System.Windows.Forms.Control Control
        {
            get { return this.ListViewPanel; }
        }

        public System.Windows.Forms.ListView ListView
        {
            get { return this.ListViewPanel.AlarmsListView; }
        }

        public ReportViewer ReportViewer
        {
            get { return this.ListViewPanel.reportViewer; }
        }

        
        /// <summary>
        /// 切换告警视图的组件显示方式，传递true时显示报表视图。
        /// </summary>
        /// <param name="show">true使用报表视图；false使用列表视图。</param>
        public void ToggleReportViewControl(bool show)
        {
            // The report path is handed to the panel; the list path only brings the list view to
            // the front.
            if (show)
            {
                ListViewPanel.ShowReport();
            }
            else
            {
                this.ListView.BringToFront();
            }
        }

        public void ShowAlarms(Device device)
        {
            ListViewPanel.ShowAlarms(device);
        }

        public override void Dispose()
        {
            // Detaching first means the static ResourceService event no longer references this
            // view.
            ResourceService.LanguageChanged -= ResourceService_LanguageChanged;
            ListViewPanel.Dispose();
            base.Dispose();
        }

        #region 对外公开的方法，以可供其它非告警插件调用来控制告警视图的显示和隐藏。

        /// <summary>
        /// 对外提供方法，设置告警视图显示指定的级别的告警
        /// </summary>
        /// <param name="level">传入的告警级别。</param>
        public void SetFilterAlarmLevel(AlarmLevel level)
        {
            // SetAllAlarmLevel clears only the flag and leaves the last level stored on the panel.
            ListViewPanel.IsFilteralarmLevel = true;
            ListViewPanel.FilteralarmLevel = level;
        }

        /// <summary>
        /// 对外提供方法，设置告警视图显示所有级别的告警。
        /// </summary>
        public void SetAllAlarmLevel()
        {
            ListViewPanel.IsFilteralarmLevel = false;
        }

        #endregion
    }
}
