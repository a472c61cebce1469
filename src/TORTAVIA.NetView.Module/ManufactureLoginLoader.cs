/*
 * Reads every manufacturer row from the local database into one collection and registers it with
 * Manufacture.
 */
using System.Text;
using TORTAVIA.NetView.LocalDBService;
using System.Data;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module
{
    internal class ManufactureLoginLoader
    {
        internal static void Load()
        {
            string strSQL = BasicDBService.GetString("Search.Manufacture");
            DataTable dt = LocalDBApplocation.Instance.ExeCommandReader(strSQL);
            // A null or empty result registers nothing and leaves Manufacture untouched.
            if (dt != null && dt.Rows.Count > 0)
            {
                ///create DTO object model
                IDNameCollection<Manufacture> ml = new IDNameCollection<Manufacture>();

                foreach (DataRow row in dt.Rows)
                {
                    Manufacture m = new Manufacture();
                    m.ID = row["ID"].ToString();
                    m.Name = row["Name"].ToString();
                    m.Tel = row["Tel"].ToString();
                    // All four fields are copied as text; a database null becomes an empty string
                    // through ToString.
                    m.Address = row["Address"].ToString();

                    ml.Add(m);
                }

                Manufacture.SetManufacturesByLocalDB(ml);
            }
        }
    }
}
