/*
 * Wraps numbered request/response protocols to the gateway proxy in static methods. Each method
 * builds a ProtocolBuilder packet with one named node and adds the request values as attributes.
 * It sends the serialized packet through DataService.Proxy, or through the proxy for a route, and
 * maps rows of a named result table into entity objects: regions, manufacturers, alarms, offices,
 * users, platform devices, encoders and enterprises. Several methods read or write shared state on
 * ModuleManager.Instance, such as the current user's ID and LoginTime, the loaded Offices,
 * CenterServer and RootOffice. The enterprise query ends by calling the enterprise-admin query,
 * which hangs admins on offices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module.Entity;
using System.Data;
using TORTAVIA.NetView.Module.Collection;
using System.Windows;
using static TORTAVIA.NetView.Module.Entity.EncoderDevice;
using System.Drawing;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 
    /// <para>文件名:Protocols_4_Base.cs</para>
    /// <para>功能:基础数据协议访问GateWay Proxy基础类</para>
    ///   初始化基础数据
    /// </summary>
    internal static class Protocols
    {
        /// <summary>
        /// 获得错误代码的错误信息（从system_message.xml中读出）。
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string V00003_ERROR_MESSAGE(int id)
        {
            // Passes the error code straight to CommonModuleDLL.FormatMsg and returns its text
            // unchanged; no lookup or caching happens in this class.
            return TORTAVIA.NetView.Agency.CommonModuleDLL.FormatMsg(id);
        }

        /// <summary>
        /// 获得行政区划省本部分。
        /// </summary>
        /// <returns></returns>
        public static IList<Province> P50323_IE_D_REGION_QUERY()
        {
            ProtocolBuilder packet = new ProtocolBuilder("50323");
            ProtocolNode layer = packet.CreateNode("IE_D_REGION_QUERY");
            // An empty province_id is sent here. The overload below sends a real province ID
            // through the same protocol 50323 and reads the same IE_D_REGION_QUERY_RES table.
            layer.AddAttribute("province_id", "");

            DataSet ds = DataService.Proxy.ProcessToDataSet(packet.GetXML());
            IList<Province> provinces = new List<Province>();
            // When no DataSet comes back, the caller gets an empty list rather than an exception.
            if (ds != null)
            { //判断是否加载到保存局站数据 
                DataTable dt = ds.Tables["IE_D_REGION_QUERY_RES"];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Province p = new Province();
                    // Only region_id and region_name are read from each row. ToString turns a
                    // DBNull cell into an empty string instead of throwing.
                    p.ID = dt.Rows[i]["region_id"].ToString();
                    p.Name = dt.Rows[i]["region_name"].ToString();
                    provinces.Add(p);
                }
            }//if
            return provinces;
        }//func P50323_IE_D_REGION_QUERY

        /// <summary>
        /// 获得省本省下的所有城市
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        /// 
        public static IList<City> P50323_IE_D_REGION_QUERY(Province p)
        {
            IList<City> citys = new List<City>();

            ProtocolBuilder packet = new ProtocolBuilder("50323");
            ProtocolNode layer = packet.CreateNode("IE_D_REGION_QUERY");
            // The province's ID is the only filter, so p must be non-null.
            layer.AddAttribute("province_id", p.ID);

            DataSet ds = DataService.Proxy.ProcessToDataSet(packet.GetXML());
            if (ds != null)
            { //判断是否加载到保存局站数据 
                DataTable dt = ds.Tables["IE_D_REGION_QUERY_RES"];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    City c = new City();
                    c.ID = dt.Rows[i]["region_id"].ToString();
                    c.Name = dt.Rows[i]["region_name"].ToString();
                    // Each city keeps a reference back to the province passed in, so the caller
                    // can go from a city to its province without another request.
                    c.Province = p;
                    citys.Add(c);
                }
            }//if

            return citys;
        }//func P50323_IE_D_REGION_QUERY

        //获取厂家列表信息
        /// <summary>
        /// 获取厂家列表数据， 常规  和 解码器为同一数据数据，主要是为了兼容解码器
        /// </summary>
        /// <returns></returns>
        public static IList<Manufacture> P50337_D_MANUFACTURE_QUERY()
        {
            // The parameterless form fixes device_kind to 2, which is the only kind for which the
            // type rows below are parsed into EncoderIncludedTypes.
            return P50337_D_MANUFACTURE_QUERY(2);
        }

        public static IList<Manufacture> P50337_D_MANUFACTURE_QUERY(int deviceKind)
        {
            IList<Manufacture> ms = new List<Manufacture>();
            ProtocolBuilder packet = new ProtocolBuilder("50337");
            ProtocolNode layer = packet.CreateNode("D_MANUFACTURE_QUERY");
            layer.AddAttribute("device_kind", deviceKind);

            DataSet ds = DataService.Proxy.ProcessToDataSet(packet.ToString());
            if (ds != null)
            { //判断是否加载到保存局站数据 
                DataTable dt = ds.Tables["IE_D_MANUFACTURE_QUERY_RES"];

                // Rows are merged by manufacture_id. The first row with an ID creates the
                // Manufacture, and later rows with that ID reuse it, so their types collect on one
                // object. Example: rows (m1,t1), (m1,t2), (m2,t3) give two manufacturers, with m1
                // holding up to two types.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    bool found = false;//是否找到厂家
                    Manufacture m = null;
                    // Linear search over the manufacturers built so far; the returned list keeps
                    // first-seen order.
                    foreach (Manufacture x in ms)
                    {
                        if (x.ID == dt.Rows[i]["manufacture_id"].ToString())
                        {
                            m = x;
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        m = new Manufacture();
                        m.ID = dt.Rows[i]["manufacture_id"].ToString();
                        m.Name = dt.Rows[i]["manufacture_name"].ToString();

                       
                        ms.Add(m);
                      
                    }//if
                    
                    // Type rows are parsed only when the result has a typeid column and deviceKind
                    // is 2. Otherwise the else branch assigns EncoderDeviceType.EncoderDeviceTypes
                    // to the manufacturer's EncoderIncludedTypes again on every row.
                    if (dt.Columns.Contains("typeid")&&deviceKind == 2)
                    { //兼容解码器
                        EncoderDeviceType type = new EncoderDeviceType();
                        type.Name = dt.Rows[i]["type_name"].ToString();
                        type.ID = dt.Rows[i]["typeid"].ToString();
                        type.ManufactureID = m.ID;
                        //判断type是否是已标准型号
                        EncoderDeviceType tmp = EncoderDeviceType.EncoderDeviceTypes[dt.Rows[i]["typeid"].ToString()];
                        // tmp is the entry with this typeid in
                        // EncoderDeviceType.EncoderDeviceTypes, or null if there is none. Its Url
                        // is copied onto the new type only when tmp also belongs to the same
                        // manufacture_id.
                        if (tmp != null && tmp.ManufactureID == dt.Rows[i]["manufacture_id"].ToString())
                        {//是已知型号，则使用已知的URL，否则使用新返回值
                            type.Url = tmp.Url;
                        }

                        // These three typeids are added as the newly built type object. Any other
                        // typeid is added only when it is found in
                        // EncoderDeviceType.EncoderDeviceTypes, and then that stored object is
                        // added instead of the new one. Typeids found in neither place are not
                        // added.
                        if (dt.Rows[i]["typeid"].ToString() == "8476"
                            || dt.Rows[i]["typeid"].ToString() == "8449"
                            || dt.Rows[i]["typeid"].ToString() == "8195")
                        {//兼容8476 和 8449和8195
                            m.EncoderIncludedTypes.Add(type);
                        }
                        else if (tmp != null)
                        {
                            m.EncoderIncludedTypes.Add(tmp);
                        }

                    }//if
                    else
                    {

                        m.EncoderIncludedTypes =  EncoderDeviceType.EncoderDeviceTypes ;
                        
                    }
                }//for
            }//if
            return ms;

        }

        //使用初始化管理器批量获取，不用下面方法
        /// <summary>
        /// 获得当前异常。 需要和Retrivy同步，避免资源占用。
        /// </summary>
        /// <param name="route">路由</param>
        /// <returns></returns>
        public static IList<Alarm> P55015_IE_CURRENT_EXCEPTION_QUERY(Route route)
        {
            // Asks for the current exceptions of the logged-in user, through the proxy for the
            // route's RoutePath, and turns the rows into Alarm objects tied to devices already
            // loaded in ModuleManager.Instance.Offices.
            ProtocolBuilder packet = new ProtocolBuilder("55015");

            ProtocolNode layer = packet.CreateNode("IE_CURRENT_EXCEPTION_QUERY");
            layer.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);

            DataSet ds = DataService.GetProxy(route.RoutePath).ProcessToDataSet(packet.GetXML());
            IList<Alarm> alarms = new List<Alarm>();
            if (ds != null)
            { //判断是否加载到查询数据 
                DataTable dt = ds.Tables["IE_EXCEPTION"];
                foreach(DataRow dr in dt.Rows)
                {
                    Alarm a = new Alarm();
                    //级别
                    try
                    {
                        // A missing or unparsable exception_level is swallowed, and the alarm
                        // keeps its default Level.
                        a.Level = (AlarmLevel)Convert.ToInt32(dr["exception_level"].ToString());
                    }
                    catch { }

                    // The raw device_id is combined with the route by RouteService.IDWithRoute,
                    // the same way office IDs are built in the office tree query. The first office
                    // whose Items holds a matching Device supplies it.
                    string deviceid = RouteService.IDWithRoute(dr["device_id"].ToString(), route);
                    foreach (Office o in ModuleManager.Instance.Offices)
                    {
                        Device d = o.Items.SingleOf<Device>(deviceid);
                        if (d != null)
                        {
                            a.Device = d;
                            break;
                        }
                    }

                    // Rows whose device is not loaded are dropped without a log entry. Only rows
                    // with a device go on to parse occur_time and the later columns.
                    if (a.Device!=null)
                    {
                        a.DateTime = Convert.ToDateTime((dr["occur_time"]).ToString());

                        string faultId = dr["exception_type"].ToString();
                        //异常类型
                        foreach (FaultType ft in Alarm.Faults)
                        {
                            if (ft.ID == faultId)
                            {
                                a.Fault = ft;
                                break;
                            }
                        }
                        // A fault ID not found in Alarm.Faults skips the row with a warning. The
                        // skip comes before the disconnect detail and affirmation columns are
                        // read.
                        if (a.Fault == null)
                        {
                            LoggingService.Warn("没有找到对应的异常类型,ID=" + faultId+",设备ID="+a.Device.ID);
                            continue;
                        }

                        a.State.Cleaned = false;

                        //断断连接子报警类型
                        if (dt.Columns.Contains("detail_type"))
                        {
                            // detail_type is optional in the response. When the column is absent,
                            // every alarm gets NO_DETAIL_INFO.
                            a.SubAlarmDetail = (AlarmDisconnectDetail)Convert.ToInt32(dr["detail_type"].ToString());
                        }
                        else
                        {
                            a.SubAlarmDetail = AlarmDisconnectDetail.NO_DETAIL_INFO;
                        }


                        // Only the trimmed text "1" marks the alarm as affirmed, and then
                        // confirm_user, user_name and confirm_time are read. Any other value,
                        // including empty, sets Role.UnKnownUser and Affirmed false.
                        if (dr["affirm_state"].ToString().Trim() == "1")
                        {
                            Role ru = new Role();
                            ru.ID = dr["confirm_user"].ToString();
                            ru.Name = dr["user_name"].ToString().Trim();
                            a.AffirmedUser = ru;
                            a.State.Affirmed = true;
                            a.AffirmedDateTime = Convert.ToDateTime((dr["confirm_time"]).ToString());
                        }//if
                        else
                        {
                            a.AffirmedUser = Role.UnKnownUser;
                            a.State.Affirmed = false;
                        }//if

                        alarms.Add(a);
                    }//have device
                }//for each
                
            }//if

            return alarms;
        }//func IE_CURRENT_EXCEPTION_QUERY

        #region Bugzilla #112689【中心服务器】对中心管理平台为网络管理服务端情况进行的特殊实现
        /// <summary>
        /// 查询是否是对接了CMS
        /// </summary>
        /// <returns></returns>
        public static string P50311_IE_GET_CMSID()
        {
            // Sends protocol 50311 with an empty node. The caller gets ServiceID from the first
            // result row, or an empty string when no DataSet comes back.
            ProtocolBuilder builder = new ProtocolBuilder("50311");
            ProtocolNode layer = builder.CreateNode("IE_GET_CMSID");
            string serviceid = "";
            DataSet ds = DataService.Proxy.ProcessToDataSet(builder.GetXML());
            if (ds!=null)
            {
                serviceid = ds.Tables["IE_GET_CMSID_RES"].Rows[0]["ServiceID"].ToString();
            }


            return serviceid;
        }
        #endregion

        #region P50301   载入局站树

        /// <summary>
        /// 载入局站树
        /// </summary>
        /// <returns></returns>
        public static IList<Office> P50301_IE_OFFICETREE_QUERY(Route route,Office delayOffice,bool isDelayLoad)
        {
            ProtocolBuilder packet = new ProtocolBuilder(50301);
            ProtocolNode layer = packet.CreateNode("IE_OFFICETREE_QUERY");

            // An empty route LoginID means the current module user's ID is sent; otherwise the
            // route's own login ID is used.
            if (route.LoginID == "")
            {
                layer.AddAttribute("LOGINUSERID", ModuleManager.Instance.Context.User.ID);
            }
            else
            {
                layer.AddAttribute("LOGINUSERID", route.LoginID);//平台用户ID
            }

            // Delay-load attributes are added only when isDelayLoad is set. A null delayOffice
            // sends office_id "-1" with the user's LoginTime as start_time. A given office sends
            // its own ID with its DelayLoadTime.
            if (isDelayLoad)
            {//是否是延迟加载
                layer.AddAttribute("start_time", delayOffice == null ? ModuleManager.Instance.Context.User.LoginTime : delayOffice.DelayLoadTime);
                layer.AddAttribute("office_id", delayOffice == null ? "-1" : delayOffice.ID);
            }
            // Goes through the proxy for this route's RoutePath, not the default DataService.Proxy
            // used by most other methods here.
            DataSet ds = DataService.GetProxy(route.RoutePath).ProcessToDataSet(packet.ToString());
            if (ds !=null)
            { //判断是否加载到保存局站数据 
                DataTable dt = ds.Tables["IE_OFFICETREE_QUERY_RES"];
                IList<Office> offices = new List<Office>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Office o = new Office();
                    DataRow dr = dt.Rows[i];
                    // Office IDs are made route-qualified. An office already in
                    // ModuleManager.Instance.Offices is skipped entirely, so the list returned by
                    // a repeated call only contains offices not yet loaded.
                    o.ID = RouteService.IDWithRoute(dr["OfficeID"].ToString(), route);
                    if (ModuleManager.Instance.Offices[o.ID] == null)
                    {
                        o.Name = dr["OfficeName"].ToString();
                        // A missing or non-numeric X or Y leaves the default Location and only
                        // logs a warning; the office is still added.
                        try
                        {
                            o.Location = new Point(
                                    Convert.ToInt32(dr["X"].ToString()),
                                Convert.ToInt32(dr["Y"].ToString()));
                        }
                        catch 
                        {
                            LoggingService.Warn("读取局站坐标失败......");
                        }
                        o.ParentOfficeID = RouteService.IDWithRoute(dr["UpOfficeID"].ToString(), route);
                        o.IncludedRoute = route;
                        // starttime is kept as the start point for the next delay-load call. For a
                        // root-level delay load it is also written to the user's LoginTime, which
                        // the next call with a null delayOffice sends as start_time.
                        if (dt.Columns.Contains("starttime"))
                        {
                            if (isDelayLoad && delayOffice == null)
                            {//是否是延迟加载,是否是根目录
                                ModuleManager.Instance.Context.User.LoginTime = dr["starttime"].ToString();
                            }

                            o.DelayLoadTime = dr["starttime"].ToString();
                        }
                        offices.Add(o);
                    }//if

                }//for

                return offices;

            }//if
            // Reached only when no DataSet is returned. An empty result table returns an empty
            // list instead.
            throw new TORTAVIAException("没有找到局站");
        }

        #endregion

        #region P_50319 保存局站信息

        /// <summary>
        /// 保存局站信息
        /// </summary>
        /// <param name="o"></param>
        public static string P50319_IE_D_OFFICE_SAVE(Office o)
        {
            ProtocolBuilder packet = new ProtocolBuilder("50319");
            ProtocolNode layer = packet.CreateNode("IE_D_OFFICE_SAVE");
            layer.AddAttribute("office_id", o.ID);
            layer.AddAttribute("office_name", o.Name);
            // o.ParentOffice is read without a check, so it must be set before saving. Province
            // and City below are sent only when present.
            layer.AddAttribute("upoffice_id", o.ParentOffice.ID);
            // Location X and Y go through Convert.ToInt32 before being sent as text.
            layer.AddAttribute("X", Convert.ToInt32(o.Location.X).ToString());
            layer.AddAttribute("Y", Convert.ToInt32(o.Location.Y).ToString());
            layer.AddAttribute("map", o.MapPath);
            if(o.Province!=null){
                layer.AddAttribute("province_id", o.Province.ID);
            }
            if (o.City != null)
            {
                layer.AddAttribute("city_id", o.City.ID);
            }
            DataSet ds = DataService.Proxy.ProcessToDataSet(packet.ToString());
            // An empty ID marks a new office, and the server-assigned office_id from the first
            // result row is returned. For an existing office the DataSet is not read and an empty
            // string is returned.
            if (o.ID == "")
            {
                string id = ds.Tables["IE_D_OFFICE_SAVE_RES"].Rows[0]["office_id"].ToString();
                return id;
            }
            return "";

        }

        #endregion

        #region P_50321 删除局站

        /// <summary>
        /// 删除局站
        /// </summary>
        /// <param name="o"></param>
        public static string P50321_IE_D_OFFICE_DELETE(Office o)
        {
            ProtocolBuilder packet = new ProtocolBuilder("50321");
            ProtocolNode layer = packet.CreateNode("IE_D_OFFICE_DELETE");
            layer.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
            layer.AddAttribute("office_id", o.ID);
            // The returned DataSet is not read. The method hands back the ID of the office it was
            // given.
            DataService.Proxy.ProcessToDataSet(packet.ToString());
            return o.ID;
        }//func IE_D_OFFICE_DELETE

        #endregion

        #region P_50057 取得用户列表

        /// <summary>
        /// 取得用户列表
        /// </summary>
        /// <returns></returns>
        public static IList<PlatformUser> P50057_IE_D_USER_QUERY(Office o)
        {
            IList<PlatformUser> us = new List<PlatformUser>();
           
            ProtocolBuilder builder = new ProtocolBuilder("50057");
            ProtocolNode layer = builder.CreateNode("IE_D_USER_QUERY");
            layer.AddAttribute("office_id", o.ID);
            layer.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);

            DataSet ds = DataService.Proxy.ProcessToDataSet(builder.GetXML());
            if (ds != null)
            { //判断是否加载到保存局站数据 
                DataTable dt = ds.Tables["IE_D_USER_QUERY_RES"];
                // Each row becomes one PlatformUser. Numeric columns go straight through
                // Convert.ToInt32, and user_type and user_state are cast to their enums from those
                // integers.
                foreach (DataRow dr in dt.Rows)
                {
                    PlatformUser u = new PlatformUser();
                    u.Name = dr["user_name"].ToString();
                    u.ID = dr["user_id"].ToString();
                    u.MaxOnlineCount = System.Convert.ToInt32(dr["login_count"]);
                    u.UserType = (UserType)System.Convert.ToInt32(dr["user_type"]);
                    u.State = (State)System.Convert.ToInt32(dr["user_state"]);
                    u.Email = dr["email"].ToString();
                    u.Phone = dr["phone"].ToString();
                    u.VerificationType = System.Convert.ToInt32(dr["authentication_type"]);
                    u.ValidDays = System.Convert.ToInt32(dr["iValidTime"]);
                    us.Add(u);
                }//for

               
            }//if
            return us;
        }//func P50057_IE_D_USER_QUERY

        #endregion

        #region P50055_IE_D_pwd_reset 重置密码

        /// <summary>
        /// 重置密码
        /// </summary>
        /// <param name="u"></param>
        /// <returns></returns>
        public static bool P50055_IE_D_pwd_reset(PlatformUser u)
        {
            ProtocolBuilder builder = new ProtocolBuilder("50055");
            ProtocolNode layer = builder.CreateNode("IE_D_pwd_reset");
            layer.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
            layer.AddAttribute("user_id", u.ID);
            // The new password is Role.DefaultPassWord, passed through ModuleManager.Encrypt
            // before sending.
            layer.AddAttribute("pwd", ModuleManager.Encrypt(Role.DefaultPassWord));
            DataSet ds = DataService.Proxy.ProcessToDataSet(builder.GetXML());
            int errorCode = 0; ;
            // With a DataSet, the result is true only when ErrorCode is 0. Without one, a
            // TORTAVIAException is thrown carrying the initial code 0.
            if (ds != null)
            {
                errorCode = Convert.ToInt32(ds.Tables["IE_RESULT"].Rows[0]["ErrorCode"].ToString());
            }
            else
            {
                throw new TORTAVIAException(errorCode);
            }

            return errorCode == 0;
        }

        #endregion

        #region P_50051 保存用户信息

        /// <summary>
        /// 保存用户信息
        /// </summary>
        /// <param name="u"></param>
        public static string P50051_IE_D_USER_SAVE(PlatformUser u)
        {
            //用户新建保存协议

            ProtocolBuilder packet = new ProtocolBuilder("50051");
            ProtocolNode layer = packet.CreateNode("IE_D_USER_SAVE");
            layer.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
            layer.AddAttribute("user_id", u.ID);
            layer.AddAttribute("user_name", u.Name);
            // Only a new user, with an empty ID, sends an encrypted password. For an existing user
            // user_pwd is sent empty, so the stored password is not sent by this call.
            if (u.ID=="")
            {
                layer.AddAttribute("user_pwd", ModuleManager.Encrypt(u.Password));
            }
            else
            {//不能编辑密码
                layer.AddAttribute("user_pwd", "");
            }
            
            // UserType and State are sent as the decimal text of their integer values.
            layer.AddAttribute("user_type", Convert.ToString(Convert.ToInt32((u.UserType))));
            layer.AddAttribute("user_state", Convert.ToString(Convert.ToInt32(u.State)));
            layer.AddAttribute("email", u.Email);
            layer.AddAttribute("phone", u.Phone);
            layer.AddAttribute("authentication_type", "1");//1仅本地认证
            layer.AddAttribute("aaa_user_name", "");//废弃
            layer.AddAttribute("office_id", u.ParentOffice.ID);
            layer.AddAttribute("login_count", u.MaxOnlineCount);

            // authen_type carries the user's VerificationType, separate from the fixed
            // authentication_type above.
            layer.AddAttribute("authen_type", u.VerificationType);
            layer.AddAttribute("iValidTime", u.ValidDays);

            DataSet ds = DataService.Proxy.ProcessToDataSet(packet.GetXML());

            string id = "";        //检测是否返回对应ID

            // When the result table is present, its user_id becomes the return value, and a new
            // user gets InitCreateInfomation. Without the table, an existing user goes on with an
            // empty return value, while a user with an empty ID throws.
            if (ds.Tables["IE_D_USER_SAVE_RES"]!=null)
            {
                id = ds.Tables["IE_D_USER_SAVE_RES"].Rows[0]["user_id"].ToString();
                if (u.IsNew)
                {
                    u.InitCreateInfomation();
                }
                
            }
            else if(string.IsNullOrEmpty(u.ID))
            {
                throw new TORTAVIAException("没有取得ID号");
            }//if

            // A nonzero ErrorCode is raised as a TORTAVIAException carrying that code.
            int errorCode = Convert.ToInt32(ds.Tables["IE_RESULT"].Rows[0]["ErrorCode"].ToString());
            // This check runs after the ID has been read and InitCreateInfomation may already have
            // run, so a nonzero code still throws after those steps.
            if(errorCode!=0){
                throw new TORTAVIAException(errorCode);
            }
            return id;
        }//func IE_D_USER_SAVE

        #endregion

        #region P_50053 删除用户

        /// <summary>
        /// 删除用户
        /// </summary>
        /// <param name="u"></param>
        /// <returns></returns>
        public static void P50053_IE_D_USER_DELETE(PlatformUser u)
        {
            // Sends the target user ID with the acting user's ID. Success returns nothing; failure
            // shows only as the exception below.
            ProtocolBuilder packet = new ProtocolBuilder("50053");
            ProtocolNode layer = packet.CreateNode("IE_D_USER_DELETE");
            layer.AddAttribute("user_id", u.ID);
            layer.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
            
            DataSet ds = DataService.Proxy.ProcessToDataSet(packet.GetXML());
            // A nonzero ErrorCode is raised as a TORTAVIAException carrying that code.
            int errorCode = Convert.ToInt32(ds.Tables["IE_RESULT"].Rows[0]["ErrorCode"].ToString());
            if (errorCode != 0)
            {
                throw new TORTAVIAException(errorCode);
            }

        }//func IE_D_USER_DELETE

        #endregion

        #region P50303	平台树查询

        /// <summary>
        /// 载入工作站树
        /// </summary>
        /// <returns></returns>
        public static IList<PlatformDevice> P50303_IE_PLATFORMTREE_QUERY(Office o)
        {
            IList<PlatformDevice> cs = new List<PlatformDevice>();
            ProtocolBuilder packet = new ProtocolBuilder("50303");
            ProtocolNode layer = packet.CreateNode("IE_PLATFORMTREE_QUERY");
            layer.AddAttribute("LoginUserID", ModuleManager.Instance.Context.User.ID);
            layer.AddAttribute("OfficeID", o.ID);

            DataSet ds = DataService.Proxy.ProcessToDataSet(packet.ToString());
            if (ds != null)
            {
                DataTable dt = ds.Tables["IE_PLATFORMTREE_QUERY_RES"];
                foreach (DataRow dr in dt.Rows)
                {
                    //发送协议使用传输对象，找到原对象进行赋值
                    string center_server_id = dr["center_server_id"].ToString().Trim();
                    // A row whose trimmed center_server_id is blank or equals its own DeviceID is
                    // built as a VirtualCenterServer; other rows are plain PlatformDevice.
                    // Example: DeviceID 7 with center_server_id 7 gives VirtualCenterServer; with
                    // center_server_id 3 it gives PlatformDevice.
                    PlatformDevice platformDevice = (center_server_id == "" || center_server_id == dr["DeviceID"].ToString().Trim()) ? new VirtualCenterServer() : new PlatformDevice();

                    platformDevice.Name = dr["DeviceName"].ToString().Trim();
                    platformDevice.ID = dr["DeviceID"].ToString().Trim();
                    platformDevice.IP = dr["ServiceAddr"].ToString().Trim();
                    platformDevice.Url = dr["WebPage"].ToString().Trim();
                    // These coordinate, date and integer conversions are not wrapped in try/catch,
                    // so one malformed row makes the whole call throw and no list is returned.
                    platformDevice.Location = new Point(Convert.ToInt32(dr["X"].ToString()), Convert.ToInt32(dr["Y"].ToString()));

                    platformDevice.UseTime = Convert.ToDateTime(dr["use_time"].ToString());
                    platformDevice.UseYears = Convert.ToInt32(dr["use_years"].ToString());
                    platformDevice.PurchaseTime = Convert.ToDateTime(dr["purchase_time"].ToString());
                    platformDevice.InstallSite = dr["install_site"].ToString();
                    platformDevice.PrincipalEmail = dr["principal_email"].ToString();
                    platformDevice.PrincipalPhone = dr["principal_tel"].ToString();
                    platformDevice.Principal = dr["device_principal"].ToString();

                    string mid = dr["manufacture_id"].ToString().Trim();
                    
                    // The manufacturer is looked up in Manufacture.Manufactures by trimmed
                    // manufacture_id.
                    platformDevice.Manufacture = Manufacture.Manufactures[mid];
                    platformDevice.DeviceType = (DeviceType)Convert.ToInt32(dr["device_type"].ToString());
                    platformDevice.ConnectMode = (ConnectMode)Convert.ToInt32(dr["connect_mode"].ToString());
                 
                    platformDevice.DeviceModel = dr["device_model"].ToString();
             

                    platformDevice.DeviceUseState = (DeviceState)Convert.ToInt32(dr["device_use_state"].ToString());

                    if (center_server_id == "" || center_server_id == platformDevice.ID)
                    {
                        // Only the first center-server row seen while CenterServer is null is
                        // stored on ModuleManager.Instance. Once set, it is not replaced by later
                        // rows or later calls.
                        if (ModuleManager.Instance.CenterServer == null)
                        {
                            ModuleManager.Instance.CenterServer = platformDevice as VirtualCenterServer;
                        }
                    }//设置中心服务器==============


                    cs.Add(platformDevice);
                }//for
            }//if
            return cs;
        }//func P50303_IE_PLATFORMTREE_QUERY

        #endregion

        #region P50305	载入解码器

        /// <summary>
        /// 载入解码器
        /// </summary>
        /// <returns></returns>
        public static IList<EncoderDevice> P50305_IE_ENCODERTREE_QUERY(Office o)
        {
            // Only DeviceID, DeviceName and X/Y are read for each encoder row; other columns are
            // ignored.
            IList<EncoderDevice> cs = new List<EncoderDevice>();
            ProtocolBuilder packet = new ProtocolBuilder("50305");
            ProtocolNode layer = packet.CreateNode("IE_ENCODERTREE_QUERY");
            layer.AddAttribute("LoginUserID", ModuleManager.Instance.Context.User.ID);
            layer.AddAttribute("OfficeID", o.ID);


            DataSet ds = DataService.Proxy.ProcessToDataSet(packet.ToString());
            if (ds != null)
            { //判断是否加载到保存局站数据 
                DataTable dt = ds.Tables["IE_ENCODERTREE_QUERY_RES"];
                foreach (DataRow dr in dt.Rows)
                {
                    //发送协议使用传输对象，找到原对象进行赋值
                    EncoderDevice encoderDevice = new EncoderDevice();

                    encoderDevice.ID= dr["DeviceID"].ToString().Trim();
                    encoderDevice.Name = dr["DeviceName"].ToString().Trim();
                    encoderDevice.Location = new Point(
                        Convert.ToInt32(dr["X"].ToString()),
                        Convert.ToInt32(dr["Y"].ToString()));
                    cs.Add(encoderDevice);

                }//for
            }//if
            return cs;
        }//func IE_ENCODERTREE_QUERY

        #endregion

        #region P50339	设备详细信息查询

        /// <summary>
        /// 设备详细信息查询
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static DataSet P50339_IE_D_DEVICE_QUERY(Device d)
        {
            ProtocolBuilder packet = new ProtocolBuilder("50339");
            ProtocolNode layer = packet.CreateNode("IE_D_DEVICE_QUERY");
            // The device's DeviceKind is sent as kind together with its ID and the current user.
            // The whole DataSet is returned, so callers read the single result row themselves.
            layer.AddAttribute("kind", d.DeviceKind);
            layer.AddAttribute("device_id", d.ID);
            layer.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);

            DataSet ds = DataService.Proxy.ProcessToDataSet(packet.ToString());

            // Exactly one result row is required. None or several rows throw
            // TORTAVIA50339Exception.
            if (ds == null ||
                ds.Tables["IE_D_DEVICE_QUERY_RES"] == null ||
                ds.Tables["IE_D_DEVICE_QUERY_RES"].Rows.Count != 1)
            {
                throw new TORTAVIA50339Exception("没能取的[:" + d.ID + "]的信息！");
            }
            return ds;
        }

        #endregion

        #region P50065_IE_D_ENTERPRISE_QUERY 取得企业列表

        /// <summary>
        /// 获得企业列表
        /// </summary>
        /// <returns></returns>
        internal static IList<Enterprise> P50065_IE_D_ENTERPRISE_QUERY()
        {
            LoggingService.Info("正在载入大客户");
            IList<Enterprise> enters = new List<Enterprise>();
            ProtocolBuilder builder = new ProtocolBuilder("50065");
            ProtocolNode layer = builder.CreateNode("IE_D_ENTERPRISE_QUERY");
            layer.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);

            DataSet ds = DataService.Proxy.ProcessToDataSet(builder.ToString());
            if (ds != null)
            { //判断是否加载到保存局站数据 
                DataTable dt = ds.Tables["IE_D_NETERPRISE_QUERY_RES"];

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Enterprise e = new Enterprise();
                    DataRow dr = dt.Rows[i];

                    // The office is looked up by trimmed office_id, and MoveToOffice is called
                    // even when that lookup gives null. Only an enterprise that ends up with a
                    // ParentOffice has its fields filled and is added to that office's Items.
                    Office o = ModuleManager.Instance.Offices[dr["office_id"].ToString().Trim()];
                    e.MoveToOffice(o);
                    if (e.ParentOffice != null)
                    {
                        e.ID = dr["enterprise_id"].ToString();
                        if (dt.Columns["creator_id"] != null)
                        {
                            e.m_CreatorID = dr["creator_id"].ToString();
                        }
                        // creator_id and create_time are optional columns. A blank create_time
                        // leaves CreateTime unset instead of failing to parse.
                        if (dt.Columns["create_time"] != null && dr["create_time"].ToString().Trim() != "")
                        {
                            System.Nullable<System.DateTime> t = Convert.ToDateTime((dr["create_time"]).ToString());
                            e.CreateTime = t;
                        }
                        e.Name = dr["enterprise_name"].ToString();
                        e.MaxCustomNum = Convert.ToInt32(dr["max_user_number"]);
                        e.MaxLoginNum = Convert.ToInt32(dr["max_user_login"]);
                        e.Prefix = dr["prefix"].ToString();
                        e.Principal = dr["principal"].ToString();
                        e.Phone = dr["Phone"].ToString();
                        e.Remark = dr["Remark"].ToString();

                        e.ParentOffice.Items.Add(e);
                    }
                    // Every row is added to the returned list, including enterprises without a
                    // parent office, which keep their default field values.
                    enters.Add(e);
                }//for

                // Admins are loaded only after all enterprises have been placed on their offices,
                // and only when a DataSet was returned.
                P50075_IE_D_ENTERPRISE_ADMIN_QUERY();
            }//if
            return enters;
        }//func IE_D_ENTERPRISE_QUERY

        #endregion

        #region P50075_IE_D_ENTERPRISE_ADMIN_QUERY 获得管理员列表

        /// <summary>
        /// 获得管理员列表
        /// </summary>
        internal static void P50075_IE_D_ENTERPRISE_ADMIN_QUERY()
        {
            ProtocolBuilder builder = new ProtocolBuilder(50075);
            ProtocolNode layer = builder.CreateNode("IE_D_ENTERPRISE_ADMIN_QUERY");
            layer.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);

            // user_name and enterprise_name are sent empty.
            layer.AddAttribute("user_name", "");
            layer.AddAttribute("enterprise_name", "");

            DataSet ds = DataService.Proxy.ProcessToDataSet(builder.GetXML());
            if (ds != null)
            {
                DataTable dt = ds.Tables["IE_D_ENTERPRISE_ADMIN_QUERY_RES"];
                if (dt != null)
                {
                    // The enterprise collection is fetched once before the loop and then looked up
                    // by enterprise_id for each row.
                    IDNameCollection<Enterprise> enterprises = ModuleManager.Instance.GetAllItems<Enterprise>();

                    foreach (DataRow dr in dt.Rows)
                    {
                        EnterpriseAdmin admin = new EnterpriseAdmin();

                        if (dt.Columns["creator_id"] != null)
                        {
                            admin.m_CreatorID = dr["creator_id"].ToString();
                        }
                        if (dt.Columns["create_time"] != null && dr["create_time"].ToString().Trim() != "")
                        {
                            System.Nullable<System.DateTime> t = Convert.ToDateTime((dr["create_time"]).ToString());
                            admin.CreateTime = t;
                        }

                        admin.ID = dr["user_id"].ToString();
                        admin.Name = dr["user_name"].ToString();
                        admin.Email = dr["email"].ToString();
                        admin.Phone = dr["phone"].ToString();
                        admin.AuthenticationType = (AuthenticationType)Convert.ToInt32(dr["authentication_type"]); ;
                        admin.State = (State)Convert.ToInt32(dr["user_state"]);
                        admin.AAAUserName = dr["aaa_user_name"].ToString();
                        admin.MaxLoginCount = Convert.ToInt32(dr["login_count"]);
                        admin.LoginType = (LoginType)Convert.ToInt32(dr["login_client_type"]);

                        // authen_type and iValidTime are optional columns; when absent,
                        // VerificationType and ValidDays keep their defaults.
                        if (dt.Columns["authen_type"] != null)
                        {
                            admin.VerificationType = Convert.ToInt32(dr["authen_type"]);
                        }
                        if (dt.Columns["iValidTime"] != null)
                        {
                            admin.ValidDays = Convert.ToInt32(dr["iValidTime"]);
                        }


                        Enterprise e = enterprises[dr["enterprise_id"].ToString()];

                        // When no enterprise matches, the admin is built and then dropped. When
                        // one matches, the two are linked both ways, and the admin is added to the
                        // enterprise's office Items.
                        if (e != null)
                        {
                            e.EnterpriseAdmin = admin;
                            admin.Enterprise = e;
                            e.ParentOffice.Items.Add(admin);
                        }//if

                    }//for
                }//if
            }//if

        }
        #endregion


        #region P_55805_COMMON_DB_QUERY 获得状态数据库查询
        internal static string P_55805_COMMON_DB_QUERY()
        {
            // The current proxy timeout is saved so the finally block can restore it after the
            // temporary value of 15, even when the request throws.
            int tmpTimeout = DataService.Proxy.TimeOut;
            ProtocolBuilder builder = new ProtocolBuilder(55805);
            ProtocolNode layer = builder.CreateNode("parameters");
            layer.AddAttribute("sub_type", "get_all_upoffice");
            layer.AddAttribute("office_id", ModuleManager.Instance.RootOffice.ID);

            DataService.Proxy.TimeOut = 15;//改为15秒。
            
            try
            {
                DataSet ds = DataService.Proxy.ProcessToDataSet(builder.GetXML());
                if (ds != null)
                {
                    // Starts at the root office's row and walks upoffice_id links upward,
                    // prepending each ancestor's name and a backslash. Example: root R under B
                    // under A gives "A\B\"; the root's own name is not included, and a root with
                    // no parent gives "".
                    DataRow dr = GetRowById(ModuleManager.Instance.RootOffice.ID, ds.Tables["item"]);
                    if (dr != null)
                    {
                        DataRow parentdr = GetRowById(dr["upoffice_id"].ToString(), ds.Tables["item"]);
                        string parentcaption = "";
                        while (parentdr != null)
                        {
                            parentcaption = parentdr["office_name"].ToString() + @"\" + parentcaption;
                            parentdr = GetRowById(parentdr["upoffice_id"].ToString(), ds.Tables["item"]);
                        }
                        return parentcaption;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, and the method falls through to return an empty
                // string, the same result as a missing root row.
                LoggingService.Error("Load 55805  P_55805_COMMON_DB_QUERY Error:"+ex.ToString());
            }
            finally
            {
                DataService.Proxy.TimeOut = tmpTimeout;
            }

            return "";
        }

        /// <summary>
        /// Returns the first row whose office_id text equals officeId, or null when the column is
        /// absent or nothing matches. That null is what ends the upward walk above.
        /// </summary>
        private static DataRow GetRowById(string officeId, DataTable dt)
        {
            if (dt.Columns.Contains("office_id"))
            {
                foreach (DataRow dr in dt.Rows)
                {
                    if (dr["office_id"].ToString() == officeId)
                    {
                        return dr;
                    }
                }
            }
            return null;
        }
        #endregion
    }//class
}//namespace
