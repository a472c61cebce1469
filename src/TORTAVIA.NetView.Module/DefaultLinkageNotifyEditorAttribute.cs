/*
 * Class attribute naming the editor type for linkage notifications, given either directly as a
 * Type or as a type name resolved at construction. EditorType is the value consumers read;
 * AssemblyName and Constractor only echo the strings passed in.
 */
using System;

namespace TORTAVIA.NetView.Module
{
	/// <summary>
	/// 类默认联动通知控件
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class DefaultLinkageNotifyEditorAttribute : Attribute
	{
        /// <summary>
        /// 使用指定的Type创建DefaultLinkageNotifyEditorAttribute类对象
        /// </summary>
        /// <param name="t"></param>
        public DefaultLinkageNotifyEditorAttribute(Type t)//使用指定的类型构造
        {
            m_EditorType = t;
        }
		/// <summary>
		/// 使用程序集名称、构造方法名称构造DefaultLinkageNotifyEditorAttribute
		/// </summary>
		/// <param name="assemblyName">程序集名称</param>
		/// <param name="constractor">构造方法名称</param>
        public DefaultLinkageNotifyEditorAttribute(string assemblyName, string constractor)
        {
            m_AssemblyName = assemblyName;
            m_Constractor = constractor;
            try
            {
                System.Reflection.Assembly assembly = typeof(DefaultLinkageNotifyEditorAttribute).Assembly;
                // The name is looked up only in this attribute's own assembly, not in
                // AssemblyName, so a type defined elsewhere leaves EditorType null; any exception
                // from the lookup is swallowed with the same result.
                m_EditorType = assembly.GetType(Constractor);

            }
            catch
            {
            }
        }

		/// <summary>
		/// 编辑器类型
		/// </summary>
		public Type EditorType
		{
			get
			{
				return m_EditorType;
			}
		}
		/// <summary>
		/// 编辑器所在程序集名称
		/// </summary>
		public string AssemblyName
		{
			get
			{
				return m_AssemblyName;
			}
		}
		/// <summary>
		/// 编辑器构造方法
		/// </summary>
		public string Constractor
		{
			get
			{
				return m_Constractor;
			}
		}

		private Type m_EditorType ;
        private string m_AssemblyName;
        private string m_Constractor;
	
	}
}
