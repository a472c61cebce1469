/*
 * Loads cameras from the local database in two passes that share one static list. LoadLocal reads
 * every camera row, keeps the list, and attaches the cameras whose route is the local database
 * route. LoadCenter later walks the same list for the remaining cameras and then clears it.
 * LoadCenter therefore does nothing unless LoadLocal ran before it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TORTAVIA.NetView.LocalDBService;
using System.Data;
using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module
{
    internal class LocalCameraLoginLoader
    {
        static IList<Device> tmpList;

        /// <summary>
        /// Fills the connection and control fields from the first matching row; when there is no
        /// row the camera is left unchanged.
        /// </summary>
        internal static void QueryCameraInfo(CameraDevice cd)
        {
            // Doubling single quotes stops an ID from ending the SQL string literal early: a'b
            // becomes a''b. A null ID is queried as an empty one.
            string strSQL = string.Format(BasicDBService.GetString("QueryDevice.Camera"), (cd.ID ?? "").Replace("'", "''"));
            DataTable dt = LocalDBApplocation.Instance.ExeCommandReader(strSQL);
            if (dt != null && dt.Rows.Count > 0)
            {
                string encoderId = dt.Rows[0]["EncoderID"].ToString();
                int port = System.Convert.ToInt32(dt.Rows[0]["Port"]);
                int ctlport = System.Convert.ToInt32(dt.Rows[0]["ControlPort"]);
                int addcode = System.Convert.ToInt32(dt.Rows[0]["AddressCode"]);
                int isctl = System.Convert.ToInt32(dt.Rows[0]["IsControl"]);
                string prot = dt.Rows[0]["Protocol"].ToString();
                string spp = dt.Rows[0]["SerialPortParam"].ToString();
                string rtspURL = dt.Rows[0]["RTSPURL"].ToString();
                string profile = dt.Rows[0]["Profile"].ToString(); 
                string pid = encoderId;
                cd.Port = port;
                cd.ControlPort = ctlport;
                cd.AddressCode = addcode;
                // Any nonzero IsControl value gives true; zero gives false.
                cd.IsControl = System.Convert.ToBoolean(isctl);
                // The Protocol column holds the enum's integer value as text; for example, "2"
                // becomes protocol type 2.
                cd.ControlProtocolType = (CameraDevice.ProtocolType)System.Convert.ToInt32(prot);
                cd.ControlPortParam = spp;
                (cd as LocalCamera).SelectedRTSPURL = rtspURL;
                (cd as LocalCamera).SelectedProfile = profile;


                // The encoder is found by the EncoderID column among items already loaded. If
                // encoders were not loaded first, the lookup finds nothing and no link is made.
                EncoderDevice pd = ModuleItemHelper.GetItems<EncoderDevice>()[pid];
                if (pd != null)
                {
                    cd.EncoderDevice = pd;
                }
            }
        }

        internal static void LoadCenter()
        {
            if (tmpList != null && tmpList.Count > 0)
            {
                int count = 0;
                foreach (Device d in tmpList)
                {
                    CameraDevice cd = d as CameraDevice;
                    if (!(cd.IncludedRoute is LocalDBRoute))
                    {
                        LocalCameraLoginLoader.QueryCameraInfo(cd);
                        // A camera whose encoder was not found is not added to its office.
                        if (cd.EncoderDevice != null)
                        {
                            cd.ParentOffice.Items.Add(cd);
                            count++;
                        }
                    }
                }
                // Clearing and dropping the list makes a second LoadCenter call do nothing until
                // LoadLocal fills the list again.
                tmpList.Clear();
                tmpList = null;
                LoggingService.Debug("加载本地数据库的中心侧摄像头，数目：" + count.ToString());
            }
        }

        internal static void LoadLocal(LocalDBRoute r)
        {
            tmpList = LocalDeviceLoginLoader.Load(Device.DEVICE_TYPES.CAMERA);
            if (tmpList != null && tmpList.Count > 0)
            {
                int count = 0;
                foreach (Device d in tmpList)
                {
                    CameraDevice cd = d as CameraDevice;
                    if (cd.IncludedRoute is LocalDBRoute)
                    {
                        LocalCameraLoginLoader.QueryCameraInfo(cd);
                        if (cd.EncoderDevice != null)
                        {
                            cd.ParentOffice.Items.Add(cd);
                            count++;
                        }
                    }
                }
                LoggingService.Debug("加载本地数据库的本地用户设备摄像头，数目：" + count.ToString());
            }
        }
    }
}
