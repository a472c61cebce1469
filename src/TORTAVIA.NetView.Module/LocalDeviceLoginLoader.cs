/*
 * Builds device objects of one type from the local database's basic device rows, for the camera,
 * encoder, decoder and screen wall loaders. Each row becomes a local subclass chosen by the type
 * code and gets its manufacturer, ID, name and office. It also takes the office's route. The list
 * is returned without adding the devices to their offices, which the callers do.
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
    internal class LocalDeviceLoginLoader
    {
        internal static IList<Device> Load(int typeID)
        {
            string strSQL = string.Format(BasicDBService.GetString("QueryDevice.BasicInfo"), typeID.ToString());
            DataTable dt = LocalDBApplocation.Instance.ExeCommandReader(strSQL);
            // A null table returns null, while a table with no rows returns an empty list; callers
            // guard against null.
            if (dt != null)
            {
                LoggingService.Debug(
                    string.Format("LocalDeviceLoginLoader查找到的设备记录条数：{0}, 类型：{1}",
                    dt.Rows.Count,typeID));

                IList<Device> list = new List<Device>();

                foreach (DataRow row in dt.Rows)
                {
                    string id = row["ID"].ToString();
                    string name = row["Name"].ToString();
                    string offid = row["OfficeID"].ToString();
                    string manid = row["ManufactureID"].ToString();

                    Office off = ModuleManager.Instance.Offices[offid];
                    // Rows whose OfficeID is not among the loaded offices are skipped, so offices
                    // must be loaded before devices.
                    if (off != null)
                    {
                        bool isLocal = off.IncludedRoute is LocalDBRoute;
                        Device d = null;
                        switch (typeID)
                        {
                            case Device.DEVICE_TYPES.ENCODER_DEVICE:
                                d = new LocalEncoder();
                                break;
                            case Device.DEVICE_TYPES.CAMERA:
                                d = new LocalCamera();
                                break;
                            case Device.DEVICE_TYPES.DECODER_DEVICE:
                                d = new LocalDecoderDevice();
                                break;
                            case Device.DEVICE_TYPES.SCREENWALL:
                                d = new LocalScreenWall();
                                break;
                        }

                        // A blank ManufactureID leaves the manufacturer unset. When the dictionary
                        // has an entry for the device kind, the manufacturer comes from it.
                        // Otherwise it is looked up by type from the manufacturer table, and the
                        // user database file is connected afterwards.
                        if (manid!=null && manid.Trim().Length>0)
                        {
                            if (Manufacture.ManufactureDic.ContainsKey(d.DeviceKind) )
                            {
                                //find manufacture
                                d.Manufacture = Manufacture.ManufactureDic[d.DeviceKind][manid];						
                            }
                            else
                            {
                                //only find manufacture information in manufacture table
                                d.Manufacture = Manufacture.GetManufacturesByType(d.DeviceKind)[manid];
                                //Connect User DB File
                                LocalClientApplication.Instance.ConnectUserDBFile();
                            }
                        }
                       
                        d.PrivilegeFlag = "1111111";
                        d.ID = id;
                        d.Name = name;
                        d.ParentOffice = off;                      
                        d.ParentOfficeID = offid;
                        // The device shares its office's route, which the camera and encoder
                        // loaders later test to tell local devices from center devices.
                        d.IncludedRoute = off.IncludedRoute;                       
                        list.Add(d);                                                 
                    }
                }
                LoggingService.Debug("LocalDeviceLoginLoader查询结果List返回表中数目：" + list.Count.ToString());
                return list;
            }
            return null;
        }
    }
}
