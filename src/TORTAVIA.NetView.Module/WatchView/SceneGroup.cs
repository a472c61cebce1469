/*
 * Holds the logged-in user's scene tree: SceneGroup folders that contain subgroups and
 * SceneLinkItem shortcuts to devices. SceneService loads the tree once per login from two server
 * queries. The first returns the flat list of scenes, which are linked into parents and children;
 * the second returns every device shortcut, each attached to its scene. Logout clears the cache
 * through a handler registered in the static constructor. Creating, saving and deleting groups or
 * shortcuts sends a data service request and updates the in-memory Items lists; deleting a group
 * sends its own delete and then deletes each child in turn.
 */
using TORTAVIA.NetView.Proxy;
using System.Data;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;
using System;
using System.Collections.Generic;

namespace TORTAVIA.NetView.Module.WatchView
{
    #region SceneItemEventArgs

    /// <summary>
    /// Event data carrying one scene item, fixed at construction.
    /// </summary>
    public class SceneItemEventArgs : EventArgs
    {
        private SceneBaseItem m_Item = null;

        public SceneBaseItem Item
        {
            get
            {
                return m_Item;
            }
        }

        public SceneItemEventArgs(SceneBaseItem item)
        {
            m_Item = item;
        }

    }

    #endregion

    public class SceneService
    {
        /// <summary>
        /// Every loaded group keyed by ID, used to resolve parent and scene IDs during Init; groups
        /// created later through CreateSceneGroup or CreateRootSceneGroup are not added to it.
        /// </summary>
        private static IDNameCollection<SceneGroup> m_Groups;

        private static IDNameCollection<SceneGroup> Groups
        {
            get
            {
                if (m_Groups == null)
                {
                    m_Groups = new IDNameCollection<SceneGroup>();
                }
                return m_Groups;
            }
        }
        private static SceneGroup _SceneGroup;

        /// <summary>
        /// Only valid after Init has finished: saves a new parentless group and makes it the root,
        /// replacing any loaded root; otherwise it throws TORTAVIAException.
        /// </summary>
        public static SceneGroup CreateRootSceneGroup(string groupName)
        {
            if (Initialized)
            {
                SceneGroup sg = new SceneGroup();
                sg.Name = groupName;
                sg.Save();
                _SceneGroup = sg;
                return sg;
            }
            else
            {
                throw new TORTAVIAException("CreateRootSceneGroup Error.");
            }
        }

        public static SceneGroup SceneGroup
        {
            get
            {
                // Loads lazily on the first read while logged in. A failed load is swallowed, the
                // getter returns whatever root was set before the failure (possibly null), and
                // _Initialized stays false so the next read retries.
                if (!_Initialized
                    && ModuleManager.Instance.Context.LoginState == LoginState.Logined)
                {
                    try
                    {
                        Init();
                    }
                    catch
                    {

                    }

                }
                return _SceneGroup;
            }
        }

        /// <summary>
        /// Ties the cache to the session: logout clears it, so the next user's first read loads
        /// fresh data.
        /// </summary>
        static SceneService()
        {
            ModuleManager.Instance.Logouted += new EventHandler<EventArgs>(Instance_Logouted);
        }

        static void Instance_Logouted(object sender, EventArgs e)
        {
            UnInit();
        }

        /// <summary>
        /// Drops the groups and the root and clears the flag, so the next SceneGroup read or Init
        /// call reloads from the server.
        /// </summary>
        public static void UnInit()
        {
            Groups.Clear();
            m_Groups = null;
            _Initialized = false;
            _SceneGroup = null;
        }

        private static bool _Initialized = false;

        public static bool Initialized
        {
            get
            {
                return _Initialized;
            }
        }

        public static void Init()
        {
            // After a successful load, later calls do nothing; call UnInit first to force a
            // reload.
            if (_Initialized) return;

            Groups.Clear();
            _SceneGroup = null;


            ProtocolBuilder proto = new ProtocolBuilder(50215);
            ProtocolNode node = proto.CreateNode("IE_SCENE_LOAD");
            node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
            DataSet ds = DataService.Proxy.ProcessToDataSet(proto.GetXML());
            if (ds != null)
            {
                DataTable table = ds.Tables["IE_SCENE_LOAD_RES"];
                if (table != null)
                {
                    // Each row is one scene plus its parent's ID; parents are resolved only after
                    // all rows are read, so row order does not matter.
                    foreach (DataRow row in table.Rows)
                    {
                        SceneGroup group = new SceneGroup();
                        group.ID = row["scene_id"].ToString();
                        group.Name = row["scene_name"].ToString();
                        group.ParentID = row["up_scene"].ToString();
                        Groups.Add(group);
                    }
                }
            }

            // _SceneGroup was reset above, so in Init this branch always runs.
            if (_SceneGroup == null)
            {
                foreach (SceneGroup group in Groups)
                {
                    // A group whose parent ID matches no loaded group stays parentless; if several
                    // groups are parentless, the last one in Groups becomes _SceneGroup.
                    SceneGroup parentGroup = Groups[group.ParentID];
                    if (parentGroup != null)
                    {
                        group.Parent = parentGroup;
                        parentGroup.Items.Add(group);
                    }

                    if (group.Parent == null)
                    {
                        _SceneGroup = group;
                    }
                }
            }

            //加载设备列表
            proto = new ProtocolBuilder(50217);
            node = proto.CreateNode("IE_SCENE_DEVICE_LOAD");
            // Shortcuts for all scenes come back in one request and are matched to groups by
            // scene_id.
            node.AddAttribute("scene_id", "");
            node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
            ds = DataService.Proxy.ProcessToDataSet(proto.GetXML());
            if (ds != null && ds.Tables["IE_SCENE_DEVICE_LOAD_RES"] != null)
            {
                DataTable table = ds.Tables["IE_SCENE_DEVICE_LOAD_RES"];

                IDNameCollection<Device> devices = ModuleManager.Instance.GetAllItems<Device>();

                foreach (DataRow row in table.Rows)
                {
                    SceneGroup group = Groups[row["scene_id"].ToString()];
                    Device device = devices[row["device_id"].ToString()];
                    // Rows whose scene or device is not loaded are skipped without notice.
                    if (group != null && device != null)
                    {
                        SceneLinkItem linkItem = new SceneLinkItem(group, device);
                        linkItem.Name = row["shortcut_name"].ToString();
                        linkItem.ID = row["shortcut_id"].ToString();

                        group.Items.Add(linkItem);
                    }
                }
            }


            // Set only after both queries finish, so an exception part way through leaves the
            // service uninitialized.
            _Initialized = true;
        }
    }

    #region SceneBaseItem

    /// <summary>
    /// Shared parent link for groups and shortcuts: ParentID holds the raw ID from the load, while
    /// Parent is the resolved object.
    /// </summary>
    public abstract class SceneBaseItem : BaseItem
    {
        private string m_ParentID;

        internal string ParentID
        {
            get
            {
                return m_ParentID;
            }
            set
            {
                m_ParentID = value;
            }
        }

        private SceneGroup m_Parent;

        public virtual SceneGroup Parent
        {
            get
            {
                return m_Parent;
            }
            internal set
            {
                m_Parent = value;
            }
        }

        /// <summary>
        /// Runs the base delete, removes this item from its parent's Items, then disposes it;
        /// SceneGroup.InternalDelete depends on that removal for its delete loop to move forward.
        /// </summary>
        protected internal override void InternalDelete()
        {
            base.InternalDelete();

            if (Parent != null)
            {
                Parent.Items.Remove(this);
            }

            this.Dispose();
        } 
    }
    #endregion

    #region SceneGroup

    public class SceneGroup : SceneBaseItem
    {
        private IDNameCollection<SceneBaseItem> m_Items;

        public IDNameCollection<SceneBaseItem> Items
        {
            get
            {
                if (m_Items == null)
                {
                    m_Items = new IDNameCollection<SceneBaseItem>();
                }
                return m_Items;
            }
        }

        /// <summary>
        /// Disposes each child that implements IDisposable, so disposing a group disposes its whole
        /// subtree; Items is then emptied.
        /// </summary>
        public override void Dispose()
        {
            foreach (IIDName obj in this.Items)
            {
                IDisposable disposable = obj as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            this.Items.Clear();

            base.Dispose();
        }

        /// <summary>
        /// Parent must be set before saving, since up_scene comes from it. Returns the server's
        /// scene_id from the first result row, or the base result when no table comes back.
        /// </summary>
        protected internal override string InternalSave()
        {
            ProtocolBuilder proto = new ProtocolBuilder(50211);
            ProtocolNode node = proto.CreateNode("IE_SCENE_CREATE");
            if (this.Parent == null)
            {
                node.AddAttribute("up_scene", "");
            }
            else
            {
                node.AddAttribute("up_scene", this.Parent.ID);
            }
            node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
            node.AddAttribute("scene_name", this.Name);
            node.AddAttribute("scene_id", this.ID);

            DataSet ds = DataService.Proxy.ProcessToDataSet(proto.GetXML());
            if (ds != null && ds.Tables["IE_SCENE_CREATE_RES"] != null)
            {
                DataTable table = ds.Tables["IE_SCENE_CREATE_RES"];
                return table.Rows[0]["scene_id"].ToString();
            }
            else
            {
                return base.InternalSave();
            }
        }

        protected internal override void InternalDelete()
        {
            ProtocolBuilder proto = new ProtocolBuilder(50213);
            ProtocolNode node = proto.CreateNode("IE_SCENE_DELETE");
            node.AddAttribute("scene_id", this.ID);
            DataService.Proxy.ProcessToDataSet(proto.GetXML());

            // Uses Items[0] on each pass rather than foreach, because each child's delete removes
            // it from Items through SceneBaseItem.InternalDelete; the loop ends only once every
            // child has removed itself.
            while (this.Items.Count > 0)
            {
                this.Items[0].Delete();
            }

            base.InternalDelete();
        }

        /// <summary>
        /// Sets Parent before Save so the create request names this group as up_scene; the child is
        /// added to Items only after the save.
        /// </summary>
        public SceneGroup CreateSceneGroup(string name)
        {
            SceneGroup group = new SceneGroup();
            group.Name = name;
            group.Parent = this;
            group.Save();
            this.Items.Add(group);

            return group;
        }

        /// <summary>
        /// The constructor sets Parent so InternalSave can send this group's ID as scene_id.
        /// </summary>
        public SceneLinkItem CreateLinkItem(TORTAVIA.NetView.Module.Entity.Device device, string name)
        {
            SceneLinkItem item = new SceneLinkItem(this, device);
            item.Name = name;
            item.Save();
            this.Items.Add(item);

            return item;
        }
    }
    #endregion

    #region SceneLinkItem

    /// <summary>
    /// A named shortcut from a scene group to a device; the device is fixed at construction.
    /// </summary>
    public class SceneLinkItem : SceneBaseItem
    {
        private TORTAVIA.NetView.Module.Entity.Device m_Device;

        public TORTAVIA.NetView.Module.Entity.Device Device
        {
            get
            {
                return m_Device;
            }
        }



        /// <summary>
        /// These constructors leave either the group or the device null, but InternalSave reads
        /// both Parent.ID and Device.ID, so both must be set before saving.
        /// </summary>
        internal SceneLinkItem(TORTAVIA.NetView.Module.Entity.Device device)
            : this(null, device)
        {
        }

        internal SceneLinkItem(SceneGroup group)
            : this(group, null)
        {
        }

        public SceneLinkItem(SceneGroup group, TORTAVIA.NetView.Module.Entity.Device device)
        {
            m_Device = device;
            this.Parent = group;
        }

        protected internal override void InternalDelete()
        {
            ProtocolBuilder proto = new ProtocolBuilder(50221);
            ProtocolNode node = proto.CreateNode("IE_DEVICE_SHORTCUT_DELETE");
            node.AddAttribute("shortcut_id", this.ID);
            DataService.Proxy.ProcessToDataSet(proto.GetXML());

            base.InternalDelete();
        }

        /// <summary>
        /// Adds the shortcut on the server and runs the base save, ignoring its return value. It
        /// then takes the new ID from the shortcut_id column, or failing that device_shortcut_id,
        /// in the first result row; with neither, it returns an empty string.
        /// </summary>
        protected internal override string InternalSave()
        {
            ProtocolBuilder proto = new ProtocolBuilder(50219);
            ProtocolNode node = proto.CreateNode("IE_DEVICE_SHORTCUT_ADD");
            node.AddAttribute("scene_id", this.Parent.ID);
            node.AddAttribute("device_id", this.Device.ID);
            node.AddAttribute("shortcut_name", this.Name);
            node.AddAttribute("shortcut_id", this.ID);
            node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
            DataSet ds = DataService.Proxy.ProcessToDataSet(proto.GetXML());


            base.InternalSave();

            if (ds != null)
            {
                if (ds.Tables["IE_DEVICE_SHORTCUT_ADD_RES"] != null)
                {
                    if (ds.Tables["IE_DEVICE_SHORTCUT_ADD_RES"].Columns.Contains("shortcut_id"))
                    {
                        return ds.Tables["IE_DEVICE_SHORTCUT_ADD_RES"].Rows[0]["shortcut_id"].ToString();
                    }
                    if (ds.Tables["IE_DEVICE_SHORTCUT_ADD_RES"].Columns.Contains("device_shortcut_id"))
                    {
                        return ds.Tables["IE_DEVICE_SHORTCUT_ADD_RES"].Rows[0]["device_shortcut_id"].ToString();
                    }
                }
            }

            return "";
        }
    }

    #endregion
}
