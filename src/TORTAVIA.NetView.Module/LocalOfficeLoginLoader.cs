/*
 * Builds the local office tree from the database in two passes and can also create a placeholder
 * root. LoadCenter adds center-side offices on the module's database route and remembers a
 * parentless one. LoadLocal adds local offices on the given local route, sets the route's root,
 * and links every local office to its parent by ID. It then hangs the remembered center root under
 * the local root, so LoadCenter must run before LoadLocal for that step to happen.
 */
using System;
using System.Text;
using TORTAVIA.NetView.LocalDBService;
using System.Data;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module
{
    internal class LocalOfficeLoginLoader
    {
        /// <summary>
        /// Center-side root found by the last LoadCenter call; it is reset to null at the start of
        /// that call.
        /// </summary>
        private static Office m_PrevRoot = null;

        internal static void LoadCenter()
        {
            LoggingService.Debug("加载中心侧局站前，本地域总局站的数目：" + ModuleManager.Instance.Offices.GetItems<LocalOffice>().Count.ToString());
            m_PrevRoot = null;
 
            Route r = ModuleManager.Instance.DBRoute;
            int t = 0;
            // The query template takes 0 here for center-side offices and 1 in LoadLocal for local
            // ones.
            string strSQL = string.Format(BasicDBService.GetString("QueryDevice.Office"), t.ToString());
            DataTable dt = LocalDBApplocation.Instance.ExeCommandReader(strSQL);
            if (dt != null)
            {
                LoggingService.Debug("返回中心侧局站的数据库记录条数：" + dt.Rows.Count.ToString());
                foreach (DataRow row in dt.Rows)
                {
                    string id = row["ID"].ToString();
                    string name = row["Name"].ToString();
                    string parentid = row["ParentOfficeID"].ToString();

                    LocalOffice o = new LocalOffice();
                    o.ID = id;
                    o.Name = name;
                    o.IncludedRoute = r;
                    o.ParentOfficeID = parentid;
                    ModuleManager.Instance.Offices.Add(o);

                    // A blank parent ID marks a root; if several rows have one, the last is kept.
                    if (parentid == null || parentid.Trim().Length <= 0)
                    {
                        //local root
                        m_PrevRoot = o;
                        LoggingService.Debug("发现一个中心侧的根局站，ID：" + id);
                    }
                }
            }
            LoggingService.Debug("加载中心侧局站后，本地总局站的数目：" + ModuleManager.Instance.Offices.GetItems<LocalOffice>().Count.ToString());
        }

        internal static void LoadLocal(LocalDBRoute r)
        {
            LoggingService.Debug("加载本地侧局站前，本地总局站的数目：" + ModuleManager.Instance.Offices.GetItems<LocalOffice>().Count.ToString());
 
            int t = 1;
            string strSQL = string.Format(BasicDBService.GetString("QueryDevice.Office"), t.ToString());
            DataTable dt = LocalDBApplocation.Instance.ExeCommandReader(strSQL);
            if (dt != null)
            {
                LoggingService.Debug("返回本地侧局站的数据库记录条数：" + dt.Rows.Count.ToString());
                foreach (DataRow row in dt.Rows)
                {
                    string id = row["ID"].ToString();
                    string name = row["Name"].ToString();
                    string parentid = row["ParentOfficeID"].ToString();

                    LocalOffice o = new LocalOffice();
                    o.ID = id;
                    o.Name = name;
                    ModuleManager.Instance.Offices.Add(o);
                    o.ParentOfficeID = parentid;
                    o.IncludedRoute = r;

                    // A parentless local office becomes the route's root office; if several rows
                    // have one, the last one wins.
                    if (parentid == null || parentid.Trim().Length <= 0)
                    {
                        //local root
                        r.RootOffice = o;
                        o.ParentOffice = null;
                        LoggingService.Debug("发现一个本地侧的根局站，ID：" + id);
                    }
                }

                // Runs over all offices, so the center offices from LoadCenter are linked too. For
                // example, take a local root A, an office B whose ParentOfficeID is A's ID, and a
                // center office C whose parent is B. They end with B in A.Items and C in B.Items.
                // An office whose parent ID is not found is left unlinked.
                foreach (Office o in ModuleManager.Instance.Offices)
                {
                    if (o is LocalOffice)
                    {
                        Office po = ModuleManager.Instance.Offices[o.ParentOfficeID];
                        if (po != null)
                        {
                            po.Items.Add(o);
                            o.ParentOffice = po;
                        }
                    }
                }
                // The center root becomes a child of the local root, takes the local root's ID as
                // its parent ID, and moves onto the local route.
                if (m_PrevRoot != null)
                {
                    m_PrevRoot.ParentOfficeID = r.RootOffice.ID;
                    m_PrevRoot.ParentOffice = r.RootOffice;
                    m_PrevRoot.IncludedRoute = r;
                    r.RootOffice.Items.Add(m_PrevRoot);
                }
            }
            LoggingService.Debug("加载本地侧局站后，本地总局站的数目：" + ModuleManager.Instance.Offices.GetItems<LocalOffice>().Count.ToString());
        }

        /// <summary>
        /// Creates a parentless placeholder office with a fixed ID and makes it the root of both
        /// the local route and the module.
        /// </summary>
        internal static void CreateTempRoot()
        {
            LocalOffice r = new LocalOffice();
            r.ID = "WN$89E";
            r.Name = "原来的根局站";
            ModuleManager.Instance.Offices.Add(r);
            r.ParentOfficeID = "";
            r.ParentOffice = null;
            r.IncludedRoute = ModuleManager.Instance.LocalRoute;
            ModuleManager.Instance.LocalRoute.RootOffice = r;
            ModuleManager.Instance.m_RootOffice = r;

            LoggingService.Debug("为当前域生成了一个临时的、无意义的根局站");
        }
    }
}
