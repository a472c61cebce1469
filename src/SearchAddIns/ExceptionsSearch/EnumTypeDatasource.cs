/*
 * Builds small two-column tables (Text for display, Value as a string code) that serve as bound
 * option lists for the exception search filters. Each method creates a new table on every call and
 * shares no state with the others. The first row is always a localized "all" entry carrying a
 * sentinel value. The remaining rows come either from fixed codes or from runtime sources: the
 * fault type list, the fault level enum, the current user and the roles of the root office.
 */
using System;
using System.Text;
using System.Data;
using SearchAddIns.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.Core;
using TORTAVIA.NetView.Utility.Base;

namespace SearchAddIns.ExceptionsSearch
{
    /// <summary>
    /// 控件的数据绑定类
    /// </summary>
    public class EnumTypeDatasource
    {
        /// <summary>
        /// 异常类型的数据源值
        /// </summary>
        /// <returns> 枚举实体 </returns>
        public static DataTable ExceptionType()
        {
            // Value is declared as a string column, so the fixed codes and the IDs added below are
            // all held as strings.
            DataTable dt = new DataTable();
            dt.Columns.Add("Text",typeof(string));
            dt.Columns.Add("Value", typeof(string));
            DataRow dr = dt.NewRow();
            dr["Text"] = ResourceService.GetString("SearchAddIns.ExceptionSearch.AllType");
            // "0" stands for every type here; the fault rows follow in whatever order Alarm.Faults
            // yields them.
            dr["Value"] = "0";
            dt.Rows.Add(dr);
            
            foreach (FaultType faultType in Alarm.Faults)
            {
                dr = dt.NewRow();
                dr["Text"] = faultType.Name;
                dr["Value"] = faultType.ID;
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// 得到异常状态数据看
        /// </summary>
        public static DataTable ExceptionState()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Text",typeof(string));
            dt.Columns.Add("Value", typeof(string));
            DataRow dr = dt.NewRow();
            dr["Text"] = ResourceService.GetString("SearchAddIns.ExceptionSearch.AllState");
            // This table uses "-1" for all states, because "1" (device exception) and "0"
            // (exception released) are real filter values.
            dr["Value"] ="-1";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Text"] = ResourceService.GetString("SearchAddIns.ExceptionSearch.DeviceException");
            dr["Value"] = "1";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Text"] = ResourceService.GetString("SearchAddIns.ExceptionSearch.ExceptionRelease");
            dr["Value"] = "0";
            dt.Rows.Add(dr);
            return dt;
        }

        /// <summary>
        ///得到确认状态数据源
        /// </summary>
        public static DataTable ConfirmState()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Text",typeof(string));
            dt.Columns.Add("Value", typeof(string));
            DataRow dr = dt.NewRow();
            dr["Text"] =ResourceService.GetString("SearchAddIns.ExceptionSearch.AllState");
            // As in ExceptionState, "-1" means all; "0" is not yet confirmed and "1" is confirmed.
            dr["Value"] = "-1";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Text"] =ResourceService.GetString("SearchAddIns.ExceptionSearch.NoAffirmed");
            dr["Value"] = "0";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Text"] =ResourceService.GetString("SearchAddIns.ExceptionSearch.HasAffirmed");
            dr["Value"] = "1";
            dt.Rows.Add(dr);
            return dt;
        }

        /// <summary>
        /// 得到异常级别数据源
        /// </summary>
        public static DataTable ExceptionLevel()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Text",typeof(string));
            dt.Columns.Add("Value",typeof(string));
            DataRow dr = dt.NewRow();
            dr["Text"] = ResourceService.GetString("SearchAddIns.ExceptionSearch.AllLevel");
            dr["Value"] = "0";
            dt.Rows.Add(dr);

            // Each enum member is unboxed to int, so this relies on the enum's underlying type
            // being int. Text is the member's name and is not localized, while Value is its
            // number; for example, a member with value 2 gives the row (its name, "2").
            foreach (int item in System.Enum.GetValues(typeof(FaultType.Level)))
            {
                dr = dt.NewRow();
                dr["Text"] = ((FaultType.Level)item).ToString();
                dr["Value"] = item.ToString();
                dt.Rows.Add(dr);
            }
            return dt;

        }

        /// <summary>
        /// 获取客户数据源
        /// </summary>
        public static DataTable Customer()
        {
            DataTable customersTable = new DataTable();
            customersTable.Columns.Add("Text",typeof(string));
            customersTable.Columns.Add("Value",typeof(string));
            DataRow dr=customersTable.NewRow();
            dr["Text"]=ResourceService.GetString("SearchAddIns.ExceptionSearch.AllClient");
            // Unlike the other tables, the "all clients" sentinel is an empty string rather than a
            // number.
            dr["Value"] = "";
            customersTable.Rows.Add(dr);

            //自己
            dr = customersTable.NewRow();
            // The signed-in user's own row always comes second, directly after the "all" row and
            // before any roles.
            dr["Text"] = ModuleManager.Instance.Context.User.Name;
            dr["Value"] = ModuleManager.Instance.Context.User.ID;
            customersTable.Rows.Add(dr);

            //角色
            foreach (Role item in ModuleManagerHelper.GetItems<Role>(ModuleManager.Instance.RootOffice))
            {
                dr = customersTable.NewRow();
                dr["Text"] = item.Name;
                dr["Value"] = item.ID;
                customersTable.Rows.Add(dr);
            }


            return customersTable;
        }

    }
}
