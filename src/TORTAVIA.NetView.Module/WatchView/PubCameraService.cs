/*
 * Keeps the static tree of public camera groups for the logged-in session. Init queries the root
 * office's groups and hangs them all under one local root group, and the PubCameraGroup property
 * runs Init on demand. SetPubCameraList fills one group with links to known devices. A logout
 * clears the groups, the root and the initialized flag, so the next access after logging in again
 * rebuilds the tree.
 */
using System;
using System.Data;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module.WatchView
{
    public partial class PubCameraService
    {
        /// <summary>
        /// 定义定义全局公共摄像机组对象
        /// </summary>
        private  static PubCameraGroup _PubCameraGroup;
        /// <summary>
        /// 定义获取_PubCameraGroup属性信息
        /// </summary>
        public static PubCameraGroup PubCameraGroup
        {
            get
            {
                // Init runs only when no root exists and the session is logged in; any exception
                // from it is swallowed, so callers can receive null.
                if (_PubCameraGroup == null && ModuleManager.Instance.Context.LoginState == LoginState.Logined)
                {
                    try
                    {
                        Init();
                    }
                    catch { }
                }
                return _PubCameraGroup;
            }
        }

        private static bool _Initialized = false;
        /// <summary>
        /// 定义公共摄像机服务对象的构造函数
        /// </summary>
        static PubCameraService()
        {
            // The static constructor runs once, so this single subscription resets the state on
            // every logout.
            ModuleManager.Instance.Logouted += Instance_Logouted;
        }

        private static void Instance_Logouted(object sender, EventArgs e)
        {
            UnInit();
        }

        public static void UnInit()
        {
            Groups.Clear();
            // m_Groups is set to null so the Groups property creates a fresh collection on the
            // next Init.
            m_Groups = null;
            _Initialized = false;
            _PubCameraGroup = null;
        }

        public static bool Initialized
        {
            get { return _Initialized; }
        }

        public static void SetPubCameraList(PubCameraGroup pcg)
        {
            ProtocolBuilder conn = new ProtocolBuilder(50629);
            ProtocolNode in_node = conn.CreateNode("IE_GET_PUBLIC_CAMERA_INFO");
            in_node.AddAttribute("camera_type_id", pcg.ID);
            string xml = conn.GetXML();
            DataSet set = DataService.Proxy.ProcessToDataSet(xml);
            // Items are cleared before the result is checked, so a failed request leaves the group
            // empty.
            pcg.Items.Clear();
            if (set != null)
            {
                DataTable table = set.Tables["IE_GET_PUBLIC_CAMERA_INFO_RES"];
                IDNameCollection<Device> devices = ModuleManager.Instance.GetAllItems<Device>();
                if (table != null)
                    foreach (DataRow row in table.Rows)
                    {
                        // Rows whose camera_id matches no known device are skipped; each kept link
                        // takes the device's name and ID.
                        Device d = devices[row["camera_id"].ToString()];
                        if (d != null)
                        {
                            PubCameraLinkItem NewItem = new PubCameraLinkItem(pcg, d);
                            NewItem.Name = d.Name;
                            NewItem.ID = d.ID;
                            pcg.Items.Add(NewItem);
                        }
                    }
            }
        }

        public static void Init()
        {
            // The flag makes repeat calls do nothing until UnInit resets it.
            if (_Initialized)
                return;

            ProtocolBuilder conn = new ProtocolBuilder(50625);
            ProtocolNode in_node = conn.CreateNode("IE_PUBLIC_CAMERA_TYPE_QUERY");
            in_node.AddAttribute("office_id", ModuleManager.Instance.RootOffice.ID);
            string xml = conn.GetXML();
            DataSet set = DataService.Proxy.ProcessToDataSet(xml);
            if (set != null)
            {
                DataTable table = set.Tables["IE_PUBLIC_CAMERA_TYPE_QUERY_RES"];
                if (table != null)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        PubCameraGroup pcg = new PubCameraGroup();
                        pcg.ID = row["camera_type_id"].ToString();
                        pcg.Name = row["camera_type_name"].ToString();
                        Groups.Add(pcg);
                    }
                }
            }

            {
                // The root is a local group with no ID and is not saved here. Every queried group
                // becomes a direct child of it.
                PubCameraGroup pcg = new PubCameraGroup();
                // If a root already exists, the new group is discarded and the existing root is
                // kept.
                if (_PubCameraGroup == null)
                {
                    foreach (PubCameraGroup i in Groups)
                    {
                        i.Parent = pcg;
                        pcg.Items.Add(i);
                    }
                    _PubCameraGroup = pcg;
                }
                // The flag is set even when the query returned nothing, which leaves an empty root
                // until UnInit.
                _Initialized = true;
            }
        }
    }
}
