/*
 * Handles callback protocol 100237, a notice that an alarm was confirmed by someone else. It finds
 * the annunciator named by warner_id and the first alarm in ModuleManager.AnnunciateList that
 * belongs to it. It then copies the confirmation fields onto that alarm, marks it as affirmed and
 * raises ModuleManager's affirmed-by-others notification.
 */
using System.Data;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;
namespace TORTAVIA.NetView.Module
{
	public class Protocol100237Register : ICallBackProtocolRegister
	{
		#region ICallBackProtocolRegister 成员

		public string ProtocolID
		{
			get { return "100237"; }
		}

		/// <summary>
		/// Only the first row of the notify table is read. A null DataSet, a missing table or an
		/// unknown warner_id ends processing without any change.
		/// </summary>
		public void ProcessProtocol(DataSet ds)
		{

			if (ds != null)
			{
                ICSharpCode.Core.LoggingService.Debug(ds.GetXml());
				DataTable dataTable = ds.Tables["IE_ANNUNCIATE_WARNER_CONFIRM_NOTIFY"];
				if (dataTable != null)
				{
					Annunciator annunciator = GetAnnunciatorDevice(dataTable.Rows[0]["warner_id"].ToString());
					if (annunciator != null)
					{
						// GetAnnunciate returns null when no alarm in the list belongs to this
						// device, and the notice is then ignored.
						Annunciate annunciate = GetAnnunciate(annunciator);					
						if (annunciate == null)
						{
							return;
						}
						annunciate.AnnunciateAffirmTime = dataTable.Rows[0]["annunciate_affirm_time"].ToString();
						annunciate.ChildType = dataTable.Rows[0]["annunciate_type"].ToString();
						annunciate.AffirmUserName = dataTable.Rows[0]["affirm_username"].ToString();
                        annunciate.AnnunciateTime = dataTable.Rows[0]["annunciate_time"].ToString();
                        annunciate.IsAnnunciateAffirm = true; 
						AnnunciateEventArgs eventArgs = new AnnunciateEventArgs(annunciate, annunciate.AnnunciateState);
						ModuleManager.Instance.OnAnnunciateAffirmedbyOthers(eventArgs);
					}
				}
			}
		}

		private Annunciator GetAnnunciatorDevice(string id)
		{
			IDNameCollection<Annunciator> annunciaterCollection = ModuleManager.Instance.GetAllItems<Annunciator>();
			Annunciator annunciator=annunciaterCollection[id];
			return annunciator;			
		}

		/// <summary>
		/// Matches alarms by reference to the annunciator object, so the first alarm for that
		/// device in list order is the only one updated.
		/// </summary>
		private Annunciate GetAnnunciate(Annunciator cd)
		{
			foreach (Annunciate ann in ModuleManager.Instance.AnnunciateList)
			{
				if (ann.AnnunciateDevice == cd)
				{
					return ann;
				}
			}
			return null;
		}

		#endregion
	}
}
