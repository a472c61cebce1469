/*
 * Holds one storage setting's limits and its current usage. Every value has a default set when the
 * object is created, and the setters silently ignore out-of-range values rather than throwing.
 */
using System;


namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 配置信息
    /// </summary>
    public class StoreConfig
    {
        private int m_currentNum; //当前存储的条目数        
        private int m_currentUsedSpace; //当前占用空间
        private string m_storeID = "";  //存储的标识
        private string m_storeName = "计划录像";//默认计划录像        
        private int m_storeNum = 500;//起始存储的条目数
        private int m_numThreshold = 90;//起始报警门限
        private int m_storeSpaceLimit = 10000;//起始存储的空间
        private int m_spaceThreshold = 90;//起始报警门限
        /// <summary>
        /// These are exclusive upper bounds: StoreNum and StoreNumThreshold accept 1 to 999,
        /// StoreSpaceLimit accepts 1 to 99999, and SpaceThreshold accepts 1 to 99.
        /// </summary>
        private int MAX_STORE_NUMBER = 1000;
        private int MAX_STORE_SPACE = 100000;
        private int MAX_STORE_ALARM_SPACE = 100;

        /// <summary>
        /// Only the ID is set here, and every other value starts at its default.
        /// </summary>
        public StoreConfig(string storeID)
        {
            this.m_storeID = storeID;
        }
        /// <summary>
        /// 存储标识
        /// </summary>
        public string StoreID
        {
            get { return m_storeID; }

        }
        public string StoreName
        {
            get { return m_storeName; }
            // Empty strings are ignored, so the name keeps its last value. A null value makes
            // value.Equals throw a NullReferenceException.
            set { if (!value.Equals("")) { m_storeName = value; } }
        }
        /// <summary>
        /// 起始存储的条目数
        /// </summary>        
        public int StoreNum
        {
            get { return m_storeNum; }
            // Out-of-range values are dropped without error. For example, setting 1000 keeps 500,
            // while setting 999 stores 999.
            set { if ((value > 0) && (value < MAX_STORE_NUMBER)) { m_storeNum = value; } }
        }
        /// <summary>
        /// 起始报警门限
        /// </summary>
        public int StoreNumThreshold
        {
            get { return m_numThreshold; }
            // Bounded by MAX_STORE_NUMBER like StoreNum, not by the percentage limit used for
            // SpaceThreshold.
            set { if ((value > 0) && (value < MAX_STORE_NUMBER)) { m_numThreshold = value; } }
        }
        /// <summary>
        /// 起始存储的空间
        /// </summary>
        public int StoreSpaceLimit
        {
            get { return m_storeSpaceLimit; }
            set { if ((value > 0) && (value < MAX_STORE_SPACE)) { m_storeSpaceLimit = value; } }
        }
        /// <summary>
        /// 当前占用空间
        /// </summary>
        public int CurrentUsedSpace
        {
            get { return m_currentUsedSpace; }
            // Negative values are ignored, and zero is accepted.
            set { if ((value >= 0)) { m_currentUsedSpace = value; } }
        }
        /// <summary>
        /// 起始报警门限
        /// </summary>
        public int SpaceThreshold
        {
            get { return m_spaceThreshold; }//门限为占用总共的空间的百分比
            set { if ((value > 0) && (value < MAX_STORE_ALARM_SPACE)) { m_spaceThreshold = value; } }
        }
        /// <summary>
        /// 当前存储的条目数
        /// </summary>
        public int CurrentStoreNum
        {
            get { return m_currentNum; }
            set {
                // No range check is made, so any value, including a negative one, is stored.
                m_currentNum = value;
            }
        }

    }
   
}
