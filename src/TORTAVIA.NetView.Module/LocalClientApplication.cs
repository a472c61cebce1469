/*
 * Process-wide entry point for the local database mode. It resolves the shared and per-user
 * database file paths and opens and closes connections on the LocalDBApplocation service. It
 * copies center-side offices, encoders and cameras into local rows and loads devices back at local
 * login. It also queries ONVIF devices for their RTSP stream addresses. Writes go through command
 * templates from BasicDBService that are filled with string.Format. Every text value is escaped
 * with EscapeSqlText, and any id that is not already route-qualified is first qualified with the
 * local route. Most save methods assume the caller has already opened a database connection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TORTAVIA.NetView.LocalDBService;
using System.IO;
using ICSharpCode.Core;
using System.Data;
using TORTAVIA.NetView.Module.Entity;
using Microsoft.Web.Services3.Security.Tokens;
using TORTAVIA.NetView.NLMProxy;



namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// Handler type for progress text raised once after each entity that SaveGlobal saves.
    /// </summary>
    public delegate void DownloadChangePrototype(string text);

    public class LocalClientApplication
    {
        /// <summary>
        /// Created lazily by Instance; once set it is never replaced.
        /// </summary>
        private static LocalClientApplication m_Instance = null;

        static object lockObject = new object();

        public event DownloadChangePrototype OnDownloadChange;

        public static LocalClientApplication Instance
        {
            get
            {
                // The lock makes sure that threads racing on first access all see a single
                // instance.
                lock (lockObject)
                {
                    if (m_Instance == null)
                        m_Instance = new LocalClientApplication();
                }

                return m_Instance;
            }
        }

        /// <summary>
        /// Shared database path: the same file name as UserDBFilePath, but in the application-wide
        /// data directory.
        /// </summary>
        public string CommonDBFilePath
        {
            get
            {
                string fileName = BasicDBService.FileName;

                string filePath = System.IO.Path.Combine(PropertyService.DataDirectory, fileName);

                return filePath;
            }
        }

        /// <summary>
        /// Per-user database path: the file name is the same, but it sits in the current user's
        /// data directory, so each user has a separate copy.
        /// </summary>
        public string UserDBFilePath
        {
            get
            {
                string fileName = BasicDBService.FileName;

                string filePath = System.IO.Path.Combine(ModuleManager.Instance.Context.User.PropertyService.DataDirectory, fileName);

                return filePath;
            }
        }

        public bool IsLocalDBExist()
        {
            return File.Exists(CommonDBFilePath);
        }

        public bool CheckedConnected(string filePath)
        {
            // This and the other connection helpers cast the shared LocalDBApplocation instance to
            // LocalDBService, so they require that concrete type to be installed.
            return (LocalDBApplocation.Instance as LocalDBService.LocalDBService).CheckedConnected(filePath);
        }

        public void ConnectCommonDBFile()
        {
            (LocalDBApplocation.Instance as LocalDBService.LocalDBService).Connect(CommonDBFilePath);
        }

        public void ConnectUserDBFile()
        {
            (LocalDBApplocation.Instance as LocalDBService.LocalDBService).Connect(UserDBFilePath);
        }

        public void CloseDBConnect()
        {
            // Terminate acts on the one shared service, so it ends whichever file connection was
            // opened last, common or user.
            LocalDBApplocation.Instance.Terminate();
        }

        public System.Data.DataTable ExeCommandReader(string cmdText)
        {
            return (LocalDBApplocation.Instance as LocalDBService.LocalDBService).ExeCommandReader(cmdText);
        }

        /// <summary>
        /// Raises the event only if there are subscribers; handlers run synchronously on the thread
        /// doing the save.
        /// </summary>
        void DoNotifyDownloadChange(string text)
        {
            if (OnDownloadChange != null)
            {
                OnDownloadChange(text);
            }
        }
        /// <summary>
        /// A stop request is cleared only when one of SaveGlobal's loops sees it. If no loop checks
        /// it, for example because every list is empty, it stays pending and stops the next run at
        /// its first item.
        /// </summary>
        private bool toStopCommand = false;
        public void StopDownload()
        {
            this.toStopCommand = true;
        }
        /// <summary>
        /// Copies center-side entities into the local database in three passes: offices, then
        /// encoders, then cameras. Each pass finishes before the next one begins. Entities that are
        /// already local, or that belong to another route, are skipped. This method does not open a
        /// connection itself.
        /// </summary>
        public void SaveGlobal()
        {
            IList<Office> listOffice = ModuleManager.Instance.GetAllItems<Office>();
            foreach (Office o in listOffice)
            {
                // The flag is checked before each item, so a stop takes effect between saves and
                // never in the middle of one. The flag is reset at the same point.
                if (toStopCommand)
                {
                    toStopCommand = false;
                    return;
                }

                if (o is LocalOffice) continue;

                if (o.IncludedRoute != ModuleManager.Instance.LocalRoute) continue;

                SaveOneOffice(o);

                DoNotifyDownloadChange("Office " + o.Name);
            }

            IList<EncoderDevice> listPU = ModuleManager.Instance.GetAllItems<EncoderDevice>();

            foreach (EncoderDevice pu in listPU)
            {
                if (toStopCommand)
                {
                    toStopCommand = false;
                    return;
                }
                if (pu is LocalEncoder)
                {
                    continue;
                }

                if (pu.IncludedRoute != ModuleManager.Instance.LocalRoute)
                {
                    continue;
                }

                // Refresh runs before the save so that the values written come from the freshly
                // refreshed device state.
                pu.Refresh();
                SaveOnePU(pu);

                DoNotifyDownloadChange("PU  " + pu.Name);
            }

            IList<CameraDevice> listCamera = ModuleManager.Instance.GetAllItems<CameraDevice>();
            foreach (CameraDevice camera in listCamera)
            {
                if (toStopCommand)
                {
                    toStopCommand = false;
                    return;
                }

                if (camera is LocalCamera) continue;

                if (camera.IncludedRoute != ModuleManager.Instance.LocalRoute) continue;

                camera.Refresh();
                SaveOneCamera(camera);

                DoNotifyDownloadChange("Camera  " + camera.Name);
            }
        }
        /// <summary>
        /// 不用的，改变了下载方法
        /// </summary>
        [System.Obsolete("不用的，改变了下载方法")]
        void ClearCenterDevice()
        {
            string cmdText = string.Format(BasicDBService.GetString("DeleteCenterDeviceCommand1"));
            (LocalDBApplocation.Instance as LocalDBService.LocalDBService).ExeCommandNoQuery(cmdText);
            cmdText = string.Format(BasicDBService.GetString("DeleteCenterDeviceCommand2"));
            (LocalDBApplocation.Instance as LocalDBService.LocalDBService).ExeCommandNoQuery(cmdText);
            cmdText = string.Format(BasicDBService.GetString("DeleteCenterDeviceCommand3"));
            (LocalDBApplocation.Instance as LocalDBService.LocalDBService).ExeCommandNoQuery(cmdText);
            cmdText = string.Format(BasicDBService.GetString("DeleteCenterDeviceCommand4"));
            (LocalDBApplocation.Instance as LocalDBService.LocalDBService).ExeCommandNoQuery(cmdText);

            Console.WriteLine("删除所有的中心侧设备，在本地数据库");
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted literal: it's becomes
        /// it''s. Null passes through unchanged.
        /// </summary>
        static string EscapeSqlText(string value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Returns 1 when an existing row was updated; otherwise it returns whatever
        /// ExeCommandNoQuery returns for the insert.
        /// </summary>
        int SaveOneOffice(Office o)
        {
            LocalDBRoute localRoute = LocalDBRoute.Instance;

                string parentRoute = "";
                // A top-level office keeps an empty parent route.
                if (o.ParentOffice != null)
                {
                    parentRoute = RouteService.IDWithRoute(o.ParentOffice.ID, localRoute);
                }

                string id = RouteService.IDWithRoute(o.ID, localRoute);

                if (LocalOfficeOperation.Instance.IsOfficeExist(id))
                {
                    LocalOfficeOperation.Instance.UpdateOffice(o, id);
                    return 1;
                }

                // The template takes the route id, name and parent route; the last argument is
                // always 0 for offices copied from the center.
                string commandText = string.Format(BasicDBService.GetString("AddOfficeCommandCenter"),

                    EscapeSqlText(id),
                    EscapeSqlText(o.Name),
                    EscapeSqlText(parentRoute),
                    0
                    );

                return (LocalDBApplocation.Instance as LocalDBService.LocalDBService).ExeCommandNoQuery(commandText);
        }

        /// <summary>
        /// Writes the basic device row shared by encoders and cameras. It returns true only when
        /// that row was newly inserted. The caller passes this on as toInsert, which decides
        /// whether the type-specific row is inserted or updated. The type column here holds the
        /// Manufacture ID, not the device type.
        /// </summary>
        bool SaveOneDevice(Device d)
        {
            LocalDBRoute localRoute = LocalDBRoute.Instance;

            string puType = "";
            if (d.Manufacture != null)
            {
                puType = d.Manufacture.ID;
            }

            string parentRoute = "";
            if (d.ParentOffice != null)
            {
                parentRoute = RouteService.IDWithRoute(d.ParentOffice.ID, localRoute);
            }

            string id = RouteService.IDWithRoute(d.ID, localRoute);

            // An existing device is updated in place, and false tells the caller to update its
            // detail row as well.
            if (LocalDeviceOperation.IsDeviceExist(id))
            {
                LocalDeviceOperation.UpdateDeviceBasicInfo(d, id);

                return false;
            }

            string commandText = string.Format(BasicDBService.GetString("InsertDeviceCommandCenter"),
                    EscapeSqlText(id),
                    EscapeSqlText(d.Name),
                    EscapeSqlText(d.DeviceKind.ToString()),
                    EscapeSqlText(parentRoute),
                    EscapeSqlText(puType)

                    );

            (LocalDBApplocation.Instance as LocalDBService.LocalDBService).ExeCommandNoQuery(commandText);

            return true;
        }

        /// <summary>
        /// Center-side encoders never have route-qualified IDs yet, so isIDWithRoute is false here.
        /// </summary>
        int SaveOnePU(EncoderDevice ed)
        {
            bool toInsert = SaveOneDevice(ed);

            return SaveOnePU2(ed, toInsert, false);
        }

        /// <summary>
        /// isIDWithRoute is true when ed.ID is already qualified with the route, so it is used as
        /// it stands; otherwise the local route is applied. Returns 1 for an update, or the
        /// insert's ExeCommandNoQuery result.
        /// </summary>
        public int SaveOnePU2(EncoderDevice ed, bool toInsert, bool isIDWithRoute)
        {
            LocalDBRoute localRoute = LocalDBRoute.Instance;

            string puType = "";
            if (ed.DeviceType != null)
            {
                puType = ed.DeviceType.ID;
            }

            string id = "";
            if (isIDWithRoute)
            {
                id = ed.ID;
            }
            else
            {
                id = RouteService.IDWithRoute(ed.ID, localRoute);
            }

            // The update path returns before the type mapping below runs, so that mapping only
            // affects newly inserted rows.
            if (!toInsert)
            {
                LocalEncoderOperation.Instance.UpdatePU(ed, id);
                return 1;
            }

            // For example, "8449" is stored as "8195", while "8533" is stored unchanged.
            puType = ExchangePUTypeForStore(puType);

            // Non-local encoders get the fixed service path "onvif/device_service", and
            // verification is written as "1" only for a LocalEncoder with IsVerification set;
            // every other case writes "0". ListenPort is inserted as a number, without quotes or
            // escaping.
            string commandText = string.Format(BasicDBService.GetString("InsertPUCommandCenter"),
                EscapeSqlText(id),
                EscapeSqlText(ed.IP),
                ed.ListenPort,
                EscapeSqlText(ed.User),
                EscapeSqlText(ed.PassWord),
                EscapeSqlText(puType),
                EscapeSqlText(ed is LocalEncoder ? (ed as LocalEncoder).DeviceService : "onvif/device_service"),
                ed is LocalEncoder && (ed as LocalEncoder).IsVerification?"1":"0"
                );

            return (LocalDBApplocation.Instance as LocalDBService.LocalDBService).ExeCommandNoQuery(commandText);
        }
        /// <summary>
        /// 做一下改变，在存储时把yfcnu的type为8449转成tp210
        /// 目前在读取时是当8195时进行判断的，我同样把这个判断改为了8449.
        /// </summary>
        /// <param name="typeID"></param>
        /// <returns></returns>
        string ExchangePUTypeForStore(string typeID)
        {
            if (typeID == "8449")
            {
                return "8195";
            }
            return typeID;
        }

        int SaveOneCamera(CameraDevice cd)
        {
            bool toInsert = SaveOneDevice(cd);

            return SaveOneCamera2(cd, toInsert, false);
        }

        /// <summary>
        /// Same contract as SaveOnePU2. The camera's EncoderDevice must be non-null, because its ID
        /// is qualified the same way as the camera's own ID.
        /// </summary>
        public int SaveOneCamera2(CameraDevice cd, bool toInsert, bool isIDWithRoute)
        {
            LocalDBRoute localRoute = LocalDBRoute.Instance;

            string id = "";
            string encoder = "";
            if (isIDWithRoute)
            {
                id = cd.ID;
                encoder = cd.EncoderDevice.ID;
            }
            else
            {
                id = RouteService.IDWithRoute(cd.ID, localRoute);
                encoder = RouteService.IDWithRoute(cd.EncoderDevice.ID, localRoute);
            }

            if (!toInsert)
            {
                LocalCameraOperation.Instance.UpdateCamera(cd, id, encoder);
                return 1;
            }

            // IsControl is written as 1 or 0 and ControlProtocolType as its integer value. The
            // chosen RTSP URL and profile are written only for a LocalCamera; any other camera
            // gets empty strings.
            string commandText = string.Format(BasicDBService.GetString("InsertCamereCommandCenter"),
                    EscapeSqlText(id),
                    EscapeSqlText(encoder),
                    cd.Port,
                    cd.ControlPort,
                    EscapeSqlText(Convert.ToString(cd.AddressCode)),
                    Convert.ToInt32(cd.IsControl),
                    ((int)cd.ControlProtocolType).ToString(),
                    EscapeSqlText(Convert.ToString(cd.ControlPortParam)),
                    EscapeSqlText(cd is LocalCamera ? (cd as LocalCamera).SelectedRTSPURL : ""),
                    EscapeSqlText(cd is LocalCamera ? (cd as LocalCamera).SelectedProfile : ""));

            return (LocalDBApplocation.Instance as LocalDBService.LocalDBService).ExeCommandNoQuery(commandText);
        }

        /// <summary>
        /// PU types are kept in the common file, not the per-user one, so all users share them.
        /// </summary>
        public void SavePUTypeCollection()
        {
            LocalClientApplication.Instance.ConnectCommonDBFile();

            PUTypeSaveOperation.Save();

            LocalClientApplication.Instance.CloseDBConnect();
        }

        /// <summary>
        /// The order is offices, encoders, cameras, then screen walls, so each later loader runs
        /// after the entities it may hang under have been loaded.
        /// </summary>
        public void LoadDeviceLocal(LocalDBRoute r)
        {
            LocalOfficeLoginLoader.LoadLocal(r);
            LocalEncoderLoginLoader.LoadLocal(r);
            LocalCameraLoginLoader.LoadLocal(r);
            LocalScreenWallLoader.LoadLocal(r);
        }

        public void LoadPUTypeCollection()
        {
            LocalClientApplication.Instance.ConnectCommonDBFile();

            PUTypeLoginLoader.Load();

            LocalClientApplication.Instance.CloseDBConnect();
        }

        public void LoadEntityTypes()
        {
            RegisterEntityTypeLoginLoader loader = new RegisterEntityTypeLoginLoader();

            loader.Load();
        }

        /// <summary>
        /// Interleaves center and local loading and reports fixed progress values of 15, 66, 80 and
        /// 90 percent after each step.
        /// </summary>
        public void LoadAllDeviceFromDB(LocalDBRoute r)
        {
            LocalOfficeLoginLoader.LoadCenter();
            ModuleManager.Instance.OnLoadPercent(new LoadEventArgs(15));

            LoadDeviceLocal(r);
            ModuleManager.Instance.OnLoadPercent(new LoadEventArgs(66));

            LocalEncoderLoginLoader.LoadCenter();
            ModuleManager.Instance.OnLoadPercent(new LoadEventArgs(80));

            LocalCameraLoginLoader.LoadCenter();
            ModuleManager.Instance.OnLoadPercent(new LoadEventArgs(90));

        }

        /// <summary>
        /// Full local login: all devices are loaded first, then a temporary root, alarm types and
        /// the local proxy service are set up. Only after that is 100 percent reported and a
        /// VirtualCenterServer installed as the center server.
        /// </summary>
        public void InternalLoginLocal(LocalDBRoute r)
        {
            LoadAllDeviceFromDB(r);

            LocalOfficeLoginLoader.CreateTempRoot();

            InitAlarmType();

            LocalProxyService.InitService();
            LocalProxyService.InitDeviceList(true);

            ModuleManager.Instance.OnLoadPercent(new LoadEventArgs(100));
            ModuleManager.Instance.CenterServer =new VirtualCenterServer();
        }

        public void InitAlarmType()
        {
            AlarmsFilterLoginLoader loader = new AlarmsFilterLoginLoader();
            loader.GetDefaultFaults();
        }

        /// <summary>
        /// 获得某设备RTSP的url
        /// </summary>
        /// <param name="deviceUrl"></param>
        /// <param name="username"></param>
        /// <param name="pwd"></param>
        /// <param name="IsValidate"></param>
        /// <param name="webproxy"></param>
        /// <returns></returns>
        public List<ProfileAndRTSTURL> GetProfileRtspUrl(string deviceUrl, string username, string pwd, bool IsValidate, System.Net.IWebProxy webproxy)
        {
            // Standard ONVIF sequence: device capabilities give the media service address, then
            // profiles are fetched and a UDP RTP-unicast stream URI is requested for each profile.
            // Setting Expect100Continue changes ServicePointManager for the whole process, not
            // just these bindings. One user token, added only when IsValidate is set, is attached
            // to both bindings.
            ICSharpCode.Core.LoggingService.Info("开始获取设备的RtspUrl信息....");
            List<ProfileAndRTSTURL> ReturnData = new List<ProfileAndRTSTURL>();
            devicemgmtproxy.DeviceBinding devicebinding = new devicemgmtproxy.DeviceBinding();
            mediaproxy.MediaBinding mediabind = new mediaproxy.MediaBinding();

            if (webproxy != null)
            {
                devicebinding.Proxy = webproxy;
                mediabind.Proxy = webproxy;
            }
            // declaration to using WSE 
            System.Net.ServicePointManager.Expect100Continue = false;

            UsernameToken userToken = null;

            if (IsValidate)
            {
                userToken =
                    new UsernameToken(username, pwd);
                mediabind.RequestSoapContext.Security.Tokens.Add(userToken);
                devicebinding.RequestSoapContext.Security.Tokens.Add(userToken);
            }

            try
            {
                //device address
                devicebinding.Url = deviceUrl;
                ICSharpCode.Core.LoggingService.Debug("deviceMrg.GetCapabilities()");
                //get device capability
                devicemgmtproxy.Capabilities caps = devicebinding.GetCapabilities(new devicemgmtproxy.CapabilityCategory[] { devicemgmtproxy.CapabilityCategory.Media });
                if (caps.Media != null && !string.IsNullOrEmpty(caps.Media.XAddr))
                {
                    //media address
                    mediabind.Url = caps.Media.XAddr;
                    ICSharpCode.Core.LoggingService.Debug("mediabind.GetProfiles()");
                    //get media Profiles
                    mediaproxy.Profile[] profiles = mediabind.GetProfiles();
                    //set StreamUri info  transport protocolType
                    mediaproxy.Transport transport = new mediaproxy.Transport();
                    transport.Protocol = mediaproxy.TransportProtocol.UDP;
                    mediaproxy.StreamSetup streamsetup = new mediaproxy.StreamSetup();
                    streamsetup.Stream = mediaproxy.StreamType.RTPUnicast;
                    streamsetup.Transport = transport;
                    ICSharpCode.Core.LoggingService.Debug("End mediabind.GetProfiles()");
                    //get StreamUris
                    foreach (mediaproxy.Profile pfl in profiles)
                    {
                        mediaproxy.MediaUri mediaUri = null;
                        // A failure for one profile is swallowed, so the other profiles are still
                        // tried; that profile just has no entry.
                        try
                        {
                            ICSharpCode.Core.LoggingService.Debug(" mediabind.GetStreamUri:"+pfl.Name);
                            mediaUri = mediabind.GetStreamUri(streamsetup, pfl.token);
                            ICSharpCode.Core.LoggingService.Debug("end mediabind.GetStreamUri:" + pfl.Name);
                        }
                        catch (System.Exception)
                        {
                        }
                        // Entries pair the profile token with its URI. Two profiles that report
                        // the same URI produce two entries.
                        if (mediaUri != null && !string.IsNullOrEmpty(mediaUri.Uri))
                        {
                            ProfileAndRTSTURL v = new ProfileAndRTSTURL();
                            v.Profile = pfl.token;
                            v.RTSPURL = mediaUri.Uri;
                            ReturnData.Add(v);
                        }
                    }
                    ICSharpCode.Core.LoggingService.Debug("End");
                }
            }
            catch (Exception ex)
            {
                // A failure before or during profile listing is only logged. The method still
                // returns the list, which holds whatever was collected so far and may be empty but
                // is never null.
                ICSharpCode.Core.LoggingService.Error("自动获取RtspUrl失败:" + ex.Message);
            }

            return ReturnData;
        }


        /// <summary>
        /// 获得某设备RTSP的url
        /// </summary>
        /// <param name="deviceUrl"></param>
        /// <param name="username"></param>
        /// <param name="pwd"></param>
        /// <param name="IsValidate"></param>
        /// <param name="webproxy"></param>
        /// <returns></returns>
        public List<string> GetRtspUrl(string deviceUrl, string username, string pwd, bool IsValidate, System.Net.IWebProxy webproxy)
        {
            // Same sequence as GetProfileRtspUrl, but it requests RTSP transport and returns only
            // the URI strings.
            ICSharpCode.Core.LoggingService.Info("开始获取设备的RtspUrl信息....");
            List<string> tempStringList = new List<string>();
            devicemgmtproxy.DeviceBinding devicebinding = new devicemgmtproxy.DeviceBinding();
            mediaproxy.MediaBinding mediabind = new mediaproxy.MediaBinding();

            if (webproxy != null)
            {
                devicebinding.Proxy = webproxy;
                mediabind.Proxy = webproxy;
            }
            // declaration to using WSE 
            System.Net.ServicePointManager.Expect100Continue = false;

            UsernameToken userToken = null;

            if (IsValidate)
            {
                userToken =
                    new UsernameToken(username, pwd);
                mediabind.RequestSoapContext.Security.Tokens.Add(userToken);
                devicebinding.RequestSoapContext.Security.Tokens.Add(userToken);
            }

            try
            {
                //device address
                devicebinding.Url = deviceUrl;
                //get device capability
                devicemgmtproxy.Capabilities caps = devicebinding.GetCapabilities(new devicemgmtproxy.CapabilityCategory[] { devicemgmtproxy.CapabilityCategory.Media });
                if (caps.Media != null && !string.IsNullOrEmpty(caps.Media.XAddr))
                {
                    //media address
                    mediabind.Url = caps.Media.XAddr;
                    //get media Profiles
                    mediaproxy.Profile[] profiles = mediabind.GetProfiles();
                    //set StreamUri info  transport protocolType
                    mediaproxy.Transport transport = new mediaproxy.Transport();
                    transport.Protocol = mediaproxy.TransportProtocol.RTSP;
                    mediaproxy.StreamSetup streamsetup = new mediaproxy.StreamSetup();
                    streamsetup.Stream = mediaproxy.StreamType.RTPUnicast;
                    streamsetup.Transport = transport;
                    //get StreamUris
                    foreach (mediaproxy.Profile pfl in profiles)
                    {
                        mediaproxy.MediaUri mediaUri = null;
                        try
                        {
                            mediaUri = mediabind.GetStreamUri(streamsetup, pfl.token);
                        }
                        catch (System.Exception)
                        {
                        }
                        // Duplicates are dropped: if two profiles report the same URI, only the
                        // first is kept.
                        if (mediaUri != null && !string.IsNullOrEmpty(mediaUri.Uri) && !tempStringList.Contains(mediaUri.Uri))
                        {
                            tempStringList.Add(mediaUri.Uri);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ICSharpCode.Core.LoggingService.Error("自动获取RtspUrl失败:" + ex.Message);
            }

            return tempStringList;
        }




        /// <summary>
        /// Result row of GetProfileRtspUrl; both values default to empty strings rather than null.
        /// </summary>
        public class ProfileAndRTSTURL
        {
            string m_Profile = "";
            public string Profile
            {
                get { return m_Profile; }
                set { m_Profile = value; }
            }

            string m_RTSPURL = "";
            public string RTSPURL
            {
                get { return m_RTSPURL; }
                set { m_RTSPURL = value; }
            }
        }

    }
}
