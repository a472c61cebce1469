/*
 * Models an analog-input point that keeps a port and a category and exposes its parent as the
 * parent end of its MasterRelation. It reads ai_port when initialised from a row, and saves or
 * deletes itself through request calls on DataService.Proxy. Setting ParentDevice replaces the
 * relation, marks the object dirty, and records a rule broken when no parent remains.
 */
using System;
using System.Data;
using ICSharpCode.Core;
using TORTAVIA.NetView.Proxy;

namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 模拟量输入（AI）点，以MasterRelation挂在编码器或AI接入设备下
    /// </summary>
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.AIDeviceUIInfo")]
    public class AIDevice : Device
    {
        /// <summary>
        /// Port starts at 1 until the setter or a row with ai_port changes it.
        /// </summary>
        private int m_Port = 1;
        private Category m_Category;

        public AIDevice()
        {
            // 8 matches DeviceKind.AI.
            DeviceKind = 8;
        }

        /// <summary>
        /// 可作为AI点父设备的类型：编码器与AI接入设备
        /// </summary>
        public static bool IsParentDeviceType(Device device)
        {
            // Only these two types pass this check. The ParentDevice setter does not call it.
            return device is EncoderDevice || device is AIAccessDevice;
        }

        /// <summary>
        /// AI端口号
        /// </summary>
        [RollBack(true)]
        public int Port
        {
            get { return m_Port; }
            set { m_Port = value; }
        }

        /// <summary>
        /// 类别
        /// </summary>
        public Category Category
        {
            get { return m_Category; }
            set { m_Category = value; }
        }

        /// <summary>
        /// 所属的父设备（MasterRelation的父端），设为null则解除关系
        /// </summary>
        public Device ParentDevice
        {
            get
            {
                // Uses the first MasterRelation among Parents; with none, the parent is null.
                MasterRelation relation = Parents.First<MasterRelation>();
                return relation == null ? null : relation.ParentDevice;
            }
            set
            {
                MasterRelation relation = Parents.First<MasterRelation>();
                if (relation != null)
                {
                    // Assigning the current parent returns early, so IsDirty and the rule check
                    // stay untouched.
                    if (relation.ParentDevice == value)
                        return;
                    // The old relation is removed before a new one is created, so this setter
                    // never leaves the point with two master relations.
                    relation.Remove();
                }
                if (value != null)
                {
                    new MasterRelation(value, this);
                }
                IsDirty = true;
                // RuleBroken is called on every change, with true only when the new parent is
                // null.
                RuleBroken("ParentDevice", value == null, ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Editor.EncoderNull"));
            }
        }

        protected override DataRow InternalInitProperties()
        {
            DataRow dr = base.InternalInitProperties();
            // The column is optional, and without it Port keeps its current value. A non-numeric
            // ai_port throws from Convert.ToInt32.
            if (dr.Table.Columns.Contains("ai_port"))
            {
                this.Port = Convert.ToInt32(dr["ai_port"].ToString());
            }
            return dr;
        }

        protected internal override string InternalSave()
        {
            ProtocolBuilder pb = new ProtocolBuilder(50375);
            ProtocolNode node = pb.CreateNode("IE_AI_DEVICE_SAVE");
            node.AddAttribute("device_id", this.ID);
            node.AddAttribute("device_name", this.Name);
            node.AddAttribute("office_id", this.ParentOffice.ID);
            // A missing parent is sent as an empty access_id. Below, a missing category is sent as
            // "0" and a missing manufacturer as "".
            node.AddAttribute("access_id", this.ParentDevice == null ? "" : this.ParentDevice.ID);
            node.AddAttribute("ai_port", this.Port);
            node.AddAttribute("device_kind", this.DeviceKind);
            node.AddAttribute("device_type", 0);
            node.AddAttribute("device_use_state", Convert.ToInt32(this.DeviceUseState));
            node.AddAttribute("connect_mode", Convert.ToInt32(this.ConnectMode));
            node.AddAttribute("device_model", this.DeviceModel);
            node.AddAttribute("manufacture_id", this.Manufacture == null ? "" : this.Manufacture.ID);
            node.AddAttribute("purchase_time", this.PurchaseTime.ToString("yyyy-MM-dd"));
            node.AddAttribute("use_time", this.UseTime.ToString("yyyy-MM-dd"));
            node.AddAttribute("use_years", this.UseYears);
            node.AddAttribute("install_site", this.InstallSite);
            node.AddAttribute("device_principal", this.Principal);
            node.AddAttribute("principal_tel", this.PrincipalPhone);
            node.AddAttribute("principal_email", this.PrincipalEmail);
            node.AddAttribute("category_id", this.Category == null ? "0" : this.Category.ID);
            node.AddAttribute("x", this.Location.X);
            node.AddAttribute("y", this.Location.Y);

            DataSet ds = DataService.Proxy.ProcessToDataSet(pb.GetXML());
            // Returns the server's device_id from the first result row, which gives a new device
            // its assigned ID. With no result table or no rows, the current ID is returned
            // unchanged.
            if (ds != null && ds.Tables["IE_AI_DEVICE_SAVE_RES"] != null && ds.Tables["IE_AI_DEVICE_SAVE_RES"].Rows.Count > 0)
            {
                return ds.Tables["IE_AI_DEVICE_SAVE_RES"].Rows[0]["device_id"].ToString();
            }
            return this.ID;
        }

        protected internal override void InternalDelete()
        {
            ProtocolBuilder pb = new ProtocolBuilder(50377);
            ProtocolNode node = pb.CreateNode("IE_AI_DEVICE_DELETE");
            node.AddAttribute("device_id", this.ID);
            // The server reply is not inspected; the base delete runs whatever it returns.
            DataService.Proxy.ProcessToDataSet(pb.GetXML());
            base.InternalDelete();
        }
    }
}
