/*
 * Defines the base type for loaders that run at login and three loaders that fill the shared
 * ModuleManager singleton. The office loader queries the office tree for one route, adds every
 * office to ModuleManager.Instance.Offices and then links each office to its parent. The
 * platform-device loader queries the devices of a route and turns each row into a typed device
 * object. It links each device to ModuleManager.Instance.CenterServer and to the office it belongs
 * to. The center-server loader fetches the center ID and creates the center server only when none
 * exists. The device loader finds offices by ID and reads CenterServer for every relation, so
 * offices and the center server have to be set before it runs.
 */
using System.Collections.Generic;
using ICSharpCode.Core;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;
using System.Data;
using TORTAVIA.NetView.Module;
namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 登陆加载器抽象类
    /// </summary>
    public abstract class AbstractLoginLoader:ILoginLoader
    {
        #region 方法/Method
        /// <summary>
        /// 实际加载功能
        /// </summary>
        public abstract void Load();
        
        #endregion

        #region 属性/Property
        /// <summary>
        /// 这个加载器的描述
        /// </summary>
        public virtual string Description
        {
            get
            {
                // The default description is the runtime type name plus " loading", for example
                // "OfficeLoginLoader loading".
                return this.GetType().Name+" loading";
            }
        }
        /// <summary>
        /// 宿主
        /// </summary>
        public object Owner
        {
            get
            {
                // Every loader reports the ModuleManager singleton as its owner, whatever route it
                // serves.
                return ModuleManager.Instance;
            }
        }
        /// <summary>
        /// 是否需要加载
        /// </summary>
        public virtual bool NeedLoad
        {
            get
            {
                // Loaders run by default; of the loaders here, none overrides this.
                return true;
            }
        }
        #endregion
    }
    /// <summary>
    /// 辖区加载器
    /// </summary>
    class OfficeLoginLoader:AbstractLoginLoader
    {
        /// <summary>
        /// 当前加载器所属的路由
        /// </summary>
        private Route m_Route;

        /// <summary>
        /// 默认构造函数
        /// </summary>
        /// <param name="route">所属的路由</param>
        public OfficeLoginLoader(Route route)
        {
            // The route decides which office tree is queried and whether its root also becomes the
            // global root.
            this.m_Route = route;
        }
        /// <summary>
        /// 加载辖区
        /// </summary>
        public override void Load()
        {
            // The protocol helper returns the offices of this route as a flat list; the parent
            // links are built in the two passes below.
            IList<Office> offices = Protocols.P50301_IE_OFFICETREE_QUERY(this.m_Route);
            // All offices are added first, so in the second pass a parent that comes after its
            // child in the list can still be found.
            foreach (Office office in offices)
            {
                ModuleManager.Instance.Offices.Add(office);
            }
            foreach (Office office in offices)
            {
                // The lookup by ParentOfficeID returns null when no loaded office has that ID,
                // which is how a root office shows up.
                Office parentoffice = ModuleManager.Instance.Offices[office.ParentOfficeID];
                if (parentoffice != null)
                {
                    office.ParentOffice = parentoffice;
                    parentoffice.Items.Add(office);
                }
                // An office with no parent found is a root. When several roots come back, each one
                // overwrites RootOffice, so the last root in the list wins.
                if (office.ParentOffice == null)
                {
                    // Only the root of the Primary route becomes the application-wide root office;
                    // other routes keep their root on the route alone.
                    if (m_Route.CmsType == Route.CmsEnum.Primary)
                    {
                        ModuleManager.Instance.m_RootOffice = office;                        
                    }
                    m_Route.RootOffice = office;
                }
            }
        }
    }
    /// <summary>
    /// 平台设备加载器
    /// </summary>
    class PlatformDeviceLoginLoader : AbstractLoginLoader
    {
        /// <summary>
        /// 当前加载器所属的路由
        /// </summary>
        private Route m_Route;

        /// <summary>
        /// 默认构造函数
        /// </summary>
        /// <param name="route">所属的路由</param>
        public PlatformDeviceLoginLoader(Route route)
        {
            // The route supplies the login ID, the proxy path and the scope used for the device
            // and office IDs.
            this.m_Route = route;
        }
        /// <summary>
        /// 加载
        /// </summary>
        public override void Load()
        {
            ProtocolBuilder builder = new ProtocolBuilder(50315);
            ProtocolNode node = builder.CreateNode("IE_DEVICETREE_QUERY");
            // An empty route login ID is replaced by the ID of the user who is logged in.
            if (this.m_Route.LoginID == "")//覆盖空登陆id情况
            {
                node.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
            }
            else
            {
                node.AddAttribute("user_id", this.m_Route.LoginID);
            }
            // device_kind 1 asks for platform devices rather than terminal devices, as the inline
            // note says.
            node.AddAttribute("device_kind", 1);// 1 平台设备 2 终端设备
            // The request goes to the proxy for this route's path, not to the default proxy.
            DataSet ds = Proxy.DataService.GetProxy(this.m_Route.RoutePath).ProcessToDataSet(builder.ToString());
            // A null result loads nothing and raises no error.
            if (ds != null)
            {
                DataTable dt = ds.Tables["IE_PLATFORM_DEVICE_RES"];
                foreach (DataRow dr in dt.Rows)
                {
                    PlatformDevice device=null;
                    // device_type is compared as text. For example, "4" makes a DispatchServer,
                    // "4100" a PhysicalCenterServer and "8192" a StoreGroup.
                    string deviceType = dr["device_type"].ToString();
                    if (deviceType == "1")
                    {
                        //中心服务器
                        device = new VirtualCenterServer();
                        // Only the first center-server row is registered as the global center.
                        // Later type "1" rows still become devices but do not replace it.
                        if (ModuleManager.Instance.CenterServer == null)
                        {
                            ModuleManager.Instance.CenterServer = device as VirtualCenterServer;
                        }
                    }
                    else if(deviceType=="2")
                    {
                        //数据接入服务器
                        device = new InputServer();                        
                        // The relation object is not stored here, so the link between the center
                        // server and the device rests on what its constructor does with the two
                        // arguments.
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    else if (deviceType == "4")
                    {
                        //工作服务器
                        device = new DispatchServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    else if (deviceType == "8")
                    {
                        //存储服务器
                        device = new StoreServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    else if (deviceType == "16")
                    {
                        //业务处理服务器
                        device = new BussinessServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    else if (deviceType == "32")
                    {
                        //数据库服务器
                        device = new DataBaseServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    else if (deviceType == "64")
                    {
                        //Web服务器
                        device = new WebServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    else if (deviceType == "128")
                    {
                        //AAA服务器
                        device = new AAAServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    else if (deviceType == "256")
                    {
                        //TVS服务器
                        device = new TVSServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    else if (deviceType == "512")
                    {
                        //录像调度服务器
                        device = new VideoBakeServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    else if (deviceType == "1024")
                    {
                        device = new VAUServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    else if (deviceType == "1023")
                    {
                        device = new PUDELEGATESERVER();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    else if (deviceType == "4100")
                    {
                        //物理机
                        device = new PhysicalCenterServer();
                        // A physical machine is tied to the center with VirtualRelation; every
                        // other type that builds a device uses MasterRelation.
                        new VirtualRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    else if (deviceType == "0")
                    {
                        //平台物理设备 
                        device = new PlatformDevice();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);    
                    }
                    else if (deviceType == "4200")
                    {
                        device = new VirtualF5InputServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    else if (deviceType == "4400") 
                    {
                        device = new BackupDispatchServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    else if (deviceType == "4800") 
                    {
                        device = new BackupStoreServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    else if (deviceType == "4900") 
                    {
                        device = new BackupVAUServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    else if (deviceType == "5000") 
                    {
                        device = new BackupInputServer();
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }                   
                    else if(deviceType=="8456")
                    {
                        //设备接入组
                        //不实现如何操作
                    }
                    else if (deviceType == "8192")
                    {                        
                        //存储组则实现加到中心或设备下面
                        device = new StoreGroup();
                        //父总资源下
                        new MasterRelation(ModuleManager.Instance.CenterServer, device);
                    }
                    // device stays null for an unknown code and also for "8456", which has an
                    // empty branch. Both are logged, raised as a business error and skipped.
                    if (device == null)
                    {
                        BussinessErrorEventArgs args = new BussinessErrorEventArgs();
                        args.ErrorMessage = "未知的平台设备类型！device_type:" + deviceType;
                        LoggingService.Error(args.ErrorMessage);
                        ModuleManager.Instance.OnBussinessError(args);
                        continue;
                    }                    
                    device.Name = dr["device_name"].ToString();
                    // The device ID is scoped to the route, so the same raw ID from two routes
                    // gives two different keys.
                    device.ID = RouteService.IDWithRoute(dr["device_id"].ToString(), this.m_Route);
                    device.m_DBState = dr["login_state"].ToString();
                    device.IncludedRoute = this.m_Route;                    
                    //挂载辖区
                    Office office = ModuleManager.Instance.Offices[RouteService.IDWithRoute(dr["office_id"].ToString(), this.m_Route)];
                    if (office != null)
                    {
                        device.ParentOffice = office;
                        office.Items.Add(device);
                    }

                }
            }
        }
    }
    /// <summary>
    /// 中心服务器的详细信息加载器
    /// </summary>
    class CenterServerDetailLoginLoader : AbstractLoginLoader
    {
		public override string Description
		{
			get
			{
				return "载入中心服务器详细信息...";
			}
		}
        /// <summary>
        /// 载入运行中心的运行参数
        /// </summary>
        public override void Load()
        {
            // Nothing happens once a center server exists, for example after the device loader has
            // already registered one.
            if (ModuleManager.Instance.CenterServer == null)
            {
                ProtocolBuilder builder = new ProtocolBuilder("50311");
                builder.CreateNode("IE_GET_CMSID");
                // This query uses the default proxy, not a route-specific one. The CMS ID is read
                // from row 0 of IE_GET_CMSID_RES.
                DataSet ds = DataService.Proxy.ProcessToDataSet(builder.GetXML());
                if (ds != null)
                {
                    //id
                    ModuleManager.Instance.Context.CMSID = ds.Tables["IE_GET_CMSID_RES"].Rows[0]["ServiceID"].ToString();
                    try
                    {
                        // Only the text "1" turns on the control-contest mode. A missing column
                        // throws, and the catch below turns that into false.
                        ModuleManager.Instance.IsControlContestSystem = ds.Tables["IE_GET_CMSID_RES"].Rows[0]["ControlManager"].ToString() == "1";
                    }
                    catch
                    {
                        LoggingService.Error("争控权限获取失败.默认为非争控系统.");
                        ModuleManager.Instance.IsControlContestSystem = false;
                    }
                }
                else
                {
                    // With no reply the loader throws before it creates a center server, so
                    // CenterServer stays null.
                    throw new TORTAVIAException("无法获取中心的ID.");
                }
                // The new center server takes the CMS ID just read as its ID.
                ModuleManager.Instance.CenterServer = new VirtualCenterServer();
                ModuleManager.Instance.CenterServer.ID = ModuleManager.Instance.Context.CMSID;
                
                
            }
        }
    }
}
