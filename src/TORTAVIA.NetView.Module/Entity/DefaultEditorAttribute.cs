/*
 * Declares a class-level attribute that ties an entity type to the type of its default parameter
 * editor. The editor type is either given directly as a Type or looked up by name in the
 * attribute's own assembly. The two constructors fill different fields, but each assigns
 * EditorType.
 */
using System;
using System.Reflection;

namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 设备默认参数编辑器属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DefaultEditorAttribute : Attribute
    {
        /// <summary>
        /// Set directly by the Type constructor. In the string constructor it stays null if the
        /// name lookup finds nothing or throws.
        /// </summary>
        private Type m_EditorType;

        /// <summary>
        /// 类型编辑器的类型
        /// </summary>
        public Type EditorType
        {
            get { return m_EditorType; }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="t">编辑器的类型</param>
        public DefaultEditorAttribute(Type t)
        {
            this.m_EditorType = t;
        }

        private string m_AssemblyName;
        /// <summary>
        /// 程序集名称
        /// </summary>
        public string AssemblyName
        {
            get { return m_AssemblyName; }
        }

        private string m_Constractor;
        /// <summary>
        /// 构造方法全名
        /// </summary>
        public string Constractor
        {
            get { return m_Constractor; }
        }

        /// <summary>
        /// 通过程序集名称以及构造方法名称进行构造
        /// </summary>
        /// <param name="assemblyName">程序集名称</param>
        /// <param name="constractor">构造方法名称</param>
        public DefaultEditorAttribute(string assemblyName, string constractor)
        {
            // assemblyName is only stored, because the lookup below ignores it and searches the
            // assembly that declares this attribute.
            this.m_AssemblyName = assemblyName;
            this.m_Constractor = constractor;
            try
            {
                System.Reflection.Assembly editorAssembliy = typeof(DefaultEditorAttribute).Assembly;
                // Assembly.GetType returns null for an unknown name, so a type outside this
                // assembly leaves EditorType null. The empty catch swallows thrown errors such as
                // a null name.
                this.m_EditorType = editorAssembliy.GetType(Constractor);
            }
            catch
            {
            }
        }
    }
}
