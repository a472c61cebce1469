/*
 * Holds Route objects in a list keyed in practice by DomainName. Add skips any route whose
 * DomainName is already present, and Contains and Remove match on DomainName rather than on object
 * identity. The string indexer returns the first route with that name, and items can also be read
 * by position or enumerated through the generic enumerator.
 */
using System;
using System.Collections.Generic;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module.Collection
{
    /// <summary>
    /// 路径集合
    /// </summary>
    public class RouteCollection : ICollection<Route>
    {
        /// <summary>
        /// Only Add puts entries into this list, so it holds at most one route per DomainName.
        /// </summary>
        private IList<Route> m_RouteList;
        public RouteCollection()
        {
            m_RouteList = new List<Route>();
        }

        public Route this[int index]
        {
            get {
                // An index at or beyond Count yields null instead of an exception; for example,
                // with 3 routes, this[3] returns null.
                if (m_RouteList.Count > index)
                {
                    return m_RouteList[index];
                }
                return null;
            }
        }

        public Route this[string DomainName]{
            get { 
                foreach(Route r in m_RouteList)
                {
                    // This is plain string equality, so the match is ordinal and case-sensitive;
                    // null is returned when no route matches.
                    if(r.DomainName == DomainName)
                    {
                        return r;
                    }
                }
                return null; 
            }
        }

        #region ICollection<Route> 成员

        public void Add(Route item)
        {
            // A duplicate DomainName is dropped silently, so Add gives callers no sign of whether
            // the route was stored.
            if(!Contains(item))
                m_RouteList.Add(item);
        }

        public void Clear()
        {
            m_RouteList.Clear();
        }

        public bool Contains(Route item)
        {
            foreach(Route r in m_RouteList)
            {
                if(r.DomainName == item.DomainName)
                {
                    return true;
                }
            }
            return false;
        }

        public void CopyTo(Route[] array, int arrayIndex)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public int Count
        {
            get { return m_RouteList.Count; }
        }

        public bool IsReadOnly
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public bool Remove(Route item)
        {
            foreach (Route r in m_RouteList)
            {
                if (r.DomainName == item.DomainName)
                {
                    // Returning right after the removal keeps the foreach from continuing over the
                    // changed list.
                    m_RouteList.Remove(r);
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region IEnumerable<Route> 成员

        public IEnumerator<Route> GetEnumerator()
        {
            return m_RouteList.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
