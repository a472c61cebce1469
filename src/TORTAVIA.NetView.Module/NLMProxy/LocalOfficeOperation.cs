/*
 * Manages office rows in the user database and links new offices into the loaded tree.
 * CreateOffice builds a unique route-qualified ID by probing IsOfficeExist, inserts the row, then
 * registers the office with its parent and the manager. DeleteOffice walks the subtree with
 * CollectOffices and removes every device row and office row within one connection.
 * LocalDeviceRows is the shared helper that clears one ID from every device table; the encoder and
 * camera operations use it too.
 */
using System.Collections.Generic;
using System.Data;
using ICSharpCode.Core;
using TORTAVIA.NetView.LocalDBService;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.NLMProxy
{
    /// <summary>
    /// 本地局站在用户数据库中的新建、修改和删除。
    /// 新建和删除自己连接用户库，修改和查询在调用者已经连接的库上执行。
    /// </summary>
    public class LocalOfficeOperation
    {
        static readonly LocalOfficeOperation m_Instance = new LocalOfficeOperation();

        public static LocalOfficeOperation Instance
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// 写入一个新局站，给它新的ID，并挂到上级局站和管理器的局站集合中。
        /// </summary>
        public void CreateOffice(Office o)
        {
            LocalDBRoute route = LocalDeviceOperation.DBRoute;
            // An office with no parent is stored with an empty ParentOfficeID.
            string parentID = o.ParentOffice == null ? "" : o.ParentOffice.ID;
            string id = LocalDeviceOperation.CreateEntityID("O");

            LocalClientApplication.Instance.ConnectUserDBFile();
            try
            {
                // Appends X until the qualified ID is unused. For example, if id is O1 and
                // "O1@LocalDB" exists, "O1X" is tried, qualified again and checked.
                while (IsOfficeExist(RouteService.IDWithRoute(id, route)))
                {
                    id = id + "X";
                }
                // The qualified form is both the stored key and the value given to o.ID.
                id = RouteService.IDWithRoute(id, route);
                LocalDBApplocation.Instance.ExeCommandNoQuery(
                    "INSERT INTO Office (ID, Name, ParentOfficeID, IsLocal) VALUES (@p0, @p1, @p2, 1)",
                    id, o.Name, parentID);
            }
            finally
            {
                LocalClientApplication.Instance.CloseDBConnect();
            }

            // The in-memory fields change only after the insert has succeeded and the connection
            // is closed.
            o.ID = id;
            o.ParentOfficeID = parentID;
            o.IncludedRoute = route;
            ModuleManager.Instance.Offices.Add(o);
            if (o.ParentOffice != null)
            {
                o.ParentOffice.Items.Add(o);
            }
            LoggingService.Debug("本地数据库新建局站，ID：" + id);
        }

        public void UpdateOffice(Office o)
        {
            UpdateOffice(o, o.ID);
        }

        /// <summary>
        /// 按给定的ID修改局站的名称。
        /// </summary>
        public void UpdateOffice(Office o, string id)
        {
            // Only the name column changes; the parent and ID stay as stored.
            LocalDBApplocation.Instance.ExeCommandNoQuery("UPDATE Office SET Name = @p0 WHERE ID = @p1", o.Name, id);
        }

        public bool IsOfficeExist(string id)
        {
            // Runs on a connection the caller has already opened; a null result counts as not
            // existing.
            DataTable dt = LocalDBApplocation.Instance.ExeCommandReader("SELECT ID FROM Office WHERE ID = @p0", id);
            return dt != null && dt.Rows.Count > 0;
        }

        /// <summary>
        /// 删除局站、它的下级局站以及其中所有设备的记录。
        /// </summary>
        public void DeleteOffice(Office o)
        {
            // The whole subtree is collected before connecting, parent first and then children
            // depth-first.
            List<Office> offices = new List<Office>();
            CollectOffices(o, offices);

            LocalClientApplication.Instance.ConnectUserDBFile();
            try
            {
                foreach (Office office in offices)
                {
                    // Only Device items get row deletes; each child office has its own entry in
                    // the list and is handled there.
                    foreach (SubItem item in office.Items)
                    {
                        if (item is Device)
                        {
                            LocalDeviceRows.Delete(item.ID);
                        }
                    }
                    LocalDBApplocation.Instance.ExeCommandNoQuery("DELETE FROM Office WHERE ID = @p0", office.ID);
                }
            }
            finally
            {
                LocalClientApplication.Instance.CloseDBConnect();
            }
        }

        /// <summary>
        /// A recursive pre-order walk over the offices nested in Items; it relies on the office
        /// tree having no cycles.
        /// </summary>
        static void CollectOffices(Office o, List<Office> offices)
        {
            offices.Add(o);
            foreach (Office child in o.Items.GetItems<Office>())
            {
                CollectOffices(child, offices);
            }
        }
    }

    /// <summary>
    /// 删除一个设备在各表中的记录（在已经连接的库上执行）。
    /// </summary>
    internal static class LocalDeviceRows
    {
        internal static void Delete(string id)
        {
            LocalDBService.LocalDBService db = LocalDBApplocation.Instance;
            // Screens rows are keyed by wall_id, which covers the case where this ID is a screen
            // wall.
            db.ExeCommandNoQuery("DELETE FROM Screens WHERE wall_id = @p0", id);
            // The same ID is deleted from each table, and tables without it are unaffected, so one
            // call serves cameras, encoders, decoders and walls alike.
            foreach (string table in new string[] { "Camera", "Encoder", "Decoder", "ScreenWall", "Device" })
            {
                db.ExeCommandNoQuery("DELETE FROM " + table + " WHERE ID = @p0", id);
            }
        }
    }
}
