/*
 * Reads the load counts of a platform device. The counts come from the first row of the
 * IE_PLATFORM_CONFIG_QUERY_RES reply to protocol 55997, asked with the device ID.
 * GetLadenInformation calls InternalGetLadenInformation, which gets its object from
 * LadenInformationFactory and fills in the encoder and camera counts. A subclass can override the
 * factory to return a derived type and override the mapping to read extra columns after calling
 * the base mapping.
 */
using System;
using System.Text;
using System.Data;
using TORTAVIA.NetView.Proxy;
using ICSharpCode.Core;
namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 用来指示可以被分配的平台设备
    /// </summary>
    public class CanBeAssignedPlatformDevice : SubPlatformDevice
    {
        /// <summary>
        /// 平台装载信息工厂方法
        /// </summary>
        /// <returns></returns>
        protected virtual LadenInformation LadenInformationFactory()
        {
            // Subclasses return a derived type here, and the mapping below fills that object in.
            return new LadenInformation();
        }
        /// <summary>
        /// 平台装载信息实际获得方法
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        protected virtual LadenInformation InternalGetLadenInformation(DataRow dr)
        {
            LadenInformation li = this.LadenInformationFactory();
            li.DataRow = dr;
            // Each column must be present and convertible to Int32; otherwise the conversion
            // throws and no object is returned.
            li.SDKEncoderDeviceCount = Convert.ToInt32(dr["pu_sdk"]);
            li.SDKCameraDeviceCount = Convert.ToInt32(dr["camera_sdk"]);
            li.StandardEncoderDeviceCount = Convert.ToInt32(dr["pu_std"]);
            li.StandardCameraDeviceCount = Convert.ToInt32(dr["camera_std"]);
            li.TotalEncoderDeviceCount = Convert.ToInt32(dr["pu"]);
            li.TotalCameraDeviceCount = Convert.ToInt32(dr["camera"]);
            return li;
        }
        /// <summary>
        /// 平台装载信息
        /// </summary>
        /// <returns></returns>
        public virtual LadenInformation GetLadenInformation()
        {
            ProtocolBuilder pb = new ProtocolBuilder(55997);
            ProtocolNode pn = pb.CreateNode("IE_PLATFORM_CONFIG_QUERY");
            pn.AddAttribute("dev_id", this.ID);
            DataSet ds = DataService.Proxy.ProcessToDataSet(pb.GetXML());
            // The reply must contain the result table with at least one row. Only row 0 is used,
            // and anything else throws the localized protocol error.
            if (ds != null
                && ds.Tables["IE_PLATFORM_CONFIG_QUERY_RES"] != null
                && ds.Tables["IE_PLATFORM_CONFIG_QUERY_RES"].Rows.Count > 0)
            {
                return this.InternalGetLadenInformation(ds.Tables["IE_PLATFORM_CONFIG_QUERY_RES"].Rows[0]);
            }
            else
            {
                throw new TORTAVIA.NetView.Module.TORTAVIAException(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.ExceptionString.ProtocolError"));
            }
        }
    }
}
