/*
 * Holds one manufacturer record and keeps a static cache of manufacturer lists for each device
 * kind. GetManufacturesByType fills a kind's entry on first request, from a remote protocol query
 * or, after local login, from the local user database, and later calls return the cached list.
 * SetManufacturesByLocalDB can seed the encoder entry (kind 2) ahead of any lookup. ClearData
 * drops the cache so the next request reloads. Each instance can also keep its own list of encoder
 * device types.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Data;

namespace TORTAVIA.NetView.Module.Entity
{
    public class Manufacture : IIDName
    {
        /// <summary>
        /// ManufactureDic的键：设备的device_kind
        /// </summary>
        public static class E_Type
        {
            public const int Encoder = 2;
        }

        private string manufacture_id;

        public string ID
        {
            get { return manufacture_id; }
            // ID and Name are trimmed on assignment, so assigning null throws. Only code in this
            // assembly can set them.
            internal set { manufacture_id = value.Trim(); }
        }

        private string manufacture_name;

        public string Name
        {
            get { return manufacture_name; }
            internal set { manufacture_name = value.Trim(); }
        }

        private string manufacture_tel;

        public string Tel
        {
            get { return manufacture_tel; }
            set { manufacture_tel = value; }
        }

        private string manufacture_address;

        public string Address
        {
            get { return manufacture_address; }
            set { manufacture_address = value; }
        }

        private static Collection.IDNameCollection<Manufacture> m_Manufactures = null;
        /// <summary>
        /// 获取所有编码器厂家集合
        /// </summary>
        [Obsolete("此属性为了兼容未删除,此属性取得的厂家为编码器厂家")]
        public static Collection.IDNameCollection<Manufacture> Manufactures
        {
            get
            {
                // 2 is the encoder kind, the same value as E_Type.Encoder.
                return GetManufacturesByType(2);
            }
        }

        /// <summary>
        /// 根据设备类型取得厂家
        /// </summary>
        public static Collection.IDNameCollection<Manufacture> GetManufacturesByType(int deviceKind)
        {
            // A kind is loaded only when it has no entry. A load that finds no rows still caches
            // an empty list, so that kind is not queried again.
            if (!ManufactureDic.ContainsKey(deviceKind))
            {
                Collection.IDNameCollection<Manufacture> mlist = new Collection.IDNameCollection<Manufacture>();
                try
                {
                    // Remote sessions ask the server, while local-login sessions read the local
                    // user database.
                    if (!ModuleManager.Instance.IsLocalLogin)
                    {
                        IList<Manufacture> ilist = Protocols.P50337_D_MANUFACTURE_QUERY(deviceKind);
                        foreach (Manufacture m in ilist)
                        {
                            mlist.Add(m);
                        }
                    }
                    else
                    {
                        // The command text is a named template string formatted with deviceKind.
                        string cmdString = string.Format(LocalDBService.BasicDBService.GetString("SearchDeviceModelManufacture"), deviceKind);
                        // The user database connection is opened only for this read and closed
                        // right after. If the read throws, the close is skipped and the catch
                        // below handles the error.
                        LocalClientApplication.Instance.ConnectUserDBFile();
                        DataTable datatable = ((LocalDBService.LocalDBService)LocalDBService.LocalDBApplocation.Instance).ExeCommandReader(cmdString);
                        LocalClientApplication.Instance.CloseDBConnect();
                        // A null table or zero rows leaves mlist empty, and the empty list is
                        // still cached below.
                        if (datatable != null && datatable.Rows.Count > 0)
                        {
                            Manufacture m;
                            foreach (DataRow dataRow in datatable.Rows)
                            {
                                m = new Manufacture();
                                m.Address = dataRow["Address"].ToString();
                                // Columns Address, ID, MName and Tel fill the fields. ToString
                                // turns a DBNull into an empty string, which the ID and Name
                                // setters then trim.
                                m.ID = dataRow["ID"].ToString();
                                m.Name = dataRow["MName"].ToString();
                                m.Tel = dataRow["Tel"].ToString();
                                mlist.Add(m);
                            }
                        }
                    }

                    // Caching happens only after a load succeeds, so after any failure nothing is
                    // stored and the next call retries.
                    ManufactureDic.Add(deviceKind, mlist);
                }
                catch (Exception ex)
                {
                    ICSharpCode.Core.LoggingService.Error("初始化厂商出错50337" + ex.ToString());
                    // The caught exception is logged but not attached as the inner exception, so
                    // callers see only this message.
                    throw new Exception("初始化厂商出错50337");
                }
            }
            if (ManufactureDic.ContainsKey(deviceKind))
            {
                return ManufactureDic[deviceKind];
            }
            return null;
        }

        /// <summary>
        /// Created lazily by ManufactureDic and set back to null by ClearData or the setter, so the
        /// getter always yields a dictionary.
        /// </summary>
        private static IDictionary<int, Collection.IDNameCollection<Manufacture>> m_ManufactureDic;

        /// <summary>
        /// 通过设备的Kind获取不同设备kind的厂家列表
        /// </summary>
        public static IDictionary<int, Collection.IDNameCollection<Manufacture>> ManufactureDic
        {
            get
            {
                if (m_ManufactureDic == null)
                {
                    m_ManufactureDic = new Dictionary<int, Collection.IDNameCollection<Manufacture>>();
                }
                return m_ManufactureDic;
            }
            set { m_ManufactureDic = value; }
        }

        /// <summary>
        /// 清空所有静态的缓存数据
        /// </summary>
        public static void ClearData()
        {
            m_Manufactures = null;
            // Clearing before dropping the reference also empties the dictionary for any caller
            // still holding it.
            if (m_ManufactureDic != null)
            {
                m_ManufactureDic.Clear();
            }
            m_ManufactureDic = null;
        }


        public static void SetManufacturesByLocalDB(Collection.IDNameCollection<Manufacture> list)
        {
            if (list != null)
            {
                // The encoder entry is seeded only when none is cached. A null list or an existing
                // entry leaves the cache unchanged, and the given list is stored as the entry
                // itself.
                if (!ManufactureDic.ContainsKey(2))//编码器
                {
                    ManufactureDic.Add(2, list);
                }
            }
        }

        /// <summary>
        /// Kept per instance and created empty on first read. This class never fills it.
        /// </summary>
        private Collection.IDNameCollection<EncoderDevice.EncoderDeviceType> m_EncoderIncludedTypes;
        /// <summary>
        /// 存储编码器包含的所有类型在内存中
        /// </summary>
        public Collection.IDNameCollection<EncoderDevice.EncoderDeviceType> EncoderIncludedTypes
        {
            get
            {
                if (m_EncoderIncludedTypes == null)
                {
                    m_EncoderIncludedTypes = new Collection.IDNameCollection<EncoderDevice.EncoderDeviceType>();
                }
                return m_EncoderIncludedTypes;
            }
            set { m_EncoderIncludedTypes = value; }
        }
    }
}
