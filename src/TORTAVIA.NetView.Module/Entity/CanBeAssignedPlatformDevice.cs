/*
 * Fetches a platform device's load statistics from the server and maps the reply into a
 * LadenInformation object. GetLadenInformation sends a query carrying the device ID and passes the
 * first row of the reply table to InternalGetLadenInformation, which fills in the encoder and
 * camera counts. LadenInformationFactory picks the concrete object type, so a subclass can return
 * a derived type while reusing the common parsing. The info classes only hold counts and the
 * source row. The alarm input and output counts on InputServerLadenInformation are not filled by
 * the base parsing.
 */
using System;
using System.Text;
using System.Data;
using TORTAVIA.NetView.Proxy;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Collection;


namespace TORTAVIA.NetView.Module.Entity
{
    public class CanBeAssignedPlatformDevice : SubPlatformDevice
    {
        /// <summary>
        /// Factory hook used by InternalGetLadenInformation. Overriding it changes the concrete
        /// type returned without rewriting the column mapping.
        /// </summary>
        protected virtual LadenInformation LadenInformationFactory()
        {
            return new LadenInformation();
        }
        /// <summary>
        /// 解析成一个负荷统计对象
        /// </summary>
        protected virtual LadenInformation InternalGetLadenInformation(DataRow dr)
        {
            // Goes through the factory rather than new, so an override of LadenInformationFactory
            // decides the runtime type of the result.
            LadenInformation info = LadenInformationFactory();
            // Keeps the whole row so columns not mapped below can still be read later.
            info.DataRow = dr;
            // Each conversion throws if the column is missing from the row's table
            // (ArgumentException from the indexer) or holds DBNull (InvalidCastException). The row
            // must carry all six columns with numeric values.
            info.SDKEncoderDeviceCount = Convert.ToInt32(dr["pu_sdk"]);
            info.SDKCameraDeviceCount = Convert.ToInt32(dr["camera_sdk"]);
            info.StandardEncoderDeviceCount = Convert.ToInt32(dr["pu_std"]);
            info.StandardCameraDeviceCount = Convert.ToInt32(dr["camera_std"]);
            info.TotalEncoderDeviceCount = Convert.ToInt32(dr["pu"]);
            info.TotalCameraDeviceCount = Convert.ToInt32(dr["camera"]);
            return info;
        }
        /// <summary>
        /// 获取当前平台设备的负荷统计
        /// </summary>
        public virtual LadenInformation GetLadenInformation()
        {
            // Builds a query that names this device by its ID. The proxy parses the XML reply into
            // a DataSet.
            ProtocolBuilder pb = new ProtocolBuilder(55997);
            ProtocolNode node = pb.CreateNode("IE_PLATFORM_CONFIG_QUERY");
            node.AddAttribute("dev_id", ID);
            DataSet ds = DataService.Proxy.ProcessToDataSet(pb.GetXML());
            // A null DataSet, a missing response table or an empty table all fall through to the
            // exception. When several rows come back, only the first is used.
            if (ds != null && ds.Tables["IE_PLATFORM_CONFIG_QUERY_RES"] != null && ds.Tables["IE_PLATFORM_CONFIG_QUERY_RES"].Rows.Count > 0)
            {
                return InternalGetLadenInformation(ds.Tables["IE_PLATFORM_CONFIG_QUERY_RES"].Rows[0]);
            }
            // In those cases the caller gets a TORTAVIAException with a localized protocol-error
            // message, never a null result.
            throw new TORTAVIAException(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.ExceptionString.ProtocolError"));
        }
    }
    /// <summary>
    /// 平台设备负荷统计
    /// </summary>
    public class LadenInformation
    {
        /// <summary>
        /// Source row of the parsed reply. Its setter is internal, so only code in this assembly
        /// assigns it.
        /// </summary>
        private DataRow m_DataRow;
        /// <summary>
        /// 转换协议返回的DataRow
        /// </summary>
        public DataRow DataRow
        {
            get { return m_DataRow; }
            internal set { m_DataRow = value; }
        }

        /// <summary>
        /// The counts are plain settable fields. They stay 0 until InternalGetLadenInformation
        /// fills them from the reply row.
        /// </summary>
        private int m_SDKEncoderDeviceCount;
        /// <summary>
        /// SDK编码设备数，此数量需要在调用GetLadenInformation后读取
        /// </summary>
        public int SDKEncoderDeviceCount
        {
            get { return m_SDKEncoderDeviceCount; }
            set { m_SDKEncoderDeviceCount = value; }
        }

        private int m_SDKCameraDeviceCount;
        /// <summary>
        /// SDK摄像机数，此数量需要在调用GetLadenInformation后读取
        /// </summary>
        public int SDKCameraDeviceCount
        {
            get { return m_SDKCameraDeviceCount; }
            set { m_SDKCameraDeviceCount = value; }
        }

        private int m_StandardEncoderDeviceCount;
        /// <summary>
        /// 标准编码设备数，此数量需要在调用GetLadenInformation后读取
        /// </summary>
        public int StandardEncoderDeviceCount
        {
            get { return m_StandardEncoderDeviceCount; }
            set { m_StandardEncoderDeviceCount = value; }
        }

        private int m_StandardCameraDeviceCount;
        /// <summary>
        /// 标准摄像机数，此数量需要在调用GetLadenInformation后读取
        /// </summary>
        public int StandardCameraDeviceCount
        {
            get { return m_StandardCameraDeviceCount; }
            set { m_StandardCameraDeviceCount = value; }
        }

        private int m_TotalEncoderDeviceCount;
        /// <summary>
        /// 所有编码设备数，此数量需要在调用GetLadenInformation后读取
        /// </summary>
        public int TotalEncoderDeviceCount
        {
            get { return m_TotalEncoderDeviceCount; }
            set { m_TotalEncoderDeviceCount = value; }
        }


        private int m_TotalCameraDeviceCount;
        /// <summary>
        /// 所有摄像机数，此数量需要在调用GetLadenInformation后读取
        /// </summary>
        public int TotalCameraDeviceCount
        {
            get { return m_TotalCameraDeviceCount; }
            set { m_TotalCameraDeviceCount = value; }
        }
    }

    /// <summary>
    /// 媒体流服务器接入设备负荷统计
    /// </summary>
    public class InputServerLadenInformation : LadenInformation
    {
        /// <summary>
        /// None of these six alarm counts is set by the base InternalGetLadenInformation. They
        /// remain 0 unless other code assigns them.
        /// </summary>
        private int m_SDKDIDeviceCount;
        /// <summary>
        /// SDK模拟报警输入数，此数量需要在调用GetLadenInformation后读取
        /// </summary>
        public int SDKDIDeviceCount
        {
            get { return m_SDKDIDeviceCount; }
            set { m_SDKDIDeviceCount = value; }
        }

        private int m_SDKDODeviceCount;
        /// <summary>
        /// SDK模拟报警输出数，此数量需要在调用GetLadenInformation后读取
        /// </summary>
        public int SDKDODeviceCount
        {
            get { return m_SDKDODeviceCount; }
            set { m_SDKDODeviceCount = value; }
        }

        private int m_StandardDIDeviceCount;
        /// <summary>
        /// 标准报警输入数，此数量需要在调用GetLadenInformation后读取
        /// </summary>
        public int StandardDIDeviceCount
        {
            get { return m_StandardDIDeviceCount; }
            set { m_StandardDIDeviceCount = value; }
        }

        private int m_StandardDODeviceCount;
        /// <summary>
        /// 标准报警输出数，此数量需要在调用GetLadenInformation后读取
        /// </summary>
        public int StandardDODeviceCount
        {
            get { return m_StandardDODeviceCount; }
            set { m_StandardDODeviceCount = value; }
        }

        private int m_TotalDIDeviceCount;
        /// <summary>
        /// 所有报警输入数，此数量需要在调用GetLadenInformation后读取
        /// </summary>
        public int TotalDIDeviceCount
        {
            get { return m_TotalDIDeviceCount; }
            set { m_TotalDIDeviceCount = value; }
        }

        private int m_TotalDODeviceCount;
        /// <summary>
        /// 所有报警输出数，此数量需要在调用GetLadenInformation后读取
        /// </summary>
        public int TotalDODeviceCount
        {
            get { return m_TotalDODeviceCount; }
            set { m_TotalDODeviceCount = value; }
        }
    }
}
