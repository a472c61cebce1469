/*
 * Collects search conditions as ordered name/value pairs and turns them into a protocol request.
 * Add, Delete and clear edit the list. BuildProtocol, which the Protocol getter also calls, writes
 * one node named by Type under message ID ID, with one attribute per pair in insertion order. ID
 * and Type default to a system-log query and can be replaced before building.
 */
namespace SearchAddIns.LogSearch
{
    using SearchAddIns.Core;
    using System;
    using System.Collections.Generic;
    using TORTAVIA.NetView.Proxy;

    internal class LogConditions : IConditions
    {
        private object m_Owner;
        private string m_ID = "55019";
        /// <summary>
        /// Starts as null and is created by the first Add call.
        /// </summary>
        private IList<KeyValuePair<string, string>> m_ConditionList;
        private string m_Type = "SYSTEM_LOG_QUERY";

        /// <summary>
        /// Needs at least one Add call or a ConditionList assignment first, because the list starts
        /// null and the foreach would throw. Duplicate names are written as separate AddAttribute
        /// calls in list order.
        /// </summary>
        public string BuildProtocol()
        {
            ProtocolBuilder builder = new ProtocolBuilder(this.m_ID);
            ProtocolNode node = builder.CreateNode(this.m_Type);
            foreach (KeyValuePair<string, string> pair in this.m_ConditionList)
            {
                node.AddAttribute(pair.Key, pair.Value);
            }
            return builder.GetXML();
        }

        public void Add(string name, string value)
        {
            if (this.m_ConditionList == null)
            {
                this.m_ConditionList = new List<KeyValuePair<string, string>>();
            }
            // Duplicates are kept. Adding ("a","1") twice stores two pairs.
            this.m_ConditionList.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>
        /// Empties the list but keeps the instance, so a later build writes a node with no
        /// attributes instead of throwing.
        /// </summary>
        public void clear()
        {
            if (this.m_ConditionList != null)
            {
                this.m_ConditionList.Clear();
            }
        }

        public void Delete(string name, string value)
        {
            if (this.m_ConditionList != null)
            {
                // Walking backwards lets RemoveAt run without skipping entries. With
                // [("a","1"),("a","1"),("b","2")], deleting ("a","1") removes indexes 1 then 0 and
                // leaves [("b","2")]. Both key and value must match.
                for (int i = this.m_ConditionList.Count - 1; i >= 0; i--)
                {
                    KeyValuePair<string, string> pair = this.m_ConditionList[i];
                    if ((pair.Key == name) && (pair.Value == value))
                    {
                        this.m_ConditionList.RemoveAt(i);
                    }
                }
            }
        }

        public string ID
        {
            get
            {
                return this.m_ID;
            }
            set
            {
                this.m_ID = value;
            }
        }

        public IList<KeyValuePair<string, string>> ConditionList
        {
            get
            {
                return this.m_ConditionList;
            }
            set
            {
                this.m_ConditionList = value;
            }
        }

        public object Owner
        {
            get
            {
                return this.m_Owner;
            }
            set
            {
                this.m_Owner = value;
            }
        }

        public string Protocol
        {
            // Rebuilt from the current conditions on every read; assigned values are discarded.
            get
            {
                return this.BuildProtocol();
            }
            set
            {
            }
        }

        public string Type
        {
            get
            {
                return this.m_Type;
            }
            set
            {
                this.m_Type = value;
            }
        }
    }
}
