/*
 * Models a device attached to an encoder through a MasterRelation in its Parents list, with a port
 * number and an alarm category. The Port setter replaces values below 1 with the highest port
 * found among the sub-devices of this type. EncoderDevice reads the parent through that relation,
 * and its setter replaces the relation and marks the object dirty when the parent changes.
 * Description shows the port, and adds the encoder's name when the encoder sits in a different
 * office from this device.
 */
using System.Collections.Generic;
using System.Text;
using TORTAVIA.NetView.Module.Collection;
using ICSharpCode.Core;
using TORTAVIA.NetView.Proxy;
using System.Data;

namespace TORTAVIA.NetView.Module.Entity
{
    public class EncoderChildrenDevice : Device
    {
        public EncoderChildrenDevice()
        {
        }

        #region Property
        /// <summary>
        /// Starts at 1, so a new instance has a valid port before anything is assigned.
        /// </summary>
        private int m_Port = 1;
        public int Port
        {
            get { return m_Port; }
            set
            {
                m_Port = value;
                // Any value of 0 or less is replaced by the largest Port among the devices from
                // GetSubDevices for this type, with 1 as the floor. For example, siblings on ports
                // 2 and 5 give 5, and no siblings gives 1.
                if (m_Port < 1)
                {
                    int curMax = 1;
                    IDNameCollection<EncoderChildrenDevice> relationcollection = GetSubDevices<EncoderChildrenDevice>(GetType());
                    foreach (EncoderChildrenDevice d in relationcollection)
                    {
                        if (d.Port > curMax)
                        {
                            curMax = d.Port;
                        }
                    }
                    m_Port = curMax;
                }
            }
        }

        public EncoderDevice EncoderDevice
        {
            get
            {
                // A null relation means no parent is linked. The getter also returns null when the
                // parent is not an EncoderDevice.
                IDeviceRelation relation = Parents.First<MasterRelation>();
                if (relation != null)
                {
                    Device pdevice = relation.ParentDevice;
                    if (pdevice != null && pdevice is EncoderDevice)
                    {
                        return pdevice as EncoderDevice;
                    }
                }
                return null;
            }
            set
            {
                IDeviceRelation relation = Parents.First<MasterRelation>();
                if (relation != null)
                {
                    Device pdevice = relation.ParentDevice;
                    // The old relation is detached from both the parent's Children and this
                    // device's Parents before the new MasterRelation is created. Assigning the
                    // same parent changes nothing and leaves IsDirty alone.
                    if (pdevice != value)
                    {
                        pdevice.Children.Remove(relation);
                        this.Parents.Remove(relation);
                        new MasterRelation(value, this);
                        IsDirty = true;
                    }
                }
                else
                {
                    // With no existing relation, one is always created and the object marked
                    // dirty, even when value is null.
                    new MasterRelation(value, this);
                    IsDirty = true;
                }
                // Records the "EncoderDevice" rule as broken with a localized message whenever
                // null is assigned. The relation work above still runs first.
                RuleBroken("EncoderDevice", value == null, ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Editor.EncoderNull"));
            }
        }
        public override string Description
        {
            get
            {
                // For port 3 this gives "[3]". If the encoder's office differs from this device's,
                // the result becomes "[3],[<encoder label>:<encoder name>]".
                string description = "[" + Port + "]";
                if (EncoderDevice != null && EncoderDevice.ParentOffice != null && ParentOffice != null && EncoderDevice.ParentOffice != ParentOffice)
                {
                    description = description + ",[" + ResourceService.GetString("TORTAVIA.NetView.Zxvnms.EncoderDevice.Name") + ":" + EncoderDevice.Name + "]";
                }
                return description;
            }
        }

        private Category m_Category;
        /// <summary>
        /// 报警类型
        /// </summary>
        public Category Category
        {
            get { return m_Category; }
            set { m_Category = value; }
        }
        #endregion
    }
}
