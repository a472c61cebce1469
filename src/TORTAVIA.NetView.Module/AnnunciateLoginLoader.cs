/*
 * Loads the current annunciations for the logged-in user into
 * ModuleManager.Instance.AnnunciateList through the default DataService.Proxy, not a route proxy.
 * The proxy timeout is lowered to 10 for this query and set to 60 in the finally block. Each
 * IE_ANNUNCIATE row becomes an Annunciate tied to a known AnnunciateDevice, and rows for unknown
 * devices are skipped.
 */
using System;
using TORTAVIA.NetView.Proxy;
using System.Data;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;

namespace TORTAVIA.NetView.Module
{
    class AnnunciateLoginLoader : AbstractLoginLoader
    {
        public override string Description
        {
            get { return "正在载入实时报警信息..."; }
        }
        public override void Load()
        {
            DataService.Proxy.TimeOut = 10;
            try
            {
                ProtocolBuilder protocolAnunciate = new ProtocolBuilder(ProtocolType.IE_CURRENT_ANNUNCIATE_QUERY);
                ProtocolNode nodeAnunciate = protocolAnunciate.CreateNode("IE_CURRENT_ANNUNCIATE_QUERY");
                nodeAnunciate.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
                nodeAnunciate.AddAttribute("server_id", "2");
                DataSet dsAnnunciate = DataService.Proxy.ProcessToDataSet(protocolAnunciate.GetXML());
                if (dsAnnunciate != null)
                {
                    DataTable dtAnnunciate = dsAnnunciate.Tables["IE_ANNUNCIATE"];
                    if (dtAnnunciate != null)
                    {
                        foreach (DataRow dr in dtAnnunciate.Rows)
                        {
                            Annunciate annunciate = new Annunciate();
                            annunciate.ChildType = dr["annunciate_type"].ToString();
                            annunciate.AnnunciateTime = dr["annunciate_time"].ToString();
                            // The device collection is fetched again for each row, and device_id
                            // is used as given, without route qualification.
                            IDNameCollection<AnnunciateDevice> annunciteDevices = ModuleManager.Instance.GetAllItems<AnnunciateDevice>();
                            annunciate.AnnunciateDevice = annunciteDevices[dr["device_id"].ToString()];
                            if (annunciate.AnnunciateDevice == null)
                            {
                                continue;
                            }
                            annunciate.AnnuncuateReleaseTime = dr["clear_time"].ToString();
                            annunciate.CheckerID = dr["check_people"].ToString();
                            annunciate.Checker = dr["user_name"].ToString();
                            annunciate.CheckTime = dr["check_time"].ToString();
                            annunciate.Check_Content = dr["check_content"].ToString();
                            // Only the value -1 marks an annunciation as unchecked; any other
                            // is_distort value, an empty one included, sets IsChecked.
                            annunciate.IsChecked = ((dr["is_distort"].ToString() == "-1") ? false : true);
                            // state must be an integer string; a bad value throws to the outer
                            // catch and the remaining rows are not loaded.
                            annunciate.AnnunciateState = (AnnunciateState)(Int32.Parse(dr["state"].ToString()));
                            try
                            {
                                // affirm_state is read in its own try, so a reply without the
                                // column only logs at info level and the row is still added. A
                                // value of 0 means unaffirmed and any other value means affirmed.
                                annunciate.IsAnnunciateAffirm = ((dr["affirm_state"].ToString() == "0") ? false : true);
                            }
                            catch (Exception ex)
                            {
                                LoggingService.Info("新版本添加字段--" + ex.Message);
                            }
                            ModuleManager.Instance.AnnunciateList.Add(annunciate, true);//通知事件已经发生改变
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Only the message is logged, at debug level, and login continues with whatever
                // was already added.
                LoggingService.Debug(e.Message);
            }
            finally
            {
                DataService.Proxy.TimeOut = 60;
            }
        }
    }
}
