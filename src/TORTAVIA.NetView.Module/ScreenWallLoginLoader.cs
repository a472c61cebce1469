/*
 * Loads the current user's screen-wall devices from the data service and adds each one, as a
 * ScreenWall with its name, privilege flag and location, to the items of its office. The proxy
 * timeout is lowered for this query only, and any exception is logged rather than thrown.
 */
using TORTAVIA.NetView.Proxy;
using System.Data;
using System;
using TORTAVIA.NetView.Module.Entity;
namespace TORTAVIA.NetView.Module
{
	public class ScreenWallLoginLoader : AbstractLoginLoader
	{
		public override void Load()
		{
			TORTAVIA.NetView.Proxy.DataService.Proxy.TimeOut = 10;
			try
			{
				ProtocolBuilder builder = new ProtocolBuilder(50315);
				ProtocolNode node = builder.CreateNode("IE_DEVICETREE_QUERY");
				node.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
				node.AddAttribute("device_kind", 7);
				this.AddDelayProtocalNode(node);
				DataSet dataSet = TORTAVIA.NetView.Proxy.DataService.Proxy.ProcessToDataSet(builder.ToString());
				if (dataSet != null)
				{
					// If the response has no such table, dataTable is null, and the exception this
					// raises is caught and logged.
					DataTable dataTable = dataSet.Tables["IE_SCREENWALL_DEVICE_RES"];
					foreach (DataRow dataRow in dataTable.Rows)
					{
						ScreenWall screenWall = new ScreenWall();
						screenWall.ID = dataRow["device_id"].ToString();
						// A row is added only when CheckVisiable returns false for its device ID.
						if (!base.CheckVisiable<ScreenWall>(screenWall.ID))
						{
							screenWall.Name = dataRow["device_name"].ToString();
							screenWall.PrivilegeFlag = dataRow["privilege_flag"].ToString();
							// A value that is not a number throws here, which stops the loop and
							// leaves later rows unloaded.
							int x = Convert.ToInt32(dataRow["x"].ToString().Trim());
							int y = Convert.ToInt32(dataRow["y"].ToString().Trim());
							screenWall.Location = new System.Drawing.Point(x, y);
							Office office = ModuleManager.Instance.Offices[dataRow["office_id"].ToString()];
							screenWall.ParentOffice = office;
							office.Items.Add(screenWall);
						}
					}
				}
			}
			catch (Exception ex)
			{
				ICSharpCode.Core.LoggingService.Debug(ex.Message);
			}
			finally
			{
				// Runs even after an exception, so the 10-second timeout never outlasts this
				// method.
				TORTAVIA.NetView.Proxy.DataService.Proxy.TimeOut = 60;
			}
		}
	}
}
