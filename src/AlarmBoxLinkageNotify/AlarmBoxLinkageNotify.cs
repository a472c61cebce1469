/*
 * Turns alarm events into calls on the native alarm box. It keeps per-level counts of raised and
 * stopped alarms and sends the whole count table on every change. The counters and detail record
 * are static, so all instances share one table. Login zeroes the counts. Logout shuts the native
 * module down and clears AlarmBoxInit.IsAlarmBoxInited, so the next DoNotify initialises the box
 * again. ProcessStopCondition uses the configured sound stop type to decide whether a clear or
 * confirm counts as stopping an alarm.
 */
using System;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.Core;

namespace AlarmBoxLinkageNotify
{
    #region ILinkageNotify接口实现类
    /// <summary>
    /// 告警箱联动声音联动实现类
    /// </summary>
    [DefaultLinkageNotifyUIInfoAttribute(typeof(AlarmBoxLinkageNotifyUIInfo))]
    public class AlarmBoxLinkageNotify : ILinkageNotify, IIDName
    {
        private ILinkageNotifyRegister m_Register;      // 联动通知注册器
        /// <summary>
        /// Count table sent with every DealAlarmEvent call. Its level array is the COUNTINFO array
        /// below, attached in the static constructor.
        /// </summary>
        static public AlarmBox.SYSALARMCOUNT SYSALARMCOUNT;
        /// <summary>
        /// Three entries indexed 0 = Common, 1 = Important and 2 = Urgent. This matches the three
        /// cases in DoNotify and the SizeConst of SYSALARMCOUNT.level.
        /// </summary>
        static public AlarmBox.COUNTINFO[] COUNTINFO = new AlarmBox.COUNTINFO[3];
        /// <summary>
        /// Detail record passed to DealAlarmEvent alongside the counts.
        /// </summary>
        static public AlarmBox.ALARMDETAIL ALARMDETAIL;
        object m_Data;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="Register"></param>
        public AlarmBoxLinkageNotify(
            ILinkageNotifyRegister Register)
            : base()
        {
            //保存联动通知注册器
            m_Register = Register;
        }

        static AlarmBoxLinkageNotify()
        {
            // Assigns the array reference, so SYSALARMCOUNT.level and COUNTINFO name the same
            // three counters and a write through either is seen by both.
            SYSALARMCOUNT.level = COUNTINFO;

            // A static constructor runs once per application domain, so each handler is registered
            // exactly once however many instances are created.
            ModuleManager.Instance.Logined += Instance_Logined;
            ModuleManager.Instance.Logouted += Instance_Logouted;
        }

        static void Instance_Logined(object sender, EventArgs e)
        {
            ResetAlarmCount();
        }

        /// <summary>
        /// Zeroes only alarm and confirm for the three levels; total is left as it is. The indexes
        /// 0 to 2 rely on the three-entry array attached in the static constructor.
        /// </summary>
        internal static void ResetAlarmCount()
        {
            // 告警总数
            SYSALARMCOUNT.level[0].alarm = 0;
            SYSALARMCOUNT.level[0].confirm = 0;

            SYSALARMCOUNT.level[1].alarm = 0;
            SYSALARMCOUNT.level[1].confirm = 0;

            SYSALARMCOUNT.level[2].alarm = 0;
            SYSALARMCOUNT.level[2].confirm = 0;
        }

        static void Instance_Logouted(object sender, EventArgs e)
        {
            // The result only changes the log text. The flag is cleared either way, so the next
            // DoNotify calls InitAlarmBox again.
            if (AlarmBox.ExitModule())
                LoggingService.Debug("AlarmBox Linkage: ExitModule Successfully");
            else
                LoggingService.Debug("AlarmBox Linkage: ExitModule UnSuccessfully");
            AlarmBoxInit.IsAlarmBoxInited = false;
        }

        /// <summary>
        /// 实现iLinkageNotify接口联动通知注册器的属性
        /// </summary>
        public ILinkageNotifyRegister Register
        {
            get { return m_Register; }
        }

        /// <summary>
        /// iLinkageNotify接口中联动通知接口的描述属性
        /// </summary>
        public string Description
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        // 需要使用LocalSaved属性，这样才能被保存
        [LocalSaved]
        public bool IsNotifyAlarmElimination
        {
            // Always reports true, and the setter discards its value, so this setting cannot be
            // turned off.
            get { return true; }
            set { }
        }

        /// <summary>
        /// iLinkageNotify接口中执行联动通知事件的实现
        /// </summary>
        /// <param name="e"></param>
        public void DoNotify(AlarmEventArgs e)
        {
            LoggingService.Info("AlarmBox Linkage: Enter." + "Device: " + e.Alarm.Device.Name
                + " ,AlarmState: " + e.State.ToString()
                + " ,AffirmState: " + e.Alarm.State.Affirmed.ToString()
                + " ,Level: " + e.Alarm.Level.ToString()
                + " ,FaultType: " + e.Alarm.Fault.Name);

            // Lazy start: the native module is initialised by the first event after startup or
            // after a logout.
            if (!AlarmBoxInit.IsAlarmBoxInited)
                AlarmBoxInit.InitAlarmBox();

            // 告警
            if (e.State && !e.Alarm.State.Affirmed)
            {
                // A raised, unconfirmed alarm adds one to its level's alarm count. For example,
                // two Urgent alarms take level[2].alarm from 0 to 1 to 2. A level other than
                // Common, Important or Urgent changes no count but still reaches DealAlarmEvent.
                AlarmLevel level = e.Alarm.Level;
                switch (level)
                {
                    case AlarmLevel.Common:        // 低(普通)
                        SYSALARMCOUNT.level[0].alarm += 1;
                        LoggingService.Debug("AlarmBox Linkage: AlarmLevel.Low alarm += 1");
                        LoggingService.Debug("AlarmBox Linkage: AlarmLevel.Low alarm: " +
                            SYSALARMCOUNT.level[0].alarm.ToString()
                            + " confirm: " + SYSALARMCOUNT.level[0].confirm.ToString());
                        break;
                    case AlarmLevel.Important:     // 中(次要)
                        SYSALARMCOUNT.level[1].alarm += 1;
                        LoggingService.Debug("AlarmBox Linkage: AlarmLevel.Middle alarm += 1");
                        LoggingService.Debug("AlarmBox Linkage: AlarmLevel.Middle alarm: " +
                            SYSALARMCOUNT.level[1].alarm.ToString()
                            + " confirm: " + SYSALARMCOUNT.level[1].confirm.ToString());
                        break;
                    case AlarmLevel.Urgent:     // 高(重要)
                        SYSALARMCOUNT.level[2].alarm += 1;
                        LoggingService.Debug("AlarmBox Linkage: AlarmLevel.High alarm += 1");
                        LoggingService.Debug("AlarmBox Linkage: AlarmLevel.High alarm: " +
                            SYSALARMCOUNT.level[2].alarm.ToString()
                            + " confirm: " + SYSALARMCOUNT.level[2].confirm.ToString());
                        break;
                }
            }
            // 清除告警或确认告警
            else
            {
                LoggingService.Debug("告警箱声音停止条件: " + AlarmBoxLinkageNotifyConfigService.SoundStopType.Name);

                // Clears and confirms that fail the configured stop condition return before the
                // native call, so the box is only told about changes to the table.
                if (ProcessStopCondition(e))
                {
                    switch (e.Alarm.Level)
                    {
                        case AlarmLevel.Common:        // 低(普通)
                            // confirm is capped at alarm, so extra stop events cannot stop more
                            // alarms than were raised. Continuing the example with level[2] at
                            // alarm 2, confirm 0: stop events give (2, 1), then (2, 2). A further
                            // stop event leaves (2, 2) but still sends the table.
                            if (SYSALARMCOUNT.level[0].confirm < SYSALARMCOUNT.level[0].alarm)
                            {
                                SYSALARMCOUNT.level[0].confirm += 1;
                                LoggingService.Debug("AlarmBox Linkage: AlarmLevel.Low confirm += 1");
                            }
                            LoggingService.Debug("AlarmBox Linkage: AlarmLevel.Low alarm: " +
                                SYSALARMCOUNT.level[0].alarm.ToString()
                                + " confirm: " + SYSALARMCOUNT.level[0].confirm.ToString());
                            break;
                        case AlarmLevel.Important:     // 中(次要).
                            if (SYSALARMCOUNT.level[1].confirm < SYSALARMCOUNT.level[1].alarm)
                            {
                                SYSALARMCOUNT.level[1].confirm += 1;
                                LoggingService.Debug("AlarmBox Linkage: AlarmLevel.Middle confirm += 1");
                            }
                            LoggingService.Debug("AlarmBox Linkage: AlarmLevel.Middle alarm: " +
                                SYSALARMCOUNT.level[1].alarm.ToString()
                                + " confirm: " + SYSALARMCOUNT.level[1].confirm.ToString());
                            break;
                        case AlarmLevel.Urgent:     // 高(重要)
                            if (SYSALARMCOUNT.level[2].confirm < SYSALARMCOUNT.level[2].alarm)
                            {
                                SYSALARMCOUNT.level[2].confirm += 1;
                                LoggingService.Debug("AlarmBox Linkage: AlarmLevel.High confirm += 1");
                            }
                            LoggingService.Debug("AlarmBox Linkage: AlarmLevel.High alarm: " +
                                SYSALARMCOUNT.level[2].alarm.ToString()
                                + " confirm: " + SYSALARMCOUNT.level[2].confirm.ToString());
                            break;
                    }
                }
                // 消除告警或确认告警(不需要停止声音)
                else
                {
                    LoggingService.Debug("AlarmBox Linkage, Do Nothing.");
                    // 计数未改变，不需要调用DealAlarmEvent()
                    return;
                }
            }

            // 调用jni函数
            bool flag = AlarmBox.DealAlarmEvent(DealEvent.EVENT_ALARM, ALARMDETAIL, SYSALARMCOUNT);
            // The native result is only logged; a false return does not undo the count change made
            // above.
            LoggingService.Info("AlarmBox Linkage Leave: DealAlarmEvent Result: " + flag.ToString());
        }

        private bool ProcessStopCondition(AlarmEventArgs e)
        {
            // Matches the configured stop type by ID. StopAfterConfirmed accepts only a confirm
            // action on an affirmed alarm. StopAfterCleaned accepts only a cleared alarm whose
            // event is not a confirm action. Any other ID never stops the sound. For example,
            // under StopAfterCleaned a confirm returns false, so DoNotify logs and returns.
            string cfgId = AlarmBoxLinkageNotifyConfigService.SoundStopType.ID;

            if (cfgId == SoundStopConfig.StopAfterConfirmed.ID)
            {
                if (e.Alarm.State.Affirmed && e.IsConfirmAction)
                {
                    return true;
                }
            }
            else if (cfgId == SoundStopConfig.StopAfterCleaned.ID)
            {
                if (e.Alarm.State.Cleaned && !e.IsConfirmAction)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 实现iLinkageNotify接口联动通知器的描述信息
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return AlarmBoxLinkageNotifyString.AlarmBoxLinkageNotifyDescription;
        }

        /// <summary>
        /// 实现iLinkageNotify接口联动通知器的唯一标识
        /// </summary>
        public string ID
        {
            // The identifier is the fixed string
            // AlarmBoxLinkageNotifyString.AlarmBoxLinkageNotify, not a localised resource.
            get { return AlarmBoxLinkageNotifyString.AlarmBoxLinkageNotify; }
        }

        /// <summary>
        /// 实现iLinkageNotify接口联动通知器的名称
        /// </summary>
        public string Name
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// 实现IIDName关联的数据
        /// </summary>
        public object Data
        {
            // Holds whatever object an IIDName user attaches; this class never reads it.
            get { return m_Data; }
            set { m_Data = value; }
        }
    }
    #endregion
}
