/*
 * Models a switch-output device attached to an encoder, with a port, an output State and a
 * free-text description. Setting State raises StateChanged, but only when the value actually
 * changes. The device loads its port, state and description from the do_port, do_state and
 * description columns. It saves with a protocol 50371 request and deletes with a 50373 request
 * before the base deletion.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    using TORTAVIA.NetView.Proxy;
    using System.Data;
    using TORTAVIA.NetView.Proxy.DataService;
    using System;
    using System.ComponentModel;
    /// <summary>
    /// 开关量输入输出设备
    /// </summary>
    [PropertyBag("/PropertyBags/DODevice")]
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.DODeviceUIInfo")]
    [DefaultEditor("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.DefaultEditor.DODeviceEditForm")]
    public class DODevice : IODevice

    {
        public DODevice()
        {
            // Marks the device kind as a switch output; InternalSave sends this value as
            // device_kind.
            DeviceKind = (int)DeviceStandType.DOAlarm;
        }

        public event EventHandler<DIDOStateEventArgs> StateChanged;

        public DIDOState State
        {
            get { return m_State; }
            set
            {
                // Assigning the current value raises nothing. Loading in InternalInitProperties
                // also goes through this setter, so a loaded state that differs from the default
                // raises StateChanged.
                if (m_State != value)
                {
                    m_State = value;
                    OnStateChanged(this, new DIDOStateEventArgs(m_State));
                }
            }
        }

        /// <summary>
        /// 引发 StateChanged 事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnStateChanged(object sender, DIDOStateEventArgs e)
        {
            // With no subscribers nothing is raised.
            if (StateChanged != null)
                StateChanged(sender, e);
        }

        protected internal override string InternalSave()
        {
            // EncoderDevice, ParentOffice and Manufacture must all be non-null, because their IDs
            // are read while building the request.
            ProtocolBuilder pb = new ProtocolBuilder("50371");
            ProtocolNode node = pb.CreateNode("IE_DO_DEVICE_SAVE");
            node.AddAttribute("encoder_deviceid", this.EncoderDevice.ID);
            node.AddAttribute("do_port", Port);
            // The state is sent as the integer value of its DIDOState member.
            node.AddAttribute("do_state", Convert.ToInt32(State));
            node.AddAttribute("description", DescriptionText);
            node.AddAttribute("device_id", ID);
            node.AddAttribute("device_name", Name);
            node.AddAttribute("office_id", ParentOffice.ID);
            node.AddAttribute("device_kind", DeviceKind);
            node.AddAttribute("device_type", 0);
            node.AddAttribute("device_use_state", Convert.ToInt32(DeviceUseState));
            node.AddAttribute("connect_mode", Convert.ToInt32(ConnectMode));
            node.AddAttribute("device_model", DeviceModel);

            node.AddAttribute("manufacture_id", Manufacture.ID);
            node.AddAttribute("purchase_time", PurchaseTime.ToString("yyyy-MM-dd"));
            node.AddAttribute("use_time", UseTime.ToString("yyyy-MM-dd"));
            node.AddAttribute("use_years", UseYears.ToString());
            node.AddAttribute("install_site", InstallSite);
            node.AddAttribute("device_principal", Principal);
            node.AddAttribute("principal_tel", PrincipalPhone);
            node.AddAttribute("principal_email", PrincipalEmail);

            // A device without a category is sent with category_id "0".
            if (this.Category != null)
            {
                node.AddAttribute("category_id", this.Category.ID);
            }
            else
            {
                node.AddAttribute("category_id", "0");
            }

            node.AddAttribute("x", this.Location.X);
            node.AddAttribute("y", this.Location.Y);

            DataSet res = DataService.Proxy.ProcessToDataSet(pb.GetXML());
            if (res != null)
            {
                // On success the device_id in the first row of IE_DO_DEVICE_SAVE_RES becomes the
                // saved ID.
                if (res.Tables["IE_DO_DEVICE_SAVE_RES"] != null)
                {
                    return res.Tables["IE_DO_DEVICE_SAVE_RES"].Rows[0]["device_id"].ToString();
                }
            }
            // An empty string signals that no result table came back.
            return "";
        }

        protected internal override void InternalDelete()
        {
            // The server record is removed first, and then the base deletion runs.
            ProtocolBuilder pb = new ProtocolBuilder("50373");
            ProtocolNode node = pb.CreateNode("IE_DO_DEVICE_DELETE");
            node.AddAttribute("device_id", ID);
            DataService.Proxy.ProcessToDataSet(pb.BuildString());
            base.InternalDelete();
        }


        protected override DataRow InternalInitProperties()
        {
            DataRow row = base.InternalInitProperties();

            // Both columns are converted with Convert.ToInt32; do_state is then cast to DIDOState
            // and goes through the State setter.
            Port = Convert.ToInt32(row["do_port"]);
            State = (DIDOState)Convert.ToInt32(row["do_state"]);
            DescriptionText = row["description"].ToString();
            return row;
        }

        #region private field

        private DIDOState m_State;
        private string m_DescriptionText;
        #endregion

        #region public propertys

        /// <summary>
        /// 自定义描述
        /// </summary>
        public string DescriptionText
        {
            get { return m_DescriptionText; }
            set
            {
                m_DescriptionText = value;
            }
        }

        #endregion
    }
}
