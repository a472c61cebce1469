/*
 * Builds numbered request messages, sends them through the DataService proxy and turns the DataSet
 * replies into region, manufacturer, alarm, office, user, device and enterprise objects. Each
 * method follows the same path: a ProtocolBuilder is made with the message code, one node named
 * after the message flag gets the request attributes, the serialized message goes to
 * ProcessToDataSet, and rows are read from a reply table, usually named with a _RES suffix, or
 * from IE_RESULT for error codes. Most methods depend on shared state in ModuleManager.Instance:
 * the current user's ID, the loaded Offices, CenterServer and the enterprise collection. Static
 * lookups such as Manufacture.Manufactures, EncoderDeviceTypes and Alarm.Faults are also used. The
 * alarm and enterprise queries resolve devices and offices from collections that must already be
 * loaded. A null DataSet makes most queries return an empty list, but the office tree, password
 * reset and device queries throw instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TORTAVIA.NetView.Proxy;
using System.Data;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 请求/应答的具体实现
    /// </summary>
    static class Protocols
    {
        #region Error 定义
        public static string V00003_ERROR_MESSAGE(int id)
        {
            return "从xml中读出的错误信息，程序还没有实现！";
        }
        #endregion

        #region Request

        #region 登录相关部分

        ///<summary>
        ///消息代码 : 50323
        ///消息名称 : 查询省信息
        ///消息标志 : IE_D_REGION_QUERY
        ///消息描述 : 查询省信息
        ///</summary>
        public static IList<Province> P50323_IE_D_REGION_QUERY()
        {
            // Sending an empty province_id is the only difference from the city overload below,
            // which puts a province's ID in the same attribute; both read region_id and
            // region_name rows from IE_D_REGION_QUERY_RES.
            ProtocolBuilder pb = new ProtocolBuilder("50323");

            ProtocolNode node = pb.CreateNode("IE_D_REGION_QUERY");
            node.AddAttribute("province_id", "");

            DataSet result = DataService.Proxy.ProcessToDataSet(pb.GetXML());
            IList<Province> provinces = new List<Province>();
            // A null DataSet gives an empty list, so callers cannot tell "no provinces" apart from
            // "no reply".
            if (result != null) {
                DataTable province = result.Tables["IE_D_REGION_QUERY_RES"];
                for (int index = 0; index < province.Rows.Count;index++ ) {
                    Province p = new Province();
                    // ToString on a DBNull cell gives an empty string, so a missing ID or name
                    // becomes "" rather than null.
                    p.ID = province.Rows[index]["region_id"].ToString();
                    p.Name = province.Rows[index]["region_name"].ToString();
                    provinces.Add(p);
                }
            }
            return provinces;
        }

        ///<summary>
        ///消息代码 : 50323
        ///消息名称 : 查询市信息
        ///消息标志 : IE_D_REGION_QUERY
        ///消息描述 : 查询市信息
        ///</summary>
        public static IList<City> P50323_IE_D_REGION_QUERY(Province p)
        {
            // Uses the same 50323 message as the province query, filtered by p.ID; p must not be
            // null because its ID is read before the request is sent.
            IList<City> cities = new List<City>();
            ProtocolBuilder pb = new ProtocolBuilder("50323");

            ProtocolNode nd = pb.CreateNode("IE_D_REGION_QUERY");
            nd.AddAttribute("province_id", p.ID);


            DataSet result = DataService.Proxy.ProcessToDataSet(pb.GetXML());
            if (result != null) {
                DataTable city = result.Tables["IE_D_REGION_QUERY_RES"];
                for (int index = 0; index < city.Rows.Count; index++) {
                    City c = new City();
                    c.ID = city.Rows[index]["region_id"].ToString();
                    c.Name = city.Rows[index]["region_name"].ToString();
                    // Every city points back to the province object that was passed in, so callers
                    // can walk from a city to its province without another request.
                    c.Province = p;
                    cities.Add(c);
                }
            }
            return cities;
        }
        #endregion

        #region D_MANUFACTURE_QUERY
        /// <summary>
        ///消息代码 : 50337
        ///消息名称 : 编解码设备厂商查询数据
        ///消息标志 : D_MANUFACTURE_QUERY
        ///消息描述 : 查询编解码设备厂商的数据
        /// </summary>
        public static IList<Manufacture> P50337_D_MANUFACTURE_QUERY()
        {
            // device_kind is fixed at 2 for this request; the reply can list one manufacturer
            // several times, once per supported encoder type.
            IList<Manufacture> manufactures = new List<Manufacture>();
            ProtocolBuilder pb = new ProtocolBuilder("50337");

            ProtocolNode client = pb.CreateNode("D_MANUFACTURE_QUERY");
            client.AddAttribute("device_kind", 2);
            DataSet result = DataService.Proxy.ProcessToDataSet(pb.ToString());
            if (result != null) {
                DataTable manufacture = result.Tables["IE_D_MANUFACTURE_QUERY_RES"];
                // Rows are merged into one Manufacture per manufacture_id by scanning the list
                // built so far, so the cost grows with the square of the row count. For rows
                // (A,type1), (A,type2), (B,type1), the result is two manufacturers, and A holds
                // two types.
                for (int index = 0; index < manufacture.Rows.Count; index++) {
                    bool isNew = false;
                    Manufacture newItem = null; ;
                    foreach (Manufacture item in manufactures) {
                        if (item.ID == manufacture.Rows[index]["manufacture_id"].ToString()) {
                            newItem = item;
                            // The flag is set when an entry with this ID already exists, so the
                            // block below skips creating a second one and only the type is added.
                            isNew = true;
                            break;
                        }
                    }
                    // Name is taken from the first row seen for an ID; names on later rows with
                    // the same ID are ignored.
                    if (!isNew) {
                        newItem = new Manufacture();
                        newItem.ID = manufacture.Rows[index]["manufacture_id"].ToString();
                        newItem.Name = manufacture.Rows[index]["manufacture_name"].ToString();
                        manufactures.Add(newItem);
                    }
                    // When the reply has a TypeID column, only types found in EncoderDeviceTypes
                    // are added. Without that column, the manufacturer is assigned the whole
                    // EncoderDeviceTypes collection on every row.
                    if (manufacture.Columns.Contains("TypeID")) {
                        // The null check keeps type IDs that EncoderDeviceTypes does not know out
                        // of the manufacturer's list.
                        if (EncoderDevice.EncoderDeviceType.EncoderDeviceTypes[manufacture.Rows[index]["TypeID"].ToString()] != null) {
                            newItem.EncoderIncludedTypes.Add(EncoderDevice.EncoderDeviceType.EncoderDeviceTypes[manufacture.Rows[index]["TypeID"].ToString()]);
                        }
                    } else {
                        newItem.EncoderIncludedTypes = EncoderDevice.EncoderDeviceType.EncoderDeviceTypes;
                    }
                }

            }
            return manufactures;
        }
        #endregion

        #region IE_CURRENT_EXCEPTION_QUERY
        /// <summary>
        /// 消息代码 55015 消息名称 当前异常查询请求 消息标志 IE_CURRENT_EXCEPTION_QUERY 消息描述
        /// NetView当前异常查询请求，取出状态机维护的当前所有异常信息。    
        /// 适用于NetView系统监视客户端启动后取当前异常信息。       
        /// </summary>
        /// <returns></returns>
        public static IList<Alarm> P55015_IE_CURRENT_EXCEPTION_QUERY()
        {
            // Asks for all current exceptions visible to the logged-in user; the reply rows come
            // in the IE_EXCEPTION table, not a _RES table.
            ProtocolBuilder pb = new ProtocolBuilder("55015");
            ProtocolNode client = pb.CreateNode("IE_CURRENT_EXCEPTION_QUERY");
            client.AddAttribute("user_id", TORTAVIA.NetView.Module.ModuleManager.Instance.Context.User.ID);

            DataSet result = DataService.Proxy.ProcessToDataSet(pb.GetXML());
            IList<Alarm> alarms = new List<Alarm>();
            if (result != null) {
                DataTable app_exceptions = result.Tables["IE_EXCEPTION"];
                foreach (DataRow row in app_exceptions.Rows) {
                    Alarm port = new Alarm();

                    // A level that fails to convert is swallowed, and the alarm keeps the default
                    // value of its Level.
                    try {
                        port.Level =(AlarmLevel) Convert.ToInt32(row["exception_level"].ToString());
                    } catch {

                    }
                    string deviceID = row["device_id"].ToString();
                    // The device is looked up with SingleOf in each loaded office's Items, and the
                    // first office that returns it wins. Offices must be loaded before this call,
                    // or every alarm is dropped.
                    foreach (TORTAVIA.NetView.Module.Entity.Office office in ModuleManager.Instance.Offices) {
                        Device d = office.Items.SingleOf < TORTAVIA.NetView.Module.Entity.Device>(deviceID);
                        if (d != null) {
                            port.Device = d;
                            break;
                        }
                    }
                    // An alarm whose device_id matches no loaded device is left out of the result.
                    if (port.Device == null) {//如果没有找到，就应该抛弃
                    }else{
                        // occur_time has no guard, so a value Convert.ToDateTime cannot parse
                        // throws and ends the whole query.
                        port.DateTime = Convert.ToDateTime(row["occur_time"].ToString());
                        string faultKind = row["exception_type"].ToString();
                        // exception_type is matched by string ID against Alarm.Faults. If nothing
                        // matches, the alarm is logged as a warning and not returned.
                        foreach (FaultType f in Alarm.Faults) {
                            if (f.ID == faultKind) {
                                port.Fault = f;
                                break;
                            }
                        }
                        if (port.Fault == null) {
                            LoggingService.Warn("没有找到对应的异常类型,ID=" + faultKind + ",设备ID=" + port.Device.ID);
                        } else {
                            // Every returned alarm starts as not cleaned. An affirm_state of "1"
                            // after trimming marks it confirmed and builds a Role from
                            // confirm_user and user_name. Any other value uses Role.UnKnownUser.
                            port.State.Cleaned = false;
                            if (row["affirm_state"].ToString().Trim() == "1") {
                                Role u = new Role();
                                u.ID = row["confirm_user"].ToString();
                                u.Name = row["user_name"].ToString().Trim();
                                port.AffirmedUser = u;
                                port.State.Affirmed = true;
                                // confirm_time is read only for confirmed alarms, so unconfirmed
                                // rows may leave it empty without failing.
                                port.AffirmedDateTime = Convert.ToDateTime(row["confirm_time"].ToString());
                            } else {
                                port.AffirmedUser = Role.UnKnownUser;
                                port.State.Affirmed = false;
                            }
                            alarms.Add(port);
                        }
                    }
                }
            }
            return alarms;
        }
        #endregion

        #region 局站设备信息
        #region 向中心服务器查询CMS服务器的ID
        ///<summary>
        ///消息代码 : 50311
        ///消息名称 : 获取CMS服务器的ID
        ///消息标志 : IE_GET_CMSID
        ///消息描述 : 获取CMS服务器的ID
        ///</summary>
        public static string P50311_IE_GET_CMSID()
        {
            // Only the first row's ServiceID is used; with a null DataSet the method returns an
            // empty string rather than throwing.
            ProtocolBuilder pb = new ProtocolBuilder("50311");
            ProtocolNode node = pb.CreateNode("IE_GET_CMSID");
            string cmsID = "";
            DataSet result = DataService.Proxy.ProcessToDataSet(pb.GetXML());
            if (result != null) {
                cmsID = result.Tables["IE_GET_CMSID_RES"].Rows[0]["ServiceID"].ToString();
            }
            return cmsID;

        }
        #endregion

        #region 局站树
        ///<summary>
        ///消息代码 : 50301
        ///消息名称 : 查询局站树
        ///消息标志 : IE_OFFICETREE_QUERY
        ///消息描述 : 局站树查询
        ///</summary>
        public static IList<Office> P50301_IE_OFFICETREE_QUERY(Route route)
        {
            ProtocolBuilder pb = new ProtocolBuilder(50301);
            ProtocolNode node = pb.CreateNode("IE_OFFICETREE_QUERY");
            // An empty route.LoginID falls back to the current user's ID. Otherwise the route's
            // own login ID is sent, because this request goes to the proxy for route.RoutePath
            // rather than the default proxy.
            if (route.LoginID == "") {
                node.AddAttribute("LOGINUSERID", ModuleManager.Instance.Context.User.ID);
            } else {
                node.AddAttribute("LOGINUSERID", route.LoginID);
            }
            DataSet result = DataService.GetProxy(route.RoutePath).ProcessToDataSet(pb.ToString());
            if (result != null) {
                DataTable offices = result.Tables["IE_OFFICETREE_QUERY_RES"];
                IList<Office> lists = new List<Office>();
                for (int index = 0; index < offices.Rows.Count; index++) {
                    Office destOffice = new Office();
                    DataRow sourceOffice = offices.Rows[index];
                    // The office ID and the parent ID both pass through RouteService.IDWithRoute
                    // with the same route, so a ParentOfficeID is in the same form as the IDs of
                    // offices built from this reply.
                    destOffice.ID = RouteService.IDWithRoute(sourceOffice["OfficeID"].ToString(), route);
                    destOffice.Name = sourceOffice["OfficeName"].ToString();
                    try {
                        // Bad or missing X/Y values are only logged, and Location keeps its
                        // default, so one office with broken coordinates does not stop the tree
                        // from loading.
                        destOffice.Location = new Point(Convert.ToInt32(sourceOffice["X"].ToString()),
                            Convert.ToInt32(sourceOffice["Y"].ToString()));
                    } catch {
                        LoggingService.Warn("读取局站坐标失败......");
                    }
                    destOffice.ParentOfficeID = RouteService.IDWithRoute(sourceOffice["UpOfficeID"].ToString(), route);
                    // Each office keeps the route it was loaded through.
                    destOffice.IncludedRoute = route;
                    lists.Add(destOffice);
                }
                return lists;
            } else {
                // Unlike most queries here, a null reply throws instead of returning an empty
                // list.
                throw new TORTAVIAException("没有找到局站");
            }
        }
        #region 局站相关的数据修改
        /// <summary>
        /// 
        ///消息代码 : 50319
        ///消息名称 : 保存局站数据
        ///消息标志 : IE_D_OFFICE_SAVE
        ///消息描述 : 保存局站信息

        /// </summary>
        public static string P50319_IE_D_OFFICE_SAVE(Office o)
        {
            // Saves both new and existing offices. An empty o.ID marks a new office, and
            // o.ParentOffice must be set because its ID is always sent.
            ProtocolBuilder pb = new ProtocolBuilder("50319");

            ProtocolNode node = pb.CreateNode("IE_D_OFFICE_SAVE");
            node.AddAttribute("office_id", o.ID);
            node.AddAttribute("office_name", o.Name);
            node.AddAttribute("upoffice_id", o.ParentOffice.ID);
            // Location is sent as whole-number strings for X and Y.
            node.AddAttribute("X", Convert.ToInt32(o.Location.X).ToString());
            node.AddAttribute("Y", Convert.ToInt32(o.Location.Y).ToString());
            node.AddAttribute("map", o.MapPath);

            // province_id and city_id are added only when set, so an office without a region sends
            // neither attribute.
            if (o.Province != null) {
                node.AddAttribute("province_id", o.Province.ID);
            }
            if (o.City != null) {
                node.AddAttribute("city_id", o.City.ID);
            }
            DataSet result = DataService.Proxy.ProcessToDataSet(pb.ToString());

            // For a new office, the server-assigned office_id is read from the first row of
            // IE_D_OFFICE_SAVE_RES and returned. For an existing office, the method returns "", so
            // callers treat "" as "keep the current ID".
            if (o.ID == "") {
                string id = result.Tables["IE_D_OFFICE_SAVE_RES"].Rows[0]["office_id"].ToString();
                return id;
            } else {
                return "";
            }
        }



        /// <summary>
        ///消息代码 : 50321
        ///消息名称 : 删除局站数据
        ///消息标志 : IE_D_OFFICE_DELETE
        ///消息描述 : 删除局站数据        
        /// </summary>
        public static string P50321_IE_D_OFFICE_DELETE(Office o)
        {
            // Sends the delete on behalf of the current user and returns the ID that was passed
            // in; the reply is not inspected.
            ProtocolBuilder pb = new ProtocolBuilder("50321");
            ProtocolNode node = pb.CreateNode("IE_D_OFFICE_DELETE");
            node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
            node.AddAttribute("office_id", o.ID);
            DataSet result = DataService.Proxy.ProcessToDataSet(pb.ToString());
            return o.ID;
        }
        #endregion
        #endregion

        #region 查询操作员信息

        ///<summary>
        ///消息代码 : 50057
        ///消息名称 : 平台操作员查询
        ///消息标志 : IE_D_USER_QUERY
        ///消息描述 : 平台操作类型信息查询
        ///</summary>
        public static IList<PlatformUser> P50057_IE_D_USER_QUERY(Office o)
        {
            // Lists the operators of one office as seen by the current user; a null reply yields
            // an empty list.
            IList<PlatformUser> ul = new List<PlatformUser>();
            ProtocolBuilder pb = new ProtocolBuilder("50057");

            ProtocolNode node = pb.CreateNode("IE_D_USER_QUERY");
            node.AddAttribute("office_id", o.ID);
            node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
            DataSet result = DataService.Proxy.ProcessToDataSet(pb.GetXML());
            if (result != null) {
                DataTable user = result.Tables["IE_D_USER_QUERY_RES"];
                foreach (DataRow row in user.Rows) {
                    PlatformUser pu = new PlatformUser();
                    pu.Name = row["user_name"].ToString();
                    pu.ID = row["user_id"].ToString();

                    // These integer fields are converted straight from the cells, so each must be
                    // present and numeric in every row. The enum casts accept any integer,
                    // including values the enums do not name.
                    pu.MaxOnlineCount = Convert.ToInt32(row["login_count"]);
                    pu.UserType = (UserType)Convert.ToInt32(row["user_type"]);
                    pu.State = (State)Convert.ToInt32(row["user_state"]);
                    pu.Email = row["email"].ToString();
                    pu.Phone = row["phone"].ToString();
                    pu.VerificationType = Convert.ToInt32(row["authentication_type"]);
                    pu.ValidDays = Convert.ToInt32(row["iValidTime"]);
                    ul.Add(pu);
                }
            }
            return ul;
        }

        /// <summary>
        ///消息代码 : 50055
        ///消息名称 : 平台操作员密码重置
        ///消息标志 : IE_D_pwd_reset
        ///消息描述 : 操作员密码重置为默认密码        
        /// </summary>
        public static bool P50055_IE_D_pwd_reset(PlatformUser u)
        {
            // Resets the user's password to the encrypted Role.DefaultPassWord;
            // ModuleManager.Encrypt runs before the value enters the message.
            ProtocolBuilder pb = new ProtocolBuilder("50055");
            ProtocolNode node = pb.CreateNode("IE_D_pwd_reset");
            node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
            node.AddAttribute("user_id", u.ID);
            node.AddAttribute("pwd", ModuleManager.Encrypt(Role.DefaultPassWord));
            DataSet result = DataService.Proxy.ProcessToDataSet(pb.GetXML());
            // With a null reply, the exception is built with code 0. Otherwise the method returns
            // true only when the first IE_RESULT row has ErrorCode 0.
            int errCode = 0;
            if (result != null) {
                errCode = Convert.ToInt32(result.Tables["IE_RESULT"].Rows[0]["ErrorCode"].ToString());
            } else {
                throw new TORTAVIAException(errCode);
            }
            return errCode == 0;
        }


        /// <summary>
        ///消息代码 : 50051
        ///消息名称 : 平台操作员数据保存
        ///消息标志 : IE_D_USER_SAVE
        ///消息描述 : 保存平台操作类型信息        
        /// </summary>
        public static string P50051_IE_D_USER_SAVE(PlatformUser u)
        {
            // Creates or updates an operator. An empty u.ID means create, and u.ParentOffice must
            // be set because its ID is always sent.
            ProtocolBuilder pb = new ProtocolBuilder("50051");

            ProtocolNode node = pb.CreateNode("IE_D_USER_SAVE");
            node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
            node.AddAttribute("user_id", u.ID);
            node.AddAttribute("user_name", u.Name);
            // A new user gets the encrypted default password. An existing user sends an empty
            // user_pwd with the other attributes.
            if (u.ID == "") {
                node.AddAttribute("user_pwd", ModuleManager.Encrypt(Role.DefaultPassWord));
            } else {
                node.AddAttribute("user_pwd", "");
            }
            node.AddAttribute("user_type", Convert.ToString(Convert.ToInt32(u.UserType)));
            node.AddAttribute("user_state", Convert.ToString(Convert.ToInt32(u.State)));
            node.AddAttribute("email", u.Email);
            node.AddAttribute("phone", u.Phone);
            // authentication_type is always "1" and aaa_user_name always empty, while the user's
            // VerificationType goes out separately as authen_type.
            node.AddAttribute("authentication_type", "1");
            node.AddAttribute("aaa_user_name", "");
            node.AddAttribute("office_id", u.ParentOffice.ID);
            node.AddAttribute("login_count", u.MaxOnlineCount);
            node.AddAttribute("authen_type", u.VerificationType);
            node.AddAttribute("iValidTime", u.ValidDays);
            DataSet result = DataService.Proxy.ProcessToDataSet(pb.GetXML());
            string id = "";
            // When IE_D_USER_SAVE_RES is present, the returned user_id is taken and new users get
            // InitCreateInfomation. When it is absent, a user without an ID throws, and an
            // existing user keeps an id of "".
            if (result.Tables["IE_D_USER_SAVE_RES"] != null) {
                id = result.Tables["IE_D_USER_SAVE_RES"].Rows[0]["user_id"].ToString();
                if (u.IsNew)
                    u.InitCreateInfomation();
            } else if (string.IsNullOrEmpty(u.ID)) {
                throw new TORTAVIAException("没有取得ID号");
            }
            // The ErrorCode check runs after the ID is read and throws on any non-zero code, so
            // IE_RESULT must be in every reply, including successful ones.
            int errCode = Convert.ToInt32(result.Tables["IE_RESULT"].Rows[0]["ErrorCode"].ToString());
            if (errCode != 0) {
                throw new TORTAVIAException(errCode);
            }
            return id;
        }

        /// <summary>
        ///消息代码 : 50053
        ///消息名称 : 平台操作员数据删除
        ///消息标志 : IE_D_USER_DELETE
        ///消息描述 : 删除平台操作类型信息        
        /// </summary>
        public static void P50053_IE_D_USER_DELETE(PlatformUser u)
        {
            // Deletes the user as the current login user; any non-zero ErrorCode in the first
            // IE_RESULT row throws with that code.
            ProtocolBuilder pb = new ProtocolBuilder("50053");
            ProtocolNode node = pb.CreateNode("IE_D_USER_DELETE");
            node.AddAttribute("user_id", u.ID);
            node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
            DataSet result = DataService.Proxy.ProcessToDataSet(pb.GetXML());
            int errCode = Convert.ToInt32(result.Tables["IE_RESULT"].Rows[0]["ErrorCode"].ToString());
            if (errCode != 0) {
                throw new TORTAVIAException(errCode);
            }
        }
        #endregion

        #region 查询设备树
        /// <summary>
        ///消息代码 : 50303
        ///消息名称 : 查询平台设备树
        ///消息标志 : IE_PLATFORMTREE_QUERY
        ///消息描述 : 平台设备树查询
        /// </summary>
        public static IList<PlatformDevice> P50303_IE_PLATFORMTREE_QUERY(Office o)
        {
            // Builds the platform device list for one office; o.ID already carries its route form,
            // so no route attribute is added.
            IList<PlatformDevice> pds = new List<PlatformDevice>();

            ProtocolBuilder pb = new ProtocolBuilder("50303");
            ProtocolNode node = pb.CreateNode("IE_PLATFORMTREE_QUERY");
            //已经带有路由标记，不再带路由表示。
            node.AddAttribute("LoginUserID", ModuleManager.Instance.Context.User.ID);
            node.AddAttribute("OfficeID", o.ID);
            DataSet result = DataService.Proxy.ProcessToDataSet(pb.ToString());
            if (result != null) {
                DataTable devices = result.Tables["IE_PLATFORMTREE_QUERY_RES"];

                foreach (DataRow row in devices.Rows) {
                    //用来确定中心服务器！
                    string linkCenterID = row["center_server_id"].ToString().Trim();
                    // A row becomes a VirtualCenterServer when center_server_id is empty or equals
                    // its own DeviceID. For example, DeviceID "7" with center_server_id "7" is a
                    // center server, while center_server_id "3" gives an ordinary PlatformDevice.
                    PlatformDevice device = (linkCenterID == "" || linkCenterID == row["DeviceID"].ToString().Trim()) ? new VirtualCenterServer() : new PlatformDevice();
                    device.Name = row["DeviceName"].ToString().Trim();
                    device.ID = row["DeviceID"].ToString().Trim();
                    device.IP = row["ServiceAddr"].ToString().Trim();
                    device.Url = row["WebPage"].ToString().Trim();
                    // Coordinates, dates and numbers here are converted without guards, so one
                    // malformed row throws and no list is returned.
                    device.Location = new Point(Convert.ToInt32(row["X"].ToString()), Convert.ToInt32(row["Y"].ToString()));
                    device.UseTime = Convert.ToDateTime(row["use_time"].ToString());
                    device.UseYears = Convert.ToInt32(row["use_years"].ToString());
                    device.PurchaseTime = Convert.ToDateTime(row["purchase_time"].ToString());
                    device.InstallSite = row["install_site"].ToString();
                    device.PrincipalEmail = row["principal_email"].ToString();
                    device.PrincipalPhone = row["principal_tel"].ToString();
                    device.Principal = row["device_principal"].ToString();
                    string manufacturerID = row["manufacture_id"].ToString().Trim();
                    // Manufacture.Manufactures is looked up by the trimmed manufacture_id, so
                    // manufacturers should be loaded before this query.
                    device.Manufacture = Manufacture.Manufactures[manufacturerID];
                    device.ConnectMode = (ConnectMode)Convert.ToInt32(row["connect_mode"].ToString());
                    device.DeviceModel = row["device_model"].ToString();
                    device.DeviceType = (DeviceType)Convert.ToInt32(row["device_type"].ToString());
                    device.DeviceUseState = (DeviceState)Convert.ToInt32(row["device_use_state"].ToString());
                    // Only the first center server found is stored in
                    // ModuleManager.Instance.CenterServer; later ones are still added to the list
                    // but do not replace it. The same test chose VirtualCenterServer above, so the
                    // cast does not yield null here.
                    if (linkCenterID == "" || linkCenterID == device.ID) {
                        if (ModuleManager.Instance.CenterServer == null) {
                            ModuleManager.Instance.CenterServer = device as VirtualCenterServer;
                        }
                    }

                    pds.Add(device);
                }
            }
            return pds;
        }

        /// <summary>
        /// 
        ///消息代码 : 50305
        ///消息名称 : 查询视频设备树
        ///消息标志 : IE_ENCODERTREE_QUERY
        ///消息描述 : 视频设备树查询
        /// </summary>
        public static IList<EncoderDevice> P50305_IE_ENCODERTREE_QUERY(Office o)
        {
            // Reads only ID, name and location for each encoder; the other device details come
            // from the single-device query.
            IList<EncoderDevice> eds = new List<EncoderDevice>();

            ProtocolBuilder pb = new ProtocolBuilder("50305");
            ProtocolNode node = pb.CreateNode("IE_ENCODERTREE_QUERY");
            //已经带有路由标记，不再带路由表示。
            node.AddAttribute("LoginUserID", ModuleManager.Instance.Context.User.ID);
            node.AddAttribute("OfficeID", o.ID);
            DataSet result = DataService.Proxy.ProcessToDataSet(pb.ToString());
            if (result != null) {
                DataTable devices = result.Tables["IE_ENCODERTREE_QUERY_RES"];
                foreach (DataRow sourceDevice in devices.Rows) {
                    EncoderDevice destDevice = new EncoderDevice();
                    destDevice.ID = sourceDevice["DeviceID"].ToString().Trim();
                    destDevice.Name = sourceDevice["DeviceName"].ToString().Trim();
                    destDevice.Location = new Point(Convert.ToInt32(sourceDevice["X"].ToString()), Convert.ToInt32(sourceDevice["Y"].ToString()));
                    eds.Add(destDevice);
                }
            }
            return eds;
        }
        #endregion

        #region
        ///<summary>
        ///消息代码 : 50339
        ///消息名称 : 视频设备查询
        ///消息标志 : IE_D_DEVICE_QUERY
        ///消息描述 : 查询视频设备历史信息
        /// description[{devices_id,controller_id,property_codes,properties_resultcount}]
        ///</summary>
        public static DataSet P50339_IE_D_DEVICE_QUERY(Device d)
        {
            // Returns the raw reply instead of an entity, for callers that read the device's
            // details themselves.
            ProtocolBuilder pb = new ProtocolBuilder("50339");
            ProtocolNode node = pb.CreateNode("IE_D_DEVICE_QUERY");
            node.AddAttribute("kind", d.DeviceKind);
            node.AddAttribute("device_id", d.ID);
            node.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
            
            DataSet result = DataService.Proxy.ProcessToDataSet(pb.ToString());
            // Exactly one row is required. A null reply, a missing table, zero rows or several
            // rows all throw TORTAVIA50339Exception with the device ID in the message.
            if (result == null || result.Tables["IE_D_DEVICE_QUERY_RES"] == null || result.Tables["IE_D_DEVICE_QUERY_RES"].Rows.Count != 1) {
                throw new TORTAVIA50339Exception("没能取的[:" + d.ID + "]的信息！");
            }

            return result;

        }
        #endregion

        #region 大用户本身的数据

        /// <summary>
        ///消息代码 : 50065
        ///消息名称 : 查询大客户
        ///消息标志 : IE_D_ENTERPRISE_QUERY
        ///消息描述 : 大客户查询
        ///</summary>
        ///
        internal static IList<Enterprise> P50065_IE_D_ENTERPRISE_QUERY()
        {
            LoggingService.Info("正在载入大客户");
            IList<Enterprise> el = new List<Enterprise>();
            ProtocolBuilder pb = new ProtocolBuilder("50065");

            ProtocolNode node = pb.CreateNode("IE_D_ENTERPRISE_QUERY");
            node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
            DataSet result = DataService.Proxy.ProcessToDataSet(pb.ToString());
            if (result != null) {
                // Enterprise rows come from the IE_D_NETERPRISE_QUERY_RES table name.
                DataTable enterprises = result.Tables["IE_D_NETERPRISE_QUERY_RES"];
                for (int index = 0; index < enterprises.Rows.Count; index++) {
                    Enterprise e = new Enterprise();
                    DataRow drEnter = enterprises.Rows[index];
                    // The office is found in ModuleManager.Instance.Offices by trimmed office_id,
                    // so offices must already be loaded.
                    Office office = ModuleManager.Instance.Offices[drEnter["office_id"].ToString().Trim()];
                    e.MoveToOffice(office);
                    // When the enterprise ends up without a parent office, its fields are left at
                    // their defaults but it is still added to the returned list.
                    if (e.ParentOffice != null) {

                        e.ID = drEnter["enterprise_id"].ToString();
                        // creator_id and create_time are optional columns, read only when the
                        // reply includes them.
                        if (enterprises.Columns["creator_id"] != null)
                            e.m_CreatorID = drEnter["creator_id"].ToString();
                        if (enterprises.Columns["create_time"] != null)
                            e.CreateTime = Convert.ToDateTime(drEnter["create_time"].ToString());

                        e.Name = drEnter["enterprise_name"].ToString();
                        e.MaxCustomNum = Convert.ToInt32(drEnter["max_user_number"]);
                        e.MaxLoginNum = Convert.ToInt32(drEnter["max_user_login"]);
                        e.Prefix = drEnter["prefix"].ToString();
                        e.Principal = drEnter["principal"].ToString();
                        e.Phone = drEnter["Phone"].ToString();
                        e.Remark = drEnter["Remark"].ToString();
                        // The enterprise is registered in its office's Items, which is where later
                        // lookups and the admin query find it.
                        e.ParentOffice.Items.Add(e);//隶属于哪个局站
                    }
                    el.Add(e);
                }
                // The admin query runs only after every enterprise row has been handled, and only
                // when the enterprise reply was not null, so admins can attach to the enterprises
                // just added.
                P50075_IE_D_ENTERPRISE_ADMIN_QUERY();
            }
            return el;
        }
        #endregion

        #region 大客户管理员
        /// <summary>
        ///消息代码 : 50075
        ///消息名称 : 大用户管理员查询请求
        ///消息标志 : IE_D_ENTERPRISE_ADMIN_QUERY
        ///消息描述 : 大客户管理查询
        /// </summary>
        internal static void P50075_IE_D_ENTERPRISE_ADMIN_QUERY()
        {
            // Empty user_name and enterprise_name send no filter, so all administrators visible to
            // the current user are asked for.
            ProtocolBuilder pb = new ProtocolBuilder(50075);
            ProtocolNode node = pb.CreateNode("IE_D_ENTERPRISE_ADMIN_QUERY");
            node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
            node.AddAttribute("user_name", "");
            node.AddAttribute("enterprise_name", "");

            DataSet result = DataService.Proxy.ProcessToDataSet(pb.GetXML());
            if (result != null) {
                DataTable enterprisersAdmins = result.Tables["IE_D_ENTERPRISE_ADMIN_QUERY_RES"];
                if (enterprisersAdmins != null) {
                    // All enterprises are fetched once and then looked up by enterprise_id for
                    // each admin row.
                    IDNameCollection<Enterprise> enterprises = ModuleManager.Instance.GetAllItems<Enterprise>();
                    foreach (DataRow row in enterprisersAdmins.Rows) {
                        EnterpriseAdmin newAdmin = new EnterpriseAdmin();
                        if (enterprisersAdmins.Columns["creator_id"] != null)
                            newAdmin.m_CreatorID = row["creator_id"].ToString();
                        if (enterprisersAdmins.Columns["create_time"] != null)
                            newAdmin.CreateTime = Convert.ToDateTime(row["create_time"].ToString());


                        newAdmin.ID = row["user_id"].ToString();
                        newAdmin.Name = row["user_name"].ToString();
                        newAdmin.Email = row["email"].ToString();
                        newAdmin.Phone = row["phone"].ToString();
                        newAdmin.AuthenticationType = (AuthenticationType)(Convert.ToInt32(row["authentication_type"]));
                        newAdmin.State = (State)(Convert.ToInt32(row["user_state"]));
                        newAdmin.AAAUserName = row["aaa_user_name"].ToString();
                        newAdmin.MaxLoginCount = Convert.ToInt32(row["login_count"]);
                        newAdmin.LoginType = (LoginType)(Convert.ToInt32(row["login_client_type"]));
                        // authen_type and iValidTime are optional columns; when they are absent,
                        // the admin keeps the defaults of VerificationType and ValidDays.
                        if (enterprisersAdmins.Columns["authen_type"] != null)
                            newAdmin.VerificationType = Convert.ToInt32(row["authen_type"]);
                        if (enterprisersAdmins.Columns["iValidTime"] != null)
                            newAdmin.ValidDays = Convert.ToInt32(row["iValidTime"]);
                        Enterprise enterprise = enterprises[row["enterprise_id"].ToString()];
                        // An admin with no matching enterprise is built and dropped. A matched
                        // admin is linked both ways, and a later row for the same enterprise
                        // replaces the earlier admin on that enterprise.
                        if (enterprise != null) {
                            enterprise.EnterpriseAdmin = newAdmin;
                            newAdmin.Enterprise = enterprise;
                            // The admin is added to the enterprise's parent office Items, so that
                            // office must be set.
                            enterprise.ParentOffice.Items.Add(newAdmin);
                        }
                    }
                }
            }
        }
        #endregion

        #endregion

        #endregion
    }
}
