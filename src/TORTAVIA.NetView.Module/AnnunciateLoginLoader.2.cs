/*
 * Login step that fetches the current annunciations for the logged-in user from the data service
 * and adds them to ModuleManager's AnnunciateList. It sends one protocol 52421 query and maps each
 * IE_ANNUNCIATE row to an Annunciate. Each row's device is looked up by ID among all
 * AnnunciateDevice items, and rows whose device is unknown are dropped. The proxy timeout is
 * lowered to 10 for this call and set back to 60 in finally, whether or not the query fails.
 */
using System;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Proxy.DataService;
using System.Data;

using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;
using ICSharpCode.Core;
namespace TORTAVIA.NetView.Module
{
    class AnnunciateLoginLoader : AbstractLoginLoader
    {
        #region ILoginLoader 成员

        public override string Description
        {
            get { return "正在载入实时报警信息..."; }
        }

        public override void Load()
        {
            Proxy.DataService.Proxy.TimeOut = 10;
            try
            {
                ProtocolBuilder pb = new ProtocolBuilder(52421);
                ProtocolNode root = pb.CreateNode("IE_CURRENT_ANNUNCIATE_QUERY");
                ProtocolNode login_user_id = root.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
                ProtocolNode server_id = root.AddAttribute("server_id", "2");
                // A null DataSet or a missing IE_ANNUNCIATE table leaves the list unchanged
                // without raising an error.
                DataSet rsp_ds = Proxy.DataService.Proxy.ProcessToDataSet(pb.GetXML());
                if (rsp_ds != null)
                {
                    DataTable strTable = rsp_ds.Tables["IE_ANNUNCIATE"];
                    if (strTable != null)
                    {
                        Annunciate item;
                        IDNameCollection<AnnunciateDevice> list;
                        foreach (DataRow row in strTable.Rows)
                        {
                            item = new Annunciate();
                            item.ChildType = row["annunciate_type"].ToString();
                            item.AnnunciateTime = row["annunciate_time"].ToString();
                            list = ModuleManager.Instance.GetAllItems<AnnunciateDevice>();
                            item.AnnunciateDevice = list[row["device_id"].ToString()];//ID
                            // A row naming a device that is not held locally is skipped before any
                            // of its other columns are read.
                            if (item.AnnunciateDevice == null)
                            {
                                continue;
                            }

                            item.AnnuncuateReleaseTime = row["clear_time"].ToString();
                            item.CheckerID = row["check_people"].ToString();
                            item.Checker = row["user_name"].ToString();
                            item.CheckTime = row["check_time"].ToString();
                            item.Check_Content = row["check_content"].ToString();
                            // Only the text "-1" means not checked. Any other value, including the
                            // empty text produced from DBNull, sets IsChecked to true.
                            item.IsChecked = (row["is_distort"].ToString() == "-1" ? false : true);
                            // A non-numeric state throws here and the outer catch logs it. The
                            // remaining rows are then not loaded, while rows already added stay.
                            item.AnnunciateState = (AnnunciateState)int.Parse(row["state"].ToString());
                            try
                            {
                                // affirm_state has its own try, so a response without that column
                                // only logs and keeps the row. IsAnnunciateAffirm then stays at
                                // its default.
                                item.IsAnnunciateAffirm = (row["affirm_state"].ToString() == "0" ? false : true);
                            }
                            catch (Exception err)
                            {
                                LoggingService.Info("新版本添加字段--" + err.Message);
                            }
                            ModuleManager.Instance.AnnunciateList.Add(item, true);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                LoggingService.Debug(err.Message);
            }
            finally
            {
                Proxy.DataService.Proxy.TimeOut = 60;
            }
        }

        #endregion
    }
}
