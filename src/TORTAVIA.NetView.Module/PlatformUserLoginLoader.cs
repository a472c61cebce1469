/*
 * Loads the platform users visible to the logged-in user from the default proxy. Load builds a
 * PlatformUser from each row of IE_D_USER_QUERY_RES and adds it to its office. The request is
 * IE_D_USER_QUERY under protocol code 50135, serialized with GetXML.
 */
using System;
using System.Data;

using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;



// 平台用户加载器，主要是与平台管理打交道
namespace TORTAVIA.NetView.Module
{
    //平台用户加载器
    public class PlatformUserLoginLoader : AbstractLoginLoader
    {

        public override void Load()
        {
            ProtocolBuilder proto = new ProtocolBuilder(50135);
            ProtocolNode node = proto.CreateNode("IE_D_USER_QUERY");
            node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
            DataSet ds = DataService.Proxy.ProcessToDataSet(proto.GetXML());
            if (ds != null)
            {
                DataTable resTable = ds.Tables["IE_D_USER_QUERY_RES"];


                PlatformUser plat;
                // There is no per-row try. A DBNull or non-numeric login_count, user_type or
                // user_state throws out of Load and stops the remaining rows.
                foreach (DataRow row in resTable.Rows)
                {
                    plat = new PlatformUser();

                    if (resTable.Columns["creator_id"] != null)
                        plat.m_CreatorID = row["creator_id"].ToString();

                    if (resTable.Columns["create_time"] != null && row["create_time"].ToString().Trim() != "")
                        plat.CreateTime = Convert.ToDateTime(row["create_time"].ToString());

                    plat.Name = row["user_name"].ToString();
                    plat.ID = row["user_id"].ToString();
                    plat.MaxOnlineCount = Convert.ToInt32(row["login_count"]);
                    // Casting an int to an enum does not fail in C#, so an unexpected code is kept
                    // as an undefined UserType or State value.
                    plat.UserType = (UserType) Convert.ToInt32(row["user_type"]);
                    plat.State = (State) Convert.ToInt32(row["user_state"]);
                    plat.Email = row["email"].ToString();
                    plat.Phone = row["phone"].ToString();
                    // authen_type and iValidTime are optional and read only when the response has
                    // those columns.
                    if (resTable.Columns["authen_type"] != null)
                        plat.VerificationType = Convert.ToInt32(row["authen_type"]);
                    if (resTable.Columns["iValidTime"] != null)
                        plat.ValidDays = Convert.ToInt32(row["iValidTime"]);
                    Office parentOffice = ModuleManager.Instance.Offices[row["office_id"].ToString()];
                    plat.ParentOffice = parentOffice;
                    // A user whose office_id is unknown gets a null parent and is attached nowhere
                    // here.
                    if (parentOffice != null)
                    {
                        parentOffice.Items.Add(plat);
                    }
                }
            }
        }
    }
}
