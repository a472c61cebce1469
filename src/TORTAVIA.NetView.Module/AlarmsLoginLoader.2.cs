/*
 * Fills the alarm collection with the current alarms and current exceptions when the user holds
 * each query permission. Event raising on the collection is switched off for the whole load and
 * switched back on in a finally block, so the bulk adds raise no per-item events, even if the load
 * fails. Alarm rows are matched to loaded encoder devices and then to a DI or camera child. They
 * need a known fault type from Alarm.Faults, which AlarmsFilterLoginLoader must have filled first.
 * An exception anywhere is logged, and it stops all rows and steps after it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Proxy;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 告警加载器
    /// </summary>
    class AlarmsLoginLoader : AbstractLoginLoader
    {
        public override string Description
        {
            get
            {
                return ("正在载入告警信息...");
            }
        }

        public override void Load()
        {
            // Restored in the finally block below, so an error cannot leave events switched off.
            ModuleManager.Instance.Alarms.IsRaiseEvent = false;
            try
            {
                try
                {
                    // Without this permission the alarm query is skipped and the method goes
                    // straight to the exception query.
                    if (AuthorityService.HasPermission("IE_CURRENT_ALARM_QUERY"))
                    {
                        ProtocolBuilder builder = new ProtocolBuilder(51411);
                        ProtocolNode node = builder.CreateNode("IE_CURRENT_ALARM_QUERY");
                        node.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
                        node.AddAttribute("server_id", "");
                        DataSet set = DataService.Proxy.ProcessToDataSet(builder.GetXML());
                        if (set != null)
                        {
                            // All encoders are collected once, before the loop, and each row is
                            // matched against them by encoder_deviceid.
                            IDNameCollection<EncoderDevice> encoders = ModuleManager.Instance.GetAllItems<EncoderDevice>();
                            DataTable alarms = set.Tables["IE_ALARM"];
                            if (alarms != null)
                            {
                                foreach (DataRow dr in alarms.Rows)
                                {
                                    // Rows whose encoder is not loaded are dropped silently.
                                    EncoderDevice device = encoders[dr["encoder_deviceid"].ToString()];//解码,编码设备是否存在
                                    if (device != null)
                                    {
                                        Alarm alarm = new Alarm();
                                        try
                                        {
                                            // An unparsable level is swallowed and leaves Level at
                                            // its default value.
                                            alarm.Level = (AlarmLevel)Convert.ToInt32(dr["alarm_level"].ToString());
                                        }
                                        catch { }
                                        alarm.IsAlarm = true;
                                        string alarmFlag = dr["alarm_flag"].ToString();
                                        // Only DI, NoVideo and MoveSense flags resolve a device,
                                        // and all three use di_port; for example, the NoVideo flag
                                        // with di_port "2" looks up the camera child at port 2.
                                        // Any other flag leaves Device null, and the row is
                                        // skipped.
                                        if (alarmFlag == Alarm.DIAlarm.ID)
                                        {
                                            alarm.Device = device.GetEncoderChildrenDevice<DIDevice>(dr["di_port"].ToString());
                                        }
                                        else if (alarmFlag == Alarm.NoVideo.ID || alarmFlag == Alarm.MoveSense.ID)
                                        {
                                            alarm.Device = device.GetEncoderChildrenDevice<CameraDevice>(dr["di_port"].ToString()); 
                                        }


                                        if (alarm.Device != null)
                                        {
                                            // The fault is looked up by the flag string; an
                                            // unknown flag logs a warning and skips the row.
                                            alarm.Fault = Alarm.Faults[dr["alarm_flag"].ToString()];
                                            if (alarm.Fault == null)
                                            {
                                                LoggingService.Warn("没有找到对应的异常类型,ID=" + dr["alarm_flag"].ToString() + ",设备ID=" + alarm.Device.ID);
                                                continue;
                                            }
                                            alarm.DateTime = Convert.ToDateTime(dr["alarm_time"]);
                                            alarm.State.Cleaned = false;
                                            // A trimmed affirm_state of "1" marks the alarm
                                            // affirmed and builds the affirming user from the row;
                                            // any other value uses Role.UnKnownUser.
                                            if (dr["affirm_state"].ToString().Trim() == "1")
                                            {
                                                Role user = new Role();
                                                user.ID = dr["affirm_people"].ToString();
                                                user.Name = dr["user_name"].ToString().Trim();
                                                alarm.AffirmedUser = user;
                                                alarm.State.Affirmed = true;
                                                alarm.AffirmedDateTime = Convert.ToDateTime(dr["affirm_time"].ToString());
                                            }
                                            else
                                            {
                                                alarm.AffirmedUser = Role.UnKnownUser;
                                                alarm.State.Affirmed = false;

                                            }
                                            ModuleManager.Instance.Alarms.Add(alarm);
                                        }
                                    }
                                }
                            }
                        }

                    }
                    //获取异常
                    if (AuthorityService.HasPermission("IE_CURRENT_EXCEPTION_QUERY"))
                    {
                        // Exceptions go into the same collection after the alarms, while events
                        // are still switched off.
                        IList<Alarm> alarms = Protocols.P55015_IE_CURRENT_EXCEPTION_QUERY();
                        foreach (Alarm a in alarms)
                        {
                            ModuleManager.Instance.Alarms.Add(a);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LoggingService.Error("获取告警失败", ex);
                }
            }
            finally
            {
                ModuleManager.Instance.Alarms.IsRaiseEvent = true;
            }
        }
    }
}
