/*
 * Pairs a display name with a value, for example an enum member, and maps a value back to its
 * name.
 */
using System;
using System.Collections.Generic;

namespace TORTAVIA.NetView.Utility.DefaultEditor
{
    public class EnumBinding<T>
    {
        string m_Name;
        T m_Value;

        public EnumBinding(string name, T state)
        {
            m_Name = name;
            m_Value = state;
        }

        public string Name
        {
            get { return m_Name; }
        }

        public T Value
        {
            get { return m_Value; }
        }

        /// <summary>
        /// Scans entries in order and returns the first name whose Value Equals t, or an empty
        /// string if none match; a null list throws, and so does reaching an entry whose Value is
        /// null.
        /// </summary>
        public static string GetEnumName(IList<EnumBinding<T>> list, T t)
        {
            foreach (EnumBinding<T> it in list)
                if (it.Value.Equals(t))
                    return it.Name;

            return String.Empty;
        }
    }
}
