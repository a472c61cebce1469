/*
 * Base for loaders that run at login or when an office is refreshed. RefreshDeviceInOffice stores
 * the office and puts the loader into delay-load mode before it calls Load. That mode decides
 * whether AddDelayProtocalNode adds values to request nodes and whether CheckVisiable looks
 * anything up. DeleteDirtyData asks the server which devices to drop for an office and deletes the
 * matching local items. The device-delete loader runs only that step on refresh and loads nothing
 * at login.
 */
using System;
using System.Data;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module.Collection;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module
{
    public abstract class AbstractLoginLoader : ILoginLoader
    {
        public virtual string Description
        {
            get { return this.GetType().Name + " loading"; }
        }

        public object Owner
        {
            get { return ModuleManager.Instance; }
        }

        /// <summary>
        /// Office of the current refresh; when it is null the request sends "-1" as office_id.
        /// </summary>
        internal Office m_DelayOffice = null;

        internal bool m_IsDelayLoad = false;

        /// <summary>
        /// Adds the login time and office id to a request node only in delay-load mode; outside
        /// that mode the node is left unchanged.
        /// </summary>
        public void AddDelayProtocalNode(ProtocolNode pn)
        {
            if (m_IsDelayLoad)
            {
                pn.AddAttribute("start_time", ModuleManager.Instance.Context.User.LoginTime);
                pn.AddAttribute("office_id", m_DelayOffice == null ? "-1" : m_DelayOffice.ID);
            }

        }

        /// <summary>
        /// True only in delay-load mode and only when an item of type T with this ID is already
        /// known locally; at login this always returns false.
        /// </summary>
        public bool CheckVisiable<T>(string id) where T :Device
        {
            if (m_IsDelayLoad)
            {
                IDNameCollection<T> list = ModuleItemHelper.GetItems<T>();
                return list[id] != null;
            }
            else
            {
                return false;
            }
        }

        public virtual bool NeedLoad
        {
            get
            {
                return true;
            }
        }
        public abstract void Load();

        /// <summary>
        /// The loader stays in delay-load mode after Load returns, because nothing here resets the
        /// flag.
        /// </summary>
        public virtual void RefreshDeviceInOffice(Office o)
        {
            m_DelayOffice = o;
            m_IsDelayLoad = true;
            Load();
        }

        /// <summary>
        /// Each row of the IE_DEVICE_DEL_REFRESH_RES table names a device_id. IDs with no matching
        /// local item are skipped, and a failed delete is logged so the loop goes on with the next
        /// row.
        /// </summary>
        protected virtual void DeleteDirtyData(Office o)
        {
            //3.2要求刷新时 本地关系树里不存在的网元要删除。-----获取本地和无权限的网元ID
            ProtocolBuilder pb = new ProtocolBuilder(110067);
            ProtocolNode node = pb.CreateNode("IE_DEVICE_DEL_REFRESH");
            node.AddAttribute("user_id",ModuleManager.Instance.Context.User.ID);
            node.AddAttribute("start_time", ModuleManager.Instance.Context.User.LoginTime);
            node.AddAttribute("office_id", o == null ? "-1" : o.ID);
            DataSet ds = TORTAVIA.NetView.Proxy.DataService.Proxy.ProcessToDataSet(pb.ToString());
            if (ds != null)
            {
                DataTable dt = ds.Tables["IE_DEVICE_DEL_REFRESH_RES"];
                if (dt != null)
                {
                    IDNameCollection<SubItem> list = ModuleItemHelper.GetItems<SubItem>();
                    foreach (DataRow row in dt.Rows)
                    {
                        SubItem si = list[row["device_id"].ToString()];
                        if (si != null)
                        {
                            try
                            {
                                si.Delete();
                            }
                            catch (Exception exp)
                            {
                                LoggingService.Error("刷新删除设备ID"+si.ID+"失败"+exp.ToString());
                            }
                        }
                    }
                }
            }
        }
    }

    public class DeviceDeleteLoginLoader : AbstractLoginLoader
    {

        private Route m_Route;
        public DeviceDeleteLoginLoader(Route route)
        {
            this.m_Route = route;
        }

        public override void RefreshDeviceInOffice(Office o)
        {
            this.m_DelayOffice = o;
            this.m_IsDelayLoad = true;
            this.DeleteDirtyData(o);
            
        }

        public override void Load()
        {
            return;
        }
    }
}
