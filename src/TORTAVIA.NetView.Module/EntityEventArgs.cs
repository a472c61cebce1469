/*
 * Generic event data holding one IIDName entity, set at construction and read-only afterwards.
 */
using System;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module
{
    public class EntityEventArgs<T> : EventArgs where T : IIDName
    {
        private T m_Item;

        public T Entity
        {
            get
            {
                return m_Item;
            }
        }
        public EntityEventArgs(T entity)
        {
            m_Item = entity;
        }
    }
}
