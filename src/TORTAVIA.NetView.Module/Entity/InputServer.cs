/*
 * Input-server entity. It sets its device type and extends the base load information with DI and
 * DO counts. It overrides the factory so that the base mapping fills an
 * InputServerLadenInformation, then reads six more count columns from the same row.
 */
using System;
using System.Data;
namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 数据接入服务器
    /// </summary>
    [PropertyBag("/PropertyBags/InputServer")]
    public class InputServer : CanBeAssignedPlatformDevice
    {
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public InputServer()
        {
            // The device type is set in the constructor, so it is in place before any query that
            // sends it.
            this.DeviceType = DeviceType.CONNECT_SERVER;
        }

        /// <summary>
        /// 平台装载信息工厂方法
        /// </summary>
        /// <returns></returns>
        protected override LadenInformation LadenInformationFactory()
        {
            return new InputServerLadenInformation();
        }
        /// <summary>
        /// 平台装载信息实际获得方法
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        protected override LadenInformation InternalGetLadenInformation(System.Data.DataRow dr)
        {
            //能拿到纯SDK设备数与纯标准型设备还有设备总数
            InputServerLadenInformation li = base.InternalGetLadenInformation(dr) as InputServerLadenInformation;
            // The cast relies on LadenInformationFactory above returning
            // InputServerLadenInformation. The base call has already filled in the encoder and
            // camera counts.
            li.SDKDIDeviceCount = Convert.ToInt32(dr["di_sdk"]);
            li.SDKDODeviceCount = Convert.ToInt32(dr["do_sdk"]);
            li.StandardDIDeviceCount = Convert.ToInt32(dr["di_std"]);
            li.StandardDODeviceCount = Convert.ToInt32(dr["do_std"]);
            li.TotalDIDeviceCount = Convert.ToInt32(dr["di"]);
            li.TotalDODeviceCount = Convert.ToInt32(dr["do"]);
            
            return li;
        }
    }
}
