/*
 * Builds the list of alarm fault types that the alarm filter uses after login. Load clears the
 * shared Alarm.Faults list, asks the server for the user's configured parameters and turns each
 * returned row into a plain FaultType. If that request throws, GetDefaultFaults instead picks
 * entries from the full catalog that GetAllType creates, choosing by the kind of logged-in
 * identity and a configurable list of IDs. Either way the alarm filter is loaded last, so it sees
 * whatever Faults ended up holding. Load also lowers the shared proxy timeout for the query and
 * restores it afterwards.
 */
using System;
using TORTAVIA.NetView.Proxy;
using System.Data;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module
{
    class AlarmsFilterLoginLoader : AbstractLoginLoader
    {
        public override void Load()
        {

            // Existing entries are disposed before the clear because the list is rebuilt from
            // scratch on every call.
            foreach (FaultType myfault in Alarm.Faults)
            {
                myfault.Dispose();
            }
            Alarm.Faults.Clear();

            // The shared proxy timeout is shortened for this query only; the finally block sets it
            // back to 60 whether the query succeeds or throws.
            DataService.Proxy.TimeOut = 10;
            try
            {
                // IsDefaultLoadType stays true unless the server returns at least one row. A null
                // DataSet or an empty table leaves Faults empty and the flag true, because only an
                // exception leads to GetDefaultFaults.
                Alarm.IsDefaultLoadType = true;
                ProtocolBuilder builder = new ProtocolBuilder("110061");

                ProtocolNode manQueryNode = builder.CreateNode("IE_KIND_PARAMETER_QUERY");

                manQueryNode.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
                manQueryNode.AddAttribute("parameter_type", "2");

                string xml = builder.GetXML();
                DataSet ds = TORTAVIA.NetView.Proxy.DataService.Proxy.ProcessToDataSet(xml);

                if (ds != null)
                {
                    DataTable dt = ds.Tables["IE_KIND_PARAMETER_QUERY_RES"];
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        Alarm.IsDefaultLoadType = false;
                        foreach (DataRow row in dt.Rows)
                        {
                            FaultType faultType = new FaultType();
                            // Each row maps param_id, param_name and up_param to ID, Name and
                            // IncludeType, taken as strings with no validation.
                            faultType.ID = row["param_id"].ToString();
                            faultType.Name = row["param_name"].ToString();
                            faultType.IncludeType = row["up_param"].ToString();
                            Alarm.Faults.Add(faultType);
                        }
                    }
                    // fillexistalarm runs whenever a DataSet came back, even when it had no
                    // matching rows.
                    Alarm.fillexistalarm();
                }
            }
            catch (Exception ex)
            {
                // Any exception from building, sending or reading the query is logged only at
                // Debug level and replaced by the built-in defaults.
                LoggingService.Debug(ex.Message);
                GetDefaultFaults();
            }
            finally
            {
                DataService.Proxy.TimeOut = 60;
            }

            // This runs outside the try and after the timeout is restored, so the filter is loaded
            // on the success, empty and fallback paths alike; an exception here propagates to the
            // caller.
            ModuleManager.Instance.Alarms.Filter.Load();
        }


        /// <summary>
        /// Adds catalog entries to Alarm.Faults without clearing it first, so it relies on Load
        /// having already cleared the list. Both branches read the same property key, AlarmsLoader,
        /// and differ only in the default string, so a stored value replaces either default. An
        /// identity that is neither PlatformUser nor Customer adds nothing.
        /// </summary>
        public void GetDefaultFaults()
        {
            IDNameCollection<FaultType> AllType = GetAllType();
            if (ModuleManager.Instance.Context.User.Identity is PlatformUser)
            {
                string types = PropertyService.Get<string>("AlarmsLoader", "100|101|102|103|104|41|42|43|44|45|46|47|48|49|50|51|2|6");

                // Example: a stored value "100|1|2" splits into "100", "1" and "2", and each is
                // looked up through the catalog's string indexer; a piece with no catalog entry is
                // skipped.
                foreach (string type in types.Split('|'))
                {
                    if (AllType[type] != null)
                    {
                        Alarm.Faults.Add(AllType[type]);
                    }
                }
            }
            else if (ModuleManager.Instance.Context.User.Identity is Customer)
            {
                string types = PropertyService.Get<string>("AlarmsLoader", "100|1|2|3|4|5|6|7|9|11|14|23");

                foreach (string type in types.Split('|'))
                {
                    if (AllType[type] != null)
                    {
                        Alarm.Faults.Add(AllType[type]);
                    }
                }
            }
        }

        /// <summary>
        /// Creates fresh FaultType instances on each call and returns them as one collection. A
        /// subset is also stored in static Alarm fields such as DisConnect, CPUHigh and MemoryHigh,
        /// so every call replaces those references with new objects. In this file GetAllType is
        /// reached only through GetDefaultFaults, so here those fields are assigned only on Load's
        /// fallback path.
        /// </summary>
        public IDNameCollection<FaultType> GetAllType()
        {
            IDNameCollection<FaultType> AllType = new IDNameCollection<FaultType>();

            FaultType faultType = new DisConnectFaultType();
            AllType.Add(faultType);
            Alarm.DisConnect = faultType;

            faultType = new AnnunciatorFaultType();//报警器报警类型
            AllType.Add(faultType);

            faultType = new CPUHighFaultType();
            AllType.Add(faultType);
            Alarm.CPUHigh = faultType;

            faultType = new MemoryHighFaultType();
            AllType.Add(faultType);
            Alarm.MemoryHigh = faultType;

            faultType = new NetReciveHighFaultType();
            AllType.Add(faultType);
            Alarm.NetReciveHigh = faultType;

            faultType = new NetSendHighFaultType();
            AllType.Add(faultType);
            Alarm.NetSendHigh = faultType;

            faultType = new ThreadNoResponseFaultType();
            AllType.Add(faultType);

            faultType = new DataBaseAbnormalFaultType();
            AllType.Add(faultType);

            faultType = new StoreNoDataFaultType();
            AllType.Add(faultType);

            faultType = new VideoRequestFaultType();
            AllType.Add(faultType);

            faultType = new StoreFaultType();
            AllType.Add(faultType);

            faultType = new DispatchFaultType();
            AllType.Add(faultType);

            faultType = new CmdRunAbnormalFaultType();
            AllType.Add(faultType);

            faultType = new CmdPoolFullFaultType();
            AllType.Add(faultType);

            faultType = new StoreWriteFaultType();
            AllType.Add(faultType);

            faultType = new LoseRateFaultType();
            AllType.Add(faultType);

            faultType = new DiskFullAnticipationFaultType();
            AllType.Add(faultType);

            faultType = new DIAlarmFaultType();
            AllType.Add(faultType);
            Alarm.DIAlarm = faultType;

            faultType = new DiskFullFaultType();
            AllType.Add(faultType);
            Alarm.DiskFull = faultType;

            faultType = new NoVideoFaultType();
            AllType.Add(faultType);
            Alarm.NoVideo = faultType;

            faultType = new MoveSenseFaultType();
            AllType.Add(faultType);
            Alarm.MoveSense = faultType;

            faultType = new DiskNoFormatFaultType();
            AllType.Add(faultType);
            Alarm.DiskNoFormat = faultType;

            faultType = new DiskReadWriteErrorFaultType();
            AllType.Add(faultType);

            faultType = new HideFaultType();
            AllType.Add(faultType);

            faultType = new IllegalAccessErrorFaultType();
            AllType.Add(faultType);

            faultType = new ObjectRemovedFaultType();
            Alarm.ObjectRemoved = faultType;
            AllType.Add(faultType);

            // The types from here on go into the catalog only; no static Alarm field points at
            // them.
            faultType = new ObjectLeftFaultType();
            AllType.Add(faultType);
            faultType = new NoParkingFaultType();
            AllType.Add(faultType);
            faultType = new PerimeterFaultType();
            AllType.Add(faultType);
            faultType = new AbnormalVelFaultType();
            AllType.Add(faultType);
            faultType = new ConverseFaultType();
            AllType.Add(faultType);
            faultType = new TripwireFaultType();
            AllType.Add(faultType);
            faultType = new LoiterFaultType();
            AllType.Add(faultType);
            faultType = new SlipupFaultType();
            AllType.Add(faultType);
            faultType = new FireFaultType();
            AllType.Add(faultType);
            faultType = new SmokeFaultType();
            AllType.Add(faultType);
            faultType = new HelpFaultType();
            AllType.Add(faultType);
            faultType = new CongregateFaultType();
            AllType.Add(faultType);


            return AllType;
        }

    }
}
