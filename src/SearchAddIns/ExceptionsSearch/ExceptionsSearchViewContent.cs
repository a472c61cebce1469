/*
 * Search view for exception queries: it hosts an ExceptionsSearchCtrl and hands each response's
 * result table to it, together with the object that was queried.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using SearchAddIns.Core;
using TORTAVIA.NetView.AddIn;

namespace SearchAddIns.ExceptionsSearch
{
    /// <summary>
    /// 异常查询视图，Instance 为最近建立的一个
    /// </summary>
    [LogoutClosed]
    public class ExceptionsSearchViewContent : SearchViewContent<ExceptionsSearchViewContent>
    {
        /// <summary>
        /// 55125 应答中的结果表
        /// </summary>
        public const string ResultTable = "DEVICE_EXCEPTION_QUERY_RES";

        private ExceptionsSearchCtrl m_Control;

        public ExceptionsSearchViewContent()
        {
            m_Control = new ExceptionsSearchCtrl();
            // The control gets its reference back to this view at construction.
            m_Control.ExpSearchViewContent = this;
            TitleName = "异常查询";
        }

        public override Control Control
        {
            get { return m_Control; }
        }

        public override void ShowResult(IConditions condition, DataSet result)
        {
            // A response without this table is ignored. condition.Owner goes along with the table
            // to identify which queried object the rows came from.
            DataTable table = result.Tables[ResultTable];
            if (table != null)
            {
                m_Control.UpdateDate(table, condition.Owner);
            }
        }
    }
}
