/*
 * Contract for a device that keeps a list of alarms and raises events when an alarm appears or is
 * affirmed. It restates the refresh, office-move and id-name interfaces that IDevice already
 * brings in, so they add no members.
 */
using System;
using System.Collections.Generic;
using TORTAVIA.NetView.Module.Entity;
using System.Collections;

namespace TORTAVIA.NetView.Module.Entity
{
    public interface IAlarmable : IDevice,ICanRefresh, IParentOfficeChangeable, IIDName
    {
        /// <summary>
        /// 告警列表
        /// </summary>
        IList<Alarm> Alarms { get; }

        /// <summary>
        /// 当设备有告警产生时引发
        /// </summary>
        event EventHandler<AlarmEventArgs> AlarmRaised;

        /// <summary>
        /// 当设备的某条未清除的告警被确认时引发
        /// </summary>
        event EventHandler<AlarmEventArgs> AlarmAffirmed;
    }
}
