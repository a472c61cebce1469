/*
 * Queries the enterprises visible to the logged-in user through the default proxy and adds each
 * one to its office's items. A row whose office lookup gives null is still turned into an
 * Enterprise object but is not added to any office. There is no try, so a parse failure in any row
 * reaches the caller, and the enterprises before it stay added.
 */
using System;
using System.Collections.Generic;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module.Entity;
using System.Data;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 企业信息加载
    /// </summary>
    class EnterpriseLoginLoader : AbstractLoginLoader
    {
        public override void Load()
        {
            //创建企业
            IList<Enterprise> list = new List<Enterprise>();
            // Unlike the device loaders, the protocol number is passed here as a string.
            ProtocolBuilder pb = new ProtocolBuilder("50065");
            ProtocolNode node = pb.CreateNode("IE_D_ENTERPRISE_QUERY");
            node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);

            DataSet ds = DataService.Proxy.ProcessToDataSet(pb.ToString());

            if (ds != null)
            {
                // This is the table name the code expects in the response; if the response has no
                // table under this name, dt is null and reading its rows throws.
                DataTable dt = ds.Tables["IE_D_NETERPRISE_QUERY_RES"];

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Enterprise enterprise = new Enterprise();
                    DataRow oRow = dt.Rows[i];
                    // The office ID is trimmed before the lookup, so padded IDs still match.
                    Office office = ModuleManager.Instance.Offices[oRow["office_id"].ToString().Trim()];
                    enterprise.ParentOffice = office;
                    if (enterprise.ParentOffice != null)
                    {
                        enterprise.ID = oRow["enterprise_id"].ToString();
                        // creator_id and create_time are optional columns; each is read only if
                        // present, and create_time only if it is not empty.
                        if (dt.Columns["creator_id"] != null)
                        {
                            enterprise.m_CreatorID = oRow["creator_id"].ToString();
                        }

                        // create_time is parsed only when the column exists and is not blank. A
                        // non-blank value that Convert.ToDateTime cannot read throws and aborts
                        // the load.
                        if (dt.Columns["create_time"] != null && oRow["create_time"].ToString().Trim() != "")
                        {
                            enterprise.CreateTime = Convert.ToDateTime(oRow["create_time"].ToString());
                        }
                        enterprise.Name = oRow["enterprise_name"].ToString();
                        // Convert.ToInt32 takes the cell object directly, so a DBNull value in
                        // max_user_number or max_user_login throws instead of giving 0.
                        enterprise.MaxCustomNum = Convert.ToInt32(oRow["max_user_number"]);
                        enterprise.MaxLoginNum = Convert.ToInt32(oRow["max_user_login"]);
                        //企业前缀
                        enterprise.Prefix = oRow["prefix"].ToString();
                        //联系人
                        enterprise.Principal = oRow["principal"].ToString();
                        // The columns Phone and Remark are read with capitalized names, unlike the
                        // other columns.
                        enterprise.Phone = oRow["Phone"].ToString();
                        enterprise.Remark = oRow["Remark"].ToString();
                        enterprise.ParentOffice.Items.Add(enterprise);
                    }
                    list.Add(enterprise);
                }
            }
        }
    }
}
