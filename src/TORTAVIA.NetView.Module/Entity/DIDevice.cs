/*
 * A digital input device: an IODevice with DeviceKind 5 that adds an alarm type, alarm level, DI
 * state and description. InternalInitProperties reads these from the row filled by the base class,
 * InternalSave sends them with the common device fields in one 50355 request, and InternalDelete
 * sends a 50351 request before the base cleanup. Enum values travel as integers, so their numbers
 * must match what the server stores.
 */
using TORTAVIA.NetView.Proxy;
using System.Data;
using System;
using System.ComponentModel;

namespace TORTAVIA.NetView.Module.Entity
{
		/// <summary>
		/// 数字量输入设备
		/// </summary>
		[DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.DIDeviceUIInfo"), PropertyBag("/PropertyBags/DIDevice"), DefaultEditor("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.DefaultEditor.DIDeviceEditForm")]
		public class DIDevice : IODevice
		{
				private string m_DescriptionText;
				private DIAlarmType m_AlarmType=DIAlarmType.Alarm;
				/// <summary>
				/// 报警类型
				/// </summary>
				public enum DIAlarmType:int
				{
						/// <summary>
						/// Status takes the next value, 2; these integers are what is saved as
						/// alarm_type and cast back on load.
						/// </summary>
						Alarm=1,
						Status,
				}

				/// <summary>
				/// 报警级别。
				/// </summary>
				public enum DIAlarmLevel :int
				{
						/// <summary>
						/// Saved as alarm_level by its integer value, e.g. Middle is sent as 2.
						/// </summary>
						High=3,
						Middle=2,
						Low=1,
				}
				/// <summary>
				/// 报警类型。
				/// </summary>
				public DIAlarmType AlarmType
				{
						get { return m_AlarmType;}
						set { m_AlarmType = value; }
				}

				public DIAlarmLevel AlarmLevel
				{
						get { return m_AlarmLevel; }
						set { m_AlarmLevel = value; }
				}

				/// <summary>
				/// DI状态
				/// </summary>
				public DIDOState State
				{
						get { return m_State; }
						set { m_State = value; }
				}

				private DIAlarmLevel m_AlarmLevel = DIAlarmLevel.Middle;
				
				private DIDOState m_State = DIDOState.High;
				public DIDevice()
				{
						// Sent as device_kind when saving.
						DeviceKind = 5;
				}

				protected override DataRow InternalInitProperties()
				{
					// The base fills the common fields and returns the row, and this override then
					// reads the DI columns. A missing or non-numeric value makes Convert throw; a
					// number outside the enum, such as alarm_level 7, is cast without complaint.
					var dr = base.InternalInitProperties();
						this.Port = Convert.ToInt32(dr["di_port"].ToString());
						AlarmType = (DIAlarmType)Convert.ToInt32(dr["alarm_type"].ToString());
						AlarmLevel = (DIAlarmLevel)Convert.ToInt32(dr["alarm_level"]);
						State = (DIDOState)Convert.ToInt32(dr["di_state"]);
						this.DescriptionText = dr["description"].ToString();
						return dr;
				}

				private string m_DIUseType = "";
				/// <summary>
				/// DI用途类型（设备树查询返回的device_type）。
				/// </summary>
				public string DIUseType
				{
						get { return m_DIUseType; }
						set { m_DIUseType = value; }
				}

				/// <summary>
				/// 获取描述。
				/// </summary>
				public string DescriptionText
				{
						get { return m_DescriptionText; }
						set { m_DescriptionText = value; }
				}

        protected override int ConvertControlStringToInt(string s)
        {
            // Maps a permission string to its code, e.g. "query" gives 3; any unlisted string
            // gives -1, and the codes 2 and 4 are never produced here.
            if (s == "browse")
                return 0;
            if (s == "control")
                return 1;
            if (s == "query")
                return 3;
            if (s == "config")
                return 5;
            if (s == "advconfig")
                return 6;
            return -1;
        }

        protected internal override string InternalSave()
        {
            // One node carries the DI fields first and then the standard device fields.
            ProtocolBuilder pb = new ProtocolBuilder("50355");
            ProtocolNode pn0 = pb.CreateNode("D_alarm_device_save");

            pn0.AddAttribute("encoder_deviceid", this.EncoderDevice.ID);
            pn0.AddAttribute("di_port", Port);
            pn0.AddAttribute("alarm_type",Convert.ToInt32(AlarmType));
            pn0.AddAttribute("alarm_level",Convert.ToInt32(this.AlarmLevel));
            pn0.AddAttribute("di_state", Convert.ToInt32(this.State));
            pn0.AddAttribute("description", this.DescriptionText);

			//标准设备
			pn0.AddAttribute("device_id", this.ID);
			pn0.AddAttribute("device_name", this.Name);
			pn0.AddAttribute("device_kind", this.DeviceKind);
			// device_type is sent as 0 whatever DIUseType holds.
			pn0.AddAttribute("device_type", 0);
			pn0.AddAttribute("device_use_state", Convert.ToInt32(this.DeviceUseState));
			pn0.AddAttribute("connect_mode",Convert.ToInt32(this.ConnectMode));
			pn0.AddAttribute("device_model", this.DeviceModel);
			pn0.AddAttribute("manufacture_id", this.Manufacture.ID);
			// Dates are sent in yyyy-MM-dd form, e.g. 2 March 2021 as 2021-03-02.
			pn0.AddAttribute("purchase_time", this.PurchaseTime.ToString("yyyy-MM-dd"));
			pn0.AddAttribute("use_time", this.UseTime.ToString("yyyy-MM-dd"));
			pn0.AddAttribute("use_years", this.UseYears.ToString());
			pn0.AddAttribute("install_site", this.InstallSite);
			pn0.AddAttribute("device_principal", this.Principal);
			pn0.AddAttribute("principal_tel", this.PrincipalPhone);
			pn0.AddAttribute("principal_email", this.PrincipalEmail);
			//X,Y坐标
			pn0.AddAttribute("x", this.Location.X);
			pn0.AddAttribute("y", this.Location.Y);
			//设备类型
			if (this.Category != null)
			{
				// With no Category the id "0" is sent instead.
				pn0.AddAttribute("category_id", Category.ID);
			}
			else
			{
				pn0.AddAttribute("category_id", "0");
			}
			//父窗口
			pn0.AddAttribute("office_id", this.ParentOffice.ID);

			DataSet ds = DataService.Proxy.ProcessToDataSet(pb.GetXML());
			if (ds != null && ds.Tables[ "D_alarm_device_save_res"] != null)
			{
					// Returns the device_id from the first result row without assigning it to ID;
					// an empty string is returned when the result table is missing.
					return ds.Tables["D_alarm_device_save_res"].Rows[0]["device_id"].ToString();
			}
			return "";
		}

        protected internal override void InternalDelete()
        {
            ProtocolBuilder pb = new ProtocolBuilder("50351");
            ProtocolNode pn0 = pb.CreateNode("D_alarm_device_delete");
            pn0.AddAttribute("device_id", this.ID);
            DataSet ds = DataService.Proxy.ProcessToDataSet(pb.GetXML());
            base.InternalDelete();
        }
    }
}
