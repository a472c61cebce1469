/*
 * Ensures a center server object exists. When ModuleManager.Instance.CenterServer is still null,
 * Load asks the default proxy for the center's ID, stores it in the context as CMSID, reads the
 * control-contention flag and creates a VirtualCenterServer with that ID. Once a center server is
 * set, later calls do nothing. PlatformDeviceLoginLoader reads the same CenterServer when it links
 * servers.
 */
using System;
using System.Data;

using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;


//使api读取中心服务器详细信息


namespace TORTAVIA.NetView.Module
{
    internal class CenterServerDetailLoginLoader : AbstractLoginLoader
    {
        public override String Description
        {
            get
            {
                return "载入中心服务器详细信息...";
            }
        }
        public override void Load()
        {
            if (ModuleManager.Instance.CenterServer == null)
            {
                ProtocolBuilder proto = new ProtocolBuilder("50311");
                //中心服务器ID查询
                proto.CreateNode("IE_GET_CMSID");
                DataSet ds = DataService.Proxy.ProcessToDataSet(proto.GetXML());
                if (ds != null)
                {
                    // If the result table has no rows, Rows[0] throws here, outside the try below,
                    // and the exception leaves Load.
                    ModuleManager.Instance.Context.CMSID = ds.Tables["IE_GET_CMSID_RES"].Rows[0]["ServiceID"].ToString();
                    try
                    {
                        // Only an exact "1" in ControlManager turns contention on. A missing
                        // column throws inside this try, whose catch logs an error and falls back
                        // to false.
                        ModuleManager.Instance.IsControlContestSystem = ds.Tables["IE_GET_CMSID_RES"].Rows[0]["ControlManager"].ToString() == "1" ? true : false;
                    }
                    catch
                    {
                        LoggingService.Error("争控权限获取失败.默认为非争控系统.");
                        ModuleManager.Instance.IsControlContestSystem = false;
                    }
                }
                else
                {
                    // A null response stops the load with TORTAVIAException, before any center
                    // server is created.
                    throw new TORTAVIAException("无法获取中心的ID.");
                }

                ModuleManager.Instance.CenterServer = new VirtualCenterServer();
                ModuleManager.Instance.CenterServer.ID = ModuleManager.Instance.Context.CMSID;
            }
        }
    }
}
