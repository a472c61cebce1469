/*
 * Loads the enterprises visible to the logged-in user from the default proxy and attaches each one
 * to its office's items. Load sends IE_D_ENTERPRISE_QUERY under protocol code 50065 and builds one
 * Enterprise from each row of the result table. Offices must already be loaded, because only
 * enterprises whose office_id is found get their fields filled and are added to an office.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;


using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;


// 企业用户信息载入器，主要是载入所有组织下的企业信息，载入客户端时使用
namespace TORTAVIA.NetView.Module
{
    //企业用户载入器
    class EnterpriseLoginLoader : AbstractLoginLoader
    {
        public override void Load()
        {
            //声明一个企业序列
            IList<Enterprise> enterprises = new List<Enterprise>();
            //构建通信协议
            ProtocolBuilder proto = new ProtocolBuilder("50065");
            //创建协议
            ProtocolNode node = proto.CreateNode("IE_D_ENTERPRISE_QUERY");
            //获取登录用户ID
            node.AddAttribute("login_user_id", ModuleManager.Instance.Context.User.ID);
            //与外界交换数据
            DataSet ds = DataService.Proxy.ProcessToDataSet(proto.ToString());
            if (ds != null)
            {
                DataTable resTable = ds.Tables["IE_D_NETERPRISE_QUERY_RES"];
                // There is no try around the rows. A DBNull in max_user_number or max_user_login
                // makes Convert.ToInt32 throw InvalidCastException and ends the load. A non-blank
                // create_time is parsed with Convert.ToDateTime under the current culture.
                for (int i = 0; i < resTable.Rows.Count; i++)
                {
                    //构建 企业对象
                    Enterprise enterprise = new Enterprise();
                    DataRow row = resTable.Rows[i];
                    //为企业元素设置所属局站唯一标识 获取企业所属局站
                    Office home_office = ModuleManager.Instance.Offices[row["office_id"].ToString().Trim()];
                    //设置企业对象所属局站对象
                    enterprise.ParentOffice = home_office;
                    //检查当前局站
                    if (enterprise.ParentOffice != null)
                    {
                        //设置企业ID
                        enterprise.ID = row["enterprise_id"].ToString();

                        //设置企业建立者
                        if (resTable.Columns["creator_id"] != null)
                            enterprise.m_CreatorID = row["creator_id"].ToString();

                        //设置企业建立时间
                        if (resTable.Columns["create_time"] != null && row["create_time"].ToString().Trim() != "")
                            enterprise.CreateTime = Convert.ToDateTime(row["create_time"].ToString());

                        //设置企业名称
                        enterprise.Name = row["enterprise_name"].ToString();

                        //设置企业包含的最大用户数
                        enterprise.MaxCustomNum = Convert.ToInt32(row["max_user_number"]);

                        //设置业务平台企业最大在线用户数
                        enterprise.MaxLoginNum = Convert.ToInt32(row["max_user_login"]);

                        //设置企业平台标识
                        enterprise.Prefix = row["prefix"].ToString();

                        //设置企业负责人
                        enterprise.Principal = row["principal"].ToString();

                        //设置企业联系方式
                        enterprise.Phone = row["Phone"].ToString();

                        //设置企业备注
                        enterprise.Remark = row["Remark"].ToString();
                        //将企业加入该局站的设备集合中
                        enterprise.ParentOffice.Items.Add(enterprise);
                    }
                    //将企业对象加入到企业序列中
                    enterprises.Add(enterprise);
                }
            }
            
        }
    }
}
