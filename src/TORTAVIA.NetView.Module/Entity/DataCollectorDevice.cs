/*
 * Describes a data collector under an encoder and maps it to and from the server.
 * InternalInitProperties fills the properties from the device's data row. InternalSave sends every
 * field in one save request and returns the ID the device should use afterwards. InternalDelete
 * sends a delete request and then hands over to the base class.
 */
using System;
using System.Data;
using TORTAVIA.NetView.Proxy;

namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 数据采集设备，挂在编码器下
    /// </summary>
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.UI.Base.DefaultUIInfo.DataCollectorUIInfo")]
    public class DataCollectorDevice : EncoderChildrenDevice
    {
        private int m_Channel;
        private string m_IP = string.Empty;
        private string m_PassWord = string.Empty;
        private string m_CollectorID = string.Empty;

        public DataCollectorDevice()
        {
            // Every collector gets the Collector kind, and InternalSave sends this value as
            // device_kind.
            DeviceKind = (int)Module.DeviceKind.Collector;
        }

        /// <summary>
        /// 采集通道
        /// </summary>
        [RollBack(true)]
        public int Channel
        {
            get { return m_Channel; }
            set { m_Channel = value; }
        }

        /// <summary>
        /// 采集设备IP地址
        /// </summary>
        [RollBack(true)]
        public string IP
        {
            get { return m_IP; }
            set { m_IP = value; }
        }

        /// <summary>
        /// 采集设备密码
        /// </summary>
        [RollBack(true)]
        public string PassWord
        {
            get { return m_PassWord; }
            set { m_PassWord = value; }
        }

        /// <summary>
        /// 采集器编号
        /// </summary>
        [RollBack(true)]
        public string CollectorID
        {
            get { return m_CollectorID; }
            set { m_CollectorID = value; }
        }

        protected override DataRow InternalInitProperties()
        {
            // The base class supplies the row. The collector fields are read only when the row has
            // a channel column, and ip, password and collection_id are then expected in the same
            // row. The channel is converted through its text form, so it must be integer text such
            // as "3"; empty text makes Convert.ToInt32 throw.
            DataRow dr = base.InternalInitProperties();
            if (dr.Table.Columns.Contains("channel"))
            {
                this.Channel = Convert.ToInt32(dr["channel"].ToString());
                this.IP = dr["ip"].ToString();
                this.PassWord = dr["password"].ToString();
                this.CollectorID = dr["collection_id"].ToString();
            }
            return dr;
        }

        protected internal override string InternalSave()
        {
            ProtocolBuilder pb = new ProtocolBuilder(50379);
            ProtocolNode node = pb.CreateNode("IE_SCY_DEVICE_SAVE");
            node.AddAttribute("device_id", this.ID);
            node.AddAttribute("device_name", this.Name);
            node.AddAttribute("device_kind", this.DeviceKind);
            // Falls back to ParentOfficeID when no office object is set, and sends an empty
            // encoder_id when there is no encoder.
            node.AddAttribute("office_id", ParentOffice == null ? ParentOfficeID : ParentOffice.ID);
            node.AddAttribute("encoder_id", this.EncoderDevice == null ? "" : this.EncoderDevice.ID);
            node.AddAttribute("channel", this.Channel);
            node.AddAttribute("ip", this.IP);
            node.AddAttribute("password", this.PassWord);
            node.AddAttribute("collection_id", this.CollectorID);
            node.AddAttribute("x", this.Location.X);
            node.AddAttribute("y", this.Location.Y);

            // When the reply has the save-result table, the device_id from its first row is
            // returned, which gives a new device its server-assigned ID. Otherwise the current ID
            // is returned unchanged.
            DataSet ds = DataService.Proxy.ProcessToDataSet(pb.GetXML());
            if (ds != null && ds.Tables["IE_SCY_DEVICE_SAVE_RES"] != null)
            {
                return ds.Tables["IE_SCY_DEVICE_SAVE_RES"].Rows[0]["device_id"].ToString();
            }
            return this.ID;
        }

        protected internal override void InternalDelete()
        {
            ProtocolBuilder pb = new ProtocolBuilder(50381);
            ProtocolNode node = pb.CreateNode("IE_SCY_DEVICE_DELETE");
            node.AddAttribute("device_id", this.ID);
            // The reply is not examined; the base deletion runs after the server request returns.
            DataService.Proxy.ProcessToDataSet(pb.GetXML());
            base.InternalDelete();
        }
    }
}
