/*
 * Holds one alarm record: the device, the times it occurred, was cleared and was affirmed, the
 * alarm type, who affirmed it, and a disconnect sub-type. The times are nullable DateTime values,
 * so an unset time stays null rather than falling back to DateTime.MinValue. The properties store
 * and return their fields directly. GetSubAlarmDetailInfo turns the sub-type into display text,
 * using localized strings from ResourceService for the known disconnect kinds and the enum's own
 * text for anything else.
 */
using System;
using System.Text;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Utility;
using Microsoft.Reporting.WinForms;
using System.Data;
using System.Xml.Serialization;
using ICSharpCode.Core;
using System.Windows.Forms;

namespace SearchAddIns.AlarmSearch
{
    /// <summary>
    /// 本地告警详细结构体
    /// </summary>
    public class AlarmDetail
    {
        //告警设备
        private Device m_AlarmDevice;

        //产生时间
        private Nullable<DateTime> m_OccurTime;

        //清除时间
        private Nullable<DateTime> m_ClearTime;

        //告警类型
        private IIDName m_AlarmType;

        //确认时间
        private Nullable<DateTime> m_AffirmTime;

        //告警确认者
        private string m_Affirmer;

        //断链子类型告警详细信息
        private AlarmDisconnectDetail m_SubAlarmDetail;

        //告警设备
        public Device AlarmDevice
        {
            get
            {
                return m_AlarmDevice;
            }
            set
            {
                // The setters do no checks, so a null device or alarm type is stored as given and
                // any reader of these properties has to allow for it.
                this.m_AlarmDevice = value;
            }
        }

        //产生时间
        public Nullable<DateTime> OccurTime
        {
            get
            {
                return m_OccurTime;
            }
            set
            {
                this.m_OccurTime = value;
            }
        }

        //清除时间
        public Nullable<DateTime> ClearTime
        {
            get
            {
                return m_ClearTime;
            }
            set
            {
                this.m_ClearTime = value;
            }
        }

        //告警类型
        public IIDName AlarmType
        {
            get
            {
                return m_AlarmType;
            }
            set
            {
                m_AlarmType = value;
            }
        }

        //确认时间
        public Nullable<DateTime> AffirmTime
        {
            get
            {
                return m_AffirmTime;
            }
            set
            {
                m_AffirmTime = value;
            }
        }

        //告警确认者
        public string Affirmer
        {
            get
            {
                return m_Affirmer;
            }
            set
            {
                m_Affirmer = value;
            }
        }

        //断链子类型告警
        public AlarmDisconnectDetail SubAlarmDetail
        {
            get
            {
                return m_SubAlarmDetail;
            }
            set
            {
                m_SubAlarmDetail = value;
            }
        }

        //获取子告警描述
        public string GetSubAlarmDetailInfo()
        {
            // Each named disconnect kind has its own case with a fixed resource key. An enum
            // member added later without a case falls through to the default branch.
            switch (m_SubAlarmDetail)
            {
                //无断链
                case AlarmDisconnectDetail.Normal:
                    // Normal means there is no disconnect, so the text is empty rather than a
                    // localized label.
                    return "";

                //终端离线-PU掉电
                case AlarmDisconnectDetail.PUPowerOff:
                    // ResourceService.GetString resolves the key against whatever string resources
                    // are registered at the time of the call.
                    return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.PUPowerOff"); ;

                //终端离线-PU离线
                case AlarmDisconnectDetail.PUDisconnect:
                    return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.PUDisconnect"); 

                //前置服务器组成员离线
                case AlarmDisconnectDetail.SoftServerDisconnect:
                    return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.SoftServerDisconnect"); 

                //同一服务器组请求服务器离线
                case AlarmDisconnectDetail.ServerDeviceDisconnect:
                    return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.ServerDeviceDisconnect"); 

                //网络断链
                case AlarmDisconnectDetail.NetworkDisconnect:
                    return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.NetworkDisconnect"); 

                default:
                    // Unmapped values come back as the enum's text. A defined member with no case
                    // gives its member name, and an integer cast to the enum that matches no
                    // member gives its digits, so a value of 7 returns "7".
                    return m_SubAlarmDetail.ToString();
            }

        }
    }
}
