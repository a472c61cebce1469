using System;
using System.Data;

namespace SearchAddIns.Core
{
    /// <summary>
    /// 显示查询结果的视图：SearchManager 把每个条件的应答交给它，用户取消查询时它发出 CancelSearch。
    /// </summary>
    public interface ISearchView
    {
        /// <summary>
        /// 一个条件的应答（在界面线程上调用）
        /// </summary>
        void ShowResult(IConditions condition, DataSet result);

        event EventHandler CancelSearch;
    }
}
