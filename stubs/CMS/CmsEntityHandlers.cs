// Stand-in for the CMS server, part 3: the requests of the entity model (TORTAVIA.NetView.Module Entity) beyond the device tree and
// the plain saves: regions, enterprises and their quotas, user groups with their customers and device rights
// (set UserGroup, GroupPrivilege), the camera's store, presets (set Preset), PTZ and control, the links of a
// virtual server (set Access), ping and restart of a device; and the PTZ commands the video player sends (ControlPtz).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace TORTAVIA.NetView.Proxy.DllImport
{
    public static partial class CmsServer
    {
        static readonly string[] CustomerColumns = { "user_id", "user_name", "user_level", "login_count", "user_state", "email", "phone", "login_client_type", "authen_type", "iValidTime" };

        /// <summary>The device of a request, which must be of that device_kind.</summary>
        static Rec DeviceOf(string id, string kind)
        {
            Rec d = Get("Device", id);
            if (d.Get("device_kind") != kind)
            {
                throw new CmsError(Unsupported);
            }
            return d;
        }

        static bool Online(Rec d)
        {
            string[] state;
            return !StateFields.TryGetValue(d.Get("device_kind"), out state) || d.Get(state[0]) == state[1];
        }

        /// <summary>
        /// A PTZ command of the video player, which sends it to the CMS at the address it was given: the CMS hands it to a
        /// controllable camera, which keeps the last one (ptz_command; ptz_param 0 start, 1 stop, or the preset number;
        /// ptz_speed); going to a preset (18) turns the camera to it. 0, or the error code of the refusal.
        /// </summary>
        public static int ControlPtz(string ip, int port, string cameraId, int command, int param, int speed)
        {
            lock (Sync)
            {
                EnsureLoaded();
                if (ip != Config("ip") || port.ToString() != Config("port"))
                {
                    return CannotConnect;
                }
                if (m_Session == null)
                {
                    return NotLoggedIn;
                }
                Rec camera = Find("Device", cameraId);
                if (camera == null || camera.Get("device_kind") != "4")
                {
                    return NotFound;
                }
                if (camera.Get("is_controlable") != "1")
                {
                    return Unsupported;
                }
                camera["ptz_command"] = command.ToString();
                camera["ptz_param"] = param.ToString();
                camera["ptz_speed"] = speed.ToString();
                if (command == 18)
                {
                    camera["preset"] = param.ToString();
                }
                return 0;
            }
        }

        static void EntityHandlers()
        {
            #region Regions (provinces are regions with parent 0, cities hang on a province)
            On("50281", delegate (CmsRequest rq, CmsReply rp)
            {
                Rec r = Store("Region", new Rec { { "region_id", rq["province_id"] }, { "region_name", rq["province_name"] }, { "parent_id", "0" } }, null);
                rp.Add("IE_PROVINCE_SAVE_RES", new string[] { "province_id" }, r.Get("region_id"));
            });
            On("50283", delegate (CmsRequest rq, CmsReply rp)
            {
                string id = Get("Region", rq["province_id"]).Get("region_id");
                Set("Region").RemoveAll(r => r.Get("region_id") == id || r.Get("parent_id") == id);
            });
            On("50285", delegate (CmsRequest rq, CmsReply rp)
            {
                string province = Get("Region", rq["province_id"]).Get("region_id");
                Rec r = Store("Region", new Rec { { "region_id", rq["city_id"] }, { "region_name", rq["city_name"] }, { "parent_id", province } }, null);
                rp.Add("IE_CITY_SAVE_RES", new string[] { "city_id" }, r.Get("region_id"));
            });
            On("50287", (rq, rp) => Set("Region").Remove(Get("Region", rq["city_id"])));
            #endregion

            #region Enterprises
            // 企业保存: its users move with it to its office.
            On("50061", delegate (CmsRequest rq, CmsReply rp)
            {
                Rec e = Store("Enterprise", rq.Body, null);
                foreach (Rec u in Set("User").Where(u => u.Get("enterprise_id") == e.Get("enterprise_id")))
                {
                    u["office_id"] = e.Get("office_id");
                }
                rp.Add("IE_D_ENTERPRISE_SAVE_RES", new string[] { "enterprise_id" }, e.Get("enterprise_id"));
            });
            // 企业删除: with its administrator, its customers and their groups.
            On("50063", delegate (CmsRequest rq, CmsReply rp)
            {
                string id = Get("Enterprise", rq["enterprise_id"]).Get("enterprise_id");
                HashSet<string> users = new HashSet<string>(Set("User").Where(u => u.Get("enterprise_id") == id).Select(u => u.Get("user_id")));
                Set("UserGroup").RemoveAll(g => users.Contains(g.Get("user_id")));
                Set("User").RemoveAll(u => users.Contains(u.Get("user_id")));
                Set("Enterprise").RemoveAll(e => e.Get("enterprise_id") == id);
            });

            // 配额: the user's limits (-1 none) and what the cameras of the enterprise's offices use (records in MB).
            On("59003", delegate (CmsRequest rq, CmsReply rp)
            {
                Rec user = Get("User", rq["user_id"]);
                HashSet<string> offices = SubTree(EnterpriseOffice(user));
                HashSet<string> cameras = new HashSet<string>(Set("Device").Where(d => d.Get("device_kind") == "4" && offices.Contains(d.Get("office_id"))).Select(d => d.Get("device_id")));
                long bytes = Set("RecordFile").Where(f => cameras.Contains(f.Get("camera_id"))).Sum(f => Convert.ToInt64(f.Get("file_size")));
                rp.Add("IE_GET_VIEWCONTROLBYU", new string[] { "MaxchannelNum", "viewNum", "MaxSpace", "viewSpace" },
                    user.Get("max_channel_num"), cameras.Count.ToString(), user.Get("max_space"), (bytes >> 20).ToString());
            });
            #endregion

            #region User groups and customers
            // 用户组: the groups a user (an enterprise administrator) made.
            On("50021", (rq, rp) => rp.Rows("IE_USER_GROUP", new string[] { "user_group_id", "user_group_name", "iStateFlag" },
                Set("UserGroup").Where(g => g.Get("user_id") == rq["login_user_id"] && g.Get("user_group_name").Contains(rq["user_group_name"]))));
            // 新建用户组, or with user_group_id its new name.
            On("50023", delegate (CmsRequest rq, CmsReply rp)
            {
                Rec fields = new Rec { { "user_group_id", rq["user_group_id"] }, { "user_group_name", rq["user_group_name"] } };
                if (rq["user_group_id"] == "")
                {
                    fields["user_id"] = rq["login_user_id"];
                }
                rp.Add("IE_USER_GROUP_ADD_RES", new string[] { "user_group_id" }, Store("UserGroup", fields, null).Get("user_group_id"));
            });
            On("50027", delegate (CmsRequest rq, CmsReply rp)
            {
                string id = Get("UserGroup", rq["user_group_id"]).Get("user_group_id");
                Set("User").RemoveAll(u => u.Get("user_group_id") == id);
                Set("GroupPrivilege").RemoveAll(p => p.Get("user_group_id") == id);
                Set("UserGroup").RemoveAll(g => g.Get("user_group_id") == id);
            });
            // 设备权限 of a group (login_user_id is the group), and their change.
            On("50029", (rq, rp) => rp.Rows("IE_USER_DEVICE", new string[] { "device_id", "privilege_flag" },
                Set("GroupPrivilege").Where(p => p.Get("user_group_id") == rq["login_user_id"])));
            On("50025", delegate (CmsRequest rq, CmsReply rp)
            {
                string id = Get("UserGroup", rq["user_group_id"]).Get("user_group_id");
                foreach (XmlElement e in rq.Nodes[0].GetElementsByTagName("IE_DEVICE_PRIVILEGE"))
                {
                    Rec p = Rec.Of(e);
                    Set("GroupPrivilege").RemoveAll(x => x.Get("user_group_id") == id && x.Get("device_id") == p.Get("device_id"));
                    p["user_group_id"] = id;
                    Set("GroupPrivilege").Add(p);
                }
            });
            // 停用/启用: type 2 a group, else a user (1 enterprise administrator, 3 customer); action is the new state.
            On("50097", delegate (CmsRequest rq, CmsReply rp)
            {
                if (rq["type"] == "2")
                {
                    Get("UserGroup", rq["id"])["iStateFlag"] = rq["action"];
                }
                else
                {
                    Get("User", rq["id"])["user_state"] = rq["action"];
                }
            });

            On("50013", (rq, rp) => rp.Rows("IE_USER", CustomerColumns, Set("User").Where(u => u.Get("user_group_id") == rq["user_group_id"]
                && u.Get("user_state") != "3" && u.Get("user_name").Contains(rq["user_name"]))));
            SaveUser("50011", "IE_USER_ADD_RES");
            SaveUser("50015", "IE_USER_UPDATE_RES");
            Delete("50019", "User", "user_id");
            On("50017", (rq, rp) => Get("User", rq["user_id"])["user_pwd"] = rq["user_pwd"]);
            #endregion

            #region Cameras
            // 存储查询: the store server of the camera on that encoder port.
            On("50347", (rq, rp) => rp.Rows("IE_D_STORE_QUERY_RES", new string[] { "store_server_id=device_id", "device_type" },
                from c in Set("Device")
                where c.Get("device_kind") == "4" && c.Get("connect_device") == rq["encoder_id"] && c.Get("connect_port") == rq["outport"]
                let s = Find("Device", c.Get("store_server_id"))
                where s != null
                select s));

            On("50803", (rq, rp) => rp.Rows("PRESET", new string[] { "preset", "description" }, Set("Preset").Where(p => p.Get("camera_id") == rq["camera_id"])));

            // 云台: a controllable camera; operation 39 turns it to one of its presets.
            On("50601", delegate (CmsRequest rq, CmsReply rp)
            {
                Rec camera = DeviceOf(rq["PUID"], "4");
                XmlElement ptz = rq.Nodes.FirstOrDefault(n => n.Name == "IE_PTZ");
                if (camera.Get("is_controlable") != "1" || ptz == null)
                {
                    throw new CmsError(Unsupported);
                }
                string preset = ptz.GetAttribute("nPara1").Trim();
                if (ptz.GetAttribute("nOpId").Trim() == "39")
                {
                    if (!Set("Preset").Any(p => p.Get("camera_id") == camera.Get("device_id") && p.Get("preset") == preset))
                    {
                        throw new CmsError(NotFound);
                    }
                    camera["preset"] = preset;
                }
            });

            // 控制权: flag 1 request, 3 lock (take it), 2 release, 4 unlock (give it back); ErrorCode 1 names who holds it.
            On("50605", delegate (CmsRequest rq, CmsReply rp)
            {
                Rec camera = DeviceOf(rq["camera_id"], "4");
                if (camera.Get("control_user") != "" && camera.Get("control_user") != rq["user_id"])
                {
                    rp.ErrorCode = 1;
                    rp.Add("IE_CAMERAID", new string[] { "camera_id", "user_name" }, camera.Get("device_id"), camera.Get("control_user_name"));
                    return;
                }
                bool take = rq["flag"] == "1" || rq["flag"] == "3";
                camera["control_user"] = take ? rq["user_id"] : "";
                camera["control_user_name"] = take ? rq["user_name"] : "";
            });
            #endregion

            #region Servers and encoders
            // 虚拟接入: fg 1 links the listed devices to the virtual server, fg 2 unlinks them.
            On("50259", delegate (CmsRequest rq, CmsReply rp)
            {
                string server = Get("Device", rq["virtual_access_id"]).Get("device_id");
                foreach (XmlElement a in rq.Nodes[0].GetElementsByTagName("access"))
                {
                    string id = a.GetAttribute("id").Trim();
                    Set("Access").RemoveAll(x => x.Get("virtual_access_id") == server && x.Get("platform_device_id") == id);
                    if (rq["fg"] == "1")
                    {
                        Set("Access").Add(new Rec { { "virtual_access_id", server }, { "platform_device_id", id } });
                    }
                }
            });

            // Ping: one row for each device node1..nodeN, in order: 0 on line, 1 off line; time in ms.
            On("55971", delegate (CmsRequest rq, CmsReply rp)
            {
                for (int i = 1; rq.Nodes.Count > 0 && rq.Nodes[0]["node" + i] != null; i++)
                {
                    Rec d = Get("Device", rq.Nodes[0]["node" + i].GetAttribute("device_id").Trim());
                    rp.Add("Ping", new string[] { "errorcode", "time" }, Online(d) ? "0" : "1", Config("latency_ms"));
                }
            });

            // 编码器重启 (sub_type 50829): an on-line encoder drops off line and comes back.
            On("50811", delegate (CmsRequest rq, CmsReply rp)
            {
                Rec encoder = DeviceOf(rq["encoder_id"], "2");
                if (rq["sub_type"] != "50829")
                {
                    throw new CmsError(Unsupported);
                }
                if (!Online(encoder))
                {
                    throw new CmsError(Offline);
                }
                string id = encoder.Get("device_id");
                SetDeviceOnline(id, false);
                Post(() => SetDeviceOnline(id, true));
            });
            On("50205", (rq, rp) => DeviceOf(rq["encoderId"], "2")["pswd"] = "");
            #endregion
        }
    }
}
