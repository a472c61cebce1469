/*
 * Models log categories as groups of subtypes for the recording settings dialog. A group owns a
 * mutable list of LogRegister entries. Each entry has an ID, a name and an IsCheck flag that the
 * dialog reads and writes.
 */
using System.Collections.Generic;

namespace SearchAddIns.LogSearch
{
    /// <summary>
    /// 一类日志（如“客户端登录注销”）和它的各个子类型
    /// </summary>
    public class LogRegisterGroup
    {
        private string m_ID;
        private string m_Name;
        private List<LogRegister> m_LogRegisterList = new List<LogRegister>();

        public LogRegisterGroup(string id, string name)
        {
            m_ID = id;
            m_Name = name;
        }

        public string ID
        {
            get { return m_ID; }
        }

        public string Name
        {
            get { return m_Name; }
        }

        public IList<LogRegister> LogRegisterList
        {
            get { return m_LogRegisterList; }
        }

        /// <summary>
        /// ID 为 id 的子类型，没有时为 null
        /// </summary>
        public LogRegister this[string id]
        {
            // A linear search returns the first subtype whose ID matches with ordinal,
            // case-sensitive string equality.
            get
            {
                foreach (LogRegister register in m_LogRegisterList)
                {
                    if (register.ID == id)
                    {
                        return register;
                    }
                }
                return null;
            }
        }
    }

    /// <summary>
    /// 日志的一个子类型，IsCheck 表示服务器是否记录这种日志
    /// </summary>
    public class LogRegister
    {
        private string m_ID;
        private string m_Name;
        /// <summary>
        /// New subtypes count as recorded until set otherwise.
        /// </summary>
        private bool m_IsCheck = true;

        public LogRegister(string id, string name)
        {
            m_ID = id;
            m_Name = name;
        }

        public string ID
        {
            get { return m_ID; }
        }

        public string Name
        {
            get { return m_Name; }
        }

        public bool IsCheck
        {
            get { return m_IsCheck; }
            set { m_IsCheck = value; }
        }
    }
}
