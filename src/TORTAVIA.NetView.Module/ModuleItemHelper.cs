/*
 * Provides static shortcuts to the loaded sub-items of one type, either across all offices through
 * the manager or under one office; a null office yields a new empty collection instead of an
 * exception.
 */
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 取得已载入的子结点
    /// </summary>
    public static class ModuleItemHelper
    {
        /// <summary>
        /// 所有局站中类型为T的子结点
        /// </summary>
        public static IDNameCollection<T> GetItems<T>() where T : SubItem
        {
            return ModuleManager.Instance.GetAllItems<T>();
        }

        /// <summary>
        /// 指定局站及其所有下级局站中类型为T的子结点；局站为空时返回空集合
        /// </summary>
        public static IDNameCollection<T> GetItems<T>(Office office) where T : SubItem
        {
            if (office == null)
            {
                return new IDNameCollection<T>();
            }
            return office.GetItems<T>();
        }
    }
}
