/*
 * Lets other code drive an AlarmControl: set the span on its list, tick devices in its tree, then
 * search. Search empties the condition list and builds it again from the current UI, so conditions
 * from an earlier run are never sent twice.
 */
using System;
using System.Collections.Generic;
using TORTAVIA.NetView.Module.Entity;

namespace SearchAddIns.AlarmSearch
{
    /// <summary>
    /// 外部调用用的查询入口：设置时间段、勾选设备，然后按界面条件查询
    /// </summary>
    public partial class AlarmControl
    {
        public void SetTime(DateTime begin, DateTime end)
        {
            alrmListControl.SetTime(begin, end);
        }

        /// <summary>
        /// 在设备树中勾选这些设备
        /// </summary>
        public void SetEncoderChildrenList(IList<EncoderChildrenDevice> list)
        {
            foreach (EncoderChildrenDevice device in list)
            {
                treeViewControl.SetTreeNodeByTag(device);
            }
        }

        public void Search()
        {
            this.m_AlarmConditionList.Clear();
            InitAlarmCondition();
            this.Search(this.m_AlarmConditionList);
        }
    }
}
