/*
 * Holds one named runtime parameter of type T with its pending, stored, default, current, maximum
 * and minimum values, plus flags for unsaved change and restart. Outside this assembly only
 * DBValue can be written.
 */
using System;

namespace TORTAVIA.NetView.Module
{
    public class RunningParam<T>: IIDName
    {
        private bool m_IsDirty = false;
        public bool IsDirty
        {
            get { return m_IsDirty; }
            internal set { m_IsDirty = value; }
        }

        private string m_Remark;
        public string Remark
        {
            get { return m_Remark; }
            internal set { m_Remark = value; }
        }

        
        private bool m_IsRestart;
        public bool IsRestart
        {
            get { return m_IsRestart; }
            internal set { m_IsRestart = value; }
        }
        private T m_PendingValue;
        public T PendingValue
        {
            get { return m_PendingValue; }
            internal set { m_PendingValue = value; }
        }
        private T m_DBValue;
        public T DBValue
        {
            get { return m_DBValue; }
            set
            {
                // DBValue marks the parameter dirty only when the new value differs by
                // object.Equals. For example, assigning 5 and then 5 again sets IsDirty once, and
                // null over null does nothing. IsDirty is cleared only through its internal
                // setter, never here.
                if (!object.Equals(m_DBValue, value))
                {
                    m_DBValue = value;
                    m_IsDirty = true;
                }
            }
        }
        private T m_DefaultValue;
        public T DefaultValue
        {
            get { return m_DefaultValue; }
            internal set { m_DefaultValue = value; }
        }
        private T m_Value;
        public T Value
        {
            get { return m_Value; }
            internal set { m_Value = value; }
        }
        private T m_MaxValue;
        public T MaxValue
        {
            get { return m_MaxValue; }
            internal set { m_MaxValue = value; }
        }
        private T m_MinValue;
        public T MinValue
        {
            get { return m_MinValue; }
            internal set { m_MinValue = value; }            
        }
        private string m_ID = string.Empty;
        public string ID
        {
            get { return m_ID; }
            internal set { m_ID = value; }
        }
        private string m_Name = string.Empty;
        public string Name
        {
            get { return m_Name; }
            internal set { m_Name = value; }
        }
    }
}
