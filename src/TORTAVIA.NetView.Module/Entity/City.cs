/*
 * A city belonging to a Province, saved to and deleted from the server with protocol requests
 * built by ProtocolBuilder; deleting also removes the city from its province's Citys list before
 * the base cleanup.
 */
using System.Data;
using TORTAVIA.NetView.Proxy;
namespace TORTAVIA.NetView.Module.Entity
{
	/// <summary>
	/// 子城市。
	/// </summary>
	public class City: BaseItem,IIDName
	{
		/// <summary>
		/// 子城市所属的省份。
		/// </summary>
		public Province Province
		{
			get { return m_Province; }
			set { m_Province = value; }
		}

		protected internal override string InternalSave()
		{
			//服务端保存

			ProtocolBuilder pb = new ProtocolBuilder(50285);
			ProtocolNode pno = pb.CreateNode("IE_CITY_SAVE");
			// Province must be set before saving, since its ID is read here.
			pno.AddAttribute("province_id", m_Province.ID);
			pno.AddAttribute("city_name", Name);
			pno.AddAttribute("city_id", ID);
			DataSet ds = DataService.Proxy.ProcessToDataSet(pb.GetXML());
			// The ID is replaced by the city_id in the first result row; when the response or its
			// result table is missing, the current ID is returned unchanged.
			if (ds != null && ds.Tables["IE_CITY_SAVE_RES"] != null )
			{
					this.ID = ds.Tables["IE_CITY_SAVE_RES"].Rows[0]["city_id"].ToString();
					return ID;
			}
			else
					return ID;
		}

		protected internal override void InternalDelete()
		{
				ProtocolBuilder pb = new ProtocolBuilder(50287);
				ProtocolNode pno = pb.CreateNode("IE_CITY_DELETE");
				pno.AddAttribute("city_id", this.ID);
				pno.AddAttribute("province_id", m_Province.ID);
				DataSet ds = DataService.Proxy.ProcessToDataSet(pb.GetXML());
				// Keeps the province's cached city list in step with the server after the delete
				// request.
				Province.Citys.Remove(this);
				base.InternalDelete();
		}

		private Province m_Province;
	}
}
