/*
 * Attribute that carries one Type, read back through UIInfoType; it allows a single use per class
 * and is inherited by subclasses.
 */
using System;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 指定联动通知类的界面信息类（LinkageUIInfo的派生类），DefaultNotifyEditor据此创建图标和编辑器
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class DefaultLinkageNotifyUIInfoAttribute : Attribute
    {
        private Type m_UIInfoType;

        public DefaultLinkageNotifyUIInfoAttribute(Type t)
        {
            this.m_UIInfoType = t;
        }

        public Type UIInfoType
        {
            get { return this.m_UIInfoType; }
        }
    }
}
