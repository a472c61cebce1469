/*
 * Tracks one search in its instance fields. Async_Search marks each distinct condition as pending
 * and sends its request. Every completion or failure removes that condition, and once the pending
 * set is empty, or the view cancels, Finish raises EndSearch exactly once. A result is given to
 * the view first and then EndQuery fires; a failure raises ExceptionShow instead. The events are
 * static, so every subscriber hears every manager and has to filter by view or condition type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Proxy;

namespace SearchAddIns.Core
{
    /// <summary>
    /// 异步查询：每个条件的请求同时发给服务器，应答到达时交给视图显示并发出 EndQuery（出错时 ExceptionShow），
    /// 全部应答到达或用户取消后发出 EndSearch。事件是静态的，订阅者按条件类型或视图区分自己的查询。
    /// </summary>
    public class SearchManager
    {
        public static event EventHandler<LoadEventArgs> EndQuery;
        public static event EventHandler<DisplayStateEventArgs> EndSearch;
        public static event EventHandler<ExceptionEventArgs> ExceptionShow;

        private ISearchView m_View;
        /// <summary>
        /// 还没有应答的条件和它们的请求编号
        /// </summary>
        private Dictionary<IConditions, int> m_Pending = new Dictionary<IConditions, int>();
        private bool m_Finished;

        public void Async_Search(List<IConditions> conditions, ISearchView view)
        {
            m_View = view;
            m_Finished = false;
            // 同一个条件对象只查一次
            List<IConditions> list = new List<IConditions>();
            foreach (IConditions condition in conditions)
            {
                if (!list.Contains(condition))
                {
                    list.Add(condition);
                    m_Pending[condition] = 0;
                }
            }
            if (m_View != null)
            {
                // Finish removes this handler again, including in the empty case just below.
                m_View.CancelSearch += new EventHandler(m_View_CancelSearch);
            }
            // With no conditions the search ends at once, and EndSearch still fires.
            if (list.Count == 0)
            {
                Finish();
                return;
            }
            foreach (IConditions condition in list)
            {
                // Copied into a variable scoped to the loop body so that each callback captures
                // its own condition instead of the shared loop variable.
                IConditions current = condition;
                try
                {
                    int handle = DataService.Proxy.AsyncProcess(string.Empty, current.Protocol, null,
                        delegate(object sender, AsyncProcessCompletedEventArgs e) { OnCompleted(current, e); });
                    // If the callback has already run and removed the entry, assigning by key
                    // would add it back and the search could never finish; this check prevents
                    // that.
                    if (m_Pending.ContainsKey(current))
                    {
                        m_Pending[current] = handle;
                    }
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                    // A send failure is treated like a failed response: the condition leaves the
                    // pending set and ExceptionShow fires.
                    OnError(current, ex.Message);
                }
            }
        }

        private void OnCompleted(IConditions condition, AsyncProcessCompletedEventArgs e)
        {
            // Callbacks that arrive after a cancel or finish, or for a condition already handled,
            // are ignored.
            if (m_Finished || !m_Pending.ContainsKey(condition))
            {
                return;
            }
            if (e.Error != null)
            {
                OnError(condition, e.Error.Message);
                return;
            }
            try
            {
                // A null DataSet still counts as a completed query, just without rows.
                if (m_View != null && e.DataSet != null)
                {
                    m_View.ShowResult(condition, e.DataSet);
                }
            }
            catch (Exception ex)
            {
                // If the view throws while showing a result, the condition is reported as failed
                // instead of completed.
                LoggingService.Error(ex);
                OnError(condition, ex.Message);
                return;
            }
            // Removed before CheckFinished so that the count already excludes this condition.
            m_Pending.Remove(condition);
            EventHandler<LoadEventArgs> handler = EndQuery;
            if (handler != null)
            {
                handler(this, new LoadEventArgs(condition.Owner as IIDName, condition));
            }
            CheckFinished();
        }

        private void OnError(IConditions condition, string message)
        {
            // Remove both tests for the condition and drops it, so each condition reports at most
            // one error.
            if (m_Finished || !m_Pending.Remove(condition))
            {
                return;
            }
            EventHandler<ExceptionEventArgs> handler = ExceptionShow;
            if (handler != null)
            {
                handler(this, new ExceptionEventArgs(condition.Owner as IIDName, condition, message));
            }
            CheckFinished();
        }

        private void CheckFinished()
        {
            if (m_Pending.Count == 0)
            {
                Finish();
            }
        }

        void m_View_CancelSearch(object sender, EventArgs e)
        {
            // Only requests that received a handle are cancelled. The pending set is then emptied
            // so that any later callbacks are ignored.
            foreach (int handle in m_Pending.Values)
            {
                if (handle > 0)
                {
                    DataService.Proxy.CancelAsync(handle);
                }
            }
            m_Pending.Clear();
            Finish();
        }

        private void Finish()
        {
            // This guard makes EndSearch fire once even when a cancel and the last response both
            // reach Finish.
            if (m_Finished)
            {
                return;
            }
            m_Finished = true;
            if (m_View != null)
            {
                // A new delegate for the same method on this instance equals the one added
                // earlier, so this removes it.
                m_View.CancelSearch -= new EventHandler(m_View_CancelSearch);
            }
            EventHandler<DisplayStateEventArgs> handler = EndSearch;
            if (handler != null)
            {
                handler(this, new DisplayStateEventArgs(m_View));
            }
        }
    }
}
