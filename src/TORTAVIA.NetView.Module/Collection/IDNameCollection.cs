/*
 * Looks up items by ID and merges items from another collection without repeating IDs. Every
 * lookup trims the requested ID, compares it case-sensitively with each stored ID as stored, and
 * returns the first hit in list order, or null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TORTAVIA.NetView.Module.Collection
{
    public class IDNameCollection<T>:ExtendCollection<T> where T:class,IIDName
    {
        public K SingleOf<K>(string id) where K:class,T
        {
            // A null id throws NullReferenceException here.
            id = id.Trim();
            K _obj = null;
            foreach(T _t in this)
            {

                if(_t.ID == id)
                {
                    // An earlier item with the same ID but of another type is skipped, and the
                    // search continues.
                    if (_t is K)
                    {
                        _obj = _t as K;
                        break;
                    }
                }
            }
            return _obj;
        }

        public  T this[string id]
        {
            get
            {
                id = id.Trim();
                T _obj = null;
                foreach (T _t in this)
                {

                    if (_t.ID == id)
                    {
                        _obj = _t;
                        break;
                    }
                }
                return _obj;
            }
        }

        public void AppendFrom<K>(ICollection<K> collection) where K : class, IIDName
        {
            Type type = typeof(T);
            Type collType = null;
            foreach (K k in collection)
            {
                collType = k.GetType();
                if (collType == type || collType.IsSubclassOf(type))
                {
                    // Checking through the indexer also drops repeats within the incoming
                    // collection, because earlier ones are already added; Items.Add skips the
                    // InsertItem hook.
                    if (this[k.ID] == null)
                    {
                        Items.Add(k as T);
                    }
                }
            }
        }
    }
}
