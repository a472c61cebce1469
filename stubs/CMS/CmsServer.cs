// Stand-in for the CMS server (the video-surveillance management server behind the ClientProxy library), run in
// the client's process. Its state comes from cms-data.xml beside this assembly (users, offices, devices, types,
// makers, categories, fault types, current alarms); save and delete requests change it for the rest of the run.
// This class is also the server's side for tests and manual steps: raise or clear an alarm or an exception,
// take a device off line or on line, force the logged-in user out. Replies to asynchronous requests and push
// messages reach the client on a worker thread after the latency the data file names, as over a network.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;

namespace TORTAVIA.NetView.Proxy.DllImport
{
    public static partial class CmsServer
    {
        #region Error codes (texts in the data file's Error elements)
        internal const int CannotConnect = -1001;
        internal const int NoSuchUser = -1002;
        internal const int WrongPassword = -1003;
        internal const int UserDisabled = -1004;
        internal const int NotLoggedIn = -1005;
        internal const int Unsupported = -1006;
        internal const int NotFound = -1007;
        internal const int WrongOldPassword = -1008;
        internal const int BadRequest = -1009;
        internal const int Offline = -1010;
        /// <summary>The code EnterpriseAdmin.InternalSave turns into "name already exists".</summary>
        internal const int NameExists = -536861920;
        #endregion

        internal static readonly object Sync = new object();

        /// <summary>The data file; by default cms-data.xml beside this assembly. Read on first use or by Load.</summary>
        public static string DataFile = Path.Combine(Path.GetDirectoryName(typeof(CmsServer).Assembly.Location), "cms-data.xml");

        static Dictionary<string, List<Rec>> m_Sets;
        static List<Rec> m_Defaults;
        static Rec m_Config;
        static long m_LastId;

        #region State
        /// <summary>(Re)loads the whole state from a data file; what earlier requests changed is dropped.</summary>
        public static void Load(string path)
        {
            lock (Sync)
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(path);
                m_Sets = new Dictionary<string, List<Rec>>(StringComparer.OrdinalIgnoreCase);
                m_Defaults = new List<Rec>();
                m_Config = new Rec();
                m_LastId = 0;
                foreach (XmlNode n in doc.DocumentElement.ChildNodes)
                {
                    XmlElement e = n as XmlElement;
                    if (e == null)
                    {
                        continue;
                    }
                    Rec r = Rec.Of(e);
                    ResolveDays(r);
                    if (e.Name == "Server")
                    {
                        m_Config = r;
                    }
                    else if (e.Name == "Defaults")
                    {
                        m_Defaults.Add(r);
                    }
                    else
                    {
                        Set(e.Name).Add(r);
                    }
                }
                foreach (KeyValuePair<string, List<Rec>> set in m_Sets)
                {
                    foreach (Rec r in set.Value)
                    {
                        ApplyDefaults(set.Key, r);
                        long id;
                        if (long.TryParse(r.Get(Key(set.Key)), out id) && id > m_LastId)
                        {
                            m_LastId = id;
                        }
                    }
                }
                m_Session = null;
                DataFile = path;
            }
        }

        /// <summary>
        /// A time written "today HH:mm:ss" or "today-N HH:mm:ss" in the data file is that time of the day the state is
        /// loaded, or N days before it, so that the history lies within the last days of any run.
        /// </summary>
        static void ResolveDays(Rec r)
        {
            foreach (string field in r.Keys.ToList())
            {
                Match m = Regex.Match(r[field], @"^today(-\d+)? (\d\d:\d\d:\d\d)$");
                if (m.Success)
                {
                    DateTime day = DateTime.Today.AddDays(m.Groups[1].Success ? int.Parse(m.Groups[1].Value) : 0);
                    r[field] = day.Add(TimeSpan.Parse(m.Groups[2].Value)).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                }
            }
        }

        static void EnsureLoaded()
        {
            if (m_Sets == null)
            {
                Load(DataFile);
            }
        }

        /// <summary>Copies of the records of one set (Office, User, Device, Alarm, Exception, …), for tests.</summary>
        public static IList<IDictionary<string, string>> Records(string set)
        {
            lock (Sync)
            {
                EnsureLoaded();
                return Set(set).Select(r => (IDictionary<string, string>)new Rec(r)).ToList();
            }
        }

        internal static Rec FindRecord(string set, Func<Rec, bool> match)
        {
            lock (Sync)
            {
                EnsureLoaded();
                return Set(set).FirstOrDefault(match);
            }
        }

        internal static string Config(string name)
        {
            return m_Config.Get(name);
        }

        internal static List<Rec> Set(string name)
        {
            List<Rec> set;
            if (!m_Sets.TryGetValue(name, out set))
            {
                set = new List<Rec>();
                m_Sets.Add(name, set);
            }
            return set;
        }

        /// <summary>The identifying field of a set: Office → office_id, Device → device_id, …</summary>
        internal static string Key(string set)
        {
            switch (set)
            {
                case "Device": return "device_id";
                case "Office": return "office_id";
                case "User": return "user_id";
                case "Enterprise": return "enterprise_id";
                case "Category": return "category_id";
                case "Region": return "region_id";
                case "UserGroup": return "user_group_id";
                default: return "id";
            }
        }

        internal static Rec Find(string set, string id)
        {
            string key = Key(set);
            return Set(set).FirstOrDefault(r => r.Get(key) == id);
        }

        internal static Rec Get(string set, string id)
        {
            Rec r = Find(set, id);
            if (r == null)
            {
                throw new CmsError(NotFound);
            }
            return r;
        }

        /// <summary>Fills the fields a record lacks from the Defaults elements of its set (and its device_kind).</summary>
        internal static void ApplyDefaults(string set, Rec r)
        {
            foreach (Rec d in m_Defaults)
            {
                if (d.Get("set") != set || (d.ContainsKey("device_kind") && d.Get("device_kind") != r.Get("device_kind")))
                {
                    continue;
                }
                foreach (KeyValuePair<string, string> f in d)
                {
                    if (f.Key != "set" && !r.ContainsKey(f.Key))
                    {
                        r[f.Key] = f.Value;
                    }
                }
            }
        }

        internal static string NewId()
        {
            return (++m_LastId).ToString();
        }

        internal static string Now
        {
            get { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
        }
        #endregion

        #region Session
        static Rec m_Session;

        internal static Rec Session
        {
            get { return m_Session; }
        }

        /// <summary>Name of the logged-in user, or null.</summary>
        public static string LoggedInUser
        {
            get { lock (Sync) { return m_Session == null ? null : m_Session.Get("user_name"); } }
        }

        internal static int Login(string ip, int port, string name, string md5Password)
        {
            lock (Sync)
            {
                EnsureLoaded();
                if (ip != Config("ip") || port.ToString() != Config("port"))
                {
                    return CannotConnect;
                }
                Rec user = Set("User").FirstOrDefault(u => u.Get("user_name") == name && u.Get("user_state") != "3");
                if (user == null)
                {
                    return NoSuchUser;
                }
                if (!string.Equals(user.Get("user_pwd"), md5Password, StringComparison.OrdinalIgnoreCase))
                {
                    return WrongPassword;
                }
                if (user.Get("user_state") != "1")
                {
                    return UserDisabled;
                }
                m_Session = user;
                return 0;
            }
        }

        internal static void Logout()
        {
            lock (Sync)
            {
                m_Session = null;
            }
        }
        #endregion

        #region Requests
        /// <summary>Answers one request XML with the reply XML.</summary>
        internal static string Process(string xml, string destination = "")
        {
            lock (Sync)
            {
                EnsureLoaded();
                CmsRequest rq;
                try
                {
                    rq = CmsRequest.Parse(xml);
                }
                catch (XmlException)
                {
                    CmsReply bad = new CmsReply("", true);
                    bad.ErrorCode = BadRequest;
                    return bad.ToXml();
                }
                rq.Destination = destination ?? "";
                CmsReply rp = new CmsReply(rq.Type, true);
                CmsHandler handler;
                if (m_Session == null)
                {
                    rp.ErrorCode = NotLoggedIn;
                }
                else if (!Handlers.TryGetValue(rq.Type, out handler))
                {
                    rp.ErrorCode = Unsupported;
                }
                else
                {
                    try
                    {
                        handler(rq, rp);
                    }
                    catch (CmsError e)
                    {
                        rp.ErrorCode = e.Code;
                    }
                }
                return rp.ToXml();
            }
        }
        #endregion

        #region Delivery (replies to asynchronous requests and pushes, on a worker thread)
        static readonly Queue<KeyValuePair<DateTime, Action>> m_Outbox = new Queue<KeyValuePair<DateTime, Action>>();
        static Thread m_Worker;
        static OnRecvWithResponseCallBackByIntPtr m_PushCallback;
        static IntPtr m_PushUser;

        internal static void SetPushCallback(OnRecvWithResponseCallBackByIntPtr callback, IntPtr user)
        {
            lock (Sync)
            {
                m_PushCallback = callback;
                m_PushUser = user;
            }
        }

        /// <summary>Runs the action on the worker thread once the configured latency has passed, in posting order.</summary>
        internal static void Post(Action action)
        {
            int latency;
            int.TryParse(Config("latency_ms"), out latency);
            lock (m_Outbox)
            {
                m_Outbox.Enqueue(new KeyValuePair<DateTime, Action>(DateTime.UtcNow.AddMilliseconds(latency), action));
                Monitor.Pulse(m_Outbox);
                if (m_Worker == null)
                {
                    m_Worker = new Thread(Work);
                    m_Worker.IsBackground = true;
                    m_Worker.Name = "CMS delivery";
                    m_Worker.Start();
                }
            }
        }

        static void Work()
        {
            while (true)
            {
                Action action;
                lock (m_Outbox)
                {
                    while (m_Outbox.Count == 0)
                    {
                        Monitor.Wait(m_Outbox);
                    }
                    TimeSpan wait = m_Outbox.Peek().Key - DateTime.UtcNow;
                    if (wait > TimeSpan.Zero)
                    {
                        Monitor.Wait(m_Outbox, wait);
                        continue;
                    }
                    action = m_Outbox.Dequeue().Value;
                }
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("CMS delivery: " + ex);
                }
            }
        }

        /// <summary>Hands the XML to a callback as UTF-8 bytes in unmanaged memory, as the native library does.</summary>
        internal static void Deliver(string xml, Action<IntPtr, int> call)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(xml);
            IntPtr p = Marshal.AllocHGlobal(bytes.Length + 1);
            try
            {
                Marshal.Copy(bytes, 0, p, bytes.Length);
                Marshal.WriteByte(p, bytes.Length, 0);
                call(p, bytes.Length);
            }
            finally
            {
                Marshal.FreeHGlobal(p);
            }
        }

        /// <summary>Sends a push message to the registered callback (dropped when none is registered).</summary>
        internal static void Push(CmsReply message)
        {
            string xml = message.ToXml();
            Post(delegate
            {
                OnRecvWithResponseCallBackByIntPtr callback;
                IntPtr user;
                lock (Sync)
                {
                    callback = m_PushCallback;
                    user = m_PushUser;
                }
                if (callback != null)
                {
                    Deliver(xml, (p, len) => callback(p, len, user, 0));
                }
            });
        }
        #endregion

        #region Server side: alarms, device state, forced logout
        /// <summary>
        /// Raises an alarm on a channel of an encoder (a camera or DI on that port): kept as a current alarm
        /// (51411) and pushed as 51401 with Action 1.
        /// </summary>
        public static void RaiseAlarm(string encoderId, int channel, string faultType, int level)
        {
            lock (Sync)
            {
                EnsureLoaded();
                Get("Device", encoderId);
                ClearAlarm(encoderId, channel, faultType, false);
                Rec a = new Rec();
                a["encoder_deviceid"] = encoderId;
                a["di_port"] = channel.ToString();
                a["alarm_flag"] = faultType;
                a["alarm_level"] = level.ToString();
                a["alarm_time"] = Now;
                ApplyDefaults("Alarm", a);
                Set("Alarm").Add(a);
                PushAlarm(a, "1");
            }
        }

        /// <summary>Clears an alarm raised by RaiseAlarm (or in the data file), keeps it in the history and pushes 51401 with Action 0.</summary>
        public static void ClearAlarm(string encoderId, int channel, string faultType)
        {
            lock (Sync)
            {
                EnsureLoaded();
                ClearAlarm(encoderId, channel, faultType, true);
            }
        }

        static void ClearAlarm(string encoderId, int channel, string faultType, bool push)
        {
            foreach (Rec a in FindAlarms(encoderId, channel.ToString(), faultType).ToList())
            {
                Set("Alarm").Remove(a);
                if (push)
                {
                    a["clear_time"] = Now;
                    PushAlarm(With(a, "alarm_time", a.Get("clear_time")), "0");
                    Set("AlarmHistory").Add(a);
                    // 未确认的告警清除后仍可确认, 确认时才不再保留
                    if (a.Get("affirm_state") != "1") Set("ClearedAlarm").Add(a);
                }
            }
        }

        /// <summary>Takes the records found out of the named set (a cleared record is kept there until it is acknowledged).</summary>
        internal static List<Rec> Take(string set, IEnumerable<Rec> found)
        {
            List<Rec> taken = found.ToList();
            Set(set).RemoveAll(taken.Contains);
            return taken;
        }

        internal static IEnumerable<Rec> FindAlarms(string encoderId, string channel, string faultType, string set = "Alarm")
        {
            return Set(set).Where(a => a.Get("encoder_deviceid") == encoderId && a.Get("di_port") == channel && a.Get("alarm_flag") == faultType);
        }

        static void PushAlarm(Rec a, string action)
        {
            CmsReply m = new CmsReply("51401", false);
            m.Add("IE_ALARM", new string[] { "EncoderId", "AlarmType", "Channel", "AlarmTime", "Level", "Action" },
                a.Get("encoder_deviceid"), a.Get("alarm_flag"), a.Get("di_port"), a.Get("alarm_time"), a.Get("alarm_level"), action);
            Push(m);
        }

        /// <summary>
        /// Raises an exception (fault) of a device: kept as a current exception (55015) and pushed as 55003
        /// with Exeption_State 1.
        /// </summary>
        public static void RaiseException(string deviceId, string faultType, int level)
        {
            lock (Sync)
            {
                EnsureLoaded();
                Get("Device", deviceId);
                ClearException(deviceId, faultType, false);
                Rec e = new Rec();
                e["device_id"] = deviceId;
                e["exception_type"] = faultType;
                e["exception_level"] = level.ToString();
                e["occur_time"] = Now;
                ApplyDefaults("Exception", e);
                Set("Exception").Add(e);
                PushException(e, "1");
            }
        }

        /// <summary>Clears a device exception, keeps it in the history and pushes 55003 with Exeption_State 0.</summary>
        public static void ClearException(string deviceId, string faultType)
        {
            lock (Sync)
            {
                EnsureLoaded();
                ClearException(deviceId, faultType, true);
            }
        }

        static void ClearException(string deviceId, string faultType, bool push)
        {
            foreach (Rec e in FindExceptions(deviceId, faultType).ToList())
            {
                Set("Exception").Remove(e);
                if (push)
                {
                    e["clear_time"] = Now;
                    PushException(With(e, "occur_time", e.Get("clear_time")), "0");
                    Set("ExceptionHistory").Add(e);
                    if (e.Get("affirm_state") != "1") Set("ClearedException").Add(e);
                }
            }
        }

        internal static IEnumerable<Rec> FindExceptions(string deviceId, string faultType, string set = "Exception")
        {
            return Set(set).Where(e => e.Get("device_id") == deviceId && e.Get("exception_type") == faultType);
        }

        static void PushException(Rec e, string state)
        {
            CmsReply m = new CmsReply("55003", false);
            m.Add("State", new string[] { "Device_ID", "Level", "Exeption_Type", "Time", "Exeption_State" },
                e.Get("device_id"), e.Get("exception_level"), e.Get("exception_type"), e.Get("occur_time"), state);
            Push(m);
        }

        /// <summary>
        /// An annunciator reports (action 1) or clears (action 0) an event of the given type: kept as a current
        /// annunciation (52421) while raised, and pushed as 52401.
        /// </summary>
        public static void RaiseAnnunciation(string deviceId, string eventType, int action)
        {
            lock (Sync)
            {
                EnsureLoaded();
                Get("Device", deviceId);
                // An annunciation is known by device, type and time: a clear carries the time it was raised at.
                Rec a = Set("Annunciate").FirstOrDefault(r => r.Get("device_id") == deviceId && r.Get("annunciate_type") == eventType);
                if (a != null)
                {
                    Set("Annunciate").Remove(a);
                }
                if (a == null || action == 1)
                {
                    a = new Rec();
                    a["device_id"] = deviceId;
                    a["annunciate_type"] = eventType;
                    a["annunciate_time"] = Now;
                }
                if (action == 1)
                {
                    ApplyDefaults("Annunciate", a);
                    Set("Annunciate").Add(a);
                }
                CmsReply m = new CmsReply("52401", false);
                m.Add("IE_ANNUNCIATOR_REPORT", new string[] { "DevId", "EnventType", "AlarmTime", "Action" },
                    deviceId, eventType, a.Get("annunciate_time"), action.ToString());
                Push(m);
            }
        }

        /// <summary>
        /// Takes a device off line or brings it back: its state field changes (what the device tree query
        /// reports) and the disconnect fault the data file names is raised or cleared.
        /// </summary>
        public static void SetDeviceOnline(string deviceId, bool online)
        {
            lock (Sync)
            {
                EnsureLoaded();
                Rec d = Get("Device", deviceId);
                string[] state;
                if (StateFields.TryGetValue(d.Get("device_kind"), out state))
                {
                    d[state[0]] = online ? state[1] : state[2];
                }
                if (online)
                {
                    ClearException(deviceId, Config("disconnect_fault"));
                }
                else
                {
                    int level;
                    int.TryParse(Config("disconnect_level"), out level);
                    RaiseException(deviceId, Config("disconnect_fault"), level);
                }
            }
        }

        /// <summary>device_kind → the field holding its connection state, its on-line value, its off-line value.</summary>
        internal static readonly Dictionary<string, string[]> StateFields = new Dictionary<string, string[]>
        {
            { "1", new string[] { "login_state", "1", "0" } },
            { "2", new string[] { "encoder_state", "1", "2" } },
        };

        /// <summary>Forces the logged-in user out: pushes 50147 and ends the session.</summary>
        public static void ForceLogout()
        {
            lock (Sync)
            {
                if (m_Session == null)
                {
                    return;
                }
                CmsReply m = new CmsReply("50147", false);
                m.Add("parameters", new string[] { "user_id", "user_name" }, m_Session.Get("user_id"), m_Session.Get("user_name"));
                Push(m);
                m_Session = null;
            }
        }
        #endregion
    }
}
