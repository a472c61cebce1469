/*
 * Builds an exception from the first row of a DataTable. The camera_id column is resolved to a
 * CameraDevice from any office, and the user_name column becomes a GhostRole exposed as User.
 */
using System.Data;
namespace TORTAVIA.NetView.Module.Entity
{
	/// <summary>
	/// TORTAVIA 億왕왕톡癎뎐뚤蹶눈君换딧痰츙痰俚뙤끽땍届
	/// </summary>
	internal class TORTAVIAControlContestException:TORTAVIAException
	{
		/// <summary>
		/// TORTAVIA 億왕왕톡癎뎐뚤蹶눈君换딧痰츙痰俚뙤끽땍届
		/// </summary>
		/// <param name="dt">긍陋呵겨唐love[係궐텝ID뵨痰빵츙痰뵨痰빵츙痰츙냔눈君]</param>
		public TORTAVIAControlContestException(DataTable dt)
		{
			// Only row 0 is read, and an empty table throws on indexing Rows.
			m_CameraDevice = this.GetCameraDevice(dt.Rows[0]["camera_id"].ToString());
			m_User = new GhostRole();
			m_User.Name = dt.Rows[0]["user_name"].ToString();
		}

		private CameraDevice m_CameraDevice;
		/// <summary>
		/// 뚤蹶宮係鑒
		/// </summary>
		public CameraDevice CameraDevice
		{
			get
			{
				return this.m_CameraDevice;
			}
		}

		private  Role m_User;
		/// <summary>
		/// 뚤蹶痰빵츙痰
		/// </summary>
		public Role User
		{
			get
			{
				return this.m_User;
			}
		}

		/// <summary>
		/// Offices are searched in order and the first match is returned, or null when no office
		/// has the id, so CameraDevice can be null.
		/// </summary>
		private CameraDevice GetCameraDevice(string id)
		{
			foreach(Office Offce in ModuleManager.Instance.Offices)
			{
				CameraDevice CameraDvce=Offce.Items.SingleOf<CameraDevice>(id);
				if(CameraDvce!=null)
				{
					return CameraDvce;
				}
			}
			return null;
		}
	}
}
