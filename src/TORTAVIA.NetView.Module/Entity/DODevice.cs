/*
 * Represents an alarm output device attached to an encoder, adding a DIDOState, a description and
 * a change event to the shared IODevice fields. The State setter raises StateChanged only when the
 * value actually changes. InternalInitProperties loads port, state and description from the base
 * class's data row, and it sets the state through that same setter. Saving sends the device fields
 * as protocol 50371 and returns the id from the response; deletion sends 50373 before the base
 * class deletes, and both use the default DataService proxy. DIDOStateEventArgs carries the new
 * state to event handlers.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using TORTAVIA.NetView.Proxy;

namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 描述：报警输出
    /// </summary>
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.DODeviceUIInfo")]
    [PropertyBag("/PropertyBags/DODevice")]
    [DefaultEditor("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.DefaultEditor.DODeviceEditForm")]
    public class DODevice : IODevice
    {
        #region --成员变量--
        /// <summary>
        /// Holds the current output state; change it through State so that StateChanged fires.
        /// </summary>
        private DIDOState m_State;
        private string m_DescriptionText;//报警输出描述
        #endregion
      
        #region --公开定义事件--
        /// <summary>
        /// 告知外界，DOState改变
        /// </summary>
        public event EventHandler<DIDOStateEventArgs> StateChanged;
        #endregion

        #region --公开属性--
        /// <summary>
        /// 报警输出状态
        /// </summary>
        public DIDOState State
        {
            get { return m_State; }
            set
            {
                // Equal values are ignored, so handlers only hear about real transitions.
                if (m_State != value)
                {
                    m_State = value;
                    OnStateChanged(this, new DIDOStateEventArgs(m_State));
                }
            }
        }

        /// <summary>
        /// 详细描述
        /// </summary>
        public string DescriptionText
        {
            get { return m_DescriptionText; }
            set { m_DescriptionText = value; }
        }
        #endregion

        #region --构造函数--
        /// <summary>
        /// 构造函数
        /// </summary>
        public DODevice()
            : base()
        {
            // Set for every instance at construction; InternalSave sends it as device_kind.
            this.DeviceKind = 6;
        }
        #endregion

        #region --公开事件触发--
        private void OnStateChanged(object sender, DIDOStateEventArgs e)
        {
            // Checks for subscribers before invoking, since invoking an event with no handlers
            // would dereference null.
            if (StateChanged != null)
            {
                StateChanged(sender, e);
            }
        }
        #endregion

        #region --持久化操作--
        /// <summary>
        /// 保存数据
        /// </summary>
        override protected internal string InternalSave()
        {
            ProtocolBuilder protocol = new ProtocolBuilder("50371");
            ProtocolNode request = protocol.CreateNode("IE_DO_DEVICE_SAVE");
            // Requires EncoderDevice, ParentOffice and Manufacture to be set, since their IDs are
            // read directly.
            request.AddAttribute("encoder_deviceid", EncoderDevice.ID);
            request.AddAttribute("do_port", Port);
            request.AddAttribute("do_state",Convert.ToInt32(State));
            request.AddAttribute("description",DescriptionText);
            request.AddAttribute("device_id", ID);
            request.AddAttribute("device_name", Name);
            request.AddAttribute("office_id", ParentOffice.ID);
            request.AddAttribute("device_kind", DeviceKind);
            // device_type is sent as 0 for this class.
            request.AddAttribute("device_type", 0);
            request.AddAttribute("device_use_state", Convert.ToInt32(DeviceUseState));
            request.AddAttribute("connect_mode", Convert.ToInt32(ConnectMode));
            request.AddAttribute("device_model", this.DeviceModel);
            request.AddAttribute("manufacture_id", this.Manufacture.ID);
            // Dates are formatted as yyyy-MM-dd text, dropping any time of day.
            request.AddAttribute("purchase_time", this.PurchaseTime.ToString("yyyy-MM-dd"));
            request.AddAttribute("use_time", this.UseTime.ToString("yyyy-MM-dd"));
            request.AddAttribute("use_years", this.UseYears.ToString());
            request.AddAttribute("install_site", this.InstallSite);
            request.AddAttribute("device_principal", this.Principal);
            request.AddAttribute("principal_tel", this.PrincipalPhone);
            request.AddAttribute("principal_email", this.PrincipalEmail);
            // Without a category, the literal "0" is sent in place of an id.
            if (this.Category != null)
            {
                request.AddAttribute("category_id", this.Category.ID);
            }
            else
            {
                request.AddAttribute("category_id", "0");
            }
            request.AddAttribute("x", Location.X);
            request.AddAttribute("y", Location.Y);

            DataSet ds = DataService.Proxy.ProcessToDataSet(protocol.GetXML());
            // When no dataset or no IE_DO_DEVICE_SAVE_RES table comes back, an empty string is
            // returned instead of an id.
            if (ds != null && ds.Tables["IE_DO_DEVICE_SAVE_RES"] != null)
            {
                return ds.Tables["IE_DO_DEVICE_SAVE_RES"].Rows[0]["device_id"].ToString();
            }
            else return "";
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        override protected internal void InternalDelete()
        {
            //调用协议
            ProtocolBuilder protocol = new ProtocolBuilder("50373");
            ProtocolNode request = protocol.CreateNode("IE_DO_DEVICE_DELETE");
            request.AddAttribute("device_id", ID);
            
            // The device row is deleted remotely before the base class runs its own deletion.
            DataService.Proxy.ProcessToDataSet(protocol.BuildString());

            base.InternalDelete();
        }


        /// <summary>
        /// 重写基类方法的虚方法，以初始化UI显示数据
        /// </summary>
        protected override DataRow InternalInitProperties()
        {
            // The base class supplies the row and fills the common fields; this override then
            // reads the three output-specific columns.
            DataRow row = base.InternalInitProperties();
            
            Port = Convert.ToInt32(row["do_port"]);
            // Assigned through the property, so loading a state different from the current one
            // raises StateChanged.
            this.State = (DIDOState)Convert.ToInt32(row["do_state"]);
            this.DescriptionText = row["description"].ToString();
            return row;
        }
        #endregion
    }

    /// <summary>
    /// 描述：报警输入输出状态事件参数
    /// </summary>
    public class DIDOStateEventArgs:EventArgs
    {
        /// <summary>
        /// Set only by the constructor; the State getter exposes it read-only.
        /// </summary>
        private DIDOState m_State;

        public DIDOState State
        {
            get { return  m_State;}
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="state"></param>
        public DIDOStateEventArgs(DIDOState state)
        {
            m_State = state;
        }
    }
    
}
