/*
 * Platform sub-device that can synchronize alarms and read and write its running parameters. Alarm
 * synchronization is handed to SynchronizationHelper. GetRunningParams sends protocol 55985 with
 * the server ID and numeric device type and builds one RunningParam per reply row.
 * SaveRunningParams sends protocol 55987 once for each parameter marked dirty and copies the
 * server's reply back into it, so the usual sequence is to get the list, edit it, then save it.
 */
using System;
using System.Collections.Generic;
using TORTAVIA.NetView.Module.Entity;
using System.Data;
using TORTAVIA.NetView.Proxy;
using ICSharpCode.Core;
namespace TORTAVIA.NetView.Module.Entity
{
    public class SubPlatformDevice : PlatformDevice,IAlarmSynchronization,IIDName,IRunningParams<int>
    {
        public void Synchronization(AlarmSynchronizationCallBack callback)
        {
            SynchronizationHelper.DoSynchronization(this, callback);
        }
        #region IRunningParams 成员
        /// <summary>
        /// This is an explicit interface implementation, so it can only be called through an
        /// IRunningParams&lt;int&gt; reference.
        /// </summary>
        System.Collections.Generic.IList<TORTAVIA.NetView.Module.Entity.RunningParam<int>> IRunningParams<int>.GetRunningParams()
        {
            IList<RunningParam<int>> parameters = new List<RunningParam<int>>();
            ProtocolBuilder builder = new ProtocolBuilder(55985);
            ProtocolNode node = builder.CreateNode("parameters");
            node.AddAttribute("server_id", this.ID);
            // The device type enum is sent as its integer value.
            node.AddAttribute("local_type", Convert.ToInt32(this.DeviceType));
            DataSet ds = DataService.Proxy.ProcessToDataSet(builder.GetXML());
            // A null reply or a reply without a "param" table gives an empty list, not an error.
            if (ds != null && ds.Tables["param"] != null)
            {
                DataTable dt = ds.Tables["param"];
                foreach (DataRow dr in dt.Rows)
                {
                    // Each row is parsed on its own. A row with a missing or non-numeric field is
                    // logged and skipped, and the other rows are still returned.
                    try
                    {
                        RunningParam<int> rp = new RunningParam<int>();
                        rp.DBValue = Convert.ToInt32(dr["db_value"].ToString());
                        rp.DefaultValue = Convert.ToInt32(dr["default_value"].ToString());
                        rp.MaxValue = Convert.ToInt32(dr["max_value"].ToString());
                        rp.MinValue = Convert.ToInt32(dr["min_value"].ToString());
                        rp.ID = dr["name"].ToString();
                        rp.Name = dr["name_comment"].ToString();
                        rp.Remark = dr["remark"].ToString();
                        rp.IsRestart = (dr["restart_flag"].ToString() == "1");
                        rp.Value = Convert.ToInt32(dr["value"].ToString());
                        // Freshly loaded parameters are marked clean, so saving right after
                        // loading sends nothing.
                        rp.IsDirty = false;
                        parameters.Add(rp);
                    }
                    catch
                    {
                        LoggingService.Error("获取Runningparam失败!");
                    }
                }

            }
            return parameters;
        }
        public void SaveRunningParams(System.Collections.Generic.IList<TORTAVIA.NetView.Module.Entity.RunningParam<int>> runningparams)
        {
            if (runningparams == null)
            {
                // A null list throws, while an empty list simply sends nothing.
                throw new System.ArgumentNullException("SaveRunningParams参数不能为空.");
            }
            foreach (RunningParam<Int32> rp in runningparams)
            {
                // Only parameters marked dirty are sent, with one request for each.
                if (rp.IsDirty)
                {
                    ProtocolBuilder builder = new ProtocolBuilder(55987);
                    ProtocolNode node = builder.CreateNode("parameters");
                    node.AddAttribute("server_id", this.ID);
                    node.AddAttribute("local_type", Convert.ToInt32(this.DeviceType));
                    node.AddAttribute("name", rp.ID);
                    // The value sent is DBValue, not Value, so an edit has to be made to DBValue
                    // to reach the server.
                    node.AddAttribute("value", rp.DBValue);
                    // The restart flag is sent as "1" when a restart is needed and "0" otherwise.
                    node.AddAttribute("flag", rp.IsRestart ? "1" : "0");
                    DataSet ds = DataService.Proxy.ProcessToDataSet(builder.GetXML());
                    if (ds != null)
                    {
                        DataTable dt = ds.Tables["parameters"];
                        // When the reply has a "parameters" table, row 0 refreshes Value,
                        // PendingValue and DBValue. Without that table the local values stay as
                        // they were.
                        if (dt != null)
                        {
                            rp.Value = Convert.ToInt32(dt.Rows[0]["value"].ToString());
                            rp.PendingValue = Convert.ToInt32(dt.Rows[0]["pending_value"].ToString());
                            rp.DBValue = Convert.ToInt32(dt.Rows[0]["db_value"].ToString());
                        }

                    }
                    // The dirty mark is cleared even when there is no reply, so the parameter is
                    // not sent again on the next save.
                    rp.IsDirty = false;
                }
            }
        }
        #endregion
    }
}
