/*
 * Marks a property with a flag telling whether a value set on it should be rolled back. Inherited
 * = true lets the mark carry over to overriding properties.
 */
using System;

namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 属性值设置自动回滚
    /// true表示需要回滚
    /// false表不需要回滚
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public sealed class RollBackAttribute : Attribute
    {
        /// <summary>
        /// 指示是否回滚
        /// </summary>
        public bool RollBack
        {
            get { return this.m_RollBack; }
        }
        private bool m_RollBack = true;

        /// <summary>
        /// 构造方法
        /// </summary>
        public RollBackAttribute(bool rollback)
        {
            this.m_RollBack = rollback;
        }

        /// <summary>
        /// Using the attribute without an argument means rollback is wanted, matching the field
        /// default.
        /// </summary>
        public RollBackAttribute()
        {
            this.m_RollBack = true;
        }
    }
}
