/*
 * Class attribute that names the UI info type for a class, either as a Type or as a type name
 * looked up in the assembly that holds this attribute.
 */
using System;
using ICSharpCode.Core;
using System.Reflection;


namespace TORTAVIA.NetView.Module.Entity
{
    [AttributeUsage(AttributeTargets.Class,
          Inherited = true, AllowMultiple = false)]
    public sealed class DefaultUIInfoAttribute : Attribute
    {
        private Type m_UIInfoType = null;

        public Type UIInfoType
        {
            get { return this.m_UIInfoType; }
        }

        /// <summary>
        /// Sets only UIInfoType; AssemblyName and Constractor stay null.
        /// </summary>
        public DefaultUIInfoAttribute(Type t)
        {
            this.m_UIInfoType = t;
        }

        private string m_AssemblyName = null;

        public string AssemblyName
        {
            get { return this.m_AssemblyName; }
        }

        private string m_Constractor = null;

        public string Constractor
        {
            get { return this.m_Constractor; }
        }

        /// <summary>
        /// 当在require中出现循环关联时，不得不采用适当弱化为默认构造器的方式
        /// </summary>
        public DefaultUIInfoAttribute(String assemblyName,String constractor)
        {
            this.m_AssemblyName = assemblyName;
            this.m_Constractor = constractor;

            try
            {

                // The lookup uses this attribute's own assembly, not AssemblyName, with the full
                // type name in Constractor. A name that is not found leaves UIInfoType null, and
                // an exception during the lookup is only logged.
                Assembly assembly = typeof(DefaultUIInfoAttribute).Assembly;
                this.m_UIInfoType = assembly.GetType(Constractor);
               
            }
            catch(Exception ex)
            {             
                LoggingService.Warn(ex);
            }
        }
    }
}
