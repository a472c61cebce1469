namespace TORTAVIA.NetView.Utility.Base.DefaultUIInfo
{
	/// <summary>
	/// Summary description for DeviceUIInfo.
	/// </summary>
	public class DeviceUIInfo : UIInfo
	{
		public override string TypeName
		{
			get{return "未知设备";}
		}

		public DeviceUIInfo()
		{
		}
	}
}
