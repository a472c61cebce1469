/*
 * Base for search views that remembers the most recently built view of each concrete type T,
 * passes user cancellation on to subscribers of CancelSearch, and disposes the hosted Control when
 * the view closes.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop.Gui;

namespace SearchAddIns.Core
{
    /// <summary>
    /// 查询视图的共同部分：Instance 为最近建立的一个，用户取消查询时发出 CancelSearch，关闭时释放 Control
    /// </summary>
    public abstract class SearchViewContent<T> : AbstractViewContent, ISearchView where T : SearchViewContent<T>
    {
        /// <summary>
        /// This field is static per closed generic type, so each derived view type keeps its own
        /// latest instance.
        /// </summary>
        private static T m_Instance;

        protected SearchViewContent()
        {
            m_Instance = (T)this;
        }

        public static T Instance
        {
            get { return m_Instance; }
        }

        public event EventHandler CancelSearch;

        /// <summary>
        /// 用户取消正在进行的查询
        /// </summary>
        public void OnCancelSearch(EventArgs e)
        {
            EventHandler handler = CancelSearch;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public abstract void ShowResult(IConditions condition, DataSet result);

        public override void Dispose()
        {
            // The field is cleared only when this is still the latest view, so closing an older
            // view leaves a newer Instance in place.
            if (m_Instance == this)
            {
                m_Instance = null;
            }
            Control.Dispose();
            base.Dispose();
        }
    }
}
