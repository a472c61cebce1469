/*
 * Loads encoder devices from the local database in two passes over one shared static list, as the
 * camera loader does. LoadLocal reads every encoder, keeps the list and attaches those on the
 * local database route. LoadCenter handles the rest and clears the list. In both passes an encoder
 * is attached to its office only when its PU type is known and LocalPUTypeHelper counts it as
 * local.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TORTAVIA.NetView.LocalDBService;
using System.Data;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module
{
    internal class LocalEncoderLoginLoader
    {
        static IList<Device> tmpList;

        /// <summary>
        /// Copies the address, credentials, service and verification settings from the first
        /// matching row, with quotes in the ID doubled for the SQL literal. When there is no row
        /// the device is left unchanged.
        /// </summary>
        internal static void QueryPUInfo(EncoderDevice ed)
        {
            string strSQL = string.Format(BasicDBService.GetString("QueryDevice.Encoder"), (ed.ID ?? "").Replace("'", "''"));
            DataTable dt = LocalDBApplocation.Instance.ExeCommandReader(strSQL);
            if (dt != null && dt.Rows.Count > 0)
            {
                string ip = dt.Rows[0]["IP"].ToString();
                string port = dt.Rows[0]["Port"].ToString();
                string user = dt.Rows[0]["UserName"].ToString();
                string password = dt.Rows[0]["UserPassword"].ToString();
                string at = dt.Rows[0]["PUType"].ToString();
                string ds = dt.Rows[0]["DeviceService"].ToString();
                // Only the exact text "1" turns verification on; values such as "true" or "2"
                // leave it off.
                bool isVerfiy = (dt.Rows[0]["IsVerification"].ToString() == "1");

                ed.IP = ip;
                // The web page address is set to the bare IP value.
                ed.WebPage = ip;
                // The Port column must hold an integer; Convert throws on non-numeric text.
                ed.ListenPort = System.Convert.ToInt32(port);
                ed.User = user;
                ed.PassWord = password;
                (ed as LocalEncoder).DeviceService = ds;
                (ed as LocalEncoder).IsVerification = isVerfiy;

                // A blank PUType leaves DeviceType unchanged.
                if (at != null && at.Trim().Length > 0)
                {
                    ed.DeviceType = EncoderDevice.EncoderDeviceType.EncoderDeviceTypes[at];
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
                    EncoderDevice ed = d as EncoderDevice;
                    if (!(ed.IncludedRoute is LocalDBRoute))
                    {
                        LocalEncoderLoginLoader.QueryPUInfo(ed);
                        if (ed.DeviceType != null && LocalPUTypeHelper.IsPUTypeLocal(ed.DeviceType.ID))
                        {
                            ed.ParentOffice.Items.Add(ed);
                            count++;
                        }
                    }
                }
                // Because the list is dropped here, the center pass runs at most once for each
                // LoadLocal call.
                tmpList.Clear();
                tmpList = null;
                LoggingService.Debug("加载本地数据库的中心侧PU设备， 数目：" + count.ToString());
            }
        }

        internal static void LoadLocal(LocalDBRoute r)
        {
            tmpList = LocalDeviceLoginLoader.Load(Device.DEVICE_TYPES.ENCODER_DEVICE);
            if (tmpList != null && tmpList.Count > 0)
            {
                int count = 0;
                foreach (Device d in tmpList)
                {
                    EncoderDevice ed = d as EncoderDevice;
                    if (ed.IncludedRoute is LocalDBRoute)
                    {
                        LocalEncoderLoginLoader.QueryPUInfo(ed);
                        if (ed.DeviceType != null && LocalPUTypeHelper.IsPUTypeLocal(ed.DeviceType.ID))
                        {
                            ed.ParentOffice.Items.Add(ed);
                            count++;
                        }
                    }
                }
                LoggingService.Debug("加载本地数据库的本地用户设备PU，数目：" + count.ToString());
            }
        }
    }
}
