/*
 * Loads a two-level set of log register groups, each holding sub-entries with a checked flag, and
 * writes those flags back to the server. The constructor first builds the groups from a server
 * parameter query. If that query throws, it uses a fixed set of groups named from resource strings
 * instead. It then runs a second query for the current user's registration state to set each
 * entry's IsCheck. Refresh matches server rows to groups and entries by ID through the private
 * indexer, so the groups must exist before it runs. Save sends every entry's state in one request,
 * and callers read the groups with foreach through the generic enumerator.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TORTAVIA.NetView.Proxy;
using System.Data;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;

namespace SearchAddIns.LogSearch
{
    //日志类型注册集合
    public class LogRegisterCollection : ICollection<LogRegisterGroup>
    {
        /// <summary>
        /// Backing store for the groups, filled only by InitCollection; its insertion order is the
        /// order used by the indexer, Save and enumeration.
        /// </summary>
        IList<LogRegisterGroup> list;

        /// <summary>
        /// Order matters here: the list must exist before InitCollection fills it, and Refresh can
        /// only mark entries that InitCollection has already created. A failed Refresh shows an
        /// error but the object is still constructed, with IsCheck values left as LogRegister
        /// creates them; its bool result is discarded here.
        /// </summary>
        public LogRegisterCollection()
        {
            list = new List<LogRegisterGroup>();
            InitCollection();
            Refresh();
        }

        /// <summary>
        /// Returns true when the query completes and false after showing an error if anything
        /// throws. Rows whose group_type or sub_type match no loaded ID are skipped silently, and
        /// if two rows name the same pair, the later row's value stands.
        /// </summary>
        private bool Refresh()
        {
            try
            {
                ProtocolBuilder builder = new ProtocolBuilder("100221");
                ProtocolNode reqNode = builder.CreateNode("SYSTEM_LOG_REGISTER_QUERY");
                reqNode.AddAttribute("userid", ModuleManager.Instance.Context.User.ID);

                DataSet dataSet = DataService.Proxy.ProcessToDataSet(builder.GetXML());
                // A missing "parameter" table or one with no rows leaves every flag untouched and
                // still counts as success.
                if (dataSet.Tables["parameter"] != null && dataSet.Tables["parameter"].Rows.Count > 0)
                {
                    foreach (DataRow dataRow in dataSet.Tables["parameter"].Rows)
                    {
                        // Linear lookup by group ID through the private indexer; null means the
                        // server reported a group this collection never loaded.
                        LogRegisterGroup logRegister = this[dataRow["group_type"].ToString()];
                        if (logRegister != null)
                        {
                            // The group's string indexer finds the sub-entry by sub_type; the null
                            // check skips rows for entries the group does not contain.
                            LogRegister subRegister=logRegister[dataRow["sub_type"].ToString()];
                            if (subRegister != null)
                            {
                                // Only the exact text "0" clears the flag; any other value, such
                                // as "1" or "2", sets it, so this matches Save writing "1" for
                                // checked entries.
                                subRegister.IsCheck = (dataRow["is_register"].ToString() == "0" ? false : true);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures here are shown to the user, while InitCollection only logs its failure
                // and falls back to built-in groups.
                MessageService.ShowError(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Top-level rows, those with up_parameter=0, become groups, and rows whose up_parameter
        /// equals a parent's parameter_type become that group's entries. The built-in groups in the
        /// catch block are used only when something throws. A null DataSet or a table with no
        /// top-level rows leaves the list empty without any fallback.
        /// </summary>
        private void InitCollection()
        {
            // The timeout is lowered only for this query; the finally block sets it to 60 whether
            // or not the query throws, so Refresh and later requests run with 60 rather than with
            // whatever value was set before.
            DataService.Proxy.TimeOut = 5;
            try
            {
                ProtocolBuilder builder = new ProtocolBuilder("110061");
                ProtocolNode reqNode = builder.CreateNode("IE_KIND_PARAMETER_QUERY ");
                reqNode.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
                reqNode.AddAttribute("parameter_type", "1");

                DataSet dataSet = DataService.Proxy.ProcessToDataSet(builder.GetXML());
                if (dataSet != null)
                {
                    DataTable dataTable = dataSet.Tables["IE_KIND_PARAMETER_QUERY_RES"];
                    // The filter expression selects the top-level rows that become groups.
                    DataRow[] tmpDataRow = dataTable.Select("up_parameter=0");
                    if (dataTable != null && dataTable.Rows.Count > 0 && tmpDataRow.Length > 0)
                    {
                        foreach (DataRow dataRow in tmpDataRow)
                        {
                            // param_id becomes the group ID, and that ID is what Refresh compares
                            // with group_type and what Save writes back.
                            LogRegisterGroup logRegister = new LogRegisterGroup(dataRow["param_id"].ToString(), dataRow["param_name"].ToString());
                            // The parent's parameter_type value is concatenated into the filter,
                            // so a parent row with parameter_type 3 selects every row matching
                            // "up_parameter=3" as its entries.
                            DataRow[] dataRows = dataTable.Select("up_parameter=" + dataRow["parameter_type"] + "");
                            // A parent with no matching child rows is still added below as a group
                            // with an empty entry list.
                            if (dataRows.Length > 0)
                            {
                                foreach (DataRow tmpDr in dataRows)
                                {
                                    logRegister.LogRegisterList.Add(new LogRegister(tmpDr["param_id"].ToString(), tmpDr["param_name"].ToString()));
                                }
                            }

                            list.Add(logRegister);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // If the exception comes after some groups were added in the loop above, those
                // groups stay in the list and the built-in groups are appended after them. Where
                // IDs then repeat, the indexer returns the first match.
                LoggingService.Error(ex.Message);
                // The built-in group IDs are "1" and "3" through "9", with no "2". Entry IDs
                // restart at "1" in each group, so an entry is identified only by its group ID and
                // entry ID together, which is how Refresh reads and Save writes them.
                LogRegisterGroup logRegister = new LogRegisterGroup("1", ResourceService.GetString("SearchAddIns.LogSearch.ClientLoginOrLogout"));
                logRegister.LogRegisterList.Add(new LogRegister("1", ResourceService.GetString("SearchAddIns.LogSearch.ClientLoginOrLogout.LoginSuccess")));
                logRegister.LogRegisterList.Add(new LogRegister("2", ResourceService.GetString("SearchAddIns.LogSearch.ClientLoginOrLogout.UserIllegalOperation")));
                logRegister.LogRegisterList.Add(new LogRegister("3", ResourceService.GetString("SearchAddIns.LogSearch.ClientLoginOrLogout.SessionIDRepeat")));
                logRegister.LogRegisterList.Add(new LogRegister("4", ResourceService.GetString("SearchAddIns.LogSearch.ClientLoginOrLogout.PasswardWrong")));
                logRegister.LogRegisterList.Add(new LogRegister("5", ResourceService.GetString("SearchAddIns.LogSearch.ClientLoginOrLogout.UserNameNotExist")));
                logRegister.LogRegisterList.Add(new LogRegister("6", ResourceService.GetString("SearchAddIns.LogSearch.ClientLoginOrLogout.ExceedMaxNumber")));
                logRegister.LogRegisterList.Add(new LogRegister("7", ResourceService.GetString("SearchAddIns.LogSearch.ClientLoginOrLogout.LogoutSuccess")));
                logRegister.LogRegisterList.Add(new LogRegister("8", ResourceService.GetString("SearchAddIns.LogSearch.ClientLoginOrLogout.AbortLogout")));
                logRegister.LogRegisterList.Add(new LogRegister("9", ResourceService.GetString("SearchAddIns.LogSearch.ClientLoginOrLogout.ServerRestartExit")));
                logRegister.LogRegisterList.Add(new LogRegister("10", ResourceService.GetString("SearchAddIns.LogSearch.ClientLoginOrLogout.ExceedEnterpriseMaxNumber")));
                logRegister.LogRegisterList.Add(new LogRegister("11", ResourceService.GetString("SearchAddIns.LogSearch.ClientLoginOrLogout.ClientTypeError")));
                logRegister.LogRegisterList.Add(new LogRegister("12", ResourceService.GetString("SearchAddIns.LogSearch.ClientLoginOrLogout.PromptBoundMac")));
                logRegister.LogRegisterList.Add(new LogRegister("13", ResourceService.GetString("SearchAddIns.LogSearch.ClientLoginOrLogout.MacCheckingFailed")));
                logRegister.LogRegisterList.Add(new LogRegister("14", ResourceService.GetString("SearchAddIns.LogSearch.ClientLoginOrLogout.PromptBoundUSBKey")));
                logRegister.LogRegisterList.Add(new LogRegister("15", ResourceService.GetString("SearchAddIns.LogSearch.ClientLoginOrLogout.USBKeyCheckingFailed")));
                logRegister.LogRegisterList.Add(new LogRegister("16", ResourceService.GetString("SearchAddIns.LogSearch.ClientLoginOrLogout.USBKeyOrMacCheckingFailed")));
                logRegister.LogRegisterList.Add(new LogRegister("17", ResourceService.GetString("SearchAddIns.LogSearch.ClientLoginOrLogout.UserLocked")));
                logRegister.LogRegisterList.Add(new LogRegister("18", ResourceService.GetString("SearchAddIns.LogSearch.ClientLoginOrLogout.MacLocked")));
                logRegister.LogRegisterList.Add(new LogRegister("19", ResourceService.GetString("SearchAddIns.LogSearch.ClientLoginOrLogout.MobileClientLoginSuccess")));
                logRegister.LogRegisterList.Add(new LogRegister("20", ResourceService.GetString("SearchAddIns.LogSearch.ClientLoginOrLogout.MobileClientNormalExit")));
                logRegister.LogRegisterList.Add(new LogRegister("21", ResourceService.GetString("SearchAddIns.LogSearch.ClientLoginOrLogout.MobileClientOvertimeExit")));
                // Each group is added after all of its entries, so the list holds only fully built
                // groups.
                list.Add(logRegister);

                logRegister = new LogRegisterGroup("3", ResourceService.GetString("SearchAddIns.LogSearch.DeviceManagement"));
                logRegister.LogRegisterList.Add(new LogRegister("1", ResourceService.GetString("SearchAddIns.LogSearch.DeviceManagement.AddDevice")));
                logRegister.LogRegisterList.Add(new LogRegister("2", ResourceService.GetString("SearchAddIns.LogSearch.DeviceManagement.ModifyDevice")));
                logRegister.LogRegisterList.Add(new LogRegister("3", ResourceService.GetString("SearchAddIns.LogSearch.DeviceManagement.DeleteDevice")));
                logRegister.LogRegisterList.Add(new LogRegister("4", ResourceService.GetString("SearchAddIns.LogSearch.DeviceManagement.QueryDevice")));
                logRegister.LogRegisterList.Add(new LogRegister("5", ResourceService.GetString("SearchAddIns.LogSearch.DeviceManagement.AddOffice")));
                logRegister.LogRegisterList.Add(new LogRegister("6", ResourceService.GetString("SearchAddIns.LogSearch.DeviceManagement.ModifyOffice")));
                logRegister.LogRegisterList.Add(new LogRegister("7", ResourceService.GetString("SearchAddIns.LogSearch.DeviceManagement.DeleteOffice")));
                logRegister.LogRegisterList.Add(new LogRegister("8", ResourceService.GetString("SearchAddIns.LogSearch.DeviceManagement.DeviceSetting")));
                logRegister.LogRegisterList.Add(new LogRegister("9", ResourceService.GetString("SearchAddIns.LogSearch.DeviceManagement.AddDeviceAssign")));
                logRegister.LogRegisterList.Add(new LogRegister("10", ResourceService.GetString("SearchAddIns.LogSearch.DeviceManagement.CancelDeviceAssign")));
                list.Add(logRegister);

                // The entry IDs in this group run 1 to 3 and then 7 to 9; the server is matched on
                // these exact strings, not on position.
                logRegister = new LogRegisterGroup("4", ResourceService.GetString("SearchAddIns.LogSearch.ClientManagement"));
                logRegister.LogRegisterList.Add(new LogRegister("1", ResourceService.GetString("SearchAddIns.LogSearch.ClientManagement.AddUser")));
                logRegister.LogRegisterList.Add(new LogRegister("2", ResourceService.GetString("SearchAddIns.LogSearch.ClientManagement.ModifyUser")));
                logRegister.LogRegisterList.Add(new LogRegister("3", ResourceService.GetString("SearchAddIns.LogSearch.ClientManagement.DeleteUser")));
                logRegister.LogRegisterList.Add(new LogRegister("7", ResourceService.GetString("SearchAddIns.LogSearch.ClientManagement.AddWatchGroup")));
                logRegister.LogRegisterList.Add(new LogRegister("8", ResourceService.GetString("SearchAddIns.LogSearch.ClientManagement.ModifyWatchGroup")));
                logRegister.LogRegisterList.Add(new LogRegister("9", ResourceService.GetString("SearchAddIns.LogSearch.ClientManagement.DeleteWatchGroup")));
                list.Add(logRegister);

                // The groups from here to the end each hold only a few entries, but they are keyed
                // the same way as the groups above.
                logRegister = new LogRegisterGroup("5", ResourceService.GetString("SearchAddIns.LogSearch.RealTimeVideo"));
                logRegister.LogRegisterList.Add(new LogRegister("1", ResourceService.GetString("SearchAddIns.LogSearch.RealTimeVideo.Query")));
                logRegister.LogRegisterList.Add(new LogRegister("2", ResourceService.GetString("SearchAddIns.LogSearch.RealTimeVideo.Stop")));
                list.Add(logRegister);

                logRegister = new LogRegisterGroup("6", ResourceService.GetString("SearchAddIns.LogSearch.VideoFileManagement"));
                logRegister.LogRegisterList.Add(new LogRegister("1", ResourceService.GetString("SearchAddIns.LogSearch.VideoFileManagement.Query")));
                logRegister.LogRegisterList.Add(new LogRegister("2", ResourceService.GetString("SearchAddIns.LogSearch.VideoFileManagement.Play")));
                logRegister.LogRegisterList.Add(new LogRegister("3", ResourceService.GetString("SearchAddIns.LogSearch.VideoFileManagement.Dowmload")));
                logRegister.LogRegisterList.Add(new LogRegister("4", ResourceService.GetString("SearchAddIns.LogSearch.VideoFileManagement.Delete")));
                list.Add(logRegister);

                // A group may hold a single entry.
                logRegister = new LogRegisterGroup("7", ResourceService.GetString("SearchAddIns.LogSearch.AlarmManagement"));
                logRegister.LogRegisterList.Add(new LogRegister("1", ResourceService.GetString("SearchAddIns.LogSearch.AlarmManagement.SetAlarmLevel")));
                list.Add(logRegister);

                logRegister = new LogRegisterGroup("8", ResourceService.GetString("SearchAddIns.LogSearch.PTZControl"));
                logRegister.LogRegisterList.Add(new LogRegister("1", ResourceService.GetString("SearchAddIns.LogSearch.PTZControl.SetPresetPosition")));
                logRegister.LogRegisterList.Add(new LogRegister("2", ResourceService.GetString("SearchAddIns.LogSearch.PTZControl.SetPatrolTrace")));
                logRegister.LogRegisterList.Add(new LogRegister("3", ResourceService.GetString("SearchAddIns.LogSearch.PTZControl.ApplyControl")));
                logRegister.LogRegisterList.Add(new LogRegister("4", ResourceService.GetString("SearchAddIns.LogSearch.PTZControl.CancelControl")));
                logRegister.LogRegisterList.Add(new LogRegister("5", ResourceService.GetString("SearchAddIns.LogSearch.PTZControl.LockControl")));
                logRegister.LogRegisterList.Add(new LogRegister("6", ResourceService.GetString("SearchAddIns.LogSearch.PTZControl.UnLockControl")));
                list.Add(logRegister);

                // This is the last built-in group and the last one Save will send.
                logRegister = new LogRegisterGroup("9", ResourceService.GetString("SearchAddIns.LogSearch.AnnunciateManage"));
                logRegister.LogRegisterList.Add(new LogRegister("1", ResourceService.GetString("SearchAddIns.LogSearch.AnnunciateManage.AnnunciateLevel")));
                logRegister.LogRegisterList.Add(new LogRegister("2", ResourceService.GetString("SearchAddIns.LogSearch.AnnunciateManage.AnnunciateLinkage")));
                list.Add(logRegister);
            }
            finally
            {
                // This runs after both the normal path and the fallback path, including when the
                // fallback itself throws.
                DataService.Proxy.TimeOut = 60;
            }
        }

        /// <summary>
        /// Scans the list in order and returns the first group whose ID matches with case-sensitive
        /// ordinal string equality, or null if none does.
        /// </summary>
        private LogRegisterGroup this[string ID]
        {
            get
            {
                foreach (LogRegisterGroup logRegisterGroup in list)
                {
                    if (logRegisterGroup.ID == ID)
                        return logRegisterGroup;
                }
                return null;
            }
        }

        /// <summary>
        /// Builds one request with a "parameter" child for every entry in every group, whether or
        /// not it changed. For example, two groups with three and two entries produce five
        /// children. Any exception from building the request propagates to the caller. An exception
        /// from sending it is shown to the user and swallowed, so the caller cannot tell a failed
        /// save from a successful one, and the response is not read.
        /// </summary>
        public void Save()
        {
            ProtocolBuilder builder = new ProtocolBuilder("100223");
            ProtocolNode reqNode = builder.CreateNode("IE_LOG_REGISTER_UPDATE");
            reqNode.AddAttribute("userid", ModuleManager.Instance.Context.User.ID);

            foreach (LogRegisterGroup logRegisterGroup in list)
            {
                foreach (LogRegister logRegister in logRegisterGroup.LogRegisterList)
                {
                    // Each child carries its group ID and its entry ID, because entry IDs repeat
                    // across groups.
                    ProtocolNode parma = reqNode.CreateNode("parameter");
                    parma.AddAttribute("group_type", logRegisterGroup.ID);
                    parma.AddAttribute("sub_type", logRegister.ID);
                    // Writes "1" or "0", and Refresh reads any value other than "0" as checked, so
                    // a saved state reads back the same.
                    parma.AddAttribute("is_register", logRegister.IsCheck ? "1" : "0");
                }
            }

            try
            {
                DataService.Proxy.ProcessToDataSet(builder.GetXML());
            }
            catch (Exception ex)
            {
                MessageService.ShowError(ex.Message);
            }
        }

        #region ICollection<LogRegisterGroup> 成员

        public void Add(LogRegisterGroup item)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Clear()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool Contains(LogRegisterGroup item)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void CopyTo(LogRegisterGroup[] array, int arrayIndex)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public int Count
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public bool IsReadOnly
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public bool Remove(LogRegisterGroup item)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IEnumerable<LogRegisterGroup> 成员

        /// <summary>
        /// Returns the backing list's enumerator, so foreach over this collection yields the groups
        /// in load order with their entries and current flags.
        /// </summary>
        public IEnumerator<LogRegisterGroup> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
