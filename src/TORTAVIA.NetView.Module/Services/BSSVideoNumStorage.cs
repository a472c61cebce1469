/*
 * Holds an enterprise's or a user's video channel and storage quotas and current usage, filled by
 * GetDistribution from a server reply. The protocol ID, 59001 or 59003, picks both the request
 * table name and the key attribute, and every value is read from the first row of the reply.
 * MaxchannelNum and StorageCapacity start at -1, which the Restricted checks treat as unlimited,
 * so before a successful load everything reads as unrestricted. LeftStorage and the two summing
 * properties derive their values from the stored counts.
 */
using System;
using System.ComponentModel;
using System.Data;
using TORTAVIA.NetView.Proxy;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module.Src.Services
{
    public class BSSVideoNumStorage
    {
        private const string HchannelNumKey = "HchannelNum";
        private const string SchannelNumKey = "SchannelNum";
        private const string PchannelNumKey = "PchannelNum";
        private const string MaxchannelNumKey = "MaxchannelNum";
        private const string MaxHChannelNumKey = "MaxHChannelNum";
        private const string MaxSChannelNumKey = "MaxSChannelNum";
        private const string MaxPChannelNumKey = "MaxPChannelNum";
        private const string MaxSpaceKey = "MaxSpace";
        private const string ViewSpaceKey = "viewSpace";
        /// <summary>
        /// These two IDs are the only ones GetKeyNameByProtoID and GetTabelNameByProtoID recognize.
        /// </summary>
        private const string EnterpriseViewControlProto = "59001";
        private const string UserViewControlProto = "59003";
        private const string EnterpriseTabelName = "IE_GET_VIEWCONTROLBYE";
        private const string UserTabelName = "IE_GET_VIEWCONTROLBYU";

        private int m_HchannelNum;
        //当前家庭版视频路数

        private int m_SchannelNum;
        //当前标准版视频视频

        private int m_PchannelNum;
        //当前商务版视频路数

        private int m_MaxchannelNum = -1;
        //可以分配的视频访问路数,分配的时候按照MaxHChannelNum,MaxSchannelNum,MaxPchannelNum进行
        //此字段不正确，值应始终为：MaxHChannelNum+MaxSchannelNum+MaxPchannelNum

        private int m_MaxHChannelNum;
        //分配家庭版视频路数

        private int m_MaxSChannelNum;
        //分配标准版视频路数

        private int m_MaxPChannelNum;
        //分配商务版视频路数

        private int m_StorageCapacity = -1;
        //总的存储空间

        private int m_UsedStorage;
        //目录中用了的空间

        [Description("大客户当前拥有的家庭版视频路数")]
        public int HchannelNum
        {
            get { return m_HchannelNum; }
        }
        [Description("大客户当前拥有的标准版视频路数")]
        public int SchannelNum
        {
            get { return m_SchannelNum; }
        }
        [Description("大客户当前拥有的商务版视频路数")]
        public int PchannelNum
        {
            get { return m_PchannelNum; }

        }
        [Description("分配给大客户的总视频路数（可能不正确）")]
        public int MaxchannelNum
        {
            get { return m_MaxchannelNum; }
        }
        [Description("分配给大客户的的家庭版视频路数")]
        public int MaxHChannelNum
        {
            get { return m_MaxHChannelNum; }
        }
        [Description("分配给大客户的标准版视频路数")]
        public int MaxSChannelNum
        {
            get { return m_MaxSChannelNum; }
        }
        [Description("分配给大客户的商务版视频路数")]
        public int MaxPChannelNum
        {
            get { return m_MaxPChannelNum; }
        }
        [Description("分配给大客户的存储空间，单位：M")]
        public int StorageCapacity
        {
            get { return m_StorageCapacity; }
        }
        /// <summary>
        /// Same test as RestrictedStoreSpace.
        /// </summary>
        public bool RestrictedStorage
        {
            get { return m_StorageCapacity != -1; }
        }

        [Description("大客户当前用掉的存储空间，单位：M")]
        public int UsedStorage
        {
            get { return m_UsedStorage; }
        }

        public int LeftStorage
        {
            get
            {
                // Remaining space, for example capacity 1024 and used 300 give 724; with no limit
                // it returns the same -1 sentinel.
                if (RestrictedStorage)
                    return m_StorageCapacity - m_UsedStorage;
                else
                    return -1;
            }
        }

        /// <summary>
        /// Fetches quotas for userID under protoID; any exception, such as no row at Rows[0] or a
        /// non-numeric value, is logged and shown as a message, and fields assigned before the
        /// failing one keep their new values while later ones keep their old ones.
        /// </summary>
        public void GetDistribution(string userID, string protoID)
        {
            try
            {
                TORTAVIA.NetView.Proxy.ProtocolBuilder objXmlBuilder = new TORTAVIA.NetView.Proxy.ProtocolBuilder(protoID);
                objXmlBuilder.CreateNode(GetTabelNameByProtoID(protoID)).AddAttribute(GetKeyNameByProtoID(protoID), userID);
                // Always sent through DataService.Proxy, with no route selection.
                DataSet objDs = TORTAVIA.NetView.Proxy.DataService.Proxy.ProcessToDataSet(objXmlBuilder.GetXML());
                // A null reply or a missing table leaves every field as it was, with no message.
                if (objDs != null)
                {
                    DataTable dt = objDs.Tables[GetTabelNameByProtoID(protoID)];
                    if (dt != null)
                    {                        
                        m_MaxHChannelNum = Convert.ToInt32(dt.Rows[0][MaxHChannelNumKey].ToString());
                        m_MaxSChannelNum = Convert.ToInt32(dt.Rows[0][MaxSChannelNumKey].ToString());
                        m_MaxPChannelNum = Convert.ToInt32(dt.Rows[0][MaxPChannelNumKey].ToString());
                        m_HchannelNum = Convert.ToInt32(dt.Rows[0][HchannelNumKey].ToString());
                        m_SchannelNum = Convert.ToInt32(dt.Rows[0][SchannelNumKey].ToString());
                        m_PchannelNum = Convert.ToInt32(dt.Rows[0][PchannelNumKey].ToString());
                        m_MaxchannelNum = Convert.ToInt32(dt.Rows[0][MaxchannelNumKey].ToString());                        
                        m_StorageCapacity = Convert.ToInt32(dt.Rows[0][MaxSpaceKey].ToString());
                        m_UsedStorage = Convert.ToInt32(dt.Rows[0][ViewSpaceKey].ToString());
                    }
                }
            }
            catch (Exception e)
            {
                LoggingService.Debug(e);
                MessageService.ShowMessage(e.Message);
            }
        }

        /// <summary>
        /// Unknown protocol IDs give an empty key name, as GetTabelNameByProtoID does for the table
        /// name.
        /// </summary>
        private string GetKeyNameByProtoID(string protoID)
        {
            if (protoID == EnterpriseViewControlProto)
                return "enterprise_id";
            else if (protoID == UserViewControlProto)
                return "user_id";
            else
                return string.Empty;
        }

        private string GetTabelNameByProtoID(string protoID)
        {
            if (protoID == EnterpriseViewControlProto)
                return EnterpriseTabelName;
            else if (protoID == UserViewControlProto)
                return UserTabelName;
            else
                return string.Empty;
        }

        public bool RestrictedCameraCount()
        {
            // Tests the MaxchannelNum field read from the reply, not MaxVideoNumSum.
            return !(m_MaxchannelNum == -1);
        }

        public bool RestrictedStoreSpace()
        {
            return !(m_StorageCapacity == -1);
        }

        public int MaxVideoNumSum
        {
            // Sum of the three per-edition allocations, for example 2+3+1 gives 6, computed from
            // the fields rather than read from MaxchannelNum.
            get { return m_MaxHChannelNum + m_MaxPChannelNum + m_MaxSChannelNum; }
        }

        public int VideoNumSum
        {
            // Channels currently held across the three editions, summed the same way, for example
            // 1+0+2 gives 3.
            get { return m_HchannelNum + m_SchannelNum + m_PchannelNum; }
        }
    }
}
