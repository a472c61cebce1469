/*
 * Base for devices that hang off an encoder. It holds a port number and a Category, and reads or
 * changes the parent encoder through the device's MasterRelation parents. Description shows the
 * port, and adds the encoder's name when the encoder and this device belong to different offices.
 */
namespace TORTAVIA.NetView.Module.Entity
{
	using ICSharpCode.Core;
	using TORTAVIA.NetView.Module.Collection;
	using System.Collections.Generic;
	using System.Linq;
    using TORTAVIA.NetView.Proxy;
    using System.ComponentModel;
    using System.Data;
    using TORTAVIA.NetView.Proxy.DataService;

    public class EncoderChildrenDevice : Device
	{
	    /// <summary>
	    /// A value below 1 is replaced by the highest Port among the sub devices that GetSubDevices
	    /// returns for this type, or by 1 if none is higher. Example: setting 0 while siblings use
	    /// ports 2 and 5 gives 5.
	    /// </summary>
	    public int Port
        {
            get { return this.m_Port;}
            set
            {
                this.m_Port = value;
                if (this.m_Port < 1)
                {
                    int port = 1;
                    IDNameCollection<EncoderChildrenDevice> children 
                        = GetSubDevices<EncoderChildrenDevice>(this.GetType());
                    foreach (EncoderChildrenDevice d in children)
                    {
                        if (d.Port > port)
                        {
                            port = d.Port;
                        }                        
                    }
                    this.m_Port = port;
                }
            }
        }

	    public EncoderDevice EncoderDevice
        {
            get
            {
                // Yields the parent device of the first MasterRelation only when that parent is an
                // EncoderDevice; otherwise it returns null.
                MasterRelation relation = Parents.First<MasterRelation>();
                if (relation != null)
                {
                    Device device = relation.ParentDevice;
                    if (device != null)
                    {
                        if (device is EncoderDevice)
                            return device as EncoderDevice;
                    }
                }
                return null;
            }
            set
            {
                // An existing relation to a different parent is removed from both the old parent's
                // Children and this device's Parents. A new MasterRelation to value is then
                // constructed and the device is marked dirty. With no existing relation, only the
                // new relation is created.
                IDeviceRelation relationship = Parents.First<MasterRelation>();
                if (relationship != null)
                {
                    Device parent = relationship.ParentDevice;
                    if (parent != value)
                    {
                        parent.Children.Remove(relationship);
                        Parents.Remove(relationship);
                        new MasterRelation(value, this);
                        this.IsDirty = true;
                    }
                }
                else
                {
                    new MasterRelation(value, this);
                    this.IsDirty = true;
                }
                // A null encoder is reported through RuleBroken with a localised message, after
                // the relation handling above.
                RuleBroken("EncoderDevice", value == null, ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Editor.EncoderNull"));
            }
        }

        /// <summary>
        /// 描述信息，在树形结构描述信息显示。
        /// </summary>
        public override string Description
        {
            get
            {
                // Example: port 3 gives "[3]". When the encoder sits in another office, the result
                // becomes "[3],[<localised encoder label>:<encoder name>]".
                string description = "[" + Port.ToString() + "]";

                if (EncoderDevice!= null
                    && this.EncoderDevice.ParentOffice != null
                    && this.ParentOffice != null
                    && this.EncoderDevice.ParentOffice != this.ParentOffice)
                {
                    description = description + ",[" + ResourceService.GetString("TORTAVIA.NetView.Zxvnms.EncoderDevice.Name") + ":" + this.EncoderDevice.Name + "]";
                }
                return description;
            }
        }

        /// <summary>
        /// 获取或设置设备类型标识
        /// </summary>
        public Category Category
        {
            get
            {
                return m_Category;
            }
            set
            {
                m_Category = value;
            }
        }

        /// <summary>
        /// New devices start on port 1.
        /// </summary>
        private int m_Port = 1;
        private Category m_Category;

	}
}
