/*
 * Static helpers that write device basic records to the local database and cache the local
 * database route they belong to. Creation builds a unique routed ID, inserts the row, then
 * attaches the device to that route and its office. SQL is built by filling named templates from
 * BasicDBService, with text values passed through EscapeSql.
 */
using System;
using System.Text;
using TORTAVIA.NetView.LocalDBService;
using TORTAVIA.NetView.Module.Entity;
using System.Data;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module
{
    internal class LocalDeviceOperation
    {
        private static LocalDBRoute m_DBRoute = null;

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal: O'Neil becomes
        /// O''Neil. Null returns null, which string.Format renders as empty text.
        /// </summary>
        internal static string EscapeSql(object value)
        {
            if (value == null)
            {
                return null;
            }
            return value.ToString().Replace("'", "''");
        }

        internal static bool IsDeviceExist(string id)
        {
            bool isExist = false;

            string sql = string.Format(BasicDBService.GetString("IsExist.Device"), EscapeSql(id));
            DataTable dt = ((TORTAVIA.NetView.LocalDBService.LocalDBService)LocalDBApplocation.Instance).ExeCommandReader(sql);
            isExist = dt != null && dt.Rows.Count > 0;

            LoggingService.Debug("查询本地域的设备是否存在，ID:" + id + "，执行结果：" + isExist.ToString());

            return isExist;
        }

        internal static string CreateEntityID(string typeID)
        {
            // The type letter followed by a 17-digit local timestamp down to milliseconds, so two
            // calls within the same millisecond give the same ID.
            string dtStr = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            return typeID + dtStr;
        }

        /// <summary>
        /// The route is found lazily as the first LocalDBRoute child of the local route, then
        /// cached. If none exists the single LocalDBRoute is returned and the search runs again on the
        /// next access.
        /// </summary>
        public static LocalDBRoute DBRoute
        {
            get
            {
                if (m_DBRoute == null)
                {
                    foreach (Route r in ModuleManager.Instance.LocalRoute.ChildrenRoutes)
                    {
                        if (r is LocalDBRoute)
                        {
                            m_DBRoute = r as LocalDBRoute;
                            break;
                        }
                    }
                }
                // 中心登录时本地路由下没有本地数据库路由，这时用唯一的本地数据库路由。
                return m_DBRoute ?? LocalDBRoute.Instance;
            }
        }

        public static void ResetLocalRoute()
        {
            // Clears the cache so that the next DBRoute access searches the local route's children
            // again.
            m_DBRoute = null;
        
        }

        /// <summary>
        /// 离线时只有编码器厂家（下载自中心），本地解码器可以没有厂家，这时存空串。
        /// </summary>
        static string ManufactureID(Device d)
        {
            return d.Manufacture == null ? "" : d.Manufacture.ID;
        }

        internal static void CreateDeviceBasicInfo(Device d)
        {
            LocalClientApplication.Instance.ConnectUserDBFile();
            // Device kinds other than these three get no prefix letter.
            string typeID = "";
            switch (d.DeviceKind)
            {
                case (int)DeviceKind.Encoder:
                    typeID = "E";
                    break;
                case (int)DeviceKind.Camera:
                    typeID = "C";
                    break;
                case (int)DeviceKind.Annunciator:
                    typeID = "W";
                    break;
            }
            string id = CreateEntityID(typeID);
            // Uniqueness is checked on the routed form, and an X is appended until it is unused: a
            // clash on E + timestamp tries E + timestamp + X, then E + timestamp + XX.
            while (IsDeviceExist(RouteService.IDWithRoute(id, DBRoute)))
            {
                id = id + "X";
            }

            id = RouteService.IDWithRoute(id, DBRoute);
            string sql = string.Format(BasicDBService.GetString("Insert.DeviceBasic"), EscapeSql(id), EscapeSql(d.Name), d.DeviceKind.ToString(), EscapeSql(d.ParentOffice.ID), EscapeSql(ManufactureID(d)));
            ((TORTAVIA.NetView.LocalDBService.LocalDBService)LocalDBApplocation.Instance).ExeCommandNoQuery(sql);
            LocalClientApplication.Instance.CloseDBConnect();
            // The device object is updated only after the insert, so a failed insert leaves it
            // unchanged.
            d.ID = id;
            d.IncludedRoute = DBRoute;
            d.ParentOfficeID = d.ParentOffice.ID;
            d.ParentOffice.Items.Add(d);
        }

        internal static void UpdateDeviceBasicInfo(Device d)
        {
            UpdateDeviceBasicInfo(d, d.ID);
        }

        /// <summary>
        /// Writes the device's current name and manufacturer to the row with the given ID, which
        /// need not equal d.ID; unlike the create and delete methods, it does not call
        /// ConnectUserDBFile or CloseDBConnect itself.
        /// </summary>
        internal static void UpdateDeviceBasicInfo(Device d, string id)
        {
            string sql = string.Format(BasicDBService.GetString("Update.DeviceBasic"), EscapeSql(d.Name), EscapeSql(ManufactureID(d)), EscapeSql(id));
            ((TORTAVIA.NetView.LocalDBService.LocalDBService)LocalDBApplocation.Instance).ExeCommandNoQuery(sql);
        }

        internal static void DeleteDeviceBasic(Device d)
        {
            LocalClientApplication.Instance.ConnectUserDBFile();
            string sql = string.Format(BasicDBService.GetString("Delete.DeviceBasic"), EscapeSql(d.ID));
            ((TORTAVIA.NetView.LocalDBService.LocalDBService)LocalDBApplocation.Instance).ExeCommandNoQuery(sql);
            LocalClientApplication.Instance.CloseDBConnect();
        }
    }
}
