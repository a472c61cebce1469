/*
 * Reuses the first AlarmsViewContent found among the open views and brings its window forward,
 * stopping at that match. Otherwise it creates and shows a new view. Either way the view then
 * lists alarms of all devices.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using Alarms;

namespace TORTAVIA.NetView.Galnolio.AlarmView
{
    /// <summary>
    /// 打开告警视图并显示所有设备的告警；已打开时选中该视图。
    /// </summary>
    public class AlarmsViewCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            AlarmsViewContent alarmsViewContent = null;
            foreach (IViewContent openFile in WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                if (openFile is AlarmsViewContent)
                {
                    openFile.WorkbenchWindow.SelectWindow();
                    alarmsViewContent = openFile as AlarmsViewContent;
                    break;
                }
            }
            if (alarmsViewContent == null)
            {
                alarmsViewContent = new AlarmsViewContent();
                WorkbenchSingleton.Workbench.ShowView(alarmsViewContent);
            }
            // Passing null clears any device restriction left by an earlier call on a reused view.
            alarmsViewContent.ShowAlarms(null);
        }
    }
}
