/*
 * Loads encoder device models from the local database and registers them as the encoder type
 * collection. It also adds each model to its manufacturer's list of included types.
 */
using System.Text;
using TORTAVIA.NetView.LocalDBService;
using System.Data;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;

namespace TORTAVIA.NetView.Module
{
    internal class PUTypeLoginLoader
    {
        internal static void Load()
        {
            //必须先执行厂商的加载，否则，执行的结果可能不正确
            ManufactureLoginLoader.Load();

            string type = "2";
            string strSQL = string.Format(BasicDBService.GetString("Search.DeviceModel"), type);
            DataTable dt = LocalDBApplocation.Instance.ExeCommandReader(strSQL);
            if (dt != null && dt.Rows.Count > 0)
            {
                IDNameCollection<EncoderDevice.EncoderDeviceType> edt = new IDNameCollection<EncoderDevice.EncoderDeviceType>();
                foreach (DataRow row in dt.Rows)
                {
                    EncoderDevice.EncoderDeviceType ed = new EncoderDevice.EncoderDeviceType();
                    ed.ID = row["ModelID"].ToString();
                    ed.Name = row["Name"].ToString();
                    ed.ManufactureID = row["ManufactureID"].ToString();
                    ed.Url = row["URL"].ToString();

                    edt.Add(ed);

                    // A model whose manufacturer lookup gives null is still registered in the type
                    // collection but is linked to no manufacturer.
                    if (!string.IsNullOrEmpty(ed.ManufactureID))
                    {
                        Manufacture m = Manufacture.ManufactureDic[Manufacture.E_Type.Encoder][ed.ManufactureID];
                        if (m != null)
                        {
                            //该厂家包含的PU类型，在这里就已经添加进去了
                            m.EncoderIncludedTypes.Add(ed);
                        }
                    }
                }
                // The collection is registered only when the query returned rows; otherwise the
                // previous collection is left alone.
                EncoderDevice.EncoderDeviceType.SetCollectionByLocalDB(edt);
            }
        }
    }
}
