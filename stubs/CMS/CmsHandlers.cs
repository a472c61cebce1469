// Stand-in for the CMS server: its answer to each request type (Header Message_Type), computed from the state.
// Queries project records onto the reply tables and columns the client reads; saves and deletes change the
// records. A new request type is one more On(…) line, or a Save/Delete registration for a plain record.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace TORTAVIA.NetView.Proxy.DllImport
{
    internal delegate void CmsHandler(CmsRequest rq, CmsReply rp);

    public static partial class CmsServer
    {
        internal static readonly Dictionary<string, CmsHandler> Handlers = new Dictionary<string, CmsHandler>();

        static void On(string type, CmsHandler handler)
        {
            Handlers[type] = handler;
        }

        #region Column lists
        /// <summary>device_kind → the table of the device tree query (50315) and its columns.</summary>
        static readonly Dictionary<string, string[]> DeviceTree = new Dictionary<string, string[]>
        {
            { "1", new string[] { "IE_PLATFORM_DEVICE_RES", "device_type", "device_name", "device_id", "login_state", "office_id" } },
            { "2", new string[] { "IE_ENCODER_DEVICE_RES", "device_id", "device_name", "privilege_flag", "encoder_state", "device_type", "ip_address", "manufacture_id", "x", "y", "office_id" } },
            { "3", new string[] { "IE_DECODER_DEVICE_RES", "device_id", "device_name", "privilege_flag", "x", "y", "office_id" } },
            { "4", new string[] { "IE_CAMERA_DEVICE_RES", "device_name", "device_id", "inport=connect_port", "category_id", "device_type", "privilege_flag", "is_controlable", "x", "y", "office_id", "parent_device_id=connect_device" } },
            { "5", new string[] { "IE_DI_DEVICE_RES", "device_name", "device_id", "privilege_flag", "di_port", "device_type", "category_id", "x", "y", "office_id", "encoder_deviceid" } },
            { "6", new string[] { "IE_DO_DEVICE_RES", "device_name", "device_id", "privilege_flag", "do_port", "category_id", "x", "y", "office_id", "encoder_deviceid" } },
            { "7", new string[] { "IE_SCREENWALL_DEVICE_RES", "device_id", "device_name", "privilege_flag", "x", "y", "office_id" } },
            { "8", new string[] { "IE_AI_DEVICE_RES", "device_name", "device_id", "ai_port", "category_id", "privilege_flag", "x", "y", "office_id", "access_id" } },
            { "9", new string[] { "IE_SCY_DEVICE_RES", "device_id", "device_name", "channel", "ip", "password", "collection_id", "office_id", "encoder_id" } },
            { "70", new string[] { "IE_RECEIVER_DEVICE_RES", "device_id", "device_name", "privilege_flag", "x", "y", "office_id", "receiver_id" } },
            { "71", new string[] { "IE_ANNUNCIATE_HOST_DEVICE_RES", "device_id", "device_name", "privilege_flag", "x", "y", "office_id", "host_id", "connect_device", "name", "address", "link_man", "mobile" } },
            { "72", new string[] { "IE_ANNUNCIATOR_DEVICE_RES", "device_id", "device_name", "privilege_flag", "x", "y", "office_id", "connect_device", "defence_area_id", "defence_area_name", "address", "state" } },
        };

        /// <summary>User types of platform users (Administrator, Operator, Watch); 3 and 4 belong to enterprises.</summary>
        static readonly string[] PlatformUserTypes = { "1", "2", "5" };
        static readonly string[] UserColumns = { "user_name", "user_id", "login_count", "user_type", "user_state", "email", "phone", "office_id", "creator_id", "create_time", "authentication_type", "authen_type", "iValidTime" };
        static readonly string[] AdminColumns = { "user_id", "user_name", "email", "phone", "authentication_type", "user_state", "aaa_user_name", "login_count", "login_client_type", "enterprise_id", "creator_id", "create_time", "authen_type", "iValidTime" };
        static readonly string[] AlarmColumns = { "encoder_deviceid", "alarm_level", "alarm_flag", "di_port", "alarm_time", "affirm_state", "affirm_people", "user_name", "affirm_time", "detail_flag" };
        static readonly string[] ExceptionColumns = { "exception_level", "device_id", "occur_time", "exception_type", "detail_type", "affirm_state", "confirm_user", "user_name", "confirm_time" };
        static readonly string[] AnnunciateColumns = { "annunciate_type", "annunciate_time", "device_id", "clear_time", "check_people", "user_name", "check_time", "check_content", "is_distort", "state", "affirm_state" };
        #endregion

        #region Visibility
        /// <summary>The offices the logged-in user sees: its own office and everything below it.</summary>
        static HashSet<string> VisibleOffices()
        {
            string root = m_Session.Get("office_id");
            if (Find("Office", root) == null)
            {
                return new HashSet<string>(Set("Office").Select(o => o.Get("office_id")));
            }
            return SubTree(root);
        }

        static HashSet<string> SubTree(string officeId)
        {
            HashSet<string> ids = new HashSet<string> { officeId };
            bool grown = true;
            while (grown)
            {
                grown = false;
                foreach (Rec o in Set("Office"))
                {
                    if (ids.Contains(o.Get("upoffice_id")) && ids.Add(o.Get("office_id")))
                    {
                        grown = true;
                    }
                }
            }
            return ids;
        }

        /// <summary>
        /// Visible devices; with office_id (a refresh of one office) only those in that office, and with start_time
        /// (a refresh) only those created since then.
        /// </summary>
        static IEnumerable<Rec> VisibleDevices(CmsRequest rq)
        {
            HashSet<string> offices = VisibleOffices();
            string office = rq["office_id"];
            DateTime since;
            bool refresh = DateTime.TryParse(rq["start_time"], CultureInfo.InvariantCulture, DateTimeStyles.None, out since);
            return Set("Device").Where(d => Visible(d, offices) && (office == "" || office == "-1" || d.Get("office_id") == office)
                && (!refresh || d.Get("create_time") != "" && DateTime.Parse(d.Get("create_time"), CultureInfo.InvariantCulture) >= since));
        }

        /// <summary>device_kind → the field naming the device it hangs on (encoder, access device, receiver, host).</summary>
        static readonly Dictionary<string, string> ParentFields = new Dictionary<string, string>
        {
            { "4", "connect_device" }, { "5", "encoder_deviceid" }, { "6", "encoder_deviceid" }, { "8", "access_id" },
            { "9", "encoder_id" }, { "71", "connect_device" }, { "72", "connect_device" },
        };

        /// <summary>A device in a visible office whose parent device, if it has one, is visible too (the client's tree hangs it there).</summary>
        static bool Visible(Rec d, HashSet<string> offices)
        {
            for (int depth = 0; d != null && depth < 4; depth++)
            {
                string field;
                if (!offices.Contains(d.Get("office_id")))
                {
                    return false;
                }
                if (!ParentFields.TryGetValue(d.Get("device_kind"), out field) || d.Get(field) == "")
                {
                    return true;
                }
                d = Find("Device", d.Get(field));
            }
            return false;
        }

        static string EnterpriseOffice(Rec user)
        {
            Rec e = Find("Enterprise", user.Get("enterprise_id"));
            return e == null ? user.Get("office_id") : e.Get("office_id");
        }
        #endregion

        #region Saves and deletes of plain records
        /// <summary>
        /// Registers a save: the request node's attributes update the record with that key, or make a new one
        /// (empty key) with a new id; the reply gives the id in resultTable.
        /// </summary>
        static void Save(string type, string set, string kind, string resultTable)
        {
            On(type, delegate (CmsRequest rq, CmsReply rp)
            {
                Rec r = Store(set, rq.Body, kind);
                rp.Add(resultTable, new string[] { Key(set) }, r.Get(Key(set)));
            });
        }

        internal static Rec Store(string set, Rec fields, string kind)
        {
            string key = Key(set);
            Rec r = fields.Get(key) == "" ? null : Get(set, fields.Get(key));
            if (r == null)
            {
                r = new Rec();
                r[key] = NewId();
                r["creator_id"] = m_Session.Get("user_id");
                r["create_time"] = Now;
                Set(set).Add(r);
            }
            foreach (KeyValuePair<string, string> f in fields)
            {
                if (f.Key != key && f.Key != "login_user_id")
                {
                    r[f.Key] = f.Value;
                }
            }
            if (kind != null)
            {
                r["device_kind"] = kind;
            }
            ApplyDefaults(set, r);
            return r;
        }

        /// <summary>Registers a delete of the record whose key the request gives in keyAttribute.</summary>
        static void Delete(string type, string set, string keyAttribute)
        {
            On(type, (rq, rp) => Remove(set, Get(set, rq[keyAttribute])));
        }

        /// <summary>Removes a record; a device leaves its current alarms and goes into the log that 110067 reads.</summary>
        static void Remove(string set, Rec r)
        {
            Set(set).Remove(r);
            if (set == "Device")
            {
                string id = r.Get("device_id");
                Set("Alarm").RemoveAll(a => a.Get("encoder_deviceid") == id);
                Set("Exception").RemoveAll(e => e.Get("device_id") == id);
                Rec log = new Rec();
                log["device_id"] = id;
                log["office_id"] = r.Get("office_id");
                log["time"] = Now;
                Set("Deleted").Add(log);
            }
        }

        /// <summary>A user save (50051, 50071, 50011, 50015): user names are unique, and an empty password keeps the old one.</summary>
        static void SaveUser(string type, string resultTable)
        {
            On(type, delegate (CmsRequest rq, CmsReply rp)
            {
                if (Set("User").Any(u => u.Get("user_name") == rq["user_name"] && u.Get("user_id") != rq["user_id"] && u.Get("user_state") != "3"))
                {
                    // 50051 answers a refusal with its id table too (the id sent), the refusal in the error code.
                    if (type == "50051")
                    {
                        rp.Add(resultTable, new string[] { "user_id" }, rq["user_id"]);
                    }
                    throw new CmsError(NameExists);
                }
                Rec fields = new Rec(rq.Body);
                if (rq["user_pwd"] == "")
                {
                    fields.Remove("user_pwd");
                }
                // 客户: the customer of a group belongs to the enterprise of the group's owner.
                if (rq["user_group_id"] != "")
                {
                    Rec owner = Find("User", Get("UserGroup", rq["user_group_id"]).Get("user_id"));
                    fields["user_type"] = "4";
                    fields["enterprise_id"] = owner == null ? "" : owner.Get("enterprise_id");
                }
                Rec user = Store("User", fields, null);
                if (user.Get("office_id") == "")
                {
                    user["office_id"] = EnterpriseOffice(user);
                }
                rp.Add(resultTable, new string[] { "user_id" }, user.Get("user_id"));
            });
        }
        #endregion

        static CmsServer()
        {
            SearchHandlers();

            #region Session
            // 110069 is both the time synchronisation and the save of the user's picture server (FTP); 110071 reads that.
            On("110069", delegate (CmsRequest rq, CmsReply rp)
            {
                if (rq.Nodes.Count == 0 || rq.Nodes[0].Name != "IE_FTP_ServerInfo_SET")
                {
                    rp.Add("IE_D_DATABASE_TIME_SYNCHRONIZATION_RES", new string[] { "time" }, Now);
                    return;
                }
                Set("Ftp").RemoveAll(f => f.Get("user_id") == rq["user_id"]);
                Set("Ftp").Add(new Rec(rq.Body));
                rp.Add("IE_FTP_ServerInfo_SET_RES", new string[] { "result" }, "1");
            });
            On("110071", (rq, rp) => rp.Rows("IE_FTP_ServerInfo_QUERY_RES", new string[] { "ip", "port", "user", "pwd" }, Set("Ftp").Where(f => f.Get("user_id") == rq["user_id"])));

            On("55157", (rq, rp) => rp.Rows("IE_FUNCTION_LIST_QUERY_RES", new string[] { "function_id", "flag" },
                Set("Function").Where(f => rq["function_id"] == "" || f.Get("function_id") == rq["function_id"])));

            On("50311", (rq, rp) => rp.Add("IE_GET_CMSID_RES", new string[] { "ServiceID", "ControlManager" }, Config("cms_id"), Config("control_manager")));

            // 用户密码修改: the old password must match.
            On("50031", delegate (CmsRequest rq, CmsReply rp)
            {
                Rec user = Get("User", rq["user_id"]);
                if (!string.Equals(user.Get("user_pwd"), rq["old_pwd"], StringComparison.OrdinalIgnoreCase))
                {
                    throw new CmsError(WrongOldPassword);
                }
                user["user_pwd"] = rq["new_pwd"];
            });
            #endregion

            #region Device tree
            On("50301", delegate (CmsRequest rq, CmsReply rp)
            {
                HashSet<string> offices = VisibleOffices();
                if (rq["office_id"] != "" && rq["office_id"] != "-1")
                {
                    offices.IntersectWith(SubTree(rq["office_id"]));
                }
                rp.Rows("IE_OFFICETREE_QUERY_RES", new string[] { "OfficeID=office_id", "OfficeName=office_name", "X=x", "Y=y", "UpOfficeID=upoffice_id" },
                    Set("Office").Where(o => offices.Contains(o.Get("office_id"))));
            });

            On("50315", delegate (CmsRequest rq, CmsReply rp)
            {
                string[] columns;
                if (!DeviceTree.TryGetValue(rq["device_kind"], out columns))
                {
                    throw new CmsError(Unsupported);
                }
                rp.Rows(columns[0], columns.Skip(1).ToArray(), VisibleDevices(rq).Where(d => d.Get("device_kind") == rq["device_kind"]));
            });

            On("50343", (rq, rp) => rp.Rows("IE_D_TYPE_QUERY_RES", new string[] { "device_kind", "device_type", "type_name", "downloadurl", "manufacture_id" }, Set("DeviceType")));

            // 厂家: the makers of a device kind; for encoders one row per maker and encoder type.
            On("50337", delegate (CmsRequest rq, CmsReply rp)
            {
                string kind = rq["device_kind"];
                IEnumerable<Rec> makers = Set("Manufacture").Where(m => m.Get("device_kinds") == "" || m.Get("device_kinds").Split('|').Contains(kind));
                if (kind != "2")
                {
                    rp.Rows("IE_D_MANUFACTURE_QUERY_RES", new string[] { "manufacture_id", "manufacture_name" }, makers);
                    return;
                }
                rp.Rows("IE_D_MANUFACTURE_QUERY_RES", new string[] { "manufacture_id", "manufacture_name", "typeid=device_type", "type_name" },
                    from m in makers
                    from t in Set("DeviceType")
                    where t.Get("device_kind") == "2" && t.Get("manufacture_id") == m.Get("manufacture_id")
                    select new Rec(t) { { "manufacture_name", m.Get("manufacture_name") } });
            });

            On("50229", (rq, rp) => rp.Rows("IE_MONITOR_CATEGORY_LOAD_RES", new string[] { "category_id", "monitor_category", "parent_id" }, Set("Category")));

            On("50323", (rq, rp) => rp.Rows("IE_D_REGION_QUERY_RES", new string[] { "region_id", "region_name" },
                Set("Region").Where(r => r.Get("parent_id") == rq["province_id"] || rq["province_id"] == "" && r.Get("parent_id") == "0")));

            On("50065", delegate (CmsRequest rq, CmsReply rp)
            {
                HashSet<string> offices = VisibleOffices();
                rp.Rows("IE_D_NETERPRISE_QUERY_RES", new string[] { "office_id", "enterprise_id", "creator_id", "create_time", "enterprise_name", "max_user_number", "max_user_login", "prefix", "principal", "Phone", "Remark" },
                    Set("Enterprise").Where(e => offices.Contains(e.Get("office_id"))));
            });

            On("50075", delegate (CmsRequest rq, CmsReply rp)
            {
                HashSet<string> offices = VisibleOffices();
                rp.Rows("IE_D_ENTERPRISE_ADMIN_QUERY_RES", AdminColumns, Set("User").Where(u => u.Get("user_type") == "3" && u.Get("user_state") != "3"
                    && offices.Contains(EnterpriseOffice(u)) && u.Get("user_name").Contains(rq["user_name"])
                    && (rq["enterprise_name"] == "" || Set("Enterprise").Any(e => e.Get("enterprise_id") == u.Get("enterprise_id") && e.Get("enterprise_name").Contains(rq["enterprise_name"])))));
            });

            // 平台用户 (50135 all visible, 50057 one office); a deleted user has state 3 (Logout).
            On("50135", delegate (CmsRequest rq, CmsReply rp)
            {
                HashSet<string> offices = VisibleOffices();
                rp.Rows("IE_D_USER_QUERY_RES", UserColumns, Set("User").Where(u => PlatformUserTypes.Contains(u.Get("user_type")) && u.Get("user_state") != "3" && offices.Contains(u.Get("office_id"))));
            });
            On("50057", (rq, rp) => rp.Rows("IE_D_USER_QUERY_RES", UserColumns,
                Set("User").Where(u => PlatformUserTypes.Contains(u.Get("user_type")) && u.Get("user_state") != "3" && u.Get("office_id") == rq["office_id"])));

            // parameter_type 1: log kinds; a kind's sub kinds have up_parameter = its group_type (SearchAddIns LogSearch).
            On("110061", (rq, rp) => rp.Rows("IE_KIND_PARAMETER_QUERY_RES", new string[] { "param_id", "param_name", "up_param", "up_parameter", "parameter_type=group_type" },
                Set("Parameter").Where(p => p.Get("parameter_type") == rq["parameter_type"])));

            // 设备关系: 2 encoder → dispatch and access servers, 6 camera → primary, second and third store.
            On("50383", delegate (CmsRequest rq, CmsReply rp)
            {
                IEnumerable<Rec> devices = VisibleDevices(new CmsRequest());
                if (rq["RelationKind"] == "2")
                {
                    rp.Rows("Relation", new string[] { "subdevice_id=device_id", "dispatch_server_id", "connect_server_id" }, devices.Where(d => d.Get("device_kind") == "2"));
                }
                else
                {
                    rp.Rows("Relation", new string[] { "subdevice_id=device_id", "p_store=store_server_id", "s_store", "t_store" }, devices.Where(d => d.Get("device_kind") == "4"));
                }
            });

            On("50261", (rq, rp) => rp.Rows("QUERY_VIRTUAL_ACCESS_RES", new string[] { "platform_device_id" },
                Set("Access").Where(a => a.Get("virtual_access_id") == rq["virtual_access_id"])));

            On("51411", delegate (CmsRequest rq, CmsReply rp)
            {
                HashSet<string> devices = new HashSet<string>(VisibleDevices(rq).Select(d => d.Get("device_id")));
                rp.Rows("IE_ALARM", AlarmColumns, Set("Alarm").Where(a => devices.Contains(a.Get("encoder_deviceid"))));
            });
            On("55015", delegate (CmsRequest rq, CmsReply rp)
            {
                HashSet<string> devices = new HashSet<string>(VisibleDevices(rq).Select(d => d.Get("device_id")));
                rp.Rows("IE_EXCEPTION", ExceptionColumns, Set("Exception").Where(e => devices.Contains(e.Get("device_id"))));
            });
            On("52421", delegate (CmsRequest rq, CmsReply rp)
            {
                HashSet<string> devices = new HashSet<string>(VisibleDevices(new CmsRequest()).Select(d => d.Get("device_id")));
                rp.Rows("IE_ANNUNCIATE", AnnunciateColumns, Set("Annunciate").Where(a => devices.Contains(a.Get("device_id"))));
            });

            // 刷新: devices deleted since start_time (in one office, or all with office_id -1).
            On("110067", delegate (CmsRequest rq, CmsReply rp)
            {
                DateTime since;
                bool hasTime = DateTime.TryParse(rq["start_time"], CultureInfo.InvariantCulture, DateTimeStyles.None, out since);
                rp.Rows("IE_DEVICE_DEL_REFRESH_RES", new string[] { "device_id" }, Set("Deleted").Where(d =>
                    (rq["office_id"] == "-1" || rq["office_id"] == "" || d.Get("office_id") == rq["office_id"])
                    && (!hasTime || DateTime.Parse(d.Get("time"), CultureInfo.InvariantCulture) >= since)));
            });
            #endregion

            #region The user's servers and offices
            On("50397", delegate (CmsRequest rq, CmsReply rp)
            {
                rp.Rows("PLATFORM_RECORD", new string[] { "device_id", "device_name", "device_type" }, VisibleDevices(new CmsRequest()).Where(d => d.Get("device_kind") == "1"));
            });

            // 上级局站: the office and all offices above it.
            On("55805", delegate (CmsRequest rq, CmsReply rp)
            {
                List<Rec> chain = new List<Rec>();
                for (Rec o = Find("Office", rq["office_id"]); o != null && !chain.Contains(o); o = Find("Office", o.Get("upoffice_id")))
                {
                    chain.Add(o);
                }
                rp.Rows("item", new string[] { "office_id", "upoffice_id", "office_name" }, chain);
            });

            On("50033", delegate (CmsRequest rq, CmsReply rp)
            {
                string enterprise = Get("User", rq["login_user_id"]).Get("enterprise_id");
                rp.Rows("IE_USER_QUERY_BY_ADMIN_RES", new string[] { "user_id", "user_name" },
                    Set("User").Where(u => enterprise != "" && u.Get("enterprise_id") == enterprise && u.Get("user_state") != "3"));
            });
            #endregion

            #region Details (50339: kind 0 an office, else a device the user sees, or a server)
            On("50339", delegate (CmsRequest rq, CmsReply rp)
            {
                Rec r = Get(rq["kind"] == "0" ? "Office" : "Device", rq["device_id"]);
                HashSet<string> offices = VisibleOffices();
                if (rq["kind"] == "0" ? !offices.Contains(r.Get("office_id")) : r.Get("device_kind") != "1" && !Visible(r, offices))
                {
                    throw new CmsError(NotFound);
                }
                rp.Rows("IE_D_DEVICE_QUERY_RES", r.Keys.ToArray(), new Rec[] { r });
            });
            #endregion

            #region Alarms
            // 告警确认: marks the current alarm (or exception) affirmed and tells the clients (51427).
            On("51425", delegate (CmsRequest rq, CmsReply rp)
            {
                List<Rec> alarms = FindAlarms(rq["device_id"], rq["channel"], rq["type"]).ToList();
                alarms.AddRange(Take("ClearedAlarm", FindAlarms(rq["device_id"], rq["channel"], rq["type"], "ClearedAlarm")));
                foreach (Rec a in alarms)
                {
                    a["affirm_state"] = "1";
                    a["affirm_people"] = rq["affirm_people_id"];
                    a["user_name"] = rq["affirm_people_name"];
                    a["affirm_time"] = Now;
                }
                foreach (Rec e in FindExceptions(rq["device_id"], rq["type"]).Concat(Take("ClearedException", FindExceptions(rq["device_id"], rq["type"], "ClearedException"))))
                {
                    e["affirm_state"] = "1";
                    e["confirm_user"] = rq["affirm_people_id"];
                    e["user_name"] = rq["affirm_people_name"];
                    e["confirm_time"] = Now;
                    alarms.Add(e);
                }
                if (alarms.Count == 0)
                {
                    throw new CmsError(NotFound);
                }
                CmsReply m = new CmsReply("51427", false);
                m.Add("parameters", new string[] { "device_id", "type", "channel", "affirm_time", "affirm_people_id", "affirm_people_name" },
                    rq["device_id"], rq["type"], rq["channel"], Now, rq["affirm_people_id"], rq["affirm_people_name"]);
                Push(m);
            });
            #endregion

            #region Offices
            Save("50319", "Office", null, "IE_D_OFFICE_SAVE_RES");
            // 删除局站: with everything still in it.
            On("50321", delegate (CmsRequest rq, CmsReply rp)
            {
                HashSet<string> offices = SubTree(Get("Office", rq["office_id"]).Get("office_id"));
                foreach (Rec d in Set("Device").Where(d => offices.Contains(d.Get("office_id"))).ToList())
                {
                    Remove("Device", d);
                }
                Set("User").RemoveAll(u => offices.Contains(u.Get("office_id")));
                Set("Enterprise").RemoveAll(e => offices.Contains(e.Get("office_id")));
                Set("Office").RemoveAll(o => offices.Contains(o.Get("office_id")));
            });
            On("50231", (rq, rp) => Get("Office", rq["office_id"])["upoffice_id"] = rq["new_upoffice_id"]);
            #endregion

            #region Users
            SaveUser("50051", "IE_D_USER_SAVE_RES");
            Delete("50053", "User", "user_id");
            On("50055", (rq, rp) => Get("User", rq["user_id"])["user_pwd"] = rq["pwd"]);
            SaveUser("50071", "IE_D_ENTERPRISE_ADMIN_SAVE_RES");
            Delete("50073", "User", "user_id");
            #endregion

            #region Devices
            Save("50333", "Device", "1", "IE_D_PLATFORM_DEVICE_SAVE_RES");
            Delete("50335", "Device", "platform_device_id");
            Save("50325", "Device", "2", "IE_D_ENCODER_DEVICE_SAVE_RES");
            Delete("50327", "Device", "device_id");
            Save("50393", "Device", "3", "IE_D_DECODER_DEVICE_SAVE_RES");
            Delete("50395", "Device", "device_id");
            Save("50329", "Device", "4", "IE_D_CAMERA_DEVICE_SAVE_RES");
            Delete("50331", "Device", "camera_id");
            Save("50355", "Device", "5", "D_alarm_device_save_res");
            Delete("50351", "Device", "device_id");
            Save("50371", "Device", "6", "IE_DO_DEVICE_SAVE_RES");
            Delete("50373", "Device", "device_id");
            Save("55637", "Device", "7", "IE_SCREENWALL_DEV_SAVE_RES");
            Delete("55639", "Device", "device_id");
            Save("52409", "Device", "71", "IE_HOST_SAVE_RES");
            Delete("52411", "Device", "device_id");
            Save("50375", "Device", "8", "IE_AI_DEVICE_SAVE_RES");
            Delete("50377", "Device", "device_id");
            Save("50379", "Device", "9", "IE_SCY_DEVICE_SAVE_RES");
            Delete("50381", "Device", "device_id");
            Save("52405", "Device", "70", "IE_RECEIVER_SAVE_RES");
            Delete("52407", "Device", "device_id");
            Save("52413", "Device", "72", "IE_ANNUNCIATOR_SAVE_RES");
            Delete("52415", "Device", "device_id");

            // 摄像机备份存储: the second and third store of the camera on that encoder port.
            On("50257", delegate (CmsRequest rq, CmsReply rp)
            {
                Rec camera = Set("Device").FirstOrDefault(d => d.Get("device_kind") == "4" && d.Get("connect_device") == rq["encoder_id"] && d.Get("connect_port") == rq["port"]);
                if (camera == null)
                {
                    throw new CmsError(NotFound);
                }
                foreach (XmlElement store in rq.Nodes[0].GetElementsByTagName("StoreServer"))
                {
                    camera[store.GetAttribute("device_no") == "1" ? "s_store" : "t_store"] = store.GetAttribute("device_id");
                }
            });

            On("50299", (rq, rp) => Get("Device", rq["device_id"])["device_name"] = rq["new_name"]);
            // 归属变更: a user with fg 1, else a device.
            On("50223", (rq, rp) => Get(rq["fg"] == "1" ? "User" : "Device", rq["device_id"])["office_id"] = rq["office_id"]);
            #endregion

            WallHandlers();
            EntityHandlers();
        }
    }
}
