/*
 * Callback handler registered under protocol ID 100233. It reads the IE_WARNER_ARM_NOTIFY table
 * from an incoming DataSet, looks up the Annunciator named by Warner_ID and copies the Action
 * value into that device's ArmState. A message without that table, or naming an unknown device,
 * changes nothing.
 */
using System;
using TORTAVIA.NetView.Proxy;
using System.Data;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;

namespace TORTAVIA.NetView.Module.Entity
{
    public class Protocol100233Register:ICallBackProtocolRegister
    {
        public string ProtocolID
        {
            get { return "100233"; }
        }
        public void ProcessProtocol(DataSet ds)
        {
            LoggingService.Debug(ds.GetXml());
            if (ds != null)
            {
                DataTable dt = ds.Tables["IE_WARNER_ARM_NOTIFY"];
                if (dt != null)
                {
                    // Only the first row is read; any further rows are ignored.
                    Annunciator a = GetAnnunciatorDevice(dt.Rows[0]["Warner_ID"].ToString());
                    if (a != null)
                    {
                        a.ArmState = dt.Rows[0]["Action"].ToString();
                    }
                }
            }
        }

        private Annunciator GetAnnunciatorDevice(string id)
        {
            IDNameCollection<Annunciator> annunciators = ModuleManager.Instance.GetAllItems<Annunciator>();
            Annunciator a=annunciators[id];
            return a;
        }
    }
}
