/*
 * Filters the objects held by ModuleManager.Instance by type, either across all offices or within
 * one office and its sub-offices, and finds an object by ID. Whole-collection lookups start from
 * GetItems<SubItem>(), which turns a null from the manager into an empty collection. So the
 * collection results are never null, and a missing object gives an empty list or null rather than
 * an exception.
 */
using System;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Utility.Base
{
    /// <summary>
    /// 按类型取 ModuleManager 中的对象。
    /// </summary>
    public static class ModuleManagerHelper
    {
        /// <summary>
        /// 所有网点中类型为 T（含派生类型）的对象。
        /// </summary>
        public static IDNameCollection<T> GetItems<T>() where T : SubItem
        {
            IDNameCollection<T> items = ModuleManager.Instance.GetAllItems<T>();
            return items ?? new IDNameCollection<T>();
        }

        /// <summary>
        /// 网点 o 及其所有下级网点中类型为 T 的对象。
        /// </summary>
        public static IDNameCollection<T> GetItems<T>(Office o) where T : SubItem
        {
            IDNameCollection<T> list = new IDNameCollection<T>();
            if (o != null)
            {
                AddItems(list, o);
            }
            return list;
        }

        private static void AddItems<T>(IDNameCollection<T> list, Office o) where T : SubItem
        {
            foreach (SubItem si in o.Items)
            {
                if (si is T)
                {
                    list.Add(si as T);
                }
                // The walk descends into every nested office. An Office that is also a T is both
                // added and walked. The check stops only an office that lists itself among its own
                // Items.
                if (si is Office && si != o)
                {
                    AddItems(list, si as Office);
                }
            }
        }

        /// <summary>
        /// 所有网点中类型为 type（含派生类型）的对象。
        /// </summary>
        public static IDNameCollection<SubItem> GetItems(Type type)
        {
            IDNameCollection<SubItem> list = new IDNameCollection<SubItem>();
            foreach (SubItem si in GetItems<SubItem>())
            {
                // type must not be null. IsInstanceOfType also matches derived types and
                // interfaces.
                if (type.IsInstanceOfType(si))
                {
                    list.Add(si);
                }
            }
            return list;
        }

        /// <summary>
        /// ID 为 id 的对象，没有时为 null。
        /// </summary>
        public static SubItem SingleOf(string id)
        {
            // Linear scan using ordinal string equality. If IDs are duplicated, the first match in
            // collection order wins.
            foreach (SubItem si in GetItems<SubItem>())
            {
                if (si.ID == id)
                {
                    return si;
                }
            }
            return null;
        }
    }
}
