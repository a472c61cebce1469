/*
 * Rebuilds the static catalogue of alarm fault types that alarm handling looks up by ID. Existing
 * entries are disposed and cleared, then each fault type is created and added in a fixed order.
 * Some are also stored in static shortcuts such as Alarm.DIAlarm, Alarm.NoVideo and
 * Alarm.MoveSense, which AlarmsLoginLoader compares against each alarm's alarm_flag.
 * AlarmsLoginLoader also resolves Alarm.Faults by that flag, so this load must finish before that
 * one runs. The alarm filter is loaded last, once the whole catalogue exists.
 */
using ICSharpCode.Core;
using TORTAVIA.NetView.Collections;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 告警过滤器载入
    /// </summary>
    class AlarmsFilterLoginLoader : AbstractLoginLoader
    {
        public override void Load()
        {
            // Each old fault type is disposed before Clear, so a repeated load releases the
            // previous instances instead of just dropping them.
            foreach (FaultType ft in Alarm.Faults)
            {
                ft.Dispose();
            }
            Alarm.Faults.Clear();
            // One variable is reused for every entry; a shortcut must be assigned before the next
            // new overwrites it.
            FaultType type = new DisConnectFaultType();
            Alarm.Faults.Add(type);
            // The static shortcuts give other code direct access to the fault types it matches by
            // ID, without searching the collection.
            Alarm.DisConnect = type;
            type = new AnnunciatorFaultType();
            Alarm.Faults.Add(type);
            type = new CPUHighFaultType();
            Alarm.Faults.Add(type);
            Alarm.CPUHigh = type;
            type = new MemoryHighFaultType();
            Alarm.Faults.Add(type);
            Alarm.MemoryHigh = type;
            type = new NetReciveHighFaultType();
            Alarm.Faults.Add(type);
            Alarm.NetReciveHigh = type;
            type = new NetSendHighFaultType();
            Alarm.Faults.Add(type);
            Alarm.NetSendHigh = type;
            type = new ThreadNoResponseFaultType();
            Alarm.Faults.Add(type);
            type = new DataBaseAbnormalFaultType();
            Alarm.Faults.Add(type);
            type = new StoreNoDataFaultType();
            Alarm.Faults.Add(type);
            type = new VideoRequestFaultType();
            Alarm.Faults.Add(type);
            type = new StoreFaultType();
            Alarm.Faults.Add(type);
            type = new DispatchFaultType();
            Alarm.Faults.Add(type);
            type = new CmdRunAbnormalFaultType();
            Alarm.Faults.Add(type);
            type = new CmdPoolFullFaultType();
            Alarm.Faults.Add(type);
            type = new StoreWriteFaultType();
            Alarm.Faults.Add(type);
            type = new LoseRateFaultType();
            Alarm.Faults.Add(type);
            type = new DiskFullAnticipationFaultType();
            Alarm.Faults.Add(type);
            type = new DIAlarmFaultType();
            Alarm.Faults.Add(type);
            Alarm.DIAlarm = type;
            type = new DiskFullFaultType();
            Alarm.Faults.Add(type);
            Alarm.DiskFull = type;
            type = new NoVideoFaultType();
            Alarm.Faults.Add(type);
            Alarm.NoVideo = type;
            type = new MoveSenseFaultType();
            Alarm.Faults.Add(type);
            Alarm.MoveSense = type;
            type = new DiskNoFormatFaultType();
            Alarm.Faults.Add(type);
            Alarm.DiskNoFormat = type;
            type = new DiskReadWriteErrorFaultType();
            Alarm.Faults.Add(type);
            type = new HideFaultType();
            Alarm.Faults.Add(type);
            type = new IllegalAccessErrorFaultType();
            Alarm.Faults.Add(type);
            type = new ObjectRemovedFaultType();
            // Here the shortcut is set before Add, which gives the same result because both refer
            // to the same instance.
            Alarm.ObjectRemoved = type;
            Alarm.Faults.Add(type);
            type = new ObjectLeftFaultType();
            Alarm.Faults.Add(type);
            type = new NoParkingFaultType();
            Alarm.Faults.Add(type);
            type = new PerimeterFaultType();
            Alarm.Faults.Add(type);
            type = new AbnormalVelFaultType();
            Alarm.Faults.Add(type);
            type = new ConverseFaultType();
            Alarm.Faults.Add(type);
            type = new TripwireFaultType();
            Alarm.Faults.Add(type);
            type = new LoiterFaultType();
            Alarm.Faults.Add(type);
            type = new SlipupFaultType();
            Alarm.Faults.Add(type);
            type = new FireFaultType();
            Alarm.Faults.Add(type);
            type = new SmokeFaultType();
            Alarm.Faults.Add(type);
            type = new HelpFaultType();
            Alarm.Faults.Add(type);
            type = new CongregateFaultType();
            Alarm.Faults.Add(type);
            // Loaded after all fault types are registered, so the filter sees the complete
            // catalogue.
            ModuleManager.Instance.Alarms.Filter.Load();
        }
    }
}
