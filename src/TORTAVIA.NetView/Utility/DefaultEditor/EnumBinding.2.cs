/*
 * Pairs a display name with a value of T, and neither can change after construction. GetEnumName
 * does a linear reverse lookup from a value to its name over a list of these pairs.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
namespace TORTAVIA.NetView.Utility.DefaultEditor
{
    /// <summary>
    /// EnumBinding
    /// </summary>
    /// <typeparam name="T">enum</typeparam>
    public class EnumBinding<T>
    {
        private string m_Name;
        private T m_Value;
        public EnumBinding(string name, T state)
        {
            this.m_Name = name;
            this.m_Value = state;
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
        }
        public T Value
        {
            get
            {
                return m_Value;
            }
        }
        /// <summary>
        /// Returns the name of the first match in list order, so duplicate values give the earliest
        /// name. When nothing matches or the list is empty, it returns an empty string.
        /// </summary>
        public static string GetEnumName(IList<EnumBinding<T>> list, T t)
        {
            foreach (EnumBinding<T> e in list)
            {
                if (e.Value.Equals(t))
                {
                    return e.Name;
                }
            }
            return string.Empty;
        }

    }
}
