/*
 * Static entry points that let other parts of the program open and drive the record search and
 * alarm views. Each method first scans the workbench's open views for one of the target type,
 * selecting it if found and showing one otherwise. It then fills the search control with a time
 * window and a device list and may run the search. The file search and alarm search paths reach
 * their control through the view class's static Instance, while the alarm detail path uses the
 * view object it found or created. Errors from any step are shown through MessageService rather
 * than thrown.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using ICSharpCode.SharpDevelop.Gui;
using SearchAddIns.FileSearch;
using TORTAVIA.NetView.Module.Entity;
using SearchAddIns.AlarmSearch;

namespace SearchAddIns
{
    public static class SearchAddinOutInterfer
    {
        /// <summary>
        /// 调用录像查询外围接口，用于查要求客户端按中心点中携带的摄像机来查询
        /// </summary>
        /// <param name="cameraDeviceList">摄像机集合</param>
        public static void QueryFileOuter(IList<CameraDevice> cameraDeviceList, bool autoQueryFlag)
        {
            try
            {
                // Stays true only if no open view of this type exists, and then decides whether a
                // new view is shown.
                bool isShow = true;
                //如果已经有录像查询窗口，则将这个窗口激活，否则直接新开一个窗口
                foreach (IViewContent v in ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.ViewContentCollection)
                {
                    if (v is FileSearchViewContent)
                    {
                        v.WorkbenchWindow.SelectWindow();
                        isShow = false;
                        break;
                    }
                }
                if (isShow)
                {
                    // The lines below use FileSearchViewContent.Instance, not this local, so they
                    // depend on Instance referring to the view now in use.
                    FileSearchViewContent fileSearchViewContent = new FileSearchViewContent();
                    ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.ShowView(fileSearchViewContent);
                }
                // The window is the whole current calendar day. Formatting now with fixed clock
                // times and parsing back gives today 00:00:00 to today 23:59:59, using the current
                // culture for both steps.
                DateTime endDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd 23:59:59"));
                DateTime startDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd 00:00:00"));
                //设置查询控件的相关信息
                FileSearchViewContent.Instance.fileSearchControl.SetTime(startDate, endDate);
                FileSearchViewContent.Instance.fileSearchControl.SetType("0", "0");
                FileSearchViewContent.Instance.fileSearchControl.SetCameraList(cameraDeviceList);
                // When the flag is false the conditions are only filled in, and the user starts
                // the search by hand.
                if (autoQueryFlag)
                {
                    //进行查询
                    FileSearchViewContent.Instance.fileSearchControl.Search();
                }
            }
            catch (System.Exception error)
            {
               ICSharpCode.Core.MessageService.ShowError(error.Message);
            }
        }

        /// <summary>
        /// 调用录像查询外围接口，用于核心网元使用
        /// </summary>
        /// <param name="cameraDeviceList">摄像机集合</param>
        public static void QueryFileOuter(IList<CameraDevice> cameraDeviceList)
        {
             // This form always runs the search at once.
             QueryFileOuter(cameraDeviceList,true);
        }

        /// <summary>
        ///调用告警查询外围接口，用于查询某个外围设备的告警情况
        /// </summary>
        /// <param name="list">外围设备集合</param>
        public static void QueryAlarmOuter(IList<EncoderChildrenDevice> list)
        {
            try
            {
                bool isShow = true;
                //如果已经有告警查询窗口，则将这个窗口激活，否则直接用单例直接显示出来。
                foreach (IViewContent v in ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.ViewContentCollection)
                {
                    if (v is AlarmSearchViewContent)
                    {
                        v.WorkbenchWindow.SelectWindow();
                        isShow = false;
                        break;
                    }
                }
                if (isShow)
                {
                    // Here the singleton Instance itself is shown, so the lines below act on the
                    // same view object whether it was already open or not.
                    ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.ShowView(AlarmSearchViewContent.Instance);
                }
                //设置告警查询窗体的相关信息，并进行告警查询
                DateTime endTime = DateTime.Now;
                // The window is the last 24 hours up to now; a call at 10:00 covers 10:00 the
                // previous day to 10:00.
                DateTime startTime = endTime.AddDays(-1);
                AlarmSearchViewContent.Instance.alarmSearchControl.SetTime(startTime, endTime);
                AlarmSearchViewContent.Instance.alarmSearchControl.SetEncoderChildrenList(list);
                AlarmSearchViewContent.Instance.alarmSearchControl.Search();

            }
            catch (System.Exception error)
            {
               ICSharpCode.Core.MessageService.ShowError(error.Message);
            }
        }

        /// <summary>
        /// 调用告警查询外围接口，用于查询某个外围设备具体告警点击的状况
        /// </summary>
        /// <param name="si">子节点</param>
        /// <param name="dt">告警时间</param>
        public static void QueryAlarmOuter(SubItem si, DateTime dt)
        {
            // avc is set in both branches below before it is used: to the open view if one is
            // found, otherwise to a new one.
            AlarmViewContent avc = null;
            try
            {
                bool isShow = true;
                //如果已经有告警查询窗口，则将这个窗口激活，否则直接用单例直接显示出来。
                foreach (IViewContent v in ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.ViewContentCollection)
                {
                    if (v is AlarmViewContent)
                    {
                        v.WorkbenchWindow.SelectWindow();
                        isShow = false;
                        avc = v as AlarmViewContent;
                        break;
                    }
                }
                if (isShow)
                {
                    // A new AlarmViewContent is created only when none is open; an open one is
                    // reused and receives the new detail.
                    avc = new AlarmViewContent();
                    ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.ShowView(avc);
                }
                // Hands the sub item and alarm time to whichever view was found or created.
                avc.OutInterfewrSetDetail(si, dt);
            }
            catch (System.Exception error)
            {
                ICSharpCode.Core.MessageService.ShowError(error.Message);
            }
        }

    }
}
