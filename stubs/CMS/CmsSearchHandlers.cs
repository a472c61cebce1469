// Stand-in for the CMS server: its answers to the history queries of the search views (src/SearchAddIns) and to
// the log settings. History is the records of the data file (ExceptionHistory, AlarmHistory, RecordFile, Log,
// LogRegister) together with the exceptions and alarms cleared in the run and the current ones, which raises, clears
// and affirms change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace TORTAVIA.NetView.Proxy.DllImport
{
    public static partial class CmsServer
    {
        static readonly string[] ExceptionHistoryColumns = { "device_id", "exception_type", "exception_level", "exception_state", "occur_time", "clear_time", "detail_type", "affirm_state", "confirm_user", "user_name", "confirm_time" };
        static readonly string[] AlarmHistoryColumns = { "encoder_deviceid", "di_port", "alarm_flag", "alarm_level", "alarm_time", "clear_time", "affirm_state", "affirm_people", "user_name", "affirm_time", "detail_flag" };
        static readonly string[] RecordFileColumns = { "camera_id", "file_name", "file_size", "begin_time", "end_time", "record_type", "store_position", "bak_type", "is_n1_bak", "server_id" };
        static readonly string[] LogColumns = { "log_time", "user_id", "user_name", "group_type", "sub_type", "content", "client_ip" };

        #region Condition helpers
        /// <summary>An empty value, or one of the "all" values, matches everything.</summary>
        static bool Matches(string condition, string value, params string[] all)
        {
            return condition == "" || all.Contains(condition) || condition == value;
        }

        static DateTime? Time(string text)
        {
            DateTime time;
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
            {
                return time;
            }
            return null;
        }

        /// <summary>The time lies within [begin, end]; an empty bound is open. A missing time matches only open bounds.</summary>
        static bool Within(string value, string begin, string end)
        {
            DateTime? from = Time(begin);
            DateTime? to = Time(end);
            if (from == null && to == null)
            {
                return true;
            }
            DateTime? time = Time(value);
            return time != null && (from == null || time >= from) && (to == null || time <= to);
        }

        /// <summary>A copy of the record with one field set.</summary>
        static Rec With(Rec r, string field, string value)
        {
            Rec copy = new Rec(r);
            copy[field] = value;
            return copy;
        }

        static HashSet<string> VisibleDeviceIds()
        {
            return new HashSet<string>(VisibleDevices(new CmsRequest()).Select(d => d.Get("device_id")));
        }
        #endregion

        static void SearchHandlers()
        {
            // 设备异常历史: the logged exceptions and the current ones (state 1, not cleared).
            On("55125", delegate (CmsRequest rq, CmsReply rp)
            {
                HashSet<string> devices = VisibleDeviceIds();
                IEnumerable<Rec> current = Set("Exception").Select(e => With(With(e, "exception_state", "1"), "clear_time", ""));
                IEnumerable<Rec> logged = Set("ExceptionHistory").Select(e => With(e, "exception_state", e.Get("clear_time") == "" ? "1" : "0"));
                rp.Rows("DEVICE_EXCEPTION_QUERY_RES", ExceptionHistoryColumns, logged.Concat(current).Where(e =>
                    devices.Contains(e.Get("device_id"))
                    && Matches(rq["device_id"], e.Get("device_id"))
                    && Matches(rq["exception_type"], e.Get("exception_type"), "0", "-1")
                    && Matches(rq["exception_state"], e.Get("exception_state"), "-1")
                    && Matches(rq["affirm_state"], e.Get("affirm_state"), "-1")
                    && Matches(rq["exception_level"], e.Get("exception_level"), "0")
                    && Matches(rq["confirm_user"], e.Get("confirm_user"))
                    && Within(e.Get("occur_time"), rq["occur_time"], rq["occurend_time"])
                    && Within(e.Get("clear_time"), rq["clear_time"], rq["clearend_time"])
                    && Within(e.Get("confirm_time"), rq["confirm_time"], rq["confirmend_time"])).OrderBy(e => e.Get("occur_time")));
            });

            // 告警历史: alarms of an encoder channel (camera, DI), logged and current.
            On("51413", delegate (CmsRequest rq, CmsReply rp)
            {
                HashSet<string> devices = VisibleDeviceIds();
                IEnumerable<Rec> current = Set("Alarm").Select(a => With(a, "clear_time", ""));
                rp.Rows("ALARM_HISTORY_QUERY_RES", AlarmHistoryColumns, Set("AlarmHistory").Concat(current).Where(a =>
                    devices.Contains(a.Get("encoder_deviceid"))
                    && Matches(rq["encoder_deviceid"], a.Get("encoder_deviceid"))
                    && Matches(rq["di_port"], a.Get("di_port"))
                    && Matches(rq["alarm_flag"], a.Get("alarm_flag"), "0", "-1")
                    && Matches(rq["affirm_state"], a.Get("affirm_state"), "-1")
                    && Within(a.Get("alarm_time"), rq["alarm_time"], rq["alarmend_time"])).OrderBy(a => a.Get("alarm_time")));
            });

            // 录像文件: files of a camera that overlap [begin_time, end_time]; store_position 1 centre, 2 front end.
            On("55201", delegate (CmsRequest rq, CmsReply rp)
            {
                HashSet<string> devices = VisibleDeviceIds();
                if (!devices.Contains(rq["camera_id"]))
                {
                    throw new CmsError(NotFound);
                }
                rp.Rows("IE_RECORD_FILE_QUERY_RES", RecordFileColumns, Set("RecordFile").Where(f =>
                    f.Get("camera_id") == rq["camera_id"]
                    && Matches(rq["record_type"], f.Get("record_type"), "0")
                    && Matches(rq["store_position"], f.Get("store_position"), "0")
                    && Within(f.Get("begin_time"), "", rq["end_time"])
                    && Within(f.Get("end_time"), rq["begin_time"], "")).OrderBy(f => f.Get("begin_time")));
            });

            // 系统日志: by time, kind (group_type, sub_type; 0 all) and user name (contains).
            On("55019", (rq, rp) => rp.Rows("SYSTEM_LOG_QUERY_RES", LogColumns, Set("Log").Where(l =>
                Matches(rq["group_type"], l.Get("group_type"), "0")
                && Matches(rq["sub_type"], l.Get("sub_type"), "0")
                && l.Get("user_name").Contains(rq["user_name"])
                && Within(l.Get("log_time"), rq["begin_time"], rq["end_time"])).OrderBy(l => l.Get("log_time"))));

            // 日志记录设置: the kinds a user switched on or off; a kind without a record is logged.
            On("100221", (rq, rp) => rp.Rows("parameter", new string[] { "group_type", "sub_type", "is_register" },
                Set("LogRegister").Where(r => r.Get("user_id") == rq["userid"])));
            On("100223", delegate (CmsRequest rq, CmsReply rp)
            {
                string user = rq["userid"];
                Set("LogRegister").RemoveAll(r => r.Get("user_id") == user);
                foreach (XmlElement p in rq.Nodes[0].GetElementsByTagName("parameter"))
                {
                    Rec r = Rec.Of(p);
                    r["user_id"] = user;
                    Set("LogRegister").Add(r);
                }
            });
        }
    }
}
