/*
 * Fills ModuleManager.Instance.Alarms with the current alarms of one route at login, from two
 * sources, each gated by a permission. Encoder fault and disconnect alarms come from
 * IE_CURRENT_ALARM_QUERY, and AI exception alarms then come from
 * Protocols.P55015_IE_CURRENT_EXCEPTION_QUERY. Event raising on the alarm collection is switched
 * off before the adds and restored in the finally block, even when loading fails. Encoder devices
 * must already be loaded, because alarm rows are matched to them.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.Core;
using TORTAVIA.NetView.Proxy;
using System.Data;
using TORTAVIA.NetView.Module.Entity;
using System.Collections;
using TORTAVIA.NetView.Module.Collection;

namespace TORTAVIA.NetView.Module
{
    class AlarmsLoginLoader : AbstractLoginLoader
    {
        private Route m_Route;
        public AlarmsLoginLoader(Route route)
        {
            m_Route = route;
        }
        public override string Description
        {
            get { return "正在载入告警信息..."; }
        }

        public override void Load()
        {
            //关闭事件响应
            ModuleManager.Instance.Alarms.IsRaiseEvent = false;
            try
            {
                //1. 获取编码器的故障和断线告警
                if (AuthorityService.HasPermission("IE_CURRENT_ALARM_QUERY"))
                {
                    ProtocolBuilder protocol = new ProtocolBuilder(ProtocolType.IE_CURRENT_ALARM_QUERY);
                    ProtocolNode node = protocol.CreateNode("IE_CURRENT_ALARM_QUERY");
                    // The query always uses the logged-in user's ID rather than the route's
                    // LoginID, and sends an empty server_id.
                    node.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
                    node.AddAttribute("server_id", "");
                    DataSet ds = DataService.GetProxy(m_Route.RoutePath).ProcessToDataSet(protocol.GetXML());
                    if (ds != null)
                    {
                        // All encoders are collected once, before the loop. Each row's
                        // encoder_deviceid is qualified with the route before lookup, and rows
                        // whose encoder is not found are skipped.
                        IDNameCollection<EncoderDevice> encoderDevices = ModuleManager.Instance.GetAllItems<EncoderDevice>();
                        DataTable dt = ds.Tables["IE_ALARM"];
                        if (dt != null)
                        {
                            foreach (DataRow dr in dt.Rows)
                            {
                                EncoderDevice device = encoderDevices[RouteService.IDWithRoute(dr["encoder_deviceid"].ToString(), m_Route)];
                                if (device != null)
                                {
                                    Alarm newAlarm = new Alarm();
                                    // A missing or non-numeric alarm_level is ignored and Level
                                    // keeps the Alarm default, so a bad level alone does not drop
                                    // the alarm.
                                    try
                                    {
                                        newAlarm.Level = (AlarmLevel)Convert.ToInt32(dr["alarm_level"].ToString());
                                    }
                                    catch
                                    {
                                        ;
                                    }

                                    newAlarm.IsAlarm = true;
                                    //判断是否开关量异常
                                    string alarmflag = dr["alarm_flag"].ToString();
                                    // The same di_port column names either a DI device, when
                                    // alarm_flag equals the DI alarm ID, or a camera under the
                                    // encoder; if that child is not found the row is skipped.
                                    if (alarmflag == Alarm.DIAlarm.ID)
                                    {
                                        newAlarm.Device = device.GetEncoderChildrenDevice<DIDevice>(dr["di_port"].ToString());
                                    }
                                    else
                                    {
                                        newAlarm.Device = device.GetEncoderChildrenDevice<CameraDevice>(dr["di_port"].ToString());
                                    }

                                    if (newAlarm.Device != null)
                                    {
                                        // alarm_flag also selects the fault type; an unknown flag
                                        // is only logged as a warning and the alarm is not added.
                                        newAlarm.Fault = Alarm.Faults[dr["alarm_flag"].ToString()];
                                        if (newAlarm.Fault == null)
                                        {
                                            LoggingService.Warn("没有找到对应的异常类型,ID=" + dr["alarm_flag"].ToString() + ",设备ID=" + newAlarm.Device.ID);
                                        }
                                        else
                                        {
                                            newAlarm.DateTime = Convert.ToDateTime(dr["alarm_time"]);
                                            newAlarm.State.Cleaned = false;
                                            // Only an affirm_state of 1 after trimming counts as
                                            // affirmed. The confirming user is built from the
                                            // row's ID and name, not looked up, and affirm_time
                                            // must then parse as a date or the remaining rows are
                                            // not loaded.
                                            if (dr["affirm_state"].ToString().Trim() == "1")
                                            {
                                                Role tempUser = new Role();
                                                tempUser.ID = dr["affirm_people"].ToString();
                                                tempUser.Name = dr["user_name"].ToString().Trim();
                                                //使用用户的登录ID判断告警确认人
                                                newAlarm.AffirmedUser = tempUser;
                                                newAlarm.State.Affirmed = true;
                                                newAlarm.AffirmedDateTime = Convert.ToDateTime(dr["affirm_time"].ToString());
                                            }
                                            else
                                            {
                                                newAlarm.AffirmedUser = Role.UnKnownUser;
                                                newAlarm.State.Affirmed = false;
                                            }

                                            // detail_flag is optional in the reply; without the
                                            // column every alarm gets NO_DETAIL_INFO.
                                            if (dt.Columns.Contains("detail_flag"))
                                            {
                                                newAlarm.SubAlarmDetail = (AlarmDisconnectDetail)Convert.ToInt32(dr["detail_flag"].ToString());
                                            }
                                            else
                                            {
                                                newAlarm.SubAlarmDetail = AlarmDisconnectDetail.NO_DETAIL_INFO;
                                            }
                                            ModuleManager.Instance.Alarms.Add(newAlarm);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                //2. 获取AI异常告警
                {
                    IList<Alarm> aiAlarms;
                    if (AuthorityService.HasPermission("IE_CURRENT_EXCEPTION_QUERY"))
                    {
                        // AI alarms come back already built and are added as they are. This step
                        // runs even when the encoder step found nothing, but not after an
                        // exception in that step.
                        aiAlarms = Protocols.P55015_IE_CURRENT_EXCEPTION_QUERY(m_Route);
                        foreach (Alarm alarm in aiAlarms)
                        {
                            ModuleManager.Instance.Alarms.Add(alarm);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // Errors are logged and not rethrown, so login continues; alarms added before the
                // failure remain in the collection.
                LoggingService.Error("获取告警失败", Ex);
            }
            finally
            {
                //事件恢复
                ModuleManager.Instance.Alarms.IsRaiseEvent = true;
            }
        }
    }
}
