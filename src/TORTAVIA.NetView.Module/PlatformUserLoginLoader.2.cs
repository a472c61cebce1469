/*
 * Loads the platform users visible to the logged-in user and attaches each one to its office.
 * Several columns are read only if the result has them: creator_id, create_time, authen_type and
 * iValidTime. A user whose office lookup gives null keeps a null ParentOffice and is not added to
 * any office. Failures are not caught here and reach the caller.
 */
using System;
using System.Data;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 平台用户登陆加载器
    /// </summary>
    class PlatformUserLoginLoader : AbstractLoginLoader
    {
        public override void Load()
        {
            ProtocolBuilder pb = new ProtocolBuilder(50135);
            ProtocolNode node = pb.CreateNode("IE_D_USER_QUERY");
            node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);

            // The request text comes from GetXML here, where the other loaders use ToString.
            DataSet ds = DataService.Proxy.ProcessToDataSet(pb.GetXML());
            if (ds != null)
            {
                DataTable dt = ds.Tables["IE_D_USER_QUERY_RES"];

                foreach (DataRow row in dt.Rows)
                {
                    PlatformUser user = new PlatformUser();
                    if (dt.Columns["creator_id"] != null)
                    {
                        user.m_CreatorID = row["creator_id"].ToString();
                    }
                    // create_time is parsed only when the column is present and not blank;
                    // otherwise CreateTime keeps its default.
                    if (dt.Columns["create_time"] != null && row["create_time"].ToString().Trim() != "")
                    {
                        user.CreateTime = Convert.ToDateTime(row["create_time"].ToString());
                    }
                    user.Name = row["user_name"].ToString();
                    user.ID = row["user_id"].ToString();
                    // login_count, user_type and user_state must each be numeric. The cast to
                    // UserType or State accepts any integer, including values that no named member
                    // has.
                    user.MaxOnlineCount = Convert.ToInt32(row["login_count"]);
                    user.UserType = (UserType)Convert.ToInt32(row["user_type"]);
                    user.State = (State)Convert.ToInt32(row["user_state"]);
                    user.Email = row["email"].ToString();
                    user.Phone = row["phone"].ToString();
                    //认证方式
                    if (dt.Columns["authen_type"] != null)
                    {
                        user.VerificationType = Convert.ToInt32(row["authen_type"]);
                    }
                    // Missing authen_type or iValidTime columns leave VerificationType and
                    // ValidDays at their defaults instead of failing.
                    if (dt.Columns["iValidTime"] != null)
                    {
                        user.ValidDays = Convert.ToInt32(row["iValidTime"]);
                    }
                    Office office = ModuleManager.Instance.Offices[row["office_id"].ToString()];
                    user.ParentOffice = office;
                    if (office != null)
                    {
                        office.Items.Add(user);
                    }
                }
            }
        }
    }
}
