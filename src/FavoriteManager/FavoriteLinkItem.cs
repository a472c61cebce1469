/*
 * Models a favorite that links a group to a system Device, with a display name that falls back to
 * the device's own name. Its memento holds only the device ID and the name; SetMemento resolves
 * the device by that ID through ModuleManagerHelper and builds a CameraDevice when no device is
 * found.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility.Base;

namespace FavoriteManager
{
    /// <summary>
    /// 收藏夹内的收藏项对象，可以关联系统内的设备
    /// </summary>
    public class FavoriteLinkItem : FavoriteBaseItem
    {
        private Device m_Device;
        private FavoriteGroup m_Parent;
        private string m_ID;
        private string m_Name;

        /// <summary>
        /// 收藏项关联的设备
        /// </summary>
        public Device Device
        {
            get { return m_Device; }
        }

        /// <summary>
        /// The chained constructors leave either the parent or the device null.
        /// </summary>
        internal FavoriteLinkItem(Device device)
            : this(null,device)
        {
            
        }

        internal FavoriteLinkItem(FavoriteGroup group)
            : this(group, null)
        { 
            
        }

        /// <summary>
        /// 构造一个 <see cref="FavoriteLinkItem"/> 类型的实例
        /// </summary>
        /// <param name="group">组对象</param>
        /// <param name="device">设备</param>
        public FavoriteLinkItem(FavoriteGroup group, Device device)
        {
            m_Device = device;
            m_Parent = group;
        }

        public override FavoriteGroup Parent
        {
            get { return m_Parent; }
            internal set { m_Parent = value; }
        }

        /// <summary>
        /// As with groups, a GUID is made on the first read of an empty ID, and SetMemento replaces
        /// it with the saved key.
        /// </summary>
        public override string ID
        {
            get
            {
                if (string.IsNullOrEmpty(m_ID))
                {
                    m_ID = Guid.NewGuid().ToString();
                }
                return m_ID;
            }
            internal set
            {
                m_ID = value;
            }
        }

        public override string Name
        {
            get 
            {
                // With no device the stored name is returned as is, possibly null; with a device
                // an empty stored name yields the device name.
                if (Device == null)
                {
                    return m_Name;
                }
                if (string.IsNullOrEmpty(m_Name))
                {
                    return this.Device.Name;
                }
                return m_Name;
            }
            internal set
            {
                // Only a real change raises the update event through FavoriteService.
                if (m_Name != value)
                {
                    m_Name = value;
                    FavoriteService.RaiseItemUpdatedEvent(new FavoriteItemEventArgs(this));
                    
                }
            }
        }

        public override ICSharpCode.Core.Properties CreateMemento()
        {
            Properties properties = new Properties();
            properties.Set("DeviceID", this.Device.ID);
            // Name here already includes the fallback, so after a save and load the name is stored
            // explicitly even if it was never set.
            properties.Set("Name", this.Name);
            return properties;
        }

        public override void SetMemento(ICSharpCode.Core.Properties memento)
        {
            // A missing "DeviceID" entry yields an empty ID for the lookup.
            string id = memento.Get("DeviceID", string.Empty);
            Device device = ModuleManagerHelper.SingleOf(id) as Device;
            if (device != null)
            {
                m_Device = device;
            }
            else
            {
                //当系统内找不到相应的设备时，自动创建一个新的对象
                CameraDevice cce = new CameraDevice();
                cce.ID = id;
                cce.Name = memento.Get("Name", string.Empty);
                m_Device = cce;
            }
            // Without a "Name" entry the name becomes a fixed prefix followed by the device name;
            // for a device named Door1 that is the prefix plus Door1.
            Name = memento.Get("Name", "快捷方式-" + this.Device.Name);
        }

        public override void Remove()
        {
            base.Remove();
        }
    }
}
