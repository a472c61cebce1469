/*
 * Hosts the alarm search control as a workbench view. The view owns one AlarmControl, gives it a
 * back reference, and forwards every response that SearchManager hands to ShowResult into the
 * control's result list. AlarmSearchViewContent is the variant opened by outside calls. Its
 * Instance creates a view on first use, and Dispose clears it, so the next request builds a fresh
 * view.
 */
using System;
using System.Data;
using System.Windows.Forms;
using SearchAddIns.Core;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module.Entity;

namespace SearchAddIns.AlarmSearch
{
    /// <summary>
    /// 告警查询视图，Instance 为最近建立的一个
    /// </summary>
    [LogoutClosed]
    public class AlarmViewContent : SearchViewContent<AlarmViewContent>
    {
        protected AlarmControl m_AlarmControl;

        public AlarmViewContent()
        {
            // The control gets a back reference to this view through Avc.
            m_AlarmControl = new AlarmControl();
            m_AlarmControl.Avc = this;
            TitleName = "告警查询";
        }

        public override Control Control
        {
            get { return m_AlarmControl; }
        }

        public override void ShowResult(IConditions condition, DataSet result)
        {
            // Rows are appended for each response, so all conditions of one search fill the same
            // list.
            m_AlarmControl.alrmListControl.AddResult(condition, result);
        }

        /// <summary>
        /// 查询设备 si 在时刻 dt 前后的告警
        /// </summary>
        public void OutInterfewrSetDetail(SubItem si, DateTime dt)
        {
            m_AlarmControl.SetOutInterfer(si, dt);
        }
    }

    /// <summary>
    /// 外部调用（SearchAddinOutInterfer.QueryAlarmOuter）打开的告警查询视图，只有一个
    /// </summary>
    [LogoutClosed]
    public class AlarmSearchViewContent : AlarmViewContent
    {
        private static AlarmSearchViewContent m_SearchInstance;

        public AlarmSearchViewContent()
        {
            // Every construction replaces the stored instance, so Instance returns the most
            // recently built one.
            m_SearchInstance = this;
        }

        /// <summary>
        /// 没有时新建一个
        /// </summary>
        public static new AlarmSearchViewContent Instance
        {
            get
            {
                if (m_SearchInstance == null)
                {
                    // The result of new is not kept because the constructor has already stored
                    // itself in m_SearchInstance.
                    new AlarmSearchViewContent();
                }
                return m_SearchInstance;
            }
        }

        public AlarmControl alarmSearchControl
        {
            get { return m_AlarmControl; }
        }

        public override void Dispose()
        {
            // The field is cleared only while it still points at this view, so disposing an older
            // view does not drop a newer one.
            if (m_SearchInstance == this)
            {
                m_SearchInstance = null;
            }
            base.Dispose();
        }
    }
}
