/*
 * Rewrites the local device model and manufacturer tables from the encoder manufacturers held in
 * Manufacture.ManufactureDic. Both tables are reset first, then every distinct encoder device type
 * is inserted as a model row, and each encoder manufacturer as a manufacturer row.
 */
using System.Text;
using TORTAVIA.NetView.LocalDBService;
using System.Data;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using static TORTAVIA.NetView.Module.Entity.EncoderDevice;
using TORTAVIA.NetView.Module.Collection;

namespace TORTAVIA.NetView.Module
{
    internal class PUTypeSaveOperation
    {
        /// <summary>
        /// 保存设备型号信息、制造商信息
        /// </summary>
        internal static void Save()
        {
            // Resetting both tables before inserting means each save replaces the previous
            // contents instead of adding duplicates.
            string sql = BasicDBService.GetString("ResetTable.DeviceModel");
            ((TORTAVIA.NetView.LocalDBService.LocalDBService)LocalDBApplocation.Instance).ExeCommandNoQuery(sql);

            sql = BasicDBService.GetString("ResetTable.Manufacture");
            ((TORTAVIA.NetView.LocalDBService.LocalDBService)LocalDBApplocation.Instance).ExeCommandNoQuery(sql);

            // Every model row is written with the encoder kind, since only encoder manufacturers
            // are read.
            string deviceKind = ((int)DeviceKind.Encoder).ToString();
            //设备型号信息
            IDNameCollection<EncoderDeviceType> EncoderIncludedTypes = new IDNameCollection<EncoderDeviceType>();
            // A type listed by several manufacturers is kept once, by ID, and the first one seen
            // wins.
            foreach (var m in Manufacture.ManufactureDic[(int)DeviceKind.Encoder])
            {
                foreach (var d in m.EncoderIncludedTypes)
                {
                    if (EncoderIncludedTypes[d.ID] == null)
                    {
                        EncoderIncludedTypes.Add(d);
                    }
                }
            }

            foreach (EncoderDeviceType type in EncoderIncludedTypes)
            {
                // Each type row carries its own ManufactureID, which links it to a manufacturer
                // row written below.
                sql = string.Format(BasicDBService.GetString("Insert.DeviceModel"), LocalDeviceOperation.EscapeSql(type.ID), LocalDeviceOperation.EscapeSql(type.Name), deviceKind, LocalDeviceOperation.EscapeSql(type.ManufactureID), LocalDeviceOperation.EscapeSql(type.Url));
                ((TORTAVIA.NetView.LocalDBService.LocalDBService)LocalDBApplocation.Instance).ExeCommandNoQuery(sql);
            }

            //制造商信息
            foreach (var m in Manufacture.ManufactureDic[(int)DeviceKind.Encoder])
            {
                // Manufacturers are inserted as listed, with no check for repeated IDs.
                sql = string.Format(BasicDBService.GetString("Insert.Manufacture"), LocalDeviceOperation.EscapeSql(m.ID), LocalDeviceOperation.EscapeSql(m.Name), LocalDeviceOperation.EscapeSql(m.Tel), LocalDeviceOperation.EscapeSql(m.Address));
                ((TORTAVIA.NetView.LocalDBService.LocalDBService)LocalDBApplocation.Instance).ExeCommandNoQuery(sql);
            }

            LoggingService.Debug("设备型号、制造商信息保存到本地数据库完成");
        }
    }
}
