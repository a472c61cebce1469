/*
 * Models a platform device that sits below another platform and supports alarm synchronization and
 * integer running parameters. Synchronization hands the work to SynchronizationHelper.
 * GetRunningParams asks the server for this device's parameters, keyed by ID and device type, and
 * builds one RunningParam per reply row. SaveRunningParams sends one request for each changed
 * parameter and copies the server's value, pending value and stored value back into it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TORTAVIA.NetView.Proxy;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 子级平台设备
    /// </summary>
    public class SubPlatformDevice : PlatformDevice, IAlarmSynchronization,IRunningParams<int>
    {

        #region IAlarmSynchronization 成员

        public void Synchronization(AlarmSynchronizationCallBack callback)
        {
            SynchronizationHelper.DoSynchronization(this, callback);
        }
        #endregion

        #region IRunningParams<int> 成员

        /// <summary>
        /// Explicit interface member, so it can only be called through an IRunningParams&lt;int&gt;
        /// reference.
        /// </summary>
        IList<RunningParam<int>> IRunningParams<int>.GetRunningParams()
        {
            IList<RunningParam<int>> list = new List<RunningParam<int>>();
            ProtocolBuilder pb = new ProtocolBuilder(55985);
            ProtocolNode node = pb.CreateNode("parameters");
            node.AddAttribute("server_id", ID);
            node.AddAttribute("local_type", Convert.ToInt32(DeviceType));
            DataSet ds = DataService.Proxy.ProcessToDataSet(pb.GetXML());
            // A null DataSet or a missing "param" table gives an empty list rather than an
            // exception.
            if (ds != null)
            {
                DataTable table = ds.Tables["param"];
                if (table != null)
                {
                    foreach (DataRow dr in table.Rows)
                    {
                        // A row that fails to convert is logged and skipped, so the list can be
                        // shorter than the table.
                        try
                        {
                            RunningParam<int> r = new RunningParam<int>();
                            r.DBValue = Convert.ToInt32(dr["db_value"].ToString());
                            r.DefaultValue = Convert.ToInt32(dr["default_value"].ToString());
                            r.MaxValue = Convert.ToInt32(dr["max_value"].ToString());
                            r.MinValue = Convert.ToInt32(dr["min_value"].ToString());
                            r.ID = dr["name"].ToString();
                            r.Name = dr["name_comment"].ToString();
                            r.Remark = dr["remark"].ToString();
                            r.IsRestart = (dr["restart_flag"].ToString() == "1");
                            r.Value = Convert.ToInt32(dr["value"].ToString());
                            // Cleared after the fields are filled, so a freshly loaded parameter
                            // is not sent again by SaveRunningParams.
                            r.IsDirty = false;
                            list.Add(r);
                        }
                        catch
                        {
                            LoggingService.Error("获取Runningparam失败!");
                        }
                    }
                }
            }
            return list;
        }

        public void SaveRunningParams(IList<RunningParam<int>> runningparams)
        {
            if (runningparams == null)
            {
                throw new ArgumentNullException("SaveRunningParams参数不能为空.");
            }
            foreach (RunningParam<int> rp in runningparams)
            {
                // Parameters that are not dirty send no request.
                if (rp.IsDirty)
                {
                    ProtocolBuilder pb = new ProtocolBuilder(55987);
                    ProtocolNode node = pb.CreateNode("parameters");
                    node.AddAttribute("server_id", ID);
                    node.AddAttribute("local_type", Convert.ToInt32(DeviceType));
                    node.AddAttribute("name", rp.ID);
                    // DBValue is what goes out as the new value, so the change has to be placed in
                    // DBValue before saving. The flag is "1" when IsRestart is set.
                    node.AddAttribute("value", rp.DBValue);
                    node.AddAttribute("flag", rp.IsRestart ? "1" : "0");
                    DataSet ds = DataService.Proxy.ProcessToDataSet(pb.GetXML());
                    if (ds != null)
                    {
                        DataTable table = ds.Tables["parameters"];
                        if (table != null)
                        {
                            // Only the first reply row is read. When the reply or its "parameters"
                            // table is missing, the local values are left unchanged.
                            rp.Value = Convert.ToInt32(table.Rows[0]["value"].ToString());
                            rp.PendingValue = Convert.ToInt32(table.Rows[0]["pending_value"].ToString());
                            rp.DBValue = Convert.ToInt32(table.Rows[0]["db_value"].ToString());

                        }
                    }
                    // Cleared whether or not a usable reply came back, so a parameter whose reply
                    // was empty is not retried on the next save.
                    rp.IsDirty = false;
                }
            }
        }
        #endregion
    }
}
