/*
 * Class-level attribute with a Closed flag. The flag is true by default and false only when false
 * is passed to the second constructor.
 */
using System;


namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 注销窗体使用此属性，如注销窗体不需要关闭，请添加Closed属性并设定为false
    /// </summary>
      [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class LogoutClosedAttribute : Attribute
    {
        /// <summary>
        /// Set once by a constructor and never changed afterward, because there is no setter.
        /// </summary>
        private bool m_Closed;

        /// <summary>
        /// 是否关闭标志
        /// </summary>
        public bool Closed
        {
            get { return m_Closed; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public LogoutClosedAttribute()
        {
            m_Closed = true;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public LogoutClosedAttribute(bool closed)
        {
            m_Closed = closed;
        }

    }
}
