/*
 * Loads the platform servers a route reports. For each row it creates the server class matching
 * device_type and hangs it under the center server. Load sends the 50315 IE_DEVICETREE_QUERY with
 * device_kind set to Platform to the route's proxy and reads IE_PLATFORM_DEVICE_RES. Every
 * recognised type other than "1" and "4100" is tied to ModuleManager.Instance.CenterServer with a
 * MasterRelation, and "4100" gets a VirtualRelation. CenterServer is read as it stands at each
 * row, so it must already be set, either by CenterServerDetailLoginLoader or by an earlier type
 * "1" row.
 */
using System.Data;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;

namespace TORTAVIA.NetView.Module
{
    //平台设备载入器
    public class PlatformDeviceLoginLoader : AbstractLoginLoader
    {
        /// <summary>
        /// Route whose proxy is queried and whose identity qualifies the device and office IDs.
        /// </summary>
        private Route m_Route;

        public PlatformDeviceLoginLoader(Route route)
        {
            m_Route = route;
        }

        public override void Load()
        {
            ProtocolBuilder proto = new ProtocolBuilder(50315);
            ProtocolNode node = proto.CreateNode("IE_DEVICETREE_QUERY");
            //如果设备区域访问授权
            if (m_Route.LoginID == "")
            {
                node.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
            }
            else
            {
                node.AddAttribute("user_id", m_Route.LoginID);
            }
            //获取设备类型为平台设备
            node.AddAttribute("device_kind", (int) DeviceKind.Platform);
            //设置是否延时登录
            this.AddDelayProtocalNode(node);
            DataSet ds = DataService.GetProxy(m_Route.RoutePath).ProcessToDataSet(proto.ToString());
            if (ds != null)
            {
                //如果协议返回表不为空
                DataTable resTable = ds.Tables["IE_PLATFORM_DEVICE_RES"];
                PlatformDevice device;

                // There is no CheckVisiable filter and no per-row try. Every row is processed, and
                // an exception in one row ends the load.
                foreach (DataRow row in resTable.Rows)
                {
                        
                    // device is reset for each row, so an unmatched type leaves it null and takes
                    // the error branch below.
                    device = null;
                        
                    //获得协议返回的平台设备类型
                    string type = row["device_type"].ToString();
                    //如果为虚拟中心类型
                    if (type == "1")
                    {
                        // Type codes are compared as exact, untrimmed strings, not as bit flags.
                        // "3" or " 2" matches no branch and is reported as unknown.
                        device = new VirtualCenterServer();
                        if (ModuleManager.Instance.CenterServer == null)
                        {
                            // A virtual center becomes the module's CenterServer only if none
                            // exists yet. Otherwise the earlier one stays, and this object is
                            // still named and added to its office below, but not as the center.
                            ModuleManager.Instance.CenterServer = device as VirtualCenterServer;
                        }
                    }
                    //如果为输入服务器类型
                    else if (type == "2")
                    {
                        device = new InputServer();
                        // The relation is made with CenterServer as it stands now; if no center
                        // has been set yet, null is passed.
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    //如果为调度服务器
                    else if (type == "4")
                    {
                        device = new DispatchServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    //如果为存储服务器
                    else if (type == "8")
                    {
                        device = new StoreServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    //如果为业务服务器
                    else if (type == "16")
                    {
                        device = new BussinessServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    //如果为数据库服务器
                    else if (type == "32")
                    {
                        device = new DataBaseServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    //如果为WEB服务器
                    else if (type == "64")
                    {
                        device = new WebServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    //如果为AAA服务器
                    else if (type == "128")
                    {
                        device = new AAAServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    //如果为电子地图服务器
                    else if (type == "256")
                    {
                        device = new TVSServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    //如果为录像备份服务器
                    else if (type == "512")
                    {
                        device = new VideoBakeServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    //如果为VAU服务器
                    else if (type == "1024")
                    {
                        device = new VAUServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    //如果为录像转存服务器
                    else if (type == "1025")
                    {
                        // Neighbouring codes map to unrelated classes: 1023 is PUDELEGATESERVER,
                        // 1024 VAUServer and 1025 TranscodeServer. A wrong code gives a wrong type
                        // rather than an error.
                        device = new TranscodeServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    //如果为图片存储服务器
                    else if (type == "768")
                    {
                        device = new PictureStoreServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    else if (type == "1023")
                    {
                        device = new PUDELEGATESERVER();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    //如果为物理中心类型
                    else if (type == "4100")
                    {
                        device = new PhysicalCenterServer();
                        // The physical center is attached with a VirtualRelation instead of the
                        // MasterRelation used for the other server types.
                        new VirtualRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    //如果为普通平台设备类型（为老平台兼容）
                    else if (type == "0")
                    {
                        device = new PlatformDevice();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    else if (type == "4200")
                    {
                        device = new VirtualF5InputServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    //如果为备调度服务器
                    else if (type == "4400")
                    {
                        device = new BackupDispatchServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    //如果为备存储服务器
                    else if (type == "4800")
                    {
                        device = new BackupStoreServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    //如果为备VAU服务器
                    else if (type == "4900")
                    {
                        device = new BackupVAUServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    else if (type == "5000")
                    {
                        device = new BackupInputServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    else if (type == "8192")
                    {
                        device = new StoreGroup();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }

                    if (device == null)
                    {
                        // An unknown type is logged and raised through OnBussinessError. The row
                        // is otherwise ignored: no relation is made and nothing is added to an
                        // office.
                        BussinessErrorEventArgs e = new BussinessErrorEventArgs();
                        e.ErrorMessage = "未知的平台设备类型！device_type:" + type;
                        LoggingService.Error(e.ErrorMessage);
                        ModuleManager.Instance.OnBussinessError(e);
                    }
                    else
                    {
                        // The name, route-qualified ID, raw login_state and route are set only for
                        // created devices, after the branch above has already made the relation.
                        device.Name = row["device_name"].ToString();
                        device.ID = RouteService.IDWithRoute(row["device_id"].ToString(), m_Route);
                        device.m_DBState = row["login_state"].ToString();
                        device.IncludedRoute = m_Route;
                        Office office = ModuleManager.Instance.Offices[RouteService.IDWithRoute(row["office_id"].ToString(), m_Route)];
                        // A device whose office is missing keeps its relation to the center but is
                        // placed under no office.
                        if (office != null)
                        {
                            device.ParentOffice = office;
                            office.Items.Add(device);
                        }
                    }

                }
            }
        }
    }
}
